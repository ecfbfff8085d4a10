/*
 * Hosts the modal parameter identification feature as a DHBaseModule. At start it reads which
 * command entries exist in the module configuration and sets five flags from them. The first
 * tool-button request builds one ModalDataView and one shared view model that carries those flags,
 * and each tool-button view created later uses that view model as its DataContext. Chart redraws
 * are debounced through a one-second timer and marshalled to the view's dispatcher. Closing
 * unhooks the chart-style event, has the view model save its content, disposes the view and drops
 * the views and the timer.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows.Threading;
using Algorithm;
using Display;
using ObdeVio;
using PelviFen;
using FenbeVel;

namespace MilaRix
{
    /// <summary>
    /// 模态参数识别模块
    /// </summary>
    public class ModalDataModule : DHBaseModule
    {
        public ModalDataModule()
        {
            // Identifies this module by its module-type string.
            m_ModuleType = ModalDataDefine.MODAL_DATA_MODULE;
        }

        /// <summary>
        /// 初始计算模块
        /// </summary>
        protected override void InitCalDealID()
        {
            // Declares every command ID this module handles, the base analysis ID included.
            m_CanDealID.Add(ModalDataDefine.MODAL_DATA_MODULE_ANALYSIS);
            m_CanDealID.Add(ModalDataDefine.MODALDATA_FILEMANGE_MODULE_ANALYSIS);
            m_CanDealID.Add(ModalDataDefine.MODALDATA_MEASUREFORCE_MODULE_ANALYSIS);
            m_CanDealID.Add(ModalDataDefine.MODALDATA_MEASURENOFORCE_MODULE_ANALYSIS);
            m_CanDealID.Add(ModalDataDefine.MODALDATA_SIMO_MODULE_ANALYSIS);
            m_CanDealID.Add(ModalDataDefine.MODALDATA_MISO_MODULE_ANALYSIS);
            m_CanDealID.Add(ModalDataDefine.MODALDATA_MIMO_MODULE_ANALYSIS);
        }

        /// <summary>
        /// 模块被启动时被调用
        /// </summary>
        protected override bool OnInitModule()
        {
            // The store is bound to the current project first; the configuration flags are then
            // read, and startup always reports success.
            ModelService.ST.Init(m_Project);
            InitialModalMethods();
            InitialExperimentMethods();
            return true;
        }

        /// <summary>
        /// 模块在切换时被调用
        /// </summary>
        protected override void OnShowModule()
        {
            // Paired with the unsubscribe in OnCloseModule.
            m_MainController.GetChartStyle().EventChangedStyle +=
                ModalDataModule_EventChangedStyle;
        }

        void ModalDataModule_EventChangedStyle()
        {
            // The view is null before any tool button is created and after close, so style changes
            // are ignored then.
            if (m_DataView != null)
            {
                m_DataView.SignalsChart.SetStyleParamter(m_MainController.GetChartStyle().GetStyle());
            }
        }

        /// <summary>
        /// 模块被关闭时被调用
        /// </summary>
        protected override bool OnCloseModule()
        {
            // Unhooked first so style changes after close don't reach the disposed view.
            m_MainController.GetChartStyle().EventChangedStyle -=
                ModalDataModule_EventChangedStyle;
            
            if (m_DataViewModel != null)
            {
                // The view model is asked to save its content before the reference is dropped.
                m_DataViewModel.EnsureDataContentSaved();
                m_DataViewModel = null;
            }

            if (m_DataView != null)
            {
                m_DataView.Dispose();
            }
            m_DataView = null;

            m_FileView = null;
            m_ExperimentView = null;
            m_MeasureMethodView = null;

            // The timer is disposed and nulled, so the next UpdateChart creates a new one.
            if (m_ChartTimer != null)
            {
                m_ChartTimer.Stop();
                m_ChartTimer.Close();
                m_ChartTimer.Dispose();
                m_ChartTimer = null;
            }
            return true;
        }

        /// <summary>
        /// 模块被关闭，资源被释放前调用
        /// </summary>
        protected override bool OnDisposeModule()
        {
            // Disposal reuses the close logic, as does closing the menu.
            return this.OnCloseModule();
        }

        /// <summary>
        /// 当菜单项被
        /// 点击时被调用
        /// menu：被点击的菜单项ID
        /// control：被菜单打开的控件
        /// 返回值：菜单项是否处理成功
        /// </summary>
        protected override bool OnShowMenu(MenuInfo menu, out UserControl control)
        {
            // Hands back the shared view, which is null until a tool button has been created; the
            // result is always true.
            control = m_DataView;
            return true;
        }

        /// <summary>
        /// 菜单关闭时，发送该通知
        /// </summary>
        protected override bool OnCloseMenu(MenuInfo menu)
        {
            return OnCloseModule();
        }

        /// <summary>
        /// 当工具栏面板项被选择时，获取当前项工具按钮
        /// </summary>
        /// <param name="info">工具按钮所在面板信息：属于哪个分组，面板信息，和工具按钮信息</param>
        protected override Control CreateToolButton(string menuid, DHControlInfo info)
        {

            // Every tool-button request makes sure the view exists and brings it to the front.
            EnsureDataViewIsCreated();

            Control childControl = null;
            switch (info.CmdID)
            {
                case ModalDataDefine.MODALDATA_FILEMANGE_MODULE_ANALYSIS:
                    m_FileView = new FileView();
                    childControl = m_FileView;
                    break;
                case ModalDataDefine.MODALDATA_MEASURENOFORCE_MODULE_ANALYSIS:
                    // The measure-method choice appears only when both force types are configured,
                    // since otherwise there is nothing to choose.
                    if (m_ConfigMeasureType && m_ConfigNoMeasureType)
                    {
                        m_MeasureMethodView = new MeasureMethodView();
                        childControl = m_MeasureMethodView;
                    }
                    break;

                case ModalDataDefine.MODALDATA_SIMO_MODULE_ANALYSIS:
                    // The three experiment methods share this one case: with SIMO and MIMO
                    // configured the count is 2 and the view is made; with SIMO alone it is 1 and
                    // null is returned.
                    int methodCount = 0;
                    if (m_ConfigMIMO)
                    {
                        ++methodCount;
                    }
                    if (m_ConfigMISO)
                    {
                        ++methodCount;
                    }
                    if (m_ConfigSIMO)
                    {
                        ++methodCount;
                    }
                    //只有当选择超过一种时添加设置方法界面
                    if (methodCount > 1)
                    {
                        m_ExperimentView = new ExperimentMethodView();
                        childControl = m_ExperimentView;
                    }
                    break;
            }

            // IDs that match no case, or whose conditions fail, give null.
            if(childControl!=null)
            {
                childControl.DataContext = m_DataViewModel;
            }
            return childControl;
        }

        protected override bool OnProcessToolButton(DHControlInfo info)
        {
            //由另外模块处理
            return false;
        }

        /// <summary>
        /// 当工具栏项被选择，发送该通知
        /// 在OnShowMenu之后发出该通知
        /// info：被选择的面板信息：属于哪个分组，面板信息，和工具按钮信息
        /// </summary>
        protected override void OnUpdateToolButtonStatus(DHControlInfo info)
        {
            //将试验方法设置与数据类型绑定，更新IsEnabled状态
            if (m_ExperimentView != null && m_ExperimentView.Parent != null)
            {
                // The parent's IsEnabled is bound to SelectedForceType through
                // ForceTypeBooleanConverter; its DataContext is set first so the binding resolves
                // against the view model.
                FrameworkElement fe = m_ExperimentView.Parent as FrameworkElement;
                if (fe != null)
                {
                    fe.DataContext = m_ExperimentView.DataContext;
                    Binding forceTypeBinding = new Binding("SelectedForceType");
                    forceTypeBinding.Converter = new ForceTypeBooleanConverter();
                    BindingOperations.SetBinding(fe,UIElement.IsEnabledProperty, forceTypeBinding);
                }
            }
        }

        public IProject GetProject()
        {
            // Passed as a delegate so the view model reads the current project each time rather
            // than a copy.
            return m_Project;
        }

        /// <summary>
        /// 确保数据分析视图已被创建
        /// </summary>
        private void EnsureDataViewIsCreated()
        {
            if (m_DataView == null)
            {
                // The view, the view model and the configured flags are created together once; the
                // flags are assigned before Initialize is called.
                m_DataView = new ModalDataView();
                m_DataViewModel = new ModalDataViewModel(this.GetProject, UpdateChart);
                m_DataViewModel.IsForceTypeAllowed = m_ConfigMeasureType;
                m_DataViewModel.IsNoForceTypeAllowed = m_ConfigNoMeasureType;
                m_DataViewModel.IsMIMOAllowed = m_ConfigMIMO;
                m_DataViewModel.IsSIMOAllowed = m_ConfigSIMO;
                m_DataViewModel.IsMISOAllowed = m_ConfigMISO;
                m_DataViewModel.Initialize();

                m_DataView.DataContext = m_DataViewModel;

                // The current chart style is applied at creation; later changes arrive through
                // ModalDataModule_EventChangedStyle.
                Display.StyleParamter styleparam = m_MainController.GetChartStyle().GetStyle();
                m_DataView.SignalsChart.SetStyleParamter(styleparam);
            }

            // 每次都显示界面，保证界面一直在前台
            m_Basewindow.ShowControl(m_DataView);
        }

        private void InitialModalMethods()
        {
            //从模块的配置文件中读取来确定相应的识别方法是否可用
            DHControlInfo measureForceTypeModuleInfo = base.FindControlInfo(ModalDataDefine.MODALDATA_MEASUREFORCE_MODULE_ANALYSIS);
            DHControlInfo measureNoForceTypeModuleInfo = base.FindControlInfo(ModalDataDefine.MODALDATA_MEASURENOFORCE_MODULE_ANALYSIS);
            // A flag turns true when its command entry exists in the configuration; nothing shown
            // here sets it back to false.
            if (measureForceTypeModuleInfo != null)
            {
                m_ConfigMeasureType = true;
            }

            if (measureNoForceTypeModuleInfo != null)
            {
                m_ConfigNoMeasureType = true;
            }
        }

        private void InitialExperimentMethods()
        {
            //从模块的配置文件中读取来确定相应的识别方法是否可用
            DHControlInfo SIMOModuleInfo = base.FindControlInfo(ModalDataDefine.MODALDATA_SIMO_MODULE_ANALYSIS);
            DHControlInfo MISOModuleInfo = base.FindControlInfo(ModalDataDefine.MODALDATA_MISO_MODULE_ANALYSIS);
            DHControlInfo MIMOModuleInfo = base.FindControlInfo(ModalDataDefine.MODALDATA_MIMO_MODULE_ANALYSIS);
            // Same rule for the three experiment methods.
            if (SIMOModuleInfo != null)
            {
                m_ConfigSIMO = true;
            }

            if (MISOModuleInfo != null)
            {
                m_ConfigMISO = true;
            }

            if (MIMOModuleInfo != null)
            {
                m_ConfigMIMO = true;
            }
        }

        /// <summary>
        /// Debounces redraws: each call stores the latest signals and restarts the 1000 ms timer,
        /// so calls at 0, 0.4 and 0.8 s draw once, at about 1.8 s, with the third set.
        /// </summary>
        private void UpdateChart(IEnumerable<Signal> signals)
        {
            m_ChartSignals = signals;

            if (m_ChartTimer == null)
            {
                m_ChartTimer = new Timer(1000);
                m_ChartTimer.Elapsed += new ElapsedEventHandler(m_ChartTimer_Elapsed);
            }
            else
            {
                m_ChartTimer.Stop();
            }
            m_ChartTimer.Start();
        }

        void m_ChartTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, which is why the drawing
            // below goes through the dispatcher.
            UpdateChartSignals();
        }

        private void UpdateChartSignals()
        {
            try
            {
                // The timer is stopped because it would otherwise keep firing every second; one
                // draw happens per burst of updates.
                m_ChartTimer.Stop();
                Action act = () =>
                {
                    // With no signals stored, the chart is drawn with an empty array.
                    if (m_ChartSignals != null)
                    {                      
                        m_DataView.SignalsChart.AddLine(m_ChartSignals.ToArray());                      
                    }
                    else
                    {
                        m_DataView.SignalsChart.AddLine(new Signal[0]);                      
                    }
                };

                // Invoke runs the drawing on the view's UI thread and waits for it.
                m_DataView.Dispatcher.Invoke(act);
            }
            catch (Exception ex)
            {
                // Errors are only logged, since the timer callback has no caller to pass them to.
                Utility.WriteLog(string.Format("UpdateChart Error\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Fatal);
            }

        }

        #region 成员变量
        private FileView m_FileView;

        private ExperimentMethodView m_ExperimentView;

        private MeasureMethodView m_MeasureMethodView;

        private ModalDataView m_DataView;

        /// <summary>
        /// Set from the configuration in OnInitModule and copied into the view model when the view
        /// is created.
        /// </summary>
        private bool m_ConfigMeasureType = false;
        private bool m_ConfigNoMeasureType = false;
        private bool m_ConfigSIMO = false;
        private bool m_ConfigMISO = false;
        private bool m_ConfigMIMO = false;
        #endregion

        #region 模态识别视图模型

        /// <summary>
        /// Shared DataContext of the main view and every tool-button view; nulled on close.
        /// </summary>
        private ModalDataViewModel m_DataViewModel;

        /// <summary>
        /// Created on the first UpdateChart and disposed on close.
        /// </summary>
        private Timer m_ChartTimer;

        /// <summary>
        /// Latest signals waiting to be drawn; later calls overwrite earlier ones before the timer
        /// fires.
        /// </summary>
        private IEnumerable<Signal> m_ChartSignals;

        #endregion
    }
}
