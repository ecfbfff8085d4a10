/*
 * Connects a host charting framework to a MainPanel that displays a chosen set of signals.
 * SetParam supplies the panel, the controller and the catalogue of available signals, and must run
 * before commands or layout loading arrive. Add and remove commands go to the panel only when both
 * the panel and m_Parent are set. Saving a layout writes the plane-channel parameters and, for
 * each selected signal, its type, machine id and channel id. Loading reads those entries, matches
 * them against the catalogue, re-adds the matches and rebuilds the panel.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Algorithm;
using Common;
using ObdeVio;
using Display;

namespace ViewControl
{
    class PlaneChannelChat : Chat
    {
        /// <summary>
        /// SaveLayOut writes XML under these element names and LoadLayOut looks them up, so
        /// renaming one without the other stops saved layouts from reloading.
        /// </summary>
        private const string XML_PlaneChannelChatParam = "PlaneChannelChatParam";
        private const string SignalInfos = "SignalInfos";
        private const string SignalInfo = "SignalInfo";
        private const string SignalType = "SignalType";
        private const string MachineId = "MachineId";
        private const string ChnId = "ChnId";

        private MainPanel m_MainPanel;
        /// <summary>
        /// SaveLayOut and LoadLayOut both call into this object, so it must be assigned before
        /// either runs. The plane-channel parameter query also returns it.
        /// </summary>
        public PlaneChannelParam m_PlaneChannelParam;
        IMainController m_MainController;

        /// <summary>
        /// The catalogue LoadLayOut searches to turn saved identifiers back into live Signal
        /// objects.
        /// </summary>
        List<Signal> m_lstSignal;

        public PlaneChannelChat()
            : base()
        {

        }

        /// <summary>
        /// Stores references only and calls nothing on them. The later add, remove and load paths
        /// depend on these being set.
        /// </summary>
        public void SetParam(MainPanel MainPanel, IMainController _MainController, List<Signal> lstSignal)
        {
            m_lstSignal = lstSignal;
            m_MainController = _MainController;
            m_MainPanel = MainPanel;
        }

        public MainPanel GetMainPanel()
        {
            return m_MainPanel;
        }

        /// <summary>
        /// Returns true only when a single add or remove has arguments of the expected types.
        /// Remove-all and multi-signal commands still do their work but report false.
        /// </summary>
        public override bool ReceiveOperateID(Command cmd)
        {
            bool bFlag = false;
            switch (cmd.m_OperateID)
            {
                case OPERATOR_ID.OPERTOR_ADD_SIGNAL:
                    // The string in m_lParam must be present for the add to happen, although its
                    // value is not read.
                    if (cmd.m_wParam is Signal && cmd.m_lParam is string)
                    {
                        bFlag = true;
                        var signal = cmd.m_wParam as Signal;
                        AddControler(signal);
                    }
                    break;
                case OPERATOR_ID.OPERTOR_REMOVE_SIGNAL:
                    if (cmd.m_wParam is Signal)
                    {
                        bFlag = true;
                        var signal = cmd.m_wParam as Signal;
                        RemoveControler(signal);
                    }
                    break;
                case OPERATOR_ID.OPERTOR_REMOVE_ALL:
                    RemoveAllControler();
                    break;
                case OPERATOR_ID.OPERTOR_MULTI_SIGNAL:
                    {
                        // m_lParam is unboxed as a bool, true meaning add and false meaning
                        // remove. Only the dictionary's keys are used and its string values are
                        // ignored.
                        bool isAdd = (bool)cmd.m_lParam;
                        Dictionary<Signal, string> mList = cmd.m_wParam as Dictionary<Signal, string>;
                        if (isAdd)
                        {
                            AddMultiControler(mList.Keys.ToList());
                        }
                        else
                        {
                            RemoveMultiControler(mList.Keys.ToList());
                        }
                    }
                    break;
                case OPERATOR_ID.OPERTOR_CLOSECONTROLER:
                    break;
                case OPERATOR_ID.OPERTOR_SAVECONFIG:
                    break;
            }
            return bFlag;
        }

        public override bool Query(QueryCommand querycmd)
        {
            bool bFlag = false;
            switch (querycmd.m_OperateID)
            {
                // Reports the panel's selected signals as SignalInfo entries.
                case OPERATOR_ID.OPERTOR_QUERY_ADD_INFO:
                    var sis = new List<SignalInfo>();
                    var list = m_MainPanel.GetSelectSignal();
                    // SerialNumber and RunSerialNumber both receive the same value from
                    // GetSerialNumber.
                    list.ForEach(F => sis.Add(new SignalInfo(null) { SerialNumber = F.GetSerialNumber(), RunSerialNumber = F.GetSerialNumber() }));
                    querycmd.m_wParam = sis;
                    bFlag = true;
                    break;
                // The parameter object is handed back, but the method still returns false because
                // bFlag is not set here.
                case OPERATOR_ID.OPERTOR_QUERY_PLANE_CHANNEL_PARAM:
                    querycmd.m_wParam = m_PlaneChannelParam;
                    break;
            }
            return bFlag;
        }

        private void AddControler(Signal signal)
        {
            if (signal == null)
                return;
            // Does nothing, without any error, if the panel or the parent is not yet attached.
            if (m_MainPanel != null && m_Parent != null)
            {
                m_MainPanel.AddSignal(new List<Signal>() { signal });
            }
        }

        private void RemoveControler(Signal signal)
        {
            if (signal == null)
                return;
            if (m_MainPanel != null && m_Parent != null)
            {
                m_MainPanel.RemoveSignal(new List<Signal>() { signal });
            }
        }

        private void AddMultiControler(List<Signal> lstSignal)
        {
            if (lstSignal == null || lstSignal.Count == 0)
                return;
            if (m_MainPanel != null && m_Parent != null)
            {
                // Sorts the caller's list in place with Signal.SortSignal, so the panel receives
                // signals in that order and the caller sees its list reordered.
                lstSignal.Sort(new System.Comparison<Signal>(Signal.SortSignal));
                m_MainPanel.AddSignal(lstSignal);
            }
        }

        private void RemoveMultiControler(List<Signal> lstSignal)
        {
            if (lstSignal == null || lstSignal.Count == 0)
                return;
            if (m_MainPanel != null && m_Parent != null)
            {
                m_MainPanel.RemoveSignal(lstSignal);
            }
        }

        private void RemoveAllControler()
        {
            // Removes exactly the signals the panel currently reports as selected. m_MainPanel is
            // used without a null check here.
            RemoveMultiControler(m_MainPanel.GetSelectSignal());
        }

        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            // The parameters and the selected signals are written into a single element, with each
            // SignalInfo nested under it. LoadLayOut expects this same nesting.
            var pNode = node.OwnerDocument.CreateElement(XML_PlaneChannelChatParam);
            m_PlaneChannelParam.SaveLayOut(pNode);
            node.AppendChild(pNode);

            var list = m_MainPanel.GetSelectSignal();
            foreach (var signal in list)
            {
                var pSignal = node.OwnerDocument.CreateElement(SignalInfo);
                // The three identifiers recorded here are the only data LoadLayOut uses to find
                // the signal again.
                ObdeVio.ExtFun.AddChild(pSignal, SignalType, signal.GetSignalType());
                ObdeVio.ExtFun.AddChild(pSignal, MachineId, signal.GetMachineID());
                ObdeVio.ExtFun.AddChild(pSignal, ChnId, signal.GetChannelID());
                pNode.AppendChild(pSignal);
            }
            node.AppendChild(pNode);
        }

        /// <summary>
        /// A missing parameter element leaves m_PlaneChannelParam unchanged and skips signal
        /// restoration, but the panel is still initialised and refreshed.
        /// </summary>
        public override void LoadLayOut(XmlNode node, IFindSignal findsignal = null, ISignalInfoQuery query = null)
        {
            var pNode = node.SelectSingleNode(XML_PlaneChannelChatParam);
            if (pNode != null)
            {
                m_PlaneChannelParam.LoadLayOut(pNode);
            }

            var listSignal = new List<Signal>();
            var pSignalInfos = pNode != null ? pNode.SelectNodes(SignalInfo) : null;
            if (pSignalInfos != null && pSignalInfos.Count > 0)
            {
                for (var i = 0; i < pSignalInfos.Count; i++)
                {
                    var pSigInfo = pSignalInfos[i];
                    // Each identifier defaults to -1, so an entry with a missing child element can
                    // only match a catalogue signal that carries -1 for that field.
                    int machineId = -1;
                    int chnid = -1;
                    int signalType = -1;
                    ObdeVio.ExtFun.GetValue(pSigInfo, SignalType, ref signalType);
                    ObdeVio.ExtFun.GetValue(pSigInfo, MachineId, ref machineId);
                    ObdeVio.ExtFun.GetValue(pSigInfo, ChnId, ref chnid);
                    // Takes the first catalogue signal whose three identifiers all match. For
                    // example, saved type 1, machine 2 and channel 5 matches only a signal
                    // reporting those exact values. An entry with no match is dropped without
                    // notice.
                    var tempSignal = m_lstSignal.Find(F => F.GetChannelID() == chnid && F.GetMachineID() == machineId && F.GetSignalType() == signalType);
                    if (tempSignal != null)
                    {
                        listSignal.Add(tempSignal);
                    }
                }
            }
            // Restored signals go through AddMultiControler, so they are sorted and added only if
            // m_Parent is already set.
            if (listSignal.Count > 0)
            {
                AddMultiControler(listSignal);
            }
            // Runs after any signals are re-added, so the UI and data reflect the restored set.
            m_MainPanel.InitUI();
            m_MainPanel.RefreshAllData();
        }

        /// <summary>
        /// Draws nothing.
        /// </summary>
        public override void DrawAllLine(Graphics graph)
        {
            
        }

        public override void SyncReceiveOperateID(Command cmd)
        {
        }

        public override bool SaveWordData(string strPath)
        {
            return false;
        }

        public override bool LoadWordData(string strPath)
        {
            return false;
        }

        public override bool LButtonDown(Point point, System.IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonDown(Point point, System.IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonDblClk(Point point, System.IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// Reports the move as handled, unlike the other input handlers here, which all return
        /// false.
        /// </summary>
        public override bool MouseMove(Point point, System.IntPtr pWnd)
        {
            return true;
        }

        public override bool MouseWheel(long detal, System.IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonUp(Point point, System.IntPtr pWnd)
        {
            return false;
        }

        public override bool KeyDown(Keys key, System.IntPtr pWnd)
        {
            return false;
        }

        public override bool KeyUp(Keys key, System.IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonUp(Point point, System.IntPtr pWnd)
        {
            return false;
        }

        public override void EndReCal(List<string> ListRunNumber)
        {
            base.EndReCal(ListRunNumber);
        }

        public override void ReSetStyleParam()
        {
            // The base reset runs first so that m_CurrentStyle holds the reset style before it is
            // forwarded. The parent is cast to PlaneChannelControl to receive it.
            base.ReSetStyleParam();
            if (m_Parent != null)
            {
                (m_Parent as PlaneChannelControl).SetSytleParam(m_CurrentStyle);
            }
        }

        public override void SetStyleParam(StyleParamter param)
        {
            // The same style object is given to the base and to the parent, so both hold the same
            // parameters.
            base.SetStyleParam(param);
            if (m_Parent != null)
            {
                (m_Parent as PlaneChannelControl).SetSytleParam(param);
            }
        }
    }
}
