namespace ViewControl
{
    /// <summary>
    /// 剪切波视图用到的多语言文本ID。No file records these IDs; the numbers are chosen and must
    /// match the entries of the shipped language.xml.
    /// </summary>
    public static class ConstMultiLangDef
    {
        public const int SHEARWAVESPEED_CHAT_START = 45001;     //起点
        public const int SHEARWAVESPEED_CHAT_DURATION = 45002;  //时长
        public const int SHEARWAVESPEED_CHAT_SPEED = 45003;     //波速 {0}
        public const int CANTCLOSE_SAMPLING = 45004;            //采样中不能关闭
    }

    /// <summary>
    /// Bits of the line cursor display sent with OPERATE_SHOW_YELLOWLINE.
    /// </summary>
    [System.Flags]
    public enum ShowLineBit
    {
        INTEGRAL = 1
    }
}
