/*
 * Lets the user edit one counter channel's settings, and each change is written to the hardware
 * straight away. SetChannel takes the channel, controllers and list view, keeps a backup of the
 * signal and an XML snapshot of the hardware channel, then calls InitParam to fill the controls.
 * Most edit handlers follow the same order: StopSample(false), ModifyParam, InitParam to reload
 * the UI, then ScopSample. InitParam unhooks all handlers while it writes to the controls and
 * hooks them again at the end. Cancel restores the name, the description and the XML snapshot; the
 * left and right buttons move along the shared ListCollectionView by calling SetChannel again.
 */
using System;
using System.Windows;
using Channel;
using System.Linq;
using System.Collections.Generic;
using FenbeVel;
using ObdeVio;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Common;
using Algorithm;
using System.ComponentModel;
using System.Xml;


namespace ParamSetup
{
    /// <summary>
    /// EditCounterWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EditCounterWindow : Window, INotifyPropertyChanged
    {
        #region 参数

        /// <summary>
        /// Written one after the other to the CLR parameter by btnReset_Click: first ON, then OFF.
        /// </summary>
        public const string rightStr = "ON";
        public const string wrongStr = "OFF";

        /// <summary>
        /// Raised by RemovePropertyChangeEvent and AddPropertyChangeEvent when the left or right
        /// button moves to another channel; a raise with no subscriber is skipped.
        /// </summary>
        public event Action<WPFPluse> UnRegisterEvent;
        public event Action<WPFPluse> RegisterEvent;
        /// <summary>
        /// Shared with the caller; its CurrentPosition decides which channel the left and right
        /// buttons go to next.
        /// </summary>
        private ListCollectionView _ListCollectionView;


        //所编辑窗口的通道
        private WPFPluse _channel;

        private Channel.HardChannel hardChannel;//硬通道对象
        /// <summary>
        /// Built from hardChannel in SetChannel and passed as the channel key to each ModifyParam
        /// call.
        /// </summary>
        private Channel_Key m_ChannelInfo;
        private IHardWareCtrl m_HardWareCtrl;
        private IMainController m_MainController;

        /// <summary>
        /// A clone of the signal taken in SetChannel; CancelHard reads the name and description
        /// back from it.
        /// </summary>
        Signal BackupSignal;
        /// <summary>
        /// XML snapshot of the hardware channel, taken in SetChannel and loaded again by
        /// CancelHard.
        /// </summary>
        private XmlElement xmlElement;
        private GridLength AutoLength = GridLength.Auto;
        /// <summary>
        /// Static, so the checkbox value stays the same across every window of this type and across
        /// channel moves; it only turns btnReset on or off and is never sent to the hardware.
        /// </summary>
        private static bool m_IsCanResetWhenMeasure = true;
        /// <summary>
        /// Counts InitParam runs and is never reset; CancelHard reads a value of 1 as "only the
        /// first load happened".
        /// </summary>
        private int initCount;

        #endregion
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public EditCounterWindow()
        {
            InitializeComponent();
            ShowInTaskbar = false;
            // Lets the user drag the window by pressing the left mouse button on it.
            MouseLeftButtonDown += new MouseButtonEventHandler(EditCounterWindow_MouseLeftButtonDown);
        }

        private void EditCounterWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        public ListCollectionView ListCollectionView
        {
            get { return _ListCollectionView; }
            set { _ListCollectionView = value; }
        }
        #endregion
        #region 属性
        /// <summary>
        /// Raises PropertyChanged with the name "channel" on each set.
        /// </summary>
        public WPFPluse channel
        {
            get { return _channel; }
            set
            {
                _channel = value;
                OnPropertyChanged("channel");
            }
        }



        #endregion



        #region 方法
        /// <summary>
        /// The order matters: ListCollectionView must be set before SetLeftRightButtonEnable reads
        /// it, and hardChannel before InitParam. Move calls this again, so the backups are taken
        /// again for every channel the user moves to.
        /// </summary>
        public void SetChannel(WPFPluse Channel, IMainController maincontroller, IHardWareCtrl HardWareCtrl, ListCollectionView mListCollectionView)
        {
            channel = Channel;
            hardChannel = Channel.m_HardChannel;//获取当前的硬通道对象
            // The element comes from a throwaway XmlDocument and is only a container that
            // hardChannel.Save fills.
            xmlElement = new XmlDocument().CreateElement("Channel");
            hardChannel.Save(xmlElement);
            BackupSignal = Channel.Signal.Clone(null);
            m_MainController = maincontroller;
            m_HardWareCtrl = HardWareCtrl;
            m_ChannelInfo = new Channel_Key(hardChannel);
            ListCollectionView = mListCollectionView;
            SetLeftRightButtonEnable();
            // Title is localized text 410 followed by a space and the channel ID, for example
            // "<text> 3" for ID 3.
            tbTitle.Text = string.Format(MultiLanguage.GetText(410) + " {0}", channel.ID);
            this.DataContext = channel;
            //初始化编辑窗口的通用信息、类型信息等
            InitParam();
        }

        /// <summary>
        /// 初始化编辑窗口的通用信息、类型信息等：摘下事件后按通道和硬件当前参数重填各项、重建硬件参数行，再挂回事件
        /// </summary>
        private void InitParam()
        {
            // Runs on every call, including the first load and each channel move, so CancelHard
            // can tell whether anything went beyond the first load.
            initCount++;
            // Handlers are removed first because setting cbUnit.Text, the checkboxes and the text
            // boxes below would otherwise start the edit handlers and write values back to the
            // hardware.
            RemoveEvent();
            channel.RefreshParam();
            tbChannelName.Text = channel.ChannelName;
            txtDescri.Text = channel.SignalDetail;
            cbUnit.Text = channel.DataUnit;
            txtTransFactor.Text = hardChannel.m_fltTransFactor.ToString();
            PulseCounterChnParam param = hardChannel.m_MeasureInfo as PulseCounterChnParam;
            // The zero box is only filled when the measure info is a PulseCounterChnParam;
            // otherwise it keeps its old text.
            if (param != null)
                txtZeroValue.Text = param.m_fltZeroValue.ToString();
            // The hardware returns this parameter as a string, and only "1" counts as checked.
            cbResetWhenStartMeasure.IsChecked = m_HardWareCtrl.GetParamValue(hardChannel, (int)HardParamID.InitReset) == "1";
            cbCanResetWhenMeasure.IsChecked = m_IsCanResetWhenMeasure;
            Speed_PosVisible();
            // Dynamic rows come from the hardware's parameter list for this instrument, interface
            // and measure type, after FilterParamInfos drops some IDs.
            InitCommonSetup(FilterParamInfos(m_HardWareCtrl.GetShowParamList(hardChannel.m_nInstrumentType,
                                                                             hardChannel.m_nInterfaceType,
                                                                             hardChannel.MeasureType)));
            SetResetButtonEnable();
            AddEvent();
        }

        private void SetResetButtonEnable()
        {
            btnReset.SetValue(Button.IsEnabledProperty, EditCounterWindow.m_IsCanResetWhenMeasure);
        }


        /// <summary>
        /// 检查通道的数据类型合法性
        /// </summary>
        /// <param name="lstAll"></param>
        /// <returns></returns>
        private List<ShowParamInfo> FilterParamInfos(List<ShowParamInfo> lstAll)
        {
            // Returns a new list holding every entry except those with ShowParamID 208, 209 or 15;
            // the input list is not changed.
            List<ShowParamInfo> lstShow = new List<ShowParamInfo>();
            foreach (ShowParamInfo item in lstAll)
            {
                if (item.ShowParamID == 208 || item.ShowParamID == 209 || item.ShowParamID == 15)
                    continue;
                lstShow.Add(item);
            }
            return lstShow;
        }


        private Visibility GetVisibility(bool isVisibole)
        {
            if (isVisibole)
                return Visibility.Visible;
            else
                return Visibility.Collapsed;
        }


        /// <summary>
        /// Rebuilds leftComGrid with one row for each parameter: an edit box or a combo box after a
        /// label. ValueA and ValueB are kept out of the grid and go to the fixed txtPos and
        /// txtSpeed boxes instead.
        /// </summary>
        private void InitCommonSetup(List<ShowParamInfo> Params)
        {
            int nRowIndex = 0;
            // Child controls are cleared, so each InitParam run builds new controls with new
            // handlers.
            leftComGrid.Children.Clear();
            ComboBox cmbParam = null;
            Style txtBlockStyle = this.TryFindResource("DHComTextBlockStyle") as Style;
            Style txtBoxStyle = this.TryFindResource("txtBoxStyle") as Style;//自定义

            //第二种方式：开启一个新的集合
            List<ShowParamInfo> showParams = new List<ShowParamInfo>(Params);
            foreach (ShowParamInfo Param in showParams)
            {
                if (Param.ShowParamID == (int)HardParamID.ValueA || Param.ShowParamID == (int)HardParamID.ValueB)
                {
                    // This changes the caller's list; InitParam passes a list that
                    // FilterParamInfos has just built.
                    Params.Remove(Param);
                }
            }

            foreach (ShowParamInfo Param in Params)
            {
                leftComGrid.RowDefinitions.Add(new RowDefinition() { Height = AutoLength });
                StackPanel sp = new StackPanel() { Orientation = Orientation.Horizontal };

                //参数名称
                TextBlock txtblk = new TextBlock() { Style = txtBlockStyle,  Text = string.Format("{0}", Param.ShowParamName) };
                sp.Children.Add(txtblk);
                switch (Param.ShowType)
                {
                    case ShowParamInfo.SHOW_TYPE_EDIT:
                        TextBox txtedit = new TextBox() { Width = 180, Margin = new Thickness(2, 0, 0, 0), Style = txtBoxStyle };
                        InitTextBox(txtedit, Param);
                        // Enter and losing focus both lead to tb_LostFocus, which finds the
                        // parameter through the Tag set by InitTextBox.
                        txtedit.PreviewKeyDown += new KeyEventHandler(tb_PreviewKeyDown);
                        txtedit.LostFocus += new RoutedEventHandler(tb_LostFocus);
                        sp.Children.Add(txtedit);
                        break;
                    case ShowParamInfo.SHOW_TYPE_COMBOX:
                        cmbParam = new ComboBox() { Width = 180, Margin = new Thickness(2, 0, 0, 0) };
                        WpfExtFun.AddRange(cmbParam.Items, m_HardWareCtrl.GetParamSelectValue(hardChannel, Param.ShowParamID));
                        // SelectedValue is set before SelectionChanged is hooked, so filling the
                        // box does not write anything to the hardware.
                        cmbParam.SelectedValue = m_HardWareCtrl.GetParamValue(hardChannel, Param.ShowParamID);
                        // cmbParam_SelectionChanged reads the parameter from the Tag.
                        cmbParam.Tag = Param;
                        cmbParam.SelectionChanged += new SelectionChangedEventHandler(cmbParam_SelectionChanged);
                        sp.Children.Add(cmbParam);
                        break;
                }
                leftComGrid.Children.Add(sp);
                sp.SetValue(Grid.RowProperty, nRowIndex);
                nRowIndex++;
            }
            ZeroVisible();
            InitSpeedAndPosTextBox(showParams);
        }

        /// <summary>
        /// Shows gridPos for a counter signal, gridSpeed for a rate signal, and hides both for any
        /// other type. If there is no channel or the signal is not a CounterSignal, it returns and
        /// leaves the grids as they are.
        /// </summary>
        private void Speed_PosVisible()
        {
            if (channel == null)
            {
                return;
            }
            CounterSignal signal = channel.Signal as CounterSignal;
            if (signal == null)
            {
                return;
            }
            int type = signal.GetSignalType();
            switch (type)
            {
                case (int)SignalType.SIGNAL_TYPE_COUNTER:
                    {
                        gridPos.Visibility = System.Windows.Visibility.Visible;
                        gridSpeed.Visibility = System.Windows.Visibility.Collapsed;
                        break;
                    }
                case (int)SignalType.SIGNAL_TYPE_RATE:
                    {
                        gridPos.Visibility = System.Windows.Visibility.Collapsed;
                        gridSpeed.Visibility = System.Windows.Visibility.Visible;
                        break;
                    }
                default:
                    {
                        gridPos.Visibility = gridSpeed.Visibility = System.Windows.Visibility.Collapsed;
                        break;
                    }
            }
        }

        /// <summary>
        /// 初始化零值编辑框隐藏和显示
        /// </summary>
        private void ZeroVisible()
        {
            // Shows the zero row with a height of 25 only for counter signals and hides it for
            // other counter types. A null channel or a signal that is not a CounterSignal leaves
            // the row unchanged.
            CounterSignal counterSignal = null;
            if (channel != null)
            {
                counterSignal = channel.Signal as CounterSignal;
                if (counterSignal == null)
                {
                    return;
                }
                int type = counterSignal.GetSignalType();
                if (((int)SignalType.SIGNAL_TYPE_COUNTER) == type)
                {
                    gridZero.Visibility = System.Windows.Visibility.Visible;
                    gridZero.Height = 25;
                }
                else
                {
                    gridZero.Visibility = System.Windows.Visibility.Collapsed;
                }
            }

        }


        /// <summary>
        /// 初始化速度和位置参数输入框赋值
        /// </summary>
        private void InitSpeedAndPosTextBox(List<ShowParamInfo> Params)
        {

            // If ValueA or ValueB is not in the list, its box keeps its old text, Tag and enabled
            // state.
            ShowParamInfo showParam1 = Params.Where(c => c.ShowParamID == (int)HardParamID.ValueA).FirstOrDefault();
            if (showParam1 != null)
                InitTextBox(txtPos, showParam1);

            ShowParamInfo showParam2 = Params.Where(c => c.ShowParamID == (int)HardParamID.ValueB).FirstOrDefault();
            if (showParam2 != null)
                InitTextBox(txtSpeed, showParam2);
        }

        /// <summary>
        /// 初始化数据框赋值
        /// </summary>
        private void InitTextBox(TextBox txtBox, ShowParamInfo info)
        {
            //设置是否允许编辑
            txtBox.SetValue(TextBox.IsEnabledProperty, info.CanEditParam);

            //赋值
            txtBox.Text = m_HardWareCtrl.GetParamValue(hardChannel, info.ShowParamID);

            // tb_LostFocus reads this Tag to find the parameter ID and IsNeedHardSet.
            txtBox.Tag = info;
        }

        #endregion

        /// <summary>
        /// Must remove every handler that AddEvent adds; a handler missing here would run while
        /// InitParam fills the controls, and one removed without being added back would stop
        /// working.
        /// </summary>
        private void RemoveEvent()
        {
            txtDescri.KeyDown -= new KeyEventHandler(txtDescri_KeyDown);
            btnCancel.Click -= new RoutedEventHandler(btnCancel_Click);
            txtTransFactor.KeyDown -= new KeyEventHandler(txtTransFactor_KeyDown);
            tbChannelName.LostFocus -= new RoutedEventHandler(tbChannelName_LostFocus);

            txtPos.LostFocus -= new RoutedEventHandler(tb_LostFocus);
            txtPos.PreviewKeyDown -= new KeyEventHandler(tb_PreviewKeyDown);

            txtSpeed.LostFocus -= new RoutedEventHandler(tb_LostFocus);
            txtSpeed.PreviewKeyDown -= new KeyEventHandler(tb_PreviewKeyDown);

            txtZeroValue.KeyDown -= new KeyEventHandler(txtZeroValue_KeyDown);
            txtDescri.LostFocus -= new RoutedEventHandler(txtDescri_LostFocus);
            txtTransFactor.LostFocus -= new RoutedEventHandler(txtTransFactor_LostFocus);
            cbResetWhenStartMeasure.Click -= new RoutedEventHandler(cbResetWhenStartMeasure_Click);
            cbCanResetWhenMeasure.Click -= new RoutedEventHandler(cbCanResetWhenMeasure_Click);

            btnSubmit.Click -= new RoutedEventHandler(btnSubmit_Click);
            txtZeroValue.LostFocus -= new RoutedEventHandler(txtZeroValue_LostFocus);

            cbUnit.SelectionChanged -= new SelectionChangedEventHandler(cbUnit_SelectionChanged);
            cbUnit.LostFocus -= new RoutedEventHandler(cbUnit_LostFocus);
            cbUnit.PreviewKeyDown -= new KeyEventHandler(WpfExtFun.cmbUnit_PreviewKeyDown);
            tbChannelName.KeyDown -= new KeyEventHandler(txtChannelName_KeyDown);

            btnReset.Click -= new RoutedEventHandler(btnReset_Click);
            btnRight.Click -= new RoutedEventHandler(btnRight_Click);
            btnLeft.Click -= new RoutedEventHandler(btnLeft_Click);
        }

        /// <summary>
        /// Each handler is added once for each RemoveEvent, so a handler added twice would run
        /// twice for one user action.
        /// </summary>
        private void AddEvent()
        {

            txtDescri.KeyDown += new KeyEventHandler(txtDescri_KeyDown);
            txtDescri.LostFocus += new RoutedEventHandler(txtDescri_LostFocus);


            btnCancel.Click += new RoutedEventHandler(btnCancel_Click);
            tbChannelName.KeyDown += new KeyEventHandler(txtChannelName_KeyDown);
            tbChannelName.LostFocus += new RoutedEventHandler(tbChannelName_LostFocus);

            cbUnit.SelectionChanged += new SelectionChangedEventHandler(cbUnit_SelectionChanged);

            txtTransFactor.KeyDown += new KeyEventHandler(txtTransFactor_KeyDown);
            txtTransFactor.LostFocus += new RoutedEventHandler(txtTransFactor_LostFocus);
            cbResetWhenStartMeasure.Click += new RoutedEventHandler(cbResetWhenStartMeasure_Click);
            cbCanResetWhenMeasure.Click += new RoutedEventHandler(cbCanResetWhenMeasure_Click);
            btnSubmit.Click += new RoutedEventHandler(btnSubmit_Click);
            txtZeroValue.LostFocus += new RoutedEventHandler(txtZeroValue_LostFocus);
            txtZeroValue.KeyDown += new KeyEventHandler(txtZeroValue_KeyDown);
            cbUnit.LostFocus += new RoutedEventHandler(cbUnit_LostFocus);
            cbUnit.PreviewKeyDown += new KeyEventHandler(WpfExtFun.cmbUnit_PreviewKeyDown);

            //位置和速度增加按钮
            txtPos.LostFocus += new RoutedEventHandler(tb_LostFocus);
            txtPos.PreviewKeyDown += new KeyEventHandler(tb_PreviewKeyDown);
            txtSpeed.LostFocus += new RoutedEventHandler(tb_LostFocus);
            txtSpeed.PreviewKeyDown += new KeyEventHandler(tb_PreviewKeyDown);

            //复位点击事件
            btnReset.Click += new RoutedEventHandler(btnReset_Click);

            btnLeft.Click += new RoutedEventHandler(btnLeft_Click);
            btnRight.Click += new RoutedEventHandler(btnRight_Click);
        }

        private void txtTransFactor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter commits through the LostFocus logic; the null event args are not read.
                txtTransFactor_LostFocus(sender, null);
            }
        }

        private void txtTransFactor_LostFocus(object sender, RoutedEventArgs e)
        {
            // A value that ends in "." is still being typed, such as "1.", so it is not committed
            // yet.
            if (txtTransFactor.Text.EndsWith("."))
                return;
            double fltTransFactor;
            if (!double.TryParse(txtTransFactor.Text, out fltTransFactor))
                return;
            // A factor of 0 is rejected and the hardware keeps its current factor.
            if (fltTransFactor == 0)
                return;
            // A factor that differs by less than 1e-10 counts as unchanged, so sampling is not
            // stopped for nothing.
            if (Math.Abs(channel.m_HardChannel.m_fltTransFactor - fltTransFactor) < 1e-10)
            {
                return;
            }
            // Sampling is stopped before ModifyParam and started again with ScopSample only after
            // InitParam has reloaded the UI.
            m_MainController.StopSample(false);
            m_HardWareCtrl.ModifyParam(m_ChannelInfo, (int)HardParamID.TransFactor, fltTransFactor.ToString(), true, true);

            InitParam();
            m_MainController.ScopSample();
        }

        private void txtZeroValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtZeroValue_LostFocus(sender, null);
            }
        }

        private void txtZeroValue_LostFocus(object sender, RoutedEventArgs e)
        {
            if (txtZeroValue.Text.EndsWith("."))
                return;
            float fltZeroValue;
            if (!float.TryParse(txtZeroValue.Text, out fltZeroValue))
                return;
            // Compared with the zero value of the channel's PulseCounterChnParam; an equal value
            // writes nothing.
            PulseCounterChnParam param = channel.m_HardChannel.m_MeasureInfo as PulseCounterChnParam;
            if (Math.Abs(param.m_fltZeroValue - fltZeroValue) < 1e-10)
            {
                return;
            }
            m_MainController.StopSample(false);

            m_HardWareCtrl.ModifyParam(m_ChannelInfo, (int)HardParamID.Zero, fltZeroValue.ToString(), true, true);

            InitParam();
            m_MainController.ScopSample();
        }

        private void cbResetWhenStartMeasure_Click(object sender, RoutedEventArgs e)
        {
            string strChecked;
            // An indeterminate state counts as unchecked and writes "0".
            if (cbResetWhenStartMeasure.IsChecked.GetValueOrDefault())
            {
                strChecked = "1";
            }
            else
            {
                strChecked = "0";
            }
            m_MainController.StopSample(false);
            // After the write, InitParam reads the value back from the hardware to set the
            // checkbox.
            m_HardWareCtrl.ModifyParam(m_ChannelInfo, (int)HardParamID.InitReset, strChecked, true, true);
            InitParam();
            m_MainController.ScopSample();
        }

        private void cbCanResetWhenMeasure_Click(object sender, RoutedEventArgs e)
        {
            bool? nullableBool = null;
            if (cbCanResetWhenMeasure.IsChecked == true)
            {
                nullableBool = true;
            }
            else
            {
                nullableBool = false;
            }
            // Only the static flag and the reset button change; the hardware and sampling are not
            // touched.
            EditCounterWindow.m_IsCanResetWhenMeasure = nullableBool.Value;
            SetResetButtonEnable();
        }

        /// <summary>
        /// 添加实时参数刷新委托，实时刷新
        /// </summary>
        private void AddPropertyChangeEvent(WPFPluse wPFChannel)
        {
            // Nothing is raised when the channel is null, for example when CurrentItem was not a
            // WPFPluse, or when no one subscribed.
            if (wPFChannel == null)
                return;
            if (RegisterEvent == null)
                return;
            RegisterEvent(wPFChannel);
        }

        /// <summary>
        /// 减少实时刷新委托
        /// </summary>
        private void RemovePropertyChangeEvent(WPFPluse wPFChannel)
        {
            if (wPFChannel == null)
                return;
            if (UnRegisterEvent == null)
                return;
            UnRegisterEvent(wPFChannel);
        }

        private void tb_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter commits; other keys go on to the text box as normal.
            if (e.Key != Key.Return) return;
            tb_LostFocus(sender, e);
        }

        private void tb_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            double textvalue;
            // The text must parse as a double before anything is written, but ModifyParam gets the
            // raw text and not the parsed number.
            if (!double.TryParse(txtBox.Text, out textvalue)) return;
            if (txtBox.Text.EndsWith(".")) return;
            ShowParamInfo showParamInfo = (ShowParamInfo)txtBox.Tag;
            string txtvalue = m_HardWareCtrl.GetParamValue(channel.m_HardChannel, showParamInfo.ShowParamID);
            // The comparison is on strings, so if the hardware holds "10" and the box says "10.0"
            // the value is still written again.
            if (txtvalue == txtBox.Text) return;

            m_MainController.StopSample(false);
            // IsNeedHardSet from the parameter decides the hardware-set flag, where the fixed
            // edits above always pass true.
            m_HardWareCtrl.ModifyParam(m_ChannelInfo, showParamInfo.ShowParamID, txtBox.Text, showParamInfo.IsNeedHardSet, true);

            InitParam();
            m_MainController.ScopSample();

        }

        private void cmbParam_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmbBox = sender as ComboBox;
            ShowParamInfo info = (ShowParamInfo)cmbBox.Tag;
            m_MainController.StopSample(false);
            // SelectedValue is expected to be set here; InitParam then rebuilds the grid with a
            // new combo box.
            m_HardWareCtrl.ModifyParam(m_ChannelInfo, info.ShowParamID, cmbBox.SelectedValue.ToString(), info.IsNeedHardSet, true);
            InitParam();
            m_MainController.ScopSample();
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            //复位
            m_MainController.StopSample(false);
            // The second write puts CLR back to OFF after setting it ON.
            m_HardWareCtrl.ModifyParam(m_ChannelInfo, (int)HardParamID.CLR, rightStr, true, true);
            m_HardWareCtrl.ModifyParam(m_ChannelInfo, (int)HardParamID.CLR, wrongStr, true, true);
            InitParam();
            m_MainController.ScopSample();
        }

        private void txtChannelName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            tbChannelName_LostFocus(sender, e);
        }

        ///// <summary>
        ///// 通道名称修改
        ///// </summary>
        void tbChannelName_LostFocus(object sender, RoutedEventArgs e)
        {
            // An unchanged name writes nothing; a new name goes to the WPFPluse and then to its
            // signal.
            if (channel.ChannelName == tbChannelName.Text)
            {
                return;
            }
            else
            {
                channel.ChannelName = tbChannelName.Text;
            }
            channel.Signal.ChangeSignalName(channel.ChannelName);
        }

        private void txtDescri_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            // Null arguments are fine because txtDescri_LostFocus reads only the text box.
            txtDescri_LostFocus(null, null);
        }

        private void txtDescri_LostFocus(object sender, RoutedEventArgs e)
        {
            if (channel == null)
            {
                return;
            }
            // An unchanged description writes nothing; otherwise both the wrapper and the signal
            // are updated.
            if (channel.SignalDetail == txtDescri.Text)
            {
                return;
            }
            channel.SignalDetail = txtDescri.Text;
            channel.Signal.SetSignalDetail(txtDescri.Text);
        }

        ///// <summary>
        ///// 物理类型修改
        ///// </summary>
        private void cbUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An index of -1 means no list item is selected; typed units are handled by
            // cbUnit_LostFocus.
            if (cbUnit.SelectedIndex == -1) return;
            channel.Signal.SetUnit(cbUnit.SelectedItem.ToString());
            // The unit goes to the signal only, with no ModifyParam and no stop of sampling;
            // InitParam then reloads cbUnit from channel.DataUnit.
            InitParam();
        }

        ///// <summary>
        ///// 物理类型修改
        ///// </summary>
        private void cbUnit_LostFocus(object sender, RoutedEventArgs e)
        {
            // Handles units typed into cbUnit that match no list item.
            if (channel.DataUnit == cbUnit.Text)
            {
                return;
            }
            channel.Signal.SetUnit(cbUnit.Text);
            InitParam();
        }

        private void cbMeterage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Both buttons are enabled first, then disabled depending on the position. For example,
        /// with Count 5, position 0 disables Left and position 4 disables Right. With Count 1 both
        /// are disabled. The return at position 0 keeps Right enabled.
        /// </summary>
        private void SetLeftRightButtonEnable()
        {
            btnLeft.SetValue(Button.IsEnabledProperty, true);
            btnRight.SetValue(Button.IsEnabledProperty, true);
            if (ListCollectionView.Count == 1)
            {
                btnLeft.IsEnabled = false;
                btnRight.IsEnabled = false;
                return;
            }
            if (ListCollectionView.CurrentPosition == 0)
            {
                btnLeft.IsEnabled = false;
                return;
            }
            if (this.ListCollectionView.CurrentPosition == (ListCollectionView.Count - 1))
            {
                btnRight.IsEnabled = false;
            }
        }

        private void btnRight_Click(object sender, RoutedEventArgs e)
        {
            // The register call acts on the channel being left and the unregister call on the
            // channel being moved to, because channel changes only inside Move.
            AddPropertyChangeEvent(channel);
            this.ListCollectionView.MoveCurrentToNext();
            SetLeftRightButtonEnable();
            // CurrentItem can be null or a type that is not a WPFPluse; RemovePropertyChangeEvent
            // then does nothing.
            WPFPluse ch = this.ListCollectionView.CurrentItem as WPFPluse;
            RemovePropertyChangeEvent(ch);
            Move(ch);
        }

        private void btnLeft_Click(object sender, RoutedEventArgs e)
        {
            AddPropertyChangeEvent(channel);
            ListCollectionView.MoveCurrentToPrevious();
            SetLeftRightButtonEnable();
            WPFPluse ch = this.ListCollectionView.CurrentItem as WPFPluse;
            RemovePropertyChangeEvent(ch);
            Move(ch);
        }

        /// <summary>
        /// 左右移动编辑信号参数
        /// </summary>
        /// <param name="ch"></param>
        private void Move(WPFPluse ch)
        {
            // The current dependencies are passed again, so the window gets a fresh backup,
            // snapshot and UI for the new channel.
            SetChannel(ch, m_MainController, m_HardWareCtrl, this.ListCollectionView);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // CancelHard uses the hardChannel of the channel now shown, so after a Move only that
            // channel is rolled back.
            CancelHard(hardChannel);
            this.Close();
        }

        /// <summary>
        /// Name and description are always restored from BackupSignal. The hardware is reloaded
        /// from the XML snapshot only when InitParam has run more than once, which also counts
        /// channel moves.
        /// </summary>
        private void CancelHard(HardChannel hard)
        {
            channel.ChannelName = BackupSignal.GetName();
            channel.Signal.ChangeSignalName(channel.ChannelName);
            channel.SignalDetail = BackupSignal.GetSignalDetail();
            channel.Signal.SetSignalDetail(channel.SignalDetail);
            if (initCount == 1)
            {
                return;
            }
            m_MainController.StopSample(false);
            // The snapshot is loaded back into the same HardChannel object, pushed to the
            // hardware, and set on the WPFPluse again before its parameters are refreshed.
            hard.Load(xmlElement, true);
            m_HardWareCtrl.ChangeChannelInfo(hard);
            channel.m_HardChannel = hard;
            //wpfchannel到界面UI
            channel.RefreshParam();
            m_MainController.ScopSample();
        }

        ///// <summary>
        ///// 点击保存按钮后触发的事件，若为编辑某个通道，则保存该通道的修改。
        ///// </summary>
        ///// <param name="sender"></param>
        ///// <param name="e"></param>
        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // Every change has already been applied by its own handler, so Submit only closes the
            // window with nothing rolled back.
            this.Close();

        }

        #region INotifyPropertyChanged成员

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when there is a subscriber; the binding to DataContext uses
        /// it through the channel property.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
