using System.Windows.Forms;

namespace Algorithm
{
    /// <summary>
    /// 风洞结果表(Windows Forms，放在 WindTunnelWindow 的 WindowsFormsHost 里)：
    /// 每行为一个信号的名称、左值、右值、整体值
    /// </summary>
    public class WindTunnelControl : UserControl
    {
        private ListView m_ListView;

        public WindTunnelControl()
        {
            m_ListView = new ListView();
            m_ListView.View = View.Details;
            m_ListView.FullRowSelect = true;
            m_ListView.GridLines = true;
            m_ListView.Dock = DockStyle.Fill;
            // 列标题：树中无处记载，按 Filldata 的字段(name、leftflt、rightflt、flt)选定
            m_ListView.Columns.Add("名称", 160);
            m_ListView.Columns.Add("左", 100);
            m_ListView.Columns.Add("右", 100);
            m_ListView.Columns.Add("整体", 100);
            Controls.Add(m_ListView);
        }

        /// <summary>
        /// 清空表格
        /// </summary>
        public void ClearData()
        {
            m_ListView.Items.Clear();
        }

        /// <summary>
        /// 添加一行
        /// </summary>
        public void AddData(string name, string left, string right, string value)
        {
            m_ListView.Items.Add(new ListViewItem(new string[] { name, left, right, value }));
        }

        /// <summary>
        /// 表格中的行数
        /// </summary>
        public int RowCount
        {
            get { return m_ListView.Items.Count; }
        }
    }
}
