namespace WelviRex
{
    /// <summary>
    /// 多语言文字编号 (config\&lt;language&gt;\language.xml 中 item 的 id)
    /// </summary>
    public static class LangCommon
    {
        public const int 当前设备不允许操作 = 4060;
    }
}
