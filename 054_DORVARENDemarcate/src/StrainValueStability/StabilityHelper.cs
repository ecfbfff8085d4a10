/*
 * Runs the strain value stability calibration item. For each selected channel, the grid holds one
 * row per time interval, taken from one of two fixed lists chosen by the continuity setting of the
 * parameter control. Precisions, averaging and delay are loaded in InitializeTemplate and edited
 * in ShowConfig. DoDemarcate hands the intervals, the entered scope and the first channel's bridge
 * type to the handler before starting. Changing the continuity setting rebuilds the grid at once
 * with the other interval list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObdeVio;
using DORVAREN.Demarcate.StrainValueStability;
using System.Windows;
using Channel;
using Algorithm;
using System.Windows.Controls;

namespace DORVAREN.Demarcate.StrainValueStability
{
    internal sealed class StabilityHelper : ADemarcateStrainSourceHelper
    {
        /// <summary>
        /// 通道名
        /// </summary>
        public const int COL_CHN_NAME = 0;
        /// <summary>
        /// 采集时间
        /// </summary>
        public const int COL_DEC_TIME = 1;
        /// <summary>
        /// 满量
        /// </summary>
        public const int COL_FULL_VAL = 2;
        /// <summary>
        /// 零点
        /// </summary>
        public const int COL_ZERO_VAL = 3;
        /// <summary>
        /// 变化量
        /// </summary>
        public const int COL_ERROR = 4;
        /// <summary>
        /// 结果
        /// </summary>
        public const int COL_RESULT = 5;



        #region//字段
        
        /// <summary>
        /// 模板名
        /// </summary>
        private string m_sTemplateName = string.Empty;
        /// <summary>
        /// 值稳定性参数
        /// </summary>
        StabilityParameterControl m_paramCtrl = new StabilityParameterControl();
        /// <summary>
        /// 稳定性处理模块
        /// </summary>
        private StabilityEventHandler m_eventHandler;
        /// <summary>
        /// These interval lists are shared by all instances and are filled once in the static
        /// constructor.
        /// </summary>
        private static readonly List<int> m_staticInterval;
        private static readonly List<int> m_dynamicInterval;
        /// <summary>
        /// A value of 2 selects m_staticInterval in StabilityIntervals; any other value selects
        /// m_dynamicInterval.
        /// </summary>
        private int m_stabilityContinuous = 2;

        #endregion



        //============构造====================================//


        public StabilityHelper()
        {
            // The handler is created once per helper and kept across InitializeTemplate calls, so
            // its Demarcated subscription is made only here.
            m_eventHandler = new StabilityEventHandler();
            m_eventHandler.Demarcated += new EventHandler(OnDecmarcated);

            m_paramCtrl.SelectedContinuousChanged += new EventHandler<SelectedStabilityContinuousChangedEventArgs>(OnSelectedStabilityContinuousChanged);
        }



        //==========事件=========================================//

        private void OnSelectedStabilityContinuousChanged(object sender, SelectedStabilityContinuousChangedEventArgs e)
        {
            // The value must be stored first, because InitializeGrid reads StabilityIntervals,
            // which depends on it.
            m_stabilityContinuous = e.Continuous;
            InitializeGrid();
        }
        private void OnDecmarcated(object sender, EventArgs e)
        {
            OnDemarcated(e);
        }


        //=============方法=========================================//



        public override void InitializeTemplate()
        {
            int machineId, modeId;

            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out machineId, out modeId);

            // The template name is always the item description; this item stores only extended
            // parameters, not a range template.
            m_sTemplateName = CurrentItem.Description;
            m_eventHandler.CurrentDemarcateItem = CurrentItem;
            m_eventHandler.DataGrid = DataGrid;
            m_eventHandler.Precision = Precision;

            DecmarcateTemplateHelper<int, int> helper = new DecmarcateTemplateHelper<int, int>();
            helper.ScopeConverter = new Converter<string, int>(Convert.ToInt32);
            helper.StandardConverter = new Converter<string, int>(Convert.ToInt32);

            StrainStabilityExtendTemplate parameters = helper.ReadExtendParameter(machineId, ItemName) as StrainStabilityExtendTemplate;
            // If nothing is stored, the handler and the item keep whatever settings they already
            // had.
            if (parameters != null)
            {
                m_eventHandler.ResultPrecision = parameters.ResultPrecision;
                m_eventHandler.ErrorPrecision = parameters.ErrorPrecision;
                CurrentItem.AverageBatch = parameters.AverageBatchCount;
                CurrentItem.Delay = parameters.DelayMilliseconds;
            }

            base.InitializeTemplate();


            InitializeGrid();


            base.InitializeTemplate();
        }

        private void InitializeGrid()
        {
            // Rows, merge spans and columns are cleared so that a rebuild after a continuity
            // change leaves no rows from the previous interval list.
            DataGrid.Rows.Clear();
            DataGrid.DictorySpanRows.Clear();
            DataGrid.Columns.Clear();

            DataGrid.Columns.Add(CreateTextBoxColumn("ColChnName", MultiLanguage.GetText(35450)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColTime", MultiLanguage.GetText(35594)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColFull", MultiLanguage.GetText(35595)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColZero", MultiLanguage.GetText(35596)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColChange", MultiLanguage.GetText(35597)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColResult2", MultiLanguage.GetText(35457)));

            // Only the channel name column is merged, so auto width applies to columns 1 through
            // 5.
            DataGrid.AddMergeColumnName("ColChnName");

            for (int i = 1; i < DataGrid.Columns.Count; i++)
            {
                DataGrid.AddAutoWidthColumn(i);
            }

            List<HardChannel> hardChannels = DemarcateEnv.Instance.UsefullChannels();

            foreach (Channel_Key channel in SelectedChannel)
            {
                string chnName = string.Format("CH{0}", channel.m_nChannelID);

                foreach (HardChannel hardChn in hardChannels)
                {
                    if (channel.m_nMachineID == hardChn.m_nMachineID && channel.m_nMacChnID == hardChn.m_nMacChnID)
                    {
                        Signal signal = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(hardChn);
                        chnName = signal.GetName();
                    }
                }

                int rowStart = DataGrid.Rows.Count;

                // The interval value itself is not written; only the count matters. The static
                // list gives 6 rows per channel and the dynamic list gives 11.
                foreach (int interval in StabilityIntervals)
                {
                    DataGrid.Rows.Add(chnName);
                    DataGrid.Rows[DataGrid.Rows.Count - 1].Tag = channel;


                }

                // Column 0 is merged over this channel's rows, for example rows 6 to 11 for the
                // second channel with the static list.
                DataGrid.AddMergeColumn(0, rowStart, DataGrid.Rows.Count - 1);
            }
            DataGrid.ResizeColumn();
        }


        protected override string ItemName
        {
            get { return "StrainValueStability"; }
        }
        public override string TemplateName
        {
            get { return m_sTemplateName; }
        }
        protected override ADemarcateEventHandler EventHandler
        {
            get { return m_eventHandler; }
        }
        public override void DoDemarcate()
        {

            List<HardChannel> channels = DemarcateEnv.Instance.UsefullChannels(2);

            int minScope = 0;
            StabilityParameter parameter = m_paramCtrl.Parameter as StabilityParameter;
            // A missing parameter object or empty scope text aborts with an information box before
            // anything is passed to the handler.
            if (parameter == null || parameter.Scope.Length < 1)
            {
                System.Windows.Forms.MessageBox.Show(MultiLanguage.GetText(35598), MultiLanguage.GetText(35333), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Convert.ToInt32 throws on non-numeric scope text. The parsed value is handed to the
            // handler as MaxScope.
            minScope = Convert.ToInt32(parameter.Scope);

            m_eventHandler.StabilityIntervals = StabilityIntervals;
            m_eventHandler.MaxScope = minScope;
            m_eventHandler.DataStorageFolder = DataStorageFolder;

            // Only the first selected channel is inspected. It must match an entry returned by
            // UsefullChannels(2), otherwise hardChannels[0] throws.
            Channel_Key firstChannel = SelectedChannel[0];

            List<HardChannel> hardChannels = channels.Where(e => { if (e.m_nMachineID != firstChannel.m_nMachineID || e.m_nMacChnID != firstChannel.m_nMacChnID) return false; return true; }).ToList();

            StrainParam info = hardChannels[0].m_MeasureInfo as StrainParam;
            BRIDGE_TYPE brideType = info.GetBridgeType();
            // Full and half bridges map to their positive source types; every other bridge type is
            // sent as a quarter bridge.
            if (brideType == BRIDGE_TYPE.BRIDGE_FULL_TYPE)
            {
                m_eventHandler.StrainSourceBridgeType = StrainSourceBridgeType.PositiveFull;
            }
            else if (brideType == BRIDGE_TYPE.BRIDGE_HALF_TYPE)
            {
                m_eventHandler.StrainSourceBridgeType = StrainSourceBridgeType.PositiveHalf;
            }
            else
            {
                m_eventHandler.StrainSourceBridgeType = StrainSourceBridgeType.PositiveQuarter;
            }
            m_eventHandler.StrainSourceMeasureType = StrainSourceMeasureType.Strain;
            base.DoDemarcate();
        }

        public override bool ShowConfig()
        {

            // Configuration stops here if the base class refuses it.
            if (!base.ShowConfig())
            {
                return false;
            }

            int machineId, modeId;

            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out machineId, out modeId);

            DecmarcateTemplateHelper<int, int> helper = new DecmarcateTemplateHelper<int, int>();
            helper.ScopeConverter = new Converter<string, int>(Convert.ToInt32);
            helper.StandardConverter = new Converter<string, int>(Convert.ToInt32);


            StrainStabilityExtendTemplate parameters = helper.ReadExtendParameter(machineId, ItemName) as StrainStabilityExtendTemplate;
            // Defaults are used when nothing is stored, so the window always receives a parameter
            // object.
            if (parameters == null)
            {
                parameters = new StrainStabilityExtendTemplate();
            }


            StrainStabilityTemplateWindow window = new StrainStabilityTemplateWindow();
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.ExtendParameter = parameters;

            bool? showDialog = window.ShowDialog();
            // Only an explicit OK saves the extended template and copies its precisions, averaging
            // count and delay onto the handler and the item. A cancel changes nothing.
            if (showDialog.HasValue && showDialog.Value)
            {
                helper.SaveExtendTemplate(machineId, ItemName, window.ExtendParameter);

                m_eventHandler.ResultPrecision = window.ExtendParameter.ResultPrecision;
                m_eventHandler.ErrorPrecision = window.ExtendParameter.ErrorPrecision;
                CurrentItem.AverageBatch = window.ExtendParameter.AverageBatchCount;
                CurrentItem.Delay = window.ExtendParameter.DelayMilliseconds;
            }

            return showDialog.HasValue && showDialog.Value;
        }

        public override ADemarcateParameterControl ParameterControl
        {
            get { return m_paramCtrl; }
        }

        static StabilityHelper()
        {
            m_staticInterval = new List<int>();
            m_dynamicInterval = new List<int>();

            m_staticInterval.Clear();
            m_dynamicInterval.Clear();

            // The static list has 6 entries ending at 120 and the dynamic list has 11 ending at
            // 240; both start at 0.
            m_staticInterval.AddRange(new int[] { 0, 15, 30, 60, 90, 120 });
            m_dynamicInterval.AddRange(new int[] { 0, 15, 30, 45, 60, 90, 120, 150, 180, 210, 240 });
        }

        public List<int> StabilityIntervals
        {
            get
            {

                if (m_stabilityContinuous == 2)
                {
                    return m_staticInterval;
                }
                return m_dynamicInterval;
            }
        }


        protected override void SaveGridData(DemarcateExport excelFile, string sheetName, int nRowIndex)
        {
            base.SaveGridData(excelFile, sheetName, nRowIndex);

            // Only when the special flag is set does the exported sheet get empty merged cells
            // spanning columns 5 to 6. One merge goes on row 10, and one goes on each grid row
            // offset by nRowIndex. For example, nRowIndex 12 with 3 grid rows merges rows 12, 13
            // and 14.
            if (DemarcateEnv.IsSpecial43018Demarcate)
            {
                excelFile.AddMergeCellValue(10, 5, 10, 6, "");
                for (int i = 0; i < DataGrid.Rows.Count; i++)
                {
                    int j = nRowIndex + i;
                    excelFile.AddMergeCellValue(j, 5, j, 6, "");
                }
            }
        }
    }
}
