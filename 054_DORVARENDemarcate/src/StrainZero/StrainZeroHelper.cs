/*
 * Runs a strain zero-drift calibration item. It builds a grid with one row per selected channel
 * for each drift interval, loads or edits the saved template that supplies those intervals and the
 * result settings, sets up the event handler for the channel being calibrated, and exports the
 * grid. The intervals come from ExcursionIntervals, which reads the template when the item is
 * configurable; otherwise it picks one of two fixed lists by the continuous setting.
 * InitializeTemplate has to run before the grid or the handler are used. A continuous change from
 * the parameter control and a confirmed config dialog both rebuild the grid.
 */
using Algorithm;
using Channel;
using DORVAREN.Demarcate;
using ObdeVio;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;
namespace DORVAREN.Demarcate.StrainZero
{
    /// <summary>
    /// The COL_ indices below match the order in which InitializeGrid adds its columns, so changing
    /// one means changing the other.
    /// </summary>
    class StrainZeroHelper : ADemarcateStrainSourceHelper
    {
        /// <summary>
        /// 通道名称列索引
        /// </summary>
        public const int COL_NAME = 0;
        /// <summary>
        /// 记录时间列索引
        /// </summary>
        public const int COL_TIME = 1;
        /// <summary>
        /// 实测列索引
        /// </summary>
        public const int COL_MEASURE = 2;
        /// <summary>
        /// 变化列索引
        /// </summary>
        public const int COL_CHANGE = 3;
        /// <summary>
        /// 漂移列索引
        /// </summary>
        public const int COL_Excursion = 4;
        /// <summary>
        /// 结果列索引
        /// </summary>
        public const int COL_RESULT = 5;
        /// <summary>
        /// Only assigned for configurable items, by InitializeTemplate or ShowConfig; otherwise it
        /// keeps whatever value it already had.
        /// </summary>
        private DecmarcateTemplate<int, int> m_template = null;
        private DecmarcateTemplateHelper<int, int> m_templateHelper;
        private int m_instrumentId;
        private int m_interfaceId;
        private StrainZeroEventHandler m_eventHandler = null;
        private string m_sTemplateName = string.Empty;
        /// <summary>
        /// Default list of 7 drift intervals, used when the template has none or the continuous
        /// setting is 2. It is shared by all instances, and ExcursionIntervals returns it directly
        /// rather than a copy.
        /// </summary>
        private static readonly List<int> m_staticInterval = new List<int>();
        /// <summary>
        /// Longer list of 11 intervals, used by non-configurable items when the continuous setting
        /// is anything other than 2.
        /// </summary>
        private static readonly List<int> m_dynamicInterval = new List<int>();
        private StrainZeroParameterControl m_paramCtrl = new StrainZeroParameterControl();
        /// <summary>
        /// Selects between the two fixed interval lists. InitializeTemplate sets it to 2 or 4 from
        /// the combo box, and the control's change event can set any value the event carries.
        /// </summary>
        private int m_zeroExcursionContinuous = 2;
        static StrainZeroHelper()
        {
            m_staticInterval.Clear();
            m_dynamicInterval.Clear();
            m_staticInterval.AddRange(new int[] { 0, 15, 30, 45, 60, 90, 120 });
            m_dynamicInterval.AddRange(new int[] { 0, 15, 30, 45, 60, 90, 120, 150, 180, 210, 240 });
        }
        /// <summary>
        /// Forwards the handler's completion as this helper's Demarcated event and rebuilds the
        /// grid when the continuous choice changes. It also makes the template helper parse stored
        /// scope and standard strings as integers.
        /// </summary>
        public StrainZeroHelper()
        {
            m_eventHandler = new StrainZeroEventHandler();
            m_eventHandler.Demarcated += new EventHandler(OnDecmarcateCompleted);

            this.m_paramCtrl.SelectedContinuousChanged += new EventHandler<SelectedZeroContinuousChangedEventArgs>(OnSelectedContinuousChanged);

            m_templateHelper = new DecmarcateTemplateHelper<int, int>();
            this.m_templateHelper.ScopeConverter = new Converter<string, int>(Convert.ToInt32);
            m_templateHelper.StandardConverter = new Converter<string, int>(Convert.ToInt32);

            // These identifiers key every template read and save below.
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out m_instrumentId, out  m_interfaceId);
        }

