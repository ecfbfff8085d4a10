/*
 * Forwards a combo box selection to its bound surface proxy. The chosen SignalOfRun becomes the
 * SelectSignal of the BaseSurfaceProxy used as that combo box's data context.
 */
using System.Windows;
using System.Windows.Controls;

namespace Algorithm
{
	/// <summary>
	/// CorrectionView.xaml 的交互逻辑
	/// </summary>
	public partial class CorrectionView : UserControl
    {
        public CorrectionView()
        {
            this.InitializeComponent();
        }

        private void NoiseSignal_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox editbox = e.OriginalSource as ComboBox;
            // Returns early unless the event came from a ComboBox bound to a BaseSurfaceProxy. A
            // cleared or non-SignalOfRun selection also returns early, which leaves the proxy's
            // SelectSignal unchanged.
            if (editbox == null || editbox.DataContext == null || (editbox.DataContext is BaseSurfaceProxy) == false)
            {
                return;
            }
            if (editbox.SelectedItem == null || (editbox.SelectedItem is SignalOfRun) == false)
            {
                return;
            }
            SignalOfRun signal = editbox.SelectedItem as SignalOfRun;
            BaseSurfaceProxy input = editbox.DataContext as BaseSurfaceProxy;
            input.SelectSignal = signal;
        }
    }
}
