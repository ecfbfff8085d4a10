/*
 * Declares plain value types for line and mileage data: a header with a mileage span and per-kind
 * entry counts, span structs for curves, slopes and DQS entries, and the window and result types
 * that LineData.GetRangeMileageData reads and fills.
 */
namespace RunGongliLine
{
    /// <summary>
    /// 数据文件头
    /// </summary>
    public struct BinaryFileHeader
    {
        /// <summary>里程起始值</summary>
        public int KilometreStart;
        /// <summary>里程终止值</summary>
        public int KilometreEnd;
        /// <summary>车站数</summary>
        public int RailwayStationCount;
        /// <summary>限速数</summary>
        public int DQSInfoCount;
        /// <summary>曲线数</summary>
        public int CurveInfoCount;
        /// <summary>坡道数</summary>
        public int SlopeInfoCount;

        /// <summary>
        /// 判横断面断面类型
        /// </summary>
        public int nRunType;
    }

    /// <summary>
    /// A span from dbStartPoint to dbEndPoint tagged with nType, matching the DQSInfoCount field of
    /// BinaryFileHeader.
    /// </summary>
    public struct DQSInfo
    {
        public uint nType;
        public double dbStartPoint;
        public double dbEndPoint;
    };
    /// <summary>
    /// 曲线信息
    /// </summary>
    public struct CurveInfo
    {
        /// <summary>起始里程值</summary>
        public double dbStartPoint;
        /// <summary>终止里程值</summary>
        public double dbEndPoint;

        /// <summary> 铁路曲率半径(=0则为直线;><0则为曲线) </summary>
        public double dbRadius;
        /// <summary> 未被平衡的横向加速度(m/s2) </summary>
        public double dbAbate;
    };
    /// <summary>
    /// 坡段相关信息
    /// </summary>
    public struct SlopeInfo
    {
        /// <summary>起始里程值</summary>
        public double dbStartPoint;
        /// <summary>终止里程值</summary>
        public double dbEndPoint;
        /// <summary>坡度值(正：上坡；负：下坡)</summary>
        public double dbGradient;
    };
    /// <summary>
    /// 剖面图状态结构体
    /// </summary>
    public struct DATA_AREA
    {
        public int nInstantIndex;
        /// <summary>
        /// GetRangeMileageData keeps a record only if its dbTimeStart is at least this value.
        /// </summary>
        public double dbStartTime;
        /// <summary>
        /// Exclusive bound: a record's dbTimeEnd must be strictly below this value.
        /// </summary>
        public double dbEndTime;
        public double dbPos;
    };
    /// <summary>
    /// One row produced by GetRangeMileageData: a time span of one unit starting at the record's
    /// 1-based position, with its average speed and mileage.
    /// </summary>
    public struct MileageInfo
    {
        public double dbTimeStart;
        public double dbTimeEnd;
        public double dbSpeed;
        public double dbMileage;
    };
}
