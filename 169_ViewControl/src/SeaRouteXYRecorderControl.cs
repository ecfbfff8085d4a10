/*
 * Shows cursor offsets from a reference line or circle on an XY chart fed by three signals. Signal
 * infos picked in the tree toggle in and out of m_lstSignalInfo. Once three distinct Detail kinds
 * are held, they are ordered as X, Y and associated signal, and the chat's lines are replaced by
 * one line built by LineAgent. Each held signal's events are subscribed, so deletion, closing or
 * switching off drops its info. Cursor moves on the chat call DrawTips, which fills a result panel
 * that is visible once three infos are held. The reference settings are shared with the chat,
 * which saves and loads them with its layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Display;
using Algorithm;
using System.Xml;
using ObdeVio;

namespace ViewControl
{
    public class SeaRouteXYRecorderControl : BaseControl
    {
        /// <summary>
        /// Held infos for the X, Y and associated roles; PairsXYLineChange adds to it only while
        /// fewer than three are held.
        /// </summary>
        protected List<SignalInfo> m_lstSignalInfo;
        public int m_SignalPairType;
        /// <summary>
        /// Points shown outside analysis mode; the span is this count over the Y sample rate, so 64
        /// points at 32 Hz span 2 s.
        /// </summary>
        public int m_nDataCount = 64;
        public double m_dbLastTime;
        /// <summary>
        /// Latest offset texts; they are strings because they may hold "---" when no offset
        /// applies.
        /// </summary>
        private string m_DeltaX;
        private string m_DeltaY;
        private double m_DeltaAngle;
        private SeaRouteXYRecorderParam m_SeaRouteXYRecorderParam;
        private ProjectChat.DisplayResultControl resultControl;

        /// <summary>
        /// Signals found and subscribed by RegisterEventDelSignal; DrawTips does nothing until it
        /// holds three.
        /// </summary>
        private List<Algorithm.Signal> m_CalSignal;

        private string m_TitleInfo;

        /// <summary>
        /// The result panel starts hidden and is added as a child, so SetResultControlVisible only
        /// has to toggle it.
        /// </summary>
        public SeaRouteXYRecorderControl()
        {
            m_lstSignalInfo = new List<SignalInfo>();
            m_CalSignal = new List<Algorithm.Signal>();
            resultControl = new ProjectChat.DisplayResultControl();
            resultControl.Visible = false;
            Controls.Add(resultControl);
        }

        /// <summary>
        /// Stores the given list object itself, not a copy, then shows the result panel if three or
        /// more infos are already held.
        /// </summary>
        public void SetSignalInfosAndParam( List<SignalInfo> lstinfo, SeaRouteXYRecorderParam mSeaRouteXYRecorderParam)
        {
            m_lstSignalInfo = lstinfo;
            m_SeaRouteXYRecorderParam = mSeaRouteXYRecorderParam;
            SetResultControlVisible();
        }

        /// <summary>
        /// Asks the chat for its current XY signal infos and stores their serials in
        /// m_SelSignalSerial, which PairsXYLineChange later searches. Callers get a copy, so
        /// changing the returned array leaves the stored one intact.
        /// </summary>
        public override String[] GetSelectSignal()
        {
            QueryCommand cmd = new QueryCommand(QUERY_ID.OPERATE_QUERY_XY_SIGNALINFO);
            m_Chat.Query(cmd);
            List<SignalInfo> lstinfo = cmd.m_wParam as List<SignalInfo>;
            m_SelSignalSerial = lstinfo.Select(F => F.SerialNumber).ToArray<string>();
            lstinfo = null;
            string[] sel_signalSerial = new string[m_SelSignalSerial.Length];
            Array.Copy(m_SelSignalSerial, sel_signalSerial, m_SelSignalSerial.Length);
            return sel_signalSerial;
        }

        /// <summary>
        /// Handles one toggled signal: its handlers are removed first, the list is toggled, then
        /// every held signal is subscribed again and m_CalSignal rebuilt. Nothing happens before
        /// the signal query is set.
        /// </summary>
        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            if (m_SignalQuery == null)
                return;
            Signal currsignal = m_SignalQuery.FindSignal(signainfo.RunSerialNumber, signainfo.SignalType, signainfo.SerialNumber);
            if (currsignal != null)
                UnRegisSourceSignal(currsignal);
            PairsXYLineChange(signainfo.SerialNumber, signainfo);

            RegisterEventDelSignal();
            SetResultControlVisible();
        }

        private void SetResultControlVisible()
        {
            if (m_lstSignalInfo.Count >= 3)
            {
                resultControl.Visible = true;
                SetDisplayInfo();
            }
            else
            {
                resultControl.Visible = false;
            }
        }

        /// <summary>
        /// Removing each handler before adding it keeps one subscription per signal however often
        /// this runs. Signals not found are skipped, so m_CalSignal can hold fewer entries than
        /// m_lstSignalInfo.
        /// </summary>
        private void RegisterEventDelSignal()
        {
            Signal signal = null;
            m_CalSignal.Clear();
            for (int i = 0; i < m_lstSignalInfo.Count; i++)
            {
                signal = m_SignalQuery.FindSignal(m_lstSignalInfo[i].RunSerialNumber, m_lstSignalInfo[i].SignalType, m_lstSignalInfo[i].SerialNumber);
                if (signal != null)
                {
                    UnRegisSourceSignal(signal);
                    RegisSourceSignal(signal);
                    m_CalSignal.Add(signal);
                }
            }        
        }

        /// <summary>
        /// A serial found in m_SelSignalSerial is a removal: the entry at the same index in
        /// m_lstSignalInfo is dropped and the chat's lines are cleared with the remaining list. Any
        /// other serial is an addition, accepted only while fewer than three infos are held and its
        /// Detail is new.
        /// </summary>
        private void PairsXYLineChange(String strSerialNumber, SignalInfo signainfo)
        {
            string[] sel_signalSerial = m_SelSignalSerial;
            int nisunSelSignalSerial = -1;
            if (sel_signalSerial != null)
            {
                for (int i = 0; i < sel_signalSerial.Length; i++)
                {
                    if (strSerialNumber == sel_signalSerial[i])
                    {
                        nisunSelSignalSerial = i;
                        break;
                    }
                }
            }


            if (nisunSelSignalSerial == -1)
            {
                if (m_lstSignalInfo.Count < 3)
                {
                    if(!IsContainDetail(signainfo))
                        m_lstSignalInfo.Add(signainfo);
                    // The line is built only on the step that reaches exactly three; with three
                    // entries, the indices below are 0, 1 and 2.
                    if (m_lstSignalInfo.Count == 3)
                    {
                        List<SignalInfo> lstSignal = new List<SignalInfo>();
                        lstSignal = ReorderListInfo();

                        AddLineInfo lineinfo;
                        if (!GetLineConditions(lstSignal[lstSignal.Count - 3], lstSignal[lstSignal.Count - 2], lstSignal[lstSignal.Count - 1], out lineinfo))
                            return;
                        // All lines are deleted before the add, so the chart shows a single XY
                        // line.
                        ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_DEL_ALLLINE, true);
                        ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_ADD_LINE, lineinfo);
                    }
                }
            }
            else
            {
                m_lstSignalInfo.RemoveAt(nisunSelSignalSerial);
                ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_CLEAR_LINE, m_lstSignalInfo);
            }
        }

        /// <summary>
        /// Matches on Detail, not serial, so two signals of the same kind can't both be held; a
        /// match shows a message box before returning true.
        /// </summary>
        private bool IsContainDetail(SignalInfo signainfo)
        {
            bool isContain = false;
            for (int i = 0; i < m_lstSignalInfo.Count; i++)
            {
                if (signainfo.Detail == m_lstSignalInfo[i].Detail)
                {
                    isContain = true;
                    System.Windows.Forms.MessageBox.Show("该类型信号已经存在！");
                    break;
                }
            }
            return isContain;
        }

        /// <summary>
        /// Copies the list, then moves each known Detail into its slot: the first one checked to
        /// slot 0, the second to slot 1, the third to slot 2. For example, [third kind, first kind,
        /// second kind] becomes [first, second, third]. The list needs at least three entries, and
        /// its caller runs it only at exactly three.
        /// </summary>
        private List<SignalInfo> ReorderListInfo()
        {
            List<SignalInfo> lstSignalInfo = new List<SignalInfo>();
            for (int i = 0; i < m_lstSignalInfo.Count; i++)
            {
                lstSignalInfo.Add(m_lstSignalInfo[i]);
            }
            for (int i = 0; i < m_lstSignalInfo.Count; i++)
            {
                if (m_lstSignalInfo[i].Detail == "经度")
                {
                    lstSignalInfo[0] = m_lstSignalInfo[i];
                }
                if (m_lstSignalInfo[i].Detail == "纬度")
                {
                    lstSignalInfo[1] = m_lstSignalInfo[i];
                }
                if (m_lstSignalInfo[i].Detail == "艏向角")
                {
                    lstSignalInfo[2] = m_lstSignalInfo[i];
                }
            }
            return lstSignalInfo;
        }

        /// <summary>
        /// The first info becomes the X signal, the second the Y signal and the third the
        /// associated signal. The time window then depends on whether the chat is in analysis mode
        /// with a preview.
        /// </summary>
        private bool GetLineConditions(SignalInfo signalinfo1, SignalInfo signalinfo2, SignalInfo signalinfo3, out AddLineInfo lineinfo)
        {
            LineAgent agent = new LineAgent();
            if (m_Query != null)
            {
                agent.m_nGetSerialDataFromFileCount = m_Query.GetShowSerialReadRealDataMaxCount();
                agent.m_bFreeze = m_Query.IsFreeze();
            }
            agent.InitTimeSerialInfo(m_DataPreView, null, m_IsAnalysis);

            agent.m_strXRunSerialNumber = signalinfo1.RunSerialNumber;
            agent.m_XSignal = m_SignalQuery.FindSignal(signalinfo1.RunSerialNumber, signalinfo1.SignalType, signalinfo1.SerialNumber);
            agent.m_strYRunSerialNumber = signalinfo2.RunSerialNumber;
            agent.m_YSignal = m_SignalQuery.FindSignal(signalinfo2.RunSerialNumber, signalinfo2.SignalType, signalinfo2.SerialNumber);
            agent.m_strYRunSerialNumber = signalinfo3.RunSerialNumber;
            agent.m_YAssicateSignal = m_SignalQuery.FindSignal(signalinfo3.RunSerialNumber, signalinfo3.SignalType, signalinfo3.SerialNumber);

            agent.GetLineCondition(out lineinfo);

            // In analysis mode, the window is the whole recorded range if the chat says so, else
            // the preview's current range. The point count is span times the Y sample rate, capped
            // at MiddleData.m_nXYAllMaxCount. For example, 100 s at 50 Hz gives 5000 points; with
            // a cap of 4000, the span shrinks to 80 s.
            if (m_Chat.m_isAnalysisChat && m_DataPreView != null)
            {
                QueryCommand cmd1 = new QueryCommand(QUERY_ID.OPERATE_QUERY_SHOW_ALLXYBUFFER);
                bool serchWholeSea = false;
                // If the query fails, the flag stays false and the preview's current range is
                // used.
                if (m_Chat.Query(cmd1))
                {
                    serchWholeSea = (bool)cmd1.m_wParam;
                }
                int wholeSeaIndex;
                double wholeSeaStatTime, wholeSeaEndTime;
                if (serchWholeSea)
                {
                    m_DataPreView.GetAllTimeArea(out wholeSeaIndex, out wholeSeaStatTime, out wholeSeaEndTime);
                }
                else
                {
                    PreviewInfo previewinfo = m_DataPreView.GetTimeArea();
                    wholeSeaIndex = previewinfo.InstantIndex;
                    wholeSeaStatTime = previewinfo.StartTime;
                    wholeSeaEndTime = previewinfo.EndTime;
                }
                lineinfo.origin.m_Position.ScreenStartTime = wholeSeaStatTime;
                lineinfo.origin.m_Position.ScreenTime = wholeSeaEndTime - wholeSeaStatTime;
                lineinfo.origin.m_Position.ScreenDataCount = (long)(lineinfo.origin.m_Position.ScreenTime * agent.m_YSignal.GetSampleFreq());
                if (lineinfo.origin.m_Position.ScreenDataCount > MiddleData.m_nXYAllMaxCount)
                {
                    lineinfo.origin.m_Position.ScreenTime = (double)MiddleData.m_nXYAllMaxCount / agent.m_YSignal.GetSampleFreq();
                    lineinfo.origin.m_Position.ScreenDataCount = MiddleData.m_nXYAllMaxCount;
                }

            }
            else
            {
                // Outside analysis mode, the window starts at m_dbLastTime and holds m_nDataCount
                // points.
                lineinfo.origin.m_Position.ScreenStartTime = m_dbLastTime;
                lineinfo.origin.m_Position.ScreenDataCount = m_nDataCount;
                lineinfo.origin.m_Position.ScreenTime = (double)m_nDataCount / agent.m_YSignal.GetSampleFreq();
            }
                return true;
        }

        /// <summary>
        /// Deletion and closing share one handler. The data handler, which redraws the tips, is
        /// added only for real-time signals.
        /// </summary>
        private void RegisSourceSignal(Signal signal)
        {
            signal.EventDelSignal += new EventHandler<SignalEventArgs>(EventDelSignalInfo);
            signal.EventSignalClosed += new EventHandler<SignalEventArgs>(EventDelSignalInfo);
            signal.EventStatusChanged += new EventHandler<SignalEventArgs>(signal_EventStatusChanged);
            signal.EventSignalSerialChanged += new EventHandler<SignalInfoChangeEventArgs>(signal_EventSignalSerialChanged);
            if (signal.IsRealTime())
            {
                signal.EventDataChanged += new EventHandler<DataChangedEventArgs>(signal_EventDataChanged);
            }
        }

        private void signal_EventDataChanged(object sender, DataChangedEventArgs e)
        {
            this.DrawTips();
        }

        /// <summary>
        /// Removes all five handlers, including the data handler, whether or not it was added.
        /// </summary>
        private void UnRegisSourceSignal(Signal signal)
        {
            signal.EventDelSignal -= new EventHandler<SignalEventArgs>(EventDelSignalInfo);
            signal.EventSignalClosed -= new EventHandler<SignalEventArgs>(EventDelSignalInfo);
            signal.EventStatusChanged -= new EventHandler<SignalEventArgs>(signal_EventStatusChanged);
            signal.EventSignalSerialChanged -= new EventHandler<SignalInfoChangeEventArgs>(signal_EventSignalSerialChanged);
            signal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(signal_EventDataChanged);
        }

        void signal_EventSignalSerialChanged(object sender, SignalInfoChangeEventArgs e)
        {
            for (int i = 0; i < m_lstSignalInfo.Count; i++)
            {
                if (e.strData == m_lstSignalInfo[i].SerialNumber)
                {
                    m_lstSignalInfo[i].SerialNumber = e.strData;
                }
            }
        }

        /// <summary>
        /// A signal switched off is treated like a deleted one.
        /// </summary>
        void signal_EventStatusChanged(object sender, SignalEventArgs e)
        {
            if (!e.datachangesignal.IsSignalStatusON())
                EventDelSignalInfo(sender, e);
        }

        /// <summary>
        /// Removes the first info whose serial matches. m_CalSignal and the panel's visibility are
        /// left unchanged.
        /// </summary>
        private void EventDelSignalInfo(object sender, SignalEventArgs e)
        {
            if (m_lstSignalInfo == null || m_lstSignalInfo.Count == 0)
                return;
            for (int i = 0; i < m_lstSignalInfo.Count; i++)
            {
                if (e.datachangesignal.GetSerialNumber() == m_lstSignalInfo[i].SerialNumber)
                {
                    m_lstSignalInfo.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Offers only the three Detail kinds that ReorderListInfo places, so no other kind can
        /// reach the line.
        /// </summary>
        public override bool IsDisplayOnTreeControl(SignalInfo info)
        {
            if (info.Detail == "经度" || info.Detail == "纬度" || info.Detail == "艏向角")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unsubscribes every held signal before the base close, so no handler stays attached to
        /// this control.
        /// </summary>
        public override void CloseChat()
        {
            foreach (SignalInfo signalinfo in m_lstSignalInfo)
            {
                if (m_SignalQuery != null)
                {
                    Signal currsignal = m_SignalQuery.FindSignal(signalinfo.RunSerialNumber, signalinfo.SignalType, signalinfo.SerialNumber);
                    if (currsignal != null)
                        UnRegisSourceSignal(currsignal);
                }
            }
            resultControl.Remove(new string[]{m_TitleInfo});
            base.CloseChat();
        }

        /// <summary>
        /// The base paint runs first so the reference shape is drawn on top.
        /// </summary>
        protected override void BaseControl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            base.BaseControl_Paint(sender, e);
            DrawReference(e.Graphics);
        }

        /// <summary>
        /// Each reference point in data units is sent as one-element float arrays and converted to
        /// pixels by the chat. A point whose reply is not a single Point stays at (0,0). Fewer than
        /// two points draws nothing.
        /// </summary>
        private void DrawReference(System.Drawing.Graphics g)
        {
            QueryCommand cmd = new QueryCommand(QUERY_ID.OPERATE_QUERY_PELS);
            System.Drawing.Pen pen = new System.Drawing.Pen(m_SeaRouteXYRecorderParam.m_ReferenceLine.LineColor, 1);
            System.Drawing.Point[] points = new System.Drawing.Point[m_SeaRouteXYRecorderParam.m_ReferenceLine.Points.Count];
            if (points.Length < 2)
                return;
            for (int i = 0; i < m_SeaRouteXYRecorderParam.m_ReferenceLine.Points.Count; i++)
            {
                cmd.m_wParam = new float[] { (float)m_SeaRouteXYRecorderParam.m_ReferenceLine.Points[i].x };
                cmd.m_lParam = new float[] { (float)m_SeaRouteXYRecorderParam.m_ReferenceLine.Points[i].y };
                if (GetChat().Query(cmd))
                {
                    System.Drawing.Point[] point =  cmd.m_wParam as System.Drawing.Point[];
                    if (point != null && point.Length == 1)
                    {
                        points[i] = point[0];
                    }
                }

            }
            // For the circle type, the rectangle starts at the second point, and its sides are
            // twice the offsets between the first two points. For example, (100,100) and (60,80)
            // give a 80 by 40 ellipse box at (60,80).
            if (m_SeaRouteXYRecorderParam.m_ReferenceType == REFERENCETYPE.REFERENCE_CYCLE)
            {
                System.Drawing.Rectangle rect = new System.Drawing.Rectangle();
                if (points.Length >= 2)
                {
                    rect = new System.Drawing.Rectangle(points[1].X, points[1].Y, Math.Abs(points[1].X - points[0].X) * 2, Math.Abs(points[1].Y - points[0].Y) * 2);
                }
                g.DrawEllipse(pen, rect);
            }
            else
            {
                g.DrawLines(pen, points);
            }
        }

        /// <summary>
        /// Needs three subscribed signals and at least one cursor. The offsets are computed from
        /// the active cursor's coordinate by the reference type, then shown with the heading
        /// offset.
        /// </summary>
        public void DrawTips()
        {
            if (m_CalSignal.Count < 3)
                return;
            m_QueyCmd.m_OperateID = QUERY_ID.OPERATE_GET_CURSORVALUE;
            m_Chat.Query(m_QueyCmd);
            CURSOR cursor = (CURSOR)m_QueyCmd.m_wParam;
            
            if (cursor != null && cursor.GetCursorCount() > 0)
            {
                m_QueyCmd.m_OperateID = QUERY_ID.OPERATE_QUERY_POSITION;
                m_Chat.Query(m_QueyCmd);
                Position position = (Position)m_QueyCmd.m_wParam;

                double deltax = 0;
                double deltay = 0;
                if (m_SeaRouteXYRecorderParam.m_ReferenceType == 0)
                {
                    // With type 0, a cursor x outside the first two reference points' x values
                    // gives no offset ("---"), so the line needs at least two points.
                    if (cursor.GetActiveCoordValue().x < m_SeaRouteXYRecorderParam.m_ReferenceLine.Points[0].x || cursor.GetActiveCoordValue().x > m_SeaRouteXYRecorderParam.m_ReferenceLine.Points[1].x)
                    {
                        m_DeltaX = "---";
                        m_DeltaY = "---";
                    }
                    else
                    {
                        if (m_SeaRouteXYRecorderParam.m_BaseAngle == 0 || m_SeaRouteXYRecorderParam.m_BaseAngle == 180)
                        {
                            m_DeltaX = cursor.GetActiveCoordValue().x.ToString("f5");
                            m_DeltaY = "0";
                        }
                        else
                        {

                            // The angle is converted to degrees from the x axis, then to radians,
                            // and its tangent is the reference slope. For example, angle 45 gives
                            // K = 1; cursor (3,1) gives ΔX = 3 − 1 = 2 and ΔY = 1 − 3 = −2.
                            double K = Math.Tan((90 - m_SeaRouteXYRecorderParam.m_BaseAngle) / 180 * Math.PI);
                            // K is zero at angle 90, where ΔX is shown as 0 and ΔY equals the
                            // cursor y.
                            if (K == 0)
                                m_DeltaX = "0";
                            else
                            {
                                deltax = cursor.GetActiveCoordValue().x - cursor.GetActiveCoordValue().y / K;
                                m_DeltaX = deltax.ToString("f5");
                            }

                            deltax = cursor.GetActiveCoordValue().y - cursor.GetActiveCoordValue().x * K;
                            m_DeltaY = deltax.ToString("f5");
                        }
                    }
                }
                else if (m_SeaRouteXYRecorderParam.m_ReferenceType == REFERENCETYPE.REFERENCE_CYCLE)
                {
                    // A zero radius returns before any text is set, so the panel keeps its
                    // previous values.
                    if (m_SeaRouteXYRecorderParam.m_Length == 0)
                        return;
                    CalDeltaXY(m_SeaRouteXYRecorderParam.m_CentrePointX, m_SeaRouteXYRecorderParam.m_CentrePointY, cursor.GetActiveCoordValue(), m_SeaRouteXYRecorderParam.m_Length, ref deltax, ref deltay);
                    m_DeltaX = deltax.ToString("f5");
                    m_DeltaY = deltay.ToString("f5");

                }
                else
                {
                    m_DeltaX = "---";
                    m_DeltaY = "---";
                }
                // The heading offset is the arrow value minus the base angle, so 30 against 45
                // gives −15.
                m_DeltaAngle = cursor.GetActiveArrowValue() - m_SeaRouteXYRecorderParam.m_BaseAngle;
                SetDisplayInfo();
            }
        }

        /// <summary>
        /// Writes the three result rows; the angle is formatted to five decimals here, the offsets
        /// were formatted when computed.
        /// </summary>
        private void SetDisplayInfo()
        {
            resultControl.UpdateDisplay("△X:", m_DeltaX, System.Drawing.Color.Black);
            resultControl.UpdateDisplay("△Y:", m_DeltaY, System.Drawing.Color.Black);
            resultControl.UpdateDisplay("偏角:", m_DeltaAngle.ToString("f5"), System.Drawing.Color.Black);
        }

        /// <summary>
        /// Sorts the cursor into a corner zone, which gives zero deltas, a top or bottom band,
        /// which gives only ΔY, a left or right band, which gives only ΔX, or the rest. A point
        /// exactly on a band's edge line outside the circle's square gives the square root of a
        /// negative number, so NaN is possible.
        /// </summary>
        private void CalDeltaXY(double certenx, double certeny, DPOS currentPoint, double radius, ref double deltax, ref double deltay)
        {
            deltax = deltay = 0;
            // rightup and rightdown sit at x = centre − radius, leftup and leftdown at centre +
            // radius. Together they are the corners of the square around the circle.
            DPOS rightup = new DPOS();
            rightup.x = certenx - radius;
            rightup.y = certeny + radius;

            DPOS leftup = new DPOS();
            leftup.x = certenx + radius;
            leftup.y = certeny + radius;

            DPOS rightdown = new DPOS();
            rightdown.x = certenx - radius;
            rightdown.y = certeny - radius;

            DPOS leftdown = new DPOS();
            leftdown.x = certenx + radius;
            leftdown.y = certeny - radius;
            if ((currentPoint.x < rightup.x && currentPoint.y > rightup.y) || (currentPoint.x > leftup.x && currentPoint.y > leftup.y)
                || (currentPoint.x < rightdown.x && currentPoint.y < rightdown.y) || (currentPoint.x > leftdown.x && currentPoint.y < leftdown.y))
            {
                deltax = deltay = 0;
                return;
            }


            // Top or bottom band: the offset is measured to the circle's edge in the same column.
            // With centre (0,0), radius 5 and cursor (3,7), maxy = 4 and ΔY = 3.
            if ((currentPoint.x > rightup.x && currentPoint.y > rightup.y && currentPoint.x < leftup.x) || (currentPoint.x > rightdown.x && currentPoint.y < rightdown.y && currentPoint.x < leftdown.x))
            {
                deltax = 0;
                double maxy = certeny + Math.Sqrt(radius * radius - (currentPoint.x - certenx) * (currentPoint.x - certenx));
                double miny = certeny - Math.Sqrt(radius * radius - (currentPoint.x - certenx) * (currentPoint.x - certenx));
                if (currentPoint.y > certeny)
                {
                    deltay = currentPoint.y - maxy;
                }
                else
                {
                    deltay = currentPoint.y - miny;
                }
                return;
            }




            // Left or right band: the offset is measured to the edge in the same row. With cursor
            // (8,−3), maxx = 4 and ΔX = 4.
            if ((currentPoint.x < rightup.x && currentPoint.y < rightup.y && currentPoint.y > rightdown.y) || (currentPoint.x > leftdown.x && currentPoint.y < rightup.y && currentPoint.y > leftdown.y))
            {
                double maxx = certenx + Math.Sqrt(radius * radius - (currentPoint.y - certeny) * (currentPoint.y - certeny));
                double minx = certenx - Math.Sqrt(radius * radius - (currentPoint.y - certeny) * (currentPoint.y - certeny));
                if (currentPoint.x > certenx)
                {
                    deltax = currentPoint.x - maxx;
                }
                else
                {
                    deltax = currentPoint.x - minx;
                }
                deltay = 0;
                return;
            }



            // Despite their names, maxx1 and minx1 are y bounds from the cursor's x, and maxy1 and
            // miny1 are x bounds from its y. A point on the circle, such as (3,4), gives zero for
            // both.
            double maxx1 = certeny + Math.Sqrt(radius * radius - (currentPoint.x - certenx) * (currentPoint.x - certenx));
            double minx1 = certeny - Math.Sqrt(radius * radius - (currentPoint.x - certenx) * (currentPoint.x - certenx));
            double maxy1 = certenx + Math.Sqrt(radius * radius - (currentPoint.y - certeny) * (currentPoint.y - certeny));
            double miny1 = certenx - Math.Sqrt(radius * radius - (currentPoint.y - certeny) * (currentPoint.y - certeny));
            if (currentPoint.x > certenx && currentPoint.y < certeny)
            {
                deltax = currentPoint.x - maxy1;
                deltay = currentPoint.y - minx1;
                return;
            }
            if (currentPoint.x > certenx && currentPoint.y > certeny)
            {
                deltax = currentPoint.x - maxy1;
                deltay = currentPoint.y - maxx1;
                return;
            }
            if (currentPoint.x < certenx && currentPoint.y < certeny)
            {
                deltax = currentPoint.x - miny1;
                deltay = currentPoint.y - minx1;
                return;
            }
            // Remaining case: left of the centre and above it, plus any point lying exactly on a
            // centre line.
            deltax = currentPoint.x - miny1;
            deltay = currentPoint.y - maxx1;
        }
    }


    /// <summary>
    /// Adds the reference settings and cursor-driven tip updates to the XY chat.
    /// </summary>
    public class SeaRouteXYRecorderChat : XYChat
    {
        private SeaRouteXYRecorderParam m_SeaRouteXYRecorderParam;
        public SeaRouteXYRecorderChat()
        {
            m_SeaRouteXYRecorderParam = new SeaRouteXYRecorderParam();
            this.EventCursorPosChanged += new EventHandler<CursorPosChangedArgs>(SeaRouteXYRecorderChat_EventCursorPosChanged);
        }

        /// <summary>
        /// m_Parent is cast to the recorder control so each cursor move recomputes its offsets.
        /// </summary>
        void SeaRouteXYRecorderChat_EventCursorPosChanged(object sender, CursorPosChangedArgs e)
        {
            SeaRouteXYRecorderControl p_SeaRouteXYRecorderControl = m_Parent as SeaRouteXYRecorderControl;
            p_SeaRouteXYRecorderControl.DrawTips();

        }

        /// <summary>
        /// Returns the chat's own instance. The control keeps the same reference, so changes
        /// through either side reach both.
        /// </summary>
        public SeaRouteXYRecorderParam GetSeaRouteXYRecorderParam()
        {
            return m_SeaRouteXYRecorderParam;
        }

        public void Refresh()
        {
            ChatRefresh();
        }

        /// <summary>
        /// The settings go under a "ReferenceMiddleData" child after the base layout; LoadLayOut
        /// looks up the same name.
        /// </summary>
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            base.SaveLayOut(node, replaceInfo, bSaveData, bWordSave);

            XmlElement newChildnode = node.OwnerDocument.CreateElement("ReferenceMiddleData");
            m_SeaRouteXYRecorderParam.SaveToXML(newChildnode);
            node.AppendChild(newChildnode);
        }

        /// <summary>
        /// Loads into the existing instance, so a control already holding it sees the loaded
        /// values.
        /// </summary>
        public override void LoadLayOut(XmlNode node, IFindSignal findsignal = null, ISignalInfoQuery query = null)
        {
            base.LoadLayOut(node, findsignal, query);
            XmlNode childnode = node.SelectSingleNode("ReferenceMiddleData");
            m_SeaRouteXYRecorderParam.LoadXML(childnode);
        }
    }

    /// <summary>
    /// Reference settings: a line with a base angle, or a circle with a centre and radius, plus the
    /// points drawn on screen.
    /// </summary>
    public class SeaRouteXYRecorderParam
    {
        public REFERENCETYPE m_ReferenceType { get; set; }
        public double m_BaseAngle { get; set; }
        public double m_Length { get; set; }
        public double m_CentrePointX { get; set; }
        public double m_CentrePointY { get; set; }
        public ReferenceLine m_ReferenceLine { get; set; }

        /// <summary>
        /// These element names are what saved layouts hold; renaming one stops older layouts from
        /// loading that value.
        /// </summary>
        const string XML_REFERENCE_TYPE = "ReferenceType";
        const string XML_REFERENCE_LINE_LENGTH = "ReferenceLineLength";
        const string XML_REFERENCE_LINE_ANGLE = "ReferenceLineAngle";
        const string XML_REFERENCE_LINE_CERTENPOINTX = "ReferenceLineCertenPointX";
        const string XML_REFERENCE_LINE_CERTENPOINTY = "ReferenceLineCertenPointY";
        public SeaRouteXYRecorderParam()
        {
            m_ReferenceType = REFERENCETYPE.REFERENCE_LINE;
            Init();
        }
        /// <summary>
        /// Resets values and the point list but leaves the reference type as it is.
        /// </summary>
        public void Init()
        {
            m_BaseAngle = 0;
            m_Length = 0;
            m_CentrePointX = 0;
            m_CentrePointY = 0;
            m_ReferenceLine = new ReferenceLine();
        }
        public void SaveToXML(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_REFERENCE_TYPE, (int)m_ReferenceType);
            ObdeVio.ExtFun.AddChild(node, XML_REFERENCE_LINE_LENGTH, m_Length);
            ObdeVio.ExtFun.AddChild(node, XML_REFERENCE_LINE_ANGLE, m_BaseAngle);
            ObdeVio.ExtFun.AddChild(node, XML_REFERENCE_LINE_CERTENPOINTX, m_CentrePointX);
            ObdeVio.ExtFun.AddChild(node, XML_REFERENCE_LINE_CERTENPOINTY, m_CentrePointY);
            m_ReferenceLine.SaveToXML(node);
        }

        /// <summary>
        /// The type is read as an int and cast back, matching the int written by SaveToXML. One
        /// temporary is reused for the four doubles, each copied out right after it is read.
        /// </summary>
        public void LoadXML(XmlNode node)
        {
            int reference = 0;
            ObdeVio.ExtFun.GetValue(node, XML_REFERENCE_TYPE, ref reference);
            m_ReferenceType = (REFERENCETYPE)reference;
            double temp = 0;

            ObdeVio.ExtFun.GetValue(node, XML_REFERENCE_LINE_LENGTH, ref temp);
            m_Length = temp;
            ObdeVio.ExtFun.GetValue(node, XML_REFERENCE_LINE_ANGLE, ref temp);
            m_BaseAngle = temp;
            ObdeVio.ExtFun.GetValue(node, XML_REFERENCE_LINE_CERTENPOINTX, ref temp);
            m_CentrePointX = temp;
            ObdeVio.ExtFun.GetValue(node, XML_REFERENCE_LINE_CERTENPOINTY, ref temp);
            m_CentrePointY = temp;
            m_ReferenceLine.LoadXML(node);
        }
    }
}
