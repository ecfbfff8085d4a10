using System.Windows;
using System.Windows.Controls;

namespace ViewControl
{
    /// <summary>
    /// SplitHeader.xaml 的交互逻辑
    /// </summary>
    public partial class SplitHeader : UserControl
    {
        public SplitHeader()
        {
            InitializeComponent();
        }

        //顶行内容
        public string TopContent
        {
            get { return (string)GetValue(TopContentProperty); }
            set { SetValue(TopContentProperty, value); }
        }

        // Using a DependencyProperty as the backing store for TopContent.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TopContentProperty =
            DependencyProperty.Register("TopContent", typeof(string), typeof(SplitHeader), new FrameworkPropertyMetadata("", TopContentChangedEvent));

        /// <summary>
        /// The handler copies the new value into the named TextBlock, because the XAML shows no
        /// binding for it.
        /// </summary>
        private static void TopContentChangedEvent(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SplitHeader sh = d as SplitHeader;
            // The registered default is the empty string. If null is set, e.NewValue is null, and
            // it is shown as the empty string.
            sh.tbTop.Text = (e.NewValue ?? "").ToString();
        }

        //底行左边内容
        public string BottomContentL
        {
            get { return (string)GetValue(BottomLContentProperty); }
            set { SetValue(BottomLContentProperty, value); }
        }

        // Using a DependencyProperty as the backing store for BottomContentL.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty BottomLContentProperty =
            DependencyProperty.Register("BottomContentL", typeof(string), typeof(SplitHeader), new FrameworkPropertyMetadata("", BottomLContentChangedEvent));

        /// <summary>
        /// The handler mirrors BottomContentL into the bottom-left cell. A null value is shown as
        /// the empty string, as for TopContent.
        /// </summary>
        private static void BottomLContentChangedEvent(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SplitHeader sh = d as SplitHeader;
            sh.tbBottomL.Text = (e.NewValue ?? "").ToString();
        }


        //底行右边内容
        public string BottomContentR
        {
            get { return (string)GetValue(BottomRContentProperty); }
            set { SetValue(BottomRContentProperty, value); }
        }

        // Using a DependencyProperty as the backing store for BottomContentR.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty BottomRContentProperty =
            DependencyProperty.Register("BottomContentR", typeof(string), typeof(SplitHeader), new FrameworkPropertyMetadata("", BottomRContentChangedEvent));

        /// <summary>
        /// The handler mirrors BottomContentR into the bottom-right cell. A null value is shown as
        /// the empty string, as for TopContent.
        /// </summary>
        private static void BottomRContentChangedEvent(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SplitHeader sh = d as SplitHeader;
            sh.tbBottomR.Text = (e.NewValue ?? "").ToString();
        }

    }
}
