namespace Algorithm
{
    /// <summary>
    /// 数据文件打开/创建失败提示的文本编号(选定，见Msg)
    /// </summary>
    public enum MultiLanguageID
    {
        ANALYSIS_ALL_FILEEXIST = 30002,     //打开
        ANALYSIS_ALL_CREATEFILE = 30003,    //创建
        Algorithm_DeleteAllFile = 30004,    //{0}文件失败：{1}
    }
}
