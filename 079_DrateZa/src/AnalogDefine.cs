namespace DrateZa
{
    /// <summary>
    /// 实验用户自定义类型宏
    /// </summary>
    public class AnalogDefine
    {
        /// <summary>
        /// 算法组名
        /// </summary>
        public const int Analog_Group = 0;

        /// <summary>
        /// 算法属性
        /// </summary>
        public const int Analog_ALGORITHM = 0;

        /// <summary>
        /// 信号属性
        /// </summary>
        public const int Analog_SIGNAL_TYPE = 2001;
    }
}
