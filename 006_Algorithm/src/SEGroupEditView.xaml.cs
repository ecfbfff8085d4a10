/*
 * Code-behind for the group edit view. The new and delete buttons forward to the SEProxy held in
 * DataContext, and the output button raises ClickOutputItems for whoever set it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// SEGroupEditView.xaml 的交互逻辑
    /// </summary>
    public partial class SEGroupEditView : UserControl
    {
        public Action ClickOutputItems;
        public SEGroupEditView()
        {
            InitializeComponent();
        }
		private SEProxy Proxy
		{
			get
			{
				// Null when DataContext is not an SEProxy; the button handlers then throw.
				return DataContext as SEProxy;
			}
		}
        private void NewGroup_Click(object sender, RoutedEventArgs e)
		{
            this.Proxy.NewGroup();
		}

        private void DelGroup_Click(object sender, RoutedEventArgs e)
        {
            this.Proxy.DeleteCurrentGroup();
        }

        private void ShowOutput_Click(object sender, RoutedEventArgs e)
        {
            if (ClickOutputItems != null)
            {
                ClickOutputItems();
            }
        }
    }
}
