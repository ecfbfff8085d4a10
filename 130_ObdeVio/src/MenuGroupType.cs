namespace ObdeVio
{
    /// <summary>
    /// 插件菜单插入的分组(ChartMenuInfo.ChartMenuType的取值)
    /// </summary>
    public static class MenuGroupType
    {
        public const string BeforeAnalysis = "BeforeAnalysis";
    }
}
