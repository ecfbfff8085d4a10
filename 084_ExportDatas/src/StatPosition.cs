/*
 * Holds the statistics for one channel: the largest and smallest values as X/Y pairs, six further
 * double values, a position field for each of them, and a flag named IsInitMaxMin. The constructor
 * resets every field to zero and sets the flag to false.
 */
using Algorithm;
namespace ExportDatas
{
    /// <summary>
    /// 统计信息
    /// </summary>
    public class StatPosition
    {
        //最大值
        public XYValue MaxValue;
        //最小值
        public XYValue MinValue;
        //最大位置
        public long PositionOfMaxValue;
        //最小位置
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

        public StatPosition()
        {
            Init();
        }

        private void Init()
        {
            // MaxValue and MinValue are struct fields, so calling Init on them changes the stored
            // values themselves, not copies.
            MaxValue.Init();
            MinValue.Init();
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

            // The flag starts as false for every new instance.
            IsInitMaxMin = false;
        }
    }

    /// <summary>
    /// A value type, so assigning an XYValue copies its X and Y, and Init sets both to zero.
    /// </summary>
    public struct XYValue
    {
        public double X;
        public double Y;
        public void Init() { X = 0; Y = 0; }
    }
}
