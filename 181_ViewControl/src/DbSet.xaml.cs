/*
 * Shows the database connection settings held by the shared SQLManager in a dialog and lets the
 * user confirm or cancel. The constructor fills the four fields from SQLManager.Current and then
 * wires the two buttons, each of which sets DialogResult and closes the window. SaveParam writes
 * the edited values back to the manager only when it is called, and Dispose unhooks the button
 * handlers.
 */
using System.Windows;
using System.Windows.Controls;
using FenbeVel;

namespace ViewControl
{
	/// <summary>
	/// DbSet.xaml 的交互逻辑
	/// </summary>
	public partial class DbSet : DHWindow
	{
        private SQLManager m_SQLManager;

		public DbSet()
		{
            this.InitializeComponent();

            m_SQLManager = SQLManager.Current;

            SetParam();

            AddEvents();
		}

        private void AddEvents()
        {
            btCommit.Click += new RoutedEventHandler(btCommit_Click);
            btCancel.Click += new RoutedEventHandler(btCancel_Click);
        }

        private void DeleteEvents()
        {
            btCommit.Click -= new RoutedEventHandler(btCommit_Click);
            btCancel.Click -= new RoutedEventHandler(btCancel_Click);
        }

        private void SetParam()
        {
            txtDbName.Text = m_SQLManager.DbName;
            txtServerName.Text = m_SQLManager.ServerName;
            txtUserName.Text = m_SQLManager.UserName;
            txtUserPwd.Password = m_SQLManager.Password;
        }

        public void SaveParam()
        {
            // The manager is updated only if at least one of the four fields differs from its
            // stored value, so confirming unchanged settings leaves the manager untouched.
            if (txtDbName.Text != m_SQLManager.DbName || txtServerName.Text != m_SQLManager.ServerName ||
                txtUserName.Text != m_SQLManager.UserName || txtUserPwd.Password != m_SQLManager.Password)
            {
                m_SQLManager.SetParam(txtDbName.Text,txtServerName.Text,txtUserName.Text,txtUserPwd.Password);
            }
        }

        private void btCommit_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;

            this.Close();
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;

            this.Close();
        }

        public void Dispose()
        {
            DeleteEvents();
        }
	}
}
