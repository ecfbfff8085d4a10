namespace FenbeVel
{
    /// <summary>
    /// 文件浏览时列出的文件类型
    /// </summary>
    public enum DHFileTypeEnum
    {
        Unknown,
        ProjectFile,
        TestFile,
        Only_Project,
        Only_Runs,
        Only_Setup,
        GY201Time,
        GY201Freq,
        DHData71,
    }
}
