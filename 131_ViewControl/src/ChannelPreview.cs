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
            // UriKind.Absolute needs a full path, so a path that File.Exists found relative to the
            // working directory is made absolute first.
            myBitmapImage.UriSource = new Uri(Path.GetFullPath(imagepath), UriKind.Absolute);

            myBitmapImage.EndInit();
            //set image source

            m_Image.Source = myBitmapImage;
        }
    }
}
