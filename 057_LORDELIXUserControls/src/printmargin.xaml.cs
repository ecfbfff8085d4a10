/*
 * A margin editor with four text boxes (top, left, bottom, right) that stay disabled and read "0"
 * until a checkbox turns them on. When the checkbox is checked, the four texts are sent as strings
 * to m_PrintPreview.ChangeMargin. While it stays checked, each later edit is sent again, but only
 * if none of the four boxes has a WPF validation error. Unchecking sends "0" for every side. The
 * isMarginSelected flag is the shared state that lets the TextChanged handlers tell these cases
 * apart. Typed characters are filtered to digits before they reach any box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LORDELIX.UserControls
{
    /// <summary>
    /// PrintMargin.xaml 的交互逻辑
    /// </summary>
    public partial class PrintMargin : UserControl
    {
        // 不能将选中操作放置到TextBox_GotFocus中，这个事件在渲染至窗口时每个文本框都会调用一次
        // Textbox的TextChange事件也会调用此方法，根据此标记和Checkbox的操作来判断是否需要
        // 进行PrintPreView类的Margin更改
        private bool isMarginSelected = false;

        public PrintMargin()
        {
            InitializeComponent();
            
            // The TextChanged handlers return early while isMarginSelected is false, so these
            // default texts do not reach the preview.
            this.TopMarginTextBox.Text = "0";
            this.LeftMarginTextBox.Text = "0";
            this.BottomMarginTextBox.Text = "0";
            this.RightMarginTextBox.Text = "0";

            this.TopMarginTextBox.IsEnabled = false;
            this.LeftMarginTextBox.IsEnabled = false;
            this.BottomMarginTextBox.IsEnabled = false;
            this.RightMarginTextBox.IsEnabled = false;

            ValidBinding();
        }

        /// <summary>
        /// Stays null until the owner assigns it. Every forwarding call checks for null, so the
        /// control can run without a preview and then simply sends nothing.
        /// </summary>
        public PrintView m_PrintPreview
        {
            get;
            set;
        }

        /// <summary>
        /// 绑定属性
        /// </summary>
        private void ValidBinding()
        {
            FenbeVel.WpfExtFun.ValidateBinding(this.TopMarginTextBox, "Margin", true);
            FenbeVel.WpfExtFun.ValidateBinding(this.BottomMarginTextBox, "Margin", true);
            FenbeVel.WpfExtFun.ValidateBinding(this.LeftMarginTextBox, "Margin", true);
            FenbeVel.WpfExtFun.ValidateBinding(this.RightMarginTextBox, "Margin", true);
        }

        /// <summary>
        /// 判断输入的页边距是否合理
        /// </summary>
        /// <returns></returns>
        private bool IsWright()
        {
            // Returns false at the first box that has any validation error. It returns true only
            // when all four lists are empty, so one bad side blocks updates for every side.
            if (Validation.GetErrors(this.TopMarginTextBox).Count > 0)
                return false;
            if (Validation.GetErrors(this.BottomMarginTextBox).Count > 0)
                return false;
            if (Validation.GetErrors(this.LeftMarginTextBox).Count > 0)
                return false;
            if (Validation.GetErrors(this.RightMarginTextBox).Count > 0)
                return false;
            return true;
        }

        /// <summary>
        /// 页边距checkbox选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrintMarginCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            TopMarginTextBox.IsEnabled = true;
            LeftMarginTextBox.IsEnabled = true;
            BottomMarginTextBox.IsEnabled = true;
            RightMarginTextBox.IsEnabled = true;
            // Set before the call below so that later TextChanged events pass their first check.
            isMarginSelected = true;

            // Sends the current texts at once, so values already in the boxes show in the preview
            // without another edit.
            if (m_PrintPreview != null)
                m_PrintPreview.ChangeMargin(TopMarginTextBox.Text, LeftMarginTextBox.Text, BottomMarginTextBox.Text,
                    RightMarginTextBox.Text);
        }

        /// <summary>
        /// 页边距checkbox不选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrintMarginCheckBox_UnChecked(object sender, RoutedEventArgs e)
        {
            TopMarginTextBox.IsEnabled = false;
            LeftMarginTextBox.IsEnabled = false;
            BottomMarginTextBox.IsEnabled = false;
            RightMarginTextBox.IsEnabled = false;
            // Cleared so that edits made while unchecked are not forwarded.
            isMarginSelected = false;

            // Only the preview gets zeros. The box texts stay as they were, so checking the box
            // again sends the earlier values.
            if (m_PrintPreview != null)
                m_PrintPreview.ChangeMargin("0", "0", "0", "0");
        }

        #region 
        // 页边距数据输入改变时，若不选中或现在的值不合法，则不进行预览窗口的更新

        private void TopMarginTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Both conditions must hold. For example, if Top has a validation error, editing Left
            // forwards nothing until Top is valid again.
            if (isMarginSelected == false || !IsWright())
                return;
            else
            {
                if (m_PrintPreview != null)
                    m_PrintPreview.ChangeMargin(TopMarginTextBox.Text, LeftMarginTextBox.Text, BottomMarginTextBox.Text,
                        RightMarginTextBox.Text);
            }
        }

        private void LeftMarginTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isMarginSelected == false || !IsWright())
                return;
            else
            {
                if (m_PrintPreview != null)
                    m_PrintPreview.ChangeMargin(TopMarginTextBox.Text, LeftMarginTextBox.Text, BottomMarginTextBox.Text,
                        RightMarginTextBox.Text);
            }
        }

        private void BottomMarginTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isMarginSelected == false || !IsWright())
                return;
            else
            {
                if (m_PrintPreview != null)
                    m_PrintPreview.ChangeMargin(TopMarginTextBox.Text, LeftMarginTextBox.Text, BottomMarginTextBox.Text,
                        RightMarginTextBox.Text);
            }
        }

        private void RightMarginTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isMarginSelected == false || !IsWright())
                return;
            else
            {
                if (m_PrintPreview != null)
                    m_PrintPreview.ChangeMargin(TopMarginTextBox.Text, LeftMarginTextBox.Text, BottomMarginTextBox.Text,
                        RightMarginTextBox.Text);
            }
        }
        #endregion

        private void TopMarginTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking the event handled drops the typed text before it is inserted. A "." or "-"
            // is rejected, so decimal or negative margins cannot be typed here.
            if (!IsNumberic(e.Text))
                e.Handled = true;
        }

        private void LeftMarginTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!IsNumberic(e.Text))
                e.Handled = true;
        }

        private void BottomMarginTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!IsNumberic(e.Text))
                e.Handled = true;
        }

        private void RightMarginTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!IsNumberic(e.Text))
                e.Handled = true;
        }

        // 判断当前字符串是否非空且只包含数字
        private static bool IsNumberic(string textString)
        {
            // An empty composition returns false, so the handlers above drop it.
            if (string.IsNullOrEmpty(textString))
                return false;
            for (int i = 0; i < textString.Length; i++)
            {
                char c = textString[i];
                // char.IsDigit is true for any Unicode decimal digit, such as full-width digits,
                // not only ASCII 0–9. Any one non-digit makes the whole string rejected.
                if (!char.IsDigit(c))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
