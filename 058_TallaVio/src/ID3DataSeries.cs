/*
 * Declares a data series: its points, plus the shape type, colour and legend text used to draw it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace TallaVio
{
    public interface ID3DataSeries
    {
        List<ID3DataPoint> Points { get; set; }
        ShapeType ShapeType { get; set; }
        Color Color { get; set; }
        String Legend { get; set; }
    }
}
