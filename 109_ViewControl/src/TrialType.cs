namespace ViewControl
{
    /// <summary>
    /// 试验类型。按值的顺序与语言文本5106的各项一一对应（顺序无文件记载，自选）
    /// </summary>
    public enum TrialType
    {
        Elas,
        Press,
        Pull,
        Bend,
        BSB,
    }

    /// <summary>
    /// 截面类型，顺序即截面下拉框的序号：矩形、圆形、空心圆、空心矩形
    /// </summary>
    public enum SectionTypes
    {
        Rectangle,
        Circle,
        HollowCircle,
        HollowRectangle,
    }
}
