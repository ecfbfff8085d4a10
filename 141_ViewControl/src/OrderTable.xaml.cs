/*
 * Keeps a grid of order-analysis rows, one WpfResult per source signal, each showing Bode values
 * and full-cycle values computed by OrderHelper at the current cursor. Callers add and remove Bode
 * and full-cycle signal pairs through AddBodeSignal and RemoveBodeSignal. A row is created on the
 * first pair for a source and dropped once it tracks no signals. Each row subscribes to its
 * signals' change events and rewrites its string properties, and the DataGrid picks these up
 * through PropertyChanged. SetPos only stores the cursor on the rows; RefreshResult or a
 * data-change event recomputes the shown values, and Dispose detaches handlers before clearing the
 * grid.
 */
using Algorithm;
using Common;
using FenbeVel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ZalneBex;


namespace ViewControl
{
    /// <summary>
    /// OrderTable.xaml 的交互逻辑
    /// </summary>
    public partial class OrderTable : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Bound once as the DataGrid's ItemsSource in the constructor, so adding, removing or
        /// clearing rows here updates the grid with no further binding code.
        /// </summary>
        private ObservableCollection<WpfResult> Results;

        /// <summary>
        /// Supplies the online channel manager and analysis time for real-time signals; set through
        /// SetParam, and while null, channel lookup for real-time signals finds nothing.
        /// </summary>
        IMainController m_IMainController;

        /// <summary>
        /// Used with m_RunSerial to look up the recorded run for signals that are not real-time.
        /// </summary>
        IProject m_IProject;

        /// <summary>
        /// Serial of the run to query in m_IProject; a null or empty value makes the non-real-time
        /// channel lookup return null.
        /// </summary>
        string m_RunSerial;

        public OrderTable()
        {
            InitializeComponent();

            Results = new ObservableCollection<WpfResult>();
            dataGrid.ItemsSource = Results;
        }

        /// <summary>
        /// Returns a new list, so later additions or removals in the grid do not change what the
        /// caller holds.
        /// </summary>
        public List<WpfResult> GetResults()
        {
            return Results.ToList();
        }

        public void SetParam(IMainController IMainController, IProject IProject)
        {
            m_IMainController = IMainController;
            m_IProject = IProject;
        }

        public void SetRunSerial(string runSerial)
        {
            m_RunSerial = runSerial;
        }

        /// <summary>
        /// Stores the cursor and time range on each row without recomputing anything; call
        /// RefreshResult afterwards to show values at the new position. Does nothing when there are
        /// no rows.
        /// </summary>
        public void SetPos(double yellowLinePos, int instantIndex, double start, double end)
        {
            if (Results == null || Results.Count == 0)
            {
                return;
            }
            foreach (WpfResult result in Results)
            {
                result.m_YellowLinePos = (float)yellowLinePos;
                result.m_InstantIndex = instantIndex;
                result.m_Start = start;
                result.m_End = end;
            }
        }

        /// <summary>
        /// Finds or creates the row for sourceSignal, then computes the Bode and full-cycle values
        /// and records both signals on it. A new row takes yellowLine and instantIndex as its
        /// cursor, but an existing row keeps its stored cursor, so those arguments have no effect
        /// then.
        /// </summary>
        public void AddBodeSignal(Signal sourceSignal,
                                    Signal orderSignal,
                                    double yellowLine, int instantIndex,
                                    double start, double end,
                                    Signal fullSignal)
        {
            WpfResult result = GetResultBySourceSignal(sourceSignal);
            if (result == null)
            {
                result = WpfResult.CreateWpfResult(sourceSignal, orderSignal,
                                       (float)yellowLine, instantIndex,
                                       start, end, fullSignal);
                // Hooks the new row to source detail and unit changes and, when the full-cycle
                // signal is real-time, to its data changes.
                result.RegisterSourceEvent();
                // The delete subscription is made only when the row is created, so it is the order
                // signal that created the row whose deletion removes it.
                orderSignal.EventDelSignal += orderSignal_EventDelSignal;
                Results.Add(result);
            }

            // Values are filled before the signal is recorded; the row ignores a signal it already
            // lists, so repeating the call only refreshes the values.
            result.FillBodeValue(orderSignal);
            result.AddBodeSignal(orderSignal);
            // A null full-cycle signal blanks the three full-cycle columns, and AddFullSignal then
            // ignores it.
            result.SetFullCycleSignalValue(fullSignal);
            result.AddFullSignal(fullSignal);
        }

