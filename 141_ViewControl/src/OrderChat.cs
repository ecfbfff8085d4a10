/*
 * Keeps an order table in step with Bode signals added to or removed from a chart, all under one
 * run serial number. Add-line and delete-line commands go through AddControler and
 * RemoveControler. These pass the time-series source, the full-cycle-time destination, the yellow
 * anchor time and the instant pointer data from the parent OrderControl to the OrderTable. Each
 * added signal is also recorded as a SignalInfo in lstSignalInfo. The chat subscribes to each
 * recorded signal's delete and serial-change events so the list stays current. The list and the
 * current run serial are written to and read back from layout XML. Table calls are skipped until
 * SetParam supplies a table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Algorithm;
using ObdeVio;
using Drawing;
using Display;

namespace ViewControl
{
    class OrderChat : Chat
    {
        #region XML Element
        /// <summary>
        /// These element names form the saved layout format, and SaveLayOut and LoadLayOut must use
        /// the same names, so renaming one breaks layouts saved earlier.
        /// </summary>
        const string SignalInfos = "SignalInfos";
        const string SignalInfo = "SignalInfo";
        const string SignalName = "SignalName";
        const string SignalType = "SignalType";
        const string SignalSerialNum = "SignalSerialNum";
        const string RunSerialNum = "RunSerialNum";
        const string OrderParam = "OrderParam";
        const string CurrentSerialNum = "CurrentSerialNum";
        #endregion

        /// <summary>
        /// 定单连接的信号信息
        /// </summary>
        private List<SignalInfo> lstSignalInfo;

        /// <summary>
        /// 当前实验的索引号
        /// </summary>
        private string m_CurrentRunSerialNum = null;

        /// <summary>
        /// Null until SetParam is called, and every table call checks for null, so commands that
        /// arrive earlier only update lstSignalInfo.
        /// </summary>
        private OrderTable m_OrderTable = null;

        public OrderChat()
        {
            lstSignalInfo = new List<SignalInfo>();
        }

        public void SetParam(OrderTable OrderTable)
        {
            this.m_OrderTable = OrderTable;
        }

        /// <summary>
        /// Returns true for add and delete only when the payload has the expected types, and for
        /// the yellow-position command. The X-range command refreshes the table but still returns
        /// false.
        /// </summary>
        public override bool ReceiveOperateID(Command cmd)
        {
            bool bRet = false;
            switch (cmd.m_OperateID)
            {
                case OPERATE_ID.OPERATE_ADD_LINE:
                    {
                        if (cmd.m_wParam is Signal && cmd.m_lParam is string)
                        {
                            bRet = true;
                            Signal signal = cmd.m_wParam as Signal;
                            string strRunSerial = cmd.m_lParam.ToString();
                            // A new run serial starts over. With current "A", adding a signal
                            // under "B" clears the list, resets the table, sends "B" to the table
                            // and then adds the signal. A second signal under "A" would be
                            // appended without a reset.
                            if (string.IsNullOrEmpty(m_CurrentRunSerialNum) || m_CurrentRunSerialNum != strRunSerial)
                            {
                                m_CurrentRunSerialNum = strRunSerial;
                                lstSignalInfo.Clear();
                                ResetUI();
                                SetRunSerial();
                            }
                            AddControler(signal, strRunSerial);
                        }
                    }
                    break;
                case OPERATE_ID.OPERATE_DELETE_LINE:
                    {
                        if (cmd.m_wParam is Signal)
                        {
                            bRet = true;
                            Signal signal = cmd.m_wParam as Signal;
                            RemoveControler(signal);
                        }
                    }
                    break;
                case OPERATE_ID.OPERATE_SET_YELLOWPOS:
                    {
                        bRet = true;
                        // SetPos reads the yellow position again from the parent control instead
                        // of using the value carried by the event.
                        AnchorPointEventArgs e = cmd.m_wParam as AnchorPointEventArgs;
                        double timeValue = e.m_pos;
                        SetPos();
                        Refresh();
                    }
                    break;
                // A change to the X range moves the pointer data, so the table is sent the
                // position again and refreshed.
                case OPERATE_ID.OPERATE_COORDINATE_EDIT_X_MAXMIN_DIS:
                    SetPos();
                    Refresh();
                    break;
            }
            return bRet;
        }

        /// <summary>
        /// 设置定单图表当前实验的索引号
        /// </summary>
        private void SetRunSerial()
        {
            if (m_OrderTable != null)
            {
                m_OrderTable.SetRunSerial(m_CurrentRunSerialNum);
            }
        }

        /// <summary>
        /// 设置时间点及当前指针数据
        /// </summary>
        private void SetPos()
        {
            // Both the table and the parent are needed; the parent is cast to OrderControl to read
            // the anchor time and the instant index, time and value.
            if (m_OrderTable != null && m_Parent != null)
            {
                double timeValue = 0;
                int index = 0;
                double dTimeValue = 0;
                double dValue = 0;
                if (m_Parent != null)
                {
                    timeValue = (m_Parent as OrderControl).GetYellowPos();
                    (m_Parent as OrderControl).GetInstantIndex(out index, out dTimeValue, out dValue);
                }
                // The table receives the anchor time together with the instant sample index, its
                // time and its value.
                m_OrderTable.SetPos(timeValue, index, dTimeValue, dValue);
            }
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        private void Refresh()
        {
            if (null != m_OrderTable)
                m_OrderTable.RefreshResult();
        }

        private void ResetUI()
        {
            if (null != m_OrderTable)
                m_OrderTable.ResetResult();
        }

        /// <summary>
        /// 添加定单结果
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="runSerial"></param>
        private void AddControler(Signal signal, string runSerial)
        {
            // A signal is neither recorded nor subscribed if it is null, has no source signals, or
            // has no time-series source among them.
            if (signal == null)
            {
                return;
            }
            int type = signal.GetSignalType();
            List<Signal> lstSourceSignal = signal.GetSourceSignals();
            if (lstSourceSignal == null || lstSourceSignal.Count == 0)
                return;
            Signal timeSerial = lstSourceSignal.Where(s => s.IsTimeSerial()).FirstOrDefault();
            if (timeSerial == null)
                return;
            List<Signal> lstDesSignal = signal.GetDesSignals();
            // The full-cycle-time destination is optional; it is null when no destination signal
            // has that type.
            Signal bodeValueItem = lstDesSignal.Where(s => s.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_FULLCYCLE_TIME).FirstOrDefault();

            double anchorytime = 0;
            int index = 0;
            double instanttime = 0;
            double value = 0;
            if (m_Parent != null)
            {
                anchorytime = (m_Parent as OrderControl).GetYellowPos();
                (m_Parent as OrderControl).GetInstantIndex(out index, out instanttime, out value);
            }
            // Only Bode signals reach the table, and only when a parent exists, so the zero
            // defaults above are never sent to the table. Signals of other types are still
            // subscribed and listed.
            if (type == SIGNAL_TYPE.SIGNAL_TYPE_BODE && m_OrderTable != null && m_Parent != null)
            {
                m_OrderTable.AddBodeSignal(timeSerial, signal, anchorytime, index,
                    instanttime, value, bodeValueItem);
            }

            AddEvent(signal);

            // The run serial is stored with the entry so LoadLayOut can find the signal again.
            // Nothing checks for duplicates here, so the same signal added twice is listed and
            // subscribed twice.
            lstSignalInfo.Add(new SignalInfo(signal){RunSerialNumber = runSerial});
        }

        /// <summary>
        /// 添加信号事件
        /// </summary>
        /// <param name="signal"></param>
        private void AddEvent(Signal signal)
        {
            if(signal != null)
            {
                signal.EventDelSignal += new EventHandler<SignalEventArgs>(signal_EventDelSignal);
                signal.EventSignalSerialChanged += new EventHandler<SignalInfoChangeEventArgs>(signal_EventSignalSerialChanged);
            }
        }

        /// <summary>
        /// The event carries the old serial number in strData. The first entry with that number
        /// takes the signal's new number, which keeps the serial-based lookup in RemoveControler
        /// working.
        /// </summary>
        void signal_EventSignalSerialChanged(object sender, SignalInfoChangeEventArgs e)
        {
            Signal signal = e.datachangesignal;
            string oldNum = e.strData;
            string newNum = signal.GetSerialNumber();

            for(int i = 0 ; i < lstSignalInfo.Count; i++)
            {
                if (lstSignalInfo[i].SerialNumber == oldNum)
                {
                    lstSignalInfo[i].SerialNumber = newNum;
                    break;
                }
            }
        }

        /// <summary>
        /// A signal deleted elsewhere is handled like a delete-line command, which also
        /// unsubscribes its handlers.
        /// </summary>
        void signal_EventDelSignal(object sender, SignalEventArgs e)
        {
            Signal delSignal = e.datachangesignal;
            RemoveControler(delSignal);
        }

        /// <summary>
        /// Handlers are detached first, before any early return. Signals without a time-series
        /// source leave the method before the list lookup, which matches AddControler never listing
        /// them.
        /// </summary>
        private void RemoveControler(Signal signal)
        {
            if (signal == null)
            {
                return;
            }
            RemoveEvent(signal);
            int type = signal.GetSignalType();
            List<Signal> lstSourceSignal = signal.GetSourceSignals();
            if (lstSourceSignal == null || lstSourceSignal.Count == 0)
                return;
            Signal timeSerial = lstSourceSignal.Where(s => s.IsTimeSerial()).FirstOrDefault();
            if (timeSerial == null)
                return;
            List<Signal> lstDesSignal = signal.GetDesSignals();
            Signal bodeValueItem = lstDesSignal.Where(s => s.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_FULLCYCLE_TIME).FirstOrDefault();
            if (type == SIGNAL_TYPE.SIGNAL_TYPE_BODE && m_OrderTable != null)
            {
                m_OrderTable.RemoveBodeSignal(timeSerial, signal, bodeValueItem);
            }
            // Entries are matched by the signal's current serial number, and only the first match
            // is removed.
            SignalInfo info = lstSignalInfo.Where(s => s.SerialNumber == signal.GetSerialNumber()).FirstOrDefault();
            if (info != null)
            {
                lstSignalInfo.Remove(info);
            }
        }

        private void RemoveEvent(Signal signal)
        {
            if(signal != null)
            {
                // Unsubscribing with a new delegate works because delegate equality compares the
                // target object and the method.
                signal.EventDelSignal -= new EventHandler<SignalEventArgs>(signal_EventDelSignal);
                signal.EventSignalSerialChanged -= new EventHandler<SignalInfoChangeEventArgs>(signal_EventSignalSerialChanged);
            }
        }
        /// <summary>
        /// 响应同步解析绘图命令
        /// </summary>
        /// <param name="cmd"></param>
        public override void SyncReceiveOperateID(Command cmd)
        {
            // Synchronous commands are ignored; all handling is done in ReceiveOperateID.
            return;
        }

        /// <summary>
        /// 响应定单图请求获得定单连接的信号源
        /// </summary>
        /// <param name="querycmd"></param>
        public override bool Query(QueryCommand querycmd)
        {
            bool bRet = false;
            switch (querycmd.m_OperateID)
            {
                case QUERY_ID.OPERATE_QUERY_SIGNAL:
                    {
                        bRet = true;
                        // The caller receives the live list, not a copy, so later adds and removes
                        // are visible through it.
                        querycmd.m_wParam = lstSignalInfo;
                    }
                    break;
            }
            return bRet;
        }

        /// <summary>
        /// Handlers are detached from the signals held in the table's results, which are the Bode
        /// signals passed to AddBodeSignal.
        /// </summary>
        public override void CloseChat()
        {
            if(m_OrderTable != null)
            {
                List<WpfResult> results = m_OrderTable.GetResults();
                if(results != null && results.Count > 0)
                {
                    foreach (WpfResult result in results)
                    {
                        List<Signal> lstBodeSignal = result.lstSignal;
                        if (lstBodeSignal != null && lstBodeSignal.Count > 0)
                        {
                            foreach (Signal tempSignal in lstBodeSignal)
                            {
                                RemoveEvent(tempSignal);
                            }
                        }
                    }
                }
            }
        }

        public override void DrawAllLine(Graphics graph)
        {
            // The chat only clears the panel with the style colour; the order data is shown by the
            // table.
            graph.Clear(m_CurrentStyle.ClrChartPanel);
        }

        /// <summary>
        /// Writes a SignalInfos element with one SignalInfo child per list entry (name, type,
        /// serial, run serial), then an OrderParam element that holds the current run serial.
        /// </summary>
        public override void SaveLayOut(System.Xml.XmlElement node, ReplaceOnlineSignalInfo replaceInfo,
            bool bSaveData = false,bool bWordSave = false)
        {
            //保存定单信号的信息
            System.Xml.XmlElement Signals = node.OwnerDocument.CreateElement(SignalInfos);
            foreach (var info in lstSignalInfo)
            {
                System.Xml.XmlElement SignalItem = node.OwnerDocument.CreateElement(SignalInfo);
                ObdeVio.ExtFun.AddChild(SignalItem, SignalName, info.Name);
                ObdeVio.ExtFun.AddChild(SignalItem, SignalType, info.SignalType);
                ObdeVio.ExtFun.AddChild(SignalItem, SignalSerialNum, info.SerialNumber);
                ObdeVio.ExtFun.AddChild(SignalItem, RunSerialNum, info.RunSerialNumber);
                Signals.AppendChild(SignalItem);
            }
            node.AppendChild(Signals);

            //保存当前实验的索引号
            Signals = node.OwnerDocument.CreateElement(OrderParam);
            node.AppendChild(Signals);
            ObdeVio.ExtFun.AddChild(Signals, CurrentSerialNum, m_CurrentRunSerialNum);
        }

        public override void LoadLayOut(System.Xml.XmlNode node, IFindSignal findsignal = null, ISignalInfoQuery query = null)
        {
            // The list and the table are cleared before loading, and the run serial is sent to the
            // table before any signal is added again, the same order used in ReceiveOperateID.
            lstSignalInfo.Clear();
            ResetUI();
            //加载当前实验的索引号
            System.Xml.XmlNode param = node.SelectSingleNode(OrderParam);
            if (param != null)
            {
                ObdeVio.ExtFun.GetValue(param, CurrentSerialNum, ref m_CurrentRunSerialNum);
            }
            SetRunSerial();
            //加载定单信号的信息
            System.Xml.XmlNode Signals = node.SelectSingleNode(SignalInfos);
            if (Signals == null)
            {
                return;
            }
            var SignalItems = Signals.SelectNodes(SignalInfo);
            if (SignalItems != null && SignalItems.Count > 0)
            {
                for (int i = 0; i < SignalItems.Count; i++)
                {
                    var SignalItem = SignalItems[i];
                    string signalName = "";
                    string signalSerialNumber =  "";
                    string signalRunSerial = "";
                    int type = 0;
                    ObdeVio.ExtFun.GetValue(SignalItem, SignalName, ref signalName);
                    ObdeVio.ExtFun.GetValue(SignalItem, SignalType, ref type);
                    ObdeVio.ExtFun.GetValue(SignalItem, SignalSerialNum, ref signalSerialNumber);
                    ObdeVio.ExtFun.GetValue(SignalItem, RunSerialNum, ref signalRunSerial);
                    // Signals are looked up by run serial, type and serial number. Entries that
                    // cannot be found are dropped, so the next save leaves them out.
                    Signal signal = findsignal.FindSignal(signalRunSerial, type, signalSerialNumber);
                    if (signal != null)
                    {
                        // Going through AddControler subscribes to the events again and appends
                        // list entries in the saved order.
                        AddControler(signal, signalRunSerial);
                    }
                }
            }
        }

        /// <summary>
        /// Word data is not supported; both save and load report false.
        /// </summary>
        public override bool SaveWordData(string strPath)
        {
            
            return false;
        }

        public override bool LoadWordData(string strPath)
        {
            return false;
        }

        /// <summary>
        /// This and the other mouse and key handlers below report the input as not handled.
        /// </summary>
        public override bool LButtonDown(System.Drawing.Point point, nint pWnd)
        {
            return false;
        }

        public override bool RButtonDown(System.Drawing.Point point, nint pWnd)
        {
            return false;
        }

        public override bool RButtonUp(System.Drawing.Point point, nint pWnd)
        {
            return false;
        }

        public override bool LButtonDblClk(Point point, nint pWnd)
        {
            return false;
        }

        public override bool MouseMove(System.Drawing.Point point, nint pWnd)
        {
            return false;
        }

        public override bool MouseWheel(long detal, nint pWnd)
        {
            return false;
        }

        public override bool LButtonUp(System.Drawing.Point point, nint pWnd)
        {
            return false;
        }

        public override bool KeyDown(System.Windows.Forms.Keys key, nint pWnd)
        {
            return false;
        }

        public override bool KeyUp(System.Windows.Forms.Keys key, nint pWnd)
        {
            return false;
        }

        /// <summary>
        /// 重置样式参数
        /// </summary>
        public override void ReSetStyleParam()
        {
            // Without a parent, the style is not reset. Otherwise the base reset runs first, and
            // the parent control then receives m_CurrentStyle as the base leaves it.
            if (m_Parent == null)
                return;
            base.ReSetStyleParam();
            (m_Parent as OrderControl).SetStyleParam(m_CurrentStyle);
        }

        /// <summary>
        /// 设置样式参数
        /// </summary>
        /// <param name="param"></param>
        public override void SetStyleParam(StyleParamter param)
        {
            // Without a parent, the parameter is ignored completely, including by the base;
            // otherwise the base and the parent control both receive it.
            if (m_Parent == null)
                return;
            base.SetStyleParam(param);
            (m_Parent as OrderControl).SetStyleParam(param);
        }
    }
}
