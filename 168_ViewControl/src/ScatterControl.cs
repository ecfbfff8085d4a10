/*
 * Keeps the ordered list of signals shown on a scatter chart and turns selection changes into
 * line-pair commands for the chart, using one of three pairing modes. A selection toggle arrives
 * through ChangeSelectLine. It looks the signal up among the serial numbers cached by
 * GetSelectSignal and passes it to the handler for the current mode. Each handler edits
 * m_lstSignalInfo and then closes or adds pairs whose settings come from GetLineConditions. Signal
 * events keep the list current when a signal is deleted, closed, switched off or given a new
 * serial. Painting draws the chart's lines into the control bitmap and overlays dashed horizontal
 * level lines when a stable-index signal is listed; a mouse click moves the data preview's time
 * window to end at the sample nearest the click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Algorithm;
using Display;
using System.Drawing;


///散点图显示
namespace ViewControl
{
    /// <summary>
    /// Uses m_Chat, m_SignalQuery, m_DataPreView and m_Query from BaseControl for every chart
    /// query, signal lookup and time-window change made here.
    /// </summary>
    public class ScatterControl : BaseControl
    {
        /// <summary>
        /// 散点图信号单元模式
        /// 2011-05-27
        /// </summary>
        public int m_SignalPairType = 0;

        /// <summary>
        /// Localized yes and no captions. Each is also stored as the Tag of its menu item, and the
        /// click handlers compare that Tag with yesStr.
        /// </summary>
        private String yesStr;
        private String noStr;

        //节点突出显示
        public bool isDrawRedEllipse = false;
        /// <summary>
        /// When the highlight is switched on, DataIndex holds the index of the largest Y value
        /// found by MaxValueMenuItem_Click, or -1 when none was found.
        /// </summary>
        public WpfPoint m_MaxPoint = new WpfPoint();

        /// <summary>
        /// Selected signals in display order; how they pair depends on m_SignalPairType, and index
        /// 0 is the shared axis in modes 0 and 1. SetSignalInfos stores the caller's list itself,
        /// so edits made here change that list.
        /// </summary>
        protected List<SignalInfo> m_lstSignalInfo;

        public void SetSignalInfos(List<SignalInfo> lstinfo)
        {
            m_lstSignalInfo = lstinfo;
        }

        public IProject GetProjcet()
        {
            return m_Project;
        }

        public List<WpfPoint> lstPoint = new List<WpfPoint>();

        /// <summary>
        /// 设置是否显示水平级别线
        /// </summary>
        private bool m_bDrawLevel = true;

        /// <summary>
        /// Kept in a field so BaseControl_MouseDown can hide the level-line submenu when no
        /// stable-index signal is listed.
        /// </summary>
        private ToolStripMenuItem levelMenu = null;

        /// <summary>
        /// 按照比例指数显示的级别列表
        /// </summary>
        private List<float> lstLevel = new List<float>();

        /// <summary>
        /// 构造备用
        /// </summary>
        public ScatterControl()
        {
            m_CanExportToWord = true;

            m_SignalPairType = 0;

            // Resolved once here; InitPopMenu uses them for captions and the click handlers use
            // yesStr for comparison.
            yesStr = ObdeVio.MultiLanguage.GetText(3803);
            noStr = ObdeVio.MultiLanguage.GetText(3804);

            // Y values passed to DrawLevelLine, one dashed horizontal line per entry.
            lstLevel = new List<float>() { 2.5f, 2.75F, 3F };

            m_MaxPoint = new WpfPoint();
            lstPoint = new List<WpfPoint>();
        }

        /// <summary>
        /// 更新要显示的数据(视图结点显示的)
        /// </summary>
        public override string[] GetSelectSignal()
        {
            // Asks the chat for the currently selected signals. Their serials are cached in
            // m_SelSignalSerial, which the three line-change handlers use to tell an added signal
            // from a removed one.
            QueryCommand query = new QueryCommand((int)DHQUERY_STATUS_COMMAND.DHQUERY_SCATTER_SELECT_ID);
            m_Chat.Query(query);
            List<SignalInfo> lstret = query.m_wParam as List<SignalInfo>;

            m_SelSignalSerial = lstret.Select(F => F.SerialNumber).ToArray();
            lstret = null;
            // Returns a copy, so callers cannot change the cached array.
            string[] strSerialNumber = new string[m_SelSignalSerial.Length];
            Array.Copy(m_SelSignalSerial, strSerialNumber, m_SelSignalSerial.Length);
            return strSerialNumber;
        }

        /// <summary>
        /// 删除关闭的信号
        /// </summary>
        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            // Does nothing until a signal query source is set, because the handlers and
            // RegisterEventDelSignal look signals up through it.
            if (m_SignalQuery == null)
                return;
            if (m_SignalPairType == 0)
            {
                SingleXLineChange(signainfo.SerialNumber, signainfo);
            }
            else if (m_SignalPairType == 1)
            {
                SingleYLineChange(signainfo.SerialNumber, signainfo);
            }
            else if (m_SignalPairType == 2)
            {
                PairsScatterLineChange(signainfo.SerialNumber, signainfo);
            }
            // Runs after every change, so each listed signal, including a newly added one, ends up
            // with one set of handlers attached.
            RegisterEventDelSignal();
        }

        public override void CloseChat()
        {
            // 10.23加 当将窗口关闭或者切换布局时  取消监听信号
            foreach (var variable in m_lstSignalInfo)
            {
                // Detaches this control from every listed signal before the base close, so a
                // closed or switched window no longer receives deletion or status events.
                if (m_SignalQuery != null)
                {
                    Signal temp = m_SignalQuery.FindSignal(variable.RunSerialNumber, variable.SignalType, variable.SerialNumber);
                    if (temp != null)
                    {
                        UnRegisSourceSignal(temp);
                    }
                }
            }
            base.CloseChat();
        }
        /// <summary>
        /// 单一X,多Y信号对显示模式
        /// </summary>
        /// <param name="signalinfo"></param>
        protected void SingleXLineChange(string strSerialNumber, SignalInfo signainfo)
        {
            // Signals of unknown type are ignored completely.
            if (signainfo.SignalType == (int)SignalType.UNKNOWN)
                return;
            if (m_lstSignalInfo.Count == 0)
            {
                // The first signal only becomes the X axis. No pair exists yet, so nothing is sent
                // to the chart.
                m_lstSignalInfo.Add(signainfo);
            }
            else
            {
                // The toggled serial is looked up in the cached selection, and its position is
                // then used as an index into m_lstSignalInfo, so both must list signals in the
                // same order. A result of -1 means the signal is not yet selected and is being
                // added.
                string[] AllSerail = m_SelSignalSerial;

                int removeIndex = -1;
                if (AllSerail != null)
                {
                    for (int i = 0; i < AllSerail.Length; i++)
                    {
                        if (strSerialNumber == AllSerail[i])
                        {
                            removeIndex = i;
                            break;
                        }
                    }
                }

                // Removing the X signal closes every pair. If other signals remain, the new first
                // entry becomes X and is paired with each of the rest. Example: [a,b,c] minus a
                // leaves [b,c] and one pair, b-c.
                if (removeIndex == 0)
                {
                    if (m_lstSignalInfo.Count == 1)
                    {
                        m_lstSignalInfo.Clear();
                        return;
                    }

                    m_lstSignalInfo.RemoveAt(removeIndex);
                    List<SignalInfo> lstSignal = new List<SignalInfo>();
                    for (int i = 0; i < m_lstSignalInfo.Count; i++)
                    {
                        lstSignal.Add(m_lstSignalInfo[i]);
                    }

                    ExtFun.SendCmd(m_Chat, (int)DisplayCommand.DH_CMD_CLOSE_AFFILIATED_LINE, lstSignal, null);
                    if (m_lstSignalInfo.Count > 1)
                    {
                        List<AddLineInfo> lstLineinfo = new List<AddLineInfo>();
                        for (int i = 1; i < m_lstSignalInfo.Count; i++)
                        {
                            AddLineInfo addlineinfo;
                            if (!GetLineConditions(m_lstSignalInfo[0], m_lstSignalInfo[i], out addlineinfo))
                                return;
                            lstLineinfo.Add(addlineinfo);
                        }
                        ExtFun.SendCmd(m_Chat, (int)DisplayCommand.DH_CMD_ADD_AFFILIATED_LINE, lstLineinfo, null);
                    }

                }
                else if (removeIndex == -1)
                {
                    // Caps the list at nine entries, one X and eight Y. When nine are present, the
                    // entry at index 8 is dropped and its pair closed, and the new signal takes
                    // its place.
                    if (m_lstSignalInfo.Count > 8)
                    {
                        SignalInfo temp = m_lstSignalInfo[8];
                        m_lstSignalInfo.RemoveAt(8);

                        ExtFun.SendCmd(m_Chat, (int)DisplayCommand.DH_CMD_CLOSE_LINEPAIR, m_lstSignalInfo[0], temp);
                    }

                    AddLineInfo addlineinfo;
                    // The signal is listed before its pair settings are built, so it stays in the
                    // list even when no pair is sent.
                    m_lstSignalInfo.Add(signainfo);
                    if (!GetLineConditions(m_lstSignalInfo[0], signainfo, out addlineinfo))
                        return;
                    ExtFun.SendCmd(m_Chat, (int)DisplayCommand.DH_CMD_ADD_LINEPAIR, addlineinfo, null);
                }
                else
                {
                    // Removing a Y signal closes only its own pair with the X signal.
                    SignalInfo beremove = m_lstSignalInfo[removeIndex];
                    m_lstSignalInfo.RemoveAt(removeIndex);
                    ExtFun.SendCmd(m_Chat, (int)DisplayCommand.DH_CMD_CLOSE_LINEPAIR, m_lstSignalInfo[0], beremove);
                }
            }
        }
        /// <summary>
        /// 单一Y,多X信号对显示模式
        /// </summary>
        /// <param name="signal"></param>
        protected void SingleYLineChange(string strSerialNumber, SignalInfo signainfo)
        {
            // Mirrors SingleXLineChange with the roles swapped: index 0 is the shared Y signal,
            // and every pair is built with the other signal as X.
            if (signainfo.SignalType == (int)SignalType.UNKNOWN)
                return;
            if (m_lstSignalInfo.Count == 0)
            {
                m_lstSignalInfo.Add(signainfo);
            }
            else
            {
                string[] AllSerail = m_SelSignalSerial;

                int removeIndex = -1;
                if (AllSerail != null)
                {
                    for (int i = 0; i < AllSerail.Length; i++)
                    {
                        if (strSerialNumber == AllSerail[i])
                        {
                            removeIndex = i;
                            break;
                        }
                    }
                }

                if (removeIndex == 0)
                {
                    // Removing the shared Y signal works as in mode 0: all lines close and the new
                    // first entry becomes Y for the rest.
                    if (m_lstSignalInfo.Count == 1)
                    {
                        m_lstSignalInfo.Clear();
                        return;
                    }

                    m_lstSignalInfo.RemoveAt(removeIndex);
                    List<SignalInfo> lstSignal = new List<SignalInfo>();
                    for (int i = 0; i < m_lstSignalInfo.Count; i++)
                    {
                        lstSignal.Add(m_lstSignalInfo[i]);
                    }

                    ExtFun.SendCmd(m_Chat, (int)DisplayCommand.DH_CMD_CLOSE_AFFILIATED_LINE, lstSignal, null);
                    if (m_lstSignalInfo.Count > 1)
                    {
                        List<AddLineInfo> lstLineinfo = new List<AddLineInfo>();
                        for (int i = 1; i < m_lstSignalInfo.Count; i++)
                        {
                            AddLineInfo addlineinfo;
                            if (!GetLineConditions(m_lstSignalInfo[i], m_lstSignalInfo[0], out addlineinfo))
                                return;
                            lstLineinfo.Add(addlineinfo);
                        }
                        ExtFun.SendCmd(m_Chat, (int)DisplayCommand.DH_CMD_ADD_AFFILIATED_LINE, lstLineinfo, null);
                    }

                }
                else if (removeIndex == -1)
                {
                    // Same nine-entry cap as mode 0, with the dropped signal closed as the X side
                    // of its pair.
                    if (m_lstSignalInfo.Count > 8)
                    {
                        SignalInfo temp = m_lstSignalInfo[8];
                        m_lstSignalInfo.RemoveAt(8);
                        ExtFun.SendCmd(m_Chat, (int)DisplayCommand.DH_CMD_CLOSE_LINEPAIR, temp, m_lstSignalInfo[0]);
                    }

                    AddLineInfo addlineinfo;
                    m_lstSignalInfo.Add(signainfo);
                    if (!GetLineConditions(signainfo, m_lstSignalInfo[0], out addlineinfo))
                        return;
                    ExtFun.SendCmd(m_Chat, (int)DisplayCommand.DH_CMD_ADD_LINEPAIR, addlineinfo, null);
                }
                else
                {
                    SignalInfo beremove = m_lstSignalInfo[removeIndex];
                    m_lstSignalInfo.RemoveAt(removeIndex);
                    ExtFun.SendCmd(m_Chat, (int)DisplayCommand.DH_CMD_CLOSE_LINEPAIR, beremove, m_lstSignalInfo[0]);

                }
            }
        }
        /// <summary>
        /// 修改N组XY信号对时信号选择事件
        /// </summary>
        /// <param name="strSerialNumber"></param>
        protected void PairsScatterLineChange(string strSerialNumber, SignalInfo signainfo)
        {
            // Signals of unknown type are ignored completely.
            if (signainfo.SignalType == (int)SignalType.UNKNOWN)
                return;
            if (m_lstSignalInfo.Count == 0)
            {
                m_lstSignalInfo.Add(signainfo);
            }
            else
            {
                string[] AllSerail = m_SelSignalSerial;

                int removeIndex = -1;
                if (AllSerail != null)
                {
                    for (int i = 0; i < AllSerail.Length; i++)
                    {
                        if (strSerialNumber == AllSerail[i])
                        {
                            removeIndex = i;
                            break;
                        }
                    }
                }

                // When adding, an even count below 16 means every signal is already paired. The
                // new one then starts an unpaired slot, and nothing is sent.
                if (removeIndex == -1)
                {
                    if ((m_lstSignalInfo.Count % 2 == 0) && m_lstSignalInfo.Count < 16)
                    {
                        m_lstSignalInfo.Add(signainfo);
                    }
                    else
                    {

                        // An odd count completes the last pair. At 16 entries (eight pairs) the
                        // last Y is replaced instead. Example: with 16 entries, index 15 is
                        // dropped, pair 14-15 is closed, and index 14 is paired with the new
                        // signal.
                        if (m_lstSignalInfo.Count > 15)
                        {
                            SignalInfo removesignalinfo;
                            removesignalinfo = m_lstSignalInfo[m_lstSignalInfo.Count - 1];
                            m_lstSignalInfo.RemoveAt(m_lstSignalInfo.Count - 1);
                            ExtFun.SendCmd(m_Chat, (int)DisplayCommand.DH_CMD_CLOSE_LINEPAIR, m_lstSignalInfo[m_lstSignalInfo.Count - 1], removesignalinfo);
                        }

                        // Unlike the single-axis modes, the signal is added to the list only after
                        // its pair settings are built.
                        AddLineInfo addlineinfo;
                        if (!GetLineConditions(m_lstSignalInfo[m_lstSignalInfo.Count - 1], signainfo, out addlineinfo))
                            return;
                        m_lstSignalInfo.Add(signainfo);
                        ExtFun.SendCmd(m_Chat, (int)DisplayCommand.DH_CMD_ADD_LINEPAIR, addlineinfo, null);
                    }
                }
                else
                {
                    // A lone signal, or an unpaired signal at the end of the list, has no line, so
                    // it is simply removed.
                    if (m_lstSignalInfo.Count == 1 || ((m_lstSignalInfo.Count % 2 == 1) && ((removeIndex == (m_lstSignalInfo.Count - 1)))))
                    {
                        m_lstSignalInfo.RemoveAt(removeIndex);
                    }
                    else
                    {
                        // Otherwise, every signal from the removed one onward loses its lines.
                        // Pairs are then rebuilt from the start of the removed signal's pair, with
                        // later signals shifted left. Example: removing c from [a,b,c,d,e,f]
                        // closes lines for c, d, e and f, leaves [a,b,d,e,f], and re-adds d-e with
                        // f unpaired.
                        int i = 0;
                        List<SignalInfo> lsttemp = new List<SignalInfo>();
                        for (i = removeIndex; i < m_lstSignalInfo.Count; i++)
                        {
                            lsttemp.Add(m_lstSignalInfo[i]);
                        }

                        m_lstSignalInfo.RemoveAt(removeIndex);
                        ExtFun.SendCmd(m_Chat, (int)DisplayCommand.DH_CMD_CLOSE_AFFILIATED_LINE, lsttemp, null);

                        int addindex = removeIndex;
                        // Rounds an odd index down to the X slot of its pair.
                        if (removeIndex % 2 != 0)
                            addindex = removeIndex - 1;
                        if (m_lstSignalInfo.Count - addindex > 1)
                        {
                            List<AddLineInfo> lstLineinfo = new List<AddLineInfo>();
                            for (i = addindex; i < m_lstSignalInfo.Count; i += 2)
                            {
                                // Stops before a trailing signal that has no partner.
                                if ((i + 1) > m_lstSignalInfo.Count - 1)
                                    break;

                                AddLineInfo addlineinfo;
                                if (!GetLineConditions(m_lstSignalInfo[i], m_lstSignalInfo[i + 1], out addlineinfo))
                                    return;
                                lstLineinfo.Add(addlineinfo);
                            }

                            ExtFun.SendCmd(m_Chat, (int)DisplayCommand.DH_CMD_ADD_AFFILIATED_LINE, lstLineinfo, null);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 根据信号信息，获取信号附属线条件
        /// </summary>
        private bool GetLineConditions(SignalInfo signalinfo1, SignalInfo signalinfo2,out AddLineInfo lineinfo)
        {
            // Builds lineinfo for a pair whose X comes from signalinfo1 and whose Y comes from
            // signalinfo2, both resolved through m_SignalQuery. The method ends by returning true.
            LineAgent ls = new LineAgent();
            // The read limit and freeze state are copied only when m_Query is set.
            if (m_Query != null)
            {
                ls.m_nGetSerialDataFromFileCount = m_Query.GetShowSerialReadRealDataMaxCount();
                ls.m_bFreeze = m_Query.IsFreeze();
            }
            ls.InitTimeSerialInfo(m_DataPreView, null, m_IsAnalysis);
            ls.m_strXRunSerialNumber = signalinfo1.RunSerialNumber;
            ls.m_XSignal = m_SignalQuery.FindSignal(signalinfo1.RunSerialNumber, signalinfo1.SignalType, signalinfo1.SerialNumber);
            ls.m_strYRunSerialNumber = signalinfo2.RunSerialNumber;
            ls.m_YSignal = m_SignalQuery.FindSignal(signalinfo2.RunSerialNumber, signalinfo2.SignalType, signalinfo2.SerialNumber);
            ls.SetXScaleType(SCALE_TYPE.SCALE_TYPE_DEFAULT);
            ls.SetYScaleType(SCALE_TYPE.SCALE_TYPE_DEFAULT);
            ls.GetLineCondition(out lineinfo);

            // Default screen time. In an analysis chat with a preview, it is replaced by the
            // preview window's end minus its start; for example, start 10 and end 70 give 60.
            double screentime = 28800;
            if (m_Chat.m_isAnalysisChat)
            {
                if (m_DataPreView != null)
                {
                    PreviewInfo timeinfo = m_DataPreView.GetTimeArea();
                    int previewIndex = timeinfo.InstantIndex;
                    double preview_start = timeinfo.StartTime;
                    double preview_end = timeinfo.EndTime;
                    screentime = preview_end - preview_start;
                }
            }
            lineinfo.origin.m_Position.ScreenTime = screentime;
            return true;
        }

        /// <summary>
        /// 改变散点图线条模式
        /// </summary>
        public void ChangeScatterPairType(int value)
        {
            int pairType = value;
            // Choosing the current mode again does nothing.
            if (pairType == this.m_SignalPairType)
                return;

            this.m_SignalPairType = pairType;

            // All existing lines are closed before the list is paired again under the new mode.
            // The list is not reordered, so its first entry becomes the shared X in mode 0 or the
            // shared Y in mode 1.
            List<SignalInfo> lstSignal = new List<SignalInfo>();
            for (int i = 0; i < m_lstSignalInfo.Count; i++)
            {
                lstSignal.Add(m_lstSignalInfo[i]);

            }
            ExtFun.SendCmd(m_Chat, (int)DisplayCommand.DH_CMD_CLOSE_AFFILIATED_LINE, lstSignal, null);

            if (m_SignalPairType == 0)
            {
                List<AddLineInfo> lstLineinfo = new List<AddLineInfo>();
                for (int i = 1; i < m_lstSignalInfo.Count; i++)
                {
                    AddLineInfo addlineinfo;
                    if (!GetLineConditions(m_lstSignalInfo[0], m_lstSignalInfo[i], out addlineinfo))
                        return;
                    lstLineinfo.Add(addlineinfo);
                }
                ExtFun.SendCmd(m_Chat, (int)DisplayCommand.DH_CMD_ADD_AFFILIATED_LINE, lstLineinfo, null);
            }
            else if (m_SignalPairType == 1)
            {
                List<AddLineInfo> lstLineinfo = new List<AddLineInfo>();
                for (int i = 1; i < m_lstSignalInfo.Count; i++)
                {
                    AddLineInfo addlineinfo;
                    if (!GetLineConditions(m_lstSignalInfo[i], m_lstSignalInfo[0], out addlineinfo))
                        return;
                    lstLineinfo.Add(addlineinfo);
                }
                ExtFun.SendCmd(m_Chat, (int)DisplayCommand.DH_CMD_ADD_AFFILIATED_LINE, lstLineinfo, null);
            }
            else if (m_SignalPairType == 2)
            {
                List<AddLineInfo> lstLineinfo = new List<AddLineInfo>();
                // Pairs 0-1, 2-3 and so on. With an odd count, the last signal stays unpaired.
                for (int i = 0; i < m_lstSignalInfo.Count; i += 2)
                {
                    if ((i + 1) > m_lstSignalInfo.Count - 1)
                        break;

                    AddLineInfo addlineinfo;
                    if (!GetLineConditions(m_lstSignalInfo[i], m_lstSignalInfo[i + 1], out addlineinfo))
                        return;
                    lstLineinfo.Add(addlineinfo);
                }
                ExtFun.SendCmd(m_Chat, (int)DisplayCommand.DH_CMD_ADD_AFFILIATED_LINE, lstLineinfo, null);
            }
        }

        /// <summary>
        /// 监听信号删除操作
        /// </summary>
        public void RegisterEventDelSignal()
        {
            // Each found signal is unsubscribed before it is subscribed. Removing a handler that
            // is not attached has no effect, so repeated calls leave one subscription per signal.
            // Signals that cannot be found are skipped.
            Signal tempSignal = null;
            for (int i = 0; i < m_lstSignalInfo.Count; i++)
            {
                tempSignal = m_SignalQuery.FindSignal(m_lstSignalInfo[i].RunSerialNumber, m_lstSignalInfo[i].SignalType, m_lstSignalInfo[i].SerialNumber);
                if (tempSignal != null)
                {
                    UnRegisSourceSignal(tempSignal);
                    RegisSourceSignal(tempSignal);
                }
            }
        }


        private void RegisSourceSignal(Signal signal)
        {
            // Deleting and closing both go to EventDelSignalInfo. Status changes reach it only
            // when the signal turns off, and serial changes rename the stored entry.
            signal.EventDelSignal += new EventHandler<SignalEventArgs>(EventDelSignalInfo);
            signal.EventSignalClosed += new EventHandler<SignalEventArgs>(EventDelSignalInfo);
            signal.EventStatusChanged += new EventHandler<SignalEventArgs>(signal_EventStatusChanged);
            signal.EventSignalSerialChanged += new EventHandler<SignalInfoChangeEventArgs>(signal_EventSignalSerialChanged);
        }

        void signal_EventStatusChanged(object sender, SignalEventArgs e)
        {
            // A signal that switches off is dropped from the list the same way as a deleted one.
            if(!e.datachangesignal.IsSignalStatusON())
                EventDelSignalInfo(sender, e);
        }

        void signal_EventSignalSerialChanged(object sender, SignalInfoChangeEventArgs e)
        {
            // e.strData carries the old serial. Only the first matching entry is renamed, so later
            // FindSignal lookups use the new serial.
            for (int i = 0; i < m_lstSignalInfo.Count; i++)
            {
                if (e.strData == m_lstSignalInfo[i].SerialNumber)
                {
                    m_lstSignalInfo[i].SerialNumber = e.datachangesignal.GetSerialNumber();
                    return;
                }
            }
        }

        private void UnRegisSourceSignal(Signal signal)
        {
            // Uses new delegate instances. Delegate removal matches on target and method, so these
            // calls undo the subscriptions made by RegisSourceSignal.
            signal.EventDelSignal -= new EventHandler<SignalEventArgs>(EventDelSignalInfo);
            signal.EventSignalClosed -= new EventHandler<SignalEventArgs>(EventDelSignalInfo);
            signal.EventStatusChanged -= new EventHandler<SignalEventArgs>(signal_EventStatusChanged);
            signal.EventSignalSerialChanged -= new EventHandler<SignalInfoChangeEventArgs>(signal_EventSignalSerialChanged);
        }

        public void EventDelSignalInfo(object sender, SignalEventArgs e)
        {
            // Removes only the first entry whose serial matches the signal. No close command is
            // sent to the chart here.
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

        /// <summary>
        ///ClearSignal
        /// </summary>
        private void ClearSignal()
        {
            // Detaches the handlers, removes every line from the chart, adds each listed signal
            // back as a plain line, and then empties the list.
            Signal tempSignal = null;
            for (int i = 0; i < m_lstSignalInfo.Count; i++)
            {
                tempSignal = m_SignalQuery.FindSignal(m_lstSignalInfo[i].RunSerialNumber, m_lstSignalInfo[i].SignalType, m_lstSignalInfo[i].SerialNumber);
                if (tempSignal != null)
                {
                    UnRegisSourceSignal(tempSignal);
                }
            }

            ExtFun.SendCmd(m_Chat, (int)DisplayCommand.DH_CMD_REMOVE_ALL_LINE, null, null);

            if (m_lstSignalInfo != null)
            {
                foreach (var signalinfo in m_lstSignalInfo)
                {
                    ExtFun.SendCmd(m_Chat, (int)DisplayCommand.DH_CMD_ADD_LINE, signalinfo, null);
                }
            }
            m_lstSignalInfo.Clear();
        }
        /// <summary>
        /// 初始化散点图右键菜单
        /// </summary>
        protected override void InitPopMenu()
        {
            // The base menu is built first. A new strip is then assigned to m_ViewPopMenu before
            // the cursor, export and on/off items are set up.
            base.InitPopMenu();

            ContextMenuStrip cm = new ContextMenuStrip();
            m_ViewPopMenu = cm;
            //追加功能菜单
            SetMenuForCursorType((int)CURSOR_TYPE_MENU.MENU_XW_CROSS | (int)CURSOR_TYPE_MENU.MENU_BOX, "10300,10301");
            // PNG export is offered only when the control runs in Word or in analysis.
            if (m_IsRunInWord || m_IsAnalysis)
            {
                SetMenuForExport((int)EXPORT_TYPE_MENU.MENU_PNG, "10505", ToBmpInWord);
            }

            //是否显示级别线
            levelMenu = new ToolStripMenuItem(ObdeVio.MultiLanguage.GetText(3802));
            cm.Items.Add(levelMenu);
            // Each of the two submenus gets a yes item and a no item whose Tag is its own caption.
            List<string> levels = new List<string>() { yesStr, noStr };
            foreach (var item in levels)
            {
                ToolStripMenuItem menuitem = new ToolStripMenuItem(item);
                menuitem.Tag = item;
                menuitem.Click += LevelLineMenuItem_Click;
                levelMenu.DropDownItems.Add(menuitem);
            }

            //是否突出最大值
            ToolStripMenuItem maxValueMenu = new ToolStripMenuItem(ObdeVio.MultiLanguage.GetText(3805));
            cm.Items.Add(maxValueMenu);
            foreach (var item in levels)
            {
                ToolStripMenuItem menuitem = new ToolStripMenuItem(item);
                menuitem.Tag = item;
                menuitem.Click += MaxValueMenuItem_Click;
                maxValueMenu.DropDownItems.Add(menuitem);
            }
        }

        private void LevelLineMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item == null)
                return;

            //是否显示级别线
            m_bDrawLevel = (item.Tag.ToString() == yesStr);
            this.Invalidate();
        }

        /// <summary>
        /// 是否突出最大值
        /// </summary>
        private void MaxValueMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item == null)
                return;

            // The highlight index is reset first, so it stays -1 when there is no valid screen
            // data or no maximum.
            isDrawRedEllipse = (item.Tag.ToString() == yesStr);
            m_MaxPoint.DataIndex = -1;
            Dictionary<float[], float[]> dicXData, dicYData;
            bool rtn = GetScreenData(out dicXData, out dicYData);
            if (rtn)
            {
                // Only the first Y array is searched. GetScreenData guarantees there is exactly
                // one when it returns true.
                float[] vals = dicYData.Values.ToList()[0];
                float mv;
                int maxIndex = ObdeVio.ExtFun.GetMax(vals, out mv);
                if (maxIndex != -1)
                {
                    m_MaxPoint.DataIndex = maxIndex;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Queries the chat for the samples in the preview's current time area. It returns true
        /// only when each dictionary holds exactly one entry and all four arrays are non-empty and
        /// equal in length. Otherwise the out values may be empty, partly filled or null, and
        /// callers should not read them.
        /// </summary>
        public bool GetScreenData(out Dictionary<float[], float[]> dicXData, out Dictionary<float[], float[]> dicYData)
        {
            bool success = false;
            dicXData = new Dictionary<float[], float[]>();
            dicYData = new Dictionary<float[], float[]>();
            if (m_DataPreView != null)
            {
                PreviewInfo info = m_DataPreView.GetTimeArea();
                int instantIndex = info.InstantIndex;
                double start = info.StartTime;
                double end = info.EndTime;

                QueryCommand queryValues = new QueryCommand((int)DHQUERY_STATUS_COMMAND.DH_QUERY_SCREEN_DATA,
                    instantIndex, start, end);

                if (m_Chat.Query(queryValues) && queryValues.m_wParam != null && queryValues.m_lParam != null)
                {
                    dicXData = queryValues.m_wParam as Dictionary<float[], float[]>;
                    dicYData = queryValues.m_lParam as Dictionary<float[], float[]>;

                    if (dicXData != null && dicYData != null && dicXData.Count == 1 && dicYData.Count == 1)
                    {
                        var keysX = dicXData.Keys;
                        var valsX = dicXData.Values;
                        var keysY = dicYData.Keys;
                        var valsY = dicYData.Values;

                        if (keysX != null && valsX != null && keysY != null && valsY != null
                            && keysX.Count == valsX.Count && keysY.Count == valsY.Count && keysX.Count == keysY.Count && keysX.Count == 1)
                        {
                            float[] keyXs = keysX.ToList()[0];
                            float[] valXs = valsX.ToList()[0];
                            float[] keyYs = keysY.ToList()[0];
                            float[] valYs = valsY.ToList()[0];
                            if (keyXs != null && valXs != null && keyYs != null && valYs != null
                                && keyXs.Length == valXs.Length && keyYs.Length == valYs.Length && keyXs.Length == keyYs.Length
                                && keyXs.Length > 0)
                            {
                                success = true;
                            }
                        }
                    }
                }
            }
            return success;
        }

        public override void ForcePaintBitmap()
        {
            // Paints outside the normal paint cycle, using a Graphics created for the control and
            // the chart rectangle as the clip.
            this.BaseControl_Paint(null, new PaintEventArgs(this.CreateGraphics(), GetChartRect()));
        }
        protected override void BaseControl_Paint(object sender, PaintEventArgs e)
        {
            // Everything is drawn into the control bitmap, clipped to the paint region, and the
            // bitmap is then copied to the screen. Level lines are drawn after the chart lines, so
            // they appear on top.
            CreateBitmap();
            Graphics dcBmp = Graphics.FromImage(ControlBitmap);
            dcBmp.IntersectClip(e.Graphics.Clip);

            if (m_Chat != null)
                m_Chat.DrawAllLine(dcBmp);

            DrawLevelLines(dcBmp);

            // The bitmap's Graphics is released before the bitmap is drawn to the screen.
            dcBmp.Dispose();
            CheckTitlePaint();

            DrawImage(e.Graphics);
            DrawRect(e.Graphics);
        }

        #region 级别线处理

        /// <summary>
        /// 是否存在Stableindex的采集信号
        /// </summary>
        /// <returns>true表示存在，反之则反</returns>
        private bool IsExistStableindexSiganl()
        {
            // True as soon as any listed signal reports the bool parameter IsStableIndex as true.
            // Signals that cannot be found, or that lack the parameter, are skipped.
            bool isExist = false;
            if (m_lstSignalInfo != null && m_lstSignalInfo.Count > 0)
            {
                Signal sig;
                object paramValue;
                foreach (SignalInfo info in m_lstSignalInfo)
                {
                    sig = m_SignalQuery.FindSignal(info.RunSerialNumber, info.SignalType, info.SerialNumber);
                    if (sig != null && sig.GetParamValue("IsStableIndex", null, out paramValue) && paramValue is bool && (bool)paramValue == true)
                    {
                        isExist = true;
                        break;
                    }
                }
            }
            return isExist;
        }

        /// <summary>
        /// 绘制水平级别线
        /// </summary>
        private void DrawLevelLines(Graphics g)
        {
            // Level lines are drawn only when they are switched on, when a stable-index signal is
            // listed, and when the chat answers the DH_CLEAR_H_LEVELLINE query with true.
            if (!m_bDrawLevel)
                return;
            bool exist = IsExistStableindexSiganl();
            if (!exist)
                return;
            QueryCommand query = new QueryCommand((int)DHQUERY_STATUS_COMMAND.DH_CLEAR_H_LEVELLINE);
            if (!GetChat().Query(query))
            {
                return;
            }
            bool isOk = (bool)query.m_wParam;
            if (!isOk)
                return;

            //取得X轴的范围
            double totalX, totalY;
            query = new QueryCommand((int)DHQUERY_STATUS_COMMAND.DHQUERY_GET_TIME_ORDER_LINE_POOL_XYD_WIDTH);
            if (!GetChat().Query(query))
            {
                return;
            }
            // The two values returned here become the X coordinates of both ends of every level
            // line.
            totalX = (double)query.m_wParam;
            totalY = (double)query.m_lParam;

            float[] xDatas = new float[] { (float)totalX, (float)totalY };

            // Each level gives a horizontal line with the same value at both ends. For example,
            // level 2.75 with ends at X 0 and 100 draws from (0, 2.75) to (100, 2.75).
            for (int i = 0; i < this.lstLevel.Count; i++)
            {
                float m_value = this.lstLevel[i];

                float[] yDatas = new float[] { m_value, m_value };

                DrawLevelLine(g, xDatas, yDatas);
            }
        }

        private void DrawLevelLine(Graphics g, float[] xDatas, float[] yDatas)
        {
            if (xDatas == null || yDatas == null || xDatas.Length != yDatas.Length || xDatas.Length == 0)
                return;

            // The chat converts the data coordinates into pixel points and returns them in
            // m_wParam, replacing the input arrays.
            QueryCommand queryPoints = new QueryCommand((int)DHQUERY_STATUS_COMMAND.DH_GET_POINTINFO_FROMXY);
            queryPoints.m_wParam = xDatas;
            queryPoints.m_lParam = yDatas;

            if (!GetChat().Query(queryPoints))
            {
                return;
            }

            Display.Chat chat = GetChat();
            if (chat == null)
                return;

            StyleParamter sp = chat.GetSytleParam();

            // Red dashed pen, 3 units drawn and 3 skipped, as wide as the style's bold grid.
            Pen pen = new Pen(Color.Red, sp.BoldGrid);

            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
            pen.DashPattern = new float[] { 3, 3 };

            List<Point[]> lstPoints = queryPoints.m_wParam as List<Point[]>;
            if (lstPoints == null || lstPoints.Count == 0)
                return;

            for (int i = 0; i < lstPoints.Count; i++)
            {
                Point[] points = lstPoints[i];
                // Any segment that does not come back as exactly two points is skipped.
                if (points == null || points.Length != 2)
                    continue;
                Point first = points[0];
                Point second = points[1];

                PointF f = new PointF(first.X, first.Y);
                PointF s = new PointF(second.X, second.Y);
                g.DrawLine(pen, f, s);
            }
        }

        #endregion

        protected override void BaseControl_MouseDown(object sender, MouseEventArgs e)
        {
            // The level-line submenu is shown only while a stable-index signal is listed. Its
            // visibility is updated on every mouse down, before the base handler runs.
            bool exist = IsExistStableindexSiganl();
            if (this.levelMenu != null)
            {
                this.levelMenu.Visible = exist;
            }
            base.BaseControl_MouseDown(sender, e);

            Chat chat = GetChat();
            if (chat == null)
                return;

            if (m_lstSignalInfo == null || m_lstSignalInfo.Count == 0)
                return;

            // Converts the click into chart-image coordinates and stops if the chat reports that
            // point as invalid.
            Point ptImage = GetPointOfChartImage(e.Location);
            QueryCommand query = new QueryCommand((int)DHQUERY_STATUS_COMMAND.DH_QUERY_POINT_VAILD);
            query.m_wParam = ptImage;
            if (!chat.Query(query))
            {
                return;
            }

            bool isOk = (bool)query.m_wParam;

            if (!isOk)
                return;

            IDataPreview preview = m_DataPreView;
            if (preview == null)
                return;
            query = new QueryCommand((int)DHQUERY_STATUS_COMMAND.DH_GET_LINE_XREALTIME);
            query.m_nLineIndex = 0;
            query.m_wParam = ptImage.X;
            if (!chat.Query(query))
            {
                return;
            }
            double xTotal = (double)query.m_wParam;

            query = new QueryCommand((int)DHQUERY_STATUS_COMMAND.DH_GET_LINE_YREALTIME);
            query.m_nLineIndex = 0;
            query.m_wParam = ptImage.Y;
            if (!chat.Query(query))
            {
                return;
            }
            double yTotal = (double)query.m_wParam;

            //获取参数类型
            query = new QueryCommand((int)DHQUERY_STATUS_COMMAND.DH_QUERY_PARTIMETER_COUNT_PERSIGNAL);
            if (!chat.Query(query))
            {
                return;
            }
            int ParamNumber = (int)query.m_wParam;

            bool isExist = false;
            double distance = 0;
            Dictionary<float[], float[]> dicXData, dicYData;

            bool hasData = GetScreenData(out dicXData, out dicYData);

            float[] lstTime = new float[0];
            int queryIndex = 0;

            // Finds the sample nearest the click by squared distance in data units, with the first
            // sample setting the starting minimum. distance ends up holding the time key of that
            // sample, not a distance.
            if (hasData)
            {
                lstTime = dicXData.Keys.ToList()[0];
                float[] valtimes = dicXData.Values.ToList()[0];
                float[] vals = dicYData.Values.ToList()[0];

                double min = 0;
                for (int i = 0; i < valtimes.Length; i++)
                {
                    double cha1 = valtimes[i] - xTotal;
                    double cha2 = vals[i] - yTotal;
                    double cha = Math.Pow(cha1, 2) + Math.Pow(cha2, 2);
                    if (i == 0 || cha < min)
                    {
                        min = cha;
                        distance = lstTime[i];
                        queryIndex = i;
                        isExist = true;
                    }
                }
            }

            if (!isExist)
            {
                return;
            }

            double starttime;
            PreviewInfo timeinfo = preview.GetTimeArea();
            int previewIndex = timeinfo.InstantIndex;
            starttime = timeinfo.StartTime;
            double preview_end = timeinfo.EndTime;

            if (hasData)
            {
                // The new window runs from the previous sample's time, or from 0 for the first
                // sample, to the nearest sample's time. Example: with times [10,20,30] and nearest
                // index 2, the window is 20 to 30; index 0 gives 0 to 10.
                if (queryIndex == 0)
                {
                    starttime = 0;
                }
                else
                {
                    starttime = lstTime[queryIndex - 1];
                }
            }

            // The preview keeps its instant index, and the yellow line moves to the new start.
            timeinfo.StartTime = starttime;
            timeinfo.EndTime = distance;
            timeinfo.YellowLinePos = starttime;
            preview.SetTimeArea(timeinfo);
        }
    }
}
