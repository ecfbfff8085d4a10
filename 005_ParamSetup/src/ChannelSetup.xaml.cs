using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Algorithm;
using Channel;
using Common;

namespace ParamSetup
{
    /// <summary>
    /// 模拟量通道列表：在线分组管理器中的模拟通道，一行一个 WPFChannel；双击或编辑打开 EditChannalWindow，
    /// 列设置打开 ColumnSetWindow
    /// </summary>
    public partial class ChannelSetup : UserControl, IParamSetup, INotifyPropertyChanged
    {
        /// <summary>
        /// 选择参数(分组取可选项)：测量类型、上限频率、输入模式、桥路、桥压、量程、桥路类型
        /// </summary>
        private static readonly int[] SelectParamIds = { 4, 10, 12, 28, 35, 80, 88 };

        /// <summary>
        /// 通道参数列是否显示；隐藏时 WPFChannel 不生成参数详情
        /// </summary>
        public static bool IsChannelParamVisible = true;

        /// <summary>
        /// 体制标识(EID)是否可编辑
        /// </summary>
        public static bool m_IsCanModifyEId;

        private IMainController m_MainController;
        private IHardWareCtrl m_HardWareCtrl;
        private IProcessChatEvent m_ProcessChatEvent;
        private AnalysisTime m_AnalysisTime;
        private List<ParamGroupChannelMgr> m_lstMgr;
        private DataGridColumnMgr m_ColumnMgr;

        public ObservableCollection<WPFChannel> Channels { get; private set; }

        public WPFChannel SelectedChannel { get; set; }

        public ChannelSetup()
        {
            InitializeComponent();
            Channels = new ObservableCollection<WPFChannel>();
            DataContext = this;
        }

        /// <summary>
        /// 列标题(语言文字)与列管理器
        /// </summary>
        public void SetDisplay()
        {
            m_ColumnMgr = new DataGridColumnMgr();
            AddColumn(colChannel, "CHANNEL");
            AddColumn(colOnOff, "ON_OFF");
            AddColumn(colName, "CHANNEL_NAME");
            AddColumn(colMeasureType, "MEASURE_TYPE");
            AddColumn(colFullRand, "FULL_RAND");
            AddColumn(colInputMode, "INPUT_MODE");
            AddColumn(colUpFreq, "UP_FREQ");
            AddColumn(colSampleFreq, "MULTI_FREQ");
            AddColumn(colTransFactor, "TRANS_FACTOR");
            AddColumn(colUnit, "UNIT");
            AddColumn(colBridgeWay, "BRIDGE_WAY");
            AddColumn(colBridgePress, "BRIDGE_PRESS");
            AddColumn(colEID, "VERSION_29");
            AddColumn(colBalanceLock, "BALANCE_LOCK");
            AddColumn(colScope, "CHANNEL_PARAMS_ROW_SCOPE");
            AddColumn(colSignalDetail, "SIGNAL_DETAIL");
            AddColumn(colChannelParam, "CHANNEL_PARAMS");
        }

        private void AddColumn(DataGridColumn column, string textKey)
        {
            string text = ObdeVio.MultiLanguage.GetText(textKey);
            column.Header = string.IsNullOrEmpty(text) ? textKey : text;
            m_ColumnMgr.Add(new DataGridColumnItem(column, column.Width.DisplayValue > 0 ? column.Width.DisplayValue : column.Width.Value, false));
        }

        public void SetParam(IMainController mainController, IHardWareCtrl hardWareCtrl, IProcessChatEvent processChatEvent, AnalysisTime analysisTime)
        {
            m_MainController = mainController;
            m_HardWareCtrl = hardWareCtrl;
            m_ProcessChatEvent = processChatEvent;
            m_AnalysisTime = analysisTime;
        }

        #region IParamSetup
        public UserControl GetUserControl()
        {
            return this;
        }

        public void InitUI(bool isLoad)
        {
            m_IsCanModifyEId = m_HardWareCtrl.IsSupportEID() && WPFChannel.GetIsCanModifyParam(m_MainController);
            new ColumnSetWindow().LoadColumnLayOut(m_ColumnMgr.GetSettingColumns(), this, m_HardWareCtrl, m_MainController);
            IsChannelParamVisible = colChannelParam.Width.Value > 0;
            if (isLoad)
            {
                InitChannel();
            }
        }

        public void DisposeControl()
        {
            Channels.Clear();
            m_ColumnMgr.Dispose();
        }
        #endregion

