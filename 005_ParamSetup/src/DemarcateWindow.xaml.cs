/*
 * Runs a calibration dialog for one signal. SetParam receives a controller, a signal, a
 * calibration parameter and a hardware channel, and builds one DemarcateInfo row per calibration
 * point; in cyclic mode it builds forward and reverse rows for each cycle. It then restores any
 * process values already stored on the channel. Each row is uncalibrated, being calibrated or
 * calibrated; the Demarcating index points at the current row and Demarcated counts finished rows.
 * IsStartSample swaps signal parameters while sampling and restores them afterwards,
 * SetAverageValue writes averages into the current row, and GetValue commits that row and moves
 * on. A dictionary keyed per row mirrors standard and measured values and is written back to the
 * channel whenever a row's state or standard value changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Algorithm;
using Channel;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Windows.Forms.Integration;
using System.Runtime.CompilerServices;
using Common;
namespace ParamSetup
{
    /// <summary>
    /// DemarcateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DemarcateWindow : Window, INotifyPropertyChanged
    {
        #region Field

        /// <summary>
        /// 标定
        /// </summary>
        private const string DemarcateStr = "DemarcateCommand";

        /// <summary>
        /// 标定窗口
        /// </summary>
        public DemarcateView m_DemarcateView;
        /// <summary>
        /// 标定值
        /// </summary>
        Dictionary<string, CalibrateValue> dicIdValue = new Dictionary<string, CalibrateValue>();
        /// <summary>
        /// 正在标定的Id （索引）
        /// </summary>
        int Demarcating = 0;

        /// <summary>
        /// Number of rows counted as calibrated. GetValue increments it and clamps it to the row
        /// count, and InitParam recomputes it from stored values. Once it reaches the row count,
        /// the start-sampling button is disabled.
        /// </summary>
        int Demarcated = 0;
        /// <summary>
        /// 标定参数
        /// </summary>
        CalibrateParam m_CalibrateParam = new CalibrateParam();
        /// <summary>
        /// 标定信号
        /// </summary>
        Signal m_CalibrateSignal = null;
        /// <summary>
        /// 标定信道
        /// </summary>
        HardChannel m_HardChannel = null;
        /// <summary>
        /// 备份标定参数头
        /// </summary>
        CalibrateParam BackupCalibrateHeader;
        /// <summary>
        /// 备份用使用晶振系数
        /// </summary>
        private int m_nBackUseCoiefType;
        /// <summary>
        /// mainController
        /// </summary>
        IMainController mainController;
        /// <summary>
        /// 绘图区
        /// </summary>
        System.Windows.Forms.Panel panel = new System.Windows.Forms.Panel();
        /// <summary>
        /// 表格图片
        /// </summary>
        ImageSource tableImageSource;
        /// <summary>
        /// 阶梯图片
        /// </summary>
        ImageSource ladderImageSource;
        /// <summary>
        /// 纵向坐标
        /// </summary>
        private int height;
        /// <summary>
        /// 采样标志
        /// </summary>
        public bool IsStart = false;
        /// <summary>
        /// 缩放比例
        /// </summary>
        private double scale;
        /// <summary>
        /// 图片缩放比例
        /// </summary>
        private int fixHigh = 20;
        /// <summary>
        /// 图片缩放比例
        /// </summary>
        private int fixWidth = 40;
        #endregion

        #region Attribute

        /// <summary>
        /// 选中的值
        /// </summary>
        public DemarcateInfo SelectDemarcateInfo { get; set; }

        /// <summary>
        /// Backing store for DemarcateInfoes. The rest of the class often replaces it with a copy
        /// of itself so the grid rebinds after in-place item changes.
        /// </summary>
        ObservableCollection<DemarcateInfo> _DemarcateInfoes = new ObservableCollection<DemarcateInfo>();
        /// <summary>
        /// 标定值列表
        /// </summary>
        public ObservableCollection<DemarcateInfo> DemarcateInfoes
        {
            get
            {
                return _DemarcateInfoes;
            }
            set
            {
                _DemarcateInfoes = value;
                // Raising the notification on every assignment is what makes the repeated "new
                // ObservableCollection(temp)" refreshes reach the bound grid, even though the
                // copies hold the same item objects.
                OnPropertyChanged("DemarcateInfoes");
            }
        }
        /// <summary>
        /// 用于表选择显示
        /// </summary>
        public bool IsTable = true;
        /// <summary>
        /// 采样周期
        /// </summary>
        private int samplecycle = -1;
        /// <summary>
        /// 正方向
        /// </summary>
        private string ZhengDirection = ObdeVio.MultiLanguage.GetText(17746);
        /// <summary>
        /// 逆向
        /// </summary>
        private string NiDirection = ObdeVio.MultiLanguage.GetText(17747);
        /// <summary>
        /// 循环
        /// </summary>
        private string XunHuan = ObdeVio.MultiLanguage.GetText(17748);
        /// <summary>
        /// ID
        /// </summary>
        private string IDStr = "ID";

        /// <summary>
        /// Static, so each new window's InitCommand overwrites the command instance that earlier
        /// windows created.
        /// </summary>
        public static RoutedUICommand DemarcateCmd { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// 构造函数
        /// </summary>
        public DemarcateWindow()
        {
            // FindResource throws when a key is not found, so the "table" and "ladder" image
            // resources must be reachable from this window.
            InitializeComponent();
            //初始化绘图区
            tableImageSource = (ImageSource)this.FindResource("table");
            ladderImageSource = (ImageSource)this.FindResource("ladder");
            // The WinForms panel is hosted inside the auto-scrolling basePanel. It is later sized
            // far larger than the viewport so that scroll positions can follow the current
            // calibration point.
            basePanel.AutoScroll = true;
            basePanel.Controls.Add(panel);
          
            // Whenever the grid regenerates its row containers, for example after DemarcateInfoes
            // is replaced, the handler scrolls to the row being calibrated.
            dataGrid.ItemContainerGenerator.StatusChanged += new EventHandler(ItemContainerGenerator_StatusChanged);
            // The Closing handler hides the window instead of closing it unless IsClose is set,
            // and it refuses to close while sampling.
            Closing += new CancelEventHandler(DemarcateWindow_Closing);
            InitCommand();
            // The window is its own binding source, so the XAML binds straight to DemarcateInfoes
            // and SelectDemarcateInfo.
            this.DataContext = this;
        }


        #endregion

        #region Method

        /// <summary>
        /// 初始化命令
        /// </summary>
        private void InitCommand()
        {
            // The name and text both come from DemarcateStr. The command is bound only in this
            // window's CommandBindings, so it executes only when routed within this window.
            DemarcateCmd = new RoutedUICommand(DemarcateStr, DemarcateStr, typeof(DemarcateWindow));
            this.CommandBindings.Add(new CommandBinding(DemarcateCmd, DemarcateExecuted, DemarcateCanExecuted));
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="mainController"></param>
        /// <param name="signal">标定信号</param>
        /// <param name="param">标定参数</param>
        /// <param name="hardChannel">Hardchannel</param>
        public void SetParam(IMainController mainController, Signal signal, CalibrateParam param, HardChannel hardChannel)
        {
            // SetParam must run before any sampling action, because InitParam dereferences the
            // parameter and channel assigned here. InitParam must also build the rows before
            // InitDemarcatValue builds the dictionary from them.
            m_CalibrateSignal = signal;
            m_HardChannel = hardChannel;
            m_CalibrateParam = param;
            this.mainController = mainController;
            InitParam();
            InitDemarcatValue();
        }

        /// <summary>
        /// 添加控件
        /// </summary>
        /// <param name="control">指定添加的控件</param>
        public void AddControl(Control control)
        {
            if (control == null)
                return;
            // A null control is ignored. Each control gets a small left and top margin and is
            // appended to btnPanel in call order.
            control.Margin = new Thickness(2, 5, 0, 0);
            btnPanel.Children.Add(control);
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        private void InitParam()
        {
            // Resets the rows, the grouping, both counters and the start button before rebuilding
            // from the current parameter.
            btnStartSample.IsEnabled = true;
            DemarcateInfoes.Clear();
            dataGrid.Items.GroupDescriptions.Clear();
            Demarcating = 0;
            Demarcated = 0;
            // Journey type 0 gives a single linear list. For example, first value 10, step 5 and
            // count 3 give IDs 1, 2, 3 with standard values 10, 15, 20.
            if (m_CalibrateParam.GetJourneyType() == 0)
            {
                for (int i = 0; i < m_CalibrateParam.GetCalibrateCount(); i++)
                {
                    DemarcateInfo info = new DemarcateInfo
                    {
                        DemarcateID = i + 1,
                        CalibrateCount = m_CalibrateParam.GetCalibrateCount(),
                        Pedometer = m_CalibrateParam.GetPedometer(),
                        Journeytype = 0,
                        Step = m_CalibrateParam.GetFirstValue() + m_CalibrateParam.GetPedometer() * i,
                        DemarcateState = DemarcateState.NoDemarcate
                    };
                    // Subscribing each row lets DemarcateInfo_PropertyChanged copy state changes
                    // into dicIdValue and on to the channel.
                    info.PropertyChanged += DemarcateInfo_PropertyChanged;
                    DemarcateInfoes.Add(info);
                }
            }
            else//循环和标定取关系，当前是按照混合了
            {
                // In cyclic mode, each cycle adds forward rows in ascending ID order, then reverse
                // rows in descending ID order. For example, count 3 and 2 cycles give 12 rows:
                // cycle 1 runs 1, 2, 3 forward then 3, 2, 1 reverse, and cycle 2 repeats this. The
                // total is 2 × count × cycles rows, and row IDs repeat, so the direction and cycle
                // are needed to tell rows apart.
                for (int cycleCount = 1; cycleCount <= m_CalibrateParam.GetCycCount(); cycleCount++)
                {
                    DemarcateInfo info = null;
                    for (int i = 0; i < m_CalibrateParam.GetCalibrateCount(); i++)
                    {
                        info = new DemarcateInfo
                        {
                            DemarcateID = i + 1,
                            Step = m_CalibrateParam.GetFirstValue() + m_CalibrateParam.GetPedometer() * i,//起始峰值值
                            Pedometer = m_CalibrateParam.GetPedometer(),//步值
                            DemarcateState = DemarcateState.NoDemarcate,
                            CalibrateCount = m_CalibrateParam.GetCalibrateCount(),
                            Journeytype = 1,
                            DemarcateCycleCount = m_CalibrateParam.GetCycCount(),
                            CycleCount = cycleCount,
                            Direction = ZhengDirection
                        };
                        info.PropertyChanged += DemarcateInfo_PropertyChanged;
                        DemarcateInfoes.Add(info);
                    }
                    for (int j = m_CalibrateParam.GetCalibrateCount() - 1; j >= 0; j--)
                    {
                        info = new DemarcateInfo
                        {
                            DemarcateID = j + 1,
                            Step = m_CalibrateParam.GetFirstValue() + m_CalibrateParam.GetPedometer() * j,
                            Pedometer = m_CalibrateParam.GetPedometer(),
                            DemarcateState = DemarcateState.NoDemarcate,
                            CalibrateCount = m_CalibrateParam.GetCalibrateCount(),
                            Journeytype = 1,
                            DemarcateCycleCount = m_CalibrateParam.GetCycCount(),
                            CycleCount = cycleCount,
                            Direction = NiDirection
                        };
                        info.PropertyChanged += DemarcateInfo_PropertyChanged;
                        DemarcateInfoes.Add(info);
                    }
                }
                //dataGrid根据cycleCount分组
                dataGrid.Items.GroupDescriptions.Clear();
                // Groups the grid by cycle first and direction second, matching the order in which
                // the rows were added.
                dataGrid.Items.GroupDescriptions.Add(new PropertyGroupDescription("CycleCount"));
                dataGrid.Items.GroupDescriptions.Add(new PropertyGroupDescription("Direction"));
            }
            // Stored values are applied only when their count equals the row count, and they are
            // matched by position. The channel's list must therefore follow the same row order
            // built above; otherwise the computed defaults stay.
            List<CalibrateValue> list = m_HardChannel.GetCalbrateProcessValue();
            if (list != null && list.Count == DemarcateInfoes.Count)
            {
                for (int i = 0; i < DemarcateInfoes.Count; i++)
                {
                    // Stored standard values replace the ones computed from the first value and
                    // step.
                    DemarcateInfoes[i].Step = list[i].fltStandValue;
                    DemarcateInfoes[i].StepValue = list[i].fltMeasureValue;
                    //是否标定：是 已标定  否：需标定
                    DemarcateInfoes[i].DemarcateState = list[i].bCalibrate ? DemarcateState.Demarcated : DemarcateState.NoDemarcate;
                }
                //判断是否显示开始标定
                Demarcated = DemarcateInfoes.Where(info => info.DemarcateState == DemarcateState.Demarcated).Count();
                //是否有正在标定的
                SetDemarcating();
                //删除没有标定的值
                ClearNoDemarcateItemStepValue();
            }
            //标定，隐藏头列表
            if (m_CalibrateParam.GetJourneyType() == 0)
            {
                // Linear mode has no cycle grouping, so the cycle header is hidden and the ID
                // column takes its width. Cyclic mode shows the header and narrows the ID column.
                headerCycle.Visibility = System.Windows.Visibility.Hidden;
                demarcateIDColumnHeader.Width = 198;
                demarcateIDColumn.Width = new DataGridLength(196, DataGridLengthUnitType.Pixel);
            }
            else
            {
                headerCycle.Visibility = System.Windows.Visibility.Visible;
                demarcateIDColumnHeader.Width = 65;
                demarcateIDColumn.Width = new DataGridLength(65, DataGridLengthUnitType.Pixel);
            }
            //判断是否显示开始标定
            if (Demarcated >= DemarcateInfoes.Count)
            {
                btnStartSample.IsEnabled = false;
            }
            //需要刷新datagrid
            ObservableCollection<DemarcateInfo> temp = DemarcateInfoes;
            // Replaces the collection with a copy so the grid picks up the state changes made
            // above.
            DemarcateInfoes = new ObservableCollection<DemarcateInfo>(temp);
            //设置标定按钮是否可用
            SetbtnDemarcateIsEnable();

            if (IsTable)
            {
                basePanel.Invalidate(true);
            }
            // The drawing panel is 300 pixels high and 600 wide per point, plus two points of
            // margin. For example, 5 points give a 2100 × 4200 pixel panel.
            panel.Height = 300 * (m_CalibrateParam.GetCalibrateCount() + 2);
            panel.Width = 600 * (m_CalibrateParam.GetCalibrateCount() + 2);
        }


        /// <summary>
        /// 初始标定坐标
        /// </summary>
        private void InitDemarcatValue()
        {
            // Rebuilds the dictionary from the rows, one entry per GetValueKey. If two rows
            // produced the same key, only the first would be kept, and the count checks in the
            // change handlers would then fail. The keys differ per row because cyclic keys include
            // cycle and direction.
            dicIdValue.Clear();
            foreach (DemarcateInfo info in DemarcateInfoes)
            {
                var key = GetValueKey(info);
                CalibrateValue calibrateValue = new CalibrateValue();
                calibrateValue.bCalibrate = info.DemarcateState == DemarcateState.Demarcated;
                calibrateValue.fltStandValue = info.Step;
                if (info.StepValue != null)
                {
                    // A row without a measured value keeps the CalibrateValue's default measured
                    // value.
                    calibrateValue.fltMeasureValue = (float)info.StepValue.Value;
                }
                if (!dicIdValue.ContainsKey(key))
                {
                    dicIdValue.Add(key, calibrateValue);
                }
            }
            // Pushes the rebuilt values to the channel straight away.
            SetCalbirateProcessValue();
        }



        /// <summary>
        /// 标定事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DemarcateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Acts only when the current selection is one of the rows. The selected row then
            // becomes the current one, even if it was already calibrated, which allows a single
            // point to be re-measured.
            if (DemarcateInfoes.Count > 0 && DemarcateInfoes.Contains(SelectDemarcateInfo))
            {
                Demarcating = DemarcateInfoes.IndexOf(SelectDemarcateInfo);
                // Starts sampling, including the parameter swap in IsStartSample, if it is not
                // already running.
                if (!IsStart)
                {
                    IsStart = !IsStart;
                    IsStartSample();
                }
                // The order matters. Stale measurements on unfinished rows are cleared first, then
                // any other row in Demarcating state is reset, and only then is the selection
                // marked. This leaves at most one row in Demarcating state.
                ClearNoDemarcateItemStepValue();//清除
                SetDemarcatingToNoDemarcate();
                SelectDemarcateInfo.DemarcateState = DemarcateState.Demarcating;
                ObservableCollection<DemarcateInfo> temp = DemarcateInfoes;
                DemarcateInfoes = new ObservableCollection<DemarcateInfo>(temp);
                if (IsTable)
                {
                    basePanel.Invalidate(true);
                }
            }
            e.Handled = true;
        }


        /// <summary>
        /// 标定事件可用性
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DemarcateCanExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            // With no selection, CanExecute keeps its default of false. A row that is already
            // being calibrated cannot be selected for calibration again.
            if (SelectDemarcateInfo != null)
            {
                if (SelectDemarcateInfo.DemarcateState == DemarcateState.Demarcating)

                {

                    e.CanExecute = false;

                }

                else
                {
                    e.CanExecute = true;
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// 除掉没有标定的数据
        /// </summary>
        private void ClearNoDemarcateItemStepValue()
        {
            // Covers both uncalibrated rows and the row currently being calibrated. The ToList
            // snapshot keeps the query from being re-evaluated while values are nulled.
            List<DemarcateInfo> list = DemarcateInfoes.Where(info => info.DemarcateState != DemarcateState.Demarcated && info.StepValue != null).ToList();
            if (list != null && list.Count > 0)
            {
                foreach (DemarcateInfo info in list)
                {
                    info.StepValue = null;
                }
            }
            ObservableCollection<DemarcateInfo> temp = DemarcateInfoes;
            DemarcateInfoes = new ObservableCollection<DemarcateInfo>(temp);
        }

        /// <summary>
        /// 清除正在标定
        /// </summary>
        private void SetDemarcatingToNoDemarcate()
        {
            // Only item properties change during the loop, not the collection itself. Each state
            // change fires DemarcateInfo_PropertyChanged, which updates the dictionary and the
            // channel row by row.
            var list = (from info in DemarcateInfoes where info.DemarcateState == DemarcateState.Demarcating select info);
            if (list != null && list.Count() > 0)
            {
                foreach (DemarcateInfo info in list)
                {
                    info.DemarcateState = DemarcateState.NoDemarcate;
                }
            }
            ObservableCollection<DemarcateInfo> temp = DemarcateInfoes;
            DemarcateInfoes = new ObservableCollection<DemarcateInfo>(temp);
        }

        /// <summary>
        /// 设置标定过程值
        /// </summary>
        private void SetCalbirateProcessValue()
        {
            // Nothing is written when the dictionary is empty, for example with zero calibration
            // points. Otherwise every entry's value is sent to the channel in one list.
            if (m_CalibrateParam == null || dicIdValue.Values.Count == 0)
                return;
            //设置内存中标定过程值
            m_HardChannel.SetCalbirateProcessValue(dicIdValue.Values.ToList());
        }


        /// <summary>
        /// 设置标定按钮是否可用
        /// </summary>
        private void SetbtnDemarcateIsEnable()
        {
            if (DemarcateInfoes == null || DemarcateInfoes.Count == 0)
                return;
            // Confirming or resetting calibration is possible once at least one row is calibrated.
            // An empty or null list leaves the button as it was.
            int count = DemarcateInfoes.Count(F => F.DemarcateState == DemarcateState.Demarcated);
            btnDemarcate.IsEnabled = count > 0;
        }

        /// <summary>
        /// 设置正在标定
        /// </summary>
        private bool SetDemarcating()
        {
            // Returns false and resets the index to 0 when no row is uncalibrated. Otherwise it
            // scans forward from the current index, wrapping to 0 at the end, and stops on the
            // first NoDemarcate row. For example, with states [Done, No, Done, Done] and
            // Demarcating = 2, the scan goes 2 → 3 → 0 → 1, returns true and leaves Demarcating =
            // 1. Rows in Demarcating state count as not free. On entry, Demarcating must be a
            // valid index.
            int notCount = DemarcateInfoes.Where(info => info.DemarcateState == DemarcateState.NoDemarcate).Count();
            //判断是否都将正在标定的设置没有标定
            if (notCount == 0)
            {
                //第一个标定值
                Demarcating = 0;
                return false;
            }
            //已经在标定直接返回
            if (DemarcateInfoes[Demarcating].DemarcateState == DemarcateState.NoDemarcate)
            {
                return true;
            }
            // Each recursive call advances one position. At least one NoDemarcate row exists at
            // this point, so the recursion ends within one pass.
            Demarcating++;
            if (Demarcating < DemarcateInfoes.Count)
            {
                if (DemarcateInfoes[Demarcating].DemarcateState == DemarcateState.NoDemarcate)
                {
                    return true;
                }
                else
                {
                    return SetDemarcating();
                }
            }
            else
            {
                Demarcating = 0;
                if (DemarcateInfoes[Demarcating].DemarcateState == DemarcateState.NoDemarcate)
                {
                    return true;
                }
                else
                {
                    return SetDemarcating();
                }
            }
            //第一个标定值
            Demarcating = 0;
            return false;
        }

        /// <summary>
        /// DemarcateInfoes 里面DemarcateInfo属性值改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DemarcateInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only DemarcateState changes are mirrored, and only when the dictionary has exactly
            // one entry per row, that is, after InitDemarcatValue has run for the current rows.
            // Changes made before then are ignored.
            DemarcateInfo info = sender as DemarcateInfo;
            var key = GetValueKey(info);
            if (dicIdValue.Count > 0 && dicIdValue.Count == DemarcateInfoes.Count && dicIdValue.ContainsKey(key))
            {
                switch (e.PropertyName)
                {
                    case "DemarcateState":
                        {
                            // The measured value is copied only when a row becomes calibrated and
                            // has a value. Reverting to NoDemarcate clears only the flag and
                            // leaves the last measured value in the entry.
                            dicIdValue[key].bCalibrate = info.DemarcateState == DemarcateState.Demarcated;
                            if (info.StepValue != null && info.DemarcateState == DemarcateState.Demarcated)
                            {
                                dicIdValue[key].fltMeasureValue = (float)info.StepValue.Value;
                            }
                            SetCalbirateProcessValue();//设置哪些标定之后标志修改
                            // Re-evaluates the confirm button after every state change, since
                            // calibrated rows may have appeared or disappeared.
                            SetbtnDemarcateIsEnable();
                        }
                        break;

                }
            }
        }

        /// <summary>
        /// 计算标准步值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StepTextChanged(object sender, TextChangedEventArgs e)
        {
            // Text that does not parse under the current culture is ignored, so partial input such
            // as "-" keeps the previous standard value.
            TextBox textBox = sender as TextBox;
            float step;
            if (!float.TryParse(textBox.Text, out step))
                return;
            DemarcateInfo info = textBox.DataContext as DemarcateInfo;
            if (info == null) return;
            var key = GetValueKey(info);
            if (dicIdValue.Count > 0 && dicIdValue.Count == DemarcateInfoes.Count && dicIdValue.ContainsKey(key))
            {
                // The row and its dictionary entry are updated together, and the channel is
                // refreshed. This happens only when the dictionary matches the rows one to one.
                info.Step = step;
                dicIdValue[key].fltStandValue = step;
                SetCalbirateProcessValue();//设置哪些需要标定
            }

        }

        /// <summary>
        /// 输入测量值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StepValueChanged(object sender, TextChangedEventArgs e)
        {
            // Any parseable entry marks the row calibrated immediately, and
            // DemarcateInfo_PropertyChanged copies the value to the dictionary and the channel.
            // While sampling, the measured value column is read-only (see IsStartSample), so this
            // path serves manual entry.
            TextBox textBox = sender as TextBox;
            float stepValue;
            if (!float.TryParse(textBox.Text, out stepValue))
                return;
            DemarcateInfo info = textBox.DataContext as DemarcateInfo;
            if (info == null) return;
            info.StepValue = stepValue;
            info.DemarcateState = DemarcateState.Demarcated;
        }

        /// <summary>
        /// 根据类型获取key
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private string GetValueKey(DemarcateInfo info)
        {
            // Linear mode keys by ID alone, so ID 3 gives "3". Cyclic mode combines the cycle
            // text, cycle number, direction text and ID: cycle 2, reverse, ID 3 gives the cycle
            // text + "2_" + reverse text + "_ID3". The localized texts are read once per window,
            // so keys stay consistent within it.
            string strkey = "";

            if (m_CalibrateParam.GetJourneyType() == 0)
            {
                strkey = info.DemarcateID.ToString();
            }
            else
            {
                strkey = XunHuan + info.CycleCount + "_" + info.Direction + "_" + IDStr + info.DemarcateID.ToString();
            }
            return strkey;
        }

        /// <summary>
        /// 处理完数据，设置平均值
        /// </summary>
        /// <param name="Average"></param>
        public void SetAverageValue(double Average)
        {
            // Averages are ignored unless sampling. The value is rounded to three places before it
            // lands on the current row, for example 12.34567 becomes 12.346. Only the ladder view
            // is repainted here; when called from another thread, the repaint is posted to the
            // panel's thread.
            if (IsStart)
            {
                if (Demarcating < DemarcateInfoes.Count)
                {
                    DemarcateInfoes[Demarcating].StepValue = ObdeVio.ExtFun.Round(Average, 3);
                }
                if (!IsTable)
                {
                    if (basePanel.InvokeRequired)
                    {
                        basePanel.BeginInvoke(new Action(() =>
                        {
                            basePanel.Invalidate(true);
                        }));
                        return;
                    }
                    basePanel.Invalidate(true);
                }
            }
        }


        /// <summary>
        /// 获取样本
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGetValue_Click(object sender, RoutedEventArgs e)
        {
            // The current sample is committed first, so Demarcated and Demarcating already reflect
            // the advance when the scroll target is computed. On first use, scale is derived by
            // scrolling to the bottom and dividing the scroll range by height.
            GetValue();
            if (scale == 0)
            {
                basePanel.AutoScrollPosition = new System.Drawing.Point(0, int.MaxValue);
                scale = Math.Abs(basePanel.AutoScrollPosition.Y) / (double)height;
            }
            // number is the position within the current pass, and samplecycle, starting at -1,
            // increases whenever Demarcated is a multiple of the point count. With 3 points:
            // Demarcated 1 and 2 give samplecycle -1, and since -1 % 2 is -1 they use the second
            // branch. Demarcated 3 gives number 0 and samplecycle 0, switching to the first
            // branch, and Demarcated 6 switches back. The scroll direction therefore alternates
            // per pass.
            int number = Demarcated % m_CalibrateParam.GetCalibrateCount();
            if (number == 0)
            {
                samplecycle++;
            }
            if (samplecycle % 2 == 0)
            {
                // Horizontally, the view moves 40 pixels per row index. In even passes the
                // vertical target rises as number grows, (height + 40 − number × 20) × scale; in
                // odd passes it descends, (40 + number × 20) × scale.
                basePanel.AutoScrollPosition = new System.Drawing.Point(Demarcating * fixWidth, (int)(((height + fixHigh * 2 - number * fixHigh)) * scale));
            }
            else
            {
                basePanel.AutoScrollPosition = new System.Drawing.Point(Demarcating * fixWidth, (int)((fixHigh * 2 + number * fixHigh) * scale));
            }
            basePanel.Invalidate(true);
        }


        /// <summary>
        /// Commits the current row only when it has a measured value; without one it returns
        /// without advancing. It then moves to the next uncalibrated row, or stops sampling and
        /// clears the selection when none remain.
        /// </summary>
        private void GetValue()
        {
            if (Demarcating < DemarcateInfoes.Count)
            {
                if (DemarcateInfoes[Demarcating].StepValue == null)
                {
                    return;
                }
                DemarcateInfoes[Demarcating].DemarcateState = DemarcateState.Demarcated;
                Demarcated++;
                // The clamp matters because re-measuring an already calibrated row through
                // DemarcateExecuted increments the counter again.
                if (Demarcated > DemarcateInfoes.Count)
                {
                    Demarcated = DemarcateInfoes.Count;
                }
            }
            bool isHaveNoDemarcate = SetDemarcating();
            if (isHaveNoDemarcate)
            {
                DemarcateInfoes[Demarcating].DemarcateState = DemarcateState.Demarcating;
            }
            else
            {
                //停止采样
                IsStart = false;
                IsStartSample();
                //取消选择
                dataGrid.SelectedItem = null;
            }
            //需要刷新datagrid
            ObservableCollection<DemarcateInfo> temp = DemarcateInfoes;
            DemarcateInfoes = new ObservableCollection<DemarcateInfo>(temp);
        }

        /// <summary>
        /// 开始采样按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnStartSample_Click(object sender, RoutedEventArgs e)
        {
            // Starting moves to the first uncalibrated row from the current index and marks it
            // Demarcating. Stopping discards unconfirmed measurements and returns the current row
            // to NoDemarcate. IsStartSample runs first so parameters are swapped or restored
            // before the rows change.
            IsStart = !IsStart; 
            IsStartSample();
            if (IsStart)
            {
                SetDemarcating();
                // Guards the indexer for an empty list. SetDemarcating leaves Demarcating in range
                // whenever rows exist.
                if (DemarcateInfoes.Count > 0 && Demarcating < DemarcateInfoes.Count)
                {
                    DemarcateInfoes[Demarcating].DemarcateState = DemarcateState.Demarcating;
                }
                ObservableCollection<DemarcateInfo> temp = DemarcateInfoes;
                DemarcateInfoes = new ObservableCollection<DemarcateInfo>(temp);
            }
            else
            {
                ClearNoDemarcateItemStepValue();//清除
                SetDemarcatingToNoDemarcate();
            }
            if (IsTable)
            {
                basePanel.Invalidate(true);
            }
        }

        /// <summary>
        /// 设置采样状态
        /// </summary>
        private void IsStartSample()
        {
            // Without a controller nothing happens, including the button and column updates below.
            if (mainController == null)
                return;
            if (IsStart)
            {
                // On start, the current sampling is stopped and UseCoiefType and the calibrate
                // header are backed up. A header with m_bCalibrate set, m_nCalPower 0 and
                // UseCoiefType 2 is written, and then scope sampling is forced. The stored
                // UseCoiefType must be a boxed byte, since unboxing with a different type throws.
                mainController.StopSample(false);
                object obj;
                if (m_CalibrateSignal.GetParamValue("UseCoiefType", null, out obj))
                {
                    m_nBackUseCoiefType = (byte)obj;
                }
                if (m_CalibrateSignal.GetParamValue("Calibrate", null, out obj))
                {
                    CalibrateParam header = obj as CalibrateParam;
                    if (header != null)
                    {
                        // The backup is cloned before the edits below, so stopping writes back the
                        // values as they were before calibration began.
                        BackupCalibrateHeader = header.Clone();
                        //屏蔽自动标定
                        header.m_bCalibrate = true;
                        //标定开关，1自动，0手动
                        header.m_nCalPower = 0;
                        //强制变速修正系数
                        m_CalibrateSignal.SetParamValue("UseCoiefType", 2);
                        m_CalibrateSignal.SetParamValue("Calibrate", header);
                    }
                }
                //采样
                mainController.ForceScopeSample();
                btnSample.IsEnabled = true;
                btnStartSample.Content = ObdeVio.MultiLanguage.GetText(17719);//停止采样
                btnStartSample.IsEnabled = true;
                IsEnableFillText(false);
                btnExit.IsEnabled = false;
            }
            else
            {
                // Restoring needs a backup from an earlier start. The backup is not cleared
                // afterwards, so every later stop writes the same saved header and coefficient
                // type.
                if (BackupCalibrateHeader != null)
                {
                    mainController.StopSample(false);
                    m_CalibrateSignal.SetParamValue("UseCoiefType", m_nBackUseCoiefType);
                    m_CalibrateSignal.SetParamValue("Calibrate", BackupCalibrateHeader);
                    mainController.ScopSample();
                }
                btnSample.IsEnabled = false;
                btnStartSample.Content = ObdeVio.MultiLanguage.GetText(17711);//开始采样
                if (Demarcated >= DemarcateInfoes.Count)
                {
                    btnStartSample.IsEnabled = false;
                }
                IsEnableFillText(true);
                btnExit.IsEnabled = true;
            }
            // Measured values can be typed only while not sampling. During sampling they come from
            // SetAverageValue.
            StepValueColumn.IsReadOnly = IsStart;
        }

        /// <summary>
        /// 是否可编辑文本
        /// </summary>
        /// <param name="flag"></param>
        private void IsEnableFillText(bool flag)
        {
            // The editing controls of the attached view are locked while sampling. The method does
            // nothing when no view has been assigned to the public field.
            if (m_DemarcateView == null)
                return;
            m_DemarcateView.comBoCycleCount.IsEnabled = flag;
            m_DemarcateView.comBoPointCount.IsEnabled = flag;
            m_DemarcateView.tbStep.IsEnabled = flag;
            m_DemarcateView.btnStartDemarcate.IsEnabled = flag;
        }

        /// <summary>
        /// 确认标定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDemarcate_Click(object sender, RoutedEventArgs e)
        {
            // A null dialog result counts as a refusal.
            var result = FenbeVel.DHMsgBox.ShowDialog(ObdeVio.MultiLanguage.GetText(17742), ObdeVio.MultiLanguage.GetText(17701), FenbeVel.DHMsgBoxIcon.Question, null, false, 9);
            if (result ?? false)
            {
                //停止采样，修改状态
                IsStart = false;
                // Sampling is stopped, restoring the saved parameters, before every row and
                // process value is cleared.
                IsStartSample();
                //清除标定值
                ResetDemarcateInfo();
                //是否重新绘图
                if (IsTable)
                {
                    basePanel.Invalidate(true);
                }
                panel.Height = 300 * (m_CalibrateParam.GetCalibrateCount() + 2);
                panel.Width = 600 * (m_CalibrateParam.GetCalibrateCount() + 2);
            }
        }

        /// <summary>
        /// 重置标定信息
        /// </summary>
        private void ResetDemarcateInfo()
        {
            // Clears m_bUseResult on the parameter object, then returns every row to its initial
            // uncalibrated, empty state.
            m_CalibrateParam.m_bUseResult = false;
            if (DemarcateInfoes != null && DemarcateInfoes.Count > 0)
            {
                foreach (DemarcateInfo info in DemarcateInfoes)
                {
                    // Each state change goes through DemarcateInfo_PropertyChanged and updates the
                    // dictionary flag. ResetCalibrateParamProcessValue then also zeros the
                    // measured values it leaves untouched.
                    info.DemarcateState = DemarcateState.NoDemarcate;
                    info.StepValue = null;
                }
            }
            Demarcating = 0;
            Demarcated = 0;
            btnStartSample.IsEnabled = true;
            //刷新DemarcateInfoes，默认会更改的，但是内部更改还是需要刷新一下
            ObservableCollection<DemarcateInfo> temp = DemarcateInfoes;
            DemarcateInfoes = new ObservableCollection<DemarcateInfo>(temp);
            //重置通道过程值
            ResetCalibrateParamProcessValue();
        }

        /// <summary>
        /// 重置标定参数中计算值
        /// </summary>
        private void ResetCalibrateParamProcessValue()
        {
            // Only fields of existing entries change, not the key set, so enumerating Keys while
            // indexing is allowed. The zeroed values are then pushed to the channel.
            foreach (string key in dicIdValue.Keys)
            {
                dicIdValue[key].bCalibrate = false;
                dicIdValue[key].fltMeasureValue = 0f;
            }
            SetCalbirateProcessValue();
        }

        private void imShowType_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Toggles between the table view (grid and header) and the ladder view (the WinForms
            // host). The "table" image shows the active mode.
            IsTable = !IsTable;
            if (IsTable)
            {
                imShowType.Source = tableImageSource;
                dataGrid.Visibility = System.Windows.Visibility.Visible;
                spHeader.Visibility = System.Windows.Visibility.Visible;
                tbLadder.Visibility = System.Windows.Visibility.Hidden;
                windowsFormsHost.Visibility = System.Windows.Visibility.Hidden;
                tbShowType.Text = ObdeVio.MultiLanguage.GetText(308);//表格
            }
            else
            {
                imShowType.Source = ladderImageSource;
                dataGrid.Visibility = System.Windows.Visibility.Hidden;
                spHeader.Visibility = System.Windows.Visibility.Hidden;
                windowsFormsHost.Visibility = System.Windows.Visibility.Visible;
                tbLadder.Visibility = System.Windows.Visibility.Visible;
                tbShowType.Text = ObdeVio.MultiLanguage.GetText(7150);//阶梯
            }
        }

        /// <summary>
        /// Hovering previews the image of the mode that a click would switch to.
        /// </summary>
        private void imShowType_MouseEnter(object sender, MouseEventArgs e)
        {
            if (IsTable)
            {
                imShowType.Source = ladderImageSource;
            }
            else
            {
                imShowType.Source = tableImageSource;
            }
        }

        /// <summary>
        /// Leaving the icon restores the image of the active mode.
        /// </summary>
        private void imShowType_MouseLeave(object sender, MouseEventArgs e)
        {
            if (IsTable)
            {
                imShowType.Source = tableImageSource;
            }
            else
            {
                imShowType.Source = ladderImageSource;
            }
        }

        /// <summary>
        /// 滚动条移动到对应值下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            //表格滚动到当前正在标定值项
            if (Demarcating < DemarcateInfoes.Count)
            {
                // Deferred through the dispatcher so layout and scrolling happen after the
                // generator finishes. The row is looked up when the action runs.
                dataGrid.Dispatcher.BeginInvoke(new Action(() =>
                {
                    dataGrid.UpdateLayout();
                    dataGrid.ScrollIntoView(DemarcateInfoes[Demarcating]);
                }));
            }
        }
        
        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            // Exit is blocked while sampling, since the signal still holds the temporary
            // calibration parameters. Otherwise the window is only hidden.
            if (IsStart)
            {
                FenbeVel.WpfUtil.WinMsgBox(265, FenbeVel.DHMsgBoxIcon.Warn);
                return;
            }
            Hide();
        }

        /// <summary>
        /// 标定窗体关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DemarcateWindow_Closing(object sender, CancelEventArgs e)
        {
            // Closing is refused while sampling. Otherwise the current values are written to the
            // channel first. Unless IsClose is true, closing becomes hiding; only a real close
            // unsubscribes the rows and disposes the form host.
            if (IsStart)
            {
                e.Cancel = true;
                FenbeVel.WpfUtil.WinMsgBox(265, FenbeVel.DHMsgBoxIcon.Warn);
                return;
            }
            SetCalbirateProcessValue();
            if (!IsClose)
            {
                e.Cancel = true;
                Hide();
                return;
            }
            UnRegisterPropertyChanged();
            Dispose();
        }

        /// <summary>
        /// 解绑DemarcateInfoes值
        /// </summary>
        private void UnRegisterPropertyChanged()
        {
            // Detaches the handler from every row so later row changes no longer reach this
            // window's dictionary or channel.
            if (DemarcateInfoes == null || DemarcateInfoes.Count == 0)
                return;
            foreach (DemarcateInfo info in DemarcateInfoes)
            {
                info.PropertyChanged -= DemarcateInfo_PropertyChanged;
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        private void Dispose()
        {
            // Disposes the hosted WinForms content. It runs only on a real close, because hiding
            // keeps the window reusable.
            if (windowsFormsHost != null)
            {
                windowsFormsHost.Dispose();
            }
        }

        #endregion

        #region 属性发生变化
        //绑定数据改变时会通知界面，子线程也会通知
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the notification for this window's own properties; DemarcateInfoes is the one
        /// that calls it.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        #region IsClose
        /// <summary>
        /// Defaults to false, so closing the window only hides it. The owner must set it to true to
        /// let a close proceed and release resources.
        /// </summary>
        public bool IsClose
        {
            get;
            set;
        }
        #endregion
    }
}
