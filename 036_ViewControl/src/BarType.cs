namespace ViewControl
{
    /// <summary>
    /// Bar图的绘制样式。值即布局序号：BarView的单选按钮bBarType0~3、右键菜单项(10602~10605)与
    /// 布局文件中的"DrawT"都按此序号存取；新Bar图把它原样交给NewDrawBarGraph.SetDrawGraphType。
    /// 各值的序号没有文件记载，按菜单项的先后选定。
    /// </summary>
    public enum BarType
    {
        Column = 0,
        ThreeD = 1,
        Needle = 2,
        LED = 3,
        // 新Bar图的默认样式；没有文件记载它对应哪种画法，选定与旧Bar图的默认样式(ThreeD)相同
        发展型 = ThreeD,
    }

    /// <summary>
    /// NewDrawBarGraph的画法，与BarType同序号(新Bar图以(int)BarType设置)。
    /// </summary>
    public enum EnumBarModelGraphType
    {
        COLUMN = BarType.Column,
        THREE = BarType.ThreeD,
        NEEDLE = BarType.Needle,
        LED = BarType.LED,
    }
}
