/*
 * A WPF user control that shows a clickable ellipse with a label and can flash an alarm animation.
 * Three dependency properties push their new values straight into the named ellipse and label
 * parts. IsAlarm starts or stops a storyboard that the constructor looks up from the control's
 * resources. Clicking the ellipse with the left button raises an event carrying the control
 * itself, so one handler can serve many buttons.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ViewControl
{
    /// <summary>
    /// SwitchButton.xaml 的交互逻辑
    /// </summary>
    public partial class SwitchButton : UserControl
    {
        public static readonly DependencyProperty EllipseBrushProperty=
            DependencyProperty.Register("EllipseBrush",typeof(Brush),typeof(SwitchButton), new FrameworkPropertyMetadata(EllipseBrushChanged));

        public static readonly DependencyProperty TextProperty=
            DependencyProperty.Register("Text", typeof(string), typeof(SwitchButton), new FrameworkPropertyMetadata(TextChanged));

        public static readonly DependencyProperty TextBrushProperty=
            DependencyProperty.Register("TextBrush", typeof(Brush), typeof(SwitchButton), new FrameworkPropertyMetadata(TextBrushChanged));

        /// <summary>
        /// Defaults to false, so the change callback, and with it the storyboard, only runs once
        /// the value first becomes true.
        /// </summary>
        public static readonly DependencyProperty IsAlarmProperty=
            DependencyProperty.Register("IsAlarm",typeof(bool),typeof(SwitchButton),new FrameworkPropertyMetadata(false,IsAlarmChanged));

        Storyboard m_WarningStoryboard;

        public SwitchButton()
        {
            InitializeComponent();

            // The storyboard is fetched after InitializeComponent so the resources and the named
            // ellipse exist; setting its Target to m_Ellipse lets its animations act on the
            // ellipse without naming a target themselves.
            m_WarningStoryboard = TryFindResource("warning") as Storyboard;
            m_WarningStoryboard.SetValue(Storyboard.TargetProperty, m_Ellipse);
        }

        public Brush EllipseBrush
        {
            get { return (Brush)GetValue(EllipseBrushProperty); }
            set
            {
                SetValue(EllipseBrushProperty, value);
            }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        public Brush TextBrush
        {
            get { return (Brush)GetValue(TextBrushProperty); }
            set
            {
                SetValue(TextBrushProperty, value);
            }
        }

        public bool IsAlarm
        {
            get { return (bool)GetValue(IsAlarmProperty); }
            set
            {
                SetValue(IsAlarmProperty, value);
            }
        }

        /// <summary>
        /// Each change callback ignores null, so clearing a property leaves the last brush or text
        /// on screen.
        /// </summary>
        private static void EllipseBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                return;
            }

            SwitchButton sudok = d as SwitchButton;
            sudok.m_Ellipse.Fill = e.NewValue as Brush;
        }

        private static void TextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                return;
            }

            SwitchButton sudok = d as SwitchButton;
            sudok.m_Label.Content = e.NewValue.ToString();
        }

        private static void TextBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                return;
            }

            SwitchButton sudok = d as SwitchButton;
            // TextBrush colours the label's background, not its text.
            sudok.m_Label.Background = e.NewValue as Brush;
        }

        /// <summary>
        /// True begins the warning storyboard and false stops it, which drops the animated values
        /// back to their base ones.
        /// </summary>
        private static void IsAlarmChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                return;
            }

            bool b = (bool)e.NewValue;
            SwitchButton sudok = d as SwitchButton;
            if (b)
            {
                sudok.m_WarningStoryboard.Begin();
            }
            else
            {
                sudok.m_WarningStoryboard.Stop();
            }
        }

        //鼠标点击事件
        public event Action<SwitchButton> EllipseMouseLeftButtonDown;
        /// <summary>
        /// Raises EllipseMouseLeftButtonDown with this control as argument; nothing happens when no
        /// handler is attached.
        /// </summary>
        private void Ellipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            
            if (EllipseMouseLeftButtonDown != null)
            {
                EllipseMouseLeftButtonDown(this);
            }
        }
    }
}
