/*
 * Derives a pair of chained algorithm signals from one selected source signal, plots the derived
 * signal as a line in the hosted chart, and draws yellow upper and lower offset curves over it.
 * The selected source is kept in currentSignal, and stockParam holds the group that creates both
 * algorithms. The stock algorithm reads the source, and the move algorithm reads the stock
 * algorithm's output. The parameter properties, the time area and arrow-key navigation all end in
 * ChangeSelectLine or ResetUserChat, which rebuild or re-prepare that chain. LoadLayOut restores
 * the parameters and then replays the selection through ChangeSelectLine. Save writes the same
 * values back.
 */
using Algorithm;
using Display;
using ObdeVio;

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using System.Xml;

using ProjectChat;

namespace ViewControl
{
    /// <summary>
    /// Communicates with its chart only through ExtFun.SendCmd and ExtFun.QueryCmd. Query results
    /// come back in the shared m_QueyCmd object, so each caller reads m_wParam or m_lParam straight
    /// after its own query.
    /// </summary>
    class StockWaveControl : BaseControl
    {
        /// <summary>
        /// Signature of the callback that LoadLayOut invokes after reading the saved parameters and
        /// before the selection is replayed.
        /// </summary>
        public delegate void Reload();
        public StockControlParam stockParam;
        /// <summary>
        /// The selected source signal, or null when nothing is selected. Painting, Save,
        /// ResetMaxMin and the parameter panel all do nothing while it is null.
        /// </summary>
        private Signal currentSignal;
        public Reload ReloadParam;
        /// <summary>
        /// A result panel that starts hidden and is shown or hidden only by the parameter menu
        /// item. Its visibility is saved and restored with the layout.
        /// </summary>
        private DisplayResultControl stockParamControl;

        public StockWaveControl()
        {
            stockParam = new StockControlParam();
            stockParamControl = new DisplayResultControl();
            stockParamControl.Visible = false;
            Controls.Add(stockParamControl);
        }

        /// <summary>
        /// The parameter panel takes the chart's style and its changes.
        /// </summary>
        public override void SetChat(Chat chat)
        {
            // Subscribes the panel to later style changes, then applies the chart's current style
            // once, so the panel matches before any change event arrives.
            base.SetChat(chat);
            chat.EventSetProjectInfoWindowStyle += new Action<StyleParamter>(stockParamControl.SetStyle);
            stockParamControl.SetStyle(chat.GetSytleParam());
        }

        public override void SetIsDrawTitle(bool isDrawTitle)
        {
            base.SetIsDrawTitle(isDrawTitle);
            stockParamControl.SetIsDrawTitle(isDrawTitle);
        }

        public override string[] GetSelectSignal()
        {
            // A new one-element array is built on every call. Its element stays null when no
            // signal is selected.
            m_SelSignalSerial = new string[1];
            if (currentSignal != null)
            {
                m_SelSignalSerial[0] = currentSignal.GetAttri().m_SerialNumber;
            }
            return m_SelSignalSerial;
        }

        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            bool isSameSignal;
            // Without a signal query no source can be looked up, so the method leaves the
            // selection untouched.
            if (m_SignalQuery == null)
            {
                return;
            }

