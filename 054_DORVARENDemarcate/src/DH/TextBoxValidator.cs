// The maker's input checks on WPF text boxes (DH.Windows.Controls) that ReportHeaderControl calls; no part
// holds them. A failed check tells the user why and puts the focus on the box.
using System.Windows;
using System.Windows.Controls;

namespace DH.Windows.Controls
{
    public static class TextBoxValidator
    {
        /// <summary>
        /// True (after showing the message) where the box is empty.
        /// </summary>
        public static bool IsEmpty(this TextBox box, string message)
        {
            if (!StringValidator.IsEmpty(box.Text))
            {
                return false;
            }
            MessageBox.Show(message, ObdeVio.MultiLanguage.GetText(35348), MessageBoxButton.OK, MessageBoxImage.Asterisk);
            box.Focus();
            return true;
        }

        /// <summary>
        /// True where the box holds a number of the type; otherwise the empty or the invalid message is shown.
        /// </summary>
        public static bool IsDecimal(this TextBox box, string emptyMessage, string invalidMessage, NumberType type)
        {
            if (box.IsEmpty(emptyMessage))
            {
                return false;
            }
            if (StringValidator.IsDecimal(box.Text, type))
            {
                return true;
            }
            MessageBox.Show(invalidMessage, ObdeVio.MultiLanguage.GetText(35348), MessageBoxButton.OK, MessageBoxImage.Asterisk);
            box.Focus();
            return false;
        }
    }
}
