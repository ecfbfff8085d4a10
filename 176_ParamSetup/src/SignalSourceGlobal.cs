namespace ParamSetup
{
    /// <summary>
    /// 信号源设置插件的界面文字在 language.xml 中的编号（MultiLanguage.GetText 的参数）。
    /// 树中没有文件记载这些编号的值：以下数值为选定值（62301 起，不与已用编号重叠）。
    /// </summary>
    public static class SignalSourceGlobal
    {
        public static class FormText
        {
            public const int Item_Source = 62301;   // 信号源
        }
    }
}
