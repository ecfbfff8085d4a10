/*
 * A WPF parameter panel for a mileage-table chart, with a strip of alarm lamps. GongliBiaoView
 * gets its chart and GongliBiaoControl through SetChat. It then passes button clicks, text entry,
 * combo choices and numeric-box changes to that control. SetGongliParam and GetGongliParam move
 * the stored settings in and out of the widgets. WpfEllipse is a bindable lamp item that turns red
 * when its value passes a threshold. AlarmEllipse builds one lamp for each signal that
 * GetAlarmType reports as 2, subscribes to each signal's data and name events to keep the lamp
 * current, and always unsubscribes before it empties the list.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Display;
using FenbeVel;
using ObdeVio;
using Algorithm;
using System.Windows.Input;
using RunGongliLine;
using System.Windows.Media;
using System.Collections.Generic;


namespace ViewControl
{
    /// <summary>
    /// GongliBiaoView.xaml 的交互逻辑
    /// </summary>
    public partial class GongliBiaoView : UserControl, IParamControl
    {
        public GongliBiaoView()
        {
            // Named elements exist only after InitializeComponent, so the value-change handlers
            // can be attached only after it; SetGongliParam later detaches and reattaches these
            // same handlers.
            InitializeComponent();
            AddEvents();
        }


        #region 成员
        /// <summary>
        /// Supplies the style parameters that are pushed into the control, both in SetChat and
        /// again before the mileage window opens.
        /// </summary>
        private Chat m_Chat;
        /// <summary>
        /// Set only by SetChat; until then the click and selection handlers return early because
        /// this field is null.
        /// </summary>
        private GongliBiaoControl m_GongliBiaoControl;
        /// <summary>
        /// Decides whether the demo button stops or starts the demo; it changes only after the
        /// control reports success.
        /// </summary>
        private bool m_bDemoRunning;

        #endregion
        

        #region IParamControl接口

        public UserControl GetParamControl()
        {
            return this;
        }

        public void SetChat(Chat chat,CommonControl control)
        {
            m_Chat = chat;
            m_GongliBiaoControl = control as GongliBiaoControl;
            // Copies the chart's style into the control right away, so the control has a style
            // before any button is used.
            m_GongliBiaoControl.SetSytleParam(m_Chat.GetSytleParam());
        }

        public void ResetParam()
        {

        }

        public void SetViewSync(bool bSync)
        {
            
        }

        public void AddChildControl(UserControl control)
        {
            
        }

        /// <summary>
        /// Returns null; this panel has no view-sync check box to offer.
        /// </summary>
        public CheckBox GetViewSyncCheckBox()
        {
            return null;
        }

        public void DisposeControl()
        {
            
        }


        #endregion

        #region 事件响应
        /// <summary>
        /// Lets StopDemo marshal ChangeDemoContent onto the dispatcher thread through
        /// Dispatcher.Invoke.
        /// </summary>
        private delegate void ChangeView();

        //导入线路信息
        private void ButtonClick_ImportLineInfo(object sender, RoutedEventArgs e)
        {
            if (null == m_GongliBiaoControl)
            {
                return;
            }

            // The combo's selected index is passed as the line type. A result of 1 shows message
            // 3603 as information, 0 shows message 3604 as an error, and any other value shows
            // nothing.
            int nret = m_GongliBiaoControl.LoadGongLiBiaoInfo(comboType.SelectedIndex);
            if (nret == 1)
            {
                DHMsgBox.Show(3603, DHMsgBoxIcon.Information, null, false, 9);
            }
            else if(nret==0)
            {
                DHMsgBox.Show(3604, DHMsgBoxIcon.Error, null, false, 9);
            }

        }

        //里程表
        private void ButtonClick_SpeedMileage(object sender, RoutedEventArgs e)
        {
            if (null == m_GongliBiaoControl)
            {
                return;
            }

            // Re-reads the chart style before the window opens, so style changes made since
            // SetChat are applied.
            m_GongliBiaoControl.SetSytleParam(m_Chat.GetSytleParam());
            m_GongliBiaoControl.SpeedMileageWnd();
        }

        //定初始位置
        private void ButtonClick_InitPos(object sender, RoutedEventArgs e)
        {
            if (null == m_GongliBiaoControl)
            {
                return;
            }

            m_GongliBiaoControl.SetMileageInitPos();
        }

        //定线路位置
        private void ButtonClick_CorrectPos(object sender, RoutedEventArgs e)
        {
            if (null == m_GongliBiaoControl)
            {
                return;
            }

            m_GongliBiaoControl.SetMileageCorrectPos();
        }

        private void ButtonClick_GongliBiaoDemo(object sender, System.Windows.RoutedEventArgs e)
        {
            if (null==m_GongliBiaoControl)
            {
                return;
            }


            // The flag, the button text and the DemoCompleted subscription change only when the
            // stop or start call returns true. A manual stop removes StopDemo from DemoCompleted,
            // and a start adds it.
            if (m_bDemoRunning)//等待播放停止
            {
                if (m_GongliBiaoControl.GongliBiaoStopDemo())
                {
                    m_bDemoRunning = false;
                    GonglibiaoDemo.Content = MultiLanguage.GetText(3609);
                    m_GongliBiaoControl.DemoCompleted -= StopDemo;
                }
            }
            else
            {
                if (m_GongliBiaoControl.GongliBiaoStartDemo())
                {
                    m_bDemoRunning = true;
                    GonglibiaoDemo.Content = MultiLanguage.GetText(3610);
                    m_GongliBiaoControl.DemoCompleted += StopDemo;
                }
            }
            
        }

        /// <summary>
        /// Handles DemoCompleted by stopping the demo. The UI reset goes through Dispatcher.Invoke,
        /// so the button content is changed on the dispatcher's thread whatever thread raised the
        /// event.
        /// </summary>
        public void StopDemo(object sender, EventArgs e)
        {
            if (m_GongliBiaoControl.GongliBiaoStopDemo())
            {
                this.Dispatcher.Invoke(new ChangeView(ChangeDemoContent));
            }
        }

        public void ChangeDemoContent()
        {
            m_bDemoRunning = false;
            GonglibiaoDemo.Content = MultiLanguage.GetText(3609);
        }
        

        //车轮直径响应事件
        private void TextBoxKeyDown_WheelDiameter(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter commits the text the same way losing focus does; the event arguments are
            // passed as null because the focus handler never reads them.
            if (e.Key == Key.Return)
            {
                TextBoxLostFocus_WheelDiameter(sender, null);
            }
        }

        private void TextBoxLostFocus_WheelDiameter(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (null==tb)
            {
                return;
            }

            string box = tb.Text;
            // The text must parse as a double in the current culture. Empty or non-numeric text
            // is ignored.
            double db;
            // TryParse uses the current culture, so the decimal separator depends on the machine's
            // settings.
            if (!double.TryParse(box, out db))
            {
                return;
            }
            m_GongliBiaoControl.SetWheelDiameter(db);
        }

        /// <summary>
        /// Each call adds one more subscription, so calls must be paired with DeleteEvents to avoid
        /// each change being sent twice.
        /// </summary>
        public void AddEvents()
        {
            WheelDiameter.ValueChanged += new RoutedEventHandler(WheelDiameter_ValueChanged);
            ShowKilometre.ValueChanged += new RoutedEventHandler(ShowKilometre_ValueChanged);
        }

        public void DeleteEvents()
        {
            WheelDiameter.ValueChanged -= WheelDiameter_ValueChanged;
            ShowKilometre.ValueChanged -= ShowKilometre_ValueChanged;
        }

        void WheelDiameter_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Every change of the numeric box goes straight to the control; SetGongliParam
            // detaches this handler so that loading settings does not resend them.
            m_GongliBiaoControl.SetWheelDiameter(WheelDiameter.Value);
        }

        void ShowKilometre_ValueChanged(object sender, RoutedEventArgs e)
        {
            m_GongliBiaoControl.SetViewKilometre(ShowKilometre.Value);
        }

        /// <summary>
        /// Also covers the demo button but not the import button, unlike SetGongliBiaoAttribute.
        /// Neither method touches ShowKilometre.
        /// </summary>
        public void SetGongliEnable(bool bEnable)
        {
            btnInitPos.IsEnabled = bEnable;
            btnCorrectPos.IsEnabled = bEnable;
            WheelDiameter.IsEnabled = bEnable;
            comboType.IsEnabled = bEnable;
            GonglibiaoDemo.IsEnabled = bEnable;
        }

        /// <summary>
        /// Covers the import button but leaves the demo button to SetGongliBiaoDemo.
        /// </summary>
        public void SetGongliBiaoAttribute(bool bEnable)
        {
            btnImportLine.IsEnabled = bEnable;
            btnInitPos.IsEnabled = bEnable;
            btnCorrectPos.IsEnabled = bEnable;
            WheelDiameter.IsEnabled = bEnable;
            comboType.IsEnabled = bEnable;
        }

        public void SetGongliBiaoDemo(bool bEnable)
        {
            GonglibiaoDemo.IsEnabled = bEnable;
        }

        //更改线路类型
        private void comboSelectionChanged_Line(object sender, SelectionChangedEventArgs e)
        {
            if (null == m_GongliBiaoControl)
            {
                return;
            }

            // This handler is not among those that DeleteEvents removes. Setting SelectedIndex in
            // SetGongliParam therefore still reaches ChangeRunType whenever the index really
            // changes.
            m_GongliBiaoControl.ChangeRunType(comboType.SelectedIndex);
        }

        public void SetGongliParam(GongliParam param)
        {
            // The handlers are detached while stored values are written, so writing WheelDiameter
            // and ShowKilometre does not call back into the control as if the user had edited
            // them.
            DeleteEvents();
            comboType.SelectedIndex = param.nLineType;
            WheelDiameter.Value = param.dbWheelDiameter;
            ShowKilometre.Value = param.dbShowKilometre;
            AddEvents();
        }

        public void GetGongliParam(out GongliParam param)
        {
            // Mirrors SetGongliParam by reading the same three widgets back into the out struct.
            param.nLineType = comboType.SelectedIndex;
            param.dbWheelDiameter = WheelDiameter.Value;
            param.dbShowKilometre = ShowKilometre.Value;
        }

        #endregion

        #region 报警部分
        
        public void SetLookupSignal(ILookupSignal ILookupSignal, bool m_isAnalysisPanel)
        {
            // The expander's visibility is set before the null check, so it is updated even when
            // no lookup is supplied. On an analysis panel the lamps are never populated.
            Visibility visible = m_isAnalysisPanel ? Visibility.Collapsed : Visibility.Visible;
            alarmExpand.Visibility = visible;
            if (null == ILookupSignal)
            {
                return;
            }
            if (m_isAnalysisPanel)
            {
                return;
            }
            m_AlarmEllipse.SetLookupSignal(ILookupSignal);
        }

        public void RemoveAlarmDataChangeEvent()
        {
            // Unsubscribes every lamp's signal events and empties the lamp list.
            m_AlarmEllipse.Dispose();
        } 

        #endregion

    }

    /// <summary>
    /// Bindable lamp item. Setting Width or Height also sets VerticalX or HorizonY to half the
    /// value (20 gives 10) and raises change notices for both. Assigning VerticalX or HorizonY
    /// directly raises no notice.
    /// </summary>
    class WpfEllipse : INotifyPropertyChanged
    {
        private double _Width;
        private double _Height;
        private string _ChannelName;

        /// <summary>
        /// FindWpfEllipse matches incoming events to lamps by comparing this property with ==.
        /// </summary>
        public Signal m_Signal { get; set; }
        /// <summary>
        /// The alarm threshold, set once when the lamp is created. Changing it raises no notice and
        /// does not recolour the lamp until the next RealValue write.
        /// </summary>
        public double AlarmValue { get; set; }
        
        public double Width
        {
            get { return _Width; }
            set
            {
                _Width = value;
                VerticalX = value/2;
                OnPopertyChanged("Width");
                OnPopertyChanged("VerticalX");
            }
        }

        public double VerticalX { get; set; }

        public double Height
        {
            get { return _Height; }
            set
            {
                _Height = value;
                HorizonY = value/2;
                OnPopertyChanged("Height");
                OnPopertyChanged("HorizonY");
            }
        }

        public double HorizonY { get; set; }

        public string ChannelName
        {
            get { return _ChannelName; }
            set
            {
                _ChannelName = value;
                OnPopertyChanged("ChannelName");
            }
        }

        public float _RealValue;
        /// <summary>
        /// Raises no notice for RealValue itself, only for the brush. The comparison is strict:
        /// with AlarmValue 5.0, a value of 5.0 stays green and 5.1 turns red.
        /// </summary>
        public float RealValue
        {
            get
            {
                return _RealValue;
            }
            set
            {
                _RealValue = value;
                Brush brush = greenBrush;
                if (_RealValue > AlarmValue)
                {
                    brush = Brushes.Red;
                }
                EllipseBrush = brush;
            }
        }

        private Brush _EllipseBrush;
        public Brush EllipseBrush
        {
            get
            {
                return _EllipseBrush;
            }
            set
            {
                _EllipseBrush = value;
                OnPopertyChanged("EllipseBrush");
            }
        }

        private Visibility _VerticalLineVisibility;
        /// <summary>
        /// Set to Collapsed for the last two lamps by AlarmEllipse.SetLookupSignal; it is not set
        /// anywhere else in this code.
        /// </summary>
        public Visibility VerticalLineVisibility
        {
            get
            {
                return _VerticalLineVisibility;
            }
            set
            {
                _VerticalLineVisibility = value;
                OnPopertyChanged("VerticalLineVisibility");
            }
        }

        public void Reset()
        {
            // Restores the green brush; AlarmValue and RealValue are left unchanged.
            EllipseBrush = greenBrush;
        }
        public void OnPopertyChanged(string propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Each lamp gets its own fully opaque pure-green brush, which RealValue and Reset share.
        /// </summary>
        SolidColorBrush greenBrush = new SolidColorBrush(Color.FromArgb(255, 0, 255, 0));
    }

    /// <summary>
    /// 报警椭圆小灯控件
    /// </summary>
    public partial class AlarmEllipse : UserControl
    {
        #region 静态
        /// <summary>
        /// These sizes are passed to each new lamp's Width and Height, which gives midpoints of 10.
        /// </summary>
        public const int EllipseWidth = 20;
        public const int EllipseHeight = 20;
        /// <summary>
        /// Bound to lstEllipse in Init, so adding or removing items here updates the list on
        /// screen.
        /// </summary>
        ObservableCollection<WpfEllipse> Ellipses;
        /// <summary>
        /// Remembered so the Loaded handler can rebuild the lamps from the last lookup that was
        /// supplied.
        /// </summary>
        ILookupSignal m_ILookupSignal;
        #endregion

        #region 成员函数
        public AlarmEllipse()
        {
            InitializeComponent();
            Init();
            // Loaded can occur more than once. SetLookupSignal begins with Clear, so each rebuild
            // does not duplicate lamps or event subscriptions.
            this.Loaded += AlarmEllipse_Loaded;
        }


        void Init()
        {
            Ellipses = new ObservableCollection<WpfEllipse>();
            lstEllipse.ItemsSource = Ellipses;
        }
        void AlarmEllipse_Loaded(object sender, RoutedEventArgs e)
        {
            SetLookupSignal(m_ILookupSignal);
        }

        public void SetLookupSignal(ILookupSignal ILookupSignal)
        {
            // Clearing first drops the old lamps and unsubscribes their signals. A null lookup
            // therefore leaves the strip empty, yet keeps the previously stored lookup for the
            // next Loaded.
            Clear();
            if (null == ILookupSignal)
            {
                return;
            }
            m_ILookupSignal = ILookupSignal;
            // The lookup is queried with a device-ID list holding only 1.
            List<int> devIDList = new List<int>() { 1 };
            List<Signal> signals = new List<Signal>();
            ILookupSignal.FindSignal(devIDList, ref signals, true, false);
            if (null == signals || signals.Count == 0)
            {
                return;
            }
            // Only signals whose GetAlarmType returns 2 become lamps; all others are ignored.
            var tempSignals = signals.Where(s => s.GetAlarmType() == 2 ).ToList();
            if (null == tempSignals || tempSignals.Count == 0)
            {
                return;
            }
            
            int nCount = tempSignals.Count;
            for (int i = 0; i < nCount; i++)
            {
                Signal signal = tempSignals[i];
                WpfEllipse ellipse = AddWpfEllipse(signal);
                AddDataChangeEvent(signal);
                AddSignalNameChangedEvent(signal);
                // The last two lamps hide their vertical line. With five signals this affects
                // indices 3 and 4; with one signal only index 0 matches.
                if (i == nCount - 1 || i == nCount - 2)
                {
                    ellipse.VerticalLineVisibility = Visibility.Collapsed;
                }
            }
        }

        private WpfEllipse AddWpfEllipse(Signal signal)
        {
            var ellipse = CreateWpfEllipse(signal);
            Ellipses.Add(ellipse);
            return ellipse;
        }

        private void RemoveWpfEllipse(WpfEllipse ellipse)
        {
            Ellipses.Remove(ellipse);
        }

        /// <summary>
        /// Linear search returning the first lamp bound to the given signal, or null when none
        /// matches or the list is empty.
        /// </summary>
        private WpfEllipse FindWpfEllipse(Signal signal)
        {
            WpfEllipse ellipse = null;
            if (null != Ellipses && Ellipses.Count > 0)
            {
                ellipse = Ellipses.Where(s => s.m_Signal == signal).FirstOrDefault();
            }
            return ellipse;
        }

        private WpfEllipse CreateWpfEllipse(Signal signal)
        {
            WpfEllipse ellipse = new WpfEllipse()
            {
                m_Signal = signal,
                ChannelName = signal.GetName(),
                AlarmValue = GetAlarmValue(signal),
                Width = EllipseWidth,
                Height = EllipseHeight
            };
            return ellipse;
        }

        private float GetAlarmValue(Signal signal)
        {
            // A null signal gives a threshold of 0, so any nonzero reading, taken as a magnitude,
            // shows red.
            float fAlarmValue = 0f;
            if (null != signal)
            {
                fAlarmValue = signal.GetAlarmValue1();
            }
            return fAlarmValue;
        }

        /// <summary>
        /// Must run before the collection is cleared, because the lamps are the only record of
        /// which signals were subscribed. Lamps or signals that are null are skipped.
        /// </summary>
        private void RemoveAllSignalEvent()
        {
            if (null == Ellipses || Ellipses.Count == 0)
            {
                return;
            }
            foreach (var ellipse in Ellipses)
            {
                if (null == ellipse)
                {
                    continue;
                }
                Signal signal = ellipse.m_Signal;
                if (null == signal)
                {
                    continue;
                }
                RemoveDataChangeEvent(signal);
                RemoveSignalNameChangedEvent(signal);
            }
        }

        private void Clear()
        {
            RemoveAllSignalEvent();
            Ellipses.Clear();
        }

        public void Dispose()
        {
            // Only clears the lamps; a later SetLookupSignal or Loaded can rebuild them.
            Clear();
        }

        private void AddSignalNameChangedEvent(Signal signal)
        {
            if (null != signal)
            {
                signal.EventSignalNameChanged += signal_EventSignalNameChanged;
            }
        }

        private void RemoveSignalNameChangedEvent(Signal signal)
        {
            if (null != signal)
            {
                signal.EventSignalNameChanged -= signal_EventSignalNameChanged;
            }
        }

        /// <summary>
        /// The sender is ignored; the signal is taken from the event arguments and located among
        /// the lamps before its name is copied.
        /// </summary>
        private void signal_EventSignalNameChanged(object sender, SignalInfoChangeEventArgs e)
        {
            Signal signal = e.datachangesignal;
            if (null == signal)
            {
                return;
            }
            WpfEllipse ellipse = FindWpfEllipse(signal);
            if (null == ellipse)
            {
                return;
            }
            ellipse.ChannelName = signal.GetName();
        }


        private void AddDataChangeEvent(Signal signal)
        {
            if (null != signal)
            {
                signal.EventDataChanged += signal_EventDataChanged;
            }
        }

        private void RemoveDataChangeEvent(Signal signal)
        {
            if (null != signal)
            {
                signal.EventDataChanged -= signal_EventDataChanged;
            }
        }
        

        private void signal_EventDataChanged(object sender, DataChangedEventArgs e)
        {
            Signal signal = e.datachangesignal;
            if (null == signal)
            {
                return;
            }
            WpfEllipse ellipse = FindWpfEllipse(signal);
            if (null == ellipse)
            {
                return;
            }
            long lpos = signal.GetSerialBufferEndPos();
            // An end position of 0 or less is treated as nothing to read, so the lamp keeps its
            // previous colour.
            if (lpos <= 0)
            {
                return;
            }
            float[] leftvalues = null;
            float[] rightvalues = null;
            // The read uses 0, lpos - 1 and 1 as its first three arguments. Only rightvalues is
            // inspected afterwards.
            signal.ReadSerialDataFromBuffer(0, lpos - 1, 1, ref rightvalues, ref leftvalues, false);
            if (null == rightvalues || rightvalues.Length == 0)
            {
                return;
            }
            float fValue = rightvalues[0];
            // The absolute value of the first element is stored, so a reading of -7.5 is shown and
            // compared as 7.5.
            ellipse.RealValue = Math.Abs(fValue);
        }
        #endregion
    }
}
