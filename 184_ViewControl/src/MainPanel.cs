using System.Windows.Controls;

namespace ViewControl
{
    /// <summary>
    /// 主面板: the signal table above, the taken-value records below.
    /// </summary>
    public class MainPanel : UserControl
    {
        private TopTable m_TopTable = new TopTable();
        private BottomTable m_BottomTable = new BottomTable();

        public MainPanel()
        {
            Grid grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition());
            Grid.SetRow(m_BottomTable, 1);
            grid.Children.Add(m_TopTable);
            grid.Children.Add(m_BottomTable);
            Content = grid;
        }

        public TopTable GetTopTable()
        {
            return m_TopTable;
        }

        public BottomTable GetBottomTable()
        {
            return m_BottomTable;
        }

        public void Dispose()
        {
            m_TopTable.Dispose();
            m_BottomTable.Dispose();
        }
    }
}
