/*
 * Dialog for choosing the mode-shape normalisation stored as the integer
 * Util.UResourceData.NormWary, where 0, 1, 2 and 3 map to the input, max, vector and mass radio
 * buttons. The constructor centres the window on screen, makes the main window its owner and
 * checks the button for the stored value; any other value leaves all buttons unchecked. Confirm
 * writes back the checked mode and sets IsConfirm.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelviFen
{
    /// <summary>
    /// ShapeNormedControl.xaml 的交互逻辑
    /// </summary>
    public partial class ShapeNormedControl : Window
    {
        public bool IsConfirm = false;
        public ShapeNormedControl()
        {
            InitializeComponent();
            tbTitle.Text = ObdeVio.AuthQuery.GetValue(ObdeVio.AuthQuery.CfgOption.productName);
            this.MouseLeftButtonDown += new MouseButtonEventHandler(Window_MouseLeftButtonDown);
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            this.Owner = Application.Current.MainWindow;
            int mode = MilaRix.Util.UResourceData.NormWary;
            switch (mode)
            {
                case 0:
                    radModeInput.IsChecked = true;
                    break;
                case 1:
                    radModeMax.IsChecked = true;
                    break;
                case 2:
                    radModeVector.IsChecked = true;
                    break;
                case 3:
                    radModeMass.IsChecked = true;
                    break;
                default:
                    break;
            }
        }
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only presses in the top 22 pixels drag the window.
            Rect header_rect = new Rect(0, 0, this.Width, 22);
            if (header_rect.Contains(e.GetPosition(this))) this.DragMove();
        }
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            IsConfirm = false;
            this.Close();
        }

        /// <summary>
        /// When no button is checked, NormWary keeps its old value, yet IsConfirm is still set to
        /// true.
        /// </summary>
        private void BtnConfirm_Click(object sender, RoutedEventArgs e)
        {
            if (radModeInput.IsChecked == true)
            {
                MilaRix.Util.UResourceData.NormWary = 0;
            }
            else if (radModeVector.IsChecked == true)
            {
                MilaRix.Util.UResourceData.NormWary = 2;
            }
            else if (radModeMax.IsChecked == true)
            {
                MilaRix.Util.UResourceData.NormWary = 1;
            }
            else if (radModeMass.IsChecked == true)
            {
                MilaRix.Util.UResourceData.NormWary = 3;
            }
            IsConfirm = true;
            this.Close();
        }

        /// <summary>
        /// Closes without touching IsConfirm, so it stays false unless Confirm ran.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
