/*
 * Turns a left click on the chart's zoom buttons into commands. For each button it asks the
 * drawing-information object for the button's rectangle, and the first rectangle that holds the
 * click point decides which command goes through the chat object. The buttons are checked in a
 * fixed order: X zoom in, Y zoom in, X zoom out, Y zoom out, X reset, Y reset and XY reset. Before
 * a Y zoom, the current scale type is queried and switched to the zoom type if needed. The three
 * reset buttons act only while the static MiddleData.m_bVATest flag is set.
 */
namespace Display
{
    public class CoordZoomInOut : IRespond
    {
        /// <summary>
        /// Operation IDs wrapped in Command objects and handed to m_Chat. Each zoom ID belongs to
        /// exactly one button rectangle below.
        /// </summary>
        private const int CMD_SET_SCALE_TYPE = 111;
        private const int CMD_X_ZOOM_IN = 114;
        private const int CMD_X_ZOOM_OUT = 115;
        private const int CMD_Y_ZOOM_IN = 116;
        private const int CMD_Y_ZOOM_OUT = 117;
        private const int CMD_X_ZOOM_RESET = 193;
        private const int CMD_XY_ZOOM_RESET = 195;
        /// <summary>
        /// Query ID whose answer comes back in the QueryCommand's m_wParam as the current scale
        /// type.
        /// </summary>
        private const int QUERY_SCALE_TYPE = 8;
        /// <summary>
        /// The Y zoom buttons switch the scale type to ZOOM_SCALE_TYPE, and the Y reset button
        /// switches it to RESET_SCALE_TYPE.
        /// </summary>
        private const SCALE_TYPE RESET_SCALE_TYPE = (SCALE_TYPE)1;
        private const SCALE_TYPE ZOOM_SCALE_TYPE = (SCALE_TYPE)2;

