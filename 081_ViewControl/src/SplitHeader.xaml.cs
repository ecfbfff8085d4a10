using System.Windows;
using System.Windows.Controls;

namespace ViewControl
{
    public partial class SplitHeader : UserControl
    {
        // Using a DependencyProperty as the backing store for TopContent.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TopContentProperty =
            DependencyProperty.Register("TopContent", typeof(string), typeof(SplitHeader), new FrameworkPropertyMetadata("", TopContentChangedEvent));

        /// <summary>
        /// TopContent is shown in the upper text block; a new value is copied into tbTop by the
        /// change callback rather than by a binding in the markup.
        /// </summary>
        public string TopContent
        {
            get { return (string)GetValue(TopContentProperty); }
            set { SetValue(TopContentProperty, value); }
        }

        /// <summary>
        /// The callback runs only on an actual value change, so the default empty string is never
        /// pushed; a null value is shown as the empty string.
        /// </summary>
        private static void TopContentChangedEvent(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SplitHeader dp = d as SplitHeader;
            dp.tbTop.Text = (e.NewValue ?? "").ToString();
        }

        // Using a DependencyProperty as the backing store for BottomContent.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty BottomContentProperty =
            DependencyProperty.Register("BottomContent", typeof(string), typeof(SplitHeader), new FrameworkPropertyMetadata("", BottomContentChangedEvent));

        /// <summary>
        /// BottomContent is shown in the lower text block, kept in sync the same way as TopContent.
        /// </summary>
        public string BottomContent
        {
            get { return (string)GetValue(BottomContentProperty); }
            set { SetValue(BottomContentProperty, value); }
        }

        /// <summary>
        /// A null value is shown as the empty string, as for TopContent.
        /// </summary>
        private static void BottomContentChangedEvent(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SplitHeader dp = d as SplitHeader;
            dp.tbBottom.Text = (e.NewValue ?? "").ToString();
        }

        public SplitHeader()
        {
            this.InitializeComponent();
        }
    }
}
