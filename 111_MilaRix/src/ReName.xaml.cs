using System.Windows;
using System.Windows.Input;

namespace MilaRix
{
    /// <summary>
    /// Interaction logic for ReName.xaml
    /// </summary>
    public partial class ReName : Window
    {
        /// <summary>
        /// Holds the name that ReSetName returns. It changes only through SetName, or when OK is
        /// clicked with non-empty text.
        /// </summary>
        string reName = "";

        public ReName()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 标定参数重命名
        /// </summary>
        /// <param name="name"></param>
        public void SetName(string name)
        {
            // Fills both the text box and the stored value, so closing without OK returns the name
            // passed in here.
            txReName.Text = name;
            reName = name;
        }

        /// <summary>
        /// 返回重命名的名字 
        /// </summary>
        /// <returns></returns>
        public string ReSetName()
        {
            return reName;
        }

        /// <summary>
        /// 重命名时按下Enter 失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txReName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txReName_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// 重命名 失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txReName_LostFocus(object sender, RoutedEventArgs e)
        {
            string.IsNullOrEmpty(txReName.Text);
        }

        /// <summary>
        /// Both the X button and Cancel use this handler; it closes the window and leaves reName
        /// untouched.
        /// </summary>
        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Empty text keeps the previous name rather than returning a blank one.
            if (!string.IsNullOrEmpty(txReName.Text))
            {
                reName = txReName.Text;
            }

            this.Close();
        }
    }
}
