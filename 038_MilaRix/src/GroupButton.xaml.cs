/*
 * Hosts a math button with a pop-up menu of choices and a panel of child controls. Controls added
 * to Children are mirrored into childPanel at the same index, and a reset of Children empties the
 * panel. Right-clicking opens the menu, and picking an item copies its icon, header, tooltip and
 * tag onto the button, so the button shows the last choice. Dispose empties and detaches Children.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace MilaRix
{
    /// <summary>
    /// GroupButton.xaml 的交互逻辑
    /// </summary>
    public partial class GroupButton : UserControl
    {
        /// <summary>
        /// Additions to this collection are pushed into childPanel by the change handler; it is set
        /// to null by Dispose.
        /// </summary>
        public ObservableCollection<Control> Children;
        public string m_GroupName;

        public GroupButton()
        {
            InitializeComponent();
            this.Children = new ObservableCollection<Control>();
            this.Children.CollectionChanged += Children_CollectionChanged;
        }

        private void Children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Adding two items at starting index 3 puts them at panel positions 3 and 4,
                    // so the panel order matches the collection.
                    for (int i = 0; i < e.NewItems.Count; i++)
                    {
                        this.childPanel.Children.Insert(e.NewStartingIndex + i, (UIElement)e.NewItems[i]);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    break;
                case NotifyCollectionChangedAction.Replace:
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Clear on Children raises Reset, including the Clear called from Dispose.
                    childPanel.Children.Clear();
                    break;
                default:
                    break;
            }
        }

        void btn_RightClick(object sender, RoutedEventArgs e)
        {
            popMenu.IsOpen = true;

        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Only a MenuItem as the original source updates the button; any other source returns
            // with the button unchanged.
            var menuItem = e.OriginalSource as MenuItem;
            if (menuItem == null)
            {
                return;
            }

            this.btn.LeftImageSource = (menuItem.Icon as Image).Source;
            this.btn.LeftText = menuItem.Header.ToString();
            this.btn.ToolTip = menuItem.ToolTip;
            this.btn.Tag = menuItem.Tag;
            popMenu.IsOpen = false;
        }

        public PreviewControl.DHMathButton GetDHMathButton()
        {
            return btn;
        }

        public void Dispose()
        {
            if (this.Children != null)
            {
                // Clearing before unsubscribing lets the Reset reach the handler and empty
                // childPanel; the null check makes a second call do nothing.
                this.Children.Clear();
                this.Children.CollectionChanged -= Children_CollectionChanged;
                this.Children = null;
            }
        }

        private void popMenu_Opened(object sender, EventArgs e)
        {

        }
    }
}
