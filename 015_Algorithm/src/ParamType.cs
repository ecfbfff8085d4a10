namespace Algorithm
{
    /// <summary>
    /// IO开出参数的取值(OutTrigParam)，与开出设置界面的下拉序号一致：
    /// 数据类型0为单次(手动)输出、1为由输入信号触发；触发方式0为电平方式(带保持时间)
    /// </summary>
    public enum ParamType
    {
        CP_EM_JUSTONCE = 0,
        CP_EM_OUT_TRIG = 1,
        CP_EM_LEVEL = 0,
    }
}
