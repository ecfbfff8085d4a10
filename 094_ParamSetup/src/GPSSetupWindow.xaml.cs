using System.Windows;

namespace ParamSetup
{
    /// <summary>
    /// GPS通道设置窗口（GPSView设置列弹出）
    /// </summary>
    public partial class GPSSetupWindow : Window
    {
        public GPSSetupWindow()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
