/*
 * Shows a control's exported image in a Windows Forms panel hosted in WPF, shrunk to fit the panel
 * while keeping its aspect ratio. SetBMPImage draws at once and remembers the control; the first
 * panel resize afterwards redraws at the new panel size and then forgets the control. Dispose
 * releases the host and, when SetBMPImage was told to, the control too.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Drawing;

namespace ExportDataPlugin
{
    /// <summary>
    /// Interaction logic for BMPView.xaml
    /// </summary>
    public partial class BMPView : UserControl, IDisposable
    {
        public BMPView()
        {
            InitializeComponent();
            WinFormPanel.Resize += new EventHandler(WinFormPanel_Resize);
        }

        #region Member Variables
        private ViewControl.CommonControl m_baseControl;
        private bool m_bDispose;        
        /// <summary>
        /// Kept apart from m_baseControl because that field is cleared after the first resize,
        /// while Dispose still needs the control.
        /// </summary>
        private ViewControl.CommonControl m_disposeControl;
        #endregion

        #region Interface Methods
        public void SetBMPImage(ViewControl.CommonControl baseControl, bool bDispose)
        {
            DrawImage(baseControl);
            this.m_baseControl = baseControl;
            this.m_disposeControl = baseControl;
            m_bDispose = bDispose;
        }
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            if (m_bDispose && m_disposeControl != null)
                m_disposeControl.Dispose();

            windowsFormsHost.Dispose();
        }
        #endregion

        #region Member Methods
        private void DrawImage(ViewControl.CommonControl baseControl)
        {
            if (null != baseControl)
            {
                int width;
                width = baseControl.Width;
                int height;

                height = baseControl.Height;

                //calculate image size                    
                Rectangle pSize = WinFormPanel.ClientRectangle;
                // Width is fitted first, then height; e.g. an 800x600 image in a 400x400 panel
                // becomes 400x300 here, and the height check below then leaves it alone.
                if (pSize.Width < width)
                {
                    height = (int)(height * (double)1 * pSize.Width / width);
                    width = pSize.Width;
                }

                if (pSize.Height < height)
                {
                    width = (int)(width * (double)1 * pSize.Height / height);
                    height = pSize.Height;
                }

                // An unscaled image uses ExportImage as is; only a shrunk size gets a new Bitmap.
                if (width == baseControl.Width && height == baseControl.Height)
                    WinFormPanel.BackgroundImage = baseControl.ExportImage;
                else
                    WinFormPanel.BackgroundImage = new System.Drawing.Bitmap(baseControl.ExportImage, width, height);
                WinFormPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            }
        }
        #endregion

        #region Event Handlers
        private void WinFormPanel_Resize(object sender, EventArgs e)
        {
            if (this.m_baseControl != null)
            {
                this.DrawImage(this.m_baseControl);
                // Clearing the field limits redrawing to the first resize after SetBMPImage.
                this.m_baseControl = null;
            }
        }
        #endregion
    }
}
