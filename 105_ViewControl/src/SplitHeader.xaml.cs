/*
 * A user control that shows two strings, one in tbTop and one in tbBottom. Each string is a
 * dependency property, and its change callback copies the new value into its text element, so
 * bindings and styles can set the texts.
 */
using System.Windows;
using System.Windows.Controls;





namespace ViewControl
{
    public partial class SplitHeader : UserControl
    {
        public SplitHeader()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The default is the empty string, and WPF calls the callback only when the value changes.
        /// So tbTop keeps whatever the XAML gives it until TopContent is set to a different value.
        /// </summary>
        public static readonly DependencyProperty TopContentProperty = DependencyProperty.Register(
            "TopContent",
            typeof(string),
            typeof(SplitHeader),
            new FrameworkPropertyMetadata
            (
            "",
            new PropertyChangedCallback(TopContentChangedEvent)
            )
        );

        public string TopContent
        {
            get { return (string)GetValue(TopContentProperty); }
            set { SetValue(TopContentProperty, value); }
        }

        private static void TopContentChangedEvent(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SplitHeader splitHeader = d as SplitHeader;
            // The property is typed string, so the value is converted to text; null is shown as
            // the empty string.
            splitHeader.tbTop.Text = (e.NewValue ?? "").ToString();
        }


        /// <summary>
        /// Works like TopContentProperty but fills tbBottom.
        /// </summary>
        public static readonly DependencyProperty BottomContentProperty = DependencyProperty.Register(
            "BottomContent",
            typeof(string),
            typeof(SplitHeader),
            new FrameworkPropertyMetadata
            (
            "",
            new PropertyChangedCallback(BottomContentChangedEvent)
            )
            );

        public string BottomContent
        {
            get { return (string)GetValue(BottomContentProperty); }
            set { SetValue(BottomContentProperty, value); }
        }

        private static void BottomContentChangedEvent(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SplitHeader splitHeader = d as SplitHeader;
            splitHeader.tbBottom.Text = (e.NewValue ?? "").ToString();
        }
    }
}
