/*
 * Runs a voltage nonlinear calibration on top of ADemarcateHelper, using an event handler object
 * for the measuring, a grid display helper and a parameter control. InitializeTemplate reads the
 * extended parameters stored under ItemName and keyed by the default minimum scope. It then builds
 * the standard values, creates a horizontal or vertical grid helper and builds the grid.
 * DoDemarcate relies on that grid helper, so InitializeTemplate must run first. ShowConfig edits
 * and saves the same extended parameters, and completion from the event handler is passed on
 * through the inherited raiser.
 */
using System;
using System.Collections.Generic;
using Channel;
using DH;

namespace DORVAREN.Demarcate.VoltageNonlinear
{

    /// <summary>
    /// 电压非线性测量模板类,该类属于模板的核心类
    /// </summary>
    sealed class NonlinearHelper : ADemarcateHelper
    {
        /// <summary>
        /// 标准数目
        /// </summary>
        public const int NONLINEAR_STANDARD_COUNT = 5;
        /// <summary>
        /// 输入非线性标定系数
        /// </summary>
        public const float NONLINEAR_STANDARD_COFFIE = 1.0f;


        /// <summary>
        /// 当前标定量程(切换量程)
        /// </summary>
        private int m_nScope = 0;
        /// <summary>
        /// 标准值列表
        /// </summary>
        private List<int> m_Standards = new List<int>();
        /// <summary>
        /// 名称
        /// </summary>
        private string m_sTemplateName = string.Empty;
        /// <summary>
        /// 事件处理器
        /// </summary>
        private NolinearEventHandler m_eventHandler = null;

        /// <summary>
        /// 模板参数控件
        /// </summary>
        private ParameterControl m_paramCtrl = new ParameterControl();

        /// <summary>
        /// 构造函数
        /// </summary>
        public NonlinearHelper()
        {
            // The event handler is created once and its completion event stays bound for the
            // helper's lifetime.
            m_eventHandler = new NolinearEventHandler();
            m_eventHandler.Demarcated += new EventHandler(OnDemarcated);
            // Scope changes in the parameter control rebuild the grid through
            // OnSelectedScopeChanged.
            m_paramCtrl.SelectedScopeChanged += new EventHandler<DORVAREN.Demarcate.StrainNonlinear.SelectedScopeChangedEventArgs>(OnSelectedScopeChanged);
        }

        /// <summary>
        /// 标定完成事件处理函数
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e"></param>
        void OnDemarcated(object sender, EventArgs e)
        {
            // Passes completion on through the inherited OnDemarcated(EventArgs) overload.
            OnDemarcated(e);
        }

        /// <summary>
        /// 量程改变后处理函数(切换量程)
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件</param>
        void OnSelectedScopeChanged(object sender, DORVAREN.Demarcate.StrainNonlinear.SelectedScopeChangedEventArgs e)
        {
            // Acts only after InitializeTemplate has created a grid helper, and only for the
            // vertical grid; in the horizontal layout a scope change is ignored here.
            if (m_eventHandler.GridHelper != null
                && CurrentItem != null
                && !CurrentItem.IsHorizontalGrid)
            {
                this.m_nScope = e.Scope;
                m_eventHandler.GridHelper.DemarcatingScope = this.m_nScope;
                m_eventHandler.GridHelper.InitializeGrid();
            }
        }

        /// <summary>
        /// 开始标定
        /// </summary>
        public override void DoDemarcate()
        {
            // The base run setup comes first, then the per-run values are pushed; GridHelper must
            // already exist, which InitializeTemplate ensures.
            base.DoDemarcate();
            m_eventHandler.GridHelper.Standards = this.m_Standards;
            // The handler and the grid helper get the same precision.
            m_eventHandler.GridHelper.Precision = m_eventHandler.Precision = this.Precision;
            m_eventHandler.StrainSourceMeasureType = StrainSourceMeasureType.Voltage;
            m_eventHandler.DataStorageFolder = DataStorageFolder;

            if (m_paramCtrl != null)
            {
                // When the parameter control holds a NonlinearParameter, its result and error
                // precision replace the values taken from the extended template.
                NonlinearParameter nlp = m_paramCtrl.Parameter as NonlinearParameter;
                if (nlp != null)
                {
                    m_eventHandler.ResultPrecision = nlp.ResultPrecision;
                    m_eventHandler.ErrorPrecision = nlp.ErrorPrecision;
                }
            }

        }

