namespace Display
{
    /// <summary>
    /// Carries an operation ID with an optional line index and two untyped parameters. Their
    /// meaning depends on the operation.
    /// </summary>
    public class Command
    {
        /// <summary>
        /// A line index of -1 and null parameters mean the operation targets no particular line.
        /// </summary>
        public Command(int OperateID)
        {
            m_OperateID = OperateID;
            m_wParam = null;
            m_nLineIndex = -1;
            m_lParam = null;
        }
        public Command(int nOperateID, int nLineIndex, object wParam, object lParam)
        {
            m_OperateID = nOperateID;
            m_nLineIndex = nLineIndex;
            m_wParam = wParam;
            m_lParam = lParam;
        }
        public int m_OperateID;
        public int m_nLineIndex;
        public object m_wParam;
        public object m_lParam;
    }
}
