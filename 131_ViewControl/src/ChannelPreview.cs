using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.IO;
using FenbeVel;

namespace ViewControl
{
    /// <summary>
    /// ChannelPreview.xaml 的交互逻辑
    /// </summary>
    public partial class ChannelPreview : DHWindow
    {
        public ChannelPreview()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A missing file leaves the previous image unchanged.
        /// </summary>
        public void LoadImage(string imagepath)
        {
            if (!File.Exists(imagepath))
                return;
            BitmapImage myBitmapImage = new BitmapImage();

            // BitmapImage.UriSource must be in a BeginInit/EndInit block
            myBitmapImage.BeginInit();
            // UriKind.Absolute throws for a relative path even when File.Exists found it relative
            // to the working directory.
            myBitmapImage.UriSource = new Uri(imagepath, UriKind.Absolute);

            myBitmapImage.EndInit();
            //set image source

            m_Image.Source = myBitmapImage;
        }
    }
}
