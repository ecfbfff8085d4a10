/*
 * Holds the settings for a timed report export. Init gathers the switched-on analog channels and
 * control signals from the online analysis. The window then offers force and length units, four
 * data-processing signals and twelve grid rows that each pair a name with a power and a
 * displacement channel, and it saves all of this to an XML file in the configuration folder. The
 * constructor fills the lists, builds the grid and then loads the file, because loading needs
 * both. The exportParam object, which is also the DataContext, and the twelve-entry controlParam
 * list are passed to DemarcateExportHelper. A timer and the print button raise the helper's
 * isPrintNow flag while sampling runs.
 */
using Algorithm;
using Channel;
using Common;
using ObdeVio;
using FenbeVel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;

namespace MilaRix
{
    public partial class DemarcateExport : DHWindow
    {
        #region 标定配置文件 宏定义

        /// <summary>
        /// Name of the root element of the settings file. The constants below are the attribute
        /// names on that root, plus the per-row element name and its three attributes.
        /// </summary>
        private const string Xml_ExperimentParam = "DemarcateParam";
        private const string Xml_SavePath = "savePath";
        private const string Xml_statTime = "statTime";
        private const string Xml_alternationTime = "alternationTime";
        private const string Xml_manipulateMan = "manipulateMan";
        private const string Xml_checkMan = "checkMan";
        private const string Xml_gatherTitleSet= "gatherTitleSet";
        private const string Xml_gatherTitle = "gatherTitle";
        private const string Xml_examinationName = "examinationName";
        private const string Xml_checkNO = "checkNO";
        private const string Xml_controlTitleSet =  "controlTitleSet";
        private const string Xml_gatherTitle2= "gatherTitle2";
        private const string Xml_examinationName2 = "examinationName2";
        private const string Xml_checkNO2 = "checkNO2";
        private const string Xml_examinationFreq = "examinationFreq";
        private const string Xml_pedigreeDegree = "pedigreeDegree";
        private const string Xml_circularTimes = "circularTimes";
        private const string Xml_sectSequenceNO = "sectSequenceNO";
        private const string Xml_powerUnit = "powerUnit";
        private const string Xml_disMovementUnit = "disMovementUnit";
        /// <summary>
        /// Name of the child element written once for each of the twelve grid rows; load reads
        /// these elements back in document order.
        /// </summary>
        private const string Xml_dataGridRow = "dataGridRow";
        private const string Xml_channelName = "channelName";
        private const string Xml_powerChannelName = "powerChannelName";
        private const string Xml_disPlaceChannel = "disPlaceChannel";

        #endregion
        /// <summary>
        /// Backing field for CreateExportDir; it holds whatever SystemGlobalOption.GetDir returned
        /// for the folder the user picked.
        /// </summary>
        protected string m_CreateExportDir;
        private IMainController m_mainController;
              
        /// <summary>
        /// Comes from the controller's online analysis; Init uses it to map each hardware channel
        /// to its Signal, so InitSource sets it before calling Init.
        /// </summary>
        private AnalysisTime m_AnalysisTime;
        
        /// <summary>
        /// Switched-on analog signals keyed by signal name, rebuilt on every Init. Dictionary.Add
        /// throws ArgumentException if two of these signals return the same name.
        /// </summary>
        private Dictionary<string,DemarcateParam> m_listSingal = new Dictionary<string,DemarcateParam>();

        private ExportDemarcateParam exportParam;
        /// <summary>
        /// Names of the switched-on analog signals. An empty list unchecks gatherTitleSet on link
        /// changes and on print.
        /// </summary>
        private List<string> signalName = new List<string>();
        /// <summary>
        /// Force scale applied to every row by UnitChange. The starting 100 matches the "daN"
        /// default in powerUnitStr and index 1 of the unit combo.
        /// </summary>
        private double powerParameter = 100;
        /// <summary>
        /// Displacement scale applied to every row by UnitChange: 0.001 for "m" and 1.0 for "mm".
        /// </summary>
        private double disMovementParameter = 0.001;
        /// <summary>
        /// Exactly twelve row settings, one per grid row, created in Init. The same list object is
        /// handed to exportHelper, so edits made here are visible there without copying.
        /// </summary>
        private List<DataGridParam> controlParam = new List<DataGridParam>();
        
        /// <summary>
        /// Switched-on control signals. This single ObservableCollection is the ItemsSource of the
        /// four processing combos and of all 24 row combos, so a combo's index is always the
        /// signal's position in this list.
        /// </summary>
        private ObservableCollection<Algorithm.Signal> valrolorSignals = new ObservableCollection<Algorithm.Signal>();
        /// <summary>
        /// Row controls created by InitDataGrid, keyed "CH_n", "powerChannel_n" and
        /// "displacementChannel_n" with n from 1 to 12; save, load and GetDataParamList look
        /// controls up by these keys.
        /// </summary>
        private Dictionary<string, FrameworkElement> addToDataGrid = new Dictionary<string, FrameworkElement>();
        private string powerUnitStr = "daN";
        private string displaceUnitStr = "mm";
        private DemarcateExportHelper exportHelper;
        /// <summary>
        /// System.Timers.Timer, so Elapsed runs on a thread-pool thread; its handler only sets a
        /// flag and touches no UI element.
        /// </summary>
        private Timer m_timer;
        public DemarcateExport(IMainController controller)
        {
            InitializeComponent();
            // 3,600,000 ms is one hour. SampleStart replaces this interval with the configured
            // alternation time when that time is positive.
            m_timer = new Timer(3600000);//每小时检查一次
            m_timer.Elapsed += IsPrintNow;
            exportParam = new ExportDemarcateParam();
            m_mainController = controller;
            // The helper receives the exportParam and controlParam objects before Init fills them;
            // later changes reach it through those same references.
            exportHelper = new DemarcateExportHelper(exportParam, controlParam,controller);
            AddEvent();
            this.DataContext = exportParam;
            // The order matters: InitSource fills valrolorSignals and controlParam, and
            // InitDataGrid creates the row controls. LoadDemarcateObject then needs both to match
            // saved names to signals and to grid controls.
            InitSource();
            InitDataGrid();
            LoadDemarcateObject();
            this.Closed += DemarcateExport_Closed;
            // Brings the enabled state of the buttons and inputs and the timer in line with
            // whether sampling is already running when the window opens.
            if (m_mainController.IsSampling())
            {
                SampleStart();
            }
            else
            {
                SampleStop();
            }
           
        }

