/*
 * Raises MethodTypeChanged, MethodAddReference and MethodAddPingXiang for its selector and two
 * buttons, and adjusts the buttons when method type 1 is chosen. Handlers must be attached before
 * the user interacts, because the events are raised without a null check.
 */
using System;
using System.Windows.Controls;

namespace MilaRix
{
    /// <summary>
    /// LoadHeadView.xaml 的交互逻辑
    /// </summary>
    public partial class LoadHeadView : UserControl
    {
        public event Action<int> MethodTypeChanged;
        public event Action MethodAddReference;
        public event Action MethodAddPingXiang;
        public LoadHeadView()
        {
            InitializeComponent();
        }

        private void combSelect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Type 1 hides the PingXiang button and relabels the reference button with localized
            // text; other types show the PingXiang button again.
            if (this.combSelect.SelectedIndex == 1)
            {
                this.btnAddPingXiang.Visibility = System.Windows.Visibility.Collapsed;
                this.btnAddReference.Content = ObdeVio.MultiLanguage.GetText(50075);
            }
            else
            {
                this.btnAddPingXiang.Visibility = System.Windows.Visibility.Visible;
            }
            // Passes the selected index on every change, including -1 when the selection is
            // cleared.
            this.MethodTypeChanged(combSelect.SelectedIndex);
        }

        private void btnAddReference_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MethodAddReference();
        }

        private void btnAddPingXiang_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MethodAddPingXiang();
        }
        public void Dispose()
        {

        }
    }
}
