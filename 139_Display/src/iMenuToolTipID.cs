namespace Display
{
    /// <summary>
    /// 黄线提示文字在语言文件(language.xml)中的编号
    /// </summary>
    public enum iMenuToolTipID
    {
        YELLOW_LINE_POSITION = 4097,        //黄线位置:
        YELLOW_LINE_MOVE_LIGHT = 4098       //拖动黄线可移动显示位置
    }
}
