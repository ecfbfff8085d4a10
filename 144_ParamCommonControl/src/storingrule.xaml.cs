/*
 * Edits the storage rule of an acquisition setup in a WPF control: the storage type, start and
 * stop trigger conditions, delay and multi-trigger options, sampling frequency and, when grouping
 * is on, the team these settings apply to. SetSearchInstrument supplies the controller, hardware
 * control and channel manager, and InitUI then rebuilds the view. InitUI is called from there or
 * from Loaded. Init copies every setting from the channel manager into the controls, and
 * ChangeControlStatus decides which options are offered. User edits are written back to the
 * channel manager, and when IParamView.ModifyParam reports a change, Init runs again so the
 * offered options follow the new state. While Init sets control values, DelEvent removes the
 * handlers and AddEvent restores them afterwards, so loading the view does not come back as edits.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Channel;
using Algorithm;
using Common;
using ObdeVio;
using FenbeVel;

#endregion

namespace ParamCommonControl
{
    public partial class StoringRule : UserControl, IDisposable
    {
        /// <summary>
        /// The four trigger part views are created here, before any controller exists; they receive
        /// it later through SetFourPartViewParam. m_Teams is bound to cmbGroup once here and
        /// afterwards is only cleared and refilled, so the combo keeps the same item source.
        /// </summary>
        public StoringRule()
        {
            this.InitializeComponent();
            m_PathSetup.AutoFile += m_PathSetup_AutoFile;
            InitFourPartView();
            leftTreeView.TreeViewSelectedItemChanged += directoryTreeView_SelectedItemChanged;
            DataContext = this;
            m_Teams = new ObservableCollection <StoreRule.WpfTeam>();
            cmbGroup.ItemsSource = m_Teams;
            Loaded += Storing_Loaded;
        }

        /// <summary>
        /// Reloads every control from the channel manager when the path setup raises AutoFile.
        /// </summary>
        private void m_PathSetup_AutoFile()
        {
            Init();
        }

        /// <summary>
        /// Shows the directory tree as a 250-pixel column with a 5-pixel column beside it, or sets
        /// both to zero width so the remaining columns take the space.
        /// </summary>
        public void SetLeftTreeVisible(bool isVisible)
        {
            leftColumn.Width = isVisible ? new GridLength(250, GridUnitType.Pixel) : 
                                new GridLength(0, GridUnitType.Pixel);
            middleColumn.Width = isVisible ? new GridLength(5, GridUnitType.Pixel) : 
                                 new GridLength(0, GridUnitType.Pixel);
        }

        public void SetProjectPathVisible(bool isVisible)
        {
            m_PathSetup.SetPathSetVisible(isVisible);
        }

        /// <summary>
        /// Teardown mirrors setup: it releases the control handlers, the part views (their events
        /// are unhooked before disposal), the path setup and its AutoFile handler, the tree handler
        /// and the rule lock subscription on the controller.
        /// </summary>
        public void Dispose()
        {
            DelEvent();
            DisposeFourPartView();
            m_PathSetup.AutoFile -= m_PathSetup_AutoFile;
            m_PathSetup.Dispose();
            leftTreeView.TreeViewSelectedItemChanged -= directoryTreeView_SelectedItemChanged;
            UnRegisterRuleLock();
        }
		#region 实现接口

        //设置采集仪器
		public void SetSearchInstrument(IMainController mainController, IHardWareCtrl hardware, AnalysisTime timeanalysis)
		{
            // Order matters here. m_MainController is set before RegisterRuleLock and the part
            // views' SetParam need it. The frequency panels and the capability flags are prepared
            // before InitUI, because ChangeControlStatus reads those flags.
            m_AnalysisTime = timeanalysis;
		    // All storage settings in this control are read from and written to this online group
		    // channel manager.
		    m_InstrumentManage = mainController.GetOnLineGroupChannelManage();
            m_HardWareCtrl = hardware;
            m_MainController = mainController;
		    m_ProjectRunParam = mainController.GetProjectRunParam();
		    m_PathSetup.SetParam(mainController);
            RegisterRuleLock();
		    leftTreeView.SetParam(m_ProjectRunParam,mainController.GetExportParam());
            leftTreeView.SetFileShowTreeView(m_ProjectRunParam.CreateProjectDir);
            SetFourPartViewParam();
            InitFreqStackPanel();
            InitMultiMachineFreqPanel();
            InitHardWareCfg();
		    SetDisplayByCondition();
            // If the control is already loaded, Loaded will not fire for this setup, so the view
            // is built here; otherwise Storing_Loaded builds it. Either way, InitUI runs after
            // both load and setup.
            if (IsLoaded)
            {
                InitUI();
            }
        }

        /// <summary>
        /// The start-store label depends on snapshot support: text 31230 when it is supported, text
        /// 521 otherwise. The all-trigger-channel checkbox is collapsed in both cases.
        /// </summary>
        private void SetDisplayByCondition()
        {
            if (m_MainController.IsSupportSnapShot())
            {
                this.tbStartStore.Text = MultiLanguage.GetText(31230);
            }
            else
            {
                this.tbStartStore.Text = MultiLanguage.GetText(521);
            }


            cbAllTrigChn.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 初始化硬件能力
        /// </summary>
        private void InitHardWareCfg()
        {
            // Each capability flag comes from a query value. "1" sets it true and any other
            // integer sets it false. An empty or non-numeric value leaves the field at its
            // previous value, which starts as true for m_IsSupportMultiFunction and false for the
            // others.
            string value = m_MainController.GetQuery().GetDataValue("ZENNERIXUser");
            int outValue;

            if (!string.IsNullOrEmpty(value))
            {
                if (int.TryParse(value, out outValue))
                {
                    m_IsZENNERIXUser = (outValue == 1);
                }
            }

            value = m_MainController.GetQuery().GetDataValue("IsSupportMultiFunction");
            if (!string.IsNullOrEmpty(value))
            {
                if (int.TryParse(value, out outValue))
                {
                    m_IsSupportMultiFunction = (outValue == 1);
                }
            }

            value = m_MainController.GetQuery().GetDataValue("IsSupportSound");
            if (!string.IsNullOrEmpty(value))
            {
                if (int.TryParse(value, out outValue))
                {
                    m_IsSupportSound = (outValue == 1);
                }
            }

            value = m_MainController.GetQuery().GetDataValue("IsSingleExtraTrig");
            if (!string.IsNullOrEmpty(value))
            {
                if (int.TryParse(value, out outValue))
                {
                    m_IsSingleExtraTrig = (outValue == 1);
                }
            }

            value = m_MainController.GetQuery().GetDataValue("IsSupportTTLTrig");
            if (!string.IsNullOrEmpty(value))
            {
                if (int.TryParse(value, out outValue))
                {
                    m_IsSupportTTLTrig = (outValue == 1);
                }
            }

            value = m_MainController.GetQuery().GetDataValue("IsSupportRenneliaTrig");
            if (!string.IsNullOrEmpty(value))
            {
                if (int.TryParse(value, out outValue))
                {
                    m_IsSupportRenneliaTrig = (outValue == 1);
                }
            }
        }


        /// <summary>
        ///锁定状态
        /// </summary>
        private void RegisterRuleLock()
        {
            // Unsubscribing first means a second SetSearchInstrument call does not attach the
            // handler twice to the same controller. Removing a handler that is not attached has no
            // effect.
            UnRegisterRuleLock();
            m_MainController.RuleLock += StoreRuleLockChange;
        }

        private void UnRegisterRuleLock()
        {
            m_MainController.RuleLock -= StoreRuleLockChange;
        }

        /// <summary>
        /// A lock change only re-runs SetIsCanModifyParam, which reads the lock state again from
        /// the controller.
        /// </summary>
        private void StoreRuleLockChange(bool isLock)
        {
            SetIsCanModifyParam();
        }

        #endregion

        private void Storing_Loaded(object sender, RoutedEventArgs e)
        {
            InitUI();
        }

        public void InitUI()
        {
            // Loaded can fire each time the control is re-attached, so the whole view is rebuilt
            // from stored parameters each time. Until SetSearchInstrument supplies a controller
            // there is nothing to show; it builds the view itself once the control is loaded.
            if (m_MainController == null)
            {
                return;
            }
            // InitGroup fills and selects cmbGroup before Init, so that GetCurrentTeamId inside
            // Init already sees the selected team. Permissions are applied last, after the
            // controls hold their values.
            m_PathSetup.Refresh();
            InitGroup();
            m_MultiFreqAnalogSetupHelper.InitUI();
            Init();
            SetIsCanModifyParam();
        }

        private void SetIsCanModifyParam()
        {
            if (m_MainController == null)
            {
                return;
            }
            // Editing is allowed only when all three hold: the rule is not locked, the controller
            // allows modification, and the current user may modify parameters. For example, a
            // locked rule disables the frequency, store type and trigger areas even for a user
            // with modify rights.
            bool isLock = m_MainController.IsRuleLock();
            bool isCSCanModify = m_MainController.IsCSCanModifyParam();
            bool isCanModifyParam = DHUserMgr.Instance.IsCanModifyParam;
            bool isCanModify = false;
            if (isLock == false)
            {
                if (isCSCanModify)
                {
                    if (isCanModifyParam)
                    {
                        isCanModify = true;
                    }
                }
            }
            freqUC.IsEnabled = storeTypePannel.IsEnabled = gTriggerRecord.IsEnabled = isCanModify;
        }

        #region 多机

        private void InitGroup()
        {
            // SelectionChanged is detached while the list is cleared and refilled, so those
            // changes do not run Init or overwrite the shared team name.
            cmbGroup.SelectionChanged -= cmbGroup_SelectionChanged;
            m_Teams.Clear();
            Dictionary<int, List<ChannelGroup>> info = m_MainController.GetOnLineGroupChannelManage().GetTeamInfo();
            // With no team information, the combo is left empty and the method ends here.
            if (info == null || info.Count == 0)
            {
                return;
            }
            string preName = MultiLanguage.GetText(7308);

            // Team display names come from the hardware's map entries, matched by team id. A null
            // list is treated as empty.
            List<MapTeam> mapInfo = m_HardWareCtrl.GetMapTeamID();
            if (mapInfo == null)
            {
                mapInfo = new List<MapTeam>();
            }

            StoreRule.WpfTeam seleteTeam = null;
            foreach (int key in info.Keys)
            {
                // Teams without any channel groups are not offered.
                if (info[key].Count == 0)
                {
                    continue;
                }
                string name = "";
                foreach (var team in mapInfo)
                {
                    if (key == team.m_TeamID)
                    {
                        name = team.m_TeamName;
                        break;
                    }
                }
                if (string.IsNullOrEmpty(name))
                {
                    // A team with no mapped name gets prefix text 7308 followed by a one-based
                    // number: key 0 becomes the prefix plus "1", and key 2 becomes the prefix plus
                    // "3".
                    name = preName + (key + 1 );
                }
                var wpfTeam = new StoreRule.WpfTeam(name, key);
                m_Teams.Add(wpfTeam);
                // The team whose name equals the name stored in MultiMachineModel is reselected,
                // so the choice survives rebuilds. If several teams share that name, the last one
                // in key order wins.
                if (name == MultiMachineModel.Instane.TeamName)
                {
                    seleteTeam = wpfTeam;
                }
            }
            if (m_Teams.Count > 0)
            {
                // When no stored name matches, the first team is chosen and its name is stored, so
                // later rebuilds pick the same team.
                if (seleteTeam == null)
                {
                    seleteTeam = m_Teams[0];
                    MultiMachineModel.Instane.TeamName = seleteTeam.Name;
                }
                cmbGroup.SelectedItem = seleteTeam;
            }
            cmbGroup.SelectionChanged += cmbGroup_SelectionChanged;
        }

        //获得当前组Id
        private bool GetCurrentTeamIdDelete(out int teamId)
        {
            // This is the bool form of GetCurrentTeamId, handed to AnalogSetupHelper as its
            // delegate. It yields true with the selected team's id only when a team is selected
            // and grouping is on; otherwise it yields false with id 0.
            if (cmbGroup.SelectedItem == null)
            {
                teamId = 0;
                return false;
            }
            if (m_HardWareCtrl.IsUseGrouping()==true)
            {
                teamId = GetCurrentTeamId();
                return true;
            }
            teamId = 0;
            return false;
        }

        /// <summary>
        /// Whenever nothing is selected or grouping is off, team id 0 is used, so settings without
        /// grouping are read and written under team 0.
        /// </summary>
        private int GetCurrentTeamId()
        {
            if (cmbGroup.SelectedItem == null)
            {
                return 0;
            }
            if (m_HardWareCtrl.IsUseGrouping() == true)
            {
                StoreRule.WpfTeam team = cmbGroup.SelectedItem as StoreRule.WpfTeam;
                return team.TeamId;
            }
            return 0;
        }

        #endregion

        #region 初始化

        private void Init()
        {
            // Handlers are detached first because the SelectedIndex, SelectedItem, IsSelected and
            // IsChecked assignments below raise selection and check events. Those handlers would
            // write the values back and call UpdateSampleParam, which calls Init again.
            DelEvent();
            int id = GetCurrentTeamId();
            // cbSaveType is selected by position, so a store type number is also an item index in
            // that combo.
            cbSaveType.SelectedIndex = m_InstrumentManage.GetStoreType();
            cbAutoSave.IsChecked = m_InstrumentManage.IsAutoStore();
            // Each cmbStart item carries its start-type code in TabIndex, and the item matching
            // the current team's start type is selected. If no code matches, the previous
            // selection stays.
            foreach (ComboBoxItem item in cmbStart.Items)
            {
                if (item.TabIndex == m_InstrumentManage.GetStartStoreType(id))
                {
                    cmbStart.SelectedItem = item;
                    break;
                }
            }
            int stopStroeType = m_InstrumentManage.GetStopStoreType();
            // The stop condition is matched by TabIndex as well and marked through IsSelected.
            // Unlike the start condition, it is not per team.
            foreach (ComboBoxItem item in cmbStop.Items)
            {
                if (item.TabIndex == stopStroeType)
                {
                    item.IsSelected = true;
                }
            }

            cbTrigDataTimerSave.IsChecked = m_InstrumentManage.m_SoftSampleParam.m_StopStoreParam.m_bNewRun;
            cbKeepSample.IsChecked = m_MainController.GetSystemParam().IsAllowContinueSample;


            ValrolorTrigCondition valrolorTrigCondition = m_InstrumentManage.GetValrolorTrigCondition();
            cbIsJump.IsChecked = valrolorTrigCondition.m_bJump;
            txtJumpCount.Text = valrolorTrigCondition.m_JumpCount.ToString();

            cbTrigOutput.SelectedIndex = m_InstrumentManage.GetOutHigh() ? 1 : 0;
            ckUseTTL.IsChecked = m_InstrumentManage.IsUseTrig();
            cbAllTrigChn.IsChecked = m_MainController.GetOnLineGroupChannelManage().GetSampleParam().m_bCheckAllTrigChn;

            // Visibility is decided before CheckComboBoxSelectItem because that check clears any
            // start or stop selection whose item ChangeControlStatus has just collapsed. For
            // example, after a store type switch, a start condition that is now hidden shows as no
            // selection.
            ChangeControlStatus();
            RefreshFourPartView();
            CheckComboBoxSelectItem(cmbStart); //检验启动触发条件是否被当前的存储方式屏蔽
            CheckComboBoxSelectItem(cmbStop);
            // Handlers are reattached only after all assignments above, so none of those
            // assignments reached them.
            AddEvent();
        }

        /// <summary>
        /// Only ComboBoxItem selections are checked. Clearing a selection here does not write
        /// anything back: Init calls this while handlers are detached, and the start and stop
        /// handlers return on a null item anyway.
        /// </summary>
        private static void CheckComboBoxSelectItem(ComboBox cmb)
        {
            if (cmb.SelectedItem == null)
            {
                return;
            }
            if (cmb.SelectedItem is ComboBoxItem)
            {
                ComboBoxItem cmbItem = cmb.SelectedItem as ComboBoxItem;
                if (cmbItem.Visibility == Visibility.Collapsed)
                {
                  cmb.SelectedItem = null;
                }
            }
        }

        private void InitTrigDataTimerSaveStatus()
        {
            // The checkbox is shown only when runs are created automatically, continuous sampling
            // is active and m_SoftSampleParam.IsAllShowTrigNewRun() is true; otherwise it is
            // collapsed.
            Visibility visible = Visibility.Collapsed;
            if (m_ProjectRunParam.IsAutoCreateRun && m_MainController.GetOnLineGroupChannelManage().IsContinueSample() && m_InstrumentManage.m_SoftSampleParam.IsAllShowTrigNewRun())
            {
                visible = Visibility.Visible;
            }
            cbTrigDataTimerSave.Visibility = visible;
        }

        /// <summary>
        /// 检验设置Grid是否要显示
        /// </summary>
        private void CheckStoreSettingPanel()
        {
            // The storage settings block and its title are shown if the store type panel is
            // visible or if any child of m_SaveParamPanel is visible. When all of these are
            // collapsed, the empty block is hidden too.
            Visibility visible = Visibility.Collapsed;
            if (storeTypePannel.Visibility == Visibility.Visible)
            {
                visible = Visibility.Visible;
            }
            else
            {
                foreach (FrameworkElement element in m_SaveParamPanel.Children)
                {
                    if (element.Visibility == Visibility.Visible)
                    {
                        visible = Visibility.Visible;
                        break;
                    }
                }
            }
            tbStoreSetting.Visibility = m_StoreSettingPanel.Visibility = visible;
        }

        /// <summary>
        /// 初始化界面状态
        /// </summary>
        private void ChangeControlStatus()
        {
            // Decides which store types, start conditions and stop conditions are offered, from
            // the hardware, the capability flags and the current store type. This method changes
            // only visibility, not values.
            int teamId = GetCurrentTeamId();
            bool isSnapShot = m_MainController.IsSupportSnapShot(); //魔钟
            cbAutoSave.Visibility = isSnapShot ? Visibility.Collapsed : Visibility.Visible;
            valrolorTrigSetGrid.Visibility = isSnapShot ? Visibility.Visible : Visibility.Collapsed;
            cbSaveSourceData.Visibility = (m_InstrumentManage.GetStoreType() == 0) ? Visibility.Visible : Visibility.Collapsed;
            cbSaveSourceData.Visibility = Visibility.Collapsed;//取消勾选
            gTTLTrigger.Visibility = Visibility.Collapsed;
            // TTL trigger settings appear only for store type 0 on hardware with TTL support.
            // isShowTTLTrigger also widens the trigger area and the start list further down.
            bool isShowTTLTrigger = (m_IsSupportTTLTrig && m_InstrumentManage.GetStoreType() == 0);

            if (isShowTTLTrigger)
            {
                gTTLTrigger.Visibility = Visibility.Visible;
            }
            cbKeepSample.Visibility = m_MainController.GetIProject().IsAllowKeepSample() ? Visibility.Visible : Visibility.Collapsed;
            InitTrigDataTimerSaveStatus();

            // CheckStoreSettingPanel runs here so the storage block is correct even when an early
            // return below ends the method. It runs again at the end because the snapshot branch
            // collapses storeTypePannel.
            storeTypePannel.Visibility = Visibility.Visible;
            CheckStoreSettingPanel();
            // The team selector appears only when grouping is on and store type 1 is active.
            bool isShowMultiMachine = m_HardWareCtrl.IsUseGrouping() && m_InstrumentManage.GetStoreType() == 1; 
            m_GroupGrid.Visibility = isShowMultiMachine ? Visibility.Visible : Visibility.Collapsed;

            // Every store type item starts collapsed; the branches below show only the ones the
            // current setup allows.
            cbiSerialSave.Visibility = Visibility.Collapsed;
            cbiTriggerSave.Visibility = Visibility.Collapsed;
            cbiValrolorSave.Visibility = Visibility.Collapsed;
            cbiIOSave.Visibility = Visibility.Collapsed;
            cbiSoundSave.Visibility = Visibility.Collapsed;
            cbiRenneliaSave.Visibility = Visibility.Collapsed;
            cbiSignalSignal.Visibility = Visibility.Collapsed;


            // With multiple hardware managers, or with grouping on a single one, and no instant
            // sampling allowed for groups, only cbiSerialSave (type 0) is offered and the trigger
            // area is hidden. The method then ends here, skipping the start and stop lists.
            if (m_MainController.IsMultiHardWareManage())
            {
                if (m_MainController.IsUseGroupAllowInstantSample() == false)
                {
                    gTriggerRecord.Visibility = Visibility.Collapsed;
                    cbiSerialSave.Visibility = Visibility.Visible;
                    return;
                }
            }
            else
            {
                if (m_HardWareCtrl.IsUseGrouping() && m_MainController.IsUseGroupAllowInstantSample() == false)  //多台锁相允许截取
                {
                    gTriggerRecord.Visibility = Visibility.Collapsed;
                    cbiSerialSave.Visibility = Visibility.Visible;
                    return;
                }
            }

            // With grouping and instant sampling allowed, only types 0 and 1 are offered.
            if (m_HardWareCtrl.IsUseGrouping() && m_MainController.IsUseGroupAllowInstantSample()) //多台锁相允许截取
            {
                cbiSerialSave.Visibility = Visibility.Visible;
                cbiTriggerSave.Visibility = Visibility.Visible;
            }
            else
            {
                if (m_MainController.IsSupportSnapShot()) //魔钟
                {
                    // With snapshot support, only type 2 is offered and the store type panel
                    // itself is hidden.
                    cbiValrolorSave.Visibility = Visibility.Visible;
                    storeTypePannel.Visibility = Visibility.Collapsed;
                }
                else //正常情况
                {
                    // Type 0 requires continuous sampling on the hardware. Type 7 is added only
                    // for a single hardware manager without grouping and without high-speed
                    // sampling.
                    if (m_HardWareCtrl.IsExistContinueSample())
                    {
                        cbiSerialSave.Visibility = Visibility.Visible;
                        if (m_MainController.IsMultiHardWareManage() == false)
                        {
                            if (m_HardWareCtrl.IsUseGrouping() == false)
                            {
                                if (m_HardWareCtrl.IsHighSpeedSample() == false)
                                {
                                    cbiSignalSignal.Visibility = Visibility.Visible;
                                }
                            }
                        }
                    }
                    // Trigger, IO, sound and rennelia storage are hidden when the ZENNERIX flag is set
                    // or the high sample frequency is in use.
                    if (!m_IsZENNERIXUser && !m_MainController.GetOnLineGroupChannelManage().GetSampleParam().m_IsUseHighSampleFreq)
                    {
                        // Within this gate, type 1 is offered unless instrument type 63 is
                        // defined. Type 3 is offered only when IO channels exist, and types 4 and
                        // 6 follow the sound and rennelia flags.
                        if (m_MainController.IsExistDefInstrumentType(63) == false)
                        {
                            cbiTriggerSave.Visibility = Visibility.Visible;
                        }

                        if (m_InstrumentManage.IsExistIOChn())
                        {
                            cbiIOSave.Visibility = Visibility.Visible;
                        }

                        if (m_IsSupportSound)
                        {
                            cbiSoundSave.Visibility = Visibility.Visible;
                        }

                        if (m_IsSupportRenneliaTrig)
                        {
                            cbiRenneliaSave.Visibility = Visibility.Visible;
                        }
                    }
                }
            }

            // The trigger area is shown for store types 1, 2, 3, 4 and 7, for type 0 when the high
            // sample frequency is in use, and whenever the TTL trigger applies. Type 0 at normal
            // frequency and type 6 leave it hidden.
            gTriggerRecord.Visibility = Visibility.Collapsed;
            int storeType = m_InstrumentManage.GetStoreType();
            if (storeType == 3 || 
                storeType == 1 || 
                storeType == 4 || 
                storeType == 2 || 
                storeType == 7 || 
                (storeType == 0 && m_MainController.GetOnLineGroupChannelManage().
                GetSampleParam().m_IsUseHighSampleFreq) || isShowTTLTrigger)
            {
                gTriggerRecord.Visibility = Visibility.Visible;
            }
            // The start condition list is offered only for types 1, 4 and 7, or with TTL.
            cmbStart.Visibility = Visibility.Collapsed;
            if (storeType == 1 
                || storeType == 4 
                || storeType == 7
				|| isShowTTLTrigger)
            {
                cmbStart.Visibility = Visibility.Visible;
            }

            // Example: store type 1 without grouping or TTL reaches the last branch below. Signal
            // is always shown there, external trigger only if the hardware has it, multi-function
            // by flag, hand unless the hardware is in offline sample state, and time unless
            // high-speed sampling is on or continuous sampling is absent.
            cbiHand.Visibility = Visibility.Collapsed;
            cbiSignal.Visibility = Visibility.Collapsed;
            cbiTime.Visibility = Visibility.Collapsed;
            cbiExtraTrig.Visibility = Visibility.Collapsed;
            cbiSource.Visibility = Visibility.Collapsed;
            cbiMultiFunction.Visibility = Visibility.Collapsed;

            // Below, TTL and types 4 and 7 each offer only the signal start condition, and
            // grouping adds the external trigger; every other case goes through the full hardware
            // checks.
            bool isValrolor = storeType == 4;
            bool isFb = storeType == 7;
             
            if (isShowTTLTrigger)
            {
                cbiSignal.Visibility = Visibility.Visible;
            }
            else if (m_HardWareCtrl.IsUseGrouping())
            {
                cbiSignal.Visibility = Visibility.Visible;
                cbiExtraTrig.Visibility = Visibility.Visible;
            }
            else if (isValrolor)
            {
                cbiSignal.Visibility = Visibility.Visible;
            }
            else if (isFb)
            {
                cbiSignal.Visibility = Visibility.Visible;
            }
            else
            {
                cbiSignal.Visibility = Visibility.Visible;
                cbiExtraTrig.Visibility = m_HardWareCtrl.IsExistExtraTrig() ? Visibility.Visible : Visibility.Collapsed;
                cbiMultiFunction.Visibility = m_IsSupportMultiFunction ? Visibility.Visible : Visibility.Collapsed;
                //判定是否允许手动触发
                bool isErrorUnlink = false;
                if (m_HardWareCtrl.IsSupportOffLineSample() && m_HardWareCtrl.IsOffLineSampleStatus())
                {
                    isErrorUnlink = true;
                }

                if (isErrorUnlink == false)
                {
                    cbiHand.Visibility = Visibility.Visible;
                }

                //判定是否允许按时间
                bool isTime = true;
                if (m_HardWareCtrl.IsSupportHighSpeedSample() && m_HardWareCtrl.IsHighSpeedSample())
                {
                    isTime = false;
                }
                if (m_HardWareCtrl.IsExistContinueSample() == false)
                {
                    isTime = false;
                }
                if (isTime == true && isErrorUnlink == false)
                {
                    cbiTime.Visibility = Visibility.Visible;
                }

                // With the single external trigger flag, only hand and external trigger can
                // remain; signal, time, source and multi-function are removed.
                if (m_IsSingleExtraTrig)
                {
                    cbiSignal.Visibility = Visibility.Collapsed;
                    cbiTime.Visibility = Visibility.Collapsed;
                    cbiSource.Visibility = Visibility.Collapsed;
                    cbiMultiFunction.Visibility = Visibility.Collapsed;
                }
            }

            // Stop items also start collapsed; when TTL applies, none is offered.
            cbiHandStop.Visibility = Visibility.Collapsed;
            cbiSignalStop.Visibility = Visibility.Collapsed;
            cbiTimeStop.Visibility = Visibility.Collapsed;
            cbiIOStop.Visibility = Visibility.Collapsed;
            if (!isShowTTLTrigger)
            {
				// Type 4 stops only on time and type 7 only on signal; all other types start from
				// hand and time.
				if (isValrolor)
				{
					cbiTimeStop.Visibility = Visibility.Visible;
				}
				else if (isFb)
				{
					cbiSignalStop.Visibility = Visibility.Visible;
				}
				else
				{
					cbiHandStop.Visibility = Visibility.Visible;
					cbiTimeStop.Visibility = Visibility.Visible;
					// For type 3, the IO stop requires at least one IO input start trigger.
					// Without one, the time stop is removed as well, leaving only hand.
					if (m_InstrumentManage.GetStoreType() == 3)
					{
						if (m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam.m_IOInputSignalTrig.Count > 0)
						{
							cbiIOStop.Visibility = Visibility.Visible;
						}
						else
						{
							cbiTimeStop.Visibility = Visibility.Collapsed;
						}
					}
					else
					{
						// The team's start type refines the list. Code 1 with sample mode 1 drops
						// the hand stop. Code 2 drops it when IsStartStoreCycTrig is true. Code 3
						// shows hand only when the hardware allows ending by hand and keeps time.
						// Code 6 drops hand. Any other code keeps both hand and time.
						switch (m_InstrumentManage.GetStartStoreType(teamId))
						{
							case 1: //启动条件是手动
								if (m_HardWareCtrl.GetSampleMode() == 1)
								{
									//单次采集
									cbiHandStop.Visibility = Visibility.Collapsed; //取消手动停止条件
								}
								break;
							case 2: //键启动
								cbiHandStop.Visibility = m_InstrumentManage.IsStartStoreCycTrig() ? Visibility.Collapsed : Visibility.Visible;
								break;
							case 3: //启动条件是外触发
								bool isAllowHand = m_HardWareCtrl.IsAllowEndHandTrig(); 
								bool isSupporHardTrig = m_HardWareCtrl.IsExistExtraTrigInstant();
								bool isSupporTrigExtra = m_HardWareCtrl.IsSupportSoftExtraTrigInstant();
								cbiHandStop.Visibility = isAllowHand ? Visibility.Visible : Visibility.Collapsed;
								cbiTimeStop.Visibility = Visibility.Visible; //201024  外触发时间停止可选
								break;
							case 6: //启动条件是键、时间触发
								cbiHandStop.Visibility = Visibility.Collapsed;
								break;
						}
					}
				}
            }
            CheckStoreSettingPanel();
        }

        #endregion

        #region 增加事件

        /// <summary>
        /// Pairs with DelEvent. Init always detaches before it attaches, so repeated Init runs keep
        /// one subscription per handler. cbAllTrigChn listens to Checked and Unchecked, which also
        /// fire on code-set IsChecked, so the detach matters for it as well.
        /// </summary>
        private void AddEvent()
        {
            cbSaveType.SelectionChanged += cbSaveType_SelectionChanged;
            cmbStart.SelectionChanged += cmbStart_SelectionChanged;
            cmbStop.SelectionChanged += cmbStop_SelectionChanged;
            cbMultiFreq.Click += this.cbMultiFreq_Click;

            cbKeepSample.Click += this.cbKeepSample_Click;
            cbTrigDataTimerSave.Click += this.trigDataTimerSave_Click;

            btnTopLeftAdd.Click += btnStartAdd_Click;
            btnTopLeftRemove.Click += btnStartRemove_Click;

            btnTopRightAdd.Click += btnTopRightAdd_Click;
            btnTopRightRemove.Click += btnTopRightRemove_Click;
        
            btnBottomLeftAdd.Click += btnBottomLeftAdd_Click;
            btnBottomLeftRemove.Click += btnBottomLeftRemove_Click;

            btnBottomRightAdd.Click += btnBottomRightAdd_Click;
            btnBottomRightRemove.Click += btnBottomRightRemove_Click;

            cbIsJump.Click += cbIsJump_Click;
            txtJumpCount.KeyDown += txtJumpCount_KeyDown;
            txtJumpCount.LostFocus += txtJumpCount_LostFocus;
            cbTrigOutput.SelectionChanged += cbTrigOutput_SelectionChanged;

            cbAllTrigChn.Checked += cbAllTrigChn_Checked;
            cbAllTrigChn.Unchecked += cbAllTrigChn_Checked;
            cbSaveSourceData.Click += cbSaveSourceData_Click;
            ckUseTTL.Click += ckUseTTL_Click;
        }

      

        #endregion

        /// <summary>
        /// Removes exactly the set that AddEvent adds. Removing handlers that are not attached has
        /// no effect, so calling this before the first AddEvent changes nothing.
        /// </summary>
        private void DelEvent()
        {
            cbSaveType.SelectionChanged -= cbSaveType_SelectionChanged;
            cmbStart.SelectionChanged -= cmbStart_SelectionChanged;
            cmbStop.SelectionChanged -= cmbStop_SelectionChanged;
            cbMultiFreq.Click -= this.cbMultiFreq_Click;
            cbKeepSample.Click -= this.cbKeepSample_Click;
            cbTrigDataTimerSave.Click -= this.trigDataTimerSave_Click;

            btnTopLeftAdd.Click -= btnStartAdd_Click;
            btnTopLeftRemove.Click -= btnStartRemove_Click;

            btnTopRightAdd.Click -= btnTopRightAdd_Click;
            btnTopRightRemove.Click -= btnTopRightRemove_Click;

            btnBottomLeftAdd.Click -= btnBottomLeftAdd_Click;
            btnBottomLeftRemove.Click -= btnBottomLeftRemove_Click;

            btnBottomRightAdd.Click -= btnBottomRightAdd_Click;
            btnBottomRightRemove.Click -= btnBottomRightRemove_Click;

            cbIsJump.Click -= cbIsJump_Click;
            txtJumpCount.KeyDown -= txtJumpCount_KeyDown;
            txtJumpCount.LostFocus -= txtJumpCount_LostFocus;
            cbTrigOutput.SelectionChanged -= cbTrigOutput_SelectionChanged;

            cbAllTrigChn.Checked -= cbAllTrigChn_Checked;
            cbAllTrigChn.Unchecked -= cbAllTrigChn_Checked;
            cbSaveSourceData.Click -= cbSaveSourceData_Click;
            ckUseTTL.Click -= ckUseTTL_Click;        
        }

        #region 公共函数

        //更改采集参数
        private void UpdateSampleParam(int TrigParamType, FrameworkElement element)
        {
            // All edits pass through here: the parameter type number and the changed element go to
            // IParamView.ModifyParam together with the controller, channel manager and hardware.
            // Callers in this control use 0 for store type, stop, TTL and output, 6 for the start
            // condition and 3 for jump settings. The view reloads only when a change is reported.
            bool bChange = IParamView.ModifyParam(m_MainController, m_InstrumentManage, m_HardWareCtrl, TrigParamType, element);
            if (bChange)
            {
                Init();
            }
        }

        #endregion

        #region 控件事件

        private void cmbGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reloads the multi-machine frequency panel for the new team and stores the team name
            // in the shared model so InitGroup reselects it. Init then reloads that team's start
            // condition.
            m_MultiFreqAnalogSetupHelper.InitUI();
            if (cmbGroup.SelectedItem != null)
            {
                StoreRule.WpfTeam wpfTeam = (StoreRule.WpfTeam)cmbGroup.SelectedItem;
                MultiMachineModel.Instane.TeamName = wpfTeam.Name;
            }
            Init();
        }

        /// <summary>
        /// 选择默认存储事件
        /// </summary>
        private void cbSaveSourceData_Click(object sender, RoutedEventArgs e)
        {
          
        }

        //磨钟跳变次数
        private void txtJumpCount_LostFocus(object sender, RoutedEventArgs e)
        {
            // Only a non-empty text that parses to an integer of zero or more is accepted; "abc",
            // "" or "-2" leave both the stored count and the text as they are. For example, with a
            // stored count of 3, text "5" stores 5 and reports type 3, while text "3" does
            // nothing.
            ValrolorTrigCondition valrolorTrigCondition = m_InstrumentManage.GetValrolorTrigCondition();
            string jumpcout = txtJumpCount.Text;
            int outjumpcout = 0;
            if (!string.IsNullOrEmpty(jumpcout) && int.TryParse(jumpcout, out outjumpcout) && outjumpcout >= 0)
            {
                if (valrolorTrigCondition.m_JumpCount != outjumpcout)
                {
                    valrolorTrigCondition.m_JumpCount = outjumpcout;
                    UpdateSampleParam(3, txtJumpCount);
                }
            }
        }

        private void txtJumpCount_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter commits the value the same way as leaving the box. A later LostFocus then
            // finds the count already equal and does nothing.
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                txtJumpCount_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// 发生跳变时停止采集
        /// </summary>
        private void cbIsJump_Click(object sender, RoutedEventArgs e)
        {
            // Sets the jump flag from the checkbox and reports type 3 on every click, without
            // comparing against the old value.
            ValrolorTrigCondition valrolorTrigCondition = m_InstrumentManage.GetValrolorTrigCondition();
            valrolorTrigCondition.m_bJump = cbIsJump.IsChecked.Value;
            UpdateSampleParam(3, cbIsJump);
        }

        /// <summary>
        /// 选择采集方式
        /// </summary>
        private void cbSaveType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Nothing is done while gStartTrigger is still null, because the reload that follows a
            // change rebuilds that grid's columns.
            if (gStartTrigger == null)
            {
                return;
            }
            ComboBoxItem item = cbSaveType.SelectedItem as ComboBoxItem;
            int nOldType = m_InstrumentManage.GetStoreType();
            int nNewType = 0;
            // Type numbers must stay equal to item positions in cbSaveType, because Init assigns
            // GetStoreType() straight to SelectedIndex. Number 5 is the collapsed cbiLandaTroSave
            // slot, so removing that item would shift Rennelia and SignalSignal by one.
            if (item == this.cbiSerialSave)
            {
                nNewType = 0;
            }
            else if (item == this.cbiTriggerSave)
            {
                nNewType = 1;
            }
            else if (item == this.cbiValrolorSave)
            {
                nNewType = 2;
            }
            else if (item == this.cbiIOSave)
            {
                nNewType = 3;
            }
            else if (item == this.cbiSoundSave)
            {
                nNewType = 4;
            }
            else if (item == this.cbiRenneliaSave)
            {
                nNewType = 6;
            }
            else if (item == this.cbiSignalSignal)
            {
                nNewType = 7;
            }
            // No selection, or an item not listed above, maps to type 0. Only a real change is
            // stored and reported, but the path setup is refreshed in every case.
            if (nOldType != nNewType)
            {
                m_InstrumentManage.ChangeStoreType(nNewType);
                UpdateSampleParam(0, sender as FrameworkElement);
            }
            m_PathSetup.Refresh();
        }

        /// <summary>
        /// 选择启动触发条件
        /// </summary>
        private void cmbStart_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The start condition is stored per team. The item's TabIndex is the start type code,
            // the same code Init matches against. A cleared selection is ignored.
            ComboBoxItem item = cmbStart.SelectedItem as ComboBoxItem;
            if (item == null)
            {
                return;
            }
            int teamId = GetCurrentTeamId();
            int nOldType = m_InstrumentManage.GetStartStoreType(teamId);
            int nNewType = item.TabIndex;
            if (nOldType != nNewType)
            {
                m_InstrumentManage.ChangeStartStoreType(teamId, nNewType);
                UpdateSampleParam(6, sender as FrameworkElement);
            }
        }

        /// <summary>
        /// 选择停止触发条件
        /// </summary>
        private void cmbStop_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The stop condition is a single value shared by all teams, unlike the start
            // condition.
            ComboBoxItem item = cmbStop.SelectedItem as ComboBoxItem;
            if (item == null)
            {
                return;
            }
            int nNewType = item.TabIndex;
            int nOldType = m_InstrumentManage.GetStopStoreType();
            if (nOldType != nNewType)
            {
                m_InstrumentManage.ChangeStopStoreType(item.TabIndex);
                UpdateSampleParam(0, sender as FrameworkElement);
            }
        }

        /// <summary>
        /// 设置自动保存状态
        /// </summary>
        private void cbAutoSave_Checked(object sender, RoutedEventArgs e)
        {
            // Writes the auto-store flag only when it differs from the stored one; no reload
            // follows.
            bool isautostore = cbAutoSave.IsChecked.Value;
            if (m_InstrumentManage.IsAutoStore() != isautostore)
            {
                m_InstrumentManage.ChangeAutoStore(isautostore);
            }
        }

        /// <summary>
        /// 选择tree对象
        /// </summary>
        private void directoryTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Only a directory record that carries a file list changes the creation directory; a
            // null value or any other tree item is ignored. The path setup then refreshes to
            // reflect the new directory.
            DirectoryRecord dr = e.NewValue as DirectoryRecord;
            if (dr == null || dr.Files == null)
            {
                return;
            }
            leftTreeView.SetCreateDir(dr.Info.FullName);
            m_PathSetup.Refresh();
        }

        /// <summary>
        /// 选择连续采集事件
        /// </summary>
        private void cbKeepSample_Click(object sender, RoutedEventArgs e)
        {
            // Writes directly to the system parameters, without ModifyParam or a reload. Before
            // SetSearchInstrument has supplied the run parameters, it returns without doing
            // anything.
            if (m_ProjectRunParam == null)
            {
                return;
            }
            m_MainController.GetSystemParam().IsAllowContinueSample = cbKeepSample.IsChecked.Value;
        }

        /// <summary>
        /// 选择触发数据时间保存
        /// </summary>
        private void trigDataTimerSave_Click(object sender, RoutedEventArgs e)
        {
            // Stored directly on the stop parameters, without a ModifyParam call and without a
            // reload.
            m_InstrumentManage.m_SoftSampleParam.m_StopStoreParam.m_bNewRun = cbTrigDataTimerSave.IsChecked.Value;
        }

        private void ckUseTTL_Click(object sender, RoutedEventArgs e)
        {
            // Unlike most handlers here, the flag is stored and reported without checking whether
            // it changed.
            m_InstrumentManage.SetUseTrig(ckUseTTL.IsChecked.Value);

            UpdateSampleParam(0, sender as FrameworkElement);
        }

        /// <summary>
        /// ttl输出的选择
        /// </summary>
        private void cbTrigOutput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 1 means high output; index 0, or -1 for no selection, means low. Only a change
            // is stored and reported.
            bool isOk = false;
            var item = cbTrigOutput.SelectedIndex;

            isOk = item == 1;

            if (m_InstrumentManage.GetOutHigh() != isOk)
            {
                m_InstrumentManage.SetOutHigh(isOk);

                UpdateSampleParam(0, sender as FrameworkElement);
            }        
        }

        /// <summary>
        /// 获取模拟通道
        /// </summary>
        private List<HardChannel> GetAnalogHardChannel()
        {
            // Analog channels are selected by channel style; GetChannelIDIndex searches this list.
            List<HardChannel> channels = m_InstrumentManage.GetChannelBaseChannelStyle(CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
            return channels;
        }


        /// <summary>
        /// 获取模拟通道的名字
        /// </summary>
        private List<string> GetChannelName(List<HardChannel> lstChannel)
        {
            // Names come out in the same order as the channels, so entry i belongs to channel i.
            List<string> names = new List<string>();
            foreach (HardChannel item in lstChannel)
            {
                string name = item.GetChannelName();
                names.Add(name);
            }
            return names;
        }

        /// <summary>
        /// 获得钟控通道的索引
        /// </summary>
        private int GetChannelIDIndex(short id)
        {
            // Returns the position of the first analog channel whose id matches. If none matches,
            // it returns the channel count. For ids 3, 5 and 9, id 5 gives 1 and id 7 gives 3.
            int index = 0;
            List<HardChannel> channels = GetAnalogHardChannel();
            foreach (HardChannel item in channels)
            {
                if (id == item.m_nChannelID)
                {
                    break;
                }
                index++;
            }
            return index;
        }


        /// <summary>
        /// 勾选那条通道用于触发条件判断
        /// </summary>
        private void cbAllTrigChn_Checked(object sender, RoutedEventArgs e)
        {

            // Handles both Checked and Unchecked. Sampling is stopped, the parameter is applied
            // through the hardware control, and ScopSample is called afterwards, so the change
            // lands between stopping and restarting.
            bool isChecked = cbAllTrigChn.IsChecked == true;
            m_MainController.StopSample(false);
            var param = m_MainController.GetOnLineGroupChannelManage().GetSampleParam();
            param.m_bCheckAllTrigChn = isChecked;
            m_HardWareCtrl.ChangeSampleparam(param);
            m_MainController.ScopSample();
        
        }

	    private void InitMultiMachineFreqPanel()
	    {
	        // The panel of the previous helper is removed from multiMachinePanel before the helper
	        // is replaced, so repeated SetSearchInstrument calls do not stack panels. The new
	        // helper reads the team through GetCurrentTeamIdDelete.
	        if (m_MultiFreqAnalogSetupHelper != null)
	        {
	            multiMachinePanel.Children.Remove(m_MultiFreqAnalogSetupHelper.GetPanel(true));
	        }
	        m_MultiFreqAnalogSetupHelper = new AnalogSetupHelper();
	        m_MultiFreqAnalogSetupHelper.SetComBoSampleFreqWidth(100);
	        m_MultiFreqAnalogSetupHelper.SetParam(m_MainController, new AnalogSetupHelper.GetCurrentTeamIdDelegate(GetCurrentTeamIdDelete));
            var panel = m_MultiFreqAnalogSetupHelper.GetPanel(true);
	        if (panel == null)
	        {
	            return;
	        }
            multiMachinePanel.Children.Add(panel);
	    }

        #region 频率


	    private void InitFreqStackPanel()
        {
             
            // All frequency controls start hidden. They stay hidden, and no helper is created,
            // unless the hardware ini file sets IsExistFreqSetInStoringRule to a non-zero value.
            // Both ini keys default to 0.
            bool useGrouping = m_HardWareCtrl.IsUseGrouping();
            cbMultiFreq.IsChecked = useGrouping;
            this.tbFreq.Visibility = Visibility.Collapsed;
            this.freqSp.Visibility = Visibility.Collapsed;
            this.cbMultiFreq.Visibility = Visibility.Collapsed;
            this.freqUC.Visibility = Visibility.Collapsed;
            CommonIniFile inihard = new CommonIniFile(ValteRio.HardWareCfgPath);
            int isExistFreqSetInStoringRule = inihard.ReadInt("SystemParameter", "IsExistFreqSetInStoringRule", 0);
            int multiFreq = inihard.ReadInt("SystemParameter", "MultiFreq", 0);
            inihard = null;
            if (isExistFreqSetInStoringRule == 0)
            {
                return;
            }
            // The multi-frequency checkbox is offered only when MultiFreq is 1.
            if (multiFreq == 1)
            {
                cbMultiFreq.Visibility = Visibility.Visible; //多频设置是否存在
            }
            else
            {
                cbMultiFreq.Visibility = Visibility.Collapsed; //多频设置是否存在
            }

            // The previous helper's panel is removed first, as in InitMultiMachineFreqPanel, and
            // the new panel is inserted first in freqSp.
            if (m_AnalogSetupHelper != null)
            {
                freqSp.Children.Remove(m_AnalogSetupHelper.GetPanel(true));
            }
            m_AnalogSetupHelper = new AnalogSetupHelper();
            m_AnalogSetupHelper.SetComBoSampleFreqWidth(100);
            m_AnalogSetupHelper.SetParam(m_MainController, new AnalogSetupHelper.GetCurrentTeamIdDelegate(GetCurrentTeamIdDelete));
          
            StackPanel panel = m_AnalogSetupHelper.GetPanel(true);
            if (panel == null)
            {
                return;
            }
            this.freqSp.Children.Insert(0,panel);
            // Without grouping, the frequency panel is loaded and shown; with grouping, it stays
            // collapsed.
            if (useGrouping == false)
            {
                m_AnalogSetupHelper.InitUI();
                freqSp.Visibility = Visibility.Visible;
            }
            // The title and freqUC are shown when either the frequency panel or the
            // multi-frequency checkbox is visible. For example, with grouping on and MultiFreq 1,
            // they appear holding only the checkbox.
            if ((freqSp.Visibility == Visibility.Visible) || (cbMultiFreq.Visibility == Visibility.Visible))
            {
                this.tbFreq.Visibility = Visibility.Visible;
            }
            if ((freqSp.Visibility == Visibility.Visible) || (cbMultiFreq.Visibility == Visibility.Visible))
            {
                this.freqUC.Visibility = Visibility.Visible;
            }
        }

        private void cbMultiFreq_Click(object sender, RoutedEventArgs e)
        {
            // Sampling is stopped around SetUseGrouping and then restarted. The grouping state is
            // then read back from the hardware, and the panel and checkbox follow that result
            // rather than the click itself.
            bool useGrouping = (bool)cbMultiFreq.IsChecked;
            m_MainController.StopSample(false); //单次停止采集
            m_HardWareCtrl.SetUseGrouping(useGrouping);
            m_MainController.ScopSample();

            useGrouping = m_HardWareCtrl.IsUseGrouping();

            this.freqSp.Visibility = useGrouping ? Visibility.Collapsed : Visibility.Visible;
            cbMultiFreq.IsChecked = useGrouping;
            m_AnalogSetupHelper.InitUI();
        }
        #endregion


        #endregion

        #region 触发四个部分,Start,Stop,Trig,Delay

        /// <summary>
        /// Runs from the constructor; each step creates one manager and hooks its views' events.
        /// </summary>
        private void InitFourPartView()
        {
            InitTopLeft();
            InitTopRight();
            InitBottomLeft();
            InitBottomRight();
        }

        /// <summary>
        /// Called from SetSearchInstrument before InitUI, so every manager has the controller
        /// before its first Refresh.
        /// </summary>
        private void SetFourPartViewParam()
        {
            m_TopLeftMgr.SetParam(m_MainController);
            m_TopRightMgr.SetParam(m_MainController);
            m_BottomLeftMgr.SetParam(m_MainController);
            m_BottomRightMgr.SetParam(m_MainController);
        }

        /// <summary>
        /// Each manager's view events are unhooked before the manager is disposed.
        /// </summary>
        private void DisposeFourPartView()
        {
            UnRegisterParamViewEvent(m_TopLeftMgr);
            m_TopLeftMgr.Dispose();
            UnRegisterParamViewEvent(m_TopRightMgr);
            m_TopRightMgr.Dispose();
            UnRegisterParamViewEvent(m_BottomLeftMgr);
            m_BottomLeftMgr.Dispose();
            UnRegisterParamViewEvent(m_BottomRightMgr);
            m_BottomRightMgr.Dispose();
        }

        /// <summary>
        /// The top-right manager is refreshed before IsNeedDisplay is read, so the column layout
        /// matches the current stop views. When it displays, gStartTrigger gets two equal star
        /// columns; otherwise the second column is zero pixels wide and the start views take the
        /// full width.
        /// </summary>
        private void RefreshFourPartView()
        {
            m_TopLeftMgr.Refresh();
            m_TopRightMgr.Refresh();
            Grid grid = gStartTrigger;
            grid.ColumnDefinitions.Clear();
            bool isNeedColumn = m_TopRightMgr.IsNeedDisplay();
            if (isNeedColumn)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            }
            else
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0, GridUnitType.Pixel) });
            }

            m_BottomLeftMgr.Refresh();
            m_BottomRightMgr.Refresh();
        }

        private void InitTopLeft()
        {
            // The top-left manager holds the start condition views and is tied to cmbStart.
            // IsStart=true marks the views that also appear on the stop side (IOInputTrig and
            // SignalTrig) as start conditions.
            m_TopLeftMgr = new PartViewMgr(m_TopLeftPanel, btnTopLeftAdd, btnTopLeftRemove, cmbStart);
            m_TopLeftMgr.Add(new StartTrig.TimeTrig());
            m_TopLeftMgr.Add(new StartTrig.HandTrig());
            m_TopLeftMgr.Add(new StartTrig.SignalSourceTrig());
            m_TopLeftMgr.Add(new StartTrig.ExtraTrig());
            m_TopLeftMgr.Add(new IOTrig.IOInputTrig() { IsStart = true });
            m_TopLeftMgr.Add(new StartTrig.MultiFunctionTrig());
            m_TopLeftMgr.Add(new StartTrig.SignalTrig() { IsStart = true });
            m_TopLeftMgr.Add(new StartTrig.SoundSignalTrig() { IsStart = true });
            m_TopLeftMgr.Add(new StartTrig.ValrolorTrigView(){IsStart = true});
            m_TopLeftMgr.Add(new StartTrig.HLSampleTrigView() { IsStart = true });
            RegisterParamChangedEvent(m_TopLeftMgr);
        }

        private void InitTopRight()
        {
            // The top-right manager holds the stop condition views and is tied to cmbStop; here,
            // the shared views are marked IsStart=false.
            m_TopRightMgr = new PartViewMgr(m_TopRightPanel, btnTopRightAdd, btnTopRightRemove, cmbStop);
            m_TopRightMgr.Add(new StopTrig.HandTrig());
            m_TopRightMgr.Add(new StopTrig.TimeTrig());
            m_TopRightMgr.Add(new IOTrig.IOInputTrig() { IsStart = false });
            m_TopRightMgr.Add(new StopTrig.MultiFunctionTimeTrig());
            m_TopRightMgr.Add(new StartTrig.SignalTrig() { IsStart = false });
            RegisterParamChangedEvent(m_TopRightMgr);
        }

        private void InitBottomLeft()
        {
            // The bottom managers, for delay/interval and multi-trigger, have no selection combo,
            // so null is passed.
            m_BottomLeftMgr = new PartViewMgr(m_BottomLeftPanel, btnBottomLeftAdd, btnBottomLeftRemove, null);
            m_BottomLeftMgr.Add(new DelayTrig.DelayTrigView());
            m_BottomLeftMgr.Add(new DelayTrig.IntervalView());
            RegisterParamChangedEvent(m_BottomLeftMgr);
        }

        private void InitBottomRight()
        {
            m_BottomRightMgr = new PartViewMgr(m_BottomRightPanel, btnBottomRightAdd, btnBottomRightRemove, null);
            m_BottomRightMgr.Add(new MultiTrig.MultiTrigger());
            RegisterParamChangedEvent(m_BottomRightMgr);
        }

        private void RegisterParamChangedEvent(PartViewMgr paratViewMgr)
        {
            // Each view reports its edits to UpdateSampleParam and gets the team from
            // GetCurrentTeamId. Views implementing IRefreshStoreRule can also request a full Init.
            foreach (IParamView view in paratViewMgr.GetViews())
            {
                view.ParamChangedEvent += UpdateSampleParam;
                view.GetCurrentTeamIdEvent += GetCurrentTeamId;
                if (view is IRefreshStoreRule)
                {
                    (view as IRefreshStoreRule).RefreshUIEvent += Init;
                }
            }
        }

        /// <summary>
        /// Mirrors RegisterParamChangedEvent over the same views, so every handler attached there
        /// is removed here.
        /// </summary>
        private void UnRegisterParamViewEvent(PartViewMgr paratViewMgr)
        {
            foreach (IParamView view in paratViewMgr.GetViews())
            {
                view.ParamChangedEvent -= UpdateSampleParam;
                view.GetCurrentTeamIdEvent -= GetCurrentTeamId;
                if (view is IRefreshStoreRule)
                {
                    (view as IRefreshStoreRule).RefreshUIEvent -= Init;
                }
            }
        }

        #region 四个部分添加删除事件

        private void btnStartAdd_Click(object sender, RoutedEventArgs e)
        {
            // Add and remove act on the view the manager reports as in use; if there is none, the
            // click does nothing. After a change, the manager resets the enabled state of both
            // buttons.
            IAddRmoveButton control = m_TopLeftMgr.GetUsingControl();
            if (control != null)
            {
                control.Add(sender as FrameworkElement);
                m_TopLeftMgr.ResetAddRemoveButtonStatus();
            }
        }

        private void btnStartRemove_Click(object sender, RoutedEventArgs e)
        {
            IAddRmoveButton control = m_TopLeftMgr.GetUsingControl();
            if (control != null)
            {
                control.Remove(sender as FrameworkElement);
                m_TopLeftMgr.ResetAddRemoveButtonStatus();
            }
        }

        private void btnBottomLeftAdd_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as the start area, applied to the delay and interval manager.
            IAddRmoveButton control = m_BottomLeftMgr.GetUsingControl();
            if (control != null)
            {
                control.Add(sender as FrameworkElement);
                m_BottomLeftMgr.ResetAddRemoveButtonStatus();
            }
        }

        private void btnBottomLeftRemove_Click(object sender, RoutedEventArgs e)
        {
            IAddRmoveButton control = m_BottomLeftMgr.GetUsingControl();
            if (control != null)
            {
                control.Remove(sender as FrameworkElement);
                m_BottomLeftMgr.ResetAddRemoveButtonStatus();
            }
        }
        private void btnTopRightAdd_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern, applied to the stop condition manager.
            IAddRmoveButton control = m_TopRightMgr.GetUsingControl();
            if (control != null)
            {
                control.Add(sender as FrameworkElement);
                m_TopRightMgr.ResetAddRemoveButtonStatus();
            }
        }

        private void btnTopRightRemove_Click(object sender, RoutedEventArgs e)
        {
            IAddRmoveButton control = m_TopRightMgr.GetUsingControl();
            if (control != null)
            {
                control.Remove(sender as FrameworkElement);
                m_TopRightMgr.ResetAddRemoveButtonStatus();
            }
        }

        private void btnBottomRightAdd_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern, applied to the multi-trigger manager.
            IAddRmoveButton control = m_BottomRightMgr.GetUsingControl();
            if (control != null)
            {
                control.Add(sender as FrameworkElement);
                m_BottomRightMgr.ResetAddRemoveButtonStatus();
            }
        }

        private void btnBottomRightRemove_Click(object sender, RoutedEventArgs e)
        {
            IAddRmoveButton control = m_BottomRightMgr.GetUsingControl();
            if (control != null)
            {
                control.Remove(sender as FrameworkElement);
                m_BottomRightMgr.ResetAddRemoveButtonStatus();
            }
        }

        #endregion

        #endregion

        #region 字段

    		/// <summary>
    		/// Starts as true, so the multi-function start item stays available unless the query
    		/// returns an integer other than 1.
    		/// </summary>
    		private bool m_IsSupportMultiFunction = true;
		    private AnalysisTime m_AnalysisTime;

		    private IMainController m_MainController;


            #region 公共接口
             
            /// <summary>
            /// Holds store type, auto-store, start and stop types and trigger parameters; every
            /// setting this control shows is read from it.
            /// </summary>
            private GroupChannelManage m_InstrumentManage;
            private IHardWareCtrl m_HardWareCtrl;   
            private ProjectRunParam m_ProjectRunParam;
            /// <summary>
            /// Capability flags filled by InitHardWareCfg and read by ChangeControlStatus; each
            /// stays false until the query returns 1.
            /// </summary>
            private bool m_IsZENNERIXUser;
            private bool m_IsSupportSound;
            private bool m_IsSingleExtraTrig; //外触发单例
            private bool m_IsSupportTTLTrig; //支持TTL触发
            private bool m_IsSupportRenneliaTrig; //支持转速触发

            #endregion

            #region 频率

            /// <summary>
            /// Both helpers are recreated on each SetSearchInstrument call. m_AnalogSetupHelper
            /// stays unset when the ini file does not enable frequency settings.
            /// </summary>
            private AnalogSetupHelper m_AnalogSetupHelper;
            private AnalogSetupHelper m_MultiFreqAnalogSetupHelper;
            #endregion

            /// <summary>
            /// Items shown in cmbGroup; InitGroup refills this list on every InitUI.
            /// </summary>
            private ObservableCollection<StoreRule.WpfTeam> m_Teams;

            #region 触发四个事件
             
            /// <summary>
            /// The four managers are created in the constructor, given the controller in
            /// SetFourPartViewParam, and disposed in Dispose.
            /// </summary>
            private PartViewMgr m_TopLeftMgr;
            private PartViewMgr m_TopRightMgr;
            private PartViewMgr m_BottomLeftMgr;
            private PartViewMgr m_BottomRightMgr;
            #endregion

        #endregion
        
    }
}
