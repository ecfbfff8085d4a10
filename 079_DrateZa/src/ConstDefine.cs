namespace DrateZa
{
    /// <summary>
    /// 常量
    /// </summary>
    public class ConstDefine
    {
        /// <summary>
        /// 不进行积分
        /// </summary>
        public const int INTEGRATE_TYPE_NONE = 0;

        /// <summary>
        /// 一次积分
        /// </summary>
        public const int INTEGRATE_TYPE_ONE = 1;

        /// <summary>
        /// 两次积分
        /// </summary>
        public const int INTEGRATE_TYPE_TWO = 2;


        /// <summary>
        /// EIS高库采样频率
        /// </summary>
        public const int EISHighSampleFreq = 10;
    }
}
