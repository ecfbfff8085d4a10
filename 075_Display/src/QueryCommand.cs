namespace Display
{
    /// <summary>
    /// Query counterpart of Command, with the same fields and constructors.
    /// </summary>
    public class QueryCommand
    {
        /// <summary>
        /// A line index of -1 and null parameters mean the query targets no particular line.
        /// </summary>
        public QueryCommand(int nOperateID)
        {
            m_OperateID = nOperateID;
            m_wParam = null;
            m_nLineIndex = -1;
            m_lParam = null;
        }
        public QueryCommand(int nOperateID, int nLineIndex, object wParam, object lParam)
        {
            m_OperateID = nOperateID;
            m_wParam = wParam;
            m_nLineIndex = nLineIndex;
            m_lParam = lParam;
        }
        /// <summary>
        /// 清除上一次查询的参数（查询号不变）
        /// </summary>
        public void ResetPara()
        {
            m_wParam = null;
            m_nLineIndex = -1;
            m_lParam = null;
        }
        public int m_OperateID;
        public int m_nLineIndex;
        public object m_wParam;
        public object m_lParam;
    }
}
