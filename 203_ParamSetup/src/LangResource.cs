namespace ParamSetup
{
    // 视频设置界面文字在 language.xml 中的编号（MultiLanguage.GetText 的参数）。
    // 树中没有文件记载这些编号的值：以下数值为选定值（62201 起，不与已用编号重叠）。
    public static class LangResource
    {
        public const int Param_Frame = 62201;       // 帧率
        public const int Param_Compress = 62202;    // 压缩
        public const int Param_Resolution = 62203;  // 分辨率
        public const int OSD_Rec = 62204;           // 录像标记 REC
    }
}
