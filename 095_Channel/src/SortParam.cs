namespace Channel
{
    /// <summary>
    /// 测量分量：通道属性中以文字保存，查询时由文字转换得到
    /// </summary>
    public class SortParam
    {
        public string m_strSort = "";

        public static explicit operator SortParam(string strSort)
        {
            return new SortParam { m_strSort = strSort ?? "" };
        }
    }
}
