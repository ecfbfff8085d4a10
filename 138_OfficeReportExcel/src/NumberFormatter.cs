namespace OfficeReport.Excel
{
    /// <summary>
    /// 列号与Excel列字母的转换
    /// </summary>
    public static class NumberFormatter
    {
        /// <summary>
        /// 列号(从1开始)转为26进制字母，例如1为A，26为Z，27为AA
        /// </summary>
        public static string ToNumberSystem26(int n)
        {
            string s = string.Empty;
            while (n > 0)
            {
                int m = (n - 1) % 26;
                s = (char)('A' + m) + s;
                n = (n - 1) / 26;
            }
            return s;
        }
    }
}
