namespace Channel
{
    /// <summary>
    /// 测量位置：通道属性中以文字保存，查询时由文字转换得到
    /// </summary>
    public class SetupParam
    {
        public string m_strSetup = "";

        public static explicit operator SetupParam(string strSetup)
        {
            return new SetupParam { m_strSetup = strSetup ?? "" };
        }
    }
}