        /// <summary>
        /// Runs when a subscribed order signal is deleted and removes the row whose first recorded
        /// signal is the sender, as found by GetResultByOrderSignal.
        /// </summary>
        void orderSignal_EventDelSignal(object sender, SignalEventArgs e)
        {
            Signal eventsigal = sender as Signal;

            WpfResult result = GetResultByOrderSignal(eventsigal);
            Results.Remove(result);
        }

        /// <summary>
        /// Blanks the Bode columns, detaches and forgets desSignal and fullSignal on the row. When
        /// the row lists no signals afterwards, its handlers are released and it leaves the grid.
        /// </summary>
        public void RemoveBodeSignal(Signal sourceSignal, Signal desSignal, Signal fullSignal)
        {
            WpfResult result = GetResultBySourceSignal(sourceSignal);
            if (result != null)
            {
                result.ClearBodeValue();
                result.RemoveDesSignal(desSignal);
                result.RemoveFullSignal(fullSignal);

                if (!result.IsExistDesSignal())
                {
                    result.Dispose();
                    Results.Remove(result);
                }
                // Recomputes the full-cycle columns from fullSignal; a null argument leaves them
                // blank.
                result.SetFullCycleSignalValue(fullSignal);                
                // Detaches the table's delete handler from desSignal; in .NET removing a handler
                // that was never added has no effect.
                desSignal.EventDelSignal -= orderSignal_EventDelSignal;
            }
        }

        /// <summary>
        /// Returns the row whose SourceSignal is the given signal, or null when none matches or the
        /// grid is empty.
        /// </summary>
        private WpfResult GetResultBySourceSignal(Signal sourceSignal)
        {
            WpfResult item = null;
            if (Results != null && Results.Count != 0)
            {
                item = Results.Where(s => s.SourceSignal == sourceSignal).FirstOrDefault();
            }
            return item;
        }

        /// <summary>
        /// Compares only the first entry of each row's lstSignal; since AddBodeSignal records the
        /// order signal before the full-cycle one, that entry is the Bode signal that created the
        /// row unless it was removed since.
        /// </summary>
        private WpfResult GetResultByOrderSignal(Signal orderSignal)
        {
            WpfResult item = null;
            if (Results != null && Results.Count != 0)
            {
                item = Results.Where(s => s.lstSignal.FirstOrDefault() == orderSignal).FirstOrDefault();
            }
            return item;
        }

        /// <summary>
        /// Finds the hardware channel whose analysis source signal is the given signal. Real-time
        /// signals use the online channel manager and analysis time from m_IMainController; others
        /// use the run named by m_RunSerial in m_IProject. Returns null when the signal is null,
        /// either source is unavailable, or no listed channel maps to the signal.
        /// </summary>
        private Channel.HardChannel GetChannelBySourceSignal(Signal signal)
        {
            Channel.HardChannel hardchannel = null;
            Algorithm.AnalysisTime time = null;
            if (signal != null)
            {
                Channel.GroupChannelManage manage = null;
                bool isRealTime = signal.IsRealTime();
                if (isRealTime)
                {
                    if (m_IMainController != null)
                    {
                        manage = m_IMainController.GetOnLineGroupChannelManage();
                        time = m_IMainController.GetOnlineAnalysisTime() as Algorithm.AnalysisTime;
                    }
                }
                else
                {
                    if (m_IProject != null && !string.IsNullOrEmpty(m_RunSerial))
                    {
                        ILookupSignal lookupSignal = m_IProject.GetRunLookupSignal(m_RunSerial);
                        // The run is then used through IRunEx, which exposes its channel manager
                        // and analysis time.
                        if (lookupSignal is IRun)
                        {
                            IRunEx runEx = lookupSignal as IRunEx;

                            manage = runEx.GetChannelGroupManage();
                            time = runEx.GetITimeAnalysis() as Algorithm.AnalysisTime;
                        }
                    }
                }

                if (manage != null && time != null)
                {
                    // Scans the hardware channels the manager returns for style 0 and stops at the
                    // first whose analysis source signal matches.
                    List<Channel.HardChannel> items = manage.GetChannelBaseChannelStyle(0);
                    if (items != null && items.Count > 0)
                    {
                        foreach (Channel.HardChannel channel in items)
                        {
                            Signal analysisSourceSignal = time.GetSignalBaseHardChannel(channel);
                            if (analysisSourceSignal == signal)
                            {
                                hardchannel = channel;
                                break;
                            }
                        }
                    }
                }
            }
            return hardchannel;
        }

