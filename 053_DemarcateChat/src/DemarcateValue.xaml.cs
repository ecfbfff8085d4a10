/*
 * Builds and drives a WPF calibration table. SetParam stores the calibration settings, the live
 * signals and two manager objects. When the settings or the signal set differ from the previous
 * call, it rebuilds the rows, the header strip and one template column per signal. Each
 * calibration point gets a StandardValue row and a ShiZhi row, and for JourneyType 1 these repeat
 * per cycle and per direction. Live signal data events average the latest samples into the row set
 * by SetDemarcatingItem, while user edits and row state changes update a per-signal dictionary of
 * CalibrateValue objects that is handed to the parameter manager after each such change. Handlers
 * on signals and rows are attached at the end of SetParam and removed at its start and on
 * Unloaded.
 */
namespace DemarcateChat
{
    #region Using Directives

    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;

    using Algorithm;

    using Channel;

    using ObdeVio;

    #endregion

    /// <summary>
    ///   DemarcateValue.xaml 的交互逻辑
    /// </summary>
    public partial class DemarcateValue : UserControl, IResetSize
    {
        #region Constants

        /// <summary>
        ///   每行信号的高度
        /// </summary>
        private const int RowHeight = 25;

        #endregion

        #region Fields

        /// <summary>
        ///   标定参数
        /// </summary>
        private WPFDemarcateParam m_WPFDemarcateParam;

        /// <summary>
        ///   克隆标定参数
        /// </summary>
        private WPFDemarcateParam cloneParam;

        /// <summary>
        ///   实时数据信号
        /// </summary>
        private List<Signal> m_lstSiganl;

        /// <summary>
        ///   硬件通道
        /// </summary>
        private List<HardChannel> m_lstHardChannel;

        /// <summary>
        ///   正在标定的项
        /// </summary>
        private WPFDemarcateParam m_DemarcatingParam;

        /// <summary>
        ///   标定参数管理器
        /// </summary>
        private CalibrateParamManager m_CalibrateParamManager;

        /// <summary>
        ///   标定控制管理器
        /// </summary>
        private CalibrateControlManager m_CalibrateControlManager;

        /// <summary>
        /// 显示页面的实际宽度需要减去预留的控件
        /// </summary>
        private double contentWidth;

        /// <summary>
        ///   表格对应的值集合
        /// </summary>
        private List<WPFDemarcateParam> m_lstParam;

        /// <summary>
        /// 该窗口中当前选中的项
        /// </summary>
        public WPFDemarcateParam SelectDemarcateItem { get; set; }

        #endregion

        /// <summary>
        ///   初始化 <see cref="DemarcateValue" /> 类的新实例。
        /// </summary>
        public DemarcateValue()
        {
            // InitializeComponent must run first because the handlers below attach to dataGrid1,
            // which the XAML creates.
            this.InitializeComponent();

            // 设置DataContext，使资源中的DynamicResource有效
            this.DataContext = this;

            // 注册滚轮事件，将滚轮动作指向ScrollViewer
            this.dataGrid1.PreviewMouseWheel += this.dataGrid1_PreviewMouseWheel;

            // 注册数据表格加载结束的事件
            this.dataGrid1.Loaded += this.dataGrid1_Loaded;
            // Unloaded removes the signal and row handlers; they are attached again only by a
            // later SetParam call, not by the control being loaded again.
            this.Unloaded += this.DemarcateValue_Unloaded;
        }

        /// <summary>
        ///   数据表格的滚轮事件
        /// </summary>
        /// <param name = "sender">滚轮事件触发对象实例</param>
        /// <param name = "e">事件参数</param>
        private void dataGrid1_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // Wheel delta is positive when rolling away from the user, so subtracting it moves the
            // outer ScrollViewer up; e.g. a delta of 120 at offset 300 scrolls to 180.
            this.scrollViewer1.ScrollToVerticalOffset(this.scrollViewer1.VerticalOffset - e.Delta);
        }

        /// <summary>
        /// 滚动条滚到对应项的位置
        /// </summary>
        private void ItemContainerGenerator_StatusChanged(object sender, System.EventArgs e)
        {
            // Scrolling is attempted only when the row being calibrated is present in the current
            // table; a row left over from an earlier table is ignored.
            if (this.m_lstParam == null || this.m_lstParam.Count == 0 || this.m_DemarcatingParam == null || !this.m_lstParam.Contains(this.m_DemarcatingParam))
            {
                return;
            }

            // Deferred through the dispatcher so the layout pass following the generator status
            // change has run; UpdateLayout then forces measurement so ScrollIntoView can locate
            // the row.
            this.dataGrid1.Dispatcher.BeginInvoke(
                new System.Action(
                    () =>
                        {
                            this.dataGrid1.UpdateLayout();
                            this.dataGrid1.ScrollIntoView(this.m_DemarcatingParam);
                        }));
        }

