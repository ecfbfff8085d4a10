/*
 * Configures, runs and exports strain-value demarcation. Per machine, a template of measure ranges
 * and their integer standards is read, together with extend settings for reverse measurement,
 * standard differences, loops and delays. From these it builds a grid with a positive and a
 * negative column group and one row per selected channel and standard. A handler is chosen per
 * item and does the measuring into that grid. InitializeTemplate must run before DoDemarcate,
 * because it creates the handler and the template state that DoDemarcate and the grid builder
 * read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Forms.DataVisualization.Charting;
using System.Xml;
using Channel;
using ObdeVio;
using WinFormClient = System.Windows.Forms;
namespace DORVAREN.Demarcate.StrainValue
{
    /// <summary>
    /// 应变值
    /// </summary>
    internal sealed class StrainValueHelper : ADemarcateStrainSourceHelper
    {
        /// <summary>
        /// The indices follow the order in which InitializeGrid adds its columns. The members
        /// without explicit values continue the count: PositiveStandardDiff is 6, NegativeStandard
        /// is 7 and NegativeStandardDiff is 11. Row building writes cells through these indices, so
        /// the column order and this enum must change together.
        /// </summary>
        public enum StrainValueGridColumn
        {
            ChannelName = 0,
            Scope = 1,
            PositiveStandard = 2,
            PositiveTarget = 3,
            PositiveError = 4,
            PositiveResult = 5,
            PositiveStandardDiff,//正向标准差
            NegativeStandard,
            NegativeTarget,
            NegativeError,
            NegativeResult,
            NegativeStandardDiff,//反向标准差
        }

        /// <summary>
        /// Replaced on each InitializeTemplate call, and its completion event is moved to the new
        /// instance at that point.
        /// </summary>
        private AStrainValueEventHandler m_strainHandler;
        /// <summary>
        /// Ranges, each with a scope and its list of standards. The template is read from storage,
        /// drives the grid rows and is given to the handler in DoDemarcate.
        /// </summary>
        private List<MeasureRange<StrainRangeValue, int>> m_Template;
        /// <summary>
        /// Null until ShowConfig is confirmed or InitializeTemplate runs. LoopCount and
        /// IsMaxStandardError fall back to 1 and false while it is null.
        /// </summary>
        private StrainValueExtendTemplate _extendTemplate;
        /// <summary>
        /// Passed by ref to ReadTemplate, which can replace it with the stored name. When no stored
        /// template exists, the current item's description is used instead.
        /// </summary>
        private string m_sTemplateName = String.Empty;
        
        private StrainBalanceScope.StrainBalanceScopeControl m_ParameterCtrl = new StrainBalanceScope.StrainBalanceScopeControl();
        private StrainValueReviseCoffieHelper m_coffieHelper = new StrainValueReviseCoffieHelper();

        /// <summary>
        /// Choosing new scopes in the parameter control rewrites the stored template and rebuilds
        /// the grid through this subscription.
        /// </summary>
        public StrainValueHelper()
        {
            m_ParameterCtrl.SelectedScopeChanged += OnSelectedScopeChanged;
        }

        /// <summary>
        /// Passes the handler's completion on to the base class first and only then stops sampling.
        /// </summary>
        private void OnHanderCompleted(object sender, EventArgs e)
        {
            OnDemarcated(e);
            DemarcateEnv.Instance.SysMainController.StopSample(false);
        }

        /// <summary>
        /// Opens the template dialog filled from the stored template and returns true only when the
        /// user confirms. On confirm it saves the template and copies delay, average batch count
        /// and mode into the current item. It returns false at once when the base check fails,
        /// without reading anything.
        /// </summary>
        public override bool ShowConfig()
        {
            if (!base.ShowConfig ())
                return false;
            int nMachine, nInstrumentTypeID;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out nMachine, out nInstrumentTypeID);
            StrainValueTemplateWnd wnd = new StrainValueTemplateWnd();
            wnd.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            DecmarcateTemplateHelper<StrainRangeValue, int> helper = new DecmarcateTemplateHelper<StrainRangeValue, int>();
            helper.ScopeConverter = StrainRangeValueConverter.ToStrainValueRange;
            helper.StandardConverter = Convert.ToInt32;
            string sTemplateName = string.Empty;
            // Read from storage and written back unchanged on save, because the dialog never
            // touches this flag.
            bool bReverseEnabled = false;
            ExtendTemplateParameter objParameter;

            wnd.MeasureRanges = helper.ReadTemplate(nMachine, ItemName, ref sTemplateName, ref bReverseEnabled, out objParameter);
            m_sTemplateName = sTemplateName;
            wnd.TemplateName = m_sTemplateName;
            if (wnd.TemplateName.Length < 1)
                wnd.TemplateName = CurrentItem.Description;

            // The dialog receives the stored extend settings and the item's mode only when the
            // stored parameter is a StrainValueExtendTemplate; otherwise it keeps its own
            // defaults.
            if (objParameter != null && objParameter is StrainValueExtendTemplate)
            {
                wnd.ExtendTemplate = objParameter as StrainValueExtendTemplate;
                if (wnd.ExtendTemplate == null)
                    wnd.ExtendTemplate = new StrainValueExtendTemplate();
                wnd.Mode = CurrentItem.Mode;
            }

            wnd.Owner = System.Windows.Application.Current.MainWindow;
            bool? bDialogResult = wnd.ShowDialog();
            // A cancelled or closed dialog gives null or false, so nothing is saved and
            // _extendTemplate stays as it was.
            if (bDialogResult != null && bDialogResult.Value)
            {
                objParameter = wnd.ExtendTemplate;
                helper.SaveTemplate(nMachine, ItemName, wnd.TemplateName, bReverseEnabled, wnd.MeasureRanges, objParameter);
                m_sTemplateName = wnd.TemplateName;

                // Keeping the dialog's settings here lets LoopCount, IsMaxStandardError and the
                // next grid build use them straight away.
                _extendTemplate = wnd.ExtendTemplate;
                CurrentItem.Delay = wnd.ExtendTemplate.DelayMilliseconds;
                CurrentItem.AverageBatch = wnd.ExtendTemplate.AverageBatchCount;
                CurrentItem.Mode = wnd.Mode;
            }
            return bDialogResult != null && bDialogResult.Value;
        }

        protected override ADemarcateEventHandler EventHandler
        {
            get { return m_strainHandler; }
        }

        protected override string ItemName
        {
            get { return "StrainValue"; }
        }

        public override string TemplateName
        {
            get { return m_sTemplateName; }
        }

        protected override int LoopCount
        {
            get
            {
                if (_extendTemplate != null)
                    return _extendTemplate.LoopCount;
                return 1;
            }
        }

        protected override bool IsMaxStandardError
        {
            get
            {
                return _extendTemplate != null && _extendTemplate.MaxStandardValError;
            }
        }

        public override ADemarcateParameterControl ParameterControl
        {
            get
            {
                return m_ParameterCtrl;
            }
        }

        /// <summary>
        /// The current channel selection is copied into the helper on every read, so callers always
        /// get it up to date.
        /// </summary>
        public override ReviseCoffieHelper CoffieHelper
        {
            get
            {
                m_coffieHelper.SelectedChannels = SelectedChannel;
                return m_coffieHelper;
            }
        }

        /// <summary>
        /// Clears rows, span ranges and columns, then adds twelve columns in StrainValueGridColumn
        /// order. The last five form the negative group and stay hidden unless AllowReverse is set,
        /// and both standard-difference columns also need StandardDiffEnabled. _extendTemplate is
        /// read without a null check, so it must be assigned first.
        /// </summary>
        private void InitializeGrid()
        {
            DataGrid.Rows.Clear();
            DataGrid.DictorySpanRows.Clear();
            DataGrid.Columns.Clear();
            DataGrid.Columns.Add(CreateTextBoxColumn("ColChnName", MultiLanguage.GetText(35450)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColScope", MultiLanguage.GetText(35542) + _unitName));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColStardard1", MultiLanguage.GetText(35570) + _unitName));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColTarget1", MultiLanguage.GetText(35571) + _unitName));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColError1", MultiLanguage.GetText(35572)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColResult1", MultiLanguage.GetText(35573)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColStandard1", MultiLanguage.GetText(35574) + _unitName));
            DataGrid.Columns[DataGrid.Columns.Count - 1].Visible = _extendTemplate.StandardDiffEnabled;

            DataGrid.Columns.Add(CreateTextBoxColumn("ColStardard2", MultiLanguage.GetText(35570) + _unitName));
            DataGrid.Columns[DataGrid.Columns.Count - 1].Visible = _extendTemplate.AllowReverse;
            DataGrid.Columns.Add(CreateTextBoxColumn("ColTarget2", MultiLanguage.GetText(35571) + _unitName));
            DataGrid.Columns[DataGrid.Columns.Count - 1].Visible = _extendTemplate.AllowReverse;
            DataGrid.Columns.Add(CreateTextBoxColumn("ColError2", MultiLanguage.GetText(35572)));
            DataGrid.Columns[DataGrid.Columns.Count - 1].Visible = _extendTemplate.AllowReverse;
            DataGrid.Columns.Add(CreateTextBoxColumn("ColResult2", MultiLanguage.GetText(35573)));
            DataGrid.Columns[DataGrid.Columns.Count - 1].Visible = _extendTemplate.AllowReverse;
            DataGrid.Columns.Add(CreateTextBoxColumn("ColStandard2", MultiLanguage.GetText(35574) + _unitName));
            DataGrid.Columns[DataGrid.Columns.Count - 1].Visible = _extendTemplate.AllowReverse && _extendTemplate.StandardDiffEnabled;

            // Each sign group shows standard, target, error and result, plus the standard
            // difference when enabled, so this count is 4 or 5. The "-" header begins at column 7,
            // which is NegativeStandard.
            int nHeadStartColumn = 4;
            if (_extendTemplate.StandardDiffEnabled)
            {
                nHeadStartColumn += 1;
            }
            if (_extendTemplate.AllowReverse)
            {
                DataGrid.AddSpanHeader(2, nHeadStartColumn, "+");
                DataGrid.AddSpanHeader(7, nHeadStartColumn, "-");
            }

            // Only these two columns take row merges; InitializeGridRows supplies the row ranges
            // through AddMergeColumn.
            DataGrid.AddMergeColumnName("ColChnName");
            DataGrid.AddMergeColumnName("ColScope");

            //自动设定列宽
            for (int i = 2; i < DataGrid.Columns.Count; ++i)
                DataGrid.AddAutoWidthColumn(i);
            DataGrid.ResizeColumn();

            if (ObdeVio.MultiLanguage.LanguageType == "english")
                DataGrid.ColumnHeadersHeight = 60;
        }

        /// <summary>
        /// Unit suffix for the value column headers: empty for machine 70 and "(με)" for every
        /// other machine.
        /// </summary>
        string _unitName = string.Empty;
        /// <summary>
        /// Chooses the handler, then reads the stored template and extend settings and passes them
        /// to the handler. Finally it rebuilds the grid. The base call comes after the handler is
        /// in place and before the template is read.
        /// </summary>
        public override void InitializeTemplate()
        {
            int nMachine, nInstrumentTypeID;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out nMachine, out nInstrumentTypeID);
            SignalSourceType type = SignalSourceHelper.GetSignalSourceType();
            if (nMachine == 70)
            {
                _unitName = string.Empty;
            }
            else
            {
                _unitName = "(με)";
            }
            
            // Without this, the old handler's completion would still reach OnHanderCompleted after
            // it has been replaced.
            if (m_strainHandler != null)
            {
                m_strainHandler.Demarcated -= OnHanderCompleted;
            }

            // A batch-capable item always gets the batch handler. Otherwise the matched-channel
            // handler is used for an Inside signal source with matched channels enabled, and the
            // single handler in every other case.
            if (CurrentItem.CanBatch)
            {
                m_strainHandler = new StrainValueEventBatchHandler();
            }
            else if (type == SignalSourceType.Inside && DemarcateEnv.Instance.GetIsUseMatchChn())
            {
                m_strainHandler = new StrainValueEvent43018Handler();
            }
            else
            {
                m_strainHandler = new StrainValueEventSingleHandler();
            }

            m_strainHandler.Demarcated += OnHanderCompleted;
            m_strainHandler.ClearBackupData();

            base.InitializeTemplate();
            DecmarcateTemplateHelper<StrainRangeValue, int> helper = new DecmarcateTemplateHelper<StrainRangeValue, int>();
            helper.ScopeConverter = StrainRangeValueConverter.ToStrainValueRange;
            helper.StandardConverter = Convert.ToInt32;
            bool bReverseEnabled = false;
            ExtendTemplateParameter objExParameter;
            m_Template = helper.ReadTemplate(nMachine, ItemName, ref m_sTemplateName, ref bReverseEnabled, out objExParameter);
            // A missing or empty template leaves the grid with no rows and uses the item
            // description as the name.
            if (m_Template == null || m_Template.Count < 1)
                m_sTemplateName = CurrentItem.Description;
            m_strainHandler.CurrentDemarcateItem = CurrentItem;
            m_strainHandler.DataGrid = DataGrid;
            m_strainHandler.Precision = Precision;
            // When the stored parameter is not a StrainValueExtendTemplate, _extendTemplate keeps
            // its earlier value and the handler does not get it here. DoDemarcate assigns it to
            // the handler later.
            if (objExParameter != null && objExParameter is StrainValueExtendTemplate)
            {
                StrainValueExtendTemplate template = objExParameter as StrainValueExtendTemplate;
                _extendTemplate = m_strainHandler.ExtendTemplate = template;
                CurrentItem.Delay = template.DelayMilliseconds;
                CurrentItem.AverageBatch = template.AverageBatchCount;
            }

            // Guarantees InitializeGrid, which reads the flags unchecked, a non-null template.
            if (_extendTemplate == null)
            {
                _extendTemplate = new StrainValueExtendTemplate();
            }
            
            // Absolute precision is only forwarded here when the item enables it; DoDemarcate
            // forwards it in every case.
            if (CurrentItem.AbsolutePrecisionEnabled)
            {
                m_strainHandler.AbsPrecision = AbsPrecision;
            }

            InitializeGridRows();
        }

        /// <summary>
        /// Rebuilds the grid columns and one row per channel and standard of m_Template.
        /// </summary>
        private void InitializeGridRows()
        {
            InitializeGrid();
            List<Channel.HardChannel> listChannel = DemarcateEnv.Instance.UsefullChannels();
            foreach(Channel.Channel_Key channel in SelectedChannel)
            {
                // Defaults to "CH" plus the channel ID. A matching hardware channel replaces it
                // with its signal name, and if several match, the last one wins.
                string sChnName = string.Format("CH{0}", channel.m_nChannelID);
                foreach (var item in listChannel)
                {
                    if (channel.m_nMachineID == item.m_nMachineID && channel.m_nMacChnID == item.m_nMacChnID)
                    {
                        Algorithm.Signal signal = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(item);
                        sChnName = signal.GetName();
                    }
                }
             
                if (m_Template != null)
                {
                    int nMergeStartRows = DataGrid.Rows.Count;
                    foreach (MeasureRange<StrainRangeValue, int> rangeTemplate in m_Template)
                    {
                        // A range with no scope adds no rows.
                        if (rangeTemplate.Scope != null)
                        {
                            int nMergeRowIndex = DataGrid.Rows.Count;
                            foreach (int nStandard in rangeTemplate.Standards)
                            {
                                // Each standard gives one row: name and scope values, the standard
                                // in the positive column and its negation in the negative column,
                                // and the channel key in Tag. A zero standard is skipped unless
                                // ShowZeroStandard is set.
                                if (CurrentItem.ShowZeroStandard)
                                {
                                    DataGrid.Rows.Add(new object[] { sChnName, rangeTemplate.Scope.ScopeVal });
                                    DataGrid.Rows[DataGrid.Rows.Count - 1].Cells[(int)StrainValueGridColumn.PositiveStandard].Value = nStandard;
                                    DataGrid.Rows[DataGrid.Rows.Count - 1].Cells[(int)StrainValueGridColumn.NegativeStandard].Value = nStandard * -1;
                                    DataGrid.Rows[DataGrid.Rows.Count - 1].Tag = channel;
                                }
                                else
                                {
                                    if (nStandard == 0) continue;
                                    DataGrid.Rows.Add(new object[] { sChnName, rangeTemplate.Scope.ScopeVal });
                                    DataGrid.Rows[DataGrid.Rows.Count - 1].Cells[(int)StrainValueGridColumn.PositiveStandard].Value = nStandard;
                                    DataGrid.Rows[DataGrid.Rows.Count - 1].Cells[(int)StrainValueGridColumn.NegativeStandard].Value = nStandard * -1;
                                    DataGrid.Rows[DataGrid.Rows.Count - 1].Tag = channel;
                                }
                            }

                            // With reverse columns hidden, the reverse pass becomes extra rows
                            // that walk back down the standards, starting from the second-to-last.
                            // Example: standards 0, 100, 200 without ShowZeroStandard give rows
                            // 100, 200, 100. With ShowZeroStandard they give 0, 100, 200, 100, 0.
                            if (!_extendTemplate.AllowReverse)
                            {
                                //增加反向标定
                                if (rangeTemplate.Standards.Count > 1)
                                {
                                    for (int i = rangeTemplate.Standards.Count - 2; i >= 0; i--)
                                    {
                                        int nStandard = rangeTemplate.Standards[i];
                                        if (CurrentItem.ShowZeroStandard)
                                        {
                                            DataGrid.Rows.Add(new object[] { sChnName, rangeTemplate.Scope.ScopeVal });
                                            DataGrid.Rows[DataGrid.Rows.Count - 1].Cells[(int)StrainValueGridColumn.PositiveStandard].Value = nStandard;
                                            DataGrid.Rows[DataGrid.Rows.Count - 1].Cells[(int)StrainValueGridColumn.NegativeStandard].Value = nStandard * -1;

                                            DataGrid.Rows[DataGrid.Rows.Count - 1].Tag = channel;
                                        }
                                        else
                                        {
                                            if (nStandard == 0) continue;
                                            DataGrid.Rows.Add(new object[] { sChnName, rangeTemplate.Scope.ScopeVal });
                                            DataGrid.Rows[DataGrid.Rows.Count - 1].Cells[(int)StrainValueGridColumn.PositiveStandard].Value = nStandard;
                                            DataGrid.Rows[DataGrid.Rows.Count - 1].Cells[(int)StrainValueGridColumn.NegativeStandard].Value = nStandard * -1;

                                            DataGrid.Rows[DataGrid.Rows.Count - 1].Tag = channel;
                                        }
                                    }
                                }
                            }

                            // Merges the scope column over the rows this range added.
                            DataGrid.AddMergeColumn(1, nMergeRowIndex, DataGrid.Rows.Count - 1);
                        }
                    }
                    DataGrid.AddMergeColumn(0, nMergeStartRows, DataGrid.Rows.Count - 1);
                }
            }
            DataGrid.ResizeColumn();
        }

        /// <summary>
        /// Forces scope sampling first; if that fails, a message is shown and nothing is run. It
        /// then gives the handler the template, extend settings and storage folder, clears earlier
        /// backup data and sets the bridge type before the base run starts.
        /// </summary>
        public override void DoDemarcate()
        {
            //强制转到
            bool bSuccess = DemarcateEnv.Instance.SysMainController.ForceScopeSample();
            if (!bSuccess)
            {
                System.Windows.MessageBox.Show(MultiLanguage.GetText(35555), MultiLanguage.GetText(35348));
                return;
            }

            m_strainHandler.Template = m_Template;
            m_strainHandler.ExtendTemplate = _extendTemplate;
            m_strainHandler.DataStorageFolder = DataStorageFolder;
            m_strainHandler.ClearBackupData();

            //第一个通道的类型决定应变桥设置
            Channel.Channel_Key firstChannel = SelectedChannel[0];
            List<Channel.HardChannel> listUsefullChannel = DemarcateEnv.Instance.UsefullChannels();
            List<Channel.HardChannel> listMachineChn = listUsefullChannel.Where(e => e.m_nMachineID == firstChannel.m_nMachineID && e.m_nMacChnID == firstChannel.m_nMacChnID).ToList();

            int nMachine, nInstrumentTypeID;
            DemarcateEnv.Instance.SysMainController.GetDefaultInstrumentInfo(out nMachine, out nInstrumentTypeID);

            // The stored bridge setting is matched against two localized texts, and any other text
            // means quarter bridge. If the first channel measures strain, its own bridge type then
            // overrides that setting.
            XmlNode node = DecmarcateParameterHelper.ReadParameter(nMachine, "StrainValue");
            if (node != null)
            {
                StrainValueParameter parameter = new StrainValueParameter();
                parameter.FromXmlNode(node);
                string sBridge = parameter.BridgeType;
                if (sBridge == MultiLanguage.GetText(35308))
                {
                    m_strainHandler.StrainSourceBridgeType = StrainSourceBridgeType.PositiveFull;
                }
                else if (sBridge == MultiLanguage.GetText(35309))
                {
                    m_strainHandler.StrainSourceBridgeType = StrainSourceBridgeType.PositiveHalf;
                }
                else
                {
                    m_strainHandler.StrainSourceBridgeType = StrainSourceBridgeType.PositiveQuarter;
                }
            }


            if (listMachineChn[0].MeasureType == eMeasureType.eMT_STRAIN)//应变
            {
                StrainParam strainParam = listMachineChn[0].m_MeasureInfo as StrainParam;
                BRIDGE_TYPE type = strainParam.GetBridgeType();
                if (type == BRIDGE_TYPE.BRIDGE_FULL_TYPE)
                {
                    m_strainHandler.StrainSourceBridgeType = StrainSourceBridgeType.PositiveFull;
                }
                else if (type == BRIDGE_TYPE.BRIDGE_HALF_TYPE)
                {
                    m_strainHandler.StrainSourceBridgeType = StrainSourceBridgeType.PositiveHalf;
                }
                else
                {
                    m_strainHandler.StrainSourceBridgeType = StrainSourceBridgeType.PositiveQuarter;
                }
            }
            // The measure type is set to Strain whatever the channel's own type is.
            m_strainHandler.StrainSourceMeasureType = StrainSourceMeasureType.Strain;

            m_strainHandler.AbsPrecision = AbsPrecision;

            base.DoDemarcate();
        }

        /// <summary>
        /// When the query value checked here is "1", only the alternate expression export runs and
        /// the method returns. Otherwise the handler's backup samples are written first, and the
        /// grid is written from the row that export returns. For machine 70 an expression export is
        /// also written, starting at the original nRowIndex.
        /// </summary>
        protected override void SaveGridData(DemarcateExport excelFile, string sheetName, int nRowIndex)
        {

            string strExport = DemarcateEnv.Instance.SysMainController.GetQuery().GetDataValue("IsDH3820DemarcateExport");
            if (strExport == "1")
            {
                StrainExpressionHelper helper = new StrainExpressionHelper();
                helper.ExtendTemplate = _extendTemplate;
                if (m_strainHandler != null)
                    helper.BackupDemarcateResult = m_strainHandler.BackupResult;
                helper.DataGrid = DataGrid;
                helper.SetColIndex();
                helper.ExportDH3820(excelFile, sheetName, nRowIndex);
                return;
            }

            // Without a handler, the grid starts at nRowIndex.
            int nCopyRow = nRowIndex;
            // 导出差分原始采样值
            if(m_strainHandler != null)
                nCopyRow = m_strainHandler.ExportBackupDemarcateResult(excelFile, sheetName, nRowIndex);

            base.SaveGridData(excelFile, sheetName, nCopyRow);

            // For column 6, and with reverse also column 11 (or 10 without standard differences),
            // ChangeCellValue is called between that column and the one before it. This covers the
            // header row (10, or 11 with reverse), the rows from 12 up to nCopyRow and every
            // written grid row.
            if (DemarcateEnv.IsSpecial43018Demarcate)
            {
                List<int> listChangeCol = new List<int>();
                int nChangeCol = 6;
                listChangeCol.Add(nChangeCol);
                int nChangeRow = 10;
                if (_extendTemplate.AllowReverse)
                {
                    nChangeRow = 11;
                    int nCol = 11;
                    if (!_extendTemplate.StandardDiffEnabled)
                        nCol--;
                    listChangeCol.Add(nCol);
                }

                foreach (int nS in listChangeCol)
                {
                    excelFile.ChangeCellValue(nChangeRow, nS - 1, nChangeRow, nS, true);
                    for (int i = 12; i < nCopyRow; i++)
                    {
                        excelFile.ChangeCellValue(i, nS - 1, i, nS, true);
                    }
                    for (int i = 0; i < DataGrid.Rows.Count; i++)
                    {
                        excelFile.ChangeCellValue(i + nCopyRow, nS - 1, i + nCopyRow, nS, true);
                    }
                }
            }

            int nMachine, nInstrumentTypeID;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out nMachine, out nInstrumentTypeID);
            if (nMachine == 70)
            {
                StrainExpressionHelper helper = new StrainExpressionHelper();
                helper.ExtendTemplate = _extendTemplate;
                if (m_strainHandler != null)
                    helper.BackupDemarcateResult = m_strainHandler.BackupResult;
                helper.DataGrid = DataGrid;
                helper.SetColIndex();
                helper.Export(excelFile, sheetName, nRowIndex, ReadVisibleColumnCount());
            }
        }

        /// <summary>
        /// Re-reads the stored template, applies the new scope values, saves it and rebuilds the
        /// grid. The extend settings are neither read nor passed here. The tip is hidden even when
        /// the template is empty and nothing changes.
        /// </summary>
        public void OnSelectedScopeChanged(object sender, StrainBalanceScope.StrainBalanceScopeControl.ScopeChangedEventArgs args)
        {
            int nMachine, nInstrumentTypeID;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out nMachine, out nInstrumentTypeID);

            bool bReverseEnabled = false;
            DecmarcateTemplateHelper<StrainRangeValue, int> helper = new DecmarcateTemplateHelper<StrainRangeValue, int>();
            helper.ScopeConverter = StrainRangeValueConverter.ToStrainValueRange;
            helper.StandardConverter = Convert.ToInt32;
            m_Template = helper.ReadTemplate(nMachine, ItemName, ref m_sTemplateName, ref bReverseEnabled);
            // Scope values are updated whenever the template has a range. Each range takes the
            // list entry whose position equals its ScopeIndex.
            if (m_Template != null && m_Template.Count > 0)
            {
                for (int i = 0; i < m_Template.Count; i++)
                {
                    MeasureRange<StrainRangeValue, int> current = m_Template[i];
                    for (int j = 0; j < args.ListScope.Count; j++)
                    {
                        if (j == current.Scope.ScopeIndex)
                        {
                            // Example: ScopeIndex 1 with ListScope 500, 1000, 2000 sets ScopeVal
                            // to 1000. An index past the end of the list leaves the old value.
                            current.Scope.ScopeVal = Convert.ToInt32(args.ListScope[j]);
                            break;
                        }
                    }
                }
                helper.SaveTemplate(nMachine, ItemName, m_sTemplateName, bReverseEnabled, m_Template);
                m_strainHandler.CurrentDemarcateItem = CurrentItem;
                m_strainHandler.DataGrid = DataGrid;
                m_strainHandler.Precision = Precision;
                InitializeGridRows();
            }
            DemarcateEnv.Instance.SysMainController.HideTip();
        }
    }
}
