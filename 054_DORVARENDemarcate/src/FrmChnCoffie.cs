/*
 * Dialog that shows a channel grid bound by the helper's CoffieHelper. Double-clicking toggles a
 * leading check mark on column headers and on first-column cells, and Write passes the grid back
 * to the same helper. The DemarcateHelper setter must be called before the form loads, because
 * OnLoad clears the columns and asks the helper to rebuild them. Resizing shares the grid width
 * among the columns.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace DORVAREN.Demarcate
{
    /// <summary>
    /// 设置 每个通道是否使用校准数据的，通道 列表 是在主窗口的 参数区域 ，复制过来的
    /// </summary>
    public partial class FrmChnCoffie : Form
    {
        private ADemarcateHelper _mDemarcateHelper;
       

        public FrmChnCoffie()
        {
            InitializeComponent();
            
        }

        public ADemarcateHelper DemarcateHelper
        {
            set
            {
                this._mDemarcateHelper = value;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            
            this.gridChnCoffie.Columns.Clear();
            this._mDemarcateHelper.CoffieHelper.BindChannelCoffieGrid(this.gridChnCoffie);
            
        }

        private void OnCellDblClicked(object sender, DataGridViewCellEventArgs e)
        {
            // Row -1 is the header row. Double-clicking any header except the first toggles a
            // leading √ on its text.
            if (e.RowIndex == -1)
            {
                if (e.ColumnIndex == 0)
                    return;
                //修改列头的值
                DataGridViewColumn column = this.gridChnCoffie.Columns[e.ColumnIndex];
                if (column.HeaderText.StartsWith("√"))
                {
                    // Replace removes every √ in the text, not only the leading one.
                    column.HeaderText = column.HeaderText.Replace("√", string.Empty);
                }
                else
                {
                    column.HeaderText = "√" + column.HeaderText;
                }
                return;
            }

            // In data rows only first-column cells toggle, and the mark is kept in the cell text
            // itself.
            if (e.ColumnIndex != 0)
                return;
            //修改行的值
            string sValue = this.gridChnCoffie.Rows[e.RowIndex].Cells[0].Value as string;
            if (sValue.StartsWith("√"))
            {
                sValue = sValue.Replace("√", string.Empty);
            }
            else
            {
                sValue = "√" + sValue;
            }
            this.gridChnCoffie.Rows[e.RowIndex].Cells[0].Value = sValue;
        }
        
        private void btnExit_Click(object sender, EventArgs e)
        {
            this.Close();

        }

        private void btnWrite_Click(object sender, EventArgs e)
        {
            this._mDemarcateHelper.CoffieHelper.WriteChannelCoffieGrid(this.gridChnCoffie);
        }

        //重设每个列宽
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // With fewer than two columns there is nothing to share out, and the divisor below
            // would be zero.
            if (this.gridChnCoffie.Columns.Count < 2)
                return;
            //判断是否出现滚动条
            int nLeft = this.gridChnCoffie.ColumnHeadersHeight + this.gridChnCoffie.Rows.Count * this.gridChnCoffie.RowTemplate.Height;
            int nWidth = this.gridChnCoffie.Width;

            if (nLeft > this.gridChnCoffie.Height)
                nWidth -= 22;
            
            // Example: width 483, no scroll bar, first column 100, three columns. nAddWidth is 383
            // and the average is 191. The first column gains the remainder of 1 and becomes 101,
            // and columns 1 and 2 become 191 each.
            int nAddWidth = nWidth - this.gridChnCoffie.Columns[0].Width;
            int nAverageWidth = nAddWidth / (this.gridChnCoffie.Columns.Count - 1);
            this.gridChnCoffie.Columns[0].Width += nAddWidth - nAverageWidth * (this.gridChnCoffie.Columns.Count - 1);
            // The floor of 100 is applied after the remainder step, so when it takes effect the
            // columns together are wider than the grid.
            if(nAverageWidth < 100)
                nAverageWidth = 100;
            
            for (int i = 1; i < this.gridChnCoffie.Columns.Count; i++)
            {
                this.gridChnCoffie.Columns[i].Width = nAverageWidth;
            }
        }
    }
}
