/*
 * Declares QueryCommand, the query-side message carrying an operation number, a line index and two
 * untyped parameters, plus named query numbers and two enums. ResetPara lets one instance be
 * reused for a new query under the same number.
 */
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
        /// <summary>
        /// Unlike Command, there is no three-argument form, so lParam has to be passed explicitly.
        /// </summary>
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
            // Restores the same defaults as the single-argument constructor.
            m_wParam = null;
            m_nLineIndex = -1;
            m_lParam = null;
        }
        /// <summary>
        /// 指针图(113 MeterChatView)所答查询号的名字，取QUERY_ID中同义项的值
        /// </summary>
        public static class OperateID
        {
            /// <summary>
            /// Each name aliases one QUERY_ID entry; names shared with Command.OperateID, such as
            /// Boundary1311, refer to QUERY_ID here, not OPERATE_ID.
            /// </summary>
            public const int RequestAllSignalInfo = QUERY_ID.OPERATE_QUERY_SIGNAL;
            public const int RequestRowAndCloumn = QUERY_ID.OPERATE_QUERY_VERTICALCOUNT;
            public const int ShowShortcutTab = QUERY_ID.OPERATE_QUERY_ISINLINEAREA;
            public const int RequestMaxMinCoord = QUERY_ID.OPERATE_QUERY_MAXMINAREA;
            public const int Boundary1311 = QUERY_ID.OPERATE_QUERY_UPCOLOR2;
            public const int Boundary1313 = QUERY_ID.OPERATE_QUERY_LOWCOLOR2;
            public const int OverstepBoundaryParam1234 = QUERY_ID.OPERATE_QUERY_UPALARM2;
            public const int OverstepBoundaryParam1236 = QUERY_ID.OPERATE_QUERY_LOWALARM2;
            public const int NormalParam1216 = QUERY_ID.OPERATE_QUERY_NOMALCOLOR;
            public const int RequestShowUnit = QUERY_ID.OPERATE_QUERY_DRAWUNIT;
            public const int RequestShowMaxMinValue = QUERY_ID.OPERATE_QUERY_SHOWMAXMINMARK;
            public const int RequestMeterType = QUERY_ID.OPERATE_QUERY_BARTYPE;
            public const int RequestStatType = QUERY_ID.OPERATE_QUERY_BARSTATTYPE;
            public const int RequestStatTL = QUERY_ID.OPERATE_STAT_INTERVAL_CHANGE;
            public const int OverstepBoundaryParam1235 = QUERY_ID.OPERATE_QUERY_UPALARM1;
            public const int Boundary1312 = QUERY_ID.OPERATE_QUERY_UPCOLOR1;
            public const int OverstepBoundaryParam1237 = QUERY_ID.OPERATE_QUERY_LOWALARM1;
            public const int Boundary1314 = QUERY_ID.OPERATE_QUERY_LOWCOLOR1;
        }
        /// <summary>
        /// 统计方式(统计数据类型下拉的序号，命令405/查询61)：0瞬时值、1平均、2最大、3最小，同数字图
        /// </summary>
        public enum KeySidUnsid
        {
            /// <summary>
            /// Values are explicit, so reordering the members keeps their numbers.
            /// </summary>
            NotSelectOnly = 0,
            Numerical = 1,
            Max = 2,
            Min = 3,
        }
        /// <summary>
        /// 信号数据的类型(Signal.GetDataType)，值同Algorithm.DataBuffer
        /// </summary>
        public enum SignalDataType
        {
            /// <summary>
            /// The only member, equal in value to Algorithm.DataBuffer.TIME_SERIAL_DATA, so it can
            /// be compared with that constant after a cast.
            /// </summary>
            Analog = Algorithm.DataBuffer.TIME_SERIAL_DATA,
        }
        /// <summary>
        /// Public fields; m_OperateID survives ResetPara while the other three are cleared.
        /// </summary>
        public int m_OperateID;
        public int m_nLineIndex;
        public object m_wParam;
        public object m_lParam;
    }
}
