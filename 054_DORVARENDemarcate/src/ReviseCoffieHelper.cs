/*
 * Abstract base for helpers that move calibration correction coefficients between a template and
 * WinForms grids and combo boxes. The base constructor reads the default instrument and interface
 * ids from DemarcateEnv, so subclasses have them before any of their own code runs. Callers set
 * SelectedChannels and DecmarcateItemName, then call the abstract bind and write methods that
 * subclasses implement. CreateTextColumn gives subclasses one uniform style for their grid
 * columns.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using Channel;

namespace DORVAREN.Demarcate
{
    /// <summary>
    /// 用于校准文件的读取（具体细节由UI体现）
    /// </summary>
    public abstract class ReviseCoffieHelper
    {
        /// <summary>
        /// Public constant, so subclasses and UI code share a single marker value.
        /// </summary>
        public const string SELECTED_MARK = "√";
        protected  int m_instrumentId;

        protected  int m_interfaceId;

        /// <summary>
        /// Starts as an empty list, so reads never see null unless the setter is given null; the
        /// setter replaces the reference rather than copying the list.
        /// </summary>
        private List<Channel_Key> m_selectedChannels = new List<Channel_Key>();

        private string m_decmarcateItemName = string.Empty;

        protected ReviseCoffieHelper()
        {
            // The base constructor runs before any subclass constructor body, so subclasses can
            // read these ids in their own constructors.
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out m_instrumentId, out m_interfaceId);
        }

        #region 公共属性

        /// <summary>
        /// 用户所选通道
        /// </summary>
        public List<Channel_Key> SelectedChannels
        {
            get { return m_selectedChannels; }
            set { m_selectedChannels = value; }
        }

        /// <summary>
        /// 事项名称
        /// </summary>
        public string DecmarcateItemName
        {
            // Only the setter is public: outside code supplies the item name, and only subclasses
            // can read it back.
            protected get { return m_decmarcateItemName; }
            set { m_decmarcateItemName = value; }
        }
        #endregion

        #region 公共方法

        /// <summary>
        /// 从样板获取通道列表频率修正系数
        /// </summary>
        public abstract void WriteChannelCoffieGrid(DataGridView coffie);

        /// <summary>
        /// 回写（频率）修正系数
        /// </summary>
        public abstract void BindChannelCoffieGrid(DataGridView grid);

        /// <summary>
        /// 绑定通道(目标下拉菜单，数据来源)
        /// </summary>
        public abstract void BindChannel(ComboBox combobox, DataGridView dataGrid);

        /// <summary>
        /// 绑定校准（频率）修正系数
        /// </summary>
        /// <param name="grid">频率修正系数列表</param>
        /// <param name="decmarcateGrid">框体显示（频率）修正系数</param>
        /// <param name="scopeList">量程列表</param>
        /// <param name="chnReviseCoffie">通道对应的系数集合</param>
        public abstract void BindDecmarcateCoffieGrid(DataGridView grid, DataGridView decmarcateGrid, ComboBox scopeList, Dictionary<string, List<Channel_Key_Value>> chnReviseCoffie);

        /// <summary>
        /// 获取（频率）修正系数
        /// </summary>
        public abstract void WriteDecmarcateCoffieGrid(DataGridView grid,ComboBox scopeList);

        #endregion
        
        protected DataGridViewColumn CreateTextColumn(string headerText,int width = 80)
        {
            var column = new DataGridViewTextBoxColumn();
            // NotSortable keeps the rows in the order the helper adds them; clicking a header will
            // not reorder them.
            column.SortMode = DataGridViewColumnSortMode.NotSortable;
            column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            column.HeaderText = headerText;
            column.Width = width;
            return column;
        }
    }

}