        /// <summary>
        /// 初始化标定模板
        /// </summary>
        public override void InitializeTemplate()
        {
            int minScope, maxScope;
            // minScope is the key under which the extended parameters are stored and read.
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out minScope, out maxScope);
            this.m_paramCtrl.DemarcateItem = CurrentItem;
            // This description is what TemplateName, and so TemplateControl.TemplateName, later
            // reports.
            this.m_sTemplateName = CurrentItem.Description;
            m_eventHandler.CurrentDemarcateItem = CurrentItem;
            m_eventHandler.DataGrid = DataGrid;

            //读取标定扩展参数
            DecmarcateTemplateHelper<int, int> helper = new DecmarcateTemplateHelper<int, int>();
            helper.ScopeConverter = Convert.ToInt32;
            helper.StandardConverter = Convert.ToInt32;
            VoltageNonlinearExtendTemplate extendParamer = helper.ReadExtendParameter(minScope, ItemName) as VoltageNonlinearExtendTemplate;

            // A null result or a different type falls back to a default extended template.
            if (extendParamer == null)
            {
                extendParamer = new VoltageNonlinearExtendTemplate();
            }
            m_eventHandler.ResultPrecision = extendParamer.ResultPrecision;
            m_eventHandler.ErrorPrecision = extendParamer.ErrorPrecision;
            this.CurrentItem.AverageBatch = extendParamer.AverageBatchCount;
            this.CurrentItem.Delay = extendParamer.DelayMilliseconds;
            //生成标准值
            m_Standards = extendParamer.Standards;
            // A null list is replaced with an empty one, so the count check below can run.
            if (m_Standards == null)
            {
                m_Standards = new List<int>();
            }
            List<Channel.HardChannel> lstChannels = DemarcateEnv.Instance.UsefullChannels(this.CurrentItem.MeasureType);
            // When no standards are stored, six evenly spaced values from 0 to the first usable
            // channel's scope are made with integer division. A scope of 10 gives 0, 2, 4, 6, 8,
            // 10; a scope of 12 gives 0, 2, 4, 7, 9, 12.
            if (m_Standards.Count < 1
                && lstChannels != null
                && lstChannels.Count > 0)
            {
                string sScope = DemarcateEnv.Instance.GetParamValue(lstChannels[0], ChannelPropertyName.StrainType);
                int nScope = sScope.ToInt32(0);
                for (int i = 0; i <= 5; i++)
                {
                    m_Standards.Add((i * nScope) / 5);
                }
            }
            // The base initialization runs after the standards are ready and before the grid
            // helper is created.
            base.InitializeTemplate();
            if (CurrentItem.IsHorizontalGrid)
            {//系统设置模块中设置了使用标定网格中的横排显示的方式
                m_eventHandler.GridHelper = new VoltageNonlinearHorizontalGridDisplayHelper();
            }
            else
            {
                m_eventHandler.GridHelper = new VoltageNonlinearVerticalGridDisplayHelper();
            }
            // Every setting the grid needs is given before InitializeGrid at the end.
            m_eventHandler.GridHelper.DemarcateItem = CurrentItem;
            m_eventHandler.GridHelper.DataGrid = DataGrid;
            m_eventHandler.GridHelper.Precision = Precision;
            m_eventHandler.GridHelper.SelectedChannel = SelectedChannel;
            m_eventHandler.GridHelper.Standards = m_Standards;
            // m_nScope here still holds the value from the last initialization or scope change;
            // when a usable channel exists, it is replaced just below.
            m_eventHandler.GridHelper.DemarcatingScope = m_nScope;
            List<Channel.HardChannel> lstChannel = DemarcateEnv.Instance.UsefullChannels(this.CurrentItem.MeasureType);
            if (lstChannel != null && lstChannel.Count > 0)
            {
                //通道量程参数为string类型
                string sScope = DemarcateEnv.Instance.GetParamValue(lstChannel[0], ChannelPropertyName.StrainType);
                //以首个可用通道的量程作为标定量程
                this.m_nScope = sScope.ToInt32(0);
                m_eventHandler.GridHelper.DemarcatingScope = m_nScope;
            }
            // extendParamer was made non-null above, so this block runs each time and also gives
            // the grid helper the result and error precision.
            if (extendParamer != null)
            {
                m_eventHandler.ResultPrecision = m_eventHandler.GridHelper.ResultPrecision = extendParamer.ResultPrecision;
                m_eventHandler.ErrorPrecision = m_eventHandler.GridHelper.ErrorPrecision = extendParamer.ErrorPrecision;
                CurrentItem.AverageBatch = extendParamer.AverageBatchCount;
                CurrentItem.Delay = extendParamer.DelayMilliseconds;
            }
            // The grid is built last, once the standards, scope and precisions are all set.
            m_eventHandler.GridHelper.InitializeGrid();
        }

