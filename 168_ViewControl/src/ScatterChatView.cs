/*
 * Scatter chart view that shares one list of line controllers and one MiddleData object with its
 * query, command, workflow, multi-line manager and layout helpers, and also shares its signal-info
 * list with the query controller and the manager. A refresh runs only when the refresh flag is
 * set, and it is run on the parent's UI thread. There each line's sample processor reports how
 * much recomputation it needs, and the active line is processed last. The lines are then
 * recomputed together through the workflow controller, or one by one when they are detached.
 * Signal info is saved to and loaded from XML attributes. Every line is reset when sampling starts
 * from an online run.
 */
using System;
using System.Collections.Generic;
using Display;
using Algorithm;
using System.Windows.Forms;
using System.Xml;

namespace ViewControl
{
    /// <summary>
    /// The base-class fields assigned in the constructor are the parts the refresh path below
    /// relies on.
    /// </summary>
    internal class ScatterChatView :BaseChat
    {
        public const string LstSignalInfo = "LstSignalInfo";
        /// <summary>
        /// Element-name prefix: each saved entry is named this plus its index, for example
        /// SignalInfo0, SignalInfo1.
        /// </summary>
        public const string SignalInfo = "SignalInfo";
        /// <summary>
        /// These attribute names must match exactly between SaveSignalInfo and LoadSignalInfo,
        /// because loading looks each one up by key.
        /// </summary>
        public const string SignalType = "SignalType";
        public const string Signalname = "Signalname";
        public const string SignalRunSerialNumber = "SignalRunSerialNumber";
        public const string SignalSerialNumber = "SignalSerialNumber";

        /// <summary>
        /// Raised by ChangePairType with the new pair type value.
        /// </summary>
        public Action<int> EventChangeScatterPairType;

        /// <summary>
        /// The same list instance is handed to the query controller and the multi-line manager, so
        /// entries added by LoadSignalInfo are seen by both.
        /// </summary>
        List<SignalInfo> m_lstSignalInfo = new List<SignalInfo>();

        public ScatterChatView()
        {
            // Every helper below gets these same two instances, so they stay in sync only as long
            // as neither field is replaced later.
            m_MiddleData = new MiddleData();
            m_lstSingleLineController = new List<BaseLineController>();

            XYQueryController queryControl = new XYQueryController();
            queryControl.m_lstSignalInfo = m_lstSignalInfo;
            queryControl.m_lstSignalInfoBlock = null;
            m_QueryController = queryControl ;
            m_QueryController.SetAllLineController(m_lstSingleLineController);
            m_QueryController.SetMiddleData(m_MiddleData);

            // The command handler keeps a back-reference to this chart.
            m_DealCommand = new XYDealCommand();
            m_DealCommand.m_Chat = this;
            m_DealCommand.SetAllLineController(m_lstSingleLineController);
            m_DealCommand.SetMiddleData(m_MiddleData);

            m_WorkFlowControl = new WorkFlowController();
            m_WorkFlowControl.SetAllLineController(m_lstSingleLineController);
            m_WorkFlowControl.SetMiddleData(m_MiddleData);
            // Passes the background setting as it stands at construction time.
            m_WorkFlowControl.SetDrawDefaultBackGround(m_DrawDefaultBackGround);

            XY_ManageMoreLineController manageMore = new XY_ManageMoreLineController();
            manageMore.m_lstSignalInfo = m_lstSignalInfo;
            m_ManageLineControl = manageMore;
            m_ManageLineControl.SetAllLineController(m_lstSingleLineController);
            m_ManageLineControl.SetMiddleData(m_MiddleData);
            m_ManageLineControl.m_Chat = this;

            // The layout is built last because it takes the manager controller created just above.
            m_LayOut = new ScatterLayOut();
            m_LayOut.SetStyleParam(m_CurrentStyle);
            m_LayOut.SetLineController(m_lstSingleLineController);
            m_LayOut.SetMiddleData(m_MiddleData);
            m_LayOut.SetChart(this);
            m_LayOut.SetManageMoreLineController(m_ManageLineControl);
        }

        public override void RefreshChat()
        {
            // The flag is cleared after Process, so repeated calls with no new request do no work.
            if (this.m_bRefresChat == true)
            {
                Process();
                m_bRefresChat = false;
            }
        }

        protected bool Process()
        {
            if (m_Parent == null) return false;
            // Invoke runs DHRefresh on the parent's UI thread and blocks the caller until it
            // finishes.
            if (m_Parent.InvokeRequired == true)
            {
                MethodInvoker action = new MethodInvoker(() => 
                {
                    DHRefresh();
                });
                m_Parent.Invoke(action);
            }
            else
            {
                DHRefresh();
            }
            return true;
        }

