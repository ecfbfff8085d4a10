using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ViewControl.Views
{
	public class GeometryCutline : UserControl, IComponentConnector
	{
		public static readonly DependencyProperty Angle0Property;

		public static readonly DependencyProperty Weight0Property;

		public static readonly DependencyProperty Angle1Property;

		public static readonly DependencyProperty Weight1Property;

		public static readonly DependencyProperty Angle2Property;

		public static readonly DependencyProperty Weight2Property;

		public static readonly DependencyProperty ColorProperty;

		internal Canvas canvasPanel;

		internal Ellipse ellipseControl;

		internal Line line0;

		internal RotateTransform rtAngle0;

		internal Grid grid0;

		internal RotateTransform rtValue0;

		internal Line line1;

		internal RotateTransform rtAngle1;

		internal Grid grid1;

		internal RotateTransform rtValue1;

		internal Line line2;

		internal RotateTransform rtAngle2;

		internal Grid grid2;

		internal RotateTransform rtValue2;

		internal Grid grid3;

		private bool _contentLoaded;

		public GeometryCutline()
		{
			InitializeComponent();
			base.DataContext = this;
		}

		public double Angle0
		{
			get
			{
				return (double)GetValue(Angle0Property);
			}
			set
			{
				SetValue(Angle0Property, value);
			}
		}

		public double Weight0
		{
			get
			{
				return (double)GetValue(Weight0Property);
			}
			set
			{
				SetValue(Weight0Property, value);
			}
		}

		public double Angle1
		{
			get
			{
				return (double)GetValue(Angle1Property);
			}
			set
			{
				SetValue(Angle1Property, value);
			}
		}

		public double Weight1
		{
			get
			{
				return (double)GetValue(Weight1Property);
			}
			set
			{
				SetValue(Weight1Property, value);
			}
		}

		public double Angle2
		{
			get
			{
				return (double)GetValue(Angle2Property);
			}
			set
			{
				SetValue(Angle2Property, value);
			}
		}

		public double Weight2
		{
			get
			{
				return (double)GetValue(Weight2Property);
			}
			set
			{
				SetValue(Weight2Property, value);
			}
		}

		public Display.StyleParamter Color
		{
			set
			{
				SetValue(ColorProperty, value);
			}
		}

		protected static void Angle0PropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			GeometryCutline geometryCutline = obj as GeometryCutline;
			geometryCutline.line0.Visibility = Visibility.Visible;
			if (!args.NewValue.Equals(args.OldValue))
			{
				geometryCutline.grid0.Visibility = Visibility.Visible;
				geometryCutline.line0.Visibility = Visibility.Visible;
				geometryCutline.rtValue0.Angle = -(double)args.NewValue;
			}
		}

		protected static void Angle1PropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			GeometryCutline geometryCutline = obj as GeometryCutline;
			geometryCutline.line1.Visibility = Visibility.Visible;
			if (!args.NewValue.Equals(args.OldValue))
			{
				geometryCutline.grid1.Visibility = Visibility.Visible;
				geometryCutline.line1.Visibility = Visibility.Visible;
				geometryCutline.rtValue1.Angle = -(double)args.NewValue;
			}
		}

		protected static void Angle2PropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			GeometryCutline geometryCutline = obj as GeometryCutline;
			geometryCutline.line2.Visibility = Visibility.Visible;
			if (!args.NewValue.Equals(args.OldValue))
			{
				geometryCutline.grid2.Visibility = Visibility.Visible;
				geometryCutline.line2.Visibility = Visibility.Visible;
				geometryCutline.rtValue2.Angle = -(double)args.NewValue;
			}
		}

		protected static bool IsValidity(object value)
		{
			return value is double && (double)value >= 0.0;
		}

		protected static void ColorChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			if (!args.NewValue.Equals(args.OldValue) && obj != null)
			{
				GeometryCutline geometryCutline = (GeometryCutline)obj;
				Display.StyleParamter styleParamter = args.NewValue as Display.StyleParamter;
				if (styleParamter != null)
				{
					System.Windows.Media.SolidColorBrush colorBrush = FenbeVel.ElriTix.GetColorBrush(styleParamter.ClrTitle);
					geometryCutline.canvasPanel.SetValue(TextBlock.ForegroundProperty, colorBrush);
					((Ellipse)geometryCutline.canvasPanel.FindName("ellipseControl")).Stroke = colorBrush;
				}
			}
		}

		static GeometryCutline()
		{
			Angle0Property = DependencyProperty.Register("Angle0", typeof(double), typeof(GeometryCutline), new PropertyMetadata(360.0, Angle0PropertyChanged), null);
			Weight0Property = DependencyProperty.Register("Weight0", typeof(double), typeof(GeometryCutline), new PropertyMetadata(0.0, null), IsValidity);
			Angle1Property = DependencyProperty.Register("Angle1", typeof(double), typeof(GeometryCutline), new PropertyMetadata(0.0, Angle1PropertyChanged), null);
			Weight1Property = DependencyProperty.Register("Weight1", typeof(double), typeof(GeometryCutline), new PropertyMetadata(0.0, null), IsValidity);
			Angle2Property = DependencyProperty.Register("Angle2", typeof(double), typeof(GeometryCutline), new PropertyMetadata(0.0, Angle2PropertyChanged), null);
			Weight2Property = DependencyProperty.Register("Weight2", typeof(double), typeof(GeometryCutline), new PropertyMetadata(0.0, null), IsValidity);
			ColorProperty = DependencyProperty.Register("Color", typeof(Display.StyleParamter), typeof(GeometryCutline), new PropertyMetadata(null, ColorChanged), null);
		}

        [GeneratedCode("PresentationBuildTasks", "4.0.0.0"), DebuggerNonUserCode]

        public void InitializeComponent()
		{
			if (!_contentLoaded)
			{
				_contentLoaded = true;
				Application.LoadComponent(this, new Uri("/BalancerChat;component/source/views/geometrycutline.xaml", UriKind.Relative));
			}
		}

		[GeneratedCode("PresentationBuildTasks", "4.0.0.0"), DebuggerNonUserCode, EditorBrowsable(EditorBrowsableState.Never)]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			case 1:
				canvasPanel = (target as Canvas);
				return;
			case 2:
				ellipseControl = (target as Ellipse);
				return;
			case 3:
				line0 = (target as Line);
				return;
			case 4:
				rtAngle0 = (target as RotateTransform);
				return;
			case 5:
				grid0 = (target as Grid);
				return;
			case 6:
				rtValue0 = (target as RotateTransform);
				return;
			case 7:
				line1 = (target as Line);
				return;
			case 8:
				rtAngle1 = (target as RotateTransform);
				return;
			case 9:
				grid1 = (target as Grid);
				return;
			case 10:
				rtValue1 = (target as RotateTransform);
				return;
			case 11:
				line2 = (target as Line);
				return;
			case 12:
				rtAngle2 = (target as RotateTransform);
				return;
			case 13:
				grid2 = (target as Grid);
				return;
			case 14:
				rtValue2 = (target as RotateTransform);
				return;
			case 15:
				grid3 = (target as Grid);
				return;
			default:
				_contentLoaded = true;
				return;
			}
		}
	}
}
