namespace ObdeVio
{
    /// <summary>
    /// 系统提示的文字编号(见 config/语言/language.xml)；编号为本处所定
    /// </summary>
    public enum SystemMessage
    {
        EXE_PATH_ERROR = 60401,                 //程序路径错误
    }
}
