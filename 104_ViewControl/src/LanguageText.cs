namespace ViewControl
{
    // 本部件界面文字在 language.xml 中的编号（MultiLanguage.GetText 的参数）。
    // 树中没有文件记载这些编号的值：以下数值为选定值（64001 起，不与已用编号重叠）。
    public enum LanguageText
    {
        LD_Title = 64001,       //负荷挠度图表标题
        LmDv_All,               //通道列表中的“全部”项
    }
}