        /// <summary>
        /// Drops all rows without detaching their event handlers; Dispose does both.
        /// </summary>
        public void ResetResult()
        {
            Results.Clear();
        }

        /// <summary>
        /// Recomputes each row from its listed signals at the row's stored cursor, so it follows
        /// SetPos when the cursor moves.
        /// </summary>
        public void RefreshResult()
        {
            if (Results == null || Results.Count == 0)
            {
                return;
            }
            foreach (WpfResult result in Results)
            {
                result.RefreshResult();
            }
        }

        /// <summary>
        /// Panel colour goes to the control and grid backgrounds, title colour to the text and both
        /// sets of grid lines; a null parameter leaves the style unchanged.
        /// </summary>
        public void SetStyleParam(Display.StyleParamter param)
        {
            if (param == null)
            {
                return;
            }

            var brush = ElriTix.GetColorBrush(param.ClrChartPanel);
            this.Background = brush;
            this.dataGrid.Background = brush;
            this.dataGrid.RowBackground = brush;

            var forground = ElriTix.GetColorBrush(param.ClrTitle);
            this.Foreground = forground;
            this.dataGrid.Foreground = forground;
            this.dataGrid.HorizontalGridLinesBrush = forground;
            this.dataGrid.VerticalGridLinesBrush = forground;
        }

