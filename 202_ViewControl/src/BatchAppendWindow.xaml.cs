/*
 * Shows a text box for a group count, prefilled with 10 and fully selected so that typing replaces
 * it. OK, Cancel or Enter in the text box set IsOK and close the window. The caller then reads
 * IsOK and GetGroupCount.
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
        /// <summary>
        /// OK and Enter set this to true and Cancel sets it to false; closing the window any other
        /// way leaves it at its default of false.
        /// </summary>
        public bool IsOK { get; set; }
        #region Constructors
        public BatchAppendWindow()
        {
            InitializeComponent();
            SetGroupCount(10);
            btnOK.Click += new RoutedEventHandler(btnOK_Click);
            btnCancel.Click += new RoutedEventHandler(btnCancel_Click);
            txtGroupCount.KeyDown += new System.Windows.Input.KeyEventHandler(txtGroupCount_KeyDown);
        }

        private void SetGroupCount(int groupCount)
        {
            txtGroupCount.Text = groupCount.ToString();
            txtGroupCount.Focus();
            txtGroupCount.Select(0, txtGroupCount.Text.Length);
        }

        public int GetGroupCount()
        {
            var countstr = txtGroupCount.Text;
            int value = 0;
            // Empty, non-numeric, overflowing, zero and negative text all give 0, so a caller can
            // treat 0 as "no valid count"; e.g. "-3" or "abc" give 0, while "12" gives 12.
            if (string.IsNullOrEmpty(countstr) || !int.TryParse(countstr, out value) || value <= 0)
            {
                return 0;
            }
            return value;
        }
        #endregion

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

        private void txtGroupCount_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter reuses the OK path with null arguments, which that handler does not read.
                btnOK_Click(null, null);
            }
        }
    }
}
