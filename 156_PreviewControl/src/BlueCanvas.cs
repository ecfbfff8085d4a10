/*
 * A WPF user control that shows a caption in its inner txtTitle element. The Text dependency
 * property's change callback copies each new value into txtTitle.Text, so setting Text in code or
 * by binding updates the shown title.
 */
using System.Windows;
using System.Windows.Controls;
namespace PreviewControl
{
    /// <summary>
    /// 自定义的背景适配器 可显示一个内部文本
    /// </summary>
    public partial class BlueCanvas : UserControl
    {
        /// <summary>
        /// 标题
        /// </summary>
        public static DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string),
                                                        typeof(BlueCanvas), new PropertyMetadata(null, new PropertyChangedCallback(TextChange)));


        #region 属性定义
        /// <summary>
        /// 标题文本
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            // WPF calls TextChange only when the effective value actually changes.
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// 文本改变的动作
        /// </summary>
        private static void TextChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BlueCanvas dp = (BlueCanvas)d;
            string mytext = (string)e.NewValue;
            // A null value is assigned as it is.
            dp.txtTitle.Text = mytext;
        }
        #endregion


        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public BlueCanvas()
        {
            // Creates txtTitle, which TextChange needs.
            InitializeComponent();
        }

        #endregion
    }
}
