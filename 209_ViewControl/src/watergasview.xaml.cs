/*
 * WPF parameter panel for the water-gas model. When a chat is attached, it runs query 84 and binds
 * the returned model as DataContext, so the XAML fields show and edit it. Edits to the two backup
 * names are committed on focus loss or Enter, and each change sends command 140 through the chat.
 * The BP1 and BP2 values are stored only if they parse and do not exceed 9. Several IParamControl
 * members are empty here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Display;

namespace ViewControl
{
	/// <summary>
	/// WaterGasView.xaml 的交互逻辑
	/// </summary>
	public partial class WaterGasView : UserControl, IParamControl
	{
		private Chat chat;
		private WaterGasModel waterGasModel;
		private ParamControlUtil pcUtil;

		public WaterGasView()
		{
			this.InitializeComponent();
		}

		#region //IParamControl Members

		public UserControl GetParamControl()
		{
			return this;
		}

		/// <summary>
		/// Creates one ParamControlUtil and reuses it, pointing it at each new chat, then reloads
		/// the model.
		/// </summary>
		public void SetChat(Chat chat, CommonControl control)
		{
			this.chat = chat;

			if (pcUtil == null)
			{
				pcUtil = new ParamControlUtil();
			}
			pcUtil.SetChat(chat);

			ReloadParam();
		}

		public void ResetParam()
		{
		}

		public void SetViewSync(bool bSync)
		{
		}

		public void AddChildControl(UserControl control)
		{
		}

		public CheckBox GetViewSyncCheckBox()
		{
			return null;
		}

		public void DisposeControl()
		{
		}

		#endregion

		private void ReloadParam()
		{
			if (chat == null)
			{
				return;
			}

			QueryCommand cmd = new QueryCommand(84);
			chat.Query(cmd);
			// Casts m_wParam directly, so the chat's reply to query 84 must be a WaterGasModel.
			this.WaterGasModel = (WaterGasModel)cmd.m_wParam;
		}

		public WaterGasModel WaterGasModel
		{
			get
			{
				return waterGasModel;
			}

			// Setting DataContext rebinds the XAML bindings to the new model.
			set
			{
				this.waterGasModel = value;
				this.DataContext = waterGasModel;
			}
		}

		private void txtBP4BackupName_LostFocus(object sender, RoutedEventArgs e)
		{
			TextBox box = sender as TextBox;
			// Only a changed name is written and announced, so committing unchanged text sends
			// nothing.
			if (this.waterGasModel.BP4BackupName != box.Text)
			{
				this.waterGasModel.BP4BackupName = box.Text;
				ExtFun.SendCmd(this.chat, 140, null, null);
			}
		}

		private void txtD4BackupName_LostFocus(object sender, RoutedEventArgs e)
		{
			TextBox box = sender as TextBox;
			if (this.waterGasModel.D4BackupName != box.Text)
			{
				this.waterGasModel.D4BackupName = box.Text;
				ExtFun.SendCmd(this.chat, 140, null, null);
			}
		}

		private void txtBP4BackupName_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Return)
			{
				return;
			}

			// Enter commits the same way as losing focus. KeyEventArgs can be passed on because it
			// derives from RoutedEventArgs.
			txtBP4BackupName_LostFocus(sender, e);
		}

		private void txtD4BackupName_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Return)
			{
				return;
			}

			txtD4BackupName_LostFocus(sender, e);
		}

		private void txtBP1Value_LostFocus(object sender, RoutedEventArgs e)
		{
			TextBox box = sender as TextBox;
			// Text that parses to a value above 9 reverts the box to the model's value, while text
			// that does not parse leaves both the box and the model unchanged. For example, 9.5
			// reverts and 8 is stored. No command is sent, unlike the name edits.
			float val = 4.5f;
			if (float.TryParse(box.Text, out val))
			{
				if (val > 9)
				{
					box.Text = this.waterGasModel.BP1Value.ToString();
					return;
				}
				this.waterGasModel.BP1Value = val;
			}
		}

		private void txtBP1Value_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Return)
			{
				return;
			}
			txtBP1Value_LostFocus(sender, e);
		}

		private void txtBP2Value_LostFocus(object sender, RoutedEventArgs e)
		{
			TextBox box = sender as TextBox;
			float val = 4.5f;
			if (float.TryParse(box.Text, out val))
			{
				if (val > 9)
				{
					box.Text = this.waterGasModel.BP2Value.ToString();
					return;
				}
				this.waterGasModel.BP2Value = val;
			}
		}

		private void txtBP2Value_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Return)
			{
				return;
			}
			txtBP2Value_LostFocus(sender, e);
		}

		/// <summary>
		/// Enables or disables only the listed text boxes. Other controls keep their current state.
		/// </summary>
		public void SetControlStatus(bool IsEditable)
		{
			this.txtTime.IsEnabled = IsEditable;
			this.txtModel.IsEnabled = IsEditable;
			this.txtName.IsEnabled = IsEditable;
			this.txtNumber.IsEnabled = IsEditable;
			this.txtBP1Value.IsEnabled = IsEditable;
			this.txtBP1UpLowValue.IsEnabled = IsEditable;
			this.txtBP1AlarmValue.IsEnabled = IsEditable;
			this.txtBP2Value.IsEnabled = IsEditable;
			this.txtBP2UpLowValue.IsEnabled = IsEditable;
			this.txtBP2AlarmValue.IsEnabled = IsEditable;
			this.txtBP4BackupName.IsEnabled = IsEditable;
			this.txtD4BackupName.IsEnabled = IsEditable;
		}
	}
}
