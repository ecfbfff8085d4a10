/*
 * Lets the user pick signals in a dialog with two lists: the left list offers every non-null
 * signal under a non-empty run name, and the right list holds the chosen ones. Each item carries
 * its Signal in Tag and shows "run\name". Moving an item always builds a fresh ListBoxItem that
 * copies Tag and Content, because a WPF item already hosted in one list cannot also be added to
 * another. After the window closes, callers read IsOK, which only the OK button sets, and
 * GetSelectedSignals, which returns the right list's Signal tags in display order.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ObdeVio;
using Algorithm;

namespace HeatFlowAnalysis
{
    /// <summary>
    /// SelectSignalWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectSignalWindow : Window
    {
        /// <summary>
        /// Stays false when the window is closed through either of the other close buttons or in
        /// any other way.
        /// </summary>
        public bool IsOK = false;

        public SelectSignalWindow()
        {
            InitializeComponent();

            this.MouseLeftButtonDown += new MouseButtonEventHandler(SelectSignalWindow_MouseLeftButtonDown);

        }

        void SelectSignalWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();//使窗口可通过鼠标拖动
        }

        /// <summary>
        /// Only the left list is cleared, so items already in the right list stay there, and the
        /// same signal can appear again on the left.
        /// </summary>
        public void SetSignals(Dictionary<string, List<Signal>> dicRunNameAndSignals)
        {
            listLeft.Items.Clear();
            foreach (string runName in dicRunNameAndSignals.Keys)
            {
                if (string.IsNullOrEmpty(runName))
                {
                    continue;
                }
                List<Signal> lstSignal = dicRunNameAndSignals[runName];
                if (lstSignal == null || lstSignal.Count == 0)
                {
                    continue;
                }
                foreach (var signal in lstSignal)
                {
                    if (signal == null)
                    {
                        continue;
                    }
                    var listBoxItem = CreateListBoxItem(signal);
                    listBoxItem.Content = runName + "\\" + signal.GetName();
                    listLeft.Items.Add(listBoxItem);
                }
            }
        }

        /// <summary>
        /// Used when moving an item; the copy shares the source's Tag, so both items refer to the
        /// same Signal.
        /// </summary>
        private ListBoxItem CreateListBoxItem(ListBoxItem listBoxItem)
        {
            if (listBoxItem == null)
            {
                return null;
            }
            var newitem = new ListBoxItem() { Tag = listBoxItem.Tag ,Content = listBoxItem.Content };
            return newitem;
        }

        /// <summary>
        /// Content is left unset here; SetSignals sets it afterwards.
        /// </summary>
        private ListBoxItem CreateListBoxItem(Signal signal)
        {
            if (signal == null)
            {
                return null;
            }
            var newItem = new ListBoxItem() { Tag = signal };
            return newItem;
        }

        public List<Signal> GetSelectedSignals()
        {
            List<Signal> lstResult = new List<Signal>();
            if (listRight.Items != null && listRight.Items.Count > 0)
            {
                foreach (ListBoxItem item in listRight.Items)
                {
                    if (item != null && item.Tag != null && item.Tag is Signal)
                    {
                        lstResult.Add(item.Tag as Signal);
                    }
                }
            }
            return lstResult;
        }


        private void btnToRight_Click(object sender, RoutedEventArgs e)
        {
            ToRight();
        }

        /// <summary>
        /// The copy is added before the original is removed, and an item without a Tag is not
        /// moved.
        /// </summary>
        private void ToRight()
        {
            if (listLeft.SelectedItem == null)
            {
                return;
            }
            var itemTag = listLeft.SelectedItem as ListBoxItem;
            if (itemTag == null || itemTag.Tag == null)
            {
                return;
            }

            var newitem = CreateListBoxItem(itemTag);
            listRight.Items.Add(newitem);
            listLeft.Items.Remove(itemTag);
        }

        private void btnToLeft_Click(object sender, RoutedEventArgs e)
        {
            ToLeft();
        }

        private void ToLeft()
        {
            if (listRight.SelectedItem == null)
            {
                return;
            }
            var itemTag = listRight.SelectedItem as ListBoxItem;
            if (itemTag == null || itemTag.Tag == null)
            {
                return;
            }
            var newItem = CreateListBoxItem(itemTag);
            listLeft.Items.Add(newItem);
            listRight.Items.Remove(itemTag);
        }

        private void listLeft_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ToRight();
        }

        private void listRight_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ToLeft();
        }

        /// <summary>
        /// Selection changes only ever enable the move buttons; nothing here disables them again.
        /// </summary>
        private void listLeft_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btnToRight.IsEnabled = true;
        }

        private void listRight_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btnToLeft.IsEnabled = true;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            IsOK = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnAllToRight_Click(object sender, RoutedEventArgs e)
        {
            if (listLeft.Items != null && listLeft.Items.Count > 0)
            {
                // Items are copied inside the loop and the list is cleared only after it, because
                // removing from Items during a foreach would throw. Items with no Tag are not
                // copied, so Clear discards them.
                foreach (ListBoxItem item in listLeft.Items)
                {
                    if (item != null && item.Tag != null)
                    {
                        var newItem = CreateListBoxItem(item);
                        listRight.Items.Add(newItem);
                    }
                }
                listLeft.Items.Clear();
            }
        }

        private void btnAllToLeft_Click(object sender, RoutedEventArgs e)
        {
            if (listRight.Items != null && listRight.Items.Count > 0)
            {
                foreach (ListBoxItem item in listRight.Items)
                {
                    if (item != null && item.Tag != null)
                    {
                        var newItem = CreateListBoxItem(item);
                        listLeft.Items.Add(newItem);
                    }
                }
                listRight.Items.Clear();
            }
        }

        /// <summary>
        /// A further close path that leaves IsOK false.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

    }
}
