/*
 * A horizontal measuring bar: MinRand and MaxRand label the two ends of the scale, and the bleft
 * element is placed and sized to show the span from Floor to Ceiling mapped onto the control's
 * ActualWidth. Only a change of IsFresh recomputes the bar and its value labels. Floor and Ceiling
 * have no callbacks, and the MaxRand and MinRand callbacks only rewrite their end labels, so
 * callers set those values first and then toggle IsFresh. A span outside the range turns the bar
 * and the middle label red.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PreviewControl
{
    /// <summary>
    /// 水平测量带，该测量尺是用于测量图像中的幅值信号，
    /// 该控件绑定MaxRand和MinRand属性，对控件进行绑值
    /// 当绑定至图像中信号的最小值和最大值时，可在正常根据信号测量幅值
    /// </summary>
    public partial class HorizontalMeasure : UserControl
    {
        // 混淆器生成的初始化辅助方法（原程序集中缺失），这里不做任何事
        internal static void PrepareControl(object d) { }
        SolidColorBrush lightGreen, red, black;
        /// <summary>
        /// Digit count for every ExtFun.Round and ExtFun.ToString call here; being static, it is
        /// shared by all instances.
        /// </summary>
        static int strDigits = 3;
        /// <summary>
        /// Middle-label text used when the span lies outside the range; it is loaded once, per
        /// instance, at construction.
        /// </summary>
        string midStr;
        public HorizontalMeasure()
        {
            red = new SolidColorBrush(Colors.Red);
            black = new SolidColorBrush(Colors.Black);
            PrepareControl(this);
            InitializeComponent();
            // Looked up only after InitializeComponent has loaded the XAML; FindResource throws if
            // the key is not found.
            lightGreen = (SolidColorBrush)FindResource("lightGreen");
            midStr = ObdeVio.MultiLanguage.GetText(427);
        }
        #region 自定义属性接口

        public float MaxRand
        {
            get { return (float)GetValue(MaxRandProperty); }
            set { SetValue(MaxRandProperty, value); }
        }
        public float MinRand
        {
            get { return (float)GetValue(MinRandProperty); }
            set { SetValue(MinRandProperty, value); }
        }
        /// <summary>
        /// 数据单位，mV或uV
        /// </summary>
        public string DataUnit
        {
            get { return (string)GetValue(DataUnitProperty); }
            set { SetValue(DataUnitProperty, value); }
        }

        public string Describe
        {
            get { return (string)GetValue(DescribeProperty); }
            set { SetValue(DescribeProperty, value); }
        }

        /// <summary>
        /// 中间基线
        /// </summary>
        public double Floor
        {
            get { return (double)GetValue(FloorProperty); }
            set { SetValue(FloorProperty, value); }
        }
        /// <summary>
        /// 天花板，显示的图像信号最大值
        /// </summary>
        public double Ceiling
        {
            get { return (double)GetValue(CeilingProperty); }
            set { SetValue(CeilingProperty, value); }
        }
        /// <summary>
        /// 是否是来自信号刷新
        /// </summary>
        public bool IsFresh
        {
            get { return (bool)GetValue(IsFreshProperty); }
            set { SetValue(IsFreshProperty, value); }
        }
        public static readonly DependencyProperty MaxRandProperty =
        DependencyProperty.Register(
                "MaxRand",
                typeof(float),
                typeof(HorizontalMeasure),
                new PropertyMetadata(10f, OnMaxRandChange));

        /// <summary>
        /// Both range defaults are 10, so the two are equal until one is set, and OnIsFreshChange
        /// then returns early because the scale factor is infinite.
        /// </summary>
        public static readonly DependencyProperty MinRandProperty =
        DependencyProperty.Register(
                "MinRand",
                typeof(float),
                typeof(HorizontalMeasure),
                new PropertyMetadata(10f, OnMinRandChange));

        public static readonly DependencyProperty DataUnitProperty =
        DependencyProperty.Register(
                "DataUnit",
                typeof(string),
                typeof(HorizontalMeasure),
                new PropertyMetadata("mV",null));

        public static readonly DependencyProperty DescribeProperty =
        DependencyProperty.Register(
                "Describe",
                typeof(string),
                typeof(HorizontalMeasure),
                new PropertyMetadata("",OnDescribeChange));

        /// <summary>
        /// No change callback: a new Floor, like a new Ceiling, is drawn only on the next IsFresh
        /// change.
        /// </summary>
        public static readonly DependencyProperty FloorProperty =
        DependencyProperty.Register(
                "Floor",
                typeof(double),
                typeof(HorizontalMeasure),
                new PropertyMetadata(1d));

        public static readonly DependencyProperty CeilingProperty =
        DependencyProperty.Register(
                "Ceiling",
                typeof(double),
                typeof(HorizontalMeasure),
                new PropertyMetadata(1d, null));

        /// <summary>
        /// WPF raises the callback only when the value actually differs, so assigning the same
        /// IsFresh twice does not redraw.
        /// </summary>
        public static readonly DependencyProperty IsFreshProperty =
        DependencyProperty.Register(
                "IsFresh",
                typeof(bool),
                typeof(HorizontalMeasure),
                new PropertyMetadata(true, OnIsFreshChange));
        private static void OnIsFreshChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HorizontalMeasure hm = (HorizontalMeasure)d;
            bool IsFresh = (bool)e.NewValue;
            double w = hm.ActualWidth, high;
            // Pixels per data unit: with width 200, MinRand -10 and MaxRand 10, high is 200/20 =
            // 10.
            high = w / (hm.MaxRand - hm.MinRand);
            double left, top;
            // left holds the bar's width and top its horizontal offset; with Floor 0 and Ceiling 5
            // this gives left 50 and top (0+10)*10 = 100.
            left = Math.Abs(hm.Ceiling - hm.Floor) * high;
            left = ObdeVio.ExtFun.Round(left, strDigits);
            top = (hm.Floor - hm.MinRand) * high;
            // Equal MaxRand and MinRand on a nonzero width make high infinite; the bar and labels
            // are then left unchanged.
            if (double.IsInfinity(left) || double.IsInfinity(top))
                return;
            // Keeps the bar's right edge inside the control: with Floor 5 and Ceiling 12, top is
            // 150 and left is 70, so left becomes 200-150-2 = 48.
            if (top + left > w)
            {
                left = w - top;
                if (left <= 0)
                    left = 1;
                else if (left > w)
                    left = w - 2;
                else
                    left -= 2;
            }
            // The offset is clamped to [0, w] after the width trim, so a negative top is corrected
            // only here.
            if (top < 0)
                top = 0;
            else if (top > w)
                top = w;
            // A minimum width of 1 keeps the bar visible even for a zero span.
            if (left < 1)
                left = 1;
            hm.bleft.SetValue(Canvas.LeftProperty, top);
            hm.bleft.Width = left;
            // Ceiling above MaxRand or Floor below MinRand marks the reading as out of range; the
            // value labels are cleared and the normal colors and text below are skipped.
            if (hm.Ceiling > hm.MaxRand || hm.Floor < hm.MinRand)
            {
                hm.tbmidd.Text = hm.midStr;
                hm.tbMinValue.Text = null;
                hm.tbMaxValue.Text = null;
                hm.tbmidd.Foreground = hm.red;
                hm.bleft.Background = hm.red;
                return;
            }
            hm.tbmidd.Foreground = hm.black;
            hm.bleft.Background = hm.lightGreen;
            hm.tbmidd.Text = "/";
            // tbMinValue shows Floor and tbMaxValue shows Ceiling followed by the unit, for
            // example 0.000 and 5.000 mV if ExtFun formats 3 as decimal places.
            hm.tbMinValue.Text = ObdeVio.ExtFun.ToString(hm.Floor, strDigits, "f");
            hm.tbMaxValue.Text = string.Format("{0} {1}", ObdeVio.ExtFun.ToString(hm.Ceiling, strDigits, "f"), hm.DataUnit);
        }

        private static void OnMaxRandChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HorizontalMeasure hm = (HorizontalMeasure)d;
            float maxValue = (float)e.NewValue;
            // Only the right-end label is refreshed; the bar keeps its old geometry until IsFresh
            // changes.
            hm.tbRight.Text = ObdeVio.ExtFun.ToString(hm.MaxRand, strDigits, "f");
        }

        private static void OnMinRandChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HorizontalMeasure hm = (HorizontalMeasure)d;
            float minValue = (float)e.NewValue;
            // Only the left-end label is refreshed; the bar keeps its old geometry until IsFresh
            // changes.
            hm.tbLeft.Text = ObdeVio.ExtFun.ToString(hm.MinRand, strDigits, "f");
        }

        private static void OnDescribeChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HorizontalMeasure hm = (HorizontalMeasure)d;
            // Convert.ToString turns a null Describe into an empty string.
            hm.tbDescribe.Text = Convert.ToString(e.NewValue);
        }
        #endregion
    }
}
