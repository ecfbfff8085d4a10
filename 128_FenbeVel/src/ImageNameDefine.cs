/*
 * Maps ImageName keys to fixed file names and loads those files from ObdeVio.Utility.ImagesDir.
 * GetConfigImageSource is the single loader. GetConfigBrush wraps its bitmap in an ImageBrush, and
 * GetConfigImage puts it in an Image control. A missing file makes the first two return null,
 * while GetConfigImage still returns a control but leaves its Source unset.
 */
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Runtime.CompilerServices;


namespace FenbeVel
{
    public class ImageNameDefine
    {
        public const string STARTUPIMAGE = "startup.png";
        public const string BLUEBIGLOGOIMAGE = "blueBiglogo.PNG";
        public const string WHITEBIGLOGOIMAGE = "whiteBigLogo.png";
        public const string LOGOIMAGE = "logo.PNG";
        public const string MUDULESELECTBACKGROUND = "ModuleSelectBackground.jpg";

        #region file image
        public const string PROJECTLOGOIMAGE = "projectfile.jpg";
        public const string TESTLOGOIMAGE = "testfile.JPG";
        public const string PARAMLOGOIMAGE = "Animationparamfile.jpg";

        public const string EXCELLOGOIMAGE = "AnimationParamExcel.JPG";
        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetImageName(ImageName image)
        {
            // Keys not handled below return this empty string. GetConfigImageSource then combines
            // it into the bare images directory, File.Exists is false for a directory, and the
            // result is null.
            string str = "";
            switch (image)
            {
                case ImageName.TestFile:
                    str = TESTLOGOIMAGE;
                    break;
                case ImageName.DHParamFile:
                    str = PARAMLOGOIMAGE;
                    break;
                case ImageName.BigLogo:
                    str = BLUEBIGLOGOIMAGE;
                    break;
                case ImageName.Logo:
                    str = LOGOIMAGE;
                    break;
                case ImageName.Startup:
                    str = STARTUPIMAGE;
                    break;
                case ImageName.ProjectFile:
                    str = PROJECTLOGOIMAGE;
                    break;
                case ImageName.ExcelFile:
                    str = EXCELLOGOIMAGE;
                    break;
            }
            return str;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BitmapImage GetConfigImageSource(string image)
        {
            // File names are relative to the images directory; the existence check comes first so
            // that BitmapImage is never given a path that does not exist.
            string text = Path.Combine(ObdeVio.Utility.ImagesDir, image);
            if (!File.Exists(text))
            {
                return null;
            }
            BitmapImage bitmapImage = new BitmapImage();
            // UriSource must be set between BeginInit and EndInit for the BitmapImage to load from
            // it.
            bitmapImage.BeginInit();
            bitmapImage.UriSource = new Uri(text, UriKind.Absolute);
            bitmapImage.EndInit();
            return bitmapImage;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Brush GetConfigBrush(string image)
        {
            BitmapImage bitmapImage = GetConfigImageSource(image);
            if (bitmapImage == null)
            {
                // Passes the missing-file null through rather than creating a brush with no image.
                return null;
            }
                ImageBrush imageBrush = new ImageBrush();
                imageBrush.ImageSource = bitmapImage;
                return imageBrush;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Windows.Controls.Image GetConfigImage(string imagePath)
        {
            Image image = new Image();
            BitmapImage bitmapSource = GetConfigImageSource(imagePath);
            // When the file is missing, the new Image is still returned, with no Source and no
            // size set.
            if (bitmapSource != null)
            {
                image.Source = bitmapSource;
                // Height and Width take the bitmap's pixel counts. For example, a 200×100 file
                // gives an Image 100 units high and 200 wide, whatever the file's DPI.
                image.Height = bitmapSource.PixelHeight;
                image.Width = bitmapSource.PixelWidth;
            }
            return image;
        }
    }
}
