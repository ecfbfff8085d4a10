/*
 * Keeps an oscilloscope chart in step with the signals dropped onto it. Three lists share one
 * index per signal: the signal itself, the buffer end position already drawn, and its chart
 * series. AddController and DeleteController keep these lists aligned. Signal data events only set
 * the refresh flag, and RefreshChat later reads each buffer from its stored position to the
 * current end, appends the points and repaints the chart on its dispatcher thread.
 */
using System.Collections.Generic;
using Display;
using Algorithm;
using System.Drawing;
using System;
using System.Xml;
using System.Windows.Controls;
using System.Windows.Media;
using DHWpfChart;
using System.Linq;

namespace ViewControl
{
    internal class OscilloscopeChatView : Chat
    {
        //主控件handle
        private IntPtr hwnd = IntPtr.Zero;

        //绑定命令的组
        private string runSN;

        //接受的信号集合
        List<Signal> signals = new List<Signal>();

        //保存上一个总的原始数据的最大值
        List<long> prePoses = new List<long>();

        //所有数据源
        List<DataSeries> dss = new List<DataSeries>();

        /// <summary>
        /// The handle is kept for ViewUtil.SetSignalOff when a bound signal switches off.
        /// </summary>
        public OscilloscopeChatView(IntPtr hwnd)
        {
            this.hwnd = hwnd;
        }

        /// <summary>
        /// Stops further refreshes and detaches the handlers from every bound signal. The lists
        /// themselves are not cleared.
        /// </summary>
        public override void CloseChat()
        {
            m_bRefresChat = false;
            signals.ForEach(F => UnRegisterSignal(F));
        }

        public override void DrawAllLine(Graphics graph)
        {
            graph.Clear(m_CurrentStyle.ClrChartPanel);
        }