        /// <summary>
        ///   设置参数
        /// </summary>
        /// <param name = "_WPFDemarcateParam">标定参数</param>
        /// <param name = "_lstSiganl">实时数据信号</param>
        /// <param name = "lstHardChannel">硬件通道</param>
        /// <param name = "_CalibrateControlManager">标定控制管理器</param>
        /// <param name = "_CalibrateParamManager">标定参数管理器</param>
        public void SetParam(
            WPFDemarcateParam _WPFDemarcateParam, 
            List<Signal> _lstSiganl, 
            List<HardChannel> lstHardChannel, 
            CalibrateControlManager _CalibrateControlManager, 
            CalibrateParamManager _CalibrateParamManager)
        {
            // The comparison must run before the fields are overwritten, since IsSameParam checks
            // the new arguments against the previous m_lstSiganl and cloneParam.
            bool bSame = this.IsSameParam(_WPFDemarcateParam, _lstSiganl);
            // Unregister from the previous signals and rows before the list and the table are
            // replaced, so repeated calls neither leave the handler on them nor attach it twice.
            this.UnRegisterDataChange();
            this.UnRegisterDemarcateStateChange();
            this.m_WPFDemarcateParam = _WPFDemarcateParam;
            // cloneParam is the baseline that the next SetParam call compares against in
            // IsSameParam.
            this.cloneParam = this.m_WPFDemarcateParam.Clone();
            this.m_lstSiganl = _lstSiganl;
            this.m_lstHardChannel = lstHardChannel;
            this.m_CalibrateControlManager = _CalibrateControlManager;
            this.m_CalibrateParamManager = _CalibrateParamManager;
            // When the settings match and a table already exists, Init is skipped, so the existing
            // rows, their entered values and dicIdValue survive and only the references to signals
            // and managers change; otherwise the rows are rebuilt and the control manager's
            // calibration info is reset.
            if (!bSame || this.m_lstParam == null || this.m_lstParam.Count == 0)
            {
                this.Init();
                this.m_CalibrateControlManager.ResetDemarcateInfo();
            }

            // Registration comes after Init so the row handler goes onto the rows that are now in
            // m_lstParam.
            this.RegisterDataChange();
            this.RegisterDemarcateStateChange();
        }

        /// <summary>
        /// 当前显示是否是相同参数的显示
        /// </summary>
        private bool IsSameParam(WPFDemarcateParam _WPFDemarcateParam, List<Signal> _lstSiganl)
        {
            // True only when the new settings would give the same table: same signal count, and
            // the same JourneyType, CycleCount, StandardPointCount and StepType as the stored
            // clone. Beyond that, StepType 0 also needs an equal StepValue and every previous
            // serial number found in the new list, while StepType 1 needs nothing more. Any other
            // StepType, a first call, or a null or empty new list gives false.
            bool bSame = false;
            if (_WPFDemarcateParam != null && _lstSiganl != null && _lstSiganl.Count > 0)
            {
                if (this.m_lstSiganl != null && this.m_lstSiganl.Count > 0 && _lstSiganl.Count == this.m_lstSiganl.Count)
                {
                    if (this.cloneParam != null && this.cloneParam.JourneyType == _WPFDemarcateParam.JourneyType
                        && this.cloneParam.CycleCount == _WPFDemarcateParam.CycleCount
                        && this.cloneParam.StandardPointCount == _WPFDemarcateParam.StandardPointCount
                        && this.cloneParam.StepType == _WPFDemarcateParam.StepType)
                    {
                        if (this.cloneParam.StepType == 0 && this.cloneParam.StepValue == _WPFDemarcateParam.StepValue)
                        {
                            // The join yields one result per matching serial-number pair; e.g. old
                            // signals A,B and new signals B,A give 2 results against a count of 2,
                            // so signal order does not matter.
                            bSame = (from l in this.m_lstSiganl
                                     join u in _lstSiganl
                                     on l.GetSerialNumber() equals u.GetSerialNumber()
                                     select l).Count() == this.m_lstSiganl.Count;
                        }
                        else if (this.cloneParam.StepType == 1)
                        {
                            bSame = true;
                        }
                    }
                }
            }

            return bSame;
        }

        /// <summary>
        /// 取得此界面解析的实时数据信号和硬件通道
        /// </summary>
        /// <param name="lstSignal">实时数据信号</param>
        /// <param name="lstHardChannel">硬件通道</param>
        public void GetDemarcateSignal(out List<Signal> lstSignal, out List<HardChannel> lstHardChannel)
        {
            // Both outputs are the very list instances the control holds, so the caller and this
            // control share them.
            lstSignal = this.m_lstSiganl;
            lstHardChannel = this.m_lstHardChannel;
        }

        /// <summary>
        /// 取得此界面的标定结果
        /// </summary>
        /// <returns>标定结果</returns>
        public List<WPFDemarcateParam> GetDemarcateItems()
        {
            // Returns the live row list, whose rows carry the values written by the grid bindings
            // and by singal_EventDataChanged.
            return this.m_lstParam;
        }

        /// <summary>
        /// 设置正在标定的项
        /// </summary>
        /// <param name="item">正在标定的项</param>
        public void SetDemarcatingItem(WPFDemarcateParam item)
        {
            // This row becomes the target that singal_EventDataChanged writes averaged samples
            // into; null stops those writes.
            this.m_DemarcatingParam = item;
        }

        /// <summary>
        /// 设置是否标定状态
        /// </summary>
        /// <param name="isReadOnly">标定状态</param>
        public void SetDataGridColumnsReadOnly(bool isReadOnly)
        {
            // With no columns built yet (Init not run or returned early) there is nothing to
            // toggle.
            if (this.dataGrid1.Columns == null || this.dataGrid1.Columns.Count == 0)
            {
                return;
            }

            foreach (DataGridColumn dataGridColumn in this.dataGrid1.Columns)
            {
                dataGridColumn.IsReadOnly = isReadOnly;
            }
        }
        
        /// <summary>
        /// 重设控件大小
        /// </summary>
        /// <param name="h">高度</param>
        /// <param name="w">宽度</param>
        public void ResetSize(double h, double w)
        {
            // Reserves fixed space around the table; e.g. h 500 and w 800 give a viewer height of
            // 440 and a contentWidth of 750. dataGrid1_Loaded reads contentWidth when there are
            // few signals, so this should run before the grid loads.
            this.scrollViewer1.Height = h - 60;
            this.contentWidth = w - 50;
        }

