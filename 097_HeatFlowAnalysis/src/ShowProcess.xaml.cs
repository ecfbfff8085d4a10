/*
 * A draggable progress window: callers push status text through SetProcessInfo, and Cancel asks
 * the attached CursorInfoManage to stop its calculation before hiding the window.
 */
namespace HeatFlowAnalysis
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	public partial class ShowProcess: Window
    {
        /// <summary>
        /// Optional; when left null, Cancel only hides the window.
        /// </summary>
        public CursorInfoManage m_CursorInfoManage;
        public ShowProcess()
        {
            InitializeComponent();
            this.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(ShowProcess_MouseLeftButtonDown);
        }

        void ShowProcess_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (m_CursorInfoManage != null)
            {
                m_CursorInfoManage.StopCal();
            }
            // Hiding instead of closing lets the same window be shown again later.
            this.Hide();
        }

        public void SetProcessInfo(string info)
        {
            this.scheduleInfo.Text = info;
        }

	}
}
