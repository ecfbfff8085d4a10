/*
 * Builds an XY chart on top of BaseChat and hands two signal lists, by reference, to the query
 * controller and the multi-line controller it creates. RefreshChat acts only when m_bRefresChat is
 * set, and runs DHRefresh on the parent control's thread. DHRefresh asks each line's sample
 * processor how much recalculation it needs. It then either recomputes each line on its own
 * (detached mode) or has the workflow control recompute all lines at the highest level reported.
 * PrepareSample clears the per-line state of online runs before sampling, and SaveSignalInfo and
 * LoadSignalInfo write and read the signal list as XML child elements with four attributes.
 */
using System;
using System.Collections.Generic;
using Algorithm;
using System.Windows.Forms;
using System.Xml;
using DisplayCommon;
using System.Runtime.CompilerServices;

namespace Display
{
    public class XYChat : BaseChat
    {
        /// <summary>
        /// XML names used by SaveSignalInfo and LoadSignalInfo; SignalInfo is also the element-name
        /// prefix, followed by the list index.
        /// </summary>
        public const string LstSignalInfo = "LstSignalInfo";
        public const string SignalInfo = "SignalInfo";
        public const string SignalType = "SignalType";
        public const string Signalname = "Signalname";
        public const string SignalRunSerialNumber = "SignalRunSerialNumber";
        public const string SignalSerialNumber = "SignalSerialNumber";
        /// <summary>
        /// The same instance is given to the query controller and the multi-line controller, so
        /// replacing this field after construction would leave them on the old list; LoadSignalInfo
        /// appends to it.
        /// </summary>
        private List<SignalInfo> m_lstSignalInfo;
        /// <summary>
        /// Shared only with the query controller.
        /// </summary>
        private List<SignalInfo> m_lstSignalInfoBlock;

