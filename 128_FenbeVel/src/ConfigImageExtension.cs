/*
 * Provides an image resource to XAML from two integer settings: one picks an ImageName key and the
 * other a NeedType kind. ImageNameDefine turns the key into a file name, and the kind chooses
 * whether the result is an Image control, a BitmapImage or an ImageBrush. Any failure produces
 * null.
 */
using System;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenbeVel
{
    public class ConfigImageExtension : MarkupExtension
    {
        /// <summary>
        /// Integer value of an ImageName member, as set from XAML.
        /// </summary>
        public int m_ImageName { get; set; }
        public int m_NeedType { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            object o = null;
            ImageName img;
            NeedType qNeedType;
            string strImage;
            int intImage = m_ImageName;
            // Enum.TryParse accepts any numeric string, so an undefined number such as 99 still
            // parses and then maps to an empty file name.
            if (!Enum.TryParse<ImageName>(intImage.ToString(), out img))
            {
                return o;
            }
            int Type = m_NeedType;
            if (!Enum.TryParse<NeedType>(Type.ToString(), out qNeedType))
            {
                return o;
            }
            strImage = ImageNameDefine.GetImageName(img);
            try
            {
                NeedType needType = qNeedType;
                // A NeedType value outside these three cases leaves o null.
                switch (needType)
                {
                    case NeedType.Image:
                        o = ImageNameDefine.GetConfigImage(strImage);
                        break;
                    case NeedType.ImageSource:
                        o = ImageNameDefine.GetConfigImageSource(strImage);
                        break;
                    case NeedType.Brush:
                        o = ImageNameDefine.GetConfigBrush(strImage);
                        break;
                }
            }
            catch
            {
            }
            // Exceptions from loading are swallowed in the catch above, so the caller gets null.
            return o;
        }
    }
}
