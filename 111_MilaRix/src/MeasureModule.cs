/*
 * Hosts the measurement screen as a module. It builds one MeasureViewControl, registers the menu
 * command IDs it handles, turns toolbar clicks and F1–F5 shortcut keys into calls on the main
 * controller and hardware control, and keeps button states in step with the hardware's per-slot
 * sampling status. Events recorded during a run reach the user through a 300 ms
 * System.Timers.Timer: it polls the active run for new events and appends them to a shared
 * ListBox, marshalling the writes onto that list box's dispatcher. OnInitModule has to run first,
 * since it wires the controller events, builds the view and starts the timer. OnDisposeModule
 * unwires those events, disposes the view and timer, and releases several of the child windows
 * this module tracks in fields.
 */
using System;
using System.Collections.Generic;
using Algorithm;
using Common;
using System.Windows;
using System.Windows.Controls;
using ObdeVio;
using Display;
using System.Timers;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.IO;
using Channel;
using System.Collections.ObjectModel;
using FenbeVel;
using System.Windows.Input;
using System.Threading;


namespace MilaRix
{
    /// <summary>
    /// The main controller, hardware control, project, m_CanDealID, m_Plugs, FindMenuButton and the
    /// layout helpers used below are not declared in this class, so they come from DHBaseModule;
    /// the On* overrides are the hooks that base class calls.
    /// </summary>
    public class MeasureModule : DHBaseModule
    {
        public const string EVENTSLIST_SHOW = "EventName";

        /// <summary>
        /// Built once by CreateViewForm and returned as the control for every menu of this module
        /// from OnShowMenu. OnDisposeModule disposes it and sets it to null, so a later
        /// CreateViewForm call would build a fresh one.
        /// </summary>
        private MeasureViewControl m_MeasureViewForm;
        /// <summary>
        /// Name of the active run, captured in the prepare-start handler, but only when the start
        /// stores data.
        /// </summary>
        private string m_strRunName;
        /// <summary>
        /// Event log list built in the constructor and handed to the toolbar as the RunInfoFunc
        /// control. Timer ticks and controller events can write to it off the UI thread, so each
        /// writer checks CheckAccess and goes through its Dispatcher when that fails.
        /// </summary>
        private ListBox m_MeasureListbox;
        /// <summary>
        /// Set in OnInitModule only when the query value TORLETEC is exactly the string "1"; it
        /// decides whether IsExistOrder is reset before each sample start.
        /// </summary>
        private bool m_IsTORLETEC;        //是否为Ds6000/J1402
        /// <summary>
        /// True when the MultiScreen query value parses to 1. It forces the multi-screen button
        /// visible even when only one monitor is attached.
        /// </summary>
        private bool m_bShowMultiScreenButton;

        //m_Timer单实例避免数据重入
        protected int m_LockValue = 0;
        /// <summary>
        /// Set when OnShowMenu registers F1–F5 for the analysis menu, so that OnCloseMenu removes
        /// the keys only if they were added.
        /// </summary>
        private bool m_IsRegisterShortKey = false;

        /// <summary>
        /// Modeless tool windows, each created on the first click of its button and reused while
        /// open. Their Closed handlers drop the reference, so the next click builds a new window.
        /// The audio window is the exception: CreateToolButton builds it.
        /// </summary>
        private SignalSourceSet m_signalSrcSet = null;
        private GpsStatus m_GpsStatus = null;
        private TrigInfoShow m_TrigInfoShow = null;
        private AudioWindow m_AudioWindow = null;
        private DemarcateExport m_DemarcateWindow = null;
        private DemarcateExportExtra m_DemarcateExtraWindow = null;

        /// <summary>
        /// Returns early while the view already exists, so the handlers below are attached once per
        /// view instance.
        /// </summary>
        private void CreateViewForm()
        {
            if (m_MeasureViewForm != null)
            {
                return;
            }
            m_MeasureViewForm = new MeasureViewControl();
            // Hands the view the main controller and the controller's online chart event source.
            m_MeasureViewForm.SetParam(m_MainController, m_MainController.GetOnLineProcessChatEvent(),false);
            m_MeasureViewForm.EventSampleStatusChanged += new EventHandler<EventArgs>(m_MeasureViewForm_EventSampleStatusChanged);
            // When the view reports that designer mode was switched on or off, the module moves to
            // the designer menu or the normal analysis menu. OnShowMenu then sets IsDesigner from
            // that command ID and records it in m_LastTabItem.
            m_MeasureViewForm.GetIsDesigner += new Action<bool>(delegate(bool bl)
            {
                if (bl)
                {
                    this.SwitchMenu("MeasureChatDesignModuleAnalysis");
                }
                else
                {
                    this.SwitchMenu("MeasureModuleAnalysis");
                }
              
            });

            //是否显示版面
            FenbeVel.MenuButton tempControl ;
            // FindMenuButton returns false when the current menu has no CustomLayoutFunc button,
            // and in that case the view's own layout-display button is hidden.
            bool bfind = FindMenuButton("CustomLayoutFunc", out tempControl);
            m_MeasureViewForm.SetDisplayButtonVisibility(bfind);
           
        }
        /// <summary>
        /// Reapplies every toolbar button's enabled, checked and visible state from the hardware
        /// status slots and the sampling mode. OnShowMenu also calls it directly with null
        /// arguments, so it must not use sender or e. A button that the current menu lacks is
        /// skipped by its FindMenuButton check.
        /// </summary>
        private void m_MeasureViewForm_EventSampleStatusChanged(object sender, EventArgs e)
        {
            // True only for a storing acquisition, meaning sampling that is not scope mode. For
            // example, during scope sampling this stays false, so balance/zero and auto-rand
            // remain visible and the event-tag button is hidden.
            bool bsampling = false;
            if (m_MainController.IsSampling() && !m_MainController.IsScopeSample())
            {
                bsampling = true;
            }
            //根据硬件提供的功能，修改当前可操作按钮及状态

            //保存按钮
            MenuButton storeButton;
            if (FindMenuButton("MeasureStoreFunc", out storeButton))
            {
                // Hardware status slot 0 drives the store button, and it also enables balance/zero
                // and auto-rand below. Slot 1 drives pause/continue, 2 drives trigger, 3 drives
                // stop/scope, and 4–9 drive the Valrolor buttons.
                storeButton.IsEnabled = m_MainController.GetHardWareCtrl().GetStatus(0).m_IsEnable;
                storeButton.IsChecked = m_MainController.GetHardWareCtrl().GetStatus(0).m_IsPress;
            }
            //连续存按钮
            MenuButton multiStoreButton;
            if (FindMenuButton("MeasureMultiStoreFunc", out multiStoreButton))
            {
                // The multi-store button is hidden and disabled while storing. Otherwise it is
                // shown only when the hardware supports reback of data, and its enabled flag is
                // reused as its visibility test.
                if (m_MainController.IsSampling() && !m_MainController.IsScopeSample())
                {
                    multiStoreButton.Visibility = Visibility.Collapsed;
                    multiStoreButton.IsEnabled = false;
                }
                else
                {
                    multiStoreButton.IsEnabled = m_HardWareCtrl.IsSupportMultiRebackData();
                    if (multiStoreButton.IsEnabled)
                    {
                        multiStoreButton.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        multiStoreButton.Visibility = Visibility.Collapsed;
                    }
                }
            }
            MenuButton pauseButton;
            MenuButton continueButton;
            // 暂停和继续按钮
            if (FindMenuButton("MeasurePauseFunc", out pauseButton) &&
                FindMenuButton("MeasureContinueFunc", out continueButton))
            {
                // Pause and continue share slot 1's enable and press flags. Both are collapsed
                // first and at most one is then shown, when slot 1 is visible.
                pauseButton.IsEnabled = continueButton.IsEnabled = m_MainController.GetHardWareCtrl().GetStatus(1).m_IsEnable;
                pauseButton.IsChecked = continueButton.IsChecked = m_MainController.GetHardWareCtrl().GetStatus(1).m_IsPress;
                pauseButton.Visibility = continueButton.Visibility = Visibility.Collapsed;
                bool bvisble = m_MainController.GetHardWareCtrl().GetStatus(1).m_IsVisible;
                if (bvisble)
                {
                    // Slot 1's switch flag picks the visible button of the pair: set shows
                    // continue, clear shows pause.
                    if (m_MainController.GetHardWareCtrl().GetStatus(1).m_IsSwitch)
                    {
                        continueButton.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        pauseButton.Visibility = Visibility.Visible;
                    }
                }
            }
            // 停止和实波按钮
            MenuButton stopButton;
            MenuButton shiboButton;
            if (FindMenuButton("MeasureStopFunc", out stopButton) &&
                FindMenuButton("MeasureShiBoFunc", out shiboButton))
            {
                // Stop and ShiBo are exclusive: both are collapsed and exactly one is made
                // visible. The high-speed store type forces stop whatever slot 3 says. Otherwise
                // slot 3's switch flag shows ShiBo when set and stop when clear.
                stopButton.Visibility = shiboButton.Visibility = Visibility.Collapsed;
                //高速存储无实波按钮
                if (m_MainController.GetOnLineGroupChannelManage().GetStoreType() == (int)StoreType.HighStore)
                {
                    stopButton.Visibility = Visibility.Visible;
                }
                else if(m_MainController.GetHardWareCtrl().GetStatus(3).m_IsSwitch)
                {
                    shiboButton.Visibility = Visibility.Visible;
                }
                else
                {
                    stopButton.Visibility = Visibility.Visible;
                }
                // Both buttons take slot 3's enable flag, so the hidden one carries the same
                // enabled state as the visible one.
                stopButton.IsEnabled = shiboButton.IsEnabled = m_MainController.GetHardWareCtrl().GetStatus(3).m_IsEnable;
            }
            // 触发按钮
            MenuButton btnTrigger;
            if (FindMenuButton("MeasureTrigFunc", out btnTrigger))
            {
                btnTrigger.Visibility = m_MainController.GetHardWareCtrl().GetStatus(2).m_IsVisible ? Visibility.Visible : Visibility.Collapsed;
                btnTrigger.IsChecked = m_MainController.GetHardWareCtrl().GetStatus(2).m_IsPress;
                btnTrigger.IsEnabled = m_MainController.GetHardWareCtrl().GetStatus(2).m_IsEnable;
                // During a storing acquisition the checked state follows the controller's trigger
                // state and overrides slot 2's press flag set just above.
                if (bsampling)
                {
                    if (m_MainController.IsTrig())
                    {
                        btnTrigger.IsChecked = true;
                    }
                    else
                    {
                        btnTrigger.IsChecked = false;
                    }
                }
            }
            // 冻结按钮 J1402/ds6000专属，默认隐藏
            MenuButton btnFreeze;
            if (FindMenuButton("MeasureFreezeFunc", out btnFreeze))
            {
                // Collapsed on every status change here; nothing in this method shows it.
                btnFreeze.Visibility = Visibility.Collapsed;
            }
            // 平衡调零按钮
            MenuButton btnBZ;
            if (FindMenuButton("MeasureBalanceZero", out btnBZ))
            {
                // Balance/zero takes slot 0's enable flag. It is hidden while storing, and also
                // when the controller reports no zero/balance frequency support.
                btnBZ.IsEnabled = m_MainController.GetHardWareCtrl().GetStatus(0).m_IsEnable;
                bool bSupportBalance = false;
                if (m_MainController.IsZeroOrBalanceFreqSupport())
                {
                    bSupportBalance = true;
                }
                if (bsampling || !bSupportBalance )
                {
                    btnBZ.Visibility = Visibility.Collapsed;
                }
                else
                {
                    btnBZ.Visibility = Visibility.Visible;
                }
            }
            // Queried once for both balance-file buttons. Each one is shown only when this is
            // supported and no storing acquisition is running.
            bool balanceResult = m_HardWareCtrl.IsSupportGetBalanceData();
            //装载平衡结果
            MenuButton btnLoadBalanceResult;
            if (FindMenuButton("MeasureLoadBalanceResult", out btnLoadBalanceResult))
            {
                btnLoadBalanceResult.Visibility = balanceResult && !bsampling ? Visibility.Visible : Visibility.Collapsed;
            }
            //保存平衡结果
            MenuButton btnSaveBalanceResult;
            if (FindMenuButton("MeasureSaveBalanceResult", out btnSaveBalanceResult))
            {
                btnSaveBalanceResult.Visibility = balanceResult && !bsampling ? Visibility.Visible : Visibility.Collapsed;
            }
            //自动Rand按钮
            MenuButton btnAutoRand;
            if (FindMenuButton("MeasureAutoRand", out btnAutoRand))
            {
                btnAutoRand.IsEnabled = m_MainController.GetHardWareCtrl().GetStatus(0).m_IsEnable;
                if (bsampling)
                {
                    btnAutoRand.Visibility = Visibility.Collapsed;
                }
                else
                {
                    btnAutoRand.Visibility = Visibility.Visible;
                }
            }
            //记录事件按钮
            MenuButton btnEvent;
            if (FindMenuButton("MeasureTagFunc", out btnEvent))
            {
                if (bsampling)
                {
                    btnEvent.Visibility = Visibility.Visible;
                }
                else
                {
                    btnEvent.Visibility = Visibility.Collapsed;
                }
            }
            MenuButton btnRebackData;
            if (FindMenuButton("MeasureRebackDataFunc", out btnRebackData))
            {
                // Shown only while the controller reports lost data that can be fetched back.
                btnRebackData.Visibility = m_MainController.IsExistLostData() ? Visibility.Visible : Visibility.Collapsed;
            }

            //Moog截取按钮
            MenuButton valrolorFunButton = null;
            // The same local is reused for the six buttons that follow. Each block reads one
            // status slot (4 to 9 in order) and copies its enable, press and visible flags onto
            // the button unchanged.
            if(FindMenuButton("MeasureSnapFunc",out valrolorFunButton))
            {
                SAMPLE_STATUS snapstatus = m_MainController.GetHardWareCtrl().GetStatus(4);
                valrolorFunButton.IsEnabled = snapstatus.m_IsEnable;
                valrolorFunButton.IsChecked = snapstatus.m_IsPress;
                valrolorFunButton.Visibility = snapstatus.m_IsVisible ? Visibility.Visible : Visibility.Collapsed;
            }
            //Moog连续截取按钮
            if (FindMenuButton("MeasureValrolorContinueFunc", out valrolorFunButton))
            {
                SAMPLE_STATUS status = m_MainController.GetHardWareCtrl().GetStatus(5);
                valrolorFunButton.IsEnabled = status.m_IsEnable;
                valrolorFunButton.IsChecked = status.m_IsPress;
                valrolorFunButton.Visibility = status.m_IsVisible ? Visibility.Visible : Visibility.Collapsed;
            }
            //Moog高速存储按钮
            if (FindMenuButton("MeasureHighStoreFunc", out valrolorFunButton))
            {
                SAMPLE_STATUS status = m_MainController.GetHardWareCtrl().GetStatus(6);
                valrolorFunButton.IsEnabled = status.m_IsEnable;
                valrolorFunButton.IsChecked = status.m_IsPress;
                valrolorFunButton.Visibility = status.m_IsVisible ? Visibility.Visible : Visibility.Collapsed;
            }
            //Moog测量按钮
            if (FindMenuButton("MeasureSurveyFunc", out valrolorFunButton))
            {
                SAMPLE_STATUS status = m_MainController.GetHardWareCtrl().GetStatus(7);
                valrolorFunButton.IsEnabled = status.m_IsEnable;
                valrolorFunButton.IsChecked = status.m_IsPress;
                valrolorFunButton.Visibility = status.m_IsVisible ? Visibility.Visible : Visibility.Collapsed;
            }
            //Moog电桥校零按钮
            if (FindMenuButton("MeasureValrolorZeroFunc", out valrolorFunButton))
            {
                SAMPLE_STATUS status = m_MainController.GetHardWareCtrl().GetStatus(8);
                valrolorFunButton.IsEnabled = status.m_IsEnable;
                valrolorFunButton.IsChecked = status.m_IsPress;
                valrolorFunButton.Visibility = status.m_IsVisible ? Visibility.Visible : Visibility.Collapsed;
            }
            //Moog电桥高速存储按钮
            if (FindMenuButton("MeasureValrolorStoreFunc", out valrolorFunButton))
            {
                SAMPLE_STATUS status = m_MainController.GetHardWareCtrl().GetStatus(9);
                valrolorFunButton.IsEnabled = status.m_IsEnable;
                valrolorFunButton.IsChecked = status.m_IsPress;
                valrolorFunButton.Visibility = status.m_IsVisible ? Visibility.Visible : Visibility.Collapsed;
            }
            //是否数据满停止采集
            if (FindMenuButton("MeasureHighStoreRuleFunc", out valrolorFunButton))
            {
                // Shown whenever present and enabled only when the sample parameters use high
                // sample frequency. Its checked state is the inverse of the hardware's rule-valid
                // flag, which matches the toggle in OnProcessToolButton that sends the inverse of
                // the new checked state.
                valrolorFunButton.Visibility = Visibility.Visible;
                valrolorFunButton.IsEnabled =   m_MainController.GetOnLineGroupChannelManage().GetSampleParam().m_IsUseHighSampleFreq;
                valrolorFunButton.IsChecked =  !m_MainController.GetHardWareCtrl().IsHighStoreRuleValid();
            }
            
        }

