/*
 * Lists the data projects stored on acquisition instruments, lets the user check some of them and
 * plays the checked ones back into a local project, one at a time. SetParam must run after
 * construction. It takes the project, parameters and hardware control from the controller,
 * subscribes to RebackDataEnd and fills the group combo. A group selection fills the instrument
 * list, and an instrument selection loads the project list through SetDataView and InitView.
 * m_AllRebackInfos holds every loaded entry, and m_ShowRebackInfos holds the sorted, filtered
 * subset bound to the grid. Playback is chained: RebackData starts one checked entry, and each
 * RebackDataEnd event starts the next until none remain or the user stops.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Channel;
using ObdeVio;
using Common;
using Algorithm;
using System.ComponentModel;

namespace ParamCommonControl
{
    /// <summary>
    /// DataRebackWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DataRebackWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Project name compared case-insensitively in InitView; an entry with this name and a size
        /// up to FileSize is hidden, and a larger one is shown but marked as not playable.
        /// </summary>
        private const string Scope = "Scope";
        /// <summary>
        /// Size threshold for hiding Scope entries: 1048576 = 1024 * 1024.
        /// </summary>
        private const long FileSize = 1048576;
        private const long OneK = 1024;
        private const long OneM = 1048576;
        /// <summary>
        /// Run show names treated specially: when such a run ends, DealRebackDataEnd counts its
        /// project as finished, and for EM_NVR_623 groups DeleNoUseRun removes that run from the
        /// project.
        /// </summary>
        private static readonly List<string> RemoveRunName = new List<string>() { "TANGPSDT", "TANBUSDT" };
        /// <summary>
        /// Holds the current project name and size, the counts, the timer and the continue flag
        /// that drive chained playback and the window title; disposed when the window closes.
        /// </summary>
        private RebackHelper m_RebackHelper;
        private IHardWareCtrl m_HardWareCtrl = null;
        private IMainController m_mainControl;
        private IProject m_DHProject;
        private ProjectRunParam m_ProjectParam;
        private DHSystemParam m_SystemParam;
        /// <summary>
        /// Edited in place by SecondRebackSetWindow; holds the time signals gathered by
        /// FillTimeSignals and the trigger settings that SetSecondRebackParam sends to the
        /// hardware.
        /// </summary>
        private SecondRebackParam m_SecondRebackParam;
        /// <summary>
        /// Instrument groups bound to cmbGroup; the combo is visible only when there are two or
        /// more groups.
        /// </summary>
        private ObservableCollection<DataRebackSetup.WpfGroup> m_Groups;

        /// <summary>
        /// Instruments of the current group, sorted by IP and bound to listbox; the combined view
        /// and the combined delete use all of them, with index 0 as the reference.
        /// </summary>
        private ObservableCollection<DataReback> m_Machines;

        /// <summary>
        /// Returns null when the list has no selection or the selected item is not a DataReback.
        /// </summary>
        private DataReback SelectedMachine
        {
            get
            {
                object temp = listbox.SelectedItem;
                if (temp == null)
                {
                    return null;
                }
                return temp as DataReback;
            }
        }
        /// <summary>
        /// Every entry loaded by InitView, before sorting and filtering; RefreshDataGrid rebuilds
        /// m_ShowRebackInfos from it, and the delete paths remove entries from both lists.
        /// </summary>
        List<DataReback> m_AllRebackInfos;
        ObservableCollection<DataReback> m_ShowRebackInfos;

        /// <summary>
        /// Comparison for List.Sort that puts the newest entry first: LongTime 200 against 100
        /// returns -1, so the entry with 200 sorts ahead; equal times return 0.
        /// </summary>
        private int SortByDateTime(DataReback data1, DataReback data2)
        {
            long lKey1 = data1.LongTime;
            long lKey2 = data2.LongTime;
            if (lKey1 > lKey2)
            {
                return -1;
            }
            else if (lKey1 == lKey2)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        /// <summary>
        /// SetParam loads this field directly, so loading writes nothing back; the setter stores a
        /// change in the system parameter's RebackPrompt and raises no PropertyChanged.
        /// </summary>
        bool _IsRebackChecked = false;
        public bool IsRebackChecked
        {
            get { return _IsRebackChecked; }
            set
            {
                if (_IsRebackChecked != value)
                {
                    _IsRebackChecked = value;
                    m_mainControl.GetSystemParam().RebackPrompt = _IsRebackChecked;
                }
            }
        }
        /// <summary>
        /// The setter pushes the inverse to the hardware: keeping data sends
        /// SetDelLinuxData(false). When this is false, DealRebackDataEnd drops the finished entry
        /// from the grid.
        /// </summary>
        private bool _IsSaveLinuxData = true;
        public bool IsSaveLinuxData
        {
            get { return _IsSaveLinuxData; }
            set
            {
                if (_IsSaveLinuxData != value)
                {
                    _IsSaveLinuxData = value;
                    if (m_HardWareCtrl != null)
                    {
                        m_HardWareCtrl.SetDelLinuxData(!_IsSaveLinuxData);
                    }
                    OnPropertyChanged("IsSaveLinuxData");
                }
            }
        }

        /// <summary>
        /// Bound select-all state. SetCkAllStatus sets it through the dispatcher and SetDataView
        /// resets it to false; btnAll_Click reads it as the target state when at most one grid row
        /// is selected.
        /// </summary>
        bool isAllChecked = false;
        public bool IsAllChecked
        {
            get { return isAllChecked; }
            set
            {
                if (isAllChecked != value)
                {
                    isAllChecked = value;
                    OnPropertyChanged("IsAllChecked");
                }
            }
        }

        /// <summary>
        /// Raised by the Closing handler after it unsubscribes from RebackDataEnd and before the
        /// helper is disposed.
        /// </summary>
        public event Action DoWork;
        /// <summary>
        /// Entry whose playback was started last; when its run ends, it is removed from the grid
        /// and left out of the size total if instrument data is not kept.
        /// </summary>
        DataReback LastRebackData = null;

        /// <summary>
        /// Set in SetParam; gates the visibility of the second playback controls and every call of
        /// SetSecondRebackParam.
        /// </summary>
        bool m_IsSupportSecondReback = false;
        /// <summary>
        /// Choices for cmbMachineType. Index 0 is a localized item that RefreshDataGrid treats as
        /// no filter; each other item is matched as a substring of entry file names.
        /// </summary>
        List<string> m_lstMachineName = null;
        /// <summary>
        /// Only binds the collections to their controls. Loading that needs the controller waits
        /// for SetParam, because m_mainControl and m_HardWareCtrl are null until then.
        /// </summary>
        public DataRebackWindow()
        {
            InitializeComponent();
            this.Closing += new System.ComponentModel.CancelEventHandler(DataRebackWindow_Closing);
            this.DataContext = this;
            m_RebackHelper = new RebackHelper();

            m_SecondRebackParam = new SecondRebackParam();
            m_Machines = new ObservableCollection<DataReback>();
            listbox.ItemsSource = m_Machines;

            m_AllRebackInfos = new List<DataReback>();
            m_ShowRebackInfos = new ObservableCollection<DataReback>();
            datagrid.ItemsSource = m_ShowRebackInfos;

            m_Groups = new ObservableCollection<DataRebackSetup.WpfGroup>();
            this.cmbGroup.ItemsSource = m_Groups;

            m_lstMachineName = new List<string>();
            m_lstMachineName.Add(ObdeVio.MultiLanguage.GetText(1781));
            m_lstMachineName.Add(MultiLanguage.GetText(38906));
            m_lstMachineName.Add(MultiLanguage.GetText(38907));
            m_lstMachineName.Add(MultiLanguage.GetText(38908));

            cmbMachineType.ItemsSource = m_lstMachineName;
            cmbMachineType.SelectedIndex = 0;
            // Subscribed after SelectedIndex is set, so the initial selection does not trigger
            // RefreshDataGrid.
            cmbMachineType.SelectionChanged += new SelectionChangedEventHandler(cmbMachineType_SelectionChanged);
        }

        /// <summary>
        /// Removes the handler added in SetParam so the project no longer calls into the closed
        /// window; this uses m_mainControl, so SetParam must have run before the window closes.
        /// </summary>
        private void DataRebackWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            m_mainControl.GetIProject().RebackDataEnd -= new EventHandler<EventPrj>(m_Project_RebackDataEnd);
            if (DoWork != null)
            {
                DoWork();
            }
            if (m_RebackHelper != null)
            {
                m_RebackHelper.Dispose();
            }
        }
        /// <summary>
        /// Call once after construction. The hardware control is fetched before
        /// InitMulitiHardWareGroup because the group and list handlers it triggers use
        /// m_HardWareCtrl, and ListBox_SelectionChanged does nothing while it is null.
        /// FillTimeSignals fills the second playback signal list before any playback.
        /// </summary>
        public void SetParam(IMainController m_mainControl)
        {
            this.m_mainControl = m_mainControl;
            m_DHProject = m_mainControl.GetIProject();
            m_ProjectParam = m_mainControl.GetProjectRunParam();
            m_SystemParam = m_mainControl.GetSystemParam();
            m_mainControl.GetIProject().RebackDataEnd += new EventHandler<EventPrj>(m_Project_RebackDataEnd);
            m_HardWareCtrl = m_mainControl.GetHardWareCtrl();
            txtRebackPath.Text = m_ProjectParam.CreateProjectDir;
            txtProjectName.Text = m_ProjectParam.ProjectName;
            // Both backing fields are written directly so their setters do not write the loaded
            // values back to the system parameter or the hardware.
            _IsRebackChecked = m_mainControl.GetSystemParam().RebackPrompt;
            _IsSaveLinuxData = !(m_HardWareCtrl.IsDelLinuxData());
            cbDelData.IsChecked = m_SystemParam.m_IsDelMacOverdueData;
            nbKeepData.Value = m_SystemParam.m_MacSaveDay;
            // Second playback counts as supported only when the query returns exactly "1".
            m_IsSupportSecondReback = (m_mainControl.GetQuery().GetDataValue("IsSupportSecondReback") == "1");
            cbUseSecondReback.Visibility = btnSecondReback.Visibility = m_IsSupportSecondReback ? Visibility.Visible : Visibility.Collapsed;
            FillTimeSignals();

            InitMulitiHardWareGroup();

            bool isSupportShafting = m_mainControl.GetHardWareCtrl().IsSupportShafting();
            tbMachineType.Visibility = cmbMachineType.Visibility = isSupportShafting ? Visibility.Visible : Visibility.Collapsed;


            btnFormatDisk.Visibility = m_mainControl.GetHardWareCtrl().IsSupportFormatDisk() ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 初始化多硬件管理的仪器类型
        /// </summary>
        private void InitMulitiHardWareGroup()
        {
            // Under multi-hardware management, builds one group for each configured
            // instrument/interface pair that has stored playback data; otherwise builds a single
            // group from the default instrument.
            List<DataRebackSetup.WpfGroup> groupList = new List<DataRebackSetup.WpfGroup>();
            bool bIsMultiHard = m_mainControl.IsMultiHardWareManage();
            if (bIsMultiHard)
            {
                List<int> definsttypelist;
                List<int> definterfacetypelist;
                m_mainControl.GetDefInstrumentTypeAndInterfaceType(out definsttypelist, out definterfacetypelist);
                // The two lists are paired by index, and i becomes the group's index, so indexes
                // have gaps wherever a pair has no playback data.
                for (int i = 0; i < definsttypelist.Count; i++)
                {
                    int nInterfaceType = definterfacetypelist[i];
                    int nInstrumentType = definsttypelist[i];
                    bool isExist = IniCfgQuery.IsExistRebackData(nInstrumentType, nInterfaceType);
                    if (isExist == true)
                    {
                        DataRebackSetup.WpfGroup group = new DataRebackSetup.WpfGroup(i, nInterfaceType, nInstrumentType);
                        groupList.Add(group);
                    }
                }
            }
            else
            {
                int machineType;
                int interfaceType;
                m_mainControl.GetDefaultInstrumentInfo(out machineType, out interfaceType);
                DataRebackSetup.WpfGroup group = new DataRebackSetup.WpfGroup(0, interfaceType, machineType);
                groupList.Add(group);
            }

            cmbGroup.Visibility = groupList.Count >= 2 ? Visibility.Visible : Visibility.Collapsed;
            // The handler is detached while the collection is refilled so the clear and the
            // reselection cause no loading; it is called once explicitly for index 0 and then
            // reattached, which leaves one subscription.
            cmbGroup.SelectionChanged -= new SelectionChangedEventHandler(cmbGroup_SelectionChanged);
            m_Groups.Clear();
            foreach (DataRebackSetup.WpfGroup item in groupList)
            {
                m_Groups.Add(item);
            }
            if (m_Groups.Count > 0)
            {
                cmbGroup.SelectedIndex = 0;
                // Null sender and arguments are fine because the handler reads only cmbGroup.
                this.cmbGroup_SelectionChanged(null, null);
            }
            cmbGroup.SelectionChanged += new SelectionChangedEventHandler(cmbGroup_SelectionChanged);
        }

        private DataRebackSetup.WpfGroup GetCurrentGroup()
        {
            DataRebackSetup.WpfGroup group = cmbGroup.SelectedItem as DataRebackSetup.WpfGroup;
            return group;
        }

        /// <summary>
        /// 单机群的联动
        /// </summary>
        private void cmbGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing m_Groups fires this with no selection, and there is then nothing to load.
            if( cmbGroup.SelectedItem == null )
            {
                return;
            }
            DataRebackSetup.WpfGroup group = GetCurrentGroup();

            // Resolves each channel key of the group's instrument type to an online ChannelGroup;
            // keys with no online group are skipped.
            List<Channel_Key> channeOLst = m_HardWareCtrl.GetHardWareManageMac(group.ConfigInstrumentType, group.ConfigInterfaceType);
            List<ChannelGroup> chenannelGroupLst = new List<ChannelGroup>();
            GroupChannelManage manage = m_mainControl.GetOnLineGroupChannelManage();
            ChannelGroup channelGroup = null;
            foreach (Channel_Key key in channeOLst)
            {
                manage.GetGroupChannel(key.m_nChannelGroupID, key.m_strIP, out channelGroup);
                if( channelGroup != null )
                {
                    chenannelGroupLst.Add(channelGroup);
                }
            }

            // Sorting by IP fixes the list order, which decides which instrument is m_Machines[0]
            // in the combined view.
            chenannelGroupLst.Sort(ChannelGroup.IPSort);
            // Same detach-and-reattach pattern as the group combo: the list handler runs once
            // explicitly after the first instrument is selected.
            listbox.SelectionChanged -= new SelectionChangedEventHandler(ListBox_SelectionChanged);
            m_Machines.Clear();
            foreach (ChannelGroup m in chenannelGroupLst)
            {
                m_Machines.Add(new DataReback
                {
                    IPAddress = m.GetMachineIP(),
                    MachineID = m.GetChannelGroupID(),
                    MacVersion = m.GetVersion(),
                });
            }
            if (m_Machines.Count > 0)
            {
                listbox.SelectedIndex = 0;
                ListBox_SelectionChanged(null, null);
            }

            //当前选择的组
            ChangeControlStatusByCurrentGroup(group);
            listbox.SelectionChanged += new SelectionChangedEventHandler(ListBox_SelectionChanged);
        }

        /// <summary>
        /// Linux-system types and 5910/5906 types show the combine box when there is more than one
        /// instrument, and both show the stop-store tip. Only Linux types show delDataGrid,
        /// 5910/5906 types relabel the delete button, and EM_NVR_59037 shows the channel status
        /// column.
        /// </summary>
        private void ChangeControlStatusByCurrentGroup(DataRebackSetup.WpfGroup selectGroup)
        {
            int machineType = selectGroup.ConfigInstrumentType;
            int interface_type = selectGroup.ConfigInterfaceType;

            bool isLinuxMac = GroupChannelManage.IsLinuxSystemMac(machineType, interface_type);
            bool is59105906Z = Is59105906Z(machineType);
            Visibility ckCombineVisable = Visibility.Collapsed;

            if (isLinuxMac || is59105906Z)
            {
                if( m_Machines.Count > 1)
                {
                    ckCombineVisable = Visibility.Visible;
                }
            }
            ckCombine.Visibility = ckCombineVisable;

            Visibility ckStopStoreTipVisable = Visibility.Collapsed;
            if (isLinuxMac || is59105906Z)
            {
                ckStopStoreTipVisable = Visibility.Visible;
            }
            ckStopStoreTip.Visibility = ckStopStoreTipVisable;

            Visibility delDataGridVisable = Visibility.Collapsed;
            if (isLinuxMac)
            {
                delDataGridVisable = Visibility.Visible;
            }
            delDataGrid.Visibility = delDataGridVisable;
            if (is59105906Z)
            {
                btnDelete.Content = ObdeVio.MultiLanguage.GetText(1247);
            }

            //并行采集 59037: 最后修改时间 --> 通道状态
            bool isSupportParallelCollect = machineType == (int)DHMacType.EM_NVR_59037;
            DataGridLength columnWidth;
            if (isSupportParallelCollect)
            {
                columnWidth = new DataGridLength(1, DataGridLengthUnitType.Star);
            }
            else
            {
                // A width of zero hides the column while keeping it in the grid.
                columnWidth = 0;
            }
            m_ChannelStatusColumn.Width = columnWidth;
        }

        /// <summary>
        /// True for EM_MIO_5910, EM_MIO_5906 and EM_MIO_5910_57S.
        /// </summary>
        private bool Is59105906Z(int instrumetnType)
        {
            bool is59105906Z = (instrumetnType == (int)DHMacType.EM_MIO_5910
                || instrumetnType == (int)DHMacType.EM_MIO_5906
                || instrumetnType == (int)DHMacType.EM_MIO_5910_57S);
            return is59105906Z;
        }
        /// <summary>
        /// Appends every time-type signal from the online query to
        /// m_SecondRebackParam.m_AllTimeSignals; the list is not cleared, so a second call would
        /// add duplicates.
        /// </summary>
        private void FillTimeSignals()
        {
            List<int> signalTypeList = new List<int>() { SIGNAL_TYPE.SIGNAL_TYPE_TIME };
            List<Signal> allTimeSignals = new List<Signal>();

            m_mainControl.GetOnlineQuery().FindSignal(signalTypeList, ref allTimeSignals);
            foreach (Signal s in allTimeSignals)
            {
                m_SecondRebackParam.m_AllTimeSignals.Add(s);
            }
        }

        /// <summary>
        /// Attached to each entry by AddPropertyChangedEvent; only IsChecked changes recompute the
        /// select-all state and the selected size.
        /// </summary>
        void dataReback_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsChecked":
                    SetCkAllStatus();
                    SetRebackDataSize();
                    break;
            }
        }

        /// <summary>
        /// RebackDataEnd may arrive off the UI thread, so the work is marshalled with a synchronous
        /// Dispatcher.Invoke before the collections and controls are touched.
        /// </summary>
        private void m_Project_RebackDataEnd(object sender, EventPrj e)
        {
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    DealRebackDataEnd(e);
                }));
            }
            else
            {
                DealRebackDataEnd(e);
            }
        }

        /// <summary>
        /// Runs when a run finishes playback, and ignores serials that do not resolve to an IRunEx.
        /// It clears the second playback filter first. The project counts as finished when the
        /// run's show name is in RemoveRunName or no data is left to play back. After the scope run
        /// is removed, the next checked entry starts if continuing is allowed; otherwise the helper
        /// is reset.
        /// </summary>
        private void DealRebackDataEnd(EventPrj e)
        {
            DataRebackSetup.WpfGroup currentGroup = GetCurrentGroup();
            IRunEx currentRun = m_mainControl.GetIProject().GetIRun(e.m_strRunSerial) as IRunEx;
            if (currentRun == null)
            {
                return;
            }
            SetSecondRebackParam(false);
            if (RemoveRunName.Contains(currentRun.GetShowName()) || !currentRun.GetChannelGroupManage().IsExistNeedRebackData())
            {
                // With instrument data not kept, the played entry disappears from the grid, and
                // the size is recomputed with that entry excluded.
                if (!IsSaveLinuxData)
                {
                    m_ShowRebackInfos.Remove(LastRebackData);
                    SetRebackDataSize(LastRebackData);
                }
                m_RebackHelper.StopTimer();//回放完成打断回放定时器
                m_RebackHelper.NotifyCurrnetFinish();
                m_RebackHelper.CalLeftTime();//算一次剩余时间
                SetRebackTipInfo();
            }

            DeleNoUseRun(currentGroup, currentRun);//删掉最后一个文件中的scope工程

            if (m_RebackHelper.GetContinueRebackStatus())
            {
                // RebackData returns false when no checked entry is left or the first attempt
                // returns null. The helper is reset and an error message shown only if the
                // finished run collected data; otherwise the helper keeps its state.
                bool bret = RebackData();
                if (!bret)
                {
                    CDataCollect collectData = currentRun.GetSampleDataCollect();
                    long datacount = collectData.GetTotalDataCount(currentRun.GetChannelGroupManage().GetSampleFreq());
                    if (datacount != 0)
                    {
                        m_RebackHelper.ClearAllInfo();
                        SetRebackTipInfo();
                        MessageBox.Show( ObdeVio.MultiLanguage.GetText( 24407 ) );
                    }
                }
            }
            else
            {
                m_RebackHelper.ClearAllInfo();
                SetRebackTipInfo();
                // For Linux-system instruments, the list is reloaded from the instrument once the
                // chain ends.
                bool isLinuxMac = GroupChannelManage.IsLinuxSystemMac(currentGroup.ConfigInstrumentType, currentGroup.ConfigInterfaceType);
                if (isLinuxMac)
                {
                    SetDataView();
                }
            }
        }

        /// <summary>
        /// Acts only for EM_NVR_623 groups and runs whose show name is in RemoveRunName. It finds
        /// the run directory by serial, removes the run from the project and then deletes the
        /// AnalysisTime subfolder and the first file matching a localized suffix. Each deletion
        /// swallows its own exception.
        /// </summary>
        private void DeleNoUseRun(DataRebackSetup.WpfGroup currentGroup, IRunEx currentRun)
        {
            string runSerial = currentRun.GetRunSerialNumber();
            if (currentGroup.ConfigInstrumentType == (int)DHMacType.EM_NVR_623) //卡尔曼支护回放时删除scope工程
            {
                string showName = currentRun.GetShowName();
                if (RemoveRunName.Contains(showName))
                {
                    string runDir = "";
                    List<RunInfo> keyLst = m_DHProject.GetRunInfo();
                    foreach (RunInfo kvp in keyLst)
                    {
                        if (kvp.RunSerialNumber == runSerial)
                        {
                            runDir = kvp.RunDir;
                            break;
                        }
                    }
                    
                        try
                        {
                            // A failed removal is ignored so the directory cleanup below still
                            // runs.
                            m_DHProject.RemoveRun(runSerial);
                        }
                        catch
                        { }

                        if (!string.IsNullOrEmpty(runDir))
                        {
                            //删除真阵列分析结果
                            System.IO.DirectoryInfo theFolder = new System.IO.DirectoryInfo( runDir );
                            System.IO.DirectoryInfo[] dirInfoArray = theFolder.GetDirectories();
                            // Only the first subfolder named exactly AnalysisTime is deleted,
                            // recursively.
                            foreach (System.IO.DirectoryInfo i in dirInfoArray)
                            {
                                if (i.Name == "AnalysisTime")
                                {
                                    try
                                    {
                                        System.IO.Directory.Delete(i.FullName, true);
                                    }
                                    catch
                                    { }
                                    break;
                                }
                            }


                            //删除工程中的scope文件
                            List<System.IO.FileInfo> fileinfo = ExtFun.FileNamesOfsuffix( theFolder, ObdeVio.MultiLanguage.GetText( 18545 ) );
                            if (fileinfo.Count > 0)
                            {
                                try
                                {
                                    System.IO.File.Delete(fileinfo[0].FullName);
                                }
                                catch
                                { }
                            }
                        }
                    }
            }
        }

        /// <summary>
        /// Does nothing until SetParam has supplied the hardware control and an instrument is
        /// selected.
        /// </summary>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_HardWareCtrl == null || SelectedMachine == null)
            {
                return;
            }
            this.SetDataView();
        }

        /// <summary>
        /// For EM_MIO_5910, after confirmation, all data is cleared on every instrument when
        /// combining, or on the selected one otherwise, and every loaded entry is dropped locally.
        /// For other types, only checked shown entries are deleted: by file name across instruments
        /// of the group type when combining, or as a name list on the selected instrument
        /// otherwise.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            DataRebackSetup.WpfGroup currentGroup = GetCurrentGroup();
            int machineType = currentGroup.ConfigInstrumentType;
            int interface_type = currentGroup.ConfigInterfaceType;
            List<DataReback> toDelLst = new List<DataReback>();
            if (machineType == (int)DHMacType.EM_MIO_5910)
            {
                if (FenbeVel.DHMsgBox.Show( ObdeVio.MultiLanguage.GetText( 1163 ), FenbeVel.DHMsgBoxIcon.Question) )
                {
                    bool? Combine = ckCombine.IsChecked;
                    if (Combine.Value)
                    {
                        foreach (DataReback item in m_Machines)
                        {
                            m_HardWareCtrl.ClearInstrumentData(item.IPAddress,item.MachineID);
                        }
                    }
                    else
                    {
                        if (SelectedMachine != null)
                        {
                            m_HardWareCtrl.ClearInstrumentData(SelectedMachine.IPAddress,SelectedMachine.MachineID);
                        }
                    }
                    // All loaded entries are dropped locally because the instrument's data was
                    // cleared as a whole.
                    foreach (DataReback msg in m_AllRebackInfos)
                    {
                        toDelLst.Add( msg );
                    }
                }
            }
            else
            {
                List<DataReback> files = new List<DataReback>();
                foreach (DataReback i in m_ShowRebackInfos)
                {
                    if (i.IsChecked)
                    {
                        files.Add(i);
                    }
                }
                if (files.Count > 0)
                {
                    if ( FenbeVel.DHMsgBox.Show( ObdeVio.MultiLanguage.GetText( 1141 ), FenbeVel.DHMsgBoxIcon.Question) )
                    {
                        foreach (DataReback msg in files)
                        {
                            toDelLst.Add( msg );
                        }
                        if( ckCombine.IsChecked.Value )
                        {
                            for (int i = 0; i < files.Count; ++i)
                            {
                                m_HardWareCtrl.DeleteAllInstrumentInfo(machineType,interface_type, files[i].FileName );
                            }
                        }
                        else if (SelectedMachine != null)
                        {
                            List<string> strLst = files.Select(S=>S.FileName).ToList();
                            m_HardWareCtrl.DeleteInstrumentInfo(SelectedMachine.IPAddress, SelectedMachine.MachineID,strLst);
                        }
                    }
                }
            }
            // toDelLst stays empty when the user declines or nothing is checked, so the lists are
            // then left unchanged.
            foreach( DataReback msg in toDelLst )
            {
                m_ShowRebackInfos.Remove( msg );
                m_AllRebackInfos.Remove( msg );
            }
            SetRebackDataSize();
            // SetTotalAndFreeSpace reads SelectedMachine, so an instrument must be selected here.
            SetTotalAndFreeSpace();
        }

        /// <summary>
        /// Starts a new chain: resets the helper, records the total size and count of checked
        /// entries for progress and remaining time, and starts the first entry; DealRebackDataEnd
        /// starts the ones after it.
        /// </summary>
        private void btnReback_Click(object sender, RoutedEventArgs e)
        {
            m_RebackHelper.ClearAllInfo();
            SetTotalSizeAndTotalCount();
            this.RebackData();
            txtRebackPath.Text = m_ProjectParam.CreateProjectDir;
        }

        /// <summary>
        /// Toggling combine reloads the list as either the merged view of all instruments or the
        /// selected instrument's view.
        /// </summary>
        private void ckCombine_Click(object sender, RoutedEventArgs e)
        {
            if (m_Machines == null || m_Machines.Count == 0)
            {
                return;
            }
            SetDataView();
        }

        /// <summary>
        /// With two or more grid rows selected, only those rows toggle: all checked becomes
        /// unchecked, otherwise all become checked. Otherwise every shown entry takes the
        /// IsAllChecked value. The handler is detached per entry while setting so the status and
        /// size are recomputed once at the end.
        /// </summary>
        private void btnAll_Click(object sender, RoutedEventArgs e)
        {
            bool toChecked = false;
            List<DataReback> curList;
            if (this.IsConsiderMultiOperate)
            {
                curList = GetSelectItems();
                int iSelectCount = curList.Where(s => s.IsChecked == true).ToList().Count;
                if (iSelectCount == curList.Count)
                {
                    toChecked = false;
                }
                else
                {
                    toChecked = true;
                }
            }
            else
            {
                curList = m_ShowRebackInfos.ToList();
                toChecked = IsAllChecked;
            }

            if (curList == null || curList.Count == 0)
            {
                return;
            }
            foreach (DataReback g in curList)
            {
                this.RemovePropertyChangedEvent(g);
                g.IsChecked = toChecked;
                this.AddPropertyChangedEvent(g);
            }
            SetCkAllStatus();
            SetRebackDataSize();
        }

        /// <summary>
        /// 回放数据
        /// </summary>
        private bool RebackData()
        {
            // Starts playback of the first checked shown entry and returns true if one started.
            // Each attempted entry is unchecked first, so the next call moves on. A false result
            // from CreateRunReback tries the next entry, and a null result stops the loop.
            m_RebackHelper.ClearCurrentProjectInfo();
            m_RebackHelper.StopTimer();

            if (m_ShowRebackInfos == null)
            {
                return false;
            }
            string openPrjPath = GetOpenProjPath();
            string rebackPrjPath = this.GetReBackPath()+m_ProjectParam.ProjectName;
            // With CreateProjectDir "D:\Data\" and ProjectName "P1", rebackPrjPath is
            // "D:\Data\P1\P1", which matches an open project "P1" in directory "D:\Data\P1"; any
            // mismatch closes the open project, and this happens even when nothing is checked.
            if (string.IsNullOrEmpty(openPrjPath) || string.IsNullOrEmpty(rebackPrjPath) || openPrjPath.Trim() != rebackPrjPath.Trim())
            {
                if (!string.IsNullOrEmpty(rebackPrjPath))
                {
                    m_ProjectParam.IsUserChangeProjectName = true;
                }
                m_DHProject.CloseProject();
            }

            bool bHaveReback = false;
            int iSelectCount = m_ShowRebackInfos.Where(F => F.IsChecked == true).Count();
            // Returning false with nothing checked is what ends the chain in DealRebackDataEnd.
            if (iSelectCount == 0)
            {
                return false;
            }
            List<RebackMacInfo> machineLst = new List<RebackMacInfo>();
            // Combining passes every instrument, and otherwise only the selected one, which must
            // be non-null here; each ChannelID is overwritten below with the entry's RebackID.
            if (ckCombine.IsChecked.Value)
            {
                foreach(DataReback item in m_Machines )
                {
                    machineLst.Add(new RebackMacInfo{ ChannelGroupID = item.MachineID, IP = item.IPAddress, ChannelID = item.RebackID});
                }
            }
            else
            {
                machineLst.Add(new RebackMacInfo{ ChannelGroupID = SelectedMachine.MachineID, IP = SelectedMachine.IPAddress, ChannelID = SelectedMachine.RebackID});
            }

            DataRebackSetup.WpfGroup currentGroup = GetCurrentGroup();
            foreach (DataReback i in m_ShowRebackInfos)
            {
                if (i.IsChecked && SelectedMachine != null)
                {
                    i.IsChecked = false;
                    string filename = i.FileName;
                    string dir;
                    string projectname;
                    // The name is split at the last backslash: "A\B\run1" gives dir "A\B" and
                    // projectname "run1"; a name without a backslash is used for both.
                    if (filename.Contains("\\"))
                    {
                        dir = filename.Substring(0, filename.LastIndexOf("\\"));
                        projectname = filename.Substring(filename.LastIndexOf("\\") + 1);
                    }
                    else
                    {
                        dir = projectname = filename;
                    }
                    foreach (RebackMacInfo item in machineLst)
                    {
                        item.ChannelID = i.RebackID;
                    }

                    // The trigger filter is set before the run is created and is cleared again on
                    // failure here or when the run ends.
                    SetSecondRebackParam(true);//预先设置二级回放参数
                    bool? ret = m_mainControl.GetIProject().CreateRunReback(currentGroup.ConfigInstrumentType, currentGroup.ConfigInterfaceType, filename, dir, projectname, machineLst);
                    if (!ret.HasValue)
                    {
                        SetSecondRebackParam(false);
                        break;
                    }
                    else
                    {
                        if (ret == false)
                        {
                            SetSecondRebackParam(false);
                        }
                        else
                        {
                            m_RebackHelper.SetCurrentProjectName(projectname);
                            m_RebackHelper.SetCurrentProjectSize(i.FileSize);
                            m_RebackHelper.StartTimer();
                            LastRebackData = i;
                            bHaveReback = true;
                            break;
                        }
                    }
                }
            }
            SetRebackTipInfo();
            // For Linux-system instruments, when nothing started, the list is reloaded from the
            // instrument.
            bool isLinuxMac = GroupChannelManage.IsLinuxSystemMac(currentGroup.ConfigInstrumentType, currentGroup.ConfigInterfaceType);
            if( !bHaveReback && isLinuxMac  )
            {
                SetDataView();
            }
            return bHaveReback;
        }

        /// <summary>
        /// 设置采集的二级回放数据
        /// </summary>
        /// <param name="isStartReback">启动回放</param>
        private void SetSecondRebackParam(bool isStartReback)
        {
            // Does nothing unless second playback is supported, its box is ticked and
            // SecondRebackSetWindow marked the parameters as set. It then sends the trigger
            // signal's IP, group ID and channel ID with the level, the polarity as 1 or 0, the
            // delay and the playback time; starting and stopping differ only in the flag.
            if (!m_IsSupportSecondReback)
            {
                return;
            }
            if (!cbUseSecondReback.IsChecked.Value)
            {
                return;
            }
            if (!m_SecondRebackParam.m_IsSetRebackParam)
            {
                return;
            }

            // bIsStart always equals isStartReback.
            bool bIsStart;
            if (isStartReback)
            {
                bIsStart = true;
            }
            else
            {
                bIsStart = false;
            }

            Signal sig = m_SecondRebackParam.m_TrigSignal;
            Channel_Key_Value channelKeyValue = new Channel_Key_Value(null);
            channelKeyValue.m_strIP = sig.GetMachineIP();
            channelKeyValue.m_nChannelGroupID = sig.GetMachineID();
            channelKeyValue.m_nChannelID = sig.GetMacChnID();
            channelKeyValue.m_fltValue = m_SecondRebackParam.m_TrigLevel;
            channelKeyValue.m_bStatus = m_SecondRebackParam.m_IsPositive ? 1 : 0;
            channelKeyValue.m_fltValue2 = m_SecondRebackParam.m_DelayTime;
            channelKeyValue.m_fltValue4 = m_SecondRebackParam.m_RebackTime;
            m_HardWareCtrl.SetRebackFilter(bIsStart, channelKeyValue);
        }

        /// <summary>
        /// Resets select-all, then reloads either the merged view or the selected instrument's
        /// view.
        /// </summary>
        private void SetDataView()
        {
            this.IsAllChecked = false;
            if (ckCombine.IsChecked.Value)
            {
                SetCombineDataView();
            }
            else
            {
                SetComomonDataView();
            }
        }

        /// <summary>
        /// Shows a progress tip while querying, loads the selected instrument's projects, shows its
        /// version or "--" when empty, updates the disk space and hides the tip.
        /// </summary>
        private void SetComomonDataView()
        {
            if (SelectedMachine == null)
            {
                return;
            }
            m_mainControl.ShowTip(string.Format(MultiLanguage.GetText(16096), SelectedMachine.IPAddress));

            List<RebackPrjInfo> getRunMsgDir = m_HardWareCtrl.GetInstrumentPrjInfo(SelectedMachine.IPAddress, SelectedMachine.MachineID);
            InitView(getRunMsgDir);
            if (!string.IsNullOrEmpty(SelectedMachine.MacVersion))
            {
                this.runVersion.Text = SelectedMachine.MacVersion;
            }
            else
            {
                this.runVersion.Text = "--";
            }
            SetTotalAndFreeSpace();
            m_mainControl.HideTip();
        }

        /// <summary>
        /// A value of -1 from the hardware is shown as "--"; other values are formatted as
        /// megabyte-based sizes. Requires a selected instrument.
        /// </summary>
        private void SetTotalAndFreeSpace()
        {
            int freeSpace;
            int totalVolume;
            m_HardWareCtrl.GetInstrumentFreeSpace(SelectedMachine.IPAddress,SelectedMachine.MachineID,out freeSpace, out totalVolume);
            this.runTotalSpace.Text = totalVolume == -1 ? "--" : FileSizeConverter.FormatSizeBaseM( totalVolume );
            this.runFreeSpace.Text = freeSpace == -1 ? "--" : FileSizeConverter.FormatSizeBaseM( freeSpace );
        }

        /// <summary>
        /// A project of the first instrument is shown only if every other instrument has an entry
        /// with the same name and ID, and the sizes are then summed. For example, "R1" with ID 3 at
        /// 100 on the first and 50 on the second becomes one entry of 150, while a project missing
        /// on the second is dropped. This requires at least one instrument.
        /// </summary>
        private void SetCombineDataView()
        {
            List<RebackPrjInfo> getRunMsgDir = m_HardWareCtrl.GetInstrumentPrjInfo(m_Machines[0].IPAddress,m_Machines[0].MachineID);
            m_mainControl.ShowTip(string.Format(MultiLanguage.GetText(16096), m_Machines[0].IPAddress));
            List<RebackPrjInfo> toShowRun = new List<RebackPrjInfo>();
            if (m_Machines.Count == 1)
            {
                toShowRun = getRunMsgDir;
            }
            else
            {
                List<List<RebackPrjInfo>> otherRunLst = new List<List<RebackPrjInfo>>();
                foreach (DataReback machine in m_Machines)
                {
                    // Reference comparison skips only the first instrument.
                    if (machine != m_Machines[0])
                    {
                        m_mainControl.ShowTip(string.Format(MultiLanguage.GetText(16096), machine.IPAddress));
                        List<RebackPrjInfo> runLst = m_HardWareCtrl.GetInstrumentPrjInfo(machine.IPAddress,machine.MachineID);
                        otherRunLst.Add(runLst);
                    }
                }

                foreach (RebackPrjInfo file in getRunMsgDir)
                {
                    bool isok = true;
                    long length = file.m_uSize;
                    foreach (List<RebackPrjInfo> files in otherRunLst)
                    {
                        bool isyes = false;
                        for (int k = 0; k < files.Count; k++)
                        {
                            // The first matching entry on each instrument is used.
                            if (files[k].m_strPrjName == file.m_strPrjName && files[k].m_ID == file.m_ID)
                            {
                                isyes = true;
                                length += files[k].m_uSize;
                                break;
                            }
                        }

                        if (isyes == false)
                        {
                            isok = false;
                            break;
                        }
                    }

                    if (isok == true)
                    {
                        // The summed size is written into the first instrument's RebackPrjInfo
                        // object itself.
                        file.m_uSize = length;
                        toShowRun.Add(file);
                    }
                }

            }
            InitView(toShowRun);
            m_mainControl.HideTip();
        }

        /// <summary>
        /// 初始化页面
        /// </summary>
        private void InitView(List<RebackPrjInfo> list)
        {

            // Rebuilds m_AllRebackInfos from the list, then refreshes the grid, enables playback
            // and delete only when rows are shown, and recomputes the selected size.
            m_AllRebackInfos.Clear();
            foreach (RebackPrjInfo runMsg in list)
            {

                // "SCOPE" at 1048576 bytes is skipped, while "scope" at 1048577 bytes is kept.
                if (runMsg.m_strPrjName.ToLower() == Scope.ToLower() && runMsg.m_uSize <= FileSize)
                {
                    continue;
                }
                DataReback fileInfo = new DataReback
                {
                    FileName = runMsg.m_strPrjName,
                    FileSize = runMsg.m_uSize,
                    LongTime = runMsg.m_tmTime,
                    RebackID = runMsg.m_ID,
                };
                fileInfo.Fill(runMsg.m_lstChannelStatusInfo);
                string fileName = fileInfo.FileName;
                if (!string.IsNullOrEmpty(fileName))
                {
                    fileName = fileName.ToLower();
                    // Only the last path segment is compared, so "A\Scope" is also marked as not
                    // playable.
                    if (fileName.Contains("\\"))
                    {
                        fileName = fileName.Substring(fileName.LastIndexOf("\\") + 1);
                    }
                    if (fileName == Scope.ToLower())
                    {
                        fileInfo.CanReback = false;
                    }
                }
                // Subscribing lets check changes update the select-all state and the size text.
                this.AddPropertyChangedEvent(fileInfo);
                m_AllRebackInfos.Add(fileInfo);
            }

            RefreshDataGrid();
            if (m_ShowRebackInfos.Count == 0)
            {
                this.btnReback.IsEnabled = false;
                this.btnDelete.IsEnabled = false;
            }
            else
            {
                this.btnReback.IsEnabled = true;
                this.btnDelete.IsEnabled = true;
            }
            SetRebackDataSize();
        }

        /// <summary>
        /// Opens a folder picker at the current project directory and passes an accepted choice to
        /// CreateProjectPath.
        /// </summary>
        private void btnBrowserClick(object sender, RoutedEventArgs e)
        {
            string defaultPath = m_ProjectParam.CreateProjectDir;
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            folderBrowserDialog.SelectedPath = defaultPath;
            folderBrowserDialog.ShowNewFolderButton = true;
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string newPath = folderBrowserDialog.SelectedPath;
                this.CreateProjectPath(newPath);
            }
        }

        private void txtRebackPath_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter takes the same path as losing focus.
                txtRebackPath_LostFocus(null, null);
            }
        }

        /// <summary>
        /// Creates the directory if it is missing; any exception, such as an invalid path, restores
        /// the text box from the parameters.
        /// </summary>
        private void txtRebackPath_LostFocus(object sender, RoutedEventArgs e)
        {
            string newPath = txtRebackPath.Text;
            try
            {
                if (!System.IO.Directory.Exists(newPath))
                {
                    System.IO.Directory.CreateDirectory(newPath);
                }
                CreateProjectPath(newPath);
            }
            catch
            {
                txtRebackPath.Text = m_ProjectParam.CreateProjectDir;
            }
        }

        /// <summary>
        /// An unchanged path returns at once. Only an existing, non-empty directory is accepted; it
        /// updates CreateProjectDir and the change flag, and anything else leaves the parameters as
        /// they were.
        /// </summary>
        private void CreateProjectPath(string newPath)
        {
            string createOldPath = m_ProjectParam.CreateProjectDir;
            if (newPath == createOldPath)
            {
                return;
            }
            if (!string.IsNullOrEmpty(newPath) && System.IO.Directory.Exists(newPath))
            {
                m_ProjectParam.CreateProjectDir = newPath;
                m_ProjectParam.IsUserChangeProjectName = true;
                txtRebackPath.Text = newPath;
            }
        }

        private void txtProjectName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtProjectName_LostFocus(null, null);
            }
        }

        /// <summary>
        /// A name rejected by CheckNameValid leaves the parameter unchanged, and the text box keeps
        /// the typed text.
        /// </summary>
        private void txtProjectName_LostFocus(object sender, RoutedEventArgs e)
        {
            string newName = txtProjectName.Text;
            if (!FenbeVel.WpfExtFun.CheckNameValid(newName))
            {
                return;
            }
            m_ProjectParam.ProjectName = newName;
            m_ProjectParam.IsUserChangeProjectName = true;
        }

        /// <summary>
        /// "D:\Data\" with project "P1" gives "D:\Data\P1\".
        /// </summary>
        private string GetReBackPath()
        {
            string rebackprojectpath = m_ProjectParam.CreateProjectDir + m_ProjectParam.ProjectName + "\\";
            return rebackprojectpath;
        }

        /// <summary>
        /// Returns "" when the project has no directory or name; otherwise it joins them, adding a
        /// backslash when needed, so "D:\Data\P1" and "P1" give "D:\Data\P1\P1".
        /// </summary>
        private string GetOpenProjPath()
        {
            string path = m_DHProject.GetProjectDir();
            string name = m_DHProject.GetProjectName();
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(name))
            {
                return "";
            }
            if (!path.EndsWith("\\"))
            {
                path = path + "\\";
            }
            string fullpath = path + name;
            return fullpath;
        }

        /// <summary>
        /// Accepts 1 to 365 days inclusive, stored truncated to int; an out-of-range value is
        /// replaced by the stored value.
        /// </summary>
        private void keepDataValueChanged(object sender, RoutedEventArgs e)
        {
            if (nbKeepData.Value >= 1 && nbKeepData.Value <= 365)
            {
                m_SystemParam.m_MacSaveDay = (int)nbKeepData.Value;
            }
            else
            {
                nbKeepData.Value = m_SystemParam.m_MacSaveDay;
            }
        }

        private void cbDelData_Click(object sender, RoutedEventArgs e)
        {
            m_SystemParam.m_IsDelMacOverdueData = cbDelData.IsChecked.Value;
        }

        private List<DataReback> GetSelectItems()
        {
            List<DataReback> list = new List<DataReback>();
            foreach (DataReback item in this.datagrid.SelectedItems)
            {
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// True only when two or more grid rows are selected.
        /// </summary>
        private bool IsConsiderMultiOperate
        {
            get
            {
                int isum = GetSelectItems().Count;
                if (isum <= 1)
                {
                    return false;
                }
                return true;
            }
        }

        private void AddPropertyChangedEvent(DataReback dataReback)
        {
            if (dataReback != null)
            {
                dataReback.PropertyChanged += new PropertyChangedEventHandler(dataReback_PropertyChanged);
            }
        }

        private void RemovePropertyChangedEvent(DataReback dataReback)
        {
            if (dataReback != null)
            {
                dataReback.PropertyChanged -= new PropertyChangedEventHandler(dataReback_PropertyChanged);
            }
        }

        /// <summary>
        /// True only when every shown entry is checked, and also true for an empty grid; the
        /// assignment is queued with BeginInvoke, so it happens after the current handler returns.
        /// </summary>
        private void SetCkAllStatus()
        {
            bool isAllCheck = true;
            foreach (DataReback i in this.m_ShowRebackInfos)
            {
                if (!i.IsChecked)
                {
                    isAllCheck = false;
                    break;
                }
            }
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                    IsAllChecked = isAllCheck;
            }));
        }

        /// <summary>
        /// 设置主动回放总大小和总工程数
        /// </summary>
        private void SetTotalSizeAndTotalCount()
        {
            // Zeroed first so the helper holds zero totals when nothing is shown or checked;
            // checked sizes 300 and 200 give a total of 500 and a count of 2.
            m_RebackHelper.SetTotalSize(0);
            m_RebackHelper.SetTotalRebackCount(0);
            if (this.m_ShowRebackInfos == null || this.m_ShowRebackInfos.Count==0)
            {
                return;
            }
            List<DataReback> lst = this.m_ShowRebackInfos.Where(s => s.IsChecked == true).ToList();
            if (lst == null || lst.Count == 0)
            {
                return;
            }
            long total = 0;
            for (int i = 0; i < lst.Count; i++)
            {
                 total += lst[i].FileSize;
            }
            m_RebackHelper.SetTotalSize(total);
            m_RebackHelper.SetTotalRebackCount(lst.Count);
        }

        /// <summary>
        /// Sums FileSize over the checked shown entries, leaving out those passed in; checked sizes
        /// 10 and 20 with the 20 entry passed give 10. A zero total blanks the text.
        /// </summary>
        private void SetRebackDataSize(params DataReback[] lstNotCondider)
        {
            long totalSize =0;
            string text = "";

            if (this.m_ShowRebackInfos != null)
            {
                for (int i = 0; i < m_ShowRebackInfos.Count; i++)
                {
                    DataReback data = m_ShowRebackInfos[i];
                    if (data != null)
                    {
                        if (data.IsChecked)
                        {
                            if (lstNotCondider == null || !lstNotCondider.Contains(data))
                            {
                                totalSize += data.FileSize;
                            }
                        } 
                    }
                }
            }
            
            if (totalSize == 0)
            {
                text = "";
            }
            else
            {
                text = string.Format(ObdeVio.MultiLanguage.GetText(24401), FileSizeConverter.FormatSize(totalSize));
            }
            this.tbRebackDataSize.Text = text;
        }

        /// <summary>
        /// Starts from the base title; when the helper has a current project, it appends the name
        /// and then the played count, the total count and the remaining time, each only when above
        /// zero.
        /// </summary>
        private void SetRebackTipInfo()
        {
            string title = ObdeVio.MultiLanguage.GetText(1154);
            if (!string.IsNullOrEmpty(m_RebackHelper.GetCurrentProjectName()))
            {
            // 数据回放
            // AB.pst(223 MB) | 正在回放第1个工程 | 已回放3个,待回放7个 预计剩余时间 0:02:38
                title += "--";
                title += string.Format(ObdeVio.MultiLanguage.GetText(24402), m_RebackHelper.GetCurrentProjectName());

                int totalCount = m_RebackHelper.GetTotalRebackCount();
                int haveCount = m_RebackHelper.GetHaveRebackCount();

                if (haveCount > 0)
                {
                    title += "    ";
                    title += string.Format(ObdeVio.MultiLanguage.GetText(24404), haveCount);
                }

                if (totalCount > 0)
                {
                    title += "    ";
                    title += string.Format(ObdeVio.MultiLanguage.GetText(24405), totalCount);
                }

                if (m_RebackHelper.GetLeftTime() > 0)
                {
                    title += "    ";
                    title += string.Format(ObdeVio.MultiLanguage.GetText(24403), m_RebackHelper.GetLeftTime());
                }
            }
            if (string.IsNullOrEmpty(title))
            {
                title = ObdeVio.MultiLanguage.GetText(1154);
            }
            this.Title = title;
        }

        /// <summary>
        /// Only clears the continue flag: the current run keeps playing, and when it ends
        /// DealRebackDataEnd resets the helper instead of starting the next entry.
        /// </summary>
        private void btnStopReback_Click(object sender, RoutedEventArgs e)
        {
            m_RebackHelper.SetContinueRebackStatus(false);
        }

        /// <summary>
        /// Modal dialog that edits m_SecondRebackParam in place.
        /// </summary>
        private void btnSecondReback_Click(object sender, RoutedEventArgs e)
        {
            SecondRebackSetWindow win = new SecondRebackSetWindow();
            win.SetParam(m_SecondRebackParam);
            win.Owner = this;
            win.ShowDialog();
        }

        /// <summary>
        /// Copies m_AllRebackInfos and sorts it newest first, except for EM_NVR_2018, which keeps
        /// the loaded order. When the type filter is visible, the first choice keeps all entries
        /// and any other keeps names containing its text (case-sensitive). Check states are kept,
        /// and a group must be selected when entries exist.
        /// </summary>
        private void RefreshDataGrid()
        {
            List<DataReback> topapperRunLst = new List<DataReback>();

            if (m_AllRebackInfos.Count > 0)
            {
                List<DataReback> sortLst = new List<DataReback>();
                foreach (DataReback msg in m_AllRebackInfos)
                {
                    sortLst.Add(msg);
                }
                DataRebackSetup.WpfGroup group = GetCurrentGroup();
                if (group.ConfigInstrumentType != (int)DHMacType.EM_NVR_2018)
                {
                    sortLst.Sort(this.SortByDateTime);
                }
                if (this.tbMachineType.Visibility == System.Windows.Visibility.Visible && cmbMachineType.SelectedItem != null)
                {
                    string machineType = cmbMachineType.SelectedItem.ToString();
                    foreach (DataReback data in sortLst)
                    {
                        if (machineType == m_lstMachineName[0] || data.FileName.Contains(machineType))
                        {
                            topapperRunLst.Add(data);
                        }
                    }

                }
                else
                {
                    foreach (DataReback data in sortLst)
                    {
                        topapperRunLst.Add(data);
                    }
                }
            }
            m_ShowRebackInfos.Clear();
            foreach (DataReback msg in topapperRunLst)
            {
                m_ShowRebackInfos.Add(msg);
            }

        }

        /// <summary>
        /// Refilters the loaded entries without querying the instruments again.
        /// </summary>
        private void cmbMachineType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshDataGrid();
        }

        /// <summary>
        /// After confirmation, formats the disk of every instrument in the group. A failure marks
        /// the result but does not stop the others, and the list is reloaded before the result
        /// message.
        /// </summary>
        private void btnFormatDisk_Click(object sender, RoutedEventArgs e)
        {
            if (m_Machines.Count == 0)
            {
                return;
            }
            bool isYes = FenbeVel.WpfUtil.WinMsgBox(24422, FenbeVel.DHMsgBoxIcon.Question);
            if (isYes == false)
            {
                return;
            }
            bool isSuccess = true;
            foreach (DataReback cl in m_Machines)
            {
                if( !m_mainControl.GetHardWareCtrl().FormatDisk(cl.IPAddress, cl.MachineID) )
                {
                    isSuccess = false;
                }
            }
            this.SetDataView();
            if (isSuccess)
            {
                FenbeVel.WpfUtil.WinMsgBox(24420, FenbeVel.DHMsgBoxIcon.Information);
            }
            else
            {
                FenbeVel.WpfUtil.WinMsgBox(24421, FenbeVel.DHMsgBoxIcon.Error);
            }
        }

        #region PropertyChanged 事件相关代码

        //添加PropertyChanged事件回调处理器
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised by IsSaveLinuxData and IsAllChecked so bound controls update.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion
    }
}
