/*
 * A templated WPF control that stores a selected flag, a margin, two image sources and content as
 * dependency properties for its style to bind to. The static constructor registers each property
 * with its default and points the default style key at this type. The code holds no behavior of
 * its own, so how these values appear depends entirely on that style's template.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;


namespace FenbeVel
{
    public class DHImageButton : Control
    {
        #region Public Fields

        public static readonly System.Windows.DependencyProperty DHMarginProperty;
        public static readonly System.Windows.DependencyProperty IsSelectedProperty;
        public static readonly System.Windows.DependencyProperty ImageSourceProperty;
        public static readonly System.Windows.DependencyProperty UnableImageSourceProperty;
        public static readonly System.Windows.DependencyProperty ContentProperty;
        #endregion Public Fields

        #region Public Properties

        /// <summary>
        /// Defaults to false; any visual change on selection comes only from triggers in the
        /// template.
        /// </summary>
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }

            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// Defaults to zero on every side and is separate from FrameworkElement.Margin, so it moves
        /// nothing unless the template binds it.
        /// </summary>
        public Thickness DHMargin
        {
            get { return (Thickness)GetValue(DHMarginProperty); }
            set { SetValue(DHMarginProperty, value); }
        }

        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        public ImageSource UnableImageSource
        {
            get { return (ImageSource)GetValue(UnableImageSourceProperty); }
            set { SetValue(UnableImageSourceProperty, value); }
        }
        /// <summary>
        /// Control itself has no Content property, so this one, typed object with a null default,
        /// supplies it.
        /// </summary>
        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }
        #endregion Public Properties
        
        #region Construcotr

        public DHImageButton() { }

        /// <summary>
        /// Runs once before first use of the type, so every property field is registered before any
        /// instance reads it.
        /// </summary>
        static DHImageButton()
        {
            DHMarginProperty = DependencyProperty.Register("DHMargin", typeof(Thickness), typeof(DHImageButton), new FrameworkPropertyMetadata(new Thickness(0, 0, 0, 0)));
            IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(DHImageButton), new FrameworkPropertyMetadata(false));
            // Without this override the control would keep Control's style key and find no theme
            // style or template of its own.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DHImageButton), new FrameworkPropertyMetadata(typeof(DHImageButton)));
            ImageSourceProperty = DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(DHImageButton), new FrameworkPropertyMetadata(null));
            UnableImageSourceProperty = DependencyProperty.Register("UnableImageSource", typeof(ImageSource), typeof(DHImageButton), new FrameworkPropertyMetadata(null));
            ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(DHImageButton), new FrameworkPropertyMetadata(null));
        }
        #endregion Constructor
    }
}
