namespace Display
{
    /// <summary>
    /// 曲线Y数据的类型(Condition.m_YDataType)：时间序列、块数据、统计数据
    /// </summary>
    public enum SignalShowData
    {
        DATA_TYPE_WANDER = 0,   //时间序列(波形)
        DATA_TYPE_AMPL = 1,     //块数据(幅值)
        DATA_TYPE_PHASE = 2     //统计数据
    }
}