        private void OnSelectedContinuousChanged(object sender, SelectedZeroContinuousChangedEventArgs e)
        {
            this.m_zeroExcursionContinuous = e.Continuous;
            // The grid must be rebuilt because the number of rows per channel follows
            // ExcursionIntervals, which depends on this value.
            this.InitializeGrid();
        }

        private void OnDecmarcateCompleted(object sender, EventArgs e)
        {
            this.OnDemarcated(e);
        }

        public override void InitializeTemplate()
        {
            if (this.CurrentItem.Configurable)
            {
                // A non-configurable item never reads a template here, so m_template keeps its
                // previous value.
                this.m_template = m_templateHelper.Read(m_instrumentId, ItemName);
            }
            this.m_paramCtrl.IsConfigurable = CurrentItem.Configurable;

            int sampleRate = 0, latchTime = 0;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out sampleRate, out latchTime);

            m_sTemplateName = CurrentItem.Description;
            m_eventHandler.CurrentDemarcateItem = CurrentItem;
            m_eventHandler.DataGrid = DataGrid;
            m_eventHandler.Precision = Precision;
            // Defaults of 0 are set first so that a missing or differently typed extend parameter
            // does not leave values from an earlier template.
            m_eventHandler.ResultPrecision = 0;
            m_eventHandler.WarmupMinutes = 0;

            if (CurrentItem.Configurable && m_template != null && m_template.ExtendParameter is StrainZeroExtendParameter)
            {
                StrainZeroExtendParameter ep = m_template.ExtendParameter as StrainZeroExtendParameter;
                m_eventHandler.ResultPrecision = ep.Precision;
                m_eventHandler.WarmupMinutes = ep.WarmupMinutes;
                this.CurrentItem.Delay = ep.Delay;
                this.CurrentItem.AverageBatch = ep.AverageCount;
            }

            base.InitializeTemplate();