        /// <summary>
        /// 设置表格数据
        /// </summary>
        /// <param name="lstParam">用来显示表格内容的项集合</param>
        public void SetDataGridItems(List<WPFDemarcateParam> lstParam)
        {
            // The field is stored even when nothing is shown, so IsRightParam and the event
            // handlers see the same list the grid was given.
            this.m_lstParam = lstParam;
            if (this.m_WPFDemarcateParam == null || lstParam == null)
            {
                return;
            }

            for (int i = 0; i < 2; i++)
            {
                // The view nests groups in the order the descriptions are added: for JourneyType 1
                // by cycle, then direction text, then point, then row type; otherwise by point,
                // then row type. The ascending row-type sort decides which of a point's two rows
                // is listed first.
                var ld = new ListCollectionView(lstParam);
                if (this.m_WPFDemarcateParam.JourneyType == 1)
                {
                    ld.GroupDescriptions.Add(new PropertyGroupDescription("CycleCount"));
                    ld.GroupDescriptions.Add(new PropertyGroupDescription("JourneyTypeStr"));
                    ld.SortDescriptions.Add(new SortDescription("CycleCount", ListSortDirection.Ascending));
                    ld.SortDescriptions.Add(new SortDescription("JourneyTypeStr", ListSortDirection.Descending));
                }

                ld.GroupDescriptions.Add(new PropertyGroupDescription("PointIndex"));
                ld.GroupDescriptions.Add(new PropertyGroupDescription("BuChangeOrShiZhi"));
                ld.SortDescriptions.Add(new SortDescription("BuChangeOrShiZhi", ListSortDirection.Ascending));

                this.dataGrid1.ItemsSource = ld;
            }
        }

        /// <summary>
        ///   控件加载
        /// </summary>
        private void Init()
        {
            // Header panel and columns are cleared before the early return, so invalid input
            // leaves an empty table rather than the previous one.
            this.headerSp.Children.Clear();
            this.dataGrid1.Columns.Clear();
            if (this.m_WPFDemarcateParam == null || this.m_lstSiganl == null || this.m_lstSiganl.Count == 0)
            {
                return;
            }

            var lstParam = new List<WPFDemarcateParam>();
            // Every row gets its own array of serial numbers so each cell's Tag binding can find
            // the signal of its column.
            string[] serialNums = (from s in this.m_lstSiganl select s.GetSerialNumber()).ToArray();
            // JourneyType 0 builds one StandardValue row and one ShiZhi row per point; e.g.
            // StandardPointCount 3 with StepValue 5 gives six rows whose standard values are 0, 5
            // and 10, with the ShiZhi rows starting empty.
            if (this.m_WPFDemarcateParam.JourneyType == 0)
            {
                for (int i = 1; i <= this.m_WPFDemarcateParam.StandardPointCount; i++)
                {
                    foreach (string ss in this.BuChangShiZhi)
                    {
                        var tx = new WPFDemarcateParam();
                        tx.JourneyTypeStr = "";
                        tx.PointIndex = i;
                        tx.BuChangeOrShiZhi = ss;
                        tx.fltResult = new float?[this.m_lstSiganl.Count];
                        tx.SerialNums = new string[this.m_lstSiganl.Count];
                        System.Array.Copy(serialNums, 0, tx.SerialNums, 0, serialNums.Length);
                        if (ss == WPFDemarcateParam.StandardValue)
                        {
                            for (int j = 0; j < tx.fltResult.Length; j++)
                            {
                                // Point i's standard is StepValue times (i - 1), the same in every
                                // signal column.
                                tx.fltResult[j] = this.m_WPFDemarcateParam.StepValue * (i - 1);
                            }
                        }

                        lstParam.Add(tx);
                    }
                }
            }
            else
            {
                // JourneyType 1 repeats the point pairs for each cycle and for both direction
                // texts; e.g. CycleCount 2 and StandardPointCount 3 give 2 × 2 × 3 × 2 = 24 rows.
                var lstZhengFan = new List<string>();
                lstZhengFan.Add(this.zhengXingCheng);
                lstZhengFan.Add(this.fanXingCheng);
                for (int i = 1; i <= this.m_WPFDemarcateParam.CycleCount; i++)
                {
                    foreach (string s in lstZhengFan)
                    {
                        for (int n = 1; n <= this.m_WPFDemarcateParam.StandardPointCount; n++)
                        {
                            foreach (string ss in this.BuChangShiZhi)
                            {
                                var tx = new WPFDemarcateParam();
                                tx.CycleCount = i;
                                tx.JourneyTypeStr = s;
                                // In the reverse direction the points run backwards: with 3
                                // points, n = 1 becomes PointIndex 3.
                                tx.PointIndex = s == this.zhengXingCheng
                                                    ? n
                                                    : this.m_WPFDemarcateParam.StandardPointCount - n + 1;
                                tx.BuChangeOrShiZhi = ss;
                                tx.fltResult = new float?[this.m_lstSiganl.Count];
                                tx.SerialNums = new string[this.m_lstSiganl.Count];
                                System.Array.Copy(serialNums, 0, tx.SerialNums, 0, serialNums.Length);
                                if (ss == WPFDemarcateParam.StandardValue)
                                {
                                    if (s == this.zhengXingCheng)
                                    {
                                        for (int j = 0; j < tx.fltResult.Length; j++)
                                        {
                                            tx.fltResult[j] = this.m_WPFDemarcateParam.StepValue * (n - 1);
                                        }
                                    }
                                    else if (s == this.fanXingCheng)
                                    {
                                        for (int j = 0; j < tx.fltResult.Length; j++)
                                        {
                                            // The reverse standard is StepValue ×
                                            // (StandardPointCount - n), so with 3 points and
                                            // StepValue 5, n = 1 (PointIndex 3) gets 10, the same
                                            // value PointIndex 3 has in the forward direction.
                                            tx.fltResult[j] = this.m_WPFDemarcateParam.StepValue
                                                              * (this.m_WPFDemarcateParam.StandardPointCount - n);
                                        }
                                    }
                                }

                                lstParam.Add(tx);
                            }
                        }
                    }
                }
            }

            // Order matters here. The table must be set before InitDemarcatValue, which reads
            // m_lstParam, and the headers must exist before dataGrid1_Loaded counts them.
            this.SetDataGridItems(lstParam);
            this.InitHeader();
            this.InitSignalColumn();
            this.InitDemarcatValue();
        }

