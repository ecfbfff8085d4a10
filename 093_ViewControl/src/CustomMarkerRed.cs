using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using GMap.NET.WindowsPresentation;

namespace ViewControl
{
    /// <summary>
    /// 当前位置标记：30x30的红色圆点，title非空时作为提示显示
    /// </summary>
    public class CustomMarkerRed : UserControl
    {
        public CustomMarkerRed(GMapMarker marker, string title)
        {
            Width = 30;
            Height = 30;
            Content = new Ellipse { Fill = Brushes.Red, Stroke = Brushes.White, StrokeThickness = 2 };
            if (!string.IsNullOrEmpty(title))
            {
                ToolTip = title;
            }
        }
    }
}
