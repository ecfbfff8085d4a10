using FenbeVel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ObdeVio;
using System.Windows.Interop;

namespace Algorithm.Integral
{
    /// <summary>
    ///  批量添加窗口
    /// </summary>
    public partial class BatchAppendWindow :DHWindow
    {
        /// <summary>
        /// 判断用户是否按下OK按钮
        /// </summary>
        public bool IsOK
        {
            get;
            set;
        }

        public BatchAppendWindow(bool isVibration)
        {
            InitializeComponent();
            // Starts at 10 with all text selected so typing replaces the default.
            SetGroupCount(10);
        }
     
        /// <summary>
        /// 设置组数
        /// </summary>
        /// <param name="groupCount"></param>
        private void SetGroupCount(int groupCount)
        {
            ///设置文本框中的值
            txtGroupCount.Text = groupCount.ToString();
            ///获得焦点
            txtGroupCount.Focus();
            ///选中
            txtGroupCount.Select(0, txtGroupCount.Text.Length);
        }

        /// <summary>
        /// 获得组数
        /// </summary>
        /// <returns></returns>
        public int GetGroupCount()
        {
            ///读取文本框中的值
            string text = txtGroupCount.Text;
            // Returns 0 for empty, non-numeric, overflowing, zero or negative text, so 0 always
            // means no valid count.
            int groupCount = 0;
            ///文本不为空，且不为0
            if(!string.IsNullOrEmpty(text) && int.TryParse(text, out groupCount) && groupCount >0)
            {                
                return groupCount;
            }
            
            // Callers should check for 0 before using the count.
            return 0;
        }

        /// <summary>
        /// OK按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Set before Close so the owner reads true once ShowDialog returns.
            this.IsOK = true;
            this.Close();
        }

        /// <summary>
        /// 取消按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing with the title bar leaves IsOK at its default false, the same as Cancel.
            this.IsOK = false;
            this.Close();
        }

        /// <summary>
        /// 文本框中敲直接按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtGroupCount_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter confirms through the OK handler, which ignores its sender and args, so passing
            // nulls is fine.
            if (e.Key == Key.Return)
            {
                btnOK_Click(null, null);

            }
        }

        
    }
}
