/*
 * Handles mouse events for a draggable vertical yellow marker line on a chart and shows its
 * position in a tooltip. The Set methods and the public m_Origin field need to be filled before
 * mouse events arrive. LButtonDown arms dragging when the press lands on the line. MouseMove then
 * asks the chart for the X value under the cursor and raises the anchor change, and LButtonUp
 * disarms dragging. Creating, activating and retexting the tooltip are marshalled onto the parent
 * control's UI thread.
 */
using System;
using System.Drawing;

namespace Display
{
    public class YellowLineRespond :IRespond
    {
        private Chat m_Chat;
        private MiddleData m_MiddleData;
        private Condition m_Condition;
        private PelsPosition m_PelsPosition;
        private LineCoordData m_LineCoordData;
        private SingleLineArea m_LineArea;
        public OriginDataCondition m_Origin;
        /// <summary>
        /// True only from a press that hit the line until the next button release; MouseMove moves
        /// the line only while it is set.
        /// </summary>
        private bool m_bCanMove = false;
        private System.Windows.Forms.ToolTip m_tooltip = null;
        private System.Windows.Forms.Control m_ParentPanel = null;
        /// <summary>
        /// With a null control no tooltip is created, so Active and ShowText do nothing.
        /// BeginInvoke posts creation asynchronously, so m_tooltip can still be null for the first
        /// mouse events.
        /// </summary>
        public YellowLineRespond(System.Windows.Forms.Control control)
        {
            if (control != null)
                m_ParentPanel = control;
            else
                return;
            if(m_ParentPanel.InvokeRequired)
            {
                System.Windows.Forms.MethodInvoker TempMethod = () =>
                {
                    CreateToolTip();
                };
                m_ParentPanel.BeginInvoke(TempMethod);
                TempMethod = null;
            }
            else
                CreateToolTip();
        }
        public void SetChart(Chat chat)
        {
            m_Chat = chat;
        }
        public void SetMiddleData(MiddleData middledata)
        {
            m_MiddleData = middledata;
        }
        public void SetCondtion(Condition condition)
        {
            m_Condition = condition;
        }
        public void SetPelsPosition(PelsPosition pelsposition)
        {
            m_PelsPosition = pelsposition;
        }
        public void SetLineCoordData(LineCoordData linecoorddata)
        {
            m_LineCoordData = linecoorddata;
        }
        public void SetLineArea(SingleLineArea linearea)
        {
            m_LineArea = linearea;
        }
        /// <summary>
        /// A hit needs the point inside the line area and less than 3 pixels from the line's pixel
        /// column, so a line at x=100 accepts 98 to 102. A detached line can be grabbed even when
        /// m_bActiveLine is false.
        /// </summary>
        public override bool LButtonDown(Point point, IntPtr pWnd)
        {
            if (m_LineCoordData == null || m_PelsPosition == null || m_LineArea == null)
                return false;
            if (m_MiddleData.m_bShowYellowLine)
            {
                if (m_MiddleData.m_bLineDetach)
                {
                    if (m_LineArea.m_SingleRect.Contains(point)
                        && Math.Abs(point.X - m_PelsPosition.m_YellowLinePelsPos) < 3)
                    {
                        m_bCanMove = true;
                        return true;
                    }
                    return false;
                }
                if (m_Condition.m_bActiveLine)
                {
                    if (m_LineArea.m_SingleRect.Contains(point)
                        && Math.Abs(point.X - m_PelsPosition.m_YellowLinePelsPos) < 3)
                    {
                        m_bCanMove = true;
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Releasing always ends a drag but reports the event as not handled.
        /// </summary>
        public override bool LButtonUp(Point point, IntPtr pWnd)
        {
            m_bCanMove = false;
            return false;
        }
        public override bool MouseMove(Point point, IntPtr pWnd)
        {
            bool bFind = false;
            if (m_Chat == null || m_PelsPosition == null
                || m_LineArea == null || m_LineCoordData == null)
                return false;
            if (!m_MiddleData.m_bShowYellowLine)
                return false;
            // bFind gates only the hover feedback (cursor and tooltip). Y data type 0 always
            // qualifies. Block data qualifies unless it is a Bode signal with
            // IsBodeShowRenneliaValue true. Any other type gets no feedback. The drag code below
            // does not look at bFind.
            if (m_Condition.m_YDataType == 0)
            {
                bFind = true;
            }
            else if (m_Condition.m_YDataType == Algorithm.DataBuffer.BLOCK_DATA)
            {
                if (m_Condition.m_YSignalType != Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_BODE)
                {
                    bFind = true;
                }
                else
                {
                    if (!m_Condition.IsBodeShowRenneliaValue())
                        bFind = true;
                }
            }
            if ((Math.Abs(point.X - m_PelsPosition.m_YellowLinePelsPos) < 3) && bFind)
            {
                m_Chat.m_Parent.Cursor = System.Windows.Forms.Cursors.SizeWE;
                if (m_LineArea.m_SingleRect.Contains(point))
                {
                    double dbValue = m_LineCoordData.m_Position.YellowMarkPos;
                    // When the trigger zero is shown and sampling is not continuous, the mark is
                    // shifted back by delay count times delta; a mark of 1.0 with delta 0.001 and
                    // 200 delays shows 0.8.
                    if (m_MiddleData.m_bShowTrigZero)
                    {
                        if (!m_Origin.m_YAxisDataCondition.m_bContinueSample)
                        {
                            dbValue = m_LineCoordData.m_Position.YellowMarkPos - m_LineCoordData.m_dbDelta * m_Origin.m_Position.GetDelayCount();
                        }
                    }
                    ShowToolTip(dbValue);
                    Active(true);
                }
            }
            // Repeats the LButtonDown enable rule on every move, so a drag stops once the line is
            // neither active nor detached.
            if (!m_bCanMove)
                return false;
            if (!m_Condition.m_bActiveLine && !m_MiddleData.m_bLineDetach)
                return false;
            if (!m_LineArea.m_SingleRect.Contains(point))
                return false;
            // The chat converts the pixel X passed in m_wParam into an X value written back into
            // m_wParam; a failed query leaves the anchor unchanged.
            QueryCommand command = new QueryCommand(QUERY_ID.OPERATE_QUERT_XVALUEBASEPELSE);
            command.m_nLineIndex = m_LineArea.GetLineIndex();
            command.m_wParam = (UInt32)point.X;//获得新的指示位置
            if (!m_Chat.Query(command))
                return false;
            double newPos = (uint)command.m_wParam;
            // Reverses the tooltip shift so the anchor is stored without the delay offset; a
            // returned 800 with 200 delays and delta 1 becomes 1000.
            if (m_MiddleData.m_bShowTrigZero)
            {
                if (!m_Origin.m_YAxisDataCondition.m_bContinueSample)
                {
                    newPos += m_Origin.m_Position.GetDelayCount()
                     * m_LineCoordData.m_dbDelta;
                }
            }
            m_Chat.FireAnchorPointChanged(m_LineCoordData.m_Position.BlockIndex, newPos);
            return true;
        }
        private void ShowToolTip( double dbValue)
        {
            int nDigits = m_Condition.m_nDigitsX;
            string str = string.Empty;
            int dataType = 0;
            // dataType 1 asks GetValueTime to read the value as seconds when the X calc type is
            // relative time, and 0 otherwise.
            if (m_Condition.m_nXCalType == CAL_TYPE_X.CAL_TYPE_X_TIME_RELATIVELY)
                dataType = 1;
            int nSampleCount = 0;
            DateTime dt = m_Origin.m_YAxisDataCondition.GetValueTime(m_Origin.m_Position.SampleTime, dbValue, dataType, out nSampleCount, 0);
            // The date part has whole seconds; fractional seconds come from the millisecond value,
            // so 250 ms gives "0.25", trimmed to ".25" and appended.
            string txtY = dt.ToString("yyyy/MM/dd HH:mm:ss");
            string txtY2 = (dt.Millisecond / 1000.0).ToString();
            // The text is a localized label, the value rounded to m_nDigitsX digits, a new line, a
            // second localized label and the timestamp.
            str += ObdeVio.MultiLanguage.GetText((int)iMenuToolTipID.YELLOW_LINE_POSITION);
            str +=  Math.Round(dbValue, nDigits);
            // Dropping the first character removes the leading zero; at 0 ms "0" becomes empty and
            // no fraction is shown.
            txtY2 = txtY2.Substring(1, txtY2.Length - 1);
            txtY += txtY2;
            str += System.Environment.NewLine + ObdeVio.MultiLanguage.GetText(4096) + txtY;
            ShowText(str);
        }
        /// <summary>
        /// Runs on the caller's thread, unlike the other tooltip accesses.
        /// </summary>
        public override void Dispose()
        {
            if (m_tooltip != null)
            {
                m_tooltip.RemoveAll();
                m_tooltip.Dispose();
            }
            m_tooltip = null;
        }
        private void CreateToolTip()
        {
            m_tooltip = new System.Windows.Forms.ToolTip();
            m_tooltip.SetToolTip(m_ParentPanel, ObdeVio.MultiLanguage.GetText((int)iMenuToolTipID.YELLOW_LINE_MOVE_LIGHT));
            // The tooltip starts inactive; MouseMove turns it on through Active when the cursor
            // hovers over the line inside the area.
            m_tooltip.Active = false;
        }
        private void Active(bool bActive)
        {
            if (m_tooltip == null)
                return;
            if (m_ParentPanel.InvokeRequired)
            {
                System.Windows.Forms.MethodInvoker TempMethod = () =>
                {
                    m_tooltip.Active = bActive;
                };
                // Invoke blocks until the UI thread has applied the change, so the tooltip state
                // is updated before MouseMove goes on.
                m_ParentPanel.Invoke(TempMethod);
                TempMethod = null;
            }
            else
                m_tooltip.Active = bActive;
        }

        private void ShowText(string strText)
        {
            if(m_tooltip == null)
                return;
            if (m_ParentPanel.InvokeRequired)
            {
                System.Windows.Forms.MethodInvoker TempMethod = () =>
                {
                    // Replaces the tooltip text set at creation with the current position text.
                    m_tooltip.SetToolTip(m_ParentPanel, strText);
                };
                m_ParentPanel.Invoke(TempMethod);
                TempMethod = null;
            }
            else
                m_tooltip.SetToolTip(m_ParentPanel, strText);
        }
    }
}
