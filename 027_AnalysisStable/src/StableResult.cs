/*
 * Holds the settings for one stability evaluation and keeps its three outputs in public fields.
 * SetStableCalParam fills in the unit, wheel diameter, train sort and direction, which
 * CalcStableStat and CalcStableSpeed then read. m_fltSampleFreq has no setter here and must be
 * assigned before CalcStableStat runs.
 */
namespace AnalysisStable
{
    using System;

    /// <summary>
    /// Computes the stability index, weighted acceleration and peak acceleration for one data
    /// segment, and converts a rennelia value to km/h.
    /// </summary>
    public class StableResult
    {
        /// <summary>
        /// CalcStableStat uses data.Length/10 as the FFT size. A segment shorter than 10 samples
        /// therefore gives 0 for both W and Aw, while Amax is still computed.
        /// </summary>
        private int m_nSubsection = 10;
        public float m_fltSampleFreq;
        public float m_fltStableAmax;
        public float m_fltStableAw;
        public float m_fltStableW;
        public float m_fltWheelDiameter;
        public MEASURE_DIRECTION m_MeasureDirection;
        public string m_strSpeedUnit;
        public TRAIN_SORT m_TrainSort;
        public bool m_bIsGpsSpeed;

        public StableResult()
        {
            this.m_TrainSort = TRAIN_SORT.TRAIN_TYPE_JICHE;
            this.m_MeasureDirection = MEASURE_DIRECTION.MEASURE_TYPE_VERTICAL;
            this.m_bIsGpsSpeed = false;
            this.m_strSpeedUnit = "km/h";
            this.m_fltWheelDiameter = 20f;
        }

        public void CalcStableStat(long nStart, long nEnd, float[] data)
        {
            switch (this.m_TrainSort)
            {
                case TRAIN_SORT.TRAIN_TYPE_JICHE:
                    // The integer value of the direction is passed as ntype: 0 selects CalcLVFW
                    // and CalcVFMC, and 1 selects CalcLHFW and CalcHFMC. Any train sort not listed
                    // leaves the previous results unchanged.
                    this.m_fltStableW = StableMath.GetLocomotiveSW(data, data.Length / this.m_nSubsection, this.m_fltSampleFreq, (int)this.m_MeasureDirection, out this.m_fltStableAw);
                    this.m_fltStableAmax = StableMath.CalcLAMAX(data, data.Length);
                    break;

                case TRAIN_SORT.TRAIN_TYPE_KECHE:
                case TRAIN_SORT.TRAIN_TYPE_HUOCHE:
                    this.m_fltStableW = StableMath.GetCarAndTruckSW(data, data.Length / this.m_nSubsection, this.m_fltSampleFreq, (int)this.m_MeasureDirection, out this.m_fltStableAw);
                    this.m_fltStableAmax = StableMath.CalcLAMAX(data, data.Length);
                    break;
            }
        }

        public float CalcStableSpeed(float fltRennelia)
        {
            double factor = 1.0;
            if (this.m_bIsGpsSpeed)
            {
                // Unit strings are matched case-sensitively and must not be null. Any unmatched
                // unit, including km/h, leaves the factor at 1.
                if (this.m_strSpeedUnit.Equals("m/s"))
                {
                    factor = 3.6;
                }
            }
            else if (this.m_strSpeedUnit.Equals("rpm"))
            {
                // Dividing the wheel diameter by 1000 gives metres if it is in millimetres.
                // Circumference times rpm/60 gives m/s, and times 3.6 gives km/h. Example: 840 at
                // 500 rpm gives about 79.2.
                factor = ((3.1415926535897931 * (this.m_fltWheelDiameter / 1000f)) * 3.6) / 60.0;
            }
            else if (this.m_strSpeedUnit.Equals("Hz"))
            {
                factor = (3.1415926535897931 * (this.m_fltWheelDiameter / 1000f)) * 3.6;
            }
            return (float)(fltRennelia * factor);
        }

        public void SetStableCalParam(bool bGpsSpeed, string strUnit, float fltWheelDiameter, TRAIN_SORT trainSort, MEASURE_DIRECTION measureDirection)
        {
            this.m_bIsGpsSpeed = bGpsSpeed;
            this.m_strSpeedUnit = strUnit;
            this.m_fltWheelDiameter = fltWheelDiameter;
            this.m_TrainSort = trainSort;
            this.m_MeasureDirection = measureDirection;
        }
    }
}
