/*
 * Hosts the top and bottom tables of the panel, hands them to callers, and disposes both together.
 */
using System.Windows;
using System.Windows.Controls;

namespace ViewControl
{
    /// <summary>
    /// MainPanel.xaml 的交互逻辑
    /// </summary>
    public partial class MainPanel : UserControl
    {
        public MainPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 获取上部分Table
        /// </summary>
        /// <returns></returns>
        public TopTable GetTopTable()
        {
            return m_TopTable;
        }

        /// <summary>
        /// 获取下面那个table
        /// </summary>
        /// <returns></returns>
        public BottomTable GetBottomTable()
        {
            return m_BottomTable;
        }

        /// <summary>
        /// Both tables are disposed in turn; the panel itself holds no other resources here.
        /// </summary>
        public void Dispose()
        {
            m_TopTable.Dispose();
            m_BottomTable.Dispose();
        }
    }
}
