/*
 * Defines a module that owns one resonance frequency view and ties its lifetime to the module's
 * show and close calls. Showing creates the view on first use, hands it the base's controller and
 * hardware objects, then passes it to the base window; later shows reuse it. Closing or disposing
 * disposes the view and clears the field, so the next show builds a new one. Menu and tool-button
 * requests are declined, and button updates only forward the selection flag.
 */
using System.Windows.Controls;
using Algorithm;

namespace MilaRix
{
    /// <summary>
    /// 共振频率模块定义。
    /// </summary>
    public class ResonanceFreqModule : DHBaseModule
    {
        //视图
        private ResonanceFreqView m_ResonanceFreqView = null;

        public ResonanceFreqModule()
            : base()
        {
            // Identifies this module by the name constant declared in the define class.
            m_ModuleType = ResonanceFreqDefine.ResonanceFreq_Module;
        }

        #region 初始化
        protected override void InitCalDealID()
        {
        }
        #endregion

        #region 模块操作
        /// <summary>
        /// 子模块初始化
        /// </summary>
        /// <returns></returns>
        protected override bool OnInitModule()
        {
            return true;
        }

        /// <summary>
        /// 处理模块释放
        /// </summary>
        /// <returns></returns>
        protected override bool OnDisposeModule()
        {
            return OnCloseModule();
        }

        /// <summary>
        /// 子模块关闭
        /// </summary>
        /// <returns></returns>
        protected override bool OnCloseModule()
        {
            //关闭模块相应窗体显示
            if (m_ResonanceFreqView != null)
            {
                m_ResonanceFreqView.Dispose();
                // Clearing the field keeps a second close or dispose from disposing the same view
                // again.
                m_ResonanceFreqView = null;
            }

            return true;
        }

        /// <summary>
        /// 子模块展现在界面上
        /// </summary>
        protected override void OnShowModule()
        {
            //展示模块相应窗体
            if (m_ResonanceFreqView == null)
            {
                m_ResonanceFreqView = new ResonanceFreqView();
                // Parameters are set once, at creation, not on each later show.
                m_ResonanceFreqView.SetParam(m_MainController, m_HardWareCtrl);
            }

            m_Basewindow.ShowControl(m_ResonanceFreqView);
        }
        #endregion

        #region 菜单操作
        /// <summary>
        /// 菜单选择
        /// </summary>
        /// <param name="menu"></param>
        /// <param name="control"></param>
        /// <returns></returns>
        protected override bool OnShowMenu(MenuInfo menu, out UserControl control)
        {
            control = null;
            return false;
        }

        protected override bool OnCloseMenu(MenuInfo menu)
        {
            return false;
        }
        #endregion

        #region 快捷键操作
        /// <summary>
        /// 工具栏操作
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        protected override bool OnProcessToolButton(DHControlInfo info)
        {
            bool isProcessed = false;
            return isProcessed;
        }

        /// <summary>
        /// 更新按钮状态
        /// </summary>
        /// <param name="info"></param>
        protected override void OnUpdateToolButtonStatus(DHControlInfo info)
        {
            // Passes the control and flag as given; no other state is updated.
            SetToolButtonSelStatus(info.ToolBarControl, info.IsSelected);
        }

        #endregion

    }

    /// <summary>
    /// 共振频率仪当前状态
    /// </summary>
    public enum SensitiveStatus
    {
        /// <summary>
        /// Names the states of the resonance frequency instrument; nothing in this module reads
        /// them.
        /// </summary>
        VirJudge,          //模拟判样
        FFTAnalysise,    //傅里叶分析
        Stop,            //停止监控
    }
}