        /// <summary>
        /// 将初始的标定值加入到标定体系中
        /// </summary>
        private void InitDemarcatValue()
        {
            List<WPFDemarcateParam> standardParams;
            List<WPFDemarcateParam> measureParams;
            // The two lists are paired by position. Within each point the StandardValue row is
            // added before the ShiZhi row, so the j-th entry of each filtered list belongs to the
            // same point.
            if (!this.IsRightParam(out standardParams, out measureParams))
            {
                return;
            }

            // The dictionary is rebuilt from scratch, and the parameter manager receives the new
            // contents at the end.
            this.dicIdValue.Clear();
            for (int i = 0; i < this.m_lstSiganl.Count; i++)
            {
                var signal = this.m_lstSiganl[i];
                var dicValue = new Dictionary<string, CalibrateValue>();
                for (int j = 0; j < standardParams.Count; j++)
                {
                    var standardParam = standardParams[j];
                    var measureParam = measureParams[j];
                    string key = this.GetValueKey(standardParam);
                    // Starts a CalibrateValue from the measure row's state and from its value in
                    // signal column i.
                    var tx = this.SetCalibrateValue(null, measureParam, i);
                    if (standardParam.fltResult.Length > i)
                    {
                        // A missing standard value is passed on as 0.
                        tx.fltStandValue = standardParam.fltResult[i].HasValue ? (float)standardParam.fltResult[i].Value : 0;
                    }

                    // If two points yield the same key, the first one is kept.
                    if (!dicValue.ContainsKey(key))
                    {
                        dicValue.Add(key, tx);
                    }
                }

                if (!this.dicIdValue.ContainsKey(signal))
                {
                    this.dicIdValue.Add(signal, dicValue);
                }
            }

            this.SetCalbirateProcessValue();
        }

        private CalibrateValue SetCalibrateValue(CalibrateValue mCalibrateValue, WPFDemarcateParam _measureParam, int i)
        {
            if (mCalibrateValue == null)
            {
                mCalibrateValue = new CalibrateValue();
            }

            // bCalibrate is true only while the measure row is NoDemarcate. The measure value is
            // overwritten only when column i holds a value, so a reused object keeps its previous
            // measure value when the cell is empty.
            mCalibrateValue.bCalibrate = _measureParam.DemarcateState == DemarcateState.NoDemarcate;
            if (_measureParam.fltResult.Length > i)
            {
                if (_measureParam.fltResult[i].HasValue)
                {
                    mCalibrateValue.fltMeasureValue = _measureParam.fltResult[i].Value;
                }
            }

            return mCalibrateValue;
        }

