/*
 * Runs frequency-response calibration for the default instrument by loading a calibration
 * template, choosing a batch or single event handler, and wiring that handler and its grid
 * displayer to the helper's grid, item, precision and channel. InitializeTemplate must run before
 * DoDemarcate or ShowConfig, because both use the handler it creates. The template is read and
 * saved through a helper keyed by instrument id and item name. ShowConfig edits the template in a
 * dialog, saves it, and pushes it back to the handler and grid. The handler's Demarcated event is
 * re-raised as this helper's own Demarcated event.
 */
namespace DORVAREN.Demarcate.FreqResponse {
    using System;
    using System.Windows;

    /// <summary>
    /// 频率响应标定Helper
    /// </summary>
    internal sealed class FrequenceResponseHelper : ADemarcateAgilentSourceHelper {
        /// <summary>
        /// Calibration template for this item, or null until InitializeTemplate has read it.
        /// </summary>
        private DecmarcateTemplate<string, int> m_template;
        private DecmarcateTemplateHelper<string, int> m_templateHelper;
        private int m_instrumentId;
        private int m_interfaceId;
        private FreqResponseParameterControl m_paramCtrl = new FreqResponseParameterControl();
        private AFrequencyResponseEventHandler m_eventHandler;

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public FrequenceResponseHelper() {
            this.m_templateHelper = new DecmarcateTemplateHelper<string, int>();
            // Template scope values are kept as strings and standard values as ints, matching the
            // helper's generic arguments.
            this.m_templateHelper.ScopeConverter = Convert.ToString;
            this.m_templateHelper.StandardConverter = Convert.ToInt32;
            // The instrument and interface ids are read once here, so every later template read
            // and save targets the instrument that was the default at construction.
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out this.m_instrumentId, out this.m_interfaceId);
        }

        #endregion

        /// <summary>
        /// 标定完成事件
        /// </summary>
        private void MEventHandlerDemarcated(object sender, EventArgs e) {
            this.OnDemarcated(e);
        }

        /// <summary>
        /// 标定项目名称
        /// </summary>
        protected override string ItemName {
            get {
                return "FrequenceResponse";
            }
        }

        /// <summary>
        /// 标定模板名称
        /// </summary>
        public override string TemplateName {
            get {
                // Fallback order: the template's own name, then the item name, then the current
                // item's description. For example, with an empty template name and no current
                // item, the result is "FrequenceResponse".
                if (this.m_template != null && this.m_template.TemplateName.Length > 0) {
                    return this.m_template.TemplateName;
                }

                if (this.CurrentItem == null) {
                    return this.ItemName;
                }

                return this.CurrentItem.Description;
            }
        }

        /// <summary>
        /// 标定事件处理器
        /// </summary>
        protected override ADemarcateEventHandler EventHandler {
            get {
                return this.m_eventHandler;
            }
        }

        /// <summary>
        /// 标定参数控件
        /// </summary>
        public override ADemarcateParameterControl ParameterControl {
            get {
                return this.m_paramCtrl;
            }
        }

