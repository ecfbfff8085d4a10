/*
 * Holds summary statistics for a signal, a long position field for each statistic, and X/Y pairs
 * for the maximum and minimum points.
 */
namespace ExportDataPlugin
{
    public class StatPosition
    {
        public XYValue MaxValue;
        public XYValue MinValue;
        public long PositionOfMaxValue;
        public long PositionOfMinValue;
        public long PositionOfPingJunValue;
        public long PositionOfBiaoZhunValue;
        public long PositionOfJunFangValue;
        public long PositionOfFengFengValue;
        public long PositionOfPianDuValue;
        public long PositionOfFengDuValue;
        public double PingJunValue;
        public double BiaoZhunValue;
        public double JunFangValue;
        public double FengFengValue;
        public double PianDuValue;
        public double FengDuValue;
        public bool IsInitMaxMin;       

        /// <summary>
        /// Resets every statistic and position to zero and clears IsInitMaxMin. MaxValue and
        /// MinValue are struct fields rather than properties, so calling Init on them zeroes the
        /// stored values in place and not a temporary copy.
        /// </summary>
        private void Init()
        {
            PositionOfMaxValue = 0;
            PositionOfMinValue = 0;
            PositionOfPingJunValue = 0;
            PositionOfBiaoZhunValue = 0;
            PositionOfJunFangValue = 0;
            PositionOfFengFengValue = 0;
            PositionOfPianDuValue = 0;
            PositionOfFengDuValue = 0;
            PingJunValue = 0;
            BiaoZhunValue = 0;
            JunFangValue = 0;
            FengFengValue = 0;
            PianDuValue = 0;
            FengDuValue = 0;
            MaxValue.Init();
            MinValue.Init();
            IsInitMaxMin = false;
        }
    }

    /// <summary>
    /// A value type, so assigning an XYValue copies both coordinates.
    /// </summary>
    public struct XYValue
    {
        public double X;
        public double Y;

        public void Init()
        {
            X = 0;
            Y = 0;
        }

    }
   
}
