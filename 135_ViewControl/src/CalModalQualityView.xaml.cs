/*
 * Runs the shared model's quality analysis when the calculate button is clicked, and stores
 * whether it succeeded in MatrixReady. The matrix, size and mass that come back are thrown away
 * here.
 */
using System.Windows;
using System.Windows.Controls;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// CalModalQualityView.xaml 的交互逻辑
    /// </summary>
    public partial class CalModalQualityView : UserControl
    {
        private NormalModesModel nmm;

        public CalModalQualityView(NormalModesModel model)
        {
            InitializeComponent();
            this.nmm = model;
        }

        private void Button_Click_Calculate(object sender, RoutedEventArgs e)
        {
            int size = 0;
            float mm = 0;
            float[] matrix;
            nmm.QA.MatrixReady = nmm.QA.Caculate(out matrix, ref size, ref mm);
            matrix = null;
        }
    }
}
