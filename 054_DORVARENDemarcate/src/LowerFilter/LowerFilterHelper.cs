/*
 * Runs one calibration item. It loads the measurement template for the default instrument, builds
 * a merged grid with one row per channel, range and frequency, and passes the template, grid and
 * settings to an event handler that does the measuring. InitializeTemplate must run before
 * DoDemarcate, because it creates the handler, reads the template and fills the grid. DoDemarcate
 * then refreshes the handler's inputs and defers to the base. ShowConfig lets the user edit and
 * save the template in a WPF window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DORVAREN.Demarcate.LowerFilter
{
    class LowerFilterHelper : ADemarcateAgilentSourceHelper
    {
        /// <summary>
        /// Column indexes into the grid. They match the order in which InitializeGrid adds its
        /// eight columns, so the two must change together.
        /// </summary>
        public const int COL_CHN_NAME = 0;
        public const int COL_UPPER_FREQ = 1;
        public const int COL_INPUT_FREQ = 2;
        public const int COL_INPUT_VOLTAGE = 3;
        public const int COL_INPUT_ACTUAL = 4;
        public const int COL_MEASURE_VALUE = 5;
        public const int COL_ATTENUATION = 6;
        public const int COL_RESULT = 7;

        private ALowerFilterEventHandler m_eventHandler = null;
        /// <summary>
        /// Template read for this item: each entry pairs a range text (Scope) with the integer
        /// frequencies in Standards. It is replaced on each InitializeTemplate.
        /// </summary>
        private List<MeasureRange<string, int>> m_Template = null;
        private FilterTemplateExtendParameter m_extendParameter = null;
        /// <summary>
        /// Template name as read from storage. ShowConfig overwrites it with the stored name and
        /// again with the name confirmed in the window.
        /// </summary>
        private string m_sTemplateName = string.Empty;

        private LowerFilterParameterControl m_paramCtrl = new LowerFilterParameterControl();

        
        public LowerFilterHelper()
        {
        }

        /// <summary>
        /// Before the base event is raised, the current extended parameter and template are pushed
        /// to the handler again.
        /// </summary>
        void OnDemarcated(object sender, EventArgs e)
        {
            m_eventHandler.ExtendParameter = m_extendParameter;
            m_eventHandler.Template = m_Template;
            OnDemarcated(e);
        }

        #region 继承抽象类 ADemarcateHelper

        protected override string ItemName
        {
            get { return "LowerFilter"; }
        }

        public override string TemplateName
        {
            get { return m_sTemplateName; }
        }

        protected override ADemarcateEventHandler EventHandler
        {
            get 
            {
                return m_eventHandler; 
            }
        }

        /// <summary>
        /// 校准向导最初准备工作做
        /// </summary>
        public override void InitializeTemplate()
        {
            int nInstrID;
            int nInstrType;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out nInstrID, out nInstrType);

            // The old handler is unsubscribed before it is replaced, so repeated initialization
            // leaves only one subscription to OnDemarcated.
            if (m_eventHandler != null)
            {
                m_eventHandler.Demarcated -= OnDemarcated;
            }

            // The handler type depends on CurrentItem.CanBatch, so that flag must be set before
            // this call.
            if (CurrentItem.CanBatch)
                m_eventHandler = new LowerFilteBatchEventHandler();
            else
                m_eventHandler = new LowerFilteSingleEventHandler();
            m_eventHandler.Demarcated += OnDemarcated;
                       
            base.InitializeTemplate();

            DecmarcateTemplateHelper<string, int> templateHelper = new DecmarcateTemplateHelper<string, int>();
            // Template values are stored as text. Frequencies are parsed with Convert.ToInt32,
            // which throws on text that is not a whole number, and range text is kept as it is.
            templateHelper.StandardConverter = s => Convert.ToInt32(s);
            templateHelper.ScopeConverter = s => Convert.ToString(s);

            bool canBatch = false;
            ExtendTemplateParameter extParam = null;
            m_Template = templateHelper.ReadTemplate(nInstrID, ItemName, ref m_sTemplateName, ref canBatch, out extParam);
            m_extendParameter = extParam as FilterTemplateExtendParameter;
            // When the template has filter extension parameters, their delay and averaging count
            // replace the item's values. Otherwise the item keeps its own.
            if (m_extendParameter != null)
            {
                CurrentItem.Delay = m_extendParameter.Delay;
                CurrentItem.AverageBatch = m_extendParameter.AverageCount;
            }

            m_eventHandler.CurrentDemarcateItem = CurrentItem;
            m_eventHandler.DataGrid = DataGrid;
            m_eventHandler.Precision = Precision;
            m_eventHandler.ExtendParameter = m_extendParameter;

            //创建表头项，量程等

            InitializeGrid();
        }
        #endregion

        /// <summary>
        /// Rebuilds the grid from scratch. It clears the rows, span records and columns, adds the
        /// eight text columns, marks the channel, upper-frequency and input-voltage columns for
        /// merging, and registers columns 2 to 7 for automatic width.
        /// </summary>
        private void InitializeGrid()
        {
            DataGrid.Rows.Clear();
            DataGrid.DictorySpanRows.Clear();
            DataGrid.Columns.Clear();
            DataGrid.Columns.Add(CreateTextBoxColumn("ColChnName", ObdeVio.MultiLanguage.GetText(35450)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColUpperFreq", ObdeVio.MultiLanguage.GetText(35503)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColInputFreq", ObdeVio.MultiLanguage.GetText(35452)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColInputVoltage", ObdeVio.MultiLanguage.GetText(35453)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColInputActual", ObdeVio.MultiLanguage.GetText(35509)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColOutputVoltage", ObdeVio.MultiLanguage.GetText(35455)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColAttenuation", ObdeVio.MultiLanguage.GetText(35456)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColResult2", ObdeVio.MultiLanguage.GetText(35457)));

            DataGrid.AddMergeColumnName("ColChnName");
            DataGrid.AddMergeColumnName("ColUpperFreq");
            DataGrid.AddMergeColumnName("ColInputVoltage");

            for (int i = 2; i < DataGrid.Columns.Count; i++)
                DataGrid.AddAutoWidthColumn(i);

            if (m_Template != null && m_Template.Count > 0)
            {

                List<Channel.HardChannel> channels = DemarcateEnv.Instance.UsefullChannels();
                // When no extension parameter was read, 6500 is used. Every row gets the same
                // voltage, which is why that column is merged over all rows at the end.
                int nVoltage = (m_extendParameter == null) ? 6500 : m_extendParameter.InputVoltage;

                foreach (Channel.Channel_Key chn in SelectedChannel)
                {
                    // The default name is CH plus the channel id. A usable hardware channel with
                    // the same machine id and machine channel id replaces it with its base
                    // signal's name, and if several match, the last one wins.
                    string name = string.Format("CH{0}", chn.m_nChannelID);//默认名称
                    
                    //获取名称：路径|名称
                    foreach (Channel.HardChannel hChn in channels)
                    {
                        if (chn.m_nMachineID == hChn.m_nMachineID && chn.m_nMacChnID == hChn.m_nMacChnID)
                        {
                            //新增通道名称
                            Algorithm.Signal baseSig = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(hChn);
                            name = baseSig.GetName();
                        }//end if
                    }//end foreach

                    // The row count taken before each loop marks the start of a block. Each range
                    // then spans its frequency rows in the upper-frequency column, and each
                    // channel spans all its rows in the name column.
                    int nBegin = DataGrid.Rows.Count;//开始位置
                    foreach (MeasureRange<string, int> t in m_Template)
                    {
                        int nBegin2 = DataGrid.Rows.Count;//开始位置
                        
                        foreach (int f in t.Standards)
                        {
                            string sFreqDesc = f.ToString();
                            // Frequencies of 1000 and above are shown in K using integer division,
                            // so 1500 becomes 1K and 2000 becomes 2K. Lower frequencies are shown
                            // as plain numbers.
                            if (f >= 1000)//k
                                sFreqDesc = string.Format("{0}K", f / 1000);

                            // Only the first four cells are filled. Input actual, measured value,
                            // attenuation and result are left empty here.
                            DataGrid.Rows.Add(new object[] { 
                                name, t.Scope, sFreqDesc, nVoltage });

                            // Each row's Tag holds its channel key, so a row can be mapped back to
                            // its channel.
                            DataGrid.Rows[DataGrid.Rows.Count - 1].Tag = chn;
                            
                        }//end foreach
                        // When a range has no frequencies, the end index passed here is one less
                        // than the start.
                        DataGrid.AddMergeColumn(COL_UPPER_FREQ, nBegin2, DataGrid.Rows.Count - 1);
                    }//end foreach
                    DataGrid.AddMergeColumn(COL_CHN_NAME, nBegin, DataGrid.Rows.Count - 1);
                }//end foreach
            }//end if
            // This runs even when no rows were added, and then passes 0 and -1.
            DataGrid.AddMergeColumn(COL_INPUT_VOLTAGE, 0, DataGrid.Rows.Count - 1);
            DataGrid.ResizeColumn();
        }

        /// <summary>
        /// Copies the current template, precision, sample frequency from the parameter control,
        /// source precision and storage folder to the handler just before the base starts. Changes
        /// made after InitializeTemplate are therefore seen.
        /// </summary>
        public override void DoDemarcate()
        {
            m_eventHandler.Template = m_Template;
            m_eventHandler.Precision = Precision;
            m_eventHandler.SampleFrequence = this.ParameterControl.Parameter.SampleFrequency;
            m_eventHandler.SourcePrecision = SourcePrecision;
            m_eventHandler.DataStorageFolder = DataStorageFolder;
            base.DoDemarcate();
        }

        /// <summary>
        /// Returns false, leaving the template untouched, when the base configuration dialog is
        /// declined. Otherwise it rereads the template into the window. On OK it saves the edited
        /// ranges, name and extension parameters and copies the delay and averaging count to the
        /// item. It returns true only when the window returns true.
        /// </summary>
        public override bool ShowConfig()
        {
            if (!base.ShowConfig())//打开参数配置窗
                return false;

            int nInstrID = 0;
            int nInstrType = 0;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out nInstrID, out nInstrType);
            LowerFilterTemplateWnd wnd = new LowerFilterTemplateWnd();
            wnd.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                        
            //读取模板
            DecmarcateTemplateHelper<string, int> templateHelper = new DecmarcateTemplateHelper<string, int>();
            templateHelper.ScopeConverter = s => Convert.ToString(s);
            templateHelper.StandardConverter = s => Convert.ToInt32(s);

            string sTemplatename = string.Empty;
            bool canBatch = false;
            ExtendTemplateParameter extParam = null;
            wnd.MeasureRanges = templateHelper.ReadTemplate(nInstrID, ItemName, ref sTemplatename, ref canBatch, out extParam);
            // m_sTemplateName takes the stored name even if the user later cancels. An empty
            // stored name is shown in the window as the item's description, which is saved if the
            // user confirms without editing it.
            wnd.TemplateName = m_sTemplateName = sTemplatename;
            if (wnd.TemplateName.Length < 1)
                wnd.TemplateName = this.CurrentItem.Description;

            FilterTemplateExtendParameter extParam2 = extParam as FilterTemplateExtendParameter;
            wnd.ExtendParameter = extParam2;

            wnd.Owner = System.Windows.Application.Current.MainWindow;
            bool? b = wnd.ShowDialog();
            if (b.HasValue && b.Value)
            {
                // canBatch is written back exactly as it was read. m_Template is not reloaded
                // here, so the grid keeps the old template until InitializeTemplate runs again.
                templateHelper.SaveTemplate(nInstrID, ItemName, wnd.TemplateName, canBatch, wnd.MeasureRanges, wnd.ExtendParameter);
                m_extendParameter = m_eventHandler.ExtendParameter = wnd.ExtendParameter;
                CurrentItem.Delay = wnd.ExtendParameter.Delay;
                CurrentItem.AverageBatch = wnd.ExtendParameter.AverageCount;

                m_sTemplateName = wnd.TemplateName;
            }//end if
            return b.HasValue && b.Value;
        }        

        public override ADemarcateParameterControl ParameterControl
        {
            get 
            {
                return m_paramCtrl; 
            }
        }
    }
}
