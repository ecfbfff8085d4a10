/*
 * Extends the preview chart used in heat-flow analysis with cursor-aware line selection. The
 * chart's cursor-position event, hooked by ResisterEvent and unhooked by CloseChat, stores the
 * latest cursor state. Every path that adds lines passes that state to DataCal.m_CursorInfoManage
 * to choose cursor positions. AddOrDelLineEx and ShowMultiLineEx also convert a channel's cursor
 * span into a time window. After a ChangeSelectLine change, the control refreshes the preview,
 * applies split display and fires NotifyLoadHeatFlowSignal. SetDataCal must be called first,
 * because both ChangeSelectLine overloads do nothing without it.
 */
using PreviewControl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace HeatFlowAnalysis
{
    public class CommonChartControl : PreviewControl.CommonChart
    {
        /// <summary>
        /// 默认的四游标指示
        /// </summary>
        public static readonly CursorInfo DefaultFourCursorInfo = new CursorInfo() { cursortype = (int)Display.CURSOR_TYPE.CURSOR_TYPE_FOUR };

        /// <summary>
        /// A preset with only the two-cursor type set; it is the counterpart of
        /// DefaultFourCursorInfo.
        /// </summary>
        public static readonly CursorInfo DefaultTwoCursorInfo = new CursorInfo() { cursortype = (int)Display.CURSOR_TYPE.CURSOR_TYPE_DOUBLE };

        /// <summary>
        /// 是否设置过游标
        /// </summary>
        private bool m_IsSetCursor;

        /// <summary>
        /// 记录游标信息
        /// </summary>
        private CursorInfo m_CursorInfo;

        /// <summary>
        /// 通知加载信号
        /// </summary>
        public Action<CommonChartControl> NotifyLoadHeatFlowSignal;

        /// <summary>
        /// 热流控图中待设置的游标类型
        /// </summary>
        public Display.CURSOR_TYPE m_CanCalCursorType;

        /// <summary>
        /// Set by SetFindSignal. The signal lookups in the selection methods go through
        /// HFGlobal.m_IFindSignal.
        /// </summary>
        private Algorithm.IFindSignal m_FindSignal;

        /// <summary>
        /// Null until SetDataCal is called. IsCanChangeLine treats null as not allowed, and
        /// SetIsSplitDisplay reads its split-display flag.
        /// </summary>
        private DataCal m_DataCal;

        /// <summary>
        /// 是否是单选模式 
        /// </summary>
        private bool m_IsSignle = false;

        /// <summary>
        /// 热流图控件
        /// </summary>
        public HeatFlowChartType HeatFlowChartType
        {
            get;
            set;
        }

        /// <summary>
        /// 本控件是否为热流图表台
        /// </summary>
        public bool IsHeatChat;

        /// <summary>
        /// 热流图对应的时域热流图。热流图独有
        /// </summary>
        public CommonChartControl m_TimeChartControl;

        /// <summary>
        /// Restricts the chart to the time-signal and algorithm-signal ids listed by
        /// CursorInfoManage. It starts with no stored cursor, so later cursor lookups are told that
        /// no cursor has been set.
        /// </summary>
        public CommonChartControl()
            : base()
        {
            List<int> lstType = new List<int>();
            lstType.AddRange(CursorInfoManage.ConsiderTimeSignalId);
            lstType.AddRange(CursorInfoManage.ConsiderAlgorithmSignalId);
            ViewControl.ViewControlParam param = new ViewControl.ViewControlParam();
            param.SupportSignalType = lstType.ToArray();
            base.SetChartParam(param);
            m_IsSetCursor = false;
        }

        public void SetFindSignal(Algorithm.IFindSignal find)
        {
            m_FindSignal = find;
        }

        public void SetDataCal(DataCal _DataCal)
        {
            m_DataCal = _DataCal;
        }

        /// <summary>
        /// 如果是表台的要先调用这个
        /// </summary>
        public void ResisterEvent()
        {
            // Does nothing when the chart has not been created yet.
            Display.Chat chat = this.GetChat();
            if (chat != null)
            {
                // Removing before adding leaves exactly one subscription, even if this is called
                // repeatedly. Removing a handler that was never added has no effect.
                chat.EventCursorPosChanged -= new EventHandler<Display.CursorPosChangedArgs>(CursorInfo_EventCursorPosChanged);
                chat.EventCursorPosChanged += new EventHandler<Display.CursorPosChangedArgs>(CursorInfo_EventCursorPosChanged); 
            }
        }

        /// <summary>
        /// Remembers the cursor the user last placed so that new lines can reuse it. If reading the
        /// cursor data fails, the previously stored state is kept.
        /// </summary>
        private void CursorInfo_EventCursorPosChanged(object sender, Display.CursorPosChangedArgs e)
        {
            CursorInfo info;
            bool isSuccess = CommonPreview.GetCursorData(m_Chat, out info);
            if (isSuccess)
            {
                // The cursor is stored with bUserSelect cleared. m_IsSetCursor stays true from
                // here on, since nothing in this class resets it.
                info.bUserSelect = false;
                m_IsSetCursor = true;
                m_CursorInfo = info;
            } 
        }

        /// <summary>
        /// Returns false while no DataCal is set; otherwise it defers to DataCal.IsCanChangeLine.
        /// </summary>
        private bool IsCanChangeLine()
        {
            bool result = false;
            if (m_DataCal != null )
            {
                result = m_DataCal.IsCanChangeLine();
            }
            return result;
        }

        /// <summary>
        /// Switching into single mode with more than one line on the chart removes them all and
        /// shows info alone. With zero or one line, or when switching off, only the flag changes.
        /// </summary>
        public void SetSignleSelect(bool _IsSignle,Algorithm.SignalInfo info)
        {
            m_IsSignle = _IsSignle;
            if (m_IsSignle && m_Chat !=null)
            {
                List<Algorithm.SignalInfo> lstInfo;
                lstInfo = CommonChart.GetChatShowInfo(m_Chat);
                if (lstInfo!=null && lstInfo.Count > 1 )
                {
                    base.DelAllLine();
                    ChangeSelectLine(info);
                }            
            }
        }

        public bool GetIsSignleSelect()
        {
            return m_IsSignle;
        }

        #region 通道选择

        /// <summary>
        /// Clears the preview's signal once no line is selected on the chart.
        /// </summary>
        private void CheckDataPreview()
        {
            DataPreview preview = m_DataPreView as DataPreview;
            if (preview != null)
            {
                string[] currentSignalSerialNumber = GetSelectSignal();
                if (currentSignalSerialNumber == null || currentSignalSerialNumber.Length == 0)
                {
                    preview.SetSignal(null, false);
                }
            }
        }

        /// <summary>
        /// Adds one signal, or in single mode skips it when it is already selected. The signal is
        /// resolved from its run serial number, type and serial number. If it is not found, nothing
        /// is drawn, but the preview check, split display, heat-flow notification and the final
        /// command 144 still run.
        /// </summary>
        public override void ChangeSelectLine(Algorithm.SignalInfo signainfo)
        {
            if (!IsCanChangeLine())
            {
                return;
            }
            
            if (signainfo == null)
            {
                return;
            }

            string[] currentSignalSerialNumber = GetSelectSignal();
            bool isAddSelectLine = true;
            
            // Only single mode checks for an existing selection. In multi mode the signal always
            // goes on to SetSignal.
            if (m_IsSignle)
            {
                if (currentSignalSerialNumber != null && currentSignalSerialNumber.Length > 0 && currentSignalSerialNumber.Contains(signainfo.SerialNumber))
                {
                    isAddSelectLine = false;
                }            
            }

            if (!isAddSelectLine)
            {
                return;
            }


            Algorithm.Signal signal = HFGlobal.m_IFindSignal.FindSignal(signainfo.RunSerialNumber, signainfo.SignalType, signainfo.SerialNumber);
            SetSignal(signal, signainfo.RunName);
            CheckDataPreview(); 
            SetIsSplitDisplay();
            LoadHeatFlowSignal();
            ViewControl.ExtFun.SendCmd(m_Chat, 144, false);
        }
        
        #region 多选操作
        /// <summary>
        /// 设置图表台是否分离显示
        /// </summary>
        public void SetIsSplitDisplay()
        {
            // Needs SetDataCal first. It is reached from ChangeSelectLine only after
            // IsCanChangeLine has confirmed that m_DataCal is set.
            if (m_Chat == null)
            {
                return;
            }
            Display.Command op = new Display.Command(100);
            op.m_wParam = m_DataCal.isSplitDisplay;
            m_Chat.ReceiveOperateID(op);
            op = null; 
        }

        /// <summary>
        /// 显示一组信号
        /// </summary>
        /// <param name="lstSignal"></param>
        /// <param name="lstRunName"></param>
        /// <param name="lstcursorinfo"></param>
        /// <returns></returns>
        public bool ShowMultiLineEx(List<Algorithm.Signal> lstSignal, List<string> lstRunName, List<ChannelCursorInfo> lstcursorinfo)
        {
            // lstRunName and lstcursorinfo are read in step with lstSignal by index, so each needs
            // at least lstSignal.Count entries.
            if (lstSignal == null)
            {
                return false;
            }

            List<Display.AddLineInfo> lstAddInfo = new List<Display.AddLineInfo>();
            for (int i = 0; i < lstSignal.Count;i++ )
            {
                Display.AddLineInfo info;
                // Uses GetHeatFourCursor with the stored cursor state, whereas the selection paths
                // use GetPosInfo.
                CursorInfo cursorInfo = DataCal.m_CursorInfoManage.GetHeatFourCursor(lstcursorinfo[i], m_IsSetCursor, m_CursorInfo);
                bool bResult = GetAddLineInfo(lstSignal[i], lstRunName[i], cursorInfo, out info);
                if (bResult)
                {
                    CursorData data = lstcursorinfo[i].GetCursorData();
                    // Cursor Left and Right are divided by the sample rate of the cursor record's
                    // own signal and then offset by ScreenStartTime. For example, Left 1000 and
                    // Right 3000 at a rate of 1000 with ScreenStartTime 2.0 give a window from 3.0
                    // to 5.0.
                    double startTime = data.Left / lstcursorinfo[i].m_Signal.GetSampleFreq() + data.ScreenStartTime;
                    double endTime = data.Right / lstcursorinfo[i].m_Signal.GetSampleFreq() + data.ScreenStartTime;
                    // Cursors placed right to left are swapped, so ScreenTime is never negative.
                    if (startTime > endTime)
                    {
                        double change = startTime;
                        startTime = endTime;
                        endTime = change;
                    }
                    info.origin.m_Position.ScreenStartTime = startTime;
                    info.origin.m_Position.ScreenTime = endTime - startTime;
                    lstAddInfo.Add(info);
                }                
            }
            // If no signal produced line info, nothing is sent to the chart and false is returned.
            if (lstAddInfo.Count == 0)
            {
                return false;
            }

            
            // All lines go to the chart in one command rather than one command per signal.
            ViewControl.ExtFun.SendCmd(m_Chat, 7, lstAddInfo, true);
            ViewControl.ExtFun.SendCmd(m_Chat, 144, false);
            return true;
        }
        #endregion

        public bool AddOrDelLineEx(Algorithm.Signal _Signal, string runName, ChannelCursorInfo cursorinfo)
        {
            // Toggle: an existing line is removed and true is returned without touching the
            // cursors.
            if (IsExistLine(_Signal))
            {
                DelOneLine(_Signal);
                return true;
            }

            CursorInfo cursorInfo = DataCal.m_CursorInfoManage.GetHeatFourCursor(cursorinfo, m_IsSetCursor, m_CursorInfo);
            Display.AddLineInfo info;
            if (!GetAddLineInfo(_Signal, runName, cursorInfo, out info))
            {
                return false;
            }

            // Same time-window conversion as in ShowMultiLineEx, here for a single line sent with
            // command 3.
            CursorData data = cursorinfo.GetCursorData();
            double startTime = data.Left / cursorinfo.m_Signal.GetSampleFreq() + data.ScreenStartTime;
            double endTime = data.Right / cursorinfo.m_Signal.GetSampleFreq() + data.ScreenStartTime;
            if (startTime > endTime)
            {
                double change = startTime;
                startTime = endTime;
                endTime = change;
            }
            info.origin.m_Position.ScreenStartTime = startTime;
            info.origin.m_Position.ScreenTime = endTime - startTime;

            ViewControl.ExtFun.SendCmd(m_Chat, 3, info);
            ViewControl.ExtFun.SendCmd(m_Chat, 144, false);
            return true;
        }

        /// <summary>
        /// A null signal is ignored. Otherwise the preview is switched to the signal, and the base
        /// AddOrDelLine receives cursor positions from GetPosInfo together with the single-mode
        /// flag.
        /// </summary>
        private void SetSignal(Algorithm.Signal signal,string runName)
        {
            if (signal == null)
            {
                return;
            }

            if (m_DataPreView != null)
            {
                (m_DataPreView as DataPreview).SetSignal(signal, false);
            }

            AddOrDelLine(signal, DataCal.m_CursorInfoManage.GetPosInfo(signal, m_IsSetCursor, m_CursorInfo), m_IsSignle,runName);
        }

        /// <summary>
        /// 选中一个信号，请先准备好数据
        /// </summary>
        /// <param name="lstsignainfo"></param>
        /// <param name="bAdd"></param>
        public override void ChangeSelectLine(List<Algorithm.SignalInfo> lstsignainfo, bool bAdd)
        {
            // Does nothing without a DataCal that allows changes or without a DataPreview.
            if (!this.IsCanChangeLine())
            {
                return;
            }   
            DataPreview preview = m_DataPreView as DataPreview;
            if (preview == null)
            {
                return;
            }
            if (bAdd)
            {
                // The query fills m_QueyCmd.m_wParam with the signal infos already on the chart.
                // If the query fails, no lines are added, but the follow-up steps below still run.
                if (ViewControl.ExtFun.QueryCmd(m_Chat, m_QueyCmd, m_QueyCmd.m_OperateID))
                {
                    List<Algorithm.SignalInfo> lstExist = (List<Algorithm.SignalInfo>)m_QueyCmd.m_wParam;

                    List<Algorithm.Signal> selectSignal = new List<Algorithm.Signal>();
                    List<CursorInfo> cursorInfo = new List<CursorInfo>();
                    List<string> runName = new List<string>();
                    for (int i = 0; i < lstsignainfo.Count; i++)
                    {
                        bool isContain = false;
                        for (int j = 0; j < lstExist.Count; j++)
                        {
                            // Signals already drawn are recognised by serial number and skipped,
                            // as are signals the finder cannot resolve.
                            if (lstExist[j].SerialNumber == lstsignainfo[i].SerialNumber)
                            {
                                isContain = true;
                                break;
                            }
                        }
                        if (isContain)
                        {
                            continue;
                        }
                        Algorithm.Signal signal = HFGlobal.m_IFindSignal.FindSignal(lstsignainfo[i].RunSerialNumber, lstsignainfo[i].SignalType, lstsignainfo[i].SerialNumber);
                        if (signal != null)
                        {
                            CursorInfo info = DataCal.m_CursorInfoManage.GetPosInfo(signal, m_IsSetCursor, m_CursorInfo);

                            selectSignal.Add(signal);
                            runName.Add(lstsignainfo[i].RunName);
                            cursorInfo.Add(info);
                        }
                    }
                    // Returning here skips the follow-up steps, since nothing new was selected.
                    if (selectSignal.Count == 0)
                    {
                        return;
                    }

                    // The preview shows the first newly added signal.
                    preview.SetSignal(selectSignal[0], false);

                    // At or above the chart's maximum line count, the base ShowMultiLine is used
                    // with the collected cursor infos. Below it, each signal becomes an
                    // AddLineInfo and all are sent in one command 180, dropping any that
                    // GetAddLineInfo rejects.
                    if (selectSignal.Count >= m_Chat.m_nMaxLineCount)
                    {
                        ShowMultiLine(selectSignal, cursorInfo, runName);
                    }
                    else
                    {
                        List<Display.AddLineInfo> lstAddInfo = new List<Display.AddLineInfo>();

                        for (int i = 0; i < selectSignal.Count; i++)
                        {
                            Algorithm.Signal _Signal = selectSignal[i];
                            CursorInfo info = cursorInfo[i];
                            Display.AddLineInfo aionfo;
                            if (GetAddLineInfo(_Signal, runName[i], info, out aionfo))
                            {
                                lstAddInfo.Add(aionfo);
                            }
                        }
                        ViewControl.ExtFun.SendCmd(m_Chat, 180, lstAddInfo);
                    }
                }
            }
            else
            {
                ViewControl.ExtFun.SendCmd(m_Chat, 169, lstsignainfo);
            }
            // Follow-up steps shared by both branches: refresh the preview state, apply split
            // display, notify listeners, then send command 144.
            CheckDataPreview();
            SetIsSplitDisplay();
            LoadHeatFlowSignal();
            ViewControl.ExtFun.SendCmd(m_Chat, 144, false);
        }

        public void LoadHeatFlowSignal()
        {
            if (this.NotifyLoadHeatFlowSignal != null)
            {
                this.NotifyLoadHeatFlowSignal(this);
            }
        }
        #endregion


        public override void CloseChat()
        {
            // Unhooks the cursor handler while the chart still exists, before the base closes it.
            Display.Chat chat = this.GetChat();
            if (chat != null)
            {
                chat.EventCursorPosChanged -= new EventHandler<Display.CursorPosChangedArgs>(CursorInfo_EventCursorPosChanged);
            }
            base.CloseChat();
        }

        protected override void OnUpDownKeyClick(Keys keyData)
        {
            
            // A heat chart forwards the key to its time-domain chart. If none is set, the key is
            // ignored.
            if (this.IsHeatChat)
            {
                if (this.m_TimeChartControl != null)
                {
                    // Focus is moved to the time chart before forwarding, because the forwarded
                    // call passes ContainsFocus to UpDownKeyClick. Focus is returned here
                    // afterwards.
                    m_TimeChartControl.Focus();
                    m_TimeChartControl.OnUpDownKeyClick(keyData);
                    this.Focus();
                }
            }
            else
            {
                // The base returns the signals to show after the key press. A null or empty result
                // leaves the cursors and listeners untouched.
                List<Algorithm.Signal> lstSignal = base.UpDownKeyClick(keyData, base.ContainsFocus, true);

                if (lstSignal == null || lstSignal.Count == 0)
                {
                    return;
                }

                List<Display.CURSOR> needCursor = new List<Display.CURSOR>();
                List<string> name = new List<string>();
                for (int i = 0; i < lstSignal.Count; i++)
                {
                    CursorInfo cursorInfo = DataCal.m_CursorInfoManage.GetPosInfo(lstSignal[i], m_IsSetCursor, m_CursorInfo);
                    Display.CURSOR cursor = new Display.CURSOR();
                    // Each returned signal gets a four-cursor built from the GetPosInfo selection
                    // bounds cast to int. Cursors and serial numbers are paired by index and sent
                    // in one command 175.
                    cursor.ChangeCursorType(Display.CURSOR_TYPE.CURSOR_TYPE_FOUR);
                    cursor.SetSelectCursorPos((int)cursorInfo.nSelectLeft1, (int)cursorInfo.nSelectRight1, (int)cursorInfo.nSelectLeft2, (int)cursorInfo.nSelectRight2);
                    name.Add(lstSignal[i].GetSerialNumber());
                    needCursor.Add(cursor);
                }

                ViewControl.ExtFun.SendCmd(m_Chat, 175, needCursor, name);
                LoadHeatFlowSignal();
            }

        }
    }
}
