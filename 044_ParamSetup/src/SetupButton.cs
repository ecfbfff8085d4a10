/*
 * Opens a modal EditCanWindow when the setup text is clicked, editing the message that owns the
 * WPFChannel bound as the text's DataContext.
 */
using Channel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParamSetup
{
	/// <summary>SetupButton.xaml 的交互逻辑</summary>
	public partial class SetupButton : UserControl
	{
		public SetupButton()
		{   
			InitializeComponent();
		}

		#region 打开CAN配置框
		/// <summary>
		/// 单击事件，弹出配置框
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tbSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Returns silently when the sender is not a TextBlock or when its DataContext is not a
			// WPFChannel.
			TextBlock canSetup = sender as TextBlock;
			if (canSetup == null)
			{
				return;
			}
			WPFChannel wpfChannel = canSetup.DataContext as WPFChannel;
			if (wpfChannel == null)
			{
				return;
			}
			EditCanWindow editCanWindow = new EditCanWindow();
            // The window receives the owning message together with that message's hardware info.
            editCanWindow.SetParam(wpfChannel.m_WPFMessage, wpfChannel.m_WPFMessage.m_HardwareInfo,true);
			// Making the main window the owner keeps the dialog tied to it; ShowDialog blocks
			// until the dialog closes.
			editCanWindow.Owner = Application.Current.MainWindow;
			editCanWindow.ShowDialog();
        }
        #endregion
    }
}
