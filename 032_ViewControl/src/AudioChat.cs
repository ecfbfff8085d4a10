/*
 * Connects the generic Chat command, query and layout calls to a single audio signal shown by an
 * AudioControl. Commands 3 and 4 set or clear that signal, and command 5 moves the playback start
 * to an anchor position. Query 0 hands back the signal-info list, which AddController keeps at
 * zero or one entry. SaveLayOut writes that entry as LineController/AxisDataCondition XML, and
 * LoadLayOut reads the same elements, looks the signal up and reuses AddController. Every mouse
 * and key handler returns false, and drawing only clears the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVio;
using Display;
using Algorithm;
using System.Xml;
using System.Windows.Forms;

namespace ViewControl
{
    class AudioChat : Chat
    {
        /// <summary>
        /// The handle must belong to an AudioControl, because the as-cast gives null otherwise and
        /// every later use of m_AudioControl depends on it.
        /// </summary>
        public AudioChat(IntPtr hWnd)
        {
            m_AudioControl = Control.FromChildHandle(hWnd) as AudioControl;
            lstSignalInfo = new List<SignalInfo>();
        }
        #region Chat成员

        public override void DrawAllLine(System.Drawing.Graphics graph)
        {
            // Only the background is painted here with the style's panel colour, because the audio
            // UI is the AudioPlay content hosted by AudioControl.
            graph.Clear(m_CurrentStyle.ClrChartPanel);
        }

        /// <summary>
        /// Returns true only for a recognised ID whose parameters have the expected types, so any
        /// other command counts as unhandled.
        /// </summary>
        public override bool ReceiveOperateID(Command cmd)
        {
            bool flag = false;
            switch (cmd.m_OperateID)
            {
                // Both parameter types are checked first, so a command 3 without a Signal and a
                // run-serial string falls through with flag still false.
                case 3:
                    {
                        if (cmd.m_wParam is Signal && cmd.m_lParam is string)
                        {
                            flag = true;
                            Signal signal = cmd.m_wParam as Signal;
                            string runserial = cmd.m_lParam as string;
                            this.AddController(signal, runserial);
                        }
                        break;
                    }
                case 4:
                    {
                        if (cmd.m_wParam is Signal)
                        {
                            flag = true;
                            Signal signal = cmd.m_wParam as Signal;
                            this.RemoveController(signal);
                        }
                        break;
                    }
                // The anchor position becomes the playback start with isInit false, unlike
                // AddController, which passes true.
                case 5:
                    {
                        flag = true;
                        AnchorPointEventArgs arg = cmd.m_wParam as AnchorPointEventArgs;
                        double pos = arg.m_pos;
                        m_AudioControl.SetStartTime(pos,false);
                        break;
                    }
            }
            return flag;
        }

        /// <summary>
        /// Clearing before adding makes this a replace rather than an append, which keeps the
        /// one-entry rule that SaveLayOut relies on when it reads index 0. The new start time is
        /// the preview's yellow-line position, or 0 when no preview is attached (see GetYellowPos).
        /// </summary>
        private void AddController(Signal signal, string runSerial)
        {
            lstSignalInfo.Clear();
            lstSignalInfo.Add(new SignalInfo(signal) { RunSerialNumber = runSerial });
            this.m_AudioControl.SetSignal(signal);
            m_AudioControl.SetStartTime(m_AudioControl.GetYellowPos(),true);
        }

        /// <summary>
        /// The signal argument is not consulted: any removal drops the single entry and passes null
        /// to the control.
        /// </summary>
        private void RemoveController(Signal signal)
        {
            lstSignalInfo.Clear();
            this.m_AudioControl.SetSignal(null);
        }
        public override void SyncReceiveOperateID(Command cmd)
        {
        }

        public override bool Query(QueryCommand querycmd)
        {
            bool flag = false;
            switch (querycmd.m_OperateID)
            {
                // The list object itself is placed in wParam, so the caller holds the same list
                // that later Add and Remove calls change.
                case 0:
                    {
                        flag = true;
                        querycmd.m_wParam = lstSignalInfo;
                        break;
                    }
            }
            return flag;
        }

        public override void CloseChat()
        {
        }

        /// <summary>
        /// Nothing is written when no signal is set, so a later LoadLayOut finds no LineController
        /// and leaves the chat empty.
        /// </summary>
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            if (lstSignalInfo == null || lstSignalInfo.Count == 0)
            {
                return;
            }
            SignalInfo lineInfo = lstSignalInfo[0];
            XmlElement controllerNode = node.OwnerDocument.CreateElement("LineController");

            XmlElement axisDataNode = node.OwnerDocument.CreateElement("AxisDataCondition");
            XmlAttribute axisType = node.OwnerDocument.CreateAttribute("AxisType");
            axisType.Value = "Y";
            axisDataNode.Attributes.Append(axisType);

            ObdeVio.ExtFun.AddChild(axisDataNode, "SignalType", lineInfo.SignalType);

            // Only when replaceInfo asks for associated info and the run serial is the literal
            // "OnLineRunSerialNumber" is the signal looked up. If it has an AssicateSignal, that
            // signal's serial and the active run serial are saved. Every other path saves the
            // entry's own serial and run serial.
            if (replaceInfo.NeedSaveAssicateSignalInfo)
            {
                if (lineInfo.RunSerialNumber == "OnLineRunSerialNumber")
                {
                    Signal signal = replaceInfo.SignalQuery.FindSignal(lineInfo.RunSerialNumber,
                        lineInfo.SignalType,
                        lineInfo.SerialNumber);
                    if (signal != null && signal.AssicateSignal != null)
                    {
                        ObdeVio.ExtFun.AddChild(axisDataNode, "SerialNumber", signal.AssicateSignal.GetSerialNumber());
                        ObdeVio.ExtFun.AddChild(axisDataNode, "RunSerialNumber", replaceInfo.ActiveRunSerialNumber);
                    }
                    else
                    {
                        ObdeVio.ExtFun.AddChild(axisDataNode, "SerialNumber", lineInfo.SerialNumber);
                        ObdeVio.ExtFun.AddChild(axisDataNode, "RunSerialNumber", lineInfo.RunSerialNumber);
                    }
                }
                else
                {
                    ObdeVio.ExtFun.AddChild(axisDataNode, "SerialNumber", lineInfo.SerialNumber);
                    ObdeVio.ExtFun.AddChild(axisDataNode, "RunSerialNumber", lineInfo.RunSerialNumber);
                }
            }
            else
            {
                ObdeVio.ExtFun.AddChild(axisDataNode, "SerialNumber", lineInfo.SerialNumber);
                ObdeVio.ExtFun.AddChild(axisDataNode, "RunSerialNumber", lineInfo.RunSerialNumber);
            }

            ObdeVio.ExtFun.AddChild(axisDataNode, "SignalName", lineInfo.Name);
            ObdeVio.ExtFun.AddChild(axisDataNode, "SignalUnit", lineInfo.Unit);


            controllerNode.AppendChild(axisDataNode);
            node.AppendChild(controllerNode);
        }

        /// <summary>
        /// A missing LineController leaves the chat unchanged. Otherwise findsignal is called
        /// unconditionally, so it must be supplied for such nodes. If it finds no signal, the
        /// method returns without touching the current state.
        /// </summary>
        public override void LoadLayOut(XmlNode node, IFindSignal findsignal = null, ISignalInfoQuery query = null)
        {
            XmlNode controllNode = node.SelectSingleNode("LineController");
            if (controllNode == null)
            {
                return;
            }
            XmlNode axisDataNode = controllNode.SelectSingleNode("AxisDataCondition");
            string runserialnumber = ObdeVio.ExtFun.GetValue(axisDataNode, "RunSerialNumber");
            string serialnumber = ObdeVio.ExtFun.GetValue(axisDataNode, "SerialNumber");
            string signaltype = ObdeVio.ExtFun.GetValue(axisDataNode, "SignalType");
            string signalname = ObdeVio.ExtFun.GetValue(axisDataNode, "SignalName");
            string signalunit = ObdeVio.ExtFun.GetValue(axisDataNode, "SignalUnit");
            // SignalType is stored as text by SaveLayOut and turned back into a number here with
            // ExtFun.ToInt.
            Signal signal = findsignal.FindSignal(runserialnumber, ObdeVio.ExtFun.ToInt(signaltype), serialnumber);
            if (signal == null)
            {
                return;
            }
            this.AddController(signal, runserialnumber);
        }

        public override bool SaveWordData(string strPath)
        {
            return false;
        }

        public override bool LoadWordData(string strPath)
        {
            return false;
        }

        public override bool LButtonDown(System.Drawing.Point point, IntPtr pWnd)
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

        public override bool LButtonDblClk(System.Drawing.Point point, IntPtr pWnd)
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

        public override bool LButtonUp(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool KeyDown(Keys key, IntPtr pWnd)
        {
            return false;
        }

        public override bool KeyUp(Keys key, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// The base call runs first, and m_CurrentStyle is then forwarded as it stands after that
        /// call.
        /// </summary>
        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();
            m_AudioControl.SetStyleParam(m_CurrentStyle);
        }
        public override void SetStyleParam(StyleParamter param)
        {
            // The base keeps its own state from param, while the control receives a clone made in
            // AudioControl.SetStyleParam.
            base.SetStyleParam(param);
            m_AudioControl.SetStyleParam(param);
        }

        #endregion
        /// <summary>
        /// Found from the window handle in the constructor, not created by this class.
        /// </summary>
        AudioControl m_AudioControl;
        /// <summary>
        /// Holds at most one SignalInfo, the signal currently loaded.
        /// </summary>
        List<SignalInfo> lstSignalInfo;
    }
}
