/*
 * Shows SQL-sourced signals in a chart and keeps the chart's settings in the layout XML. Signals
 * arrive as SignalConvert objects. For each one, a LineAgent turns the signal into an AddLineInfo,
 * which is sent to the chat as numbered commands one line at a time or as a batch. Removal
 * commands identify lines by index or by SignalInfo. The SQLView passed to SetSqlView holds the
 * query settings. SaveLayOut writes those settings after the base layout, and LoadLayOut reads
 * them back into the same view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Xml;
using Algorithm;
using Display;

namespace ViewControl
{
    public class SQLControl : BaseControl
    {
        /// <summary>
        /// These element names are shared by SaveLayOut and LoadLayOut, so a renamed constant makes
        /// older layouts load empty values for that setting.
        /// </summary>
        const string XML_TRENDTYPE = "TrendType";
        const string XML_DATATYPE = "DataType";
        const string XML_SELECTSIGNALS = "SelectSignals";
        const string XML_DIRECT = "Direct";
        const string XML_ORDER = "Order";
        const string XML_STARTDATETIME = "StartDateTime";
        const string XML_ENDDATETIME = "EndDateTime";
        const string XML_ISSELECTALL = "IsSelectAll";

        private IContainer components = null;
        protected List<SignalInfo> m_lstSignalInfo;
        /// <summary>
        /// This view is set through SetSqlView. Without it, SaveLayOut writes only the base layout.
        /// </summary>
        protected SQLView m_SqlView;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        public SQLControl()
        {
        }

        public void SetSqlView(SQLView sqlView)
        {
            m_SqlView = sqlView;
        }

        public override void SetChat(Chat chat)
        {
            // Style parameters are read from the chat before the base class stores it.
            chat.GetSytleParam();
            base.SetChat(chat);
        }

        /// <summary>
        /// Adds one signal as a chart line. The method returns without sending anything when there
        /// is no signal query, no signal, or no line condition from the agent.
        /// </summary>
        public void AddSelectLine(SignalConvert signalConvert)
        {
            if (m_SignalQuery == null)
                return;
            SignalInfo info = new SignalInfo(signalConvert.m_Signal);
            Signal originSignal = signalConvert.m_Signal;

            Signal signal = originSignal;
            if (signal == null)
                return;

            LineAgent agent = new LineAgent();
            if (m_Query != null)
            {
                // When a query exists, the agent copies its read count and freeze state; otherwise
                // the agent keeps its own defaults.
                agent.m_nGetSerialDataFromFileCount = m_Query.GetShowSerialReadRealDataMaxCount();
                agent.m_bFreeze = m_Query.IsFreeze();
            }

            // The preview field is replaced on every call, so it refers to the most recently added
            // signal.
            m_DataPreView = new SQLPreview(signalConvert);
            agent.InitTimeSerialInfo(m_DataPreView, signal, true);
            // The same fixed run serial name is given to the agent, the SignalInfo and, further
            // down, the line's Y axis condition, so all of them refer to one run.
            agent.m_strYRunSerialNumber = info.RunSerialNumber = "OnLineRunSerialNumber";
            agent.m_YSignal = signal;
            agent.m_bBufferRead = true;

            AddLineInfo addLineInfo;
            if (!agent.GetLineCondition(out addLineInfo))
                return;

            addLineInfo.origin.m_YAxisDataCondition.m_strRunSerialNumber = "OnLineRunSerialNumber";
            // Commands go to the chat in this order: the X axis calculation is set to absolute
            // time, then command 178 with false, then the line itself, then command 183 with true.
            ExtFun.SendCmd(m_Chat, 105, CAL_TYPE_X.CAL_TYPE_X_TIME_ABSOLUTE, null);
            ExtFun.SendCmd(m_Chat, 178, false, null);
            ExtFun.SendCmd(m_Chat, 3, addLineInfo, null);
            ExtFun.SendCmd(m_Chat, 183, true, null);
        }

        /// <summary>
        /// Builds line conditions for every signal first and sends them together in one command. An
        /// empty list or a missing query sends nothing. A null signal or a failed condition on any
        /// item returns before any command is sent, so none of the list's lines are added.
        /// </summary>
        public void AddSelectLineList(List<SignalConvert> signalConvertList)
        {
            List<AddLineInfo> lstLineInfo = new List<AddLineInfo>();
            if (m_SignalQuery == null)
                return;

            if (signalConvertList.Count == 0)
                return;
            foreach (var item in signalConvertList)
            {
                SignalInfo info = new SignalInfo(item.m_Signal);
                Signal originSignal = item.m_Signal;

                Signal signal = originSignal;
                if (signal == null)
                    return;

                LineAgent agent = new LineAgent();
                if (m_Query != null)
                {
                    agent.m_nGetSerialDataFromFileCount = m_Query.GetShowSerialReadRealDataMaxCount();
                    agent.m_bFreeze = m_Query.IsFreeze();
                }

                m_DataPreView = new SQLPreview(item);
                agent.InitTimeSerialInfo(m_DataPreView, signal, true);
                agent.m_strYRunSerialNumber = info.RunSerialNumber = "OnLineRunSerialNumber";
                agent.m_YSignal = signal;
                agent.m_bBufferRead = true;

                AddLineInfo addLineInfo;
                if (!agent.GetLineCondition(out addLineInfo))
                    return;

                addLineInfo.origin.m_YAxisDataCondition.m_strRunSerialNumber = "OnLineRunSerialNumber";
                lstLineInfo.Add(addLineInfo);
            }
            // Unlike the single-line path, the batch is sent before the absolute-time X axis
            // command, and the scale is reset to the default at the end.
            ExtFun.SendCmd(m_Chat, 178, false, null);
            ExtFun.SendCmd(m_Chat, 180, lstLineInfo, null);
            ExtFun.SendCmd(m_Chat, 105, CAL_TYPE_X.CAL_TYPE_X_TIME_ABSOLUTE, null);
            ExtFun.SendCmd(m_Chat, 183, true, null);
            ExtFun.SendCmd(m_Chat, 111, SCALE_TYPE.SCALE_TYPE_DEFAULT, null);
        }

        public void RemoveSelectLine(int index)
        {
            // The index is passed straight to the chat; its range is checked, if at all, by the
            // chat.
            ExtFun.SendCmd(m_Chat, 4, index, null);
        }

        /// <summary>
        /// Lines are identified for removal by a SignalInfo built from each convert's signal, all
        /// sent in one command.
        /// </summary>
        public void RemoveSelectLineList(List<SignalConvert> signalConvertList)
        {
            List<SignalInfo> lstSignal = new List<SignalInfo>();
            foreach (var item in signalConvertList)
            {
                SignalInfo info = new SignalInfo(item.m_Signal);
                lstSignal.Add(info);
            }
            ExtFun.SendCmd(m_Chat, 169, lstSignal, null);
        }

        public void RemoveAll()
        {
            // Sends the clear command with no argument.
            ExtFun.SendCmd(m_Chat, 170, null, null);
        }

        protected override void BaseControl_Paint(object sender, PaintEventArgs e)
        {
            base.BaseControl_Paint(sender, e);
        }

        /// <summary>
        /// 关闭通道图
        /// </summary>
        public override void CloseChat()
        {
            // The base chart is closed before the event detach runs.
            base.CloseChat();
            DelEvent();
        }

        private void DelEvent()
        {       

        }

        /// <summary>
        /// The data types are stored as one comma-wrapped string. For types 1 and 3 this gives
        /// ",1,3,", and with no types it is just ",".
        /// </summary>
        public override void SaveLayOut(XmlElement element, int containerHeight, int containerWidth, ReplaceOnlineSignalInfo replaceInfo)
        {
            base.SaveLayOut(element, containerHeight, containerWidth, replaceInfo);
            string datatype = "";
            if (m_SqlView == null)
                return;
            foreach (var item in m_SqlView.GetDataType())
            {
                datatype += "," + item.ToString();
            }

            datatype += ",";
            ObdeVio.ExtFun.AddChild(element, XML_DATATYPE, datatype);
            ObdeVio.ExtFun.AddChild(element, XML_TRENDTYPE, m_SqlView.GetTrendType());
            ObdeVio.ExtFun.AddChild(element, XML_DIRECT, m_SqlView.GetDirect());
            ObdeVio.ExtFun.AddChild(element, XML_ORDER, m_SqlView.GetOrder());
            ObdeVio.ExtFun.AddChild(element, XML_SELECTSIGNALS, m_SqlView.GetSelectedSignalList());
            ObdeVio.ExtFun.AddChild(element, XML_STARTDATETIME, m_SqlView.GetStartDateTime());
            ObdeVio.ExtFun.AddChild(element, XML_ENDDATETIME, m_SqlView.GetEndDateTime());
            ObdeVio.ExtFun.AddChild(element, XML_ISSELECTALL, m_SqlView.GetIsSelectAll());
        }

        /// <summary>
        /// Restores the settings written by SaveLayOut into the SQL view. The base result is
        /// returned whatever the SQL values hold.
        /// </summary>
        public override bool LoadLayOut(XmlNode node, int containerHeight, int containerWidth)
        {
            bool bResult = base.LoadLayOut(node, containerHeight, containerWidth);
            string datatype = "";
            string trendType = "";
            string selectSignals = "";
            string direct = "";
            string order = "";
            string starttime = "";
            string endtime = "";
            string isselectall = "";
            // A missing element leaves its variable as an empty string, and that empty string is
            // still passed to the matching setter below.
            ObdeVio.ExtFun.GetValue(node, XML_DATATYPE, ref datatype);
            ObdeVio.ExtFun.GetValue(node, XML_TRENDTYPE, ref trendType);
            ObdeVio.ExtFun.GetValue(node, XML_DIRECT, ref direct);
            ObdeVio.ExtFun.GetValue(node, XML_ORDER, ref order);
            ObdeVio.ExtFun.GetValue(node, XML_SELECTSIGNALS, ref selectSignals);
            ObdeVio.ExtFun.GetValue(node, XML_STARTDATETIME, ref starttime);
            ObdeVio.ExtFun.GetValue(node, XML_ENDDATETIME, ref endtime);
            ObdeVio.ExtFun.GetValue(node, XML_ISSELECTALL, ref isselectall);

            m_SqlView.SetTrendType(trendType);
            m_SqlView.SetDataType(datatype);
            m_SqlView.SetSelectSignalsString(selectSignals);
            m_SqlView.SetDirect(direct);
            m_SqlView.SetOrder(order);
            // IsSelectAll is applied only when it holds an integer; a missing or non-numeric value
            // leaves the view's current setting as it is.
            int isSelectAllValue;
            if (int.TryParse(isselectall, out isSelectAllValue))
                m_SqlView.SetIsSelectAll(isSelectAllValue);

            // One DateTime variable is reused for both ends. Each end is set only when its text is
            // non-empty and parses, so a bad start date does not block a good end date.
            DateTime setTime = new DateTime();
            if (!string.IsNullOrEmpty(starttime) && DateTime.TryParse(starttime, out setTime))
            {
                m_SqlView.SetStartDateTime(setTime);
            }
            if (!string.IsNullOrEmpty(endtime) && DateTime.TryParse(endtime, out setTime))
            {
                m_SqlView.SetEndDateTime(setTime);
            }
            return bResult;
        }

        private void UnRegisSourceSignal(Signal signal)
        {

        }

        /// <summary>
        /// After base initialization, a new context menu replaces the view menu, with cursor items
        /// added. The export item appears only when export is supported and the control runs in
        /// Word or analysis mode.
        /// </summary>
        protected override void InitPopMenu()
        {
            base.InitPopMenu();

            //带参数初始化右键菜单
            ContextMenuStrip tempMenu = new ContextMenuStrip();
            tempMenu.Opening += Menu_Opening;
            m_ViewPopMenu = tempMenu;
            SetMenuForCursorType(10003, "10300,10301,10302");
            if (GetIsSupportExport())
            {
                if (m_IsRunInWord || m_IsAnalysis)
                    SetMenuForExport(10005, "10505", ToBmpInWord);
            }
        }
    }
}