        protected void DHRefresh()
        {
            if (this.m_lstSingleLineController.Count == 0)
            {
                return;
            }

            // Holds one result per line, indexed in parallel with m_lstSingleLineController.
            List<RSD_PROCESS> lstDH = new List<RSD_PROCESS>();
            foreach (BaseLineController _lineController in this.m_lstSingleLineController)
            {
                lstDH.Add(RSD_PROCESS.RSD_NONE);
            }

            RSD_PROCESS maxDH = RSD_PROCESS.RSD_NONE;
            BaseLineController activeLineController = null;
            int activeIndex = 0;
            int i = 0;
            // The active line is skipped in this pass and processed after all the others; its slot
            // stays RSD_NONE until then. maxDH keeps the highest result by enum order.
            foreach (BaseLineController _lineController in this.m_lstSingleLineController)
            {
                if (_lineController.GetCondition().m_bActiveLine == true)
                {
                    activeLineController = _lineController;
                    activeIndex = i;
                    // The index is advanced in both branches so that lstDH stays aligned with the
                    // controller list.
                    i++;
                    continue;
                }
                RSD_PROCESS dealGet = _lineController.m_SampleDataProcessor.ProcessSampleData();
                lstDH[i] = dealGet;
                if (maxDH < dealGet)
                    maxDH = dealGet;
                i++;
            }
            if (activeLineController != null)
            {
                RSD_PROCESS dealGetTwo = activeLineController.m_SampleDataProcessor.ProcessSampleData();
                lstDH[activeIndex] = dealGetTwo;
                if (maxDH < dealGetTwo)
                    maxDH = dealGetTwo;
            }
            // Attached lines share one coordinate system, so a single workflow pass is chosen by
            // the highest result across all lines.
            if (this.m_MiddleData.m_bLineDetach == false)
            {
                switch (maxDH)
                {
                    // The first line reporting RSD_WHOLE supplies a ScreenStartTime that is copied
                    // to every line. The inner break stops after that one line, so later RSD_WHOLE
                    // lines do not override it.
                    case RSD_PROCESS.RSD_WHOLE:
                        for (int ii = 0; ii < lstDH.Count; ii++)
                        {
                            if (lstDH[ii] == RSD_PROCESS.RSD_WHOLE)
                            {
                                BaseLineController lineController = this.m_lstSingleLineController[ii];

                                double yStartTime = lineController.GetOriginDataCondition().m_Position.ScreenStartTime;
                                double yTime = lineController.GetOriginDataCondition().m_Position.ScreenTime;

                                for (int k = 0; k < m_lstSingleLineController.Count; k++)
                                {
                                    m_lstSingleLineController[k].GetOriginDataCondition().m_Position.ScreenStartTime = yStartTime;
                                }

                                // Full sequence: first step, harmonize all lines, third step.
                                // RSD_CALCULATE below starts from the max/min step instead.
                                this.m_WorkFlowControl.GetCoordDataBegin_First();
                                this.m_WorkFlowControl.HarmonizeAllLine();
                                this.m_WorkFlowControl.CalPelsData_Third(false);
                                break;
                            }
                        }
                        break;

                    case RSD_PROCESS.RSD_CALCULATE:
                        this.m_WorkFlowControl.GetCoordMaxMin_Second();
                        this.m_WorkFlowControl.HarmonizeAllLine();
                        this.m_WorkFlowControl.CalPelsData_Third(false);
                        break;
                    case RSD_PROCESS.RSD_CURSOR:
                        // Only cursor pixel data is recomputed; line data is left as is.
                        this.m_WorkFlowControl.CalCursorPelsData_Third();
                        break;
                }
                // Associated controls are refreshed only when at least one line asked for more
                // than RSD_NONE.
                if (maxDH > RSD_PROCESS.RSD_NONE)
                {
                    base.ChatAssicateControlRefresh();
                }
            }
            else
            {
                // Detached lines are each recomputed by their own result, and lines with RSD_NONE
                // are left untouched.
                for (int i1 = 0; i1 < lstDH.Count; i1++)
                {
                    BaseLineController lineController = this.m_lstSingleLineController[i1];
                    switch (lstDH[i1])
                    {
                        case RSD_PROCESS.RSD_WHOLE:
                            lineController.GetCoordDataBegin_First();
                            lineController.CalPrePeslData_Third();
                            lineController.CalCursorPelsData();
                            lineController.CalPelsData_Third();
                            break;
                        case RSD_PROCESS.RSD_CALCULATE:
                            lineController.GetCoordMaxMin_Second();
                            lineController.CalPrePeslData_Third();
                            lineController.CalCursorPelsData();
                            lineController.CalPelsData_Third();
                            break;
                        // The cursor case skips the coordinate steps and the full pixel pass, and
                        // ends by recalculating the cursor value.
                        case RSD_PROCESS.RSD_CURSOR:
                            lineController.CalPrePeslData_Third();
                            lineController.CalCursorPelsData();
                            lineController.GetPelsDataOffer().CalculateCursorValue();
                            break;
                    }

                }
                if (maxDH > 0)
                {
                    base.ChatAssicateControlRefresh();
                }
            }
        }
        public void ChangePairType(int value)
        {
            // The value is stored on the shared MiddleData before the event is raised, so handlers
            // read the new type.
            m_MiddleData.m_XYPairType = value;
            this.EventChangeScatterPairType(value);
        }
        protected override void ChatRefresh()
        {
            if (this.m_hWnd == null)
            {
                return;
            }
            // Control.FromHandle returns null when no control owns the handle, in which case
            // nothing is redrawn.
            System.Windows.Forms.Control control = Control.FromHandle(this.m_hWnd);
            if (control != null)
            {
                if (control.InvokeRequired == true)
                {
                    control.Invoke(() =>
                    {
                        control.Refresh();
                    });
                }
                else
                {
                    control.Refresh();
                }
            }
        }

