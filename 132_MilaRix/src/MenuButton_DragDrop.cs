/*
 * Defines a WPF Control for a menu button whose text, checked state and images are dependency
 * properties, so a style or template can bind to them. Text properties default to "1x", booleans
 * to false, and image and URI properties to null. Two plain string fields hold an id and a type
 * alongside them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MilaRix
{
    public class MenuButton_DragDrop : Control
    {
        /// <summary>
        /// Wrapper over IsShowContentProperty, which defaults to false.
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
        /// Control has no Content property of its own, so this registers a new string-typed one
        /// rather than reusing a content model.
        /// </summary>
        public string Content
        {
            get { return (string)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        /// <summary>
        /// The setter ignores null, so code using this property can replace an image but not clear
        /// it. Bindings, styles and ClearValue act on the dependency property directly and are not
        /// filtered.
        /// </summary>
        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set
            {
                if (value != null)
                {
                    SetValue(ImageSourceProperty, value);
                }
            }
        }

        public ImageSource UnableImageSource
        {
            get { return (ImageSource)GetValue(UnableImageSourceProperty); }
            set { SetValue(UnableImageSourceProperty, value); }
        }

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

        /// <summary>
        /// Plain fields, not dependency properties, so they cannot be bound, styled or animated.
        /// </summary>
        public string MenuButtonId;
        public string MenuButtonType;

        public static readonly DependencyProperty IsShowContentProperty =
            DependencyProperty.Register("IsShowContent", typeof(bool), typeof(MenuButton_DragDrop), new PropertyMetadata(false));

        /// <summary>
        /// Both text properties start as "1x" until something sets them.
        /// </summary>
        public static readonly DependencyProperty TopContentProperty =
            DependencyProperty.Register("TopContent", typeof(string), typeof(MenuButton_DragDrop), new PropertyMetadata("1x"));
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(string), typeof(MenuButton_DragDrop), new PropertyMetadata("1x"));

        public static readonly DependencyProperty IsCheckedProperty =
          DependencyProperty.Register("IsChecked", typeof(bool), typeof(MenuButton_DragDrop), new PropertyMetadata(false));

        /// <summary>
        /// FrameworkPropertyMetadata with only a null default, so layout and rendering are not
        /// flagged to update when the image changes.
        /// </summary>
        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(MenuButton_DragDrop), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty UnableImageSourceProperty =
           DependencyProperty.Register("UnableImageSource", typeof(ImageSource), typeof(MenuButton_DragDrop), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty ImageSourceUriProperty =
            DependencyProperty.Register("ImageSourceUri", typeof(string), typeof(MenuButton_DragDrop), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty UnableImageSourceUriProperty =
            DependencyProperty.Register("UnableImageSourceUri", typeof(string), typeof(MenuButton_DragDrop), new FrameworkPropertyMetadata(null));
    }
}
