/*
 * Hosts a polar chart on top of BaseChat. The constructor hands one signal-info list to both the
 * query controller and the line manager, so all three share the same entries. Chip commands
 * request repaints or toggle the Z flag on every line. RefreshChat runs Process, which marshals
 * DHRefresh onto the parent's thread. DHRefresh asks each line what recalculation it needs and
 * runs that pipeline per line or once for all lines. SaveSignalInfo and LoadSignalInfo write that
 * list to XML child elements and read it back.
 */
using Algorithm;
using Display;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using ViewControl;
namespace Display
{
    public class PolarChat : BaseChat
    {
        public const string LstSignalInfo = "LstSignalInfo";
        public const string SignalInfo = "SignalInfo";
        public const string SignalType = "SignalType";
        public const string Signalname = "Signalname";
        public const string SignalRunSerialNumber = "SignalRunSerialNumber";
        public const string SignalSerialNumber = "SignalSerialNumber";
        /// <summary>
        /// Shared by reference with the query and manage controllers, so entries added in
        /// LoadSignalInfo are visible to them without copying.
        /// </summary>
        List<SignalInfo> m_lstSignalInfo;

        public PolarChat()
        {
            m_lstSignalInfo = new List<SignalInfo>();
            PolarQueryController query = new PolarQueryController();
            query.m_lstSignalInfo = m_lstSignalInfo;
            XY_ManageMoreLineController manage = new XY_ManageMoreLineController();
            manage.m_lstSignalInfo = m_lstSignalInfo;
            InitChat(query, new PolarDealCommand(), manage, new PolarLayOut());
        }
        public override void RefreshChat()
        {
			// The flag is cleared even when Process returns false for lack of a parent, so a
			// refresh requested before the parent exists is dropped.
			if (m_bRefresChat)
			{
				Process();
				m_bRefresChat = false;
			}
        }
        #region 响应芯片命令
        public override Boolean ReceiveOperateID(Command cmd)
        {
            Boolean bHandle = false;
            switch (cmd.m_OperateID)
            {
				// Repaints only when the base class reports the command as handled.
				case 558:
					bHandle = base.ReceiveOperateID(cmd);
					if (bHandle)
						ChatRefresh();
					break;
				case 559:
					// m_wParam must hold a boxed Boolean for this cast to succeed.
					SetLineZAvailability((Boolean)cmd.m_wParam);
					ChatRefresh();
					bHandle = true;
					break;
				default:
					bHandle = base.ReceiveOperateID(cmd);
					break;
            }
            return bHandle;
        }
        #endregion
        #region
        /// <summary>
        /// Returns false only when there is no parent. Invoke blocks, so DHRefresh has always
        /// finished when this returns true.
        /// </summary>
        protected Boolean Process()
        {
            if (m_Parent != null)
            {
                if (!m_Parent.InvokeRequired)
                {
                    DHRefresh();
                }
                else
                {
                    MethodInvoker method = null;
                    if (method == null) method = delegate { DHRefresh(); };
                    m_Parent.Invoke(method);
                }
                return true;
            }
            else
                return false;   
        }
        protected void DHRefresh()
        {
            if (m_lstSingleLineController.Count == 0)
                return;
            // objList runs parallel to m_lstSingleLineController by index. Lines that never get
            // processed keep NONE_PROCESS.
            List<RSD_PROCESS> objList = new List<RSD_PROCESS>();
            #region 获取游标位置
            foreach (BaseLineController a in m_lstSingleLineController)
            {
                objList.Add(RSD_PROCESS.NONE_PROCESS);
            }
            RSD_PROCESS tProcess = RSD_PROCESS.NONE_PROCESS;
            BaseLineController btmp = null;
            int iActive = 0;
            int i = 0;
            RSD_PROCESS r;
            // Inactive lines are processed in list order, while the active line is deferred and
            // processed last. tProcess ends as the greatest result by enum ordering.
            foreach (BaseLineController a in m_lstSingleLineController)
            {
				if (a.GetCondition().m_bActiveLine)
                {
					btmp = a;
					iActive = i;
					i++;
                }
                else
                {
					r = a.m_SampleDataProcessor.ProcessSampleData();
					objList[i] = r;
					if (tProcess < r)
					{
						tProcess = r;
					}
					i++;
                }
            }
            if (btmp != null)
            {
                r = btmp.m_SampleDataProcessor.ProcessSampleData();
                objList[iActive] = r;
                if (tProcess < r)
                {
                    tProcess = r;
                }
            }
            #endregion
            // In detached mode each line runs its own pipeline, chosen by its own result.
            // Cross-screen starts from fresh coordinate data, pels starts from the max/min step,
            // and cursor only recomputes the cursor pixels and cursor value.
            if (m_MiddleData.m_bLineDetach)
            {
                for (int i1 = 0; i1 < objList.Count; i1++ )
				{
					BaseLineController obj = m_lstSingleLineController[i1];
					
					RSD_PROCESS t = objList[i1];
					switch (t)
					{
						case RSD_PROCESS.CROSS_SCREEN_PRC:
						   obj.GetCoordDataBegin_First();
						   obj.CalPrePeslData_Third();
						   obj.CalCursorPelsData();
						   obj.CalPelsData_Third();
						   break;
						case RSD_PROCESS.PELS_PROCESS:
						   obj.GetCoordMaxMin_Second();
						   obj.CalPrePeslData_Third();
						   obj.CalCursorPelsData();
						   obj.CalPelsData_Third();
						   break;
						case RSD_PROCESS.CURSOR_PPROCESS:
						   obj.CalPrePeslData_Third();
						   obj.CalCursorPelsData();
						   obj.GetPelsDataOffer().CalculateCursorValue();
						   break;
					}
				}
            }
            else
            {
				// In joined mode one workflow pass is chosen by the overall greatest result and
				// applied to all lines together, after HarmonizeAllLine.
				RSD_PROCESS tTmp = tProcess;
				if (tTmp == RSD_PROCESS.CURSOR_PPROCESS)
				{
					m_WorkFlowControl.CalCursorPelsData_Third();
				}
				else if (tTmp == RSD_PROCESS.PELS_PROCESS)
				{
					m_WorkFlowControl.GetCoordMaxMin_Second();
					m_WorkFlowControl.HarmonizeAllLine();
					m_WorkFlowControl.CalPelsData_Third(false);
				}
				else if (tTmp == RSD_PROCESS.CROSS_SCREEN_PRC)
                {
                    for (int j1 = 0; j1 < objList.Count; j1++)
                    {
                        if (objList[j1] != RSD_PROCESS.CROSS_SCREEN_PRC)
                        {
                            continue;
                        }
                        double v = m_lstSingleLineController[j1].GetOriginDataCondition().m_Position.ScreenStartTime;
                        foreach (BaseLineController p in m_lstSingleLineController)
                        {   
                            p.GetOriginDataCondition().m_Position.ScreenStartTime = v;
                        }
                        m_WorkFlowControl.GetCoordDataBegin_First();
                        m_WorkFlowControl.HarmonizeAllLine();
                        m_WorkFlowControl.CalPelsData_Third(false);
                        break;
                    }
                }
            }
            // Associated controls are refreshed only when at least one line reported work.
            if (tProcess > RSD_PROCESS.NONE_PROCESS)
            {
                ChatAssicateControlRefresh();
            }
        }
        protected override void ChatRefresh()
        {
            // Control.FromHandle returns null when the handle belongs to no Windows Forms control,
            // and then no repaint happens.
            Control panel = Control.FromHandle(m_hWnd);
            if (panel != null)
            {
                if (panel.InvokeRequired)
                {
                    MethodInvoker method = null;
                    if (method == null) method = delegate { panel.Refresh(); };
                    panel.Invoke(method);
                }
                else
                    panel.Refresh();
            }
        }
        #endregion
        /// <summary>
        /// Writes the same value to every line. GetLineZAvailability depends on this, because it
        /// reads only the first line.
        /// </summary>
        private void SetLineZAvailability(Boolean isAvailability)
        {
            if (m_lstSingleLineController == null)
                return;
            if (m_lstSingleLineController.Count == 0)
                return;
            for (int i = 0; i < m_lstSingleLineController.Count; i++)
            {
                m_lstSingleLineController[i].GetPelsPosition().m_bZAvailability = isAvailability;
            }
        }
        private Boolean GetLineZAvailability()
        {
            if (m_lstSingleLineController == null || m_lstSingleLineController.Count == 0)
                return false;
            return m_lstSingleLineController[0].GetPelsPosition().m_bZAvailability;
        }
        #region 保存布局修改
        /// <summary>
        /// Adds nothing to the base save. SaveSignalInfo is a separate call.
        /// </summary>
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, Boolean bSaveData = false, Boolean bWordSave = false)
        {
           base.SaveLayOut(node, replaceInfo, bSaveData, bWordSave);
        }
        public void SaveSignalInfo(XmlElement node, ReplaceOnlineSignalInfo replaceInfo)
        {
            XmlElement tmp = null;
			string signalType = "";
			string signalname = "";
            string RunSerialNumber = "";
            string SerialNumber = "";
            Signal tSignal = null;

			for (int i = 0; i < m_lstSignalInfo.Count; i++)
			{
				// Element names carry the list index, such as SignalInfo0 and SignalInfo1, so they
				// stay unique under node.
				tmp = node.OwnerDocument.CreateElement(SignalInfo + i);
				signalType = m_lstSignalInfo[i].SignalType.ToString();
				signalname = m_lstSignalInfo[i].Name;
				RunSerialNumber = m_lstSignalInfo[i].RunSerialNumber;
				SerialNumber = m_lstSignalInfo[i].SerialNumber;
				// Applies only to entries stored with the online run serial when the replacement
				// info asks for it. The entry's serial number is swapped for its associated
				// signal's serial, if such a signal is found. The run serial becomes the active
				// run's.
				if (replaceInfo.NeedSaveAssicateSignalInfo && RunSerialNumber == "OnLineRunSerialNumber")
				{
					tSignal = replaceInfo.SignalQuery.FindSignal(RunSerialNumber, m_lstSignalInfo[i].SignalType, SerialNumber);
					if (tSignal != null && tSignal.AssicateSignal != null)
					{
						SerialNumber = tSignal.AssicateSignal.GetSerialNumber();
					}
					RunSerialNumber = replaceInfo.ActiveRunSerialNumber;
				}
				tmp.SetAttribute(SignalType, signalType);
				tmp.SetAttribute(Signalname, signalname);
				tmp.SetAttribute(SignalRunSerialNumber, RunSerialNumber);
				tmp.SetAttribute(SignalSerialNumber, SerialNumber);

				node.AppendChild(tmp);
			}

        }
        #endregion
        #region 加载布局
        /// <summary>
        /// Reads every child of node whatever its element name, and appends to the list without
        /// clearing it. Each child must carry all four attributes.
        /// </summary>
        public void LoadSignalInfo(System.Xml.XmlNode node)
        {
			CommonControl tparent = m_Parent as CommonControl;
            foreach (XmlNode n in node.ChildNodes)
            {
				SignalInfo sI = new SignalInfo(null);
				int nSignalType = 0;
				// A non-numeric type leaves nSignalType at 0.
				Int32.TryParse(n.Attributes[SignalType].Value, out nSignalType);
				sI.SignalType = nSignalType;
				sI.Name = n.Attributes[PolarChat.Signalname].Value;
				sI.RunSerialNumber = n.Attributes[SignalRunSerialNumber].Value;
				sI.SerialNumber = n.Attributes[SignalSerialNumber].Value;
				m_lstSignalInfo.Add(sI);
				// The line selection is forwarded only when the parent is a CommonControl.
				if (tparent != null)
					tparent.ChangeSelectLine(sI);
            }
        }

        #endregion
    }
}