        private void DemarcateExport_Closed(object sender, EventArgs e)
        {
            // Detaches the controller, hardware and control handlers so that a closed window no
            // longer reacts to sampling or link events.
            DelEvent();
        }
        /// <summary>
        /// 初始化数据源
        /// </summary>
        public void InitSource()
        {
            // The "as" cast yields null if the controller returns another type. Init then
            // dereferences the result, so the online analysis must be an AnalysisTime.
            m_AnalysisTime = m_mainController.GetOnlineAnalysisTime() as AnalysisTime;

            Init();

            if (m_mainController.IsSampling())
            {
                // The same path is used by SaveParam and LoadDemarcateObject. While sampling with
                // no saved file, printing, reset and all setting inputs are disabled.
                string pPath = GetLayOutFilePath(Utility.CfgDir);
                if (!File.Exists(pPath))
                {
                    this.printReport.IsEnabled = false;
                    this.reSetL0.IsEnabled = false;
                    controlEnable(false);
                }
            }
        }
        //事件
        private void AddEvent()
        {
            // Every handler attached here is removed in DelEvent. Removal with a new delegate of
            // the same method and target matches the stored one, so both lists must stay in step.
            this.m_mainController.EventSampleStart += m_MainController_EventSampleStart;
            this.m_mainController.EventSampleStop += m_MainController_EventSampleStop;
            this.m_mainController.GetHardWareCtrl().MacLinkChanged += MainWindow_MacLinkChanged;
            this.btnSure.Click += new RoutedEventHandler(btnSure_Click);
            this.powerUnit.SelectionChanged += new SelectionChangedEventHandler(powerUnit_SelectionChanged);
            this.disMovementUnit.SelectionChanged += new SelectionChangedEventHandler(disMovementUnit_SelectionChanged);
            this.examinationFreq.SelectionChanged += new SelectionChangedEventHandler(examinationFreq_SelectionChanged);
            this.pedigreeDegree.SelectionChanged += new SelectionChangedEventHandler(pedigreeDegree_SelectionChanged);
            this.circularTimes.SelectionChanged += new SelectionChangedEventHandler(circularTimes_SelectionChanged);
            this.sectSequenceNO.SelectionChanged += new SelectionChangedEventHandler(sectSequenceNO_SelectionChanged);
            printReport.Click += new RoutedEventHandler(printReport_Click);
            this.reSetL0.Click += resetL0_Click;
        }    

        void MainWindow_MacLinkChanged(object sender, EventArgs e)
        {
            // Reloading and the checkbox updates must happen on the UI thread. When the event
            // arrives on another thread, the whole handler is queued there.
            if (!CheckAccess())
            {
                Dispatcher.BeginInvoke(() =>
                    {
                        MainWindow_MacLinkChanged(sender, e);
                    });
                return;
            }
            else
            {
                // Runs only on the UI thread. The checkbox lines below set the two title
                // checkboxes from whether any signals were found, and this overrides the states
                // just read from the file.
                InitAndLoadParam();
            }

            if (valrolorSignals.Count<=0)
            {
                this.controlTitleSet.IsChecked =false;
            }
            else
            {
                this.controlTitleSet.IsChecked = true;
            }

            if (signalName.Count<=0)
            {
                this.gatherTitleSet.IsChecked =false;
            }
            else
            {
                this.gatherTitleSet.IsChecked = true;
            }
        }
        private void InitAndLoadParam()
        {
            // Rebuilds the signal lists, restores saved selections against the new lists, and then
            // copies the row name boxes into controlParam. Loading must follow Init because it
            // matches saved names against the rebuilt valrolorSignals.
            Init();

            LoadDemarcateObject();

            GetDataParamList();
        }       

        void m_MainController_EventSampleStart(object sender, EventArgs e)
        {
            SampleStart();
        }

        void m_MainController_EventSampleStop(object sender, EventArgs e)
        {
            SampleStop();
        }
        /// <summary>
        /// Sampling start locks the settings, reloads them from the current channels and file, and
        /// pushes the units and parameters to the helper before the timer runs. The unit strings
        /// are set before SetExportParam so the helper has them when it takes the new parameters.
        /// </summary>
        private  void SampleStart()
        {
            this.printReport.IsEnabled = true;
            this.reSetL0.IsEnabled = true;
            controlEnable(false);
            InitAndLoadParam();
            exportHelper.powerUnitStr = powerUnitStr;
            exportHelper.displaceUnitStr = displaceUnitStr;
            exportHelper.SetExportParam(exportParam, controlParam);
            m_timer.Stop();
            // AlternationTime is in hours. For example, 0.5 gives 0.5 × 3,600,000 = 1,800,000 ms,
            // a 30-minute period. A value of zero or less keeps the previous interval, which is
            // one hour if none was ever set.
            if (exportParam.AlternationTime>0)
            {
                m_timer.Interval = exportParam.AlternationTime * 3600000;
            }
            m_timer.Start();
        }
        private void SampleStop()
        {
            // Sampling stop unlocks the settings for editing and stops the timer, so no further
            // scheduled prints are flagged.
            this.printReport.IsEnabled = false;
            this.reSetL0.IsEnabled = false;
            controlEnable(true);
            m_timer.Stop();
        }
        private void IsPrintNow(object sender, ElapsedEventArgs e)
        {
            // Only raises the helper's flag. The helper reads it to produce a report, just as the
            // print button does.
            exportHelper.isPrintNow = true;
        }
        void powerUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 is KN with factor 1, index 1 is daN with 100 and index 2 is N with 1000.
            // Index -1, seen while Init clears the items, hits the default branch and keeps the
            // current factor and unit.
            int idx = this.powerUnit.SelectedIndex;
            switch (idx)
            {
                case 0:
                    powerParameter = 1.0;
                    powerUnitStr = "KN";
                    break;
                case 1:
                    powerParameter = 100.0;
                    powerUnitStr = "daN";
                    break;
                case 2:
                    powerParameter = 1000.0;
                    powerUnitStr = "N";
                    break;
                default:
                    break;
            }
            // On the first Init call the combo is filled and set to daN before controlParam has
            // any entries, so there are no rows to update yet.
            if (controlParam.Count<=0)
            {
                return;
            }
            UnitChange();
        }
     
