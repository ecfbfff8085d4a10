/*
 * Drives the sensor calibration test item. InitializeTemplate builds a fresh
 * SensorCalibrationTestHandler and reads the stored template and its extended parameters for the
 * default station. It passes them, with the grid and precision, to the handler and lays out the
 * result grid. ShowConfig lets the user edit and save the template through a dialog and pushes the
 * new extended parameters to the handler. DoDemarcate resets and starts the handler, picks the
 * standard and calibrate channels from the selection and feeds their online signals to it, while
 * the handler's Demarcated event is relayed through OnDemarcated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using Channel;
using System.Windows.Forms;
using ObdeVio;
using static DORVAREN.Demarcate.ADemarcateEventHandler;

namespace DORVAREN.Demarcate.SensorCalibrationTest
{
    public sealed class SensorCalibrationTestHelper : ADemarcateHelper
    {
        /// <summary>
        /// Replaced on each InitializeTemplate; ShowConfig and DoDemarcate use whichever instance
        /// was created last.
        /// </summary>
        private SensorCalibrationTestHandler m_eventHandler;
        protected override ADemarcateEventHandler EventHandler
        {
            get { return m_eventHandler; }
        }
        /// <summary>
        /// Ranges and extended parameters are read in InitializeTemplate; after that call
        /// m_extendParameter is never null, because a new default instance is used when the
        /// template has no sensor-test parameters.
        /// </summary>
        private List<MeasureRange<TestSensorRangeValue, float>> m_Template;
        private SensorCalibrationTestExtendTemplate m_extendParameter;
        private string m_sTemplateName = string.Empty;//保存标定模板名称

        #region 表格列名
        /// <summary>
        /// These indexes match the order in which InitializeGrid adds its five columns.
        /// </summary>
        public const int COL_GEAR = 0;
        public const int COL_FREQ = 1;
        public const int COL_REALCOIEF = 2;
        public const int COL_SENSITY = 3;
        public const int COL_ERROR = 4;
        #endregion
        public SensorCalibrationTestHelper()
        {
        }

        private SensorCalibrationTestControl m_paramCtrl = new SensorCalibrationTestControl();

        #region ADemarcateHelper
        protected override string ItemName
        {
            get { return "SensorCalibrationTest"; }
        }
        /// <summary>
        /// 模板名
        /// </summary>
        public override string TemplateName
        {
            get
            {
                return m_sTemplateName;
            }
        }

        public override ADemarcateParameterControl ParameterControl
        {
            get { return m_paramCtrl; }
        }

        /// <summary>
        /// This item has no source selection step, so it always reports success.
        /// </summary>
        public override bool SelectSignalSource()
        {
            return true;
        }

        /// <summary>
        /// Returns false at once when the base check fails; otherwise it shows the template dialog
        /// modally and returns true only when the user confirms it.
        /// </summary>
        public override bool ShowConfig()
        {
            if (base.ShowConfig() == false)
            {
                return false;
            }

            int nStation, nGroup;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out nStation, out nGroup);

            SensorCalibrationTestTemplateWnd configWnd = new SensorCalibrationTestTemplateWnd();
            configWnd.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            // Scopes are converted with TestSensorRangeValueConverter and standards with
            // Convert.ToSingle, the same setup InitializeTemplate uses, so both read the template
            // the same way.
            DecmarcateTemplateHelper<TestSensorRangeValue, float> templateHelper = new DecmarcateTemplateHelper<TestSensorRangeValue, float>();
            templateHelper.ScopeConverter = TestSensorRangeValueConverter.ToSensorValueRange;
            templateHelper.StandardConverter = Convert.ToSingle;
            
            bool bIsDefault = false;
            string sTemplateName = string.Empty;
            ExtendTemplateParameter extendParameter;
            // The template name comes back through the ref argument and is also stored in
            // m_sTemplateName, so it is kept even if the dialog is then cancelled.
            configWnd.MeasureRanges = templateHelper.ReadTemplate(nStation, ItemName, ref sTemplateName, ref bIsDefault, out extendParameter);
            configWnd.TemplateName = m_sTemplateName = sTemplateName;
            // With no stored name, the dialog proposes the current item's description, or an empty
            // name when there is no current item.
            if (configWnd.TemplateName.Length < 1)
            {
                configWnd.TemplateName = CurrentItem == null ? string.Empty : CurrentItem.Description;
            }

            // Dialog fields are preloaded only when the stored extended parameter is of the
            // sensor-test type; otherwise the dialog keeps its own defaults.
            SensorCalibrationTestExtendTemplate extendTemplate = extendParameter as SensorCalibrationTestExtendTemplate;
            if (extendTemplate != null)
            {
                configWnd.Gear = extendTemplate.Gear;
                configWnd.SensorType = extendTemplate.SensorType;
                configWnd.RefPeriodicity = extendTemplate.RefPeriodicity;
                configWnd.DelayTime = extendTemplate.DelayTime;
                configWnd.ResultPrecision = extendTemplate.ResultPrecision;
                configWnd.StablePrecision = extendTemplate.StablePrecision;
                configWnd.MaxVoltage = extendTemplate.MaxVoltage;
                configWnd.SetCalibrationParam(extendTemplate.m_lstSensorCalibrationParam);
            }
            configWnd.Owner = System.Windows.Application.Current.MainWindow;
            bool? bSucceed = configWnd.ShowDialog();
            if (bSucceed.HasValue && bSucceed.Value)
            {
                // A new extended template is built from the dialog values and saved with the
                // dialog's ranges under the dialog's name. It is then handed to the existing
                // handler, so the next demarcation uses it without reinitialising.
                extendTemplate = new SensorCalibrationTestExtendTemplate();
                extendTemplate.Gear = configWnd.Gear;
                extendTemplate.SensorType = configWnd.SensorType;
                extendTemplate.RefPeriodicity = configWnd.RefPeriodicity;
                extendTemplate.DelayTime = configWnd.DelayTime;
                extendTemplate.ResultPrecision = configWnd.ResultPrecision;
                extendTemplate.StablePrecision = configWnd.StablePrecision;
                extendTemplate.MaxVoltage = configWnd.MaxVoltage;
                // ToList gives the template its own list, so later edits to the dialog's list do
                // not alter it.
                extendTemplate.m_lstSensorCalibrationParam = configWnd.m_lstSensorCalibrationParam.ToList();
                templateHelper.SaveTemplate(nStation, ItemName, configWnd.TemplateName, false, configWnd.MeasureRanges, extendTemplate);
                m_sTemplateName = configWnd.TemplateName;
                configWnd.ExtendParameter = extendTemplate;
                m_eventHandler.ExtendParameter = configWnd.ExtendParameter;
            }

            // The current item is saved whether the dialog was confirmed or cancelled.
            DemarcateItemFactory.Save(this.CurrentItem);
            return bSucceed == null ? false : bSucceed.Value;
        }
        /// <summary>
        /// Must run before DoDemarcate, because it creates the handler that EventHandler returns
        /// and sets the template, grid and precision on it.
        /// </summary>
        public override void InitializeTemplate()
        {
            int nStation, nGroup;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out nStation, out nGroup);
            // The old handler is unhooked before it is replaced, so OnDemarcated stays attached to
            // the current handler alone.
            if (m_eventHandler != null)
            {
                m_eventHandler.Demarcated -= OnDemarcated;
            }
            m_eventHandler = new SensorCalibrationTestHandler();
            m_eventHandler.Dispatcher = System.Windows.Application.Current.MainWindow.Dispatcher;
            m_eventHandler.Demarcated += OnDemarcated;
            // The item's description seeds the template name; ReadTemplate below may replace it
            // through the ref argument.
            m_sTemplateName = CurrentItem.Description;

            #region 通用功能处理
            // The base runs after m_eventHandler is replaced, so the EventHandler property already
            // returns the new handler there.
            base.InitializeTemplate();
            #endregion

            #region 读取标定模板
            DecmarcateTemplateHelper<TestSensorRangeValue, float> templateHelper = new DecmarcateTemplateHelper<TestSensorRangeValue, float>();
            templateHelper.ScopeConverter = TestSensorRangeValueConverter.ToSensorValueRange;
            templateHelper.StandardConverter = Convert.ToSingle;

            bool bIsDefault = false;
            ExtendTemplateParameter extendParameter;
            m_Template = templateHelper.ReadTemplate(nStation, ItemName, ref m_sTemplateName, ref bIsDefault, out extendParameter);
            m_extendParameter = extendParameter as SensorCalibrationTestExtendTemplate;
            // A default instance keeps InitializeGrid and the handler working when the template
            // holds no sensor-test parameters.
            if (m_extendParameter == null)
            {
                m_extendParameter = new SensorCalibrationTestExtendTemplate();
            }
            m_eventHandler.CurrentDemarcateItem = CurrentItem;
            // The item's delay is overwritten with 300 on every initialisation, whatever value it
            // held before.
            m_eventHandler.CurrentDemarcateItem.Delay = 300;
            m_eventHandler.Template = m_Template;
            m_eventHandler.ExtendParameter = m_extendParameter;
            m_eventHandler.DataGrid = DataGrid;
            m_eventHandler.Precision = Precision;
            #endregion

            InitializeGrid();
        }
        /// <summary>
        /// Relays the handler's event to the OnDemarcated(EventArgs) overload, dropping the sender.
        /// </summary>
        private void OnDemarcated(object sender, EventArgs e)
        {
            OnDemarcated(e);
        }

        public override void DoDemarcate()
        {
            // With no known signal source, the item falls back to manual mode.
            if (SignalSourceHelper.GetSignalSourceType() == SignalSourceType.Unknown)
            {
                this.CurrentItem.Mode = DemarcateMode.Manual;
            }
            //处理自动余示同步
            DemarcateEnv.Instance.ProcessChatEvent.processChatDelEvent(this, new ChatChangeEventArgs(this));
            DemarcateEnv.Instance.ProcessChatEvent.processChatAddEvent(this, new ChatChangeEventArgs(this));

            // Removing before adding keeps a single subscription even when DoDemarcate runs
            // repeatedly.
            EventHandler.DemarcatePaused -= OnDemarcateEventPaused;
            EventHandler.DemarcatePaused += OnDemarcateEventPaused;
            EventHandler.Reset();
            EventHandler.Precision = Precision;
            EventHandler.SetSignalHandleSource();
            EventHandler.Start();
            EventHandler.IsHorizontalGrid = IsHorizontalGrid;
            EventHandler.DemarcateScope = DemarcateScope;
            // The list holds at most two keys, standard channel first and calibrate channel
            // second. Each loop stops at the first selected key with the matching channel ID, and
            // this order gives the signals their roles below.
            List<Channel_Key> EventHandlerList = new List<Channel_Key>();
            foreach (Channel_Key key in SelectedChannel)
            {
                if (key.m_nChannelID == this.CurrentItem.StandardChannel)
                {
                    EventHandlerList.Add(key);
                    break;
                }
            }
            foreach (Channel_Key key in SelectedChannel)
            {
                if (key.m_nChannelID == this.CurrentItem.CalibrateChannel)
                {
                    EventHandlerList.Add(key);
                    break;
                }
            }
            EventHandler.SelectedChannel = EventHandlerList;
            //通道处理
            {
                List<Signal> lstSignal = new List<Signal>();
                {
                    List<HardChannel> usefulChannels = DemarcateEnv.Instance.UsefullChannels();
                    // A key is matched to a usable hardware channel by machine ID and machine
                    // channel ID together. Only the first match yields a signal, and a key with no
                    // match adds nothing.
                    foreach (Channel_Key keyChannel in EventHandlerList)
                    {
                        foreach (HardChannel hardChannel in usefulChannels)
                        {
                            if (keyChannel.m_nMacChnID == hardChannel.m_nMacChnID
                                && keyChannel.m_nMachineID == hardChannel.m_nMachineID)
                            {
                                Signal signal = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(hardChannel);
                                EventHandler.AppendSignal(signal);
                                lstSignal.Add(signal);
                                break;
                            }
                        }
                    }
                    EventHandler.SetProcessSourceSignal(lstSignal);
                    EventHandler.ReSetProcessSource();
                    // Roles are assigned by position: index 0 is the standard signal and index 1
                    // the calibrate signal. If either channel was not found, fewer than two
                    // signals exist and the previous StandardSignal and CalibrateSignal stay as
                    // they were.
                    if (lstSignal.Count >= 2)
                    {
                        m_eventHandler.StandardSignal = lstSignal[0];
                        m_eventHandler.CalibrateSignal = lstSignal[1];
                    }
                }
            }
        }

        /// <summary>
        /// 表格初始化
        /// </summary>
        private void InitializeGrid()
        {
            // Rows, span data and columns are all cleared, so repeated initialisation does not
            // stack columns or keep old spans.
            this.DataGrid.Rows.Clear();
            DataGrid.DictorySpanRows.Clear();
            this.DataGrid.Columns.Clear();
            // 挡位
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColGear", MultiLanguage.GetText((int)AmpDictoryEnum.Range)));
            // 频率
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColFreq", MultiLanguage.GetText((int)AmpDictoryEnum.Frequency)));
            // 参考系数
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColRealCoief", MultiLanguage.GetText((int)AmpDictoryEnum.RealCoef)));
            // 灵敏度系数
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColSensity", MultiLanguage.GetText((int)AmpDictoryEnum.Sensity)));
            // 误差
            this.DataGrid.Columns.Add(CreateTextBoxColumn("ColError", MultiLanguage.GetText((int)AmpDictoryEnum.Error)));

            // Every column is registered for automatic width.
            for (int i = 0; i < this.DataGrid.Columns.Count; i++)
            {
                DataGrid.AddAutoWidthColumn(i);
            }

            List<SensorCalibrationParam> lstSensorCalibrationParam = m_extendParameter.m_lstSensorCalibrationParam;
            // Rows are built only when the template has ranges and the extended parameters list at
            // least one calibration parameter; otherwise the grid keeps only its headers.
            if (m_Template != null && m_Template.Count > 0 && lstSensorCalibrationParam.Count > 0)
            {
                foreach (SensorCalibrationParam param in lstSensorCalibrationParam)
                {
                    // Each row fills only gear and frequency, with the frequency at two decimals
                    // (50 becomes "50.00"), and the other columns stay empty. The row's Tag keeps
                    // the parameter so the row can be tied back to it.
                    this.DataGrid.Rows.Add(param.Gear, String.Format("{0:F2}", param.Freq));
                    this.DataGrid.Rows[this.DataGrid.RowCount - 1].Tag = param;
                }

                // Merging is set up only when rows were added above.
                DataGrid.AddMergeColumn(0, 0, 3);
            }
            // 列宽度
            DataGrid.ResizeColumn();
            this.DataGrid.ClearSelection();
        }
        /// <summary>
        /// Nothing is written to the report here.
        /// </summary>
        public override void Save(ReportComment reportHeader, string fileName)
        {
        }
        #endregion
    }

}
