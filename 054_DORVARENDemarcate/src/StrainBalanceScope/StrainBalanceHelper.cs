/*
 * Runs the strain-balance scope calibration item. It loads a per-instrument template of measuring
 * ranges with standard strain values, lets the user edit that template in a dialog, lays out the
 * result grid, and prepares the event handler that performs the run. InitializeTemplate must run
 * before DoDemarcate, because it creates m_eventHandler, wires its Demarcated event to
 * OnDemarcated and fills m_Template. DoDemarcate then adds the bridge type of the first selected
 * channel. Scope changes from the parameter control rewrite the stored template and rebuild the
 * grid with one positive and one negative row per standard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORVAREN.Demarcate.StrainBalanceScope;
using ObdeVio;
using System.Windows.Forms;
using Algorithm;
using System.Windows.Documents;
using System.Windows;
using Channel;
using System.Windows.Controls;


namespace DORVAREN.Demarcate.StrainBalanceScope
{
    /// <summary>
    /// Template reads and writes all go through DecmarcateTemplateHelper, keyed by the default
    /// instrument's machine ID and ItemName.
    /// </summary>
    internal class StrainBalanceHelper : ADemarcateStrainSourceHelper
    {




        /// <summary>
        /// 通道名列
        /// </summary>
        public const int COL_CHANNEL_NAME = 0;
        /// <summary>
        /// 量程
        /// </summary>
        public const int COL_SCOPE = 1;
        /// <summary>
        /// 输入应变值
        /// </summary>
        public const int COL_INPUT_STRAINGUAGE = 2;
        /// <summary>
        /// 结果
        /// </summary>
        public const int COL_RESULT = 3;

        /// <summary>
        /// 标定量程
        /// </summary>
        private List<MeasureRange<StrainBalanceRangeValue, int>> m_Template;
        /// <summary>
        /// 模板名
        /// </summary>
        private string m_sTemplateName = string.Empty;
        /// <summary>
        /// 标定执行对象
        /// </summary>
        private StrainBalanceEventHandler m_eventHandler;
        /// <summary>
        /// 参数控制
        /// </summary>
        StrainBalanceScopeControl m_ParameterCtrl = new StrainBalanceScopeControl();

        public StrainBalanceHelper()
        {
            // This subscription is made once for the helper's lifetime, whereas the handler's
            // Demarcated subscription is redone on every InitializeTemplate.
            m_ParameterCtrl.SelectedScopeChanged += new EventHandler<StrainBalanceScopeControl.ScopeChangedEventArgs>(OnSelectedScopeChanged);
        }

        //======方法重载===================================================//

        private void OnHanderCompleted(object sender, EventArgs e)
        {
            // Relays completion of the run from the current handler to the base class.
            OnDemarcated(e);
        }
        /// <summary>
        /// 执行标定方法名
        /// </summary>
        protected override string ItemName
        {
            get
            {
                // This key selects the stored template in every ReadTemplate and SaveTemplate
                // call, so changing it detaches the item from templates saved earlier.
                return "StrainBalanceScope";
            }
        }

        public override string TemplateName
        {
            get { return m_sTemplateName; }
        }
        /// <summary>
        /// 该标定项的执行对象
        /// </summary>
        protected override ADemarcateEventHandler EventHandler
        {
            get { return m_eventHandler; }
        }

        public override ADemarcateParameterControl ParameterControl
        {
            get { return m_ParameterCtrl; }
        }

        public override bool ShowConfig()
        {
            // If the base class refuses configuration, no template is read and no dialog is shown.
            if (!base.ShowConfig())
            {
                return false;
            }

            int machineId, modeId;

            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out machineId, out modeId);

            StrainBalanceScopWnd wnd = new StrainBalanceScopWnd();
            wnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            DecmarcateTemplateHelper<StrainBalanceRangeValue, int> helper = new DecmarcateTemplateHelper<StrainBalanceRangeValue, int>();
            // Each stored scope text is parsed into a StrainBalanceRangeValue, and each standard
            // text is parsed with Convert.ToInt32, which throws on non-numeric text.
            helper.ScopeConverter = new Converter<string, StrainBalanceRangeValue>(StrainBanlanceRangeValueConverter.ToStrainBalanceRange);
            helper.StandardConverter = new Converter<string, int>(Convert.ToInt32);


            string templateName = string.Empty;
            bool canBatch = false;
            ExtendTemplateParameter param;
            // templateName and canBatch are passed by ref and receive the stored values. canBatch
            // is written back unchanged on save.
            wnd.MeasureRanges = helper.ReadTemplate(machineId, ItemName, ref templateName, ref canBatch, out param);

            StrainBalanceExtendTemplate extendParam = param as StrainBalanceExtendTemplate;
            // A missing or differently typed extended parameter is replaced by defaults, so the
            // window always receives a non-null object.
            if (extendParam == null)
            {
                extendParam = new StrainBalanceExtendTemplate();
            }
            // m_sTemplateName takes the stored name here, even if the dialog is later cancelled.
            wnd.TemplateName = m_sTemplateName = templateName;
            wnd.ExtendTemplate = extendParam;

            // An empty stored name falls back to the calibration item's description.
            if (wnd.TemplateName.Length < 1)
            {
                wnd.TemplateName = CurrentItem.Description;
            }
            wnd.Owner = System.Windows.Application.Current.MainWindow;
            bool? showDialog = wnd.ShowDialog();
            // Only an explicit true from the nullable ShowDialog result counts as confirmation.
            // Only then is the template saved and the delay, averaging count and both precisions
            // copied onto the item and the handler.
            if (showDialog.HasValue && showDialog.Value)
            {
                helper.SaveTemplate(machineId, ItemName, wnd.TemplateName, canBatch, wnd.MeasureRanges, wnd.ExtendTemplate);
                m_sTemplateName = wnd.TemplateName;



                CurrentItem.Delay = wnd.ExtendTemplate.DelayMilliseconds;
                CurrentItem.AverageBatch = wnd.ExtendTemplate.AverageBatchCount;
                m_eventHandler.ResultPrecision = wnd.ExtendTemplate.ResultPrecision;
                m_eventHandler.ErrorPrecision = wnd.ExtendTemplate.ErrorPrecision;
            }
            return showDialog.HasValue && showDialog.Value;
        }

        public override void InitializeTemplate()
        {
            int machineId, modeId;

            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out machineId, out modeId);
            // The old handler is unsubscribed first so a replaced handler can no longer raise
            // OnDemarcated for this helper.
            if (m_eventHandler != null)
            {
                m_eventHandler.Demarcated -= new EventHandler(OnHanderCompleted);
            }
            if (CurrentItem.CanBatch)
            {
                m_eventHandler = new StrainBalanceEventHandler();
            }
            else
            {
                m_eventHandler = new StrainBalanceEventHandler();
            }

            m_eventHandler.Demarcated += new EventHandler(OnHanderCompleted);
            base.InitializeTemplate();

            DecmarcateTemplateHelper<StrainBalanceRangeValue, int> helper = new DecmarcateTemplateHelper<StrainBalanceRangeValue, int>();
            helper.ScopeConverter = new Converter<string, StrainBalanceRangeValue>(StrainBanlanceRangeValueConverter.ToStrainBalanceRange);
            helper.StandardConverter = new Converter<string, int>(Convert.ToInt32);

            bool canBatch = false;
            ExtendTemplateParameter param;
            m_Template = helper.ReadTemplate(machineId, ItemName, ref m_sTemplateName, ref canBatch, out param);

            // When nothing usable is stored, the name falls back to the item description.
            // m_Template may still be null, and then no rows are produced below.
            if (m_Template == null || m_Template.Count < 1)
            {
                m_sTemplateName = CurrentItem.Description;
            }
            StrainBalanceExtendTemplate extendParam = param as StrainBalanceExtendTemplate;
            if (extendParam == null)
            {
                extendParam = new StrainBalanceExtendTemplate();
            }
            CurrentItem.AverageBatch = extendParam.AverageBatchCount;
            CurrentItem.Delay = extendParam.DelayMilliseconds;
            m_eventHandler.ResultPrecision = extendParam.ResultPrecision;
            m_eventHandler.ErrorPrecision = extendParam.ErrorPrecision;
            m_eventHandler.CurrentDemarcateItem = CurrentItem;
            m_eventHandler.DataGrid = DataGrid;
            m_eventHandler.Precision = Precision;
            // The grid is rebuilt from scratch: rows, recorded merge spans and columns are all
            // cleared before the four columns are added in the order of the COL_ constants.
            DataGrid.Rows.Clear();
            DataGrid.DictorySpanRows.Clear();
            DataGrid.Columns.Clear();
            DataGrid.Columns.Add(CreateTextBoxColumn("ColChnName", MultiLanguage.GetText(35450)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColScope", MultiLanguage.GetText(35538)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColInputStrainGuage", MultiLanguage.GetText(35539)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColResult", MultiLanguage.GetText(35540)));

            // Channel name and scope cells are merged vertically, so the auto-width loop starts at
            // column 2 and sizes only the input and result columns.
            DataGrid.AddMergeColumnName("ColChnName");
            DataGrid.AddMergeColumnName("ColScope");



            for (int i = 2; i < DataGrid.Columns.Count; i++)
            {
                DataGrid.AddAutoWidthColumn(i);
            }

            List<HardChannel> hardChannels = DemarcateEnv.Instance.UsefullChannels();

            foreach (Channel_Key channel in SelectedChannel)
            {
                // The default label is "CH" plus the channel ID, for example CH3. It is replaced
                // by the signal name of a matching hardware channel; if several channels match,
                // the last one wins.
                string chnName = string.Format("CH{0}", channel.m_nChannelID);

                foreach (HardChannel hardChn in hardChannels)
                {
                    if (channel.m_nMachineID == hardChn.m_nMachineID && channel.m_nMacChnID == hardChn.m_nMacChnID)
                    {
                        Signal signal = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(hardChn);
                        chnName = signal.GetName();
                    }
                }


                if (m_Template != null)
                {
                    int chnRowStart = DataGrid.Rows.Count;
                    foreach (MeasureRange<StrainBalanceRangeValue, int> range in m_Template)
                    {
                        int rowStart = DataGrid.Rows.Count;

                        foreach (int standard in range.Standards)
                        {


                            // Each standard yields two rows tagged with the channel, positive
                            // first and then negated. A range with standards 100 and 500 therefore
                            // gives rows 100, -100, 500, -500.
                            DataGrid.Rows.Add(chnName, range.Scope.ScopeVal);
                            DataGrid.Rows[DataGrid.Rows.Count - 1].Cells[COL_INPUT_STRAINGUAGE].Value = standard;
                            DataGrid.Rows[DataGrid.Rows.Count - 1].Tag = channel;

                            DataGrid.Rows.Add(chnName, range.Scope.ScopeVal);
                            DataGrid.Rows[DataGrid.Rows.Count - 1].Cells[COL_INPUT_STRAINGUAGE].Value = standard * -1;
                            DataGrid.Rows[DataGrid.Rows.Count - 1].Tag = channel;
                        }

                        // The scope cell is merged across the rows this range just added, such as
                        // the four rows in the example above. The channel name is then merged
                        // across all of the channel's rows.
                        DataGrid.AddMergeColumn(COL_SCOPE, rowStart, DataGrid.Rows.Count - 1);
                    }

                    DataGrid.AddMergeColumn(COL_CHANNEL_NAME, chnRowStart, DataGrid.Rows.Count - 1);
                }
            }
            DataGrid.ResizeColumn();
        }
        public override void DoDemarcate()
        {

            m_eventHandler.Template = m_Template;
            // SelectedChannel must be non-empty and its first entry must match a usable hardware
            // channel, otherwise the indexing below throws. Only that channel's bridge type is
            // used for the whole run.
            Channel_Key firstChannel = SelectedChannel[0];

            List<HardChannel> hardChannels = DemarcateEnv.Instance.UsefullChannels();
            List<HardChannel> SelectChannels = hardChannels.Where(e =>
            {
                if (e.m_nMachineID != firstChannel.m_nMachineID || e.m_nMacChnID != firstChannel.m_nMacChnID) return false; return true;
            }).ToList();

            // Full and half bridges map to their positive source types; any other bridge type is
            // sent as a quarter bridge.
            StrainParam info = SelectChannels[0].m_MeasureInfo as StrainParam;
            BRIDGE_TYPE brideType = info.GetBridgeType();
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

            m_eventHandler.DataStorageFolder = DataStorageFolder;
            // All handler settings are in place before base.DoDemarcate is called.
            m_eventHandler.StrainSourceMeasureType = StrainSourceMeasureType.Strain;

            base.DoDemarcate();
        }


        public virtual void OnSelectedScopeChanged(object sender, StrainBalanceScopeControl.ScopeChangedEventArgs args)
        {

            // The tip is shown during the rewrite and hidden at the end, whether or not a template
            // was found.
            DemarcateEnv.Instance.SysMainController.ShowTip(MultiLanguage.GetText(35541), false);
            int machineId, modeId;

            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out machineId, out modeId);

            bool canBatch = false;
            DecmarcateTemplateHelper<StrainBalanceRangeValue, int> helper = new DecmarcateTemplateHelper<StrainBalanceRangeValue, int>();
            helper.ScopeConverter = new Converter<string, StrainBalanceRangeValue>(StrainBanlanceRangeValueConverter.ToStrainBalanceRange);
            helper.StandardConverter = new Converter<string, int>(Convert.ToInt32);

            // This overload reads no extended parameters, and the SaveTemplate call below passes
            // none.
            m_Template = helper.ReadTemplate(machineId, ItemName, ref m_sTemplateName, ref canBatch);

            // The template is updated whenever it has at least one range.
            if (m_Template != null && m_Template.Count > 0)
            {
                for (int i = 0; i < m_Template.Count; i++)
                {
                    MeasureRange<StrainBalanceRangeValue, int> range = m_Template[i];
                    // The inner loop only matches j against ScopeIndex, so each range takes
                    // ListScope[ScopeIndex] as an int. For example, ScopeIndex 2 with the list
                    // 500, 1000, 2000 gives 2000. A range whose index lies outside the list keeps
                    // its old value.
                    for (int j = 0; j < args.ListScope.Count; j++)
                    {
                        if (j == range.Scope.ScopeIndex)
                        {
                            range.Scope.ScopeVal = Convert.ToInt32(args.ListScope[j]);
                            break;
                        }
                    }


                }
                // The edited ranges are written back under the same name and batch flag before the
                // grid is rebuilt from them.
                helper.SaveTemplate(machineId, ItemName, m_sTemplateName, canBatch, m_Template);

                m_eventHandler.CurrentDemarcateItem = CurrentItem;
                m_eventHandler.DataGrid = DataGrid;
                m_eventHandler.Precision = Precision;
                DataGrid.Rows.Clear();
                DataGrid.DictorySpanRows.Clear();
                DataGrid.Columns.Clear();
                DataGrid.Columns.Add(CreateTextBoxColumn("ColChnName", MultiLanguage.GetText(35450)));
                // The scope column header here uses a different text ID than in
                // InitializeTemplate.
                DataGrid.Columns.Add(CreateTextBoxColumn("ColScope", MultiLanguage.GetText(35542)));
                DataGrid.Columns.Add(CreateTextBoxColumn("ColInputStrainGuage", MultiLanguage.GetText(35539)));
                DataGrid.Columns.Add(CreateTextBoxColumn("ColResult", MultiLanguage.GetText(35540)));

                DataGrid.AddMergeColumnName("ColChnName");
                DataGrid.AddMergeColumnName("ColScope");


                for (int i = 2; i < DataGrid.Columns.Count; i++)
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

                    // Rows follow the same positive-then-negative pattern as InitializeTemplate,
                    // with one pair per standard in each range.
                    foreach (MeasureRange<StrainBalanceRangeValue, int> range in m_Template)
                    {
                        foreach (int standard in range.Standards)
                        {
                            DataGrid.Rows.Add(chnName, range.Scope.ScopeVal);
                            DataGrid.Rows[DataGrid.Rows.Count - 1].Cells[COL_INPUT_STRAINGUAGE].Value = standard;
                            DataGrid.Rows[DataGrid.Rows.Count - 1].Tag = channel;

                            DataGrid.Rows.Add(chnName, range.Scope.ScopeVal);
                            DataGrid.Rows[DataGrid.Rows.Count - 1].Cells[COL_INPUT_STRAINGUAGE].Value = standard * -1;
                            DataGrid.Rows[DataGrid.Rows.Count - 1].Tag = channel;
                        }

                    }
                }
                DataGrid.ResizeColumn();
            }
            DemarcateEnv.Instance.SysMainController.HideTip();

        }
    }
}
