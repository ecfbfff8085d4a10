/*
 * Provides a horizontal volume slider. A knob ellipse sits on a fixed row at y=8, and its x,
 * clamped to 0..65, maps linearly onto the Volumn dependency property in 0..1. A click anywhere on
 * root jumps the knob there. Dragging with the left button moves it only while the pointer is
 * within the knob's bounds. Setting Volumn from code moves the knob through VolumnChanged, while
 * values outside 0..1 leave it where it is. Dispose unhooks the mouse handlers.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace ViewControl
{
    /// <summary>
    /// Interaction logic for DHVolumn.xaml
    /// </summary>
    public partial class DHVolumn : UserControl, IDisposable
    {
        public DHVolumn()
        {
            this.InitializeComponent();
            this.Init();
        }
        public void Dispose()
        {
            RemoveEvent();
        }

        private void Init()
        {
            // Removing before adding keeps each handler attached once. The starting volume comes
            // from the knob's XAML position, so a centre X of 32.5 gives 0.5.
            this.RemoveEvent();
            this.AddEvent();
            SetVolumn(this.GetVolumn(this.ellipse1.Center.X));
        }

        private void AddEvent()
        {
            this.root.MouseDown += new MouseButtonEventHandler(root_MouseDown);
            this.root.MouseMove += new MouseEventHandler(root_MouseMove);
        }

        private void RemoveEvent()
        {
            this.root.MouseDown -= new MouseButtonEventHandler(root_MouseDown);
            this.root.MouseMove -= new MouseEventHandler(root_MouseMove);
        }

        private void root_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The click is clamped before use, so x=80 puts the knob at 65 and sets volume 1.0,
            // and x=-5 sets 0.
            Point point = e.GetPosition(this.root);
            double pos_X = this.GetX(point.X);
            this.SetEllipseCenter(new Point(pos_X, DHVolumn.m_VolumnBtnY));
            this.SetVolumn(this.GetVolumn(pos_X));
        }

        private void root_MouseMove(object sender, MouseEventArgs e)
        {
            // Dragging needs the pointer over the knob, so if it moves outside the knob's box
            // between events, the knob stops following until the pointer is over it again.
            if (!this.IsRightPosition(e))
            {
                return;
            }
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            Point point = e.GetPosition(this.root);
            double pos_X = this.GetX(point.X);

            this.SetEllipseCenter(new Point(pos_X, DHVolumn.m_VolumnBtnY));

            this.SetVolumn(this.GetVolumn(pos_X));
        }
        #region setVolumn

        private void SetEllipseCenter(Point point)
        {
            this.ellipse1.Center = point;
        }

        private void SetVolumn(double volumn)
        {
            // Setting the property runs VolumnChanged, which recomputes the same centre, because
            // GetXPosition is the inverse of GetVolumn.
            this.Volumn = volumn;
        }
        #endregion

        #region GetVolumn
        private double GetVolumn(double x)
        {
            // Linear map from the clamped x, so x=13 gives 13/65 = 0.2.
            return x / DHVolumn.m_VolumnBtnMaxX;
        }

        private double GetXPosition(double volumn)
        {
            return volumn * DHVolumn.m_VolumnBtnMaxX;
        }

        private double GetX(double _X)
        {
            // Clamps into 0..m_VolumnBtnMaxX, so the result always maps to a volume between 0 and
            // 1.
            double pos_X = _X;
            if (pos_X > DHVolumn.m_VolumnBtnMaxX)
            {
                pos_X = DHVolumn.m_VolumnBtnMaxX;
            }
            else if (pos_X < 0)
            {
                pos_X = 0;
            }
            return pos_X;
        }
        #endregion
        
        /// <summary>
        /// 判断鼠标在圆中心   当鼠标的坐标在圆的中心时才可以拖动圆!M标
        /// </summary>
        private bool IsRightPosition(MouseEventArgs e)
        {
            bool flag = false;

            Point p1 = this.ellipse1.Center;
            Point p2 = e.GetPosition(this.root);
            // This is a box test, not a circle test: a point RadiusX across and RadiusY down from
            // the centre still counts.
            if (Math.Abs(p1.X - p2.X) <= this.ellipse1.RadiusX && Math.Abs(p1.Y - p2.Y) <= this.ellipse1.RadiusY)
            {
                flag = true;
            }
            return flag;
        }
        public double Volumn
        {
            get
            {
                return (double)this.GetValue(VolumnProperty);
            }
            set
            {
                this.SetValue(VolumnProperty, value);
            }
        }

        private static void VolumnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            //   DHVolumn就是这个自定义!O件
            DHVolumn ctrl = d as DHVolumn;
            if (ctrl == null)
            {
                return;
            }

            double volumn = ctrl.Volumn;
            // Out-of-range values stay in the property but do not move the knob.
            if (volumn < 0 || volumn > 1)
            {
                return;
            }
            
            Point point = new Point(ctrl.GetXPosition(volumn), DHVolumn.m_VolumnBtnY);
            ctrl.SetEllipseCenter(point);
        }

        /// <summary>
        /// The 0.0 default does not invoke VolumnChanged, and Init sets the value from the knob's
        /// position.
        /// </summary>
        public static readonly DependencyProperty VolumnProperty = DependencyProperty.Register("Volumn", typeof(double), typeof(DHVolumn),
            new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(VolumnChanged)));

        /// <summary>
        /// Fixed knob centre Y used for every placement.
        /// </summary>
        private const double m_VolumnBtnY = 8;
        public const double m_VolumnBtnMaxX = 65;
        public const double m_DHVolumnWidth = 72;
        public const double m_DHVolumnHeight = 15;

    }
}
