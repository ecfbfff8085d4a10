/*
 * Shows the rotating channels among the wave-style hardware channels in a DataGrid, one
 * WPFRennelia row per signal, and lets the user edit name, detail, colour, on/off status, meterage
 * and sensor type, or copy one row's parameters onto others. SetParam must run before InitUI,
 * because InitUI, the paste commands and the edit handlers use the controllers it stores.
 * InitChannel fills m_AllChannels with every row. m_ShowChannels is the grid's source and is
 * refilled from m_AllChannels when the user groups rows by measure type or meterage through a tab
 * strip. Edits reach hardware through ch_PropertyChanged, with sampling stopped around each write;
 * RefreshParam detaches that handler while a row reloads. RefreshChat reads recent signal data to
 * update each row's ceiling and floor.
 */
namespace ParamSetup
{
    using System;
    using Algorithm;
    using Channel;
    using Common;
    using ObdeVio;
    using FenbeVel;
    using ParamSetupCommon;
    using ParamSetupCommon.Rennelia;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Controls.Primitives;

    public partial class RenneliaView : UserControl, IChat, IParamSetup, INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// Used as both the text and the name of the routed commands that InitCommand creates.
        /// </summary>
        public const string COPY = "copy";
        public const string PASTE = "paste";
        /// <summary>
        /// Static, so one zero-sized context menu object is shared by every instance of this view.
        /// </summary>
        public static ContextMenu NullContextMenu = new ContextMenu() { Width = 0, Height = 0 };
        /// <summary>
        /// The grid's ItemsSource. It holds all rows, or only the rows of the selected group tab;
        /// FillShowChannels refills this same instance rather than replacing it.
        /// </summary>
        private ObservableCollection<WPFRennelia> m_ShowChannels;
        /// <summary>
        /// Every row built by InitChannel. The view subscribes to each row's PropertyChanged and
        /// disposes the rows in DisposeChannels.
        /// </summary>
        private List<WPFRennelia> m_AllChannels;
        /// <summary>
        /// 硬件控制
        /// </summary>
        private IHardWareCtrl m_HardWareCtrl;
        /// <summary>
        /// 主控制
        /// </summary>
        private IMainController m_MainController;

        /// <summary>
        /// 处理其他视图增加和删除视图事件
        /// </summary>
        private IProcessChatEvent m_ProcessChatEvent;
        /// <summary>
        /// 分析算法
        /// </summary>
        private IAnalysisTime m_AnalysisTime;
        /// <summary>
        /// 要粘贴的方波通道
        /// </summary>
        private WPFRennelia PasteChannel;
        /// <summary>
        /// 是否可以全部粘贴
        /// </summary>
        private bool canPast;

        /// <summary>
        /// These static properties are reassigned each time a view is constructed, so they hold the
        /// command objects of the most recently created instance; each instance binds its own
        /// objects in its CommandBindings.
        /// </summary>
        public static RoutedUICommand CopyCmd { get; set; }
        public static RoutedUICommand PastCmd1 { get; set; }
        public static RoutedUICommand PastCmd2 { get; set; }
        public static RoutedUICommand PastCmd3 { get; set; }
        public static RoutedUICommand PastCmd4 { get; set; }
        /// <summary>
        /// Header of the last group tab shown, so regrouping can reselect the same tab; starts as
        /// the ALL text.
        /// </summary>
        private string m_LastGroupName;
        /// <summary>
        /// Localized header of the "all rows" tab; TabControl_SelectionChanged compares the
        /// selected tab header with it to decide between all rows and a single group.
        /// </summary>
        private string ALL;

        /// <summary>
        /// Left at the default Color, with every channel zero, if the "NormalColor" resource is not
        /// a Color.
        /// </summary>
        private Color NormalColor;

        private Color MouseEnterColor;
        /// <summary>
        /// Column-header grids whose header backgrounds are reset to NormalColor when a header
        /// popup closes.
        /// </summary>
        private List<Grid> lstSpecialGrid;

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Property

        /// <summary>
        /// 方波通道
        /// </summary>
        private WPFRennelia SelectedChannel
        {
            // Null when nothing is selected or the selected item is not a WPFRennelia.
            get
            {
                if (datagrid.SelectedItem == null)
                    return null;
                return datagrid.SelectedItem as WPFRennelia;
            }
        }
        #endregion

        #region Function

        #region 初始化
        /// <summary>
        /// InitCommand runs before InitializeComponent, so the static command properties already
        /// hold this instance's commands while the markup is built. SetDisplay and lstSpecialGrid
        /// come after it because they use named elements that InitializeComponent creates.
        /// </summary>
        public RenneliaView()
        {
            ALL = ObdeVio.MultiLanguage.GetText(7035);
            InitCommand();

            this.InitializeComponent();
            SetDisplay();
            m_ShowChannels = new ObservableCollection<WPFRennelia>();
            m_AllChannels = new List<WPFRennelia>();
            datagrid.ItemsSource = m_ShowChannels;
            m_LastGroupName = ALL;
            Loaded += ChannelSetup_Loaded;
            // FindResource throws when the key is missing; the type check only handles a resource
            // of another type.
            object normalColor = this.FindResource("NormalColor");
            if (normalColor is System.Windows.Media.Color)
            {
                NormalColor = (Color)normalColor;
            }
            object mouseEnterColor = this.FindResource("MouseEnterColor");
            if (mouseEnterColor is System.Windows.Media.Color)
            {
                MouseEnterColor = (Color)mouseEnterColor;
            }
            lstSpecialGrid = new List<Grid>()
            {
                onOffGrid,
                groupGrid,
            };
        }

