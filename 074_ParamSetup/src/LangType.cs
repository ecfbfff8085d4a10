namespace ParamSetup
{
    /// <summary>
    /// 开关量列表中通道类型一栏的多语言文本号。树中无处记载这几个编号，在本插件其他文本号(38551起)旁选定未用的编号
    /// </summary>
    public static class LangType
    {
        public const int LANG_IO_OUT = 38552;           //开出(各开出设为同一类型时)
        public const int LANG_IO_OUTPUT = 38553;        //开出
        public const int LANG_IO_OPEN_OUTPUT = 38554;   //集电极开路开出(第4个以后的开出)
        public const int LANG_IO_GRATING = 38555;       //光栅开入
    }
}