        /// <summary>
        /// 初始化标定模板
        /// </summary>
        public override void InitializeTemplate() {
            this.m_template = this.m_templateHelper.Read(this.m_instrumentId, this.ItemName);
            if (this.m_template.TemplateName.Length < 1 && this.CurrentItem != null) {
                this.m_template.TemplateName = this.CurrentItem.Description;
            }
            // Detach from the previous handler first, so a handler replaced on re-initialisation
            // no longer forwards Demarcated events through this helper.
            if (this.m_eventHandler != null) {
                this.m_eventHandler.Demarcated -= new EventHandler(this.MEventHandlerDemarcated);
            }
            if (this.CurrentItem.CanBatch) {
                m_eventHandler = new FrequencyResponseBatchEventHandler();
            } else {
                m_eventHandler = new FrequencyResponseSingleEventHandler();
            }
            // The new handler exists before base.InitializeTemplate runs, so anything the base
            // reads from EventHandler gets this handler and not the old one.
            this.m_eventHandler.Demarcated += new EventHandler(this.MEventHandlerDemarcated);
            base.InitializeTemplate();

            if (this.CurrentItem.IsHorizontalGrid) {
                this.m_eventHandler.GridDisplayer = new HorizontalGridDisplayer();
            } else {
                this.m_eventHandler.GridDisplayer = new VerticalGridDisplayer();
            }

            // Each chained assignment gives the handler and its grid displayer the same value, so
            // both work on one grid, item, precision, channel and template.
            this.m_eventHandler.DataGrid = this.m_eventHandler.GridDisplayer.DataGrid = this.DataGrid;
            this.m_eventHandler.CurrentDemarcateItem = this.m_eventHandler.GridDisplayer.DemarcateItem = this.CurrentItem;
            this.m_eventHandler.Precision = this.m_eventHandler.GridDisplayer.Precision = this.Precision;
            this.m_eventHandler.SelectedChannel = this.m_eventHandler.GridDisplayer.SelectedChannel = this.SelectedChannel;
            this.m_eventHandler.DemarcateTemplate = this.m_eventHandler.GridDisplayer.DemarcateTemplate = m_template;
            // The grid is built only after the displayer has all its settings.
            this.m_eventHandler.GridDisplayer.InitializeGrid();

            // Delay and averaging settings stored in the template override the current item's
            // values only when the extended parameter is of the frequency-response type.
            FreqResponseExtendParameter param = this.m_template.ExtendParameter as FreqResponseExtendParameter;
            if (param != null) {
                this.CurrentItem.Delay = param.Delay;
                this.CurrentItem.AverageBatch = param.Average;
            }
        }

        /// <summary>
        /// 开始标定
        /// </summary>
        public override void DoDemarcate() {
            // Precision, storage folder and channel are copied again here because they may have
            // changed since InitializeTemplate. The measure type is always set to voltage for this
            // calibration.
            this.m_eventHandler.Precision = this.m_eventHandler.GridDisplayer.Precision = this.Precision;
            this.m_eventHandler.DataStorageFolder = this.DataStorageFolder;
            this.m_eventHandler.SelectedChannel = this.m_eventHandler.GridDisplayer.SelectedChannel = this.SelectedChannel;
            this.m_eventHandler.StrainSourceMeasureType = StrainSourceMeasureType.Voltage;
            base.DoDemarcate();
        }

        /// <summary>
        /// 配置标定模板
        /// </summary>
        /// <returns>true:配置成功</returns>
        public override bool ShowConfig() {
            // If the base configuration step fails, no template window is shown.
            if (!base.ShowConfig()) {
                return false;
            }

            FreqResponseTemplateWnd wnd = new FreqResponseTemplateWnd();
            wnd.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            wnd.DemarcateTemplate = this.m_template;
            wnd.Owner = System.Windows.Application.Current.MainWindow;
            // ShowDialog returns null or false when the window is cancelled. Only an explicit true
            // saves the template and applies it.
            bool? result = wnd.ShowDialog();
            if (result.HasValue && result.Value) {
                // The edited template is saved before it replaces the in-memory copy, then pushed
                // to both the handler and the grid displayer.
                this.m_templateHelper.Save(this.m_instrumentId, this.ItemName, wnd.DemarcateTemplate);
                this.m_template = wnd.DemarcateTemplate;
                this.m_eventHandler.DemarcateTemplate = this.m_eventHandler.GridDisplayer.DemarcateTemplate = this.m_template;

                FreqResponseExtendParameter param = this.m_template.ExtendParameter as FreqResponseExtendParameter;
                if (param != null) {
                    this.CurrentItem.Delay = param.Delay;
                    this.CurrentItem.AverageBatch = param.Average;
                }
            }
            wnd = null;
            return result.HasValue && result.Value;
        }
    }
}
