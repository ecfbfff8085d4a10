namespace Algorithm
{
    public class DemoMathDefine
    {
        public DemoMathDefine()
        {
        }

        /// <summary>
        /// 分析演示的类型
        /// </summary>
        public const string ANALYSIS_DEMO_TYPE = "A5DD77EE-F0C3-4406-84FE-AEF80A2F68F5";

        /// <summary>
        /// FFT结果组
        /// </summary>
        public const int FFT_GROUP = 0;
        /// <summary>
        /// FFT分析算法
        /// </summary>
        public const int FFT_ALGORITHM = 0;
        /// <summary>
        /// FFT通用信号
        /// </summary>
        public const int FFT_SIGNAL_TYPE = 1001;

        /// <summary>
        /// STAT结果组
        /// </summary>
        public const int STAT_GROUP = 1;
        /// <summary>
        /// STAT分析算法
        /// </summary>
        public const int STAT_ALGORITHM = 1;
        /// <summary>
        /// STAT通用信号
        /// </summary>
        public const int STAT_SIGNAL_TYPE = 1002;
        /// <summary>
        /// TORQUE结果组
        /// </summary>
        public const int TORQUE_GROUP = 2;
        /// <summary>
        /// TORQUE分析算法
        /// </summary>
        public const int TORQUE_ALGORITHM = 2;
        /// <summary>
        /// TORQUE通用信号
        /// </summary>
        public const int TORQUE_SIGNAL_TYPE = 1003;
    }
}
