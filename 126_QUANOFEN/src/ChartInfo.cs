using System.Collections.Generic;
using QUANOFEN;

namespace QUANOFEN
{
    public class ChartInfo
    {
        // Unit = DataLength / Target Distance
        public double XUnit {get;set;}
        public double YUnit { get; set; }

        // Current Chart Layout Area.
        public double X1 { get; set; }
        public double X2 { get; set; }
        public double Y1 { get; set; }
        public double Y2 { get; set; }

        // Backgrid's Min and Max.
        public double XMax { get; set; }
        public double XMin { get; set; }
        public double YMax { get; set; }
        public double YMin { get; set; }
        // Datasource's Min and Max.
        public double YDataMax { get; set; }
        public double YDataMin { get; set; }
        public double XDataMax { get; set; }
        public double XDataMin { get; set; }

        // If IsChartDataChanged, the cached render data should be rebuilt.
        public bool IsChartDataChanged { get; set; }

        public HashSet<DataSeries> DataSeries { get; set; }
    }
}
