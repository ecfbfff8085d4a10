/*
 * Sets up the voltage zero-drift item. It picks the interval list: the saved template's when the
 * item is configurable, otherwise a built-in static or dynamic list chosen by the parameter
 * control's continuous setting. It then builds a grid with one row per channel and interval and
 * hands the grid, precision and intervals to VoltageZeroEventHandler, forwarding that handler's
 * completion as its own Demarcated event. ShowConfig edits and saves the template, then reruns
 * InitializeTemplate. The grid layout and the handler's row arithmetic must agree: rows grouped by
 * channel in SelectedChannel order, columns indexed by the COL_ constants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVio;
using DORVAREN.Demarcate;
using System.Windows.Forms;
using System.Windows;
using DisplayCommon;
using Channel;

namespace DORVAREN.Demarcate.VoltageZero
{
    class VoltageZeroHelper : ADemarcateStrainSourceHelper
    {
        #region Constants
        /// <summary>
        /// Column indexes shared with the event handler; they follow the order in which
        /// InitializeGrid adds the columns.
        /// </summary>
        public const int COL_NAME = 0;
        public const int COL_TIME = 1;
        public const int COL_MEASURE = 2;
        public const int COL_CHANGE = 3;
        public const int COL_Excursion = 4;
        public const int COL_RESULT = 5;
        #endregion

        #region Private Fields
        private DecmarcateTemplate<int, int> m_template;
        static readonly List<int> m_staticInterval = new List<int>();
        static readonly List<int> m_dynamicInterval = new List<int>();
        private DecmarcateTemplateHelper<int, int> m_templateHelper;
        private int m_instrumentId;
        private int m_interfaceId;

        private string m_sTemplateName = string.Empty;
        private VoltageZeroEventHandler m_eventHandler;
        private StrainZero.StrainZeroParameterControl m_paramCtrl = new StrainZero.StrainZeroParameterControl();

        /// <summary>
        /// Chooses between the two built-in lists when the item is not configurable.
        /// </summary>
        private int m_zeroExcursionContinuous = 2; //漂移连续测量次数,2-静态，4-动态
        #endregion

        #region Ctor
        static VoltageZeroHelper()
        {
            m_staticInterval.Clear();
            m_dynamicInterval.Clear();
            // Offsets are in the handler's time unit: the static list has seven entries ending at
            // 120, the dynamic one eleven ending at 240.
            m_staticInterval.AddRange(new int[] { 0, 15, 30, 45, 60, 90, 120 });
            m_dynamicInterval.AddRange(new int[] { 0, 15, 30, 45, 60, 90, 120, 150, 180, 210, 240 });
        }

        public VoltageZeroHelper()
        {
            // Handler completion is forwarded to this helper's listeners, and a change of the
            // continuous setting rebuilds the grid with the other list.
            m_eventHandler = new VoltageZeroEventHandler();
            m_eventHandler.Demarcated += OnDecmarcateCompleted;

            m_paramCtrl.SelectedContinuousChanged += OnSelectedContinuousChanged;
            m_templateHelper = new DecmarcateTemplateHelper<int, int>();
            // The converters parse template scope and standard strings into the int types of
            // DecmarcateTemplate<int, int>.
            m_templateHelper.ScopeConverter = new Converter<string, int>(Convert.ToInt32);
            m_templateHelper.StandardConverter = new Converter<string, int>(Convert.ToInt32);
            // Instrument and interface ids are captured once here and used for every template read
            // and save.
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out this.m_instrumentId,out this.m_interfaceId);
        }
        #endregion

        #region Event handler
        void OnSelectedContinuousChanged(object sender, StrainZero.SelectedZeroContinuousChangedEventArgs e)
        {
            m_zeroExcursionContinuous = e.Continuous;
            InitializeGrid();
        }

        void OnDecmarcateCompleted(object sender, EventArgs e)
        {
            OnDemarcated(e);
        }
        #endregion

        #region Member method
        public override void InitializeTemplate()
        {
            // Only configurable items read a saved template; otherwise m_template keeps whatever
            // it held.
            if (CurrentItem.Configurable)
            {
                m_template = m_templateHelper.Read(m_instrumentId, ItemName);
            }
            m_paramCtrl.IsConfigurable = CurrentItem.Configurable;
            int instrumentID;
            int interfaceID;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out instrumentID,out interfaceID);

            m_sTemplateName = CurrentItem.Description;
            
            m_eventHandler.CurrentDemarcateItem = CurrentItem;
            m_eventHandler.DataGrid = DataGrid;
            m_eventHandler.Precision = Precision;

            // Zero decimals and zero warm-up apply unless a configurable template with
            // VoltageZeroExtendParameter overrides them, along with the item's delay and averaging
            // batch.
            m_eventHandler.ResultPrecision = 0;
            m_eventHandler.WarmupMinutes = 0;
            
            if (CurrentItem.Configurable && m_template != null && m_template.ExtendParameter is VoltageZeroExtendParameter)
            {
                VoltageZeroExtendParameter extendParameter = m_template.ExtendParameter as VoltageZeroExtendParameter;
                m_eventHandler.ResultPrecision = extendParameter.Precision;
                m_eventHandler.WarmupMinutes = extendParameter.WarmupMinutes;
                CurrentItem.Delay = extendParameter.Delay;
                CurrentItem.AverageBatch = extendParameter.AverageCount;
            }
            base.InitializeTemplate();

            // The continuous setting is read from the parameter control's cbContinuous: the first
            // entry means static (2), any other dynamic (4).
            ComboBox cbContinuous = m_paramCtrl.Controls.Find("cbContinuous", false)[0] as ComboBox;
            if (cbContinuous.SelectedIndex == 0)
            {
                this.m_zeroExcursionContinuous = 2;
            }
            else 
            {
                this.m_zeroExcursionContinuous = 4;
            }
            // Built after base.InitializeTemplate and the continuous setting, so the row count
            // reflects the final interval list.
            InitializeGrid();   
        }

        void InitializeGrid()
        {
            // Rows, merged spans and columns are all cleared, so repeated calls start from an
            // empty grid.
            DataGrid.Rows.Clear();
            DataGrid.DictorySpanRows.Clear();
            DataGrid.Columns.Clear();
            //行名称
            DataGrid.Columns.Add(CreateTextBoxColumn("ColChnName", MultiLanguage.GetText(35450)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColTime", MultiLanguage.GetText(35594)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColZero", MultiLanguage.GetText(35667)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColChange", MultiLanguage.GetText(35668)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColChange", MultiLanguage.GetText(35669)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColResult2", MultiLanguage.GetText(35457)));
            // Only the name column is merged; the others are auto-sized.
            DataGrid.AddMergeColumnName("ColChnName");
            for (int i = 1; i < DataGrid.Columns.Count; i++)
            {
                DataGrid.AddAutoWidthColumn(i);
            }
            List<HardChannel> usefullChannels = DemarcateEnv.Instance.UsefullChannels();
            foreach (Channel_Key chnKey in SelectedChannel)
            {
                // The label defaults to CH plus the channel id and becomes the signal name when
                // the channel is among the usable ones; GetSigalMeasure matches on this name.
                string chnLabel = string.Format("CH{0}", chnKey.m_nChannelID);
                foreach (HardChannel usefullChannel in usefullChannels)
                {
                    if (chnKey.m_nMachineID == usefullChannel.m_nMachineID && chnKey.m_nMacChnID == usefullChannel.m_nMacChnID)
                    {
                        Algorithm.Signal sig = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(usefullChannel);
                        chnLabel = sig.GetName();
                    }
                }
                int curIndex = DataGrid.Rows.Count;
                // One row per interval, each tagged with the channel key that FillGrid checks;
                // three channels with the static list give 21 rows.
                foreach (int excursionInterval in ExcursionIntervals)
                {
                    //行名称
                    DataGrid.Rows.Add(new object[] { chnLabel });
                    DataGrid.Rows[DataGrid.Rows.Count - 1].Tag = chnKey;
                }
                // The channel's name cell is merged over its block, from curIndex to the last
                // added row.
                DataGrid.AddMergeColumn(0, curIndex, DataGrid.Rows.Count - 1);
            }
           
            DataGrid.ResizeColumn();
        }

        protected override string ItemName
        {
            // Key under which the template is read and saved.
            get { return "VoltageZeroExcursion"; }
        }

        public override string TemplateName
        {
            get { return m_sTemplateName; }
        }

        /// <summary>
        /// Returns false without a dialog when the item is not configurable or the base declines.
        /// </summary>
        public override bool ShowConfig()
        {
            if (!CurrentItem.Configurable)
            {
                return false;
            }
            if (!base.ShowConfig())
            {
                return false;
            }
            // Re-reads the template so the dialog starts from the saved values.
            m_template = m_templateHelper.Read(m_instrumentId, ItemName);
            VoltageZeroTemplateWnd wnd = new VoltageZeroTemplateWnd();
            if (m_template != null && m_template.ExtendParameter != null)
            {
                VoltageZeroExtendParameter extendParameter = m_template.ExtendParameter as VoltageZeroExtendParameter;
                if (extendParameter != null)
                {
                    wnd.Precision = extendParameter.Precision;
                    wnd.WarmupMinutes = extendParameter.WarmupMinutes;
                    wnd.Delay = extendParameter.Delay;
                    wnd.AverageCount = extendParameter.AverageCount;
                }
            }
            // The dialog's intervals come from the template's first range, or from the static
            // defaults when there is none.
            if (m_template != null && m_template.Ranges!=null && m_template.Ranges.Count>0 )
            {
                wnd.ZeroIntervalMinutes.AddRange(m_template.Ranges[0].Standards);
            }
            else
            {
                wnd.ZeroIntervalMinutes.AddRange(m_staticInterval);
            }
            wnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            bool? res = wnd.ShowDialog();
            // Only a confirmed dialog saves anything; a cancelled one still returns true.
            if (res.HasValue && res.Value)
            {
                // The new template holds a single range with scope 0 whose standards are the
                // interval offsets.
                m_template = new DecmarcateTemplate<int, int>();
                VoltageZeroExtendParameter extendParameter = new VoltageZeroExtendParameter();
                extendParameter.Precision = wnd.Precision;
                extendParameter.WarmupMinutes = wnd.WarmupMinutes;
                extendParameter.Delay = wnd.Delay;
                extendParameter.AverageCount = wnd.AverageCount;
                m_template.ExtendParameter = extendParameter;  
                m_template.ShowStat = false;
                m_template.TemplateName = m_sTemplateName;
                m_template.Ranges.Clear();
                m_template.Ranges = new List<MeasureRange<int, int>>();
                MeasureRange<int, int> standards = new MeasureRange<int, int>();
                standards.Scope = 0;
                standards.Standards = new List<int>();
                standards.Standards.AddRange(wnd.ZeroIntervalMinutes);
                m_template.Ranges.Add(standards);
               
                m_templateHelper.Save(m_instrumentId, ItemName, m_template);
                m_eventHandler.ResultPrecision = extendParameter.Precision;
                m_eventHandler.WarmupMinutes = extendParameter.WarmupMinutes;
                CurrentItem.Delay = extendParameter.Delay;
                CurrentItem.AverageBatch = extendParameter.AverageCount;
                // Rerunning InitializeTemplate re-reads the saved template and rebuilds the grid
                // with the new intervals.
                InitializeTemplate();
            }
            return true;
        }

        public override void DoDemarcate()
        {
            // The handler reads this list on its first signal, so it is set here before
            // base.DoDemarcate.
            m_eventHandler.ExcursionIntervals = this.ExcursionIntervals;
            m_eventHandler.StrainSourceMeasureType = StrainSourceMeasureType.Voltage;
            m_eventHandler.IsInnerVoltage = true;
            m_eventHandler.DataStorageFolder = this.DataStorageFolder;
            base.DoDemarcate();
        }

        #endregion

        #region Properties
        protected override ADemarcateEventHandler EventHandler
        {
            get { return m_eventHandler; }
        }

        public override ADemarcateParameterControl ParameterControl
        {
            get { return m_paramCtrl; }
        }

        public List<int> ExcursionIntervals
        {
            get
            {
                // Configurable items get a copy of the template's first-range standards, or the
                // static list when the template or that range is missing or empty. Other items get
                // the static list when the setting is 2 and the dynamic list otherwise.
                if (CurrentItem.Configurable)
                {
                    if (m_template == null || m_template.Ranges == null || m_template.Ranges.Count < 1 || m_template.Ranges[0].Standards.Count < 1)
                    {
                        // The shared static lists are returned themselves, not copies.
                        return m_staticInterval;
                    }
                    else
                    {
                        List<int> templateInterval = new List<int>();
                        foreach (int s in m_template.Ranges[0].Standards)
                        {
                            templateInterval.Add(s);
                        }
                        return templateInterval;
                    }
                }
                else
                {
                    if (m_zeroExcursionContinuous == 2) //静态
                    {
                        return m_staticInterval;
                    }
                    else
                    {
                        return m_dynamicInterval;
                    }
                }
            }
        }
        #endregion
    }
}
