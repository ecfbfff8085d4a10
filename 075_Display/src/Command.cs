/*
 * Declares Command, a message of an operation number, a line index and two untyped parameters,
 * together with named constants for operation numbers. Most constants take their values from
 * OPERATE_ID entries, so changing an OPERATE_ID value changes the number sent under its alias too.
 */
namespace Display
{
    public class Command
    {
        /// <summary>
        /// The single-argument form marks no particular line with index -1 and leaves both
        /// parameters null.
        /// </summary>
        public Command(int OperateID)
        {
            m_OperateID = OperateID;
            m_wParam = null;
            m_nLineIndex = -1;
            m_lParam = null;
        }
        /// <summary>
        /// Chains to the four-argument constructor with lParam set to null.
        /// </summary>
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
            /// <summary>
            /// Each member takes the numeric value of the named OPERATE_ID entry, so casting a
            /// member to int gives that same operation number.
            /// </summary>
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
            /// <summary>
            /// Unlike CMD_AUTO_SCALE, these two numbers are literals rather than OPERATE_ID
            /// entries.
            /// </summary>
            public const int CMD_ENABLE_CHATSWITCH = 901;
            public const int CMD_RELATED_AXIS = 902;
        }
        /// <summary>
        /// 指针图(113 MeterChatView)所收命令号的名字，取OPERATE_ID中同义项的值
        /// (Bar图、数字图、其参数面板与BaseControl所发的同一组号)
        /// </summary>
        public static class OperateID
        {
            /// <summary>
            /// Each name aliases one OPERATE_ID entry; names such as Boundary1311 also appear in
            /// QueryCommand.OperateID, but here they carry command values.
            /// </summary>
            public const int ResizeBound = OPERATE_ID.OPERATE_VIEW_RESIZE;
            public const int SetLute = OPERATE_ID.OPERATE_VERT_LINE_CHANGE;            //列数
            public const int AddSignal = OPERATE_ID.OPERATE_ADD_LINE;
            public const int RemoveSignal = OPERATE_ID.OPERATE_DELETE_LINE;
            public const int AnchorMove = OPERATE_ID.OPERATE_SET_YELLOWPOS;
            public const int ShowAllSignal = OPERATE_ID.OPERATE_PROCESS_MORELINE;
            public const int SendOffLineDataPos = OPERATE_ID.OPERATE_CURSOR_MOVETO_POS;
            public const int SetMaxMinCoord = OPERATE_ID.OPERATE_BAR_EDIT_MAXMIN;
            public const int SetStatType = OPERATE_ID.OPERATE_STAT_INTERVAL_CHANGE;   //统计方式与间隔时间
            public const int SetMaxMinCoordType = OPERATE_ID.OPERATE_CHANGE_BARMAXMINAREA;
            public const int SetMeterType = OPERATE_ID.OPERATE_CHANGE_BARTYPE;
            public const int SetUnitShow = OPERATE_ID.OPERATE_CHANGE_SHOWUNIT;
            public const int SetShowMaxMinValue = OPERATE_ID.OPERATE_CHANGE_SHOWMAXMIN;
            public const int SetStatTL = OPERATE_ID.OPERATE_STAT_TYPE;                 //按时间周期统计
            public const int OverstepBoundaryParam1235 = OPERATE_ID.OPERATE_CHANGE_UPALARM1;
            public const int Boundary1312 = OPERATE_ID.COORDINATE_EDIT_UPBRUSH1;
            public const int OverstepBoundaryParam1234 = OPERATE_ID.OPERATE_CHANGE_UPALARM2;
            public const int Boundary1311 = OPERATE_ID.COORDINATE_EDIT_UPBRUSH2;
            public const int NormalParam1216 = OPERATE_ID.COORDINATE_EDIT_NOMALBRUSH;
            public const int OverstepBoundaryParam1236 = OPERATE_ID.OPERATE_CHANGE_LOWALARM2;
            public const int Boundary1313 = OPERATE_ID.COORDINATE_EDIT_LOWBRUSH2;
            public const int OverstepBoundaryParam1237 = OPERATE_ID.OPERATE_CHANGE_LOWALARM1;
            public const int Boundary1314 = OPERATE_ID.COORDINATE_EDIT_LOWBRUSH1;
        }
        /// <summary>
        /// Public fields set by the constructors and readable by any receiver; m_nLineIndex is -1
        /// when no line is targeted.
        /// </summary>
        public int m_OperateID;
        public int m_nLineIndex;
        public object m_wParam;
        public object m_lParam;
    }
}
