namespace ViewControl
{
    // 本插件界面文字在 language.xml 中的编号（MultiLanguage.GetText 的参数）。
    // 树中没有文件记载此编号的值：为选定值（取本插件文本段 386xx 中未用的号）。
    public enum MultiLanguageEnum
    {
        TXT_DragIDCardControl = 38600,     //刻度组图表名称
    }
}
