/*
 * Hosts a chart workspace made of a signal tree, a split layout panel of charts, a parameter side
 * panel switched by four tab buttons, a top preview bar and a floating window that tracks
 * running-average progress. SetParam must be called after construction and before the control
 * loads or any sampling method runs, because it stores the main controller, hooks the hardware
 * parameter events and builds the side views used only online. Sampling runs between
 * PrePareSampleOrCal, which attaches to the average-count signal and may show the floating window,
 * and StopSampleOrCal, which detaches from it and hides the window. In offline analysis, preview
 * playback pushes GPS samples to the hardware, and SaveMeasureXmlLayOutForAnalysisLayout rewrites
 * a saved layout so its signal references point at the active run.
 */
using Algorithm;
using Channel;
using Common;
using ZalneBex;
using ObdeVio;
using GalnoDor;
using FenbeVel;
using Display;
using ParamCommonControl;
using PreviewControl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;

namespace LORDELIX.UserControls
{
    /// <summary>
    /// ViewForm.xaml 的交互逻辑
    /// </summary>
    public partial class ViewForm : UserControl
    {
        /// <summary>
        /// 悬浮窗口组件关闭或者打开事件
        /// </summary>
        public event EventHandler<OverViewEventArgs> EventChange;

        /// <summary>
        /// 获取或设置是否是设计状态
        /// </summary>
        public event Action<bool> GetIsDesigner;

        /// <summary>
        /// Set true on unload and false on load. While it is true, CheckAvgCountButtonIsEnable
        /// returns false, so the floating window's buttons stay disabled. In offline analysis the
        /// unload handler returns before setting it, so there it stays false.
        /// </summary>
        private bool m_bIsUnloaded; //窗口是否已卸载
        private IMainController m_MainController; //主控制器

        /// <summary>
        /// 获取或设置一个值，该值表示当前窗体是否离线分析
        /// </summary>
        private bool m_IsAnalysis; //是否是历史数据
        /// <summary>
        /// Column width saved when the right panel is collapsed, or NaN when that width was not an
        /// absolute pixel value. It is read back when the panel is expanded again.
        /// </summary>
        private double m_RightWidth; //记录右侧控制区域宽度
        /// <summary>
        /// Column width saved when the left panel is collapsed, or NaN when that width was not an
        /// absolute pixel value. It is read back when the panel is expanded again.
        /// </summary>
        private double m_LeftWidth; //记录左侧控制区域宽度

        /// <summary>
        /// The one signal whose EventDataChanged is subscribed. DelTransAveSignalEvent detaches the
        /// handler and nulls the field, so at most one subscription is held through it.
        /// </summary>
        private Signal m_AvgCountSignal;  //存储当前参与计平均的Signal的信号
        /// <summary>
        /// Created lazily by ShowAvgSignalInfo and reused after that. It stays null until a
        /// sampling start finds both average signals, so every method that uses it checks for null
        /// first, except the data-changed handler, which is attached only after the window exists.
        /// </summary>
        private FloatWindow m_FloatWindow; //悬浮窗体

        /// <summary>
        /// When false, each change in the average signal also reloads instant data at
        /// m_LoadInstantIndex. SetSampleStatus sets it, and StopSampleOrCal forces it to true.
        /// </summary>
        private bool m_IsContinueSample;
        private int m_LoadInstantIndex = 0;

        private ParamCommonControl.SignalSourceSetupView m_ucSignalSource;
        private SampleFreqSet m_SampleFreqSet;
        /// <summary>
        /// The tab button activated last; a click on it again is ignored. It starts as btnControl,
        /// so the control tab counts as already chosen when the form opens.
        /// </summary>
        private DHImageButton m_LastClickButton;

        /// <summary>
        /// The layout manager and the chart manager are given the same split container in the
        /// constructor and work on it together.
        /// </summary>
        public ChatLayOut m_ChatLayOut = new ChatLayOut();
        public MultiChatManage m_ChatsManage = new MultiChatManage();

        /// <summary>
        /// The getter reads the design state from the chart manager. The setter first sets
        /// btnDesign's selection to match the value, then passes the value to the chart manager.
        /// </summary>
        public bool IsDesigner
        {
            get { return m_ChatsManage.IsDesigner(); }
            set 
            {
                if (value)
                {
                    btnDesign.IsSelected = true;
                }
                else
                {
                    btnDesign.IsSelected = false;
                }
                m_ChatsManage.ChangeDesigner(value);
            }
        }

        /// <summary>
        /// 为窗口绑定加载、关闭等事件
        /// </summary>
        public ViewForm()
        {
            // Must run first, because the named elements used below are created from the markup.
            InitializeComponent();
            m_ChatsManage.ChatParamUIChange += LoadParamUI;

            //事件注册
            PreviewControl.DataPreview datapreview = GetDataPreview();
            // The preview bar comes from the chart manager, which already exists through field
            // initialization. Its playback callback drives GPS output in offline analysis.
            datapreview.PlayingBack += new Action<int, long, int>(datapreview_PlayingBack); //定义
            m_ChatsManage.SetPanel(splitContainerLayout);
            m_ChatLayOut.SetPanel(splitContainerLayout);

            //默认第一个选中，单击右侧按钮激发事件
            m_LastClickButton = btnControl;

            // Bindings in the markup resolve against this control's own members.
            this.DataContext = this;
            this.Loaded += new RoutedEventHandler(ViewForm_Loaded);
            this.Unloaded += new RoutedEventHandler(ViewForm_Unloaded);
            ucLayoutView.EventChange += new EventHandler<OverViewEventArgs>(ucOverView_EventChange);

            SetDisplay();
        }

        /// <summary>
        /// 设置按钮提示
        /// </summary>
        private void SetDisplay()
        {
            // Tooltip texts come from the multi-language table by numeric key.
            btnControl.ToolTip = MultiLanguage.GetText(1507);
            btnDisplay.ToolTip = MultiLanguage.GetText(1508);
            btnSignalSource.ToolTip = MultiLanguage.GetText(1509);
            btnDesign.ToolTip = MultiLanguage.GetText(1510);
            btnFreqSet.ToolTip = MultiLanguage.GetText(1520);
        }

