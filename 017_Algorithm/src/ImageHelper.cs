/*
 * Passes a file name to DHNode.LoadConfigBitmapByLanguageType and returns that bitmap unchanged,
 * adding no caching or checks.
 */
using System.Windows;
using Common;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
namespace Algorithm
{
    class ImageHelper
    {
        public static BitmapImage GetImage(string fileName)
        {
            BitmapImage bitmapImage = DHNode.LoadConfigBitmapByLanguageType(fileName);


            return bitmapImage;
        }
    }
}
