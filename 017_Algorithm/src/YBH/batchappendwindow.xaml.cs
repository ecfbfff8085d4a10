/*
 * Implements a dialog that asks for a group count. It opens with 10 already selected in the text
 * box. Enter or OK closes it with IsOK true, and Cancel closes it with IsOK false. The caller
 * reads IsOK and GetGroupCount after it closes.
 */
using System.Linq;
using FenbeVel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Algorithm.YBH
{
    /// <summary>
    /// BatchAppendWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BatchAppendWindow : DHWindow
    {
        /// <summary>
        /// Closing the window any other way leaves this at its previous value, which is false for a
        /// new window.
        /// </summary>
        public bool IsOK { get; set; }

        public BatchAppendWindow()
        {
            InitializeComponent();
            SetGroupCount(10);
            txtGroupCount.KeyDown += new KeyEventHandler(txtGroupCount_KeyDown);
        }

        private void SetGroupCount(int groupCount)
        {
            txtGroupCount.Text = groupCount.ToString();
            txtGroupCount.Focus();
            // Selecting the whole text lets typing replace the default instead of appending to it.
            txtGroupCount.Select(0, txtGroupCount.Text.Length);
        }

        public int GetGroupCount()
        {
            string sGroup = txtGroupCount.Text;
            int iGroup;

            // Empty, non-numeric and negative input all give 0, so "abc" → 0, "-3" → 0 and "12" →
            // 12.
            if (string.IsNullOrEmpty(sGroup))
            {
                return 0;
            }

            if (!int.TryParse(sGroup, out iGroup))
            {
                iGroup = 0;
            }

            if (iGroup < 0)
            {
                return 0;
            }

            return iGroup;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            IsOK = true;

            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            IsOK = false;
            this.Close();
        }

        private void txtGroupCount_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The handler ignores its arguments, so passing null is enough to reuse it for
                // Enter.
                btnOK_Click(null, null);
            }
        }
    }
}
