/*
 * Fills and updates the signal source settings form for a setup that offers three source types in
 * a fixed order: DH43015 and two entries taken from language text. InitForm selects the type that
 * the hardware reports and loads its ports and rate into the matching controls. UpdateControlState
 * enables or hides controls for the selected type. Save hands the choice to one of three save
 * routines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObdeVio;
using DORVAREN.Demarcate;

namespace DORVAREN.Demarcate
{
	internal sealed class SignalSourceWndBusinessLorreRex : SignalSourceWndBusiness
	{
		/// <summary>
		/// These indexes follow the order in which InitSupportedSignalSource adds the combo box
		/// items.
		/// </summary>
		private const int SOURCE_INDEX_DH43015 = 0;		//DH043
		private const int SOURCE_INDEX_ANGLIENT = 1;	//Agilient

		private const int SOURCE_INDEX_OTHER = 2;		//其他

		public override void InitSupportedSignalSource()
		{
			base.SupportedSignalTypeCombobox.Items.Clear();
			base.SupportedSignalTypeCombobox.Items.Add("DH43015");
			base.SupportedSignalTypeCombobox.Items.Add(MultiLanguage.GetText(0x8A46));
			base.SupportedSignalTypeCombobox.Items.Add(MultiLanguage.GetText(0x8A47));
		}

		public override void InitForm()
		{
			int signalsourcetype = DemarcateEnv.Instance.HardWare.GetSignalSourceType();

			switch (signalsourcetype)
			{
				// Hardware type 0 maps to index 0, type 1 to index 1 and type 255 to index 2; any
				// other value leaves the current selection unchanged.
				case 0:
					SupportedSignalTypeCombobox.SelectedIndex = 0;
					break;
				case 1:
					SupportedSignalTypeCombobox.SelectedIndex = 1;
					break;
				case 255:
					SupportedSignalTypeCombobox.SelectedIndex = 2;
					break;
			}

			List<int> comportlist = new List<int>();
			int bps = 0;
			DemarcateEnv.Instance.HardWare.GetSignalPortAndBoundRate(signalsourcetype, out comportlist, out bps);

			if (SupportedSignalTypeCombobox.SelectedIndex == 0)//DH043
			{
				List<string> portname = new List<string>();
				// Port numbers are zero-based, so port 0 shows as COM1, and a check box is ticked
				// when its text matches one of these names.
				comportlist.ForEach(F => portname.Add(string.Format("COM{0}", F + 1)));
				foreach (CheckBox item in ComPortsCheckBoxList)
				{
					if (portname.Contains(item.Text))
						item.Checked = true;
				}
				BaudRateTextBox.Text = bps.ToString();
				IsAnglientUsedCheckBox.Checked = false;
				IsMuteUsedCheckBox.Checked = false;
			}
			else if (SupportedSignalTypeCombobox.SelectedIndex == 2)	// 其他
			{
				AnglientIpAddressTextBox.Text = string.Empty;
				IsMuteUsedCheckBox.Checked = false;
			}
			else//Agilient
			{
				// This branch also runs when no item is selected. The rate value is turned into
				// address text through TransIPAddress.
				AnglientIpAddressTextBox.Text = TransIPAddress((uint)bps);
				IsMuteUsedCheckBox.Checked = DemarcateEnv.Instance.HardWare.IsUseMultimeter();
				if (IsMuteUsedCheckBox.Checked)
				{
					// Needs comportlist to hold at least one entry when a multimeter is in use;
					// the same number fills both the port name and the address box.
					string portname = string.Format("COM{0}", comportlist[0] + 1);
					MutePortCombobox.Text = portname;
					MutePortTextBox.Text = TransIPAddress((uint)comportlist[0]);
				}
			}
			// Control states are refreshed last so they match the selection made above.
			UpdateControlState();
		}

		//更新控件状态
		public override void UpdateControlState()
		{
			IsUseMatchChn.Visible = false;
			if (SupportedSignalTypeCombobox.SelectedIndex == 0)
			{
				IsAnglientUsedCheckBox.Checked = false;
				IsAnglientUsedCheckBox.Visible = false;
				SetPortCheckBoxList(true);
				BaudRateTextBox.Enabled = true;
				MutePortCombobox.Enabled = false;
				MutePortTextBox.Enabled = false;

				IsAnglientUsedCheckBox.Enabled = false;
				AnglientIpAddressTextBox.Enabled = false;
			}
			else if (SupportedSignalTypeCombobox.SelectedIndex == 1)
			{
				IsAnglientUsedCheckBox.Visible = false;
				// For the second type the check box stays hidden but is forced to checked, and the
				// multimeter port controls follow IsMuteUsedCheckBox.
				IsAnglientUsedCheckBox.Checked = true;
				AnglientIpAddressTextBox.Enabled = true;
				IsMuteUsedCheckBox.Enabled = true;
				SetPortCheckBoxList(false);
				BaudRateTextBox.Enabled = false;
				MutePortCombobox.Enabled = IsMuteUsedCheckBox.Checked;
				MutePortTextBox.Enabled = IsMuteUsedCheckBox.Checked;
			}
			else
			{
				// Every other selection disables and unchecks the options.
				IsAnglientUsedCheckBox.Visible = false;
				IsAnglientUsedCheckBox.Checked = false;
				SetPortCheckBoxList(false);
				BaudRateTextBox.Enabled = false;
				AnglientIpAddressTextBox.Enabled = false;
				IsMuteUsedCheckBox.Enabled = false;
				IsMuteUsedCheckBox.Checked = false;
				MutePortCombobox.Enabled = false;
				MutePortTextBox.Enabled = false;
			}
		}

		//保存
		public override bool Save()
		{
			switch (SupportedSignalTypeCombobox.SelectedIndex)
			{
				case 0: //DH043
					return SaveDH43018();
				case 1:// Agilent
					return SaveAgilent();
				// Any index other than 0 or 1, including no selection, goes to SaveUnkown.
				default:
					return SaveUnkown();
			}
		}
	}
}
