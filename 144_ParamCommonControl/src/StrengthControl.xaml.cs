/*
 * Draws signal strength as a row of five bars of rising height in the root grid. The constructor
 * builds one column and one white rectangle per bar. Changing SignalStrength triggers ResetUI,
 * which whitens every bar and then fills the first SignalStrength bars in a single colour chosen
 * by the strength level.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParamCommonControl
{
    /// <summary>
    /// StrengthControl.xaml 的交互逻辑
    /// </summary>
    public partial class StrengthControl : UserControl
    {
        /// <summary>
        /// 每个details的高
        /// </summary>
        private const float CellHeight = 2.5f;
        /// <summary>
        /// 信号强度的个数
        /// </summary>
        private int AllCount = 5;

        /// <summary>
        /// Looked up once by key in the constructor and used only for full strength.
        /// </summary>
        private SolidColorBrush m_GreenBrush;
        public StrengthControl()
        {
            InitializeComponent();
            // AllCount must be set before InitGrid, which uses it for both the column count and
            // the bar count.
            this.AllCount = 5;
            this.m_GreenBrush = this.TryFindResource("GreenBrushKey") as SolidColorBrush;
            this.InitGrid();
        }

        private void InitGrid()
        {
            for (int i = 0; i < AllCount; i++)
            {
                ColumnDefinition cd = new ColumnDefinition();
                root.ColumnDefinitions.Add(cd);
            }

            for (int i = 0; i < AllCount; i++)
            {

                // Heights rise by CellHeight per column: 2.5, 5, 7.5, 10 and 12.5 for five bars.
                // Bottom alignment lines up their bases, so they form a staircase.
                Rectangle ract = CreateRectangle(Brushes.White, (i + 1) * CellHeight);
                // There is one bar per column, so the index in root.Children matches the bar
                // order, which FillBrush depends on.
                ract.SetValue(Grid.ColumnProperty, i);
                root.Children.Add(ract);
            }
        }

        private Rectangle CreateRectangle(Brush brush, float height)
        {
            Rectangle ract = new Rectangle()
            {
                Margin = new Thickness(0, 0, 1.5, 0),
                VerticalAlignment = VerticalAlignment.Bottom,
                Fill = brush,
                Stroke = Brushes.Gray,
                StrokeThickness = 1,
                Height = height
            };
            return ract;

        }
        public int SignalStrength
        {
            get { return (int)GetValue(SignalStrengthProperty); }
            set { SetValue(SignalStrengthProperty, value); }
        }
        /// <summary>
        /// The default is 0, and the callback does not run for the default, so the bars stay white
        /// from InitGrid until a value is set.
        /// </summary>
        public static readonly DependencyProperty SignalStrengthProperty =
            DependencyProperty.Register("SignalStrength", typeof(int), typeof(StrengthControl),
            new FrameworkPropertyMetadata(0, new PropertyChangedCallback(ResetUI)));
        private void ClearBrush()
        {
            UIElementCollection chindenElements = root.Children;
            if (chindenElements == null || chindenElements.Count == 0)
            {
                return;
            }
            // Assumes every child of root is a Rectangle; any other child would fail the foreach
            // cast.
            foreach (Rectangle ract in chindenElements)
            {
                ract.Fill = Brushes.White;
                ract.StrokeThickness = 1;
            }
        }
        private void FillBrush()
        {
            // Values outside 1 to AllCount leave all bars white after ClearBrush.
            if (SignalStrength <= 0 || SignalStrength > AllCount)
            {
                return;
            }
            UIElementCollection chindenElements = root.Children;
            if (chindenElements == null || chindenElements.Count == 0)
            {
                return;
            }
            if (SignalStrength > chindenElements.Count)
            {
                return;
            }
            Brush brush = GetBrush(SignalStrength);
            // Example: strength 4 fills bars 0 to 3 yellow with no outline, leaving the fifth bar
            // white with its gray outline.
            for (int i = 0; i < SignalStrength; i++)
            {
                Rectangle rect = chindenElements[i] as Rectangle;
                rect.Fill = brush;
                rect.StrokeThickness = 0;
            }
        }

        /// <summary>
        /// Below 3 gives red, 3 or 4 gives yellow, and anything higher gives the resource green;
        /// FillBrush only passes values from 1 to AllCount.
        /// </summary>
        private Brush GetBrush(int signalStrength)
        {
            Brush brush;
            if (signalStrength < 3)
            {
                brush = Brushes.Red;
            }
            else if (signalStrength >= 3 && signalStrength <= 4)
            {
                brush = Brushes.Yellow;
            }
            else
            {
                brush = this.m_GreenBrush;
            }
            return brush;
        }

        /// <summary>
        /// Static because dependency property callbacks receive the owner as d. Clearing first
        /// removes colour from bars above a lowered strength.
        /// </summary>
        private static void ResetUI(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StrengthControl strengthctrl = d as StrengthControl;
            if (strengthctrl == null)
            {
                return;
            }
            strengthctrl.ClearBrush();
            strengthctrl.FillBrush();
        }
    }
}
