/*
 * A templated WPF control that takes its default style and template by its own type and exposes
 * its text, brush, cursor, two flags and a ButtonType as dependency properties. After it loads, it
 * finds the template parts named btnShape and btnText and forwards their left-button down and up
 * events as its own LeftDown and LeftUp events, with itself as sender. RaiseLeftDownEvent and
 * RaiseLeftUpEvent raise the same events from code. Neither event is raised until a handler is
 * attached to one of the parts or one of those methods is called.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace FenbeVel
{
    public class CommonButton : Control
    {
        public CommonButton m_SourceButton = null;
        public CommonButton m_AssicateButton = null;

        public event MouseButtonEventHandler LeftDown;
        public event MouseButtonEventHandler LeftUp;

        public CommonButton()
        {
            // Template parts exist only once the template is applied, so they are looked up on
            // Loaded rather than in the constructor.
            this.Loaded += new RoutedEventHandler(CommonButton_Loaded);
        }

        static CommonButton()
        {
            // WPF then looks up the default style keyed by CommonButton, which must supply the
            // template holding btnShape and btnText.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CommonButton), new FrameworkPropertyMetadata(typeof(CommonButton)));
        }

        /// <summary>
        /// Defaults: Text is "Button", IsCanFire and IsWorking are true, ButtonType is Tip; Brush
        /// and ButtonCursor have no default and stay null until set.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(CommonButton), new UIPropertyMetadata("Button"));
        public static readonly DependencyProperty BrushProperty = DependencyProperty.Register("Brush", typeof(Brush), typeof(CommonButton));
        public static readonly DependencyProperty ButtonCursorProperty = DependencyProperty.Register("ButtonCursor", typeof(Cursor), typeof(CommonButton));
        public static readonly DependencyProperty IsCanFireProperty = DependencyProperty.Register("IsCanFire", typeof(bool), typeof(CommonButton), new UIPropertyMetadata(true));
        public static readonly DependencyProperty ButtonTypeProperty = DependencyProperty.Register("ButtonType", typeof(ButtonType), typeof(CommonButton), new FrameworkPropertyMetadata(ButtonType.Tip));
        public static readonly DependencyProperty IsWorkingProperty = DependencyProperty.Register("IsWorking", typeof(bool), typeof(CommonButton), new FrameworkPropertyMetadata(true));

        public void RaiseLeftDownEvent()
        {
            // The handler receives null event args, so LeftDown subscribers must cope with a null
            // MouseButtonEventArgs.
            this.Shape_MouseLeftButtonDown(this, null);
        }
        public void RaiseLeftUpEvent()
        {
            this.Shape_MouseLeftButtonUp(this, null);
        }

        private void CommonButton_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree; removing the
            // handler first keeps the parts from getting duplicate handlers and raising each event
            // twice per click.
            this.Loaded -= new RoutedEventHandler(CommonButton_Loaded);
            ControlTemplate t = this.Template;
            if (t != null)
            {
                // A missing part, or one of the wrong type, is silently skipped, and clicks on it
                // then raise nothing.
                object shape = t.FindName("btnShape", this);
                if (shape is Shape)
                {
                    Shape s = (Shape)shape;
                    s.MouseLeftButtonDown += new MouseButtonEventHandler(Shape_MouseLeftButtonDown);
                    s.MouseLeftButtonUp += new MouseButtonEventHandler(Shape_MouseLeftButtonUp);
                }
                object btnText = t.FindName("btnText", this);
                if (btnText is FrameworkElement)
                {
                    FrameworkElement fe = (FrameworkElement)btnText;
                    fe.MouseLeftButtonDown += new MouseButtonEventHandler(Shape_MouseLeftButtonDown);
                    fe.MouseLeftButtonUp += new MouseButtonEventHandler(Shape_MouseLeftButtonUp);
                }
            }
        }

        void Shape_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Nothing is raised without subscribers; the sender is the control itself, never the
            // inner shape or text element.
            if (this.LeftUp != null)
            {
                this.LeftUp(this, e);
            }
        }

        void Shape_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.LeftDown != null)
            {
                this.LeftDown(this, e);
            }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public Brush Brush
        {
            get { return (Brush)GetValue(BrushProperty); }
            set { SetValue(BrushProperty, value); }
        }

        public Cursor ButtonCursor
        {
            get { return (Cursor)GetValue(ButtonCursorProperty); }
            set { SetValue(ButtonCursorProperty, value); }
        }

        public bool IsCanFire
        {
            get { return (bool)GetValue(IsCanFireProperty); }
            set { SetValue(IsCanFireProperty, value); }
        }

        public ButtonType ButtonType
        {
            get { return (ButtonType)GetValue(ButtonTypeProperty); }
            set { SetValue(ButtonTypeProperty, value); }
        }

        public bool IsWorking
        {
            get { return (bool)GetValue(IsWorkingProperty); }
            set { SetValue(IsWorkingProperty, value); }
        }
    }
}
