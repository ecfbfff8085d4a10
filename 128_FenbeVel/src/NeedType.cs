namespace FenbeVel
{
    /// <summary>
    /// ConfigImageExtension 返回的图片形式
    /// </summary>
    public enum NeedType
    {
        Image,
        ImageSource,
        Brush,
    }
}
