/*
 * Shows a Windows message box and reports the user's choice as a bool. Question icons get Yes/No
 * buttons, and every other icon gets OK. The integer overload first turns a text id into a
 * localized message.
 */
using ObdeVio;
using System.Windows.Forms;
using System.Runtime.CompilerServices;



namespace Project
{
    class DHMsgBox
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Show(string msg, MessageBoxIcon mbi = MessageBoxIcon.Hand, string caption = "")  //显示消息框
        {
            MessageBoxButtons mbb = MessageBoxButtons.OK;
            switch (mbi)
            {
                case MessageBoxIcon.Question:
                    mbb = MessageBoxButtons.YesNo;
                    break;
            }

            // An empty caption falls back to the configured button name, and then to "DORVAREN" if
            // that setting is also empty.
            if (string.IsNullOrEmpty(caption))
            {
                caption = (string)AuthQuery.GetValue(AuthQuery.CfgOption.BtnName);
                if (caption == "")
                {
                    caption = "DORVAREN";
                }
            }


            DialogResult returnVal = MessageBox.Show(msg, caption, mbb, mbi);
            if (returnVal == DialogResult.No)
            {
                // Only a No answer gives false, so OK and Yes both return true.
                return (false);
            }
            return (true);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Show(int id, MessageBoxIcon mbi = MessageBoxIcon.Hand, string caption = "")
        {
            // Looks up the message text by id, then uses the same buttons and caption fallback as
            // the string overload.
            return Show(MultiLanguage.GetText(id), mbi, caption);
        }
    };
}
