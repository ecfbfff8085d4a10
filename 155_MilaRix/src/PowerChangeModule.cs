/*
 * Hooks a power-switching screen into the host's module framework by overriding the base module's
 * lifecycle callbacks. The constructor sets the module's name, and InitCalDealID registers the two
 * response IDs it accepts. The view is built on first show and reused on later shows, and
 * OnShowMenu hands that same view back. Closing or disposing the module disposes the view and
 * clears the field, so the next show builds a fresh one.
 */
using Algorithm;
using System.Windows;
using System.Windows.Controls;

namespace MilaRix
{
    /// <summary>
    /// 功率切换模块
    /// </summary>
    public class PowerChangeModule : DHBaseModule
    {
        /// <summary>
        /// 功率切换模块界面
        /// </summary>
        private PowerChangeView m_PowerChangeView = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public PowerChangeModule()
        {
            m_ModuleType = PowerChangeModuleDefine.PowerChangeModule_Module;
        }

        /// <summary>
        /// 初始化模块中可以处理的响应ID
        /// </summary>
        protected override void InitCalDealID()
        {
            //功率切换模块报告响应ID
            m_CanDealID.Add(PowerChangeModuleDefine.POWERCHANGE_MODULE_ANALYSIS);

            //功率切换模块功能响应ID
            m_CanDealID.Add(PowerChangeModuleDefine.POWERCHANGEMODULEFUNC);
        }

        /// <summary>
        /// 初始化模块
        /// </summary>
        /// <returns>是否初始化成功</returns>
        protected override bool OnInitModule()
        {
            // Nothing is set up here because the view is only created when the module is first
            // shown.
            return true;
        }

        /// <summary>
        /// 关闭模块 
        /// </summary>
        /// <returns>是否正确释放</returns>
        protected override bool OnDisposeModule()
        {
            // Disposal reuses the close path, so the view is released the same way in both cases.
            return OnCloseModule();
        }

        /// <summary>
        /// 关掉模块时，会响应此函数
        /// </summary>
        /// <returns>是否成功完成关闭</returns>
        protected override bool OnCloseModule()
        {
            // Guards the case where the module is closed before it was ever shown and no view
            // exists yet.
            if (m_PowerChangeView != null)
            {
                m_PowerChangeView.Dispose();
                m_PowerChangeView = null;
            }

            m_PowerChangeView = null;
            return true;
        }

        /// <summary>
        /// 当模块显示出来时，模块需要做的响应操作
        /// </summary>
        protected override void OnShowModule()
        {
            // Keeps the same view, and any values typed into its grids, across repeated shows
            // until OnCloseModule clears it.
            if (m_PowerChangeView == null)
            {
                m_PowerChangeView = new PowerChangeView();
            }
            m_Basewindow.ShowControl(m_PowerChangeView);

            return;
        }

        /// <summary>
        /// 显示模块菜单
        /// </summary>
        /// <param name="menu">选择的模块菜单</param>
        /// <param name="control">菜单对应的模块UI界面</param>
        /// <returns>是否显示模块菜单成功</returns>
        protected override bool OnShowMenu(MenuInfo menu, out UserControl control)
        {
            // Before the first show, or after a close, the field is null and that null is what the
            // caller receives.
            control = m_PowerChangeView;
            return true;
        }

        /// <summary>
        /// 关闭模块菜单
        /// </summary>
        /// <param name="menu">将要隐藏的菜单</param>
        /// <returns>是否正确关闭菜单</returns>
        protected override bool OnCloseMenu(MenuInfo menu)
        {
            // Reports false for every menu.
            return false;
        }

        /// <summary>
        /// 模块基本菜单按钮处理函数
        /// </summary>
        /// <param name="info">当前模块工具按钮信息</param>
        /// <returns>工具按钮是否处理</returns>
        protected override bool OnProcessToolButton(DHControlInfo info)
        {
            bool isProcessed = false;
           
            return isProcessed;
        }

        /// <summary>
        /// 更新工具按钮状态
        /// </summary>
        /// <param name="info">当前模块工具按钮信息</param>
        protected override void OnUpdateToolButtonStatus(DHControlInfo info)
        {
            // Only mirrors the button's selected flag onto its toolbar control.
            SetToolButtonSelStatus(info.ToolBarControl, info.IsSelected);
        }

    }
}
