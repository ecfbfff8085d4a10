/*
 * Drives an upper-frequency precision calibration item. A template of frequency groups and
 * extended parameters is read and turned into a grid with one row per channel per input frequency,
 * and the measurement is handed to an event handler. InitializeTemplate must run before
 * DoDemarcate or ShowConfig's save path, because it creates the handler (batch or single, chosen
 * by CurrentItem.CanBatch), loads m_Template and builds the grid. ShowConfig lets the user edit
 * and save the template in a WPF dialog. The sample frequency picked in the parameter control is
 * cached through its change event and passed to the handler when demarcation starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Channel;
using System.Windows;
using Algorithm;
using DORVAREN.Demarcate;

namespace DORVAREN.Demarcate.UpperFreq
{
    class UpperFrequenceHelper : ADemarcateHelper
    {
        /// <summary>
        /// Statistic labels, read once from the multi-language table when the type initializes. The
        /// item labels fill the upper-frequency column of the six statistic rows per channel, and
        /// the max/min labels fill the input-frequency column.
        /// </summary>
        public static string STAT_ITEM_SMOOTH = ObdeVio.MultiLanguage.GetText(35609);
        public static string STAT_ITEM_CLOSE = ObdeVio.MultiLanguage.GetText(35709);
        public static string STAT_ITEM_BLOCK = ObdeVio.MultiLanguage.GetText(35392);
        public static string STAT_TYPE_MAX = ObdeVio.MultiLanguage.GetText(35651);
        public static string STAT_TYPE_MIN = ObdeVio.MultiLanguage.GetText(35713);

        /// <summary>
        /// These indices must match the order in which InitializeGrid adds columns, since the merge
        /// ranges are addressed by index.
        /// </summary>
        public const int COL_CHN_NAME = 0; // item + table column index;
        public const int COL_UPPER_FREQ = 1;
        public const int COL_INPUT_FREQ = 2;
        public const int COL_INPUT_VOLTAGE = 3;
        public const int COL_MEASURE_VALUE = 4;
        public const int COL_ATTENUATION = 5;
        public const int COL_RESULT = 6;


        /// <summary>
        /// Null until InitializeTemplate creates it, and replaced on each call to that method.
        /// </summary>
        private UpperFrequenceEventHandler m_eventHandler = null;
        /// <summary>
        /// Each entry is one frequency group: Scope is the text shown in the upper-frequency
        /// column, and Standards are the integer input frequencies, one grid row each.
        /// </summary>
        private List<MeasureRange<string, int>> m_Template = null; 
        private string m_sTemplateName = string.Empty;
        private UpperFreqTemplateExtendParameter m_extendParameter = null;
        /// <summary>
        /// Stays at 1000 until the parameter control raises SampleFrequenceChanged.
        /// </summary>
        private float m_selectedFrequence = 1000.0f;
        private UpperFrequenceParameterControl m_paramCtrl = new UpperFrequenceParameterControl();
        /// <summary>
        /// The subscription is made once, which is enough because m_paramCtrl is created with the
        /// field and never replaced.
        /// </summary>
        public UpperFrequenceHelper():base()
	    {
            m_paramCtrl.SampleFrequenceChanged += new EventHandler<StrainNonlinear.SelectedSampleFrequenceChangedEventArgs>(OnSampleFrequenceChanged);
	    }

        private void OnSampleFrequenceChanged(object sender, StrainNonlinear.SelectedSampleFrequenceChangedEventArgs e)
        {
            m_selectedFrequence = e.SampleFrequence;
        }

        /// <summary>
        /// Relays the handler's Demarcated event to the base OnDemarcated, so listeners on this
        /// helper see the completion.
        /// </summary>
        private void OnDecmarcated(object sender, EventArgs e)
        {
            OnDemarcated(e);
        }

        protected override String ItemName 
		{ 
			// Key passed to ReadTemplate and SaveTemplate to select this item's stored template.
			get {return "UpperFreqPrecision"; }
		}

		public override String TemplateName
		{
            get { return this.m_sTemplateName;  }
		}

        protected override ADemarcateEventHandler EventHandler
        {
            get { return this.m_eventHandler; }
        }

        public override void InitializeTemplate()
        {
            // Only the hardware type is used afterwards, to pick the template; nMachineID is not
            // read.
            int nHardwareType = 0, nMachineID = 0;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out nHardwareType, out nMachineID);

            // Unhooks the previous handler first, so a discarded handler can no longer raise this
            // helper's Demarcated.
            if (this.m_eventHandler != null)
            {
                this.m_eventHandler.Demarcated -= OnDecmarcated;
            }
            
            if (this.CurrentItem.CanBatch)
            {
                this.m_eventHandler = new UpperFrequenceEventBatchHandler();
            }
            else
            {
                this.m_eventHandler = new UpperFrequenceEventSingleHandler();
            }

            m_eventHandler.Demarcated += OnDecmarcated;
            // Runs after the new handler is assigned, so the EventHandler property already returns
            // it.
            base.InitializeTemplate();

            DecmarcateTemplateHelper<string, int> reader = new DecmarcateTemplateHelper<string, int>();
            // Standards are stored as text and turned into int frequencies with Convert.ToInt32,
            // so a non-numeric entry would raise FormatException.
            reader.StandardConverter = new Converter<string, int>(Convert.ToInt32);
            reader.ScopeConverter = new Converter<string, string>(Convert.ToString);
            bool showStat = false;
            ExtendTemplateParameter extendParam = null;
            // m_sTemplateName is passed by ref and so receives the name of the loaded template.
            m_Template = reader.ReadTemplate(nHardwareType, ItemName, ref m_sTemplateName, ref showStat, out extendParam);
            // The as-cast gives null when the extended parameter is missing or of another type;
            // Delay and AverageBatch then keep their current values, and the grid falls back to an
            // input voltage of 50.
            m_extendParameter = extendParam as UpperFreqTemplateExtendParameter;
            if (m_extendParameter != null)
            {
                CurrentItem.Delay = m_extendParameter.Delay;
                CurrentItem.AverageBatch = m_extendParameter.AverageCount;
            }
            m_eventHandler.CurrentDemarcateItem = CurrentItem;
            m_eventHandler.DataGrid = this.DataGrid;
            m_eventHandler.Precision = this.Precision;
            m_eventHandler.ExtendParameter = m_extendParameter;
            m_eventHandler.ShowStat = showStat;
            m_eventHandler.StrainSourceMeasureType = StrainSourceMeasureType.Voltage;

            InitializeGrid(showStat);
        }

        /// <summary>
        /// Rebuilds the grid from nothing. For each selected channel it adds one row per standard
        /// frequency in every group, plus six statistic rows when showStat is true. Example: groups
        /// of 3 and 2 frequencies with showStat true give 5 + 6 = 11 rows per channel.
        /// </summary>
        private void InitializeGrid(bool showStat)
        {
            this.DataGrid.Rows.Clear();
            this.DataGrid.DictorySpanRows.Clear();
            this.DataGrid.Columns.Clear();
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColChnName", ObdeVio.MultiLanguage.GetText(35450)));
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColUpperFreq", ObdeVio.MultiLanguage.GetText(35503)));
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColInputFreq", ObdeVio.MultiLanguage.GetText(35452)));
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColInputVoltage", ObdeVio.MultiLanguage.GetText(35453)));
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColOutputVoltage", ObdeVio.MultiLanguage.GetText(35455))); 
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColAttenuation", ObdeVio.MultiLanguage.GetText(35456)));
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColResult2", ObdeVio.MultiLanguage.GetText(35457)));

            this.DataGrid.AddMergeColumnName("ColChnName");
            this.DataGrid.AddMergeColumnName("ColUpperFreq");
            this.DataGrid.AddMergeColumnName("ColInputVoltage");
            // Auto width starts at column 2, so the channel-name and upper-frequency columns are
            // left out.
            for (int i = 2; i < this.DataGrid.Columns.Count; i++)
            {
                this.DataGrid.AddAutoWidthColumn(i);
            }

            // With no template or an empty one, only the column headers remain.
            if (this.m_Template != null && this.m_Template.Count > 0)
            {
                List<HardChannel> lsts = DemarcateEnv.Instance.UsefullChannels();
                foreach (Channel_Key chnKey in this.SelectedChannel)
                {
                    // Defaults to CH plus the channel ID. It is replaced by the signal name of a
                    // hardware channel whose machine ID and machine channel ID both match; if
                    // several match, the last one wins.
                    string sChnName = string.Format("CH{0}", chnKey.m_nChannelID);
                    foreach (HardChannel hc in lsts)
                    {
                        if (chnKey.m_nMachineID == hc.m_nMachineID && chnKey.m_nMacChnID == hc.m_nMacChnID)
                        {
                            Signal sig = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(hc);
                            sChnName = sig.GetName();
                        }
                    }

                    int inputVoltage = (m_extendParameter != null) ? m_extendParameter.InputVoltage : 50;

                    // Marks the channel's first row, so the name cell can later be merged across
                    // all of its frequency rows.
                    int nOffsetStart = this.DataGrid.Rows.Count;
                    foreach (var freqGroup in m_Template)
                    {
                        int nGroupStart = this.DataGrid.Rows.Count;
                        foreach (int freq in freqGroup.Standards)
                        {
                            string sInputFreq = DemarcateEnv.Instance.ToFrequenceString(freq);
                            this.DataGrid.Rows.Add(new object[] { sChnName, freqGroup.Scope, sInputFreq, inputVoltage });
                            // The Tag keeps the channel key, so a row can be traced back to its
                            // channel.
                            this.DataGrid.Rows[this.DataGrid.Rows.Count - 1].Tag = chnKey;
                        }
                        // Merges the group's upper-frequency cells. Example: a first group with 3
                        // frequencies spans rows 0–2.
                        this.DataGrid.AddMergeColumn(COL_UPPER_FREQ, nGroupStart, this.DataGrid.Rows.Count - 1);
                    }
                    // Covers only the frequency rows; the statistic rows added below fall outside
                    // this merge.
                    this.DataGrid.AddMergeColumn(COL_CHN_NAME, nOffsetStart, this.DataGrid.Rows.Count - 1);

                    //加载最大最小值统计
                    if (showStat)
                    {
                        // Statistic rows leave the input-voltage cell empty and keep the channel
                        // key in Tag like the frequency rows.
                        this.DataGrid.Rows.Add(new object[] { sChnName, STAT_ITEM_SMOOTH, STAT_TYPE_MAX, string.Empty });
                        this.DataGrid.Rows[this.DataGrid.Rows.Count - 1].Tag = chnKey;
                        this.DataGrid.Rows.Add(new object[] { sChnName, STAT_ITEM_SMOOTH, STAT_TYPE_MIN, string.Empty });
                        this.DataGrid.Rows[this.DataGrid.Rows.Count - 1].Tag = chnKey;
                        this.DataGrid.Rows.Add(new object[] { sChnName, STAT_ITEM_CLOSE, STAT_TYPE_MAX, string.Empty });
                        this.DataGrid.Rows[this.DataGrid.Rows.Count - 1].Tag = chnKey;
                        this.DataGrid.Rows.Add(new object[] { sChnName, STAT_ITEM_CLOSE, STAT_TYPE_MIN, string.Empty });
                        this.DataGrid.Rows[this.DataGrid.Rows.Count - 1].Tag = chnKey;
                        this.DataGrid.Rows.Add(new object[] { sChnName, STAT_ITEM_BLOCK, STAT_TYPE_MAX, string.Empty });
                        this.DataGrid.Rows[this.DataGrid.Rows.Count - 1].Tag = chnKey;
                        this.DataGrid.Rows.Add(new object[] { sChnName, STAT_ITEM_BLOCK, STAT_TYPE_MIN, string.Empty });
                        this.DataGrid.Rows[this.DataGrid.Rows.Count - 1].Tag = chnKey;
                    }
                }
            }
            // One merge over the input-voltage column for the whole grid, since every channel
            // shares the same input voltage.
            this.DataGrid.AddMergeColumn(COL_INPUT_VOLTAGE, 0, this.DataGrid.Rows.Count);
            this.DataGrid.ResizeColumn();
        }

        /// <summary>
        /// Returns false without showing the dialog when the base check fails. On OK it saves the
        /// template and updates the handler, Delay, AverageBatch and the template name, and it
        /// returns true only for OK.
        /// </summary>
        public override bool ShowConfig()
        {
            if (!base.ShowConfig()) return false;

            int nInstrumentType = 0, nMachineType = 0;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out nInstrumentType, out nMachineType);

            UpperFrequenceTemplateWnd wnd = new UpperFrequenceTemplateWnd();
            wnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            DecmarcateTemplateHelper<string, int> reader = new DecmarcateTemplateHelper<string, int> ();
            reader.ScopeConverter = new Converter<string, string>(Convert.ToString);
            reader.StandardConverter = new Converter<string, int>(Convert.ToInt32);
            string sName = string.Empty;  bool showStat = false; ExtendTemplateParameter extendParam = null;
            // The dialog works on a freshly read copy of the template, so m_Template and the grid
            // are not touched by the edits here.
            wnd.MeasureRanges = reader.ReadTemplate(nInstrumentType, ItemName, ref sName, ref showStat, out extendParam);
            wnd.TemplateName = m_sTemplateName = sName;
            // An unnamed template is shown under the item's description instead.
            if (wnd.TemplateName.Length < 1)
            {
                wnd.TemplateName = CurrentItem.Description;
            }
            wnd.ShowStat = showStat;

            UpperFreqTemplateExtendParameter extendUpperFreqParam = extendParam as UpperFreqTemplateExtendParameter;
            wnd.ExtendParameter = extendUpperFreqParam;
            // Gives CenterOwner a window to centre on.
            wnd.Owner = System.Windows.Application.Current.MainWindow;
            bool? bRet = wnd.ShowDialog();
            if (bRet.HasValue && bRet.Value)
            {
                reader.SaveTemplate(nInstrumentType, ItemName, wnd.TemplateName, wnd.ShowStat, wnd.MeasureRanges, wnd.ExtendParameter);
                this.m_eventHandler.ExtendParameter = wnd.ExtendParameter;
                CurrentItem.Delay = wnd.ExtendParameter.Delay;
                CurrentItem.AverageBatch = wnd.ExtendParameter.AverageCount;
                this.m_sTemplateName = wnd.TemplateName;
            }

            // A null dialog result counts as cancel.
            return bRet.HasValue ? bRet.Value: false;
        }

        public override bool SelectSignalSource()
        {
            // No signal-source step is needed for this item, so it always reports success.
            return true;
        }

        /// <summary>
        /// Pushes the extended parameter, template, cached sample frequency and storage folder onto
        /// the handler before the base class starts the run.
        /// </summary>
        public override void DoDemarcate()
        {
            this.m_eventHandler.ExtendParameter = this.m_extendParameter;
            var paramCtrlParameter = m_paramCtrl.Parameter;
            this.m_eventHandler.Template = m_Template;
            this.m_eventHandler.SampleFrequence = m_selectedFrequence;
            this.m_eventHandler.DataStorageFolder = this.DataStorageFolder;
            this.m_eventHandler.StrainSourceMeasureType = StrainSourceMeasureType.Voltage;
            base.DoDemarcate();
        }

        public override ADemarcateParameterControl ParameterControl
        {
            get
            {
                // Returns the same instance every time, which keeps the sample-frequency
                // subscription made in the constructor valid.
                return m_paramCtrl;
            }
        }
    }
}
