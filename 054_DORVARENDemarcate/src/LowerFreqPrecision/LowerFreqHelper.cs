/*
 * Runs the lower-frequency precision calibration item. It loads a measurement template of
 * frequency ranges with their standard values, plus an extended parameter object. It lays out a
 * grid with one row per selected channel per standard and feeds these settings to an event handler
 * that does the measuring. InitializeTemplate must run before DoDemarcate. It picks a batch or
 * single handler from the current item's CanBatch flag, subscribes to that handler, reads the
 * saved template and builds the grid. ShowConfig lets the user edit and save the template in a
 * modal window, then updates the stored template name and extended parameters. The handler's
 * Demarcated events are re-raised through OnDemarcated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DH.Xml;
using DH;
using Windows = System.Windows;

namespace DORVAREN.Demarcate.LowerFreqPrecision
{
    class LowerFreqHelper : ADemarcateAgilentSourceHelper
    {
        #region 列枚举
        /// <summary>
        /// Column indices follow the order InitializeGrid adds the columns, and are used for
        /// merging cells by index.
        /// </summary>
        public const int COL_CHN_NAME = 0;
        public const int COL_INPUT_FREQ = 1;
        public const int COL_INPUT_VOLTAGE = 2;
        public const int COL_MEASURE_VALUE = 3;
       public const int COL_ATTENUATION = 4;
       public const int COL_RESULT = 5;
        #endregion

        /// <summary>
        /// Supplies the sample frequency that DoDemarcate passes to the handler.
        /// </summary>
        private LowerFreqParameterControl m_paramCtrl = new LowerFreqParameterControl();
        private LowerFreqHandler m_eventHandler;

        private string m_sTemplateName = string.Empty;
        /// <summary>
        /// Template ranges as read in InitializeTemplate. DoDemarcate and InitializeGrid flatten
        /// their Standards into one list.
        /// </summary>
        private List<MeasureRange<int, float>> m_Template;
        /// <summary>
        /// Null until InitializeTemplate or a confirmed ShowConfig assigns it.
        /// </summary>
        private LowerFreqTemplateExtendParameter _extendParameter;

        protected override ADemarcateEventHandler EventHandler
        {
            get { return m_eventHandler; }
        }

        protected override string ItemName
        {
            get { return "LowerFreqPrecision"; }
        }

        public override string TemplateName
        {
            get { return this.m_sTemplateName; }
        }

        /// <summary>
        /// Forwards the handler's completion to this helper's own subscribers.
        /// </summary>
        private void OnDecmarcated(object sender, EventArgs e)
        {
            this.OnDemarcated(e);
        }

        /// <summary>
        /// Every field used here is set by InitializeTemplate, so calling this first fails on null
        /// references.
        /// </summary>
        public override void DoDemarcate()
        {
            m_eventHandler.InputVoltage = _extendParameter.InputVoltage;
            m_eventHandler.LowerTarget = _extendParameter.LowerTarget;
            m_eventHandler.UpperTarget = _extendParameter.UpperTarget;
            m_eventHandler.ResultPrecision = _extendParameter.ResultPrecision;
            m_eventHandler.ErrorPrecision = _extendParameter.ErrorPrecision;
            m_eventHandler.DataStorageFolder = this.DataStorageFolder;

            // Standards are concatenated in range order. For example, ranges [10, 20] and [50]
            // give [10, 20, 50], the same order InitializeGrid uses for rows.
            List<float> standards = new List<float>();
            foreach (MeasureRange<int, float> mRange in m_Template)
            {
                standards.AddRange(mRange.Standards);
            }
            m_eventHandler.Template = standards;
            m_eventHandler.SampleFrequence  = this.m_paramCtrl.Parameter.SampleFrequency;

            base.DoDemarcate();
        }

        public override bool ShowConfig()
        {
            // If the base configuration step is declined, the template window is never shown.
            if (!base.ShowConfig())
            {
                return false;
            }

            int machineID;
            int insrumentID;
            // Only the machine ID is used below, to pick the template that is read and saved.
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out machineID, out insrumentID);

            LowerFreqTemplateWnd templateWnd = new LowerFreqTemplateWnd();
            templateWnd.WindowStartupLocation = Windows.WindowStartupLocation.CenterOwner; 
            DecmarcateTemplateHelper<int, float> templateHelper = new DecmarcateTemplateHelper<int, float>();
            // The converters parse the template text: range scopes as int, standards as float.
            templateHelper.ScopeConverter = new Converter<string, int>(Convert.ToInt32);
            templateHelper.StandardConverter = new Converter<string, float>(Convert.ToSingle);
            bool hadNegativeHalf = false;
            string templateName = string.Empty;
            ExtendTemplateParameter extendParam;
            // ReadTemplate fills templateName through its ref argument; it stays empty when no
            // saved name exists.
            templateWnd.MeasureRanges = templateHelper.ReadTemplate(machineID, ItemName, ref templateName, ref hadNegativeHalf, out extendParam);
            templateWnd.TemplateName = m_sTemplateName = templateName;
            // With no saved name, the window proposes the current item's description, or an empty
            // name if there is no current item.
            if (templateWnd.TemplateName.Length < 1)
            {
                templateWnd.TemplateName = CurrentItem == null ? string.Empty : CurrentItem.Description;
            }

            LowerFreqTemplateExtendParameter param = extendParam as LowerFreqTemplateExtendParameter;
            if (param != null)
            {
                templateWnd.InputVoltage = param.InputVoltage;
                templateWnd.LowerTarget = param.LowerTarget;
                templateWnd.UpperTarget = param.UpperTarget;
            }
            else
            {
                // Values shown when no saved extended parameter of this type exists.
                templateWnd.InputVoltage = 6500;
                templateWnd.LowerTarget = -4f;
                templateWnd.UpperTarget = -2f;
            }

            templateWnd.Owner = Windows.Application.Current.MainWindow;

            // ShowDialog returns a nullable bool; null and false are both treated as a cancel,
            // leaving the stored template name and parameters untouched.
            bool? result = templateWnd.ShowDialog();
            if (result != null && result.Value)
            {
                // A new parameter object is built from the window rather than editing the old one.
                // Fields not copied here keep the class's own initial values.
                param = new LowerFreqTemplateExtendParameter();
                param.InputVoltage = templateWnd.InputVoltage;
                param.LowerTarget = templateWnd.LowerTarget;
                param.UpperTarget = templateWnd.UpperTarget;
                param.Delay = templateWnd.Delay;

                param.Average = templateWnd.AverageCount;
                
                // The edited ranges and parameters are saved under the window's template name for
                // this machine and item.
                templateHelper.SaveTemplate(machineID, ItemName, templateWnd.TemplateName, false, templateWnd.MeasureRanges, param);

                m_sTemplateName = templateWnd.TemplateName;
                _extendParameter = param;
            }

            // Returns true only when the dialog was confirmed.
            return result != null && result.Value;
        }

        public override void InitializeTemplate()
        {
            int machineID;
            int insrumentID;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out machineID, out insrumentID);

            // Unsubscribing the previous handler stops it from raising completion through this
            // helper after it has been replaced.
            if(m_eventHandler != null)
            {
                m_eventHandler.Demarcated -= OnDecmarcated;
            }

            // CurrentItem must be set before this call, since CanBatch and, later, Delay and
            // AverageBatch are read from it.
            if (this.CurrentItem.CanBatch)
            {
                m_eventHandler = new LowerFreqEventBatchHandler();
            }
            else
            {
                m_eventHandler = new LowerFreqEventSingleHandler();
            }

            // The new handler is subscribed before base.InitializeTemplate runs, and the
            // EventHandler property already returns it.
            m_eventHandler.Demarcated += OnDecmarcated;
            base.InitializeTemplate();

            DecmarcateTemplateHelper<int, float> templateHelper = new DecmarcateTemplateHelper<int, float>();
            templateHelper.StandardConverter = new Converter<string, float>(Convert.ToSingle);
            templateHelper.ScopeConverter = new Converter<string, int>(Convert.ToInt32);
            bool hadNegativeHalf = false;
            ExtendTemplateParameter extendParam;
            // m_sTemplateName is passed by ref, so the stored name is overwritten by what the
            // saved template holds.
            this.m_Template = templateHelper.ReadTemplate(machineID, ItemName, ref m_sTemplateName, ref hadNegativeHalf, out extendParam);
            this._extendParameter = extendParam as LowerFreqTemplateExtendParameter;
            // Without a saved extended parameter, a new one is created. Its delay and average come
            // from the current item, not from the template.
            if (this._extendParameter == null)
            {
                this._extendParameter = new LowerFreqTemplateExtendParameter();
                //---使用系统默认值
                this._extendParameter.Delay = this.CurrentItem.Delay;
                this._extendParameter.Average = this.CurrentItem.AverageBatch;
            }

            // These values are also copied in DoDemarcate, so the handler is ready both after
            // initialization and after a later ShowConfig.
            m_eventHandler.CurrentDemarcateItem = CurrentItem;
            m_eventHandler.DataGrid = DataGrid;
            m_eventHandler.Precision = Precision;
            m_eventHandler.InputVoltage = _extendParameter.InputVoltage;
            m_eventHandler.LowerTarget = _extendParameter.LowerTarget;
            m_eventHandler.UpperTarget = _extendParameter.UpperTarget;
            m_eventHandler.ResultPrecision = _extendParameter.ResultPrecision;
            m_eventHandler.ErrorPrecision = _extendParameter.ErrorPrecision;

            InitializeGrid();
        }

        /// <summary>
        /// Rebuilds the grid from scratch each time. Rows, span records and columns are all cleared
        /// before the six columns are added.
        /// </summary>
        private void InitializeGrid()
        {
            this.DataGrid.Rows.Clear();
            this.DataGrid.DictorySpanRows.Clear();
            this.DataGrid.Columns.Clear();
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColChnName", ObdeVio.MultiLanguage.GetText(35450)));//通道名
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColInputFreq", ObdeVio.MultiLanguage.GetText(35452)));//输入频率
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColInputVoltage", ObdeVio.MultiLanguage.GetText(35517)));//输入电压
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColOutputVoltage", ObdeVio.MultiLanguage.GetText(35518)));
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColAttenuation", ObdeVio.MultiLanguage.GetText(35456)));//衰减
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColResult2", ObdeVio.MultiLanguage.GetText(35457)));//结果

            // ColChnName and ColInputVoltage are registered by name for merging; the actual row
            // spans are added below.
            this.DataGrid.AddMergeColumnName("ColChnName");
            this.DataGrid.AddMergeColumnName("ColInputVoltage");
            // Auto width is applied from the input-voltage column through the last one, that is
            // columns 2 to 5.
            for (int i = COL_INPUT_VOLTAGE; i < this.DataGrid.Columns.Count; i++)
            {
                this.DataGrid.AddAutoWidthColumn(i);
            }
            
            // With no template, or an empty one, no rows are added; only the column-wide merge and
            // resize below run.
            if (this.m_Template != null && m_Template.Count > 0)
            {
                List<Channel.HardChannel> allChannels = DemarcateEnv.Instance.UsefullChannels();
                foreach (Channel.Channel_Key key in SelectedChannel)
                {
                    // The default label is "CH" plus the channel ID. It is replaced by the
                    // signal's name when a usable hardware channel matches on machine ID and
                    // machine channel ID; if several match, the last one wins.
                    string name = string.Format("CH{0}", key.m_nChannelID);
                    foreach (Channel.HardChannel hardChannel in allChannels)
                    {
                        if (key.m_nMachineID == hardChannel.m_nMachineID && key.m_nMacChnID == hardChannel.m_nMacChnID)
                        {
                            Algorithm.Signal signal = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(hardChannel);
                            name = signal.GetName();
                        }
                    }
                    // Marks where this channel's rows begin, so the channel-name cell can be
                    // merged over all of its rows.
                    int firstRowIndexForAll = this.DataGrid.Rows.Count;
                                        foreach(MeasureRange<int, float> mRange in m_Template)
                    {
                        int firstRowIndexForRange = this.DataGrid.Rows.Count;
                        foreach (float val in mRange.Standards)
                        {
                            float old = val;
                            string str = old.ToString();

                            // Each row gets the channel name, the standard as text and the
                            // template input voltage; the measured, attenuation and result cells
                            // stay empty.
                            this.DataGrid.Rows.Add(name, str,this._extendParameter.InputVoltage);
                            // The channel key in Tag is how rows are matched back to channels
                            // later.
                            this.DataGrid.Rows[DataGrid.Rows.Count - 1].Tag = key;
                        }
                        // Merges the frequency cells over this range's rows. For example, a range
                        // with three standards starting at row 4 merges rows 4 to 6.
                        this.DataGrid.AddMergeColumn(COL_INPUT_FREQ, firstRowIndexForRange, this.DataGrid.Rows.Count - 1);
                    }
                    this.DataGrid.AddMergeColumn(COL_CHN_NAME, firstRowIndexForAll, this.DataGrid.Rows.Count - 1);
                }
            }
            // Every row carries the same input voltage, so that column is merged over the whole
            // grid.
            this.DataGrid.AddMergeColumn(COL_INPUT_VOLTAGE, 0, DataGrid.Rows.Count);
            this.DataGrid.ResizeColumn();
        }

        public override ADemarcateParameterControl ParameterControl
        {
            get { return m_paramCtrl; }
        }
    }
}