        /// <summary>
        /// Returns true for every ID. IDs other than 0 and 3 leave the command untouched.
        /// </summary>
        public override bool Query(QueryCommand cmd)
        {
            switch (cmd.m_OperateID)
            {
                case 0:                 //曲线所绑定的信号信息查询 ; wParam=List<SignalInfo>;lParma = null
                    List<SignalInfo> sis = new List<SignalInfo>();
                    // Every SignalInfo gets the same runSN, which is the one taken from the most
                    // recent single drop (command 3).
                    signals.ForEach(F => sis.Add(new SignalInfo(F)
                    {
                        RunSerialNumber = runSN,
                    }));
                    cmd.m_wParam = sis;
                    break;
                case 3: //是否支持信号的解析 wParam = true;
                    cmd.m_wParam = true;
                    break;
            }
            return true;
        }
        public override bool ReceiveOperateID(Command cmd)
        {
            switch (cmd.m_OperateID)
            {
                case 3: //拖入信号; wParam = Signal
                    // lParam must be a string or null, or the cast throws. Unlike command 7, this
                    // path does not check whether the signal is already bound.
                    if(cmd.m_wParam is Signal)
                    {
                        runSN = (string)cmd.m_lParam;
                        AddController(cmd.m_wParam as Signal);
                    }
                    break;
                case 4: //拖出信号; wParam = Signal;
                    if (cmd.m_wParam is Signal)
                        DeleteController((Signal)cmd.m_wParam);
                    break;
                //独立显示
                case 100:
                    (m_Parent as OscilloscopeControl).MainControl.dhChart.IsDisplayAlone = (bool)cmd.m_wParam;
                    break;
                //同时添加或删除
                case 7:
                    // A true lParam binds only the keys not already in signals. A false lParam
                    // removes every key, and DeleteController ignores unbound ones. The dictionary
                    // values are not read.
                    Dictionary<Signal, string> signalDic = cmd.m_wParam as Dictionary<Signal, string>;
                    if((bool)cmd.m_lParam)
                    {
                        foreach(var s in signalDic.Keys.Except(signals))
                        {
                            AddController(s);
                        }
                    }
                    else
                    {
                        foreach(var s in signalDic.Keys)
                        {
                            DeleteController(s);
                        }
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// The three appends happen together so that signals, prePoses and dss keep matching
        /// indexes.
        /// </summary>
        private void AddController(Signal signal)
        {
            signals.Add(signal);
            RegisterSignal(signal);
            // The starting position is the buffer's current end, so only data that arrives after
            // binding is drawn. For example, if the end is 1000 at drop time, the first refresh
            // reads from 1000.
            prePoses.Add(signal.GetSerialBufferEndPos());

            // GetColor is read as a packed ARGB int and split into channels for the WPF colour.
            System.Drawing.Color clr = System.Drawing.Color.FromArgb(signal.GetColor());
            DataSeries ds = new DataSeries
            {
                ShapeId = new OscilloscopeLines().ShapeId,
                Color = System.Windows.Media.Color.FromArgb(clr.A,clr.R,clr.G,clr.B),
                DataPoints = new List<DataPoint>()            
            };
            dss.Add(ds);

            (m_Parent as OscilloscopeControl).MainControl.dhChart.AddDataSeries(ds);
        }

        private void DeleteController(Signal signal)
        {
            // The index is taken before any removal, because it selects the matching entries in
            // prePoses and dss and the chart series at the same position.
            int index = signals.IndexOf(signal);
            if (index < 0)
                return;
            UnRegisterSignal(signal);
            signals.Remove(signal);
            prePoses.RemoveAt(index);
            dss.RemoveAt(index);
            MainPanel view = (this.m_Parent as OscilloscopeControl).MainControl;

            // Invoke runs synchronously on the panel's UI thread. It removes the series by index,
            // which relies on the chart's series order matching dss.
            view.Dispatcher.Invoke(new System.Action(() =>
                {
                    if (null != view)
                    {
                        ComChart comChart = view.dhChart;
                        DataSeries ds = comChart.GetDataSeries(index);
                        if(null != ds)
                        {
                            comChart.RemoveDataSeries(ds);
                            comChart.Invalidate();
                        }
                    }
                }));
        }

        /// <summary>
        /// Deletion and closing share one handler, and both only unsubscribe.
        /// </summary>
        private void RegisterSignal(Signal s)
        {
            if(!(null == s))
            {
                s.EventDataChanged += UpdateDataSource;
                s.CoordinateChanged += CoordinateChanged;
                s.EventDelSignal += SignalDeleted;          //信号删除事件
                s.EventSignalClosed += SignalDeleted;   //信号关闭
                s.EventStatusChanged += SignalOff;  //信号状态改变事件
            }
        }

        private void UnRegisterSignal(Signal s)
        {
            if (!(null == s))
            {
                s.EventDataChanged -= UpdateDataSource;
                s.CoordinateChanged -= CoordinateChanged;
                s.EventDelSignal -= SignalDeleted;
                s.EventSignalClosed -= SignalDeleted;   //信号关闭
                s.EventStatusChanged -= SignalOff;
            }
        }

        private void CoordinateChanged(object sender, SignalEventArgs e)
        {
            Signal signal = signals.Find(F => F.GetSerialNumber() == e.datachangesignal.GetSerialNumber());
        }

        /// <summary>
        /// Only the event handlers are detached. The signal, its position and its series stay in
        /// the lists, so RefreshChat still reads its buffer.
        /// </summary>
        private void SignalDeleted(object sender, SignalEventArgs e)
        {
            UnRegisterSignal(e.datachangesignal);
        }

        /// <summary>
        /// This acts only on a change to off. The run serial number and window handle let ViewUtil
        /// mark the signal off.
        /// </summary>
        private void SignalOff(object sender, SignalEventArgs e)
        {
            if (!e.datachangesignal.IsSignalStatusON())
            {
                ViewUtil.SetSignalOff(runSN, e.datachangesignal, hwnd);
            }
        }

        /// <summary>
        /// Reading is deferred to RefreshChat. This handler only flags that new data exists. The
        /// block-serial test uses the incoming signal, so block-serial data never sets the flag.
        /// </summary>
        public void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
           
            Signal signal = args.datachangesignal;
            Signal bindingsignal = signals.Find(F => F.GetSerialNumber() == signal.GetSerialNumber() && !signal.IsBlcokSerial());
            if (null == bindingsignal)
                return;

            m_bRefresChat = true;
        }

        /// <summary>
        /// Returns without work when frozen, when no data event has arrived since the last refresh,
        /// or when there is no panel.
        /// </summary>
        public override void RefreshChat()
        {
            if (m_bFreeze || !m_bRefresChat || null == m_Parent || null == (m_Parent as OscilloscopeControl).MainControl)
                return;

            int xindex = 0;
            int vindex = 0;

            for(vindex = 0;vindex < signals.Count;vindex ++)
            {
                Signal signal = signals[vindex];
                float[] xValues = null;
                float[] yValues = null;
                int flag = 0;
                long pos = signal.GetSerialBufferEndPos();
                // Only new samples are read. For example, with prePoses 1000 and pos 1250, it
                // reads 250 samples starting at 1000 and stores 1250, so the next pass starts
                // there.
                if (pos > prePoses[vindex])
                {
                    signal.ReadSerialDataFromBuffer(flag, prePoses[vindex], pos - prePoses[vindex], ref yValues, ref xValues, true);
                    
                    prePoses[vindex] = pos;
                    // xValues is indexed by yValues.Length, so both arrays are expected to have
                    // the same length.
                    for (xindex = 0; xindex < yValues.Length; xindex++)
                    {
                        dss[vindex].DataPoints.Add(new DataPoint{X = xValues[xindex], Y = yValues[xindex]});
                    }
                }
                xValues = null;
                yValues = null;
            }
            (m_Parent as OscilloscopeControl).MainControl.Dispatcher.Invoke(new System.Action(() =>
            {
                OscilloscopeControl con = m_Parent as OscilloscopeControl;
                if(null != con && null != con.MainControl)
                {
                    con.MainControl.dhChart.Invalidate();
                }
            }));
            // The flag is cleared after the repaint is requested, so the next refresh waits for
            // another data event.
            m_bRefresChat = false;
        }

        /// <summary>
        /// Layout saving and loading are empty, so bound signals are not written to or restored
        /// from the XML.
        /// </summary>
        public override void SaveLayOut(XmlElement node,ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
        }

        public override void LoadLayOut(XmlNode chatnode, IFindSignal findSignal = null, ISignalInfoQuery siQuery = null)
        {
            
        }

        /// <summary>
        /// Word export and import always report failure.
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
        /// Every keyboard and mouse handler returns false and leaves the input to other handlers.
        /// </summary>
        public override bool KeyDown(System.Windows.Forms.Keys key, IntPtr pWnd)
        {
            return false;
        }

        public override bool KeyUp(System.Windows.Forms.Keys key, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonDblClk(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonDown(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonUp(Point point, IntPtr pWnd)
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

        public override bool RButtonDown(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// Accepts every sample setup without preparing anything.
        /// </summary>
        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            return true;
        }

        public override void SyncReceiveOperateID(Command cmd)
        {
            
        }

        /// <summary>
        /// Ending a sample and resetting style both defer entirely to Chat.
        /// </summary>
        public override bool EndSample()
        {
            return base.EndSample();
        }

        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();
        }
    }
}
