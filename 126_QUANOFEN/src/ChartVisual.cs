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
        Dot
    }
}
