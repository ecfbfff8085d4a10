/*
 * A modal dialog that asks for a group count. It opens with 10 already selected in the text box,
 * so typing replaces it. OK or Enter sets IsOK to true and Cancel sets it to false, and both close
 * the window. After ShowDialog the caller checks IsOK and then reads GetGroupCount.
 */
using FenbeVel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;

namespace ViewControl
{
    /// <summary>
    /// BatchAppendWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BatchAppendWindow : DHWindow
    {
        /// <summary>
        /// 是否已确认
        /// </summary>
        public bool IsOK { get; set; }

        public BatchAppendWindow()
        {
            InitializeComponent();
            SetGroupCount(10);
            btnOK.Click += btnOK_Click;
            btnCancel.Click += btnCancel_Click;
            txtGroupCount.KeyDown += txtGroupCount_KeyDown;
        }

        private void SetGroupCount(int groupCount)
        {
            txtGroupCount.Text = groupCount.ToString();
            // Focus and select-all let the user overwrite the default value straight away.
            txtGroupCount.Focus();
            txtGroupCount.Select(0, txtGroupCount.Text.Length);
        }

        public int GetGroupCount()
        {
            string strCount = txtGroupCount.Text;
            int groupCount = 0;
            // Empty text, non-numeric text, a number too large for int and negative values all
            // give 0. For example, "-3" and "abc" both return 0.
            if (string.IsNullOrEmpty(strCount) || !int.TryParse(strCount, out groupCount) || groupCount < 0)
                return 0;
            return groupCount;
        }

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
            // Enter confirms the dialog the same way the OK button does.
            if (e.Key == Key.Return)
                btnOK_Click(null, null);
        }

    }
}
