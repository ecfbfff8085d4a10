/*
 * User control hosting a flex grid that fills it, exposed as DataGrid. The constructor sets the
 * font size to 10 and makes the mouse wheel scroll the grid one row per event while the grid has
 * focus.
 */
using System.Windows.Forms;

namespace ViewControl
{
    public partial class MsGrid : UserControl
    {
        public MsGrid()
        {
            InitializeComponent();

            DataGrid.FontSize = 10;
            this.MouseWheel += MsGrid_MouseWheel;
        }

        /// <summary>
        /// Moves TopRow down on negative Delta and up on positive Delta, clamped to 0..Rows-1. The
        /// new row is applied only when it is not inside the fixed header rows, e.g. with one fixed
        /// row, scrolling up from row 1 does nothing.
        /// </summary>
        void MsGrid_MouseWheel(object sender, MouseEventArgs e)
        {
            if (!DataGrid.Focused)
            {
                return;
            }

            int newRow = DataGrid.TopRow;
            int totalRow = DataGrid.Rows;

            if (e.Delta < 0)//负表示向下
            {
                newRow++;

                if (newRow >= totalRow)
                {
                    newRow = totalRow - 1;
                }
            }
            else if (e.Delta > 0)//正数表示向上
            {
                newRow--;

                if (newRow < 0)
                {
                    newRow = 0;
                }
            }

            if (newRow >= DataGrid.FixedRows)
            {
                DataGrid.TopRow = newRow;
            }
        }


        public AxMSFlexGridLib.AxMSFlexGrid DataGrid
        {
            get { return axMSFlexGrid1; }
        }
    }
}
