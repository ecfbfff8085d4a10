/*
 * A WPF panel that shows two display parameters read from an OverloadChat and writes user edits
 * back to it. SetChat stores the chat and control, then LoadData fills the auto checkbox and
 * column-count box from two queries. Checking the box disables the text box and sends 0 for
 * parameter 75. Unchecking it or typing resends the column count for parameter 2. Counts below 5,
 * or a negative SetDisplayParam result, put a localized message in txtMessage.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Display;

namespace ViewControl
{
	public partial class OverloadView : UserControl, IParamControl
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public OverloadView()
		{
			// The same QueryCommand is reused for every query, so LoadData reads m_wParam right
			// after each QueryCmd call, before the next query reuses the object.
			this.qCmd = new QueryCommand(2);
			this.message = string.Empty;
			this.InitializeComponent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DisposeControl()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void ReLoad()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void AddEvent()
		{
			this.ck_Auto.Checked += new RoutedEventHandler(this.ckAuto_Checked);
			this.ck_Auto.Unchecked += new RoutedEventHandler(this.ckAuto_UnChecked);
			this.txtColumnCount.TextChanged += new TextChangedEventHandler(this.txtColumnCount_TextChanged);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void DelEvent()
		{
			this.ck_Auto.Checked -= new RoutedEventHandler(this.ckAuto_Checked);
			this.ck_Auto.Unchecked -= new RoutedEventHandler(this.ckAuto_UnChecked);
			this.txtColumnCount.TextChanged -= new TextChangedEventHandler(this.txtColumnCount_TextChanged);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddChildControl(UserControl control)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public UserControl GetParamControl()
		{
			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetViewSync(bool bSync)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CheckBox GetViewSyncCheckBox()
		{
			return this.ck_Auto;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ResetParam()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetChat(Chat chat, CommonControl control)
		{
			this.m_overload = (control as OverloadControl);
			this.chat = (chat as OverloadChat);
			this.LoadData();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LoadData()
		{
			if (this.chat != null)
			{
				// Handlers are detached so setting IsChecked and Text below does not fire them and
				// send the just-loaded values straight back through SetDisplayParam.
				this.DelEvent();
				this.chat.QueryCmd(this.qCmd, 75, null, null);
				this.ck_Auto.IsChecked = new bool?((bool)this.qCmd.m_wParam);
				this.chat.QueryCmd(this.qCmd, 2, null, null);
				this.txtColumnCount.Text = this.qCmd.m_wParam.ToString();
				// The count is editable only while auto is off; a null IsChecked counts as off.
				this.txtColumnCount.IsEnabled = !this.ck_Auto.IsChecked.GetValueOrDefault();
				this.AddEvent();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ckAuto_Checked(object sender, RoutedEventArgs e)
		{
			this.message = string.Empty;
			this.txtColumnCount.IsEnabled = false;
			// Parameter 75 is sent only when SetChat supplied both an OverloadControl and an
			// OverloadChat.
			if (this.m_overload != null)
			{
				if (this.chat != null)
				{
					this.chat.SetDisplayParam(75, 0);
				}
			}
			this.ShowMessage(this.message);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ckAuto_UnChecked(object sender, RoutedEventArgs e)
		{
			// Reuses the text handler, which ignores its arguments, to resend the current count;
			// for example, text "8" calls SetDisplayParam(2, 8).
			this.txtColumnCount_TextChanged(sender, null);
			this.txtColumnCount.IsEnabled = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void txtColumnCount_TextChanged(object sender, TextChangedEventArgs e)
		{
			this.message = string.Empty;
			if (this.m_overload != null && this.chat != null)
			{
				int columnCount = ObdeVio.ExtFun.ToInt(this.txtColumnCount.Text.Trim());
				// Counts under 5 are not sent; for example, "3" shows text 2902 and the chat is
				// left unchanged.
				if (columnCount >= 5)
				{
					int result = this.chat.SetDisplayParam(2, columnCount);
					if (result < 0)
					{
						this.message = ObdeVio.MultiLanguage.GetText(2903);
					}
				}
				else
				{
					this.message = ObdeVio.MultiLanguage.GetText(2902);
				}
			}
			// Runs even when chat or control is missing, which clears the message area.
			this.ShowMessage(this.message);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowMessage(string message)
		{
			// Clearing first means a null or empty message leaves the area blank instead of
			// keeping the previous text.
			this.txtMessage.Text = string.Empty;
			if (message != null)
			{
				if (!string.IsNullOrEmpty(message))
				{
					this.txtMessage.Text = message;
				}
			}
		}

		private OverloadChat chat;

		private OverloadControl m_overload;

		private QueryCommand qCmd;

		private string message;
	}
}
