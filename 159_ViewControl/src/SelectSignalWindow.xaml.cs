/*
 * A two-list picker dialog for Signal objects: SetSignals fills the left list, the user moves
 * entries between lists with buttons or double-clicks, and GetSelectedSignals reads whatever ends
 * up on the right. Each list entry is a ListBoxItem whose Tag holds the Signal and whose Content
 * shows its name. IsOK becomes true only through the OK button, so callers should read it, and
 * then the selection, after the window has closed.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// SelectSignalWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectSignalWindow : Window
    {
        /// <summary>
        /// Stays false when the window is closed by Cancel or the other close button; only
        /// btnOK_Click sets it.
        /// </summary>
        public bool IsOK;

        public SelectSignalWindow()
        {
            InitializeComponent();

            // Pressing the left mouse button anywhere on the window lets the user drag it.
            this.MouseLeftButtonDown += SelectSignalWindow_MouseLeftButtonDown;
        }

        void SelectSignalWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// 设置信号
        /// </summary>
        public void SetSignals(List<Signal> lstSignal)
        {
            // Only the left list is reset, so entries already on the right stay; null signals are
            // skipped.
            listLeft.Items.Clear();
            foreach (var item in lstSignal)
            {
                if (item == null)
                {
                    continue;
                }
                listLeft.Items.Add(CreateListBoxItem(item));
            }
        }

        /// <summary>
        /// Returns null for a null signal; otherwise the Signal is kept in Tag so it can be
        /// recovered when items move or are read back.
        /// </summary>
        private ListBoxItem CreateListBoxItem(Signal signal)
        {
            if (signal == null)
            {
                return null;
            }
            ListBoxItem item = new ListBoxItem();
            item.Tag = signal;
            item.Content = signal.GetName();
            return item;
        }

        /// <summary>
        /// 获取服务器信道ID
        /// </summary>
        private string GetId(Signal signal)
        {
            if (signal == null)
            {
                return "";
            }
            // Both IDs are shifted to start at 1, and the channel is zero-padded to two digits:
            // machine 0, channel 4 gives "1-05", while channel 10 gives "1-11".
            return string.Format((signal.GetMacChnID()+1) > 9 ? "{0}-{1}" : "{0}-0{1}", (signal.GetMachineID() + 1).ToString(), (signal.GetMacChnID() + 1).ToString());
        }

        /// <summary>
        /// 获取选中信号
        /// </summary>
        public List<Signal> GetSelectedSignals()
        {
            // Returns an empty list when the right list has no items; entries whose Tag is not a
            // Signal are skipped.
            List<Signal> lstSignal = new List<Signal>();
            if (this.listRight.Items != null && listRight.Items.Count > 0)
            {
                foreach (ListBoxItem item in this.listRight.Items)
                {
                    if (item == null || item.Tag == null || (!(item.Tag is Signal)))
                    {
                        continue;
                    }
                    lstSignal.Add(item.Tag as Signal);
                }
            }
            return lstSignal;
        }

        private void btnToRight_Click(object sender, RoutedEventArgs e)
        {
            ToRight();
        }

        private void ToRight()
        {
            if (this.listLeft.SelectedItem == null)
            {
                return;
            }
            ListBoxItem item = this.listLeft.SelectedItem as ListBoxItem;
            if (item == null)
            {
                return;
            }
            if (item.Tag != null)
            {
                // A new ListBoxItem is built instead of moving the selected one, because the old
                // item still belongs to the left list at this point.
                this.listRight.Items.Add(CreateListBoxItem(item.Tag as Signal));
                this.listLeft.Items.Remove(item);
            }
        }

        private void btnToLeft_Click(object sender, RoutedEventArgs e)
        {
            ToLeft();
        }

        /// <summary>
        /// Mirrors ToRight: the selected right-hand entry is rebuilt on the left and then removed
        /// from the right.
        /// </summary>
        private void ToLeft()
        {
            if (this.listRight.SelectedItem == null)
            {
                return;
            }
            ListBoxItem item = this.listRight.SelectedItem as ListBoxItem;
            if (item == null)
            {
                return;
            }
            if (item.Tag != null)
            {
                this.listLeft.Items.Add(CreateListBoxItem(item.Tag as Signal));
                this.listRight.Items.Remove(item);
            }
        }

        private void listLeft_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ToRight();
        }

        private void listRight_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ToLeft();
        }

        private void listLeft_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any selection change in the left list enables the move-right button.
            btnToRight.IsEnabled = true;
        }

        private void listRight_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btnToLeft.IsEnabled = true;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            IsOK = true;
            // IsOK is set before Close so it is already true when the caller checks it after the
            // dialog returns.
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 向右
        /// </summary>
        private void btnAllToRight_Click(object sender, RoutedEventArgs e)
        {
            if (this.listLeft.Items != null && this.listLeft.Items.Count > 0)
            {
                foreach (ListBoxItem item in this.listLeft.Items)
                {
                    if (item == null)
                    {
                        continue;
                    }
                    if (item.Tag == null)
                    {
                        continue;
                    }
                    this.listRight.Items.Add(CreateListBoxItem(item.Tag as Signal));
                }
                // The left list is cleared only after the loop, because removing items while
                // enumerating them would break the foreach.
                this.listLeft.Items.Clear();
            }
        }

        private void btnAllToLeft_Click(object sender, RoutedEventArgs e)
        {
            if (this.listRight.Items != null && this.listRight.Items.Count > 0)
            {
                foreach (ListBoxItem item in this.listRight.Items)
                {
                    if (item == null)
                    {
                        continue;
                    }
                    if (item.Tag == null)
                    {
                        continue;
                    }
                    this.listLeft.Items.Add(CreateListBoxItem(item.Tag as Signal));
                }
                // As with move-all-right, the source list is cleared after all items have been
                // copied.
                this.listRight.Items.Clear();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Closes without setting IsOK, the same as Cancel.
            this.Close();
        }
    }
}
