namespace Channel
{
    /// <summary>
    /// 静态热电阻测量通道参数
    /// </summary>
    public class AnalogStaticPTMeasure : SignalBaseParam
    {
        public int m_PTType;                //热电阻类型
        public bool m_bShowMV;              //显示电压值
    }
}
