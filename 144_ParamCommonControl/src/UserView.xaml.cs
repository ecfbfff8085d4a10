/*
 * Builds a login panel that registers users, logs them in and changes passwords through a
 * DHUserMgr given in SetParam. That manager must be set before any button is used, because every
 * handler calls it. A successful registration or login updates the status text and raises
 * LoadSuccess for the host. The three IsShow properties let the host hide the status text and the
 * register and change-password buttons.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Algorithm;
using ObdeVio;
using FenbeVel;


namespace ParamCommonControl
{
    public partial class UserView
    {
        #region Field
        private DHUserMgr m_DHUserMgr;

        public event Action LoadSuccess;
        #endregion


        #region Constructor

        public UserView()
        {
            InitializeComponent();
            // Pressing Return in the password box runs the login path; the null sender and args
            // are not read there.
            this.txtUserPassword.KeyDown += new KeyEventHandler(txtUserPassword_KeyDown);
        }

       
        void txtUserPassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.btnLog_Click(null, null);
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="dhUserMgr"></param>
        public void SetParam(DHUserMgr dhUserMgr)
        {
            this.m_DHUserMgr = dhUserMgr;

            // The password box is cleared while the user name is refilled from the manager's
            // current user.
            string userName = dhUserMgr.GetCurrentUser();
            this.txtUserName.Text = userName;
            this.txtUserPassword.Password = "";
            SetLogStatus(dhUserMgr.IsLog, userName);
        }

        private void SetLogStatus(bool isLog,string userName)
        {
            if (isLog)
            {
                // Green text with a masked name when logged in, red text otherwise.
                this.tbLogStatus.Text = string.Format(MultiLanguage.GetText(22265), GetDisplayUserName(userName));
                this.tbLogStatus.Foreground = Brushes.Green;
            }
            else
            {
                this.tbLogStatus.Text = MultiLanguage.GetText(22266);
                this.tbLogStatus.Foreground = Brushes.Red;
            }
        }


        /// <summary>
        /// Keeps the first and last characters and turns each one between them into '*': "admin"
        /// becomes "a***n", and names of two characters or fewer are shown unchanged.
        /// </summary>
        private static string GetDisplayUserName(string userName)
        {
            if (userName.Length <= 2)
            {
                return userName;
            }

            StringBuilder sb = new StringBuilder();

            sb.Append(userName[0]);
            for (int i = 1; i < userName.Length - 1;i++ )
            {
                sb.Append('*');
            }
            sb.Append(userName[userName.Length - 1]);

            return sb.ToString();
        }
        #endregion

        #region Event
        private void btnRegister_Click(object sender, RoutedEventArgs e)
        {
            string userName = this.txtUserName.Text;
            string pwd = this.txtUserPassword.Password;

            // Registering needs both a user name and a password; the same rule holds for login.
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(pwd))
            {
                WpfUtil.WinMsgBox(22267, DHMsgBoxIcon.Information);
                return;
            } 

            bool isExist = this.m_DHUserMgr.IsExistUser(userName);
            if (isExist)
            {
                WpfUtil.WinMsgBox(22268, DHMsgBoxIcon.Information);
                return;
            }

            // The new user is saved straight away and shown as logged in, and LoadSuccess is
            // raised before the confirmation box appears.
            this.m_DHUserMgr.AddUser(userName, pwd);
            this.m_DHUserMgr.SaveLayOut();

            SetLogStatus(true, userName);

            FireLoadSuccessEvent();

            WpfUtil.WinMsgBox(22271, DHMsgBoxIcon.Information);
        }

        private void btnLog_Click(object sender, RoutedEventArgs e)
        {
            string userName = this.txtUserName.Text;
            string pwd = this.txtUserPassword.Password;

            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(pwd))
            {
                WpfUtil.WinMsgBox(22267, DHMsgBoxIcon.Information);
                return;
            } 

            // An unknown name and a wrong password give different messages, because the name is
            // checked on its own before the pair is matched.
            bool isExist = this.m_DHUserMgr.IsExistUser(userName);
            if (!isExist )
            {
                WpfUtil.WinMsgBox(22269, DHMsgBoxIcon.Information);
                return;
            }

            bool isRight = this.m_DHUserMgr.IsExistUser(userName, pwd);
            if (!isRight)
            {
                WpfUtil.WinMsgBox(22270, DHMsgBoxIcon.Information);
                return;
            }

            // The status follows the manager's Log result, so a failed Log shows the red text.
            bool isLoadSuceess = this.m_DHUserMgr.Log(userName, pwd);
            SetLogStatus(isLoadSuceess, userName);

            if (isLoadSuceess)
            {
                FireLoadSuccessEvent();
            }
        }

        private void FireLoadSuccessEvent()
        {
            if (LoadSuccess != null)
            {
                LoadSuccess();
            }
        }

        private void btnModifyPassword_Click(object sender, RoutedEventArgs e)
        {
            // A password can be changed only for a user who is logged in and is not the admin.
            if (!this.m_DHUserMgr.IsLog)
            {
                WpfUtil.WinMsgBox(22274, DHMsgBoxIcon.Information);
                return;
            }

            if (this.m_DHUserMgr.IsAdminLog)
            {
                WpfUtil.WinMsgBox(22275, DHMsgBoxIcon.Information);
                return;
            }

            // The password box now holds the new password, not the old one, and it must not be
            // empty.
            string pwd = this.txtUserPassword.Password;
            if (string.IsNullOrEmpty(pwd))
            {
                WpfUtil.WinMsgBox(22276, DHMsgBoxIcon.Information);
                return;
            }

            this.m_DHUserMgr.ModifyPassword(pwd);
            this.m_DHUserMgr.SaveLayOut();

            WpfUtil.WinMsgBox(22273, DHMsgBoxIcon.Information);
        }
        #endregion

        #region Property
        private bool _IsShowLoadStatus;
        /// <summary>
        /// Each of these setters also shows or collapses the control it governs, so the stored flag
        /// and the visible state stay matched.
        /// </summary>
        public bool IsShowLoadStatus
        {
            get { return _IsShowLoadStatus; }
            set
            {
                _IsShowLoadStatus = value;
                this.tbLogStatus.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private bool _IsShowRegister;
        public bool IsShowRegister
        {
            get { return _IsShowRegister; }
            set
            {
                _IsShowRegister = value;
                this.btnRegister.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private bool _IsShowModifyPassword;

        public bool IsShowModifyPassword
        {
            get { return _IsShowModifyPassword; }
            set
            {
                _IsShowModifyPassword = value;
                this.btnModifyPassword.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        #endregion
    }
}
