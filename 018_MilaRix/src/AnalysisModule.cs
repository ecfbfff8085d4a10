/*
 * Connects the analysis view to the host's module framework. On init it builds one
 * AnalysisViewControl, subscribes to the project's run and calculation events, and turns toolbar
 * commands into playback, calculation, chart and layout actions on that view. Small helpers find a
 * toolbar control by its command ID and change it through that control's dispatcher, which keeps
 * button states in step with playback and calculation. The run-info list shows an observable event
 * collection, refilled from the active run when the run changes, when a menu is shown and after
 * the remark command. Other modules query the view through Process once the base class declines a
 * command, and disposal unsubscribes the project events and releases the view and audio window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Algorithm;
using System.Windows.Input;
using Common;
using PreviewControl;
using System.Drawing.Printing;
using AnalysisInterface;
using FenbeVel;
using OfficeReport;
using Channel;
namespace MilaRix
{
    public class AnalysisModule : DHBaseModule
    {
        /// <summary>
        /// Property name of EventsInfo that the run-info list box displays for each row, applied
        /// through DisplayMemberPath when the list box is built.
        /// </summary>
        public const string EVENTSLIST_SHOW = "EventName";

        /// <summary>
        /// 私有数据
        /// </summary>
        private AnalysisViewControl m_AnalysisViewControl = null;
        /// <summary>
        /// Assigned only when the RunInfoFunc tool control is built and null until then.
        /// SetDoubleClick and the double-click handler read the selection through this field.
        /// </summary>
        private ListBox m_AnalysisListBox = null;
        /// <summary>
        /// Set in OnInitModule from the MultiScreen query value. When true, the multi-screen button
        /// stays visible even with a single monitor attached.
        /// </summary>
        private bool m_bShowMultiScreenButton = false;
        /// <summary>
        /// 分析参数
        /// </summary>
        private AnalysisParam m_AnalysisParam = new AnalysisParam();

        /// <summary>
        /// Bound as ItemsSource of the run-info list box, so clearing and refilling it in
        /// SetReviewEvents updates the displayed list in place without rebinding.
        /// </summary>
        private ObservableCollection<EventsInfo> m_EventsList = new ObservableCollection<EventsInfo>();

        /// <summary>
        /// 声音播放窗口
        /// </summary>
        private AudioWindow m_AudioWindow = null;
        /// <summary>
        /// Re-reads the hand-calculation button text from the analysis parameters. It is called
        /// after schedule changes, view area changes and finished calculations so the label follows
        /// the current state.
        /// </summary>
        private void SetHandCalButtonContent()
        {
            SetHandCalButtonContent(m_AnalysisParam.HandCalButtonText);
        }
        /// <summary>
        /// Finds the hand-calculation button and sets its text on the button's dispatcher. If the
        /// button is not on the toolbar, nothing happens. BeginInvoke only queues the change, so
        /// the text may update after this method has already returned.
        /// </summary>
        private void SetHandCalButtonContent(string buttonContent)
        {
            MenuButton handBtn;
            if (!FindMenuButton("AnalysisHandCalFunc", out handBtn))
            {
                return;
            }
            handBtn.Dispatcher.BeginInvoke(new Action(() =>
                {
                    handBtn.Content = buttonContent;
                }), null);
        }

        /// <summary>
        /// Same find-then-dispatch pattern as the text setter. It disables hand calculation while
        /// playback runs and enables it again when playback or a calculation ends.
        /// </summary>
        private void SetHandCalButtonEnable(bool isEnable)
        {
            MenuButton handBtn;
            if (!FindMenuButton("AnalysisHandCalFunc", out handBtn))
            {
                return;
            }
            handBtn.Dispatcher.BeginInvoke(new Action(() =>
                {
                    handBtn.IsEnabled = isEnable;
                }), null);
        }

        /// <summary>
        /// Auto-calculation button is disabled when a calculation begins or playback starts, and
        /// enabled again when either of them finishes.
        /// </summary>
        private void SetAutoCalEnable(bool isEnable)
        {
            MenuButton autoCalBtn;
            if (!FindMenuButton("AnalysisAutoCalFunc", out autoCalBtn))
            {
                return;
            }

            autoCalBtn.Dispatcher.BeginInvoke(new Action(() =>
                {
                    autoCalBtn.IsEnabled = isEnable;
                }), null);
        }

        /// <summary>
        /// Disabled by Project_EventBeginCalc and re-enabled by Project_EventFinishCalc, so
        /// playback cannot be started while a calculation is in progress.
        /// </summary>
        private void SetStartPlayBackEnable(bool isEnable)
        {
            MenuButton playBackbtn;
            if (!FindMenuButton("AnalysisStartPlaybackFunc", out playBackbtn))
            {
                return;
            }
            playBackbtn.Dispatcher.BeginInvoke(new Action(() =>
                {
                    playBackbtn.IsEnabled = isEnable;
                }), null);
        }

        /// <summary>
        /// Toggle state of the start button: set true only once the controller confirms playback is
        /// running, and cleared when the view reports playback finished.
        /// </summary>
        private void SetStartPlayBackChecked(bool isCheck)
        {
            MenuButton startPlayBackbtn;
            if (!FindMenuButton("AnalysisStartPlaybackFunc", out startPlayBackbtn))
            {
                return;
            }
            startPlayBackbtn.Dispatcher.BeginInvoke(new Action(() =>
                {
                    startPlayBackbtn.IsChecked = isCheck;
                }), null);
        }
        /// <summary>
        /// Enabled state of the stop button, set asynchronously through the button's dispatcher
        /// like the other setters; a missing button is ignored.
        /// </summary>
        private void SetStopPlayBackEnable(bool isEnable)
        {
            MenuButton stopPlayBackbtn;
            if (!FindMenuButton("AnalysisStopPlaybackFunc", out stopPlayBackbtn))
            {
                return;
            }
            stopPlayBackbtn.Dispatcher.BeginInvoke(new Action(() =>
                {
                    stopPlayBackbtn.IsEnabled = isEnable;
                }), null);
        }
        /// <summary>
        /// Cleared together with the start button's checked state when the view raises
        /// PlayBackFinished.
        /// </summary>
        private void SetStopPlayBackChecked(bool isCheck)
        {
            MenuButton stopPlayBackbtn;
            if (!FindMenuButton("AnalysisStopPlaybackFunc", out stopPlayBackbtn))
            {
                return;
            }
            stopPlayBackbtn.Dispatcher.BeginInvoke(new Action(() =>
                {
                    stopPlayBackbtn.IsChecked = isCheck;
                }), null);
        }

        /// <summary>
        /// Unlike the button setters, the rate display is found through its control info rather
        /// than as a MenuButton. A missing entry, or a control that is not a Label, leaves the
        /// display unchanged.
        /// </summary>
        private void SetPlayBackRate(string content)
        {
            DHControlInfo info = FindShowMenuControlInfo("AnalysisRatePlaybackFunc");
            if (info == null)
            {
                return ;
            }
            // The type test guards the cast below, so the as-cast cannot yield null once this
            // check passes.
            if (!(info.ToolBarControl is System.Windows.Controls.Label))
            {
                return;
            }
            Label playBackRate = info.ToolBarControl as Label;
            playBackRate.Dispatcher.BeginInvoke(new Action(() =>
            {
                playBackRate.Content = content;
            }), null);
        }
        /// <summary>
        /// Enabled state of the slow-playback button, dispatched to its own thread; a missing
        /// button is ignored.
        /// </summary>
        private void SetSlowPlayBackEnable(bool isEnable)
        {
            MenuButton slowPlayBackbtn;
            if (!FindMenuButton("AnalysisSlowPlaybackFunc", out slowPlayBackbtn))
            {
                return;
            }
            slowPlayBackbtn.Dispatcher.BeginInvoke(new Action(() =>
                {
                    slowPlayBackbtn.IsEnabled = isEnable;
                }), null);
        }
        /// <summary>
        /// Targets the AnalysisStepPlaybackFunc button, which OnProcessToolButton maps to the
        /// view's PlayBackHigh.
        /// </summary>
        private void SetSpeedPlayBackEnable(bool isEnable)
        {

            MenuButton speedPlayBackbtn;
            if (!FindMenuButton("AnalysisStepPlaybackFunc", out speedPlayBackbtn))
            {
                return;
            }
            speedPlayBackbtn.Dispatcher.BeginInvoke(new Action(() =>
                {
                    speedPlayBackbtn.IsEnabled = isEnable;
                }), null);
        }
        /// <summary>
        /// Only sets the module type name. The view and the project event subscriptions are set up
        /// later, in OnInitModule.
        /// </summary>
        public AnalysisModule()
        {
            m_ModuleType = "AnalysisModule";
        }
        /// <summary>
        /// Registers the fixed command IDs this module claims. Layout buttons and chart plugin
        /// commands have no fixed IDs, so IsCanDeal accepts them separately.
        /// </summary>
        protected override void InitCalDealID()
        {
            m_CanDealID.Add("AnalysisModuleAnalysis");
            m_CanDealID.Add("AnalysisChatDesignModuleAnalysis");
            m_CanDealID.Add("AnalysisSaveAllParamFunc");
            m_CanDealID.Add("AnalysisStartPlaybackFunc");
            m_CanDealID.Add("AnalysisStopPlaybackFunc");
            m_CanDealID.Add("AnalysisSlowPlaybackFunc");
            m_CanDealID.Add("AnalysisStepPlaybackFunc");
            m_CanDealID.Add("AnalysisRatePlaybackFunc");
            m_CanDealID.Add("AnalysisHandCalFunc");
            m_CanDealID.Add("AnalysisAutoCalFunc");
            m_CanDealID.Add("MultiScreenFunc");
            m_CanDealID.Add("MultiScreenLayOutMgrFunc");
            m_CanDealID.Add("RunInfoFunc");
            m_CanDealID.Add("DelAllChatFunc");
            m_CanDealID.Add("DelChatFunc");
            m_CanDealID.Add("ChatHorizFunc");
            m_CanDealID.Add("ChatVertFunc");
            m_CanDealID.Add("MeasureTagFunc");
            m_CanDealID.Add("AnalysisReduceAve");
            m_CanDealID.Add("CustomLayoutFunc");
            m_CanDealID.Add("MeasureAudioFunc");
            m_CanDealID.Add("MeasureGroupButtonAnalysis");//多工况按键
            m_CanDealID.Add("AnalysisExportTestFunc");
        }
        /// <summary>
        /// Treats null info as not handled. It then accepts any layout button, and any command of
        /// either chart plugin type, before falling back to the base check.
        /// </summary>
        public override bool IsCanDeal(DHControlInfo info)
        {
            if (info == null)
            {
                return false;
            }

            if (info.IsLayoutButton)
            {
                return true;
            }
            if (IsPlugType("PluginChatType", info))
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
        /// The view is built only once, because CreateAnalysisViewControl returns early when it
        /// already exists. Unsubscribing before subscribing means repeated initialisation cannot
        /// attach the project handlers twice.
        /// </summary>
        protected override bool  OnInitModule()
        {
            CreateAnalysisViewControl();
            UnRegisterEvent();
            RegisterEvent();

            string strShowMultiScreenButton = (m_MainController.GetQuery().GetDataValue("MultiScreen"));
            int nMulti = 0;
            // TryParse leaves nMulti at 0 for a missing or non-numeric value, and only exactly 1
            // forces the button visible. For example, "1" gives true, while "2" or "" gives false.
            int.TryParse(strShowMultiScreenButton, out nMulti);
            m_bShowMultiScreenButton = (nMulti == 1);

            return true;
        }

        /// <summary>
        /// Each handler is attached through a new delegate. UnRegisterEvent can still remove it,
        /// because delegates to the same method on the same instance compare equal.
        /// </summary>
        private void RegisterEvent()
        {
            m_MainController.GetIProject().ActiveRunChanged += new System.EventHandler<EventActiveRunArgs>(Project_ActiveRunChanged);
            m_MainController.GetIProject().EventChangeSchedule += new EventHandler<CalSchedule>(project_EventChangeSchedule);
            m_MainController.GetIProject().EventBeginCalc += new EventHandler<CalEventArgs>(Project_EventBeginCalc);
            m_MainController.GetIProject().EventFinishCalc += new EventHandler<CalEventArgs>(Project_EventFinishCalc);
            m_MainController.GetIProject().EventDataChange += new System.EventHandler<EventArgs>(AnalysisModule_EventDataChange);
        }

        /// <summary>
        /// Reloads the signal tree, then reapplies the preview's current time area unchanged, so
        /// the preview redraws the same window against the changed data.
        /// </summary>
        private void AnalysisModule_EventDataChange(object sender, EventArgs e)
        {
            if (m_AnalysisViewControl!=null)
            {
                m_AnalysisViewControl.RefreshSignalTree(null,null);
                PreviewInfo tempInfo = m_AnalysisViewControl.GetDataPreview().GetTimeArea();
                m_AnalysisViewControl.GetDataPreview().SetTimeArea(tempInfo);
            }
        }
        /// <summary>
        /// Mirror of RegisterEvent. It runs before each registration and again in OnDisposeModule.
        /// </summary>
        private void UnRegisterEvent()
        {
            m_MainController.GetIProject().ActiveRunChanged -= new System.EventHandler<EventActiveRunArgs>(Project_ActiveRunChanged);
            m_MainController.GetIProject().EventChangeSchedule -= new EventHandler<CalSchedule>(project_EventChangeSchedule);
            m_MainController.GetIProject().EventBeginCalc -= new EventHandler<CalEventArgs>(Project_EventBeginCalc);
            m_MainController.GetIProject().EventFinishCalc -= new EventHandler<CalEventArgs>(Project_EventFinishCalc);
            m_MainController.GetIProject().EventDataChange -= new System.EventHandler<EventArgs>(AnalysisModule_EventDataChange);
        }
  
        /// <summary>
        /// Reloads the run-info list from the newly active run. When no run is active, the list
        /// keeps its previous contents because SetReviewEvents is not called.
        /// </summary>
        private void Project_ActiveRunChanged(object sender, EventArgs e)
        {
            IRun iRun = m_Project.GetActiveIRun();
            if(iRun != null)
            {
                SetReviewEvents(iRun.GetEventCollect().GetSampleEvent());
            }
        }
        /// <summary>
        /// A schedule change can alter the hand-calculation button text, so the text is refreshed
        /// from the parameters.
        /// </summary>
        void project_EventChangeSchedule(object sender, CalSchedule e)
        {
            SetHandCalButtonContent();
        }

        /// <summary>
        /// Blocks starting playback and toggling auto calculation while a calculation runs.
        /// Project_EventFinishCalc restores both.
        /// </summary>
        void Project_EventBeginCalc(object sender, CalEventArgs e)
        {
            SetStartPlayBackEnable(false);
            SetAutoCalEnable(false);
        }

        /// <summary>
        /// Reverses Project_EventBeginCalc and also re-enables hand calculation, refreshes its text
        /// and unlocks the view that playback or auto calculation may have locked.
        /// </summary>
        void Project_EventFinishCalc(object sender, CalEventArgs e)
        {
            SetStartPlayBackEnable(true);
            SetHandCalButtonContent();
            SetHandCalButtonEnable(true);
            SetAutoCalEnable(true);
            m_MainController.ChangeLockViewStatus(false);
        }
        /// <summary>
        /// Creates the single view instance, passes it the parameters and controller, and
        /// subscribes to its playback-finished and area-change events. The designer callback
        /// switches between the chart-design menu and the normal analysis menu.
        /// </summary>
        private void CreateAnalysisViewControl()
        {
            if (m_AnalysisViewControl != null)
            {
                return;
            }

            m_AnalysisViewControl = new AnalysisViewControl();
            m_AnalysisViewControl.m_AnalysisParam = m_AnalysisParam;
            m_AnalysisViewControl.SetParam(m_MainController, m_MainController.GetAnalysisProcessChatEvent(), true);
            m_AnalysisViewControl.m_ChatsManage.PlayBackFinished += m_Analysisviewfrom_PlayBackFinished;
            m_AnalysisViewControl.AreaChangeEvent += m_AnalysisViewControl_AreaChange;
            m_AnalysisViewControl.GetIsDesigner += new System.Action<bool>((isDesigner) => {
                if (isDesigner)
                {
                    SwitchMenu("AnalysisChatDesignModuleAnalysis");
                }
                else {
                    SwitchMenu("AnalysisModuleAnalysis");
                }
            });

            // The view's display button is shown only when a CustomLayoutFunc button exists on the
            // toolbar.
            MenuButton customLayoutButton;
            bool bl = FindMenuButton("CustomLayoutFunc", out customLayoutButton);
            m_AnalysisViewControl.SetDisplayButtonVisibility(bl);
        }
        /// <summary>
        /// Moving the analysed area can change the hand-calculation label, so the text is
        /// refreshed.
        /// </summary>
        private void m_AnalysisViewControl_AreaChange()
        {
            SetHandCalButtonContent();
        }
        /// <summary>
        /// Undoes what the start-playback branch of OnProcessToolButton set. It clears the
        /// controller's playback flag and both toggle buttons, re-enables both calculation buttons
        /// and unlocks the view.
        /// </summary>
        void m_Analysisviewfrom_PlayBackFinished(object sender, EventArgs e)
        {
            m_MainController.SetPlayback(false);
            SetStartPlayBackChecked(false);
            SetStopPlayBackChecked(false);
            SetHandCalButtonEnable(true);
            SetAutoCalEnable(true);
            m_MainController.ChangeLockViewStatus(false);
        }

        /// <summary>
        /// Always clears first, so a null or empty list leaves the run-info list empty. Each sample
        /// event becomes one row holding its display string, its type and the event itself; the
        /// double-click handler later reads the type and position from that row.
        /// </summary>
        private void SetReviewEvents(List<SampleEvent> list )
        {
            m_EventsList.Clear();
            if(null == list || list.Count == 0)
            {
                return;
            }

            foreach(SampleEvent sampleEvent in list)
            {
                EventsInfo evenInfo = new EventsInfo
                {
                    EventName = sampleEvent.GetChatShowString(),
                    EventType = sampleEvent.m_nEventType,
                    SampleEvent = sampleEvent
                };
                m_EventsList.Add(evenInfo);
            }
        }
        /// <summary>
        /// Shows speeds below 1 as a reciprocal fraction. Speed 0.5 gives 1/0.5 = 2 and shows
        /// "1/2x", and 0.25 shows "1/4x". Speeds of 1 or more print directly, so 2 shows "2x". A
        /// reciprocal that is not whole, such as 1/0.3, prints with its decimals.
        /// </summary>
        private void ShowSpeed()
        {
            if (m_AnalysisParam.Speed < 1.0f)
            {
                SetPlayBackRate(string.Format("1/{0}x", 1.0f / m_AnalysisParam.Speed));
            }
            else
            {
                SetPlayBackRate(string.Format("{0}x", m_AnalysisParam.Speed));
            }
  
        }
        protected override void  OnShowModule()
        {
        }

        protected override bool OnCloseModule()
        {
            return true;
        }

        /// <summary>
        /// Project events are removed first. The view is then disposed, its two subscribed events
        /// detached and the field nulled; the audio window is disposed and nulled the same way.
        /// </summary>
        protected override bool OnDisposeModule()
        {
            UnRegisterEvent();

            if (m_AnalysisViewControl != null)
            {
                m_AnalysisViewControl.Dispose();
                m_AnalysisViewControl.m_ChatsManage.PlayBackFinished -= m_Analysisviewfrom_PlayBackFinished;
                m_AnalysisViewControl.AreaChangeEvent -= m_AnalysisViewControl_AreaChange;
                m_AnalysisViewControl = null;
            }

            if (m_AudioWindow != null)
            {
                m_AudioWindow.Dispose();
                m_AudioWindow = null;
            }
            return true;
        }
        /// <summary>
        /// Asks the authorisation query whether the feature identified by this fixed GUID
        /// validates. The result decides whether the view shows its point-edit button.
        /// </summary>
        private bool IsExistModelChatPlugin() {
            bool bl = ObdeVio.AuthQuery.Validate(ObdeVio.ExtFun.ToGuid("D1F3273F-7E9D-4947-8912-B9B3D3CF0554"));

            return bl;
        }
        /// <summary>
        /// Every menu of this module displays the same view instance. Each call refreshes the
        /// point-edit button and the run-info list, then sets designer mode: true only for the
        /// chart-design menu, false for any other CmdID. The layout is applied last.
        /// </summary>
        protected override bool OnShowMenu(MenuInfo menu, out UserControl control)
        {
            control = m_AnalysisViewControl;
            m_AnalysisViewControl.SetPointEditButtonVisible(IsExistModelChatPlugin());
            IRun iRun = m_Project.GetActiveIRun();
            if (iRun != null)
            {
                SetReviewEvents(iRun.GetEventCollect().GetSampleEvent());
            }

            bool bl;
            switch (menu.Menu.CmdID)
            {
                case "AnalysisChatDesignModuleAnalysis":
                    bl = true;
                    break;
                default:
                    bl = false;
                    break;
            }

            m_AnalysisViewControl.IsDesigner = bl;
            ShowLayout();
            return true;
        }

        /// <summary>
        /// With a loaded measure layout and a pending node, the view gets the requested layout if
        /// supported, else its current layout, else the first supported layout, else "recorder".
        /// Without a pending node, a default layout is loaded only if the view has none. The save
        /// flag is cleared in both branches.
        /// </summary>
        private void ShowLayout()
        {
            if(m_MainController.GetMeasureLayoutInfo().IsLoad && null != m_MainController.GetMeasureLayoutInfo().MeasureNode)
            {
                m_AnalysisViewControl.m_ChatLayOut.GetCurrentLayout();
                string strLayoutID = m_MainController.GetMeasureLayoutInfo().LayoutID;

                if(IsSupportLayout(strLayoutID))
                {
                    m_AnalysisViewControl.SetLayOut(strLayoutID, m_MainController.GetMeasureLayoutInfo().MeasureNode);
                }
                else
                {
                    string currentLayoutID = m_AnalysisViewControl.m_ChatLayOut.GetCurrentLayout();
                    if (string.IsNullOrEmpty(currentLayoutID))
                    {
                        if(m_SupportLayoutNodes.Count > 0)
                        {
                            m_AnalysisViewControl.SetLayOut(m_SupportLayoutNodes[0].LayoutID, m_MainController.GetMeasureLayoutInfo().MeasureNode);
                        }
                        else
                        {
                            m_AnalysisViewControl.SetLayOut("recorder", m_MainController.GetMeasureLayoutInfo().MeasureNode);
                        }                      
                    }
                    else
                    {
                        m_AnalysisViewControl.SetLayOut(currentLayoutID, m_MainController.GetMeasureLayoutInfo().MeasureNode);
                    }
                }
                
                // Clearing the node means later calls take the else branch, so the same measure
                // layout is applied only once.
                m_MainController.GetMeasureLayoutInfo().MeasureNode = null;
            }
            else
            {
                // A view that already holds a layout keeps it; the default is chosen only for an
                // empty view.
                if (!m_AnalysisViewControl.m_ChatLayOut.IsLoadLayOut)
                {
                    if (m_SupportLayoutNodes.Count > 0)
                    {
                        m_AnalysisViewControl.LoadLayOut(m_SupportLayoutNodes[0].LayoutID);
                    }
                    else
                    {
                        m_AnalysisViewControl.LoadLayOut("recorder");
                    }                  
                }
            }
            m_MainController.GetMeasureLayoutInfo().IsNeedSaveMeasureLayout = false;
        }

        protected override bool OnCloseMenu(MenuInfo menu)
        {
            return true;
        }

        /// <summary>
        /// Reads the active run without a null check, so callers must ensure a run is active, as
        /// the MeasureTagFunc branch does.
        /// </summary>
        private void RefreshEvent()
        {
            List<SampleEvent> list = m_Project.GetActiveIRun().GetEventCollect().GetSampleEvent();
            SetReviewEvents(list);
        }

        /// <summary>
        /// Opens the modal event setup window owned by the main window. ShowDialog blocks until it
        /// closes, so the list refresh that follows in the MeasureTagFunc branch includes any
        /// remark just added.
        /// </summary>
        private void AddRemarkEvent()
        {
            if (m_AnalysisViewControl == null)
            {
                return;
            }

            DataPreview pre = m_AnalysisViewControl.GetDataPreview();
            // Remarks can be added only when the preview is linked to a signal and a run is active
            // to hold them.
            if (!pre.IsLinkSignal() || m_Project.GetActiveIRun() == null)
            {
                return;
            }
            AnEventSetupWindow win = new AnEventSetupWindow();
            win.Owner = System.Windows.Application.Current.MainWindow;
            win.SetParam(pre, m_MainController);
            win.ShowDialog();
        }

        /// <summary>
        /// Returning null here means no control is created for the button. Channel and light
        /// buttons need IO channels, the spectrum layout button needs its GUID to validate, and the
        /// reduce-average button needs OneKeyReduceAve equal to 1. Any control failing
        /// IsPluginVisible is dropped. The rest get a custom control below or the base button.
        /// </summary>
        protected override System.Windows.Controls.Control CreateToolButton(string menuid, DHControlInfo info)
        {
            if (info.CmdID == "ChatCtlBtnModuleAnalysis" || info.CmdID == "LightModuleAnalysis")
            {
                GroupChannelManage ioGroup = m_MainController.GetOnLineGroupChannelManage();
                if (!ioGroup.IsExistIOChn())
                {
                    return null;
                }
            }
            if (info.IsLayoutButton)
            {
                if(info.CmdID == "LayoutSpectrumFunc" && !ObdeVio.AuthQuery.Validate(ObdeVio.ExtFun.ToGuid("85D1EA8B-AEF5-4FF3-9EAF-F9436E94C21F")))
                {
                   return null;
                }
            }
            if (info.CmdID == "AnalysisReduceAve")
            {
                // An empty or unparsable value leaves nMulti at 0, which hides the button; only
                // exactly 1 shows it.
                string strShowMultiScreenButton = (m_MainController.GetQuery().GetDataValue("OneKeyReduceAve"));
                int nMulti = 0;
                if (!string.IsNullOrEmpty(strShowMultiScreenButton))
                {
                        int.TryParse(strShowMultiScreenButton, out nMulti);
                }
              
                if (nMulti!=1)
                {
                    return null;
                }
            }
            if (!info.IsPluginVisible())
            {
                return null;
            }
            switch (info.CmdID)
            {
                case "RunInfoFunc":
                    // Kept in a field because the double-click handler reads its selected row. It
                    // shows the EventName of each item in the event collection.
                    m_AnalysisListBox = new ListBox
                    {
                        FontSize = 13,
                        Background = Brushes.Transparent,
                        Height = 50,
                        Width = 530,
                        BorderThickness = new Thickness(0)
                    };
                    m_AnalysisListBox.ItemsSource = m_EventsList;
                    m_AnalysisListBox.DisplayMemberPath = EVENTSLIST_SHOW;
                    m_AnalysisListBox.Tag = info;
                    SetDoubleClick();
                    return m_AnalysisListBox;
                case "AnalysisRatePlaybackFunc":
                    // Starts at "1x". ShowSpeed later replaces the text through SetPlayBackRate,
                    // which finds this label by its control info.
                    Label m_Speed = new Label();
                    m_Speed.Content = "1x";
                    m_Speed.Width = 55;
                    m_Speed.SetValue(Label.FontFamilyProperty, m_CommonFont);
                    m_Speed.FontWeight = FontWeights.Bold;
                    m_Speed.HorizontalAlignment = HorizontalAlignment.Stretch;
                    m_Speed.HorizontalContentAlignment = HorizontalAlignment.Center;
                    m_Speed.VerticalContentAlignment = VerticalAlignment.Center;
                    m_Speed.Tag = info;
                    return m_Speed;
                case "MeasureAudioFunc":
                    // When audio playback is not supported, the current field is returned, which
                    // stays null unless a window was created earlier.
                    if (m_MainController.GetQuery().GetDataValue("IsSupportAudioPlay") == "1")
                    {
                        m_AudioWindow = new AudioWindow();
                        m_AudioWindow.SetParam(m_MainController);
                    }

                    return m_AudioWindow;
                case "MeasureGroupButtonAnalysis": //多工况按键
                    // The group control receives callbacks that create each item, name it and
                    // handle clicks. Layout groups use one column with dropping disabled, chart
                    // groups use five columns with dropping allowed, and other types keep the
                    // control's defaults. init is called after these settings are applied.
                    GroupButtonControl button = new GroupButtonControl(info.ChartMenuInfo.ChartMenuPath, CreateChartControl, GetPlugInfoName, ChartButton_Click);
                    button.m_ModuleName = "AnalysisModule";
                    button.m_NodeType = info.ChartMenuInfo.ChartMenuType;

                    if (info.ChartMenuInfo.ChartMenuType == "Layout")
                    {
                        button.COLUMN_NUM = 1;
                        button.allowDrop = false;
                    }
                    if (info.ChartMenuInfo.ChartMenuType == "Chart")
                    {
                        button.COLUMN_NUM = 5;
                        button.allowDrop = true;
                    }
                    button.init();
                    return button;
                default:
                    break;
            }

            return base.CreateToolButton(menuid, info);
        }

        /// <summary>
        /// Gives the display name of a group item: the layout node's name for Layout, or the
        /// plugin's name for Chart. It returns an empty string for an unknown ID, a missing plugin
        /// or any other type.
        /// </summary>
        private string GetPlugInfoName(string chartCmd, string nodeType)
        {
            string strName = "";
            if (nodeType == "Layout")
            {
                LayoutNode layout = GetLayoutNode(chartCmd);
                if (layout != null)
                {
                    strName = layout.Name;
                }
            }
            if (nodeType == "Chart")
            {
                if (!m_Plugs.ContainsKey(chartCmd))
                {
                    return "";
                }
                PluginMenuIDInfo menuInfo = m_Plugs[chartCmd];
                PluginInfo plugInfo = m_MainController.GetPlugInfo(menuInfo.Type, menuInfo.PlugGuid);
                if (plugInfo == null)
                {
                    return "";
                }
                strName = plugInfo.Name;
            }
            return strName;
        }

        /// <summary>
        /// Builds a drag-and-drop button for one group item. A Chart item returns null when its ID
        /// is unknown, its show type hides it, or its plugin is missing or not validated. An
        /// unknown Layout ID still gets a button, with an empty name and no image. Chart buttons
        /// carry their PluginMenuIDInfo in Tag for ChartButton_Click.
        /// </summary>
        private System.Windows.Controls.Control CreateChartControl(string chartCmd, string nodeType)
        {
            MenuButton_DragDrop ctrl = new MenuButton_DragDrop();
            string strName = "";
            ImageSource imageSource = null;
            if (nodeType == "Layout")
            {
                LayoutNode layout = GetLayoutNode(chartCmd);
                if (layout != null)
                {
                    strName = layout.Name;
                    imageSource = layout.Image;
                }
            }
            if (nodeType == "Chart")
            {
                if (!m_Plugs.ContainsKey(chartCmd))
                {
                    return null;
                }
                PluginMenuIDInfo menuInfo = m_Plugs[chartCmd];

                if (!DHControlInfo.IsPluginVisible(true, menuInfo.MenuShowType))
                {
                    return null;
                }

                PluginInfo plugInfo = m_MainController.GetPlugInfo(menuInfo.Type, menuInfo.PlugGuid);
                if (plugInfo == null ||(!plugInfo.Validated))
                {
                    return null;
                }
                strName = plugInfo.Name;
                imageSource = DHNode.LoadBitmap(2, plugInfo.Icon);
                ctrl.Tag = menuInfo;
            }

            ctrl.Content = strName;
            ctrl.MenuButtonId = chartCmd;
            ctrl.MenuButtonType = nodeType;
            ctrl.ImageSource = imageSource;

            ctrl.Style = ResourceChartMgr.m_DHMenuButtonDragDropStyle;
            // A tooltip is attached only when a DHNode exists for the command ID.
            DHNode node = GetDHNode(chartCmd);
            if (node != null)
            {
                FenbeVel.WpfUtil.SetMenuButtonToolTip(m_MainFrameControl, ctrl, node.TipType, node.TipTitle, node.TipContent);
            }

            ctrl.SetValue(TextBlock.FontFamilyProperty, m_CommonFont);
            return ctrl;
        }

        /// <summary>
        /// A Layout item loads the matching layout into the view. A Chart item adds a view: a
        /// standalone chart plugin passes only its GUID, while a project chart plugin passes the
        /// associated GUID plus the plugin GUID with the fifth argument true. Both use the
        /// manager's current IsPutChartInWindow value.
        /// </summary>
        void ChartButton_Click(object sender, MouseButtonEventArgs e)
        {
            MenuButton_DragDrop button = sender as MenuButton_DragDrop;
            if (button.MenuButtonType == "Layout")
            {
                LayoutNode layOut = GetLayoutNode(button.MenuButtonId);
                if (layOut != null)
                {
                    m_AnalysisViewControl.LoadLayOut(layOut.LayoutID);
                }
            }

            if (button.MenuButtonType == "Chart")
            {
                if (button == null || button.Tag == null)
                {
                    return;
                }
                PluginMenuIDInfo tag = (PluginMenuIDInfo)(button.Tag);
                if (tag.Type == "PluginChatType")
                {
                    m_AnalysisViewControl.m_ChatsManage.AddView(tag.PlugGuid, "", m_AnalysisViewControl.m_ChatsManage.IsPutChartInWindow, true, false, false);
                }
                else if (tag.Type == "PluginPrjChatType")
                {
                    m_AnalysisViewControl.m_ChatsManage.AddView(tag.AssicateGuid, tag.PlugGuid, m_AnalysisViewControl.m_ChatsManage.IsPutChartInWindow, true, true, false);
                }
            }
        }
        //处理工具条按钮消息：回放、计算、视图与布局按钮交给分析视图
        protected override bool OnProcessToolButton(DHControlInfo info)
        {
            // Reports whether this module handled the command. Every named case leaves it true;
            // the default branch sets it true only for a known layout or a chart plugin command.
            bool bProcess = true;
            switch (info.CmdID)
            {
                case "AnalysisStartPlaybackFunc":
                    // StartPlayBack may not put the controller into playback, so buttons, view
                    // lock and speed display change only when IsPlayback then reports true.
                    m_AnalysisViewControl.StartPlayBack();
                    if (m_MainController.IsPlayback())
                    {
                        SetStartPlayBackChecked(true);
                        SetHandCalButtonEnable(false);
                        SetAutoCalEnable(false);
                        m_MainController.ChangeLockViewStatus(true);
                        ShowSpeed();
                    }
                    break;
                case "AnalysisStopPlaybackFunc":
                    m_AnalysisViewControl.StopPlayBack();
                    break;
                case "AnalysisSlowPlaybackFunc":
                    m_AnalysisViewControl.PlayBackLow();
                    ShowSpeed();
                    break;
                case "AnalysisStepPlaybackFunc":
                    m_AnalysisViewControl.PlayBackHigh();
                    ShowSpeed();
                    break;
                case "AnalysisHandCalFunc":
                    m_AnalysisViewControl.ClickHandCalc();
                    break;
                case "AnalysisAutoCalFunc":
                    m_AnalysisViewControl.ClickAutoCalc();
                    // The view is locked only when auto calculation ended up switched on and a run
                    // is active. Otherwise it is unlocked.
                    m_MainController.ChangeLockViewStatus(m_AnalysisParam.IsAutoCalc && m_Project.GetActiveIRun() != null);
                    break;
                case "MeasureTagFunc":
                    AddRemarkEvent();
                    // The refresh runs after the modal window closes, so any new remark appears.
                    // It is skipped without an active run because RefreshEvent reads the run
                    // directly.
                    if (m_Project.GetActiveIRun() != null)
                    {
                        RefreshEvent();
                    }
                    break;
                case "DelAllChatFunc":
                    m_AnalysisViewControl.RemoveAllControl();
                    break;
                case "DelChatFunc":
                    m_AnalysisViewControl.m_ChatsManage.RemoveActiveChart();
                    break;
                case "ChatHorizFunc":
                    // CheckIsNeedMemorizeInfo is called on the chart manager before tiling, and
                    // the vertical case uses the same order.
                    m_AnalysisViewControl.m_ChatsManage.CheckIsNeedMemorizeInfo();
                    m_AnalysisViewControl.m_ChatsManage.Horizontal();
                    break;
                case "ChatVertFunc":
                    m_AnalysisViewControl.m_ChatsManage.CheckIsNeedMemorizeInfo();
                    m_AnalysisViewControl.m_ChatsManage.Vertical();
                    break;
                case "MultiScreenFunc":
                    // Flips the flag passed to AddView for charts added later.
                    // OnUpdateToolButtonStatus mirrors it in the multi-screen button's selected
                    // state.
                    m_AnalysisViewControl.m_ChatsManage.IsPutChartInWindow = !m_AnalysisViewControl.m_ChatsManage.IsPutChartInWindow;
                    break;
                case "AnalysisExportTestFunc":
                    ExportTestWindow exportWindow = new ExportTestWindow();
                    exportWindow.SetParam(m_MainController);
                    exportWindow.ShowDialog();
                    break;
                default:
                    bProcess = false;
                    // Layout buttons are handled only when a layout node exists for the ID, and
                    // the button is marked selected before the layout loads.
                    if (info.IsLayoutButton)
                    {
                        LayoutNode node = GetLayoutNode(info.CmdID);
                        if (node != null)
                        {
                            bProcess = true;
                            info.IsSelected = true;
                            m_AnalysisViewControl.LoadLayOut(node.LayoutID);
                        }
                    }
                    else if (IsPlugType("PluginChatType", info))
                    {
                        bProcess = true;
                        PluginMenuIDInfo pi = m_Plugs[info.CmdID];
                        m_AnalysisViewControl.m_ChatsManage.AddView(pi.PlugGuid, "", m_AnalysisViewControl.m_ChatsManage.IsPutChartInWindow, true, false, false);
                    }
                    else if (IsPlugType("PluginPrjChatType", info))
                    {
                        bProcess = true;
                        PluginMenuIDInfo pi = m_Plugs[info.CmdID];
                        m_AnalysisViewControl.m_ChatsManage.AddView(pi.AssicateGuid, pi.PlugGuid, m_AnalysisViewControl.m_ChatsManage.IsPutChartInWindow, true, true, false);
                    }
                    break;
            }
            return bProcess;
        }

        /// <summary>
        /// Recomputes visibility and selection for one tool button. The stop, slow, step and rate
        /// controls are shown only while the controller reports playback and are collapsed
        /// otherwise.
        /// </summary>
        protected override void OnUpdateToolButtonStatus(DHControlInfo info)
        {
            switch (info.CmdID)
            {
                case "MultiScreenFunc":
                    MenuButton button;
                    FindMenuButton("MultiScreenFunc", out button);
                    if (button != null)
                    {
                        // Shown when more than one screen is attached, or always when the
                        // MultiScreen setting forces it. Its selected state follows
                        // IsPutChartInWindow.
                        button.Visibility = System.Windows.Forms.Screen.AllScreens.Length > 1 ? Visibility.Visible : Visibility.Collapsed;
                        if (m_bShowMultiScreenButton)
                        {
                            button.Visibility = Visibility.Visible;
                        }

                        SetToolButtonSelStatus(button, m_AnalysisViewControl.m_ChatsManage.IsPutChartInWindow);
                    }
                    break;

                case "MultiScreenLayOutMgrFunc":
                    MenuButton layoutButton;
                    FindMenuButton("MultiScreenLayOutMgrFunc", out layoutButton);
                    if (layoutButton != null)
                    {
                        layoutButton.Visibility = System.Windows.Forms.Screen.AllScreens.Length > 1 ? Visibility.Visible : Visibility.Collapsed;
                        layoutButton.Visibility = Visibility.Collapsed;
                    }
                    break;
                case "AnalysisStopPlaybackFunc":
                    MenuButton stopbtn;
                    FindMenuButton("AnalysisStopPlaybackFunc", out stopbtn);
                    stopbtn.Visibility = m_MainController.IsPlayback() ? Visibility.Visible : Visibility.Collapsed;
                    break;
                case "AnalysisSlowPlaybackFunc":
                    MenuButton playbackSlow;
                    FindMenuButton("AnalysisSlowPlaybackFunc", out playbackSlow);
                    playbackSlow.Visibility = m_MainController.IsPlayback() ? Visibility.Visible : Visibility.Collapsed;
                    break;
                case "AnalysisRatePlaybackFunc":
                    Label rateLabel = info.ToolBarControl as Label;
                    rateLabel.Visibility = m_MainController.IsPlayback() ? Visibility.Visible : Visibility.Collapsed;
                    break;
                case "AnalysisStepPlaybackFunc":
                    MenuButton stepBtn;
                    FindMenuButton("AnalysisStepPlaybackFunc", out stepBtn);
                    stepBtn.Visibility = m_MainController.IsPlayback() ? Visibility.Visible : Visibility.Collapsed;
                    break;
                case "AnalysisHandCalFunc":
                    SetHandCalButtonContent();
                    break;
                case "AnalysisAutoCalFunc":
                    // Selected state mirrors the current IsAutoCalc value, so it stays correct
                    // after the view toggles auto calculation.
                    if (m_AnalysisParam.IsAutoCalc)
                    {
                        SetToolButtonSelStatus(info.ToolBarControl, true);
                    }
                    else
                    {
                        SetToolButtonSelStatus(info.ToolBarControl, false);
                    }
                    break;
                case "AnalysisExportTestFunc":
                    MenuButton exportButton;
                    FindMenuButton("AnalysisExportTestFunc", out exportButton);
                    if (exportButton == null)
                    {
                        return;
                    }
                    int nVendor = 0, nModel = 0;
                    m_MainController.GetDefaultInstrumentInfo(out nVendor, out nModel);
                    // The export button is shown only when the default instrument's vendor code
                    // equals 153; any other code collapses it.
                    if(nVendor!=153)
                    {
                        exportButton.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        exportButton.Visibility = Visibility.Visible;
                    }
                    break;
                default:
                    {
                        // A layout button is selected only when its layout is the view's current
                        // one. An ID with no layout node deselects the button.
                        if (info.IsLayoutButton && (m_AnalysisViewControl != null))
                        {
                            LayoutNode node = GetLayoutNode(info.CmdID);
                            if (node == null)
                            {
                                SetToolButtonSelStatus(info.ToolBarControl, false);
                                return;
                            }
                            string layoutID = m_AnalysisViewControl.m_ChatLayOut.GetCurrentLayout();
                            if (node.LayoutID == layoutID)
                            {
                                SetToolButtonSelStatus(info.ToolBarControl, true);
                            }
                            else
                            {
                                SetToolButtonSelStatus(info.ToolBarControl, false);
                            }
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// The base class gets the command first, and this module answers only when the base
        /// returns false. Each query needs the view and returns its result in obj, while obj2 keeps
        /// whatever the base call assigned.
        /// </summary>
        public override bool Process(string cmdID, object param, out object obj, out object obj2)
        {
            obj = null;
            bool bRet = false;
            bRet = base.Process(cmdID, param, out obj, out obj2);
            if (bRet)
            {
                return true;
            }

            switch (cmdID)
            {
                case "QueryDataPreview":
                    {
                        if (m_AnalysisViewControl != null)
                        {
                            bRet = true;
                            obj = m_AnalysisViewControl.GetDataPreview();
                        }
                        break;
                    }
                case "QueryActiveCommonControl":
                    {
                        if (null != m_AnalysisViewControl)
                        {
                            bRet = true;
                            obj = m_AnalysisViewControl.m_ChatsManage.GetActiveViewPanel();
                        }
                        break;
                    }
                case "QueryNewCommonControl":
                    {
                        if (null != m_AnalysisViewControl)
                        {
                            bRet = true;
                            obj = m_AnalysisViewControl.m_ChatsManage.CreateTmpRecordViewPannel();
                        }
                        break;
                    }
                case "GetPrintBitmap":
                    {
                        if (null != m_AnalysisViewControl)
                        {
                            // The print bitmap needs a System.Drawing.Size parameter. Any other
                            // parameter leaves the command unhandled and obj null.
                            if (param is System.Drawing.Size)
                            {
                                bRet = true;
                                System.Drawing.Size s = (System.Drawing.Size)param;
                                obj = m_AnalysisViewControl.m_ChatsManage.EventGetPrintBitmap(s.Width, s.Height);
                            }
                        }
                        break;
                    }
                case "QueryAutoCal":
                    {
                        // Toggles auto calculation through the view and locks the view when it is
                        // now on. It returns the new IsAutoCalc value boxed in obj. It needs a
                        // view, a project and an active run, otherwise the command is unhandled.
                        if (m_AnalysisViewControl != null && null != m_Project && m_Project.GetActiveIRun() != null)
                        {
                            bRet = true;
                            m_AnalysisViewControl.ClickAutoCalc();
                            if (m_AnalysisParam.IsAutoCalc && m_Project.GetActiveIRun() != null)
                            {
                                m_MainController.ChangeLockViewStatus(true);
                            }
                            obj = m_AnalysisParam.IsAutoCalc;
                        }
                        break;
                    }
            }

            return bRet;
        }

        /// <summary>
        /// Called each time the run-info list box is created, so each new list box gets its own
        /// double-click handler.
        /// </summary>
        private void SetDoubleClick()
        {
            if (m_AnalysisListBox != null)
            {
                m_AnalysisListBox.MouseDoubleClick += new MouseButtonEventHandler(m_AnalysisListBox_m_EventDoubleClick);
            }
        }
        /// <summary>
        /// Only remark rows move the preview. The event time is its sample position divided by its
        /// sample rate; for example, position 48000 at rate 16000 gives 3.0. A time outside the
        /// window re-centres the window on it at the same width, otherwise only the marker moves. A
        /// time or window width of zero or less changes nothing.
        /// </summary>
        void m_AnalysisListBox_m_EventDoubleClick(object sender, MouseButtonEventArgs e)
        {
            EventsInfo sampleEvent = m_AnalysisListBox.SelectedItem as EventsInfo;
            if (sampleEvent == null)
            {
                return;
            }
            if (m_AnalysisViewControl == null)
            {
                return;
            }

            PreviewControl.DataPreview dataPreview = m_AnalysisViewControl.GetDataPreview();
            DateTime m_etStartTime = sampleEvent.SampleEvent.m_DateTime;

            IRun iRun = m_Project.GetActiveIRun();
            if (iRun == null)
            {
                return;
            }
            List<SampleEvent> list = iRun.GetEventCollect().GetSampleEvent();
            if (list == null)
            {
                return;
            }

            if (sampleEvent.EventType != (int)TheEventType.ET_Remarks)
            {
                return;
            }
            float horizontalPos = sampleEvent.SampleEvent.m_nEventPos / sampleEvent.SampleEvent.m_fltSampleFreq;

            //判断是不是在当前显示区域内
            PreviewInfo info = dataPreview.GetTimeArea();

            // Width of the visible window, kept when re-centring; for a 0 to 2 window it is 2.
            double nRange = info.EndTime - info.StartTime;
            if (horizontalPos > 0 && nRange > 0)
            {
                if (horizontalPos > info.EndTime || horizontalPos < info.StartTime)
                {
                    PreviewInfo tempinfo = new PreviewInfo();
                    // The instant index carries over from the current area so only the time span
                    // and marker change.
                    tempinfo.InstantIndex = info.InstantIndex;
                    tempinfo.YellowLinePos = horizontalPos;
                    // Centres the old width on the event: a width of 2 around time 3.0 gives a
                    // window from 2.0 to 4.0 with the marker at 3.0.
                    tempinfo.StartTime = horizontalPos - nRange / 2;
                    tempinfo.EndTime = horizontalPos + nRange / 2;
                    dataPreview.SetTimeArea(tempinfo);
                }
                else
                {
                    // The event is already visible, so only the marker line moves and the window
                    // stays put.
                    dataPreview.SetYellowLinePos(horizontalPos);
                }
            }


        }
    }
}
