/*
 * Shows a header text with a dropdown popup of menu items, and reports item clicks to the owner.
 * Init fills the popup with one styled MenuItem per string. Hovering over or clicking the header
 * opens the popup. Moving the pointer off the header's width, leaving the item list or clicking an
 * item closes it. Popup opening and closing are forwarded through PopOpend and PopClosed, and a
 * clicked item's header text through ClickItem.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

namespace Algorithm.Integral
{
    /// <summary>
    /// ColumnHeaderControl.xaml 的交互逻辑
    /// </summary>
    public partial class ColumnHeaderControl : UserControl
    {
        /// <summary>
        /// PopOpend passes the items control, so a listener can adjust the menu items each time the
        /// popup opens.
        /// </summary>
        public event Action<ItemsControl> PopOpend;
        public event Action PopClosed;
        public event Action<string> ClickItem;
        public string Header
        {
            get { return tbHeader.Text; }
            set { tbHeader.Text = value; }
        }
        public ColumnHeaderControl()
        {
           
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ColumnHeaderControl_Loaded);
        }
        /// <summary>
        /// Clears before adding, so calling this again replaces the list rather than appending to
        /// it; an empty list leaves the popup with no items.
        /// </summary>
        public void Init(List<string> lstItems, Style dHMenuItemStyle)
        {
            this.m_ItemsControl.Items.Clear();
            foreach (string item in lstItems)
            {
                MenuItem menuItem = new MenuItem() { Margin = new Thickness(5, 0, 0, 0) };
                menuItem.Style = dHMenuItemStyle;
                menuItem.Header = item;
                this.m_ItemsControl.Items.Add(menuItem);
               
            }
        }

        /// <summary>
        /// Anchors the popup to the header text once the control is loaded, so it opens relative to
        /// tbHeader.
        /// </summary>
        void ColumnHeaderControl_Loaded(object sender, RoutedEventArgs e)
        {
            cmHeader.PlacementTarget = tbHeader;
        }
        /// <summary>
        /// Only pointer moves over groupGrid are handled; any other grid returns without touching
        /// the popup.
        /// </summary>
        private void Container_MouseMove(object sender, MouseEventArgs e)
        {
            Grid gridParent = sender as Grid;
            if (gridParent == null) return;
            TextBlock tbTce = null;
            if (gridParent == this.groupGrid)
                tbTce = this.tbHeader;
            if (tbTce == null) return;
            Popup pop = this.cmHeader;
            if (pop == null) return;
            Point position = e.GetPosition(tbTce);
            bool isMouseOnCell = false;
            // Only the horizontal position is tested: with a header 80 wide, an X of 40 opens the
            // popup and an X of 85 closes it, whatever Y is.
            if (position.X >= 0 & position.X <= tbTce.ActualWidth)
            {
                isMouseOnCell = true;
            }
            if (isMouseOnCell)
            {
                if (pop.IsOpen == false)
                    pop.IsOpen = true;
                return;
            }
            if (pop.IsOpen == true)
            {
                pop.IsOpen = false;
            }
        }

        /// <summary>
        /// A click toggles the popup, so it closes one that hovering has already opened.
        /// </summary>
        private void tbHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
             cmHeader.IsOpen = !this.cmHeader.IsOpen;
        }

        private void tbHeader_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!this.cmHeader.IsOpen)
            {
                cmHeader.IsOpen = true;
                return;
            }
        }

        private void cmPop_Opened(object sender, EventArgs e)
        {
            if (this.PopOpend != null)
            {
                this.PopOpend(m_ItemsControl);
            }
        }

        private void cmPop_Closed(object sender, EventArgs e)
        {
            if (this.PopClosed != null)
            {
                this.PopClosed();
            }
        }

        private void ItemsControl_MouseLeave(object sender, MouseEventArgs e)
        {
            this.cmHeader.IsOpen = false;
        }

        private void ItemsControl_Click(object sender, RoutedEventArgs e)
        {
            // The click may come from a child element, so the source must be a MenuItem; any other
            // source is ignored and the popup stays open.
            MenuItem menuItem=e.OriginalSource as MenuItem;
            if (menuItem == null) return;
            if (this.ClickItem != null)
            {
                this.ClickItem(menuItem.Header.ToString());
            }
            // Closes only after ClickItem has run, so the listener handles the choice while the
            // popup is still open.
            this.cmHeader.IsOpen = false;
        }
    }
}
