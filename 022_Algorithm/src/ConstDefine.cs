namespace Algorithm
{
    /// <summary>
    /// 砌片中用到的常量
    /// </summary>
    public class ConstDefine
    {
        /// <summary>
        /// 砌片类型
        /// </summary>
        public const int YBH_DATA_TYPE_E1 = 0;              // E1数据
        /// <summary>
        /// These codes are consecutive from 0 and index the kinds of output a rosette produces, so
        /// new kinds should take the next free number.
        /// </summary>
        public const int YBH_DATA_TYPE_E2 = 1;              // E2数据
        public const int YBH_DATA_TYPE_Q1 = 2;              // Q1数据
        public const int YBH_DATA_TYPE_Q2 = 3;              // Q2数据
        public const int YBH_DATA_TYPE_TMAX = 4;            // Tmax数据
        public const int YBH_DATA_TYPE_ANGLE = 5;           // 角度数据
        public const int YBH_DATA_TYPE_DIAGONAL = 6;        // 曲线图
    }
}
