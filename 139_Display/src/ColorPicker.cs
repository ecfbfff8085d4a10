using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Display.Core.Converters;

namespace Display
{
    /// <summary>
    /// 曲线颜色、线型和线宽的选择控件(ColorDialog中使用)
    /// 线型序号与LineStyle一致(0~5)，线宽序号从0开始(线宽为序号+1)
    /// </summary>
    public class ColorPicker : UserControl
    {
        private const int LINESTYLECOUNT = 6;
        private const int LINEWEIGHTCOUNT = 5;

        private Color m_SelectedColor = Colors.Black;
        private Rectangle m_rcSelected;
        private ComboBox m_cmbLineStyle;
        private ComboBox m_cmbLineBold;

        public event RoutedEventHandler OKCancelClick;
        public event RoutedPropertyChangedEventHandler<Color> SelectedColorChanged;
        public event RoutedEventHandler LineTypeClick;
        public event RoutedEventHandler LineWeightClick;

        public ColorPicker()
        {
            ColorToSolidColorBrushConverter converter = new ColorToSolidColorBrushConverter();
            StackPanel panel = new StackPanel { Margin = new Thickness(6) };

            //标准颜色
            WrapPanel colors = new WrapPanel { Width = 8 * 24 };
            foreach (ColorItem item in GetStandardColors())
            {
                Button btn = new Button { Width = 20, Height = 20, Margin = new Thickness(2), ToolTip = item.Name, Tag = item };
                btn.Background = (Brush)converter.Convert(item.Color, typeof(Brush), null, null);
                btn.Click += (s, e) => SelectedColor = ((ColorItem)((Button)s).Tag).Color;
                colors.Children.Add(btn);
            }
            panel.Children.Add(colors);

            m_rcSelected = new Rectangle { Height = 16, Margin = new Thickness(2, 4, 2, 4) };
            m_rcSelected.Fill = (Brush)converter.Convert(m_SelectedColor, typeof(Brush), null, null);
            panel.Children.Add(m_rcSelected);

            //线型
            LineStyle style = new LineStyle();
            m_cmbLineStyle = new ComboBox { Margin = new Thickness(2) };
            for (int i = 0; i < LINESTYLECOUNT; i++)
            {
                Line line = new Line { X2 = 150, Stroke = Brushes.Black, StrokeThickness = 2, Margin = new Thickness(0, 5, 0, 5) };
                if (i > 0)
                    line.StrokeDashArray = new DoubleCollection(System.Array.ConvertAll(style.GetLineStyle(i), v => (double)v / 2));
                m_cmbLineStyle.Items.Add(line);
            }
            m_cmbLineStyle.SelectionChanged += (s, e) => RaiseIndex(LineTypeClick, m_cmbLineStyle.SelectedIndex);
            panel.Children.Add(m_cmbLineStyle);

            //线宽
            m_cmbLineBold = new ComboBox { Margin = new Thickness(2) };
            for (int i = 0; i < LINEWEIGHTCOUNT; i++)
            {
                m_cmbLineBold.Items.Add(new Line { X2 = 150, Stroke = Brushes.Black, StrokeThickness = i + 1, Margin = new Thickness(0, 5, 0, 5) });
            }
            m_cmbLineBold.SelectionChanged += (s, e) => RaiseIndex(LineWeightClick, m_cmbLineBold.SelectedIndex);
            panel.Children.Add(m_cmbLineBold);

            //确定(0)、取消(1)
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            Button ok = new Button { Content = ObdeVio.MultiLanguage.GetText(92), MinWidth = 60, Margin = new Thickness(2), IsDefault = true };
            Button cancel = new Button { Content = ObdeVio.MultiLanguage.GetText(93), MinWidth = 60, Margin = new Thickness(2), IsCancel = true };
            ok.Click += (s, e) => RaiseIndex(OKCancelClick, 0);
            cancel.Click += (s, e) => RaiseIndex(OKCancelClick, 1);
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            panel.Children.Add(buttons);

            Content = panel;
        }

        public Color SelectedColor
        {
            get { return m_SelectedColor; }
            set
            {
                Color old = m_SelectedColor;
                m_SelectedColor = value;
                m_rcSelected.Fill = new SolidColorBrush(value);
                if (old != value && SelectedColorChanged != null)
                    SelectedColorChanged(this, new RoutedPropertyChangedEventArgs<Color>(old, value));
            }
        }

        public int LineStyle
        {
            get { return m_cmbLineStyle.SelectedIndex; }
            set { m_cmbLineStyle.SelectedIndex = value; }
        }

        public int LineBold
        {
            get { return m_cmbLineBold.SelectedIndex; }
            set { m_cmbLineBold.SelectedIndex = value; }
        }

        private void RaiseIndex(RoutedEventHandler handler, int index)
        {
            if (handler != null && index >= 0)
                handler(this, new IndexRoutedEventArgs { Index = index });
        }

        private static readonly string[] STANDARDCOLORS = { "Black", "White", "Red", "Lime", "Blue", "Yellow", "Cyan", "Magenta",
            "Maroon", "Green", "Navy", "Olive", "Teal", "Purple", "Gray", "Silver",
            "Orange", "Brown", "Pink", "Gold", "SkyBlue", "DarkRed", "DarkGreen", "DarkBlue" };

        private static List<ColorItem> GetStandardColors()
        {
            List<ColorItem> lst = new List<ColorItem>();
            foreach (string name in STANDARDCOLORS)
            {
                lst.Add(new ColorItem((Color)ColorConverter.ConvertFromString(name), name));
            }
            return lst;
        }
    }
}
