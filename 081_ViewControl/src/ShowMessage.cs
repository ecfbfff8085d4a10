/*
 * Shows a message box with a localized caption, using the warning icon by default, from either
 * literal text or a localized text id.
 */
using System.Windows.Forms;

namespace ViewControl
{
    class ShowMessage
    {
        /// <summary>
        /// Looks up the id through MultiLanguage.GetText and passes the text to the string
        /// overload.
        /// </summary>
        public static void WinMsgBox(int id, MessageBoxIcon icon = MessageBoxIcon.Warning)
        {
            WinMsgBox(ObdeVio.MultiLanguage.GetText(id), icon);
        }
        public static void WinMsgBox(string str, MessageBoxIcon icon = MessageBoxIcon.Warning)
        {
            MessageBox.Show(str, ObdeVio.MultiLanguage.GetText(38805),
                MessageBoxButtons.OK, icon);
        }
    }
}