        /// <summary>
        /// Opens a modal event setup dialog owned by the main window and gives it the controller
        /// and the event list box. ShowDialog blocks this handler until the dialog closes.
        /// </summary>
        private void AddRemarkEvent()
        {
            AnEventSetupWindow eventSetupWindow = new AnEventSetupWindow();
            eventSetupWindow.Owner = System.Windows.Application.Current.MainWindow;
            eventSetupWindow.SetParam(m_MainController, m_MeasureListbox);
            eventSetupWindow.ShowDialog();
        }

        /// <summary>
        /// Only the event list box is built here. Event wiring, the view and the timer start are
        /// left to OnInitModule. The list box has a fixed 550×50 size and no border because
        /// CreateToolButton places it directly in the toolbar.
        /// </summary>
        public MeasureModule()
        {
            m_ModuleType = "MeasureModule";

            //事件记录

            m_MeasureListbox = new ListBox();
            m_MeasureListbox.FontSize = 13;
            m_MeasureListbox.Background = Brushes.Transparent;
            m_MeasureListbox.Height = 50;
            m_MeasureListbox.Width = 550;
            m_MeasureListbox.BorderThickness = new Thickness(0);
        }
        /// <summary>
        /// Registers the fixed command IDs this module answers to. Layout buttons and the two
        /// chart-plugin types are accepted by the IsCanDeal override instead, so they have no entry
        /// here.
        /// </summary>
        protected override void InitCalDealID()    //初始化支持的菜单ID
        {
            m_CanDealID.Add("MeasureModuleAnalysis");
             m_CanDealID.Add("MeasureChatDesignModuleAnalysis");
          
            m_CanDealID.Add("MeasureStoreFunc");
            m_CanDealID.Add("MeasureMultiStoreFunc");
            m_CanDealID.Add("MeasurePauseFunc");
            m_CanDealID.Add("MeasureContinueFunc");
            m_CanDealID.Add("MeasureStopFunc");
            m_CanDealID.Add("MeasureShiBoFunc");
            m_CanDealID.Add("MeasureTrigFunc");
            m_CanDealID.Add("MeasureFreezeFunc");
            m_CanDealID.Add("MeasureBalanceZero");
            m_CanDealID.Add("MeasureLoadBalanceResult");
            m_CanDealID.Add("MeasureSaveBalanceResult");
            m_CanDealID.Add("MeasureAutoRand");
            m_CanDealID.Add("MeasureRebackDataFunc");
            m_CanDealID.Add("MultiScreenFunc");
            m_CanDealID.Add("MultiScreenLayOutMgrFunc");
            m_CanDealID.Add("MeasureTagFunc");
            m_CanDealID.Add("RunInfoFunc");
            m_CanDealID.Add("DelAllChatFunc");
            m_CanDealID.Add("DelChatFunc");
            m_CanDealID.Add("ChatHorizFunc");
            m_CanDealID.Add("ChatVertFunc");

            m_CanDealID.Add("CustomLayoutFunc");
            //Moog相关功能
            m_CanDealID.Add("MeasureSnapFunc");
            m_CanDealID.Add("MeasureValrolorContinueFunc");
            m_CanDealID.Add("MeasureHighStoreFunc");
            m_CanDealID.Add("MeasureSurveyFunc");
            m_CanDealID.Add("MeasureValrolorZeroFunc");
            m_CanDealID.Add("MeasureValrolorStoreFunc");
            m_CanDealID.Add("MeasureSignalSourceFunc");
            m_CanDealID.Add("MeasureAudioFunc");
            m_CanDealID.Add("MeasureUDPSaveFunc");
            m_CanDealID.Add("MeasureDemarcateExportFunc");
            m_CanDealID.Add("MeasureHighStoreRuleFunc");
            m_CanDealID.Add("MeasureGroupButtonAnalysis");
            m_CanDealID.Add("MeasureGPSStatusFunc");
            m_CanDealID.Add("MeasureTrigInfoShow");
            m_CanDealID.Add("MeasureDemarcateExportExtraFunc");
        }

