/*
 * WPF control that draws up to three rotated lines, each driven by an angle dependency property,
 * with its own markup bound to itself. Setting Angle0, Angle1 or Angle2 shows the matching line
 * and grid and rotates them by the negated angle through the matching rtValue transform. The
 * Weight properties have no change callback and only reject values that are not non-negative
 * doubles. Setting Color turns a style into a brush for the text and the ellipse inside
 * canvasPanel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ObdeVio;
using Display;

namespace Algorithm
{
    /// <summary>
    /// CutLine 的交互逻辑
    /// </summary>
    public partial class GeometryCutline : UserControl
    {
		public GeometryCutline()
        {
            InitializeComponent();
			// Using the control as its own DataContext lets its markup bind straight to these
			// properties, and it replaces any DataContext inherited from a parent.
			this.DataContext = this;
        }

		public  double Angle0
		{
			get { return (double)GetValue(Angle0Property); }
			set { SetValue(Angle0Property, value); }
		}
		
		public double Weight0
		{
			get { return (double)GetValue(Weight0Property); }
			set { SetValue(Weight0Property, value); }
		}
		
		public double Angle1
		{
			get { return (double)GetValue(Angle1Property); }
			set { SetValue(Angle1Property, value); }
		}
		
		public double Weight1
		{
			get { return (double)GetValue(Weight1Property); }
			set { SetValue(Weight1Property, value); }
		}
		
		public double Angle2
		{
			get { return (double)GetValue(Angle2Property); }
			set { SetValue(Angle2Property, value); }
		}
		
		public double Weight2
		{
			get { return (double)GetValue(Weight2Property); }
			set { SetValue(Weight2Property, value); }
		}

        /// <summary>
        /// Write-only: there is no getter, so the current style can be read only through
        /// GetValue(ColorProperty).
        /// </summary>
        public StyleParamter Color
        {
            set { SetValue(ColorProperty, value); }
        }

		/// <summary> 角度绑定</summary>
		public static readonly DependencyProperty Angle0Property = 
			DependencyProperty.Register("Angle0", typeof(double), typeof(GeometryCutline), 
			new PropertyMetadata((double)360, new PropertyChangedCallback(Angle0PropertyChanged)));
		
		/// <summary> 权重绑定</summary>
		public static readonly DependencyProperty Weight0Property = 
			DependencyProperty.Register("Weight0", typeof(double), typeof(GeometryCutline), 
            new PropertyMetadata((double)0, null),new ValidateValueCallback(IsValidity));
		
		/// <summary> 角度绑定</summary>
		public static readonly DependencyProperty Angle1Property = 
			DependencyProperty.Register("Angle1", typeof(double), typeof(GeometryCutline), 
			new PropertyMetadata((double)0, new PropertyChangedCallback(Angle1PropertyChanged)));
		
		/// <summary> 权重绑定</summary>
		public static readonly DependencyProperty Weight1Property = 
			DependencyProperty.Register("Weight1", typeof(double), typeof(GeometryCutline), 
			new PropertyMetadata((double)0, null),new ValidateValueCallback(IsValidity));
		
		/// <summary> 角度绑定</summary>
		public static readonly DependencyProperty Angle2Property = 
			DependencyProperty.Register("Angle2", typeof(double), typeof(GeometryCutline), 
            new PropertyMetadata((double)0, new PropertyChangedCallback(Angle2PropertyChanged)));
		
		/// <summary> 权重绑定</summary>
		public static readonly DependencyProperty Weight2Property = 
			DependencyProperty.Register("Weight2", typeof(double), typeof(GeometryCutline), 
            new PropertyMetadata((double)0, null), new ValidateValueCallback(IsValidity));

        /// <summary> 线颜色绑定</summary>
        public static readonly DependencyProperty ColorProperty =
            DependencyProperty.Register("Color", typeof(StyleParamter), typeof(GeometryCutline),
            new PropertyMetadata(null, new PropertyChangedCallback(ColorChanged)));


        #region 依赖属性更改时调用

        /// <summary>
        /// Property-changed callbacks run only when a value actually changes. Because Angle1 and
        /// Angle2 default to 0 and Angle0 to 360, each line keeps its initial visibility until it
        /// is given a different angle.
        /// </summary>
        protected static void Angle0PropertyChanged(System.Windows.DependencyObject obj, System.Windows.DependencyPropertyChangedEventArgs args)
        {
            var cutline = obj as GeometryCutline;
            cutline.line0.Visibility = Visibility.Visible;
            // 如果更改值与当前不同
            if (!args.NewValue.Equals(args.OldValue)){
                // 赋值
                cutline.line0.Visibility = cutline.grid0.Visibility = Visibility.Visible;
                var value = (double)args.NewValue;
                // The angle is negated: Angle0 = 90 gives rtValue0.Angle = -90, a counterclockwise
                // turn, since positive WPF angles turn clockwise.
                cutline.rtValue0.Angle = -value;
            }
        }
        
        protected static void Angle1PropertyChanged(System.Windows.DependencyObject obj, System.Windows.DependencyPropertyChangedEventArgs args)
        {
            var cutline = obj as GeometryCutline;
            cutline.line1.Visibility = Visibility.Visible;
            // 如果更改值与当前不同
            if (!args.NewValue.Equals(args.OldValue))
            {
                // 赋值
                cutline.line1.Visibility = cutline.grid1.Visibility = Visibility.Visible;
                var value = (double)args.NewValue;
                // Second line and grid, handled the same way as Angle0.
                cutline.rtValue1.Angle = -value;
            }
        }
        
        protected static void Angle2PropertyChanged(System.Windows.DependencyObject obj, System.Windows.DependencyPropertyChangedEventArgs args)
        {
            var cutline = obj as GeometryCutline;
            cutline.line2.Visibility = Visibility.Visible;
            // 如果更改值与当前不同
            if (!args.NewValue.Equals(args.OldValue))
            {
                // 赋值
                cutline.line2.Visibility = cutline.grid2.Visibility = Visibility.Visible;
                var value = (double)args.NewValue;
                // Third line and grid, handled the same way as Angle0.
                cutline.rtValue2.Angle = -value;
            }
        }

        protected static bool IsValidity(object value) 
		{
			// This is the validate callback for all three weights, and a failing value makes
			// SetValue throw ArgumentException. For example, Weight0 = -1 or NaN is rejected,
			// while 0 passes.
			return value is double && (double)value >= 0;
		}

        protected static void ColorChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var cutline = obj as GeometryCutline;

            // 如果更改值与当前不同
            if (!object.Equals(args.NewValue, args.OldValue))
            {
                // 赋值
                var style = args.NewValue as StyleParamter;
                if (style != null && cutline != null)
                {
                    // The brush from the style's ClrTitle is set as the inheritable
                    // TextBlock.Foreground on canvasPanel, so text inside picks it up. The same
                    // brush becomes the stroke of the ellipse found by name in canvasPanel's
                    // scope.
                    var brush = FenbeVel.ElriTix.GetColorBrush(style.ClrTitle);
                    cutline.canvasPanel.SetValue(TextBlock.ForegroundProperty, brush);

                    // 修改椭圆的颜色
                    (cutline.canvasPanel.FindName("ellipseControl") as Ellipse).Stroke = brush;
                }
            }
        }
#endregion
    }
}
