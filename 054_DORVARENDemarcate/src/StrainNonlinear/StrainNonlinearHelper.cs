/*
 * Drives the strain-source nonlinear calibration grid. When a scope is picked in the parameter
 * control, it builds evenly spaced standard values from zero up to that scope, capped at the
 * strain source maximum. It then rebuilds the grid with one row per shown standard for each
 * selected channel, listing each standard as positive and as negated. InitializeTemplate picks one
 * of three event handlers, loads the saved precision, averaging and delay settings, and relays the
 * handler's Demarcated event through this helper. DoDemarcate checks forced scope sampling, sets
 * the bridge type from the first selected channel, runs the base calibration and passes the
 * standards on. ShowConfig edits and saves the extended settings, and SaveGridData adds merged
 * cells to the Excel export in the special 43018 mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Channel;
using ObdeVio;

namespace DORVAREN.Demarcate.StrainNonlinear
{
    /// <summary>
    /// 应变源非线性Grid处理器
    /// </summary>
    sealed class StrainNonlinearHelper : ADemarcateStrainSourceHelper
    {
        #region 构造函数

        /// <summary>
        /// m_ParameterCtrl is created by its field initializer before this body runs, so it can be
        /// subscribed to here. m_eventHandler is still null at this point, so the scope is only
        /// stored; InitializeTemplate copies it into the handler later.
        /// </summary>
        public StrainNonlinearHelper()
        {
            m_Standards.Clear();
            //定义量程选择变化事件
            m_ParameterCtrl.SelectedScopeChanged += OnSelectedScopeChanged;
            //处理默认一个代入量程改变提示
            if (m_ParameterCtrl.SelectedScope != null)
            {
                // If a scope is already selected, the handler is called directly so that the
                // standards and the grid match it at once, without waiting for a change event.
                SelectedScopeChangedEventArgs arg = new SelectedScopeChangedEventArgs();
                // SelectedScope is nullable, which is why it is checked against null above and
                // cast here.
                arg.Scope = (int) m_ParameterCtrl.SelectedScope;
                OnSelectedScopeChanged(m_ParameterCtrl, arg);
            }
        }

        #endregion
               

        #region 应变非线性Signal参数选择面板操作

        /// <summary>
        /// Replaces m_Standards with NONLINEAR_STANDARD_COUNT + 1 values, because the loop bound is
        /// inclusive. For example, scope 1000 gives 0, 200, 400, 600, 800 and 1000. The list is
        /// cleared and refilled in place, so any holder of the same list reference sees the new
        /// values.
        /// </summary>
        private void OnSelectedScopeChanged(object sender, SelectedScopeChangedEventArgs e)
        {
            DemarcateEnv.Instance.SysMainController.ShowTip(MultiLanguage.GetText(35554),false);
            m_Standards.Clear();
            m_selectedScope = e.Scope;
            for (int i =0; i <= NONLINEAR_STANDARD_COUNT;i++)
            {
                // Multiplying before dividing keeps small scopes from collapsing to a zero step
                // under integer division. Scope 3 gives 0, 0, 1, 1, 2, 3, so repeated standards
                // are possible. The cap below can also turn several trailing entries into the same
                // maximum value.
                int data = i*e.Scope/NONLINEAR_STANDARD_COUNT ;
                //边界处理
                if(data >= DemarcateEnv.StrainSourceMaxScope)
                {
                    data = DemarcateEnv.StrainSourceMaxScope;
                }
                m_Standards.Add(data);
            }
            // The handler is null until InitializeTemplate has run; in that case
            // InitializeTemplate passes m_selectedScope to it later.
            if (m_eventHandler != null)
            {
                m_eventHandler.SelectedScope = m_selectedScope;
            }
            // The grid is rebuilt so that its rows match the new standards. The tip shown above
            // stays visible until the rebuild finishes.
            InitializeGrid();
            DemarcateEnv.Instance.SysMainController.HideTip();
        }

        #endregion

        #region 应变非线性Signal 公共属性/变量
                
        /// <summary>
        /// Holds the last selected scope, and stays 0 until the first scope change.
        /// </summary>
        private int m_selectedScope = 0;
        /// <summary>
        /// Created in InitializeTemplate. DoDemarcate and ShowConfig use it without a null check,
        /// so InitializeTemplate must run before either of them.
        /// </summary>
        private ANonlinearEventHandler m_eventHandler;

        /// <summary>
        /// 通道名称列
        /// </summary>
        public const int COL_CHANNEL_NAME = 0;

        /// <summary>
        /// 正应变标准量
        /// </summary>
        public const int COL_POSITIVE_STANDARD = 1;

        /// <summary>
        /// 正应变抽象量
        /// </summary>
        public const int COL_POSITIVE_ABSTRACT = 2;

        /// <summary>
        /// 正应变实际显示量
        /// </summary>
        public const int COL_POSITIVE_ACTUAL = 3;

        /// <summary>
        /// 正应变误差
        /// </summary>
        public const int COL_POSITIVE_ERROR = 4;

        /// <summary>
        /// 正应变结果
        /// </summary>
        public const int COL_POSITIVE_RESULT = 5;


        /// <summary>
        /// 应变标准量
        /// </summary>
        public const int COL_NEGATIVE_STANDARD = 6;

        /// <summary>
        /// 应变抽象量
        /// </summary>
        public const int COL_NEGATIVE_ABSTRACT = 7;

        /// <summary>
        /// 应变实际显示量
        /// </summary>
        public const int COL_NEGATIVE_ACTUAL = 8;

        /// <summary>
        /// 应变误差
        /// </summary>
        public const int COL_NEGATIVE_ERROR = 9;

        /// <summary>
        /// 应变结果
        /// </summary>
        public const int COL_NEGATIVE_RESULT = 10;

        /// <summary>
        /// 标准器数量
        /// </summary>
        public const int NONLINEAR_STANDARD_COUNT = 5;

        /// <summary>
        /// 标准量列表
        /// </summary>
        private List<int> m_Standards = new List<int>();       

        #endregion      
        

        #region 应变非线性Signal 私有成员/属性/方法
        private StrainNonlinearParameterControl m_ParameterCtrl =
            new StrainNonlinearParameterControl();

        #endregion

        #region ADemarcateStrainSourceHelper成员

        protected override string ItemName
        {
            get { return "StrainNonlinear"; }
        }


        /// <summary>
        /// Stays empty until InitializeTemplate copies CurrentItem.Description into it.
        /// </summary>
        private string m_sTemplateName = string.Empty;

        public override string TemplateName
        {
            get
            {
                return m_sTemplateName;
            }
        }

        public override void DoDemarcate()
        {
            // If forced scope sampling is not confirmed, a message is shown and calibration stops
            // before any handler setting changes.
            bool bForce =DemarcateEnv.Instance.SysMainController.ForceScopeSample();
            if (!bForce)
            {
                string info = MultiLanguage.GetText(35555);
                string title = MultiLanguage.GetText(35333);
                System.Windows.MessageBox.Show(info, title);
                return;
            }            
            const int DEFAULT_CHANNEL_INDEX = 0;            
            // Only the first selected channel decides the bridge type for the whole run, so
            // SelectedChannel must not be empty.
            Channel_Key firstChannel = SelectedChannel[DEFAULT_CHANNEL_INDEX];
            List<HardChannel> hardChannels = DemarcateEnv.Instance.UsefullChannels();
            // Finds hardware channels whose machine ID and machine channel ID both match the first
            // selection; index 0 below requires at least one match.
            List<HardChannel> usefulChannels =
                hardChannels.Where(e => ((e.m_nMachineID == firstChannel.m_nMachineID)
                                         && (e.m_nMacChnID == firstChannel.m_nMacChnID))).ToList();
            StrainParam para = usefulChannels[0].m_MeasureInfo as StrainParam;
            // A channel without strain parameters ends the call silently, without calibrating.
            if (para == null) return;
            BRIDGE_TYPE bridgeType = para.GetBridgeType();
            // A full bridge maps to PositiveFull and a half bridge to PositiveHalf; every other
            // bridge type falls through to PositiveQuarter.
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
            m_eventHandler.DataStorageFolder = DataStorageFolder;
            base.DoDemarcate();
            // The handler receives the helper's own list instance, which later scope changes clear
            // and refill in place.
            m_eventHandler.Standards = m_Standards;
        }

        protected override ADemarcateEventHandler EventHandler
        {
            get { return m_eventHandler; }
        }
        public override void InitializeTemplate()
        {
            int machineID;
            int moduleID;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out machineID, out moduleID);
            m_sTemplateName = CurrentItem.Description;
            DORVAREN.Demarcate.SignalSourceType signalType = SignalSourceHelper.GetSignalSourceType();
            // Detaches the old handler first, so a replaced handler cannot keep raising Demarcated
            // into this helper.
            if (m_eventHandler != null)
            {
                m_eventHandler.Demarcated -= OnHandlerDemarcated;
            }
            // Batch-capable items take priority. Otherwise a lock-in amplifier with channel
            // matching enabled gets the 43018 handler, and every other case gets the single
            // handler.
            if (CurrentItem.CanBatch)
            {
                m_eventHandler = new NonlinearEventBatchHandler();
            }
            else if (signalType == DORVAREN.Demarcate.SignalSourceType.LockInAmp &&
                     DemarcateEnv.Instance.GetIsUseMatchChn())
            {
                m_eventHandler = new NonlinearEvent43018Handler();
            }
            else
            {
                m_eventHandler = new NonlinearEventSingleHandler();
            }
            m_eventHandler.CurrentDemarcateItem = CurrentItem;
            m_eventHandler.SelectedScope = m_selectedScope;
            m_eventHandler.Demarcated += OnHandlerDemarcated;
            m_eventHandler.DataGrid = DataGrid;
            var helper = new DecmarcateTemplateHelper<int, int>
                                             {
                                                 ScopeConverter = Convert.ToInt32,
                                                 StandardConverter = Convert.ToInt32
                                             };
            var parameter =
                helper.ReadExtendParameter(machineID, ItemName) as
                StrainNonlinearExtendTemplateParameter;
            // When no saved parameter exists, or it is of another type, the handler keeps its
            // defaults and CurrentItem's averaging and delay stay unchanged.
            if (parameter != null)
            {
                m_eventHandler.ResultPrecision = parameter.ResultPrecision;
                m_eventHandler.ErrorPrecision = parameter.ErrorPrecision;
                CurrentItem.AverageBatch = parameter.AverageBatchCount;
                CurrentItem.Delay = parameter.DelayMilliseconds;

            }
            // The base initialization runs before the grid is rebuilt.
            base.InitializeTemplate();
            InitializeGrid();
        }

        public override bool ShowConfig()
        {
            if(!base.ShowConfig())
            {
                return false;
            }
            int machineID;
            int moduleID;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out machineID, out moduleID);
            var helper = new DecmarcateTemplateHelper<int, int>
                             {
                                 ScopeConverter = Convert.ToInt32,
                                 StandardConverter = Convert.ToInt32
                             };
            var parameter =
                helper.ReadExtendParameter(machineID, ItemName) as
                StrainNonlinearExtendTemplateParameter;
            // With no saved settings, the window opens with a fresh default parameter object.
            if (parameter == null)
            {
                parameter = new StrainNonlinearExtendTemplateParameter();
            }
            var window = new StrainNonlinearTemplateWindow
            {
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                ExtendParameter = parameter,
                Mode = CurrentItem.Mode
            };
            bool? result = window.ShowDialog();
            // ShowDialog returns a nullable bool, and only an explicit true counts. Cancelling or
            // closing saves nothing and makes the method return false.
            if (result.HasValue && result.Value)
            {
                // Saves the settings first, then applies the same values that InitializeTemplate
                // loads, plus the mode, so they take effect without reinitializing.
                helper.SaveExtendTemplate(machineID, ItemName, window.ExtendParameter);
                m_eventHandler.ResultPrecision = window.ExtendParameter.ResultPrecision;
                m_eventHandler.ErrorPrecision = window.ExtendParameter.ErrorPrecision;
                CurrentItem.AverageBatch = window.ExtendParameter.AverageBatchCount;
                CurrentItem.Delay = window.ExtendParameter.DelayMilliseconds;
                CurrentItem.Mode = window.Mode;

            }
            return (result.HasValue && result.Value);
        }
        /// <summary>
        /// Relays the handler's completion through this helper's own Demarcated notification.
        /// </summary>
        private void OnHandlerDemarcated(object sender, EventArgs e)
        {
            OnDemarcated(e);
        }

        /// <summary>
        /// 应变非线性Signal 初始化GRID
        /// </summary>
        private void InitializeGrid()
        {
            // The span-header dictionary is cleared along with the rows and columns, so repeated
            // rebuilds do not pile up stale spans.
            DataGrid.Rows.Clear();
            DataGrid.DictorySpanRows.Clear();
            DataGrid.Columns.Clear();
            // The order in which columns are added must match the COL_ constants: 0 is the name, 1
            // to 5 are positive and 6 to 10 are negative.
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColChnName", MultiLanguage.GetText(35450)));
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColStardard1", MultiLanguage.GetText(35556) + ""));
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColAbstractly1", MultiLanguage.GetText(35557)));
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColActual1",MultiLanguage.GetText(35558)));
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColError1", MultiLanguage.GetText(35559)));
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColResult1", MultiLanguage.GetText(35457)));
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColStardard2", MultiLanguage.GetText(35556) + ""));
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColAbstractly2", MultiLanguage.GetText(35557) ));
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColActual2",MultiLanguage.GetText(35558)));
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColError2", MultiLanguage.GetText(35559)));
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColResult2", MultiLanguage.GetText(35457)));
            // Groups columns 1 to 5 under "+" and columns 6 to 10 under "-".
            DataGrid.AddSpanHeader(1, 5, "+");
            DataGrid.AddSpanHeader(6, 5, "-");
            DataGrid.AddMergeColumnName("ColChnName");
            // Column 0 is skipped, so the channel name column keeps its default width.
            for (int col = 1; col < this.DataGrid.Columns.Count; col++)
            {
                DataGrid.AddAutoWidthColumn(col);
            }
            List<HardChannel> hardChannels =  DemarcateEnv.Instance.UsefullChannels();
            //考虑自动识别情况
            foreach (var selection in SelectedChannel)
            {                                    
                // CH plus the channel ID is only a default, replaced by the signal name when a
                // hardware channel matches. If several match, the last one wins.
                string chName = string.Format("CH{0}",selection.m_nChannelID );
                foreach(var hard in hardChannels)
                {
                    if (selection.m_nMachineID == hard.m_nMachineID && selection.m_nMacChnID == hard.m_nMacChnID)
                    {
                        Algorithm.Signal signal = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(hard);
                        chName = signal.GetName();
                    }
                }         
                // With no standards, the loop stops and leaves a grid that has columns but no
                // rows.
                if (null == m_Standards || m_Standards.Count < 1)
                {
                    break;
                }
                int startRow = -1;
                // Records the first row of this channel so that its name cells can be merged
                // afterwards.
                startRow = DataGrid.Rows.Count;
                foreach (var scale in m_Standards)
                {
                    // A zero standard is skipped unless ShowZeroStandard is set. Scope 1000
                    // therefore gives five rows, 200 to 1000, or six rows when zero is shown.
                    if (scale != 0 || CurrentItem.ShowZeroStandard)
                    {
                        DataGrid.Rows.Add(new object[] { chName });
                        DataGrid.Rows[DataGrid.Rows.Count - 1].Cells[COL_POSITIVE_STANDARD].Value = scale;
                        DataGrid.Rows[DataGrid.Rows.Count - 1].Cells[COL_NEGATIVE_STANDARD].Value = scale*(-1);
                        // The channel key stored in Tag ties each row back to its selection.
                        DataGrid.Rows[DataGrid.Rows.Count-1].Tag = selection;
                    }
                }            
                // Merges the channel-name cells across all rows added for this channel.
                DataGrid.AddMergeColumn(COL_CHANNEL_NAME, startRow, DataGrid.Rows.Count - 1);
            }
            DataGrid.ResizeColumn();
            if (MultiLanguage.LanguageType == "english")
            {
                // English headers get a taller header row, at 60.
                DataGrid.ColumnHeadersHeight = 60;
            }
        }
        /// <summary>
        /// 参数选择面板
        /// </summary>
        public override ADemarcateParameterControl ParameterControl
        {
            get { return m_ParameterCtrl; }
        }
        #endregion    
        /// <summary>
        /// 根据不同情况填充不同的Excel格子 后面省掉的格子进行Merge处理
        /// </summary>
        protected override void SaveGridData(DemarcateExport excelFile, string sheetName, int nRowIndex)
        {
            // The base export writes the grid first; the 43018 merges are then added on top of it.
            base.SaveGridData(excelFile, sheetName, nRowIndex);
            //43018快速静标处理
            if (DemarcateEnv.IsSpecial43018Demarcate)
            {
                excelFile.AddMergeCellValue(COL_NEGATIVE_RESULT, 5, COL_NEGATIVE_RESULT, 6, "");
                excelFile.AddMergeCellValue(COL_NEGATIVE_RESULT, COL_NEGATIVE_RESULT, COL_NEGATIVE_RESULT, 11, "");
                // For each grid row, offset by nRowIndex, adds empty merged cells spanning columns
                // 5 to 6 and COL_NEGATIVE_RESULT to 11.
                for (int i = 0; i < DataGrid.Rows.Count;i++)
                {
                    int nRow = nRowIndex + i;
                    excelFile.AddMergeCellValue(nRow, 5, nRow, 6, "");
                    excelFile.AddMergeCellValue(nRow, COL_NEGATIVE_RESULT, nRow, 11, "");
                }
            }
        }
    }
}
