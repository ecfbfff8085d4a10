/*
 * A chart that saves and restores its parent GongliBiaoControl's selected signal through layout
 * XML; its drawing, query and close hooks do nothing. SaveLayOut first has the parent save its own
 * parameters, then writes a SignalInfo element with the signal's serial number, type and run
 * serial. LoadLayOut reads those three values back, asks the supplied IFindSignal for the matching
 * signal and passes it to the parent's ChangeSelectLine. Both methods return quietly if m_Parent
 * is not a GongliBiaoControl. Mouse handlers return false, while key handlers return true.
 */
namespace ViewControl
{
    using Algorithm;
    using Display;
    using System;
    using System.Drawing;
    using System.Xml;

    internal class GongliBiaoChat : Display.Chat
    {
        /// <summary>
        /// Element names shared by SaveLayOut and LoadLayOut; if one is renamed, layouts written
        /// under the old name will no longer load.
        /// </summary>
        private const string XML_SIGNALINFO = "SignalInfo";
        private const string XML_SIGNALSERIAL = "SignalSerial";
        private const string XML_SIGNALTYPE = "SignalType";
        private const string XML_RUNSERIAL = "RunSerial";

        public override bool ReceiveOperateID(Command cmd)
        {
            return false;
        }

        public override void DrawAllLine(Graphics graph)
        {
        }

        public override void SyncReceiveOperateID(Command cmd)
        {
        }

        public override bool Query(QueryCommand cmd)
        {
            return false;
        }

        public override void CloseChat()
        {
        }

        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            GongliBiaoControl parent = m_Parent as GongliBiaoControl;
            if (null == parent)
            {
                return;
            }
            // Parent parameters are saved before the checks below, so they persist even when no
            // signal is selected or the run serial is empty.
            parent.SaveGongliBiaoParam();
            Algorithm.Signal selSignal = parent.m_SelSignal;
            string runSerialNum = parent.m_RunSerialNum;
            // Without a selected signal or run serial, no SignalInfo element is written, so a
            // later LoadLayOut on this node returns early and leaves the selection unchanged.
            if ((null == selSignal) || string.IsNullOrEmpty(runSerialNum))
            {
                return;
            }
            XmlElement newChild = node.OwnerDocument.CreateElement(XML_SIGNALINFO);
            node.AppendChild(newChild);
            ObdeVio.ExtFun.AddChild(newChild, XML_SIGNALSERIAL, selSignal.GetSerialNumber());
            ObdeVio.ExtFun.AddChild(newChild, XML_SIGNALTYPE, selSignal.GetSignalType());
            ObdeVio.ExtFun.AddChild(newChild, XML_RUNSERIAL, runSerialNum);
        }

        public override void LoadLayOut(XmlNode node, Algorithm.IFindSignal findsignal = null, Algorithm.ISignalInfoQuery query = null)
        {
            if (null == findsignal)
            {
                return;
            }
            XmlNode xmlNodeSignalInfo = node.SelectSingleNode(XML_SIGNALINFO);
            if (null == xmlNodeSignalInfo)
            {
                return;
            }
            string strSignalSerial = "";
            string strRunSerial = "";
            int signalType = 0;
            ObdeVio.ExtFun.GetValue(xmlNodeSignalInfo, XML_SIGNALSERIAL, ref strSignalSerial);
            ObdeVio.ExtFun.GetValue(xmlNodeSignalInfo, XML_RUNSERIAL, ref strRunSerial);
            ObdeVio.ExtFun.GetValue(xmlNodeSignalInfo, XML_SIGNALTYPE, ref signalType);
            // The run serial, type and signal serial passed here are the same three values
            // SaveLayOut writes, so together they identify the saved signal.
            Algorithm.Signal findSignal = findsignal.FindSignal(strRunSerial, signalType, strSignalSerial);
            if (null == findSignal)
            {
                return;
            }
            // The parent type is checked only after the lookup, so FindSignal runs even when the
            // result cannot be applied.
            if (!(m_Parent is GongliBiaoControl))
            {
                return;
            }
            GongliBiaoControl parent = m_Parent as GongliBiaoControl;
            // The run serial read from XML is attached to the wrapper, so the new selection keeps
            // the run it was saved with.
            parent.ChangeSelectLine(new Algorithm.SignalInfo(findSignal) { RunSerialNumber = strRunSerial});
        }

        public override bool SaveWordData(string strPath)
        {
            return false;
        }

        public override bool LoadWordData(string strPath)
        {
            return false;
        }

        public override bool LButtonDown(Point point, nint pWnd)
        {
            return false;
        }

        public override bool RButtonDown(Point point, nint pWnd)
        {
            return false;
        }

        public override bool RButtonUp(Point point, nint pWnd)
        {
            return false;
        }

        public override bool LButtonDblClk(Point point, nint pWnd)
        {
            return false;
        }

        public override bool MouseMove(Point point, nint pWnd)
        {
            return false;
        }

        public override bool MouseWheel(long detal, nint pWnd)
        {
            return false;
        }

        public override bool LButtonUp(Point point, nint pWnd)
        {
            return false;
        }

        /// <summary>
        /// Unlike the mouse handlers, both key handlers return true.
        /// </summary>
        public override bool KeyDown(System.Windows.Forms.Keys key, nint pWnd)
        {
            return true;
        }

        public override bool KeyUp(System.Windows.Forms.Keys key, nint pWnd)
        {
            return true;
        }
    }
}
