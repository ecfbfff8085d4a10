namespace Algorithm
{
    /// <summary>
    /// 提示文字
    /// </summary>
    public static class AppStrings
    {
        /// <summary>
        /// {0}信号名，{1}请求的统计数据个数
        /// </summary>
        public const string ERR_STATCOUNTTOOLONG = "信号{0}请求读取的统计数据个数{1}超出上限，只读取允许的最大个数。";
    }
}
