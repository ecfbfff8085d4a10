/*
 * Drives an XY (constellation) chart view by keeping its selected signals in lists and turning
 * each selection click into line add and remove commands sent to the chat. ChangeSelectLine is the
 * entry point: it may clear signals of an incompatible type, updates the pair list according to
 * m_SignalPairType, updates the binary block list, then re-subscribes to the signals' removal
 * events. GetLineConditions builds each line's description and sets its time window, depending on
 * signal type and on whether the chart is in analysis or real-time mode. On paint, three computed
 * lines and any hand-set lines from the PackageDataMgr are drawn over the chart. In real time a
 * 5-second timer decides when the computed lines are recalculated. Layout save and load add the
 * manager's state under a "PackageDataMgr" child element.
 */
using Algorithm;
using Display;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace ViewControl
{
    /// <summary>
    /// Keeps the chart's signal lists in step with the lines the chat draws, so every list change
    /// is followed by the matching chat command.
    /// </summary>
    internal class XYPackageControl : BaseControl
    {     //用作左弹出页面的逻辑处理
        /// <summary>
        /// In mode 0 index 0 is the shared X signal and in mode 1 the shared Y signal, with every
        /// later entry forming one line against it; in mode 2 entries pair up as (0,1), (2,3) and
        /// so on.
        /// </summary>
        protected List<SignalInfo> m_lstSignalInfo; //选择的信号列表（含star通道的）
        protected List<SignalInfo> m_lstSignalInfoBlock;//选择的信号列表（除star通道）
        /// <summary>
        /// Serial numbers from the lParam list of the last G_AllSingleLineController_Real_Signal
        /// query; BlockSingleLineChange treats a serial found here as already shown.
        /// </summary>
        protected string[] m_curSelectBlock = null;//选中的数据

        /// <summary>
        /// Holds the three computed lines and the hand-set lines drawn over the chart; it is
        /// disposed and set to null in CloseChat.
        /// </summary>
        PackageDataMgr m_PackageDataMgr = null;

        System.Windows.Forms.Timer m_Timer = null;
        /// <summary>
        /// Set by the timer tick and cleared after DrawAutoPackageInfos recalculates, so in real
        /// time the lines are recalculated at most once per tick.
        /// </summary>
        private bool m_IsDrawPackageLine = false;

        /// <summary>
        /// 0, 1 and 2 select the shared-X, shared-Y and paired layouts; any other value skips the
        /// pair list update in ChangeSelectLine.
        /// </summary>
        public int m_SignalPairType;//星座图类型（分为1，2，3对信号）
        /// <summary>
        /// Start time for real-time lines in GetLineConditions; ChangeXYPairType sets it from the
        /// chat's draw position while it rebuilds lines and then resets it to 0.
        /// </summary>
        public double m_dbLastTime;//划出后前有效数据的时间

        /// <summary>
        /// Stores the caller's list references rather than copies, so later edits here are seen by
        /// whoever passed the lists in.
        /// </summary>
        public void SetSignalInfos(List<SignalInfo> lstinfo, List<SignalInfo> lstinfo2)
        {
            m_lstSignalInfo = lstinfo;
            m_lstSignalInfoBlock = lstinfo2;
        }

        /// <summary>
        /// Number of points in a real-time XY line window; GetLineConditions uses it only for
        /// non-power, non-star signals outside analysis.
        /// </summary>
        public int m_nDataCount = 64;

        public XYPackageControl()
        {
            // Starts in the shared-X layout with an empty line manager.
            m_CanExportToWord = true; //星座图可以导出
            m_SignalPairType = 0;
            m_PackageDataMgr = new PackageDataMgr();
        }

        /// <summary>
        /// Analysis views recalculate on every paint, so they get no timer; a real-time view gets
        /// one ticking every 5000 ms.
        /// </summary>
        public void InitTimer()
        {
            if (m_IsAnalysis)
                return;

            m_Timer = new Timer();
            m_Timer.Interval = 5000;
            m_Timer.Tick += m_Timer_Tick;
            m_Timer.Start();
        }

        /// <summary>
        /// Only sets the flag and asks for a repaint; the recalculation itself runs inside
        /// BaseControl_Paint.
        /// </summary>
        private void m_Timer_Tick(object sender, EventArgs e)
        {
            m_IsDrawPackageLine = true;
            Invalidate();
        }

        /// <summary>
        /// Builds the selected serial list from one chat query whose wParam holds the pair signals
        /// and lParam the block signals, and caches both parts for later index lookups.
        /// </summary>
        public override string[] GetSelectSignal()
        {
            QueryCommand qc = new QueryCommand((int)eQueryID.G_AllSingleLineController_Real_Signal);

            m_Chat.Query(qc);
            var list =
            qc.m_wParam as List<Algorithm.SignalInfo>;

            // m_SelSignalSerial is what the pair handlers search to find a clicked signal's index.
            m_SelSignalSerial = list.Select(F => { return F.SerialNumber; }).ToArray();

            list = qc.m_lParam as List<Algorithm.SignalInfo>;
            m_curSelectBlock = list.Select(F => { return F.SerialNumber; }).ToArray();

            list = null;

            // The result is the pair serials followed by the block serials, e.g. 2 pair signals
            // and 1 block signal give a 3-entry array with the block serial last.
            string[] strAllSerial = new string[m_SelSignalSerial.Length + m_curSelectBlock.Length];

            Array.Copy(m_SelSignalSerial, strAllSerial, m_SelSignalSerial.Length);
            Array.Copy(m_curSelectBlock, 0, strAllSerial, m_SelSignalSerial.Length, m_curSelectBlock.Length);
            return strAllSerial;
        }
        /// <summary>
        /// Handles one selection click: the same signal toggles between added and removed.
        /// </summary>
        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            if (m_SignalQuery == null)
                return;

            // Runs first so that a click on a signal of another category starts from empty lists.
            CheckSignalType(signainfo); //检查信号类型，是否需要清除目前已有信号

            // Only one layout handler runs for each click, chosen by the current pair type.
            if (m_SignalPairType == 0)
                this.SingleXLineChange(signainfo.SerialNumber, signainfo);
            else if (m_SignalPairType == 1)
                this.SingleYLineChange(signainfo.SerialNumber, signainfo);
            else if (m_SignalPairType == 2)
                this.PairsXYLineChange(signainfo.SerialNumber, signainfo);
            
            // Runs in every mode, since binary signals are tracked apart from the pair list.
            this.BlockSingleLineChange(signainfo.SerialNumber, signainfo);

            // Re-subscribes after the lists changed so removal events reach the current signals.
            RegisterEventDelSignal();//重新注册信号移除事件
        }

        /// <summary>
        /// Detaches this control from every signal's events before base cleanup, then releases the
        /// line manager and stops the timer.
        /// </summary>
        public override void CloseChat()
        {//增加移動控件的時候會將星座图上的相應信號刪除的邏輯
            foreach (var item in m_lstSignalInfo)
            {
                // Without a signal source nothing can be looked up, so each entry is skipped.
                if (m_SignalQuery == null)
                    continue;

                Signal sg = m_SignalQuery.FindSignal(item.RunSerialNumber, item.SignalType, item.SerialNumber);

                if (sg == null)
                    continue;

                this.UnRegisSourceSignal(sg);
            }

            base.CloseChat();

            if (m_PackageDataMgr != null)
            {
                m_PackageDataMgr.Dispose();
                m_PackageDataMgr = null;
            }

            // The handler is detached as well as the timer stopped, so a tick can no longer reach
            // a closed control.
            if (m_Timer != null)
            {
                m_Timer.Stop();
                m_Timer.Tick -= m_Timer_Tick;
                m_Timer = null;
            }
        }

        /*----------------------X轴信号变化------------------------*/
        protected void SingleXLineChange(string strSerialNumber, SignalInfo signainfo)
        {
            // Star channels never take part in the pair list.
            if (signainfo.SignalType == (int)CParaDefine.ADCHANNEL_TYPE.STAR)
                return;

            // The first signal only becomes the shared axis; no line exists until a second one
            // arrives.
            if (m_lstSignalInfo.Count == 0)
            {
                m_lstSignalInfo.Add(signainfo);
                return;
            }

            // The index found in m_SelSignalSerial is used directly as an index into
            // m_lstSignalInfo, so the two must list signals in the same order.
            string[] selectSignal = m_SelSignalSerial;
            int nRemoveIndex = -1;
            if (selectSignal != null)
            {
                for (int i = 0; i < selectSignal.Length; i++)
                {
                    if (strSerialNumber == selectSignal[i])
                    {
                        nRemoveIndex = i;
                        break;
                    }
                }
            }

            // Removing index 0 removes the shared X axis, so every line must be rebuilt around the
            // next signal.
            if (nRemoveIndex == 0)
            {
                if (m_lstSignalInfo.Count == 1)
                {
                    // A lone axis signal has no lines, so only the list is cleared.
                    m_lstSignalInfo.Clear();
                    return;
                }
                else
                {
                    // After removal the former second signal becomes the new shared axis at index
                    // 0.
                    m_lstSignalInfo.RemoveAt(nRemoveIndex);
                    var removeSignal = new List<SignalInfo>();
                    for (int i = 0; i < m_lstSignalInfo.Count; i++)
                    {
                        removeSignal.Add(m_lstSignalInfo[i]);
                    }

                    // All remaining signals' lines are removed because each was drawn against the
                    // old axis.
                    ExtFun.SendCmd(m_Chat, (int)eOperateID.O_RemoveLine, removeSignal, null);

                    // With only the new axis left there is nothing to pair, so no add command is
                    // sent.
                    if (m_lstSignalInfo.Count > 1)
                    {
                        List<AddLineInfo> lstlineInfo = new List<AddLineInfo>();
                        for (int i = 1; i < m_lstSignalInfo.Count; i++)
                        {
                            AddLineInfo lineinfo;
                            // Each rebuilt line puts the new axis first, as the X signal.
                            if (!GetLineConditions(m_lstSignalInfo[0], m_lstSignalInfo[i], out lineinfo))
                                return;

                            lstlineInfo.Add(lineinfo);
                        }

                        ExtFun.SendCmd(m_Chat, (int)eOperateID.O_AddLine, lstlineInfo, null);
                    }
                }
            }
            else
            {
                if (nRemoveIndex == -1)
                {
                    // Keeps at most one axis plus eight lines: with 9 entries, entry 8 and its
                    // line are dropped before the new signal is added, leaving 9 again.
                    if (m_lstSignalInfo.Count > 8)
                    {
                        SignalInfo t_removeSignalInfo = m_lstSignalInfo[8];
                        m_lstSignalInfo.RemoveAt(8);

                        ExtFun.SendCmd(m_Chat, (int)eOperateID.O_RemoveSingleLine,
                            m_lstSignalInfo[0], t_removeSignalInfo);
                    }

                    // The signal is appended before its line conditions are read, so it stays
                    // listed even if building the line returns early.
                    m_lstSignalInfo.Add(signainfo);
                    AddLineInfo lineinfo;
                    if (!GetLineConditions(m_lstSignalInfo[0], signainfo, out lineinfo))
                        return;

                    ExtFun.SendCmd(m_Chat, (int)eOperateID.O_AddSingleLine,
                               lineinfo, null);
                }
                else
                {
                    // Removing a non-axis signal only drops its own line against the axis at index
                    // 0.
                    SignalInfo removeSignalInfo = m_lstSignalInfo[nRemoveIndex];
                    m_lstSignalInfo.RemoveAt(nRemoveIndex);

                    ExtFun.SendCmd(m_Chat, (int)eOperateID.O_RemoveSingleLine,
                               m_lstSignalInfo[0], removeSignalInfo);
                }
            }
        }

        /*----------------------Y轴信号变化------------------------*/
        protected void SingleYLineChange(string strSerialNumber, SignalInfo signainfo)
        {
            // Same rules as SingleXLineChange, but index 0 is the shared Y signal, so every line
            // call passes the axis second.
            if (signainfo.SignalType == (int)CParaDefine.ADCHANNEL_TYPE.STAR)
                return;

            if (m_lstSignalInfo.Count == 0)
            {
                m_lstSignalInfo.Add(signainfo);
                return;
            }

            string[] selectSignal = m_SelSignalSerial;
            int nRemoveIndex = -1;
            if (selectSignal != null)
            {
                for (int i = 0; i < selectSignal.Length; i++)
                {
                    if (strSerialNumber == selectSignal[i])
                    {
                        nRemoveIndex = i;
                        break;
                    }
                }
            }

            if (nRemoveIndex == 0)
            {
                if (m_lstSignalInfo.Count == 1)
                {
                    m_lstSignalInfo.Clear();
                    return;
                }
                else
                {
                    m_lstSignalInfo.RemoveAt(nRemoveIndex);
                    var removeSignal = new List<SignalInfo>();
                    for (int i = 0; i < m_lstSignalInfo.Count; i++)
                    {
                        removeSignal.Add(m_lstSignalInfo[i]);
                    }

                    ExtFun.SendCmd(m_Chat, (int)eOperateID.O_RemoveLine, removeSignal, null);

                    if (m_lstSignalInfo.Count > 1)
                    {
                        List<AddLineInfo> lstlineInfo = new List<AddLineInfo>();

                        for (int i = 1; i < m_lstSignalInfo.Count; i++)
                        {
                            AddLineInfo lineinfo;
                            // Argument order is reversed here: the other signal is X and the axis
                            // at index 0 is Y.
                            if (!GetLineConditions(m_lstSignalInfo[i], m_lstSignalInfo[0], out lineinfo))
                                return;

                            lstlineInfo.Add(lineinfo);
                        }

                        ExtFun.SendCmd(m_Chat, (int)eOperateID.O_AddLine, lstlineInfo, null);
                    }
                }
            }
            else
            {
                if (nRemoveIndex == -1)
                {
                    if (m_lstSignalInfo.Count > 8)
                    {
                        SignalInfo t_removeSignalInfo = m_lstSignalInfo[8];
                        m_lstSignalInfo.RemoveAt(8);

                        // The remove command also names the dropped signal first and the Y axis
                        // second, to match how the line was added.
                        ExtFun.SendCmd(m_Chat, (int)eOperateID.O_RemoveSingleLine,
                            t_removeSignalInfo, m_lstSignalInfo[0]);
                    }

                    m_lstSignalInfo.Add(signainfo);
                    AddLineInfo lineinfo;
                    if (!GetLineConditions(signainfo, m_lstSignalInfo[0], out lineinfo))
                        return;

                    ExtFun.SendCmd(m_Chat, (int)eOperateID.O_AddSingleLine,
                               lineinfo, null);
                }
                else
                {
                    SignalInfo removeSignalInfo = m_lstSignalInfo[nRemoveIndex];
                    m_lstSignalInfo.RemoveAt(nRemoveIndex);

                    ExtFun.SendCmd(m_Chat, (int)eOperateID.O_RemoveSingleLine,
                               removeSignalInfo, m_lstSignalInfo[0]);
                }
            }
        }

        /*----------------------多组对信号变化------------------------*/
        protected void PairsXYLineChange(string strSerialNumber, SignalInfo signainfo)
        {
            // Builds lines from consecutive pairs: a new signal either opens a pair or completes
            // the one left open by the last entry.
            if (signainfo.SignalType == (int)CParaDefine.ADCHANNEL_TYPE.STAR)
                return;

            if (m_lstSignalInfo.Count == 0)
            {
                m_lstSignalInfo.Add(signainfo);
                return;
            }

            string[] selectSignal = m_SelSignalSerial;
            int nRemoveIndex = -1;
            if (selectSignal != null)
            {
                for (int i = 0; i < selectSignal.Length; i++)
                {
                    if (strSerialNumber == selectSignal[i])
                    {
                        nRemoveIndex = i;
                        break;
                    }
                }
            }

            if (nRemoveIndex == -1)
            {
                // An even count means every pair is complete, so the new signal opens a pair and
                // waits for a partner; e.g. 4 entries plus one gives 5 with no new line.
                if (m_lstSignalInfo.Count % 2 == 0
                    && m_lstSignalInfo.Count < 16)
                {
                    m_lstSignalInfo.Add(signainfo);
                    return;
                }

                // At 16 entries (8 full pairs) the last signal and its line are dropped, so the
                // new signal re-completes the last pair: 16 becomes 15, then 16 again.
                if (m_lstSignalInfo.Count > 15)
                {
                    SignalInfo t_removeSignalInfo = m_lstSignalInfo[m_lstSignalInfo.Count - 1];
                    m_lstSignalInfo.RemoveAt(m_lstSignalInfo.Count - 1);

                    ExtFun.SendCmd(m_Chat, (int)eOperateID.O_RemoveSingleLine,
                        m_lstSignalInfo[m_lstSignalInfo.Count - 1], t_removeSignalInfo);
                }

                AddLineInfo lineinfo;
                // The new signal becomes Y against the open signal at the end of the list.
                if (!GetLineConditions(m_lstSignalInfo[m_lstSignalInfo.Count - 1], signainfo, out lineinfo))
                    return;

                m_lstSignalInfo.Add(signainfo);
					ExtFun.SendCmd(m_Chat, (int)eOperateID.O_AddSingleLine,
							   lineinfo, null);
                return;
            }
            else
            {
                // A lone signal, or an unpaired last signal of an odd list, has no line, so only
                // the list changes.
                if (m_lstSignalInfo.Count == 1
                    || (m_lstSignalInfo.Count % 2 == 1
                    && nRemoveIndex == m_lstSignalInfo.Count - 1))
                {
                    m_lstSignalInfo.RemoveAt(nRemoveIndex);
                }
                else
                {
                    // Every signal from the removed index onward is collected because removal
                    // shifts all later entries and breaks their pairing.
                    var removeSignal = new List<SignalInfo>();
                    for (int i = nRemoveIndex; i < m_lstSignalInfo.Count; i++)
                    {
                        removeSignal.Add(m_lstSignalInfo[i]);
                    }

                    m_lstSignalInfo.RemoveAt(nRemoveIndex);
                    ExtFun.SendCmd(m_Chat, (int)eOperateID.O_RemoveLine, removeSignal, null);

                    // Pairing restarts at the even index of the pair that held the removed signal;
                    // e.g. in a b c d e removing b (index 1) leaves a c d e and restarts at 0,
                    // giving (a,c) and (d,e).
                    int next = nRemoveIndex;
                    if (nRemoveIndex % 2 != 0)
                        next = nRemoveIndex - 1;

                    if (m_lstSignalInfo.Count - next > 1)
                    {
                        List<AddLineInfo> lstlineInfo = new List<AddLineInfo>();
                        // A trailing unpaired signal is skipped by the bounds check and stays
                        // waiting for a partner.
                        for (int i = next; i < m_lstSignalInfo.Count; i = i + 2)
                        {
                            if (i + 1 > m_lstSignalInfo.Count - 1)
                                break;

                            AddLineInfo lineinfo;
                            if (!GetLineConditions(m_lstSignalInfo[i], m_lstSignalInfo[i + 1], out lineinfo))
                                return;

                            lstlineInfo.Add(lineinfo);
                        }

                        ExtFun.SendCmd(m_Chat, (int)eOperateID.O_AddLine, lstlineInfo, null);
                    }
                }
            }
        }

        /*------------------------------block信号------------------------------*/
        protected void BlockSingleLineChange(string strSerialNumber, SignalInfo signainfo)
        {
            // Tracks binary block signals separately; the signal is unsubscribed here and
            // re-subscribed by RegisterEventDelSignal later in ChangeSelectLine.
            Signal sg = m_SignalQuery.FindSignal(signainfo.RunSerialNumber, signainfo.SignalType, signainfo.SerialNumber);
            if (sg != null)
            {
                this.UnRegisSourceSignal(sg);
            }

            // Only signals whose data type is BINARY are shown as block lines; others stop here.
            if (sg == null || sg.GetDataType() != (int)CParaDefine.SAMPLE_DATA_TYPE.BINARY)
                return;

            int commandID = (int)eOperateID.O_AddSingleLine;

            string[] selectSignal = m_curSelectBlock;
            // A serial already in m_curSelectBlock means the click is a removal.
            bool bIsOptHenghuang = System.Array.Exists(selectSignal, F => F == strSerialNumber);
            if (bIsOptHenghuang)
            {
                commandID = (int)eOperateID.O_RemoveSingleLine;

                for (int i = 0; i < m_lstSignalInfoBlock.Count; i++)
                {
                    if (m_lstSignalInfoBlock[i].SerialNumber == strSerialNumber)
                    {
                        m_lstSignalInfoBlock.RemoveAt(i);
                        break;
                    }
                }

                // A block line is identified by the signal paired with itself, in both the remove
                // and the add path.
                ExtFun.SendCmd(m_Chat, commandID, signainfo, signainfo);
            }
            else
            {
                m_lstSignalInfoBlock.Add(signainfo);

                AddLineInfo lineinfo;
                // Block lines use the same signal as X and Y.
                if (!GetLineConditions(signainfo, signainfo, out lineinfo))
                    return;

                ExtFun.SendCmd(m_Chat, commandID,
                                lineinfo, null);
            }
        }

        private bool GetLineConditions(SignalInfo signalinfo1, SignalInfo signalinfo2,
            out AddLineInfo lineinfo)
        {
            // Describes the line for X signal signalinfo1 and Y signal signalinfo2, then sets its
            // time window according to the X signal type and the chart mode.
            LineAgent agent = new LineAgent();
            if (m_Query != null)
            {
                // Read limit and freeze state come from the query interface when one is present;
                // otherwise the agent keeps its own values.
                agent.m_nGetSerialDataFromFileCount = m_Query.GetShowSerialReadRealDataMaxCount();
                agent.m_bFreeze = m_Query.IsFreeze();
            }

            agent.InitTimeSerialInfo(m_DataPreView, null, m_IsAnalysis); //在图形界面播放的情况下，方便后续获取某通道信息
            agent.m_strXRunSerialNumber = signalinfo1.RunSerialNumber; agent.m_XSignal = m_SignalQuery.FindSignal(signalinfo1.RunSerialNumber, signalinfo1.SignalType, signalinfo1.SerialNumber);

            agent.m_strYRunSerialNumber = signalinfo2.RunSerialNumber; agent.m_YSignal = m_SignalQuery.FindSignal(signalinfo2.RunSerialNumber, signalinfo2.SignalType, signalinfo2.SerialNumber);


            // The agent fills the base description; the code after it only overrides the time
            // window fields.
            agent.GetLineCondition(out lineinfo);

            //XYPackageView的特殊逻辑---→
            if (signalinfo1.SignalType == (int)CParaDefine.ADCHANNEL_TYPE.POWER)
            {
                // Power lines start at 0 with the fixed default span 28800, widened in an analysis
                // chat to the preview's whole-range end time.
                double dbArchiveTime = 28800;
                if (m_Chat.m_isAnalysisChat && m_DataPreView != null)
                {
                    int nIndex;
                    double dbmin, dbmax;

                    m_DataPreView.GetAllTimeArea(out nIndex, out dbmin, out dbmax);

                    dbArchiveTime = dbmax;
                }
                lineinfo.origin.m_Position.ScreenStartTime = 0;
                lineinfo.origin.m_Position.ScreenTime = dbArchiveTime;
            }
            else if (signalinfo1.SignalType != (int)CParaDefine.ADCHANNEL_TYPE.STAR)
            {
                // Star X signals keep the window the agent gave them.
                if (m_Chat.m_isAnalysisChat && m_DataPreView != null)
                {
                    QueryCommand qc = new QueryCommand((int)eQueryID.G_AllSingleLineController_KeyGraph);
                    bool isKeyGraph = false;
                    var result = m_Chat.Query(qc);

                    if (result)
                    {
                        isKeyGraph = (bool)qc.m_wParam;
                    }
                    int nIndex; double dblMin, dblMax;

                    // The chat's key-graph flag chooses the whole preview range; otherwise the
                    // preview's current window is used.
                    if (isKeyGraph)
                    {
                        m_DataPreView.GetAllTimeArea(out nIndex, out dblMin, out dblMax);
                    }
                    else
                    {
                        PreviewInfo t_info = m_DataPreView.GetTimeArea();
                        nIndex = t_info.InstantIndex; dblMin = t_info.StartTime; dblMax = t_info.EndTime;

                    }
                    lineinfo.origin.m_Position.ScreenStartTime = dblMin;
                    lineinfo.origin.m_Position.ScreenTime = dblMax - dblMin;
                    // Point count is span times the Y signal's sample rate, e.g. 2 s at 5000 per
                    // second gives 10000 points.
                    lineinfo.origin.m_Position.ScreenDataCount = (long)(lineinfo.origin.m_Position.ScreenTime * agent.m_YSignal.GetSampleFreq());

                    // When that passes m_nXYAllMaxCount the count is clamped to the cap and the
                    // span shortened to the time the cap covers.
                    if (lineinfo.origin.m_Position.ScreenDataCount > MiddleData.m_nXYAllMaxCount)
                    {
                        lineinfo.origin.m_Position.ScreenTime = MiddleData.m_nXYAllMaxCount / agent.m_YSignal.GetSampleFreq();
                        lineinfo.origin.m_Position.ScreenDataCount = MiddleData.m_nXYAllMaxCount;
                    }
                }
                else
                {
                    // Real time shows a fixed number of points, m_nDataCount, starting at
                    // m_dbLastTime, with the span derived from the Y rate.
                    lineinfo.origin.m_Position.ScreenStartTime = m_dbLastTime;
                    lineinfo.origin.m_Position.ScreenDataCount = m_nDataCount;
                    lineinfo.origin.m_Position.ScreenTime = m_nDataCount / agent.m_YSignal.GetSampleFreq();
                }
            }

            return true;

        }

        /// <summary>
        /// Sends O_CorrectOfflineView with either the whole preview range or the current window,
        /// clamped to the XY point cap; a placeholder 0 to 1 window is sent when there are no
        /// frozen signals.
        /// </summary>
        public void ShowAllData(bool bShowAllData) //是否显示全部数据
        {
            QueryCommand qc = new QueryCommand((int)eQueryID.G_Freeze);
            // If the G_Freeze query fails, a placeholder window from 0 to 1 is still sent so the
            // view gets a valid range.
            if (!ExtFun.QueryCmd(m_Chat,qc,(int)eQueryID.G_Freeze, null, null))
            {
                PreviewInfo tempEmptyInfo = new PreviewInfo();
                tempEmptyInfo.StartTime = 0;
                tempEmptyInfo.EndTime = 1.0;
                tempEmptyInfo.YellowLinePos = 0;
                tempEmptyInfo.InstantIndex = 0;

                ChatMaxMinEventArgs cm = new ChatMaxMinEventArgs(tempEmptyInfo);
                Command ShowAllData = new Command((int)eOperateID.O_CorrectOfflineView,
                    (int)eOperateID.G_LAST_ID, bShowAllData, cm);
                m_Chat.ReceiveOperateID(ShowAllData);
                return;
            }

            var m_Info = qc.m_wParam as List<SignalInfo>;
            // An empty frozen list also gets the placeholder window.
            if (m_Info.Count == 0)
            {
                PreviewInfo tempEmptyInfo = new PreviewInfo();
                tempEmptyInfo.StartTime = 0;
                tempEmptyInfo.EndTime =  1.0;
                tempEmptyInfo.InstantIndex = 0;

                ChatMaxMinEventArgs cm = new ChatMaxMinEventArgs(tempEmptyInfo);
                Command ShowAllData = new Command((int)eOperateID.O_CorrectOfflineView,
                    (int)eOperateID.G_LAST_ID, bShowAllData, cm);
                m_Chat.ReceiveOperateID(ShowAllData);
                return;
            }

            // Only the first signal's sample rate is used to size the window for all of them.
            var m_freq = m_Info[0].SampleFreq;

            bool bHavePower = false;
            bool bHaveStar = false;
            // The scan stops at the first power or star signal it meets, so only that earliest
            // match decides the branch.
            for (var i = 0; i < m_Info.Count; i++)
            {
                if (m_Info[i].SignalType == (int)CParaDefine.ADCHANNEL_TYPE.POWER) { bHavePower = true; break; }
                if (m_Info[i].SignalType == (int)CParaDefine.ADCHANNEL_TYPE.STAR) { bHaveStar = true; break; }
            }

            int nIndex; double time1, time2;
            // The whole-range bounds are read first; the current window then overwrites nIndex and
            // supplies the start and end used when not showing all.
            m_DataPreView.GetAllTimeArea(out nIndex, out time1, out time2);

            PreviewInfo pri = m_DataPreView.GetTimeArea();

            nIndex = pri.InstantIndex;
            double dbLastTime = pri.StartTime;
            double dbFirstTime = pri.EndTime;

            // Power signals always show the whole range, whatever bShowAllData says, and are never
            // clamped.
            if (bHavePower)
            {
                //XYPackageView的特殊逻辑---→
                pri.StartTime = time1;
                pri.EndTime = time2;
                pri.YellowLinePos = 0;

                ChatMaxMinEventArgs cm = new ChatMaxMinEventArgs(pri);
                Command ShowAllData = new Command((int)eOperateID.O_CorrectOfflineView,
                    (int)eOperateID.G_LAST_ID, bShowAllData, cm);
                m_Chat.ReceiveOperateID(ShowAllData);
            }
            else if (!bHaveStar)
            {
                // The warning text is formatted with the cap value and shown only when clamping
                // happens.
                string mess = string.Format(ObdeVio.MultiLanguage.GetText((int)ObdeVio.eFromResource.X坐标_就要调用Xsignal数据或者Y坐标就要调用Ysignal数据) , MiddleData.m_nXYAllMaxCount);
                int tag = 0;
                ChatMaxMinEventArgs cm = null;

                if (bShowAllData)
                {
                    pri.StartTime = time1;
                    pri.EndTime = time2;
                    pri.YellowLinePos = 0;

                    cm = new ChatMaxMinEventArgs(pri);
                    // Point count is span times rate; e.g. 0 to 20 s at 1000 per second is 20000,
                    // and with a cap of 10000 the end becomes 0 + 10000 / 1000 = 10 s.
                    tag = (int)((time2 - time1) * m_freq);
                    if (tag > MiddleData.m_nXYAllMaxCount)
                    {
                        tag = MiddleData.m_nXYAllMaxCount;
                        MessageBox.Show(mess);

                        time2 = time1 + tag / m_freq;
                        cm.m_PreviewInfo.EndTime = time2;
                    }
                }
                else
                {
                    // Showing the current window clamps the same way, starting from the window's
                    // start time.
                    pri.StartTime = dbLastTime;
                    pri.EndTime = dbFirstTime;
                    pri.YellowLinePos = 0;

                    cm = new ChatMaxMinEventArgs(pri);
                    tag = (int)((dbFirstTime - dbLastTime) * m_freq);
                    if (tag > MiddleData.m_nXYAllMaxCount)
                    {
                        tag = MiddleData.m_nXYAllMaxCount;
                        MessageBox.Show(mess);

                        time2 = dbLastTime + tag / m_freq;
                        cm.m_PreviewInfo.EndTime = time2;
                    }
                }

                // When the scan found a star signal neither branch runs and no command is sent.
                Command ShowAllData = new Command((int)eOperateID.O_CorrectOfflineView,
                       (int)eOperateID.G_LAST_ID, bShowAllData, cm);
                m_Chat.ReceiveOperateID(ShowAllData);
            }
        }

        /// <summary>
        /// Affects lines built afterwards in GetLineConditions; the chat is told the new count
        /// through O_XYDataCount.
        /// </summary>
        public void ChangeDataCount(int nDataCount)
        {
            m_nDataCount = nDataCount;

            ExtFun.SendCmd(m_Chat, (int)eOperateID.O_XYDataCount, m_nDataCount, null);
        }

        //XYView左视图点击的星座图类型设置
        public void ChangeXYPairType(int value)
        {
            // Choosing the current type again does nothing, so existing lines are not rebuilt.
            if (m_SignalPairType == value)
                return;

            // While sampling, the chart's draw position gives the start time that
            // GetLineConditions uses for the rebuilt real-time lines.
            m_dbLastTime = 0;
            if (m_Chat.m_bSampling)
            {
                QueryCommand qc = new QueryCommand((int)eQueryID.G_DRAW_SIGNAL_CENTER_POS); ;
                if (m_Chat.Query(qc))
                {
                    var value2 = (Position)qc.m_wParam;
                    m_dbLastTime = value2.ScreenStartTime;
                }
            }

            m_SignalPairType = value;
            // The signal list is kept; all its lines are removed and redrawn in the new layout.
            var commandID = (int)eOperateID.O_RemoveLine;

            var removeSignal = new List<SignalInfo>();
            for (int i = 0; i < m_lstSignalInfo.Count; i++)
            {
                removeSignal.Add(m_lstSignalInfo[i]);
            }

            ExtFun.SendCmd(m_Chat, commandID, removeSignal, null);

            // Shared X: index 0 is paired as X with every later signal.
            if (m_SignalPairType == 0)
            {
                commandID = (int)eOperateID.O_AddLine;
                var lstlineInfo = new List<AddLineInfo>();
                for (int i = 1; i < m_lstSignalInfo.Count; i++)
                {
                    AddLineInfo lineinfo;
                    if (!GetLineConditions(m_lstSignalInfo[0], m_lstSignalInfo[i], out lineinfo))
                        return;

                    lstlineInfo.Add(lineinfo);
                }

                ExtFun.SendCmd(m_Chat, commandID, lstlineInfo, null);
            }
            else if (m_SignalPairType == 1)
            {
                // Shared Y: every later signal is X against index 0 as Y.
                commandID = (int)eOperateID.O_AddLine;
                var lstlineInfo = new List<AddLineInfo>();

                for (int i = 1; i < m_lstSignalInfo.Count; i++)
                {
                    AddLineInfo lineinfo;
                    if (!GetLineConditions(m_lstSignalInfo[i], m_lstSignalInfo[0], out lineinfo))
                        return;

                    lstlineInfo.Add(lineinfo);
                }

                ExtFun.SendCmd(m_Chat, commandID, lstlineInfo, null);
            }
            else if (m_SignalPairType == 2)
            {
                commandID = (int)eOperateID.O_AddLine;
                var lstlineInfo = new List<AddLineInfo>();
                // Pairs: (0,1), (2,3) and so on; an odd last signal stays without a line.
                for (int i = 0; i < m_lstSignalInfo.Count; i = i + 2)
                {
                    if (i + 1 > m_lstSignalInfo.Count - 1)
                        break;

                    AddLineInfo lineinfo;
                    if (!GetLineConditions(m_lstSignalInfo[i], m_lstSignalInfo[i + 1], out lineinfo))
                        return;

                    lstlineInfo.Add(lineinfo);
                }

                ExtFun.SendCmd(m_Chat, commandID, lstlineInfo, null);
            }

            // Reset so that lines added later by ChangeSelectLine do not keep the start time used
            // for this rebuild.
            m_dbLastTime = 0;
        }

        /// <summary>
        /// Unsubscribing before subscribing keeps each handler attached once per signal, since
        /// removing a delegate that is not attached does nothing in .NET.
        /// </summary>
        public void RegisterEventDelSignal()
        {
            Signal signal = null;
            for (int i = 0; i < m_lstSignalInfo.Count; i++)
            {

                signal = m_SignalQuery.FindSignal(m_lstSignalInfo[i].RunSerialNumber,
                    m_lstSignalInfo[i].SignalType, m_lstSignalInfo[i].SerialNumber);

                if (signal != null)
                {
                    UnRegisSourceSignal(signal);
                    RegisSourceSignal(signal);//重新注册信号移除事件
                }
            }
        }

        // 注册信号源中的信号对象移除事件
        private void RegisSourceSignal(Signal signal)
        {
            // Deletion and closing both drop the signal from the list; a status change does so
            // only when the signal goes off.
            signal.EventDelSignal += new System.EventHandler<SignalEventArgs>(EventDelSignalInfo);
            signal.EventSignalClosed += new System.EventHandler<SignalEventArgs>(EventDelSignalInfo);
            signal.EventStatusChanged += new System.EventHandler<SignalEventArgs>(signal_EventStatusChanged);
            signal.EventSignalSerialChanged += new System.EventHandler<SignalInfoChangeEventArgs>(signal_EventSignalSerialChanged);
        }
        private void signal_EventStatusChanged(object sender, SignalEventArgs e)
        {
            // Only a change to an off status counts as removal.
            if (!e.datachangesignal.IsSignalStatusON())
            {
                EventDelSignalInfo(sender, e);
            }
        }
        private void signal_EventSignalSerialChanged(object sender, SignalInfoChangeEventArgs e)
        {
            for (int i = 0; i < m_lstSignalInfo.Count; i++)
            {
                if (e.strData == m_lstSignalInfo[i].SerialNumber)
                {
                    m_lstSignalInfo[i].SerialNumber = e.strData;
                }
            }
        }

        // 注销信号源中的信号对象移除事件
        private void UnRegisSourceSignal(Signal signal)
        {
            // Uses the same handler methods as RegisSourceSignal so the delegates compare equal
            // and are removed.
            signal.EventDelSignal -= new System.EventHandler<SignalEventArgs>(EventDelSignalInfo);
            signal.EventSignalClosed -= new System.EventHandler<SignalEventArgs>(EventDelSignalInfo);
            signal.EventStatusChanged -= new System.EventHandler<SignalEventArgs>(signal_EventStatusChanged);
            signal.EventSignalSerialChanged -= new System.EventHandler<SignalInfoChangeEventArgs>(signal_EventSignalSerialChanged);
        }

        // 处理信号源中的信号对象移除事件
        public void EventDelSignalInfo(object sender, SignalEventArgs e)
        {
            // Removes only the first entry with the event's serial; no chat command is sent here.
            if (m_lstSignalInfo == null || m_lstSignalInfo.Count == 0)
                return;

            for (int i = 0; i < m_lstSignalInfo.Count; i++)
            {
                if (e.datachangesignal.GetSerialNumber() == m_lstSignalInfo[i].SerialNumber)
                {
                    m_lstSignalInfo.RemoveAt(i);
                    return;
                }
            }
        }

        //检查信号类型，是否需要清除目前已有信号
        private void CheckSignalType(SignalInfo signalInfo)
        {
            // Clears everything when the clicked signal's category differs from those already
            // selected; power, star and all other types form three categories that are never
            // mixed.
            if (signalInfo == null)
                return;

            QueryCommand qc = new QueryCommand((int)eQueryID.G_AllSingleLineController_Real_Signal);
            if (!m_Chat.Query(qc))
                return;

            // Both pair and block signals from the query are checked.
            List<SignalInfo> list = new List<SignalInfo>();
            list.AddRange(qc.m_wParam as List<SignalInfo>);
            list.AddRange(qc.m_lParam as List<SignalInfo>);

            // A power click clears when any selected signal is not power.
            if (signalInfo.SignalType == (int)CParaDefine.ADCHANNEL_TYPE.POWER)
            {
                if (IsOtherSignalType(list, false, (int)CParaDefine.ADCHANNEL_TYPE.POWER))
                    ClearSignal();
            }
            else if (signalInfo.SignalType == (int)CParaDefine.ADCHANNEL_TYPE.STAR)
            {
                // A star click clears when any selected signal is not star.
                if (IsOtherSignalType(list, false, (int)CParaDefine.ADCHANNEL_TYPE.STAR))
                    ClearSignal();
            }
            else
            {
                // Any other type clears when a power or star signal is selected.
                if (IsOtherSignalType(list, true, (int)CParaDefine.ADCHANNEL_TYPE.STAR, (int)CParaDefine.ADCHANNEL_TYPE.POWER))
                    ClearSignal();
            }
        }

        /// <summary>
        /// Detaches events, clears the chat's lines, deletes each listed signal from the chat, then
        /// empties both lists and the block serial cache.
        /// </summary>
        private void ClearSignal()
        {
            //清空信号
            Signal sg = null;
            for (int i = 0; i < m_lstSignalInfo.Count; i++)
            {
                sg = m_SignalQuery.FindSignal(m_lstSignalInfo[i].RunSerialNumber, m_lstSignalInfo[i].SignalType,
                    m_lstSignalInfo[i].SerialNumber);
                if (sg != null)
                    UnRegisSourceSignal(sg);
            }

            ExtFun.SendCmd(m_Chat, (int)eOperateID.O_AllSingleLineController_Clear_Signal, null, null);

            if (m_lstSignalInfo != null)
            {
                foreach (var info in m_lstSignalInfo)
                {
                    // Each signal is deleted one by one after the whole-chart clear, while the
                    // list still holds them.
                    ExtFun.SendCmd(m_Chat, (int)eOperateID.O_Delete_Signal, info, null);
                }
            }

            // The list is emptied only after the delete commands, which read from it.
            m_lstSignalInfo.Clear(); m_curSelectBlock = new string[] { };
            m_lstSignalInfoBlock.Clear();
        }

        /// <summary>
        /// With isEqual true, reports whether any signal's type is in signalType; with false,
        /// whether any type is outside it; an empty list always gives false.
        /// </summary>
        private bool IsOtherSignalType(List<SignalInfo> lstSIgnal, bool isEqual, params int[] signalType)
        {
            bool bFound = false;
            foreach (SignalInfo info in lstSIgnal)
            {
                if (isEqual && signalType.Contains(info.SignalType))//相等条件,如果类型相等
                {//发现存在
                    bFound = true;
                    break;
                }
                if (!isEqual && !signalType.Contains(info.SignalType))//不相等条件，严查不相等条件
                {
                    bFound = true;
                    break;
                }
            }
            return bFound;
        }
        /// <summary>
        /// Replaces the base menu with one holding cursor-type entries, plus export only when
        /// supported and the view runs in Word or analysis.
        /// </summary>
        protected override void InitPopMenu()
        {
            base.InitPopMenu();

            m_ViewPopMenu = new ContextMenuStrip();
            m_ViewPopMenu.Opening += new CancelEventHandler(this.Menu_Opening);  //添加鼠标右键菜单功能
            this.SetMenuForCursorType((int)eOperateID.O_PopMenu_CursorType, "10300,10301");
            if (GetIsSupportExport())
            {
                if (m_IsRunInWord || m_IsAnalysis)
                    this.SetMenuForExport((int)eOperateID.O_PopMenu_Export, "10505", new EventHandler(ToBmpInWord));
            }
        }

        /// <summary>
        /// Computed lines and hand-set lines are drawn on the graphics from CommonPaint, which is
        /// disposed before title, image and frame are drawn on the event's graphics; any exception
        /// is logged and the paint ends.
        /// </summary>
        protected override void BaseControl_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                Graphics g = CommonPaint(e);

                DrawAutoPackageInfos(g);

                DrawHandPackageLines(g);

                g.Dispose();

                CheckTitlePaint();

                DrawImage(e.Graphics);

                DrawRect(e.Graphics);

            }
            catch (Exception ex)
            {
                ObdeVio.Utility.WriteLog(ex.StackTrace + ex.Message, ObdeVio.Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// Overlays the same lines on g after the base bitmap is made, so exported images show them
        /// too.
        /// </summary>
        public override Bitmap PrintBitmap(Graphics g, Size preSize)
        {
            Bitmap pic = base.PrintBitmap(g, preSize);

            DrawAutoPackageInfos(g);
            DrawHandPackageLines(g);

            return pic;
        }

        /// <summary>
        /// Draws on the chat's active line only; with no active line nothing here is drawn,
        /// including the slope text.
        /// </summary>
        private void DrawAutoPackageInfos(Graphics g)
        {
            BaseLineController activeLine = GetActiveLine();

            if (activeLine == null )
            {
                return;
            }

            // Analysis recalculates on every paint; real time only after a timer tick, then clears
            // the flag.
            if (m_IsAnalysis)
                CalUpDownAndImperLines(activeLine);
            else if (m_IsDrawPackageLine)
            {//每隔5秒重新计算印痕线
                CalUpDownAndImperLines(activeLine);
                m_IsDrawPackageLine = false;
            }

            // Each of the three lines is drawn only when its display flag is on, as a segment
            // between its first and last point.
            if (m_PackageDataMgr.m_Impersonate.m_IsDisplay)
            {
                GetIPOS(activeLine, m_PackageDataMgr.m_Impersonate);
                g.DrawLines(m_PackageDataMgr.m_Impersonate.m_Pen, m_PackageDataMgr.m_Impersonate.m_Point);
            }
            if (m_PackageDataMgr.m_UpPackage.m_IsDisplay)
            {
                GetIPOS(activeLine, m_PackageDataMgr.m_UpPackage);
                g.DrawLines(m_PackageDataMgr.m_UpPackage.m_Pen, m_PackageDataMgr.m_UpPackage.m_Point);
            }
            if (m_PackageDataMgr.m_DownPackage.m_IsDisplay)
            {
                GetIPOS(activeLine, m_PackageDataMgr.m_DownPackage);
                g.DrawLines(m_PackageDataMgr.m_DownPackage.m_Pen, m_PackageDataMgr.m_DownPackage.m_Point);
            }

            // The slope box is drawn whenever there is an active line, even with all three lines
            // hidden.
            DrawSlopValue(g, activeLine);
        }

        /// <summary>
        /// Fits the three lines to the active line's XY data and converts them into drawing
        /// coordinates using the chart's current axis range.
        /// </summary>
        private void CalUpDownAndImperLines(BaseLineController activeLine)
        {
            QueryCommand dqc = new QueryCommand((int)eQueryID.G_AllSingleLineController_Data_Max_Scale);
            if (!GetChat().Query(dqc))
                return;

            // Max scale gives X in wParam and Y in lParam; the min scale query below uses the same
            // layout.
            double dblXMax = (double)dqc.m_wParam;
            double dblYMax = (double)dqc.m_lParam;

            dqc = new QueryCommand((int)eQueryID.G_AllSingleLineController_Data_Min_Scale);
            if (!GetChat().Query(dqc))
                return;

            double dblXMin = (double)dqc.m_wParam;
            double dblYMin = (double)dqc.m_lParam;

            //算法数据的长度
            float[] actualDataOfXAxis = activeLine.GetLineCoordData().m_aXLineCoordData;
            float[] actualDataOfYAxis = activeLine.GetLineCoordData().m_aYLineCoordData;

            // The data must be non-empty and X and Y the same length, otherwise the previous
            // results are kept.
            if (actualDataOfXAxis == null || actualDataOfYAxis == null || actualDataOfXAxis.Length == 0 || actualDataOfXAxis.Length != actualDataOfYAxis.Length)
                return;

            int orginalSize = actualDataOfXAxis.Length;
            // Buffers are sized to the data length before the fit writes into them.
            m_PackageDataMgr.CheckMemory(orginalSize);

            // A failed fit leaves the X arrays unchanged and skips the draw data update.
            bool bRes = PackageHelper.CalcSlopeLine2(actualDataOfXAxis, actualDataOfYAxis,
                ref m_PackageDataMgr.m_Impersonate.m_YRealData,
                ref m_PackageDataMgr.m_UpPackage.m_YRealData,
                ref m_PackageDataMgr.m_DownPackage.m_YRealData);
            if (!bRes)
                return;

            // All three lines share the active line's X array by reference; only their Y arrays
            // differ.
            m_PackageDataMgr.m_Impersonate.m_XRealData = actualDataOfXAxis;
            m_PackageDataMgr.m_UpPackage.m_XRealData = actualDataOfXAxis;
            m_PackageDataMgr.m_DownPackage.m_XRealData = actualDataOfXAxis;

            //根据计算出来的实际数据计算出画图数据
            m_PackageDataMgr.m_Impersonate.CalKBAndXYDrawData(dblXMin, dblXMax, dblYMin, dblYMax);
            // Each line gets its own slope and draw data mapped to the same axis range.
            m_PackageDataMgr.m_UpPackage.CalKBAndXYDrawData(dblXMin, dblXMax, dblYMin, dblYMax);
            m_PackageDataMgr.m_DownPackage.CalKBAndXYDrawData(dblXMin, dblXMax, dblYMin, dblYMax);
        }
        /// <summary>
        /// Boxes the three slope values in the top-right corner of the line area, 5 px below its
        /// top.
        /// </summary>
        private void DrawSlopValue(Graphics g, BaseLineController activeLine)
        {
            SingleLineArea region = activeLine.GetLineArea();
            GraphAttribute attri = activeLine.GetGraphAttribute();

            Font fontTemp = new Font("微软雅黑", 15f, FontStyle.Regular);

            string strImper = PackageDataMgr.NiHe + ":" + m_PackageDataMgr.m_Impersonate.m_K;
            string strUp = PackageDataMgr.UpLine + ":" + m_PackageDataMgr.m_UpPackage.m_K;
            string strDown = PackageDataMgr.DownLine + ":" + m_PackageDataMgr.m_DownPackage.m_K;

            SizeF sfImper = g.MeasureString(strImper, fontTemp);
            SizeF sfUp = g.MeasureString(strUp, fontTemp);
            SizeF sfDown = g.MeasureString(strDown, fontTemp);

            SizeF border = GetBorderSize(sfImper, sfUp, sfDown);

            // The box is 10 px larger than the text block, e.g. widths 120, 100, 110 and heights
            // 27 each give a 130 by 91 box.
            int with = (int)border.Width + 10;
            int height = (int)border.Height + 10;

            SolidBrush brush = new SolidBrush(attri.m_clrInfoBack);

            // Right-aligned: the box ends at the area's right edge.
            int x = region.m_SingleRect.Right - with;
            int y = region.m_SingleRect.Top + 5;

            Rectangle region2 = new Rectangle(x, y, with, height);
            g.FillRectangle(brush, region2);

            SolidBrush brush2 = new SolidBrush(attri.GetLineColor());
            // Text rows are 5 px in from the left, stacked by the measured heights with 3, 5 and 7
            // px gaps.
            g.DrawString(strImper, fontTemp, brush2, new PointF(x + 5, y + 3));
            g.DrawString(strUp, fontTemp, brush2, new PointF(x + 5, y + sfImper.Height + 5));
            g.DrawString(strDown, fontTemp, brush2, new PointF(x + 5, y + sfImper.Height + sfUp.Height + 7));

            brush.Dispose(); brush = null;
            brush2.Dispose();
            fontTemp.Dispose();
        }
        /// <summary>
        /// Returns the widest width and the summed height, so the sizes stack vertically; no input
        /// gives 0 by 0.
        /// </summary>
        private SizeF GetBorderSize(params SizeF[] lstSize)
        {
            float width = 0f;
            float height = 0f;

            foreach (var item in lstSize)
            {
                if (item.Width > width)
                {
                    width = item.Width;
                }
                height += item.Height;
            }

            return new SizeF(width, height);
        }

        /// <summary>
        /// Draws hand-set lines after mapping them to the current axis range on every paint, unlike
        /// the computed lines, which follow the timer in real time.
        /// </summary>
        private void DrawHandPackageLines(Graphics g)
        {
            if (m_PackageDataMgr.m_lstHandPackageData.Count == 0)
                return;

            BaseLineController activeLine = GetActiveLine();

            if (activeLine == null)
            {
                return;
            }

            QueryCommand dqc = new QueryCommand((int)eQueryID.G_AllSingleLineController_Data_Max_Scale);
            if (!GetChat().Query(dqc))
                return;

            double dblXMax = (double)dqc.m_wParam;
            double dblYMax = (double)dqc.m_lParam;

            dqc = new QueryCommand((int)eQueryID.G_AllSingleLineController_Data_Min_Scale);
            if (!GetChat().Query(dqc))
                return;

            double dblXMin = (double)dqc.m_wParam;
            double dblYMin = (double)dqc.m_lParam;
            // The axis range is passed as float for the manager's calculation.
            m_PackageDataMgr.CalXYDrawData((float)dblXMin, (float)dblXMax, (float)dblYMin, (float)dblYMax);//调整x,y轴的比例

            foreach (var item in m_PackageDataMgr.m_lstHandPackageData)
            {
                GetIPOS(activeLine, item);
                g.DrawLines(item.m_Pen, item.m_Point);
            }

        }

        //根据坐标轴参数得到显示线在面板上的位置
        private void GetIPOS(BaseLineController line, PackageData packageData)
        {
            // Converts a line's first and last draw points to screen pixels; only these two ends
            // are drawn.
            float[] xData = packageData.m_XDrawData; //绘图数据
            float[] yData = packageData.m_YDrawData;

            if (line == null || xData == null || yData == null)
                return;

            // Needs at least two X points and at least as many Y points, otherwise m_Point keeps
            // its old values.
            if (xData.Length < 2 || yData.Length < xData.Length)
                return;

            // The last Y point is read at the last X index, so extra Y values are ignored.
            packageData.m_Point[0].X = line.GetPelsDataOffer().m_CalXPels.GetXAxisScreenPosition(xData[0]);
            packageData.m_Point[0].Y = line.GetPelsDataOffer().m_CalYPels.GetYAxisScreenPosition(yData[0]);

            packageData.m_Point[1].X = line.GetPelsDataOffer().m_CalXPels.GetXAxisScreenPosition(xData[xData.Length - 1]);
            packageData.m_Point[1].Y = line.GetPelsDataOffer().m_CalYPels.GetYAxisScreenPosition(yData[xData.Length - 1]);
        }
        /// <summary>
        /// Returns the first line flagged active in the chat, or null when the chat is missing, is
        /// not an XYChat or has no lines.
        /// </summary>
        private BaseLineController GetActiveLine()
        {
            BaseLineController activeLine = null;

            Chat chat = GetChat();
            if (chat == null)
                return activeLine;

            XYChat xychat = chat as XYChat;
            if (xychat == null)
                return activeLine;

            List<BaseLineController> lstLines = xychat.GetAllLineController();
            if (lstLines == null || lstLines.Count == 0)
                return activeLine;

            foreach (var item in lstLines)
            {
                if (item.GetCondition().m_bActiveLine)
                {
                    activeLine = item;
                    break;
                }
            }
            return activeLine;
        }

        /// <summary>
        /// 设置印痕线（手动添加）
        /// </summary>
        /// <param name="lstK"></param>
        /// <param name="lstB"></param>
        public void SetPackageLines(List<float> lstK, List<float> lstB, List<int> lstColor)
        {
            // The manager keeps the slopes, offsets and colours; the repaint makes
            // DrawHandPackageLines show them.
            m_PackageDataMgr.SetHandPackage(lstK, lstB, lstColor);
            this.Invalidate();
        }

        /// <summary>
        /// Gives callers the live manager, so changes to it show on the next paint.
        /// </summary>
        public PackageDataMgr GetPackageDataMgr()
        {
            return m_PackageDataMgr;
        }

        //实时回放时界面布局保存处理（XYView-某通道视图中）
        public override void SaveLayOut(XmlElement element, int containerHeight, int containerWidth, ReplaceOnlineSignalInfo replaceInfo)
        {
            // The base layout is written first; the line manager's state is then added as a
            // "PackageDataMgr" child element.
            base.SaveLayOut(element, containerHeight, containerWidth, replaceInfo);

            //2. 存储印痕线逻辑
            XmlElement element2 = element.OwnerDocument.CreateElement("PackageDataMgr");
            m_PackageDataMgr.SaveLayOut(element2);

            element.AppendChild(element2);
        }

        public override bool LoadLayOut(XmlNode node, int containerHeight, int containerWidth)
        {
            // The base result alone is returned; a missing "PackageDataMgr" node simply leaves the
            // manager as it is.
            bool bRes = base.LoadLayOut(node, containerHeight, containerWidth);

            //2，加载印痕线逻辑需要的信息   
            XmlNode element2 = node.SelectSingleNode("PackageDataMgr");
            if (element2 != null)
            {
                m_PackageDataMgr.LoadLayOut(element2);
            }

            return bRes;
        }
    }
}
