namespace ZalneBex
{
    /// <summary>
    /// 频谱分析的全局配置
    /// </summary>
    public static class SpectrumConfig
    {
        /// <summary>
        /// 是否使用新版的命名方式(改变命名方法的功能已删除，现在默认新版命名)
        /// </summary>
        public static bool IsNewVersionName = true;
    }
}
