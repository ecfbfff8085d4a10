/*
 * Shows a Windows Forms OK message box with text and caption looked up by MultiLanguage text ID.
 */
using System.Windows.Forms;
using ObdeVio;

namespace ViewControl
{
    class ShowMessage
    {
       public static void WinMsgBox(int id, MessageBoxIcon icon = MessageBoxIcon.Exclamation)
        {
            MessageBox.Show(MultiLanguage.GetText(id), MultiLanguage.GetText(50889), MessageBoxButtons.OK, icon);
        }
    }
}
