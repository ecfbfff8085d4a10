/*
 * Shows the project's channels in a list with a run filter combo box, and lets the user open a
 * repair dialog for a group of channels from the context menu. On load it builds one row per
 * hardware channel and signal for every run, and adds each run's display name after the all-runs
 * entry. Choosing an entry rebuilds the bound collection, the statistics text and the optional
 * balance column, then selects the first row. Selection and double-click events are raised again
 * for the owning module, which reads the selection through GetSelectItem and walks
 * WPFChannelInfoes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using ObdeVio;
using Common;
using ParamCommonControl;
using System.Collections.ObjectModel;
using FenbeVel;
using System.ComponentModel;
using Algorithm;
using Channel;

namespace MilaRix
{
    /// <summary>
    /// ChannelView.xaml 的交互逻辑
    /// </summary>
    public partial class ChannelView : UserControl, INotifyPropertyChanged, IDisposable
    {
        private IMainController mainController;    //主控切片指针
        protected Algorithm.IProject m_Project;                //主线程工程变量

        /// <summary>
        /// Rows for the current run choice. A new instance is built on each filter change, and the
        /// setter raises PropertyChanged so bindings pick up the new instance.
        /// </summary>
        private ObservableCollection<ParamCommonControl.WPFChannelInfo> _WPFChannelInfoes;
        /// <summary>
        /// Index 0 is the all-runs text added in the constructor; FillListViewData then appends one
        /// display name per run, in run order.
        /// </summary>
        ObservableCollection<string> _testNames;
        public ObservableCollection<ParamCommonControl.WPFChannelInfo> WPFChannelInfoes
        {
            get { return _WPFChannelInfoes; }
            set
            {
                _WPFChannelInfoes = value;
                OnPropertyChanged("WPFChannelInfoes");
            }
        }

        /// <summary>
        /// Every row of every run, filled once on load; filtering copies rows from here into
        /// WPFChannelInfoes.
        /// </summary>
        List<ParamCommonControl.WPFChannelInfo> ListWPFChannelInfo;
        /// <summary>
        /// Hardware channels of the rows now shown, used for the statistics text and the
        /// balance-channel check.
        /// </summary>
        List<HardChannel> lstHardChannel;
        /// <summary>
        /// Position the balance column had when it was last removed; -1 means it has never been
        /// removed, so no reinsertion is tried.
        /// </summary>
        private int balanceColumnIndex = -1;

        private string _TestDetails;
        public string TestDetails
        {
            get { return _TestDetails; }
            set
            {
                _TestDetails = value;
                OnPropertyChanged("TestDetails");
            }
        }

        public ParamCommonControl.WPFChannelInfo SelectedChannel;//当前选中的通道信息

        IHardWareCtrl m_HardWareCtrl;//硬件控制指针
        
        #region 事件
        public event System.Windows.Input.MouseButtonEventHandler m_ChannelDoubleClick;
        public event SelectionChangedEventHandler m_SelectionChanged;
        #endregion

        public ChannelView()
        {
            InitializeComponent();

            // The view is its own binding source for WPFChannelInfoes and TestDetails.
            DataContext = this;
            _testNames = new ObservableCollection<string>() { ObdeVio.MultiLanguage.GetText(1806) };
            // Data loads on Loaded rather than here because SetQuery only supplies the controller
            // after construction.
            this.Loaded += new System.Windows.RoutedEventHandler(AnalysisChannel_Loaded);
        }

        #region 初始化
        /// <summary>
        /// 初始化设置入参函数
        /// </summary>
        public void SetQuery(IMainController mainController, IHardWareCtrl hardWareCtrl,IProject m_Project)
        {
            this.mainController = mainController;
            m_HardWareCtrl = hardWareCtrl;
      
        }

        #endregion
        #region 释放函数
        public void Dispose()
        {
          
        }
        #endregion

        #region 控件事件响应函数
        /// <summary>
        /// 加载事件响应函数
        /// </summary>
        private void AnalysisChannel_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (mainController == null)
            {
                return;
            }

            //填充列表数据
            FillListViewData();
            // The list must be filled first: setting SelectedIndex in InitcbTestName fires the
            // filter handler, which reads ListWPFChannelInfo.
            InitcbTestName();
        }

        private void InitcbTestName()
        {
            cbTestsName.ItemsSource = _testNames;
            cbTestsName.SelectionChanged += new SelectionChangedEventHandler(cbTestsName_SelectionChanged);
            // Setting index 0 after the handler is attached triggers the first filtering, which
            // shows all runs.
            cbTestsName.SelectedIndex = 0; 
        }

        void cbTestsName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            WPFChannelInfoes = new ObservableCollection<WPFChannelInfo>();
            lstHardChannel   = new List<HardChannel>();

            // Index 0 is the all-runs entry; any other entry is a run name matched against each
            // row's RunName. Example: with runs R1 and R2 the entries are [all, R1, R2], and
            // choosing index 2 keeps only rows whose RunName is "R2".
            string selectedTestName = cbTestsName.SelectedValue.ToString();
            if (cbTestsName.SelectedIndex == 0)
            {
                foreach (var item in ListWPFChannelInfo)
                {
                    WPFChannelInfoes.Add(item);
                    lstHardChannel.Add(item.m_HardChannel);
                }
            }
            else if(!string.IsNullOrEmpty(selectedTestName))
            {
                foreach (var item in ListWPFChannelInfo)
                {
                    if (item.RunName == selectedTestName)
                    {
                        WPFChannelInfoes.Add(item);
                        lstHardChannel.Add(item.m_HardChannel);
                    }
                }
            }

            // The statistics text is recomputed from the hardware channels now shown.
            TestDetails = HardChannel.GetStatInfo(lstHardChannel);
            //1.检查是否存在平衡通道，否则移除“通道平衡校正”列     
            if (!HardChannel.IsExistBalanceChannel(lstHardChannel) || !IsSupportBalanceReresultDisplay())
            {
                // The column's position is kept, so it can be put back when a later run choice
                // does have balance channels.
                if (gvChnInfo.Columns.Contains(gvcBalanceResult))
                {
                    balanceColumnIndex = gvChnInfo.Columns.IndexOf(gvcBalanceResult);
                }
                gvChnInfo.Columns.Remove(gvcBalanceResult);
            }
            else if (balanceColumnIndex >= 0 && !gvChnInfo.Columns.Contains(gvcBalanceResult))
            {
                // Math.Min keeps the insert in range if columns were removed after the index was
                // saved: a saved index of 5 with only 4 columns left inserts at position 4, the
                // end.
                gvChnInfo.Columns.Insert(Math.Min(balanceColumnIndex, gvChnInfo.Columns.Count), gvcBalanceResult);
            }
            //2.默认选中第一个
            if(lvChnInfo.Items.Count > 0)
            {
                lvChnInfo.SelectedItem = WPFChannelInfoes[0];
            }
        }

        private bool IsSupportBalanceReresultDisplay()
        {
            int inst; int interFace;
            // Balance results count as supported only if the hardware supports them for the
            // default instrument type; the interface value is not used.
            mainController.GetDefaultInstrumentInfo(out inst, out interFace);

            return mainController.GetHardWareCtrl().IsSupportBalanceResultDisplay(inst);
        }

        /// <summary>
        /// 填充列表显示数据
        /// </summary>
        private void FillListViewData()
        {
            IProject iProject = mainController.GetIProject();
            iProject.GetProjectName().ToString();
            ListWPFChannelInfo = new List<WPFChannelInfo>();
            // Stays true until any created row, in any run, has a non-empty EID. The EID column is
            // removed only after the last run, and only while the flag is still true. Example:
            // with three runs where only the second has an EID row, the flag turns false and the
            // column is kept.
            bool hasNoeid = true;

            //根据项目ID获取相应的工作ID，以及对应的分通道统计
            for (int i = 0; i < iProject.GetRunInfo().Count; i++ )
            {
                // Each run is looked up by its serial number and cast to IRunEx; its display name
                // is appended to the combo entries in the same order as the runs.
                IRunEx iRun         =  iProject.GetIRun(iProject.GetRunInfo()[i].RunSerialNumber) as IRunEx;
                _testNames.Add(iRun.GetShowName());
                List<HardChannel> chnList = iRun.GetChannelGroupManage().GetAllChannel();
               
                AnalysisTime anim = (iRun.GetITimeAnalysis()) as AnalysisTime;
                WPFChannelInfo inf = null;
                foreach (var item in chnList)
                {
                    // One row per signal of each hardware channel, so a channel with two signals
                    // gives two rows; pairs for which CreateWPFChannelInfo returns null are
                    // skipped.
                    var sglList = anim.GetSignalsBaseHardChannel(item);
                    foreach (var sItem  in sglList)
                    {
                        inf = WPFChannelInfo.CreateWPFChannelInfo(iRun, item, sItem,m_HardWareCtrl);
                        if (inf != null)
                        {
                            ListWPFChannelInfo.Add(inf);
                            if (!string.IsNullOrEmpty(inf.EID))
                            {
                                hasNoeid = false;
                            }
                        }
                    }             
                }
                if (hasNoeid && i == iProject.GetRunInfo().Count - 1)
                {
                    gvChnInfo.Columns.Remove(EidFlag);
                }
            }          
        }

        /// <summary>
        /// 列表中双击图标鼠标事件响应函数
        /// </summary>
        private void lvChnInfo_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A click within the top 20 units of the sender, across the list's width, counts as a
            // header click and is ignored.
            Rect rect = new Rect(0.0, 0.0, this.lvChnInfo.ActualWidth, 20.0);
            if (rect.Contains(e.GetPosition(sender as IInputElement)))
            {
                //列表头部双击则返回
                return;
            }

            // Raised for ChannelModule, which opens the setup window for the selected row.
            if (this.m_ChannelDoubleClick != null)
            {
                this.m_ChannelDoubleClick(sender, e);
            }
        }

        public  WPFChannelInfo GetSelectItem()
        {
            if (lvChnInfo.SelectedItem == null)
            {
                return null;
            }

            // Gives null both for no selection and for an item that is not a WPFChannelInfo.
            WPFChannelInfo info = lvChnInfo.SelectedItem as WPFChannelInfo;

            return info;
        }

        private void lvChnInfo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.m_SelectionChanged != null)
            {
                this.m_SelectionChanged(sender, e);
            }
        }
        #endregion
        public Channel_Key m_ChannelInfo { get; set; }
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        #region 右键菜单执行菜单
        /// <summary>
        /// 执行右键菜单
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            //获取选中的集合
            List<WPFChannelInfo> lstChannel = new List<WPFChannelInfo>();
            foreach (WPFChannelInfo item in this.lvChnInfo.SelectedItems)
            {
                lstChannel.Add(item);
            }

            if (lstChannel.Count == 0)
            {
                return;
            }

            //由于只选择一个项时，不存在组选择
            if (lstChannel.Count == 1)
            {
                // A single selected row stands for its whole group: every shown row with the same
                // RunName and nMeasureType replaces it. Example: selecting one R1 row of measure
                // type 3 sends all shown R1 rows of type 3.
                string testName = lstChannel[0].RunName;
                int nMeasureType = lstChannel[0].nMeasureType;
                lstChannel.Clear();

                foreach (var item in this.lvChnInfo.Items)
                {
                    if (((WPFChannelInfo)item).RunName == testName && ((WPFChannelInfo)item).nMeasureType == nMeasureType)
                    {
                        lstChannel.Add((WPFChannelInfo)item);
                    }
                }
            }

            //检查是否满足同一工程同一类型
            int errFlag = CheckIsValid(lstChannel);
            // A non-zero code means CheckIsValid has already shown a message, so nothing more is
            // done.
            if(errFlag != 0)
            {
                return;
            }

            //弹出通道修复属性界面
            ShowEditWinwodw(lstChannel);
        }

        /// <summary>
        /// 弹出通道属性编辑窗口
        /// </summary>
        private void ShowEditWinwodw(List<WPFChannelInfo> lstChannel)
        {
            //弹出窗口
            RepairChannelSetupWindow win = new RepairChannelSetupWindow();
            // Modal; it gets the channel group and the hardware controller, and nothing is read
            // back after it closes.
            win.Owner = Application.Current.MainWindow;
            win.SetParam(lstChannel, m_HardWareCtrl);

            win.ShowDialog();
        }
        

        /// <summary>
        /// 检查选择修复通道是否满足要求
        /// </summary>
        private int CheckIsValid(List<WPFChannelInfo> lstChannel)
        {
            // Returns 0 if every channel shares the first channel's RunName and nMeasureType and
            // has a repair value. Otherwise it returns 1, 2 or 3 for the first failing check on
            // the first failing channel and shows one message box. Each channel is checked in that
            // order, so a channel failing both the run and the type check reports 1. lstChannel
            // must not be empty; MenuItem_Click returns before calling this when it is.
            int nRet = 0;
            string testName = lstChannel[0].RunName;
            int nMeasureType = lstChannel[0].nMeasureType;

            foreach (var item in lstChannel)
            {
                if (item.RunName != testName)
                {
                    nRet = 1;
                    System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText( 1808));
                    break;
                }
                if (item.nMeasureType != nMeasureType)
                {
                    nRet = 2;
                    System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(1809));
                    break;
                }
                if(!IsExistRepair(item))
                {
                    nRet = 3;
                    System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(1810));
                    break;
                }
            }
            return nRet;        
        }

        private bool IsExistRepair(WPFChannelInfo channel)
        {
            // True only if the hardware's show-parameter list for this channel's instrument,
            // interface and measure type contains ID 15, and the channel has a non-empty selected
            // value for that ID.
            bool isExit = false;
            HardChannel hChn = channel.m_HardChannel;
            List<ShowParamInfo> lstParam = m_HardWareCtrl.GetShowParamList(hChn.m_nInstrumentType, hChn.m_nInterfaceType, hChn.MeasureType);

            foreach (var item in lstParam)
            {
                if (item.ShowParamID == 15)
                {
                    isExit = true;
                    break;
                }
            }

            if (isExit && string.IsNullOrEmpty(WPFChannelInfo.GetSelectVal(channel, 15)))
            {
                isExit = false;
            }


            return isExit; 
        }



        #endregion

    }
}
