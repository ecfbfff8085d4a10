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
        public Command(int nOperateID, int nLineIndex, object wParam)
            : this(nOperateID, nLineIndex, wParam, null)
        {
        }
        public Command(int nOperateID, int nLineIndex, object wParam, object lParam)
        {
            m_OperateID = nOperateID;
            m_nLineIndex = nLineIndex;
            m_wParam = wParam;
            m_lParam = lParam;
        }
        /// <summary>
        /// 暂停刷新期间排队的命令在恢复时按此优先级重发：重建、重取数据、刷新
        /// </summary>
        public enum ID
        {
            PROCESS_START = OPERATE_ID.OPERATE_CREATE_MODULE,
            PROCESS_STOP = OPERATE_ID.OPERATE_GET_ORIGIN_DATA,
            PROCESS_UPDATE = OPERATE_ID.OPERATE_REFRESH_CHAT
        }
        /// <summary>
        /// 预览图形(013 疲劳分析的 S-N 曲线)所发命令号：自动刻度即刻度改变(wParam 为刻度类型)；
        /// 禁止图形切换、关联坐标轴两项树中无处记载其编号，取选定值
        /// </summary>
        public static class COMMAND_EN
        {
            public const int CMD_AUTO_SCALE = OPERATE_ID.OPERATE_SCALE_CHANGE;
            public const int CMD_ENABLE_CHATSWITCH = 901;
            public const int CMD_RELATED_AXIS = 902;
        }
        public int m_OperateID;
        public int m_nLineIndex;
        public object m_wParam;
        public object m_lParam;
    }
}
