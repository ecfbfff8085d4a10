/*
 * Base class for out-data source panels. SetParam must be called before use; it stores the
 * controllers and then calls InitUI. Derived panels raise CheckRefreshButtonStatus when their
 * inputs change, and the host then asks IsRefreshButtonEnable. Refresh, Sure and Dispose do
 * nothing here.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using Common;


namespace ParamCommonControl
{
    public class OutDataBase : UserControl
    {
        /// <summary>
        /// Public so the host can set it; derived panels use it as the owner of their dialogs.
        /// </summary>
        public Window m_Owner;

        public event Action<OutDataBase> CheckRefreshButtonStatus;

        protected IMainController m_IMainController;
        protected IHardWareCtrl m_IHardWareCtrl;
        /// <summary>
        /// Chooses the data source for every hardware call; derived constructors set it.
        /// </summary>
        protected int m_OutDataType;
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="mainController"></param>
        /// <param name="hardWareCtrl"></param>
        public void SetParam(IMainController mainController, IHardWareCtrl hardWareCtrl)
        {
            m_IMainController = mainController;
            m_IHardWareCtrl = hardWareCtrl;

            // Called after both fields are assigned, so overrides can use them.
            InitUI();
        }

        /// <summary>
        /// 初始化界面，重载此函数
        /// </summary>
        protected virtual void InitUI()
        {

        }

        protected void FireCheckRefreshButtonStatus()
        {
            // Passes the panel itself so one host handler can serve several panels.
            if (CheckRefreshButtonStatus != null)
                CheckRefreshButtonStatus(this);
        }
        /// <summary>
        /// 刷新按钮是否可用，通过比较界面上的参数与当前已设置的参数获取
        /// 重写这个函数
        /// </summary>
        /// <returns></returns>
        public virtual bool IsRefreshButtonEnable()
        {
            return false;
        }

        public virtual void Refresh()
        {
            
        }

        public virtual void Sure()
        {
            
        }

        public virtual void Dispose()
        {
            
        }
    }
}