        /// <summary>
        /// 是否数据正确
        /// </summary>
        /// <returns></returns>
        private bool IsRightParam(out List<WPFDemarcateParam> standardParams, out List<WPFDemarcateParam> measureParams)
        {
            // Outputs are set to empty lists before any early return, so callers never receive
            // null.
            standardParams = new List<WPFDemarcateParam>();
            measureParams = new List<WPFDemarcateParam>();
            if (this.m_lstSiganl == null || this.m_lstSiganl.Count == 0)
            {
                return false;
            }

            if (this.m_lstParam == null || this.m_lstParam.Count == 0)
            {
                return false;
            }

            standardParams = this.m_lstParam.Where(s => s.BuChangeOrShiZhi == WPFDemarcateParam.StandardValue).ToList();
            measureParams = this.m_lstParam.Where(s => s.BuChangeOrShiZhi == WPFDemarcateParam.ShiZhi).ToList();
            // The counts must match because callers pair the two lists index by index.
            if (standardParams == null || measureParams == null || standardParams.Count == 0
                || standardParams.Count != measureParams.Count)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 设置标定过程值
        /// </summary>
        private void SetCalbirateProcessValue()
        {
            // Passes the same dictionary instance every time, so the manager sees entries that
            // were updated in place.
            this.m_CalibrateParamManager.SetCalbirateProcessValue(this.dicIdValue);
        }

        private string GetValueKey(WPFDemarcateParam info)
        {
            string key = "";
            // A point's StandardValue and ShiZhi rows must give identical keys because lookups use
            // either row. JourneyType 0 uses the point index alone, e.g. "2". JourneyType 1
            // combines a localized prefix, the cycle, the direction text and the point, e.g. cycle
            // 1, point 3 gives prefix + "1_" + direction + "_ID3".
            if (this.m_WPFDemarcateParam.JourneyType == 0)
            {
                int pointIndex = info.PointIndex;
                key = pointIndex.ToString();
            }
            else
            {
                key = MultiLanguage.GetText(17748) + info.CycleCount + "_" + info.JourneyTypeStr + "_ID"
                      + info.PointIndex.ToString();
            }

            return key;
        }

        /// <summary>
        /// 将表头和列的初始数据插入
        /// </summary>
        private void InitHeader()
        {
            // The header strip is a separate panel above the grid. Its child count is 3 plus the
            // signal count for JourneyType 1 and 2 plus the signal count otherwise, which
            // dataGrid1_Loaded checks before resizing.
            Style columnHeaderStyle = (Style)this.FindResource("DHDataGridColumnHeader");

            // 增加程是否结点
            if (this.m_WPFDemarcateParam.JourneyType == 1)
            {
                DataGridColumnHeader zhengfanHeader = this.CreateDataGridColumnHeader();
                zhengfanHeader.Width = 97;
                zhengfanHeader.Height = RowHeight;
                zhengfanHeader.Style = columnHeaderStyle;
                zhengfanHeader.Content = MultiLanguage.GetText(17729);
                this.headerSp.Children.Add(zhengfanHeader);
            }

            // 列标识
            int columnWidth = 47;
            DataGridColumnHeader columnHeader = this.CreateDataGridColumnHeader();
            columnHeader.Style = columnHeaderStyle;
            if (this.m_WPFDemarcateParam.JourneyType == 0)
            {
                columnWidth = 51;
            }

            columnHeader.Width = columnWidth;
            columnHeader.Height = RowHeight;
            columnHeader.Content = MultiLanguage.GetText(17739);
            this.headerSp.Children.Add(columnHeader);

            // 布长标准值/状态标记/设置值标识
            DataGridColumnHeader header = this.CreateDataGridColumnHeader();
            header.Style = columnHeaderStyle;
            header.Width = 45;
            header.Height = RowHeight;
            header.Content = "     ";
            this.headerSp.Children.Add(header);

            // 信号标识
            foreach (var signal in this.m_lstSiganl)
            {
                // Signal headers get no width here; dataGrid1_Loaded sets it to match the data
                // columns.
                DataGridColumnHeader tHeader = this.CreateDataGridColumnHeader();
                tHeader.Style = columnHeaderStyle;
                tHeader.Height = RowHeight;
                tHeader.Content = signal.GetName();
                this.headerSp.Children.Add(tHeader);
            }
        }

        /// <summary>
        /// 创建信号数据列
        /// </summary>
        private void InitSignalColumn()
        {
            // 信号数据列
            for (int i = 0; i < this.m_lstSiganl.Count; i++)
            {
                // Column i binds to element i of each row's fltResult and SerialNums, so column
                // order must follow m_lstSiganl.
                this.dataGrid1.Columns.Add(this.CreateDataGridTextColumn(i));
            }
        }

        /// <summary>
        ///   创建表头
        /// </summary>
        /// <returns> 表头 </returns>
        private DataGridColumnHeader CreateDataGridColumnHeader()
        {
            return new DataGridColumnHeader { HorizontalContentAlignment = HorizontalAlignment.Center, VerticalContentAlignment = VerticalAlignment.Center };
        }

        /// <summary>
        ///   创建表格数据列
        /// </summary>
        /// <returns> 表格数据列 </returns>
        private DataGridTemplateColumn CreateDataGridTextColumn(int signalIndex)
        {
            // E.g. signalIndex 2 binds to fltResult[2]. TwoWay with PropertyChanged writes each
            // keystroke back into that array element, and the same Binding object serves both the
            // display and the editing template.
            var binding = new Binding("fltResult[" + signalIndex + "]");
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            binding.Mode = BindingMode.TwoWay;

            // 列
            var templateColumn = new DataGridTemplateColumn();
            templateColumn.Width = 60;
            templateColumn.IsReadOnly = false;
            templateColumn.CellTemplate = this.CreateCellTemplate(signalIndex, binding);

            // 如果步长类型是差值
            if (this.m_WPFDemarcateParam.StepType == 1)
            {
                // Only StepType 1 gets an editing template with a text box; other step types get
                // only the display template.
                templateColumn.CellEditingTemplate = this.CreateCellEditingTemplateOfDifferStepValue(signalIndex, binding);
            }

            return templateColumn;
        }

        /// <summary>
        ///   创建单元格普通模式的数据集合
        /// </summary>
        /// <param name = "signalIndex">信号索引</param>
        /// <param name="binding">单元格绑定的数据</param>
        /// <returns> 创建单元格普通模式的数据集合 </returns>
        private DataTemplate CreateCellTemplate(int signalIndex, Binding binding)
        {
            var dataTemplate = new DataTemplate();
            var textBlockFactory = new FrameworkElementFactory(typeof(TextBlock));
            textBlockFactory.SetBinding(TextBlock.TextProperty, binding);
            // Text colour is derived from the row type and calibration state through
            // ForeColorConverter.
            MultiBinding mulit = this.CreateBuChangeAndShiZhiAndDemarcateStateBinding();
            mulit.Converter = new ForeColorConverter(); // 绑定字体颜色的转换器
            textBlockFactory.SetBinding(Control.ForegroundProperty, mulit);
            dataTemplate.VisualTree = textBlockFactory;
            return dataTemplate;
        }

        /// <summary>
        ///   创建单元格编辑模式，以及步长不同的情况下下的数据集合
        /// </summary>
        /// <param name = "signalIndex">信号索引</param>
        /// <param name="binding">绑定的数据</param>
        /// <returns> 创建单元格编辑模式 </returns>
        private DataTemplate CreateCellEditingTemplateOfDifferStepValue(int signalIndex, Binding binding)
        {
            MultiBinding visibilityMultiBinding = this.CreateBuChangeAndShiZhiAndDemarcateStateBinding();
            visibilityMultiBinding.Converter = new MultiTextBoxConverter();
            // Tag carries the column's serial number, so m_LostFocus can find the signal without
            // knowing the column index.
            Binding bindSerialNum = new Binding("SerialNums[" + signalIndex + "]");
            bindSerialNum.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            bindSerialNum.Mode = BindingMode.TwoWay;
            var dataTemplate = new DataTemplate();
            var textBoxFactory = new FrameworkElementFactory(typeof(TextBox));
            // The text box and the text block share one Grid cell. The Visibility of each comes
            // from its own converter over the row type and calibration state, which decides what
            // shows for a given row.
            textBoxFactory.SetBinding(TextBox.TextProperty, binding);
            textBoxFactory.SetBinding(Button.VisibilityProperty, visibilityMultiBinding);
            textBoxFactory.SetBinding(FrameworkElement.TagProperty, bindSerialNum);
            // Enter and loss of focus both end in m_LostFocus, which pushes the typed value into
            // dicIdValue.
            textBoxFactory.AddHandler(UIElement.KeyDownEvent, new System.Windows.Input.KeyEventHandler(this.m_KeyDown));
            textBoxFactory.AddHandler(UIElement.LostFocusEvent, new RoutedEventHandler(this.m_LostFocus));
            MultiBinding multiTextBlockBinding = this.CreateBuChangeAndShiZhiAndDemarcateStateBinding();
            multiTextBlockBinding.Converter = new MultiTextBlockConverter();
            var textBlockFactory = new FrameworkElementFactory(typeof(TextBlock));
            textBlockFactory.SetBinding(TextBlock.TextProperty, binding);
            textBlockFactory.SetBinding(Button.VisibilityProperty, multiTextBlockBinding);
            var gridPanel = new FrameworkElementFactory(typeof(Grid));
            gridPanel.AppendChild(textBoxFactory);
            gridPanel.AppendChild(textBlockFactory);
            dataTemplate.VisualTree = gridPanel;
            return dataTemplate;
        }

        /// <summary>
        /// 布长标准值/状态标记/设置值绑定
        /// </summary>
        /// <returns>MultiBinding绑定</returns>
        private MultiBinding CreateBuChangeAndShiZhiAndDemarcateStateBinding()
        {
            // The order in which the two bindings are added is the order the converters receive
            // the values: row type first, state second.
            MultiBinding mulit = new MultiBinding();

            // 布长/标准值/设置值 the same as 标定类型
            var bind = new Binding("BuChangeOrShiZhi");
            bind.Mode = BindingMode.OneWay;
            bind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            // 标定状态
            var bindDemarcateState = new Binding("DemarcateState");
            bindDemarcateState.Mode = BindingMode.OneWay;
            bindDemarcateState.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            mulit.Bindings.Add(bind);
            mulit.Bindings.Add(bindDemarcateState);
            return mulit;
        }

        /// <summary>
        ///   文本框离开焦点
        /// </summary>
        /// <param name = "sender">触发该事件的实例</param>
        /// <param name = "e">事件参数</param>
        private void m_LostFocus(object sender, RoutedEventArgs e)
        {
            // Any missing piece ends the handler without changes: not a text box, empty text or
            // serial number, an unparsable number, no row, or no matching signal.
            var tb = sender as TextBox;
            if (tb == null)
            {
                return;
            }

            string value = tb.Text;
            object objSerialNum = tb.Tag;
            string serialNum = objSerialNum == null ? "" : objSerialNum.ToString();
            if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(serialNum))
            {
                return;
            }

            float fltValue = 0f;
            if (!float.TryParse(value, out fltValue))
            {
                return;
            }

            var param = tb.DataContext as WPFDemarcateParam;
            if (param == null)
            {
                return;
            }

            // The key is taken from the ShiZhi row of the same point; GetValueKey yields the same
            // key for either row of a point.
            var mParam = this.GetMeasureOrStandardParam(param, false);
            if (mParam == null)
            {
                return;
            }

            if (this.m_lstSiganl == null || this.m_lstSiganl.Count == 0)
            {
                return;
            }

            var signal = this.m_lstSiganl.Where(s => s.GetSerialNumber() == serialNum).FirstOrDefault();
            if (signal == null)
            {
                return;
            }

            // The index is in m_lstParam order, not the grouped view order; index 0 is the first
            // point's StandardValue row as built by Init.
            int index = this.m_lstParam.IndexOf(param);

            // 设置克隆标定参数输入值
            if (index == 0 && !(fltValue > float.MaxValue / 2) && !(fltValue < float.MinValue / 2))
            {
                this.m_CalibrateParamManager.SetCloneDemarcateParamFirstValue(signal, fltValue);
            }

            if (this.dicIdValue.ContainsKey(signal))
            {
                string key = this.GetValueKey(mParam);
                if (this.dicIdValue[signal].ContainsKey(key))
                {
                    var mCalibrateValue = this.dicIdValue[signal][key];
                    // The typed value becomes that point's standard value for that signal, and
                    // then the whole dictionary is pushed again.
                    mCalibrateValue.fltStandValue = fltValue;
                    this.SetCalbirateProcessValue();
                }
            }
        }

