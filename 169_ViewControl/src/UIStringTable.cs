namespace ViewControl
{
    /// <summary>
    /// 界面文字编号(MultiLanguage)
    /// </summary>
    public enum UIStringTable
    {
        // 航线XY记录仪属于XY记录仪，窗口名称用XY记录仪的文字(XYDefine.CHAT_NAMEID)
        COMMONYTIMECHATS = 2701
    }
}
