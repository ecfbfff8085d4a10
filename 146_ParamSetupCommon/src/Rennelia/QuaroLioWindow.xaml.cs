/*
 * Edits one acquisition channel in a movable dialog. SetChannel binds a WPFRennelia and its
 * hardware channel, saves the hardware settings to an XML element, clones the signal as a backup,
 * and then InitParam fills every control from the channel. Each edit handler writes through the
 * channel or through IHardWareCtrl.ModifyParam, usually between StopSample and ScopSample on the
 * main controller, and then calls InitParam again, which detaches the handlers, reloads the
 * controls and reattaches them. Cancel restores the cloned signal and, once a later reload has
 * happened, the saved hardware settings too. The left and right buttons step the shared
 * ListCollectionView and rebind the window to its new current channel. As an IChat the window is
 * added to and removed from the chat processor on Loaded and Unloaded, and RefreshChat sets the
 * channel's ceiling and floor from recent buffer data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace ParamSetupCommon.Rennelia
{
    /// <summary>
    /// QuaroLioWindow.xaml 的交互逻辑
    /// </summary>
    public partial class QuaroLioWindow : Window, Algorithm.IChat, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// 解除绑定事件
        /// </summary>
        public event Action<WPFRennelia> UnRegisterEvent;

        /// <summary>
        /// 绑定事件
        /// </summary>
        public event Action<WPFRennelia> RegisterEvent;

        /// <summary>
        /// Passed to CalTwoPoint each time the K or B calibration coefficient of the hardware
        /// channel is changed.
        /// </summary>
        private const int CALMAXVALUE = 1;

        /// <summary>
        /// Hardware channel of the bound channel, taken in SetChannel; parameter reads, the XML
        /// snapshot and the Cancel reload all act on it.
        /// </summary>
        private Channel.HardChannel m_HardChannel;

        /// <summary>
        /// The setter raises PropertyChanged even when the same instance is assigned again, so
        /// bindings against this window (its own DataContext) re-read the channel on every
        /// SetChannel.
        /// </summary>
        public WPFRennelia m_Channel
        {
            get
            {
                return channel;
            }
            set
            {
                if (channel != value)
                {
                    channel = value;
                }

                OnPropertyChanged("m_Channel");
            }
        }
        /// <summary>
        /// Backing field; the unit handlers use it directly and it is the same object m_Channel
        /// returns.
        /// </summary>
        private WPFRennelia channel;

        /// <summary>
        /// 绑定的通道
        /// </summary>
        private Channel.Channel_Key m_ChannelInfo;

        /// <summary>
        /// Taken from the main controller in SetChannel; it reads, lists and writes the hardware
        /// parameters shown on this form.
        /// </summary>
        private Common.IHardWareCtrl m_HardWareCtrl;


        /// <summary>
        /// Supplies the hardware controller and pauses and resumes sampling around each hardware
        /// change.
        /// </summary>
        private Common.IMainController m_MainController;

        /// <summary>
        /// Snapshot of the hardware channel saved by SetChannel; CancelHard loads it back into the
        /// hardware channel.
        /// </summary>
        private System.Xml.XmlElement xmlElement;
        /// <summary>
        /// 绑定的备份信号
        /// </summary>
        private Algorithm.Signal BackupSignal;

        public QuaroLioWindow()
        {
            InitializeComponent();

            // Edit handlers are attached only by InitParam, which SetChannel calls, so the fields
            // are filled before any of them can run.
            this.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(EditChannal_MouseLeftButtonDown);
            this.Unloaded += new RoutedEventHandler(QuaroLioWindow_UnLoaded);
            // Loaded and Unloaded add and remove this window as a chat with the processor that
            // SetChannel supplies.
            this.Loaded += new RoutedEventHandler(QuaroLioWindow_Loaded);

            //初始界面绑定
            this.DataContext = this;
            ValidateBinding();

            // Closing detaches the control handlers that InitParam attached.
            this.Closed += new EventHandler(QuaroLioWindow_Closed);
        }



        private void QuaroLioWindow_UnLoaded(object sender, RoutedEventArgs e)
        {
            // m_ProcessChatEvent is set only by SetChannel, so nothing is removed if no channel
            // was ever bound.
            if (m_ProcessChatEvent != null)
            {
                m_ProcessChatEvent.processChatDelEvent(this, new Algorithm.ChatChangeEventArgs(this));
            }
        }

        private void QuaroLioWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a processor from SetChannel the window is not registered as a chat.
            if (m_ProcessChatEvent != null)
            {
                m_ProcessChatEvent.processChatAddEvent(this, new Algorithm.ChatChangeEventArgs(this));
            }
        }

        private void QuaroLioWindow_Closed(object sender, EventArgs e)
        {
            RemoveEvent();
        }

        /// <summary>
        /// 鼠标移动窗口控制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void EditChannal_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a press inside the top 20-pixel strip, across the full width, starts a drag: a
            // click at y = 15 moves the window, one at y = 25 does not.
            Rect r = new Rect(0, 0, Width, 20);
            if (r.Contains(e.GetPosition(this)))
            {
                DragMove();
            }
        }

        private void btnOKButton_Click(object sender, RoutedEventArgs e)
        {
            // OK needs no apply step, because every edit was already written when it was made;
            // only Cancel reverts.
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // The channel and hardware are reverted while the window is still bound to them, then
            // it closes.
            CancelHard(m_HardChannel);
            Close();
        }

        /// <summary>
        /// 恢复通道
        /// </summary>
        /// <param name="hard">硬件通道</param>
        private void CancelHard(Channel.HardChannel hard)
        {
            //恢复信号
            m_Channel.ChannelName = this.BackupSignal.GetName();
            // Both the channel wrapper and its signal get the backed-up name, followed by the
            // saved detail text.
            m_Channel.Signal.ChangeSignalName(m_Channel.ChannelName);
            m_Channel.ModifyDetail(this.BackupSignal.GetSignalDetail());

            // The backup keeps the colour as a packed ARGB int; System.Drawing.Color.FromArgb
            // splits it into bytes, e.g. 0xFF00FF00 gives A=255, R=0, G=255, B=0, which rebuild
            // the WPF colour while the signal gets the int unchanged.
            int color = this.BackupSignal.GetColor();
            System.Drawing.Color drawingColor = System.Drawing.Color.FromArgb(color);
            m_Channel.Color = System.Windows.Media.Color.FromArgb(drawingColor.A, drawingColor.R, drawingColor.G, drawingColor.B);
            m_Channel.Signal.SetColor(color);

            //信号纵坐标范围
            float fltMaxScale = (float)this.BackupSignal.GetMaxCoordValue();
            float fltMinScale = (float)this.BackupSignal.GetMinCoordValue();
            // Display scale, signal range and auto-scale flag all come from the backup, so a scale
            // edit is undone even when the hardware is not reloaded.
            m_Channel.MaxShowScale = fltMaxScale;
            m_Channel.MinShowScale = fltMinScale;
            m_Channel.Signal.ChangeMaxMinValue(fltMaxScale, fltMinScale);
            m_Channel.Signal.SetAutoGetScale(BackupSignal.IsAutoGetScale());


            // initCount is 1 when only the InitParam call from SetChannel has run, meaning no edit
            // has gone through InitParam or tb_LostFocus since, and the hardware is left alone.
            // After a name edit, for example, the count is 2 and the saved XML is reloaded.
            if (this.initCount == 1)
            {
                return;
            }

            // Sampling stays stopped while the hardware channel is reloaded from the snapshot,
            // sent to the hardware controller and reattached to the wrapper, and resumes only
            // after InitParam has refreshed the controls.
            m_MainController.StopSample(false);
            hard.Load(this.xmlElement, true);

            m_HardWareCtrl.ChangeChannelInfo(hard);
            m_Channel.m_HardChannel = hard;
            InitParam();
            m_MainController.ScopSample();
        }

        private void ValidateBinding()
        {
            FenbeVel.WpfExtFun.ValidateBinding(this.tbShowMaxValue, "TrigUpValue");
            FenbeVel.WpfExtFun.ValidateBinding(this.tbShowMinValue, "TrigDownValue");
        }



        private void tbChannelName_LostFocus(object sender, RoutedEventArgs e)
        {
            // Return or leaving the box renames the channel; an empty or unchanged name does
            // nothing and the box keeps what was typed.
            string name = tbChannelName.Text;

            if (string.IsNullOrEmpty(name) || (m_Channel.ChannelName == name))
            {
                return;
            }

            m_Channel.ModifyName(name);
            InitParam();
        }


        /// <summary>
        ///     绑定事件
        /// </summary>
        /// <param name="wPFChannel"></param>
        private void AddPropertyChangeEvent(WPFRennelia wPFChannel)
        {
            // Nothing is raised for a null channel, as when the view's CurrentItem is not a
            // WPFRennelia.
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
        ///     解除绑定事件
        /// </summary>
        /// <param name="wPFChannel"></param>
        private void RemovePropertyChangeEvent(WPFRennelia wPFChannel)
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
        ///     复选框按钮改变时 纵坐标显示最大最小值控件状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbAutoScale_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked already holds the new state when Click fires.
            bool ck = (sender as CheckBox).IsChecked.Value;
            m_Channel.Signal.SetAutoGetScale(ck);
            // Unlike the other handlers this one does not call InitParam, so the scale boxes are
            // rewritten only in the unchecked branch.
            if (ck)
            {
                //自适应
                m_Channel.Signal.UpdateMaxMinCoordValue(300000, 0);
            }
            else
            {
                //关闭自适应,恢复原来的值
                m_Channel.Signal.UpdateMaxMinCoordValue(m_Channel.Signal.GetMaxCoordValue(), m_Channel.Signal.GetMinCoordValue());

                // The boxes show the channel's display scale, not the signal range just passed
                // back.
                tbShowMaxValue.Text = m_Channel.MaxShowScale.ToString();
                tbShowMinValue.Text = m_Channel.MinShowScale.ToString();
            }
        }

        /// <summary>
        ///     纵坐标显示最小值数据改变时事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbShowMinValue_LostFocus(object sender, RoutedEventArgs e)
        {
            float tmpVal;

            string minvalue = tbShowMinValue.Text;

            // The entry is kept only if it parses, is not negative and stays below the current
            // maximum; with a maximum of 100, "50" is stored while "-5" or "100" is ignored.
            // InitParam runs in every case and rewrites the box from the signal, so a rejected
            // entry reverts.
            if (float.TryParse(minvalue, out tmpVal) && tmpVal >= 0 && tmpVal < m_Channel.Signal.GetMaxCoordValue())
            {
                m_Channel.Signal.SetMaxMinCoordValue(m_Channel.Signal.GetMaxCoordValue(), tmpVal);
            }

            InitParam();
        }

        /// <summary>
        ///     纵坐标显示最大值为数据改变时事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbShowMaxValue_LostFocus(object sender, RoutedEventArgs e)
        {
            float tmpVal;
            string maxValue = tbShowMaxValue.Text;

            // The entry is kept only above the current minimum; with a minimum of 10, "5" is
            // ignored and InitParam resets the box to the stored maximum.
            if (float.TryParse(maxValue, out tmpVal) && tmpVal > m_Channel.Signal.GetMinCoordValue())
            {
                m_Channel.Signal.SetMaxMinCoordValue(tmpVal, m_Channel.Signal.GetMinCoordValue());
            }

            InitParam();
        }


        //maxshow
        private void tbShowMaxValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Return commits the same way as leaving the box; the handler does not use its
                // arguments, so null is passed.
                tbShowMaxValue_LostFocus(null, null);
            }
        }

        //minshow
        private void tbShowMinValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbShowMinValue_LostFocus(null, null);
            }
        }

        private void EditChannalView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaches the control handlers, as closing the window does.
            RemoveEvent();
        }


        public void SetChannel(WPFRennelia Channel, Common.IMainController maincontroller, System.Windows.Data.ListCollectionView lst, Algorithm.IProcessChatEvent process)
        {
            //绑定参数
            m_Channel = Channel;
            // The hardware channel must be taken first, because the key and the XML snapshot below
            // are built from it.
            m_HardChannel = Channel.m_HardChannel;
            m_ChannelInfo = new Channel.Channel_Key(m_HardChannel);


            m_MainController = maincontroller;
            m_HardWareCtrl = maincontroller.GetHardWareCtrl();

            // Each bind uses a fresh document, so every channel the window moves to gets its own
            // snapshot for Cancel.
            System.Xml.XmlDocument t_Document = new System.Xml.XmlDocument();
            this.xmlElement = t_Document.CreateElement("Channel");
            m_HardChannel.Save(xmlElement);

            // The clone taken here is what CancelHard restores the name, detail, colour and scale
            // from.
            this.BackupSignal = Channel.Signal.Clone(null);
            // The view must be set before the button states, which read its count and position.
            this.ListCollectionView = lst;
            //判断左右键功能
            SetLeftRightButtonEnable();

            // The title is the localized text followed by the channel ID.
            tbTitle.Text = string.Format(ObdeVio.MultiLanguage.GetText(410) + " {0}", this.m_Channel.ID);

            // Set before InitParam; Loaded and Unloaded use it to add and remove this window as a
            // chat.
            m_ProcessChatEvent = process;
            InitParam();
        }

        public System.Windows.Data.ListCollectionView ListCollectionView { get; set; }

        //设置左右按钮状态
        //左边            //当前           //右边
        //null                    Thispos      null
        // 通道1                1#            通道2
        // null                3#            通道4

        private void SetLeftRightButtonEnable()
        {
            btnLeft.IsEnabled = true;
            btnRight.IsEnabled = true;
            // With a single channel both buttons are off; otherwise only the button toward the end
            // the current item sits on is disabled. For three channels: position 0 disables left,
            // position 2 disables right, position 1 leaves both on.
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

        private Algorithm.IProcessChatEvent m_ProcessChatEvent;

        /// <summary>
        /// Counts InitParam calls plus tb_LostFocus writes that skip the refresh; CancelHard
        /// compares it with 1 to decide whether to reload the hardware snapshot.
        /// </summary>
        private int initCount = 0;

        /// <summary>
        ///     通道初始化
        /// </summary>
        private void InitParam()
        {
            // RemoveEvent comes first so the programmatic changes below, such as clearing and
            // refilling the combo boxes, do not fire the edit handlers, which would write to the
            // hardware and call InitParam again; AddEvent at the end reattaches them, so repeated
            // calls do not stack handlers.
            initCount++;
            RemoveEvent();
            // The wrapper's properties are reloaded before they are copied into the controls.
            m_Channel.RefreshParam();

            //EditChannal初始化
            tbChannelName.Text = m_Channel.ChannelName;
            tblDescribe.Text = m_Channel.SignalDetail;

            // Meterage choices come from the channel, and the box is enabled only when the channel
            // allows a meterage change.
            cbMeterage.IsEnabled = m_Channel.IsMeterageEnable;
            cbMeterage.Items.Clear();
            FenbeVel.WpfExtFun.AddRange(cbMeterage.Items, m_Channel.MeterageList);
            cbMeterage.Text = m_Channel.Meterage;

            // Torque channels show only their signal's current unit in a disabled box; other
            // channels list the units allowed for the hardware meterage type and select the
            // signal's unit.
            bool v_IS717Tachometer = m_Channel.SensorTypeEnum == SensorTypeEnum.Torgue;
            cbUnit.Items.Clear();
            if (v_IS717Tachometer)
            {
                string strUnit = m_Channel.Signal.GetUnit();
                cbUnit.IsEnabled = false;
                cbUnit.Items.Add(strUnit);
                cbUnit.Text = strUnit;
            }
            else
            {
                cbUnit.IsEnabled = true;
                FenbeVel.WpfExtFun.AddRange(cbUnit.Items, Channel.IniCfgQuery.GetUnitByMeterage(this.m_HardChannel.m_nMeterageType));
                //模拟通道的转速单位可能发生变化
                cbUnit.Text = m_Channel.Signal.GetUnit();
            }

            //最大值
            tbFullUp.Text = ObdeVio.ExtFun.ToString(m_Channel.m_HardChannel.m_fltFullValue, 3, "f");
            tbFullDown.Text = ObdeVio.ExtFun.ToString(m_Channel.m_HardChannel.m_fltFullValue, 3, "f");

            //信号纵坐标范围
            tbShowMaxValue.Text = m_Channel.Signal.GetMaxCoordValue().ToString();
            tbShowMinValue.Text = m_Channel.Signal.GetMinCoordValue().ToString();
            cbAutoScale.IsChecked = m_Channel.Signal.IsAutoGetScale();

            // The K and B calibration boxes and their labels are visible only for meterage types
            // 27 and 31, but the coefficient text is filled in either way.
            bool v_IsShow = false;
            if (this.m_HardChannel.m_nMeterageType == 27
                || this.m_HardChannel.m_nMeterageType == 31)
            {
                v_IsShow = true;
            }
            tbK.Visibility = txtK.Visibility = tbB.Visibility = txtB.Visibility = v_IsShow
                ? System.Windows.Visibility.Visible
                : System.Windows.Visibility.Collapsed;
            txtK.Text = this.m_HardChannel.m_CalirateCoief.m_dbKCoief.ToString();
            txtB.Text = this.m_HardChannel.m_CalirateCoief.m_dbBCoief.ToString();

            // The extra parameter rows come from the hardware controller for the channel's
            // instrument, interface and measure type, filtered by sensor type, and are rebuilt on
            // every call.
            InitCommonSetup(FilterParamInfos(m_HardWareCtrl.GetShowParamList(this.m_HardChannel.m_nInstrumentType,
                                                                             this.m_HardChannel.m_nInterfaceType,
                                                                             this.m_HardChannel.MeasureType)));

            AddEvent();
        }


        /// <summary>
        /// 过滤信息
        /// </summary>
        /// <param name="lstAll"></param>
        /// <returns></returns>
        private List<Channel.ShowParamInfo> FilterParamInfos(List<Channel.ShowParamInfo> lstAll)
        {
            // A new list is returned, so lstAll is not changed; an empty input gives an empty
            // list.
            List<Channel.ShowParamInfo> lstFilter = new List<Channel.ShowParamInfo>();
            // Rennelia channels keep only the listed parameter IDs and torque channels a shorter
            // list; any other sensor type keeps the whole list. List order is kept.
            if (this.m_Channel.SensorTypeEnum == SensorTypeEnum.Rennelia)
            {
                foreach (Channel.ShowParamInfo item in lstAll)
                {
                    if (item.ShowParamID == 77
                        || item.ShowParamID == 78
                        || item.ShowParamID == 79
                        || item.ShowParamID == 208
                        || item.ShowParamID == 209
                        || item.ShowParamID == 223
                        || item.ShowParamID == 224
                        || item.ShowParamID == 225)
                    {
                        lstFilter.Add(item);
                    }
                }
            }
            else if (this.m_Channel.SensorTypeEnum == SensorTypeEnum.Torgue)
            {
                foreach (Channel.ShowParamInfo item in lstAll)
                {
                    if (item.ShowParamID == 77
                                                  || item.ShowParamID == 208
                            || item.ShowParamID == 15)
                    {
                        lstFilter.Add(item);
                    }
                }
            }
            else
                foreach (Channel.ShowParamInfo item in lstAll)
                    lstFilter.Add(item);
            return lstFilter;
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        void AddEvent()
        {
            // Every handler added here has a matching removal in RemoveEvent, and the two lists
            // must stay in step or repeated InitParam calls attach duplicates.
            cbAutoScale.Click += new RoutedEventHandler(cbAutoScale_Click);

            cbUnit.SelectionChanged += new SelectionChangedEventHandler(cbUnit_SelectionChanged);
            cbUnit.LostFocus += new RoutedEventHandler(cbUnit_LostFocus);
            cbUnit.PreviewKeyDown += new KeyEventHandler(FenbeVel.WpfExtFun.cmbUnit_PreviewKeyDown);

            tbChannelName.LostFocus += tbChannelName_LostFocus;
            this.tblDescribe.LostFocus += new RoutedEventHandler(tblDescribe_LostFocus);
            tbChannelName.KeyDown += new KeyEventHandler(tbChannelName_KeyDown);
            tblDescribe.KeyDown += new KeyEventHandler(tblDescribe_KeyDown);

            tbShowMaxValue.LostFocus += new RoutedEventHandler(tbShowMaxValue_LostFocus);
            tbShowMinValue.LostFocus += new RoutedEventHandler(tbShowMinValue_LostFocus);
            cbMeterage.SelectionChanged += cbMeterage_SelectionChanged;
            tbShowMaxValue.PreviewKeyDown += new KeyEventHandler(FenbeVel.WpfExtFun.FloatNumKeys_PreviewKeyDown);
            tbShowMinValue.PreviewKeyDown += FenbeVel.WpfExtFun.FloatNumKeys_PreviewKeyDown;
            txtK.LostFocus += new System.Windows.RoutedEventHandler(txtK_LostFocus);
            txtK.KeyDown += new System.Windows.Input.KeyEventHandler(txtK_KeyDown);
            txtB.LostFocus += new System.Windows.RoutedEventHandler(txtB_LostFocus);
            txtB.KeyDown += new System.Windows.Input.KeyEventHandler(txtB_KeyDown);
        }

        private void txtB_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Return commits B the same way as leaving the box.
                this.txtB_LostFocus(sender, e);
            }
        }

        private void txtB_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            string strBCoef = this.txtB.Text;
            float fltBCoef = 0;
            // An empty or unparsable entry, or one equal to the current B, returns at once; unlike
            // K, zero is accepted.
            if (string.IsNullOrEmpty(strBCoef) || !float.TryParse(strBCoef, out fltBCoef) ||
                this.m_HardChannel.m_CalirateCoief.m_dbBCoief == fltBCoef)
            {
                return;
            }

            this.m_HardChannel.m_CalirateCoief.m_dbBCoief = fltBCoef;
            // After B is stored, CalTwoPoint recomputes the calibration from the coefficients; the
            // coefficient set is then written to the hardware with sampling paused, and InitParam
            // reloads both boxes from the stored values.
            this.m_HardChannel.m_CalirateCoief.CalTwoPoint(CALMAXVALUE);
            m_MainController.StopSample(false);
            m_HardWareCtrl.ModifyParam(m_ChannelInfo, this.m_HardChannel.m_CalirateCoief);
            m_MainController.ScopSample();
            InitParam();
        }

        private void txtK_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.txtK_LostFocus(sender, e);
            }
        }

        private void txtK_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            string strKCoef = this.txtK.Text;
            float fltKCoef = 0;
            // K also rejects zero, so "0" or "0.0" leaves this coefficient unchanged, while the
            // same entry in B would be stored.
            if (string.IsNullOrEmpty(strKCoef) || !float.TryParse(strKCoef, out fltKCoef) ||
                fltKCoef == 0 || this.m_HardChannel.m_CalirateCoief.m_dbKCoief == fltKCoef)
            {
                return;
            }

            this.m_HardChannel.m_CalirateCoief.m_dbKCoief = fltKCoef;
            // Same sequence as for B: recompute, pause sampling, write the coefficients, resume,
            // refresh the form.
            this.m_HardChannel.m_CalirateCoief.CalTwoPoint(CALMAXVALUE);
            m_MainController.StopSample(false);
            m_HardWareCtrl.ModifyParam(m_ChannelInfo, this.m_HardChannel.m_CalirateCoief);
            m_MainController.ScopSample();
            InitParam();
        }

        void tblDescribe_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The description handler does not use its arguments, so Return passes null.
                tblDescribe_LostFocus(null, null);
            }
        }


        void tbChannelName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbChannelName_LostFocus(null, null);
            }
        }

        private void RemoveEvent()
        {
            // Removing a handler that is not attached does nothing, so the first InitParam from
            // SetChannel can call this before any AddEvent.
            cbAutoScale.Click -= new RoutedEventHandler(cbAutoScale_Click);

            cbUnit.SelectionChanged -= new SelectionChangedEventHandler(cbUnit_SelectionChanged);
            cbUnit.LostFocus -= new RoutedEventHandler(cbUnit_LostFocus);
            cbUnit.PreviewKeyDown -= new KeyEventHandler(FenbeVel.WpfExtFun.cmbUnit_PreviewKeyDown);

            tbChannelName.LostFocus -= tbChannelName_LostFocus;
            this.tblDescribe.LostFocus -= new RoutedEventHandler(tblDescribe_LostFocus);
            tbChannelName.KeyDown -= new KeyEventHandler(tbChannelName_KeyDown);
            tblDescribe.KeyDown -= new KeyEventHandler(tblDescribe_KeyDown);

            tbShowMaxValue.LostFocus -= new RoutedEventHandler(tbShowMaxValue_LostFocus);
            tbShowMinValue.LostFocus -= new RoutedEventHandler(tbShowMinValue_LostFocus);
            cbMeterage.SelectionChanged -= cbMeterage_SelectionChanged;
            tbShowMaxValue.PreviewKeyDown -= new KeyEventHandler(FenbeVel.WpfExtFun.FloatNumKeys_PreviewKeyDown);
            tbShowMinValue.PreviewKeyDown -= FenbeVel.WpfExtFun.FloatNumKeys_PreviewKeyDown;
            txtK.LostFocus -= new System.Windows.RoutedEventHandler(txtK_LostFocus);
            txtK.KeyDown -= new System.Windows.Input.KeyEventHandler(txtK_KeyDown);
            txtB.LostFocus -= new System.Windows.RoutedEventHandler(txtB_LostFocus);
            txtB.KeyDown -= new System.Windows.Input.KeyEventHandler(txtB_KeyDown);
        }

        /// <summary>
        /// 传感器类型变更，应该重计算单位
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cbMeterage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected meterage is written as parameter 80 with sampling paused; InitParam
            // then rebuilds the unit list, which GetUnitByMeterage derives from the hardware
            // channel's meterage type.
            m_MainController.StopSample(false);
            m_HardWareCtrl.ModifyParam(m_ChannelInfo, 80, cbMeterage.SelectedItem as string, true, true);
            m_MainController.ScopSample();
            InitParam();
        }

        private void cbUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //自动跳转到选项
            if (cbUnit.SelectedIndex == -1)
            {
                return;
            }

            channel.ModifyUnit(cbUnit.SelectedItem.ToString());
            InitParam();
        }

       
        private void cbUnit_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // A typed unit is applied only when it differs from the channel's DataUnit.
            if (this.m_Channel.DataUnit == this.cbUnit.Text)
            {
                return;
            }
            channel.ModifyUnit(cbUnit.Text);
            InitParam();
        }

        private void InitCommonSetup(List<Channel.ShowParamInfo> Params)
        {
            int rowIndex = 0;
            // Each parameter gets one StackPanel holding a label and an editor, placed in rows
            // numbered from 0 in the order of Params.
            leftComGrid.Children.Clear();
            // cmbUnit keeps the most recent combo box across iterations, so later rows still see
            // one created earlier.
            ComboBox cmbUnit = null;
            foreach (Channel.ShowParamInfo param in Params)
            {
                leftComGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1d, GridUnitType.Auto) });
                StackPanel sp = new StackPanel() { Orientation = Orientation.Horizontal };
                sp.Children.Add(new TextBlock() { Style = this.FindResource("DHComTextBlockStyle") as Style, Text = string.Format("{0}", param.ShowParamName) });
                // ShowType 0 adds a text box and 1 a combo box, each tagged with its ShowParamInfo
                // so the shared handlers know which parameter to write; any other type shows only
                // the label.
                switch (param.ShowType)
                {
                    case 0: //文本输入
                        TextBox tb;
                        sp.Children.Add(tb = new TextBox() { Style = this.FindResource("DHComTextBoxStyle") as Style, Tag = param });
                        tb.Text = m_HardWareCtrl.GetParamValue(m_HardChannel, param.ShowParamID);
                        tb.IsEnabled = param.CanEditParam;
                        tb.PreviewKeyDown += tb_PreviewKeyDown;
                        tb.LostFocus += tb_LostFocus;
                        break;
                    case 1: //下拉菜单
                        sp.Children.Add(cmbUnit = new ComboBox() { Style = this.FindResource("DHComboBoxStyle") as Style });
                        FenbeVel.WpfExtFun.AddRange(cmbUnit.Items, m_HardWareCtrl.GetParamSelectValue(m_HardChannel, param.ShowParamID));
                        // SelectedValue is set before SelectionChanged is attached, so the initial
                        // selection does not write to the hardware.
                        cmbUnit.SelectedValue = m_HardWareCtrl.GetParamValue(m_HardChannel, param.ShowParamID);
                        cmbUnit.Tag = param;
                        cmbUnit.SelectionChanged += cmbParam_SelectionChanged;
                        break;
                }
                switch (param.ShowParamID)
                {
                    case 5: //Show_FullRange

                        // For parameter 5 the full-range texts are refreshed when a combo box has
                        // been created in this row or an earlier one.
                        if (cmbUnit != null)
                        {
                            m_Channel.FullRand = m_Channel.m_HardChannel.m_fltFullValue.ToString();
                            tbFullUp.Text = ObdeVio.ExtFun.ToString(m_Channel.m_HardChannel.m_fltFullValue, 3, "f");
                            tbFullDown.Text = ObdeVio.ExtFun.ToString(m_Channel.m_HardChannel.m_fltFullValue, 3, "f");
                        }
                        break;
                }
                leftComGrid.Children.Add(sp);
                // The row index advances once per parameter, so the third parameter lands in row
                // 2.
                sp.SetValue(Grid.RowProperty, rowIndex);
                rowIndex++;
            }
        }

        void tb_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keys outside the allowed list are swallowed; Return then commits the box as if it
            // had lost focus.
            List<Key> keys = FenbeVel.NumberInputKey.FloatGreaterZeroNumKeys;
            if (!keys.Contains(e.Key))
            {
                e.Handled = true;
            }

            if (e.Key != Key.Return)
            {
                return;
            }
            tb_LostFocus(sender, e);
        }

        void tb_LostFocus(object sender, RoutedEventArgs e)
        {
            // The Tag set in InitCommonSetup tells which parameter this box edits.
            TextBox tb = sender as TextBox;
            Channel.ShowParamInfo spinfo = (Channel.ShowParamInfo)tb.Tag;
            float fltShowParamValue;
            // Unparsable text is not written, and neither is text ending in a point such as "12.",
            // which still parses to 12; both are left for the user to finish.
            if (!float.TryParse(tb.Text, out fltShowParamValue))
            {
                return;
            }

            if (tb.Text.EndsWith("."))
            {
                return;
            }

            // A zero entry is replaced by "1" before the comparison, so typing "0" stores 1.
            if (fltShowParamValue == 0)
            {
                tb.Text = "1";
            }
            // An unchanged value returns before sampling is stopped.
            string strOldValue = m_HardWareCtrl.GetParamValue(m_Channel.m_HardChannel, spinfo.ShowParamID);
            if (strOldValue == tb.Text)
            {
                return;
            }
            // Sampling is paused while the parameter is written; IsNeedHardSet is passed on as the
            // parameter info gives it.
            this.m_MainController.StopSample(false);
            m_HardWareCtrl.ModifyParam(m_ChannelInfo, spinfo.ShowParamID, tb.Text, spinfo.IsNeedHardSet, true);
            // Parameters flagged IsRefresh rebuild the whole form; the others only raise
            // initCount, so Cancel still reloads the saved hardware settings.
            if (spinfo.IsRefresh)
            {
                InitParam();
            }
            else
            {
                initCount++;
            }
            m_MainController.ScopSample();
        }

        void cmbParam_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            Channel.ShowParamInfo spinfo = (Channel.ShowParamInfo)cb.Tag;
            // Any new selection is written at once; here InitParam runs before sampling resumes.
            m_MainController.StopSample(false);
            m_HardWareCtrl.ModifyParam(m_ChannelInfo, spinfo.ShowParamID, cb.SelectedValue.ToString(), spinfo.IsNeedHardSet, true);
            InitParam();
            m_MainController.ScopSample();
        }

        private void tblDescribe_LostFocus(object sender, RoutedEventArgs e)
        {
            // m_Channel is null until SetChannel runs.
            if (m_Channel == null)
            {
                return;
            }

            string tmpName = tblDescribe.Text;
            // The detail is written even when unchanged, and then the form is refilled.
            m_Channel.ModifyDetail(tmpName);
            InitParam();
        }

        /// <summary>
        ///左移动按键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLeft_Click(object sender, RoutedEventArgs e)
        {
            // The channel being left gets RegisterEvent; the view then moves, and the new current
            // channel gets UnRegisterEvent before the window rebinds to it.
            this.AddPropertyChangeEvent(m_Channel);
            ListCollectionView.MoveCurrentToPrevious();
            this.SetLeftRightButtonEnable();

            WPFRennelia wPFChannel = ListCollectionView.CurrentItem as WPFRennelia;
            this.RemovePropertyChangeEvent(wPFChannel);
            Move(wPFChannel);
        }

        /// <summary>
        ///右移动按键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRight_Click(object sender, RoutedEventArgs e)
        {
            this.AddPropertyChangeEvent(m_Channel);
            ListCollectionView.MoveCurrentToNext();
            this.SetLeftRightButtonEnable();
            WPFRennelia wPFChannel = ListCollectionView.CurrentItem as WPFRennelia;
            this.RemovePropertyChangeEvent(wPFChannel);
            Move(wPFChannel);
        }

        private void Move(WPFRennelia ch)
        {
            // Rebinding takes a new XML snapshot and signal clone, so a later Cancel reverts only
            // the changes made since the move.
            SetChannel(ch, m_MainController, ListCollectionView, m_ProcessChatEvent);
        }

        private void btnAvg_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton btn = sender as ToggleButton;
            string str = btn.Tag as string;
            // Tags "0", "1" and "2" toggle the average, virtual and max/min displays of hMeasure;
            // any other tag does nothing.
            switch (str)
            {
                case "0":
                    hMeasure.IsAverageVisible = !hMeasure.IsAverageVisible;
                    break;
                case "1":
                    hMeasure.IsVirtualVisible = !hMeasure.IsVirtualVisible;
                    break;
                case "2":
                    hMeasure.IsMaxMinVisible = !hMeasure.IsMaxMinVisible;
                    break;
            }
        }

        #region IChat 成员

        public void RefreshChat()
        {
            // With no channel bound there is nothing to read.
            if (this.m_Channel == null)
            {
                return;
            }
            // Refreshes that hold this window's lock run one at a time.
            lock (this)
            {
                Algorithm.Signal signal = this.m_Channel.Signal;
                float[] pAddr = null;
                float[] pAddr2 = null;

                // Continuous data: read the newest block of at most 1000 samples or one second at
                // the sample rate, whichever is fewer, and no more than the buffer holds. At 5000
                // Hz with end position 20000 that is 1000 samples from 19000; at 200 Hz with end
                // 150 it is 150 samples from 0.
                if (signal.IsTimeSerial()) //连续走图
                {
                    long sMaxTime = signal.GetSerialBufferEndPos();
                    if (sMaxTime > 0)
                    {
                        int rangeTime = 0;
                        float fltFreqRecv = signal.GetSampleFreq();
                        if (fltFreqRecv > 1000)
                        {//大于1KHZ,取1000个点
                            rangeTime = 1000;
                        }
                        else
                        {
                            // Below 1 kHz the cast truncates, so 250.7 Hz gives 250 samples.
                            rangeTime = (int)fltFreqRecv;
                        }

                        if (sMaxTime < rangeTime)
                        {
                            rangeTime = (int)sMaxTime;
                        }

                        signal.ReadSerialDataFromBuffer(0, sMaxTime - rangeTime, rangeTime, ref pAddr, ref pAddr2);
                    }
                }
                else
                {
                    // Statistics data: read the last second of the buffer, clamped at 0; a buffer
                    // end of 5.0 reads 4.0 to 5.0, and one of 0.4 reads 0 to 0.4.
                    float bufferMaxTime = (float)signal.GetStatBufferMaxTime();
                    float tempMinTime = bufferMaxTime - 1;
                    if (tempMinTime < 0.0)
                    {
                        tempMinTime = 0;
                    }
                    List<float[]> pAddrs2;
                    signal.ReadStatDataFromBuffer(0, tempMinTime, bufferMaxTime, out pAddr, out pAddr2, out pAddrs2);
                }

                // Only the first array is used; when nothing was read, as with an empty serial
                // buffer, Ceiling and Floor keep their old values.
                if (pAddr != null && pAddr.Length > 0)
                {
                    m_Channel.Ceiling = pAddr.Max();
                    m_Channel.Floor = pAddr.Min();
                    // IsVerFresh is flipped on every update, so its value changes even when the
                    // ceiling and floor do not.
                    m_Channel.IsVerFresh = !m_Channel.IsVerFresh;
                }
            }
        }

        /// <summary>
        /// These IChat members take no action; PrepareSample and EndSample only return true.
        /// </summary>
        public void WaitChatRefresh()
        {
        }

        #endregion

        #region IChat 成员


        public bool PrepareSample(Algorithm.Sample_Info sampleInfo)
        {

            return true;
        }

        public bool EndSample()
        {
            return true;
        }

        #endregion

        #region IChat 成员

        public void StartReCal(List<string> runSerialNumbers)
        {
        }

        public void EndReCal(List<string> runSerialNumbers)
        {
        }

        #endregion

        #region INotifyPropertyChanged 成员

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }

        #endregion

        #region IChat 成员

        /// <summary>
        /// blockSize is left as the caller passed it.
        /// </summary>
        public void GetMinContinueDataCount(ref int blockSize)
        {
        }

        #endregion

    }
}
