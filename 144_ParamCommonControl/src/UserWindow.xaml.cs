/*
 * Shows a user view with its load status, password change and register parts hidden, and closes
 * the window once the view reports a successful load.
 */
using System;
using System.Windows;
using Algorithm;
using FenbeVel;
using System.Windows.Media.Animation;
using System.Windows.Controls;

namespace ParamCommonControl
{
    /// <summary>
    /// 用户管理窗口
    /// </summary>
    public partial class UserWindow
    {
        public UserWindow()
        {
            InitializeComponent();

            m_UserView.IsShowLoadStatus = false;
            m_UserView.IsShowModifyPassword = false;
            m_UserView.IsShowRegister = false;
            m_UserView.LoadSuccess += new Action(m_UserView_LoadSuccess);
            this.Closed += new EventHandler(UserWindow_Closed);
        }

        void UserWindow_Closed(object sender, EventArgs e)
        {
            // Removal with a new delegate works because delegates for the same target and method
            // compare equal; this releases the view's reference to the window.
            m_UserView.LoadSuccess -= new Action(m_UserView_LoadSuccess);
        }

        void m_UserView_LoadSuccess()
        {
            this.Close();
        }
        /// <summary>
        /// Forwards the user manager to the embedded view.
        /// </summary>
        public void SetParam(Algorithm.DHUserMgr dhUserMgr)
        {
            m_UserView.SetParam(dhUserMgr);
        }
    }
}
