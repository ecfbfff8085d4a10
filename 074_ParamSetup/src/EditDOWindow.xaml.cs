/*
 * A WPF dialog edits the output-trigger settings of one digital-output channel and writes each
 * change to the hardware as soon as it is made. SetChannel snapshots the hardware channel to XML
 * and clones the signal and parameters. It then finds or creates the channel's OutTrigParam, fills
 * the source-signal combo box, and loads values into the controls while their handlers are
 * detached. Each handler writes into the WPFParam, calls ModifyOutTrigParam, then
 * ChangeChannelInfo, which pauses sampling around the hardware update. Left/right rerun SetChannel
 * on the shared view's current item; cancel restores the backups, and submit only closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using Common;
using Algorithm;
using System.Xml;
using ObdeVio;
using Channel;

namespace ParamSetup
{
    /// <summary>
    /// EditDOWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EditDOWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Both events are raised only by the left/right buttons: RegisterEvent for the channel
        /// being left and UnRegisterEvent for the channel moved to, before the dialog moves.
        /// </summary>
        public event Action<WPFParam> UnRegisterEvent;
        public event Action<WPFParam> RegisterEvent;
        /// <summary>
        /// The channel list that left/right step through; its CurrentPosition decides which arrow
        /// buttons are enabled, so it must point at the edited channel.
        /// </summary>
        public ListCollectionView ListCollectionView { set; get; }
        private WPFParam _channel;
        /// <summary>
        /// Setting it raises PropertyChanged("channel") for bindings on this window.
        /// </summary>
        public WPFParam channel //本地所编辑的通道
        {
            set
            {
                _channel = value;
                OnPropertyChanged("channel");
            }
            get { return _channel; }
        }
        public EditDOWindow()
        {
            InitializeComponent();
            // A left-button press anywhere on the window starts a drag, so the window can be moved
            // without a title bar.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(EditDOWindow_MouseLeftButtonDown);
        }

        void EditDOWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// Hardware channel behind the edited WPFParam; ChangeChannelInfo pushes it and CancelHard
        /// reloads it from xmlElement.
        /// </summary>
        HardChannel hardChannel;
        Channel_Key m_ChannelInfo;
        IHardWareCtrl m_HardWareCtrl;
        IMainController m_MainController;
        /// <summary>
        /// Clones taken in SetChannel before any edit; CancelHard copies values back from them.
        /// </summary>
        Signal BackupSignal;
        WPFParam BackupParam;
        /// <summary>
        /// XML snapshot of hardChannel taken in SetChannel; it is retaken on every left/right move.
        /// </summary>
        XmlElement xmlElement;
        /// <summary>
        /// H100初始化次数(即此页面被显示次数)
        /// </summary>
        int initCount;
        /// <summary>
        /// 为设置DO通道参数窗口准备相关变量,执行初始化操作
        /// </summary>
        /// <param name="Channel">当前需要设置参数的通道控件</param>
        /// <param name="maincontroller">主控制器,用于获得当前通道配置参数</param>
        public void SetChannel(WPFParam Channel, IMainController maincontroller, IHardWareCtrl HardWareCtrl, ListCollectionView mListCollectionView)
        {
            // channel must be set first because the rest of the method, including InitIOChnParam
            // and the filter loop, reads from it.
            channel = Channel;
            hardChannel = Channel.m_HardChannel;

            // The throwaway document only hosts the element; hardChannel.Save fills it with the
            // state that cancel restores.
            XmlDocument xmlDocument = new XmlDocument();
            xmlElement = xmlDocument.CreateElement("Channel");
            hardChannel.Save(xmlElement);

            // Backups are taken before any handler can change the channel, so cancel returns to
            // the state as it was when this channel was shown.
            BackupSignal = Channel.Signal.Clone(null);
            BackupParam = channel.Clone();
            m_MainController = maincontroller;
            m_HardWareCtrl = HardWareCtrl;
            m_ChannelInfo = new Channel_Key(hardChannel);
            ListCollectionView = mListCollectionView;

            // Needs ListCollectionView, which is assigned just above.
            SetLeftRightButtonEnable();

            this.DataContext = channel;
            // Attaches channel.m_OutTrigParam before InitParam re-enables the handlers, which all
            // call ModifyOutTrigParam.
            InitIOChnParam();
            List<int> requireSignal = new List<int> { 1, 6, 7, 9, 2, 55, 150 };
            List<Algorithm.Signal> lstSignal = new List<Algorithm.Signal>();
            List<Algorithm.Signal> lstAllSignal = new List<Algorithm.Signal>();
            ILookupSignal iOnline = m_MainController.GetOnlineQuery();
            iOnline.FindSignal(requireSignal, ref lstSignal, true, false);//获得数字DI通道||模拟没处理
            for (int i = 0; i < lstSignal.Count; i++)
            {
                // For a machine-triggered channel, only signals from the same machine are offered;
                // otherwise signals from every machine pass.
                if (!channel.IsIOOutTrigByMac || channel.Signal.GetMachineID() == lstSignal[i].GetMachineID())
                {
                    int nMeasure = lstSignal[i].GetMeasureType();
                    if (nMeasure != 58 && nMeasure != 56 && nMeasure != 59
                        && nMeasure != 57 && nMeasure != 55)//排除常量
                    {
                        // IO signals are offered only when they are inputs. Other signals pass
                        // unless they are ValrolorIOSignal with a machine channel ID of 32 or more.
                        if (lstSignal[i] is IOBaseSignal)
                        {
                            if (!(lstSignal[i] as IOBaseSignal).IsOutSignal())
                                lstAllSignal.Add(lstSignal[i]);
                        }
                        else if (!(lstSignal[i] is ValrolorIOSignal) || (lstSignal[i] as ValrolorIOSignal).GetMacChnID() < 32)//输入信号中屏蔽无扰动
                            lstAllSignal.Add(lstSignal[i]);
                    }
                }
            }
            // The source list is rebuilt on every SetChannel call, including each left/right move.
            cbChannel.ItemsSource = lstAllSignal;

            // InitParam must run before ReFreshUI, which reads cbDataType and cbTrigMode
            // selections that InitParam sets.
            InitParam();
            ReFreshUI();
        }

        /// <summary>
        /// 初始化开关量输出相关参数，如果本地已经保存了值(在当前输出中有值),则使用原值;如果保存属性未设置,则设置为默认值(IO无效,使用模拟通道)
        /// </summary>
        private void InitIOChnParam()
        {
            // m_MeasureInfo must be an IOChnParam, because the loop below dereferences the cast
            // result without a check.
            IOChnParam iochnparam = hardChannel.m_MeasureInfo as IOChnParam;
            OutTrigParam backTrigParam = new OutTrigParam();
            bool isnew = false;
            // Entries are matched on output index equal to the signal's data index, and the first
            // match wins.
            foreach (OutTrigParam trigparam in iochnparam.m_TrigParam)
            {
                if (trigparam.m_nOutIndex == channel.Signal.GetDataIndex())
                {
                    //使用先前的数据
                    isnew = true;
                    backTrigParam = trigparam;
                    break;
                }
            }
            // A new entry is seeded from the channel's current values into alarm entry 0. It is
            // appended to the list, so the next SetChannel for this output finds and reuses it.
            if (!isnew)
            {
                backTrigParam.m_nOutIndex = channel.Signal.GetDataIndex();
                backTrigParam.m_lstAlarmInfo[0].m_nChannelID = channel.Signal.GetMacChnID();
                backTrigParam.SetDataType(channel.DataType);
                backTrigParam.m_lstAlarmInfo[0].m_nSignalType = channel.SignalType;
                backTrigParam.m_lstAlarmInfo[0].m_SignalSerial = channel.SignalSerial;
                backTrigParam.m_fltKeepTime = channel.KeepTime;
                backTrigParam.m_lstAlarmInfo[0].m_fltTriggerLevel = channel.TriggerLevel;
                // Marked used only when SignalStatus equals 1.
                backTrigParam.m_bUsed = channel.SignalStatus == 1;
                iochnparam.m_TrigParam.Add(backTrigParam);
            }
            channel.m_OutTrigParam = backTrigParam;
        }


        private void InitParam()
        {
            // Handlers come off before controls are filled, so setting SelectedIndex or Value does
            // not fire a handler that writes back to hardware. Because RemoveEvent always runs
            // before AddEvent, repeated SetChannel calls never attach a handler twice.
            this.initCount++;
            RemoveEvent();

            // Refreshes the WPFParam so the properties read below reflect the current state.
            channel.RefreshParam();
            this.tbChannelName.Text = channel.ChannelName;
            this.txtDescri.Text = channel.SignalDetail;
            this.tbChnType.Text = channel.ChnType;
            this.cbDataType.SelectedIndex = channel.DataType;
            this.tbKeepTime.Value = channel.KeepTime;
            // Going through the string keeps the float's printed form; 0.1f becomes 0.1, not
            // 0.100000001490116 as a direct widening would give.
            this.tbTriggerLevel.Value = double.Parse(channel.TriggerLevel.ToString());//原始是float
            this.cbTrigMode.SelectedIndex = channel.Trigmode;
            this.cbOutputtype.SelectedIndex = channel.OutputType;
            // The lookup may return null; RefreshUIByChangeSignal then shows a plain numeric
            // trigger level.
            Algorithm.Signal signal = m_MainController.GetOnlineQuery().FindSignal(channel.SignalType, channel.SignalSerial);
            cbChannel.SelectedItem = signal;
            // Called without IsChangeChn, so showing a channel never resets its stored trigger
            // level.
            RefreshUIByChangeSignal(signal);
            AddEvent();
        }


        /// <summary>
        /// 重新刷新显示UI
        /// </summary>
        private void ReFreshUI()
        {
            int measure_type = cbDataType.SelectedIndex;
            // Data type index 1 shows the source-channel grid; keep time is shown only when
            // trigger mode index 0 is selected.
            if (measure_type == 1) //输入端子/变送
            {
                FromChannelGrid.Visibility = Visibility.Visible;

                int tigmode = cbTrigMode.SelectedIndex;
                if (tigmode == 0) //边缘触发隐藏时长
                {
                    tblKeepTime.Visibility = Visibility.Visible;
                    tbKeepTime.Visibility = Visibility.Visible;
                }
                else
                {
                    tblKeepTime.Visibility = Visibility.Hidden;
                    tbKeepTime.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                FromChannelGrid.Visibility = Visibility.Hidden;
            }
            // Runs after the block above, so a machine-triggered channel has keep time collapsed
            // even when trigger mode 0 would show it.
            this.UpdateControlByMac();

            /*H100相关部分数字量输出的属性不设置,此处需要隐藏*/
            CommonIniFile cif = new CommonIniFile(ValteRio.HardWareCfgPath);
            bool IsGratingSys = cif.ReadInt("SystemParameter", "IsGratingSystem", 0) == 1;
            if (IsGratingSys)
            {
                tblDataType.Visibility = cbDataType.Visibility = tblOutputtype.Visibility = cbOutputtype.Visibility = System.Windows.Visibility.Hidden;
                // The alarm button is set only on a grating system: visible for output channels
                // and collapsed otherwise.
                btnAlarmSetup.Visibility = channel.IsOutput ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 根据不同的信号刷新xaml中隐藏和显示元素
        /// </summary>
        /// <param name="signal">切换通道</param>
        /// <param name="IsChangeChn">该参数主要是为了区分外部调用是内部调用</param>
        private void RefreshUIByChangeSignal(Algorithm.Signal signal, bool IsChangeChn = false)
        {
            // With no signal found, the numeric trigger-level box is shown without a unit.
            if (signal == null)
            {
                tblTriggerLevel.Text = MultiLanguage.GetText(38576);
                tbTriggerLevel.Visibility = Visibility.Visible;
                cbInputType.Visibility = Visibility.Collapsed;
                return;
            }
            // Re-enabled first, because the IO branch below may disable it again.
            cbTrigMode.IsEnabled = true;
            IOBaseSignal ioSignal = signal as IOBaseSignal;
            ValrolorIOSignal valrolorIOSignal = signal as ValrolorIOSignal;
            // For IO-type sources, the trigger level is a state chosen in cbInputType instead of a
            // number.
            if (ioSignal != null || valrolorIOSignal != null)
            {
                tblTriggerLevel.Text = MultiLanguage.GetText(38596);
                tbTriggerLevel.Visibility = Visibility.Collapsed;
                cbInputType.Visibility = Visibility.Visible;
                // Only a user's source change resets the level to 1 and pushes it to hardware; the
                // call from InitParam keeps the stored value.
                if (IsChangeChn)
                {
                    channel.TriggerLevel = 1f;
                    channel.ModifyOutTrigParam(ParamType.TriggerLevel);
                    ChangeChannelInfo();
                }
                // The float level is truncated to a combo index, so 1.0 selects index 1. When
                // handlers are attached, this can fire cbInputType_SelectionChanged.
                cbInputType.SelectedIndex = (int)channel.TriggerLevel;

                // Trigger mode is forced to index 0 and locked. If handlers are attached and the
                // index changes, cbTrigMode_SelectionChanged fires and writes it.
                cbTrigMode.SelectedIndex = 0;
                cbTrigMode.IsEnabled = false;
            }
            else
            {
                // For other signals, the label shows the signal's unit in brackets.
                tblTriggerLevel.Text = MultiLanguage.GetText(38576) + "[" + signal.GetUnit() + "]";
                tbTriggerLevel.Visibility = Visibility.Visible;
                cbInputType.Visibility = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// 根据MAC的不同隐藏相关的控件
        /// </summary>
        private void UpdateControlByMac()
        {
            // Only collapses controls; ReFreshUI's earlier steps are what make keep time visible
            // again for other channels.
            if (channel.IsIOOutTrigByMac)
            {
                tblTrigMode.Visibility = Visibility.Collapsed;
                cbTrigMode.Visibility = Visibility.Collapsed;
                tblKeepTime.Visibility = Visibility.Collapsed;
                tbKeepTime.Visibility = Visibility.Collapsed;
            }
        }

        //移除事件
        private void RemoveEvent()
        {
            // Must list the same handlers as AddEvent; a handler added there but not removed here
            // would attach once more on every SetChannel.
            this.tbChannelName.LostFocus -= new RoutedEventHandler(tbChannelName_LostFocus);
            this.tbChannelName.KeyDown -= new KeyEventHandler(txtChannelName_KeyDown);
            this.txtDescri.LostFocus -= new RoutedEventHandler(txtDescri_LostFocus);
            this.txtDescri.KeyDown -= new KeyEventHandler(txtDescri_KeyDown);
            cbDataType.SelectionChanged -= new SelectionChangedEventHandler(cbDataType_SelectionChanged);
            cbChannel.SelectionChanged -= new SelectionChangedEventHandler(cbChannel_SelectionChanged);
            cbTrigMode.SelectionChanged -= new SelectionChangedEventHandler(cbTrigMode_SelectionChanged);
            cbOutputtype.SelectionChanged -= new SelectionChangedEventHandler(cbOutputtype_SelectionChanged);
            cbInputType.SelectionChanged -= new SelectionChangedEventHandler(cbInputType_SelectionChanged);
            this.tbKeepTime.LostFocus -= new RoutedEventHandler(tbKeepTime_LostFocus);
            tbKeepTime.KeyDown -= new KeyEventHandler(tbKeepTime_KeyDown);
            this.tbTriggerLevel.LostFocus -= new RoutedEventHandler(tbTriggerLevel_LostFocus);
            this.tbTriggerLevel.KeyDown -= new KeyEventHandler(tbTriggerLevel_KeyDown);
            btnSubmit.Click -= new RoutedEventHandler(btnSubmit_Click);
            btnCancel.Click -= new RoutedEventHandler(btnCancel_Click);
            this.btnLeft.Click -= new RoutedEventHandler(btnLeft_Click);
            this.btnRight.Click -= new RoutedEventHandler(btnRight_Click);
        }

        //添加事件
        private void AddEvent()
        {
            // Attached only after InitParam has filled the controls.
            this.tbChannelName.LostFocus += new RoutedEventHandler(tbChannelName_LostFocus);
            this.tbChannelName.KeyDown += new KeyEventHandler(txtChannelName_KeyDown);
            this.txtDescri.LostFocus += new RoutedEventHandler(txtDescri_LostFocus);
            this.txtDescri.KeyDown += new KeyEventHandler(txtDescri_KeyDown);
            cbDataType.SelectionChanged += new SelectionChangedEventHandler(cbDataType_SelectionChanged);
            cbChannel.SelectionChanged += new SelectionChangedEventHandler(cbChannel_SelectionChanged);
            cbTrigMode.SelectionChanged += new SelectionChangedEventHandler(cbTrigMode_SelectionChanged);
            cbOutputtype.SelectionChanged += new SelectionChangedEventHandler(cbOutputtype_SelectionChanged);
            cbInputType.SelectionChanged += new SelectionChangedEventHandler(cbInputType_SelectionChanged);
            this.tbKeepTime.LostFocus += new RoutedEventHandler(tbKeepTime_LostFocus);
            this.tbKeepTime.KeyDown += new KeyEventHandler(tbKeepTime_KeyDown);
            this.tbTriggerLevel.LostFocus += new RoutedEventHandler(tbTriggerLevel_LostFocus);
            this.tbTriggerLevel.KeyDown += new KeyEventHandler(tbTriggerLevel_KeyDown);
            btnSubmit.Click += new RoutedEventHandler(btnSubmit_Click);
            btnCancel.Click += new RoutedEventHandler(btnCancel_Click);
            this.btnLeft.Click += new RoutedEventHandler(btnLeft_Click);
            this.btnRight.Click += new RoutedEventHandler(btnRight_Click);
        }


        #region EditDIWindow的各方法
        private void AddPropertyChangeEvent(WPFParam wPFChannel)
        {
            // A null item, such as a view with no current item, raises nothing.
            if (wPFChannel == null)
                return;
            if (RegisterEvent != null)
                RegisterEvent(wPFChannel);
        }

        private void RemovePropertyChangeEvent(WPFParam wPFChannel)
        {
            if (wPFChannel == null)
                return;
            if (UnRegisterEvent != null)
                UnRegisterEvent(wPFChannel);
        }

        private void txtChannelName_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the name the same way leaving the box does.
            if (e.Key == Key.Return)//说明敲击了回车键
                tbChannelName_LostFocus(sender, e);
        }

        private void tbChannelName_LostFocus(object sender, RoutedEventArgs e)
        {
            // An unchanged name is ignored. A changed name also renames the signal, but it is not
            // pushed through ChangeChannelInfo.
            if (channel.ChannelName == this.tbChannelName.Text)
                return;
            channel.ChannelName = tbChannelName.Text;
            channel.Signal.ChangeSignalName(channel.ChannelName);
        }

        private void txtDescri_KeyDown(object sender, KeyEventArgs e)
        {
            // Sender and args are passed as null because the focus handler does not read them.
            if (e.Key == Key.Return)//说明敲击了回车键
                txtDescri_LostFocus(null, null);
        }

        private void txtDescri_LostFocus(object sender, RoutedEventArgs e)
        {
            if (channel != null)
            {
                if (channel.SignalDetail == txtDescri.Text)
                    return;
                channel.SignalDetail = txtDescri.Text;
                channel.Signal.SetSignalDetail(txtDescri.Text);
            }
        }

        private void cbChannel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index -1 occurs when the selection is cleared, for example when ItemsSource is
            // replaced, and is ignored.
            if (cbChannel.SelectedIndex != -1)
            {
                Signal signal = cbChannel.SelectedItem as Signal;
                channel.SignalType = signal.GetSignalType();
                channel.SignalSerial = signal.GetSerialNumber();
                channel.ChannelID = signal.GetMacChnID();
                // For IO sources with IsChangeChn true, this also resets the level and calls
                // ChangeChannelInfo. The hardware is then pushed again on the line after the three
                // ModifyOutTrigParam calls.
                RefreshUIByChangeSignal(signal, true);
                channel.ModifyOutTrigParam(ParamType.SignalType);
                channel.ModifyOutTrigParam(ParamType.SignalSerial);
                channel.ModifyOutTrigParam(ParamType.ChannelID);
                ChangeChannelInfo();
            }
        }

        private void cbTrigMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbTrigMode.SelectedIndex != -1)
            {
                // ReFreshUI runs afterwards so keep time is shown or hidden to match the new mode.
                channel.Trigmode = cbTrigMode.SelectedIndex;
                channel.ModifyOutTrigParam(ParamType.TrigMode);
                ChangeChannelInfo();
                ReFreshUI();
            }
        }



        private void cbOutputtype_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbOutputtype.SelectedIndex != -1)
            {
                channel.OutputType = cbOutputtype.SelectedIndex;
                channel.ModifyOutTrigParam(ParamType.OutputType);
                ChangeChannelInfo();
            }
        }


        private void cbInputType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbInputType.SelectedIndex != -1)
            {
                channel.InputType = cbInputType.SelectedIndex;
                // The level is written with the extra true argument, unlike the numeric path in
                // tbTriggerLevel_LostFocus.
                channel.ModifyOutTrigParam(ParamType.TriggerLevel, true);
                ChangeChannelInfo();
            }
        }


        private void cbDataType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbDataType.SelectedIndex != -1)
            {
                // For a machine-triggered channel, every item in the view on the same machine,
                // this channel included if listed, gets the new data type.
                if (channel.IsIOOutTrigByMac)//如果网络有扰就改变网络所有通道属性
                {
                    foreach (WPFParam item in this.ListCollectionView)
                    {
                        if (channel.Signal.GetMachineID() == item.Signal.GetMachineID())
                        {
                            item.DataType = cbDataType.SelectedIndex;
                            item.ModifyOutTrigParam(ParamType.DataType);
                        }
                    }
                }
                else
                {
                    channel.DataType = cbDataType.SelectedIndex;
                    channel.ModifyOutTrigParam(ParamType.DataType);
                }
                // Only hardChannel is pushed here, even when other items' data types changed in
                // the loop above.
                ChangeChannelInfo();
                ReFreshUI();
            }
        }

        private void tbKeepTime_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)//说明敲击了回车键
                tbKeepTime_LostFocus(sender, e);
        }

        private void tbKeepTime_LostFocus(object sender, RoutedEventArgs e)
        {
            // Unchanged values are skipped, so leaving the box without edits does not pause
            // sampling.
            if (channel.KeepTime == this.tbKeepTime.Value)
                return;
            channel.KeepTime = (float)this.tbKeepTime.Value;
            channel.ModifyOutTrigParam(ParamType.KeepTime);
            ChangeChannelInfo();
        }

        private void tbTriggerLevel_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)//说明敲击了回车键
                tbTriggerLevel_LostFocus(sender, e);
        }

        /// <summary>
        /// The float level is compared with the double box value, so an entry equal to the stored
        /// float only as text may still count as a change.
        /// </summary>
        private void tbTriggerLevel_LostFocus(object sender, RoutedEventArgs e)
        {
            if (channel.TriggerLevel == this.tbTriggerLevel.Value)
                return;
            // Zero is rejected; the box is reset to the stored level and nothing is written.
            if (this.tbTriggerLevel.Value == 0)//如果输入为0则设置为变更前的值
            {
                this.tbTriggerLevel.Value = channel.TriggerLevel;
                return;
            }
            // Rounded to three decimals before narrowing to float, so 2.34567 is stored as 2.346.
            double tbValue = Math.Round(tbTriggerLevel.Value, 3);
            channel.TriggerLevel = (float)tbValue;
            channel.ModifyOutTrigParam(ParamType.TriggerLevel);
            ChangeChannelInfo();
        }

        private void SetLeftRightButtonEnable()
        {
            btnLeft.IsEnabled = true;
            btnRight.IsEnabled = true;
            // With one channel both arrows are off; otherwise only the arrow that would step past
            // either end of the view is disabled.
            if (ListCollectionView.Count == 1)//只有一个时设置为不可用
            {
                btnLeft.IsEnabled = false;
                btnRight.IsEnabled = false;
            }
            else
            {
                if (ListCollectionView.CurrentPosition == 0)
                {
                    btnLeft.IsEnabled = false;
                }
                else if (ListCollectionView.CurrentPosition == ListCollectionView.Count - 1)
                {
                    btnRight.IsEnabled = false;
                }
            }
        }


        private void btnRight_Click(object sender, RoutedEventArgs e)
        {
            // channel is still the channel being left here; the view's handler goes back onto it
            // before the view moves.
            AddPropertyChangeEvent(channel);
            // The disabled arrow at each end prevents a move past the first or last item.
            ListCollectionView.MoveCurrentToNext();
            SetLeftRightButtonEnable();
            WPFParam ch = ListCollectionView.CurrentItem as WPFParam;
            // channel still refers to the channel being left here; it changes only inside Move.
            // The view's handler goes back onto it and comes off the channel moved to.
            RemovePropertyChangeEvent(ch);
            Move(ch);
        }

        private void btnLeft_Click(object sender, RoutedEventArgs e)
        {
            AddPropertyChangeEvent(channel);
            ListCollectionView.MoveCurrentToPrevious();
            SetLeftRightButtonEnable();
            WPFParam ch = ListCollectionView.CurrentItem as WPFParam;
            RemovePropertyChangeEvent(ch);
            Move(ch);
        }

        /// <summary>
        /// Rerunning SetChannel takes fresh backups and a new XML snapshot. Edits to the channel
        /// just left stay applied, and cancel restores only the channel shown last.
        /// </summary>
        private void Move(WPFParam ch)
        {
            this.SetChannel(ch, m_MainController, m_HardWareCtrl, ListCollectionView);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Restores the current channel from its backups before closing.
            CancelHard(hardChannel);
            this.Close();
        }

        private void CancelHard(HardChannel hard)
        {
            // A fresh clone is assigned, so BackupSignal itself is never edited.
            this.channel.Signal = this.BackupSignal.Clone(null);
            this.channel.ChannelName = this.BackupSignal.GetName();
            this.channel.SignalDetail = this.BackupSignal.GetSignalDetail();
            this.channel.DataUnit = this.BackupSignal.GetUnit();
            this.channel.DataType = this.BackupParam.DataType;
            this.channel.SignalType = this.BackupParam.SignalType;
            this.channel.SignalSerial = this.BackupParam.SignalSerial;
            this.channel.KeepTime = this.BackupParam.KeepTime;
            this.channel.TriggerLevel = this.BackupParam.TriggerLevel;
            this.channel.m_OutTrigParam = this.BackupParam.m_OutTrigParam;

            // Sampling is paused while the XML snapshot is loaded back into the hardware channel
            // and pushed.
            m_MainController.StopSample(false);
            hard.Load(xmlElement, true);
            m_HardWareCtrl.ChangeChannelInfo(hard);
            channel.m_HardChannel = hard;
            // Refreshed after the hardware state is restored, so the WPFParam reads the reloaded
            // values.
            channel.RefreshParam();
            m_MainController.ScopSample();
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // Submit only closes, because every edit was already written to the hardware as it was
            // made.
            this.Close();
        }

        /// <summary>
        /// Called after each edit: sampling stops, the single hardware channel is sent to the
        /// controller, then sampling resumes.
        /// </summary>
        private void ChangeChannelInfo()
        {
            m_MainController.StopSample(false);
            m_HardWareCtrl.ChangeChannelInfo(new List<HardChannel>() { hardChannel });
            m_MainController.ScopSample();
        }

        private void btnAlarmSetup_Click(object sender, RoutedEventArgs e)
        {
            // Opens a modal alarm editor owned by this window for the current channel.
            AlarmSetupWindow asw = new AlarmSetupWindow();
            asw.SetParam(m_MainController, m_HardWareCtrl, channel);
            asw.Owner = this;
            asw.ShowDialog();
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a listener is attached.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
