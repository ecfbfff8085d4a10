/*
 * Wraps an IdentifyView in a module. The view is built on the first show, bound to the main
 * controller and shown through the base window. Closing or disposing only drops the reference, so
 * a later show builds a new view. A menu request hands back whatever view exists at that moment,
 * which is null before the first show or after a close. No tool button is processed here; only its
 * selection status is refreshed.
 */
using System.Windows.Controls;
using Algorithm;

namespace MilaRix
{
    class IdentifyModuleDefine
    {
        public const string Identify_Module = "IdentifyModule";
    }
    public class IdentifyModule : DHBaseModule
    {
        private IdentifyView m_IdentifyView = null;        //内嵌的处理控件对象

        #region 构造函数

        public IdentifyModule()
            : base()
        {
            // Identifies this module to the base class by the IdentifyModule key.
            m_ModuleType = IdentifyModuleDefine.Identify_Module;
        }
        protected override void InitCalDealID()
        {
        }
        #endregion

        #region 模块接口

        /// <summary>
        /// 初始化模块
        /// </summary>
        /// <returns></returns>
        protected override bool OnInitModule()
        {
            return true;
        }

        /// <summary>
        /// 销毁模块
        /// </summary>
        /// <returns></returns>
        protected override bool OnDisposeModule()
        {
            //关闭模块
            return OnCloseModule();
        }

        /// <summary>
        /// 关闭模块
        /// </summary>
        /// <returns></returns>
        protected override bool OnCloseModule()
        {
            //*****释放模块对象*****
            if (null != m_IdentifyView)
            {
                m_IdentifyView = null;
            }

            return true;
        }

        /// <summary>
        /// 显示模块
        /// </summary>
        protected override void OnShowModule()
        {
            // An existing view is reused and not rebound, so SetParam runs once per view.
            if (null == m_IdentifyView)
            {
                m_IdentifyView = new IdentifyView();
                m_IdentifyView.SetParam(m_MainController);
            }

            //显示模块测试界面
            m_Basewindow.ShowControl(m_IdentifyView);
        }

        protected override bool OnShowMenu(MenuInfo menu, out UserControl control)
        {
            control = this.m_IdentifyView;
            return true;
        }

        protected override bool OnCloseMenu(MenuInfo menu)
        {
            return false;
        }

        protected override bool OnProcessToolButton(DHControlInfo info)
        {
            bool bRes = false;
            return bRes;
        }

        protected override void OnUpdateToolButtonStatus(DHControlInfo info)
        {
            //设置各个控件选中状态
            SetToolButtonSelStatus(info.ToolBarControl, info.IsSelected);
        }

        #endregion

    }
}
