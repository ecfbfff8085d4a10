namespace ThreeDGraph
{
    /// <summary>
    /// 坐标标注按信号类型区分时用到的信号类型码，取值与Algorithm.SIGNAL_TYPE一致。
    /// 只在本程序集内可见，免得与Algorithm.Signal重名。
    /// </summary>
    internal enum Signal
    {
        BDFXQ = 39,     //阶次谱fft，X轴为阶次，标注带X
        DC = 184,       //阶次谱(定转速)
    }
}
