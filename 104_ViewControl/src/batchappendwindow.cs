/*
 * Dialog that asks for a non-negative group count. It opens with 10 selected in the text box. OK
 * or Enter sets IsOK true and closes; Cancel sets it false and closes. The caller reads
 * GetGroupCount afterwards.
 */
using FenbeVel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ViewControl
{
    /// <summary>
    /// BatchAppendWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BatchAppendWindow : DHWindow
    {
        public Boolean IsOK { get; set; }

        public BatchAppendWindow()
        {
            InitializeComponent();

            SetGroupCount(10);

            this.btnOK.Click += new RoutedEventHandler(this.btnOK_Click);
            this.btnCancel.Click += new RoutedEventHandler(this.btnCancel_Click);
            this.txtGroupCount.KeyDown += new KeyEventHandler(this.txtGroupCount_KeyDown);
        }

        void SetGroupCount(int groupCount)
        {
            txtGroupCount.Text = groupCount.ToString();
            txtGroupCount.Focus();
            // Selecting the whole text lets typing replace the default instead of appending to it.
            txtGroupCount.Select(0, txtGroupCount.Text.Length);
        }

        public int GetGroupCount()
        {
            String groupCount = txtGroupCount.Text;
            int count = 0;
            // Empty, non-numeric, out-of-int-range and negative text all yield 0, e.g. "abc" or
            // "-3" give 0 while "25" gives 25.
            if (string.IsNullOrEmpty(groupCount) || !Int32.TryParse(groupCount, out count) || count < 0)
            {
                return 0;
            }

            return count;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.IsOK = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.IsOK = false;
            this.Close();
        }

        private void txtGroupCount_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The null sender and args are harmless because btnOK_Click uses neither.
                btnOK_Click(null, null);
            }
        }
    }
}
