/*
 * Configures voltage-value calibration over a template of float standards grouped by integer
 * ranges. InitializeTemplate must run first: it loads the template, chooses a batch or single
 * event handler, applies the saved extension settings to the item, and builds a horizontal or
 * vertical grid helper. ShowConfig edits and saves the template and persists the item's settings.
 * DoDemarcate asks before discarding earlier batch data, then starts the run and resets the
 * handler's batch state. LoopCount and SaveGridData read the handler's extension template and grid
 * helper, so both depend on that initialisation.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using ObdeVio;
using DORVAREN.Demarcate.StrainNonlinear;

namespace DORVAREN.Demarcate.VoltageValueError
{
    sealed class VoltageValueErrorHelper 
        : ADemarcateStrainSourceHelper
        
    {
        #region Fields
        string m_sTemplateName = string.Empty;

        /// <summary>
        /// The concrete handler type is chosen in InitializeTemplate, and the grid helper is
        /// attached to it there.
        /// </summary>
        AVoltageValueEventHandler m_eventHandler = null;

        VoltageValueErrorParameterControl m_paramCtrl = new VoltageValueErrorParameterControl();

        /// <summary>
        /// Standards per range; shared by reference with the handler (in DoDemarcate) and the grid
        /// helper (in InitializeTemplate).
        /// </summary>
        List<MeasureRange<int, float>> m_Template = null;
        #endregion

        #region Event handlers
        void OnDemarcated(object sender, EventArgs e)
        {
            OnDemarcated(e);
        }
        #endregion

        #region IDemarcateHelper Members

        protected override string ItemName
        {
            get { return "VoltageValue"; }
        }


        public override string TemplateName
        {
            get { return m_sTemplateName; }
        }

        protected override ADemarcateEventHandler EventHandler
        {
            get { return m_eventHandler; }
        }

        /// <summary>
        /// 开始标定
        /// </summary>
        public override void DoDemarcate()
        {
            // When a previous batch exists and the user chose the batch count, asks before
            // continuing; answering No clears the user choice and returns without calibrating.
            if (m_eventHandler.CompletedBatchCount > 0
                && m_eventHandler.GridHelper.IsUserSelected)
            {
                MessageBoxResult rt = System.Windows.MessageBox.Show(
                    MultiLanguage.GetText(35634),//"批数已地直接显示为自动计算值，根据上次与该次标定模式计算的批数不同，两批数据不能混合显示，上次标出的批数据将被清除，是否现在开始该次标定？", 
                    MultiLanguage.GetText(35624),//"批数选择提示", 
                    MessageBoxButton.YesNo, 
                    MessageBoxImage.Question);
                if (rt == MessageBoxResult.No)
                {
                    m_eventHandler.GridHelper.IsUserSelected = false;
                    return;
                }

            }
            // The base run is started before the folder, template and precision below are assigned
            // to the handler.
            base.DoDemarcate();
            m_eventHandler.DataStorageFolder = DataStorageFolder;
            m_eventHandler.Template = m_Template;
            // The chained assignment gives the handler and its grid helper the same precision.
            m_eventHandler.Precision = m_eventHandler.GridHelper.Precision = Precision;
            // Clearing backup data and resetting CompletedBatchCount to 0 means the next
            // DoDemarcate will not ask again until a batch completes.
            m_eventHandler.GridHelper.ClearBackupData();
            m_eventHandler.CompletedBatchCount = 0;
            m_eventHandler.StrainSourceMeasureType = StrainSourceMeasureType.Voltage;
            m_eventHandler.IsInnerVoltage = true;
        }

        public override bool ShowConfig()
        {
            if (false == base.ShowConfig())
            {
                return false;
            }

            int ver, nType;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out ver, out nType);
            VoltageValueTemplateWnd vvtw = new VoltageValueTemplateWnd();
            vvtw.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            DecmarcateTemplateHelper<int, float> gh = new DecmarcateTemplateHelper<int, float>();
            gh.StandardConverter = new Converter<string, float>(Convert.ToSingle);
            gh.ScopeConverter = new Converter<string, int>(Convert.ToInt32);
            string templateName = string.Empty;
            bool showStat = false;
            ExtendTemplateParameter tep;
            vvtw.MeasureRanges = gh.ReadTemplate(ver, ItemName, ref templateName, ref showStat, out tep);
            // If the saved extension parameter is not a VoltageExtendTemplate, the window keeps
            // its own extension settings, mode and batch flag.
            VoltageExtendTemplate vet = tep as VoltageExtendTemplate;
            if (vet != null)
            {
                vvtw.ExtendTemplate = vet;
                vvtw.Mode = CurrentItem.Mode;
                vvtw.IsBatchDemarcating = CurrentItem.CanBatch;
            }

            vvtw.ShowStat = showStat;
            vvtw.TemplateName = m_sTemplateName = templateName;
            // An empty saved name falls back to the item description.
            if (vvtw.TemplateName.Length < 1)
            {
                vvtw.TemplateName = CurrentItem.Description;
            }
            vvtw.Owner = Application.Current.MainWindow;
            bool? result = vvtw.ShowDialog();
            
            // On OK, the template is saved with the window's statistics flag. The handler gets the
            // edited extension template, and the item's averaging, delay, batch flag, mode and AC
            // flag are copied and saved through DemarcateItemFactory.
            if (result != null && result == true)
            {
                vet = vvtw.ExtendTemplate;
                gh.SaveTemplate(ver, ItemName, vvtw.TemplateName, vvtw.ShowStat, vvtw.MeasureRanges, vet);
                m_sTemplateName = vvtw.TemplateName;
                m_eventHandler.ExtendTemplate = vvtw.ExtendTemplate;
                
                CurrentItem.AverageBatch = vvtw.ExtendTemplate.AverageCount;
                CurrentItem.Delay = vvtw.ExtendTemplate.Delay;
                CurrentItem.CanBatch = vvtw.IsBatchDemarcating;
                CurrentItem.Mode = vvtw.Mode;
                CurrentItem.UseAC = vet.UseAC;
                DemarcateItemFactory.Save(CurrentItem);
            }
           

            // A null dialog result counts as cancelled.
            return result == null? false: (bool)result;
        }

        public override void InitializeTemplate()
        {
            int ver, nType;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out ver, out nType);
            // The parameter control needs the item before SetControlStatus can reflect its
            // settings.
            m_paramCtrl.DemarcateItem = CurrentItem;
            m_paramCtrl.SetControlStatus();
            DecmarcateTemplateHelper<int, float> gh = new DecmarcateTemplateHelper<int, float>();
            gh.ScopeConverter = new Converter<string, int>(Convert.ToInt32);
            gh.StandardConverter = new Converter<string, float>(Convert.ToSingle);
            bool showStat = false;
            ExtendTemplateParameter tep;
            // ReadTemplate overwrites m_sTemplateName by reference, but it is replaced by the item
            // description further down.
            m_Template = gh.ReadTemplate(ver, ItemName, ref m_sTemplateName, ref showStat, out tep);
            // Detaches the old handler so a replaced handler does not keep raising this helper's
            // Demarcated.
            if (m_eventHandler != null)
            {
                m_eventHandler.Demarcated -= OnDemarcated;
            }
            if (CurrentItem.CanBatch)
            {
                m_eventHandler = new VoltageValueEventBatchHandler();
            }
            else
            {
                m_eventHandler = new VoltageValueEventSingleHandler();
            }
            m_eventHandler.Demarcated += OnDemarcated;
            m_eventHandler.CurrentDemarcateItem = CurrentItem;
            m_eventHandler.DataGrid = DataGrid;
            m_eventHandler.Precision = Precision;
            m_eventHandler.ShowStat = showStat;
            // Only a VoltageExtendTemplate is applied. When reversed calibration is disabled,
            // switching direction is turned off on the item, but it is not turned back on here
            // when enabled.
            if (tep is VoltageExtendTemplate)
            {
                VoltageExtendTemplate vet = tep as VoltageExtendTemplate;
                m_eventHandler.ExtendTemplate = vet;
                CurrentItem.Delay = vet.Delay;
                CurrentItem.AverageBatch = vet.AverageCount;
                if (!vet.ReversedDemarcateEnabled)
                {
                    CurrentItem.EnableSwitchDirection = false;
                }
            }
            // The item description replaces the name read from the template.
            m_sTemplateName = CurrentItem.Description;
            base.InitializeTemplate();

            // The item's IsHorizontalGrid flag selects the grid layout helper.
            if (CurrentItem.IsHorizontalGrid)
            {
                m_eventHandler.GridHelper = new VoltageValueHorizontalGridDisplayHelper();
            }
            else
            {
                m_eventHandler.GridHelper = new VoltageValueVerticalGridDisplayHelper();
            }
            m_eventHandler.GridHelper.DataGrid = DataGrid;
            m_eventHandler.GridHelper.Precision = Precision;
            // Unit names are shown unless the instrument version read above equals 70.
            m_eventHandler.GridHelper.UnitNameVisible = ver != 70;
            m_eventHandler.GridHelper.SelectedChannel = SelectedChannel;
            m_eventHandler.GridHelper.ShowStat = showStat;
            m_eventHandler.GridHelper.ShowZero = CurrentItem.ShowZeroStandard;
            
            m_eventHandler.GridHelper.Template = m_Template;
            // These flags come from the handler's extension template, which is assigned above when
            // the read template carried a VoltageExtendTemplate.
            m_eventHandler.GridHelper.AllowReversedDemarcating = m_eventHandler.ExtendTemplate.ReversedDemarcateEnabled;
            m_eventHandler.GridHelper.StandardDiffVisible = m_eventHandler.ExtendTemplate.StandardDiffVisible;
            m_eventHandler.GridHelper.DemarcateItem = CurrentItem;
            m_eventHandler.GridHelper.StandardDiffVisible = m_eventHandler.ExtendTemplate.StandardDiffVisible;
            // The grid is built only after every helper property, including the template, has been
            // set.
            m_eventHandler.GridHelper.InitializeGrid();
        }

        protected override int LoopCount
        {
            // The number of loops equals the batch count from the handler's extension template.
            get { return m_eventHandler.ExtendTemplate.BatchCount; }
        }

        protected override void SaveGridData(DemarcateExport excelFile, string sheetName, int nRowIndex)
        {
            // Backed-up batch results are exported first, and the base export starts at the row
            // index they return, so the two blocks do not overlap; without a grid helper, the base
            // export starts at the original row.
            int nNewIndex = nRowIndex;
            if (m_eventHandler != null && m_eventHandler.GridHelper != null)
            {
                nNewIndex = m_eventHandler.GridHelper.ExportBackupDemarcateResult(excelFile, sheetName, nRowIndex);
            }
            base.SaveGridData(excelFile, sheetName, nNewIndex);
        }

        public override ADemarcateParameterControl ParameterControl
        {
            get { return m_paramCtrl; }

        }
        #endregion


    }
}
