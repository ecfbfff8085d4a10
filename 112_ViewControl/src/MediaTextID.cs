namespace ViewControl
{
    /// <summary>
    /// 图片保存用的语言表文本号：文件过滤器(含bmp)
    /// </summary>
    internal enum FileID
    {
        picture = 3563,
    }

    /// <summary>
    /// 图片保存对话框标题的语言表文本号
    /// </summary>
    internal enum ErrorCode
    {
        ERR_SAVE = 4030,
    }
}
