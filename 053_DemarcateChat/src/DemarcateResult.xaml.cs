/*
 * Shows a table of calibration results, one row per CalResult, and plots the selected row's
 * measured and standard values in a LineControl hosted through windowsFormsHost1. SetParam stores
 * the calibration settings and collaborators and builds the columns, and SetData then binds a
 * list, recomputes the two header "select all" check boxes and redraws the plot, so SetParam must
 * come first. The columns depend on WPFDemarcateParam.IsLine: linear mode shows K, a B column with
 * a per-row check box, four error figures and a result check box, while polynomial mode shows one
 * column per coefficient. Clicking any check box updates UserResult or UseBCoief on the affected
 * rows and hands just those rows to CalibrateParamManager.UseOrNotUseDemarcateResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

#region Windows.Forms.Integration的引用
using System.Windows.Forms.Integration;
using PreviewControl;
#endregion



#region 绑定的命名空间
using System.Windows.Data;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
#endregion


namespace DemarcateChat
{
    /// <summary>
    /// DemarcateResult.xaml 的交互逻辑
    /// </summary>
    public partial class DemarcateResult : UserControl, INotifyPropertyChanged, IResetSize
    {
        /// <summary>
        /// Calibration settings from SetParam. InitDataGrid returns early while this is null, and
        /// the selection handler reads it without a check.
        /// </summary>
        WPFDemarcateParam m_WPFDemarcateParam;

        /// <summary>
        /// Recreated on every selection change and made the host's child, so each plot starts from
        /// a fresh control.
        /// </summary>
        private LineControl lineControl;

        #region 协议连接对象
        private Common.IMainController m_MainController;
        private Channel.GroupChannelManage m_GroupChannelManage;
        /// <summary>
        /// Analog channels read once in SetParam. GetChannelKey searches this list.
        /// </summary>
        private List<Channel.HardChannel> lstChannel;
        private Algorithm.AnalysisTime m_AnalysisTime;
        private Common.IHardWareCtrl m_IHardWareCtrl;
        #endregion

        /// <summary>
        /// Pixel width for the plain text columns; the check box columns use star width instead and
        /// take the remaining space.
        /// </summary>
        private const int ColumnWidth = 100;

        #region 简化计算对象
        private CalibrateParamManager m_CalibrateParamManager;
        #endregion

        CalibrateControlManager m_CalibrateControlManager;

        /// <summary>
        /// The same list instance is set as the grid's ItemsSource and returned by GetCalResult.
        /// Edits made through the check boxes therefore show in both places.
        /// </summary>
        List<CalResult> m_lstCalResult;

        /// <summary>
        /// Backing fields for the header check boxes. SetData recomputes them, and the per-row
        /// click handlers keep them current.
        /// </summary>
        bool _IsAllUseResultCheck = false;
        bool _IsAllUseBCoiefCheck = false;
        public DemarcateResult()
        {
            InitializeComponent();

            // SetData also calls this handler directly with null arguments, so the handler must
            // not use sender or e.
            this.dataGrid1.SelectionChanged += new SelectionChangedEventHandler(dataGrid1_SelectionChanged);
        }

        /// <summary>
        /// _MainController is dereferenced at once, so it must not be null. The analysis time is
        /// read with "as", so it becomes null if the controller returns another type. Columns are
        /// rebuilt last, once the settings are stored.
        /// </summary>
        public void SetParam(WPFDemarcateParam _WPFDemarcateParam, CalibrateControlManager _CalibrateControlManager, Common.IMainController _MainController, Common.IHardWareCtrl _IHardWareCtrl, CalibrateParamManager _CalibrateParamManager)
        {
            this.m_WPFDemarcateParam = _WPFDemarcateParam;
            this.m_CalibrateControlManager = _CalibrateControlManager;
            this.m_MainController = _MainController;
            this.m_AnalysisTime = this.m_MainController.GetOnlineAnalysisTime() as Algorithm.AnalysisTime;
            this.m_GroupChannelManage = this.m_MainController.GetOnLineGroupChannelManage();
            this.lstChannel = this.m_GroupChannelManage.GetChannelBaseChannelStyle(Channel.CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
            this.m_IHardWareCtrl = _IHardWareCtrl;
            this.m_CalibrateParamManager = _CalibrateParamManager;
            InitDataGrid();
        }

        /// <summary>
        /// Rows with no measured or standard points are skipped and leave the previous plot in
        /// place. Otherwise the measured floats are widened into doubles for LineControl; for
        /// example {1.5f, 2.0f} becomes {1.5, 2.0}. Linear mode passes 0 and 1 as the first two
        /// SetData arguments, and polynomial mode passes 1 and the configured Rank.
        /// </summary>
        private void dataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CalResult selectSignal = dataGrid1.SelectedItem as CalResult;
            if (selectSignal == null || selectSignal.MeasureValue==null||selectSignal.MeasureValue.Length==0 || selectSignal.StandardValue ==null || selectSignal.StandardValue.Length == 0)
            {
                return;
            }
            double[] fltMeasure = new double[selectSignal.MeasureValue.Length];
            Array.Copy(selectSignal.MeasureValue, 0, fltMeasure, 0, selectSignal.MeasureValue.Length);

            lineControl = new LineControl();
            lineControl.Count = this.m_WPFDemarcateParam.StandardPointCount;         
            lineControl.Step = this.m_WPFDemarcateParam.StepValue;
            lineControl.m_fltCalCoef = selectSignal.lstCoief;
            if (this.m_WPFDemarcateParam.IsLine)
            {
                lineControl.SetData(0, 1, fltMeasure, selectSignal.StandardValue, selectSignal.DemarcateStatus);
            }
            else
            {
                lineControl.SetData(1, this.m_WPFDemarcateParam.Rank, fltMeasure, selectSignal.StandardValue, selectSignal.DemarcateStatus);
            }
            this.windowsFormsHost1.Child = lineControl;
        }

        /// <summary>
        /// Takes 65 units off the given height and splits the rest 55/45 between grid and plot; for
        /// example h = 465 leaves 400, giving 220 to the grid and 180 to the host. The width is not
        /// used.
        /// </summary>
        public void ResetSize(double h, double w)
        {
            double height = h - 65;
            this.dataGrid1.Height = height * 0.55;
            this.windowsFormsHost1.Height = height - this.dataGrid1.Height;
        }

        public List<CalResult> GetCalResult()
        {
            return this.m_lstCalResult;
        }

        /// <summary>
        /// When nothing is selected, setting SelectedIndex to 0 raises SelectionChanged and draws
        /// the first row. When a row is already selected the index may not change, so the handler
        /// is called directly to redraw from the new data.
        /// </summary>
        public void SetData(List<CalResult> lstResult)
        {
            this.m_lstCalResult = lstResult;
            #region Source
            this.dataGrid1.ItemsSource = lstResult;
            #endregion

            IsAllUseResultCheck = GetIsAllUseResultCheck();
            IsAllUseBCoiefCheck = GetIsAllUseBCoiefCheck();

            if (this.dataGrid1.SelectedIndex == -1)
            {
                this.dataGrid1.SelectedIndex = 0;
            }
            else
            {
                dataGrid1_SelectionChanged(null, null);
            }
        }

        /// <summary>
        /// Clears the columns before adding new ones, so calling it again after the settings change
        /// gives no duplicates. In polynomial mode Rank + 1 coefficient columns are added; for
        /// example Rank 2 gives "a", "a1" and "a2" bound to lstCoief[0], lstCoief[1] and
        /// lstCoief[2].
        /// </summary>
        public void InitDataGrid()
        {
            if (this.m_WPFDemarcateParam == null)
            {
                return;
            }
            dataGrid1.Columns.Clear();

            if (this.m_WPFDemarcateParam.IsLine)
            {
                AddDataGridTemplateColumn(ObdeVio.MultiLanguage.GetText(17732), "ChannelName");

                AddDataGridTemplateColumn("K", "fltK");
                AddBCoiefColumen("B");

                AddDataGridTemplateColumn(ObdeVio.MultiLanguage.GetText(17733), "fltnonLinear");
                AddDataGridTemplateColumn(ObdeVio.MultiLanguage.GetText(17734), "fltRecycle");
                AddDataGridTemplateColumn(ObdeVio.MultiLanguage.GetText(17735), "fltSluggish");
                AddDataGridTemplateColumn(ObdeVio.MultiLanguage.GetText(17736), "fltPrecision");
                AddDemarcateResultColumen(ObdeVio.MultiLanguage.GetText(17737));
            }
            else
            {
                AddDataGridTemplateColumn(ObdeVio.MultiLanguage.GetText(17732), "ChannelName");
                for (int i = 0; i <= this.m_WPFDemarcateParam.Rank; i++)
                {
                    string strName = i == 0 ? "a" : "a" + i.ToString();
                    AddMulJourneyColumen(strName, "lstCoief[" + i + "]");
                }
                AddDemarcateResultColumen(ObdeVio.MultiLanguage.GetText(17737));
            }
        }

        #region 多项式显示
        /// <summary>
        /// Read-only text column with a one-way binding. The property path may be an indexer such
        /// as "lstCoief[1]", so a row whose array is shorter than the index gives that cell no
        /// value.
        /// </summary>
        private void AddMulJourneyColumen(string headerStr, string propertyName)
        {
            DataGridTextColumn column = new DataGridTextColumn();
            column.Width = new DataGridLength(ColumnWidth, DataGridLengthUnitType.Pixel);
            column.Header = headerStr;
            column.IsReadOnly = true;

            Binding binding = new Binding(propertyName);
            binding.Mode = BindingMode.OneWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            column.Binding = binding;

            this.dataGrid1.Columns.Add(column);
        }
        #endregion

        /// <summary>
        /// Despite its name, this builds a DataGridTextColumn: fixed width, read-only, one-way
        /// bound to the named row property.
        /// </summary>
        private void AddDataGridTemplateColumn(string headerStr, string propertyName)
        {
            DataGridTextColumn column = new DataGridTextColumn();
            column.Width = new DataGridLength(ColumnWidth, DataGridLengthUnitType.Pixel);
            column.Header = headerStr;
            column.IsReadOnly = true;
            Binding binding = new Binding(propertyName);
            binding.Mode = BindingMode.OneWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            column.Binding = binding;

            this.dataGrid1.Columns.Add(column);
        }

        /// <summary>
        /// The header holds the caption and a check box two-way bound to this control's
        /// IsAllUseResultCheck, with Source set to this instead of the row. Each cell's check box
        /// is only one-way bound to UserResult, so btnUseResult_Click is what writes the clicked
        /// value back to the row.
        /// </summary>
        private void AddDemarcateResultColumen(string headerStr)
        {
            DataGridTemplateColumn column = new DataGridTemplateColumn();
            column.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            column.IsReadOnly = true;

            StackPanel headerPanel = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
            headerPanel.Children.Add(new TextBlock() { Text = headerStr });

            CheckBox ck_AllUseResult = new CheckBox();
            ck_AllUseResult.Click += new RoutedEventHandler(ckAllUseResultClick);
            Binding binding_UseResult = new Binding("IsAllUseResultCheck");
            binding_UseResult.Source = this;
            binding_UseResult.Mode = BindingMode.TwoWay;
            binding_UseResult.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            ck_AllUseResult.SetBinding(ToggleButton.IsCheckedProperty, binding_UseResult);
            ck_AllUseResult.SetBinding(CheckBox.IsEnabledProperty, CreateIsEnableBinding());

            headerPanel.Children.Add(ck_AllUseResult);

            column.Header = headerPanel;

            Binding binding = new Binding("UserResult");
            binding.Mode = BindingMode.OneWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            DataTemplate dataTemplate = new DataTemplate();
            FrameworkElementFactory factory_Txt = new FrameworkElementFactory(typeof(CheckBox));
            factory_Txt.AddHandler(CheckBox.ClickEvent, new RoutedEventHandler(btnUseResult_Click));
            factory_Txt.SetBinding(CheckBox.IsCheckedProperty, binding);
            factory_Txt.SetBinding(CheckBox.IsEnabledProperty, CreateIsEnableBinding());
            factory_Txt.SetValue(CheckBox.HorizontalAlignmentProperty, HorizontalAlignment.Center);

            dataTemplate.VisualTree = factory_Txt;

            column.CellTemplate = dataTemplate;

            this.dataGrid1.Columns.Add(column);
        }        

        /// <summary>
        /// Returns a new Binding on every call, so each check box gets its own instance. It binds
        /// the box's own IsChecked through InverseBoolConverter to set whether that same box is
        /// enabled.
        /// </summary>
        private Binding CreateIsEnableBinding()
        {
            Binding binding = new Binding("IsChecked");
            binding.RelativeSource = RelativeSource.Self;
            binding.Converter = new Display.Core.Converters.InverseBoolConverter();
            binding.Mode = BindingMode.OneWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            return binding;
        }

        #region 偏置系数列
        /// <summary>
        /// Unlike the result column, the header check box here has no IsEnabled binding. Each cell
        /// stacks the fltB text beside a check box that is two-way bound to UseBCoief, and
        /// btnUseBCoief_Click also handles each click.
        /// </summary>
        private void AddBCoiefColumen(string headerStr)
        {
            DataGridTemplateColumn column = new DataGridTemplateColumn();
            column.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            column.IsReadOnly = true;

            StackPanel headerPanel = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
            headerPanel.Children.Add(new TextBlock() { Text = headerStr });


            CheckBox ck_AllUseResult = new CheckBox();
            ck_AllUseResult.Click += new RoutedEventHandler(ckAllUseBCoiefClick);
            Binding binding_BCoiefResult = new Binding("IsAllUseBCoiefCheck");
            binding_BCoiefResult.Source = this;
            binding_BCoiefResult.Mode = BindingMode.TwoWay;
            binding_BCoiefResult.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            ck_AllUseResult.SetBinding(ToggleButton.IsCheckedProperty, binding_BCoiefResult);

            headerPanel.Children.Add(ck_AllUseResult);
            column.Header = headerPanel;

            Binding binding_Text = new Binding("fltB");
            binding_Text.Mode = BindingMode.OneWay;
            binding_Text.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            FrameworkElementFactory factory_Txt = new FrameworkElementFactory(typeof(TextBlock));
            factory_Txt.SetBinding(TextBlock.TextProperty, binding_Text);

            Binding binding_UseChecked = new Binding("UseBCoief");
            binding_UseChecked.Mode = BindingMode.TwoWay;
            binding_UseChecked.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            FrameworkElementFactory factory_ck = new FrameworkElementFactory(typeof(CheckBox));
            factory_ck.AddHandler(CheckBox.ClickEvent, new RoutedEventHandler(btnUseBCoief_Click));
            factory_ck.SetBinding(ToggleButton.IsCheckedProperty, binding_UseChecked);

            FrameworkElementFactory parent = new FrameworkElementFactory(typeof(StackPanel));
            parent.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            parent.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            parent.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            parent.AppendChild(factory_Txt);
            parent.AppendChild(factory_ck);

            DataTemplate dataTemplate = new DataTemplate();
            dataTemplate.VisualTree = parent;

            column.CellTemplate = dataTemplate;

            this.dataGrid1.Columns.Add(column);

        }
        #endregion

        #region 全选结果是否采用
        /// <summary>
        /// Applies the header box's new state to every row. Only rows whose UserResult actually
        /// changes are collected; for example, with three rows of which one is already true,
        /// checking passes two rows. If none change, an empty list is still passed on.
        /// </summary>
        void ckAllUseResultClick(object sender, RoutedEventArgs e)
        {
            CheckBox ck = sender as CheckBox;
            if (ck == null)
            {
                return;
            }

            bool isChecked = ck.IsChecked.Value;
            if (m_lstCalResult == null || m_lstCalResult.Count == 0)
            {
                return;
            }

            List<CalResult> lsttmp = new List<CalResult>();

            foreach (CalResult f in m_lstCalResult)
            {
                if (f.UserResult != isChecked)
                {
                    f.UserResult = isChecked;
                    lsttmp.Add(f);
                }
            }

            SetUseOrNotUse(lsttmp);
            
        }

        /// <summary>
        /// Setting this raises PropertyChanged, which updates the header check box bound to it.
        /// </summary>
        public bool IsAllUseResultCheck
        {
            get
            {
                return _IsAllUseResultCheck;
            }

            set
            {
                _IsAllUseResultCheck = value;
                this.OnPropertyChanged("IsAllUseResultCheck");
            }
        }

        /// <summary>
        /// True only when the list is non-empty and no row has UserResult false. A null or empty
        /// list gives false, which leaves the header box unchecked.
        /// </summary>
        private bool GetIsAllUseResultCheck()
        {
            if (m_lstCalResult == null || m_lstCalResult.Count == 0)
            {
                return false;
            }

            if (m_lstCalResult.Count(F => F.UserResult == false) == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The clicked box's DataContext is its row. The header state is recomputed after the
        /// single change, so it becomes checked only once every row is checked.
        /// </summary>
        void btnUseResult_Click(object sender, RoutedEventArgs e)
        {
            CheckBox ck = sender as CheckBox;
            if (ck == null)
            {
                return;
            }

            CalResult f = ck.DataContext as CalResult;
            f.UserResult = ck.IsChecked.Value;

            IsAllUseResultCheck = GetIsAllUseResultCheck();

            SetUseOrNotUse(new List<CalResult>() { f });
        }
        #endregion

        #region 全选偏置系数是否使用
        /// <summary>
        /// Same pattern as the result header: only rows whose UseBCoief differs from the new state
        /// are changed and passed on.
        /// </summary>
        void ckAllUseBCoiefClick(object sender, RoutedEventArgs e)
        {
            CheckBox ck = sender as CheckBox;
            if (ck == null)
            {
                return;
            }

            bool isChecked = ck.IsChecked.Value;
            if (m_lstCalResult == null || m_lstCalResult.Count == 0)
            {
                return;
            }

            List<CalResult> lsttmp = new List<CalResult>();
            foreach (CalResult f in m_lstCalResult)
            {
                if (f.UseBCoief != isChecked)
                {
                    f.UseBCoief = isChecked;
                    lsttmp.Add(f);
                }
            }

            SetUseOrNotUse(lsttmp);
        }


        public bool IsAllUseBCoiefCheck
        {
            get
            {
                return _IsAllUseBCoiefCheck;
            }
            set
            {
                _IsAllUseBCoiefCheck = value;
                this.OnPropertyChanged("IsAllUseBCoiefCheck");
            }
        }

        /// <summary>
        /// True only when the list is non-empty and every row has UseBCoief set.
        /// </summary>
        private bool GetIsAllUseBCoiefCheck()
        {
            if (m_lstCalResult == null || m_lstCalResult.Count == 0)
            {
                return false;
            }

            if (m_lstCalResult.Count(F => F.UseBCoief == false) == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stores the row's new UseBCoief value, refreshes the header box and passes only this row
        /// to the manager.
        /// </summary>
        void btnUseBCoief_Click(object sender, RoutedEventArgs e)
        {
            CheckBox ck = sender as CheckBox;
            if (ck == null)
            {
                return;
            }

            CalResult f = ck.DataContext as CalResult;
            f.UseBCoief = ck.IsChecked.Value;


            IsAllUseBCoiefCheck = GetIsAllUseBCoiefCheck();

            SetUseOrNotUse(new List<CalResult>() { f });
        }

        #endregion

        /// <summary>
        /// Both check box columns share this call, so the manager gets rows where either flag may
        /// have changed. It needs m_CalibrateParamManager from SetParam.
        /// </summary>
        private void SetUseOrNotUse(List<CalResult> results)
        {
            this.m_CalibrateParamManager.UseOrNotUseDemarcateResult(results);
        }
        /// <summary>
        /// Finds the analog channel whose signal from the analysis time has the same serial number
        /// as the given signal. If nothing matches, or the list or signal is missing, a default
        /// Channel_Key is returned.
        /// </summary>
        private Channel.Channel_Key GetChannelKey(Algorithm.Signal signal)
        {
            Channel.Channel_Key c = new Channel.Channel_Key();
            if (this.lstChannel == null || this.lstChannel.Count == 0 || signal == null)
            {
                return c;
            }

            foreach (Channel.HardChannel _Channel in this.lstChannel)
            {
                Algorithm.Signal tmpSignal = this.m_AnalysisTime.GetSignalBaseHardChannel(_Channel);
                if (tmpSignal != null && tmpSignal.GetSerialNumber() == signal.GetSerialNumber())
                {
                    c = new Channel.Channel_Key(_Channel);
                    break;
                }
            }
            return c;
        }

        /// <summary>
        /// Disposes the Windows Forms host that holds the current LineControl.
        /// </summary>
        public void Dispose()
        {
            this.windowsFormsHost1.Dispose();
        }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The header check box bindings use this control as their source, so this event is how
        /// they see IsAllUseResultCheck and IsAllUseBCoiefCheck change.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }

    /// <summary>
    /// Pairs a hardware channel and its signal with a checked flag for binding.
    /// </summary>
    public class WPFChannel : ObdeVio.NotifyPropertyChanged
    {
        public string ChannelName { get; set; }
        public Channel.HardChannel m_HardChannel { get; set; }
        private Algorithm.Signal _Signal = null;
        /// <summary>
        /// Setting Signal also overwrites ChannelName with the signal's GetName(). ChannelName
        /// raises no change notification of its own.
        /// </summary>
        public Algorithm.Signal Signal
        {
            get
            {
                return _Signal;
            }
            set
            {
                _Signal = value;
                this.ChannelName = this._Signal.GetName();
            }
        }

        /// <summary>
        /// Raises IsChecked so a bound check box follows changes made in code.
        /// </summary>
        private bool _IsChecked = false;
        public bool IsChecked
        {
            get
            {
                return this._IsChecked;
            }
            set
            {
                this._IsChecked = value;
                this.OnPropertyChanged("IsChecked");
            }
        }

    }

    /// <summary>
    /// 表格数据
    /// </summary>
    public class CalResult : ObdeVio.NotifyPropertyChanged
    {
        public Algorithm.Signal m_Signal { get; set; }                      //通道对象
        public bool IsLine { get; set; }                                    //是否线性校准
        public string ChannelName { get; set; }                             //通道名称
        public float fltK { get; set; }                                     //校准系数
        public float fltB { get; set; }                                     //零漂
        public float fltnonLinear { get; set; }                             //非线性度
        public float fltRecycle { get; set; }                               //循环误差
        public float fltSluggish { get; set; }                              //滞后误差
        public float fltPrecision { get; set; }                             //系统精度
        public float[] StandardValue { get; set; }                          //标准值
        public float[] MeasureValue { get; set; }                           //测量值
        public float[] lstCoief { get; set; }                               //系数值，当为线性校准时长度为2，多项式校准时：当为1次时长度为2，2次时长度为3，以此类推……
        public bool[] DemarcateStatus { get; set; }                         //校准每点状态,长度与标准值长度相同


        /// <summary>
        /// Toggled by the result column and its header box; the rows whose value changes are passed
        /// to the calibration manager.
        /// </summary>
        private bool _UserResult = false;
        public bool UserResult
        {
            get
            {
                return this._UserResult;
            }
            set
            {
                this._UserResult = value;
                this.OnPropertyChanged("UserResult");
            }
        }

        /// <summary>
        /// Toggled by the B column's check box and its header box, and passed to the manager in the
        /// same way as UserResult.
        /// </summary>
        private bool _UseBCoief = false;
        public bool UseBCoief
        {
            get
            {
                return this._UseBCoief;
            }

            set
            {
                this._UseBCoief = value;
                this.OnPropertyChanged("UseBCoief");
            }
        }
        /// <summary>
        /// Starts every array empty rather than null, so a row that never gets data fails the
        /// selection handler's length checks and is not plotted.
        /// </summary>
        public CalResult()
        {
            this.StandardValue = new float[] { };
            this.MeasureValue = new float[] { };
            this.lstCoief = new float[] { };
            this.DemarcateStatus = new bool[] { };
        }
    }


}