        /// <summary>
        /// 重建通道列表
        /// </summary>
        public void InitChannel()
        {
            Channels.Clear();
            GroupChannelManage manage = m_MainController.GetOnLineGroupChannelManage();
            if (manage == null)
            {
                return;
            }
            List<HardChannel> lstHard = manage.GetShowAnalogChannels();
            m_lstMgr = CreateParamGroupMgrs(lstHard, m_HardWareCtrl);
            foreach (WPFChannel channel in CreateWpfChannels(lstHard, m_MainController, m_lstMgr))
            {
                Channels.Add(channel);
            }
        }

        /// <summary>
        /// 同类通道只向硬件取一次可选项
        /// </summary>
        private static List<ParamGroupChannelMgr> CreateParamGroupMgrs(List<HardChannel> lstHard, IHardWareCtrl hardWareCtrl)
        {
            List<ParamGroupChannelMgr> lstMgr = new List<ParamGroupChannelMgr>();
            foreach (int paramId in SelectParamIds)
            {
                lstMgr.Add(new ParamGroupChannelMgr(paramId, lstHard.GetFilterParamList(hardWareCtrl, paramId)));
            }
            return lstMgr;
        }

        public static List<WPFChannel> CreateWpfChannels(List<HardChannel> lstHard, IMainController mainController)
        {
            return CreateWpfChannels(lstHard, mainController, CreateParamGroupMgrs(lstHard, mainController.GetHardWareCtrl()));
        }

        /// <summary>
        /// 模拟通道且有信号的通道才成行
        /// </summary>
        private static List<WPFChannel> CreateWpfChannels(List<HardChannel> lstHard, IMainController mainController, List<ParamGroupChannelMgr> lstMgr)
        {
            IHardWareCtrl hardWareCtrl = mainController.GetHardWareCtrl();
            bool isSupportChnMultiFreq = hardWareCtrl.IsSupportChnMultiFreq();
            List<WPFChannel> lstChannel = new List<WPFChannel>();
            foreach (HardChannel hard in lstHard)
            {
                WPFChannel channel = WPFChannel.CreateWpfChannel(mainController, hardWareCtrl, hard, isSupportChnMultiFreq, lstMgr);
                if (channel != null)
                {
                    lstChannel.Add(channel);
                }
            }
            return lstChannel;
        }

        private void RefreshChannels(List<HardChannel> lstHard)
        {
            foreach (WPFChannel channel in Channels)
            {
                if (lstHard.Contains(channel.m_HardChannel))
                {
                    channel.RefreshParam(m_lstMgr);
                }
            }
        }

        #region 列设置
        public bool GetIsSupportBalanceLockSetup()
        {
            return m_HardWareCtrl.IsSupportBalance();
        }

        public bool GetIsSupportChannelOnOff()
        {
            return WPFChannel.GetIsCanModifyParam(m_MainController);
        }

        public string GetColumnName(DataGridColumn column)
        {
            return column.Header as string;
        }

        public int GetColumnIndex(DataGridColumn column)
        {
            return m_ColumnMgr.GetDataGridColumns().IndexOf(column);
        }

        public double GetColumnWidth(DataGridColumn column)
        {
            return m_ColumnMgr.GetDefaultWidth(column);
        }

        private void btnColumnSet_Click(object sender, RoutedEventArgs e)
        {
            ColumnSetWindow window = new ColumnSetWindow();
            window.SetParam(m_ColumnMgr.GetSettingColumns(), this, m_HardWareCtrl, m_MainController);
            if (window.ShowDialog() == true)
            {
                bool isVisible = colChannelParam.Width.Value > 0;
                if (isVisible && !IsChannelParamVisible)
                {
                    IsChannelParamVisible = true;
                    foreach (WPFChannel channel in Channels)
                    {
                        channel.RefreshChannelParamDetail();
                    }
                }
                IsChannelParamVisible = isVisible;
            }
        }
        #endregion

        #region 编辑
        private void dataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            EditChannel();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            EditChannel();
        }

        private void EditChannel()
        {
            WPFChannel channel = SelectedChannel;
            if (channel == null)
            {
                return;
            }
            ListCollectionView view = CollectionViewSource.GetDefaultView(Channels) as ListCollectionView;
            view.MoveCurrentTo(channel);

            EditChannalWindow window = new EditChannalWindow();
            EditChannalView edit = new EditChannalView();
            edit.EditChannalWindow = window;
            edit.ListCollectionView = view;
            edit.RefreshChannels = RefreshChannels;
            edit.RefreshAllChannels = InitChannel;
            edit.ReLoad = hard => WPFChannel.CreateWpfChannel(m_MainController, m_HardWareCtrl, hard, m_HardWareCtrl.IsSupportChnMultiFreq(), m_lstMgr);
            edit.SetChannel(channel, m_MainController, m_HardWareCtrl, m_ProcessChatEvent);
            window.SetChannelView(edit);
            window.Owner = Window.GetWindow(this);
            window.ShowDialog();
            InitChannel();
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
