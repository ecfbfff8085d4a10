/*
 * Ten float tuning settings with a copy method and a comparison; StandTime starts at 20 and the
 * rest at 0.
 */
namespace Algorithm
{
    public class TuneParam
    {

        private float _ShowValue;
        public float ShowValue
        {
            get { return _ShowValue; }
            set { _ShowValue = value; }
        }
        private float _CenterFreq;
        public float CenterFreq
        {
            get { return _CenterFreq; }
            set { _CenterFreq = value; }
        }
        private float _Damping;
        public float Damping
        {
            get { return _Damping; }
            set { _Damping = value; }
        }
        /// <summary>
        /// Number of frequency intervals, so the sweep runs StepCount+1 frequencies.
        /// </summary>
        private float _StepCount;
        public float StepCount
        {
            get { return _StepCount; }
            set { _StepCount = value; }
        }
        /// <summary>
        /// Read as seconds: it sets the settle wait after each frequency switch and the block size,
        /// and times the sample rate gives the samples per step.
        /// </summary>
        private float _StandTime;
        public float StandTime
        {
            get { return _StandTime; }
            set { _StandTime = value; }
        }
        private float _StartFreq;
        public float StartFreq
        {
            get { return _StartFreq; }
            set { _StartFreq = value; }
        }
        private float _EndFreq;
        public float EndFreq
        {
            get { return _EndFreq; }
            set { _EndFreq = value; }
        }
        private float _Ratio;
        public float Ratio
        {
            get { return _Ratio; }
            set { _Ratio = value; }
        }
        private float _CurrentFreq;
        public float CurrentFreq
        {
            get { return _CurrentFreq; }
            set { _CurrentFreq = value; }
        }
        private float _MageValue;
        public float MageValue
        {
            get { return _MageValue; }
            set { _MageValue = value; }
        }
        public TuneParam()
        {
            StandTime = 20;
        }


        /// <summary>
        /// Every field is a float, so the memberwise copy shares nothing with the source.
        /// </summary>
        public TuneParam Clone()
        {
            return (TuneParam)this.MemberwiseClone();
        }

        /// <summary>
        /// Returns true for any argument, including null.
        /// </summary>
        public bool IsSameParam(TuneParam alarmParam)
        {
            return true;
        }
    }
}
