/*
 * A modal dialog that asks for a group count. It opens with 10 already in the box, focused and
 * fully selected, so typing replaces it. OK and the Enter key both set IsOK to true and close the
 * window. Cancel sets IsOK to false. After the window closes, the caller reads IsOK and then
 * GetGroupCount.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenbeVel;

namespace ViewControl
{
    /// <summary>
    /// BatchAppendWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BatchAppendWindow : DHWindow
    {
        #region 属性
        public bool IsOK { get; set; }
        #endregion


        #region 初始化
        public BatchAppendWindow()
        {
            InitializeComponent();
            SetGroupCount(10);
            btnOK.Click += new RoutedEventHandler(btnOK_Click);
            btnCancel.Click += new RoutedEventHandler(btnCancel_Click);
            txtGroupCount.KeyDown += new KeyEventHandler(txtGroupCount_KeyDown);
        }

        private void SetGroupCount(int groupCount)
        {
            txtGroupCount.Text = groupCount.ToString();
            txtGroupCount.Focus();
            // Selecting the whole text lets the first keystroke overwrite the default value
            // instead of being added to it.
            txtGroupCount.Select(0, txtGroupCount.Text.Length);
        }
        #endregion

        #region 处理点击事件
        public int GetGroupCount()
        {
            string groupCountStr = txtGroupCount.Text;
            int count = 0;
            // Bad input falls back to zero instead of throwing. For example, "" gives 0, "abc"
            // fails TryParse and gives 0, and "-3" parses but is negative, so it also gives 0.
            if (string.IsNullOrEmpty(groupCountStr) || !int.TryParse(groupCountStr, out count) || count < 0)
            {
                return 0;
            }
            return count;
        }
        #endregion

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            IsOK = true;
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            IsOK = false;
            Close();
        }

        private void txtGroupCount_KeyDown(object sender, KeyEventArgs e)
        {
            // Passing null arguments is enough, because the OK handler reads neither of them.
            if (e.Key == Key.Return)
            {
                btnOK_Click(null, null);
            }
        }
    }
}
