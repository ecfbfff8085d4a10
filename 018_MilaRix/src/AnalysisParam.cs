/*
 * Holds the playback speed and hand-calculation state shared by AnalysisViewControl. The control
 * reads and writes this state as calculations start, report progress, finish or are interrupted.
 */
namespace MilaRix
{
    public class AnalysisParam
    {
        /// <summary>
        /// Playback speed bounds for PlayBackLow and PlayBackHigh, which halve or double Speed from
        /// 1.0. That gives nine powers of two from 1/16 to 16, and each one is exact in float.
        /// </summary>
        public const float MINSPEED = 0.0625f;
        public const float MAXSPEED = 16.0f;
        public float Speed 
        {
            set;
            get;
        }
        public bool IsAutoCalc              //自动计算标志
        {
            set;
            get;
        }
        public bool IsComplete            //判断计算进度百分比是否为100%
        {
            set;
            get;
        }
        public bool IsTerminal             //判断是否点击中断计算按钮
        {
            set;
            get;
        }
        public string HandCalButtonText           //计算进度按钮显示的文本
        {
            set;
            get;
        }
          /// <summary>
          /// The Pre* values hold the last range whose calculation finished without interruption.
          /// The Cur* values hold the range being calculated, and EndReCal copies them into Pre*.
          /// </summary>
          public int   PreCalInstantIndex    //当前计算的实例索引号
        {
            set;
            get;
        }
        public double PreStartTime               //当前计算的起始时间
        {
            set;
            get;
        }
        public double  PreEndTime                 //当前计算的结束时间
        {
            set;
            get;
        }
        public int   CurrentCalInstantIndex
        {
            set;
            get;
        }
        public double  CurStartTime
        {
            set;
            get;
        }
        public double  CurEndTime
        {
            set;
            get;
        }
        /// <summary>
        /// Speed starts at normal rate. The button starts with text 304, which is restored whenever
        /// the shown range is not fully calculated.
        /// </summary>
        public AnalysisParam()
        {
            Speed = 1.0f;
            HandCalButtonText = ObdeVio.MultiLanguage.GetText(304);
        }

    }
}
