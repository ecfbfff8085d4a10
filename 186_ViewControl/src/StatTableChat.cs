/*
 * Draws nothing itself: signal commands go to m_TableHelper, while lstSignalInfo records the shown
 * signals for layout saving and for finding them again. ReceiveOperateID sends command 0 to column
 * resizing, 3 and 4 to adding or removing one signal, 7 to adding or removing a dictionary of
 * signals by a bool flag, and 119 to ChangeArea. For AccelerationSpeed tables, current signals are
 * removed through m_IFindSignal before each add, and from a dictionary only the first key is
 * added. SaveLayOut writes lstSignalInfo and the helper's parameters to XML; LoadLayOut replaces
 * the current signals with those it can resolve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using System.Drawing;
using System.Windows.Forms;

using FenbeVel;
using ObdeVio;
using Common;
using Display;
using Algorithm;
using System.Windows.Media;
using System.Windows;

namespace ViewControl
{
    class StatTableChat : Chat
    {
        #region 变量定义
        /// <summary>
        /// Element names shared by SaveLayOut and LoadLayOut; both must use the same names for a
        /// saved layout to load.
        /// </summary>
        protected const string SignalInfos = "SignalInfos";
        protected const string SignalInfo = "SignalInfo";
        protected const string SignalName = "SignalName";
        protected const string SignalType = "SignalType";
        protected const string SignalSerialNum = "SignalSerialNum";
        protected const string RunSerialNum = "RunSerialNum";
        protected const string TableParam = "TableParam";
        #endregion

        /// <summary>
        /// Must be set before signal commands arrive, since the add and remove paths call it
        /// without a null check.
        /// </summary>
        public TableHelper m_TableHelper = null;
        /// <summary>
        /// Resolves stored signal info back to Signal objects; without it RemoveAllCurrentSignal
        /// does nothing.
        /// </summary>
        public IFindSignal m_IFindSignal = null;
        /// <summary>
        /// One entry per added signal together with its run serial number.
        /// </summary>
        private List<SignalInfo> lstSignalInfo = null;

        public StatTableChat()
        {
            lstSignalInfo = new List<SignalInfo>();
        }

        public override void CloseChat()
        {
            
        }

        /// <summary>
        /// Only operation 0 is answered, by putting the live lstSignalInfo list into m_wParam;
        /// other ids return false.
        /// </summary>
        public override bool Query(QueryCommand cmd)
        {
            bool handle = false;
            int operateid = cmd.m_OperateID;

            switch (operateid)
            {
                case 0:
                    {
                        handle = true;
                        cmd.m_wParam = lstSignalInfo;
                        break;
                    }
                default:
                    break;
            }

            return handle;
        }

        /// <summary>
        /// The table shows the data; here the chart area is only cleared to the panel colour.
        /// </summary>
        public override void DrawAllLine(Graphics graph)
        {
            graph.Clear(m_CurrentStyle.ClrChartPanel);
        }

        /// <summary>
        /// Returns true only when a case knows the id and its parameters have the expected types.
        /// Case 119 never sets handle, so it returns false even after ChangeArea runs.
        /// </summary>
        public override bool ReceiveOperateID(Command cmd)
        {
            bool handle = false;
            int operateid = cmd.m_OperateID;

            switch (operateid)
            {
                case 0:
                    {
                        handle = true;

                        m_TableHelper.ResetColumnWidth();
                        break;
                    }
                case 3:
                    {
                        if (cmd.m_wParam is Algorithm.Signal && cmd.m_lParam is string)
                        {
                            handle = true;

                            Algorithm.Signal signal = cmd.m_wParam as Algorithm.Signal;
                            AddControler(signal, (string)cmd.m_lParam);
                        }
                        break;
                    }
                case 4:
                    {
                        if (cmd.m_wParam is Algorithm.Signal)
                        {
                            handle = true;

                            Algorithm.Signal signal = cmd.m_wParam as Algorithm.Signal;
                            RemoveControler(signal);
                        }
                        break;
                    }
                case 7:
                    {
                        if (cmd.m_lParam is bool && cmd.m_wParam is Dictionary<Algorithm.Signal, string>)
                        {
                            handle = true;

                            bool enablesignal = (bool)cmd.m_lParam;
                            Dictionary<Algorithm.Signal, string> signals = cmd.m_wParam as Dictionary<Algorithm.Signal, string>;

                            // False removes every key; true adds the dictionary, which first
                            // replaces the current signals.
                            if (enablesignal == false)
                            {
                                RemoveControler(signals.Keys.ToList());
                            }
                            else
                            {
                                AddControler(signals);
                            }
                        }
                        break;
                    }
                case 119:
                    {
                        if (m_TableHelper != null)
                        {
                            m_TableHelper.ChangeArea();
                        }
                        
                        break;
                    }
            }

            return handle;
        }

        /// <summary>
        /// For AccelerationSpeed tables the current signals are removed first. The run serial is
        /// stored with the SignalInfo so it can be saved and used to find the signal again.
        /// </summary>
        private void AddControler(Algorithm.Signal signal, string runSerial)
        {
            if (m_TableHelper.GetTableType() == TableType.AccelerationSpeed)
            {
                RemoveAllCurrentSignal();
            }

            m_TableHelper.AddController(signal, runSerial);

            lstSignalInfo.Add(new SignalInfo(signal) { RunSerialNumber = runSerial });
        }

        /// <summary>
        /// After the helper removal, only the first SignalInfo whose serial number equals the
        /// signal's is dropped.
        /// </summary>
        private void RemoveControler(Algorithm.Signal signal)
        {
            m_TableHelper.RemoveController(signal);

            SignalInfo SignalInfoMain = (from s in lstSignalInfo
                                         where s.SerialNumber == signal.GetSerialNumber()
                                         select s).FirstOrDefault();
            if (SignalInfoMain != null)
            {
                lstSignalInfo.Remove(SignalInfoMain);
            }
        }

        /// <summary>
        /// The helper gets the whole list in one call, then each signal's first matching SignalInfo
        /// is dropped.
        /// </summary>
        private void RemoveControler(List<Algorithm.Signal> lstSignal)
        {
            if (lstSignal == null || lstSignal.Count == 0)
            {
                return;
            }

            m_TableHelper.RemoveController(lstSignal);

            for (int i = 0; i < lstSignal.Count; i++)
            {
                Algorithm.Signal signal = lstSignal[i];
                SignalInfo SignalInfoMain = (from s in lstSignalInfo
                                             where s.SerialNumber == signal.GetSerialNumber()
                                             select s).FirstOrDefault();
                if (SignalInfoMain != null)
                {
                    lstSignalInfo.Remove(SignalInfoMain);
                }
            }
        }

        /// <summary>
        /// Current signals are always removed first. For AccelerationSpeed only the first key in
        /// enumeration order is added, through the single-signal path; otherwise every signal is
        /// recorded and the helper gets the whole dictionary in one call.
        /// </summary>
        private void AddControler(Dictionary<Algorithm.Signal, string> dicSignal)
        {
            if (dicSignal == null || dicSignal.Count == 0)
            {
                return;
            }

            RemoveAllCurrentSignal();

            if (m_TableHelper.GetTableType() == TableType.AccelerationSpeed)
            {
                foreach (Algorithm.Signal m in dicSignal.Keys)
                {
                    AddControler(m, dicSignal[m]);
                    break;
                }
            }
            else
            {
                foreach (Algorithm.Signal signal in dicSignal.Keys)
                {
                    lstSignalInfo.Add(new SignalInfo(signal) { RunSerialNumber = dicSignal[signal] });
                }

                m_TableHelper.AddController(dicSignal);
            }
        }

        /// <summary>
        /// Each SignalInfo is turned back into a Signal from its run serial number, type and serial
        /// number, and those found are removed. Entries that cannot be resolved are skipped and
        /// stay in lstSignalInfo.
        /// </summary>
        private void RemoveAllCurrentSignal()
        {
            if (m_IFindSignal == null)
            {
                return;
            }

            if (lstSignalInfo == null || lstSignalInfo.Count == 0)
            {
                return;
            }

            List<Algorithm.Signal> lstSignal = new List<Signal>();
            for (int i = 0; i < lstSignalInfo.Count; i++)
            {
                SignalInfo signalinfon = lstSignalInfo[i];
                Algorithm.Signal signal = m_IFindSignal.FindSignal(signalinfon.RunSerialNumber, signalinfon.SignalType, signalinfon.SerialNumber);
                if (signal != null)
                {
                    lstSignal.Add(signal);
                }
            }

            RemoveControler(lstSignal);
        }

        public override void SyncReceiveOperateID(Command cmd)
        {

        }

        /// <summary>
        /// SignalInfos gets one SignalInfo child per entry with name, type, serial and run serial;
        /// TableParam follows and is appended even when there is no helper to fill it.
        /// </summary>
        public override void SaveLayOut(System.Xml.XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            ///保存信号信息
            XmlElement node_SignalInfos = node.OwnerDocument.CreateElement(SignalInfos);

            foreach (SignalInfo signalinfo in lstSignalInfo)
            {
                XmlElement node_SignalInfo = node.OwnerDocument.CreateElement(SignalInfo);

                ObdeVio.ExtFun.AddChild(node_SignalInfo, SignalName, signalinfo.Name);
                ObdeVio.ExtFun.AddChild(node_SignalInfo, SignalType, signalinfo.SignalType);
                ObdeVio.ExtFun.AddChild(node_SignalInfo, SignalSerialNum, signalinfo.SerialNumber);
                ObdeVio.ExtFun.AddChild(node_SignalInfo, RunSerialNum, signalinfo.RunSerialNumber);

                node_SignalInfos.AppendChild(node_SignalInfo);
            }

            node.AppendChild(node_SignalInfos);

            ///保存表格参数
            XmlElement node_TableParam = node.OwnerDocument.CreateElement(TableParam);

            if (m_TableHelper != null)
            {
                m_TableHelper.SaveLayOut(node_TableParam);
            }

            node.AppendChild(node_TableParam);
        }

        /// <summary>
        /// Table parameters are restored before any signal is added, so the helper holds its
        /// settings when the signals arrive. Found signals are then added in one dictionary call.
        /// </summary>
        public override void LoadLayOut(System.Xml.XmlNode chatnode, IFindSignal findSignal = null, ISignalInfoQuery siQuery = null)
        {
            RemoveAllCurrentSignal();
            // Clear also drops entries RemoveAllCurrentSignal could not resolve.
            lstSignalInfo.Clear();

            if (findSignal == null)
            {
                findSignal = m_IFindSignal;
            }

            XmlNode node_TableParam = chatnode.SelectSingleNode(TableParam);
            if (node_TableParam != null && m_TableHelper != null)
            {
                m_TableHelper.LoadLayOut(node_TableParam);
            }

            XmlNode node_SignalInfos = chatnode.SelectSingleNode(SignalInfos);
            if (node_SignalInfos != null)
            {
                XmlNodeList signalinfos = node_SignalInfos.SelectNodes(SignalInfo);
                if (signalinfos != null && signalinfos.Count > 0)
                {
                    Dictionary<Algorithm.Signal, string> dicSignal = new Dictionary<Signal, string>();

                    for (int i = 0; i < signalinfos.Count; i++)
                    {
                        XmlNode signalinfo = signalinfos[i];
                        // Start values, passed by ref to GetValue for each field.
                        string name = "";
                        string serialnumber = "";
                        string runserialnumber = "";
                        int signaltype = 0;

                        ObdeVio.ExtFun.GetValue(signalinfo, SignalName, ref name);
                        ObdeVio.ExtFun.GetValue(signalinfo, SignalType, ref signaltype);
                        ObdeVio.ExtFun.GetValue(signalinfo, SignalSerialNum, ref serialnumber);
                        ObdeVio.ExtFun.GetValue(signalinfo, RunSerialNum, ref runserialnumber);

                        Algorithm.Signal signal = findSignal.FindSignal(runserialnumber, signaltype, serialnumber);

                        // Unresolved entries are dropped; when two entries resolve to the same
                        // signal, the later run serial wins.
                        if (signal != null)
                        {
                            if (dicSignal.ContainsKey(signal))
                            {
                                dicSignal[signal] = runserialnumber;
                            }
                            else
                            {
                                dicSignal.Add(signal, runserialnumber);
                            }
                        }
                    }

                    AddControler(dicSignal);
                }
            }
        }

        public override bool SaveWordData(string strPath)
        {
            return false;
        }

        public override bool LoadWordData(string strPath)
        {
            return false;
        }

        /// <summary>
        /// Keyboard and mouse input is ignored; each handler returns false, leaving the input
        /// unhandled.
        /// </summary>
        public override bool KeyDown(Keys key, IntPtr pWnd)
        {
            return false;
        }

        public override bool KeyUp(Keys key, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonDblClk(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonDown(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonUp(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool MouseMove(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool MouseWheel(long detal, IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonDown(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonUp(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// Any sample is accepted without preparation.
        /// </summary>
        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            return true;
        }

        public override bool EndSample()
        {
            return base.EndSample();
        }

        /// <summary>
        /// After the base reset, a copy of the current style goes to the parent StatTableControl.
        /// </summary>
        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();

            (m_Parent as StatTableControl).SetStyleParam(this.m_CurrentStyle.Clone());
        }
    }
}
