using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenbeVel
{
    public class Rainbow : System.Windows.Controls.Control
    {
        private static Color[] _Rainbow;
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(Rainbow), new PropertyMetadata("Rainbow"));
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(Rainbow), new PropertyMetadata(Orientation.Horizontal,OrientationChanged));
        public static readonly DependencyProperty ColorCollectionProperty= DependencyProperty. Register("ColorCollection", typeof(Color[]), typeof(Rainbow), new PropertyMetadata(ColorCollectionChanged));
        internal static readonly DependencyProperty LineBrushProperty = DependencyProperty.Register("LineBrush", typeof(Brush), typeof(Rainbow));
        public static readonly DependencyProperty MaxProperty= DependencyProperty.Register("Max", typeof(double), typeof(Rainbow), new PropertyMetadata(10d));
        internal static readonly DependencyProperty ThreeQuarterProperty = DependencyProperty.Register("ThreeQuarter", typeof(double), typeof(Rainbow), new PropertyMetadata(7.5d));
        internal static readonly DependencyProperty MidProperty = DependencyProperty.Register("Mid", typeof(double), typeof(Rainbow), new PropertyMetadata(5d));
        internal static readonly DependencyProperty QuarterProperty = DependencyProperty.Register("Quarter", typeof(double), typeof(Rainbow), new PropertyMetadata(2.5d));
        public static readonly DependencyProperty MinProperty = DependencyProperty.Register("Min", typeof(double), typeof(Rainbow), new PropertyMetadata(0d));

        private LinearGradientBrush brush;
        private GradientStopCollection _gradientStop;

        static Rainbow()
        {
            _Rainbow = new Color[5];
            _Rainbow[0] = Colors.Blue;
            _Rainbow[1] = Colors.Cyan;
            _Rainbow[2] = Colors.Lime;
            _Rainbow[3] = Colors.Yellow;
            _Rainbow[4] = Colors.Red;
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Rainbow), new FrameworkPropertyMetadata(typeof(Rainbow)));
        }
        public Rainbow()
        {
            _gradientStop = new GradientStopCollection();
            brush=new LinearGradientBrush();
            ColorCollection = _Rainbow;
            brush.EndPoint = new Point(1, 0.5);
            brush.StartPoint = new Point(0, 0.5);
            brush.GradientStops = _gradientStop;
            LineBrush = brush;
        }

        #region Public Properties

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }
        public Color[] ColorCollection
        {
            get { return (Color[])GetValue(ColorCollectionProperty); }
            set { SetValue(ColorCollectionProperty, value); }
        }
        internal Brush LineBrush
        {
            get { return (Brush)GetValue(LineBrushProperty); }
            set { SetValue(LineBrushProperty, value); }
        }
        public double Max
        {
            get { return (double)GetValue(MaxProperty); }
            set { SetValue(MaxProperty, value); }
        }
        public double ThreeQuarter
        {
            get { return (double)GetValue(ThreeQuarterProperty); }
            set { SetValue(ThreeQuarterProperty, value); }
        }
        public double Mid
        {
            get { return (double)GetValue(MidProperty); }
            set { SetValue(MidProperty, value); }
        }
        public double Quarter
        {
            get { return (double)GetValue(QuarterProperty); }
            set { SetValue(QuarterProperty, value); }
        }
        public double Min
        {
            get { return (double)GetValue(MinProperty); }
            set { SetValue(MinProperty, value); }
        }
        #endregion

        protected static void ColorCollectionChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            Rainbow obj_Rainbow = obj as Rainbow;
            Color[] colorArray = e.NewValue as Color[];

            if (colorArray == null || colorArray.Length < 2)
            {
                obj_Rainbow.ColorCollection = _Rainbow;
            }
            else
            {
                obj_Rainbow._gradientStop.Clear();

                int iLength = colorArray.Length;
                for (int i = 0; i < iLength; i++)
                {
                    obj_Rainbow._gradientStop.Add(new GradientStop(colorArray[i], (double)i / (double)(iLength - 1)));
                }
            }
        }

        protected static void OrientationChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            Rainbow obj_Rainbow = obj as Rainbow;

            Orientation or_Orientation = (Orientation)e.NewValue;

            if (or_Orientation == Orientation.Vertical)
            {
                obj_Rainbow.brush.StartPoint = new Point(0.5, 1);
                obj_Rainbow.brush.EndPoint = new Point(0.5, 0);
            }
            else
            {
                obj_Rainbow.brush.EndPoint = new Point(1, 0.5);
                obj_Rainbow.brush.StartPoint = new Point(0, 0.5);
            }
        }
    }
}
