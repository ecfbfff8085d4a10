namespace Channel
{
    /// <summary>
    /// 数字信号输入通道参数：信号的名称、单位和说明
    /// </summary>
    public class DigitalChnParam : SignalBaseParam
    {
        public string m_strName = "";
        public string m_strUnit = "";
        public string m_strDetail = "";
    }
}
