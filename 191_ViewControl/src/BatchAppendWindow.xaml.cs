/*
 * Modal dialog that asks how many groups to append. The caller shows it, checks IsOK after it
 * closes, and only then reads GetGroupCount. The box starts at 10 with its text selected, and
 * pressing Enter acts like OK. The heading text depends on the isStrain flag.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenbeVel;

namespace ViewControl
{
    /// <summary>
    /// Interaction logic for BatchAppendWindow.xaml
    /// </summary>
    public partial class BatchAppendWindow : DHWindow
    {
        /// <summary>
        /// Becomes true only through OK or Enter; it keeps its default of false if the window is
        /// closed any other way.
        /// </summary>
        public bool IsOK { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public BatchAppendWindow(bool isStrain)
        {
            this.InitializeComponent();

            this.SetGroupCount(10);
            
            btnOK.Click += btnOK_Click;
            btnCancel.Click += btnCancel_Click;

            txtGroupCount.KeyDown += txtGroupCount_KeyDown;

            if (isStrain)
            {
                this.tbType.Text = ObdeVio.MultiLanguage.GetText(51965);//批量应变点设置
            }
            else
            {
                this.tbType.Text = ObdeVio.MultiLanguage.GetText(51966);//批量荷载点设置
            }
        }

        void txtGroupCount_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter calls the OK handler directly, and null arguments are passed because that
            // handler does not use them.
            if (e.Key == Key.Return)
                btnOK_Click(null, null);
        }

        private void SetGroupCount(int groupCount)
        {
            this.txtGroupCount.Text = groupCount.ToString();
            this.txtGroupCount.Focus();
            // Selecting the whole default lets the first keystroke replace it instead of appending
            // to it.
            this.txtGroupCount.Select(0, txtGroupCount.Text.Length);
        }

        public int GetGroupCount()
        {
            string strCount = this.txtGroupCount.Text;
            int nCount = 0;
            // Empty, non-numeric or negative text yields 0, so "abc" and "-3" both return 0, while
            // "5" returns 5.
            if (string.IsNullOrEmpty(strCount) || false == int.TryParse(strCount, out nCount) || nCount <0)
            {
                return 0;
            }
            return nCount;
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
    }
}