        /// <summary>
        /// 给视图传参
        /// </summary>
        /// <param name="maincontroller">主控制器</param>
        /// <param name="process">处理程序事件集合</param>
        /// <param name="bAnalysis">离线分析标识</param>
        public void SetParam(IMainController maincontroller, IProcessChatEvent process, bool bAnalysis)
        {
            // The flag and the controller are stored before the side views are created, because
            // both creation methods read them and build nothing in offline analysis.
            m_IsAnalysis = bAnalysis;
            m_MainController = maincontroller; 
            // Both the before-change and after-change parameter events of the hardware control are
            // handled. The handlers do nothing in offline analysis.
            maincontroller.GetHardWareCtrl().EventParamChange += new EventHandler<EventArgs>(ViewForm_EventParamChange);
            maincontroller.GetHardWareCtrl().EventParamChanged += new EventHandler<EventArgs>(ViewForm_EventParamChanged);
            CreateSignalSourceSetupView();
            CreateSampleFreqSet();
            // The tree controller is given the tree element along with the same controller,
            // handler set and analysis flag that the chart manager receives next.
            m_ChatsManage.GetTreeViewController().SetParam(treeControlSignal, maincontroller, process, bAnalysis);
            m_ChatsManage.SetParam(maincontroller, process, bAnalysis);
            m_ChatLayOut.SetParam(maincontroller, m_ChatsManage , bAnalysis);

            // A static event. The point-edit button is disabled while an animation runs and
            // enabled again when it ends.
            ObdeVio.Utility.AnimationEvent += new Action<bool>(Utility_AnimationEvent);
        }

        /// <summary>
        /// HardWare控件改变后发生
        /// </summary>
        private void ViewForm_EventParamChanged(object sender, EventArgs e)
        {
            // After a parameter change, BaseControlProcess receives true and the frequency view is
            // refreshed. The before-change handler below passes false and refreshes nothing.
            if (m_IsAnalysis) return;
            m_ChatsManage.BaseControlProcess(true);
            SampleFreqRefresh();
        }

        /// <summary>
        /// 通道改变后发生
        /// </summary>
        private void ViewForm_EventParamChange(object sender, EventArgs e)
        {
            if (m_IsAnalysis) return;
            m_ChatsManage.BaseControlProcess(false);
        }

        /// <summary>
        /// 当TreeViewSelectItemChange时的处理程序
        /// </summary>
        public void LoadParamUI(UserControl control)
        {
            // With no focused chart, the parameter panel is emptied whatever control is passed.
            // With a focused chart and a null control, the panel is left as it is.
            if (m_ChatsManage.FocusViewControl == null)
            {
                gridParamControl.Children.Clear();
                return;
            }

            if (control != null)
            {
                gridParamControl.Children.Clear();
                gridParamControl.Children.Add(control);
                // Switches to the control tab. The null event argument is accepted because the
                // handler reads only the sender. Nothing changes when the control tab is already
                // the last one clicked.
                DHImageButton_MouseLeftButtonDown(btnControl, null);
            }
        }

        /// <summary>
        /// 信号源界面刷新
        /// </summary>
        private void SignalSourceRefresh()
        {
            // The side views exist only online, so in offline analysis this refresh and the
            // frequency refresh below do nothing.
            if (m_ucSignalSource != null)
            {
                m_ucSignalSource.FillSignalSourceChannelList(false);
            }
        }

        /// <summary>
        /// 采集频率设置刷新
        /// </summary>
        private void SampleFreqRefresh(bool isSampleStartStop = false)
        {
            if (m_SampleFreqSet != null)
            {
                // The flag is true only for the calls made at sampling start and stop.
                m_SampleFreqSet.Refresh(isSampleStartStop);
            }
        }

        /// <summary>
        /// 悬浮窗组件显示和隐藏事件触发执行的方法
        /// </summary>
        private void ucOverView_EventChange(object sender, OverViewEventArgs e)
        {
            // The event is raised again with a new argument object that copies both fields, so
            // subscribers see this form as the sender.
            OverViewEventArgs option = new OverViewEventArgs();
            option.Args = e.Args;
            option.ArgType = e.ArgType;

            if (EventChange != null)
            {
                EventChange(this, option);
            }
        }

        /// <summary>
        /// 设置线路参数名
        /// </summary>
        /// <param name="menuButton"></param>
        public void SetOverViewButton(MenuButton menuButton)
        {
            //解决悬浮窗口中名字框和大窗口标题栏绑定问题
            ucLayoutView.txtModuleName.TextChanged -= ucLayoutView.txtModuleName_TextChanged;
            // The text-changed handler is detached around this assignment, so setting the name
            // from the menu button does not run it. The `as` cast gives null when the button
            // content is not a string.
            ucLayoutView.txtModuleName.Text = menuButton.Content as string;
            ucLayoutView.txtModuleName.TextChanged += ucLayoutView.txtModuleName_TextChanged;
        }

        /// <summary>
        /// 获取悬浮窗组件
        /// </summary>
        /// <returns></returns>
        public LayoutView GetOverView()
        {
            return ucLayoutView;
        }

        /// <summary>
        /// 设置悬浮窗组件的可用性
        /// </summary>
        /// <param name="leftEnable">左侧按钮是否可用</param>
        /// <param name="rightEnable">右侧按钮是否可用</param>
        public void SetLeftRightButtonState(bool leftEnable, bool rightEnable)
        {
            ucLayoutView.btnLeft.IsEnabled = leftEnable;
            ucLayoutView.btnRight.IsEnabled = rightEnable;
        }

        /// <summary>
        /// 在窗口删除的时候调用的方法，目的是移除注册的事件
        /// </summary>
        private void ViewForm_Unloaded(object sender, RoutedEventArgs e)
        {
            // In offline analysis nothing happens on unload. The flag stays false, the signal
            // subscription stays attached and the floating window is left as it is.
            if (m_IsAnalysis)
            {
                return;
            }
            m_bIsUnloaded = true;
            DelTransAveSignalEvent();
            if (m_FloatWindow != null)
            {
                m_FloatWindow.Hide();
            }
        }

        /// <summary>
        /// 删除事件，防止泄漏
        /// </summary>
        private void DelTransAveSignalEvent()
        {
            if (m_AvgCountSignal != null)
            {
                // Removing a newly built delegate works because delegate equality compares the
                // target and the method.
                m_AvgCountSignal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(AvgCountSignal_EventDataChanged);
            }
            m_AvgCountSignal = null;
        }

