using System.ComponentModel;
using System.Windows;

namespace FenbeVel
{
    /// <summary>
    /// 对话框基类窗口
    /// </summary>
    public class DHWindow : Window
    {
        /// <summary>
        /// 为 true 时，点击关闭按钮只隐藏窗口，不关闭
        /// </summary>
        public bool ResetCloseBtnEvent { get; set; }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (ResetCloseBtnEvent && !e.Cancel)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }
}
