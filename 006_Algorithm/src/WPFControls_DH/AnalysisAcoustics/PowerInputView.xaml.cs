/*
 * Code-behind for a WPF user control that only loads its XAML in the constructor.
 */
namespace WPFControls_DH.AnalysisAcoustics
{
    using System.Windows.Controls;

    /// <summary>
    /// PowerInputView.xaml 的交互逻辑
    /// </summary>
    public partial class PowerInputView : UserControl
    {
        public PowerInputView()
        {
            InitializeComponent();
        }


    }
}
