/*
 * Lets the user turn a print-preview title on and off and edit it. Checking the box sends the text
 * box's contents to the PrintView set through m_PrintPreview and sets isTitlePrinted; unchecking
 * sends an empty title and clears the flag. While the flag is set, each text edit pushes the new
 * text. With no preview assigned, only the flag changes.
 */
using Display;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using System.Drawing.Printing;
namespace LORDELIX.UserControls
{
	/// <summary>
	/// PrintTitle.xaml 的交互逻辑
	/// </summary>
	public partial class PrintTitle : System.Windows.Controls.UserControl
	{
		public PrintTitle()
		{
            this.InitializeComponent();
		}
        /// <summary>
        /// Gates TitleTextBox_TextChanged, so edits reach the preview only while the box is
        /// checked.
        /// </summary>
        public bool isTitlePrinted = false;
        private PrintView printPreview;
        public PrintView m_PrintPreview
        {
            get { return printPreview; }
            set { printPreview = value; }
        }
        private void PrintTitleCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (m_PrintPreview != null)
            {
                m_PrintPreview.ChangeTitle(TitleTextBox.Text);
            }
            isTitlePrinted = true;
        }

        private void PrintTitleCheckBox_UnChecked(object sender, RoutedEventArgs e)
        {
            if (m_PrintPreview != null)
            {
                m_PrintPreview.ChangeTitle("");
            }
           
            isTitlePrinted = false;
        }

        private void TitleTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isTitlePrinted && m_PrintPreview != null)
            {
                m_PrintPreview.ChangeTitle(TitleTextBox.Text);
            }
        }
	}
}
