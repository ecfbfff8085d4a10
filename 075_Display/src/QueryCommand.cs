namespace Display
{
    /// <summary>
    /// Query counterpart of Command, with the same fields but no default constructor for ID only.
    /// </summary>
    public class QueryCommand
    {
        public QueryCommand(int nOperateID, int nLineIndex, object wParam, object lParam)
        {
            m_OperateID = nOperateID;
            m_wParam = wParam;
            m_nLineIndex = nLineIndex;
            m_lParam = lParam;
        }
        public int m_OperateID;
        public int m_nLineIndex;
        public object m_wParam;
        public object m_lParam;
    }
}
