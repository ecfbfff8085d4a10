/*
 * Runs a filter calibration in which an Agilent signal source feeds a fixed input voltage at a
 * series of frequencies and a multimeter measures the output. InitializeTemplate must run first:
 * it loads the saved template, chooses a batch or single event handler and builds the result grid.
 * ShowConfig lets the user edit and save the template, then pushes the input voltage and
 * precisions to the handler. DoDemarcate flattens the template into the handler and starts the
 * run. When the parameter control reports a new sample rate, the grid is rebuilt with recomputed
 * output frequencies; m_inputVoltage, m_selectedFrequence and m_Template are shared by all these
 * paths.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using ObdeVio;
using DORVAREN.Demarcate.StrainNonlinear;

namespace DORVAREN.Demarcate.AntiFilter
{
    class AntiFilterHelper : ADemarcateAgilentSourceHelper
    {
        #region 表格列定义
        /// <summary>
        /// Column indices follow the order in which InitializeGrid adds the columns, so reordering
        /// those adds means updating these constants; COL_PRECISION is used to write the reference
        /// text into each row.
        /// </summary>
        public const int COL_CHN_NAME = 0;
        /// <summary>
        /// 采样频率（Hz）
        /// </summary>
        public const int COL_SAMPLE_FREQ = 1;
        /// <summary>
        /// 输入频率（Hz）
        /// </summary>
        public const int COL_INPUT_FREQ = 2;
        /// <summary>
        /// 输入电压（μV）
        /// </summary>
        public const int COL_INPUT_VOLTAGE = 3;
        /// <summary>
        /// 输入电压测量值（μV）
        /// </summary>
        public const int COL_INPUT_VOLTAGE_ACTUAL = 4;
        /// <summary>
        /// 输出电压（μV）
        /// </summary>
        public const int COL_MEASURE_VALUE = 5;
        /// <summary>
        /// 衰减比（dB）
        /// </summary>
        public const int COL_ATTENUATION = 6;
        /// <summary>
        /// 定标结果
        /// </summary>
        public const int COL_RESULT = 7;
        /// <summary>
        /// 参考依据
        /// </summary>
        public const int COL_PRECISION = 8;
        #endregion

        #region Fields
        /// <summary>
        /// Created and subscribed only in InitializeTemplate and null until then, so DoDemarcate
        /// and ShowConfig need InitializeTemplate to have run first.
        /// </summary>
        AntiFilterEventHandler m_eventHandler = null;

        /// <summary>
        /// Created once per helper; its sample-rate event is subscribed in the constructor and
        /// stays attached for the helper's lifetime.
        /// </summary>
        AntiFilterParameterControl m_paramCtrl = new AntiFilterParameterControl();

        /// <summary>
        /// 第一个记录窗口的模板
        /// </summary>
        List<MeasureRange<int, AntiFilterRangeValue>> m_Template = null;

        /// <summary>
        /// 输入电压
        /// </summary>
        int m_inputVoltage = 6500;

        /// <summary>
        /// 当前选中的采样率 
        /// </summary>
        float m_selectedFrequence = 1000;

        /// <summary>
        /// Filled by reference from ReadTemplate in InitializeTemplate and ShowConfig, and replaced
        /// by the dialog's name after a confirmed ShowConfig.
        /// </summary>
        string m_sTemplateName = string.Empty;
        #endregion

        #region ctor
        public AntiFilterHelper()
        {
            // Choosing another sample rate changes every computed output frequency, so the handler
            // rebuilds the whole grid.
            m_paramCtrl.SampleFrequenceChanged += 
                new EventHandler<SelectedSampleFrequenceChangedEventArgs>(OnSampleFrequenceChanged);
        }
        #endregion

        #region Event handlers
        void OnDemarcated(object sender, EventArgs e)
        {
            // Passes the handler's completion on through the base class's OnDemarcated(EventArgs),
            // so listeners of this helper are told when a run finishes.
            OnDemarcated(e);
        }
        #endregion 

        #region IDemarcateHelper Members

        /// <summary>
        /// 开始标定
        /// </summary>
        public override void DoDemarcate()
        {
            SignalSourceType sstType = SignalSourceHelper.GetSignalSourceType();
            bool bMultimeterUsed = SignalSourceHelper.IsMultimeterUsed();
            // Both the Agilent source and the multimeter are required; if either is missing, the
            // user is told and nothing is handed to the handler or started.
            if (sstType != SignalSourceType.Agilent || !bMultimeterUsed)
            {
                MessageBox.Show(MultiLanguage.GetText(35449),//"需要安捷伦信号源输电压信号并同时使用数字表测量输出电压值才能进行标定",
                    MultiLanguage.GetText(35348),//"提示", 
                    MessageBoxButton.OK, 
                    MessageBoxImage.Information);
                return;
            }

            m_eventHandler.InputVoltage = m_inputVoltage;
            List<AntiFilterRangeValue> template = new List<AntiFilterRangeValue>();
            // Flattens the standards of every range into one list, keeping range order and then
            // standard order. The range keys are dropped, so the handler sees only the frequency
            // points; m_Template must already have been loaded by InitializeTemplate.
            foreach (MeasureRange<int, AntiFilterRangeValue> mr in m_Template)
            {
                template.AddRange(mr.Standards);
            }
            m_eventHandler.Template = template;
            m_eventHandler.DataStorageFolder = DataStorageFolder;
            m_eventHandler.SampleFrequency = m_selectedFrequence;

            // The base run starts only after the handler has its voltage, template, folder and
            // sample rate.
            base.DoDemarcate();
        }

        protected override ADemarcateEventHandler EventHandler
        {
            get { return m_eventHandler; }
        }

        protected override string ItemName
        {
            get { return "AntiConfusionFilter"; }
        }


        public override string TemplateName
        {
            get { return m_sTemplateName; }
        }

        public override bool ShowConfig()
        {
            // If the base configuration is cancelled or fails, the template dialog is not shown.
            if (false == base.ShowConfig())
            {
                return false;
            }

            int ver, nType;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out ver, out nType);
            AntiFilterTemplateWnd twd = new AntiFilterTemplateWnd();
            twd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            DecmarcateTemplateHelper<int, AntiFilterRangeValue> gh = new DecmarcateTemplateHelper<int, AntiFilterRangeValue>();
            gh.ScopeConverter = new Converter<string, int>(Convert.ToInt32);
            gh.StandardConverter = new Converter<string, AntiFilterRangeValue>(AntiFilterRangeValueConverter.ToAntiFilterRange);
            string templateName = string.Empty;
            ExtendTemplateParameter tep;
            bool showStat = false;
            // ReadTemplate returns the ranges and fills the template name and the statistics flag
            // by reference; tep carries the extra parameters if any were saved.
            twd.MeasureRanges = gh.ReadTemplate(ver, ItemName, ref templateName, ref showStat, out tep);
            twd.TemplateName = m_sTemplateName = templateName;
            // An empty saved name falls back to the calibration item's description.
            if (twd.TemplateName.Length < 1)
            {
                twd.TemplateName = CurrentItem.Description;
            }
       
            // Without an extension parameter of this type, only the input voltage gets a default
            // of 6500 μV; precision, averaging and delay keep the window's own defaults.
            AntiFilterTemplateExtendParameter et = tep as AntiFilterTemplateExtendParameter;
            if (et != null)
            {
                twd.InputVoltage = et.InputVoltage;
                twd.ResultPrecision = et.ResultPrecision;
                twd.ErrorPrecision = et.ErrorPrecision;
                twd.AverageCount = et.AverageCount;
                twd.Delay = et.Delay;
            }
            else
            {
                twd.InputVoltage = 6500;
            }
            twd.Owner = Application.Current.MainWindow;
            bool? result = twd.ShowDialog();
            
            // Only an OK result saves. A fresh extension parameter is built from the dialog values
            // and written with the showStat value read earlier, then the item's averaging and
            // delay and the handler's voltage and precisions are updated.
            if (result != null && result == true)
            {
                et = new AntiFilterTemplateExtendParameter();
                et.InputVoltage = twd.InputVoltage;
                et.ErrorPrecision = twd.ErrorPrecision;
                et.ResultPrecision = twd.ResultPrecision;
                et.Delay = twd.Delay;
                et.AverageCount = twd.AverageCount;
                gh.SaveTemplate(ver, ItemName, twd.TemplateName, showStat, twd.MeasureRanges, et);
                m_sTemplateName = twd.TemplateName;
                CurrentItem.AverageBatch = et.AverageCount;
                CurrentItem.Delay = et.Delay;
                // m_inputVoltage is updated too, because InitializeGrid reads it for the input
                // voltage column the next time the grid is built.
                m_eventHandler.InputVoltage = m_inputVoltage = et.InputVoltage;
                m_eventHandler.ResultPrecision = et.ResultPrecision;
                m_eventHandler.ErrorPrecision = et.ErrorPrecision;
            }
           

            // A null dialog result counts as cancelled.
            return result == null? false: (bool)result;
        }

        #region Event handlers
        private void OnSampleFrequenceChanged(object sender, SelectedSampleFrequenceChangedEventArgs e)
        {
            // The new rate must be stored before the rebuild, because InitializeGrid reads
            // m_selectedFrequence for both the sample-rate and output-frequency columns.
            m_selectedFrequence = e.SampleFrequence;
            InitializeGrid();
        }
        #endregion
        #endregion

        #region IDemarcateHelper Members

        /// <summary>
        /// 初始化模板
        /// </summary>
        public override void InitializeTemplate()
        {
         
            int ver, nType;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out ver, out nType);
            // Detaching the old handler keeps a replaced handler from still raising this helper's
            // Demarcated after re-initialisation.
            if (m_eventHandler != null)
            {
                m_eventHandler.Demarcated -= OnDemarcated;
            }
            // The item's CanBatch flag decides between the batch and single handler types.
            if (CurrentItem.CanBatch)
            {
                m_eventHandler = new AntiFilterEventBatchHandler();
            }
            else
            {
                m_eventHandler = new AntiFilterEventSingleHandler();
            }
            m_eventHandler.Demarcated += OnDemarcated;
            // The base initialisation runs once the new handler is in place and subscribed.
            base.InitializeTemplate();

            DecmarcateTemplateHelper<int, AntiFilterRangeValue> gh = new DecmarcateTemplateHelper<int, AntiFilterRangeValue>();
            gh.StandardConverter = new Converter<string, AntiFilterRangeValue>(AntiFilterRangeValueConverter.ToAntiFilterRange);
            gh.ScopeConverter = new Converter<string, int>(Convert.ToInt32);
            bool showStat = false;
            ExtendTemplateParameter tep;
            // Reading by reference overwrites m_sTemplateName with the stored template name.
            m_Template = gh.ReadTemplate(ver, ItemName, ref m_sTemplateName, ref showStat, out tep);
            AntiFilterTemplateExtendParameter et = tep as AntiFilterTemplateExtendParameter;
            if (et != null)
            {
                CurrentItem.AverageBatch = et.AverageCount;
                CurrentItem.Delay = et.Delay;
                m_eventHandler.InputVoltage = m_inputVoltage = et.InputVoltage;
                m_eventHandler.ResultPrecision = et.ResultPrecision;
                m_eventHandler.ErrorPrecision = et.ErrorPrecision;
            }
            else
            {
                // With no saved extension parameter, 6500 μV is used, the same as the field's
                // initial value.
                m_eventHandler.InputVoltage = m_inputVoltage = 6500;
            }
            m_eventHandler.StrainSourceMeasureType = StrainSourceMeasureType.Voltage;
            m_eventHandler.CurrentDemarcateItem = CurrentItem;
            m_eventHandler.DataGrid = DataGrid;
            m_eventHandler.Precision = Precision;
            // The grid is built last, after m_Template and m_inputVoltage are set, because it
            // reads both.
            InitializeGrid();
        }

        private void InitializeGrid()
        {
            // Rows, span records and columns are all cleared first; otherwise each rebuild, such
            // as one after a sample-rate change, would stack on the old layout.
            DataGrid.Rows.Clear();
            DataGrid.DictorySpanRows.Clear();
            DataGrid.Columns.Clear();

            //"通道名称"
            DataGrid.Columns.Add(CreateTextBoxColumn("ColChnName", MultiLanguage.GetText(35450)));
            //"采样频率（Hz）"
            DataGrid.Columns.Add(CreateTextBoxColumn("ColSamFreq", MultiLanguage.GetText(35451)));
            //"输出频率（Hz）"
            DataGrid.Columns.Add(CreateTextBoxColumn("ColInputFreq", MultiLanguage.GetText(35452)));
            //"输入电压(μV)"
            DataGrid.Columns.Add(CreateTextBoxColumn("ColInputVoltage", MultiLanguage.GetText(35453)));
            //"输入电压测量值(μV)"
            DataGrid.Columns.Add(CreateTextBoxColumn("ColInputVoltageActual", MultiLanguage.GetText(35454)));
            // The measured input voltage column is shown only with the same
            // multimeter-plus-Agilent setup that DoDemarcate requires.
            DataGrid.Columns[DataGrid.Columns.Count - 1].Visible = SignalSourceHelper.IsMultimeterUsed() && SignalSourceHelper.GetSignalSourceType() == SignalSourceType.Agilent;
            //"输出电压(μV)"
            DataGrid.Columns.Add(CreateTextBoxColumn("ColOutputVoltage", MultiLanguage.GetText(35455)));
            //"衰减比(dB)"
            DataGrid.Columns.Add(CreateTextBoxColumn("ColAttenuation", MultiLanguage.GetText(35456)));
            //"结果合格"
            DataGrid.Columns.Add(CreateTextBoxColumn("ColResult2", MultiLanguage.GetText(35457)));
            //"参考依据"
            DataGrid.Columns.Add(CreateTextBoxColumn("ColGuide", MultiLanguage.GetText(35458)));
            //前2列合并
            DataGrid.AddMergeColumnName("ColChnName");
            DataGrid.AddMergeColumnName("ColSamFreq");
            //输入电压列合并
            DataGrid.AddMergeColumnName("ColInputVoltage");

            //从第3列起自动增宽
            for (int i = 2; i < DataGrid.Columns.Count; i++)
            {
                // Columns from index 2 onward widen automatically; the channel name and
                // sample-rate columns keep their width.
                DataGrid.AddAutoWidthColumn(i);
            }

            // With no template, only the headers and the input voltage merge are set up.
            if (m_Template != null && m_Template.Count > 0)
            {
                List<Channel.HardChannel> hcs = DemarcateEnv.Instance.UsefullChannels();
                
                foreach (Channel.Channel_Key key in SelectedChannel)
                {
                    // The default label is "CH" plus the channel ID. It is replaced by the online
                    // signal's name for a usable hardware channel with the same machine and
                    // machine-channel IDs, and the last match wins.
                    string chnName = string.Format("CH{0}", key.m_nChannelID);
                    foreach (Channel.HardChannel hc in hcs)
                    {
                        if (key.m_nMachineID == hc.m_nMachineID
                            && key.m_nMacChnID == hc.m_nMacChnID)
                        {
                            Algorithm.Signal sig = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(hc);
                            chnName = sig.GetName();
                        }
                    }
                    // Records the channel's first row so the channel-name column can be merged
                    // over its block afterwards.
                    int startRow = DataGrid.Rows.Count;
                    string freq = DemarcateEnv.Instance.ToFrequenceString(m_selectedFrequence);
                    foreach (MeasureRange<int, AntiFilterRangeValue> mr in m_Template)
                    {
                        foreach (AntiFilterRangeValue rv in mr.Standards)
                        {
                            string outFreq = string.Empty;
                            if (rv.RangeType == RangeValueType.UserDefine)
                            {
                                // User-defined range values are frequencies in Hz; 1500 is shown as
                                // "1.5K" and 800 as "800".
                                if (rv.InputValue < 1000f)
                                {
                                    outFreq = rv.InputValue.ToString();
                                }
                                else
                                {
                                    outFreq = string.Format("{0}K", rv.InputValue / 1000f);
                                }
                            }
                            else
                            {
                                // Non-user-defined values are powers of two applied to the sample
                                // rate: output = rate × 2^InputValue / 2.56. For example, at 1000
                                // Hz an InputValue of -1 gives 500 / 2.56 = "195.312500".
                                outFreq = string.Format("{0:F6}", m_selectedFrequence * Math.Pow(2, rv.InputValue) / 2.56f);
                            }
                            // Only the first four cells are filled here; the reference cell is set
                            // just below, and the other cells start empty.
                            DataGrid.Rows.Add(new object[] {
                            chnName,
                            freq,
                            outFreq,
                            m_inputVoltage});
                            string strID;
                            // Builds the reference text from the precision bounds. A lower bound
                            // at float.MinValue gives "≤upper" and an upper bound at
                            // float.MaxValue gives "≥lower". Bounds of equal size, such as -0.5
                            // and 0.5, give "0.5"; otherwise the text is an interval, such as
                            // "[-1,3]".
                            if (Math.Abs(rv.LowerPrecision - float.MinValue) <= 0.00001)
                            {
                                strID = string.Format("≤{0}", rv.UpperPrecision);
                            }
                            else if (Math.Abs(rv.UpperPrecision - float.MaxValue) <= 0.00001)
                            {
                                strID = string.Format("≥{0}", rv.LowerPrecision);
                            }
                            else if (Math.Abs(Math.Abs(rv.LowerPrecision) - Math.Abs(rv.UpperPrecision)) <= 0.00001)
                            {
                                strID = rv.UpperPrecision.ToString();
                            }
                            else
                            {
                                strID = string.Format("[{0},{1}]",
                                    rv.LowerPrecision,
                                    rv.UpperPrecision);
                            }
                            DataGrid.Rows[DataGrid.Rows.Count - 1].Cells[COL_PRECISION].Value = strID;
                            // The row's Tag holds the channel key, so each row can be traced back
                            // to its channel.
                            DataGrid.Rows[DataGrid.Rows.Count - 1].Tag = key;
                        }
                    }
                    // Merges the channel name over this channel's rows, from startRow to the last
                    // row added.
                    DataGrid.AddMergeColumn(0, startRow, DataGrid.Rows.Count - 1);
                    // Re-registered after each channel from row 0, so the sample-rate merge ends
                    // up covering every channel's rows, since all rows share one rate.
                    DataGrid.AddMergeColumn(1, 0, DataGrid.Rows.Count);
                }
            }
            // The input voltage is the same on every row, so its column is merged over the whole
            // grid.
            DataGrid.AddMergeColumn(3, 0, DataGrid.Rows.Count);
            DataGrid.ResizeColumn();
        }



        public override ADemarcateParameterControl ParameterControl
        {
            get { return m_paramCtrl; }

        }

        #endregion
    }
}
