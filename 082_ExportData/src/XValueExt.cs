namespace ExportData
{
    internal static class XValueExt
    {
        /// <summary>
        /// 横坐标值连同单位的文本，如 50Hz
        /// </summary>
        public static string GetXValueStr(this double value, string unit)
        {
            return value.ToString() + unit;
        }
    }
}
