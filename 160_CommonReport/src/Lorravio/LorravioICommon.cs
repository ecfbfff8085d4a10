/*
 * Enums choosing a time unit, a chart kind (scatter, histogram or graph) and a line type.
 */
namespace CommonReport.Lorravio
{
    using Algorithm;
    using PreviewControl;
    using System.Windows.Controls;

    public enum TimeType
    {
        Day,
        Hour,
        Minute,
        Second,
    }

    public enum LorravioChartType
    {
        ScatterChart,
        Histogram, 
        Graph,
    }

    public enum LineType
    {
        Bs6472,
        USBM
    }
}
