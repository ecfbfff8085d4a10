/*
 * Serves as the base for grid displayers: it carries a RowMergedGrid, a DecmarcateTemplate of
 * scope type T and standard type K, the current DemarcateItem and a direction flag, all set from
 * outside through plain properties. Subclasses must supply grid setup, clearing and statistics
 * filling. FillGrid takes a Signal and a measured value and does nothing unless it is overridden.
 * CreateTextBoxColumn gives subclasses one shared column style.
 */
using Algorithm;
using System.Windows.Forms;
using DH.Windows.Forms;

namespace DORVAREN.Demarcate
{
    public abstract class AGridDisplayer<T,K>
    {
        private RowMergedGrid m_Grid;
        private DecmarcateTemplate<T, K> m_template;
        private DemarcateItem _mDemarcateItem;
        private bool m_isNegative;

        public RowMergedGrid DataGrid
        {
            get
            {
                return this.m_Grid;
            }
            set
            {
                this.m_Grid = value;
            }
        }
        public DecmarcateTemplate<T, K> Template
        {
            get
            {
                return this.m_template;
            }
            set
            {
                this.m_template = value;
            }
        }
        public DemarcateItem DemarcateItem
        {
            get
            {
                return this._mDemarcateItem;
            }
            set
            {
                this._mDemarcateItem = value;
            }
        }
        /// <summary>
        /// 正负向
        /// </summary>
        public bool IsNegative
        {
            get { return this.m_isNegative; }
            set { m_isNegative = value; }
        }
        public abstract void InitializeGrid();
        /// <summary>
        /// The default is a no-op, so displayers that do not show per-signal measurements need not
        /// override it.
        /// </summary>
        public virtual void FillGrid(Signal signal, float measureValue) { }
        public abstract void ClearGrid();
        public abstract void FillStatResult();

        /// <summary>
        /// 生成文本列
        /// </summary>
        /// <param name="colName"></param>
        /// <param name="headerText"></param>
        protected DataGridViewTextBoxColumn CreateTextBoxColumn(string colName, string headerText)
        {
            // Every column built here is read-only, unsortable, centred in both header and cells,
            // and at least 80 pixels wide; callers only choose the name and header text.
            DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn()
            {
                HeaderText = headerText,
                Name = colName,
                ReadOnly = true,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleCenter },
                HeaderCell = { Style = { Alignment = DataGridViewContentAlignment.MiddleCenter } },
                MinimumWidth = 80
            };
            return column;
        }
    }
}