        /// <summary>
        /// Putting the focused cell straight into edit mode lets one click start editing instead of
        /// a second click.
        /// </summary>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            DataGridCell selectCell = sender as DataGridCell;
            if (selectCell != null)
                selectCell.IsEditing = true;
        }

        /// <summary>
        /// 添加命令
        /// </summary>
        private void InitCommand()
        {

            // Every command is owned by the view's runtime type; the PastCmd commands all share
            // the same text and name.
            CopyCmd = new RoutedUICommand(COPY, COPY, this.GetType());
            PastCmd1 = new RoutedUICommand(PASTE, PASTE, this.GetType());
            PastCmd2 = new RoutedUICommand(PASTE, PASTE, this.GetType());
            PastCmd3 = new RoutedUICommand(PASTE, PASTE, this.GetType());
            PastCmd4 = new RoutedUICommand(PASTE, PASTE, this.GetType());


            // PastCmd1 uses the stricter PasteCanExecute1, which compares measure types. PastCmd2
            // and PastCmd3 use PasteCanExecute, which checks only the selected row and canPast.
            CommandBindings.Add(new CommandBinding(CopyCmd, CopyOnExecute, CopyCanExecute));
            CommandBindings.Add(new CommandBinding(PastCmd1, PasteOnExecute1, PasteCanExecute1));

            this.CommandBindings.Add(new CommandBinding(PastCmd2, PasteOnExecute2, PasteCanExecute));
            CommandBindings.Add(new CommandBinding(PastCmd3, PasteOnExecute3, PasteCanExecute));
            this.CommandBindings.Add(new CommandBinding(PastCmd4, null, PasteCanExecute));
        }

        /// <summary>
        /// 复制命令
        /// </summary>
        public void CopyOnExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // Remembers the selected row as the paste source and relabels the item at index 1 of
            // the "cmStyle" menu with a localized format, passing the source ID as argument {0}.
            PasteChannel = SelectedChannel;
            ContextMenu menu = datagrid.FindResource("cmStyle") as ContextMenu;
            if (menu != null)
            {
                MenuItem m = menu.Items[1] as MenuItem;
                if (m != null && PasteChannel != null)
                {
                    m.Header = string.Format(ObdeVio.MultiLanguage.GetText(7034), PasteChannel.ID);
                }
            }
            // Set here and never cleared in this class, so after the first copy the multi-paste
            // commands depend only on the selected row.
            canPast = true;
        }


        /// <summary>
        /// 复制命令
        /// </summary>
        private void CopyCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // Copying needs a selected row whose sensor type is not OnOff.
            WPFRennelia chn = SelectedChannel;
            if (chn != null)
            {
                if (chn.SensorTypeEnum == SensorTypeEnum.OnOff)
                {
                    args.CanExecute = false;
                    return;
                }

                args.CanExecute = true;
            }
            else
            {
                args.CanExecute = false;
            }

        }


        /// <summary>
        /// Opens a modal PartPasteWindow owned by the main window and prefilled with the source's
        /// values. If the user confirms, the chosen parameter ids are pasted onto the selected row
        /// only.
        /// </summary>
        public void PasteOnExecute1( object sender, ExecutedRoutedEventArgs args )
        {
            PartPasteWindow PasteSignalCharacter = new PartPasteWindow();

            InitPasteValue( PasteSignalCharacter.PasteParams );

            PasteSignalCharacter.Owner = Application.Current.MainWindow;
            PasteSignalCharacter.ShowDialog();

            if (PasteSignalCharacter.IsOK)
            {
                PasteSingleChannel(PasteSignalCharacter.GetParamsList());
            }
        }

        private void PasteSingleChannel(List<int> pasteParams)
        {
            // Builds a one-element target list only when both a source and a selection exist.
            // Sampling is stopped before PasteParam and restarted after it, the same bracket used
            // for every hardware write here. The target row is then reloaded.
            WPFRennelia CurrentChannel = SelectedChannel;
            List<HardChannel> pasteChns = new List<HardChannel>();
            if (PasteChannel != null && CurrentChannel != null)
            {
                pasteChns.Add(CurrentChannel.m_HardChannel);
            }

            if (pasteChns.Count > 0)
            {
                m_MainController.StopSample(false);
                m_HardWareCtrl.PasteParam(PasteChannel.m_HardChannel, pasteChns, pasteParams, null);
                m_MainController.ScopSample();
            }
            RefreshParam(CurrentChannel);
        }

        /// <summary>
        /// Enabled only for a non-OnOff selection that differs from the source and has the same
        /// MeasureType. For example, with a source of measure type X, a different row of type X
        /// enables it, but selecting the source itself or a row of type Y disables it.
        /// </summary>
        public void PasteCanExecute1( object sender, CanExecuteRoutedEventArgs args )
        {
            WPFRennelia chn = SelectedChannel;
            if (chn != null && chn.SensorTypeEnum != SensorTypeEnum.OnOff)
            {
                if (PasteChannel != null && chn.MeasureType == PasteChannel.MeasureType && chn != PasteChannel)
                    args.CanExecute = true;
                else
                    args.CanExecute = false;
            }
            else
            {
                args.CanExecute = false;
            }
        }

        /// <summary>
        /// 刷新通道
        /// </summary>
        /// <param name="chn"></param>
        private void RefreshParam(WPFRennelia chn)
        {
            // The handler is detached while the row reloads, so any PropertyChanged the reload
            // raises is not handled by ch_PropertyChanged and written back to hardware. It is
            // reattached afterwards so later user edits are handled again. Removing a new delegate
            // of the same method and target unsubscribes the existing one.
            chn.PropertyChanged -= new PropertyChangedEventHandler(ch_PropertyChanged);
            chn.RefreshParam();
            chn.PropertyChanged += new PropertyChangedEventHandler(ch_PropertyChanged);
        }

        /// <summary>
        /// 粘贴多个命令
        /// </summary>
        public void PasteOnExecute2( object sender, ExecutedRoutedEventArgs args )
        {
            // Targets every row in m_AllChannels, not just those shown under the current group
            // tab; PasteMoreChannel keeps only rows with the source's measure type.
            PartPasteWindow PasteSignalCharacter = new PartPasteWindow();

            InitPasteValue( PasteSignalCharacter.PasteParams );

            PasteSignalCharacter.Owner = Application.Current.MainWindow;
            PasteSignalCharacter.ShowDialog();

            if (PasteSignalCharacter.IsOK)
            {
                PasteMoreChannel(PasteSignalCharacter.GetParamsList(), m_AllChannels);
            }
        }

        /// <summary>
        /// 粘贴多个通道
        /// </summary>
        /// <param name="pasteParams">粘贴项目</param>
        /// <param name="lstWpfChannel">需要粘贴的通道</param>
        private void PasteMoreChannel(List<int> pasteParams, List<WPFRennelia> lstWpfChannel)
        {
            // Keeps rows other than the source that have an equal MeasureType. For example, a list
            // of five rows with three of type X, one of which is the source X row, gives two
            // targets. With no targets the method returns before sampling is stopped.
            List<HardChannel> pasteChns = new List<HardChannel>();
            List<WPFRennelia> pastedChannel = new List<WPFRennelia>();
            foreach (WPFRennelia item in lstWpfChannel)
            {
                if (PasteChannel != item
                    && PasteChannel.MeasureType.Equals(item.MeasureType))
                {
                    pasteChns.Add(item.m_HardChannel);
                    pastedChannel.Add(item);
                }
            }

            if (pasteChns.Count == 0)
            {
                return;
            }
            m_MainController.StopSample(false);
            m_HardWareCtrl.PasteParam(PasteChannel.m_HardChannel,
                pasteChns,
                pasteParams, null);
            m_MainController.ScopSample();

            // Only rows that actually received the paste are reloaded.
            foreach (var item in pastedChannel)
            {
                RefreshParam(item);
            }
        }

        /// <summary>
        /// 粘贴多个命令
        /// </summary>
        public void PasteOnExecute3( object sender, ExecutedRoutedEventArgs args )
        {
            // The dialog's candidate list uses the same filter as PasteMoreChannel: every row
            // except the source that has the source's measure type.
            PasteWindow PasteSignalCharacter = new PasteWindow();

            ObservableCollection<WPFRennelia> renneliaChannels = new ObservableCollection<WPFRennelia>();
            foreach (WPFRennelia item in m_AllChannels)
            {
                if (PasteChannel == item)
                    continue;
                if (!PasteChannel.MeasureType.Equals(item.MeasureType))
                    continue;
                renneliaChannels.Add(item);
            }
            PasteSignalCharacter.SetChannels(renneliaChannels);

            InitPasteValue( PasteSignalCharacter.PasteParams );

            PasteSignalCharacter.Owner = Application.Current.MainWindow;
            PasteSignalCharacter.ShowDialog();

            if (PasteSignalCharacter.IsOK)
            {
                // The dialog's right-hand list holds the channels the user picked; the rows are
                // rebuilt here from m_AllChannels in that list's order.
                System.Windows.Controls.ItemCollection lstSelCh = PasteSignalCharacter.listRight.Items;
                List<WPFRennelia> lstChannel = new List<WPFRennelia>();
                foreach (WPFRennelia item in m_AllChannels)
                {
                    // The right-hand list of the dialog is matched against channel IDs, so the
                    // chosen items must be the ID values themselves and not WPFRennelia objects.
                    if (lstSelCh.Contains(item.ID))
                    {
                        lstChannel.Add(item);
                    }
                }
                // PasteMoreChannel filters the chosen rows again by measure type and by source,
                // which leaves this list unchanged.
                PasteMoreChannel(PasteSignalCharacter.GetParamsList(), lstChannel);
            }
        }


        /// <summary>
        /// Prefills the paste dialog rows by fixed position: row 1 gets the source's unit, row 5
        /// its meterage, and rows 0, 2, 3 and 4 get hardware values. A row is filled only when its
        /// show-parameter id appears in the list for the source's instrument, interface and measure
        /// type. PasteParams must have at least six entries.
        /// </summary>
        private void InitPasteValue( ObservableCollection<PasteParam> PasteParams )
        {
            WPFRennelia waveChn = PasteChannel;
            //初始化要粘贴的参数默认值
            List<ShowParamInfo> lstShowParam = m_HardWareCtrl.GetShowParamList(waveChn.m_HardChannel.m_nInstrumentType, waveChn.m_HardChannel.m_nInterfaceType, waveChn.m_HardChannel.MeasureType);

            PasteParams[1].ParamValue = waveChn.Signal.GetUnit();
            PasteParams[5].ParamValue = waveChn.Meterage;

            foreach (ShowParamInfo item in lstShowParam)
            {
                // Maps show-parameter id 4 to row 0, 5 to row 2, 12 to row 3 and 10 to row 4. Id
                // 11 and any other id fill nothing, so those rows keep their previous value.
                switch (item.ShowParamID)
                {
                    case 4:
                        PasteParams[0].ParamValue = m_HardWareCtrl.GetParamValue(waveChn.m_HardChannel, item.ShowParamID);
                        break;
                    case 5:
                        PasteParams[2].ParamValue = m_HardWareCtrl.GetParamValue(waveChn.m_HardChannel, item.ShowParamID);
                        break;
                    case 12:
                        PasteParams[3].ParamValue = m_HardWareCtrl.GetParamValue(waveChn.m_HardChannel, item.ShowParamID);
                        break;
                    case 10:
                        PasteParams[4].ParamValue = m_HardWareCtrl.GetParamValue(waveChn.m_HardChannel, item.ShowParamID);
                        break;
                    case 11:
                        break;
                    default:
                        break;
                }
            }

        }

        /// <summary>
        /// 粘贴命令
        /// </summary>
        public void PasteCanExecute( object sender, CanExecuteRoutedEventArgs args )
        {
            // Unlike PasteCanExecute1, this ignores measure type and whether the selection is the
            // source, because the pasting code filters targets itself.
            WPFRennelia chn = SelectedChannel;
            if (chn != null && chn.SensorTypeEnum != SensorTypeEnum.OnOff)
            {
                args.CanExecute = canPast;
                return;
            }
            args.CanExecute = false;
        }
        #endregion



        /// <summary>
        /// 释放通道资源
        /// </summary>
        private void DisposeChannels()
        {
            // Each row is detached from ch_PropertyChanged and disposed, then both lists are
            // emptied, so the grid shows nothing until InitChannel refills it.
            foreach (WPFRennelia chn in m_AllChannels)
            {
                if (chn != null)
                {
                    // 删除字段改变事件
                    chn.PropertyChanged -= new PropertyChangedEventHandler(ch_PropertyChanged);
                    // 释放资源
                    chn.Dispose();
                }
            }

            m_ShowChannels.Clear();

            m_AllChannels.Clear();
        }

        /// <summary>
        /// 编辑控件上下文菜单
        /// </summary>
        private void ChannelSetup_Loaded(object sender, RoutedEventArgs e)
        {
            // 设置编辑控件下拉菜单，以控件为父节点
            this.cmONOff.PlacementTarget = this.tbONOff;
            this.cmGroup.PlacementTarget = this.tbGroup;
        }

        /// <summary>
        /// 获取界面
        /// </summary>
        public UserControl GetUserControl()
        {
            return this;
        }

        /// <summary>
        /// 初始化UI
        /// </summary>
        public void InitUI(bool isLoad)
        {
            // Sampling is stopped while the view is removed from and added back to the chat-event
            // processor and its rows are rebuilt; isLoad is not read. SetIsCanModifyParam must
            // follow InitChannel because it sets the flag on the new rows.
            m_MainController.StopSample(false);

            m_ProcessChatEvent.processChatDelEvent(this, new ChatChangeEventArgs(this));
            m_ProcessChatEvent.processChatAddEvent(this, new ChatChangeEventArgs(this));

            InitChannel();

            SetIsCanModifyParam();

            m_MainController.ScopSample();
        }

        /// <summary>
        /// 通道被删除
        /// </summary>
        public void DisposeControl()
        {
            // Removes the view from the chat-event processor before freeing the rows.
            m_ProcessChatEvent.processChatDelEvent(this, new ChatChangeEventArgs(this));
            DisposeChannels();
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        public void SetParam( IMainController maincontroller, IHardWareCtrl hardctrl, IProcessChatEvent process, IAnalysisTime analysis )
        {
            // Only stores the references; nothing is validated, and later calls dereference these
            // fields.
            m_MainController = maincontroller;
            m_ProcessChatEvent = process;
            m_AnalysisTime = analysis;
            m_HardWareCtrl = hardctrl;
        }

        #region IChat
        /// <summary>
        /// 刷新通道的最大最小值
        /// </summary>
        public void RefreshChat()
        {
            // A null or empty row list returns before taking the lock.
            if (m_AllChannels == null)
            {
                return;
            }

            if (m_AllChannels.Count <= 0)
            {
                return;
            }

            // Held across the whole scan, so two RefreshChat calls on the same view do not
            // interleave.
            lock (this)
            {
                List<float[]> statData = null;
                for (int n = 0; n < m_AllChannels.Count; n++)
                {
                    WPFRennelia chn = m_AllChannels[n];
                    Signal signal = chn.Signal;
                    float[] values = null;
                    float[] times = null;
                    // Time-series signals read the last count samples, where count is the sample
                    // rate capped at 1000 and then at endPos. For example, 500 Hz with endPos 300
                    // reads 300 samples from position 0, and 20 kHz with endPos 50000 reads 1000
                    // samples from 49000. The (int) cast truncates a rate of 99.9 to 99.
                    if (signal.IsTimeSerial())
                    {
                        long endPos = signal.GetSerialBufferEndPos();
                        if (endPos > 0)
                        {
                            float sampleFreq = signal.GetSampleFreq();
                            int count = sampleFreq > 1000f ? 1000 : (int)sampleFreq;
                            if (endPos < count)
                            {
                                count = (int)endPos;
                            }
                            signal.ReadSerialDataFromBuffer(0, endPos - count, count, ref values, ref times, false);
                        }
                    }
                    else
                    {
                        // Statistic signals read the last second, [maxTime - 1, maxTime], clamped
                        // at zero; a maxTime of 0.4 reads [0, 0.4].
                        float maxTime = (float)signal.GetStatBufferMaxTime();
                        float startTime = maxTime - 1f;
                        if (startTime < 0f)
                        {
                            startTime = 0f;
                        }
                        signal.ReadStatDataFromBuffer(0, startTime, maxTime, out values, out times, out statData);
                    }

                    // A row with no values keeps its previous ceiling and floor. IsFresh is
                    // flipped rather than set, so it changes on every successful update.
                    if (values != null && values.Length > 0)
                    {
                        chn.Ceiling = values.Max();
                        chn.Floor = values.Min();
                        chn.IsFresh = !chn.IsFresh;
                    }
                }
            }
        }

        public void WaitChatRefresh()
        {
        }

        /// <summary>
        /// Sampling start and end need no preparation in this view, so both hooks report success.
        /// </summary>
        public bool PrepareSample(Sample_Info sampleinfo)
        {
            return true;
        }

        public bool EndSample()
        {
            return true;
        }

        public void StartReCal(List<string> ListRunNumber)
        {
        }

        public void EndReCal(List<string> ListRunNumber)
        {
        }

        public void GetMinContinueDataCount(ref int nBlockSize)
        {
        }

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        /// <summary>
        /// 设置可见状态
        /// </summary>
        private void SetDisplay()
        {
            // Menu and column headers come from localized text ids.
            menuItem0.Header = MultiLanguage.GetText( 411 );
            menuItem1.Header = ObdeVio.MultiLanguage.GetText( 412 );
            miMeasure.Header = ObdeVio.MultiLanguage.GetText( 413 );
            miMeterage.Header = MultiLanguage.GetText( 414 );

            tcParamType.Header = ObdeVio.MultiLanguage.GetText( 156 );
        }

        /// <summary>
        /// 是否可以修改参数
        /// </summary>
        private void SetIsCanModifyParam()
        {
            // One flag, read from the controller, is applied to every row and to the on/off items;
            // a null controller leaves everything unchanged.
            if (m_MainController == null)
            {
                return;
            }

            bool isCanModifyParam = WPFRennelia.GetIsCanModifyParam(m_MainController);
            for (int n = 0; n < m_AllChannels.Count; n++)
            {
                m_AllChannels[n].IsCanModifyParam = isCanModifyParam;
            }
            ItemsONOff.IsEnabled = isCanModifyParam;
        }

        /// <summary>
        /// 初始化通道
        /// </summary>
        private void InitChannel()
        {
            // The sensor-type column stays hidden (width 0) unless at least one wave channel has
            // m_IsSwitchRenneliaToTorque set. The first such channel widens it to 140 and ends the
            // scan.
            sensorTypeColumn.Width = 0.0;
            // Old rows are freed first, so calling this again, as the sensor-type change does,
            // does not duplicate rows.
            DisposeChannels();
            System.Collections.Generic.List<HardChannel> lstHardChannel = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.CHANNEL_STYLE_WAVE);
            foreach (HardChannel hardChannel in lstHardChannel)
            {
                RenneliaChnParam renneliaParam = hardChannel.m_MeasureInfo as RenneliaChnParam;
                if (renneliaParam == null)
                {
                    continue;
                }
                if (renneliaParam.m_IsSwitchRenneliaToTorque)
                {
                    sensorTypeColumn.Width = new DataGridLength(140);
                    break;
                }
            }
            // Only rotating channels produce rows. A hardware channel yields one row per signal
            // that CreateWPFRennelia accepts, so several rows can share one HardChannel; a null
            // signal list is skipped.
            foreach (HardChannel hardChannel in lstHardChannel)
            {
                if (hardChannel.IsRotateChn() == false)
                {
                    continue;
                }
                List<Signal> lstSignal = m_AnalysisTime.GetSignalsBaseHardChannel(hardChannel);
                if (lstSignal != null)
                {
                    foreach (Signal item in lstSignal)
                    {
                        WPFRennelia rennelia = null;
                        if (WPFRennelia.CreateWPFRennelia(m_MainController, m_AnalysisTime, hardChannel, item, out rennelia))
                        {
                            m_AllChannels.Add(rennelia);
                            m_ShowChannels.Add(rennelia);
                            rennelia.PropertyChanged += new PropertyChangedEventHandler(ch_PropertyChanged);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 重置SourceCollection
        /// </summary>
        private void FillShowChannels(List<WPFRennelia> lstChannel)
        {
            // Clearing and refilling keeps the same collection instance, so the grid's ItemsSource
            // binding stays in place.
            m_ShowChannels.Clear();
            foreach (WPFRennelia item in lstChannel)
            {
                m_ShowChannels.Add(item);
            }
        }

        #region 编辑参数

        /// <summary>
        /// 修改通道名(回车)
        /// </summary>
        private void txtChannelName_KeyDown( object sender, KeyEventArgs e )
        {
            // Enter commits through the same path as losing focus.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                txtChannelName_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// 修改通道名(失去焦点)
        /// </summary>
        private void txtChannelName_LostFocus( object sender, RoutedEventArgs e )
        {
            // An empty name or an unchanged name is ignored; otherwise the row is renamed and
            // reloaded.
            TextBox txt = sender as TextBox;

            if (txt == null)
            {
                return;
            }

            if (txt.DataContext is WPFRennelia)
            {
                WPFRennelia chn = txt.DataContext as WPFRennelia;
                string name = txt.Text;
                if (string.IsNullOrEmpty(name))
                {
                    return;
                }
                if (chn.ChannelName == name)
                {
                    return;
                }
                chn.ModifyName(name);
                RefreshParam(chn);
            }
        }



        /// <summary>
        /// 修改备注(回车)
        /// </summary>
        private void SignalDetail_KeyDown( object sender, KeyEventArgs e )
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // Null event args are passed because the lost-focus handler does not read them.
                SignalDetail_LostFocus(sender, null);
            }
        }

        /// <summary>
        /// 修改备注(失去焦点)
        /// </summary>
        private void SignalDetail_LostFocus( object sender, RoutedEventArgs e )
        {
            // Unlike the name, the detail is written on every commit, even when it is empty or
            // unchanged.
            TextBox txt = sender as TextBox;

            if (txt == null)
            {
                return;
            }

            if (txt.DataContext is WPFRennelia)
            {
                WPFRennelia chn = txt.DataContext as WPFRennelia;
                string detailInfo = txt.Text;

                chn.ModifyDetail(detailInfo);
                RefreshParam(chn);
            }
        }

        /// <summary>
        /// 通道启用/禁用(鼠标按下)
        /// </summary>
        private void imONOff_MouseLeftButtonDown( object sender, MouseButtonEventArgs e )
        {
            cmONOff.IsOpen = true;
        }

        /// <summary>
        /// 通道组设置(鼠标按下)
        /// </summary>
        private void btnGroup_Click( object sender, RoutedEventArgs e )
        {
            cmGroup.IsOpen = true;
        }

        /// <summary>
        /// 修改通道颜色(鼠标按下)
        /// </summary>
        private void tbColor_MouseLeftButtonDown( object sender, MouseButtonEventArgs e )
        {
            TextBlock txt = sender as TextBlock;
            WPFRennelia chn = txt.DataContext as WPFRennelia;
            // The new colour is assigned before ModifyColor. If the sender is not a TextBlock
            // bound to a WPFRennelia, this throws.
            chn.Color = FenbeVel.ElriTix.GetColor(chn.Color);

            // The chosen colour is packed into an ARGB integer for ModifyColor.
            int colorInt = WpfExtFun.ToArgb(chn.Color);
            chn.ModifyColor(colorInt);
        }

        /// <summary>
        /// 通道启用/禁用
        /// </summary>
        private void cmONOff_Click( object sender, RoutedEventArgs e )
        {
            // Clicking the item at index 0 of ItemsONOff enables channels and any other item
            // disables them; a source not found in the list gives index -1 and so disables. The
            // change applies to all rows in m_AllChannels, not just the shown ones, and each row
            // is reloaded afterwards.
            MenuItem temp = e.OriginalSource as MenuItem;
            bool isChecked = ItemsONOff.Items.IndexOf(temp) == 0;
            WPFRennelia.ModifyChannelStatus(m_MainController, m_AllChannels, isChecked );
            foreach (WPFRennelia chn in m_AllChannels)
            {
                RefreshParam(chn);
            }
            cmONOff.IsOpen = false;
        }

        /// <summary>
        /// 获取硬件通道
        /// </summary>
        private static List<HardChannel> GetChannels( List<WPFRennelia> lstRennelia )
        {
            // Returns the distinct hardware channels in order of first appearance, since several
            // rows can share one HardChannel.
            List<HardChannel> hardChns = new List<HardChannel>();
            foreach (WPFRennelia chn in lstRennelia)
            {
                if (!hardChns.Contains(chn.m_HardChannel))
                {
                    hardChns.Add(chn.m_HardChannel);
                }
            }
            return hardChns;
        }

        /// <summary>
        /// 编辑通道前注册事件
        /// </summary>
        private void edit_RegisterEvent( WPFRennelia chn )
        {
            // Given to QuaroLioWindow as its RegisterEvent and UnRegisterEvent callbacks, so the
            // dialog can attach or detach ch_PropertyChanged for a row it is given.
            AddPropertyChangedEvent(chn);
        }

        /// <summary>
        /// 编辑通道后取消事件
        /// </summary>
        private void edit_UnRegisterEvent( WPFRennelia chn )
        {
            RemovePropertyChangedEvent(chn);
        }

        /// <summary>
        /// 注册WPFTarget的PropertyChanged事件
        /// </summary>
        /// <param name="chn"></param>
        private void AddPropertyChangedEvent( WPFRennelia chn )
        {
            // Null is ignored. A second add subscribes the handler twice, so every add must be
            // paired with a remove.
            if (chn != null)
            {
                chn.PropertyChanged += new PropertyChangedEventHandler(ch_PropertyChanged);
            }
        }

        /// <summary>
        /// 取消WPFTarget的PropertyChanged事件
        /// </summary>
        /// <param name="chn"></param>
        private void RemovePropertyChangedEvent( WPFRennelia chn )
        {
            if (chn != null)
            {
                chn.PropertyChanged -= new PropertyChangedEventHandler(ch_PropertyChanged);
            }
        }

        /// <summary>
        /// 获取某传感器类型的WPFTarget
        /// </summary>
        /// <param name="sensorTypeEnum"> </param>
        /// <returns></returns>
        private List<WPFRennelia> GetChannels( SensorTypeEnum sensorTypeEnum )
        {
            // Scans only the shown rows, so the setup dialog can step through the visible rows of
            // one sensor type.
            List<WPFRennelia> lstWPFTarget = new List<WPFRennelia>();
            foreach (WPFRennelia waveCh in m_ShowChannels)
            {
                if (waveCh.SensorTypeEnum == sensorTypeEnum)
                {
                    lstWPFTarget.Add(waveCh);
                }
            }
            return lstWPFTarget;
        }

        /// <summary>
        /// 通道设置(鼠标按下)
        /// </summary>
        private void tbSetup_MouseLeftButtonDown( object sender, MouseButtonEventArgs e )
        {
            // The clicked TextBlock's Tag holds the row, and the view is positioned on it. The
            // row's handler is detached while the modal dialog runs, so its changes are not
            // handled by ch_PropertyChanged. It is reattached afterwards and the current grouping
            // is rebuilt, because meterage or measure type may have changed.
            TextBlock txt = sender as TextBlock;
            WPFRennelia chn = txt.Tag as WPFRennelia;
            SensorTypeEnum sensorTypeEnum = chn.SensorTypeEnum;

            List<WPFRennelia> lstChannel = this.GetChannels(sensorTypeEnum);
            ListCollectionView lstView = new ListCollectionView(lstChannel);

            lstView.MoveCurrentTo(chn);

            QuaroLioWindow win = new QuaroLioWindow();
            win.RegisterEvent += new Action<WPFRennelia>(edit_RegisterEvent);
            win.UnRegisterEvent += new Action<WPFRennelia>(edit_UnRegisterEvent);
            win.Owner = Application.Current.MainWindow;
            RemovePropertyChangedEvent(chn);
            win.SetChannel(chn, m_MainController, lstView, m_ProcessChatEvent);
            win.ShowDialog();

            AddPropertyChangedEvent(chn);

            GroupByType(this.CurrentGroupType);
        }
        #endregion

        /// <summary>
        /// 通道属性改变
        /// </summary>
        public void ch_PropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            // Acts on three property names; a null name or any other name does nothing.
            WPFRennelia chn = sender as WPFRennelia;

            string propertyName = e.PropertyName;
            if (propertyName == null)
            {
                return;
            }

            if (propertyName == "SignalStatus")
            {
                // Only a SignalStatus of 1 enables the channel; any other value disables it.
                bool isChecked = chn.SignalStatus == 1;
                WPFRennelia.ModifyChannelStatus(m_MainController, new List<WPFRennelia>() { chn }, isChecked );
            }
            else if (propertyName == "Meterage")
            {
                // Writes hardware parameter 80 with the new meterage inside a sampling stop and
                // restart, reloads the row, then regroups because meterage is a grouping key.
                Channel_Key key = new Channel_Key(chn.m_HardChannel);
                m_MainController.StopSample(false);
                m_HardWareCtrl.ModifyParam(key, 80, chn.Meterage, true, true);
                RefreshParam(chn);
                m_MainController.ScopSample();
                GroupByType(this.CurrentGroupType);
            }
            else if (propertyName == "SensorType")
            {
                // Writes parameter 207 with the sensor type code, then rebuilds every row with
                // InitChannel, which disposes the sender row too. Exceptions are swallowed. The
                // tip is hidden in finally whether or not the steps succeed.
                try
                {
                    m_MainController.ShowTip(ObdeVio.MultiLanguage.GetText(21829), false);
                    m_MainController.StopSample(false);
                    m_HardWareCtrl.ModifyParam(chn.m_HardChannel, 207, SensorTypeHelper.GetSensorType(chn.SensorType).ToString(), true, true);

                    m_MainController.ShowTip(ObdeVio.MultiLanguage.GetText(21830), false);
                    InitChannel();

                    m_MainController.ScopSample();
                }
                catch { }
                finally
                {
                    m_MainController.HideTip();
                }
            }
        }
        #endregion

        #region Group

        /// <summary>
        /// Gives GroupType.Non when the item is null or is not one of the group menu items.
        /// </summary>
        private GroupType GetGroupType( MenuItem item )
        {
            GroupType groupType = GroupType.Non;
            Dictionary<MenuItem, GroupType> dicItems = GetGroupMenuItems();

            foreach (MenuItem mi in dicItems.Keys)
            {
                if (mi != null && mi == item)
                {
                    groupType = dicItems[mi];
                    break;
                }
            }

            return groupType;
        }

        /// <summary>
        /// Rebuilt on every call; it maps exactly two menu items to their grouping.
        /// </summary>
        private Dictionary<MenuItem, GroupType> GetGroupMenuItems()
        {
            Dictionary<MenuItem, GroupType> dicItems = new Dictionary<MenuItem, GroupType>()
            {
                {miMeasure,GroupType.Measure },
                {miMeterage,GroupType.Meterage },
            };
            return dicItems;
        }

        private List<MenuItem> GetMenuItem()
        {
            Dictionary<MenuItem, GroupType> dicItems = GetGroupMenuItems();
            List<MenuItem> lstitem = dicItems.Keys.ToList();

            return lstitem;
        }

        /// <summary>
        /// Returns the first checked group item, or null when none is checked, which
        /// CurrentGroupType turns into Non.
        /// </summary>
        private MenuItem GetGroupMenuItem()
        {
            MenuItem selectMenu = null;
            List<MenuItem> lstitem = GetMenuItem();

            foreach (MenuItem mi in lstitem)
            {
                if (mi != null && mi.IsChecked)
                {
                    selectMenu = mi;
                    break;
                }
            }

            return selectMenu;
        }

        /// <summary>
        /// Derived from the menu check marks on each read rather than stored.
        /// </summary>
        private GroupType CurrentGroupType
        {
            get
            {

                MenuItem menuItem = GetGroupMenuItem();

                return GetGroupType(menuItem);
            }
        }

        /// <summary>
        /// 修改通道组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmGroup_Click( object sender, RoutedEventArgs e )
        {
            // Unchecking the other group items makes the choice exclusive. A checked item groups
            // by its type; otherwise the tabs are removed and all rows are shown.
            MenuItem item = e.OriginalSource as MenuItem;
            List<MenuItem> lstitem = GetMenuItem();

            if (lstitem.Contains(item))
            {
                lstitem.Where(mi => mi != item).ToList().ForEach(mi => mi.IsChecked = false);
            }

            if (item.IsChecked)
            {
                GroupByType(this.GetGroupType(item));
            }
            else
            {
                ClearGroupTab();
                FillShowChannels(m_AllChannels);
            }

            cmGroup.IsOpen = false;
        }

        /// <summary>
        /// 1.生成Group分组
        /// 2.填充所有channel
        /// </summary>
        /// <param name="groupType">按Meterage or 按Measure分组</param>
        private void GroupByType( GroupType groupType )
        {
            // ClearGroupTab also detaches SelectionChanged, so removing and adding tabs does not
            // refill the grid. With Non the method returns with the tabs hidden and m_ShowChannels
            // left as it was.
            ClearGroupTab();

            if (groupType == GroupType.Non)
                return;
            IOrderedEnumerable<IGrouping<string, WPFRennelia>> groups = GetGroups(groupType);

            // No groups can occur only when m_AllChannels is empty; the tabs then stay hidden.
            if (groups.Count() == 0)
            {
                return;
            }

            // The "all" tab comes first, followed by one tab per group key in ascending order. For
            // example, measure types B, A and A give the tabs All, A and B.
            tabGroup.Items.Add(new System.Windows.Controls.TabItem()
            {
                Header = MultiLanguage.GetText(7035),
                Style = (Style)this.FindResource("DHTabItemStyle2")
            });
            using (IEnumerator<IGrouping<string, WPFRennelia>> enumerator = groups.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    IGrouping<string, WPFRennelia> g = enumerator.Current;

                    tabGroup.Items.Add(new System.Windows.Controls.TabItem()
                    {
                        Header = g.Key,
                        Style = (Style)this.FindResource("DHTabItemStyle2")
                    });
                }
            }

            // The tab with the last header shown is reselected, otherwise the first tab. The
            // handler is called directly once while detached, so the grid is refilled exactly
            // once, and it is attached afterwards.
            TabItem tabControl = null;
            foreach (TabItem tab in tabGroup.Items)
            {
                if (tab.Header.ToString() == m_LastGroupName)
                {
                    tabControl = tab;
                    break;
                }
            }
            if (tabControl == null)
            {
                tabControl = tabGroup.Items[0] as TabItem;
            }

            tabGroup.SelectedItem = tabControl;
            TabControl_SelectionChanged(null, null);

            tabGroup.SelectionChanged += TabControl_SelectionChanged;
            spGroup.Visibility = Visibility.Visible;
        }


        /// <summary>
        /// Measure groups by MeasureType, and any other type, Meterage included, groups by
        /// Meterage. The query is deferred, so Count() and each loop re-run it over m_AllChannels.
        /// </summary>
        private IOrderedEnumerable<IGrouping<string, WPFRennelia>> GetGroups(GroupType groupType)
        {
            switch (groupType)
            {
                case GroupType.Measure:
                    return from ch in m_AllChannels
                           group ch by ch.MeasureType into g
                           orderby g.Key
                           select g;
                default:
                    return from ch in m_AllChannels
                           group ch by ch.Meterage into g
                           orderby g.Key
                           select g;
            }
        }

        /// <summary>
        /// Returns the rows of the first group whose key equals the tab header, or an empty list
        /// when no group matches.
        /// </summary>
        private List<WPFRennelia> GetChannelsByGroupName(GroupType groupType, string tabName)
        {
            var groups = GetGroups(groupType);
            List<WPFRennelia> channels = new List<WPFRennelia>();
            foreach (var group in groups)
            {
                if (tabName.Equals(group.Key))
                {
                    foreach (var channel in group)
                    {
                        channels.Add(channel);
                    }
                    break;
                }
            }

            return channels;
        }


        /// <summary>
        /// GroupByType calls this with null arguments; only the selected tab is read. The "all"
        /// header shows every row, any other header shows that group's rows, and the header is
        /// saved for the next regroup.
        /// </summary>
        void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string header = (this.tabGroup.SelectedItem as TabItem).Header.ToString();
            List<WPFRennelia> channels;
            if (ALL.Equals(header) == false)
            {
                channels = GetChannelsByGroupName(this.CurrentGroupType, header);
            }
            else
            {
                channels = m_AllChannels;
            }
            FillShowChannels(channels);

            m_LastGroupName = header;
        }

        /// <summary>
        /// The handler is detached before Items.Clear, so clearing the selection does not refill
        /// the grid. Removing a handler that is not attached has no effect.
        /// </summary>
        private void ClearGroupTab()
        {
            spGroup.Visibility = Visibility.Collapsed;
            tabGroup.SelectionChanged -= TabControl_SelectionChanged;
            tabGroup.Items.Clear();
        }
        #endregion

        #region PopUp相关
        /// <summary>
        /// Hovering over the header text opens the on/off popup, a click toggles it, and leaving
        /// its item panel closes it; the group popup below works the same way.
        /// </summary>
        private void tbONOff_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!cmONOff.IsOpen)
                cmONOff.IsOpen = true;
        }

        private void tbONOff_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            cmONOff.IsOpen = !cmONOff.IsOpen;
        }

        private void ONOffItemsControl_MouseLeave(object sender, MouseEventArgs e)
        {
            cmONOff.IsOpen = false;
        }

        private void tbGroup_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!cmGroup.IsOpen)
                cmGroup.IsOpen = true;
        }

        private void tbGroup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            cmGroup.IsOpen = !cmGroup.IsOpen;
        }

        private void GroupItemsControl_MouseLeave(object sender, MouseEventArgs e)
        {
            cmGroup.IsOpen = false;
        }

        /// <summary>
        /// Focuses the editor as soon as it loads and sets the selection length to the full text
        /// length; null or empty text leaves the selection as it is.
        /// </summary>
        private void txtBox_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            if (txtBox == null)
            {
                return;
            }
            txtBox.Focus();
            if (txtBox.Text != null)
            {
                if (txtBox.Text.Length > 0)
                {
                    txtBox.SelectionLength = txtBox.Text.Length;
                }
            }
        }
        #endregion

        #region Style Event

        /// <summary>
        /// Any grid this is attached to gets the hover colour, but only onOffGrid has a popup to
        /// close. The popup closes when the pointer is left of the text within its height, above
        /// it, or right of it within its height. Moving below the text, toward the popup, keeps it
        /// open. For example, with a 60x20 text, (70,10) closes it and (30,25) keeps it.
        /// </summary>
        private void onOffGrid_MouseMove( object sender, MouseEventArgs e )
        {
            Grid g = sender as Grid;
            if (g == null)
            {
                return;
            }

            ForceSetColumnHeaderBackground(g, MouseEnterColor);

            TextBlock txt = null;
            Popup popup = null;
            if (g == onOffGrid)
            {
                txt = tbONOff;
                popup = cmONOff;
            }
            if (txt == null || popup == null)
            {
                return;
            }

            Point p = e.GetPosition(txt);
            if (p.X < 0)
            {
                if (p.Y < txt.ActualHeight)
                {
                    popup.IsOpen = false;
                    return;
                }
            }
            if (p.Y < 0)
            {
                popup.IsOpen = false;
                return;
            }
            if (p.X > txt.ActualWidth && p.Y < txt.ActualHeight)
            {
                popup.IsOpen = false;
            }
        }
        /// <summary>
        /// 强制改变列头背景颜色
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="color"></param>
        private void ForceSetColumnHeaderBackground( Grid grid, Color color )
        {
            // Only a grid whose direct parent is a DataGridColumnHeader is recoloured. A header
            // that already has a solid brush of this colour is left alone, so repeated mouse moves
            // do not create a new brush each time.
            if (grid == null)
                return;
            var dataGridColumnHeader = grid.Parent;
            if (dataGridColumnHeader == null)
                return;

            if (dataGridColumnHeader is DataGridColumnHeader)
            {
                DataGridColumnHeader header = dataGridColumnHeader as DataGridColumnHeader;
                Brush background = header.Background;

                if (background is SolidColorBrush)
                {
                    Color currentColor = ((SolidColorBrush)background).Color;

                    if (currentColor.Equals(color))
                    {
                        return;
                    }
                }

                header.Background = new SolidColorBrush(color);
            }
        }

        /// <summary>
        /// When a header popup closes, every grid in lstSpecialGrid is reset to NormalColor.
        /// </summary>
        private void cmPop_Closed( object sender, EventArgs e )
        {
            ForceSetColumnHeaderBackground();
        }

        private void ForceSetColumnHeaderBackground()
        {
            foreach (Grid grid in lstSpecialGrid)
            {
                ForceSetColumnHeaderBackground(grid, NormalColor);
            }
        }
        #endregion
    }
}
