using Display;
using ViewControl;

namespace ObdeVio
{
    /// <summary>
    /// The command and query numbers WaveletChat answers (Command/QueryCommand.m_OperateID), taken
    /// from the numbers the host and the chart's own panel send: a signal is added with 3 and
    /// removed with 4 (BaseControl), the preview range comes with ID_VIEW_WND_MAX_MIN_CHANGED, the
    /// panel sends 140 with a string key. Queries that nothing sends take numbers past QUERY_ID.
    /// </summary>
    public static class moduleargs
    {
        public const int InsertSignalToWnd = (int)XMsgCmd.CMD_SELECT_DEL_ONE;
        public const int REMOVESIGNALFROMWND = (int)XMsgCmd.CMD_SELECT_DEL_ONE_AND_ALL;
        public const int CHANGETOOLTYPE = OPERATE_ID.OPERATE_CURSORTYPE_CHANGE;
        public const int MAXMINIMIZEAPPLICATION = (int)Command_ID.ID_VIEW_WND_MAX_MIN_CHANGED;
        public const int CommParamChanged = 140;

        public const int QueryCursorType = QUERY_ID.OPERATE_QUERY_CURSORTYPE;
        public const int GETSQUARESIGNAL = QUERY_ID.OPERATE_QUERY_SIGNAL;
        public const int MouseMoterCreator = 200;
        public const int GetCurAlarmLabel = 201;
        public const int ISCHATDYNAMICS = 202;
        public const int GETCOLORTYPE = 203;
        public const int ISCHATSPLITMODE = 204;

        /// <summary>Text IDs of the export dialog: the Excel file filter and the export title.</summary>
        public static class SystemEventID
        {
            public const int EVENTID_EXPORTDATA = 4050;
            public const int EVENTID_EXPORTWORDPICTURE = 4066;
        }
    }
}