        /// <summary>
        /// 窗口加载时刷新浮动窗口、树和设置界面
        /// </summary>
        private void ViewForm_Loaded(object sender, RoutedEventArgs e)
        {
            // Cleared before anything else, so the button check called below sees the form as
            // loaded.
            m_bIsUnloaded = false;
            if (m_IsAnalysis) //离线分析
            {
                RunInfo runinfo = m_MainController.GetIProject().GetActiveRunInfo();
                string strRunSerialNumber = runinfo.RunSerialNumber;
            }
            // Recomputes the floating window's button state. With no tracked signal the buttons
            // end up disabled.
            ShowFloatWindowEx(m_AvgCountSignal);
            m_ChatsManage.GetTreeViewController().Render();
            SampleFreqRefresh();
            SignalSourceRefresh();
        }

        /// <summary>
        /// 在采样或者计算的时候准备图层
        /// </summary>
        public void PrePareSampleOrCal(string strRunSerial)
        {
            // The steps run in this order: attach to the average signal and show its window,
            // refresh the side views with the start/stop flag, then reload the signal tree.
            ShowAvgSignalInfo(strRunSerial);
            SignalSourceRefresh();
            SampleFreqRefresh(isSampleStartStop: true);
            Refresh(null, null);
        }

        /// <summary>
        /// 刷新信号树
        /// </summary>
        public void Refresh(object sender, EventArgs e)
        {
            // Marks the tree for a full reload before rendering. The render always runs on the UI
            // thread, called directly when already there and otherwise through a synchronous
            // Dispatcher.Invoke.
            m_ChatsManage.GetTreeViewController().m_isReloadTree = true;
            if (this.CheckAccess())
            {
                m_ChatsManage.GetTreeViewController().Render();
            }
            else
            {
                this.Dispatcher.Invoke(new Action(() => m_ChatsManage.GetTreeViewController().Render()), new object[0]);
            }
        }

        /// <summary>
        /// 停止采样或者计算
        /// </summary>
        public void StopSampleOrCal()
        {
            // Setting this to true stops the data-changed handler from reloading instant data, and
            // the handler is also detached just below.
            m_IsContinueSample = true;

            //删除平均次数的处理程序
            DelTransAveSignalEvent();

            ///如果“累计平均”窗口还存在,处理
            HideAveSignalInfo();

            SignalSourceRefresh();
            SampleFreqRefresh(isSampleStartStop: true);
        }

        /// <summary>
        /// 隐藏平均次数或者平均时间的浮动窗口
        /// </summary>
        private void HideAveSignalInfo()
        {
            if (m_FloatWindow != null)
            {
                m_FloatWindow.Hide();
            }
        }

        /// <summary>
        /// 设置重采样机制
        /// </summary>
        public void SetSampleStatus(bool bContinue, int nInstantIndex)
        {
            // Called before sampling to choose whether average data changes reload instant data
            // and which instant index they read.
            m_IsContinueSample = bContinue;
            m_LoadInstantIndex = nInstantIndex;
        }

        /// <summary>
        /// 显示平均次数或者平均时间的浮动窗口
        /// </summary>
        private void ShowAvgSignalInfo(string strRunSerialNumber)
        {
            // Property IDs used to find the signals that report the average count and the average
            // time.
            const int PROPERTY_DATACHANGED_INT_AVERAGE = 29;//累计平均次数
            const int PROPERTY_DATACHANGED_INT_AVERAGE_TIME = 26; //累计平均时间

            // Any earlier subscription is dropped first, so repeated starts do not stack handlers.
            DelTransAveSignalEvent();

            List<int> PropertyIDList = new List<int>();
            PropertyIDList.Add(PROPERTY_DATACHANGED_INT_AVERAGE);
            List<Signal> sigList = GetSignals(strRunSerialNumber, PropertyIDList);//平均次数
            PropertyIDList.Clear();
            PropertyIDList.Add(PROPERTY_DATACHANGED_INT_AVERAGE_TIME);
            List<Signal> s = GetSignals(strRunSerialNumber,  PropertyIDList);//平均时间
            // Both lookups must find at least one signal; otherwise the window is neither created
            // nor shown. Only the first count signal is tracked, and the time signals are used
            // only for this check.
            if (sigList.Count <= 0)
            {
                return;
            }
            if (s.Count <= 0)
            {
                return;
            }

            // Created once, with its button handlers. It does not take focus when shown, stays off
            // the taskbar, is owned by and centred on the main window, and stays on top.
            if (m_FloatWindow == null)
            {
                m_FloatWindow = new FloatWindow();
                m_FloatWindow.btnAccept.IsSelected = false;
                m_FloatWindow.btnAccept.MouseLeftButtonDown += new MouseButtonEventHandler(btnAccept_MouseLeftButtonDown);
                m_FloatWindow.btnCancel.MouseLeftButtonDown += new MouseButtonEventHandler(btnCancel_MouseLeftButtonDown);
                m_FloatWindow.ShowActivated = false;
                m_FloatWindow.ShowInTaskbar = false;
                m_FloatWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                m_FloatWindow.Owner = System.Windows.Application.Current.MainWindow;
                m_FloatWindow.Topmost = true;
            }
            m_AvgCountSignal = sigList[0];

            // The subscription is made before the sampling check, so an online call while not
            // sampling still tracks the signal but shows no window.
            m_AvgCountSignal.EventDataChanged += new EventHandler<DataChangedEventArgs>(AvgCountSignal_EventDataChanged);
            if (!m_IsAnalysis)
            {
                if (!m_MainController.IsSampling())
                {
                    return;
                }
            }
            object intStartValue;
            // The values are unboxed directly, so these parameters must come back as a bool and an
            // int. The window opens only when the first is true and the store type is 1. The
            // button state is refreshed in either case.
            m_AvgCountSignal.GetParamValue("Average_bHandData", null, out intStartValue);
            object type;
            m_AvgCountSignal.GetParamValue("Average_StoreType", null, out type);
            if ((bool)intStartValue && (int)type == 1)
            {
                m_FloatWindow.Show();
            }
            ShowFloatWindowEx(m_AvgCountSignal);
        }