        /// <summary>
        /// A null info is refused. Any layout button, and any command of the PluginChatType or
        /// PluginPrjChatType plugin type, is accepted before the base check. Everything else falls
        /// through to the base class.
        /// </summary>
        public override bool IsCanDeal(DHControlInfo info)
        {
            if (info == null)
            {
                return false;
            }
            //加载计算结果的按钮
            if (info.IsLayoutButton)
            {
                return true;
               
            }

            if(IsPlugType("PluginChatType", info))
            {
                return true;
            }
            if (IsPlugType("PluginPrjChatType", info))
            {
                return true;
            }
            return base.IsCanDeal(info);
        }

        /// <summary>
        /// Each line unsubscribes with a new delegate to the same method. This removes the earlier
        /// subscription because delegate equality compares target and method, and removing a
        /// handler that was never added does nothing, which OnInitModule relies on.
        /// </summary>
        private void RemoveEvent()
        {
            m_MainController.EventPrepareSampleStart -= new EventHandler<PrePareEventArgs>(MainControl_EventPrepareSampleStart);
            m_MainController.EventSampleStart -= new EventHandler<EventArgs>(MainControl_EventSampleStart);
            m_MainController.EventSampleStop -= new EventHandler<EventArgs>(m_MainController_EventSampleStop);
            m_MainController.GetIProject().EventDataChange -= new EventHandler<EventArgs>(MeasureModule_EventDataChange);

            m_Timer.Elapsed -= new ElapsedEventHandler(t_Elapsed);
        }
        private void AddEvent()
        {
            m_MainController.EventPrepareSampleStart += new EventHandler<PrePareEventArgs>(MainControl_EventPrepareSampleStart);
            m_MainController.EventSampleStart += new EventHandler<EventArgs>(MainControl_EventSampleStart);
            m_MainController.EventSampleStop += new EventHandler<EventArgs>(m_MainController_EventSampleStop);
            m_MainController.GetIProject().EventDataChange += new EventHandler<EventArgs>(MeasureModule_EventDataChange);

            m_Timer.Elapsed += new ElapsedEventHandler(t_Elapsed);
        }

        /// <summary>
        /// Removes and then re-adds the handlers, so a repeated initialisation does not stack
        /// duplicate subscriptions. It then builds the view, reads the TORLETEC and MultiScreen
        /// query values, and starts the poll timer.
        /// </summary>
        protected override bool OnInitModule()
        {
            RemoveEvent();
            AddEvent();

            CreateViewForm();

            // The query value is compared as a string, so only the exact text "1" sets the flag.
            m_IsTORLETEC = (m_MainController.GetQuery().GetDataValue("TORLETEC") == "1");
            String suppportMultiScreen = m_MainController.GetQuery().GetDataValue("MultiScreen");
            int multiScreenValue = 0;
            // A missing or non-numeric MultiScreen value leaves multiScreenValue at 0, because
            // TryParse writes 0 to its out argument on failure. For example, an empty string gives
            // 0 and the button is not forced visible.
            int.TryParse(suppportMultiScreen, out multiScreenValue);
            m_bShowMultiScreenButton = (multiScreenValue == 1);

            // Elapsed fires on thread-pool threads roughly every 300 ms. This is why t_Elapsed
            // guards against re-entry and why list-box writes go through the dispatcher.
            m_Timer.Interval = 300;
            m_Timer.Enabled = true;

            return true;

        }

       

        private void m_MainController_EventSampleStop(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A change to the project data rebuilds the view's signal tree, provided the view has been
        /// created.
        /// </summary>
        private void MeasureModule_EventDataChange(object sender, EventArgs e)
        {
            if (m_MeasureViewForm != null)
            {
                m_MeasureViewForm.RefreshSignalTree(null, null);
            }
        }
  
        /// <summary>
        /// Sample start may be raised off the UI thread. BeginInvoke only queues DealSampleStart on
        /// the list box's dispatcher, so this handler returns before the list has changed.
        /// </summary>
        private void MainControl_EventSampleStart(object sender, EventArgs e)
        {
            if (m_MeasureListbox == null)
            {
                return;
            }
            if (!m_MeasureListbox.CheckAccess())
            {
                m_MeasureListbox.Dispatcher.BeginInvoke(new Action(delegate()
                {
                    DealSampleStart();
                }));
            }
            else
            {
                DealSampleStart();
            }
        }
        //开始采集总要发送事件
        private void DealSampleStart()
        {
            // Only scope sampling (not storing) gets the warning. The list is cleared and holds a
            // single red text for message 270, animated by the shared warning storyboard. A later
            // continued storing start removes this same text in RegisterEventInfo.
            if (m_MainController.IsSampling() && m_MainController.IsScopeSample()
                && m_MeasureListbox != null)
            {
                m_MeasureListbox.Items.Clear();
                TextBlock textBlock = new TextBlock
                {
                    Text = MultiLanguage.GetText(270),
                    Foreground = Brushes.Red
                };
                Storyboard storyboard = ResourceMgr.m_WarningStoryboard;
                // The storyboard comes from ResourceMgr and is shared, so its first child is
                // retargeted to this new text block before Begin, and each call moves the
                // animation to the newest block.
                storyboard.Children[0].SetValue(Storyboard.TargetProperty, textBlock);
                storyboard.Begin();
                m_MeasureListbox.Items.Add(textBlock);
                
            }
        }

        /// <summary>
        /// Runs before sampling begins. For a storing start it captures the active run name and
        /// prepares the event list. A fresh store clears the list; a continued store only removes
        /// the scope warning.
        /// </summary>
        private void MainControl_EventPrepareSampleStart(object sender, PrePareEventArgs e)
        {
            if (e.m_bStoreSample)
            {
                // Only storing starts update the name; other starts leave the previous value in
                // place.
                m_strRunName = m_Project.GetActiveRunInfo().Name;

                RegisterEventInfo(e.m_bContinueSample);
            }

            // On TORLETEC systems, the IsExistOrder flag is written as "0" before every sample
            // start, whether or not the start stores data.
            if (m_IsTORLETEC)
            {
                m_MainController.GetQuery().WriteDataValue("IsExistOrder", "0");
            }
            
        }
        /// <summary>
        /// A fresh store clears the whole list. For a continued store, only the first text block
        /// whose text equals message 270 is removed, and earlier event strings stay. The loop
        /// breaks right after Remove, so the enumeration does not continue over the changed
        /// collection.
        /// </summary>
        private void RegisterEventInfo(bool bContinueSample)
        {
            if (!bContinueSample)
            {
                if (m_MeasureListbox != null)
                {
                    m_MeasureListbox.Items.Clear();
                }
            }
            else
            {
                foreach (var item in m_MeasureListbox.Items)//先移除之前开始的项
                {
                    if (item is TextBlock)
                    {
                        string value = (item as TextBlock).Text;
                        if (value == MultiLanguage.GetText(270))
                        {
                            m_MeasureListbox.Items.Remove(item);
                            break;
                        }
                    }
                }
            }
        }                                                             
        /// <summary>
        /// 事件集合发生变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_EventCollect_SampleEventStatusChanged(object sender, SampleListEventMessageArgs e)
        {
            // Forwards the batch carried by the event arguments to the list box through the same
            // path the timer uses.
            List<SampleEvent> events = e.SampleEvents;

            if (m_MeasureListbox == null)
            {
                return;
            }
            AddMeasureEvents(events);
        }

        /// <summary>
        /// Uses a synchronous Dispatcher.Invoke, unlike the sample-start handler. The calling timer
        /// thread therefore waits until the events are in the list, and t_Elapsed's re-entry flag
        /// stays set for the whole append.
        /// </summary>
        private void AddMeasureEvents(List<SampleEvent> events)
        {
            if (m_MeasureListbox == null)
            {
                return;
            }

            if (!m_MeasureListbox.CheckAccess())
            {
                m_MeasureListbox.Dispatcher.Invoke(new Action(delegate()
                {
                    AddMeasureListBoxInfo(events);
                }));
            }
            else
            {
                AddMeasureListBoxInfo(events);
            }
        }

        /// <summary>
        /// Appends each event's display string, then scrolls to and selects the last one. The list
        /// is capped by clearing it whenever it holds more than 50 items before an add, so it can
        /// reach 51 and then drops back to 1. For example, with 51 items and a batch of 3, the
        /// first add clears the list and the list ends with those 3 strings.
        /// </summary>
        private void AddMeasureListBoxInfo(List<SampleEvent> events)
        {
            if (m_MeasureListbox == null || events.Count == 0)
            {
                return;
            }

            string strShow = "";
            for (int i = 0; i < events.Count; i++)
            {
                if (m_MeasureListbox.Items.Count > 50)//防止界面占用过多资源
                {
                    m_MeasureListbox.Items.Clear();
                }
                strShow = events[i].GetChatShowString();
                m_MeasureListbox.Items.Add(strShow);
            }
            // Scrolling follows the controller's setting, while selecting the last added string
            // happens in every case.
            if (m_MainController.IsScrollIntoView())
            {
                m_MeasureListbox.ScrollIntoView(strShow);//滚动到指定位置
            }
            m_MeasureListbox.SelectedItem = strShow;                                                             
        }

        /// <summary>
        /// Created with the module. OnInitModule sets its interval and enables it, and AddEvent
        /// attaches t_Elapsed.
        /// </summary>
        System.Timers.Timer m_Timer = new System.Timers.Timer();
        /// <summary>
        /// Time of the last CheckChangeAndSave call. It limits saves to one per 60 seconds while
        /// storing.
        /// </summary>
        DateTime m_SaveEventTime = DateTime.Now;
        /// <summary>
        /// Time of the last tick that ran while storing. After storing ends, polling goes on for up
        /// to 3 seconds past it, so events raised near the end still reach the list.
        /// </summary>
        DateTime m_LastShowEventTime = DateTime.Now;
        ObservableCollection<EventsInfo> m_EventsList = new ObservableCollection<EventsInfo>();//增加事件数目
        /// <summary>
        /// Command ID of the menu shown last. OnShowMenu uses it to decide whether showing the
        /// analysis menu restarts sampling.
        /// </summary>
        private string m_LastTabItem = "";

        /// <summary>
        /// Interlocked.CompareExchange moves m_LockValue from 0 to 1, and a tick that finds it
        /// already 1 returns at once, so a slow tick makes later ticks skip instead of overlap. The
        /// catch only logs and falls through, so the flag is reset to 0 at the end even after an
        /// exception.
        /// </summary>
        private void t_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (Interlocked.CompareExchange(ref m_LockValue, 1, 0) != 0)
            {
                return;
            }
            try
            {
                // When not storing, events are polled only within 3 seconds of the last storing
                // tick. For example, if storing stopped at 10:00:00, a tick at 10:00:02.9 still
                // polls and one at 10:00:03.2 does not.
                if (!m_MainController.IsSampling() || m_MainController.IsScopeSample())
                {
                    if (Math.Abs((DateTime.Now - m_LastShowEventTime).TotalSeconds) <= 3)
                    {
                        ShowEvent();
                    }
                }
                else
                {
                    // While storing, every tick polls, refreshes the timestamp and, at most once a
                    // minute, saves the active run's changes. The save result and the time it took
                    // are written to the console.
                    ShowEvent();
                    m_LastShowEventTime = DateTime.Now;
                    IRun activeRun = m_MainController.GetIProject().GetActiveIRun();
                    if (activeRun != null)
                    {
                        if (Math.Abs((DateTime.Now - m_SaveEventTime).TotalSeconds) >= 60)
                        {
                            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
                            sw.Start();
                            bool bret = activeRun.CheckChangeAndSave(m_MainController.IsSampling());
                            sw.Stop();
                            System.Console.WriteLine("CheckChangeAndSaveEvent " + bret.ToString()
                                                  + " time " + sw.ElapsedMilliseconds.ToString() + " " + DateTime.Now.ToString());
                            m_SaveEventTime = DateTime.Now;
                        }
                    }
                }

            }
            catch (Exception ee)
            {
                Utility.WriteLog("MeasureModule t_Elapsed " + ee.Message + ee.StackTrace, Utility.LogLevel.Error);
            }
            Interlocked.CompareExchange(ref m_LockValue, 0, 1);
        }

