/*
 * Modal dialog that asks for a name. The confirm button accepts only non-empty text, stores it and
 * closes. The close button stores nothing, so SetName then returns null.
 */
using System.Windows;
using System.Windows.Controls;
using ObdeVio;

namespace MilaRix
{
    /// <summary>
    /// InputFrameName.xaml 的交互逻辑
    /// </summary>
    public partial class InputFrameName : Window
    {
        private string m_InputName;
        public InputFrameName()
        {
            InitializeComponent();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(txtinputname.Text.ToString()))
            {
                MessageBox.Show(MultiLanguage.GetText("COMMON_029"));
                return;
            }
            // The name is stored only after the empty check, so a dialog closed any other way
            // yields null.
            this.m_InputName = txtinputname.Text.ToString();
            this.Close();
        }

        /// <summary>
        ///  赋值名称
        /// </summary>
        public string SetName()
        {
            return m_InputName;
        }
    }
}
