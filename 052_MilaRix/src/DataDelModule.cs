/*
 * Hosts the data-deletion screen inside the base module framework. The module identifies itself by
 * its type string and lists the three IDs it handles. It builds a single DelDataView lazily the
 * first time a menu is shown, handing it the controller and project held by the base class. The
 * delete command ID calls that view's DeleteData only once the view exists; otherwise the command
 * reports unhandled. Closing or disposing releases the view and clears the field, so the next menu
 * show builds a fresh one.
 */
using Algorithm;
using System.Windows;
using System.Windows.Controls;
using Common;

namespace MilaRix
{
    public class DataDelModule : DHBaseModule
    {
        private DelDataView m_DelDataView;

        public DataDelModule()
        {
            m_ModuleType = DataDelDefine.DATA_DEL_MODULE;
        }

        protected override void InitCalDealID()
        {
            m_CanDealID.Add(DataDelDefine.DATA_DEL_MODULE_ANALYSIS);
            m_CanDealID.Add(DataDelDefine.MODEL_DATADEL_FUNC);
            m_CanDealID.Add(DataDelDefine.MODAL_ANALYSIS);
        }

        protected override bool OnInitModule()
        {
            return true;
        }


        protected override void OnShowModule()
        {
        }

        protected override bool OnCloseModule()
        {
            if (m_DelDataView != null)
            {
                m_DelDataView.Dispose();
                m_DelDataView = null;
            }
            return true;
        }

        /// <summary>
        /// Dispose reuses the close cleanup; because the field is nulled after the first release, a
        /// later close or dispose finds nothing to free.
        /// </summary>
        protected override bool OnDisposeModule()
        {
            return OnCloseModule();
        }

        protected override bool OnShowMenu(MenuInfo menu, out System.Windows.Controls.UserControl control)
        { 
            CreateDelDataView();
            control = m_DelDataView;
            return true;
        }

        /// <summary>
        /// Reusing an existing view keeps its chart selection and event subscriptions across
        /// repeated menu shows.
        /// </summary>
        private void CreateDelDataView()
        {
            if (m_DelDataView != null)
            {
                return;
            }

            m_DelDataView = new DelDataView();
            m_DelDataView.SetParam(m_MainController, m_Project);
        }


        protected override bool OnCloseMenu(MenuInfo menu)
        {
            return  true;
        }

        protected override bool OnProcessToolButton(DHControlInfo info)
        {
            bool ret = false;
            switch (info.CmdID)
            {
                case DataDelDefine.MODEL_DATADEL_FUNC:    // 数据删除功能
                    // Before any menu has been shown the view is null, so the command returns
                    // false and nothing is deleted.
                    if (m_DelDataView != null)
                    {
                        ret = true;
                        m_DelDataView.DeleteData();
                    }
                    break;
                default:
                    break;
            }
            return ret;
        }

        protected override System.Windows.Controls.Control CreateToolButton(string menuid, DHControlInfo info)
        {
            return base.CreateToolButton(menuid, info);
        }

        protected override void OnUpdateToolButtonStatus(DHControlInfo info)
        {
        }
    }
}
