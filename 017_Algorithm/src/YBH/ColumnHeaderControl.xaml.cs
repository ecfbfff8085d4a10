/*
 * A column header control that shows a text header over a popup of menu items. Init fills the
 * items. The popup opens when the pointer enters or moves over the header text, toggles on a
 * click, and closes when the pointer leaves the items or an item is clicked. PopOpend passes the
 * items container to subscribers each time the popup opens, PopClosed reports closing, and
 * ClickItem reports the clicked item's header text. The popup is anchored to the header text once
 * the control has loaded.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Algorithm.YBH
{
    /// <summary>
    /// ColumnHeaderControl.xaml 的交互逻辑
    /// </summary>
    public partial class ColumnHeaderControl : UserControl
    {
        #region public property

        public string Header
        {
            get
            {
                return tbHeader.Text;
            }
            set
            {
                tbHeader.Text = value;
            }
        }

        #endregion

        public event Action<ItemsControl> PopOpend;

        public event Action PopClosed;

        /// <summary>
        /// 事件：点击控件里面的项时发生
        /// </summary>
        public event Action<string> ClickItem;

        public ColumnHeaderControl()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ColumnHeaderControl_Loaded);
        }

        /// <summary>
        /// 定义显示的项
        /// </summary>
        /// <param name="lstItems">项列表</param>
        /// <param name="dHMenuItemStyle">项的样式</param>
        public void Init(List<string> lstItems, Style dHMenuItemStyle)
        {
           // Clearing first means repeated calls replace the items instead of adding to them, and
           // an empty list leaves the popup with no items.
           m_ItemsControl.Items.Clear();
            foreach (string item in lstItems)
            {
                MenuItem menuItem = new MenuItem();
                menuItem.Margin = new Thickness(5, 0, 0, 0);
                menuItem.Style = dHMenuItemStyle;
                menuItem.Header = item;
                m_ItemsControl.Items.Add(menuItem);
            }
        }

        private void ColumnHeaderControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Anchors the popup to the header text so it is placed relative to the header.
            cmHeader.PlacementTarget = tbHeader;
        }

        /// <summary>
        /// Only groupGrid is handled. The popup stays open while the pointer's X position lies
        /// between 0 and the header text's ActualWidth, and it closes otherwise. For example, with
        /// an ActualWidth of 80, a pointer at X 90 closes it. The Y position is not checked.
        /// </summary>
        private void Container_MouseMove(object sender, MouseEventArgs e)
        {
            var grid = sender as Grid;
            if (grid == null) return;
            TextBlock tb = null;
            Popup popup = null;
            if (grid == this.groupGrid)
            {
                tb = tbHeader;
                popup = cmHeader;
            }
            if (tb == null)
            {
                return;
            }
            if (popup == null)
            {
                return;
            }
            var mousePos = e.GetPosition(tb);

            bool lIsMouseOver = false;
            if (mousePos.X >= 0 && mousePos.X <= tb.ActualWidth)
            {
                lIsMouseOver = true;
            }
            if (lIsMouseOver)
            {
                if (!popup.IsOpen)
                {
                    popup.IsOpen = true;
                }
            }
            else
            {
                popup.IsOpen = false;
            }
        }

        private void tbHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Because MouseEnter has usually opened the popup already, a click on the header
            // normally closes it.
            cmHeader.IsOpen = !cmHeader.IsOpen;
        }

        private void tbHeader_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!cmHeader.IsOpen)
                cmHeader.IsOpen = true;
        }

        private void cmPop_Opened(object sender, EventArgs e)
        {
            //将列项加上去
            if (this.PopOpend != null)
            {
                // Subscribers get the live items container, so they can add or change items while
                // the popup is shown.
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
            cmHeader.IsOpen = false;
        }

        private void ItemsControl_Click(object sender, RoutedEventArgs e)
        {
            // OriginalSource identifies the clicked MenuItem inside the items container. A click
            // from anything else raises no ClickItem, but the popup still closes.
            MenuItem item = e.OriginalSource as MenuItem;
            if (item != null)
            {
                if (this.ClickItem != null)
                {
                    this.ClickItem(item.Header.ToString());
                }
            }
            cmHeader.IsOpen = false;
        }
    }
}
