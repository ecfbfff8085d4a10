/*
 * Dialog for editing one digital-input channel. SetChannel takes a WPFParam, the main and hardware
 * controllers and the list view the channel came from. It snapshots the hardware channel into an
 * XML element, clones the signal, parameters and output-trigger settings, and InitParam fills the
 * controls. Name, description and contact-type edits write straight into the channel, while
 * parameter edits pause sampling, go through the hardware controller and reload the form. Cancel
 * restores the snapshots, and Submit only refreshes and closes. Left and right step through the
 * list view and rerun SetChannel, raising RegisterEvent for the channel left and UnRegisterEvent
 * for the channel reached.
 */
using Common;
using ObdeVio;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using Channel;
using Algorithm;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace ParamSetup
{
    /// <summary>
    /// EditDOWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EditDIWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised through RemovePropertyChangeEvent with the channel being stepped to, after the
        /// list view has moved and before the form switches to it.
        /// </summary>
        public event Action<WPFParam> UnRegisterEvent;
        /// <summary>
        /// Raised through AddPropertyChangeEvent with the channel being left, before the list view
        /// moves, and only when that channel is not null.
        /// </summary>
        public event Action<WPFParam> RegisterEvent;

        /// <summary>
        /// 当其列表
        /// </summary>
        public ListCollectionView ListCollectionView { get; set; }
        /// <summary>
        /// 选中的通道信息
        /// </summary>
        private WPFParam _channel;
        /// <summary>
        /// 选中的通道硬件信息
        /// </summary>
        private HardChannel hardChannel;

        /// <summary>
        /// Key built from the current hardware channel in SetChannel and passed to every
        /// ModifyParam call; it is rebuilt on each channel switch.
        /// </summary>
        private Channel_Key m_ChannelInfo;
        /// <summary>
        /// 硬件控制接口
        /// </summary>
        private IHardWareCtrl m_HardWareCtrl;
        /// <summary>
        /// 主控制接口
        /// </summary>
        private IMainController m_MainController;
        /// <summary>
        /// 备份信号模板
        /// </summary>
        private Signal BackupSignal;
        /// <summary>
        /// 备份通道参数
        /// </summary>
        private WPFParam BackupParam;
        /// <summary>
        /// 备份输出触发参数
        /// </summary>
        private OutTrigParam BackupOutTrigParam;
        /// <summary>
        /// 开端子图片
        /// </summary>
        private ImageSource DrySource;
        /// <summary>
        /// 闭端子图片
        /// </summary>
        private ImageSource WetSource;
        /// <summary>
        /// 备份通道的XML文件
        /// </summary>
        XmlElement xmlElement;
        /// <summary>
        /// Incremented on each InitParam call and not read anywhere in this class.
        /// </summary>
        private int initCount;

        /// <summary>
        /// The setter raises PropertyChanged for "channel" on this window.
        /// </summary>
        public WPFParam channel
        {
            get { return _channel; }
            set
            {
                _channel = value; OnPropertyChanged("channel");
            }
        }
        /// <summary>
        /// The dry and wet hint images come from window resources: the Cn keys when
        /// MultiLanguage.LanguageType is "chinese", the En keys otherwise. FindResource throws if a
        /// key is missing.
        /// </summary>
        public EditDIWindow()
        {
            InitializeComponent();

            // Pressing the left mouse button on the window drags it, unless a control handles the
            // event first.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(EditDOWindow_MouseLeftButtonDown);
            if (MultiLanguage.LanguageType == "chinese")
            {
                DrySource = this.FindResource("DryCn") as ImageSource;
                WetSource = this.FindResource("WetCn") as ImageSource;
            }
            else
            {
                DrySource = this.FindResource("DryEn") as ImageSource;
                WetSource = this.FindResource("WetEn") as ImageSource;
            }
        }

        void EditDOWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        /// <summary>
        /// 设置窗体的数据信息
        /// </summary>
        /// <param name="Channel"></param>
        /// <param name="maincontroller"></param>
        /// <param name="HardWareCtrl"></param>
        /// <param name="mListCollectionView"></param>
        public void SetChannel(WPFParam Channel, IMainController maincontroller, IHardWareCtrl HardWareCtrl, ListCollectionView mListCollectionView)
        {
            // Order matters here: hardChannel must be set before the XML snapshot and the
            // Channel_Key, and the list view must be set before SetLeftRightButtonEnable reads it.
            channel = Channel;
            hardChannel = Channel.m_HardChannel;

            // The hardware channel is saved into a detached "Channel" element so CancelHard can
            // reload it with Load. Each call replaces the snapshot, so after stepping, Cancel
            // restores the channel now shown.
            XmlDocument doc = new XmlDocument();
            XmlElement test = doc.CreateElement("Channel");
            xmlElement = test;
            hardChannel.Save(xmlElement);

            this.m_MainController = maincontroller;
            m_HardWareCtrl = HardWareCtrl;
            this.m_ChannelInfo = new Channel_Key(hardChannel);
            ListCollectionView = mListCollectionView;
            SetLeftRightButtonEnable();

            // XAML bindings resolve against the WPFParam itself, not against this window.
            this.DataContext = channel;

            //赋值
            InitParam();

            // Backups are taken after InitParam, so BackupOutTrigParam clones the trigger entry
            // that InitParam found or created and attached to the channel.
            BackupSignal = channel.Signal.Clone(null);
            BackupParam = channel.Clone();
            BackupOutTrigParam = channel.m_OutTrigParam.Clone();
        }

        /// <summary>
        /// 组合框赋值
        /// </summary>
        private void InitParam()
        {
            initCount++;
            // Handlers are detached while the controls are filled, so setting Text and
            // SelectedIndex does not feed back into the change handlers. Because removal runs
            // first, repeated calls never stack duplicate handlers once AddEvent reattaches them.
            RemoveEvent();
            channel.RefreshParam();
            tbChannelName.Text = channel.ChannelName;
            txtDescri.Text = channel.SignalDetail;

            // Finds the trigger entry whose m_nOutIndex equals the signal's data index, casting
            // m_MeasureInfo to IOChnParam.
            IOChnParam ioInfo = hardChannel.m_MeasureInfo as IOChnParam;
            OutTrigParam outTigInfo = new OutTrigParam();
            bool isExist = false;
            foreach (OutTrigParam trigParam in ioInfo.m_TrigParam)
            {
                if (trigParam.m_nOutIndex == channel.Signal.GetDataIndex())
                {
                    isExist = true;
                    outTigInfo = trigParam;
                    break;
                }
            }
            // With no match, a new entry is filled from the channel's current values, writing only
            // m_lstAlarmInfo[0]. It is appended to the list so the next InitParam for this channel
            // finds it.
            if (!isExist)
            {
                outTigInfo.m_nOutIndex = channel.Signal.GetDataIndex();
                outTigInfo.m_lstAlarmInfo[0].m_nChannelID = channel.Signal.GetMacChnID();
                outTigInfo.SetDataType(channel.DataType);
                outTigInfo.m_lstAlarmInfo[0].m_nSignalType = channel.SignalType;
                outTigInfo.m_lstAlarmInfo[0].m_SignalSerial = channel.SignalSerial;
                outTigInfo.m_fltKeepTime = channel.KeepTime;
                outTigInfo.m_lstAlarmInfo[0].m_fltTriggerLevel = channel.TriggerLevel;
                outTigInfo.m_DWCtrlStatus = channel.DWCtrlStatus == 1;
                outTigInfo.m_bUsed = channel.SignalStatus == 1;
                ioInfo.m_TrigParam.Add(outTigInfo);
            }
            channel.m_OutTrigParam = outTigInfo;
            // Index 1 stands for m_DWCtrlStatus true and shows the dry image, index 0 the wet one.
            // cbDWCtrlStatus_SelectionChanged uses the same mapping.
            cbContactType.SelectedIndex = (outTigInfo.m_DWCtrlStatus ? 1 : 0);
            if (outTigInfo.m_DWCtrlStatus)
            {
                hintsImage.Source = DrySource;
            }
            else
            {
                hintsImage.Source = WetSource;
            }
            //添加是否是光栅执法仪判断  根据光栅执法仪类型配置 解决bug7168
            ObdeVio.CommonIniFile ini = new ObdeVio.CommonIniFile(ValteRio.HardWareCfgPath);
            // Reads SystemParameter/IsGratingSystem from the hardware config file with a default
            // of 0, and only exactly 1 disables the contact-type box. Nothing in this class
            // enables it again.
            bool IsGratingSystem = ini.ReadInt("SystemParameter", "IsGratingSystem", 0) == 1; //表示当前是光栅执法仪      
            if (IsGratingSystem)
            {
                cbContactType.IsEnabled = false; //光栅执法仪可修改为只读控制
            }
            AddEvent();
        }

        /// <summary>
        /// 删除事件
        /// </summary>
        private void RemoveEvent()
        {
            tbChannelName.LostFocus -= new RoutedEventHandler(tbChannelName_LostFocus);
            tbChannelName.KeyDown -= new System.Windows.Input.KeyEventHandler(txtChannelName_KeyDown);
            cbContactType.SelectionChanged -= new SelectionChangedEventHandler(cbDWCtrlStatus_SelectionChanged);
            txtDescri.LostFocus -= new RoutedEventHandler(txtDescri_LostFocus);
            txtDescri.KeyDown -= new System.Windows.Input.KeyEventHandler(txtDescri_KeyDown);

            btnSubmit.Click -= new RoutedEventHandler(btnSubmit_Click);
            btnCancel.Click -= new RoutedEventHandler(btnCancel_Click);
            btnLeft.Click -= new RoutedEventHandler(btnLeft_Click);
            btnRight.Click -= new RoutedEventHandler(btnRight_Click);
        }
        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            tbChannelName.LostFocus += new RoutedEventHandler(tbChannelName_LostFocus);
            tbChannelName.KeyDown += new System.Windows.Input.KeyEventHandler(txtChannelName_KeyDown);
            cbContactType.SelectionChanged+=new SelectionChangedEventHandler(cbDWCtrlStatus_SelectionChanged);
            txtDescri.LostFocus += new RoutedEventHandler(txtDescri_LostFocus);
            txtDescri.KeyDown += new System.Windows.Input.KeyEventHandler(txtDescri_KeyDown);

            btnSubmit.Click += new RoutedEventHandler(btnSubmit_Click);
            btnCancel.Click += new RoutedEventHandler(btnCancel_Click);
            btnLeft.Click += new RoutedEventHandler(btnLeft_Click);
            btnRight.Click += new RoutedEventHandler(btnRight_Click);
        }
        /// <summary>
        /// 触发属性改变事件
        /// </summary>
        /// <param name="wPFChannel"></param>
        private void AddPropertyChangeEvent(WPFParam wPFChannel)
        {
            if (wPFChannel == null)
            {
                return;
            }
            if (RegisterEvent != null)
            {
                RegisterEvent(wPFChannel);
            }
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        /// <param name="wPFChannel"></param>
        private void RemovePropertyChangeEvent(WPFParam wPFChannel)
        {
            if (wPFChannel == null)
            {
                return;
            }
            if (UnRegisterEvent != null)
            {
                UnRegisterEvent(wPFChannel);
            }
        }

        /// <summary>
        /// SelectedIndex -1 (no selection) is ignored, and choosing the value already held does
        /// nothing. Otherwise the index is stored as DWCtrlStatus, pushed into the trigger
        /// parameter, sent to hardware through ChangeChannelInfo, and the hint image is swapped.
        /// </summary>
        private void cbDWCtrlStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbContactType.SelectedIndex == -1)
            {
                return;
            }
            if (channel.DWCtrlStatus != cbContactType.SelectedIndex)
            {
                channel.DWCtrlStatus = cbContactType.SelectedIndex;
                channel.ModifyOutTrigParam(ParamType.DWCtrlStatus, false);
                ChangeChannelInfo();
                if (channel.DWCtrlStatus == 1)
                {
                    hintsImage.Source = DrySource;
                }
                else
                {
                    hintsImage.Source = WetSource;
                }
            }
        }

        /// <summary>
        /// 键盘修改数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tb_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            tb_LostFocus(sender, e);
        }

        /// <summary>
        /// 焦点改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tb_LostFocus(object sender, RoutedEventArgs e)
        {
            // Serves numeric text boxes whose Tag is a ShowParamInfo. Text that does not parse as
            // a double is ignored, and so is text ending in ".": for example, "3." parses as 3 but
            // is left alone.
            TextBox tb = sender as TextBox;
            double value;
            bool sure = double.TryParse(tb.Text, out value);
            if (!sure)
            {
                return;
            }
            if (tb.Text.EndsWith("."))
            {
                return;
            }

            ShowParamInfo param = (ShowParamInfo)tb.Tag;
            // The comparison is by string against the hardware controller's current value, so "5"
            // and "5.0" count as different and cause a write.
            string oldValue = m_HardWareCtrl.GetParamValue(channel.m_HardChannel, param.ShowParamID);
            if (oldValue == tb.Text)
            {
                return;
            }
            // Sampling stops before the write and restarts after InitParam has reloaded the form
            // with the values the hardware controller now holds.
            m_MainController.StopSample(false);
            m_HardWareCtrl.ModifyParam(m_ChannelInfo, param.ShowParamID, tb.Text, param.IsNeedHardSet, true);
            InitParam();
            m_MainController.ScopSample();
        }

        private void cmbParam_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same stop, write, reload and restart sequence as tb_LostFocus, for combo boxes whose
            // Tag is a ShowParamInfo; SelectedValue is converted with ToString.
            ComboBox cmb = sender as ComboBox;
            ShowParamInfo param = (ShowParamInfo)cmb.Tag;
            m_MainController.StopSample(false);
            m_HardWareCtrl.ModifyParam(m_ChannelInfo, param.ShowParamID, cmb.SelectedValue.ToString(), param.IsNeedHardSet, true);
            InitParam();
            m_MainController.ScopSample();
        }
        private void ChangeChannelInfo()
        {
            m_MainController.StopSample(false);
            // Sends only the current hardware channel, wrapped in a one-element list, while
            // sampling is paused.
            m_HardWareCtrl.ChangeChannelInfo(new List<HardChannel> { this.hardChannel });
            m_MainController.ScopSample();
        }

        #region 事件方法
        /// <summary>
        /// 元素关联通道名称的绑定的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtChannelName_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter commits the name the same way losing focus does.
            if (e.Key != Key.Return)
            {
                return;
            }
            tbChannelName_LostFocus(sender, e);
        }

        private void tbChannelName_LostFocus(object sender, RoutedEventArgs e)
        {
            // Unchanged text is skipped; otherwise both the WPFParam and its Signal get the new
            // name. CancelHard restores the name from the backup signal.
            if (channel.ChannelName == tbChannelName.Text)
            {
                return;
            }
            channel.ChannelName = tbChannelName.Text;
            channel.Signal.ChangeSignalName(channel.ChannelName);
        }

        /// <summary>
        /// 描述文字事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtDescri_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            // The null arguments are harmless because txtDescri_LostFocus reads only txtDescri and
            // channel.
            txtDescri_LostFocus(null, null);
        }

        private void txtDescri_LostFocus(object sender, RoutedEventArgs e)
        {
            if (channel == null)
            {
                return;
            }
            // The new description goes to both the WPFParam and its Signal, and CancelHard
            // restores it from the backup signal.
            if (channel.SignalDetail == txtDescri.Text)
            {
                return;
            }
            channel.SignalDetail = txtDescri.Text;
            channel.Signal.SetSignalDetail(txtDescri.Text);
        }
        /// <summary>
        /// 设置左右键的可用性
        /// </summary>
        private void SetLeftRightButtonEnable()
        {
            // Worked cases: with 5 items, position 0 disables only left, position 4 disables only
            // right, and position 2 leaves both enabled. A single item disables both.
            btnLeft.IsEnabled = true;
            btnRight.IsEnabled = true;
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
            if (ListCollectionView.CurrentPosition == ListCollectionView.Count - 1)
            {
                btnRight.IsEnabled = false;
            }
        }

        /// <summary>
        /// 右键点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRight_Click(object sender, RoutedEventArgs e)
        {

            // channel still holds the channel being left when AddPropertyChangeEvent runs,
            // because it changes only inside Move; the handler comes off the channel moved to.
            AddPropertyChangeEvent(channel);
            // The buttons are recomputed after the move and before the new current item is read.
            ListCollectionView.MoveCurrentToNext();

            SetLeftRightButtonEnable();


            WPFParam wPFChannel = ListCollectionView.CurrentItem as WPFParam;
            RemovePropertyChangeEvent(wPFChannel);
            Move(wPFChannel);


        }

        /// <summary>
        /// 左键点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLeft_Click(object sender, RoutedEventArgs e)
        {
            // Mirror of btnRight_Click, moving to the previous item.
            AddPropertyChangeEvent(channel);
            ListCollectionView.MoveCurrentToPrevious();
            SetLeftRightButtonEnable();
            WPFParam wPFChannel = ListCollectionView.CurrentItem as WPFParam;
            RemovePropertyChangeEvent(wPFChannel);
            Move(wPFChannel);
        }

        /// <summary>
        /// 左右键移动
        /// </summary>
        private void Move(WPFParam ch)
        {
            // Reuses SetChannel, so stepping takes fresh backups and a new XML snapshot for the
            // channel reached.
            SetChannel(ch, m_MainController, m_HardWareCtrl, ListCollectionView);
        }

        /// <summary>
        /// 取消事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Rolls back only the channel currently shown, then closes.
            CancelHard(hardChannel);
            this.Close();
        }

        /// <summary>
        /// 取消硬件操作
        /// </summary>
        /// <param name="hard"></param>
        private void CancelHard(HardChannel hard)
        {

            // Fields derived from the signal are restored from a fresh clone, leaving the backup
            // intact for another cancel. The coordinate limits are cast to float.
            channel.Signal = BackupSignal.Clone(null);
            channel.ChannelName = BackupSignal.GetName();
            channel.SignalDetail = BackupSignal.GetSignalDetail();
            channel.MaxValue = (float)BackupSignal.GetMaxCoordValue();
            channel.MinValue = (float)BackupSignal.GetMinCoordValue();
            channel.DataUnit = BackupSignal.GetUnit();
            channel.DWCtrlStatus = BackupParam.DWCtrlStatus;
            //先停止采样
            m_MainController.StopSample(false);

            //初始话硬件
            hard.Load(xmlElement, true);
            // The hardware channel has just been reloaded from the XML snapshot taken in
            // SetChannel. It is then pushed to the hardware controller while sampling is stopped.
            m_HardWareCtrl.ChangeChannelInfo(hard);
            channel.m_HardChannel = hard;
            // The backup trigger object itself is reattached, not a new clone, before RefreshParam
            // runs.
            channel.m_OutTrigParam = BackupOutTrigParam;
            channel.RefreshParam();
            m_MainController.ScopSample();
        }

        /// <summary>
        /// 提交事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // Keeps every edit already applied and calls only RefreshParam before closing; nothing
            // is written to hardware here.
            channel.RefreshParam();

            this.Close();
        }
        #endregion

        #region 刷新属性信息
        /// <summary>
        /// Raises PropertyChanged on this window, not on the WPFParam.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
