/*
 * Confirmation window: each of the two buttons stores the user's choice in m_IsSure and closes the
 * window. IsSure returns that choice once the window is gone.
 */
using System.Windows;
using System.Windows.Controls;

namespace ParamSetup
{
    /// <summary>
    /// Interaction logic for BridgeSelf_checkWarning.xaml
    /// </summary>
    public partial class BridgeSelf_checkWarning : FenbeVel.DHWindow
    {
        /// <summary>
        /// 记录当前用户的抉择
        /// </summary>
        bool m_IsSure;


        public BridgeSelf_checkWarning()
        {
            InitializeComponent();
           
        }

        /// <summary>
        /// 返回当前用户的抉择
        /// </summary>
        public bool IsSure()
        {
            // Stays false if the window is closed without either button, because the field is then
            // never set.
            return m_IsSure;
        }

        void BtnSure_Click(object sender, RoutedEventArgs e)
        {
            m_IsSure = true;
            this.Close();
        }
        void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            m_IsSure = false;
            this.Close();
        }
    }
}