        /// <summary>
        /// Filled only by the setters below. Once m_MiddleData and m_DrawInformation are set,
        /// LButtonDown uses m_Chat without a null check, so SetChat must be called too.
        /// </summary>
        protected Chat m_Chat;
        protected MiddleData m_MiddleData;
        protected IDrawInformation m_DrawInformation;
        protected LineCoordData m_lineCoorddata;
        public void SetChat(Chat chat)
        {
            m_Chat = chat;
        }
        public void SetMiddleData(MiddleData mid)
        {
            m_MiddleData = mid;
        }
        public void SetDrawInfromation(IDrawInformation drawinfor)
        {
            m_DrawInformation = drawinfor;
        }
        public void SetLineCoordData(LineCoordData linecoorddata)
        {
            m_lineCoorddata = linecoorddata;
        }
        /// <summary>
        /// Returns true when a button consumed the click. It returns false when no handled button
        /// contains the point or the middle data or drawing information is missing.
        /// </summary>
        public override bool LButtonDown(System.Drawing.Point point, System.IntPtr pWnd)
        {
            System.Drawing.Rectangle rc = new System.Drawing.Rectangle();
            Command cmd = null;
            if (m_MiddleData != null && m_DrawInformation != null)
            {
                // A false result means this button has no rectangle, so the check moves on to the
                // next button.
                if (m_DrawInformation.GetLocalXZoomIn(out rc))
                {
                    if (rc.Contains(point))
                    {
                        cmd = new Command(CMD_X_ZOOM_IN);
                        // X zoom commands carry line index -1, while the Y zoom commands leave it
                        // unset.
                        cmd.m_nLineIndex = -1;
                        m_Chat.ReceiveOperateID(cmd);
                        return true;
                    }
                }
                if (m_DrawInformation.GetLocalYZoomIn(out rc))
                {
                    if (rc.Contains(point))
                    {
                        // If the query fails, the scale-type step is skipped but the Y zoom
                        // command is still sent.
                        QueryCommand cmdtemp = new QueryCommand(QUERY_SCALE_TYPE);
                        if (m_Chat.Query(cmdtemp))
                        {
                            SCALE_TYPE scaletype = (SCALE_TYPE)cmdtemp.m_wParam;
                            // For example, if the query returns RESET_SCALE_TYPE, a set command
                            // carrying ZOOM_SCALE_TYPE goes first and then Y zoom in. If the type
                            // is already ZOOM_SCALE_TYPE, only Y zoom in is sent.
                            if (scaletype != ZOOM_SCALE_TYPE)
                            {
                                cmd = new Command(CMD_SET_SCALE_TYPE);
                                cmd.m_wParam = ZOOM_SCALE_TYPE;
                                m_Chat.ReceiveOperateID(cmd);
                            }
                        }
                        cmd = new Command(CMD_Y_ZOOM_IN);
                        m_Chat.ReceiveOperateID(cmd);
                        return true;
                    }
                }
                if (m_DrawInformation.GetLocalXZoomOut(out rc))
                {
                    if (rc.Contains(point))
                    {
                        cmd = new Command(CMD_X_ZOOM_OUT);
                        cmd.m_nLineIndex = -1;
                        m_Chat.ReceiveOperateID(cmd);
                        return true;
                    }
                }
                if (m_DrawInformation.GetLocalYZoomOut(out rc))
                {
                    if (rc.Contains(point))
                    {
                        QueryCommand cmdtemp = new QueryCommand(QUERY_SCALE_TYPE);
                        if (m_Chat.Query(cmdtemp))
                        {
                            SCALE_TYPE scaletype = (SCALE_TYPE)cmdtemp.m_wParam;
                            if (scaletype != ZOOM_SCALE_TYPE)
                            {
                                cmd = new Command(CMD_SET_SCALE_TYPE);
                                cmd.m_wParam = ZOOM_SCALE_TYPE;
                                m_Chat.ReceiveOperateID(cmd);
                            }
                        }
                        cmd = new Command(CMD_Y_ZOOM_OUT);
                        m_Chat.ReceiveOperateID(cmd);
                        return true;
                    }
                }
                if (m_DrawInformation.GetLocalXZoomReset(out rc))
                {
                    if (rc.Contains(point))
                    {
                        // With the flag cleared, the click is not consumed here and falls through
                        // to the remaining button checks.
                        if (MiddleData.m_bVATest)
                        {
                            cmd = new Command(CMD_X_ZOOM_RESET);
                            // The chat object itself travels as the command parameter.
                            cmd.m_wParam = m_Chat;
                            m_Chat.ReceiveOperateID(cmd);
                            return true;
                        }
                    }
                }
                if (m_DrawInformation.GetLocalYZoomReset(out rc))
                {
                    if (rc.Contains(point))
                    {
                        if (MiddleData.m_bVATest)
                        {
                            // Y reset sends no separate reset command. It only switches the scale
                            // type to RESET_SCALE_TYPE when it differs, and it returns true even
                            // if the query fails.
                            QueryCommand cmdtemp = new QueryCommand(QUERY_SCALE_TYPE);
                            if (m_Chat.Query(cmdtemp))
                            {
                                SCALE_TYPE scaletype = (SCALE_TYPE)cmdtemp.m_wParam;
                                if (scaletype != RESET_SCALE_TYPE)
                                {
                                    cmd = new Command(CMD_SET_SCALE_TYPE);
                                    cmd.m_wParam = RESET_SCALE_TYPE;
                                    m_Chat.ReceiveOperateID(cmd);
                                }
                            }
                            return true;
                        }
                    }
                }

                //XY
                if (m_DrawInformation.GetLocalXYZoomReset(out rc))
                {
                    if (rc.Contains(point))
                    {
                        if (MiddleData.m_bVATest)
                        {
                            cmd = new Command(CMD_XY_ZOOM_RESET);
                            cmd.m_wParam = m_Chat;
                            m_Chat.ReceiveOperateID(cmd);
                            return true;
                        }
                    }
                }
            }
            return false;

        }
    };
}
