/*
 * Hosts a set of Campbell charts, one per signal, inside the parent CampbellControl's table panel,
 * and keeps their speed range, order limit, order offset, cycle multiple and manual settings in
 * step. Charts are added through the ADD_CHART command or layout loading, both of which go through
 * AddController. They are removed through DEL_CHART or the signal's delete and close events, which
 * go through DeleteController. The setting fields are defaults that ChangeParam copies into each
 * new chart, and the setters also push them to every existing chart. Layouts are saved as one XML
 * element per chart and reloaded by looking signals up by serial number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Display;
using System.Drawing;
using Algorithm;
using System.Xml;
using System.Windows.Forms;
using ObdeVio;

namespace ViewControl
{
    class CampbellChatView : Chat
    {
        /// <summary>
        /// Charts currently shown. Entries are matched by signal serial number, so AddController
        /// ignores a signal whose chart is already present.
        /// </summary>
        List<CampbellChat> lstConteols = new List<CampbellChat>();

        int lineCount = 128; // 一行同时取得的最小值
        int maxLineCount = 256; // 一行同时取得的最大值
        int yDotLen = 2;// 2个点一个线长
        /// <summary>
        /// Upper speed bound copied into charts. It is replaced by the ORDER_ENDCANV parameter when
        /// a signal's sample parameters change, and by the stored value in LoadLayOut.
        /// </summary>
        int upSpeedValue = 3000;   //上极限值
        int lowSpeedValue = 100;   //下极限值

        /// <summary>
        /// Order limit copied into charts. It is replaced by ORDER_UPLIMIT on a sample-parameter
        /// change and by the stored value in LoadLayOut.
        /// </summary>
        int upOrderLimit = 8;       //阶次上限

        /// <summary>
        /// XML element names shared by SaveLayOut and LoadLayOut. Changing one renames it for both
        /// writing and reading, so layouts saved earlier would no longer match it.
        /// </summary>
        const String SignalInfos = "SignalInfos";
        const String SignalInfo = "SignalInfo";
        const String SignalName = "SignalName";
        const String SignalType = "SignalType";
        const String SignalSerialNum = "SignalSerialNum";
        const String RunSerialNum = "RunSerialNum";

        /// <summary>
        /// Parameter element names written per chart by SaveLayOut and read back in the same set by
        /// LoadLayOut.
        /// </summary>
        const String StrUpSpeedValue = "UpSpeedValue";
        const String StrUpOrderLimit = "UpOrderLimit";
        const String StrOrderOffset = "OrderOffset";
        const String StrManualUpSpeedValue = "ManualUpSpeedValue";
        const String StrManualLowSpeedValue = "ManualLowSpeedValue";
        const String StrManualUpOrderLimit = "ManualUpOrderLimit";
        const String PosAfter = "PosAfter";
        const String StrLowSpeedValue = "LowSpeedValue";
        const String StrCycleMultiple = "CycleMultiple";
        const String StrManualOrderRate = "ManualOrderRate";

        /// <summary>
        /// Holds the reciprocal of the signal's ORDER_RESOLUTION. For example, a resolution of 4
        /// gives 0.25. LoadLayOut reads the stored value as it is, already inverted.
        /// </summary>
        float orderOffset = 1;//偏移量   
        float manualOrderRate = 1;

        /// <summary>
        /// ADD_CHART seeds manualUpSpeedValue and manualUpOrderLimit from the added signal.
        /// manualLowSpeedValue starts at 0 and changes only through SetManualLowSpeed or
        /// LoadLayOut.
        /// </summary>
        private int manualUpSpeedValue = 3000;
        private int manualLowSpeedValue;
        private int manualUpOrderLimit = 8;       //阶次上限

        float m_cycleMultiple = 1.0f;//周倍比

        /// <summary>
        /// Anchor position from the last AnchorPoint command or a loaded layout. It is passed to
        /// every chart in SetPreviewInfo and written into each saved chart element, so after
        /// loading, the last element's value is the one kept.
        /// </summary>
        private double m_nPosAfter;

        /// <summary>
        /// Raised at the end of signal_EventSampleParamChanged, after the order offset has been
        /// recomputed.
        /// </summary>
        public event Action ManualRateEvent;

        /// <summary>
        /// Adds or removes the chart's control in the parent's current panel, then picks a grid
        /// from the new control count. More than two controls gives a 2x2 grid at 50% per row and
        /// column. Exactly two gives one row with two 50% columns. Fewer gives a single 100% cell.
        /// Nothing happens when the parent is not a CampbellControl.
        /// </summary>
        private void ResetRows(CampbellChat chat, bool isAdded)
        {
            var parent = m_Parent as CampbellControl;
            if (parent != null)
            {
                parent.RefreshParamPanel();
                TableLayoutPanel panel = parent.GetCurrentPanel();
                if (isAdded)
                    panel.Controls.Add(chat.CurrentChart);
                else
                    panel.Controls.Remove(chat.CurrentChart);

                // The count is taken after the add or remove. Example: adding a third chart raises
                // Count to 3 and switches to two rows, and removing one drops back to a single row
                // of two columns.
                if (panel.Controls.Count > 2)
                {
                    panel.ColumnCount = 2;
                    panel.ColumnStyles.Clear();
                    panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100 / 2));
                    panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100 / 2));
                    panel.RowCount = 2;
                    panel.RowStyles.Clear();
                    panel.RowStyles.Add(new RowStyle(SizeType.Percent, 100 / 2));
                    panel.RowStyles.Add(new RowStyle(SizeType.Percent, 100 / 2));
                }
                else if (panel.Controls.Count == 2)
                {
                    panel.RowCount = 1;
                    panel.RowStyles.Clear();
                    panel.RowStyles.Add(new RowStyle(SizeType.Percent, 100 / 1));
                    panel.ColumnCount = 2;
                    panel.ColumnStyles.Clear();
                    panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100 / 2));
                    panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100 / 2));
                }
                else
                {
                    panel.RowCount = 1;
                    panel.RowStyles.Clear();
                    panel.RowStyles.Add(new RowStyle(SizeType.Percent, 100 / 1));
                    panel.RowStyles.Clear();
                    panel.ColumnCount = 1;
                    panel.ColumnStyles.Clear();
                    panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100 / 1));
                }
            }
        }

        /// <summary>
        /// Steps run in order: parameters and input forwarding are set up, the control is placed in
        /// the panel, the chart subscribes to the signal, and only then does it join lstConteols.
        /// </summary>
        private void AddController(Algorithm.Signal signal, string runSerial)
        {
            var chat = FindChatControl(signal);
            if (chat != null)
                return;
            chat = new CampbellChat(signal, runSerial, GetPreviewInfo());
            ChangeParam(chat);
            ResetRows(chat, true);
            AddEvent(signal);
            lstConteols.Add(chat);
        }
        
        /// <summary>
        /// Copies the current shared settings and style into a new chart and hooks its mouse and
        /// key events. It runs once per chart from AddController, so each event is forwarded once.
        /// </summary>
        private void ChangeParam(CampbellChat chat)
        {
            chat.UpSpeedValue = upSpeedValue;
            chat.LowSpeedValue = lowSpeedValue;
            chat.OrderUpLimit = upOrderLimit;
            chat.OrderOffset = orderOffset;
            chat.ManualOrderRate = manualOrderRate;
            chat.ManualUpSpeedValue = manualUpSpeedValue;
            chat.ManualLowSpeedValue = manualLowSpeedValue;
            chat.ManualOrderUpLimit = manualUpOrderLimit;
            chat.CycleMultiple = m_cycleMultiple;
            chat.SetStyle(m_CurrentStyle);
            chat.CurrentChart.MouseDownEvent += new Action<MouseEventArgs>(CurrentChart_MouseDownEvent);
            chat.CurrentChart.MouseMoveEvent += new Action<MouseEventArgs>(CurrentChart_MouseMoveEvent);
            chat.CurrentChart.MouseUpEvent += new Action<MouseEventArgs>(CurrentChart_MouseUpEvent);
            chat.CurrentChart.KeyDownEvent += new Action<KeyEventArgs>(CurrentChart_KeyDownEvent);
            chat.SetDesigner((m_Parent as CampbellControl).IsDesign());
        }

        /// <summary>
        /// This and the three mouse handlers below relay chart input to the parent CampbellControl,
        /// so the host receives input from whichever chart raised it.
        /// </summary>
        private void CurrentChart_KeyDownEvent(KeyEventArgs obj)
        {
            if (m_Parent != null)
                (m_Parent as CampbellControl).FireKeyDownEvent(obj);
        }

        private void CurrentChart_MouseUpEvent(MouseEventArgs args)
        {
            if (m_Parent != null)
                (m_Parent as CampbellControl).FireMouseUpEvent(args);
        }

        private void CurrentChart_MouseMoveEvent(MouseEventArgs args)
        {
            if (m_Parent != null)
                (m_Parent as CampbellControl).FireMouseMoveEvent(args);
        }

        private void CurrentChart_MouseDownEvent(MouseEventArgs args)
        {
            if (m_Parent != null)
                (m_Parent as CampbellControl).FireMouseDownEvent(args);
        }
        /// <summary>
        /// Both EventDelSignal and EventSignalClosed route to signal_EventDelSignal, so either one
        /// removes the signal's chart.
        /// </summary>
        private void AddEvent(Algorithm.Signal signal)
        {
            if (signal != null)
            {
                signal.EventDataChanged += new EventHandler<DataChangedEventArgs>(UpdateDataSource);
                signal.EventDelSignal += new EventHandler<Algorithm.SignalEventArgs>(signal_EventDelSignal);
                signal.EventSignalClosed += new EventHandler<Algorithm.SignalEventArgs>(signal_EventDelSignal);
                signal.EventSampleParamChanged += new EventHandler<SignalEventArgs>(signal_EventSampleParamChanged);
            }
        }

        /// <summary>
        /// Unsubscribing with newly built delegates works because delegates for the same method and
        /// target compare equal, so this undoes AddEvent.
        /// </summary>
        private void DelEvent(Algorithm.Signal signal)
        {
            if (signal != null)
            {
                signal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(UpdateDataSource);
                signal.EventDelSignal -= new EventHandler<Algorithm.SignalEventArgs>(signal_EventDelSignal);
                signal.EventSignalClosed -= new EventHandler<Algorithm.SignalEventArgs>(signal_EventDelSignal);
                signal.EventSampleParamChanged -= new EventHandler<SignalEventArgs>(signal_EventSampleParamChanged);
            }
        }

        /// <summary>
        /// Reads the changed signal's order parameters and applies each one that differs from the
        /// current shared value. Each setter resets every chart's data, not only the sending
        /// signal's chart. The values are unboxed straight to int, so they must arrive as boxed
        /// ints.
        /// </summary>
        private void signal_EventSampleParamChanged(object sender, SignalEventArgs e)
        {
            Signal signal = e.datachangesignal;
            Object value = null;
            signal.GetParamValue("ORDER_UPLIMIT", null, out value);
            if (upOrderLimit != (int)value)
                SetUpOrderLimit((int)value);
            signal.GetParamValue("ORDER_ENDCANV", null, out value);
            if (upSpeedValue != (int)value)
                SetUpSpeedValue((int)value);
            signal.GetParamValue("ORDER_STARTCANV", null, out value);
            if (lowSpeedValue != (int)value)
                SetLowSpeedValue((int)value);

            // Example: ORDER_RESOLUTION 2 gives an orderOffset of 0.5. The division is done in
            // float because orderOffset is a float.
            signal.GetParamValue("ORDER_RESOLUTION", null, out value);
            orderOffset = (int)value;
            orderOffset = 1 / orderOffset;
            ManualRateEvent();
        }

        /// <summary>
        /// A chart is matched only when the changed signal also reports IsBlcokSerial; any other
        /// change is ignored. The matched chart refetches its order data, and m_bRefresChat is then
        /// set.
        /// </summary>
        private void UpdateDataSource(object sender, DataChangedEventArgs e)
        {
            Signal signal = e.datachangesignal;
            CampbellChat chat = lstConteols.Find((F) =>
            {
                return ((F.SerialNumber == signal.GetSerialNumber()) && signal.IsBlcokSerial());
            });
            if (chat == null)
                return;
            chat.GetOrderDatas();

            m_bRefresChat = true;
        }

        private void signal_EventDelSignal(object sender, Algorithm.SignalEventArgs e)
        {
            DeleteController(e.datachangesignal);
        }

        /// <summary>
        /// Reverses AddController: the chart leaves the list and the panel, its signal events are
        /// dropped, and it is disposed. A signal without a chart is ignored.
        /// </summary>
        private void DeleteController(Algorithm.Signal signal)
        {
            var chat = FindChatControl(signal);
            if (chat != null)
            {
                lstConteols.Remove(chat);
                ResetRows(chat, false);
                DelEvent(signal);
                chat.Dispose();
            }
            chat = null;
        }

        /// <summary>
        /// Returns the first chart whose SerialNumber equals the signal's, or null if there is
        /// none.
        /// </summary>
        private CampbellChat FindChatControl(Algorithm.Signal signal)
        {
            return lstConteols.Find((F) => { return F.SerialNumber == signal.GetSerialNumber(); });
        }
        /// <summary>
        /// Returns null when there is no parent.
        /// </summary>
        private PreviewInfo GetPreviewInfo()
        {
            PreviewInfo info = null;
            if (m_Parent != null)
                info = (m_Parent as CampbellControl).GetPreviewInfo();
            return info;
        }

        /// <summary>
        /// Pushes the preview info, the parent's playback flag and the anchor position to every
        /// chart. It runs from EndSample in analysis mode, from AnchorPoint during playback, and
        /// after a layout loads.
        /// </summary>
        public void SetPreviewInfo()
        {
            PreviewInfo info = GetPreviewInfo();
            var parent = m_Parent as CampbellControl;
            foreach (var c in lstConteols)
                c.ChangeTimeArea(info, parent.IsPlayback(), m_nPosAfter);
        }

        private void RefreshControl()
        {
            if (m_Parent != null)
                m_Parent.Invalidate();
        }

        #region override method
        /// <summary>
        /// Clears each chart's data before a new sample, then invalidates the parent so the empty
        /// charts are drawn.
        /// </summary>
        public override bool PrepareSample(Algorithm.Sample_Info sampleinfo)
        {
            foreach (var chat in lstConteols)
            {
                chat.ResetChatData();
            }

            RefreshControl();

            return true;
        }
        /// <summary>
        /// 预览时候设置预览结果
        /// </summary>
        /// <returns></returns>
        public override bool EndSample()
        {
            // Only analysis charts push preview info here; the base EndSample runs in every case.
            if (m_isAnalysisChat)
            {
                SetPreviewInfo();
            }
            return base.EndSample();
        }
        
        /// <summary>
        /// Only fills the panel background. The charts are separate controls that draw themselves.
        /// </summary>
        public override void DrawAllLine(System.Drawing.Graphics graph)
        {
            graph.Clear(m_CurrentStyle.ClrChartPanel);
        }

        public void SetDesigner(bool bDesign)
        {
            for (int loop = 0; loop < lstConteols.Count; loop++)
            {
                lstConteols[loop].SetDesigner(bDesign);
            }
        }

        /// <summary>
        /// Returns true for AnchorPoint and for DEL_CHART when the command carries a signal.
        /// ADD_CHART and unknown IDs return false.
        /// </summary>
        public override bool ReceiveOperateID(Display.Command cmd)
        {
            bool bFire = false;
            switch (cmd.m_OperateID)
            {
                case (int)WaveGraphOperateType.AnchorPoint:
                    {
                        bFire = true;
                        AnchorPointEventArgs args = cmd.m_wParam as AnchorPointEventArgs;
                        // The anchor is stored in every case, but chart time areas are refreshed
                        // only during playback.
                        m_nPosAfter = args.m_pos;
                        args = null;

                        var parent = m_Parent as CampbellControl;
                        if (parent.IsPlayback())
                        {
                            SetPreviewInfo();
                        }
                    }
                    break;
                case (int)WaveGraphOperateType.ADD_CHART:
                    {
                        // A chart is added only while fewer than four exist, and only when wParam
                        // is a signal and lParam is the run serial string.
                        if (lstConteols.Count < 4 && cmd.m_wParam is Algorithm.Signal && cmd.m_lParam is string)
                        {
                            Algorithm.Signal signal = cmd.m_wParam as Algorithm.Signal;
                            // These parameters are stored before AddController, so ChangeParam
                            // copies the new signal's values into its chart.
                            object value = null;
                            signal.GetParamValue("ORDER_UPLIMIT", null, out value);
                            manualUpOrderLimit = (int)value;
                            signal.GetParamValue("ORDER_ENDCANV", null, out value);
                            manualUpSpeedValue = (int)value;
                            signal.GetParamValue("ORDER_RESOLUTION", null, out value);
                            orderOffset = (int)value;
                            orderOffset = 1 / orderOffset;
                            AddController(signal, cmd.m_lParam as string);
                        }
                    }
                    break;
                case (int)WaveGraphOperateType.DEL_CHART:
                    {
                        if (cmd.m_wParam is Algorithm.Signal)
                        {
                            bFire = true;
                            DeleteController(cmd.m_wParam as Algorithm.Signal);
                        }
                    }
                    break;
            }
            return bFire;
        }
        
        /// <summary>
        /// The base close runs first, then each chart is unsubscribed from its signal and disposed.
        /// </summary>
        public override void CloseChat()
        {
            base.CloseChat();
            foreach (var c in lstConteols)
            {
                DelEvent(c.ChatSignal);
                c.Dispose();
            }
        }
        
        /// <summary>
        /// Only GET_CHAT_SIGNALS fills wParam, with one SignalInfo per chart carrying that chart's
        /// run serial number. Every ID returns true.
        /// </summary>
        public override bool Query(Display.QueryCommand cmd)
        {
            switch (cmd.m_OperateID)
            {
                case (int)WaveGraphOperateType.GET_CHAT_SIGNALS:
                    {
                        List<Algorithm.SignalInfo> sis = new List<Algorithm.SignalInfo>();
                        lstConteols.ForEach(F => 
                            sis.Add(new Algorithm.SignalInfo(F.ChatSignal) { RunSerialNumber = F.RunSerialNumber }));
                        cmd.m_wParam = sis;
                    }
                    break;
            }
            return true;
        }
        #endregion

        #region loadSave
        /// <summary>
        /// 保存布局
        /// </summary>
        /// <param name="node"></param>
        /// <param name="replaceInfo"></param>
        /// <param name="bWordSave">true为保存波形图功能的布局, false为主程序保存布局</param>
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            if (lstConteols == null)
                return;

            // Writes one SignalInfo element per chart under a single SignalInfos element.
            // Parameters come from each chart, while PosAfter is the shared anchor, written into
            // every element.
            CampbellControl parent = m_Parent as CampbellControl;
            XmlElement xmlSignalInfos = node.OwnerDocument.CreateElement(SignalInfos);
            foreach (var c in lstConteols)
            {
                XmlElement xmlSignalInfo = node.OwnerDocument.CreateElement(SignalInfo);
                ObdeVio.ExtFun.AddChild(xmlSignalInfo, PosAfter, m_nPosAfter);
                ObdeVio.ExtFun.AddChild(xmlSignalInfo, SignalType, c.ChatSignal.GetSignalType());
                Algorithm.Signal signal = c.ChatSignal;
                string signalNum = "";
                string runSerialNum = "";
                if (signal.IsRealTime())
                {//实时信号保存他关联信号序列号
                    // A real-time signal with no associated signal writes an empty serial number,
                    // which LoadLayOut later passes to FindSignal.
                    if (signal != null && signal.AssicateSignal != null)
                        signalNum = signal.AssicateSignal.GetSerialNumber();
                }
                else
                    signalNum = signal.GetSerialNumber();
                // The run serial written here comes from the parent, so it is the same for every
                // chart in the layout.
                runSerialNum = parent.GetRunSerialNumber();

                ObdeVio.ExtFun.AddChild(xmlSignalInfo, SignalSerialNum, signalNum);
                ObdeVio.ExtFun.AddChild(xmlSignalInfo, RunSerialNum, runSerialNum);

                ObdeVio.ExtFun.AddChild(xmlSignalInfo, StrUpSpeedValue, c.UpSpeedValue);
                ObdeVio.ExtFun.AddChild(xmlSignalInfo, StrLowSpeedValue, c.LowSpeedValue);
                ObdeVio.ExtFun.AddChild(xmlSignalInfo, StrUpOrderLimit, c.OrderUpLimit);
                ObdeVio.ExtFun.AddChild(xmlSignalInfo, StrOrderOffset, c.OrderOffset);
                ObdeVio.ExtFun.AddChild(xmlSignalInfo, StrManualUpSpeedValue, c.ManualUpSpeedValue);
                ObdeVio.ExtFun.AddChild(xmlSignalInfo, StrManualLowSpeedValue, c.ManualLowSpeedValue);
                ObdeVio.ExtFun.AddChild(xmlSignalInfo, StrManualUpOrderLimit, c.ManualOrderUpLimit);

                ObdeVio.ExtFun.AddChild(xmlSignalInfo, StrCycleMultiple, c.CycleMultiple);
                ObdeVio.ExtFun.AddChild(xmlSignalInfo, StrManualOrderRate, c.ManualOrderRate);
                xmlSignalInfos.AppendChild(xmlSignalInfo);
            }
            node.AppendChild(xmlSignalInfos);
        }

        /// <summary>
        /// 加载布局
        /// </summary>
        /// <param name="node"></param>
        public override void LoadLayOut(XmlNode node, IFindSignal findsignal = null, ISignalInfoQuery query = null)
        {
            lstConteols.Clear();
            XmlNode xmlSignalInfos = node.SelectSingleNode(SignalInfos);
            if (xmlSignalInfos != null)
            {
                XmlNodeList xmlSignalInfoList = xmlSignalInfos.SelectNodes(SignalInfo);
                if (xmlSignalInfoList != null && xmlSignalInfoList.Count > 0)
                {
                    for (int index = 0; index < xmlSignalInfoList.Count; ++index)
                    {
                        XmlNode xmlSignalInfo = xmlSignalInfoList[index];
                        ObdeVio.ExtFun.GetValue(xmlSignalInfo, PosAfter, ref m_nPosAfter);

                        string signalName = "";
                        string signalSerialNum = "";
                        string runSerialNum = "";
                        int signalType = 0;
                        ObdeVio.ExtFun.GetValue(xmlSignalInfo, SignalType, ref signalType);
                        ObdeVio.ExtFun.GetValue(xmlSignalInfo, SignalSerialNum, ref signalSerialNum);
                        ObdeVio.ExtFun.GetValue(xmlSignalInfo, RunSerialNum, ref runSerialNum);

                        // Each element overwrites the shared settings before its signal is looked
                        // up, so AddController copies that element's values into its chart. After
                        // the loop, the shared fields hold the last element's values.
                        ObdeVio.ExtFun.GetValue(xmlSignalInfo, StrUpSpeedValue, ref upSpeedValue);
                        ObdeVio.ExtFun.GetValue(xmlSignalInfo, StrLowSpeedValue, ref lowSpeedValue);
                        ObdeVio.ExtFun.GetValue(xmlSignalInfo, StrUpOrderLimit, ref upOrderLimit);
                        ObdeVio.ExtFun.GetValue(xmlSignalInfo, StrOrderOffset, ref orderOffset);
                        ObdeVio.ExtFun.GetValue(xmlSignalInfo, StrManualUpSpeedValue, ref manualUpSpeedValue);
                        ObdeVio.ExtFun.GetValue(xmlSignalInfo, StrManualLowSpeedValue, ref manualLowSpeedValue);
                        ObdeVio.ExtFun.GetValue(xmlSignalInfo, StrManualUpOrderLimit, ref manualUpOrderLimit);

                        ObdeVio.ExtFun.GetValue(xmlSignalInfo, StrCycleMultiple, ref m_cycleMultiple);
                        ObdeVio.ExtFun.GetValue(xmlSignalInfo, StrManualOrderRate, ref manualOrderRate);
                        // signalName stays empty, so lookup depends on the serial number and type.
                        // A signal that is not found is skipped, and its settings are still left
                        // in the shared fields.
                        Algorithm.Signal signal = findsignal.FindSignal(signalSerialNum, signalType, signalName);
                        if (signal != null)
                        {
                            AddController(signal, runSerialNum);
                        }
                    }

                    // Runs once, after every found chart has been added, and only when at least
                    // one element exists.
                    SetPreviewInfo();
                }
            }
        }
        #endregion

        #region Word
        /// <summary>
        /// 工况波形图存储
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public override bool SaveWordData(string strPath)
        {
            // Returns false without using strPath; LoadWordData below does the same.
            return false;
        }
        /// <summary>
        ///  工况波形图读取
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public override bool LoadWordData(string strPath)
        {
            return false;
        }
        #endregion

        #region  Mouse Message
        /// <summary>
        /// Every mouse and key override in this region returns false without acting. Chart input
        /// reaches the host through the handlers wired in ChangeParam.
        /// </summary>
        public override bool LButtonDown(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonDown(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonDblClk(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool MouseMove(Point point, IntPtr pWnd)
        {
            return false;
        }
        public override bool MouseWheel(long detal, IntPtr pWnd)
        {
            return false;
        }
        public override bool LButtonUp(Point point, IntPtr pWnd)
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
        #endregion

        /// <summary>
        /// Applies the current style's panel colour to the parent background and the current style
        /// to every chart.
        /// </summary>
        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();
            CampbellControl parent = m_Parent as CampbellControl;
            if (parent != null)
            {
                Color backClr = m_CurrentStyle.ClrChartPanel;
                parent.SetBackGround(backClr);
            }
            foreach (var c in lstConteols)
            {
                c.SetStyle(m_CurrentStyle);
            }
        }

        #region control common interface
        public int GetUpSpeedValue()
        {
            return upSpeedValue;
        }

        public int GetUpOrderLimit()
        {
            return upOrderLimit;
        }

        /// <summary>
        /// Stores the value as the default for new charts, writes it to every existing chart,
        /// resets each chart's data, then invalidates the parent.
        /// </summary>
        public void SetUpSpeedValue(int upspeed)
        {
            upSpeedValue = upspeed;
            foreach (var c in lstConteols)
            {
                c.UpSpeedValue = upspeed;
                c.ResetChatData();
            }
            RefreshControl();
        }

        /// <summary>
        /// Same pattern as SetUpSpeedValue, for the order limit.
        /// </summary>
        public void SetUpOrderLimit(int value)
        {
            upOrderLimit = value;
            foreach (var c in lstConteols)
            {
                c.OrderUpLimit = value;
                c.ResetChatData();
            }
            RefreshControl();
        }

        public int GetLowSpeedValue()
        {
            return lowSpeedValue;
        }
        /// <summary>
        /// 设置下限转速
        /// </summary>
        /// <param name="value">下限转速</param>
        public void SetLowSpeedValue(int value)
        {
            // Same pattern again; the reset makes each chart rebuild its data for the new lower
            // bound.
            lowSpeedValue = value;
            foreach (var c in lstConteols)
            {
                c.LowSpeedValue = value;
                c.ResetChatData();
            }
            RefreshControl();
        }

        /// <summary>
        /// Unlike the order-limit setters, the manual speed setters do not reset chart data; they
        /// only store the value and repaint.
        /// </summary>
        public void SetManualUpSpeed(int upspeed)
        {
            manualUpSpeedValue = upspeed;
            foreach (var c in lstConteols)
            {
                c.ManualUpSpeedValue = upspeed;
            }
            RefreshControl();
        }

        public void SetManualLowSpeed(int upspeed)
        {
            manualLowSpeedValue = upspeed;
            foreach (var c in lstConteols)
            {
                c.ManualLowSpeedValue = upspeed;
            }
            RefreshControl();
        }

        /// <summary>
        /// The manual order limit does reset each chart's data, like the automatic limits.
        /// </summary>
        public void SetManualUpOrderLimit(int value)
        {
            manualUpOrderLimit = value;
            foreach (var c in lstConteols)
            {
                c.ManualOrderUpLimit = value;
                c.ResetChatData();
            }
            RefreshControl();
        }

        public int GetManualUpSpeedValue()
        {
            return manualUpSpeedValue;
        }

        public int GetManualLowSpeedValue()
        {
            return manualLowSpeedValue;
        }

        public int GetManualUpOrderLimit()
        {
            return manualUpOrderLimit;
        }

        /// <summary>
        /// The cycle multiple is stored and repainted without resetting chart data.
        /// </summary>
        public void SetCycleMultiple(float value)
        {
            m_cycleMultiple = value;
            foreach (var c in lstConteols)
            {
                c.CycleMultiple = value;
            }
            RefreshControl();
        }

        public float GetCycleMultiple()
        {
            return m_cycleMultiple;
        }

        /// <summary>
        /// Changing the manual order rate resets every chart's data.
        /// </summary>
        public void SetManualOrderRate(float value)
        {
            manualOrderRate = value;
            foreach (var c in lstConteols)
            {
                c.ManualOrderRate = value;
                c.ResetChatData();
            }
            RefreshControl();
        }

        public float GetManualOrderRate()
        {
            return manualOrderRate;
        }

        /// <summary>
        /// Returns the reciprocal form, for example 0.25 for a resolution of 4.
        /// </summary>
        public float GetOrderOffset()
        {
            return orderOffset;
        }

        /// <summary>
        /// Both overrides are intentionally empty. The charts manage their own drawing, and
        /// synchronised commands are ignored.
        /// </summary>
        public override void RefreshChat(){}
        public override void SyncReceiveOperateID(Display.Command cmd){}
        #endregion
    }
}