            // The first combo entry maps to 2 and any other selection maps to 4;
            // ExcursionIntervals uses this value for non-configurable items.
            ComboBox cb = this.m_paramCtrl.Controls.Find("cbContinuous", false)[0] as ComboBox;
            if (cb.SelectedIndex == 0)
            {
                m_zeroExcursionContinuous = 2;
            }
            else
            {
                m_zeroExcursionContinuous = 4;
            }
            this.InitializeGrid();
        }

        /// <summary>
        /// Rebuilds the grid from scratch: six text columns in COL_ order, then one row per
        /// ExcursionIntervals entry for each selected channel, with that block's name cells merged.
        /// For example, two channels with the 7-entry static list give 14 rows, with rows 0–6 and
        /// 7–13 merged in column 0.
        /// </summary>
        private void InitializeGrid()
        {
            this.DataGrid.Rows.Clear();
            this.DataGrid.DictorySpanRows.Clear();
            this.DataGrid.Columns.Clear();
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColChnName", ObdeVio.MultiLanguage.GetText(35450)));
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColTime", ObdeVio.MultiLanguage.GetText(35594)));
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColZero", ObdeVio.MultiLanguage.GetText(35596)));
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColChange", ObdeVio.MultiLanguage.GetText(35604)));
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColChange", ObdeVio.MultiLanguage.GetText(35605)));
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColResult2", ObdeVio.MultiLanguage.GetText(35457)));
            this.DataGrid.AddMergeColumnName("ColChnName");
            // Every column except the merged name column gets auto width.
            for (int c = 1; c < this.DataGrid.Columns.Count; c++)
            {
                this.DataGrid.AddAutoWidthColumn(c);
            }

            List<Channel.HardChannel> channels = DemarcateEnv.Instance.UsefullChannels();
            string name = null;
            foreach (Channel.Channel_Key key in SelectedChannel)
            {
                // Falls back to CH plus the channel ID when no usable hardware channel matches the
                // key's machine and machine-channel IDs. If several match, the signal name of the
                // last one wins.
                name = string.Format("CH{0}", key.m_nChannelID);
                foreach (Channel.HardChannel ch in channels)
                {
                    if (key.m_nMachineID == ch.m_nMachineID && key.m_nMacChnID == ch.m_nMacChnID)
                    {
                        Algorithm.Signal s = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(ch);
                        name = s.GetName();
                    }
                }

                int start = this.DataGrid.Rows.Count;
                foreach (int interval in this.ExcursionIntervals)
                {
                    this.DataGrid.Rows.Add(new object[] { name });
                    // Each row's Tag holds its channel key.
                    this.DataGrid.Rows[this.DataGrid.Rows.Count - 1].Tag = key;
                }
                DataGrid.AddMergeColumn(0, start, DataGrid.Rows.Count - 1);
            }

            this.DataGrid.ResizeColumn();
        }
        protected override string ItemName
        {
            get { return "StrainZeroExcursion"; }
        }
        public override string TemplateName
        {
            get { return m_sTemplateName; }
        }
        /// <summary>
        /// Returns false only when the item is not configurable or the base declines; a cancelled
        /// dialog still returns true. The window is prefilled from a freshly read template, using
        /// the first range's standards, or the static list when there are none.
        /// </summary>
        public override bool ShowConfig()
        {
            if (!CurrentItem.Configurable)
            {
                return false;
            }

            if (!base.ShowConfig()) return false;
            m_template = m_templateHelper.Read(m_instrumentId, ItemName);
            StrainZeroTemplateWnd wnd = new StrainZeroTemplateWnd();
            if (m_template != null && m_template.ExtendParameter != null)
            {
                StrainZeroExtendParameter ep = m_template.ExtendParameter as StrainZeroExtendParameter;
                if (ep != null)
                {
                    wnd.Precision = ep.Precision;
                    wnd.WarmupMinutes = ep.WarmupMinutes;
                }
            }
            if (m_template != null && m_template.Ranges != null && m_template.Ranges.Count > 0)
            {
                wnd.ZeroIntervalMinutes.AddRange(m_template.Ranges[0].Standards);
            }
            else
            {
                wnd.ZeroIntervalMinutes.AddRange(m_staticInterval);
            }
            wnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            bool? res = wnd.ShowDialog();
            // On OK, the template is replaced by a new one with a single scope-0 range whose
            // standards are the window's intervals. It is then saved and pushed into the handler,
            // and InitializeTemplate rebuilds the grid.
            if (res.HasValue && res.Value == true)
            {
                m_template = new DecmarcateTemplate<int, int>();
                StrainZeroExtendParameter ep = new StrainZeroExtendParameter();
                ep.Precision = wnd.Precision;
                ep.WarmupMinutes = wnd.WarmupMinutes;
                m_template.ExtendParameter = ep;
                m_template.ShowStat = false;
                m_template.TemplateName = m_sTemplateName;
                m_template.Ranges.Clear();
                m_template.Ranges = new List<MeasureRange<int, int>>();
                MeasureRange<int, int> mr = new MeasureRange<int, int>();
                mr.Scope = 0;
                mr.Standards = new List<int>();
                mr.Standards.AddRange(wnd.ZeroIntervalMinutes);
                m_template.Ranges.Add(mr);
                m_templateHelper.Save(m_instrumentId, ItemName, m_template);
                this.CurrentItem.AverageBatch = ep.Delay;
                this.CurrentItem.Delay = ep.Delay;
                this.m_eventHandler.ResultPrecision = ep.Precision;
                this.m_eventHandler.WarmupMinutes = ep.WarmupMinutes;
                InitializeTemplate();
            }
            return true;
        }

        /// <summary>
        /// Calibrates only the first selected channel per call. Its hardware channel is found by
        /// machine and machine-channel ID, and its strain parameter decides the bridge type: full
        /// and half map to their positive variants, and every other type is treated as quarter.
        /// </summary>
        public override void DoDemarcate()
        {
            this.m_eventHandler.ExcursionIntervals = ExcursionIntervals;
            Channel_Key firstChannel = SelectedChannel[0]; //每次循环只检定一个通道
            List<HardChannel> channels = DemarcateEnv.Instance.UsefullChannels();
            List<HardChannel> items = channels.Where(w =>
            {
                if (w.m_nMachineID != firstChannel.m_nMachineID || w.m_nMacChnID != firstChannel.m_nMacChnID)
                {
                    return false;
                }
                return true;
            }).ToList();

            StrainParam param = items[0].m_MeasureInfo as StrainParam;
            BRIDGE_TYPE bridgeType = param.GetBridgeType();
            if (bridgeType == BRIDGE_TYPE.BRIDGE_FULL_TYPE)
            {
                m_eventHandler.StrainSourceBridgeType = StrainSourceBridgeType.PositiveFull;
            }
            else if (bridgeType == BRIDGE_TYPE.BRIDGE_HALF_TYPE)
            {
                m_eventHandler.StrainSourceBridgeType = StrainSourceBridgeType.PositiveHalf;
            }
            else
            {
                m_eventHandler.StrainSourceBridgeType = StrainSourceBridgeType.PositiveQuarter;
            }
            m_eventHandler.StrainSourceMeasureType = StrainSourceMeasureType.Strain;
            // All handler settings are applied before base.DoDemarcate starts the run.
            this.m_eventHandler.DataStorageFolder = DataStorageFolder;
            base.DoDemarcate();
        }

        protected override ADemarcateEventHandler EventHandler
        {
            get { return m_eventHandler; }
        }

        public override ADemarcateParameterControl ParameterControl
        {
            get { return m_paramCtrl; }
        }

        /// <summary>
        /// Configurable items get a copy of the template's first-range standards, falling back to
        /// the static list when the template or its standards are missing or empty.
        /// Non-configurable items get the static list for a continuous value of 2 and the dynamic
        /// list otherwise. The fixed lists are the shared static instances, so callers must not
        /// modify them.
        /// </summary>
        public List<int> ExcursionIntervals
        {
            get
            {
                if (CurrentItem.Configurable)
                {
                    if (m_template == null || m_template.Ranges == null || m_template.Ranges.Count < 1 || m_template.Ranges[0].Standards.Count < 1)
                    {
                        return m_staticInterval;
                    }
                    else
                    {
                        List<int> intervals = new List<int>();
                        foreach (int time in m_template.Ranges[0].Standards)
                        {
                            intervals.Add(time);
                        }
                        return intervals;
                    }
                }
                else
                {
                    if (m_zeroExcursionContinuous == 2)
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

        /// <summary>
        /// A query value of "1" for IsDH3820DemarcateExport selects the expression-helper export;
        /// any other value, including null, uses the base export.
        /// </summary>
        protected override void SaveGridData(DemarcateExport excelFile, string sheetName, int nRowIndex)
        {
            string strIsDH3820DemarcateExport = DemarcateEnv.Instance.SysMainController.GetQuery().GetDataValue("IsDH3820DemarcateExport");
            if (strIsDH3820DemarcateExport == "1")
            {//动态标定结果保存格式
             //动应变零点漂移及零点变化
                StrainZeroExpressionHelper sezaProvider = new StrainZeroExpressionHelper();

                StrainZeroParameter param = this.m_paramCtrl.Parameter as StrainZeroParameter;
                // Without a template, a single scope-0 range is built from the current intervals,
                // so the exporter gets the same intervals the grid was built from.
                List<MeasureRange<int, int>> ranges = this.m_template != null ? this.m_template.Ranges : null;
                if (ranges == null)
                {
                    ranges = new List<MeasureRange<int, int>>();
                    MeasureRange<int, int> mr = new MeasureRange<int, int>();
                    mr.Scope = 0;
                    mr.Standards = this.ExcursionIntervals;
                    ranges.Add(mr);
                }
                sezaProvider.SetParam(this.DataGrid, param.IsSTExport, ranges);
                sezaProvider.Export(excelFile, sheetName, nRowIndex);
            }
            else
            {
                base.SaveGridData(excelFile, sheetName, nRowIndex);
                // In this layout, columns 5 and 6 are merged with empty text on row 10 and on
                // every exported grid row, starting at nRowIndex.
                if (DemarcateEnv.IsSpecial43018Demarcate)
                {
                    excelFile.AddMergeCellValue(10, 5, 10, 6, "");
                    for (int i = 0; i < DataGrid.Rows.Count; i++)
                    {
                        int rowCount = nRowIndex + i;
                        excelFile.AddMergeCellValue(rowCount, 5, rowCount, 6, "");
                    }
                }
            }
        }

    }
}
