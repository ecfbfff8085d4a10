/*
 * Registers a host module of type "PCACheckModule" that owns one lazily built PCACheckView and
 * shows it through the base window. The view is created on the first show and reused on later
 * shows. Closing or disposing the module disposes the view and clears the field, so the next show
 * builds a new one. Menu requests return whichever view exists at that moment.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using Display;
using Algorithm;
using Common;


namespace MilaRix
{
    /// <summary>
    /// 模块定义
    /// </summary>
    class PCACheckModuleDefine
    {
        /// <summary>
        /// Both handled IDs are built by appending a suffix to this string, for example
        /// "PCACheckModule" + "Func" gives "PCACheckModuleFunc", so changing it changes both IDs.
        /// </summary>
        public const string PCACheck_Module = "PCACheckModule";

        public const string PCACHECK_MODULE_ANALYSIS = PCACheck_Module + "ModuleAnalysis";
        public const string PCACHECKMODULEFUNC = PCACheck_Module + "Func";
    }



    /// <summary>
    /// 模块实现
    /// </summary>
    public class PCACheckModule : DHBaseModule
    {
        private PCACheckView m_PCACheckView = null;
        public PCACheckModule()
        {
            m_ModuleType = PCACheckModuleDefine.PCACheck_Module;
        }

        /// <summary>
        /// Adds the two IDs derived from the module type to m_CanDealID.
        /// </summary>
        protected override void InitCalDealID()
        {
            m_CanDealID.Add(PCACheckModuleDefine.PCACHECK_MODULE_ANALYSIS);
            m_CanDealID.Add(PCACheckModuleDefine.PCACHECKMODULEFUNC);
        }
        protected override bool OnInitModule()
        {
            return true;
        }
        protected override bool OnDisposeModule()
        {
            return OnCloseModule();
        }
        /// <summary>
        /// Dispose also goes through here. Nulling the field makes the next OnShowModule construct
        /// a fresh view.
        /// </summary>
        protected override bool OnCloseModule()
        {
            if (m_PCACheckView != null)
            {
                m_PCACheckView.Dispose();
                m_PCACheckView = null;
            }
            m_PCACheckView = null;
            return true;
        }

        protected override void OnShowModule()
        {
            if (m_PCACheckView == null)
            {
                m_PCACheckView = new PCACheckView(m_MainController, m_Basewindow);
            }
            m_Basewindow.ShowControl(m_PCACheckView);
            return;
        }

        /// <summary>
        /// This returns null until OnShowModule has created the view, yet it still reports true.
        /// </summary>
        protected override bool OnShowMenu(MenuInfo menu, out UserControl control)
        {
            control = m_PCACheckView;
            return true;
        }

        protected override bool OnCloseMenu(MenuInfo menu)
        {
            return false;
        }

        protected override bool OnProcessToolButton(DHControlInfo info)
        {
            return false;
        }
        /// <summary>
        /// Copies the info's selection flag onto its toolbar control.
        /// </summary>
        protected override void OnUpdateToolButtonStatus(DHControlInfo info)
        {
            SetToolButtonSelStatus(info.ToolBarControl, info.IsSelected);
        }
    }
}
