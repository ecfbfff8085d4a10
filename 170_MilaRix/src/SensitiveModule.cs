/*
 * Hosts a lazily created SensitiveView in the module's base window and releases it on close or
 * dispose. OnShowModule builds the view once, hands it the main controller and hardware control,
 * then shows it. Later calls reuse the same view. Closing disposes the view and clears the field,
 * so the next show builds a new one.
 */
using System.Windows;
using System.Windows.Controls;

using Algorithm;

namespace MilaRix
{
    /// <summary>
    ///工况模块
    /// </summary>
    public enum SensitiveStatus
    {
        VirJudge = 0,/*虚拟判判定*/
        FFTAnalysise = 1,/*实际测量*/
        Stop = 2,/*停止*/
    }

    public class SensitiveModule : DHBaseModule
    {

        SensitiveView m_SensitiveView;

        public SensitiveModule()
        {
            // The module type key is the shared constant from SensorSelectDefine.
            m_ModuleType = SensorSelectDefine.SensorSelect_Module;
        }
        protected override void InitCalDealID()
        {
            return;
        }
        protected override bool OnInitModule()
        {
            return true;
        }

        protected override bool OnDisposeModule()
        {
            // Disposing runs the same teardown as closing.
            return OnCloseModule();
        }

        protected override bool OnCloseModule()
        {
            if (m_SensitiveView != null)
            {
                m_SensitiveView.Dispose();
                // Clearing the reference lets OnShowModule rebuild the view instead of showing a
                // disposed one.
                m_SensitiveView = null;
            }

            return true;
        }
        protected override void OnShowModule()
        {
            if (m_SensitiveView == null)
            {
                m_SensitiveView = new SensitiveView();
                m_SensitiveView.SetParam(m_MainController,m_HardWareCtrl);
            }
            this.m_Basewindow.ShowControl(m_SensitiveView);

        }
        protected override bool OnShowMenu(MenuInfo menu, out UserControl control)
        {
            control = null;
            // A null control with false reports that this module supplies no menu view.
            return false;
        }
        protected override bool OnCloseMenu(MenuInfo menu)
        {
            return false;
        }

        protected override bool OnProcessToolButton(DHControlInfo info)
        {
            bool bret = false;

            return bret;

        }
        protected override void OnUpdateToolButtonStatus(DHControlInfo info)
        {
            SetToolButtonSelStatus(info.ToolBarControl, info.IsSelected);
        }
    }
}
