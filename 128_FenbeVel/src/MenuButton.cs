/*
 * Extends Button with dependency properties for a menu button's look: a flag for showing the arrow
 * and indent, a checked flag, a top text that defaults to "1x", and images for the enabled and
 * disabled states. Each image can also be given as a URI string. The class only stores these
 * values. The static constructor registers all seven properties before any instance can use them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenbeVel
{
    public class MenuButton : Button
    {
        #region Properties

        /// <summary>
        /// These fields are assigned in the static constructor instead of inline, so each
        /// registration there must stay in place.
        /// </summary>
        public static readonly DependencyProperty IsShowContentProperty;
        public static readonly DependencyProperty TopContentProperty;
        public static readonly DependencyProperty IsCheckedProperty;
        public static readonly DependencyProperty ImageSourceProperty;
        public static readonly DependencyProperty UnableImageSourceProperty;
        public static readonly DependencyProperty ImageSourceUriProperty;
        public static readonly DependencyProperty UnableImageSourceUriProperty;


        /// <summary>
        /// 是否显示箭头并且对按钮显示做相应处理,如缩进，箭头的显示与隐藏
        /// </summary>
        public bool IsShowContent
        {
            get { return (bool)GetValue(IsShowContentProperty); }
            set { SetValue(IsShowContentProperty, value); }
        }

        public string TopContent
        {
            get { return (string)GetValue(TopContentProperty); }
            set { SetValue(TopContentProperty, value); }
        }

        /// <summary>
        /// 是否按下按钮箭头
        /// </summary>
        public bool IsChecked
        {
            // A plain stored flag that defaults to false; nothing here toggles it when the button
            // is clicked.
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }
        /// <summary>
        /// 可用状态图片
        /// </summary>
        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            // A null assigned through this wrapper is ignored, so the previous image stays; XAML
            // bindings and SetValue calls skip the wrapper and can still store null.
            set { if (value != null) SetValue(ImageSourceProperty, value); }
        }
        /// <summary>
        /// 禁用状态图片
        /// </summary>
        public ImageSource UnableImageSource
        {
            get { return (ImageSource)GetValue(UnableImageSourceProperty); }
            // Unlike ImageSource, assigning null here clears the image.
            set { SetValue(UnableImageSourceProperty, value); }
        }
        /// <summary>
        /// Stored separately from ImageSource; nothing here converts the string into an image.
        /// </summary>
        public string ImageSourceUri
        {
            get { return (string)GetValue(ImageSourceUriProperty); }
            set { SetValue(ImageSourceUriProperty, value); }
        }
        public string UnableImageSourceUri
        {
            get { return (string)GetValue(UnableImageSourceUriProperty); }
            set { SetValue(UnableImageSourceUriProperty, value); }
        }

        #endregion Properties

        #region Constructor
        static MenuButton()
        {
            IsShowContentProperty = DependencyProperty.Register("IsShowContent", typeof(bool), typeof(MenuButton), new PropertyMetadata(false));
            ImageSourceProperty = DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(MenuButton), new FrameworkPropertyMetadata(null));
            // The top text defaults to "1x" until it is set.
            TopContentProperty = DependencyProperty.Register("TopContent", typeof(string), typeof(MenuButton), new PropertyMetadata("1x"));
            IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(MenuButton), new PropertyMetadata(false));
            // This metadata sets no flags, so it only gives the default of null.
            UnableImageSourceUriProperty = DependencyProperty.Register("UnableImageSourceUri", typeof(string), typeof(MenuButton), new FrameworkPropertyMetadata(null));
            ImageSourceUriProperty = DependencyProperty.Register("ImageSourceUri", typeof(string), typeof(MenuButton), new FrameworkPropertyMetadata(null));
            UnableImageSourceProperty = DependencyProperty.Register("UnableImageSource", typeof(ImageSource), typeof(MenuButton), new FrameworkPropertyMetadata(null));

        }
        #endregion Constructor
    }
}