        public XYChat()
        {
            m_lstSignalInfo = new List<SignalInfo>();
            m_lstSignalInfoBlock = new List<SignalInfo>();
            // The list references must be assigned before InitChat so the controllers see the
            // chart's lists from the start.
            XYQueryController query = new XYQueryController();
            query.m_lstSignalInfo = m_lstSignalInfo;
            query.m_lstSignalInfoBlock = m_lstSignalInfoBlock;
            XY_ManageMoreLineController manage = new XY_ManageMoreLineController();
            manage.m_lstSignalInfo = m_lstSignalInfo;
            InitChat(query, new XYDealCommand(), manage, new XYLayOut());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<SignalInfo> GetListSignalInfo()
        {
            return m_lstSignalInfo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<SignalInfo> GetListSignalInfoBlock()
        {
            return m_lstSignalInfoBlock;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RefreshChat()
        {
            if (this.m_bRefresChat)
            {
                this.Process();
                this.m_bRefresChat = false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool Process()
        {
            if (this.m_Parent == null)
            {
                return false;
            }
            if (this.m_Parent.InvokeRequired)
            {
                this.m_Parent.Invoke(new MethodInvoker(this.DHRefresh));
            }
            else
            {
                this.DHRefresh();
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void DHRefresh()
        {
            RSD_PROCESS process;
            if (this.m_lstSingleLineController.Count == 0)
            {
                return;
            }

            // One entry per line, matched to m_lstSingleLineController by index; lines never
            // processed stay NONE_PROCESS.
            List<RSD_PROCESS> lstNeedProcess = new List<RSD_PROCESS>();
            int curProcess = 0;

            foreach (BaseLineController controller in this.m_lstSingleLineController)
            {
                lstNeedProcess.Add(RSD_PROCESS.NONE_PROCESS);
            }

            process = RSD_PROCESS.NONE_PROCESS;
            BaseLineController baseLineController = null;
            int nBaseIndex = 0;
            // find the base controller and the largest process of the other lines
            int nIndex = 0;
            // The active line is processed after all others; if several lines are active, only the
            // last one seen becomes the base, and earlier active lines are not processed at all.
            foreach (BaseLineController controller2 in this.m_lstSingleLineController)
            {
                if (controller2.GetCondition().m_bActiveLine)
                {
                    baseLineController = controller2;
                    nBaseIndex = nIndex;
                }
                else
                {
                    RSD_PROCESS rsdProcess = controller2.m_SampleDataProcessor.ProcessSampleData();
                    lstNeedProcess[nIndex] = rsdProcess;
                    if (process < rsdProcess)
                    {
                        process = rsdProcess;
                    }
                }

                nIndex++;
            }

            if (baseLineController != null)
            {
                RSD_PROCESS baseProcess = baseLineController.m_SampleDataProcessor.ProcessSampleData();
                lstNeedProcess[nBaseIndex] = baseProcess;
                if (process < baseProcess)
                {
                    process = baseProcess;
                }
            }

            if (this.m_MiddleData.m_bLineDetach)
            {
                for (curProcess = 0; curProcess < lstNeedProcess.Count; ++curProcess)
                {
                    BaseLineController tmpController = m_lstSingleLineController[curProcess];
                    switch (lstNeedProcess[curProcess])
                    {
                        case RSD_PROCESS.CROSS_SCREEN_PRC:
                            // Cross-screen rebuilds coordinate data from the start, then the
                            // pre-pixel, cursor and pixel data, in that order.
                            tmpController.GetCoordDataBegin_First();
                            tmpController.CalPrePeslData_Third();
                            tmpController.CalCursorPelsData();
                            tmpController.CalPelsData_Third();
                            break;

                        case RSD_PROCESS.PELS_PROCESS:
                            // Pixel level only recomputes the coordinate max/min before redoing
                            // the pixel data.
                            tmpController.GetCoordMaxMin_Second();
                            tmpController.CalPrePeslData_Third();
                            tmpController.CalCursorPelsData();
                            tmpController.CalPelsData_Third();
                            break;

                        case RSD_PROCESS.CURSOR_PPROCESS:
                            // Cursor level recomputes cursor pixels and then the cursor value,
                            // leaving line pixels as they are.
                            tmpController.CalPrePeslData_Third();
                            tmpController.CalCursorPelsData();
                            tmpController.GetPelsDataOffer().CalculateCursorValue();
                            break;
                    }
                }
            }
            else
            {
                // Joint mode does one pass for all lines at the highest level, with
                // HarmonizeAllLine between the coordinate step and the pixel step.
                switch (process)
                {
                    case RSD_PROCESS.CROSS_SCREEN_PRC:
                        // When process is CROSS_SCREEN_PRC, at least one line reported it, so this
                        // loop always finds a match. For example, if the second line crossed with
                        // ScreenStartTime 12.5, every line gets 12.5 before the recompute. The
                        // inner break stops after the first match, so the workflow runs only once.
                        for (curProcess = 0; curProcess < lstNeedProcess.Count; ++curProcess)
                        {
                            if (lstNeedProcess[curProcess] == RSD_PROCESS.CROSS_SCREEN_PRC)
                            {
                                // align every line to the start time of the first line that crossed the screen
                                double screenStartTime = this.m_lstSingleLineController[curProcess].GetOriginDataCondition().m_Position.ScreenStartTime;
                                for (int i = 0; i < this.m_lstSingleLineController.Count; i++)
                                {
                                    this.m_lstSingleLineController[i].GetOriginDataCondition().m_Position.ScreenStartTime = screenStartTime;
                                }
                                this.m_WorkFlowControl.GetCoordDataBegin_First();
                                this.m_WorkFlowControl.HarmonizeAllLine();
                                this.m_WorkFlowControl.CalPelsData_Third(false);
                                break;
                            }
                        }
                        break;

                    case RSD_PROCESS.PELS_PROCESS:
                        this.m_WorkFlowControl.GetCoordMaxMin_Second();
                        this.m_WorkFlowControl.HarmonizeAllLine();
                        this.m_WorkFlowControl.CalPelsData_Third(false);
                        break;

                    case RSD_PROCESS.CURSOR_PPROCESS:
                        this.m_WorkFlowControl.CalCursorPelsData_Third();
                        break;
                }
            }

            // Associated controls are refreshed only when some line reported work.
            if (process > RSD_PROCESS.NONE_PROCESS)
            {
                this.ChatAssicateControlRefresh();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ChatRefresh()
        {
            // FromHandle yields null when no control in this process owns m_hWnd, and then nothing
            // is refreshed; Invoke blocks until the repaint is done.
            Control panel = Control.FromHandle(m_hWnd);
            if(panel != null)
            {
                if(panel.InvokeRequired)
                {
                    panel.Invoke(new Action(() =>
                    {
                        panel.Refresh();
                    }));
                }
                else
                {
                    panel.Refresh();
                }
            }
        }

        /// <summary>
        /// 修改XY的对比通道
        /// </summary>
        /// <param name="value"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangePairType(int value)
        {
            // EventChangeXYPairType is invoked directly, so a handler must be attached before this
            // is called.
            m_MiddleData.m_XYPairType = value;
            this.EventChangeXYPairType(value);
        }

        public Action<int> EventChangeXYPairType;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            // Online reset applies to every line as soon as any one line's X axis uses the online
            // run serial number.
            if (MiddleData.m_bVATest) return VAPrepareSample();
            bool flag = false;
            for (int i = 0; i < m_lstSingleLineController.Count; i++)
            {
                AxisDataCondition axis = m_lstSingleLineController[i].GetOriginDataCondition().m_XAxisDataCondition;
                if (axis.m_strRunSerialNumber == "OnLineRunSerialNumber")
                {
                    flag = true;
                }
            }
            if (flag)
            {
                for (int i = 0; i < m_lstSingleLineController.Count; i++)
                {
                    // Clears start time, notes, event info and positions, coordinate data and the
                    // processor state, so a new online sample starts at time zero.
                    m_lstSingleLineController[i].GetOriginDataCondition().m_Position.ScreenStartTime = 0;
                    m_lstSingleLineController[i].GetNoteList().Clear();
                    if (m_lstSingleLineController[i].GetLineCoordData().m_lstEventInfo != null)
                    {
                        m_lstSingleLineController[i].GetLineCoordData().m_lstEventInfo.Clear();
                    }
                    m_lstSingleLineController[i].GetPelsPosition().m_lstEventPos.Clear();
                    m_lstSingleLineController[i].GetLineCoordData().ResetData();
                    m_lstSingleLineController[i].m_SampleDataProcessor.Reset(0);
                }

                // The chat reset command is sent only when m_bProcessUpdate is set; the line reset
                // above happens either way.
                if (m_bProcessUpdate)
                {
                    // 采样前的初始化
                    Command operat = new Command(OPERATE_ID.OPERATE_CHAT_RESET);
                    this.ReceiveOperateID(operat);
                }
            }

            // Every non-VA path marks the chart as sampling and returns true.
            m_bSampling = true;
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveSignalInfo(XmlElement node, ReplaceOnlineSignalInfo replaceInfo)
        {
            for (int i = 0; i < m_lstSignalInfo.Count; i++)
            {
                // Element names are SignalInfo0, SignalInfo1, and so on, each carrying type, name,
                // run serial number and serial number.
                XmlElement element = node.OwnerDocument.CreateElement(XYChat.SignalInfo + i);
                int type = m_lstSignalInfo[i].SignalType;
                string name = m_lstSignalInfo[i].Name;
                string serialNumber = m_lstSignalInfo[i].SerialNumber;
                string runSerialNumber = m_lstSignalInfo[i].RunSerialNumber;

                // For online signals, the run serial number is always replaced by the active
                // run's. The serial number is replaced only when the signal and its associated
                // signal are found. Example: online signal with serial S whose associated signal
                // has serial T is saved with T and the active run number; if FindSignal returns
                // null, S is kept.
                if (replaceInfo.NeedSaveAssicateSignalInfo)
                {
                    if (runSerialNumber == "OnLineRunSerialNumber")
                    {
                        Signal signal = replaceInfo.SignalQuery.FindSignal(runSerialNumber, m_lstSignalInfo[i].SignalType, serialNumber);
                        if (signal != null)
                        {
                            if (signal.AssicateSignal != null)
                            {
                                serialNumber = signal.AssicateSignal.GetSerialNumber();
                            }
                        }
                        runSerialNumber = replaceInfo.ActiveRunSerialNumber;
                    }
                }

                element.SetAttribute(XYChat.SignalType, type.ToString());
                element.SetAttribute(XYChat.Signalname, name);
                element.SetAttribute(XYChat.SignalRunSerialNumber, runSerialNumber);
                element.SetAttribute(XYChat.SignalSerialNumber, serialNumber);
                node.AppendChild(element);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadSignalInfo(XmlNode node)
        {
            // Every child node is read whatever its name, and each must carry all four attributes,
            // since they are dereferenced without checks.
            foreach (XmlNode node2 in node.ChildNodes)
            {
                SignalInfo info = new SignalInfo(null);
                int result = 0;
                // A type that does not parse is stored as 0.
                int.TryParse(node2.Attributes[XYChat.SignalType].Value, out result);
                info.SignalType = result;
                info.SerialNumber = node2.Attributes[XYChat.SignalSerialNumber].Value;
                info.Name = node2.Attributes[XYChat.Signalname].Value;
                info.RunSerialNumber = node2.Attributes[XYChat.SignalRunSerialNumber].Value;
                // Entries are appended to the existing list, so loading twice without clearing
                // duplicates them.
                this.m_lstSignalInfo.Add(info);
            }
        }
    }
}
