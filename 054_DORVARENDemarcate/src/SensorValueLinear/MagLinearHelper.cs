/*
 * Runs a sensor magnitude-linearity calibration item. It loads a template of measure ranges and
 * their extended parameters for the default instrument, hands them to a MagLinearHandler, and lays
 * out a result grid with one row per standard value. InitializeTemplate must run before ShowConfig
 * or DoDemarcate, because it is the only place m_eventHandler is created and the template is read.
 * ShowConfig lets the user edit and save the template, then pushes accepted values into the
 * handler. DoDemarcate wires the handler to the standard and calibrated channels' signals, in that
 * order, and starts it; results return through the handler's Demarcated event, which OnDemarcated
 * forwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows = System.Windows;
using Forms = System.Windows.Forms;
using Channel;
using Algorithm;

namespace DORVAREN.Demarcate.SensorValueLinear
{
    /// <summary>
    /// 振级输出变换线性度标定
    /// </summary>
    public sealed class MagLinearHelper : ADemarcateHelper
    {
        /// <summary>
        /// Grid column indices; they follow the order in which InitializeGrid adds the six columns,
        /// so reordering those adds shifts what each constant points to.
        /// </summary>
        public const int COL_INPUT_FREQ = 0;
        public const int COL_INPUT_MAG = 1;
        public const int COL_REFERENCE_VALUE = 2;
        public const int COL_CALIBRATE_VALUE = 3;
        public const int COL_SENSOR_MAG = 4;
        public const int COL_MAG_LINEAR = 5;

        /// <summary>
        /// Set from the item description in InitializeTemplate and possibly replaced by the name
        /// ReadTemplate returns through its ref argument.
        /// </summary>
        private string m_sTemplateName = string.Empty;
        private MagLinearControl m_paramCtrl = new MagLinearControl();
        private MagLinearHandler m_eventHandler;

        /// <summary>
        /// Ranges read in InitializeTemplate; each range's Scope and Standards become grid rows.
        /// </summary>
        private List<MeasureRange<int, float>> m_Template;  //标定模板
        /// <summary>
        /// Never null after InitializeTemplate, which substitutes a default instance when the
        /// stored template has no matching extended parameter.
        /// </summary>
        private MagLinearTemplateExtendParameter m_extendParameter;//扩展参数
        public MagLinearHelper()
        {

        }
        #region override
        protected override string ItemName
        {
            get
            {
                return "SensorMagLinear";
            }
        }
        public override string TemplateName
        {
            get
            {
                return m_sTemplateName;
            }
        }
        protected override ADemarcateEventHandler EventHandler
        {
            get
            {
                return m_eventHandler;
            }
        }
        public override ADemarcateParameterControl ParameterControl
        {
            get
            {
                return this.m_paramCtrl;
            }

        }
        /// <summary>
        /// 选择
        /// </summary>
        /// <returns></returns>
        public override bool SelectSignalSource()
        {
            return true;
        }

        /// <summary>
        /// 编辑模板
        /// </summary>
        /// <returns></returns>
        public override bool ShowConfig()
        {
            if (!base.ShowConfig())
            {
                return false;
            }
            int nMachineID;
            int nFuncMode;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out nMachineID, out nFuncMode);
            MagLinearTemplateWnd templateWnd = new MagLinearTemplateWnd();
            templateWnd.WindowStartupLocation = Windows.WindowStartupLocation.CenterOwner;
            // Uses m_eventHandler, so InitializeTemplate must already have run.
            templateWnd.SetParam(m_eventHandler.CurrentDemarcateItem);
            DecmarcateTemplateHelper<int, float> templateHelper = new DecmarcateTemplateHelper<int, float>();
            templateHelper.ScopeConverter = Convert.ToInt32;
            templateHelper.StandardConverter = Convert.ToSingle;
            bool bOriginal = false;
            string sTemplateName = string.Empty;
            ExtendTemplateParameter extendParam = null;
            // sTemplateName starts empty and receives the stored template's name, which also
            // becomes the helper's current name even if the dialog is cancelled.
            templateWnd.MeasureRanges = templateHelper.ReadTemplate(nMachineID, ItemName, ref sTemplateName, ref bOriginal, out extendParam);
            templateWnd.TemplateName = m_sTemplateName = sTemplateName;
            // With no stored name, the window falls back to the item's description, or an empty
            // string when there is no current item.
            if (templateWnd.TemplateName.Length < 1)
            {
                templateWnd.TemplateName = null == CurrentItem ? string.Empty : CurrentItem.Description;
            }
            // The cast yields null when no extended parameter was stored or it is of another type;
            // the window then keeps its own defaults.
            MagLinearTemplateExtendParameter extendParam1 = extendParam as MagLinearTemplateExtendParameter;
            if (null != extendParam1)
            {
                templateWnd.ReferenceFreq = extendParam1.ReferenceFreq;
                templateWnd.BaseVoltage = extendParam1.BaseVoltage;
                templateWnd.RefPeriodicity = extendParam1.RefPeriodicity;
                templateWnd.MeasurePrecision = extendParam1.MeasurePrecision;
                templateWnd.ResultPrecision = extendParam1.ResultPrecision;
                templateWnd.Precision = extendParam1.Precision;
                templateWnd.MaxVoltage = extendParam1.MaxVoltage;
                templateWnd.DefaultMag = extendParam1.DefaultMag;
            }
            templateWnd.Owner = Windows.Application.Current.MainWindow;
            bool? DialogResult = templateWnd.ShowDialog();
            // A null or false dialog result means cancel: nothing is saved to the template and the
            // handler keeps its previous values.
            if (DialogResult.HasValue && DialogResult.Value)
            {
                extendParam1 = new MagLinearTemplateExtendParameter();
                extendParam1.ReferenceFreq = templateWnd.ReferenceFreq;
                extendParam1.BaseVoltage = templateWnd.BaseVoltage;
                extendParam1.RefPeriodicity = templateWnd.RefPeriodicity;
                extendParam1.MeasurePrecision = templateWnd.MeasurePrecision;
                extendParam1.ResultPrecision = templateWnd.ResultPrecision;
                extendParam1.MaxVoltage = templateWnd.MaxVoltage;
                extendParam1.DefaultMag = templateWnd.DefaultMag;
                extendParam1.Precision = templateWnd.Precision;
                // The fresh parameter object is saved with the edited ranges under the possibly
                // renamed template, and the same object is then shared with the window and the
                // handler.
                templateHelper.SaveTemplate(nMachineID, ItemName, templateWnd.TemplateName, false, templateWnd.MeasureRanges, extendParam1);
                m_sTemplateName = templateWnd.TemplateName;
                templateWnd.ExtendParameter = extendParam1;
                m_eventHandler.ExtendParameter = templateWnd.ExtendParameter;
                m_eventHandler.DemarcateFreq = templateWnd.ReferenceFreq;
                m_eventHandler.DefaultMag = templateWnd.DefaultMag;
            }
            // The item is saved on both paths, accepted or cancelled.
            DemarcateItemFactory.Save(CurrentItem);

            return DialogResult.HasValue && DialogResult.Value;
        }
        /// <summary>
        /// 初始化标定
        /// </summary>
        public override void InitializeTemplate()
        {
            int nMachineID;
            int nFuncMode;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out nMachineID, out nFuncMode);
            if (null != m_eventHandler)
            {
                // Detaches the previous handler first so that it cannot keep calling OnDemarcated
                // after it has been replaced.
                m_eventHandler.Demarcated -= OnDemarcated;
            }
            m_eventHandler = new MagLinearHandler();
            m_eventHandler.Demarcated += OnDemarcated;
            m_sTemplateName = CurrentItem.Description;
            base.InitializeTemplate();
            DecmarcateTemplateHelper<int, float> templateHelper = new DecmarcateTemplateHelper<int, float>();
            templateHelper.ScopeConverter = Convert.ToInt32;
            templateHelper.StandardConverter = Convert.ToSingle;
            bool bOriginal = false;
            ExtendTemplateParameter extendParam = null;
            // m_sTemplateName goes in as the item description and may come back as the stored
            // template's name.
            m_Template = templateHelper.ReadTemplate(nMachineID, ItemName, ref m_sTemplateName, ref bOriginal, out extendParam);
            m_extendParameter = extendParam as MagLinearTemplateExtendParameter;
            if (null == m_extendParameter)
            {
                m_extendParameter = new MagLinearTemplateExtendParameter();
            }
            m_eventHandler.CurrentDemarcateItem = CurrentItem;
            // Overwrites whatever delay the item carried each time the template is initialised.
            m_eventHandler.CurrentDemarcateItem.Delay = 300;
            m_eventHandler.Template = m_Template;
            m_eventHandler.ExtendParameter = m_extendParameter;
            m_eventHandler.DataGrid = DataGrid;
            m_eventHandler.Precision = Precision;
            // Frequency and default magnitude start from the extended parameter; ShowConfig later
            // overwrites them when the user accepts edits.
            m_eventHandler.DemarcateFreq = m_extendParameter.ReferenceFreq;
            m_eventHandler.DefaultMag = m_extendParameter.DefaultMag;
            // Runs last, so the grid reflects the template that was just read.
            InitializeGrid();
        }
        /// <summary>
        /// 处理标定结果事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDemarcated(object sender, EventArgs e)
        {
            OnDemarcated(e);
        }

        public override void DoDemarcate()
        {
            // Without a recognised signal source the item is switched to manual mode before
            // anything else.
            if (SignalSourceHelper.GetSignalSourceType() == SignalSourceType.Unknown)
            {
                CurrentItem.Mode = DemarcateMode.Manual;
            }
            DemarcateEnv.Instance.ProcessChatEvent.processChatDelEvent(this, new ChatChangeEventArgs(this));
            DemarcateEnv.Instance.ProcessChatEvent.processChatAddEvent(this, new ChatChangeEventArgs(this));
            // Removing before adding keeps exactly one subscription however many times DoDemarcate
            // is called.
            EventHandler.DemarcatePaused -= OnDemarcateEventPaused;
            EventHandler.DemarcatePaused += OnDemarcateEventPaused;
            EventHandler.Reset();
            EventHandler.Precision = Precision;
            EventHandler.SetSignalHandleSource();
            EventHandler.Start();
            EventHandler.IsHorizontalGrid = IsHorizontalGrid;
            EventHandler.DemarcateScope = this.DemarcateScope;
            // The parameter control's sample frequency wins; the hardware's current rate is used
            // only when the control holds no MagLinearParameter.
            MagLinearParameter param = m_paramCtrl.Parameter as MagLinearParameter;
            if (null != param)
            {
                m_eventHandler.SampleFrequency = param.SampleFrequency;
            }
            else
            {
                m_eventHandler.SampleFrequency = DemarcateEnv.Instance.HardWare.GetSampleFreq();
            }

            // At most one key per role: the first selected channel whose ID matches the standard
            // channel, then the first matching the calibrated channel. If both IDs are equal, the
            // same key appears twice; if one is not selected, the list is shorter.
            List<Channel_Key> ChannelKey = new List<Channel_Key>();
            foreach (Channel.Channel_Key k in this.SelectedChannel)
            {
                if (k.m_nChannelID == this.CurrentItem.StandardChannel)
                {
                    ChannelKey.Add(k);//标准传感器通道
                    break;
                }
            }
            foreach (Channel.Channel_Key k in this.SelectedChannel)
            {
                if (k.m_nChannelID == this.CurrentItem.CalibrateChannel)
                {
                    ChannelKey.Add(k);//标定传感器通道
                    break;
                }
            }
            EventHandler.SelectedChannel = ChannelKey;//标定线程只需要通道的Key
            List<HardChannel> UsefullChannels = DemarcateEnv.Instance.UsefullChannels();
            Signal Chlsignal;
            List<Signal> siglist = new List<Signal>();
            //处理顺序必须按照标准传感器通道，标定传感器通道顺序
            foreach (Channel_Key key in ChannelKey)
            {
                foreach (HardChannel chl in UsefullChannels)
                {
                    // A key matches a hardware channel only when both machine ID and machine
                    // channel ID agree; keys with no usable hardware channel contribute no signal.
                    if (key.m_nMacChnID == chl.m_nMacChnID && key.m_nMachineID == chl.m_nMachineID)
                    {
                        Chlsignal = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(chl);
                        EventHandler.AppendSignal(Chlsignal);
                        siglist.Add(Chlsignal);
                        break;
                    }
                }
            }
            EventHandler.SetProcessSourceSignal(siglist);
            //SetProcessSourceSignal后才设置采样信息，点数，前处理等
            EventHandler.ReSetProcessSource();
            // Index 0 is the standard and index 1 the calibrated signal only because keys were
            // added in that order. With fewer than two signals both properties keep their earlier
            // values, and if a standard key went unmatched, index 0 would hold the calibrated
            // channel.
            if (siglist.Count >= 2)
            {
                m_eventHandler.StandardSignal = siglist[0];
                m_eventHandler.CalibrateSignal = siglist[1];
            }
            // Called after the signals are assigned, so it sees the standard and calibrated
            // signals chosen above.
            m_eventHandler.InitDemarcateParam();
        }
        #endregion

        #region private

        /// <summary>
        /// 初始化网格
        /// </summary>
        private void InitializeGrid()
        {
            // Rows, merged-row spans and columns are all cleared so that a repeated call rebuilds
            // the grid from scratch.
            DataGrid.Rows.Clear();
            DataGrid.DictorySpanRows.Clear();
            DataGrid.Columns.Clear();
            DataGrid.Columns.Add(CreateTextBoxColumn("ColFrequency", ObdeVio.MultiLanguage.GetText(35689)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColAcceleration", ObdeVio.MultiLanguage.GetText(35690)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColReferenceValue", ObdeVio.MultiLanguage.GetText(35691)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColCalibrateValue", ObdeVio.MultiLanguage.GetText(35692)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColCalSensor", ObdeVio.MultiLanguage.GetText(35531)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColLinearError", ObdeVio.MultiLanguage.GetText(35701)));

            // The frequency column is registered for merging, so rows that share a frequency can
            // appear as one block.
            DataGrid.AddMergeColumnName("ColFrequency");
            for (int i = 0; i < DataGrid.Columns.Count; i++)
            {
                DataGrid.AddAutoWidthColumn(i);
            }
            // A null or empty template leaves the grid with headers only and zero rows.
            if (null != m_Template && m_Template.Count > 0)
            {
                float fScope;
                string text;
                foreach (MeasureRange<int, float> range in m_Template)
                {
                    // One row per standard value, filling only the first two cells. For example, a
                    // range with Scope 80 and Standards {1, 10} gives rows (80, "1") and (80,
                    // "10"), each tagged with its standard's text.
                    foreach (float fStandard in range.Standards)
                    {
                        fScope = fStandard;
                        text = fScope.ToString();
                        DataGrid.Rows.Add(range.Scope, text);
                        DataGrid.Rows[DataGrid.RowCount - 1].Tag = text;
                    }
                }
            }
            // These columns stay in the grid but are hidden, so the COL_ indices still line up
            // with cell positions.
            DataGrid.Columns[COL_REFERENCE_VALUE].Visible = false;
            DataGrid.Columns[COL_CALIBRATE_VALUE].Visible = false;
            // Runs after every row exists, so the row count it receives covers the whole template.
            DataGrid.AddMergeColumn(0, 0, DataGrid.Rows.Count);
            DataGrid.ResizeColumn();
            DataGrid.ClearSelection();
        }

        #endregion
    }
}
