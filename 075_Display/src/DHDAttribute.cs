namespace Display
{
    /// <summary>
    /// 显示组件的初始化：注册从本程序集资源中加载依赖程序集的解析器(DisplayCommon.AssemblyLoad)
    /// </summary>
    internal static class DHDAttribute
    {
        internal static void AttributeInitialize()
        {
            global::DisplayCommon.AssemblyLoad.LoadAssemlby();
        }
    }
}