        /// <summary>
        /// Pulls only the events the active run's collection reports as new. Nothing happens when
        /// there is no active run or when GetNewEvent returns false.
        /// </summary>
        private void ShowEvent()
        {
            IRun activeRun = m_MainController.GetIProject().GetActiveIRun();
            if (activeRun == null)
            {
                return;
            }
            List<SampleEvent> events;
            if (activeRun.GetEventCollect().GetNewEvent(out events))
            {
                AddMeasureEvents(events);
            }
        }

        protected override void OnShowModule()
        {

        }
        /// <summary>
        /// Saves the view's layout unless the module runs in calculation mode. All teardown is left
        /// to OnDisposeModule.
        /// </summary>
        protected override bool OnCloseModule()
        {
            if (m_MeasureViewForm != null && m_ModuleMode != ModuleMode.CalModule)
            {
                //实时记录、离线分析关闭保存布局
                m_MeasureViewForm.SaveMeasureLayout();
            }

            return true;
        }
        /// <summary>
        /// Controller events come off first, so no handler can reach the view once it is disposed.
        /// The view, the timer and the child windows follow. The timer's Elapsed handler was
        /// already removed by RemoveEvent, and removing it again does nothing.
        /// </summary>
        protected override bool OnDisposeModule()
        {
            RemoveEvent();
            if (m_MeasureViewForm != null)
            {
                m_MeasureViewForm.EventSampleStatusChanged -= new EventHandler<EventArgs>(m_MeasureViewForm_EventSampleStatusChanged);
                m_MeasureViewForm.Dispose();
                m_MeasureViewForm = null;
            }

            if (m_Timer != null)
            {
                m_Timer.Elapsed -= new ElapsedEventHandler(t_Elapsed);
                // Stop keeps new Elapsed calls from being raised. A tick that is already running
                // on a pool thread can still finish.
                m_Timer.Stop();
                m_Timer.Close();
                m_Timer.Dispose();
            }

            if (m_AudioWindow != null)
            {
                m_AudioWindow.Dispose();
                m_AudioWindow = null;
            }
            if(m_DemarcateWindow != null)
            {
                // The demarcate window is asked to quit rather than disposed, and its field is
                // left as it is.
                m_DemarcateWindow.Quit();
            }
            if (m_DemarcateExtraWindow != null)
            {
                m_DemarcateExtraWindow.Dispose();
            }


            return true;
        }

        //菜单显示
        protected override bool OnShowMenu(MenuInfo menu, out System.Windows.Controls.UserControl control)
        {
            // Every menu of this module shows the same view. The point-edit button follows the
            // authorization check for the model chart plugin.
            control = m_MeasureViewForm;
            m_MeasureViewForm.SetPointEditButtonVisible(IsExistModelChatPlugin());
            // The online tuning sweep drives the signal source through the main controller: its algorithms get it
            // before sampling starts here and before the menu switch opens their window (TuneGroup.SwitchMenu).
            Analysis tune = m_MainController.GetOnlineAnalysisTime().m_AnalysisManage.FindAnalysis("F9F4F116-3B81-418B-8AB4-A32689BE5DD0");
            // When that analysis exists, every algorithm in every group receives the controller
            // under an empty parameter name; otherwise nothing is passed.
            if (tune != null)
                foreach (Group group in tune.Groups)
                    foreach (DHAlgorithm alg in group.Algorithms)
                        alg.SetParamValue("", m_MainController);

            string strCmdID = menu.Menu.CmdID;

            //数据分析菜单进入时，自动切换一次到扫描模式并不进行存储
            if (strCmdID == "MeasureModuleAnalysis")
            {
                // Entering the analysis menu for the first time, or from any menu other than the
                // designer, restarts acquisition. With auto-store the module starts storing;
                // otherwise it restarts scope mode. Coming back from the designer only starts
                // scope sampling, and only if nothing is being sampled.
                if (string.IsNullOrEmpty(m_LastTabItem) || m_LastTabItem != "MeasureChatDesignModuleAnalysis")
                {
                    if (m_MainController.GetOnLineGroupChannelManage().IsAutoStore())
                    {
                        AutoStore();
                    }
                    else
                    {
                        StopStartScopeSample();

                    }
                }
                //进入版面设计时，如果当前未采集，自动进入采集避免没有数据鼠标不能工作
                else if(!m_MainController.IsSampling())
                {
                    m_MainController.ScopSample();
                }
            }
            //第一次默认加载的版面
            if (!m_MeasureViewForm.m_ChatLayOut.IsLoadLayOut)
            {
                if (m_SupportLayoutNodes.Count > 0)
                {
                    m_MeasureViewForm.LoadLayOut(m_SupportLayoutNodes[0].LayoutID);
                }
                else
                {
                    m_MeasureViewForm.LoadLayOut("recorder");
                }
            }

            bool isDesiginer = false;
            if (strCmdID == "MeasureChatDesignModuleAnalysis")
            {
                isDesiginer = true;
            }
            // True only for the design menu command; every other command of this module turns
            // designer mode off.
            m_MeasureViewForm.IsDesigner = isDesiginer;

            // Applies the hardware status to the buttons of the menu just shown, without waiting
            // for the next sampling status change.
            this.m_MeasureViewForm_EventSampleStatusChanged(null, null);

            // Shortcut keys are registered only for the analysis menu. The flag lets OnCloseMenu
            // take them off again.
            if (menu != null && menu.Menu.CmdID == "MeasureModuleAnalysis")
            {
                AddShortKeys();
                m_IsRegisterShortKey = true;
            }
            // Recorded last, so that the checks above compare against the menu shown before this
            // one.
            m_LastTabItem = strCmdID;
            return true;
        }
        private bool IsExistModelChatPlugin()
        {
            // Authorization check by a fixed plugin GUID. It decides whether the point-edit button
            // is visible.
            bool bret = AuthQuery.Validate(ObdeVio.ExtFun.ToGuid("D1F3273F-7E9D-4947-8912-B9B3D3CF0554"));
            return bret;
        }

        // 停止然后开启扫描模式
        private void StopStartScopeSample()
        {
            // A storing acquisition is left running. In any other state, including idle, whatever
            // runs is stopped and scope mode is started again.
            if (m_MainController.IsSampling() && !m_MainController.IsScopeSample())
            {
                return;
            }
            m_MainController.StopSample(false);
            m_MainController.ScopSample();

        }
        /// <summary>
        /// 自动保存
        /// </summary>
        private void AutoStore()
        {
            // Starts storing only from scope mode or from idle; an acquisition that is already
            // storing is not restarted.
            if (m_MainController.IsScopeSample() || 
                !m_MainController.IsSampling())
            {
                m_MainController.SampleStore(true, true);
            }
        }

