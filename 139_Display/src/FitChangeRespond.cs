/*
 * Turns a left click on the chart's fitting and analysis buttons into commands sent through the
 * chat object. Nothing is handled unless the middle data marks the chart as an XY chart. The
 * buttons are checked in a fixed order: RP fit, line fit, cycle fit, Tafel fit and peak analysis.
 * The first button whose rectangle contains the click point sends its command and ends the
 * handling.
 */
namespace Display
{
    public class FitChangeRespond : IRespond
    {
        /// <summary>
        /// Operation IDs for the five buttons, one each, wrapped in Command objects passed to
        /// m_Chat.
        /// </summary>
        private const int CMD_RP_FIT = 350;
        private const int CMD_LINE_FIT = 351;
        private const int CMD_CYCLE_FIT = 352;
        private const int CMD_TAFEL_FIT = 353;
        private const int CMD_PEAK_ANALYSIS = 354;

        /// <summary>
        /// Set through the setters below. LButtonDown needs m_MiddleData and m_DrawInformation
        /// non-null and then uses m_Chat without a check.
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
        /// Returns true only when one of the five button rectangles contains the point and its
        /// command has been sent.
        /// </summary>
        public override bool LButtonDown(System.Drawing.Point point, System.IntPtr pWnd)
        {
            Command cmd = null;
            System.Drawing.Rectangle rc = new System.Drawing.Rectangle();
            if (m_MiddleData != null && m_DrawInformation != null)
            {
                // A non-XY chart rejects the click before any rectangle is fetched.
                if(!m_MiddleData.m_nXYChart)
                {
                    return false;
                }
                // A false result means the button has no rectangle, so it is skipped.
                if (m_DrawInformation.GetLocalRPFit(out rc))
                {
                    if (rc.Contains(point))
                    {
                        cmd = new Command(CMD_RP_FIT);
                        // Each fit command carries the chat object itself as its parameter.
                        cmd.m_wParam = m_Chat;
                        m_Chat.ReceiveOperateID(cmd);
                        return true;
                    }
                }
                if (m_DrawInformation.GetLocalLineFit(out rc))
                {
                    if (rc.Contains(point))
                    {
                        cmd = new Command(CMD_LINE_FIT);
                        cmd.m_wParam = m_Chat;
                        m_Chat.ReceiveOperateID(cmd);
                        return true;
                    }
                }
                if (m_DrawInformation.GetLocalCycleFit(out rc))
                {
                    if (rc.Contains(point))
                    {
                        cmd = new Command(CMD_CYCLE_FIT);
                        cmd.m_wParam = m_Chat;
                        m_Chat.ReceiveOperateID(cmd);
                        return true;
                    }
                }
                if (m_DrawInformation.GetLocalTafelFit(out rc))
                {
                    if (rc.Contains(point))
                    {
                        cmd = new Command(CMD_TAFEL_FIT);
                        cmd.m_wParam = m_Chat;
                        m_Chat.ReceiveOperateID(cmd);
                        return true;
                    }
                }
                if (m_DrawInformation.GetLocalPeakAnalysis(out rc))
                {                   
                    if (rc.Contains(point))
                    {
                        cmd = new Command(CMD_PEAK_ANALYSIS);
                        cmd.m_wParam = m_Chat;
                        m_Chat.ReceiveOperateID(cmd);
                        return true;
                    }
                    
                }
                // Reached when the chart is an XY chart but the point lies outside every available
                // button.
                return false;
            }
            return false;
        }
    };
}