        /// <summary>
        /// 返回参数名
        /// </summary>
        protected override string ItemName
        {
            // The same key is used to read the extended parameters in InitializeTemplate and to
            // read and save them in ShowConfig.
            get { return "VoltageNonlinear"; }
        }

        /// <summary>
        /// 标定模板名称
        /// </summary>
        public override string TemplateName
        {
            get { return m_sTemplateName; }
        }

        /// <summary>
        /// 事件处理器
        /// </summary>
        protected override ADemarcateEventHandler EventHandler
        {
            get { return m_eventHandler; }
        }

        /// <summary>
        /// 配置模板参数
        /// </summary>
        /// <returns></returns>
        public override bool ShowConfig()
        {
            // If the base refuses, no window is shown and false is returned.
            if (!base.ShowConfig())
            {
                return false;
            }
            int minScope, maxScope;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out minScope, out maxScope);

            DecmarcateTemplateHelper<int, int> helper = new DecmarcateTemplateHelper<int, int>();
            helper.ScopeConverter = Convert.ToInt32;
            helper.StandardConverter = Convert.ToInt32;
            // This read matches the one in InitializeTemplate, so the dialog opens with the saved
            // values or the defaults.
            VoltageNonlinearExtendTemplate extendParamer = helper.ReadExtendParameter(minScope, ItemName) as VoltageNonlinearExtendTemplate;
            if (extendParamer == null)
            {
                extendParamer = new VoltageNonlinearExtendTemplate();
            }
            VoltageNonlinearTemplateWindow win = new VoltageNonlinearTemplateWindow();
            win.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            win.ExtendParameter = extendParamer;

            bool? result = win.ShowDialog();
            // ShowDialog gives null or false when the window is cancelled; only true saves and
            // applies the edited parameters.
            if (result.HasValue && result.Value)
            {
                helper.SaveExtendTemplate(minScope, ItemName, win.ExtendParameter);

                // The handler and item change at once; the grid helper's precisions change at the
                // next InitializeTemplate, which TemplateControl.ShowConfig calls after a true
                // result.
                m_eventHandler.ResultPrecision = win.ExtendParameter.ResultPrecision;
                m_eventHandler.ErrorPrecision = win.ExtendParameter.ErrorPrecision;
                this.CurrentItem.AverageBatch = win.ExtendParameter.AverageBatchCount;
                this.CurrentItem.Delay = win.ExtendParameter.DelayMilliseconds;
            }

            return result.HasValue && result.Value;
        }

        /// <summary>
        /// 选择标准信号
        /// </summary>
        /// <returns></returns>
        public override bool SelectSignalSource()
        {
            // This template needs no signal source choice, so selection always succeeds.
            return true;
        }

        /// <summary>
        /// 获取模板参数设置控件
        /// </summary>
        public override ADemarcateParameterControl ParameterControl
        {
            get
            {
                // The same instance serves for the helper's lifetime; TemplateControl hosts it and
                // listens to its download and change events.
                return m_paramCtrl;
            }
        }
    }
}