        /// <summary>
        /// True enables editing of the grid, the eight grouped inputs and the Confirm button; false
        /// locks them during sampling.
        /// </summary>
        private void controlEnable(bool flag)
        {
            this.dataGrid.IsEnabled = flag;
            this.controlEnable1.IsEnabled = flag;
            this.controlEnable2.IsEnabled = flag;
            this.controlEnable3.IsEnabled = flag;
            this.controlEnable4.IsEnabled = flag;
            this.controlEnable5.IsEnabled = flag;
            this.controlEnable6.IsEnabled = flag;
            this.controlEnable7.IsEnabled = flag;
            this.controlEnable8.IsEnabled = flag;
            this.btnSure.IsEnabled = flag;
        }
        void disMovementUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 is "m" with factor 0.001 and index 1 is "mm" with factor 1.0. Any other
            // index, including -1 after the items are cleared, keeps the current values.
            int idx = this.disMovementUnit.SelectedIndex;
            switch (idx)
            {
                case 0:
                    disMovementParameter = 0.001;
                    displaceUnitStr = "m";
                    break;
                case 1:
                    disMovementParameter = 1.0;
                    displaceUnitStr = "mm";
                    break;
                default:
                    break;
            }
            if (controlParam.Count <= 0)
            {
                return;
            }
            UnitChange();
        }
        //检查频率
        void examinationFreq_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection (null) is ignored, so the previous frequency signal stays in
            // exportParam. The three handlers below store null instead.
            Algorithm.Signal signal = this.examinationFreq.SelectedItem as Algorithm.Signal;
            if (signal == null)
            {
                return;
            }
            this.exportParam.ExaminationFrequency = signal;
        }
        //旋转度
        void pedigreeDegree_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Algorithm.Signal signal = this.pedigreeDegree.SelectedItem as Algorithm.Signal;
            this.exportParam.PedigreeDegree = signal;
        }
        //旋转圈数
        void circularTimes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Algorithm.Signal signal = this.circularTimes.SelectedItem as Algorithm.Signal;
            this.exportParam.CircularTimes = signal;
        }
        //截面序号
        void sectSequenceNO_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Algorithm.Signal signal = this.sectSequenceNO.SelectedItem as Algorithm.Signal;
            this.exportParam.SectSequenceNO = signal;
        }
        //释放事件
        private void DelEvent()
        {
            this.m_mainController.EventSampleStart -= m_MainController_EventSampleStart;
            this.m_mainController.EventSampleStop -= m_MainController_EventSampleStop;
            this.m_mainController.GetHardWareCtrl().MacLinkChanged -= MainWindow_MacLinkChanged;
            this.btnSure.Click -= new RoutedEventHandler(btnSure_Click);
            this.powerUnit.SelectionChanged -= new SelectionChangedEventHandler(powerUnit_SelectionChanged);
            this.disMovementUnit.SelectionChanged -= new SelectionChangedEventHandler(disMovementUnit_SelectionChanged);
            printReport.Click -= new RoutedEventHandler(printReport_Click);
            this.reSetL0.Click -= resetL0_Click;
            this.examinationFreq.SelectionChanged -= new SelectionChangedEventHandler(examinationFreq_SelectionChanged);
            this.pedigreeDegree.SelectionChanged -= new SelectionChangedEventHandler(pedigreeDegree_SelectionChanged);
            this.circularTimes.SelectionChanged -= new SelectionChangedEventHandler(circularTimes_SelectionChanged);
            this.sectSequenceNO.SelectionChanged -= new SelectionChangedEventHandler(sectSequenceNO_SelectionChanged);
        }

        /// <summary>
        /// Confirm copies the row names into controlParam, hands the parameters and unit strings to
        /// the helper, and writes the whole form to the settings file.
        /// </summary>
        void btnSure_Click(object sender, RoutedEventArgs e)
        {
            GetDataParamList();
            if (exportHelper==null)
            {
                exportHelper = new DemarcateExportHelper(exportParam, controlParam, m_mainController);
            }
            else
            {
                exportHelper.SetExportParam(exportParam, controlParam);
            }
            exportHelper.powerUnitStr = powerUnitStr;
            exportHelper.displaceUnitStr = displaceUnitStr;
            SaveParam();
        }
        void printReport_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing unless an output path is set and both the alternation time and the stat
            // time are positive.
            if (string.IsNullOrEmpty(exportParam.SavePath)|| exportParam.AlternationTime <= 0 || exportParam.StatTime <=0)
            {
                return;
            }
            if (valrolorSignals.Count <= 0)
            {
                this.controlTitleSet.IsChecked = false;
            }
            else
            {
                this.controlTitleSet.IsChecked = true;
            }

            if (signalName.Count <= 0)
            {
                this.gatherTitleSet.IsChecked = false;
            }
            else
            {
                this.gatherTitleSet.IsChecked = true;
            }

            // Asks the helper for an immediate report in the same way the timer does.
            exportHelper.isPrintNow = true;
        }
        void resetL0_Click(object sender, RoutedEventArgs e)
        {
            exportHelper.ResetL0();
        }
        /// <summary>
        /// Rebuilds the unit combos and all signal lists from the channels that are online now.
        /// Clearing the shared valrolorSignals collection empties every combo that uses it, so
        /// earlier selections are lost until LoadDemarcateObject restores them.
        /// </summary>
        private void Init()
        {
            this.powerUnit.Items.Clear();
            this.disMovementUnit.Items.Clear();
            m_listSingal.Clear();
            exportParam.listData.Clear();
            signalName.Clear();
            valrolorSignals.Clear();

            //过滤计算通道
            List<HardChannel> listHardChannel = this.m_mainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
            // Only analog hardware channels whose analysis signal exists and is switched on are
            // added. Each one goes into the name dictionary, exportParam.listData and signalName.
            foreach (var item in listHardChannel)
            {
                if (item.IsAnalogChn())
                {
                    DemarcateParam signal;
                    Algorithm.Signal singal = m_AnalysisTime.GetSignalBaseHardChannel(item);
                    if (singal != null)
                    {
                        if (singal.IsSignalStatusON())
                        {
                            signal = AddSignal(item,singal);
                            m_listSingal.Add(singal.GetName(), signal);
                            exportParam.listData.Add(signal);
                            signalName.Add(singal.GetName());
                        }
                    }
                }
            }
            this.powerUnit.Items.Add("KN");
            this.powerUnit.Items.Add("daN");
            this.powerUnit.Items.Add("N");
            // Selecting the defaults raises the SelectionChanged handlers, which set
            // powerParameter to 100 with "daN" and disMovementParameter to 0.001 with "m".
            this.powerUnit.SelectedIndex = 1;
            this.disMovementUnit.Items.Add("m");
            this.disMovementUnit.Items.Add("mm");
            this.disMovementUnit.SelectedIndex = 0;
            // Both title checkboxes start checked; a saved file or a link change may override them
            // afterwards.
            this.gatherTitleSet.IsChecked = true;
            this.controlTitleSet.IsChecked = true;

            // Control (VALROLOR) signals that are switched on feed every control combo and every row
            // combo through this one shared collection.
            List<HardChannel> listValrolorHardChannel = this.m_mainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.VALROLOR_IO_STYLE);
            foreach (var item in listValrolorHardChannel)
            {
                Algorithm.Signal signal = m_AnalysisTime.GetSignalBaseHardChannel(item);
                if (signal != null)
                {
                    if (signal.IsSignalStatusON())
                    {
                        valrolorSignals.Add(signal);
                    }
                }
            }
            // All four processing combos share one collection, so they always offer the same
            // signals in the same order.
            this.examinationFreq.ItemsSource = valrolorSignals;
            this.pedigreeDegree.ItemsSource = valrolorSignals;
            this.circularTimes.ItemsSource = valrolorSignals;
            this.sectSequenceNO.ItemsSource = valrolorSignals;
            
            //初始化datagrid
            if(controlParam.Count!=12)
            {
                for (int i = 0; i < 12; i++)
                {
                    DataGridParam param = new DataGridParam();
                    controlParam.Add(param);
                }
            }


        }
        /// <summary>
        /// Wraps a hardware channel and its analysis signal into a row for exportParam.listData,
        /// named after the signal. A null signal yields null, although Init checks for null before
        /// calling.
        /// </summary>
        private DemarcateParam AddSignal(HardChannel hard, Algorithm.Signal signal)
        {
            if (signal == null)
            {
                return null;
            }
            DemarcateParam item = new DemarcateParam
            {
                Signal = signal,
                m_HardChannel = hard,            
                ChannelName=signal.GetName()
            };
            return item;
            
        }
        /// <summary>
        /// 输出目录
        /// </summary>
        private void btnImportDBC_Click(object sender, RoutedEventArgs e)
        {
            // Shows the Windows Forms folder picker. The chosen path is stored in CreateExportDir
            // and shown in saveWordPath, and SaveParam later reads the path from that text box.
            System.Windows.Forms.FolderBrowserDialog folder = new System.Windows.Forms.FolderBrowserDialog();
            if (folder.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string dir = folder.SelectedPath;
                this.CreateExportDir = dir;
                saveWordPath.Text = dir;
            }
        }
        /// <summary>
        /// 导出的存放目录
        /// </summary>
        public string CreateExportDir
        {
            get
            {
                return m_CreateExportDir;
            }

            set
            {
                // Stores whatever SystemGlobalOption.GetDir returns for the given path, not the
                // raw value.
                string dir = SystemGlobalOption.GetDir(value);
                m_CreateExportDir = dir;
          
            }
        }

        /// <summary>
        /// Builds the twelve data rows in grid rows 2 to 13. Column 0 holds the row number, column
        /// 1 a name box defaulting to "CH1" through "CH12", and columns 2 and 3 hold the power and
        /// displacement combos. Call it only once: a second call would throw on the duplicate keys
        /// in addToDataGrid.
        /// </summary>
        public void InitDataGrid()
        {
            for (int i = 1; i <= 12; i++)
            {
                {
                    TextBlock textBlock = new TextBlock();
                    textBlock.Text = i.ToString();
                    textBlock.SetValue(Grid.RowProperty, i + 1);
                    textBlock.SetValue(Grid.ColumnProperty, 0);
                    textBlock.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
                    textBlock.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
                    this.dataGrid.Children.Add(textBlock);
                }
                {
                    TextBox textBox = new TextBox();
                    textBox.Text = "CH" + i.ToString();
                    textBox.SetValue(Grid.RowProperty, i + 1);
                    textBox.SetValue(Grid.ColumnProperty, 1);
                    textBox.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
                    // The "_n" suffix in each control name is how the selection handlers find
                    // their controlParam row.
                    textBox.SetValue(FrameworkElement.NameProperty, "CH_" + i.ToString());
                    textBox.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
                    this.dataGrid.Children.Add(textBox);
                    addToDataGrid.Add("CH_" + i.ToString(), textBox);
                }
                {
                    ComboBox comboBox = new ComboBox();
                    // Each row combo shares valrolorSignals, so its SelectedIndex is the same as
                    // the signal's index in that collection.
                    comboBox.ItemsSource = this.valrolorSignals;
                    comboBox.Width = 200;
                    comboBox.SetValue(Grid.RowProperty, i + 1);
                    comboBox.SetValue(Grid.ColumnProperty, 2);
                    comboBox.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
                    comboBox.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
                    comboBox.SetValue(FrameworkElement.NameProperty, "powerChannel_" + i.ToString());
                    comboBox.SelectionChanged += new SelectionChangedEventHandler(PowerChannel_SelectionChanged);
                    this.dataGrid.Children.Add(comboBox);
                    this.addToDataGrid.Add("powerChannel_" + i.ToString(), comboBox);
                }

                {
                    ComboBox comboBox = new ComboBox();
                    comboBox.ItemsSource = this.valrolorSignals;
                    comboBox.Width = 298;
                    comboBox.SetValue(Grid.RowProperty, i + 1);
                    comboBox.SetValue(Grid.ColumnProperty, 3);
                    comboBox.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
                    comboBox.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
                    comboBox.SetValue(FrameworkElement.NameProperty, "displacementChannel_" + i.ToString());
                    comboBox.SelectionChanged += new SelectionChangedEventHandler(DisplacementChannel_SelectionChanged);
                    this.dataGrid.Children.Add(comboBox);
                    this.addToDataGrid.Add("displacementChannel_" + i.ToString(), comboBox);
                }
            }
        }
        private void PowerChannel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            // The row number is taken from the control name. For example, "powerChannel_3" splits
            // into "powerChannel" and "3", which selects controlParam[2]. A cleared selection
            // stores null.
            string[] strs = cmb.Name.Split('_');
            string row = strs[1];
            Algorithm.Signal item = cmb.SelectedItem as Algorithm.Signal;
            DataGridParam param = controlParam[int.Parse(row) - 1];
            param.PowerChannel = item;
        }
        private void DisplacementChannel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            // Same parsing as the power handler. For example, "displacementChannel_12" maps to
            // controlParam[11].
            string[] strs = cmb.Name.Split('_');
            string row = strs[1];
            Algorithm.Signal item = cmb.SelectedItem as Algorithm.Signal;
            DataGridParam param = controlParam[int.Parse(row) - 1];
            param.DisplacementChannel = item;
        }
        /// <summary>
        /// Copies the twelve name boxes into controlParam[0..11].ChannelName. It needs InitDataGrid
        /// to have created the boxes and Init to have created the twelve rows.
        /// </summary>
        private void GetDataParamList()
        {
            FrameworkElement element = null;
            for (int i = 0; i < 12; i++)
            {
                DataGridParam param = controlParam[i];
                addToDataGrid.TryGetValue("CH_" + (i + 1), out element);
                TextBox textbox = (TextBox)element;
                param.ChannelName = textbox.Text;
            }
        }
        /// <summary>
        /// Writes the currently selected force and displacement factors into all twelve rows. For
        /// example, choosing N gives PowerParameter 1000 in every row, and choosing m gives
        /// DisplaceParameter 0.001.
        /// </summary>
        private void UnitChange()
        {
            for (int i = 0; i < 12; i++)
            {
                DataGridParam param = controlParam[i];
                param.PowerParameter = powerParameter;
                param.DisplaceParameter = disMovementParameter;
            }
        }
        /// <summary>
        /// Gives the final sample of the most recent block of a time-series signal, and 0 for any
        /// other signal or when the block is empty.
        /// </summary>
        public void GetNowData(Algorithm.Signal signal, out float max)
        {
            if (signal.IsTimeSerial())
            {
                float sampleFreq = signal.GetSampleFreq();
                // The block length is the sample rate cut to an integer, so one second of data.
                // For example, 1000 Hz reads 1000 samples ending at the buffer's end position.
                int inc = (int)sampleFreq;
                int starPos = signal.GetBufferIntantIndex();
                long endPos = signal.GetSerialBufferEndPos();
                float[] data = null;
                float[] timer = null;
                //获取最新1s数据
                signal.ReadSerialDataFromBuffer(starPos, endPos - inc, inc, ref data, ref timer, false);
                if (data.Length!=0)
                {
                    max = data[data.Length - 1];
                    return;
                }               
            }
            max = 0;
        }
        public void Quit()
        {
            // Stops the export helper's worker thread.
            exportHelper.StopThread();
        }
        //save config
        public void SaveParam()
        {
            DemarcateSaveParam saveParam = new DemarcateSaveParam();
            //报表首页
            saveParam.savePath = this.saveWordPath.Text;
            saveParam.statTime = this.statTime.Text;
            saveParam.alternationTime = this.alternationTime.Text;
            saveParam.manipulateMan = this.manipulateMan.Text;
            saveParam.checkMan = this.checkMan.Text;

            //采集通道信息，通道数量在采样过程中不会改变
            saveParam.gatherTitleSet = this.gatherTitleSet.IsChecked.Value;
            saveParam.gatherTitle = this.gatherTitle.Text;
            saveParam.examinationName = this.examinationName.Text;
            saveParam.checkNO = this.checkNO.Text;

            //控制通道信息
            saveParam.controlTitleSet = this.controlTitleSet.IsChecked.Value;
            saveParam.gatherTitle2 = this.gatherTitle2.Text;
            saveParam.examinationName2 = this.examinationName2.Text;
            saveParam.checkNO2 = this.checkNO2.Text;

            //数据处理信息
            saveParam.examinationFreq = this.examinationFreq.Text;
            saveParam.pedigreeDegree = this.pedigreeDegree.Text;
            saveParam.circularTimes = this.circularTimes.Text;
            saveParam.sectSequenceNO=this.sectSequenceNO.Text;
            saveParam.powerUnit=this.powerUnit.Text;
            saveParam.disMovementUnit = this.disMovementUnit.Text;

            for(int i=0;i< 12;i++)
            {
                // Every row is written, so that loading puts each one back in its own grid row.
                // Channels not chosen are saved as empty text.
                DataGridRow row = new DataGridRow();
                FrameworkElement element = null;
                addToDataGrid.TryGetValue("CH_" + (i + 1), out element);
                TextBox textbox = (TextBox)element;
                row.channelName = textbox.Text;
                addToDataGrid.TryGetValue("powerChannel_" + (i + 1), out element);
                ComboBox cb = (ComboBox)element;
                row.powerChannelName = cb.Text;
                addToDataGrid.TryGetValue("displacementChannel_" + (i + 1), out element);
                ComboBox cb2 = (ComboBox)element;
                row.disPlaceChannel = cb2.Text;

                saveParam.dataRowList[i] = row;
            }

            // Any existing file is deleted before the new document is built. If NewXmlDoc fails,
            // the method returns with no settings file left, and the next load returns false.
            string pPath = GetLayOutFilePath(Utility.CfgDir);

            if (File.Exists(pPath))
            {
                File.Delete(pPath);
            }
            //写回xml文件
            XmlElement elemFile = null;
            XmlDocument document = Utility.NewXmlDoc(Xml_ExperimentParam, out elemFile);
            if (document == null || elemFile == null)
            {
                return;
            }

            SaveDemarcateObject(saveParam,elemFile);
            document.Save(pPath);
        }
        //获取文件路径
        public static string GetLayOutFilePath(string folderPath)
        {

            // The single settings file shared by save, load and the existence check in InitSource.
            return Path.Combine(folderPath, "DemarcateParameter.xml");
        }
        /// <summary>
        /// Writes each header value as an attribute on the root element, then one child element per
        /// non-null row holding its name, power channel and displacement channel text.
        /// </summary>
        private void SaveDemarcateObject(DemarcateSaveParam saveParam, XmlElement root)
        {
            {
                XmlAttribute att = root.OwnerDocument.CreateAttribute(Xml_SavePath);
                att.Value = saveParam.savePath;
                root.Attributes.Append(att);

                XmlAttribute att2 = root.OwnerDocument.CreateAttribute(Xml_statTime);
                att2.Value = saveParam.statTime;
                root.Attributes.Append(att2);

                XmlAttribute att3 = root.OwnerDocument.CreateAttribute(Xml_alternationTime);
                att3.Value = saveParam.alternationTime;
                root.Attributes.Append(att3);

                XmlAttribute att4= root.OwnerDocument.CreateAttribute(Xml_manipulateMan);
                att4.Value = saveParam.manipulateMan;
                root.Attributes.Append(att4);

                XmlAttribute att5 = root.OwnerDocument.CreateAttribute(Xml_checkMan);
                att5.Value = saveParam.checkMan;
                root.Attributes.Append(att5);

                XmlAttribute att6 = root.OwnerDocument.CreateAttribute(Xml_gatherTitleSet);
                // A checked box is stored as "0" and an unchecked box as "1"; LoadDemarcateObject
                // reads "0" back as checked.
                att6.Value = saveParam.gatherTitleSet ? "0" : "1";
                root.Attributes.Append(att6);

                XmlAttribute att7=root.OwnerDocument.CreateAttribute(Xml_gatherTitle);
                att7.Value = saveParam.gatherTitle;
                root.Attributes.Append(att7);

                XmlAttribute att8 = root.OwnerDocument.CreateAttribute(Xml_examinationName);
                att8.Value = saveParam.examinationName; 
                root.Attributes.Append(att8);

                XmlAttribute att9 = root.OwnerDocument.CreateAttribute(Xml_checkNO);
                att9.Value = saveParam.checkNO;
                root.Attributes.Append(att9);

                XmlAttribute att10= root.OwnerDocument.CreateAttribute(Xml_controlTitleSet);
                att10.Value = saveParam.controlTitleSet ? "0" : "1";
                root.Attributes.Append(att10);

                XmlAttribute att11 = root.OwnerDocument.CreateAttribute(Xml_gatherTitle2);
                att11.Value = saveParam.gatherTitle2;
                root.Attributes.Append(att11);

                XmlAttribute att12 = root.OwnerDocument.CreateAttribute(Xml_examinationName2);
                att12.Value = saveParam.examinationName2;
                root.Attributes.Append(att12);

                XmlAttribute att13 = root.OwnerDocument.CreateAttribute(Xml_checkNO2);
                att13.Value = saveParam.checkNO2;
                root.Attributes.Append(att13);

                XmlAttribute att14 = root.OwnerDocument.CreateAttribute(Xml_examinationFreq);
                att14.Value = saveParam.examinationFreq;
                root.Attributes.Append(att14);

                XmlAttribute att15 = root.OwnerDocument.CreateAttribute(Xml_pedigreeDegree);
                att15.Value = saveParam.pedigreeDegree;
                root.Attributes.Append(att15);

                XmlAttribute att16 = root.OwnerDocument.CreateAttribute(Xml_circularTimes);
                att16.Value = saveParam.circularTimes;
                root.Attributes.Append(att16);

                XmlAttribute att17 = root.OwnerDocument.CreateAttribute(Xml_sectSequenceNO);
                att17.Value =saveParam.sectSequenceNO;
                root.Attributes.Append(att17);

                XmlAttribute att18 = root.OwnerDocument.CreateAttribute(Xml_powerUnit);
                att18.Value = saveParam.powerUnit;
                root.Attributes.Append(att18);

                XmlAttribute att19 = root.OwnerDocument.CreateAttribute(Xml_disMovementUnit);
                att19.Value = saveParam.disMovementUnit;
                root.Attributes.Append(att19);

            }           

            // Rows are appended in index order, and loading relies on that order to put each
            // element back into its grid row.
            for (int i = 0; i < 12; i++)
            {
                if (saveParam.dataRowList[i]!=null)
                {
                    XmlElement sect = root.OwnerDocument.CreateElement(Xml_dataGridRow);
                    root.AppendChild(sect);                    
                    {
                        XmlAttribute att = sect.OwnerDocument.CreateAttribute(Xml_channelName);
                        att.Value = saveParam.dataRowList[i].channelName;
                        sect.Attributes.Append(att);

                        XmlAttribute att2 = sect.OwnerDocument.CreateAttribute(Xml_powerChannelName);
                        att2.Value = saveParam.dataRowList[i].powerChannelName;
                        sect.Attributes.Append(att2);

                        XmlAttribute att3 = sect.OwnerDocument.CreateAttribute(Xml_disPlaceChannel);
                        att3.Value = saveParam.dataRowList[i].disPlaceChannel;
                        sect.Attributes.Append(att3);
                    } 
                }            
                
            }

        }
        //load config
        private bool LoadDemarcateObject()
        {
            string pPath = GetLayOutFilePath(Utility.CfgDir);

            XmlDocument xmlDocument = new XmlDocument();
            try
            {
                if (File.Exists(pPath))
                {
                    XmlReaderSettings settings = new XmlReaderSettings();
                    settings.IgnoreComments = true; //忽略文档里面的注释
                    // Read errors are logged and swallowed. The document then stays empty,
                    // DocumentElement is null, and the method returns false below.
                    XmlReader reader = XmlReader.Create(pPath, settings);
                  
                  
                    settings=null;

                    xmlDocument.Load(reader);

                    reader.Close();
                    reader= null;
                }
                

            }
            catch (Exception ex)
            {
               Utility.WriteLog("NewXmlDoc " + pPath + " " + ex.Message + ex.StackTrace, Utility.LogLevel.Debug);
            }

            XmlElement root = xmlDocument.DocumentElement;

            if (xmlDocument == null || root == null || root.Attributes == null)
            {
                return false;
            }
            string value = null;
            // Each attribute is optional, and a missing attribute leaves the current value
            // untouched.
            if (root.Attributes[Xml_SavePath] !=null)
            {
                value = root.Attributes[Xml_SavePath].InnerText;
                exportParam.SavePath = value;
            }
            if (root.Attributes[Xml_statTime] != null)
            {
                value = root.Attributes[Xml_statTime].InnerText;        
                int statValue;
                int.TryParse(value, out statValue);
                // A stored zero falls back to 5. Any other integer is used as is. Non-numeric text
                // is treated as zero.
                exportParam.StatTime = statValue == 0 ? 5 : statValue;
            }
            if (root.Attributes[Xml_alternationTime] != null)
            {
                value = root.Attributes[Xml_alternationTime].InnerText;
                // A stored zero or non-numeric text falls back to 0.5 h. Otherwise the parsed
                // value is used, in hours.
                float altValue;
                float.TryParse(value, out altValue);
                exportParam.AlternationTime = altValue == 0 ? 0.5f : altValue;
            }
            if (root.Attributes[Xml_manipulateMan] != null)
            {
                value = root.Attributes[Xml_manipulateMan].InnerText;
                // The operator and checker fields are parsed as integers; non-numeric text saved
                // from those boxes is read as zero.
                int manValue;
                int.TryParse(value, out manValue);
                exportParam.ManipulateMan = manValue;
            }
            if (root.Attributes[Xml_checkMan] != null)
            {
                value = root.Attributes[Xml_checkMan].InnerText;
                int checkValue;
                int.TryParse(value, out checkValue);
                exportParam.CheckMan=checkValue;
            }

            if (root.Attributes[Xml_gatherTitleSet] != null)
            {
                value = root.Attributes[Xml_gatherTitleSet].InnerText;
                // Reads the encoding written by SaveDemarcateObject: "0" means checked, and any
                // other text means unchecked.
                this.gatherTitleSet.IsChecked =  value.Equals("0")?true:false;
            }
            if (root.Attributes[Xml_gatherTitle] != null)
            {
                value = root.Attributes[Xml_gatherTitle].InnerText;
                exportParam.GatherTitle = value;
            }
            if (root.Attributes[Xml_examinationName] != null)
            {
                value = root.Attributes[Xml_examinationName].InnerText;
                exportParam.ExaminationName = value;
            }
            if (root.Attributes[Xml_checkNO] != null)
            {
                value = root.Attributes[Xml_checkNO].InnerText;
                exportParam.CheckNO = value;
            }

            if (root.Attributes[Xml_controlTitleSet] != null)
            {
                value = root.Attributes[Xml_controlTitleSet].InnerText;
                this.controlTitleSet.IsChecked = value.Equals("0");
            }

            if (root.Attributes[Xml_gatherTitle2] != null)
            {
                value = root.Attributes[Xml_gatherTitle2].InnerText;
                exportParam.GatherTitle2 = value;
            }
            if (root.Attributes[Xml_examinationName2] != null)
            {
                value = root.Attributes[Xml_examinationName2].InnerText;
                exportParam.ExaminationName2 = value;
            }
            if (root.Attributes[Xml_checkNO2] != null)
            {
                value = root.Attributes[Xml_checkNO2].InnerText;
                exportParam.CheckNO2 = value;
            }

            if (root.Attributes[Xml_examinationFreq] != null)
            {
                value = root.Attributes[Xml_examinationFreq].InnerText;
                // The loop does not stop at a match, so if two signals share the saved name the
                // last one wins. Setting SelectedIndex also raises the combo's SelectionChanged
                // handler.
                for (int i = 0; i < valrolorSignals.Count; i++)
                {  
                    if (valrolorSignals[i].GetName().Equals(value))
                    {
                        this.examinationFreq.SelectedIndex = i;
                        exportParam.ExaminationFrequency = valrolorSignals[i];
                    }
                }              
            }
            if (root.Attributes[Xml_pedigreeDegree] != null)
            {
                value = root.Attributes[Xml_pedigreeDegree].InnerText;
                for (int i = 0; i < valrolorSignals.Count; i++)
                {
                    if (valrolorSignals[i].GetName().Equals(value))
                    {
                        this.pedigreeDegree.SelectedIndex = i;
                        exportParam.PedigreeDegree = valrolorSignals[i];
                    }
                }
            }
            if (root.Attributes[Xml_circularTimes] != null)
            {
                value = root.Attributes[Xml_circularTimes].InnerText;
                for (int i = 0; i < valrolorSignals.Count; i++)
                {
                    if (valrolorSignals[i].GetName().Equals(value))
                    {
                        this.circularTimes.SelectedIndex = i;
                        exportParam.CircularTimes = valrolorSignals[i];
                    }
                }
            }
            if (root.Attributes[Xml_sectSequenceNO] != null)
            {
                value = root.Attributes[Xml_sectSequenceNO].InnerText;
                for (int i = 0; i < valrolorSignals.Count; i++)
                {
                    if (valrolorSignals[i].GetName().Equals(value))
                    {
                        this.sectSequenceNO.SelectedIndex = i;
                        exportParam.SectSequenceNO= valrolorSignals[i];
                    }
                }
            }
            if (root.Attributes[Xml_powerUnit] != null)
            {
                value = root.Attributes[Xml_powerUnit].InnerText;
                // Setting SelectedIndex raises powerUnit_SelectionChanged, which updates the force
                // factor and, once rows exist, pushes it into every row. Unknown text leaves the
                // daN default set by Init.
                switch (value)
                {
                    case "KN":
                        this.powerUnit.SelectedIndex = 0;
                        break;
                    case "daN":
                        this.powerUnit.SelectedIndex = 1;                                   
                        break;
                    case "N":
                        this.powerUnit.SelectedIndex =2;
                        break;
                }
            }
            if (root.Attributes[Xml_disMovementUnit] != null)
            {
                value = root.Attributes[Xml_disMovementUnit].InnerText;
                // Works like the power unit: the index change updates the displacement factor
                // through its handler. Unknown text keeps the selection Init made.
                switch (value)
                {
                    case "m":
                        this.disMovementUnit.SelectedIndex = 0;
                        break;
                    case "mm":
                        this.disMovementUnit.SelectedIndex = 1;                     
                        break;
                }
            }

            XmlNodeList widgetxmlNodeList = root.SelectNodes(Xml_dataGridRow);

            // A file without row elements is still a successful load; the grid keeps its default
            // names.
            if (widgetxmlNodeList == null || widgetxmlNodeList.Count == 0)
            {
                return true;
            }
            FrameworkElement element = null;
            // Saved rows are read back in file order and fill grid rows 1, 2, 3 in turn. Every
            // grid row is written on save, so file order matches grid order.
            for (int i = 1; i <=widgetxmlNodeList.Count; i++)
            {
                XmlNode node = widgetxmlNodeList[i - 1];
                if (node != null)
                {
                    if (node.Attributes[Xml_channelName] != null)
                    {
                        value = node.Attributes[Xml_channelName].InnerText;
                        addToDataGrid.TryGetValue("CH_" + i, out element);
                        if (element !=null)
                        {
                            TextBox txt = (TextBox)element;
                            txt.Text = value;
                        }
                    }
                    if (node.Attributes[Xml_powerChannelName] != null)
                    {
                        value = node.Attributes[Xml_powerChannelName].InnerText;
                        // An empty name, saved when no channel was chosen, leaves the combo and
                        // controlParam row unchanged. The same applies to the displacement column.
                        if (!string.IsNullOrEmpty(value))
                        {
                            addToDataGrid.TryGetValue("powerChannel_" + i, out element);
                            if (element !=null)
                            {
                                ComboBox cb = (ComboBox)element;
                                // The combo index equals the position in valrolorSignals because every
                                // combo uses valrolorSignals as its ItemsSource.
                                for (int j = 0; j < valrolorSignals.Count; j++)
                                {
                                    if (value.Equals(valrolorSignals[j].GetName()))
                                    {
                                        cb.SelectedIndex = j;
                                        // Sets the row parameter directly, as well as through the
                                        // SelectionChanged handler that the index change raises.
                                        controlParam[i - 1].PowerChannel = valrolorSignals[j];
                                        break;
                                    }
                                }
                            }
                        }
                        
                    }
                    if (node.Attributes[Xml_disPlaceChannel] != null)
                    {
                        value = node.Attributes[Xml_disPlaceChannel].InnerText;
                        if (!string.IsNullOrEmpty(value))
                        {
                            addToDataGrid.TryGetValue("displacementChannel_" + i, out element);
                            if (element!=null)
                            {
                                ComboBox cb = (ComboBox)element;
                                for (int j = 0; j < valrolorSignals.Count; j++)
                                {
                                    if (value.Equals(valrolorSignals[j].GetName()))
                                    {
                                        cb.SelectedIndex = j;
                                        controlParam[i - 1].DisplacementChannel = valrolorSignals[j];
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// Accepts the typed alternation time in hours only if num × 60 ≥ 0.01. For example, 0.5
        /// gives 30 and is accepted. Zero, negative numbers and text that fails to parse (read as
        /// 0) are rejected, and the previous value stays.
        /// </summary>
        private void alternationTime_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = this.alternationTime.Text;
            float num = 0f;
            if (!string.IsNullOrEmpty(text))
            {
                #region 转换成数值

                float.TryParse(text, out num);

                #endregion
                if (num * 60 >= ( 0.01))
                {
                    exportParam.AlternationTime = num;
                }
            }
        }

        private void alternationTime_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter applies the value at once, without waiting for focus to leave the
            // box.
            if (e.Key == Key.Return)
            {
                alternationTime_LostFocus(sender, e);
            }
        }
    }
}
