/*
 * Code-behind for the XAML panel whose dhChart draws the oscilloscope lines.
 */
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
    }
}
