/*
 * Dialog for choosing how mode shapes are normalized. It opens with the radio button that matches
 * the selected recognize method's current norm mode. Confirm writes the chosen mode back and sets
 * IsConfirm to true, and Cancel sets it to false. Callers read IsConfirm after the window closes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using ZalneBex;
using ObdeVio;

namespace ModalAnalysis
{
    /// <summary>
    /// ShapeNormedControl.xaml 的交互逻辑
    /// </summary>
    public partial class ShapeNormedControl : Window
    {
        /// <summary>
        /// Stays false unless the user closes the dialog with Confirm. The close button leaves it
        /// unchanged.
        /// </summary>
        public bool IsConfirm = false;
        public ShapeNormedControl()
        {
            InitializeComponent();

            tbTitle.Text = AuthQuery.GetValue(AuthQuery.CfgOption.Title);
            this.MouseLeftButtonDown += new MouseButtonEventHandler(Window_MouseLeftButtonDown);

            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.Owner = Application.Current.MainWindow;

            ResourceData rd = ModelData.ST.ModelST.SelectedRecognizeMethod.ResourceData;
            // A stored mode that matches none of the four cases leaves every radio button
            // unchecked.
            switch (rd.NormWary)
            {
                case (int)NormMode.NormByInput:
                    radModeInput.IsChecked = true;
                    break;
                case (int)NormMode.NormByMax:
                    radModeMax.IsChecked = true;
                    break;
                case (int)NormMode.NormByVectorMax:
                    radModeVector.IsChecked = true;
                    break;
                case (int)NormMode.NormByMass:
                    radModeMass.IsChecked = true;
                    break;
                default:
                    break;
            }
        }

        void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only the top strip, 22 units high, acts as a drag handle for the window.
            var rect = new Rect(0, 0, this.Width, 22);
            if (rect.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            IsConfirm = false;
            this.Close();
        }

        private void BtnConfirm_Click(object sender, RoutedEventArgs e)
        {
            ResourceData rd = ModelData.ST.ModelST.SelectedRecognizeMethod.ResourceData;

            // If no radio button is checked, the stored norm mode is left unchanged.
            if (radModeInput.IsChecked == true)
            {
                rd.NormWary = (int)NormMode.NormByInput;
            }
            else if (radModeVector.IsChecked == true)
            {
                rd.NormWary = (int)NormMode.NormByVectorMax;
            }
            else if (radModeMax.IsChecked == true)
            {
                rd.NormWary = (int)NormMode.NormByMax;
            }
            else if (radModeMass.IsChecked == true)
            {
                rd.NormWary = (int)NormMode.NormByMass;
            }

            ModelData.ST.ModelST.SelectedRecognizeMethod.ResourceData = rd;
            IsConfirm = true;
            this.Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
