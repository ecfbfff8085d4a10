/*
 * Provides an ItemsControl that takes its XAML content as Items and adds a header, a header dock
 * side and a corner radius as dependency properties for its style to use. Setting Header to a
 * non-null value sets the internal HeaderVisibility to Visible, and setting it back to null sets
 * it to Collapsed, so the header is shown only when one is given.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace FenbeVel
{
    /// <summary>
    /// 用于菜单 表示选项菜单的面板控件
    /// </summary>
    [ContentProperty("Items")]
    public class ItemPanel : ItemsControl
    {
        public static readonly DependencyProperty HeaderProperty;

        /// <summary>
        /// Starts as Collapsed, so a panel without a Header shows none until HeaderPropertyChanged
        /// changes it.
        /// </summary>
        public static readonly DependencyProperty HeaderVisibilityProperty;
        public static readonly DependencyProperty HeaderDockProperty;
        public static readonly DependencyProperty CornerRadiusProperty;

        static ItemPanel()
        {
            // Every corner defaults to a radius of 3.
            CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(ItemPanel), new PropertyMetadata(new CornerRadius(3)));
            // No default value is given, so Header starts as null and the callback does not run,
            // leaving HeaderVisibility at its own default.
            HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(ItemPanel), new PropertyMetadata(new PropertyChangedCallback(HeaderPropertyChanged)));
            // Makes WPF look up the default style keyed by the ItemPanel type instead of the
            // ItemsControl style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ItemPanel), new FrameworkPropertyMetadata(typeof(ItemPanel)));
            HeaderVisibilityProperty = DependencyProperty.Register("HeaderVisibility", typeof(Visibility), typeof(ItemPanel), new PropertyMetadata(Visibility.Collapsed));
            HeaderDockProperty = DependencyProperty.Register("HeaderDock", typeof(Dock), typeof(ItemPanel), new PropertyMetadata(Dock.Top));
        }

        /// <summary>
        /// 标题值被改变 --
        /// </summary>
        /// <param name="dobj"></param>
        /// <param name="e"></param>
        protected static void HeaderPropertyChanged(DependencyObject dobj, DependencyPropertyChangedEventArgs e)
        {
            // The cast only succeeds when the property was set on an ItemPanel.
            ItemPanel panel = dobj as ItemPanel;
            var v = e.NewValue;
            // For example, Header = "Options" gives Visible and Header = null gives Collapsed; an
            // empty string is not null, so it also gives Visible.
            if (v != null)
            {
                panel.HeaderVisibility = Visibility.Visible;
            }
            else
            {
                panel.HeaderVisibility = Visibility.Collapsed;
            }
        }

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        /// <summary>
        /// Internal, so outside code cannot set it; it stays in step with Header through the change
        /// callback.
        /// </summary>
        internal Visibility HeaderVisibility
        {
            get { return (Visibility)GetValue(HeaderVisibilityProperty); }
            set { SetValue(HeaderVisibilityProperty, value); }
        }

        public Dock HeaderDock
        {
            get { return (Dock)GetValue(HeaderDockProperty); }
            set { SetValue(HeaderDockProperty, value); }
        }
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public ItemPanel()
        {
            DefaultStyleKey = typeof(ItemPanel);
        }
    }
}
