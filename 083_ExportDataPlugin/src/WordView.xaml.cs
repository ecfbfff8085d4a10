/*
 * Shows a preview of a chart control's exported image inside a Windows Forms panel hosted in WPF,
 * scaled to fit the panel, and writes the "save Word images as pictures" checkbox into the export
 * parameters. SetParam stores the control and draws once, and the panel's resize handler redraws
 * from the stored control.
 */
using System.Windows.Controls;
using Algorithm;

namespace ExportDataPlugin
{
    /// <summary>
    /// WordView.xaml 的交互逻辑
    /// </summary>
    public partial class WordView : UserControl
    {
        private ViewControl.CommonControl m_BaseControl;
        public WordView()
        {
            InitializeComponent();
        }

        public void SetParam(ViewControl.CommonControl baseControl)
        {
            m_BaseControl = baseControl;

            DrawImage(baseControl);
        }


        public void GetExportCondition(ExportParam exportparam, ExportUserSelTmpParam param)
        {
            param.m_IsWordSaveAsPicture = cbWordExportAsPicture.IsChecked.Value;
        }

        private void DrawImage(ViewControl.CommonControl baseControl)
        {
            if (baseControl == null)
            {
                return;
            }
            int nWidth = baseControl.Width;
            int nHeight = baseControl.Height;
            // Shrinks the image to fit while keeping its aspect ratio, checking width first and
            // then height, and never enlarges it. For example, an 800x600 image in a 400x500 panel
            // becomes 400x300 (600*400/800), and the height step is skipped because 300 fits.
            if (m_WinFormPanel.ClientRectangle.Width < nWidth)
            {
                nHeight = (int)(nHeight * 1.0 * m_WinFormPanel.ClientRectangle.Width / nWidth);
                nWidth = m_WinFormPanel.ClientRectangle.Width;
            }
            if (m_WinFormPanel.ClientRectangle.Height < nHeight)
            {
                nWidth = (int)(nWidth * 1.0 * m_WinFormPanel.ClientRectangle.Height / nHeight);
                nHeight = m_WinFormPanel.ClientRectangle.Height;
            }
            // When no scaling is needed, the control's image is used directly instead of building
            // a resized bitmap.
            if (nWidth == baseControl.Width && nHeight == baseControl.Height)
            {
                m_WinFormPanel.BackgroundImage = baseControl.ExportImage;
            }
            else
            {
                m_WinFormPanel.BackgroundImage = new System.Drawing.Bitmap(baseControl.ExportImage, nWidth, nHeight);
            }
            m_WinFormPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
        }

        private void WinFormPanel_Resize(object sender, System.EventArgs e)
        {
            if (m_BaseControl != null)
            {
                DrawImage(m_BaseControl);
            }
        }

        public void Dispose()
        {
            windowsFormsHost.Dispose();
        }

    }
}
