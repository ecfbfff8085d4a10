/*
 * Empty user control whose layout and content come entirely from its XAML, with no code-behind
 * logic.
 */
namespace Algorithm
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for YBHView.xaml
    /// </summary>
    public partial class YBHView : UserControl
    {
        #region 初始化
        public YBHView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
