namespace DORVAREN.Demarcate
{
    /// <summary>
    /// 传感器标定点（频率、幅值）
    /// </summary>
    public class CalibParam
    {
        /// <summary>
        /// 频率
        /// </summary>
        public float Freq;
        /// <summary>
        /// 幅值
        /// </summary>
        public float Amp;
    }
}
