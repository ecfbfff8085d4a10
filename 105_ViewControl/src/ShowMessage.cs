/*
 * Shows an OK message box whose text is the localized string for id, under the localized
 * CMN_RecAndDisp caption.
 */
using ObdeVio;
using System.Windows.Forms;

namespace ViewControl
{
    class ShowMessage
    {
        public static void WinMsgBox(int id, MessageBoxIcon icon = MessageBoxIcon.Exclamation)
        {
            MessageBox.Show(ObdeVio.MultiLanguage.GetText(id), ObdeVio.MultiLanguage.GetText((int)MultiLanguageRes.CMN_RecAndDisp), MessageBoxButtons.OK, icon);
        }
    }
}
