using System.Windows.Forms;

namespace FenroTia.Controls
{
    /// <summary>
    /// 带附加控件的保存文件对话框：派生类在本控件上放置按钮（StoreRuleBtn），ShowDialog 打开 OpenDialog
    /// </summary>
    public class SaveFileDialogEx : UserControl
    {
        private SaveFileDialog m_Dialog = new SaveFileDialog();

        public SaveFileDialog OpenDialog
        {
            get { return m_Dialog; }
        }

        public Button StoreRuleBtn { get; set; }

        public string FileName
        {
            get { return m_Dialog.FileName; }
            set { m_Dialog.FileName = value; }
        }

        public DialogResult ShowDialog()
        {
            return m_Dialog.ShowDialog();
        }
    }
}