            isSameSignal = false;
            // Query 0 fills m_QueyCmd. Only a non-empty List<SignalInfo> result takes part in the
            // same-signal test, and any other result leaves isSameSignal false.
            if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, 0, null, null) && m_QueyCmd.m_wParam != null && m_QueyCmd.m_wParam is List<SignalInfo> && (m_QueyCmd.m_wParam as List<SignalInfo>).Count > 0)
            {
                List<SignalInfo> infoList = m_QueyCmd.m_wParam as List<SignalInfo>;

                if (infoList[0].SerialNumber == signainfo.SerialNumber)
                {
                    // During a layout reload the same serial is not treated as a repeat, so the
                    // restored selection is rebuilt instead of switched off.
                    if (!isReload)
                    {
                        isSameSignal = true;
                    }
                }

                // Command 170 is skipped in only one case: arrow-key navigation that lands on the
                // line already shown.
                if (!isUpOrDown || !isSameSignal)
                {
                    ExtFun.SendCmd(m_Chat, 170, null, null);
                }
            }

            // curSignalInfo is updated even when the selection is then cleared. Its
            // RunSerialNumber is what arrow navigation reuses later.
            curSignalInfo = signainfo;
            currentSignal = m_SignalQuery.FindSignal(signainfo.RunSerialNumber, signainfo.SignalType, signainfo.SerialNumber);

            if (isSameSignal)
            {
                if (!isUpOrDown)
                {
                    // Clicking the line already shown toggles it off. The source is dropped and
                    // DelEvent tears down both algorithms. When arrow keys reach the same line,
                    // neither branch runs and no new line is added.
                    currentSignal = null;
                    DelEvent();
                }
            }
            else
            {
                // 创建大盘指标的信号
                Signal stockSignal = InitStockWaveSignal(currentSignal);
                // This also happens when FindSignal found nothing. The early return skips the
                // reset at the end of the method.
                if (stockSignal == null)
                {
                    return;
                }

                LineAgent lineAgent = new LineAgent();
                object pulseWidth = 0;
                if (m_Query != null)
                {
                    // The read count and freeze state come from m_Query only when it exists;
                    // otherwise the agent keeps its own defaults.
                    lineAgent.m_nGetSerialDataFromFileCount = ((IQuery)m_Query).GetShowSerialReadRealDataMaxCount();
                    lineAgent.m_bFreeze = ((IQuery)m_Query).IsFreeze();
                }
                // GetParamValue must box a float here, because the unboxing cast below throws for
                // any other boxed type.
                stockSignal.GetParamValue("PluaseWidth", null, out pulseWidth);
                // The X extent is pulseWidth × 2.4 / 1000; a width of 50 gives 0.12. ResetMaxMin
                // and CalScreenPoint use the same formula, so the line, the range and the offset
                // curves line up.
                lineAgent.setPositionInfo(m_IsAnalysis, 0, 0.0, (float)pulseWidth * 2.4 / 1000, 0.0);
                lineAgent.m_strYRunSerialNumber = signainfo.RunSerialNumber;
                lineAgent.m_YSignal = stockSignal;

                AddLineInfo lineInfo;
                if (!lineAgent.GetLineCondition(out lineInfo))
                {
                    return;
                }

                // This is the same literal that InitStockWaveSignal finally sets as the derived
                // signal's serial number.
                lineInfo.origin.m_YAxisDataCondition.m_strRunSerialNumber = "OnLineRunSerialNumber";    // 大盘指标
                lineInfo.condition.m_bShowXZoomEdit = false;
                ExtFun.SendCmd(m_Chat, 3, lineInfo, null);
            }

            // Analysis charts get the full re-preparation, including a replay of the cached time
            // area. Other charts only have their range reset.
            if (m_Chat.m_isAnalysisChat)
            {
                ResetUserChat();
            }
            else
            {
                ResetMaxMin();
            }
        }

        /// <summary>
        /// These four fields cache the last PreviewInfo. ResetUserChat replays them through
        /// SetTimeArea.
        /// </summary>
        int nInstantIndex;
        double starttime;
        double EndTime;
        double dbPos;

        public override void SetTimeArea(PreviewInfo info)
        {
            // ResetUserChat runs only when a value changed. When ResetUserChat calls back with the
            // cached values they compare equal, so the two methods do not recurse into each other.
            if (nInstantIndex != info.InstantIndex || starttime != info.StartTime || EndTime != info.EndTime || dbPos != info.YellowLinePos)
            {
                nInstantIndex = info.InstantIndex;
                starttime = info.StartTime;
                EndTime = info.EndTime;
                dbPos = info.YellowLinePos;
                ResetUserChat();
            }

            // Recalculation is skipped for an empty or reversed range, for example StartTime 5 and
            // EndTime 5.
            if (stockParam != null && stockParam.stockAlgorithm != null && info.StartTime < info.EndTime)
            {
                // The result flag is cleared before the source update, so the algorithm
                // recalculates for the new range.
                stockParam.stockAlgorithm.IsCalResult = false;
                stockParam.stockAlgorithm.UpdateFullSource(currentSignal, nInstantIndex, info.StartTime, info.EndTime);
            }
        }

        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            // Clears the stock algorithm's state before the base class prepares the new sample.
            if (stockParam.stockAlgorithm != null)
            {
                stockParam.stockAlgorithm.ResetStockAlg();
            }
            return base.PrepareSample(sampleinfo);
        }

        public void AddSignal(object sender, SignalEventArgs e)
        {
            // The derived signal returned here is discarded. Only the chain is rebuilt.
            InitStockWaveSignal(e.datachangesignal);
            if (currentSignal == null)
            {
                // The incoming signal is adopted as the current source only when none was
                // selected, so an existing selection is kept.
                currentSignal = e.datachangesignal;
            }
        }

        /// <summary>
        /// Builds the two-step chain for a source signal and returns the move algorithm's output,
        /// or null for a null source. Any previous chain is unsubscribed and deleted first, so each
        /// control holds one chain at a time.
        /// </summary>
        private Signal InitStockWaveSignal(Signal signal)
        {
            if (signal == null)
            {
                return null;
            }

            // The group is created on first use and then reused for every later chain.
            if (stockParam.stockGroup == null)
            {
                stockParam.stockGroup = new StockWaveGroup();
            }

            if (stockParam.stockAlgorithm != null)
            {
                // Handlers are removed from the old sources and outputs before the algorithms are
                // deleted, so deleted chains no longer call into this control.
                stockParam.stockAlgorithm.SourceSignals.ForEach(delegate(Signal x)
                {
                    x.EventSignalNameChanged -= SignalNameChanged;
                    x.EventBaseChanged -= SourceSignalBaseChanged;
                });
                stockParam.moveAlgorithm.DesSignals.ForEach(delegate(Signal x)
                {
                    x.EventBaseChanged -= DesSignalBaseChaned;
                });
                stockParam.stockAlgorithm.DelAlgorithm();
            }

            stockParam.stockAlgorithm = stockParam.stockGroup.CreateStockAlgorithm();
            Signal stockSignal = stockParam.stockAlgorithm.LinkSourceSignal(signal);

            if (stockParam.moveAlgorithm != null)
            {
                stockParam.moveAlgorithm.DelAlgorithm();
            }
            stockParam.moveAlgorithm = stockParam.stockGroup.CreateMoveAlgorithm();
            // The move algorithm reads the stock algorithm's output, not the raw source.
            Signal moveSignal = stockParam.moveAlgorithm.LinkSourceSignal(stockSignal);

            moveSignal.EventDataChanged += UpdateDataSource;
            // The derived signal takes its name, color and serial number from the source. The
            // serial number is replaced below by the literal also used in ChangeSelectLine.
            moveSignal.ChangeSignalName(signal.GetName());
            moveSignal.SetColor(signal.GetColor());
            moveSignal.SetSerialNumber(signal.GetSerialNumber());

            // Renames and color changes on the source are forwarded to the derived signal, and
            // color changes on the derived signal are copied back to the source.
            signal.EventSignalNameChanged += SignalNameChanged;
            signal.EventBaseChanged += SourceSignalBaseChanged;
            moveSignal.EventBaseChanged += DesSignalBaseChaned;

            // SetParam writes to both algorithms, so it must run after both have been created.
            SetParam();
            stockParam.stockAlgorithm.SetDisplayMaxMin();

            moveSignal.SetSerialNumber("OnLineRunSerialNumber");
            moveSignal.SetOnLineStatus(true);
            return moveSignal;
        }

        /// <summary>
        /// Copies a source signal's new name onto every output of the move algorithm.
        /// </summary>
        private void SignalNameChanged(object sender, SignalInfoChangeEventArgs e)
        {
            if (stockParam.moveAlgorithm.DesSignals == null)
            {
                return;
            }

            for (int i = 0; i < stockParam.moveAlgorithm.DesSignals.Count; i++)
            {
                stockParam.moveAlgorithm.DesSignals[i].ChangeSignalName(e.datachangesignal.GetName());
            }
        }

        /// <summary>
        /// Copies a source signal's new color onto every output of the move algorithm.
        /// </summary>
        private void SourceSignalBaseChanged(object sender, SignalEventArgs e)
        {
            if (stockParam.moveAlgorithm.DesSignals == null)
            {
                return;
            }

            for (int i = 0; i < stockParam.moveAlgorithm.DesSignals.Count; i++)
            {
                stockParam.moveAlgorithm.DesSignals[i].SetColor(e.datachangesignal.GetColor());
            }
        }

        /// <summary>
        /// Copies a derived signal's new color back onto the source signals. The position in
        /// SourceSignals matches the loop index over DesSignals.
        /// </summary>
        private void DesSignalBaseChaned(object sender, SignalEventArgs e)
        {
            if (stockParam.moveAlgorithm.DesSignals == null)
            {
                return;
            }

            for (int i = 0; i < stockParam.moveAlgorithm.DesSignals.Count; i++)
            {
                stockParam.stockAlgorithm.SourceSignals[i].SetColor(e.datachangesignal.GetColor());
            }
        }

        /// <summary>
        /// Handles data changes on the derived signal. For a StockMoveSignal, one analysis block is
        /// read from buffer start, and CalcPulseShockData updates speedChangeRate, which
        /// ResetDisplay shows in the panel. The max and min values it fills are not used
        /// afterwards.
        /// </summary>
        public void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            if (args.datachangesignal is StockMoveSignal)
            {
                float[] data = new float[args.datachangesignal.GetAnalysisBlockSize()];
                float[] extraData = new float[args.datachangesignal.GetAnalysisBlockSize()];
                float maxValue = 0f;
                float minValue = 0f;
                args.datachangesignal.ReadBlockDataFromBuffer(0, 0, args.datachangesignal.GetAnalysisBlockSize(), ref data, ref extraData);
                // This check is true exactly when the block size is above zero.
                if (extraData.Length > 0)
                {
                    StockAlgorithmCal.CalcPulseShockData((int)stockWaveType, data, data.Length, args.datachangesignal.GetSampleFreq(), ref maxValue, ref minValue, ref speedChangeRate);
                }
            }

            // The chart is refreshed for every data change, whatever the signal type.
            m_Chat.m_bRefresChat = true;
            m_Chat.RefreshChat();
        }

        protected override void OnUpDownKeyClick(Keys keyData)
        {
            List<Signal> signals = null;
            // Keys are handled only while this control and its base hold focus.
            if (!this.ContainsFocus || !base.ControlFocus)
            {
                return;
            }

            if (!m_IsDrawTitle && m_IsDesigner)
            {
                return;
            }

            if (keyData == Keys.Down)
            {
                // Down passes true and Up passes false. Any other key leaves signals null, so the
                // method returns below.
                signals = base.FireSelectLineChange(true);
            }
            else if (keyData == Keys.Up)
            {
                signals = base.FireSelectLineChange(false);
            }

            if (signals == null || signals.Count == 0 || curSignalInfo == null)
            {
                return;
            }

            // A selection entry is built from the first neighbour signal, and the current run
            // serial number is kept, so navigation stays within one run.
            SignalInfo info = new SignalInfo(null);
            info.SerialNumber = signals[0].GetSerialNumber();
            info.SignalType = signals[0].GetSignalType();
            info.RunSerialNumber = curSignalInfo.RunSerialNumber;

            // The flag is set only for this one call, so ChangeSelectLine does not treat landing
            // on the same line as a toggle-off.
            isUpOrDown = true;
            ChangeSelectLine(info);
            isUpOrDown = false;
        }

        /// <summary>
        /// Re-prepares both algorithms with the current parameters, resets the range and, in
        /// analysis charts, replays the cached time area. Every parameter setter ends here.
        /// </summary>
        public void ResetUserChat()
        {
            if (stockParam.moveAlgorithm != null)
            {
                stockParam.moveAlgorithm.PreModule();
            }

            if (stockParam.stockAlgorithm != null)
            {
                stockParam.stockAlgorithm.PreModule();
                // SetParam also uses moveAlgorithm. InitStockWaveSignal creates both algorithms
                // together, so checking the stock algorithm is enough here.
                SetParam();
                stockParam.stockAlgorithm.SetDisplayMaxMin();
            }

            ResetMaxMin();

            if (m_Chat.m_isAnalysisChat)
            {
                PreviewInfo info = new PreviewInfo();
                info.InstantIndex = nInstantIndex;
                info.StartTime = starttime;
                info.EndTime = EndTime;
                info.YellowLinePos = dbPos;

                SetTimeArea(info);
            }

            ExtFun.SendCmd(m_Chat, 138, null, null);
            // Any drag in progress ends, so a parameter change does not keep moving the line.
            canMove = false;
        }

        public override void CloseChat()
        {
            base.CloseChat();

            // Tears down the chain after the base class closes the chart.
            DelEvent();
        }

        /// <summary>
        /// Removes handlers and deletes the move algorithm, then the stock algorithm, then every
        /// algorithm left in the group.
        /// </summary>
        private void DelEvent()
        {
            if (stockParam.moveAlgorithm != null)
            {
                stockParam.moveAlgorithm.DesSignals.ForEach(delegate(Signal x)
                {
                    x.EventBaseChanged -= DesSignalBaseChaned;
                });
                stockParam.moveAlgorithm.DesSignals.ForEach(delegate(Signal x)
                {
                    x.EventDataChanged -= this.UpdateDataSource;
                });
                stockParam.moveAlgorithm.DelAlgorithm();
            }

            if (stockParam.stockAlgorithm != null)
            {
                stockParam.stockAlgorithm.SourceSignals.ForEach(delegate(Signal x)
                {
                    x.EventSignalNameChanged -= SignalNameChanged;
                    x.EventBaseChanged -= SourceSignalBaseChanged;
                });
                stockParam.stockAlgorithm.DelAlgorithm();
            }

            if (stockParam.stockGroup != null)
            {
                stockParam.stockGroup.DeleteAllAlgorithm();
            }
        }

        #region 布局文件
        protected override void InitPopMenu()
        {
            // m_ViewPopMenu is set before base.InitPopMenu runs. The parameter item is added after
            // that call, so it follows whatever the base call adds.
            ContextMenuStrip viewPopMenu = new ContextMenuStrip();
            m_ViewPopMenu = viewPopMenu;

            base.InitPopMenu();

            paramView = new ToolStripMenuItem(ObdeVio.MultiLanguage.GetText(3051));
            paramView.Click += new EventHandler(paramView_Click);
            m_ViewPopMenu.Items.Add(paramView);

            // The export item is offered only when export is supported and the control runs in
            // Word or analysis mode.
            if (GetIsSupportExport())
            {
                if (m_IsRunInWord || m_IsAnalysis)
                {
                    SetMenuForExport(10005, "10505", new System.EventHandler(base.ToBmpInWord));
                }
            }
        }

        public override bool LoadLayOut(XmlNode node, int containerHeight, int containerWidth)
        {
            // The base layout is loaded first. The method returns false only when the
            // StockControlParam section is missing, which is the case for any layout saved with no
            // signal selected.
            base.LoadLayOut(node, containerHeight, containerWidth);
            if (stockParam != null)
            {
                // The path searches below this node only (Save puts the section in the control's
                // Chat child), so this control's own StockControlParam section is used.
                XmlNode parentNode = node.SelectSingleNode(".//StockControlParam");
                if (parentNode == null)
                {
                    return false;
                }

                string str = string.Empty;
                // The parameter fields are written directly instead of through their properties,
                // which avoids one ResetUserChat per value. A single ChangeSelectLine at the end
                // applies them all.
                ObdeVio.ExtFun.GetValue(parentNode, "OffsetType", ref offsetIndex);
                ObdeVio.ExtFun.GetValue(parentNode, "StockControlType", ref str);           // 大盘指标类型
                ObdeVio.ExtFun.GetValue(parentNode, "StockControlUpOffset", ref upLimit);
                ObdeVio.ExtFun.GetValue(parentNode, "StockControlDownOffset", ref downLimit);
                ObdeVio.ExtFun.GetValue(parentNode, "StockControlAcceleration", ref acceleration);
                ObdeVio.ExtFun.GetValue(parentNode, "StockControlPluaseWidth", ref pluaseWidth);

                curSignalInfo = new SignalInfo(null);

                string value = "";
                int m_nSignalType = 0;
                ObdeVio.ExtFun.GetValue(parentNode, "SeleSerNumber", ref value);
                curSignalInfo.SerialNumber = value;
                ObdeVio.ExtFun.GetValue(parentNode, "SignalType", ref m_nSignalType);
                curSignalInfo.SignalType = m_nSignalType;
                ObdeVio.ExtFun.GetValue(parentNode, "strRunSerialNumber", ref value);
                curSignalInfo.RunSerialNumber = value;
                ObdeVio.ExtFun.GetValue(parentNode, "Name", ref value);
                curSignalInfo.Name = value;

                Boolean b = false;
                ObdeVio.ExtFun.GetValue(parentNode, "bValid", ref b);
                curSignalInfo.Valid = b;

                // The saved type is an integer string. A value not defined in StockWaveType falls
                // back to the enum default.
                int nType = ObdeVio.ExtFun.ToInt(str);
                if (Enum.IsDefined(typeof(StockWaveType), nType))
                {
                    StockWaveType = ObdeVio.ExtFun.ToEnum<Algorithm.StockWaveType>(str);
                }
                else 
                { 
                    StockWaveType = default(StockWaveType);
                }

                if (ReloadParam != null)
                {
                    ReloadParam();
                }

                // Set for the replayed selection below, so a line the chart already shows is
                // rebuilt, not toggled off.
                isReload = true;		// 加载为历史状态

                bool isVisible = false;
                ObdeVio.ExtFun.GetValue(parentNode, "ParamVisible", ref isVisible);
                stockParamControl.Visible = isVisible;

                ChangeSelectLine(curSignalInfo);
                isReload = false;
            }
            return true;
        }

        /// <summary>
        /// The section is written only when a source is selected. The serial number comes from
        /// currentSignal, and the run, type, name and validity come from curSignalInfo.
        /// </summary>
        protected override void Save(XmlElement node, string _key, ReplaceOnlineSignalInfo replaceInfo, Boolean bWordSave)
        {
            if (stockParam != null && currentSignal != null)
            {
                XmlElement newNode = node.OwnerDocument.CreateElement("StockControlParam");

                ObdeVio.ExtFun.AddChild(newNode, "OffsetType", offsetIndex);
                ObdeVio.ExtFun.AddChild(newNode, "StockControlType", (int)StockWaveType);
                ObdeVio.ExtFun.AddChild(newNode, "StockControlAcceleration", Acceleration);
                ObdeVio.ExtFun.AddChild(newNode, "StockControlDownOffset", Downlimit);
                ObdeVio.ExtFun.AddChild(newNode, "StockControlUpOffset", Uplimit);
                ObdeVio.ExtFun.AddChild(newNode, "StockControlPluaseWidth", PluaseWidth);
                ObdeVio.ExtFun.AddChild(newNode, "SeleSerNumber", currentSignal.GetSerialNumber());
                ObdeVio.ExtFun.AddChild(newNode, "SignalType", curSignalInfo.SignalType);// 输出信号类型
                ObdeVio.ExtFun.AddChild(newNode, "strRunSerialNumber", curSignalInfo.RunSerialNumber);
                ObdeVio.ExtFun.AddChild(newNode, "Name", curSignalInfo.Name);
                ObdeVio.ExtFun.AddChild(newNode, "bValid", curSignalInfo.Valid);
                ObdeVio.ExtFun.AddChild(newNode, "ParamVisible", stockParamControl.Visible);

                node.AppendChild(newNode);
            }

            // The base section is saved after this control's own section is appended.
            base.Save(node, _key, replaceInfo, bWordSave);
        }
        #endregion

        protected override void BaseControl_Paint(object sender, PaintEventArgs e)
        {
            base.BaseControl_Paint(sender,e);
            // The offset curves and panel values are drawn only while a source is selected.
            if (currentSignal != null)
            {
                CalAndDrawOffset(e.Graphics, false);
                ResetDisplay();
            }
        }

        protected Point originPoint;

        protected override void BaseControl_MouseDown(object sender, MouseEventArgs e)
        {
            // Clicks are ignored in the designer unless a title is drawn. Query 38 at the clicked
            // chart-image point decides whether dragging starts.
            if (m_Chat != null && (m_IsDrawTitle || !m_IsDesigner))
            {
                Point clickPoint = GetPointOfChartImage(e.Location);
                ExtFun.QueryCmd(m_Chat, m_QueyCmd, 38, clickPoint, null);
                if (m_QueyCmd.m_wParam != null && m_QueyCmd.m_wParam is bool)
                {
                    canMove = (bool)m_QueyCmd.m_wParam;
                    // The drag origin is recorded so MoveGriaphic can measure each move from it.
                    originPoint = clickPoint;
                }
            }

            base.BaseControl_MouseDown(sender, e);
        }
        private bool canMove = false;
        private float speedChangeRate;
        public override void ForcePaintBitmap()
        {
            // Runs the normal paint path on a Graphics created for this control, with the chart
            // rectangle as the area.
            this.BaseControl_Paint(null, new PaintEventArgs(base.CreateGraphics(), base.GetChartRect()));
        }

        public override Bitmap PrintBitmap(Graphics g, Size preSize)
        {
            Bitmap bmp = base.PrintBitmap(g, preSize);
            // The offset curves are drawn onto the print graphics after the base image, in print
            // mode.
            CalAndDrawOffset(g, true);
            return bmp;
        }

        protected override void BaseControl_MouseMove(object sender, MouseEventArgs e)
        {
            // MoveGriaphic does nothing unless a drag started in BaseControl_MouseDown.
            this.MoveGriaphic(this.GetPointOfChartImage(e.Location));
            base.BaseControl_MouseMove(sender, e);
        }

        protected override void BaseControl_MouseUp(object sender, MouseEventArgs e)
        {
            // The line is moved to the release point before dragging stops.
            this.MoveGriaphic(this.GetPointOfChartImage(e.Location));
            if (m_Chat != null && (m_IsDrawTitle || !m_IsDesigner))
            {
                if (canMove == true)
                {
                    canMove = false;
                }
            }

            base.BaseControl_MouseUp(sender, e);
        }
        /// <summary>
        /// Shows acceleration, pulse width and the last speedChangeRate in the panel, then repaints
        /// the panel only if it is visible.
        /// </summary>
        private void ResetDisplay()
        {
            this.SetDisplayInfo(ObdeVio.MultiLanguage.GetText(3053), Acceleration);
            this.SetDisplayInfo(ObdeVio.MultiLanguage.GetText(3054), PluaseWidth);
            this.SetDisplayInfo(ObdeVio.MultiLanguage.GetText(3055), speedChangeRate);

            if (stockParamControl.Visible)
            {
                stockParamControl.Invalidate();
            }
        }

        /// <summary>
        /// Sends a range of 0 and PluaseWidth × 2.4 / 1000; a width of 50 gives 0.12. Nothing is
        /// sent without a chart or a source.
        /// </summary>
        private void ResetMaxMin()
        {
            double MaxV = 0, MinV = 0;
            if (m_Chat != null && currentSignal != null)
            {
                MaxV = 0;
                MinV = PluaseWidth * 2.4 / 1000;

                ExtFun.SendCmd(m_Chat, 118, MaxV, MinV);
            }
        }
        /// <summary>
        /// Does nothing while the panel is hidden or no source is selected. Values are shown with
        /// two decimals in the source's color.
        /// </summary>
        private void SetDisplayInfo(string title, float value)
        {
            if (!stockParamControl.Visible || currentSignal == null)
            {
                return;
            }

            stockParamControl.UpdateDisplay(title, value.ToString("f2"), Color.FromArgb(currentSignal.GetColor()));
        }
        /// <summary>
        /// Computes the two offset curves for the current parameters and draws them.
        /// </summary>
        private void CalAndDrawOffset(Graphics g, Boolean isPrint)
        {
            int pulseDataCount;
            float[] offsetData;
            GetOffsetData(out pulseDataCount, out offsetData);
            CalScreenPoint(pulseDataCount, offsetData, g, isPrint);
        }


        // 采样频率确定其数据点个数
        private void GetOffsetData(out int pulseDataCount, out float[] offsetData)
        {
            // The point count follows from the sample frequency and the pulse width. A count of 0
            // yields an empty array, which CalScreenPoint rejects.
            pulseDataCount = StockAlgorithmCal.CalPulseDataCount(currentSignal.GetSampleFreq(), PluaseWidth);
            if (pulseDataCount != 0)
            {
                // The first half holds the upper curve and the second half the lower curve. The
                // limits are truncated to int for the calculation.
                offsetData = new float[pulseDataCount*2];
                StockAlgorithmCal.CalDeviationData(currentSignal.GetSampleFreq(), Acceleration, PluaseWidth, (int)Uplimit, (int)Downlimit, (int)stockWaveType, offsetData);
            }
            else
            {
                offsetData = new float[0];
            }
        }

        // 转换屏幕坐标
        private void CalScreenPoint(int pulseDataCount, float[] offsetData, Graphics g, Boolean isPrint)
        {
            float[] upXArray, upYArray, downXArray, downYArray;
            // Drawing is skipped unless the array holds exactly two curves of pulseDataCount
            // points.
            if (pulseDataCount <= 0 || offsetData == null || offsetData.Length != pulseDataCount * 2 || m_Chat == null)
            {
                return;
            }

            upXArray = new float[offsetData.Length / 2];
            upYArray = new float[offsetData.Length / 2];
            downXArray = new float[offsetData.Length / 2];
            downYArray = new float[offsetData.Length / 2];
            // X steps evenly across the same extent as the plotted line. For example, a width of
            // 50 and 100 points gives a step of 0.0012, so X runs from 0 to 0.1188.
            float divisor = pluaseWidth * 2.4f / pulseDataCount / 1000;
            for (int i = 0; i < pulseDataCount; i++)
            {
                upXArray[i] = downXArray[i] = i * divisor;
                upYArray[i] = offsetData[i];
                downYArray[i] = offsetData[pulseDataCount + i];
            }
            // 转换成屏幕坐标
            DrawOffset(g, CalPoint(upXArray, upYArray), isPrint);
            DrawOffset(g, CalPoint(downXArray, downYArray), isPrint);
        }

        /// <summary>
        /// Query 37 converts data coordinates to screen points. The result is null when no points
        /// come back, and DrawOffset ignores null.
        /// </summary>
        private Point[] CalPoint(float[] xArray, float[] yArray)
        {
            Point[] pos1;
            Point[] pos;
            pos = null;
            ExtFun.QueryCmd(m_Chat, m_QueyCmd, 37, xArray, yArray);
            if (m_QueyCmd.m_wParam != null)
            {
                pos1 = m_QueyCmd.m_wParam as Point[];
                if (pos1 != null && pos1.Length > 0)
                {
                    pos = pos1;
                }
            }

            return pos;
        }

        private void MoveGriaphic(Point p)
        {
            if (m_Chat == null)
            {
                return;
            }
            // Moves are ignored in the designer unless a title is drawn.
            if (!m_IsDrawTitle)
            {
                if (m_IsDesigner)
                {
                    return;
                }
            }
            if (canMove == false)
            {
                return;
            }
            if (stockParam.moveAlgorithm == null)
            {
                return;
            }

            // Query 36 measures from originPoint to p and returns an int X margin and a float Y
            // margin; the unboxing casts need exactly those types. The origin then moves to p, so
            // each move is incremental. For example, dragging from (100,50) to (110,50) to
            // (115,50) gives a second step measured from (110,50).
            if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, 36, originPoint, p))
            {
                int xMarginValue;
                float yMarginValue;
                xMarginValue = (int)m_QueyCmd.m_wParam;
                yMarginValue = (float)m_QueyCmd.m_lParam;
                stockParam.moveAlgorithm.MoveLine(xMarginValue, yMarginValue);
                ExtFun.SendCmd(m_Chat, 164, null, null);
                originPoint = p;
            }
        }

        #region 计算偏移量
        private void DrawOffset(Graphics g, Point[] pos, Boolean isPrint)
        {
            Pen pen;
            int i;
            Graphics gClip;
            Pen clipPen;
            if (g == null || pos == null)
            {
                return;
            }

            // When printing, the control's Location is added to each point, which places the curve
            // at the control's position on the print surface.
            if (isPrint)
            {
                pen = new Pen(Color.Yellow);
                for (i = 0; i < pos.Length - 1; i++)
                {
                    g.DrawLine(pen, this.Location.X + pos[i].X, this.Location.Y + pos[i].Y, this.Location.X + pos[i + 1].X
                        , this.Location.Y + pos[i + 1].Y);
                }
                pen.Dispose();
                return;
            }

            // On screen, the lines are drawn into the control bitmap clipped to the paint clip,
            // then the bitmap and the frame are drawn. With fewer than two points no segment is
            // drawn.
            base.CreateBitmap();

            gClip = Graphics.FromImage(base.ControlBitmap);

            gClip.IntersectClip(g.Clip);

            clipPen = new Pen(Color.Yellow);

            for (i = 0; i < pos.Length - 1; i++)
            {
                gClip.DrawLine(clipPen, pos[i].X, pos[i].Y, pos[i + 1].X
                        , pos[i + 1].Y);
            }
            clipPen.Dispose();
            gClip.Dispose();

            base.DrawImage(g);

            DrawRect(g);
        }

        #endregion

        private void paramView_Click(object sender, EventArgs e)
        {
            if (stockParamControl.Visible)
            {
                stockParamControl.Visible = false;
                paramView.Checked = false;
            }
            else
            {
                stockParamControl.Title = ObdeVio.MultiLanguage.GetText(3051);
                // Visible is set before ResetDisplay, because SetDisplayInfo writes nothing while
                // the panel is hidden.
                paramView.Checked = stockParamControl.Visible = true;// 注意存盘
                this.ResetDisplay();
            }
        }
    
        /// <summary>
        /// Copies the current parameter fields into one StockWaveParam and gives it to both
        /// algorithms. Both must already exist.
        /// </summary>
        private void SetParam()
        {
            StockWaveParam param = new StockWaveParam();
            param.PluaseWidth = this.pluaseWidth;
            param.Acceleration = this.acceleration;
            param.DownOffset = this.downLimit;
            param.UpOffset = this.upLimit;
            param.StockWaveType = this.stockWaveType;
            stockParam.stockAlgorithm.SetParam(param);
            stockParam.moveAlgorithm.SetParam(param);
        }

        /// <summary>
        /// 计算脉冲宽度的合法性
        /// </summary>
        /// <param name="width">脉冲宽度</param>
        /// <returns>合法值</returns>

        public float PluseValidate(float width)
        {
            // Returns the width unchanged when no source is selected. Otherwise the product
            // sampleFreq × width / 1000 is capped at 70000, and widths of 0 or below become 1. For
            // example, at 10000 and width 10000 the product is 100000, so 7000 is returned.
            float sampleFreq;
            if (currentSignal == null)
            {
                return width;
            }

            sampleFreq = currentSignal.GetSampleFreq();
            if (sampleFreq * width / 1000 > 70000)
            {
                return 70000000f / sampleFreq;
            }

            if (width <= 0)
            {
                return 1;
            }
            return width;
        }
    
        public StockWaveType StockWaveType
        {
            get
            {
                return stockWaveType;
            }
            set
            {
                // Unlike the other parameter setters, this one only repaints. The algorithms
                // receive the new type at the next ResetUserChat.
                stockWaveType = value;

                this.Invalidate();
            }
        }

        /// <summary>
        /// 偏移方式
        /// </summary>
        public int OffsetIndex
        {
            get
            {
                return this.offsetIndex;
            }
            set
            {
                this.offsetIndex = value;
                this.ResetUserChat();
            }
        }

        /// <summary>
        /// 上偏量
        /// </summary>
        public float Uplimit
        {
            get
            {
                return this.upLimit;
            }
            set
            {
                this.upLimit = value;
                this.ResetUserChat();
            }
        }

        /// <summary>
        /// 下偏量
        /// </summary>
        public float Downlimit
        {
            get
            {
                return this.downLimit;
            }
            set
            {
                this.downLimit = value;
                this.ResetUserChat();
            }
        }

        /// <summary>
        /// 偏移加速度
        /// </summary>
        public float Acceleration
        {
            get
            {
                return this.acceleration;
            }
            set
            {
                this.acceleration = value;
                this.ResetUserChat();
            }
        }

        /// <summary>
        /// 脉冲宽度
        /// </summary>
        public float PluaseWidth
        {
            get
            {
                return pluaseWidth;
            }
            set
            {
                pluaseWidth = value;
                this.ResetUserChat();
            }
        }

        /// <summary>
        /// The last selection entry. Arrow navigation and Save read it, and it outlives a
        /// toggle-off of currentSignal.
        /// </summary>
        private Algorithm.SignalInfo curSignalInfo;

        private ToolStripMenuItem paramView;
        /// <summary>
        /// True only while LoadLayOut replays the saved selection.
        /// </summary>
        private bool isReload;
        /// <summary>
        /// True only while OnUpDownKeyClick is calling ChangeSelectLine.
        /// </summary>
        private bool isUpOrDown;
        private StockWaveType stockWaveType;
        private int offsetIndex;
        private float upLimit;
        private float downLimit;
        private float acceleration;
        private float pluaseWidth;
    }
}