        /// <summary>
        /// The literal "OnLineRunSerialNumber" selects the online query; any other serial number is
        /// searched in the project's runs. The results are added to a new list passed by ref, so an
        /// empty list means no match.
        /// </summary>
        protected List<Signal> GetSignals(string strRunSerialNumber, List<int> lst)
        {
            List<Signal> sigList = new List<Signal>();
            if (strRunSerialNumber == "OnLineRunSerialNumber")
            {
                m_MainController.GetOnlineQuery().FindSignal(lst, ref sigList, true, false);
            }
            else
            {
                IProject pject = m_MainController.GetIProject();
                pject.FindRunSignal(strRunSerialNumber, lst, ref sigList, true, false);
            }
            lst = null;
            return sigList;
        }
        
        /// <summary>
        /// 显示浮动窗口的逻辑
        /// </summary>
        private void ShowFloatWindowEx(Signal signal)
        {
            // Without a window there is nothing to update. Otherwise the buttons follow
            // CheckAvgCountButtonIsEnable, so they are disabled whenever that check is false.
            if (m_FloatWindow == null)
            {
                return;
            }

            if (CheckAvgCountButtonIsEnable(signal) == true)
            {
               m_FloatWindow.SetButtonEnable(true);
            }
            else
            {
               m_FloatWindow.SetButtonEnable(false);
            }   
        }

        /// <summary>
        /// 检查平均数或者平均时间是否可用，不可用在进度不可能达到平均的情况下，需要界面提示
        /// </summary> 
        public bool CheckAvgCountButtonIsEnable(Signal signal)
        {
            bool isEnable = false;

            // Returns false when the form is unloaded or the signal is null. Otherwise the
            // Average_CanReBack parameter, unboxed as a bool, decides the result.
            if (m_bIsUnloaded)
            {
                return false;
            }

            if (signal == null)
            {
                return isEnable;
            }

            object canReBack = null;
            signal.GetParamValue("Average_CanReBack", null, out canReBack);

            if (true == (bool)canReBack)
            {
                isEnable = true;
            }
            else
            {
                isEnable = false;
            }

            return isEnable;
        }

        /// <summary>
        /// 设置浮动窗口：可用或者隐藏 
        /// </summary>
        public void SetFloatWindiowHide()
        {
            // Only disables the buttons; the window stays visible or hidden as it was.
            if (m_FloatWindow != null)
            {
                m_FloatWindow.SetButtonEnable(false);
            }
        }

        /// <summary>
        /// 平均次数，平均时间改变时，处理
        /// </summary>
        private void AvgCountSignal_EventDataChanged(object sender, DataChangedEventArgs e)
        {
            // The signal's event may arrive on another thread, so the work is marshalled
            // synchronously onto the floating window's dispatcher. The window exists here because
            // the handler is attached only after ShowAvgSignalInfo has created it.
            m_FloatWindow.Dispatcher.Invoke(new Action(() =>
            {
                if (!m_IsContinueSample)
                {
                    this.m_ChatsManage.ReadInstantDataShow(m_LoadInstantIndex);
                }
                // Uses the signal carried by the event rather than the stored field.
                ShowFloatWindowEx(e.datachangesignal);
            }), new object[0]);
        }

        /// <summary>
        /// 继续采集
        /// </summary>
        #region 继续采集
        private void btnCancel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Writes true to Average_ReBack on the tracked signal and refreshes the buttons. The
            // accept handler below writes false in the same way. Both do nothing when no signal is
            // tracked.
            if (m_AvgCountSignal != null)
            {
                m_AvgCountSignal.SetParamValue("Average_ReBack", true);
                ShowFloatWindowEx(m_AvgCountSignal);
            }
        }
        #endregion

        /// <summary>
        /// 停止累计
        /// </summary>
        #region 停止累计
        private void btnAccept_MouseLeftButtonDown(object sender,  MouseButtonEventArgs e)
        {
            if(m_AvgCountSignal != null)
            {
                m_AvgCountSignal.SetParamValue("Average_ReBack", false);
                ShowFloatWindowEx(m_AvgCountSignal);
            }
        }
        #endregion