        /// <summary>
        ///   响应文本框的上下左右键
        /// </summary>
        /// <param name = "sender">触发该事件的实例</param>
        /// <param name = "e">事件实参</param>
        private void m_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter is handled like a loss of focus; the null event argument is accepted because
            // m_LostFocus never reads it.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                this.m_LostFocus(sender, null);
                return;
            }
        }

        /// <summary>
        /// 加载完成后重设宽度
        /// </summary>
        private void dataGrid1_Loaded(object sender, RoutedEventArgs e)
        {
            // Expected header count: 2 fixed headers plus one per signal for JourneyType 0, and 3
            // plus one per signal otherwise, matching InitHeader.
            int lenthy = this.m_WPFDemarcateParam.JourneyType == 0 ? 2 + this.m_lstSiganl.Count : 3 + this.m_lstSiganl.Count;
            if (this.dataGrid1.Columns == null || this.dataGrid1.Columns.Count == 0 || this.m_lstSiganl == null)
            {
                return;
            }

            // If the header strip does not match the signal list, e.g. because Init returned
            // early, the widths are left alone.
            if (this.m_lstSiganl.Count == 0 || this.headerSp.Children == null || this.headerSp.Children.Count != lenthy)
            {
                return;
            }

            // 单/多准标记 + 列表首栏 + 布长标准值/状态标记/设置值标识 + 信号名称数(等宽)
            double width = 0;
            // The fixed columns take 95 or 195 units and the rest is shared equally. With 13 or
            // more signals (11 for JourneyType 1) the grid's actual width is used, otherwise
            // contentWidth from ResetSize; e.g. contentWidth 495 and 4 signals give (495 - 95) / 4
            // = 100 per column.
            if (this.m_WPFDemarcateParam.JourneyType == 0)
            {
                if (this.m_lstSiganl.Count >= 13)
                {
                    width = (this.dataGrid1.ActualWidth - 95) / this.m_lstSiganl.Count;
                }
                else
                {
                    width = (this.contentWidth - 95) / this.m_lstSiganl.Count;
                }
            }
            else
            {
                if (this.m_lstSiganl.Count >= 11)
                {
                    width = (this.dataGrid1.ActualWidth - 195) / this.m_lstSiganl.Count;
                }
                else
                {
                    width = (this.contentWidth - 195) / this.m_lstSiganl.Count;
                }
            }

            foreach (DataGridTemplateColumn column in this.dataGrid1.Columns)
            {
                column.Width = width;
            }

            // Only the signal headers, which start after the fixed headers, get the computed
            // width, so they line up with the data columns.
            int headerBeginCount = this.m_WPFDemarcateParam.JourneyType == 0 ? 2 : 3;
            for (int i = headerBeginCount; i < lenthy; i++)
            {
                var columnHeader = this.headerSp.Children[i] as DataGridColumnHeader;
                columnHeader.Width = width;
            }
        }

        #region 标定状态改变事件

        /// <summary>
        /// 注册标定状态发生的事件的改变
        /// </summary>
        private void RegisterDemarcateStateChange()
        {
            // Only measure rows are subscribed; StandardValue rows change state here only by being
            // mirrored from their measure row.
            if (this.m_lstParam == null || this.m_lstParam.Count == 0)
            {
                return;
            }

            foreach (var param in this.m_lstParam)
            {
                if (param.BuChangeOrShiZhi == WPFDemarcateParam.StandardValue)
                {
                    continue;
                }

                param.DemarcateStateChange += this.param_DemarcateStateChange;
            }
        }

        /// <summary>
        /// 反注册标定状态发生的事件的改变
        /// </summary>
        private void UnRegisterDemarcateStateChange()
        {
            if (this.m_lstParam == null || this.m_lstParam.Count == 0)
            {
                return;
            }

            // Unsubscribes every row, whatever its type.
            foreach (var param in this.m_lstParam)
            {
                param.DemarcateStateChange -= this.param_DemarcateStateChange;
            }
        }

        /// <summary>
        /// 处理某节点标定状态发生的事件的改变事件
        /// </summary>
        /// <param name="obj">引发时间的改变的项</param>
        private void param_DemarcateStateChange(WPFDemarcateParam obj)
        {
            if (obj == null)
            {
                return;
            }
            // First copies the new state to the point's StandardValue row. Because StandardValue
            // rows are not subscribed, that copy does not bring this control back into this
            // handler.
            this.MeasureValueDemarcateStateChangeLeadTheStandardValueDemarcateStateChange(obj);
            //该方法有调用开始标定按钮的方法
            this.ReDemarceteButtonEnableStatus();
            List<WPFDemarcateParam> standardParams;
            List<WPFDemarcateParam> measureParams;
            // The dicIdValue update is skipped when the table is not a consistent standard/measure
            // pairing.
            if (!this.IsRightParam(out standardParams, out measureParams))
            {
                return;
            }

            for (int i = 0; i < this.m_lstSiganl.Count; i++)
            {
                var signal = this.m_lstSiganl[i];
                if (this.dicIdValue.ContainsKey(signal))
                {
                    // For each signal column i, this point's CalibrateValue is refreshed in place
                    // from the row's state and its column i value, and then everything is pushed
                    // to the manager.
                    string key = this.GetValueKey(obj);
                    if (this.dicIdValue[signal].ContainsKey(key))
                    {
                        var mCalibrateValue = this.dicIdValue[signal][key];
                        var value = this.SetCalibrateValue(mCalibrateValue, obj, i);
                        this.dicIdValue[signal][key] = value;
                    }
                }
            }

            this.SetCalbirateProcessValue();
        }

        /// <summary>
        /// 布长值的状态发生改变，对应的标准值就发生改变
        /// </summary>
        /// <param name="obj">布长值项</param>
        private void MeasureValueDemarcateStateChangeLeadTheStandardValueDemarcateStateChange(WPFDemarcateParam obj)
        {
            var standardParam = this.GetMeasureOrStandardParam(obj, true);
            if (standardParam == null)
            {
                return;
            }
            standardParam.DemarcateState = obj.DemarcateState;
        }

        /// <summary>
        /// 获取对应的布长值或标准值项
        /// </summary>
        /// <param name="obj">布长值或标准值项</param>
        /// <param name="getStandard">是否获取标准值项</param>
        private WPFDemarcateParam GetMeasureOrStandardParam(WPFDemarcateParam obj, bool getStandard)
        {
            if (obj == null)
            {
                return null;
            }
            // The partner row is found by point index, plus cycle and direction text for
            // JourneyType 1; getStandard chooses which row type is returned, and null comes back
            // when none matches.
            var str = getStandard ? WPFDemarcateParam.StandardValue : WPFDemarcateParam.ShiZhi;
            WPFDemarcateParam standardParam = null;
            if (m_WPFDemarcateParam.JourneyType == 0)
            {
                standardParam = this.m_lstParam.Where(s => s.PointIndex == obj.PointIndex && s.BuChangeOrShiZhi == str).FirstOrDefault();
            }
            else
            {
                standardParam = this.m_lstParam.Where(s => s.CycleCount == obj.CycleCount && s.JourneyTypeStr == obj.JourneyTypeStr && s.PointIndex == obj.PointIndex && s.BuChangeOrShiZhi == str).FirstOrDefault();
            }
            return standardParam;
        }

        /// <summary>
        /// 判断是否显示开始标定按钮
        /// </summary>
        private void ReDemarceteButtonEnableStatus()
        {
            if (this.m_lstParam != null && this.m_lstParam.Count > 0)
            {
                // The manager gets true as soon as at least one row is Demarcated, and false when
                // none is.
                int demarcatedCount = m_lstParam.Where(s => s.DemarcateState == DemarcateState.Demarcated).Count();
                this.m_CalibrateControlManager.ReDemarceteButtonEnableStatus(demarcatedCount > 0);
            }
        }
        #endregion

        #region 处理数据发生改变的事件调用

        /// <summary>
        /// 注册数据发生改变时的事件
        /// </summary>
        private void RegisterDataChange()
        {
            if (this.m_lstSiganl == null || this.m_lstSiganl.Count == 0)
            {
                return;
            }

            foreach (var item in this.m_lstSiganl)
            {
                // The handler is attached to every signal in the list; it filters out signals that
                // are not time-serial itself.
                item.EventDataChanged += this.singal_EventDataChanged;
            }
        }

        /// <summary>
        /// 反注册数据发生改变时的事件
        /// </summary>
        private void UnRegisterDataChange()
        {
            if (this.m_lstSiganl == null || this.m_lstSiganl.Count == 0)
            {
                return;
            }

            foreach (var item in this.m_lstSiganl)
            {
                item.EventDataChanged -= this.singal_EventDataChanged;
            }
        }

        /// <summary>
        /// 处理数据发生改变事件
        /// </summary>
        private void singal_EventDataChanged(object sender, DataChangedEventArgs e)
        {
            lock (this)
            {
                // Without a target row there is nothing to write, so new data are ignored until
                // SetDemarcatingItem supplies one.
                if (this.m_DemarcatingParam == null)
                {
                    return;
                }

                var signal = e.datachangesignal;
                if (signal == null || !signal.IsTimeSerial())
                {
                    return;
                }

                // The signal's position in m_lstSiganl is its column index in fltResult.
                int sIndex = this.m_lstSiganl.IndexOf(signal);
                if (sIndex == -1)
                {
                    return;
                }

                if (this.m_DemarcatingParam.fltResult.Length <= sIndex)
                {
                    return;
                }

                // 从信号的数据缓存中获取信号的采样值
                float[] fPhyData = null;
                int iReadUnitCount = 0;
                // An end position of 0 means nothing has been buffered yet.
                long iLastPos = signal.GetSerialBufferEndPos();
                if (iLastPos == 0)
                {
                    return;
                }

                float iFrequ = signal.GetSampleFreq();

                // 不知道为什么有的值是一个很大的正数1246758982负数-1553256422,可能和实时数据收到大量的数据有关系
                // 现在设置成一个有些的值1000
                if (iFrequ > 1000)
                {
                    iReadUnitCount = 1000;
                }
                else
                {
                    iReadUnitCount = (int)iFrequ;
                }

                // The unit count is the sample frequency, capped at 1000 and at the buffered
                // amount, and raised to 5 when below 3; e.g. 200 with 150 buffered gives 150, and
                // 2000 with 5000 buffered gives 1000.
                if (iLastPos < iReadUnitCount)
                {
                    iReadUnitCount = (int)iLastPos;
                }

                if (iReadUnitCount < 3)
                {
                    iReadUnitCount = 5;
                }

                float[] fTimeData = null;
                // Asks for the window that ends at the buffer end position; a return of 0 means
                // nothing was read.
                long iGetCount = signal.ReadSerialDataFromBuffer(0, (iLastPos - iReadUnitCount), iReadUnitCount, ref fPhyData, ref fTimeData, false);
                if (iGetCount == 0)
                {
                    return;
                }

                // The mean of the samples that were read becomes the row's value for this signal.
                this.m_CalStatInfo.CalStat(0, iGetCount - 1, fPhyData);
                this.m_DemarcatingParam.fltResult[sIndex] = this.m_CalStatInfo.m_fltValueAve;
                // A new array is assigned instead of relying only on the element write, so the
                // fltResult setter runs for the row.
                List<float?> list = new List<float?>(this.m_DemarcatingParam.fltResult);
                this.m_DemarcatingParam.fltResult = list.ToArray();
                list.Clear();

                // 如果该信号最新的采样值有了就要使设置模式的标定按钮可用
                this.m_CalibrateControlManager.LetCalButtonEnable();
            }
        }

        #endregion

        /// <summary>
        /// 反注册事件
        /// </summary>
        /// <param name="sender">标定控件窗口</param>
        /// <param name="e">路由事件参数</param>
        private void DemarcateValue_Unloaded(object sender, RoutedEventArgs e)
        {
            this.UnRegisterDataChange();
            this.UnRegisterDemarcateStateChange();
        }

        /// <summary>
        /// 单点标定
        /// </summary>
        /// <param name="sender">菜单项</param>
        /// <param name="e">路由事件参数</param>
        private void DemarcateCurrentClick(object sender, RoutedEventArgs e)
        {
            // The row being calibrated goes back to NoDemarcate; for a measure row this also
            // resets its StandardValue partner through param_DemarcateStateChange.
            if (this.m_DemarcatingParam != null)
            {
                this.m_DemarcatingParam.DemarcateState = DemarcateState.NoDemarcate;
            }

            // The manager is called only for a selected row that belongs to the current table.
            if (this.m_lstParam != null && this.m_lstParam.Count > 0 && this.m_lstParam.Contains(this.SelectDemarcateItem))
            {
                this.m_CalibrateControlManager.DemarcateCurrent(this.SelectDemarcateItem);
            }
        }

        //设置需要显示的文本
        private string fanXingCheng = MultiLanguage.GetText(17747);
        /// <summary>
        /// Both direction texts are compared against JourneyTypeStr, so the rows built by Init and
        /// every later lookup use these same strings.
        /// </summary>
        private string zhengXingCheng = MultiLanguage.GetText(17746);

        // 布长值和设置值的集合
        private List<string> BuChangShiZhi = new List<string>() { WPFDemarcateParam.StandardValue, WPFDemarcateParam.ShiZhi };

        /// <summary>
        /// 统计信号信息
        /// </summary>
        Algorithm.CalStatInfo m_CalStatInfo = new CalStatInfo();
        
        /// <summary>
        /// 标定结果
        /// </summary>
        private Dictionary<Signal, Dictionary<string, CalibrateValue>> dicIdValue = new Dictionary<Signal, Dictionary<string, CalibrateValue>>();
    }
}