        public List<SignalInfo> GetListSignalInfo()
        {
            // Returns the live shared list rather than a copy, so changes reach the query and
            // manager controllers.
            return m_lstSignalInfo;
        }

        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            bool replaceFlag = false;
            // A reset is triggered as soon as any one line's X-axis run serial number equals
            // "OnLineRunSerialNumber", and it then applies to every line, not only the matching
            // one.
            for (int i = 0; i < m_lstSingleLineController.Count; i++)
            {
                BaseLineController baseLineController = m_lstSingleLineController[i];
                AxisDataCondition yCondition = baseLineController.GetOriginDataCondition().m_YAxisDataCondition;
                AxisDataCondition xCondition = baseLineController.GetOriginDataCondition().m_XAxisDataCondition;

                if (xCondition.m_strRunSerialNumber == "OnLineRunSerialNumber")
                {
                    replaceFlag = true;
                    break;
                }
            }
            if (replaceFlag == true)
            {
                for (int i = 0; i < m_lstSingleLineController.Count; i++)
                {
                    BaseLineController baseLineController = m_lstSingleLineController[i];
                    baseLineController.GetOriginDataCondition().m_Position.ScreenStartTime = 0;
                    // The visible window is set to start at 0 with a width of 8 * 60 * 60 = 28800
                    // in the units of ScreenTime.
                    baseLineController.GetOriginDataCondition().m_Position.ScreenTime = 8 * 60 * 60;
                    baseLineController.GetNoteList().Clear();
                    if (baseLineController.GetLineCoordData().m_lstEventInfo != null)
                        baseLineController.GetLineCoordData().m_lstEventInfo.Clear();
                    baseLineController.GetPelsPosition().m_lstEventPos.Clear();
                    baseLineController.GetLineCoordData().ResetData();
                }

                // When m_bProcessUpdate is set, command id 138 is sent through this chart's own
                // ReceiveOperateID.
                if (m_bProcessUpdate)
                {
                    Command updatacommand = new Command(138);
                    this.ReceiveOperateID(updatacommand); 
                }
                // m_bSampling is set only when the reset ran; the method returns true either way.
                m_bSampling = true;
            }
            return true;
        }

        public void SaveSignalInfo(XmlElement node)
        {
            int signalCount = m_lstSignalInfo.Count;
            for (int index = 0; index < signalCount; index++)
            {
                // Elements are created through node's OwnerDocument and appended to node, one per
                // entry in list order; with three signals this adds SignalInfo0 to SignalInfo2.
                XmlElement signalInfoNode = node.OwnerDocument.CreateElement(SignalInfo + index);
                string type = m_lstSignalInfo[index].SignalType.ToString();
                string Name = m_lstSignalInfo[index].Name;
                string runSerialNumber =  m_lstSignalInfo[index].RunSerialNumber;
                string serialNumber = m_lstSignalInfo[index].SerialNumber;
                signalInfoNode.SetAttribute(SignalType, type);
                signalInfoNode.SetAttribute(Signalname, Name);
                signalInfoNode.SetAttribute(SignalRunSerialNumber, runSerialNumber);
                signalInfoNode.SetAttribute(SignalSerialNumber, serialNumber);
                node.AppendChild(signalInfoNode);
            }
        }

        public void LoadSignalInfo(XmlNode node)
        {
            // Each child node is read whatever its name, and each is expected to carry all four
            // attributes. Entries are appended to the existing list without clearing it first.
            foreach (XmlNode item1 in node.ChildNodes)
            {
                SignalInfo signalInfo = new SignalInfo(null);
                int signalType;
                // If the type text does not parse, TryParse leaves signalType at 0.
                int.TryParse(item1.Attributes[SignalType].Value, out signalType);
                signalInfo.SignalType = signalType;
                signalInfo.Name = item1.Attributes[Signalname].Value;
                signalInfo.RunSerialNumber = item1.Attributes[SignalRunSerialNumber].Value;
                signalInfo.SerialNumber = item1.Attributes[SignalSerialNumber].Value;
                m_lstSignalInfo.Add(signalInfo);
            }
        }
    }
}