        /// <summary>
        /// Releases each row's handlers, detaches the table's delete handler from each Bode-type
        /// signal on it, then clears the grid; an empty grid returns at once.
        /// </summary>
        public void Dispose()
        {
            if (Results == null || Results.Count == 0)
            {
                return;
            }

            for (int i = 0; i < Results.Count; i++)
            {
                WpfResult result = Results[i];
                result.Dispose();
                foreach (Signal s in result.lstSignal)
                {
                    if (s.GetSignalType().Equals(SIGNAL_TYPE.SIGNAL_TYPE_BODE))
                    {
                        s.EventDelSignal -= orderSignal_EventDelSignal;
                    }
                }
            }
            Results.Clear();
        }
    }

    /// <summary>
    /// One grid row for a source signal: string properties bound to the grid columns, the Bode and
    /// full-cycle signals it lists, and the cursor used to compute values from them.
    /// </summary>
    public class WpfResult : INotifyPropertyChanged
    {
        /// <summary>
        /// 波德图源信号
        /// </summary>
        public Signal SourceSignal;
        /// <summary>
        /// 全周期源信号
        /// </summary>
        public Signal FullCycleSignal;

        /// <summary>
        /// Bode and full-cycle signals on this row, each listed once; OrderTable drops the row once
        /// this is empty, and refresh and dispose walk it by signal type.
        /// </summary>
        public List<Signal> lstSignal;


        private string _ChannelName;
        private string _TopValueX1;
        private string _FuZhiX1;
        private string _XiangWeiX1;

        private string _TopValueDirect;
        private string _WorkPosition;
        private string _JianXi;

        private string _Detail;
        private string _Unit;

        public WpfResult()
        {
            lstSignal = new List<Signal>();
        }

        public Channel.HardChannel m_HardChannel;

        /// <summary>
        /// Cursor position and index passed to OrderHelper for both Bode and full-cycle values; set
        /// at creation and by OrderTable.SetPos.
        /// </summary>
        public float m_YellowLinePos;

        public int m_InstantIndex;

        public double m_Start;

        public double m_End;

        #region 数据成员属性

        /// <summary>
        /// Each setter raises PropertyChanged with its own name so the bound grid cell redraws,
        /// even when the value is unchanged.
        /// </summary>
        public string ChannelName
        {
            get
            {
                return _ChannelName;
            }
            set
            {
                _ChannelName = value;
                this.OnPropertyChanged("ChannelName");
            }
        }

        public string TopValueX1
        {
            get
            {
                return _TopValueX1;
            }
            set
            {
                _TopValueX1 = value;
                this.OnPropertyChanged("TopValueX1");
            }
        }

        public string FuZhiX1
        {
            get
            {
                return _FuZhiX1;
            }
            set
            {
                _FuZhiX1 = value;
                this.OnPropertyChanged("FuZhiX1");
            }
        }

        public string XiangWeiX1
        {
            get
            {
                return _XiangWeiX1;
            }
            set
            {
                _XiangWeiX1 = value;
                this.OnPropertyChanged("XiangWeiX1");
            }
        }

        public string TopValueDirect
        {
            get
            {
                return _TopValueDirect;
            }
            set
            {
                _TopValueDirect = value;
                this.OnPropertyChanged("TopValueDirect");
            }
        }

        public string WorkPosition
        {
            get
            {
                return _WorkPosition;

            }
            set
            {
                _WorkPosition = value;
                this.OnPropertyChanged("WorkPosition");
            }
        }

        public string JianXi
        {
            get
            {
                return _JianXi;
            }
            set
            {
                _JianXi = value;
                this.OnPropertyChanged("JianXi");
            }
        }

        public string Detail
        {
            get
            {
                return _Detail;
            }
            set
            {
                _Detail = value;
                OnPropertyChanged("Detail");
            }
        }

        public string Unit
        {
            get
            {
                return _Unit;

            }
            set
            {
                _Unit = value;
                this.OnPropertyChanged("Unit");
            }
        }

        #endregion

        /// <summary>
        /// Computes Bode values for desSignal at the row's stored index and cursor and shows the
        /// three results as ToString text.
        /// </summary>
        public void FillBodeValue(Signal desSignal)
        {
            BodeResult bodeResult = OrderHelper.GetBodeResult(desSignal, this.m_InstantIndex, this.m_YellowLinePos);

            TopValueX1 = bodeResult.m_TopValueX1.ToString();
            FuZhiX1 = bodeResult.m_FuZhiX1.ToString();
            XiangWeiX1 = bodeResult.m_XiangWeiX1.ToString();
        }

        /// <summary>
        /// Blanks only the three Bode columns; the full-cycle columns keep their values.
        /// </summary>
        public void ClearBodeValue()
        {
            TopValueX1 = "";
            FuZhiX1 = "";
            XiangWeiX1 = "";
        }

        /// <summary>
        /// Blanks the three full-cycle columns first, so any early return leaves them empty. It
        /// then reads four calibration parameters from SourceSignal, picks a coefficient mode from
        /// UseCoiefType, and passes them with the row's cursor to OrderHelper.
        /// </summary>
        public void SetFullCycleSignalValue(Signal signal)
        {
            TopValueDirect = "";
            WorkPosition = "";
            JianXi = "";

            if (signal == null)
            {
                return;
            }
            if (this.SourceSignal == null)
            {
                return;
            }
            object obj;

            if (!SourceSignal.GetParamValue("UseCoiefType", null, out obj)) 
            {
                return;
            }
            // Unboxing needs the stored object to be a boxed byte; any other boxed type throws
            // InvalidCastException.
            int type = (byte)obj;

            if (!SourceSignal.GetParamValue("TransFactor", null, out obj))
            {
                return;
            }
            double factor = (double)obj;

            if (!SourceSignal.GetParamValue("Calibrate", null, out obj))
            {
                return;
            }
            Channel.CalibrateParam calibrate = (Channel.CalibrateParam)obj;

            if (!SourceSignal.GetParamValue("CalibrateCoief", null, out obj))
            {
                return;
            }
            Channel.CalibrateCoief coief = (Channel.CalibrateCoief)obj;

            bool isValueCoeff = false;
            float[] fCoeff = null;
            // Type 0 sets the value-coefficient flag with no array; type 2 takes the first two
            // calibration coefficients only when the power is at most 1 and at least two exist,
            // e.g. power 1 with {a, b, c} gives {a, b}; type 1 uses B then K. Any other type, or
            // type 2 failing those checks, passes false and null.
            if (type == 0)
            {
                isValueCoeff = true;
            }
            else if (type == 2)
            {
                int nPower = calibrate.m_nCalPower;
                if (nPower <= 1)
                {
                    float[] calCoeff = calibrate.m_fltCalCoef;
                    if (calCoeff != null && calCoeff.Length >= 2)
                    {
                        fCoeff = new float[] { calCoeff[0], calCoeff[1] };
                    }
                }
            }
            else if (type == 1)
            {
                fCoeff = new float[] { (float)coief.m_dbBCoief, (float)coief.m_dbKCoief };
            }

            // 初值相位
            bool useInitValue = SourceSignal.GetMeasureType() == 0;

            // useInitValue is true only when the source measure type is 0.
            FullCycleResult fullCycleResult = OrderHelper.GetFullCycleResult(signal, m_InstantIndex, this.m_YellowLinePos,
                                                                             isValueCoeff, factor, fCoeff, useInitValue);

            TopValueDirect = fullCycleResult.m_TopValueDirect.ToString();
            WorkPosition = fullCycleResult.m_WorkPosition.ToString();
            JianXi = fullCycleResult.m_JianXi.ToString();
        }

        /// <summary>
        /// Records a Bode signal once; a duplicate is ignored, and only a real-time signal gets a
        /// handler that recomputes the Bode columns on data changes.
        /// </summary>
        public void AddBodeSignal(Signal signal)
        {
            if (lstSignal == null)
            {
                return;
            }
            if (lstSignal.Contains(signal))
            {
                return;
            }
            if (signal.IsRealTime())
            {
                AddBodeDataChangeEvent(signal);
            }
            lstSignal.Add(signal);
        }

        private void AddBodeDataChangeEvent(Signal signal)
        {
            if (signal != null)
            {
                signal.EventDataChanged += new EventHandler<DataChangedEventArgs>(BodeSignalDataChanged);
            }
        }

        /// <summary>
        /// Removing with a new delegate works because delegates compare equal by target and method.
        /// </summary>
        private void RemoveBodeDataChangeEvent(Signal signal)
        {
            if (signal != null)
            {
                signal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(BodeSignalDataChanged);
            }
        }

        /// <summary>
        /// Recomputes from the signal carried in the event arguments, not from sender.
        /// </summary>
        void BodeSignalDataChanged(object sender, DataChangedEventArgs e)
        {
            Signal changedsignal = e.datachangesignal;
            FillBodeValue(changedsignal);
        }

        /// <summary>
        /// Called once after CreateWpfResult; the full-cycle subscription is made only when
        /// FullCycleSignal is non-null and real-time.
        /// </summary>
        public void RegisterSourceEvent()
        {
            AddFullCycleSignalDataChangeEvent(this.FullCycleSignal);
            AddSourceSignalDetailChangeEvent(this.SourceSignal);
            AddSourceSignalUnitChangeEvent(this.SourceSignal);
        }

        private void AddSourceSignalDetailChangeEvent(Signal signal)
        {
            if (signal != null)
            {
                signal.EventBaseChanged += new EventHandler<SignalEventArgs>(signal_EventBaseChanged);
            }
        }

        private void RemoveSourceSignalDetailChangeEvent(Signal signal)
        {
            if (signal != null)
            {
                signal.EventBaseChanged -= new EventHandler<SignalEventArgs>(signal_EventBaseChanged);
            }
        }

        /// <summary>
        /// Updates Detail from the signal in the event arguments; an event without a signal is
        /// ignored.
        /// </summary>
        void signal_EventBaseChanged(object sender, SignalEventArgs e)
        {
            Signal changedsignal = e.datachangesignal;
            if (changedsignal == null)
            {
                return;
            }
            Detail = changedsignal.GetSignalDetail();
        }

        /// <summary>
        /// Has no null guard, unlike the detail subscription; a null source would already have
        /// thrown in CreateWpfResult.
        /// </summary>
        private void AddSourceSignalUnitChangeEvent(Signal signal)
        {
            signal.EventUnitChanged += new EventHandler<SignalInfoChangeEventArgs>(signal_EventUnitChanged);
        }

        private void RemoveSourceSignalUnitChangeEvent(Signal signal)
        {
            signal.EventUnitChanged -= new EventHandler<SignalInfoChangeEventArgs>(signal_EventUnitChanged);
        } 

        /// <summary>
        /// Reads the unit from SourceSignal rather than from the event arguments.
        /// </summary>
        void signal_EventUnitChanged(object sender, SignalInfoChangeEventArgs e)
        {
            this.Unit = this.SourceSignal.GetUnit();
        }

        public void AddFullSignal(Signal signal)
        {
            // A Bode signal with no full-cycle partner hands null here (OrderTable.AddBodeSignal).
            if (lstSignal == null || signal == null)
            {
                return;
            }
            // A signal already listed is ignored, so each full-cycle signal appears once.
            if (lstSignal.Contains(signal))
            {
                return;
            }
            if (signal.IsRealTime())
            {
                AddFullCycleSignalDataChangeEvent(signal);
            }
            lstSignal.Add(signal);
        }

        /// <summary>
        /// Subscribes only real-time signals; recorded signals are recomputed only through
        /// RefreshResult.
        /// </summary>
        private void AddFullCycleSignalDataChangeEvent(Signal signal)
        {
            if (signal != null && signal.IsRealTime())
            {
                signal.EventDataChanged += new EventHandler<DataChangedEventArgs>(FullCycleSignalDataChanged);
            }
        }

        private void RemoveFullCycleSignalDataChangeEvent(Signal signal)
        {
            if (signal != null)
            {
                signal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(FullCycleSignalDataChanged);
            }
        }

        /// <summary>
        /// Ignores events without a signal; otherwise recomputes the full-cycle columns from it.
        /// </summary>
        void FullCycleSignalDataChanged(object sender, DataChangedEventArgs e)
        {
            Signal changedSignal = e.datachangesignal;
            if (changedSignal != null)
            {
                SetFullCycleSignalValue(changedSignal);
            }            
        }

        /// <summary>
        /// A signal not on the row is ignored; otherwise the handler for its type is detached and
        /// it is removed.
        /// </summary>
        public void RemoveDesSignal(Signal signal)
        {
            if (lstSignal == null)
            {
                return;
            }
            if (!lstSignal.Contains(signal))
            {
                return;
            }            
            RemoveDesSignalEvent(signal);
            lstSignal.Remove(signal);
        }

        /// <summary>
        /// Same steps as RemoveDesSignal; both choose the handler to detach by the signal's own
        /// type.
        /// </summary>
        public void RemoveFullSignal(Signal signal)
        {
            if (lstSignal == null)
            {
                return;
            }
            if (!lstSignal.Contains(signal))
            {
                return;
            }
            RemoveDesSignalEvent(signal);
            lstSignal.Remove(signal);
        }

        /// <summary>
        /// Only Bode and full-cycle time signals have a handler detached; other types are left as
        /// they are.
        /// </summary>
        private void RemoveDesSignalEvent(Signal signal)
        {
            if (signal == null)
            {
                return;
            }
            int signalType = signal.GetSignalType();
            if (signalType == SIGNAL_TYPE.SIGNAL_TYPE_BODE)
            {
                RemoveBodeDataChangeEvent(signal);
            }
            if (signalType == SIGNAL_TYPE.SIGNAL_TYPE_FULLCYCLE_TIME)
            {
                RemoveFullCycleSignalDataChangeEvent(signal);
            }
        }

        /// <summary>
        /// True while any Bode or full-cycle signal remains listed.
        /// </summary>
        public bool IsExistDesSignal()
        {
            bool result = false;
            if (lstSignal != null && lstSignal.Count > 0)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Recomputes each listed signal by type in list order; with several signals of one type,
        /// the last one listed leaves its values shown.
        /// </summary>
        public void RefreshResult()
        {
            if (lstSignal != null && lstSignal.Count > 0)
            {
                foreach (Signal s in lstSignal)
                {
                    int signalType = s.GetSignalType();
                    if (signalType == SIGNAL_TYPE.SIGNAL_TYPE_BODE)
                    {
                        this.FillBodeValue(s);
                    }
                    else if (signalType == SIGNAL_TYPE.SIGNAL_TYPE_FULLCYCLE_TIME)
                    {
                        this.SetFullCycleSignalValue(s);
                    }
                }
            }
        }

        #region 公共方法

        /// <summary>
        /// Builds a row with cursor and signals set; ChannelName comes from the Bode signal, Detail
        /// and Unit from the source. It neither lists desSignal nor subscribes to events;
        /// OrderTable.AddBodeSignal does both.
        /// </summary>
        public static WpfResult CreateWpfResult(Signal sourceSignal, 
                                                Signal desSignal, 
                                                float yellowLine, int instantIndex, 
                                                double start, double end,
                                                Signal fullCycleSignal)
        {
            WpfResult result = new WpfResult()
            {
                m_YellowLinePos = yellowLine,
                m_InstantIndex = instantIndex,
                m_Start = start,
                m_End = end,
                SourceSignal = sourceSignal,
                ChannelName = desSignal.GetName(),
                Detail = sourceSignal.GetSignalDetail(),
                FullCycleSignal = fullCycleSignal,
                Unit = sourceSignal.GetUnit()
            };

            return result;
        }

        /// <summary>
        /// Detaches the source, full-cycle and per-signal handlers but leaves lstSignal filled, so
        /// OrderTable.Dispose can still walk it afterwards.
        /// </summary>
        public void Dispose()
        {
            RemoveFullCycleSignalDataChangeEvent(this.FullCycleSignal);
            RemoveSourceSignalDetailChangeEvent(this.SourceSignal);
            RemoveSourceSignalUnitChangeEvent(this.SourceSignal);

            foreach (Signal signal in lstSignal)
            {
                RemoveDesSignalEvent(signal);
            }
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises nothing when there is no subscriber.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
