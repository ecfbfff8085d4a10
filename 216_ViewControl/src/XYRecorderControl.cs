/*
 * Keeps the pairing of signals on an XY chart in step with the user's selection. ChangeSelectLine
 * handles each toggle. It unhooks the signal's events and lets CheckSignalType clear the chart
 * when the incoming kind doesn't match what is shown. It then routes to one of three pairing
 * handlers by m_SignalPairType (first entry as shared X, first entry as shared Y, or consecutive
 * pairs) and to BlockSingleLineChange for xy-type signals, and finally re-hooks events on every
 * listed signal. The handlers use the serial snapshot from GetSelectSignal to tell a deselect from
 * an add, edit m_lstSignalInfo or m_lstTransferSignalInfo, and send add, delete or set commands to
 * the chat, with GetLineConditions choosing each pair's time window from the preview state and
 * m_nDataCount. Other methods report or reset the shown time range, rebuild all pairs when the
 * mode changes, and export each drawn pair from the context menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using Algorithm;
using Display;
using AnalysisInterface;
using ObdeVio;
using FenbeVel;
using ExportData;
using System.IO;
using ExportDataPlugin;
using RentaTra = FenbeVel.DHMsgBoxIcon;

namespace ViewControl
{
    class XYRecorderControl : BaseControl
    {
        /// <summary>
        /// Ordered signals that form XY pairs in the current mode. Index 0 is the shared axis in
        /// the two single-axis modes, and consecutive entries pair up in pair mode. The three
        /// pairing handlers only add signals whose type is not XYLT_xy.
        /// </summary>
        protected List<SignalInfo> m_lstSignalInfo = null;
        /// <summary>
        /// Signals of type XYLT_xy, each drawn against itself by BlockSingleLineChange rather than
        /// paired with another signal.
        /// </summary>
        protected List<SignalInfo> m_lstTransferSignalInfo = null;
        /// <summary>
        /// Serial numbers from the lParam list of the last GetSelectSignal query;
        /// BlockSingleLineChange treats a serial found here as a deselect. ClearSignal resets it to
        /// an empty array.
        /// </summary>
        protected String[] m_curSelectBlock = null;

        /// <summary>
        /// Pairing mode that ChangeSelectLine dispatches on. It starts invalid, so no pairing
        /// handler runs until ChangeXYPairType sets a mode.
        /// </summary>
        public int m_SignalPairType = (int)PairType.PT_INVALIDATE;
        /// <summary>
        /// Samples per line in the yellow-line window, default 64; read by GetLineConditions, the
        /// preview-time getters and every show-range request.
        /// </summary>
        public int m_nDataCount = 64;
        /// <summary>
        /// Start time given to lines built outside an analysis chat; ChangeXYPairType sets it from
        /// the chat's position while sampling and resets it to 0 afterwards.
        /// </summary>
        public double m_dbLastTime = 0;


        /// <summary>
        /// Adopts the caller's list references rather than copying them, so edits made here are
        /// seen through the caller's references too.
        /// </summary>
        public void SetSignalInfos(List<SignalInfo> lstinfo, List<SignalInfo> lstinfo2)
        {
            m_lstSignalInfo = lstinfo;
            m_lstTransferSignalInfo = lstinfo2;

        }

        /// <summary>
        /// Refreshes both selection snapshots from one chat query and returns them joined, plain
        /// serials first, then block serials.
        /// </summary>
        public override String[] GetSelectSignal()
        {
            QueryCommand queryCmd = new QueryCommand((int)Display.OperateID.OID_GET_XYCHATSIGNALINFOLIST_LIST);

            m_Chat.Query(queryCmd);

            List<SignalInfo> lstSignalInfo = queryCmd.m_wParam as List<SignalInfo>;
            // The pairing handlers use positions in m_SelSignalSerial directly as indices into
            // m_lstSignalInfo, so both must keep the same order.
            m_SelSignalSerial = lstSignalInfo.Select(F => F.SerialNumber).ToArray();

            lstSignalInfo = queryCmd.m_lParam as List<SignalInfo>;
            m_curSelectBlock = (from info in lstSignalInfo select info.SerialNumber).ToArray();

            // Example: serials {A,B} and block serials {C} give {A,B,C}.
            string[] allSelect = new string[m_SelSignalSerial.Length + m_curSelectBlock.Length];
            Array.Copy(m_SelSignalSerial, allSelect, m_SelSignalSerial.Length);
            Array.Copy(m_curSelectBlock, 0, allSelect, m_SelSignalSerial.Length, m_curSelectBlock.Length);

            return allSelect;
        }


        /// <summary>
        /// Entry point for toggling one signal on the chart; GetSelectSignal should have run first
        /// so the snapshots reflect the current selection.
        /// </summary>
        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            if (m_SignalQuery == null)
            {
                return;
            }

            //先返回当前改变的数据信号
            Signal signal = m_SignalQuery.FindSignal(signainfo.RunSerialNumber, signainfo.SignalType, signainfo.SerialNumber);
            // Unhooking first means a signal removed below stays unhooked, because
            // RegisterEventDelSignal at the end re-hooks only what is still listed.
            if (signal != null)
            {
                UnRegisSourceSignal(signal);
            }

            // Must run before the dispatch: if it clears the chart, the handlers below see an
            // empty list and take the incoming signal as the first entry.
            CheckSignalType(signainfo, signal);

            if (m_SignalPairType == (int)PairType.PT_Y_X)
            {
                SingleXLineChange(signainfo.SerialNumber, signainfo);
            }
            else if (m_SignalPairType == (int)PairType.PT_X_Y)
            {
                SingleYLineChange(signainfo.SerialNumber, signainfo);
            }
            else if (m_SignalPairType == (int)PairType.PT_XY_PAIRS)
            {
                PairsXYLineChange(signainfo.SerialNumber, signainfo);
            }

            // Runs in every mode; it acts only for signals of type XYLT_xy, which the three
            // handlers above skip.
            BlockSingleLineChange(signainfo.SerialNumber, signainfo, signal);

            RegisterEventDelSignal();
        }

        /// <summary>
        /// Unhooks every listed signal before the base class closes the chart; when m_SignalQuery
        /// is null nothing is unhooked.
        /// </summary>
        public override void CloseChat()
        {
            foreach (SignalInfo info in m_lstSignalInfo)
            {
                if (m_SignalQuery != null)
                {
                    Signal signalYaxis = m_SignalQuery.FindSignal(info.RunSerialNumber, info.SignalType, info.SerialNumber);

                    if (signalYaxis == null)
                    {
                        continue;
                    }

                    UnRegisSourceSignal(signalYaxis);
                }
            }

            base.CloseChat();
        }

        //通道1作为数据源
        protected void SingleXLineChange(String strSerialNumber, SignalInfo signainfo)
        {
            // Mode PT_Y_X: entry 0 is the X of every pair and each later entry is a Y against it.
            // Signals of type XYLT_xy are left to BlockSingleLineChange.
            if (signainfo.SignalType == (int)Display.XYLineType.XYLT_xy)
            {
                return;
            }

            // The first signal only becomes the axis; no line exists until a second one arrives.
            if (m_lstSignalInfo.Count == 0)
            {
                m_lstSignalInfo.Add(signainfo);

                return;
            }

            // nDelPos is the signal's position in the GetSelectSignal snapshot, used as its index
            // in m_lstSignalInfo; -1 means the signal is being added.
            int nDelPos = -1;

            String[] selectSignals = m_SelSignalSerial;

            if (selectSignals != null)
            {
                for (int i = 0; i < selectSignals.Length; ++i)
                {
                    if (strSerialNumber == selectSignals[i])
                    {
                        nDelPos = i;
                        break;
                    }
                }
            }

            // Removing the axis changes every pair, so the whole list is resent and each pair is
            // rebuilt with the new entry 0. Example: [A,B,C,D] minus A gives pairs (B,C) and
            // (B,D).
            if (nDelPos == 0)
            {
                if (m_lstSignalInfo.Count == 1)
                {
                    m_lstSignalInfo.Clear();
                    return;
                }

                m_lstSignalInfo.RemoveAt(nDelPos);

                List<SignalInfo> lstSignalInfoTemp = new List<SignalInfo>();
                for (int i = 0; i < m_lstSignalInfo.Count; ++i)
                {
                    lstSignalInfoTemp.Add(m_lstSignalInfo[i]);
                }

                ExtFun.SendCmd(m_Chat, (int)Display.OperateID.OID_SET_XYSIGNALINFOLIST_CHAT, lstSignalInfoTemp, null);

                // A single remaining entry has no partner, so nothing is drawn.
                if (m_lstSignalInfo.Count <= 1)
                {
                    return;
                }

                List<AddLineInfo> lineInfoLst = new List<AddLineInfo>();
                for (int i = 1; i < m_lstSignalInfo.Count; ++i)
                {
                    AddLineInfo info;
                    // A failed pair abandons the whole batch, so no partial set is sent.
                    if (!GetLineConditions(m_lstSignalInfo[0], m_lstSignalInfo[i], out info))
                    {
                        return;
                    }

                    lineInfoLst.Add(info);
                }

                ExtFun.SendCmd(m_Chat, (int)Display.OperateID.OID_ADD_XYMULTIPAIRS_CHAT, lineInfoLst, null);
                return;
            }

            // Removing a Y deletes only its own pair, sent as (X, removed Y); entry 0 is unchanged
            // because nDelPos is above 0 here.
            if (nDelPos != -1)
            {
                SignalInfo info = m_lstSignalInfo[nDelPos];
                m_lstSignalInfo.RemoveAt(nDelPos);

                ExtFun.SendCmd(m_Chat, (int)OperateID.OID_DEL_ALLXY_CHAT, m_lstSignalInfo[0], info);
                return;
            }

            //添加图形
            if (m_lstSignalInfo.Count > 8)
            {
                // At nine entries the one at index 8 is evicted and its pair deleted before
                // appending, so the list stays at the axis plus eight Ys: 9 entries drop to 8,
                // then return to 9 after the add.
                SignalInfo info = m_lstSignalInfo[8];
                m_lstSignalInfo.RemoveAt(8);
                ExtFun.SendCmd(m_Chat, (int)OperateID.OID_DEL_ALLXY_CHAT, m_lstSignalInfo[0], info);
            }

            // The entry is appended before its line is built, so it stays listed even if
            // GetLineConditions fails.
            m_lstSignalInfo.Add(signainfo);
            AddLineInfo lineInfo1;

            if (!GetLineConditions(m_lstSignalInfo[0], signainfo, out lineInfo1))
            {
                return;
            }

            ExtFun.SendCmd(m_Chat, (int)Display.OperateID.OID_ADD_XYONEPAIR_CHAT, lineInfo1, null);
        }

        protected void SingleYLineChange(String strSerialNumber, SignalInfo signainfo)
        {
            // Mode PT_X_Y mirrors SingleXLineChange with the roles swapped: entry 0 is the Y of
            // every pair and each later entry is an X, so pairs are built and deleted as (entry,
            // entry 0).
            if (signainfo.SignalType == (int)Display.XYLineType.XYLT_xy)
            {
                return;
            }

            if (m_lstSignalInfo.Count == 0)
            {
                m_lstSignalInfo.Add(signainfo);
                return;
            }

            String[] selectSignals = m_SelSignalSerial;

            int nDelPos = -1;
            if (selectSignals != null)
            {
                for (int i = 0; i < selectSignals.Length; ++i)
                {
                    if (strSerialNumber == selectSignals[i])
                    {
                        nDelPos = i;
                        break;
                    }
                }
            }

            // Replacing the shared Y: resend the list and rebuild every pair against the new entry
            // 0, e.g. [A,B,C] minus A gives the single pair (C,B).
            if (nDelPos == 0)
            {
                if (m_lstSignalInfo.Count == 1)
                {
                    m_lstSignalInfo.Clear();
                    return;
                }

                m_lstSignalInfo.RemoveAt(nDelPos);

                List<SignalInfo> lstSignalInfoTemp = new List<SignalInfo>();
                for (int i = 0; i < m_lstSignalInfo.Count; ++i)
                {
                    lstSignalInfoTemp.Add(m_lstSignalInfo[i]);
                }

                ExtFun.SendCmd(m_Chat, (int)Display.OperateID.OID_SET_XYSIGNALINFOLIST_CHAT, lstSignalInfoTemp, null);

                if (m_lstSignalInfo.Count <= 1)
                {
                    return;
                }

                List<AddLineInfo> lineInfoLst = new List<AddLineInfo>();
                for (int i = 1; i < m_lstSignalInfo.Count; ++i)
                {
                    AddLineInfo info;

                    if (!GetLineConditions(m_lstSignalInfo[i], m_lstSignalInfo[0], out info))
                    {
                        return;
                    }

                    lineInfoLst.Add(info);
                }

                ExtFun.SendCmd(m_Chat, (int)Display.OperateID.OID_ADD_XYMULTIPAIRS_CHAT, lineInfoLst, null);
                return;
            }

            if (nDelPos != -1)
            {
                SignalInfo info = m_lstSignalInfo[nDelPos];
                m_lstSignalInfo.RemoveAt(nDelPos);

                ExtFun.SendCmd(m_Chat, (int)OperateID.OID_DEL_ALLXY_CHAT, info, m_lstSignalInfo[0]);
                return;
            }

            // Same cap as the X mode: at nine entries index 8 is dropped and its pair deleted
            // before the new X is appended.
            if (m_lstSignalInfo.Count > 8)
            {
                SignalInfo info = m_lstSignalInfo[8];
                m_lstSignalInfo.RemoveAt(8);
                ExtFun.SendCmd(m_Chat, (int)OperateID.OID_DEL_ALLXY_CHAT, info, m_lstSignalInfo[0]);
            }

            m_lstSignalInfo.Add(signainfo);

            AddLineInfo lineInfo1;
            if (GetLineConditions(signainfo, m_lstSignalInfo[0], out lineInfo1))
            {
                ExtFun.SendCmd(m_Chat, (int)Display.OperateID.OID_ADD_XYONEPAIR_CHAT, lineInfo1, null);
            }
        }

        protected void PairsXYLineChange(String strSerialNumber, SignalInfo signainfo)
        {
            // Mode PT_XY_PAIRS: entries 0 and 1, 2 and 3, and so on each form one pair with the
            // lower index as X, so an odd count leaves the last entry waiting for a partner.
            if (signainfo.SignalType == (int)Display.XYLineType.XYLT_xy)
            {
                return;
            }

            if (m_lstSignalInfo.Count == 0)
            {
                m_lstSignalInfo.Add(signainfo);
                return;
            }

            String[] selectSignals = m_SelSignalSerial;

            int nDelPos = -1;

            if (selectSignals != null)
            {
                for (int i = 0; i < selectSignals.Length; ++i)
                {
                    if (strSerialNumber == selectSignals[i])
                    {
                        nDelPos = i;
                        break;
                    }
                }
            }

            if (nDelPos != -1)
            {
                // No line exists for a lone entry or for the unpaired last entry of an odd list,
                // so it is just removed with no chat command.
                if (m_lstSignalInfo.Count == 1
                    || (m_lstSignalInfo.Count % 2 == 1 && nDelPos == m_lstSignalInfo.Count - 1))
                {
                    m_lstSignalInfo.RemoveAt(nDelPos);
                    return;
                }

                // Captured before the removal, so the list sent to the chat runs from the removed
                // entry to the end.
                List<SignalInfo> lstSignalInfoTemp = new List<SignalInfo>();
                for (int i = nDelPos; i < m_lstSignalInfo.Count; ++i)
                {
                    lstSignalInfoTemp.Add(m_lstSignalInfo[i]);
                }

                m_lstSignalInfo.RemoveAt(nDelPos);

                ExtFun.SendCmd(m_Chat, (int)Display.OperateID.OID_SET_XYSIGNALINFOLIST_CHAT, lstSignalInfoTemp, null);

                // Pairing restarts at the even index that opened the pair holding the removed
                // entry, since every later entry shifts left by one. Example: [A,B,C,D,E] minus B
                // (index 1) gives [A,C,D,E], start 0, pairs (A,C) and (D,E).
                int nStartPos = nDelPos;
                if (nDelPos % 2 != 0)
                {
                    nStartPos = nDelPos - 1;
                }

                // Example: [A,B,C,D] minus D (index 3) leaves [A,B,C] with start 2 and only one
                // entry from there, so C waits unpaired.
                if (m_lstSignalInfo.Count - nStartPos <= 1)
                {
                    return;
                }

                List<AddLineInfo> lineInfoLst = new List<AddLineInfo>();
                for (int i = nStartPos; i < m_lstSignalInfo.Count; i = i + 2)
                {
                    // A trailing odd entry gets no pair.
                    if (i + 1 > m_lstSignalInfo.Count - 1)
                    {
                        break;
                    }

                    AddLineInfo info;
                    if (!GetLineConditions(m_lstSignalInfo[i], m_lstSignalInfo[i + 1], out info))
                    {
                        return;
                    }

                    lineInfoLst.Add(info);
                }

                ExtFun.SendCmd(m_Chat, (int)Display.OperateID.OID_ADD_XYMULTIPAIRS_CHAT, lineInfoLst, null);
                return;
            }

            // An even count below 16 means the new signal opens a new pair; it is stored without
            // drawing until its partner arrives.
            if (m_lstSignalInfo.Count % 2 == 0 && m_lstSignalInfo.Count < 16)
            {
                m_lstSignalInfo.Add(signainfo);
                return;
            }

            // At 16 entries (eight pairs) the last entry is dropped and its pair with entry 14
            // deleted, so the new signal takes its place as that pair's partner.
            if (m_lstSignalInfo.Count > 15)
            {
                SignalInfo info = m_lstSignalInfo[m_lstSignalInfo.Count - 1];
                m_lstSignalInfo.RemoveAt(m_lstSignalInfo.Count - 1);

                ExtFun.SendCmd(m_Chat, (int)OperateID.OID_DEL_ALLXY_CHAT, m_lstSignalInfo[m_lstSignalInfo.Count - 1], info);
            }

            {
                AddLineInfo info;
                // Unlike the other modes, the new entry is stored only if its pair can be built.
                if (GetLineConditions(m_lstSignalInfo[m_lstSignalInfo.Count - 1], signainfo, out info))
                {
                    m_lstSignalInfo.Add(signainfo);
                    ExtFun.SendCmd(m_Chat, (int)Display.OperateID.OID_ADD_XYONEPAIR_CHAT, info, null);
                }
                else
                {
                    return;
                }
            }
        }

        protected void BlockSingleLineChange(String strSerialNumber, SignalInfo signainfo, Signal signal)
        {
            int transferCmdId;

            // Only signals of type XYLT_xy are handled here; each is drawn as a pair with itself
            // and kept in m_lstTransferSignalInfo rather than m_lstSignalInfo.
            if (signal == null || signal.GetSignalType() != (int)XYLineType.XYLT_xy)
            {
                return;
            }

            transferCmdId = (int)Display.OperateID.OID_ADD_XYONEPAIR_CHAT;

            // Deselect versus add is decided by the block serial snapshot, so GetSelectSignal must
            // have filled it (or ClearSignal reset it) before this runs.
            bool isSelected = Array.Exists(m_curSelectBlock, v => v == strSerialNumber);

            if (isSelected)
            {
                transferCmdId = (int)Display.OperateID.OID_DEL_ALLXY_CHAT;

                for (int index = 0; index < m_lstTransferSignalInfo.Count; ++index)
                {
                    if (m_lstTransferSignalInfo[index].SerialNumber == strSerialNumber)
                    {
                        // Only the first matching entry is removed.
                        m_lstTransferSignalInfo.RemoveAt(index);
                        break;
                    }
                }

                // The delete command carries the same info as both X and Y, matching the self-pair
                // built on add.
                ExtFun.SendCmd(m_Chat, transferCmdId, signainfo, signainfo);
            }
            else
            {
                m_lstTransferSignalInfo.Add(signainfo);
                AddLineInfo lineInfo;
                if (!GetLineConditions(signainfo, signainfo, out lineInfo))
                {
                    return;
                }

                ExtFun.SendCmd(m_Chat, transferCmdId, lineInfo, null);
            }
        }

        public void GetAllPreviewTime(out double start, out double end, out int dataCount)
        {
            // The file index is not used; only the full start and end are returned, with the
            // current per-line sample count.
            int fileIndex;
            m_DataPreView.GetAllTimeArea(out fileIndex, out start, out end);

            dataCount = m_nDataCount;

        }

        /// <summary>
        /// Returns the preview's selected range as is, with the current per-line sample count.
        /// </summary>
        public void GetSelRangePreviewTime(out double start, out double end, out int dataCount)
        {
            PreviewInfo timeArea = m_DataPreView.GetTimeArea();

            start = timeArea.StartTime;
            end = timeArea.EndTime;
            dataCount = m_nDataCount;
        }

        public void GetYellowLinePreviewTime(out double start, out double end, out int dataCount)
        {
            PreviewInfo timeArea = m_DataPreView.GetTimeArea();

            start = timeArea.YellowLinePos;
            end = timeArea.EndTime;
            dataCount = m_nDataCount;
        }

        /// <summary>
        /// Reads the chat's XY stress flag, with a failed query counting as false; when true,
        /// ResetChatShowRange starts from the selected range instead of the yellow line.
        /// </summary>
        public bool IsSelRangeData()
        {
            QueryCommand queryCmd = new QueryCommand((int)OperateID.OID_GET_XY_ISSTRESS);

            bool isSelRange = false;

            if (this.m_Chat.Query(queryCmd))
            {
                isSelRange = (bool)queryCmd.m_wParam;
            }

            return isSelRange;
        }

        /// <summary>
        /// Whether the chat is set to show all data; a failed query counts as false.
        /// </summary>
        public bool IsShowAllData()
        {
            QueryCommand queryCmd = new QueryCommand((int)OperateID.OID_GET_XY_ISSHOWALLDATA);

            bool isShowAll = false;

            if (this.m_Chat.Query(queryCmd))
            {
                isShowAll = (bool)queryCmd.m_wParam;
            }

            return isShowAll;
        }

        /// <summary>
        /// Recomputes the chart's time range and sends it as one string command, unless the
        /// displayed signals are of a kind whose range is handled elsewhere.
        /// </summary>
        public void ResetChatShowRange()
        {
            bool isYSignal = false;
            bool isAllTrackBlock = false;
            bool isSelRangeData = false;

            QueryCommand queryCmd = new QueryCommand((int)OperateID.OID_GET_SHOWSELECTSIGNALS);
            bool retCmd = ExtFun.QueryCmd(m_Chat, queryCmd, (int)OperateID.OID_GET_SHOWSELECTSIGNALS, null, null);

            if (retCmd)
            {
                List<Signal> lstSignal = queryCmd.m_wParam as List<Signal>;

                if (lstSignal != null && lstSignal.Count > 0)
                {
                    // Stops at the first displayed signal that is of type XYLT_y, of type XYLT_xy
                    // or a block serial; any such signal leaves the range untouched.
                    for (int i = 0; i < lstSignal.Count; ++i)
                    {
                        if (lstSignal[i].GetSignalType() == (int)Display.XYLineType.XYLT_y)
                        {
                            isYSignal = true;
                            break;
                        }

                        if (lstSignal[i].GetSignalType() == (int)Display.XYLineType.XYLT_xy)
                        {
                            isSelRangeData = true;
                            break;
                        }

                        if (lstSignal[i].IsBlcokSerial())
                        {
                            isAllTrackBlock = true;
                            break;
                        }

                    }
                }
            }

            if (isYSignal || isSelRangeData || isAllTrackBlock)
            {
                return;
            }

            PreviewInfo timeArea = null;
            double start = 0;
            double end = 0;

            int selectDataCount = m_nDataCount;

            // Show-all uses the full preview span. Otherwise the end is the selected range end,
            // and the start is the range start when the stress flag is set, else the yellow line.
            if (IsShowAllData())
            {
                int fileIndex;
                m_DataPreView.GetAllTimeArea(out fileIndex, out start, out end);
            }
            else
            {
                timeArea = m_DataPreView.GetTimeArea();

                if (IsSelRangeData())
                {
                    start = timeArea.StartTime;
                }
                else
                {
                    start = timeArea.YellowLinePos;
                }

                end = timeArea.EndTime;
            }

            // Sent as one string "start,end,count", e.g. start 1.5, end 3 and 64 samples give
            // "1.5,3,64".
            string[] strData = new string[5];
            strData[0] = start.ToString();
            strData[1] = ",";
            strData[2] = end.ToString();
            strData[3] = ",";
            strData[4] = selectDataCount.ToString();

            string strValue = strData[0] + strData[1] + strData[2] + strData[3] + strData[4];
            Display.Command cmd = new Display.Command((int)Display.OperateID.OID_SET_CHATSHOWRANGE_INITDATA, -1, strValue, null);

            m_Chat.ReceiveOperateID(cmd);
        }

        /// <summary>
        /// 得到所构成XY对的条件
        /// </summary>
        /// <param name="signalinfo1">X方向SignalInfo信号</param>
        /// <param name="signalinfo2">Y方向SignalInfo信号</param>
        /// <param name="lineinfo">将要生产的IADLineInfo</param>
        private bool GetLineConditions(SignalInfo signalinfo1, SignalInfo signalinfo2, out AddLineInfo lineinfo)
        {
            // Builds the pair through a LineAgent, then overrides the time window in
            // lineinfo.origin.m_Position according to signal kind and chat state.
            LineAgent adLineAgent = new LineAgent();

            // Read limit and freeze state come from m_Query when present; otherwise the
            // LineAgent's defaults stay.
            if (m_Query != null)
            {
                adLineAgent.m_nGetSerialDataFromFileCount = m_Query.GetShowSerialReadRealDataMaxCount();
                adLineAgent.m_bFreeze = m_Query.IsFreeze();
            }

            adLineAgent.InitTimeSerialInfo(m_DataPreView, null, m_IsAnalysis);

            adLineAgent.m_strXRunSerialNumber = signalinfo1.RunSerialNumber;

            adLineAgent.m_XSignal = m_SignalQuery.FindSignal(signalinfo1.RunSerialNumber, signalinfo1.SignalType, signalinfo1.SerialNumber);

            adLineAgent.m_strYRunSerialNumber = signalinfo2.RunSerialNumber;

            adLineAgent.m_YSignal = m_SignalQuery.FindSignal(signalinfo2.RunSerialNumber, signalinfo2.SignalType, signalinfo2.SerialNumber);

            adLineAgent.GetLineCondition(out lineinfo);

            // A block serial on either side keeps the window LineAgent produced.
            if (adLineAgent.m_XSignal != null && adLineAgent.m_XSignal.IsBlcokSerial())
            {
                return true;
            }

            if (adLineAgent.m_YSignal != null && adLineAgent.m_YSignal.IsBlcokSerial())
            {
                return true;
            }

            // A Y-type first signal gets a window starting at 0: the full preview end in an
            // analysis chat with a preview, else the fixed 28800.
            if (signalinfo1.SignalType == (int)Display.XYLineType.XYLT_y)
            {
                double selectTime = 28800;

                if (m_Chat.m_isAnalysisChat && m_DataPreView != null)
                {
                    int fileIndex;
                    double allStart;
                    double allEnd;

                    m_DataPreView.GetAllTimeArea(out fileIndex, out allStart, out allEnd);
                    selectTime = allEnd;
                }

                lineinfo.origin.m_Position.ScreenStartTime = 0;
                lineinfo.origin.m_Position.ScreenTime = selectTime;

                return true;
            }

            // Outside an analysis chat, or with no preview, the window is m_nDataCount samples
            // starting at m_dbLastTime, with the duration derived from Y's sample frequency.
            if (!m_Chat.m_isAnalysisChat || m_DataPreView == null)
            {
                lineinfo.origin.m_Position.ScreenStartTime = m_dbLastTime;
                lineinfo.origin.m_Position.ScreenDataCount = m_nDataCount;
                lineinfo.origin.m_Position.ScreenTime = m_nDataCount / adLineAgent.m_YSignal.GetSampleFreq();

                return true;
            }

            // Reads the same two flags that IsShowAllData and IsSelRangeData report; a failed
            // query leaves each false.
            bool isShowAll = false;

            QueryCommand queryCmd = new QueryCommand((int)OperateID.OID_GET_XY_ISSHOWALLDATA);
            if (this.m_Chat.Query(queryCmd))
            {
                isShowAll = (bool)queryCmd.m_wParam;
            }

            bool isSelectStress = false;

            queryCmd = new QueryCommand((int)OperateID.OID_GET_XY_ISSTRESS);
            if (this.m_Chat.Query(queryCmd))
            {
                isSelectStress = (bool)queryCmd.m_wParam;
            }

            PreviewInfo junk = m_DataPreView.GetTimeArea();

            double start;
            double end;

            // Show-all takes the whole preview span, otherwise the selected range held in junk.
            if (isShowAll)
            {
                int fileIndex;
                m_DataPreView.GetAllTimeArea(out fileIndex, out start, out end);
            }
            else
            {
                start = junk.StartTime;
                end = junk.EndTime;
            }

            lineinfo.origin.m_Position.ScreenStartTime = start;
            lineinfo.origin.m_Position.ScreenTime = end - start;
            // Sample count is the duration times Y's frequency, truncated, e.g. 2.5 s at 1000 Hz
            // gives 2500.
            lineinfo.origin.m_Position.ScreenDataCount = (long)(lineinfo.origin.m_Position.ScreenTime * adLineAgent.m_YSignal.GetSampleFreq());

            // Capped at MiddleData.m_nXYAllMaxCount samples, with the duration shrunk to match.
            if (lineinfo.origin.m_Position.ScreenDataCount > MiddleData.m_nXYAllMaxCount)
            {
                lineinfo.origin.m_Position.ScreenTime = MiddleData.m_nXYAllMaxCount / adLineAgent.m_YSignal.GetSampleFreq();
                lineinfo.origin.m_Position.ScreenDataCount = MiddleData.m_nXYAllMaxCount;
            }

            // Without the stress flag the window computed above is replaced by m_nDataCount
            // samples from the yellow line, so the span and cap only take effect when stress is
            // set.
            if (!isSelectStress)
            {
                lineinfo.origin.m_Position.ScreenStartTime = junk.YellowLinePos;
                lineinfo.origin.m_Position.ScreenTime = m_nDataCount / adLineAgent.m_YSignal.GetSampleFreq();
                lineinfo.origin.m_Position.ScreenDataCount = m_nDataCount;
            }

            return true;
        }

        public void ShowAllData(bool bShowAllData)
        {
            // Sends the show-all toggle with a time area chosen from what is displayed; only the
            // block-serial case sends nothing.
            QueryCommand queryCmd = new QueryCommand((int)Display.OperateID.OID_GET_SELECTEDSIGNA);

            if (!ExtFun.QueryCmd(m_Chat, queryCmd, (int)Display.OperateID.OID_GET_SELECTEDSIGNA, null, null))
            {
                // If the selection query fails, a placeholder area of 0 to 1 is sent.
                PreviewInfo timeArea = new PreviewInfo();
                timeArea.StartTime = 0;
                timeArea.EndTime = 1;
                timeArea.YellowLinePos = 0;
                timeArea.InstantIndex = 0;

                Command cmd = new Command((int)Display.OperateID.OID_SHOWALLDATA_CHAT, -1, bShowAllData, new ChatMaxMinEventArgs(timeArea));
                m_Chat.ReceiveOperateID(cmd);
                return;
            }

            List<SignalInfo> signalInfos = queryCmd.m_wParam as List<SignalInfo>;

            // The same query object is reused to fetch the displayed Signal objects.
            queryCmd.m_OperateID = (int)Display.OperateID.OID_GET_SHOWSELECTSIGNALS;
            m_Chat.Query(queryCmd);
            List<Signal> signals = queryCmd.m_wParam as List<Signal>;

            if (signalInfos.Count == 0)
            {
                PreviewInfo oldTimeArea = new PreviewInfo();
                oldTimeArea.InstantIndex = 0;
                oldTimeArea.StartTime = 0;
                oldTimeArea.EndTime = 1;

                Command cmd = new Command((int)Display.OperateID.OID_SHOWALLDATA_CHAT, -1, bShowAllData, new ChatMaxMinEventArgs(oldTimeArea));
                m_Chat.ReceiveOperateID(cmd);
                return;
            }

            bool isYSignal = false;
            bool isBlock = false;

            // First match wins: a Y-type signal or a block serial ends the scan.
            for (int i = 0; i < signals.Count; ++i)
            {
                if (signals[i].GetSignalType() == (int)Display.XYLineType.XYLT_y)
                {
                    isYSignal = true;
                    break;
                }

                if (signals[i].IsBlcokSerial())
                {
                    isBlock = true;
                    break;
                }
            }

            int fileIndex;
            double start;
            double end;
            m_DataPreView.GetAllTimeArea(out fileIndex, out start, out end);

            PreviewInfo junk = m_DataPreView.GetTimeArea();

            // Y-type data shows the whole preview span with the yellow line at 0.
            if (isYSignal)
            {
                junk.StartTime = start;
                junk.EndTime = end;
                junk.YellowLinePos = 0;

                Command cmd = new Command((int)Display.OperateID.OID_SHOWALLDATA_CHAT, -1, bShowAllData, new ChatMaxMinEventArgs(junk));
                m_Chat.ReceiveOperateID(cmd);
                return;
            }

            // Block serials get no show-all command.
            if (isBlock)
            {
                return;
            }

            // Other signals get a near-empty area of 0 to 1e-07 first, then ResetChatShowRange
            // sends the actual start, end and count.
            junk.StartTime = 0;
            junk.EndTime = 1e-07;
            junk.YellowLinePos = 0;

            ChatMaxMinEventArgs oldPreArea = new ChatMaxMinEventArgs(junk);

            {

                Command cmd = new Command((int)Display.OperateID.OID_SHOWALLDATA_CHAT, -1, bShowAllData, oldPreArea);
                m_Chat.ReceiveOperateID(cmd);
            }

            ResetChatShowRange();
        }

        /// <summary>
        /// Stores the new per-line sample count, read later by GetLineConditions and the
        /// preview-time getters, and passes it to the chat with the yellow-line change command.
        /// </summary>
        public void ChangeDataCount(int nDataCount)
        {
            m_nDataCount = nDataCount;
            ExtFun.SendCmd(m_Chat, (int)OperateID.OID_REMINDER_YELLOLINEPOS_CHAGNE, m_nDataCount, null);
        }

        /// <summary>
        /// Switches the pairing mode and redraws every pair from the unchanged ordered list; the
        /// same mode returns at once.
        /// </summary>
        public void ChangeXYPairType(int value)
        {
            if (m_SignalPairType == value)
            {
                return;
            }
            // While sampling, new lines start at the chat's current XY position rather than 0;
            // GetLineConditions uses this outside analysis charts, and it is cleared at the end.
            m_dbLastTime = 0;
            if (m_Chat.m_bSampling)
            {
                QueryCommand cmd = new QueryCommand((int)OperateID.OID_GET_XYTIMEPOSITION);
                if (m_Chat.Query(cmd))
                {
                    Position posTemp = (Position)cmd.m_wParam;
                    m_dbLastTime = posTemp.ScreenStartTime;
                }
            }

            m_SignalPairType = value;

            // A separate copy is sent, so the chat's list and m_lstSignalInfo are distinct
            // objects.
            List<SignalInfo> lstSignalInfoCopy = new List<SignalInfo>();
            for (int i = 0; i < m_lstSignalInfo.Count; ++i)
            {
                lstSignalInfoCopy.Add(m_lstSignalInfo[i]);
            }

            ExtFun.SendCmd(m_Chat, (int)OperateID.OID_SET_XYSIGNALINFOLIST_CHAT, lstSignalInfoCopy, null);

            // Every pair is rebuilt from the same ordered list; e.g. [A,B,C] gives (A,B),(A,C) in
            // PT_Y_X and (B,A),(C,A) in PT_X_Y.
            if (m_SignalPairType == (int)PairType.PT_Y_X)
            {
                List<AddLineInfo> lstSignalInfoTemp = new List<AddLineInfo>();

                for (int i = 1; i < m_lstSignalInfo.Count; ++i)
                {
                    AddLineInfo info;
                    if (!GetLineConditions(m_lstSignalInfo[0], m_lstSignalInfo[i], out info))
                    {
                        return;
                    }

                    lstSignalInfoTemp.Add(info);
                }

                ExtFun.SendCmd(m_Chat, (int)OperateID.OID_ADD_XYMULTIPAIRS_CHAT, lstSignalInfoTemp, null);
            }
            else if (m_SignalPairType == (int)PairType.PT_X_Y)
            {
                List<AddLineInfo> lstSignalInfoTemp = new List<AddLineInfo>();

                for (int i = 1; i < m_lstSignalInfo.Count; ++i)
                {
                    AddLineInfo info;
                    if (!GetLineConditions(m_lstSignalInfo[i], m_lstSignalInfo[0], out info))
                    {
                        return;
                    }

                    lstSignalInfoTemp.Add(info);
                }

                ExtFun.SendCmd(m_Chat, (int)OperateID.OID_ADD_XYMULTIPAIRS_CHAT, lstSignalInfoTemp, null);
            }
            else if (m_SignalPairType == (int)PairType.PT_XY_PAIRS)
            {
                List<AddLineInfo> lstSignalInfoTemp = new List<AddLineInfo>();

                // Pair mode steps by two; with five entries it builds (0,1) and (2,3) and leaves
                // entry 4 unpaired.
                for (int i = 0; i < m_lstSignalInfo.Count - 1; i = i + 2)
                {
                    AddLineInfo info;
                    if (!GetLineConditions(m_lstSignalInfo[i], m_lstSignalInfo[i + 1], out info))
                    {
                        return;
                    }

                    lstSignalInfoTemp.Add(info);
                }

                ExtFun.SendCmd(m_Chat, (int)OperateID.OID_ADD_XYMULTIPAIRS_CHAT, lstSignalInfoTemp, null);
            }

            m_dbLastTime = 0;
        }

        /// <summary>
        /// Unsubscribes then subscribes, so a signal already hooked once ends up with each handler
        /// attached once, not twice. Signals no longer found are skipped.
        /// </summary>
        public void RegisterEventDelSignal()
        {
            Signal signal = null;
            for (int i = 0; i < m_lstSignalInfo.Count; ++i)
            {
                signal = m_SignalQuery.FindSignal(m_lstSignalInfo[i].RunSerialNumber, m_lstSignalInfo[i].SignalType, m_lstSignalInfo[i].SerialNumber);

                if (signal == null)
                    continue;
                UnRegisSourceSignal(signal);
                RegisSourceSignal(signal);
            }
        }
        /// <summary>
        /// Closed and deleted events both route to EventDelSignalInfo, which drops the signal from
        /// m_lstSignalInfo.
        /// </summary>
        private void RegisSourceSignal(Signal signal)
        {
            signal.EventSignalClosed += new EventHandler<SignalEventArgs>(EventDelSignalInfo);
            signal.EventStatusChanged += new EventHandler<SignalEventArgs>(signal_EventStatusChanged);
            signal.EventSignalSerialChanged += new EventHandler<SignalInfoChangeEventArgs>(signal_EventSignalSerialChanged);
            signal.EventDelSignal += new EventHandler<SignalEventArgs>(EventDelSignalInfo);
        }
        /// <summary>
        /// A status change counts as removal only when the signal is no longer on.
        /// </summary>
        private void signal_EventStatusChanged(object sender, SignalEventArgs e)
        {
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
        /// <summary>
        /// Removes the same four handlers RegisSourceSignal adds.
        /// </summary>
        private void UnRegisSourceSignal(Signal signal)
        {
            signal.EventStatusChanged -= new EventHandler<SignalEventArgs>(signal_EventStatusChanged);
            signal.EventSignalSerialChanged -= new EventHandler<SignalInfoChangeEventArgs>(signal_EventSignalSerialChanged);
            signal.EventDelSignal -= new EventHandler<SignalEventArgs>(EventDelSignalInfo);
            signal.EventSignalClosed -= new EventHandler<SignalEventArgs>(EventDelSignalInfo);
        }
        /// <summary>
        /// Drops the first entry whose serial matches the signal's; only the local list changes and
        /// no chat command is sent. Null or empty lists are ignored.
        /// </summary>
        public void EventDelSignalInfo(object sender, SignalEventArgs e)
        {

            if (m_lstSignalInfo == null)
            {
                return;
            }

            if (m_lstSignalInfo.Count == 0)
            {
                return;
            }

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
        /// Keeps the chart to one kind of signal by clearing everything when the incoming signal's
        /// kind differs from what is listed; the kinds are Y type, xy type, block serial and plain.
        /// </summary>
        private void CheckSignalType(SignalInfo signalInfo, Signal signal)
        {
            if (signalInfo == null || signal == null)
            {
                return;
            }

            QueryCommand queryCmd = new QueryCommand((int)Display.OperateID.OID_GET_XYCHATSIGNALINFOLIST_LIST);

            // If the list query fails, nothing is cleared.
            if (!m_Chat.Query(queryCmd))
            {
                return;
            }

            List<SignalInfo> lstSIgnal = new List<SignalInfo>();

            lstSIgnal.AddRange(queryCmd.m_wParam as List<SignalInfo>);
            lstSIgnal.AddRange(queryCmd.m_lParam as List<SignalInfo>);

            //从回压数据界面拖入回压数据，切换到XY路谱界面时，清理无关的数据
            if (signalInfo.SignalType == (int)Display.XYLineType.XYLT_y)
            {
                // Incoming Y type: clear if any listed signal isn't Y type.
                if (IsOtherSignalType(lstSIgnal, false, (int)Display.XYLineType.XYLT_y))
                {
                    ClearSignal();
                }

                return;
            }

            // Incoming xy type: clear if any listed signal isn't xy type.
            if (signalInfo.SignalType == (int)Display.XYLineType.XYLT_xy)
            {
                if (IsOtherSignalType(lstSIgnal, false, (int)Display.XYLineType.XYLT_xy))
                {
                    ClearSignal();
                }

                return;
            }

            // Incoming block serial: clear if any displayed Signal isn't a block serial.
            if (signal.IsBlcokSerial())
            {
                queryCmd.m_OperateID = (int)Display.OperateID.OID_GET_SHOWSELECTSIGNALS;

                if (m_Chat.Query(queryCmd))
                {
                    List<Signal> lstSignal = queryCmd.m_wParam as List<Signal>;

                    for (int i = 0; i < lstSignal.Count; ++i)
                    {
                        if (!lstSignal[i].IsBlcokSerial())
                        {
                            ClearSignal();
                            break;
                        }
                    }
                }

                return;
            }

            // Plain incoming signal: clear if any listed signal is of xy or Y type.
            if (IsOtherSignalType(lstSIgnal, true, (int)Display.XYLineType.XYLT_xy, (int)Display.XYLineType.XYLT_y))
            {
                ClearSignal();
            }
        }

        /// <summary>
        /// Unhooks the listed signals, clears the chat's transfer signals, refreshes each listed
        /// signal, then empties all three local collections.
        /// </summary>
        private void ClearSignal()
        {
            Signal signalof = null;

            for (int i = 0; i < m_lstSignalInfo.Count; ++i)
            {
                signalof = m_SignalQuery.FindSignal(m_lstSignalInfo[i].RunSerialNumber, m_lstSignalInfo[i].SignalType, m_lstSignalInfo[i].SerialNumber);

                if (signalof == null)
                {
                    continue;
                }

                UnRegisSourceSignal(signalof);
            }

            ExtFun.SendCmd(m_Chat, (int)OperateID.OID_CLEARALLTRANSFERSIGNAL_CHAT, null, null);

            if (m_lstSignalInfo != null)
            {
                foreach (SignalInfo info in m_lstSignalInfo) // block中采用同样的方式调用，增加过程中信号个数会增加，"清空所有图形"没有通知到数据库,数据库这边数据没有清空
                {
                    ExtFun.SendCmd(m_Chat, (int)OperateID.OID_REFRSH_CHAT, info, null);
                }
            }

            // Clearing comes last because the refresh loop above walks m_lstSignalInfo.
            m_lstSignalInfo.Clear();
            m_curSelectBlock = new String[0];

            m_lstTransferSignalInfo.Clear();
        }
        /// <summary>
        /// With isEqual true, reports whether any entry's type is in signalType; with false,
        /// whether any entry's type is outside it. Example: types {y, y, plain} with isEqual false
        /// and set {y} return true at the plain entry. An empty list returns false.
        /// </summary>
        private bool IsOtherSignalType(List<Algorithm.SignalInfo> lstSIgnal, bool isEqual, params int[] signalType)
        {
            bool find = false;
            foreach (SignalInfo info in lstSIgnal)
            {
                if (isEqual && signalType.Contains(info.SignalType))
                {
                    find = true;
                    break;
                }
                if (!isEqual && !signalType.Contains(info.SignalType))
                {
                    find = true;
                    break;
                }
            }

            return find;
        }
        /// <summary>
        /// Replaces the view menu with a new one, then adds the cursor-type item and, if export is
        /// supported, an export item: inside Word a single option handled by ToBmpInWord, in
        /// analysis three options handled by MenuItemClick_Save, otherwise none.
        /// </summary>
        protected override void InitPopMenu()
        {
            base.InitPopMenu();

            ContextMenuStrip popmemu = new ContextMenuStrip();

            popmemu.Opening += new System.ComponentModel.CancelEventHandler(base.Menu_Opening);

            m_ViewPopMenu = popmemu;

            SetMenuForCursorType((int)Const.IDM_SHOW_FULLINFORMATION_FORMENU, "10300,10301");

            // 通用处理-菜单初始化
            if (!GetIsSupportExport())
            {
                return;
            }

            if (m_IsRunInWord)
            {
                SetMenuForExport((int)Const.IDM_XYCHAT_EXPORT, "10505", new EventHandler(base.ToBmpInWord));
                return;
            }

            if (m_IsAnalysis)
            {
                SetMenuForExport((int)Const.IDM_XYCHAT_EXPORT, "10505,10502,10500", new EventHandler(this.MenuItemClick_Save));
            }
        }

        /// <summary>
        /// Exports either the whole control as a picture or each drawn XY pair to its own file in a
        /// chosen folder.
        /// </summary>
        private void MenuItemClick_Save(object sender, EventArgs e)
        {
            XYChat chat = m_Chat as XYChat;

            if (chat == null)
            {
                return;
            }
            ToolStripMenuItem tsmenu = sender as ToolStripMenuItem;

            ExportParam expParam = new ExportParam();
            ExportUserSelTmpParam expParamEx = new ExportUserSelTmpParam();

            // The chosen export type is carried in the clicked item's Tag.
            expParam.OutputType = (int)tsmenu.Tag;
            expParam.IsForPopMenu = true;

            if (expParam.OutputType == (int)Const.IDOT_Picture)
            {
                Export exportAll = new ExportData.Export();
                exportAll.OutPut(expParam, expParamEx, this, null);
                return;
            }

            string fileName = "";

            FolderBrowserDialog folderDlg = new FolderBrowserDialog();

            // If the dialog is cancelled, fileName stays empty and each path is just the generated
            // file name.
            if (folderDlg.ShowDialog() == DialogResult.OK)
            {
                fileName = folderDlg.SelectedPath;
            }

            expParamEx.m_IsExteriorSetFileName = true;

            bool isAllExported = true;
            List<String> failedNames = new List<String>();

            List<BaseLineController> allLinesController = chat.GetAllLineController();
            List<Signal> allSelectedSignalToSave;
            OriginDataCondition curController;
            Signal sX;
            Signal sY;
            String allName;

            PreviewInfo timeArea;

            // One export per line controller, saving its X and Y signals together under the name
            // "X&&Y".
            foreach (BaseLineController lineController in allLinesController)
            {
                curController = lineController.GetOriginDataCondition();
                sX = curController.m_XAxisDataCondition.ChatSignal;
                sY = curController.m_YAxisDataCondition.ChatSignal;

                allSelectedSignalToSave = new List<Signal>();
                allSelectedSignalToSave.Add(sX);
                allSelectedSignalToSave.Add(sY);
                expParamEx.m_SaveSignal = allSelectedSignalToSave;

                allName = sX.GetName() + "&&" + sY.GetName();

                // Extension follows the type: .xlsx for IDOT_Image_XY and .txt for IDOT_XY.
                if (expParam.OutputType == (int)Const.IDOT_Image_XY)
                {
                    expParamEx.m_ExteriorSetFileName = System.IO.Path.Combine(fileName, allName + ".xlsx");
                }
                else if (expParam.OutputType == (int)Const.IDOT_XY)
                {
                    expParamEx.m_ExteriorSetFileName = System.IO.Path.Combine(fileName, allName + ".txt");
                }

                // Every file uses the same current preview range and yellow line.
                timeArea = m_DataPreView.GetTimeArea();

                expParamEx.m_nInstantIndex = timeArea.InstantIndex;
                expParamEx.m_dbBeginTime = timeArea.StartTime;
                expParamEx.m_dbEndTime = timeArea.EndTime;

                expParamEx.m_dbYellowLine = m_DataPreView.GetYellowLinePos();

                expParamEx.m_IsShowTip = false;

                // The digit count comes from the chat when the query succeeds; otherwise the
                // previous value stays.
                if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, (int)Display.OperateID.OID_GET_XY_DIGITAL, null, null))
                {
                    expParam.DigitalCount = (int)m_QueyCmd.m_wParam;
                }

                expParam.IsSaveTime = false;

                Export export = new ExportData.Export();

                // A failed export is recorded by name and the loop continues with the next pair.
                if (!export.OutPut(expParam, expParamEx, this, null))
                {
                    isAllExported = false;
                    failedNames.Add(allName);
                }
            }

            if (isAllExported)
            {
                WpfUtil.WinMsgBox(2715, RentaTra.Information);
                return;
            }

            string str = null;

            // Failed names are quoted and joined with commas, e.g. “A&&B”,“C&&D”, then put into
            // message 2716.
            for (int i = 0; i < failedNames.Count; ++i)
            {
                if (i != 0)
                {
                    str += ",";
                }

                str += string.Format("“{0}”", failedNames[i]);
            }

            WpfUtil.WinMsgBox(string.Format(MultiLanguage.GetText(2716), str), RentaTra.Error);
        }
    }
}
