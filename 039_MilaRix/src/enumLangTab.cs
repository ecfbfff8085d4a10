namespace ObdeVio
{
    /// <summary>
    /// 开始菜单的多语言文本编号（MultiLanguage.GetText）；没有文件记载其编号，取名字后的数字
    /// </summary>
    public enum enumLangTab
    {
        StartMenu_137 = 137,
        StartMenu_166 = 166
    }
}
