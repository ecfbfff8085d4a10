/*
 * Lets the user set up a single StrengMapGroup. The project's run signals are gathered into the
 * shared static StrengMapParams.InputSignals list, and two of them are paired per grid cell by
 * hand or automatically; the pairs can also be cleared. The calculation runs on a background
 * thread. StrengthMapProxy reuses the first group with id 2 in the analysis or creates one, and
 * its StrengMapParams becomes the view's DataContext. The view gets a proxy only through BindData,
 * which runs on load when a group exists or from the create button. Delete removes the group and
 * drops the proxy. Button states follow Validation and then ExistGroup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ObdeVio;
namespace Algorithm
{
    /// <summary>
    /// StrengthMapView.xaml 的交互逻辑
    /// </summary>
    public partial class StrengthMapView : UserControl
    {
        private Analysis analysisAcoustics;
        /// <summary>
        /// Null until BindData passes Validation, and set back to null by Delete.
        /// </summary>
        private StrengthMapProxy proxy;
        private ILookupSignal lookupSignal;
        private IProject project;


        public StrengthMapView(AnalysisAcoustics analysis, ILookupSignal lookSignal, IProject project)
        {
            InitializeComponent();
            analysisAcoustics = analysis;
            lookupSignal = lookSignal;

            this.project = project;
            smIP.Visibility = System.Windows.Visibility.Collapsed;

            // Removing before adding keeps the handler from being attached twice.
            dhcGrid.SelectedCellsChanged -= dhcGrid_SelectedCellsChanged;
            dhcGrid.SelectedCellsChanged += dhcGrid_SelectedCellsChanged;

            // Project and analysis data are read when the control loads, not during construction.
            this.Loaded += StrengthMapView_Loaded;

        }

        /// <summary>
        /// 数据表格选中项改变
        /// </summary>
        private void dhcGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            // The grid's selection event only triggers the refresh. The current channel is the
            // first item in ChannelInfoList whose IsSelected flag is true, so when several are
            // flagged the earliest one wins.
            if (dhcGrid.SelectedCells != null && dhcGrid.SelectedCells.Count > 0)
            {
                List<StrengMapChannel> items = proxy.DataContent.ChannelInfoList.Where(F => F.IsSelected == true).ToList();
                if (items != null && items.Count > 0)
                {
                    currentGridContent = items[0];
                    // Both signal names are shown when at least one of the pair is assigned;
                    // otherwise the localized placeholder text is shown.
                    runChannelName.Text = currentGridContent != null && (currentGridContent.FirstSignal != null || currentGridContent.SecondSignal != null) ?
                        string.Format("{0}       {1}", currentGridContent.FirstSignalName, currentGridContent.SecondSignalName) : MultiLanguage.GetText(8158);
                }
                else
                {
                    currentGridContent = null;
                    runChannelName.Text = MultiLanguage.GetText(8158);
                }
            }
            else
            {
                currentGridContent = null;
                runChannelName.Text = MultiLanguage.GetText(8158);
            }
        }

        private void StrengthMapView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Data is bound on load only when the analysis already holds a group with id 2;
            // otherwise nothing is bound until the create button is pressed.
            if (analysisAcoustics != null && analysisAcoustics.FindPrjGroup(2).Count > 0)
            {
                BindData();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Only acts while the parameter panel is visible. It switches to the output-item list
            // for the proxy's group and installs a CloseControl callback that switches back and
            // then clears itself, so it runs once.
            if (smIP.Visibility == Visibility.Visible)
            {
                smIP.Visibility = Visibility.Collapsed;
                myItems.Visibility = Visibility.Visible;

                myItems.CloseControl = (group) =>
                {
                    smIP.Visibility = Visibility.Visible;
                    myItems.Visibility = Visibility.Collapsed;
                    myItems.CloseControl = null;
                };
                myItems.DisplayGroup = OutputItemsHelper.Transfer(new List<Group>(new Group[] { proxy.Group }));
            }
        }
        private StrengMapChannel currentGridContent = null;
        private void dhcGridSelectedChanged(StrengMapChannel content)
        {
            // Sets the current channel directly and updates the label by the same rule as
            // dhcGrid_SelectedCellsChanged; null content shows the placeholder.
            currentGridContent = content;
            runChannelName.Text = currentGridContent != null && (currentGridContent.FirstSignal != null || currentGridContent.SecondSignal != null) ?
                string.Format("{0}       {1}", currentGridContent.FirstSignalName, currentGridContent.SecondSignalName) : MultiLanguage.GetText(8158);

        }

        /// <summary>
        /// 新建按钮点击
        /// </summary>
        private void btnCreate_Click(object sender, RoutedEventArgs e)
        {
            // BindData builds the proxy, which creates a new group when none exists. Setting the
            // row and column counts to 1 raises PropertyChanged, and DataContent_PropertyChanged
            // passes the new size on to dhcGrid.
            BindData();
            proxy.DataContent.RowCount = 1;
            proxy.DataContent.ColumnCount = 1;

            smIP.Visibility = Visibility.Visible;
            myItems.Visibility = System.Windows.Visibility.Collapsed;

            btnCreate.IsEnabled = false;
            btnDelete.IsEnabled = true;
            btnOLS.IsEnabled = true;
        }

        /// <summary>
        /// 删除按钮点击
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // The panels are hidden and the buttons reset before Delete removes the group from the
            // analysis and drops the proxy.
            smIP.Visibility = Visibility.Collapsed;
            myItems.Visibility = System.Windows.Visibility.Collapsed;

            btnCreate.IsEnabled = true;
            btnDelete.IsEnabled = false;
            btnOLS.IsEnabled = false;

            this.Delete();

        }


        private void BindData()
        {
            // Validation fails when no project is open or it has no runs. The proxy is then left
            // as it is and the buttons stay disabled.
            if (!Validation()) return;
            // The first call builds the proxy. Later calls keep it and mark IsExist when it
            // already holds a group.
            if (proxy == null) { proxy = new StrengthMapProxy(analysisAcoustics as AnalysisAcoustics, lookupSignal, project); }
            else
            {
                if (proxy.Group != null)
                    proxy.IsExist = true;
            }
            this.DataContext = proxy.DataContent;
            if (proxy.DataContent != null)
            {
                dhcGrid.RowLength = proxy.DataContent.RowCount;
                dhcGrid.ColumnLength = proxy.DataContent.ColumnCount;

                this.proxy.DataContent.PropertyChanged -= DataContent_PropertyChanged;
                this.proxy.DataContent.PropertyChanged += DataContent_PropertyChanged;
                // The data source is reassigned from a thread-pool delegate that marshals back
                // through Dispatcher.Invoke. The assignment therefore runs on the UI thread after
                // the current handler returns, not inside BindData.
                Action action = () =>
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // Clearing the source before reassigning gives the grid two assignments
                        // even though the same list instance is set again.
                        dhcGrid.DataSource = null;
                        dhcGrid.DataSource = proxy.DataContent.ChannelInfoList;
                    }));
                };
                action.BeginInvoke(null, null);
            }

            // The proxy constructor always sets IsExist to true, so a successful BindData leaves
            // the view in its group-exists state.
            ExistGroup(proxy.IsExist);
        }

        private bool Validation()
        {
          
            bool flag = false;
            // A closed project, a null run list or an empty run list all fail here and show the
            // first message.
            if (!project.IsOpenProject() || project.GetRunInfo() == null || project.GetRunInfo().Count == 0)
            {
                this.txtMsg.Text = ObdeVio.MultiLanguage.GetText(8202);
            }
            else if (project.GetRunInfo() == null || project.GetRunInfo().Count == 0)
            {
                this.txtMsg.Text = ObdeVio.MultiLanguage.GetText(8203);
            }
            else
            {
                flag = true;
            }
            if (!flag)
            {
                btnCal.IsEnabled = false;
                btnCreate.IsEnabled = false;
                btnDelete.IsEnabled = false;
                btnOLS.IsEnabled = false;
                this.txtMsg.Visibility = Visibility.Visible;
            }
            else
            {
                // On success only the create button is enabled; ExistGroup then enables the rest
                // when a group exists.
                btnCal.IsEnabled = false;
                btnCreate.IsEnabled = true;
                btnDelete.IsEnabled = false;
                btnOLS.IsEnabled = false;
                this.txtMsg.Visibility = Visibility.Collapsed;
            }
            return flag;
        }
        /// <summary>
        /// 根据是否已有分组设置控件状态
        /// </summary>
        private void ExistGroup(bool isExistGroup = false)
        {
            // The header is shown in both states. The parameter panel and the delete, OLS and
            // calculate buttons are available only when a group exists, and create only when none
            // does.
            gdHeader.Visibility = Visibility.Visible;
            if (isExistGroup)
            {
                smIP.Visibility = Visibility.Visible;
                myItems.Visibility = System.Windows.Visibility.Collapsed;
                btnCreate.IsEnabled = false;
                btnDelete.IsEnabled = true;
                btnOLS.IsEnabled = true;
                btnCal.IsEnabled = true;
            }
            else
            {
                smIP.Visibility = Visibility.Collapsed;
                myItems.Visibility = System.Windows.Visibility.Collapsed;
                btnCreate.IsEnabled = true;
                btnDelete.IsEnabled = false;
                btnOLS.IsEnabled = false;
                btnCal.IsEnabled = false;
            }
        }

        void DataContent_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only RowCount and ColumnCount are passed on to the grid's dimensions. Each is
            // followed by a source reset so the cells are rebuilt for the new size; other property
            // names are ignored.
            switch (e.PropertyName)
            {
                case "RowCount":
                    dhcGrid.RowLength = proxy.DataContent.RowCount;
                    dhcGrid.DataSource = null;
                    dhcGrid.DataSource = proxy.DataContent.ChannelInfoList;
                    break;
                case "ColumnCount":
                    dhcGrid.ColumnLength = proxy.DataContent.ColumnCount;
                    dhcGrid.DataSource = null;
                    dhcGrid.DataSource = proxy.DataContent.ChannelInfoList;
                    break;
            }
        }

        private void Delete()
        {
            if (proxy != null)
            {
                if (proxy.DataContent != null)
                {
                    // The handler is detached before DataContent is dropped so the old parameters
                    // no longer resize the grid. Once proxy is null, the next BindData builds a
                    // new one, which finds no group and creates one.
                    this.proxy.DataContent.PropertyChanged -= DataContent_PropertyChanged;
                }
                analysisAcoustics.DelPrjGroup(proxy.Group);
                proxy.Group = null;
                proxy.DataContent = null;
                proxy = null;
                this.DataContext = null;
            }
        }

        private void btnAuto_Click(object sender, RoutedEventArgs e)
        {
            // Every cell's channel is auto-filled through SetSelectItem, then the source is reset
            // so the grid shows the new pairs.
            foreach (var item in dhcGrid.DataSource)
            {
                StrengMapChannel currentItem = item as StrengMapChannel;
                SetSelectItem(currentItem);
            }
            dhcGrid.DataSource = null;
            dhcGrid.DataSource = proxy.DataContent.ChannelInfoList;
        }

        private void btnHandle_Click(object sender, RoutedEventArgs e)
        {
            // The selected list signal fills the first empty slot of the current channel, first
            // before second. When both are already set, the click only recomputes IsCompleted.
            MuliRunChannel item = lstInputSignals.SelectedItem as MuliRunChannel;
            if (currentGridContent != null && item != null)
            {
                if (currentGridContent.FirstSignal == null)
                { currentGridContent.FirstSignal = item; }
                else
                    if (currentGridContent.SecondSignal == null)
                    {
                        currentGridContent.SecondSignal = item;
                    }
                currentGridContent.IsCompleted = currentGridContent.SecondSignal != null && currentGridContent.FirstSignal != null;

            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (currentGridContent != null)
            {
                currentGridContent.FirstSignal = null;
                currentGridContent.SecondSignal = null;
                currentGridContent.IsCompleted = false;
            }
        }

        private void btnCancelAll_Click(object sender, RoutedEventArgs e)
        {
            // Items that are not StrengMapChannel are skipped; channels are cleared in place
            // without resetting the data source.
            foreach (var item in dhcGrid.DataSource)
            {
                StrengMapChannel currentItem = item as StrengMapChannel;
                if (currentItem != null)
                {
                    currentItem.FirstSignal = null;
                    currentItem.SecondSignal = null;
                    currentItem.IsCompleted = false;
                }
            }

        }

        /// <summary>
        /// 计算
        /// </summary>
        private void btnCal_Click(object sender, RoutedEventArgs e)
        {

            if (proxy != null && proxy.Group != null)
            {
                // The calculation runs on a thread-pool thread through the delegate's BeginInvoke,
                // and CalatureCompleted is its completion callback that hides the loading
                // indicator.
                Action action = () =>
                {
                    proxy.Group.Calature();
                };
                this.ccLoading.Visibility = Visibility.Visible;
                action.BeginInvoke(CalatureCompleted, null);
            }
        }

        private void CalatureCompleted(Object o)
        {
            // The callback runs on the worker thread, so the indicator is hidden through the
            // dispatcher.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.ccLoading.Visibility = Visibility.Collapsed;
            }), null);
        }


        private void SetSelectItem(StrengMapChannel currentItem)
        {
            // Completed channels are left as they are, and so is everything when InputSignals is
            // empty. The first slot takes the first input when it is empty or has no signal. The
            // second takes the first input not equal to the first slot, so with a single input it
            // stays null and IsCompleted stays false. Example: inputs [A, B] and an empty channel
            // give First = A, Second = B.
            if (currentItem != null
                && !currentItem.IsCompleted
                && StrengMapParams.InputSignals.Count > 0
                )
            {
                if (currentItem.FirstSignal == null || currentItem.FirstSignal.CurrentSignal == null)
                {
                    currentItem.FirstSignal = StrengMapParams.InputSignals[0];
                }
                if (currentItem.SecondSignal == null || (currentItem.SecondSignal.CurrentSignal == null && StrengMapParams.InputSignals.Count > 0))
                {
                    currentItem.SecondSignal = StrengMapParams.InputSignals.FirstOrDefault(s => !Equals(s, currentItem.FirstSignal));
                }
                currentItem.IsCompleted = currentItem.SecondSignal != null && currentItem.FirstSignal != null;
            }
        }

    }

    /// <summary>
    /// Pairs a StrengMapGroup with its StrengMapParams for the view; the constructor decides
    /// whether an existing group is reused or a new one is created.
    /// </summary>
    public class StrengthMapProxy : NotifyPropertyChanged
    {
        public StrengMapGroup Group;
        public StrengMapParams DataContent;

        private IProject project;
        private ILookupSignal lookupSignal;
        private AnalysisAcoustics analysisAcoustics;
        private bool isExist;
        /// <summary>
        /// 是否已有分组
        /// </summary>
        public bool IsExist
        {
            get { return isExist; }
            set
            {
                if (isExist != value)
                {
                    isExist = value;
                }
            }
        }

        public StrengthMapProxy(AnalysisAcoustics analysis, ILookupSignal lookSignals, IProject mProject)
        {
            analysisAcoustics = analysis;
            lookupSignal = lookSignals;
            project = mProject;
            // FindSignals must run before the reuse branch, because that branch removes
            // already-paired signals from the freshly rebuilt InputSignals list.
            this.Group = FindGroup();
            FindSignals();
            if (this.Group != null)
            {
                this.DataContent = this.Group.StrengMapAlgorithm.DataContent;
                //已添加的之前的信号集
                foreach (StrengMapChannel item in DataContent.ChannelInfoList)
                {
                    // For each saved channel, the first input whose signal serial number matches
                    // the stored first-signal serial moves from InputSignals to removeSignals, so
                    // it is no longer offered. The second serial is handled the same way, and a
                    // serial with no match leaves both lists unchanged.
                    List<MuliRunChannel> items = StrengMapParams.InputSignals != null && StrengMapParams.InputSignals.Count > 0 ? StrengMapParams.InputSignals.Where(F => F.CurrentSignal.GetSerialNumber() == item.FirstSignalSerial).ToList() : null;
                    if (items != null && items.Count > 0)
                    {
                        StrengMapParams.InputSignals.Remove(items[0]);
                        StrengMapParams.removeSignals.Add(items[0]);
                    }
                    items = null;
                    items = StrengMapParams.InputSignals != null && StrengMapParams.InputSignals.Count > 0 ? StrengMapParams.InputSignals.Where(F => F.CurrentSignal.GetSerialNumber() == item.SecondSignalSerial).ToList() : null;
                    if (items != null && items.Count > 0)
                    {
                        StrengMapParams.InputSignals.Remove(items[0]);
                        StrengMapParams.removeSignals.Add(items[0]);
                    }

                }
            }
            else
            {
                DataContent = new StrengMapParams();
                // With no group found, a new one is created under the same id 2 that FindGroup
                // searches. The fresh parameters are attached to it and receive its algorithm.
                this.Group = analysis.PrjAnalysisCreateGroup(2) as StrengMapGroup;

                this.Group.Param = DataContent;
                DataContent.Algoritm = this.Group.StrengMapAlgorithm;

            }
            // In both branches parameter changes are forwarded to the group's algorithm; removing
            // first keeps a reused DataContent from getting the handler twice.
            this.DataContent.PropertyChanged -= Group.StrengMapAlgorithm.AlgoPropertyChanged;
            this.DataContent.PropertyChanged += Group.StrengMapAlgorithm.AlgoPropertyChanged;

            IsExist = true;

        }
        /// <summary>
        /// 根据ID查找分组
        /// </summary>
        private StrengMapGroup FindGroup()
        {
            // Only the first group found is used. A null list, an empty list or a first item that
            // is not a StrengMapGroup all give null.
            List<Group> strengMapGroup = analysisAcoustics.FindPrjGroup(2);
            if (strengMapGroup != null && strengMapGroup.Count > 0)
            {
                return strengMapGroup[0] as StrengMapGroup;
            }
            return null;
        }


        private void FindSignals()
        {
            // InputSignals is static, so it is shared by every proxy and emptied before each
            // rebuild. removeSignals is cleared at the end, so removals from an earlier build are
            // forgotten until the constructor repeats them.
            if (StrengMapParams.InputSignals == null)
            {
                StrengMapParams.InputSignals = new System.Collections.ObjectModel.ObservableCollection<MuliRunChannel>();
            }
            else
            {
                StrengMapParams.InputSignals.Clear();
            }
            List<RunInfo> runInfos = project.GetRunInfo();
            List<Signal> tmepSignalList = new List<Signal>();
            // The accepted signal types come from the algorithm query for group id 2 and apply to
            // every run.
            List<int> signals = analysisAcoustics.m_AlgorithmQuery.GetGroupInputSignalType(2, 0);
            foreach (RunInfo item in runInfos)
            { 
                tmepSignalList.Clear();
                // Runs without a lookup are skipped, and tmepSignalList is cleared for each run so
                // one run's signals are not added again for the next.
                ILookupSignal lookupSignal = project.GetRunLookupSignal(item.RunSerialNumber);
                if (lookupSignal != null)
                {
                    lookupSignal.FindSignal(signals, ref tmepSignalList, true, false);
                    foreach (Signal s in tmepSignalList)
                    {
                        // The display name joins run name and signal name, e.g. run "R1" with
                        // signal "S" gives "R1-S".
                        MuliRunChannel muliRunChannel = new MuliRunChannel()
                        {
                            CurrentSignal = s,
                            DisplayName = string.Format("{0}-{1}", item.Name, s.GetName())
                        };
                        //判断一下有没有相同的信号量
                        if (!StrengMapParams.InputSignals.Contains(muliRunChannel))
                        {
                            StrengMapParams.InputSignals.Add(muliRunChannel);
                        }
                    }

                }
            }

            StrengMapParams.removeSignals.Clear();
        }

    }
}