        /// <summary>
        /// 设置在线离线标识
        /// </summary>
        /// <param name="bAnalysis">离线分析true or 在线false</param>
        public void SetOnLineFlag(bool bAnalysis)
        {
            // The frequency settings tab is offered only online.
            btnFreqSet.Visibility = bAnalysis ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// 设置【显示】选项按钮的显示
        /// </summary>
        /// <param name="isVisible">是否显示</param>
        public void SetDisplayButtonVisibility(bool isVisible)
        {
            btnDisplay.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        #region 创建信号源设置界面
        private void CreateSignalSourceSetupView()
        {
            // Built once and only online, then added collapsed to the parameter area. SetIsSelect
            // makes it visible when its tab is chosen. The frequency view below follows the same
            // rule.
            if (!m_IsAnalysis)
            {
                if (m_ucSignalSource == null)
                {
                    //在线时才显示SignalSource控件
                    m_ucSignalSource = new ParamCommonControl.SignalSourceSetupView() { Visibility = System.Windows.Visibility.Collapsed };
                    m_ucSignalSource.SetParam(this.m_MainController);
                    tabItemParam.Children.Add(m_ucSignalSource);
                }
            }
        }
        #endregion

        #region 创建采集频率设置界面
        private void CreateSampleFreqSet()
        {
            if (!m_IsAnalysis)
            {
                if (m_SampleFreqSet == null)
                {
                    //在线时才显示SampleFreqSet控件
                    m_SampleFreqSet = new SampleFreqSet() { Visibility = System.Windows.Visibility.Collapsed };
                    m_SampleFreqSet.SetParam(m_MainController);
                    tabItemParam.Children.Add(m_SampleFreqSet);
                }
            }
        }
        #endregion

        /// <summary>
        /// 检查信号源的状态
        /// </summary>
        public void CheckSignalSourceStatus()
        {
            if (!m_IsAnalysis)
            {
                // Applies only online. The tab button is shown exactly when the online group
                // channel manager reports a signal source.
                if (m_MainController.GetOnLineGroupChannelManage().IsExistSignalSource() == false)
                {
                    btnSignalSource.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                     btnSignalSource.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 隐藏菜单状态栏
        /// </summary>
        public void HideTopView()
        {
            // m_toppanel is a Windows Forms panel. Clearing it and setting the row height to zero
            // hides the bar. LoadTopView gives the row 30 pixels again and docks the preview bar
            // to fill it.
            m_toppanel.Controls.Clear();
            m_topview.Height = new GridLength(0);
        }

        /// <summary>
        /// 显示菜单状态栏
        /// </summary>
        public void ShowTopView()
        {
            // Uses the Normal state, unlike LoadTopView's default of Online, and then loads the
            // default signal into the preview.
            LoadTopView(PreViewState.Normal);
            m_ChatsManage.DataPreViewLoadDefaultSignal();
        }

        /// <summary>
        /// 加载菜单状态栏
        /// </summary>
        public void LoadTopView(PreViewState _PreViewState = PreViewState.Online)
        {
            m_topview.Height = new GridLength(30);
            DataPreview target = GetDataPreview();
            target.Dock = System.Windows.Forms.DockStyle.Fill;
            m_toppanel.Controls.Add(target);
            m_ChatsManage.LoadTopView(_PreViewState);
        }

        /// <summary>
        /// DataPreview回放时的处理，如果是离线分析的话，需要把GPS数据输出到硬件
        /// </summary>
        /// <param name="instantIndex"></param>
        /// <param name="startPos"></param>
        /// <param name="dataCount"></param>
        private void datapreview_PlayingBack(int instantIndex, long startPos, int dataCount)
        {
            // Works only in offline analysis, with GPS output enabled and a project open; in every
            // other case it returns without doing anything.
            if (m_IsAnalysis)
            {
                if (!m_MainController.GetHardWareCtrl().IsGPSOutput())
                {
                    return;
                }
                IProject project = m_MainController.GetIProject();

                if (project == null) return;

                RunInfo runinfo;
                if (!project.IsOpen())
                {
                    return;
                }
                else
                {
                    runinfo = project.GetActiveRunInfo();
                    
                }

                // The analysis is found by a fixed ID for the active run. Nothing is sent unless
                // it is a time analysis.
                Analysis analysis = project.GetAnalysis(runinfo.RunSerialNumber, "437EBEBE-DD9B-4F54-96AC-752878ED376B");//GPSAnalysisID
                if (analysis is AnalysisTime)
                {
                    GPSGroup groupGPS = null;
                    // Takes the first group whose GroupType is 3. If that group is not a GPSGroup,
                    // the cast gives null and nothing is sent.
                    foreach (Group group in analysis.Groups)
                    {
                        if (group.GroupType == 3)//GPS_GROUP_INDEX
                        {
                            groupGPS = group as GPSGroup;
                            break;
                        }
                    }
                    if (groupGPS == null)
                    {
                        return;
                    }
                    List<SampleData> vecdate = new List<SampleData>();

                    groupGPS.ReadGPSDataFromFile(instantIndex, startPos, dataCount, vecdate);//ChannelType_GPS
                    if (vecdate == null)
                    {
                        return;
                    }

                    // Only the newest sample in the range is sent. For example, reading 10 samples
                    // sends vecdate[9], from byte 0 up to its total byte count.
                    if (vecdate.Count >= 1)
                    {
                        //默认获取最新数据
                        SampleData data = vecdate[vecdate.Count - 1];
                        m_MainController.GetHardWareCtrl().OutputGPSData(data.m_SampleData, 0, data.m_nTotalBytesCount);
                    }
                }
            }
        }

        /// <summary>
        /// 寻找匹配的信号通道
        /// </summary>
        /// <param name="ConditionNode"></param>
        /// <returns></returns>
        private bool ParseAndReplaceSignal(XmlNode ConditionNode)
        {
            // Rewrites one axis-condition node from its recorded run to the active run. It returns
            // false without changes for a null node, an empty RunSerialNumber or the online
            // literal. Otherwise it replaces SerialNumber, and the source-signal pair when
            // present, with the serial of the matched signal's AssicateSignal. It returns true
            // even when no signal matched.
            XmlNode serialNum, type;
            int intType;
            Signal matchSignal;

            if (ConditionNode == null)
            {
                return false;
            }

            //获取必要的查找信息,不存在返回
            XmlNode rnum_node = ConditionNode.SelectSingleNode("RunSerialNumber");
            if (string.IsNullOrEmpty(rnum_node.InnerText))
            {
                return false;
            }
            if (rnum_node.InnerText == "OnLineRunSerialNumber")
            {
                return false;
            }

            // The active run's ID is read now, but the lookups below still use the run number
            // stored in the node.
            Algorithm.RunInfo runinfosource = m_MainController.GetIProject().GetActiveRunInfo();
            string strID = runinfosource.RunSerialNumber;

            serialNum = ConditionNode.SelectSingleNode("SerialNumber");
            type = ConditionNode.SelectSingleNode("SignalType");
            // SerialNumber is replaced only when both nodes exist, the serial is not empty, the
            // type parses as an int and the match has an associated signal.
            if (serialNum != null && type != null && !string.IsNullOrEmpty(serialNum.InnerText))
            {
                intType = 0;
                if (int.TryParse(type.InnerText, out intType))
                {
                    matchSignal = m_MainController.FindSignal(rnum_node.InnerText, intType, serialNum.InnerText);
                    if (matchSignal != null && matchSignal.AssicateSignal != null)
                    {
                        serialNum.InnerText = matchSignal.AssicateSignal.GetSerialNumber();
                    }
                }
            }

            //尝试获取RH差分的源信号
            XmlNode rh_source_signal_type = ConditionNode.SelectSingleNode("SourceSignalType");
            // The source-signal pair follows the same rule on its own, so either pair may be
            // absent or left unchanged.
            XmlNode rh_source_signal_serial_num = ConditionNode.SelectSingleNode("SourceSignalSerialNumber");

            if (rh_source_signal_type != null && rh_source_signal_serial_num != null && !string.IsNullOrEmpty(rh_source_signal_serial_num.InnerText))
            {
                int nSourceType = 0;
                if (int.TryParse(rh_source_signal_type.InnerText, out nSourceType))
                {
                    Signal sourceSignal = m_MainController.FindSignal(rnum_node.InnerText, nSourceType, rh_source_signal_serial_num.InnerText);
                    if (sourceSignal != null && sourceSignal.AssicateSignal != null)
                    {
                        rh_source_signal_serial_num.InnerText = sourceSignal.AssicateSignal.GetSerialNumber();
                    }
                }
            }

            // Done last, because both lookups above need the original run number.
            rnum_node.InnerText = strID;

            return true;
        }

        /// <summary>
        /// 根据布局名称设置删除按钮的可见性
        /// </summary>
        /// <param name="layOutName">布局名称</param>
        public void SetDeleteVisible(string layOutName)
        {
            // Built-in layouts and blank names get no delete button.
            List<string> insideLayouts = ChatLayOut.GetInsideLayout();
            if (insideLayouts.Contains(layOutName) || string.IsNullOrWhiteSpace(layOutName))
            {
                ucLayoutView.btnDelMain.Visibility = Visibility.Collapsed;
            }
            else
            {
                ucLayoutView.btnDelMain.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 加载布局
        /// </summary>
        /// <param name="name">布局名称</param>
        public void LoadLayOut(string name)
        {
            SetDeleteVisible(name);
            m_ChatLayOut.ShowView(name);
        }

        #region 菜单设计按钮
        /// <summary>
        /// 菜单设计按钮
        /// </summary>
        private void btnDesign_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Toggles through the property, so the button and the chart manager change together,
            // and then reports the new state to subscribers.
            IsDesigner = !IsDesigner;

            if (GetIsDesigner != null)
                GetIsDesigner(IsDesigner);
        }
        #endregion

        #region 在鼠标点击界面其它编辑界面后设置界面控件状态
        /// <summary>
        /// 在鼠标点击界面其它编辑界面后设置界面控件状态
        /// </summary>
        private void splitContainerLayout_Click(object sender, EventArgs e)
        {
            // A click on the layout area empties the parameter panel and moves to the frequency
            // tab, unless that tab is already the last one clicked.
            gridParamControl.Children.Clear();
            DHImageButton_MouseLeftButtonDown(btnFreqSet, null);
        }
        #endregion

        #region 得到菜单状态栏
        /// <summary>
        /// 得到菜单状态栏
        /// </summary>
        /// <returns></returns>
        public DataPreview GetDataPreview()
        {
            return m_ChatsManage.GetDataPreView();
        }
        #endregion

        #region 得到预览控制器
        /// <summary>
        /// 得到预览控制器
        /// </summary>
        /// <returns></returns>
        public PreviewControl._PreviewControl GetPreviewControl()
        {
            return m_ChatsManage.GetPreViewControl();
        }
        #endregion

        private void DHImageButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Also called from code with a null event argument, which is why only the sender is
            // used.
            DHImageButton target = sender as DHImageButton;
            if (target == m_LastClickButton)
            {
                return;
            }
            if (!target.IsSelected)
            {
                SetIsSelect(target);
            }
        }

        /// <summary>
        /// 设置按钮的选定状态与对应界面的显示
        /// </summary>
        /// <param name="btn">用户选定的按钮</param>
        private void SetIsSelect(DHImageButton btn)
        {
            // All four buttons and their panels are reset first, so exactly one button ends up
            // selected. The display tab has no panel of its own, so choosing it leaves the
            // parameter area empty.
            m_LastClickButton = btn;

            btnSignalSource.IsSelected = false;
            btnControl.IsSelected = false;
            btnDisplay.IsSelected = false;
            btnFreqSet.IsSelected = false;
            gridParamControl.Visibility = System.Windows.Visibility.Collapsed;
            SetSignalSourceSetupViewVisible(System.Windows.Visibility.Collapsed);
            SetSampleFreqSetVisible(Visibility.Collapsed);

            if (btn == btnControl)
            {
                btnControl.IsSelected = true;
                gridParamControl.Visibility = System.Windows.Visibility.Visible;
            }
            else if (btn == btnDisplay)
            {
                btnDisplay.IsSelected = true;
            }
            else if (btn == btnSignalSource)
            {
                btnSignalSource.IsSelected = true;
                SetSignalSourceSetupViewVisible(System.Windows.Visibility.Visible);
            }
            else if (btn == btnFreqSet)
            {
                btnFreqSet.IsSelected = true;
                SetSampleFreqSetVisible(Visibility.Visible);
            }
        }

        /// <summary>
        /// 设置信号源设置界面的可见性
        /// </summary>
        private void SetSignalSourceSetupViewVisible(System.Windows.Visibility vis)
        {
            if (m_ucSignalSource != null)
            {
                m_ucSignalSource.Visibility = vis;
                if (vis == System.Windows.Visibility.Visible)
                {
                    // When shown, the view checks again for new signal sources and refills its
                    // channel list with true, unlike the false used by SignalSourceRefresh.
                    m_ucSignalSource.SetIsExistNewSignalSource();
                    m_ucSignalSource.FillSignalSourceChannelList(true);
                }
            }
        }

        /// <summary>
        /// 设置采集频率设置界面的可见性
        /// </summary>
        private void SetSampleFreqSetVisible(System.Windows.Visibility vis)
        {
            if (m_SampleFreqSet != null)
            {
                m_SampleFreqSet.Visibility = vis;
                // Refreshes only when the view becomes visible.
                if (m_SampleFreqSet.Visibility == Visibility.Visible)
                {
                    SampleFreqRefresh();
                }
            }
        }

        //左侧悬浮按钮单击事件
        private void MouseLeftHide_click(object sender, MouseButtonEventArgs e)
        {
            if (gridLeft.Visibility == System.Windows.Visibility.Visible)
            {
                // For example, a width of 250 pixels is saved as 250 and restored as 250, while
                // star or auto widths are saved as NaN and come back as Auto. While collapsed, the
                // column sizes to its content with a 7-pixel minimum; when expanded, the minimum
                // is 200.
                m_LeftWidth = leftColumn.Width.IsAbsolute ? leftColumn.Width.Value : double.NaN;
                leftColumn.Width = new GridLength(1, GridUnitType.Auto);
                gridLeft.Visibility = System.Windows.Visibility.Collapsed;
                leftColumn.MinWidth = 7;
                leftSplit.TabIndex = 1;
            }
            else
            {
                if (double.IsNaN(m_LeftWidth))
                {
                    if (!leftColumn.Width.IsAuto)
                    {
                        leftColumn.Width = new GridLength(1, GridUnitType.Auto);
                    }
                }
                else
                {
                    leftColumn.Width = new GridLength(m_LeftWidth);
                }
                gridLeft.Visibility = System.Windows.Visibility.Visible;
                leftColumn.MinWidth = 200;
                leftSplit.TabIndex = 0;
            }
        }

        //右侧悬浮按钮单击事件
        private void MouseRightHide_click(object sender, MouseButtonEventArgs e)
        {
            // Works like the left toggle but sets no minimum width.
            if (gridRight.Visibility == System.Windows.Visibility.Visible)
            {
                m_RightWidth = rightColumn.Width.IsAbsolute ? rightColumn.Width.Value : double.NaN;
                rightColumn.Width = new GridLength(1, GridUnitType.Auto);
                gridRight.Visibility = System.Windows.Visibility.Collapsed;
                rightSplit.TabIndex = 1;
            }
            else
            {
                if (double.IsNaN(m_RightWidth))
                {
                    if (!rightColumn.Width.IsAuto)
                    {
                        rightColumn.Width = new GridLength(1, GridUnitType.Auto);
                    }
                }
                else
                {
                    rightColumn.Width = new GridLength(m_RightWidth);
                }
                gridRight.Visibility = System.Windows.Visibility.Visible;
                rightSplit.TabIndex = 0;
            }
        }
        
        private void m_toppanel_Click(object sender, EventArgs e)
        {
            // Clearing the focused chart means a later LoadParamUI call empties the parameter
            // panel.
            m_ChatsManage.FocusViewControl = null;
        }
        /// <summary>
        /// 冻结
        /// </summary>
        /// <param name="bFreeze"></param>
        public void Freeze(bool bFreeze)
        {
        }

        /// <summary>
        /// 清除所有控件
        /// </summary>
        public void RemoveAllControl()
        {
            // Clears the current layout first, then removes all charts.
            m_ChatLayOut.ClearCurLayOut();
            m_ChatsManage.RemoveAll();
        }

        /// <summary>
        /// 设置布局，用于自动布局
        /// </summary>
        /// <param name="strLayout">布局</param>
        /// <param name="node">图元</param>
        public void SetLayOut(string strLayout, XmlElement node)
        {
            // A null node is ignored. Otherwise the layout is stored, loaded even if already
            // current, and the preview data is refreshed.
            if(node == null)
            {
                return;
            }

            m_ChatLayOut.SetLayOut(strLayout, node);
            m_ChatLayOut.ForceLoadLayOut(strLayout);
            GetPreviewControl().RefreshData(true);
        }

        /// <summary>
        /// 保存报表布局，去掉不可用的图层并调整信号信息
        /// </summary>
        /// <returns></returns>
        public XmlElement SaveMeasureXmlLayOutForAnalysisLayout()
        {
            // Saves the current layout and returns null when there is none or it has no Panel
            // children. Otherwise it filters and rewrites the panels in place and returns that
            // same element.
            XmlElement e = m_ChatLayOut.Save();
            if(e == null)
            {
                return null;
            }

            XmlNodeList groupChats = e.SelectNodes("Panel");
            if (groupChats == null)
            {
                return null;
            }
            if (groupChats.Count == 0)
            {
                return null;
            }

            // Reset here and set to true while the axis conditions of each panel that passes the
            // filters are processed.
            m_bLoad = false;
            // The chart add-in list decides which panels can appear in the report; panels with
            // no matching add-in, or with a None or Analysis (analysis-only) show type, are removed.
            List<AddinStruct> AddinStructs = ObdeVio.Utility.InitAddinStructs(ObdeVio.AuthQuery.CfgOption.ChatManage);
            List<XmlNode> removeNodeList = new List<XmlNode>();
            foreach (XmlNode groupChat in groupChats) //遍历图层
            {
                XmlNodeList nodeList;
                int i, j;
                // Every panel must carry a ViewControlID attribute. It is matched against the
                // add-in keys and the fixed view IDs below.
                string sValue = groupChat.Attributes["ViewControlID"].InnerText.ToString();
                List<AddinStruct> EnableAddinStructs = AddinStructs.Where(addin => addin.Key.Equals(sValue)).ToList();

                if (EnableAddinStructs == null || EnableAddinStructs.Count < 1)
                {
                    // Removal waits until after the loop, so the node list being walked is not
                    // changed during enumeration.
                    removeNodeList.Add(groupChat);
                    continue;
                }
                if (EnableAddinStructs[0].ShowType == MenuShowType.None || EnableAddinStructs[0].ShowType == MenuShowType.Analysis)
                {
                    removeNodeList.Add(groupChat);
                    continue;
                }
                // Panels with this view ID are always dropped.
                if (sValue.Equals("6360083f-9e38-451e-ba2f-6e5dfb2e858d"))
                {
                    removeNodeList.Add(groupChat);
                    continue;
                }

                // For this view, each BaseModel that has both serial nodes is looked up by its own
                // run number and signal type. Only when the match has an associated signal are
                // both its serial and its run rewritten; otherwise the entry stays as it is.
                if (sValue.Equals("E2B9E3E3-3CC3-42F9-9EC8-36779A9CAD07"))
                {
                    string runserialnumber_analysis = m_MainController.GetIProject().GetActiveRunInfo().RunSerialNumber;
                    XmlNode model = groupChat.SelectSingleNode("Chat/BaseModels");
                    if (model != null)
                    {
                        // 模型节点
                        nodeList = model.SelectNodes("BaseModel");
                        for (int k = 0; k < nodeList.Count; k++)
                        {
                            XmlNode node = nodeList[k];
                            XmlNode serialNum = node.SelectSingleNode("SignalSerialNum");
                            XmlNode run_serialNum = node.SelectSingleNode("RunSerialNum");
                            if (serialNum == null || run_serialNum == null)
                            {
                                continue;
                            }
                            int nSignalType = 0;
                            ObdeVio.ExtFun.GetValue(node, "SignalType", ref nSignalType);
                            Signal signal = m_MainController.FindSignal(run_serialNum.InnerText, nSignalType, serialNum.InnerText);
                            if (signal == null || signal.AssicateSignal == null)
                            {
                                continue;
                            }
                            serialNum.InnerText = signal.AssicateSignal.GetSerialNumber();
                            run_serialNum.InnerText = runserialnumber_analysis;
                        }
                    }
                }

                if (sValue.Equals("68A2CEEA-53C9-41AF-A4D7-B661A92C8424"))
                {
                    // For example, NowDataCount 200 and NowDataTime 50 give "25.00", the time as a
                    // percentage of the count with two decimals. The division is in float, so a
                    // count of 0 gives infinity or NaN text rather than an exception.
                    XmlNode countNode = groupChat.SelectSingleNode("Chat/LineController/NowDataCount");
                    XmlNode timeNode = groupChat.SelectSingleNode("Chat/LineController/NowDataTime");
                    if (countNode != null && timeNode != null)
                    {
                        float fCount = Convert.ToSingle(countNode.InnerText);
                        float fTime = Convert.ToSingle(timeNode.InnerText);
                        timeNode.InnerText = string.Format("{0:F2}", 100f * fTime / fCount);
                    }
                }

                if (sValue.Equals("8BFCC171-30F3-43FF-B466-AE2F7EE24F4E"))
                {
                    // 查找LstSignalInfo
                    XmlNode infoNode = groupChat.SelectSingleNode("Chat/LstSignalInfo");
                    // Only entries whose run attribute is the online literal are rewritten. The
                    // lookup uses that online run, and the run attribute is set to the active run
                    // even when no signal matched.
                    if (infoNode != null && infoNode.ChildNodes.Count > 0)
                    {
                        for (j = 0; j < infoNode.ChildNodes.Count; j++)
                        {
                            XmlNode info = infoNode.ChildNodes[j];
                            XmlAttribute runAttr = info.Attributes["SignalRunSerialNumber"];
                            if (string.IsNullOrEmpty(runAttr.InnerText))
                            {
                                continue;
                            }
                            if (runAttr.InnerText != "OnLineRunSerialNumber")
                            {
                                continue;
                            }
                            string strRunSerialNumber = m_MainController.GetIProject().GetActiveRunInfo().RunSerialNumber;
                            XmlAttribute serialAttr = info.Attributes["SignalSerialNumber"];
                            XmlAttribute typeAttr = info.Attributes["SignalType"];
                            if (serialAttr != null && typeAttr != null && !string.IsNullOrEmpty(serialAttr.InnerText))
                            {
                                int nSignalType = 0;
                                if (int.TryParse(typeAttr.InnerText, out nSignalType))
                                {
                                    Signal signal = m_MainController.FindSignal(runAttr.InnerText, nSignalType, serialAttr.InnerText);
                                    if (signal != null && signal.AssicateSignal != null)
                                    {
                                        serialAttr.InnerText = signal.AssicateSignal.GetSerialNumber();
                                    }
                                }
                            }
                            runAttr.InnerText = strRunSerialNumber;
                        }
                    }
                }

                // X and Y axis conditions go through ParseAndReplaceSignal, which edits the nodes
                // in place. A false result only skips the flag assignment.
                nodeList = groupChat.SelectNodes("Chat/LineController/AxisDataCondition[@AxisType='X']");
                if (nodeList != null)
                {
                    m_bLoad = true;
                    for (i = 0; i < nodeList.Count; i++)
                    {
                        if (!this.ParseAndReplaceSignal(nodeList[i]))
                        {
                            continue;
                        }
                        m_bLoad = true;
                    }
                }
                nodeList = groupChat.SelectNodes("Chat/LineController/AxisDataCondition[@AxisType='Y']");
                if (nodeList != null)
                {
                    m_bLoad = true;
                    for (j = 0; j < nodeList.Count; j++)
                    {
                        if (!this.ParseAndReplaceSignal(nodeList[j]))
                        {
                            continue;
                        }
                        m_bLoad = true;
                    }
                }
            }
           
            // Filtered panels are removed only after all the rewriting is done.
            foreach (XmlNode tmp in removeNodeList)
            {
                e.RemoveChild(tmp);
            }
            return e;
        }

        #region 设置测点修改和数据外推是否可用
        /// <summary>
        /// 设置测点修改和数据外推是否可用
        /// </summary>
        public void SetPointEditButtonVisible(bool isVisible)
        {
            // Returns when the button is absent; otherwise shows or collapses it.
            Button btn = btnPointEdit;
            if (btn == null)
            {
                return;
            }
            btn.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion

        #region 测点修改
        /// <summary>
        /// 测点修改
        /// </summary>
        private void btnPointEdit_Click(object sender, RoutedEventArgs e)
        {
            IOnLineQuery onlineQuery = m_MainController.GetOnlineQuery();
            IProject project = m_MainController.GetIProject();
            ILookupSignal look = null;
            // Online, signals are looked up globally. Offline, they are looked up on the project's
            // active run.
            if (!m_IsAnalysis)
            {
                // 如果是在线则查全局的信号
                look = onlineQuery;
            }
            else
            {
                // 如果是离线，查询工程的活动运行体上的信号
                look = project.GetActiveIRun();
            }

            if (null == look)
            {
                return;
            }

            // With no model signals the MeasureForceWindow opens; otherwise the extrapolating
            // window opens. Both are modal and disposed once closed.
            if (AlgoUtil.GetModelSignals(look, true).Count == 0)
            {
                MeasureForceWindow win = new MeasureForceWindow();
                win.SetParam(onlineQuery, project, m_IsAnalysis);
                win.ShowDialog();
                win.Dispose();
                win = null;
            }
            else
            {
                //开启外推功能
                MeasureUnForceWindow winUn = new MeasureUnForceWindow();
                winUn.SetParam(onlineQuery, project, m_IsAnalysis);
                winUn.ShowDialog();
                winUn.Dispose();
                winUn = null;
            }

            // After editing, every chart with one fixed view ID is sent command 141 with no
            // arguments. Nothing is sent when there are none.
            List<Display.Chat> chats = m_ChatsManage.GetChats("D1F3273F-7E9D-4947-8912-B9B3D3CF0554");
            if (chats == null || chats.Count == 0)
            {
                return;
            }
            foreach (Display.Chat chat in chats)
            {
                ViewControl.ExtFun.SendCmd(chat, 141, null, null);
            }
        }
        #endregion

        /// <summary>
        /// 加载过程中的标记
        /// </summary>
        public bool m_bLoad = false;

        /// <summary>
        /// Disables the point-edit button when an animation starts and enables it again when it
        /// ends, doing nothing if the button is absent.
        /// </summary>
        private void Utility_AnimationEvent(bool isStart)
        {
            Button btn = btnPointEdit;
            if (btn == null)
            {
                return;
            }
            if (isStart)
            {
                btn.IsEnabled = false;
            }
            else
            {
                btn.IsEnabled = true;
            }
        }
    }
}
