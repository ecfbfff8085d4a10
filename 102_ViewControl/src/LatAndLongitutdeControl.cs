/*
 * Keeps up to three selected signals, told apart by their Detail text as longitude, latitude and
 * heading angle, which together feed one XY line on the chart. ChangeSelectLine toggles a signal
 * through PairsXYLineChange. When the third distinct kind arrives, the list is reordered,
 * GetLineConditions builds a line description with a preview or monitoring time window, and draw
 * commands go to the chart. m_lstSignalInfo is the list obtained from the chart through
 * SetSignalInfos. Signal delete, close and switch-off events prune it; their handlers are
 * re-attached after each selection change and removed in CloseChat.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;

using Display;
using Algorithm;

namespace ViewControl
{
    public class LatAndLongitutdeControl : BaseControl
    {
        /// <summary>
        /// Must be set through SetSignalInfos before any selection or close call, since those use
        /// it directly; only EventDelSignalInfo tolerates null.
        /// </summary>
        protected List<SignalInfo> m_lstSignalInfo = null;
        /// <summary>
        /// The point span of a monitoring-mode line, 131072; at 1024 Hz this gives a 128 s window.
        /// </summary>
        public int m_nDataCount = 65536 * 2;
        public int m_SignalPairType;
        /// <summary>
        /// The start time of the monitoring-mode line; this class only reads it.
        /// </summary>
        public double m_dbLastTime;

        public LatAndLongitutdeControl()
        {
            m_SignalPairType = 2;
        }

        public void SetSignalInfos(List<SignalInfo> lstinfo)
        {
            m_lstSignalInfo = lstinfo;
        }

        /// <summary>
        /// Queries the chart for its current XY signal infos and caches their serial numbers in
        /// m_SelSignalSerial, which PairsXYLineChange uses to decide between add and remove. The
        /// returned array is a separate copy, so callers cannot change the cache.
        /// </summary>
        public override string[] GetSelectSignal()
        {
            //获取信号信息
            QueryCommand cmdQuery = new QueryCommand(QUERY_ID.OPERATE_QUERY_XY_SIGNALINFO);
            m_Chat.Query(cmdQuery);

            List<Algorithm.SignalInfo> serialinfos = cmdQuery.m_wParam as List<Algorithm.SignalInfo>;

            m_SelSignalSerial = (from F in serialinfos
                                 select F.SerialNumber).ToArray();
            serialinfos = null;

            string[] SignalSerial = new string[m_SelSignalSerial.Length];
            Array.Copy(m_SelSignalSerial, SignalSerial, m_SelSignalSerial.Length);

            return SignalSerial;
        }

        /// <summary>
        /// Detaching the clicked signal first means a signal removed by the toggle stays detached,
        /// because RegisterEventDelSignal re-attaches only signals still in the list.
        /// </summary>
        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            if(m_SignalQuery == null)
                return;

            Algorithm.Signal signal = m_SignalQuery.FindSignal(signainfo.RunSerialNumber, signainfo.SignalType, signainfo.SerialNumber);
            if (signal != null)
            {
                UnRegisSourceSignal(signal);
            }
  
            PairsXYLineChange(signainfo.SerialNumber, signainfo);

            RegisterEventDelSignal();
        }

        /// <summary>
        /// Removing before adding leaves each handler attached once per signal, even though this
        /// runs after every selection change; for a signal not yet attached, the removal has no
        /// effect.
        /// </summary>
        private void RegisterEventDelSignal()
        {
            Signal signal = null;
            for (int i = 0; i < m_lstSignalInfo.Count; i++)
            {
                signal = m_SignalQuery.FindSignal(m_lstSignalInfo[i].RunSerialNumber, m_lstSignalInfo[i].SignalType, m_lstSignalInfo[i].SerialNumber);
                if (signal != null)
                {
                    UnRegisSourceSignal(signal);
                    RegisSourceSignal(signal);
                }
            }
        }

        /// <summary>
        /// The index is found in the cached m_SelSignalSerial but applied to m_lstSignalInfo, so
        /// both must hold the same signals in the same order. A null cache is treated as "not
        /// selected".
        /// </summary>
        private void PairsXYLineChange(string strSerialNumber, SignalInfo signainfo)
        {
            //输出选中信号
            string[] Serials = m_SelSignalSerial;
            int nIndex = -1;
            if (Serials != null)
            {
                for (int i = 0; i < Serials.Length; i++)
                {
                    if (strSerialNumber == Serials[i])
                    {
                        nIndex = i;
                        break;
                    }
                }
            }

            //未选中,选中信号小于3则添加信号
            if (nIndex == -1)
            {
                // A new signal is accepted only while fewer than three are held; a fourth is
                // ignored without a message.
                if (m_lstSignalInfo.Count < 3)
                {
                    if (!IsContainDetail(signainfo))
                    {
                        m_lstSignalInfo.Add(signainfo);
                    }

                    // Only the step that completes the set sends commands: selecting longitude,
                    // then latitude, then heading draws the line on the third click. Continuous
                    // drawing is switched on before the line is added.
                    if (m_lstSignalInfo.Count == 3)
                    {
                        List<SignalInfo> list = new List<SignalInfo>();
                        list = ReorderListInfo();
                        
                        AddLineInfo lineinfo;
                        // After reordering, indexes 0, 1 and 2 hold longitude, latitude and
                        // heading, which become the X, Y and associated signal.
                        if (!GetLineConditions(list[list.Count - 3], list[list.Count - 2], list[list.Count - 1], out lineinfo))
                            return;
                        
                        ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_XY_CONTINUEDRAW, true, null);
                        ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_ADD_LINE, lineinfo, null);
                    }
                }
            }
            else//已选择则删除
            {
                // The remaining list goes out with the clear-line command; no line is drawn again
                // until a third signal is added.
                m_lstSignalInfo.RemoveAt(nIndex);
                ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_CLEAR_LINE, m_lstSignalInfo, null);
                    
            }
        }

        /// <summary>
        /// Matches by Detail text, not serial number, so two different signals of the same kind
        /// count as duplicates. The message box shows on the first match.
        /// </summary>
        private bool IsContainDetail(SignalInfo signainfo)
        {
            bool bResult = false;
            for (int i = 0; i < m_lstSignalInfo.Count; i++)
            {
                if (signainfo.Detail == m_lstSignalInfo[i].Detail)
                {
                    bResult = true;
                    MessageBox.Show("该类型信号已经存在！");
                    break;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Starts from a copy of the current order and overwrites slots 0, 1 and 2 with the
        /// longitude, latitude and heading entries. A slot keeps its copied entry if no signal of
        /// that kind exists. It is called only with exactly three entries, which the slot writes
        /// need.
        /// </summary>
        private List<Algorithm.SignalInfo> ReorderListInfo()
        {
            List<Algorithm.SignalInfo> test = new List<Algorithm.SignalInfo>();
            for (int i = 0; i < m_lstSignalInfo.Count; i++)
            {
                test.Add(m_lstSignalInfo[i]);
            }

            for (int i = 0; i < m_lstSignalInfo.Count; i++)
            {
                if (m_lstSignalInfo[i].Detail == "经度")
                {
                    test[0] = m_lstSignalInfo[i];
                }
                if (m_lstSignalInfo[i].Detail == "纬度")
                {
                    test[1] = m_lstSignalInfo[i];
                }
                if (m_lstSignalInfo[i].Detail == "艏向角")
                {
                    test[2] = m_lstSignalInfo[i];
                }

            }
            return test;
        }

        /// <summary>
        /// A LineAgent gets the read limit and freeze state when m_Query exists, plus the preview
        /// binding and the three signals, and produces the AddLineInfo. The line's visible time
        /// window is then overridden.
        /// </summary>
        private bool GetLineConditions(SignalInfo signalinfo1, SignalInfo signalinfo2, SignalInfo signalinfo3, out AddLineInfo lineinfo)
        {
            LineAgent lineadapter = new LineAgent();
            if (m_Query != null)
            {
                lineadapter.m_nGetSerialDataFromFileCount = m_Query.GetShowSerialReadRealDataMaxCount();
                lineadapter.m_bFreeze = m_Query.IsFreeze();
            }

            lineadapter.InitTimeSerialInfo(m_DataPreView, null, m_IsAnalysis);

            lineadapter.m_strXRunSerialNumber = signalinfo1.RunSerialNumber;
            lineadapter.m_XSignal = m_SignalQuery.FindSignal(signalinfo1.RunSerialNumber, signalinfo1.SignalType, signalinfo1.SerialNumber);
            lineadapter.m_strYRunSerialNumber = signalinfo2.RunSerialNumber;
            lineadapter.m_YSignal = m_SignalQuery.FindSignal(signalinfo2.RunSerialNumber, signalinfo2.SignalType, signalinfo2.SerialNumber);
            lineadapter.m_strYRunSerialNumber = signalinfo3.RunSerialNumber;
            lineadapter.m_YAssicateSignal = m_SignalQuery.FindSignal(signalinfo3.RunSerialNumber, signalinfo3.SignalType, signalinfo3.SerialNumber);
            lineadapter.GetLineCondition(out lineinfo);
            ////分析视图绑定预视窗
            if (m_Chat.m_isAnalysisChat && m_DataPreView != null)
            {
                QueryCommand query = new QueryCommand(QUERY_ID.OPERATE_QUERY_XYSELRANGE);
                bool bQuerySelect = false;
                if (m_Chat.Query(query))
                {
                    bQuerySelect = (bool)query.m_wParam;
                }
                int index;
                double start;
                double end;
                if (bQuerySelect)
                {
                    m_DataPreView.GetAllTimeArea(out index, out start, out end);//预视瞬态波形选中范围
                }
                else
                {
                    Algorithm.PreviewInfo Prewargs = m_DataPreView.GetTimeArea();
                    index = Prewargs.InstantIndex;
                    start = Prewargs.StartTime;
                    end = Prewargs.EndTime;
                }
                lineinfo.origin.m_Position.ScreenStartTime = start;
                lineinfo.origin.m_Position.ScreenTime = end - start;
                // The point count is window length times the Y signal's sample frequency: 2 s at
                // 10000 Hz gives 20000 points.
                lineinfo.origin.m_Position.ScreenDataCount = (long)(lineinfo.origin.m_Position.ScreenTime * lineadapter.m_YSignal.GetSampleFreq());

                //判断大小，超过xy图最大显示点数时按最大点数显示
                if (lineinfo.origin.m_Position.ScreenDataCount > MiddleData.m_nXYAllMaxCount)
                {
                    // The start time is kept and only the length shrinks; a cap of 100000 at 10000
                    // Hz gives 10 s.
                    lineinfo.origin.m_Position.ScreenTime
                        = MiddleData.m_nXYAllMaxCount / lineadapter.m_YSignal.GetSampleFreq();
                    lineinfo.origin.m_Position.ScreenDataCount
                        = MiddleData.m_nXYAllMaxCount;
                }
            }
            else//监测视图最大显示范围默认为（开窗点数65536*2）
            {
                // In monitoring mode the window starts at m_dbLastTime and spans m_nDataCount
                // points, so 131072 points at 1024 Hz is 128 s.
                lineinfo.origin.m_Position.ScreenStartTime = m_dbLastTime;
                lineinfo.origin.m_Position.ScreenDataCount = m_nDataCount;
                lineinfo.origin.m_Position.ScreenTime = m_nDataCount / lineadapter.m_YSignal.GetSampleFreq();
            }
            return true;
        }

        /// <summary>
        /// Deletion and closing share one handler, and a status change removes the signal only when
        /// it turns off. Data-change events are subscribed only for real-time signals, so the
        /// cursor follows live data alone.
        /// </summary>
        private void RegisSourceSignal(Signal signal)
        {
            //注册信号关闭事件
            signal.EventDelSignal += new EventHandler<SignalEventArgs>(EventDelSignalInfo);
            signal.EventSignalClosed += new EventHandler<SignalEventArgs>(EventDelSignalInfo);
            signal.EventStatusChanged += new EventHandler<SignalEventArgs>(signal_EventStatusChanged);
            signal.EventSignalSerialChanged += new EventHandler<SignalInfoChangeEventArgs>(signal_EventSignalSerialChanged);
            if (signal.IsRealTime())
            {
                signal.EventDataChanged += new EventHandler<DataChangedEventArgs>(signal_EventDataChanged);
            }
        }

        /// <summary>
        /// Moves the chart's cursor to the end of the changed signal's buffer so it tracks the
        /// newest sample. Nothing happens if the query fails or the chart has other than exactly
        /// one cursor.
        /// </summary>
        private void signal_EventDataChanged(object sender, DataChangedEventArgs e)
        {
            QueryCommand cmd = new QueryCommand(QUERY_ID.OPERATE_GET_CURSORVALUE);
            Chat chat = GetChat();
            if (!chat.Query(cmd))
            {
                return;
            }

            CURSOR cursor = (CURSOR)cmd.m_wParam;
            if (cursor.GetCursorCount() != 1)
            {
                return;
            }

            cursor.SetCursorPos(0, e.datachangesignal.GetSerialBufferEndPos());

            //通知OScursor更新信号游标
            ExtFun.SendCmd(chat, OPERATE_ID.OPERATE_CHANGE_CURSORVALUE, cursor, null);
        }

        /// <summary>
        /// Also removes the data-change handler from signals that never got it; removing an absent
        /// delegate has no effect.
        /// </summary>
        private void UnRegisSourceSignal(Signal signal)
        {
            signal.EventDelSignal -= new EventHandler<SignalEventArgs>(EventDelSignalInfo);
            signal.EventSignalClosed -= new EventHandler<SignalEventArgs>(EventDelSignalInfo);
            signal.EventStatusChanged -= new EventHandler<SignalEventArgs>(signal_EventStatusChanged);
            signal.EventSignalSerialChanged -= new EventHandler<SignalInfoChangeEventArgs>(signal_EventSignalSerialChanged);
            signal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(signal_EventDataChanged);
        }

        private void signal_EventSignalSerialChanged(object sender, SignalInfoChangeEventArgs e)
        {
            for (int i = 0; i < m_lstSignalInfo.Count;i++ )
            {
                if (e.strData == m_lstSignalInfo[i].SerialNumber)
                {
                    m_lstSignalInfo[i].SerialNumber = e.strData;
                }
            }
        }

        /// <summary>
        /// A signal switched off is handled like a deleted one.
        /// </summary>
        private void signal_EventStatusChanged(object sender, SignalEventArgs e)
        {
            if (!e.datachangesignal.IsSignalStatusON())
            {
                EventDelSignalInfo(sender, e);
            }
        }

        /// <summary>
        /// Removes only the first entry with the event's serial number, then stops. No chart
        /// command is sent here.
        /// </summary>
        private void EventDelSignalInfo(object sender, SignalEventArgs e)
        {
            if (m_lstSignalInfo == null || m_lstSignalInfo.Count == 0)
            {
                return;
            }

            for (int i = 0; i < m_lstSignalInfo.Count; i++)
            {
                if (e.datachangesignal.GetSerialNumber() == m_lstSignalInfo[i].SerialNumber)
                {
                    m_lstSignalInfo.RemoveAt(i);
                    return;
                }
            }

        }

        /// <summary>
        /// Only longitude, latitude and heading signals are offered in the signal tree for this
        /// view.
        /// </summary>
        public override bool IsDisplayOnTreeControl(Algorithm.SignalInfo info)
        {
            if ((info.Detail == "经度" || info.Detail == "纬度" || info.Detail == "艏向角"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Detaches from every selected signal before the base close, per signal only when a signal
        /// query exists.
        /// </summary>
        public override void CloseChat()
        {
            //注销信号消息
            foreach (Algorithm.SignalInfo info in m_lstSignalInfo)
            {
                if (m_SignalQuery != null)
                {

                    Signal signal = m_SignalQuery.FindSignal(info.RunSerialNumber, info.SignalType, info.SerialNumber);
                    if (signal != null)
                    {
                        UnRegisSourceSignal(signal);
                    }
                }
            }

            base.CloseChat();
        }
    }
}
