/*
 * Holds a start and end time as doubles, set by the constructor with no order check.
 */
using System.Windows;
using System.Windows.Controls;

namespace ExportDataPlugin
{
    class WpfRange
    {
        public double StartTime { get; set; }
        public double EndTime { get; set; }

        public WpfRange(double startTime, double endTime)
        {
            StartTime = startTime;
            EndTime = endTime;
        }
    }
}