        protected override bool OnCloseMenu(MenuInfo menu)
        {
            // Removes F1–F5 only if OnShowMenu registered them for the analysis menu, then clears
            // the flag so a second close does nothing.
            if (m_IsRegisterShortKey)
            {
                RemoveShortKeys();
                m_IsRegisterShortKey = false;
            }


            return true;
        }
        // 写入用户手动停止标志位1：手动停止 0：用户开始
        private void WriteUseStopStatus(string isStop)
        {
            // Written to the shared query store: the stop case writes 1, ShiBo writes 0, and the
            // store case writes 0 or 1 depending on SampleStore's result.
            m_MainController.GetQuery().WriteDataValue("UserStop", isStop);
        }
        //协议处理鼠标消息
        protected override bool OnProcessToolButton(DHControlInfo info)
        {
            // The return value reports whether the command was handled. Cases that do not set
            // bProcess return false even when they act.
            bool bProcess = false;
            switch (info.CmdID)
            {
                // Resets automatic run creation before the storing sample is started again, then
                // refreshes the audio control if one was built.
                case "MeasureMultiStoreFunc":
                    bProcess = true;
                    m_MainController.ResetAutoCreateRun();
                    m_MainController.OveragainSampleStore();
                    if (m_AudioWindow != null)
                    {
                        m_AudioWindow.Refresh();
                    }
                    break;
                case "MeasureStoreFunc":
                    bProcess = true;
                    m_MainController.ResetAutoCreateRun();
                    // SampleStore's result picks the user-stop flag: success writes 0, and a false
                    // result writes 1.
                    bool store = m_MainController.SampleStore(true, true);
                    if (store)
                    {
                        WriteUseStopStatus("0");
                    }
                    else
                    {
                        WriteUseStopStatus("1");
                    }
                    if (m_AudioWindow != null)
                    {
                        m_AudioWindow.Refresh();
                    }
                    break;
                case "MeasurePauseFunc":
                case "MeasureContinueFunc":
                    bProcess = true;

                    // Both buttons flip the same project pause state. Which of the two is visible
                    // comes from slot 1's switch flag in the status handler.
                    m_MainController.GetIProject().ChangePauseState();
                    break;
                case "MeasureTrigFunc":
                    bProcess = true;
                    m_MainController.GetIProject().ChangeTriggerState();
                    break;
                case "MeasureShiBoFunc":               //停止保存从实波开始，接续保存
                    bProcess = true;
                    // Forces scope mode, clears the user-stop flag and refreshes the audio
                    // control.
                    m_MainController.ForceScopeSample();
                    WriteUseStopStatus("0");
                    if (m_AudioWindow != null)
                    {
                        m_AudioWindow.Refresh();
                    }
                    break;
                case "MeasureStopFunc":
                    //采集停止
                    bProcess = true;
                    // Stops sampling, marks the stop as user-made with 1, and stops audio playback
                    // if the control exists.
                    m_MainController.StopSample(false);
                    WriteUseStopStatus("1");
                    if (m_AudioWindow != null)
                    {
                        m_AudioWindow.Stop();
                    }
                    break;
                case "MeasureFreezeFunc":
                    // Marked as handled with no action here.
                    bProcess = true;
                    break;

               case "MeasureBalanceZero":
                    bProcess = true;

                    // If the user declines the warning, the case ends with bProcess already true.
                    if (!WpfUtil.WinMsgBox(27223, DHMsgBoxIcon.Warning))
                    {
                        break;
                    }
                    //clear zero and clear balance
                    CommonIniFile lcCommonIni = new CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
                    // IsNowGNDAutoClearZero is read from the hardware ini file, defaulting to 0
                    // when missing; only the value 1 turns the flag on for BalanceAndClearZero.
                    bool bIsNowGNDAutoClearZero = (lcCommonIni.ReadInt("SystemParameter", "IsNowGNDAutoClearZero", 0) == 1);
                    lcCommonIni = null;
                    bool bBalanceRet = m_MainController.BalanceAndClearZero(bIsNowGNDAutoClearZero);
                    if (bBalanceRet)
                    {
                        WpfUtil.WinMsgBox(MultiLanguage.GetText(7346), DHMsgBoxIcon.Information);
                        // After the success message, the zero-value window is shown when the
                        // default instrument supports it.
                        ShowBalanceResultWdinow();
                    }
                    else
                    {
                        WpfUtil.WinMsgBox(MultiLanguage.GetText(7347), DHMsgBoxIcon.Error);
                    }
                    break;
                case "MeasureLoadBalanceResult":
                    //装载平衡
                    System.Windows.Forms.OpenFileDialog lcLoadBalanceFileDlg = new System.Windows.Forms.OpenFileDialog();
                    lcLoadBalanceFileDlg.Title = MultiLanguage.GetText(7038);
                    lcLoadBalanceFileDlg.Filter = MultiLanguage.GetText(7305);
                    lcLoadBalanceFileDlg.InitialDirectory = m_MainController.GetProjectRunParam().DefaultParamDir;
                    if (lcLoadBalanceFileDlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    {
                        break;
                    }
                    // Sampling is stopped before the balance data is downloaded, and scope
                    // sampling is restarted afterwards, whether the file read, the parse or the
                    // download failed or not.
                    m_MainController.StopSample(false);
                    bool bLoadRet = true;
                    System.Xml.XmlDocument lcLoadBalanceDoc = new System.Xml.XmlDocument();
                    // With XmlResolver set to null, Load does not resolve external DTDs or
                    // entities referenced by the chosen file.
                    lcLoadBalanceDoc.XmlResolver = null;
                    try
                    {
                        // A load exception marks failure. Success then needs both
                        // ConvertXMLToString and DownBalanceData to return true, and each step
                        // runs only when the one before it succeeded.
                        lcLoadBalanceDoc.Load(lcLoadBalanceFileDlg.FileName);
                    }
                    catch
                    {
                        bLoadRet = false;
                    }
                    if (bLoadRet)
                    {
                        string xmlParam = lcLoadBalanceDoc.InnerXml;
                        List<Channel_Key_Value> lstKeyValues = null;
                        bLoadRet = Channel_Key_Value.ConvertXMLToString(xmlParam, out lstKeyValues);
                        if (bLoadRet)
                        {
                            bLoadRet = m_HardWareCtrl.DownBalanceData(lstKeyValues);
                        }
                    }
                    m_MainController.ScopSample();
                    if (bLoadRet)
                    {
                        //加载文件成功
                        break;
                    }
                    FenbeVel.DHMsgBox.Show(MultiLanguage.GetText(7039), DHMsgBoxIcon.Information, null, false, 9);
                    break;
                case "MeasureSaveBalanceResult":
                    //保存平衡
                    System.Windows.Forms.SaveFileDialog lcSaveBalanceDlg = new System.Windows.Forms.SaveFileDialog();
                    lcSaveBalanceDlg.Title = MultiLanguage.GetText(7036);
                    lcSaveBalanceDlg.Filter = MultiLanguage.GetText(7305);
                    lcSaveBalanceDlg.InitialDirectory = m_MainController.GetProjectRunParam().DefaultParamDir;
                    if (lcSaveBalanceDlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    {
                        break;
                    }
                    // As with loading, sampling is stopped while the hardware balance data is read
                    // and written, and scope sampling is restarted whatever the outcome.
                    m_MainController.StopSample(false);
                    bool bSaveRet = true;
                    List<Channel_Key_Value> lcBalanceValueList;
                    bSaveRet = m_HardWareCtrl.GetBalanceData(out lcBalanceValueList);
                    if (bSaveRet)
                    {
                        string strKeyValues = Channel_Key_Value.ConvertListToXML(lcBalanceValueList);
                        System.Xml.XmlDocument lcSaveMultiParamDoc = new System.Xml.XmlDocument();
                        try
                        {
                            lcSaveMultiParamDoc.InnerXml = strKeyValues;
                            // An XML parse error or a failed file write is caught and turns into
                            // the failure message below.
                            lcSaveMultiParamDoc.Save(Utility.CheckFilePath(lcSaveBalanceDlg.FilterIndex, lcSaveBalanceDlg.Filter, lcSaveBalanceDlg.FileName));
                        }
                        catch
                        {
                            bSaveRet = false;
                        }
                    }
                    m_MainController.ScopSample();
                    if (bSaveRet)
                    {
                        //save para is ok!
                        break;
                    }
                    FenbeVel.DHMsgBox.Show(MultiLanguage.GetText(7037), DHMsgBoxIcon.Information, null, false, 9);
                    break;
                case "MeasureAutoRand":
                    //系数激光标定
                    bProcess = true;
                    // Hands the whole calibration run to AutoRand with the controller.
                    AutoRand.StartAutoRandProcess(m_MainController);
                    break;
                case "MeasureRebackDataFunc":
                    bProcess = true;
                    // Asks the project to fetch back the lost data that made this button visible.
                    m_Project.RebackLostData();
                    break;
                case "MeasureTagFunc":
                    //打开轮对事件记录界面
                    bProcess = true;
                    AddRemarkEvent();
                    break;
                case "MeasureSnapFunc":
                    // Snap, high store and zero always send true. Continue, survey and store send
                    // the inverse of the hardware's current flag, so those three act as toggles.
                    m_HardWareCtrl.ChangeValrolorStatus((int)ValrolorFunButton.Snap, true);
                    break;
                case "MeasureValrolorContinueFunc":
                    // The current status is read first so that the next call can send its
                    // opposite. For example, if continue-snap is on, false is sent.
                    ValrolorFunStatus status = m_HardWareCtrl.GetValrolorFunStatus();
                    m_HardWareCtrl.ChangeValrolorStatus((int)ValrolorFunButton.ContinuSnap, !status.m_DHStatus.m_bContinueSnap);
                    break;
                case "MeasureHighStoreFunc":
                    m_HardWareCtrl.ChangeValrolorStatus((int)ValrolorFunButton.HighStore, true);
                    break;
                case "MeasureSurveyFunc":
                    ValrolorFunStatus surveyStatus = m_HardWareCtrl.GetValrolorFunStatus();
                    m_HardWareCtrl.ChangeValrolorStatus((int)ValrolorFunButton.Survey, !surveyStatus.m_DHStatus.m_bSurvey);
                    break;
                case "MeasureValrolorZeroFunc":
                    // The zero command is sent only after the user confirms the warning.
                    if (!WpfUtil.WinMsgBox(38170, DHMsgBoxIcon.Warning))
                    {
                        break;
                    }
                    m_HardWareCtrl.ChangeValrolorStatus((int)ValrolorFunButton.ZeroValue, true);
                    break;
                case "MeasureValrolorStoreFunc":
                    ValrolorFunStatus storeStatus = m_HardWareCtrl.GetValrolorFunStatus();
                    m_HardWareCtrl.ChangeValrolorStatus((int)ValrolorFunButton.ValrolorStore, !storeStatus.m_DHStatus.m_bStore);
                    break;
                case "MeasureSignalSourceFunc":
                    // The window is reused while it is open, and its Closed handler clears the
                    // field. Setting WindowState to Normal after Show restores it when it was
                    // minimized.
                    if (m_signalSrcSet == null)
                    {
                        m_signalSrcSet = new SignalSourceSet();
                        m_signalSrcSet.Closed += new EventHandler(m_signalSrcSet_Closed);
                        m_signalSrcSet.Owner = System.Windows.Application.Current.MainWindow;
                        m_signalSrcSet.MainController = m_MainController;
                    }
                    m_signalSrcSet.Show();
                    m_signalSrcSet.WindowState = WindowState.Normal;//恢复
                    break;
               case "DelAllChatFunc":
                    bProcess = true;
                    // Clears every chart from the view's layout.
                    m_MeasureViewForm.RemoveAllControl();
                    break;
                case "DelChatFunc":
                    bProcess = true;
                    m_MeasureViewForm.m_ChatsManage.RemoveActiveChart();
                    break;
                case "ChatHorizFunc":
                    bProcess = true;
                    // CheckIsNeedMemorizeInfo runs before each horizontal or vertical arrangement.
                    m_MeasureViewForm.m_ChatsManage.CheckIsNeedMemorizeInfo();
                    m_MeasureViewForm.m_ChatsManage.Horizontal();
                    break;
                case "ChatVertFunc":
                    bProcess = true;
                    m_MeasureViewForm.m_ChatsManage.CheckIsNeedMemorizeInfo();
                    m_MeasureViewForm.m_ChatsManage.Vertical();
                    break;
                case "MultiScreenFunc":
                    bProcess = true;
                    // Flips whether new charts open in separate windows. AddView calls and the
                    // multi-screen button's selected state read this flag.
                    m_MeasureViewForm.m_ChatsManage.IsPutChartInWindow = !m_MeasureViewForm.m_ChatsManage.IsPutChartInWindow;
                    break;
                case "MultiScreenLayOutMgrFunc":
                    // When a config layout is in use, the current layout is written to file before
                    // the manager dialog opens, so the dialog works with the present arrangement.
                    if (MultiScreenLayView.IsUsingConfigLayOut)
                    {
                        System.Xml.XmlElement lpLayoutInfo = m_MeasureViewForm.m_ChatLayOut.Save(null);
                        MultiScreenLayView.SaveCurrentLayOutToFile(lpLayoutInfo);
                    }
                    MultiScreenMgrWindow multScreenMgrWindow = new MultiScreenMgrWindow();
                    multScreenMgrWindow.SetParam(m_MainController, m_MainController.GetOnLineProcessChatEvent(), m_MeasureViewForm.m_ChatLayOut, false);
                    multScreenMgrWindow.ShowDialog();
                    break;
                case "MeasureUDPSaveFunc":
                    ChangeUPDSaveStatus();

                    break;
                case "MeasureDemarcateExportFunc":
                    // A kept instance is shown again. If that Show throws, a new window is built,
                    // wired and shown in its place, the same way as the first creation.
                    if (m_DemarcateWindow == null)
                    {
                        m_DemarcateWindow = new DemarcateExport(m_MainController);
                        m_DemarcateWindow.Closed += new EventHandler(m_DemarcateWindow_Closed);
                        m_DemarcateWindow.Owner = System.Windows.Application.Current.MainWindow;
                        m_DemarcateWindow.WindowState = WindowState.Normal;
                        m_DemarcateWindow.Show();
                    }
                    else
                    {
                        try
                        {
                            m_DemarcateWindow.Show();
                        }
                        catch(Exception)
                        {
                            m_DemarcateWindow = new DemarcateExport(m_MainController);
                            m_DemarcateWindow.Closed += new EventHandler(m_DemarcateWindow_Closed);
                            m_DemarcateWindow.Owner = System.Windows.Application.Current.MainWindow;
                            m_DemarcateWindow.WindowState = WindowState.Normal;
                            m_DemarcateWindow.Show();
                        }

                    }
                    break;
                case "MeasureHighStoreRuleFunc":
                    bProcess = true;
                    FenbeVel.MenuButton highStoreRuleButton = null;
                    // The button's checked state is flipped by hand, and the hardware then gets
                    // the inverse of the new state. For example, going from unchecked to checked
                    // sends false, which the status handler later displays as checked, because it
                    // shows the inverse of IsHighStoreRuleValid.
                    FindMenuButton("MeasureHighStoreRuleFunc", out highStoreRuleButton);
                    if (highStoreRuleButton == null)
                    {
                        break;
                    }
                    if (highStoreRuleButton.IsChecked)
                    {
                        highStoreRuleButton.IsChecked = false;
                    }
                    else
                    {
                        highStoreRuleButton.IsChecked = true;
                    }
                     m_HardWareCtrl.ChangeHighStoreRuleStatus(!highStoreRuleButton.IsChecked);
                    break;
                case "MeasureGPSStatusFunc":
                    // Created on first use and reused while open; its Closed handler clears the
                    // field.
                    if (m_GpsStatus == null)
                    {
                        m_GpsStatus = new GpsStatus();
                        m_GpsStatus.Closed += new EventHandler(m_GpsStatus_Closed);
                        m_GpsStatus.Owner = System.Windows.Application.Current.MainWindow;
                        m_GpsStatus.SetParam(m_MainController);
                    }
                    m_GpsStatus.Show();
                    m_GpsStatus.WindowState = WindowState.Normal;//恢复
                    break;
                case "MeasureTrigInfoShow":
                    // Same reuse pattern; its Closed handler also disposes the window before
                    // clearing the field.
                    if (m_TrigInfoShow == null)
                    {
                        m_TrigInfoShow = new TrigInfoShow();
                        m_TrigInfoShow.Closed += new EventHandler(m_TrigInfoShow_Closed);
                        m_TrigInfoShow.Owner = System.Windows.Application.Current.MainWindow;
                        m_TrigInfoShow.SetParam(m_MainController);
                    }
                    m_TrigInfoShow.Show();
                    m_TrigInfoShow.WindowState = WindowState.Normal;//恢复
                    break;
                case "MeasureDemarcateExportExtraFunc":
                    // Unlike the standard demarcate window, a kept instance is shown again with no
                    // fallback.
                    if (m_DemarcateExtraWindow == null)
                    {
                        m_DemarcateExtraWindow = new DemarcateExportExtra(m_MainController);
                        m_DemarcateExtraWindow.Closed += new EventHandler(m_DemarcateExtraWindow_Closed);
                        m_DemarcateExtraWindow.Owner = System.Windows.Application.Current.MainWindow;
                        m_DemarcateExtraWindow.WindowState = WindowState.Normal;
                        m_DemarcateExtraWindow.Show();
                    }
                    else
                    {
                        m_DemarcateExtraWindow.Show();
                    }
                    break;
                default:
                    // Layout buttons are checked first. Before the switch, every chart of the
                    // special plugin type gets a W_ExistJudge query, and the first true answer
                    // brings up a confirmation. If the user declines, the layout is not changed.
                    if (m_MeasureViewForm != null)
                    {
                        if (info.IsLayoutButton)
                        {
                            bool canLoadLayout = true;
                            List<Chat> lstSpecialCharts = m_MeasureViewForm.m_ChatsManage.GetChats("add65ae9-d56e-43dc-ac5b-e24a7a98d085");
                            if (lstSpecialCharts.Count > 0)
                            {
                                bool bJudge = false;
                                bool bRet;
                                QueryCommand querycmd = new QueryCommand((int)InformationType.W_ExistJudge);
                                for (int i = 0; i < lstSpecialCharts.Count; i++)
                                {
                                    // A chart whose Query call fails is skipped, and m_wParam is
                                    // read only after a successful query.
                                    bRet = lstSpecialCharts[i].Query(querycmd);
                                    if (bRet)
                                    {
                                        bJudge = (bool)querycmd.m_wParam;
                                        if (bJudge)
                                        {
                                            break;
                                        }
                                    }
                                }
                                if (bJudge)
                                {
                                    canLoadLayout = WpfUtil.WinMsgBox(27249, DHMsgBoxIcon.Warning);
                                }
                            }


                            if (!canLoadLayout)
                            {
                                break;
                            }
                            // An unknown layout ID leaves bProcess false and the layout unchanged.
                            LayoutNode node = GetLayoutNode(info.CmdID);
                            if (node != null)
                            {
                                bProcess = true;
                                info.IsSelected = true;
                                m_MeasureViewForm.LoadLayOut(node.LayoutID);
                            }
                        }
                        else if (IsPlugType("PluginChatType", info))
                        {
                            bProcess = true;
                            info.IsSelected = true;
                            // Plain chart plugins add a view by the plugin GUID with an empty
                            // second GUID. Project chart plugins pass the associated GUID first
                            // and the plugin GUID second, with the fifth flag set.
                            PluginMenuIDInfo pi = m_Plugs[info.CmdID];
                            m_MeasureViewForm.m_ChatsManage.AddView(pi.PlugGuid, "", m_MeasureViewForm.m_ChatsManage.IsPutChartInWindow, true, false, false);
                        }
                        else if (IsPlugType("PluginPrjChatType", info))
                        {
                            bProcess = true;
                            info.IsSelected = true;
                            PluginMenuIDInfo pi = m_Plugs[info.CmdID];
                            m_MeasureViewForm.m_ChatsManage.AddView(pi.AssicateGuid, pi.PlugGuid, 
                                m_MeasureViewForm.m_ChatsManage.IsPutChartInWindow, true, true, false);
                        }
                    }
                    break;

            }
            return bProcess;
        }

        private void m_DemarcateWindow_Closed(object sender, EventArgs e)
        {
            // Clearing the field makes the next demarcate click build a new window.
            m_DemarcateWindow = null;
        }
        private void m_DemarcateExtraWindow_Closed(object sender, EventArgs e)
        {
            // Shows message 53143, then disposes and clears the window, so the next click builds a
            // new one.
            if (m_DemarcateExtraWindow != null)
            {
                FenbeVel.DHMsgBox.Show(ObdeVio.MultiLanguage.GetText(53143), DHMsgBoxIcon.Information, null, false, 9);
                m_DemarcateExtraWindow.Dispose();
                m_DemarcateExtraWindow = null;
            }
        }
        /// <summary>
        /// Loads the zero-value window by reflection from AnalogSetup.dll in the imports folder. It
        /// returns quietly when the default instrument type lacks balance-result display or when
        /// the type cannot be created. All channel zero values are read under a tip before SetParam
        /// receives the shown analog channels and the controller. The tip is hidden in finally, and
        /// any exception there keeps the dialog from opening.
        /// </summary>
        private void ShowBalanceResultWdinow()
        {
            int groupIdx, instrumentType;
            m_MainController.GetDefaultInstrumentInfo(out instrumentType, out groupIdx);
            if (!m_MainController.GetHardWareCtrl().IsSupportBalanceResultDisplay(instrumentType))
            {
                return;
            }
            object winObj = Utility.CreateInstance(Path.Combine(Utility.ImportsDir, "AnalogSetup.dll"), "ParamSetup.ZeroValueWindow");
            if (winObj == null)
            {
                return;
            }
            Type winInfo = winObj.GetType();
            if (winInfo != null)
            {
                bool bSuccess = false;
                try
                {
                    m_MainController.ShowTip(MultiLanguage.GetText(7353));
                    m_HardWareCtrl.GetAllChannelZeroValue();
                    List<HardChannel> analogChannels = m_MainController.GetOnLineGroupChannelManage().GetShowAnalogChannels();
                    Object[] setParams = { analogChannels,  m_MainController};
                    // InvokeMember calls the public instance SetParam with the analog channel list
                    // and the controller, in that order.
                    winInfo.InvokeMember("SetParam", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod, null, winObj, setParams);
                    bSuccess = true;
                }
                catch (Exception)
                {
                }
                finally
                {
                    m_MainController.HideTip();
                }
                if (bSuccess)
                {
                    // The reflected object is shown as a modal Window owned by the main window.
                    Window dlg = winObj as Window;
                    dlg.Owner = System.Windows.Application.Current.MainWindow;
                    dlg.ShowDialog();
                }
            }
            winInfo = null;
            winObj = null;
        }

        private void m_signalSrcSet_Closed(object sender, EventArgs e)
        {
            // Lets the next signal-source click build a new window.
            m_signalSrcSet = null;
        }

        private void m_GpsStatus_Closed(object sender, EventArgs e)
        {
            // Lets the next GPS click build a new window.
            m_GpsStatus = null;
        }
        private void m_TrigInfoShow_Closed(object sender, EventArgs e)
        {
            if (m_TrigInfoShow != null)
            {
                m_TrigInfoShow.Dispose();
                m_TrigInfoShow = null;
            }
        }

        /// <summary>
        /// 创建按钮的样式
        /// </summary>
        /// <param name="menuid"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        protected override Control CreateToolButton(string menuid, DHControlInfo info)
        {
            // Returning null keeps a button out of the toolbar. The chart-control and
            // indicator-light buttons need an IO channel in the online group. The spectrum layout
            // button needs its authorization, and every button needs IsPluginVisible.
            if (info.CmdID == "ChatCtlBtnModuleAnalysis" || info.CmdID == "LightModuleAnalysis")//动平衡指示图和指示灯的控制按钮
            {
                GroupChannelManage groupManage = m_MainController.GetOnLineGroupChannelManage();
                if (!groupManage.IsExistIOChn())//过滤一下
                {
                    return null;
                }
            }
            //实时记录
            if (info.IsLayoutButton)
            {
                if (info.CmdID == "LayoutSpectrumFunc")
                {
                    bool hasPri = AuthQuery.Validate(ObdeVio.ExtFun.ToGuid("85D1EA8B-AEF5-4FF3-9EAF-F9436E94C21F"));
                    if (!hasPri)
                    {
                        return null;
                    }
                }
            }

            if (!info.IsPluginVisible())//校验插件，是否显示
            {
                return null;
            }
            switch (info.CmdID)
            {
                // The RunInfoFunc slot holds the shared event list box itself, named and tagged
                // with this info.
                case "RunInfoFunc":
                    m_MeasureListbox.Name = info.CmdID;
                    m_MeasureListbox.Tag = info;
                    return m_MeasureListbox;
                case "MeasureAudioFunc":
                    // The audio control is rebuilt only when IsSupportAudioPlay is "1". Otherwise
                    // the current m_AudioWindow is returned, which is null when none was ever
                    // built, so no audio button appears.
                    if (m_MainController.GetQuery().GetDataValue("IsSupportAudioPlay") == "1")
                    {
                        m_AudioWindow = new AudioWindow();
                        m_AudioWindow.SetParam(m_MainController);
                    }
                    return m_AudioWindow;

                case "MeasureGroupButtonAnalysis":
                    // The group toolbar uses three callbacks from this class: CreateChartControl
                    // makes each button, GetPlugInfoName names it, and ChartButton_Click handles
                    // clicks. Layout groups get one column and no drop; chart groups get five
                    // columns and allow drop; other types keep the control's defaults.
                    GroupButtonControl toolbar = new GroupButtonControl(info.ChartMenuInfo.ChartMenuPath,
                        CreateChartControl,
                        GetPlugInfoName,
                        ChartButton_Click);
                    toolbar.m_ModuleName = "MeasureModule";

                    toolbar.m_NodeType = info.ChartMenuInfo.ChartMenuType;
                    if (info.ChartMenuInfo.ChartMenuType == "Layout")
                    {
                        toolbar.COLUMN_NUM = 1;
                        toolbar.allowDrop = false;
                    }
                    if (info.ChartMenuInfo.ChartMenuType == "Chart")
                    {
                        toolbar.COLUMN_NUM = 5;
                        toolbar.allowDrop = true;
                    }
                    toolbar.init();
                    return toolbar;
                default:
                    break;
            }

            // Any command not handled above gets the base class's standard toolbar button.
            return base.CreateToolButton(menuid, info);

        }


        /// <summary>
        /// Returns a display name, taken from the layout node for Layout and from the plugin's info
        /// through m_Plugs for Chart. An unknown ID, a missing plugin or any other node type gives
        /// an empty string.
        /// </summary>
        private string GetPlugInfoName(string chartCmd, string nodeType)
        {
            string name = "";
            if (nodeType == "Layout")
            {
                LayoutNode node = GetLayoutNode(chartCmd);
                if (node != null)
                {
                    name = node.Name;
                }

            }

            if (nodeType == "Chart")
            {
                if (!m_Plugs.ContainsKey(chartCmd))
                {
                    return "";
                }

                PluginMenuIDInfo plugInfo = m_Plugs[chartCmd];

                PluginInfo pInfo = m_MainController.GetPlugInfo(plugInfo.Type, plugInfo.PlugGuid);
                if (pInfo == null)
                {
                    return "";
                }
                name = pInfo.Name;

            }

            return name;
        }


        /// <summary>
        /// Builds one drag-and-drop button. A Chart entry returns null when it is missing from
        /// m_Plugs, hidden by its show type, or its plugin is missing or not validated. A Layout
        /// entry whose node is not found still gets a button, with an empty name and no image.
        /// </summary>
        private Control CreateChartControl(string chartCmd, string nodeType)
        {
            MenuButton_DragDrop result = new MenuButton_DragDrop();
            string name = "";
            ImageSource image_source = null;
            if (nodeType == "Layout")
            {
                LayoutNode node = GetLayoutNode(chartCmd);
                if (node != null)
                {
                    name = node.Name;
                    image_source = node.Image;
                }
            }

            if (nodeType == "Chart")
            {
                if (!m_Plugs.ContainsKey(chartCmd))
                {
                    return null;
                }

                PluginMenuIDInfo plugInfo = m_Plugs[chartCmd];
                if (!DHControlInfo.IsPluginVisible(false, plugInfo.MenuShowType))
                {
                    return null;
                }
                PluginInfo pInfo = m_MainController.GetPlugInfo(plugInfo.Type, plugInfo.PlugGuid);
                if (pInfo == null || !pInfo.Validated)
                {
                    return null;
                }
                name = pInfo.Name;
                image_source = DHNode.LoadBitmap(2, pInfo.Icon);
                // The plugin info kept in Tag is what ChartButton_Click later uses to add the
                // view.
                result.Tag = plugInfo;
            }
            result.Content = name;
            result.MenuButtonId = chartCmd;
            result.MenuButtonType = nodeType;
            result.ImageSource = image_source;
            result.Style = ResourceChartMgr.m_DHMenuButtonDragDropStyle;
            // A tooltip is attached only when a DHNode exists for the command.
            DHNode dhNode = GetDHNode(chartCmd);
            if (dhNode != null)
            {
                WpfUtil.SetMenuButtonToolTip(m_MainFrameControl, result,
                    dhNode.TipType, dhNode.TipTitle, dhNode.TipContent);
            }
            result.SetValue(TextBlock.FontFamilyProperty, m_CommonFont);

            return result;
        }

        /// <summary>
        /// Layout buttons load their node's layout. Chart buttons add a view from the
        /// PluginMenuIDInfo kept in Tag, with the same AddView flags as the matching
        /// OnProcessToolButton branches. A chart plugin of any other type does nothing.
        /// </summary>
        private void ChartButton_Click(object sender, MouseButtonEventArgs e)
        {
            MenuButton_DragDrop sourceElement = sender as MenuButton_DragDrop;
            if (sourceElement.MenuButtonType == "Layout")
            {
                LayoutNode node = GetLayoutNode(sourceElement.MenuButtonId);
                if (node != null)
                {
                    m_MeasureViewForm.LoadLayOut(node.LayoutID);
                }
            }
            if (sourceElement.MenuButtonType == "Chart")
            {
                if (sourceElement == null || sourceElement.Tag == null)
                {
                    return;
                }
                PluginMenuIDInfo plug = (PluginMenuIDInfo)(sourceElement.Tag);
                if (plug.Type == "PluginChatType")
                {
                    m_MeasureViewForm.m_ChatsManage.AddView(plug.PlugGuid, "", m_MeasureViewForm.m_ChatsManage.IsPutChartInWindow, true, false, false);
                }
                else if (plug.Type == "PluginPrjChatType")
                {
                    m_MeasureViewForm.m_ChatsManage.AddView(plug.AssicateGuid, plug.PlugGuid,
                        m_MeasureViewForm.m_ChatsManage.IsPutChartInWindow, true, true, false);
                }
            }
        }

        /// <summary>
        /// 菜单栏上按钮的状态改变
        /// </summary>
        protected override void OnUpdateToolButtonStatus(DHControlInfo info)
        {
            // Each case looks up its own button and leaves it unchanged when the current menu does
            // not contain it.
            switch (info.CmdID)
            {
                case "MultiScreenFunc":
                    MenuButton MutiScreenButton;
                    FindMenuButton("MultiScreenFunc", out MutiScreenButton);
                    if (MutiScreenButton == null)
                    {
                        break;
                    }
                    // Visible when more than one monitor is attached, and the MultiScreen setting
                    // forces it visible on a single monitor as well. Its selected state mirrors
                    // whether charts open in separate windows.
                    MutiScreenButton.Visibility = System.Windows.Forms.Screen.AllScreens.Length > 1 ?
                        Visibility.Visible : Visibility.Collapsed;
                    if (m_bShowMultiScreenButton)
                    {
                        MutiScreenButton.Visibility = Visibility.Visible;
                    }
                    SetToolButtonSelStatus(MutiScreenButton, m_MeasureViewForm.m_ChatsManage.IsPutChartInWindow);
                    break;
                case "MultiScreenLayOutMgrFunc":
                    MenuButton MutiScreenLayOutMgrButton;
                    FindMenuButton("MultiScreenLayOutMgrFunc", out MutiScreenLayOutMgrButton);
                    if (MutiScreenLayOutMgrButton == null)
                    {
                        break;
                    }
                    //只有多屏显示时，多屏配置管理按钮使能
                    MutiScreenLayOutMgrButton.Visibility = System.Windows.Forms.Screen.AllScreens.Length > 1 ?
                        Visibility.Visible : Visibility.Collapsed;
                    break;
                case "MeasureDemarcateExportFunc":
                    MenuButton btnDemarcateExport = null;
                    // The standard export button is shown only when both the MisaLia screw check
                    // and the ini template condition below hold.
                    if (!FindMenuButton("MeasureDemarcateExportFunc", out btnDemarcateExport))
                    {
                        break;
                    }
                    bool bMisaLia = m_MainController.IsMisaLiaScrew();
                    ObdeVio.CommonIniFile iniHardWareCfg = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
                    // The two export buttons are exclusive. The standard one needs
                    // MisaLiaTemplate 0 (the default when the key is missing), and the extra one
                    // needs 1. Both also require a MisaLia screw system.
                    bool bMisaLiaPrint = (iniHardWareCfg.ReadInt("SystemParameter", "MisaLiaTemplate", 0) == 0);
                    iniHardWareCfg = null;
                    if (bMisaLia && bMisaLiaPrint)
                    {
                        btnDemarcateExport.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        btnDemarcateExport.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    break;
                case "MeasureSignalSourceFunc":
                    MenuButton btnSignalSourceSet;
                    FindMenuButton("MeasureSignalSourceFunc", out btnSignalSourceSet);
                    if (btnSignalSourceSet == null)
                    {
                        break;
                    }
                    //只有功放版面才可以使使用信号源设置
                    btnSignalSourceSet.Visibility = m_MainController.IsAmpSecond() ?
                        Visibility.Visible : Visibility.Collapsed;
                    break;
                case "MeasureUDPSaveFunc":
                    // Without the authorization, the button keeps whatever visibility it already
                    // had. With it, the button is shown only when the UDP analysis provides an
                    // algorithm, and its checked state is then read from that algorithm.
                    if (!AuthQuery.Validate(ObdeVio.ExtFun.ToGuid("0F890522-B885-478C-8B06-7EE8E94BD3B0")))
                    {
                        break;
                    }
                    DHAlgorithm udpAlg = GetUDPAlgorithm();
                    MenuButton btnSaveUDPData;
                    FindMenuButton("MeasureUDPSaveFunc", out btnSaveUDPData);
                    if (udpAlg != null)
                    {
                        btnSaveUDPData.Visibility = Visibility.Visible;
                        SetUDPButtonIsCheck(btnSaveUDPData, udpAlg);
                    }
                    else
                    {
                        btnSaveUDPData.Visibility = Visibility.Collapsed;
                    }
                    break;
                case "MeasureDemarcateExportExtraFunc":
                    MenuButton btnDemarcateExportExtra = null;
                    if (!FindMenuButton("MeasureDemarcateExportExtraFunc", out btnDemarcateExportExtra))
                    {
                        break;
                    }
                    bool bMisaLiaExtra = m_MainController.IsMisaLiaScrew();
                    ObdeVio.CommonIniFile iniHardWareCfgExtra = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
                    bool bMisaLiaPrintExtra = (iniHardWareCfgExtra.ReadInt("SystemParameter", "MisaLiaTemplate", 0) == 1);
                    iniHardWareCfgExtra = null;
                    if (bMisaLiaExtra && bMisaLiaPrintExtra)
                    {
                        btnDemarcateExportExtra.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        btnDemarcateExportExtra.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    break;
                // Store, pause and continue are skipped here, because the sampling-status handler
                // sets their states.
                case "MeasureStoreFunc":
                case "MeasurePauseFunc":
                case "MeasureContinueFunc":
                    break;
                default://处理版面切换
                    // A layout button is marked selected only when its node's layout ID equals the
                    // view's current layout. A button without a node is deselected.
                    if (info.IsLayoutButton && m_MeasureViewForm != null)
                    {
                        LayoutNode node = GetLayoutNode(info.CmdID);

                        if (node == null)
                        {
                            SetToolButtonSelStatus(info.ToolBarControl, false);
                        }
                        else
                        {
                            string currentversionid = m_MeasureViewForm.m_ChatLayOut.GetCurrentLayout();
                            if (node.LayoutID == currentversionid)
                            {
                                SetToolButtonSelStatus(info.ToolBarControl, true);
                            }
                            else
                            {
                                SetToolButtonSelStatus(info.ToolBarControl, false);
                            }
                        }
                    }
                    break;
            }
        }

        private void ChangeUPDSaveStatus()
        {
            // Passes IsUDPSaveFileIng with a null value. Nothing happens when no UDP algorithm is
            // available. The button's checked state is read back by SetUDPButtonIsCheck on the
            // next update.
            DHAlgorithm udpAlg = GetUDPAlgorithm();
            if (udpAlg != null)
            {
                udpAlg.SetParamValue("IsUDPSaveFileIng", null);
            }
        }
        private void SetUDPButtonIsCheck(MenuButton btn, DHAlgorithm udpalg)
        {
            object value;
            // The checked state mirrors the algorithm's IsUDPSaveFileIng value cast to bool. When
            // GetParamValue returns false, the button keeps its previous state.
            if (udpalg != null &&
                udpalg.GetParamValue("IsUDPSaveFileIng", null, out value))
            {
                btn.IsChecked = (bool)value;
            }
        }
        private DHAlgorithm GetUDPAlgorithm()
        {
            DHAlgorithm retAlg = null;
            // In analysis status no algorithm is returned, which hides the UDP button and makes
            // ChangeUPDSaveStatus do nothing.
            if (m_MainController.IsAnalysisStatus())//不处理
            {
                return retAlg;
            }
            // Uses the same GUID as the authorization check in OnUpdateToolButtonStatus. It yields
            // the first algorithm of the first group, or null when the analysis is missing or has
            // no group or no algorithm.
            Analysis analysis = m_MainController.GetOnlineAnalysisTime().m_AnalysisManage.FindAnalysis("0F890522-B885-478C-8B06-7EE8E94BD3B0");
            if (analysis != null && analysis.Groups.Count > 0 && analysis.Groups[0].Algorithms.Count > 0)
            {
                retAlg = analysis.Groups[0].Algorithms[0];
            }
            return retAlg;
        }
        private bool GetIsCanModifyParam()
        {
            // Each shortcut handler checks this first and does nothing while the controller
            // forbids parameter changes.
            return m_MainController.IsCSCanModifyParam();
        }
        private void ShortKeyStore()
        {
            if (!GetIsCanModifyParam())
            {
                return;
            }

            // Looks up the MeasureStoreFunc control info of the shown menu and hands it to the
            // base ProcessToolButton; the F4 and F3 handlers below do the same for ShiBo and stop.
            DHControlInfo menuInfo = FindShowMenuControlInfo("MeasureStoreFunc");
            ProcessToolButton(menuInfo);
        }
        private void ShortKeyShiBo()
        {
            if (!GetIsCanModifyParam())
            {
                return;
            }

            DHControlInfo menuInfo = FindShowMenuControlInfo("MeasureShiBoFunc");
            ProcessToolButton(menuInfo);
        }

        private void ShortKeyStop()
        {
            if (!GetIsCanModifyParam())
            {
                return;
            }

            DHControlInfo menuInfo = FindShowMenuControlInfo("MeasureStopFunc");
            ProcessToolButton(menuInfo);
        }
        private void ShortKeyBalance()
        {
            if (!GetIsCanModifyParam())
            {
                return;
            }
            GroupChannelManage groupManage = m_MainController.GetOnLineGroupChannelManage();
            List<Channel_Key> lstLockChn;
            // When locked channels are listed, only those channels are balanced: sampling is
            // stopped, the single-channel balance runs, and scope sampling restarts, with the tip
            // hidden in finally. If the check reports true with an empty list, nothing happens.
            // Without locked channels, a full Balance runs under its own tip.
            bool bHasLockChannel = groupManage.IsExistLockChannelOfBalance(out lstLockChn);
            if (bHasLockChannel)
            {
                if (lstLockChn.Count > 0)
                {
                    m_MainController.ShowTip(MultiLanguage.GetText(7272), false);
                    try
                    {
                        m_MainController.StopSample(false);
                        m_MainController.GetHardWareCtrl().SingleBalanceOperate(lstLockChn);
                        m_MainController.ScopSample();
                    }
                    finally
                    {
                        m_MainController.HideTip();
                    }
                }
            }
            else
            {
                m_MainController.ShowTip(MultiLanguage.GetText(7007), false);

                try
                {
                    m_MainController.Balance();
                }
                finally
                {
                    m_MainController.HideTip();
                }
            }
        }

        private void ShortKeyZero()
        {
            if (!GetIsCanModifyParam())
            {
                return;
            }

            // The tip is shown while ClearZero runs and hidden in finally. A false result shows
            // message 1199 only after the tip is gone.
            m_MainController.ShowTip(MultiLanguage.GetText(7010), false);
            bool ret = false;

            try
            {
                ret = m_MainController.ClearZero();
            }
            finally
            {
                m_MainController.HideTip();
            }

            if (!ret)
            {
                MessageBox.Show(MultiLanguage.GetText(1199));
            }

        }

        private void AddShortKeys()
        {
            // Binds F5 to store, F4 to ShiBo, F3 to stop, F1 to balance and F2 to zero on the main
            // frame control, all with no modifier keys. RemoveShortKeys takes off the same five
            // combinations.
            WpfExtFun.AddShortcutKey(m_MainFrameControl,
                System.Windows.Input.ModifierKeys.None,
                System.Windows.Input.Key.F5, (F, e) =>
                {
                    ShortKeyStore();

                }, null);

            WpfExtFun.AddShortcutKey(m_MainFrameControl,
                System.Windows.Input.ModifierKeys.None,
                System.Windows.Input.Key.F4, (F, e) =>
                {
                    ShortKeyShiBo();

                }, null);

            WpfExtFun.AddShortcutKey(m_MainFrameControl,
                System.Windows.Input.ModifierKeys.None,
                System.Windows.Input.Key.F3, (F, e) =>
                {
                    ShortKeyStop();

                }, null);

            WpfExtFun.AddShortcutKey(m_MainFrameControl,
                System.Windows.Input.ModifierKeys.None,
                System.Windows.Input.Key.F1, (F, e) =>
                {
                    ShortKeyBalance();

                }, null);

            WpfExtFun.AddShortcutKey(m_MainFrameControl,
                System.Windows.Input.ModifierKeys.None,
                System.Windows.Input.Key.F2, (F, e) =>
                {
                    ShortKeyZero();

                }, null);

        }

        private void RemoveShortKeys()
        {
            // Unbinds the five unmodified keys that AddShortKeys registered, and is called only
            // from OnCloseMenu while the registration flag is set.
            WpfExtFun.RemoveShortKey(m_MainFrameControl,
                System.Windows.Input.ModifierKeys.None,
                System.Windows.Input.Key.F5);
            WpfExtFun.RemoveShortKey(m_MainFrameControl,
               System.Windows.Input.ModifierKeys.None,
               System.Windows.Input.Key.F4);
            WpfExtFun.RemoveShortKey(m_MainFrameControl,
               System.Windows.Input.ModifierKeys.None,
               System.Windows.Input.Key.F3);
            WpfExtFun.RemoveShortKey(m_MainFrameControl,
              System.Windows.Input.ModifierKeys.None,
               System.Windows.Input.Key.F1);
            WpfExtFun.RemoveShortKey(m_MainFrameControl,
              System.Windows.Input.ModifierKeys.None,
              System.Windows.Input.Key.F2);
        }
    }
}
