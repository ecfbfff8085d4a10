/*
 * Enumerations naming series render kinds and how XY lines are drawn.
 */
using System.Windows;
using System.Windows.Controls;

namespace QUANOFEN
{
    public enum RenderType
    {
        BigDataLine,
        Column,
    }

    public enum XYLineType
    {
        Line,
        Dot,
        /// <summary>线和点都画</summary>
        Both
    }
}
