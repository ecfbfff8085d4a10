namespace PortraitSlice
{
    /// <summary>
    /// 切片图与瀑布图共用的基础数据定义
    /// </summary>
    public class BaseData
    {
        /// <summary>
        /// 需要特殊处理的信号类型，取值与Algorithm.SIGNAL_TYPE中的信号类型码一致
        /// </summary>
        public enum SignalType
        {
            SpectrumOrder = 39,         //阶次谱fft(SIGNAL_TYPE_ORDER_FFT)
            Spectrum3rdOctave = 184,    //阶次谱定转速(SIGNAL_TYPE_ORDER_CYCLE_FFT)
        }
    }
}
