using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Channel;
using ObdeVio;

namespace DORVAREN.Demarcate
{
	/// <summary>
	/// 通道修正系数对话框。
	/// </summary>
	public partial class FrmChannelCoeff : Form
	{
		private List<Channel_Key> listChannelKeys = new List<Channel_Key>();

		#region 构造函数
		/// <summary>
		/// 通道修正系数对话框。
		/// </summary>
		public FrmChannelCoeff()
		{
			InitializeComponent();
		}
		#endregion

		#region ADemarcateHelper
		/// <summary>
		/// Must be set before the dialog is shown, because OnLoad dereferences it with no null
		/// check.
		/// </summary>
		private ADemarcateHelper _mDemarcateHelper;
		/// <summary>
		/// 标定辅助类
		/// </summary>
		public ADemarcateHelper DemarcateHelper
		{
			set { _mDemarcateHelper = value; }
		}
		#endregion

		#region 重载事件 OnLoad
		/// <summary>
		/// 对话框加载事件。
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The item name is assigned before BindChannel runs, so the helper already holds the
			// current item's name when the scope list and grid are bound.
			_mDemarcateHelper.CoffieHelper.DecmarcateItemName = _mDemarcateHelper.CurrentItem.Name;
			_mDemarcateHelper.CoffieHelper.BindChannel(cbScope, chnCoeffDataGridView);
		}
		#endregion

		#region 通道闭合/打开
		/// <summary>
		/// 通道闭合/打开。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void chnCoeffDataGridView_RowHeaderMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			// Column 0 holds the channel text, and a leading "√" marks the channel as closed.
			// Double-clicking the row header toggles that mark.
			DataGridViewCell cell = chnCoeffDataGridView.Rows[e.RowIndex].Cells[0];
			string chl = cell.Value.ToString();

			if (chl.StartsWith("√"))
			{
				// Replace strips every "√" in the text, not only the leading one.
				chl = chl.Replace("√", string.Empty);
			}
			else
			{
				chl = "√" + chl;
			}

			cell.Value = chl;
		}
		#endregion

		#region 退出按钮事件 exitBtn_Click
		/// <summary>
		/// 退出按钮事件。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void exitBtn_Click(object sender, EventArgs e)
		{
			this.Close();
			this.DialogResult = DialogResult.Cancel;
		}

		#endregion

		#region 范围改变 OnSelectedScopeChanged
		/// <summary>
		/// 范围改变
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnSelectedScopeChanged(object sender, EventArgs e)
		{
			// Rebinds the coefficient grid each time the selected scope changes.
			_mDemarcateHelper.CoffieHelper.BindDecmarcateCoffieGrid(chnCoeffDataGridView, _mDemarcateHelper.DataGrid,cbScope,_mDemarcateHelper.ChannelReviseCoffie);
		}
		#endregion

		#region 设定修正系数 coefBtn_Click
		/// <summary>
		/// 修正系数
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void coefBtn_Click(object sender, EventArgs e)
		{
			// Writes the coefficients for whichever scope is currently selected in cbScope.
			_mDemarcateHelper.CoffieHelper.WriteDecmarcateCoffieGrid(chnCoeffDataGridView, cbScope);
		}
		#endregion
	} // End of Class FrmChannelCoeff
} // End of Namespace DORVAREN.Demarcate
