namespace ViewControl
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using QUANOFEN;

    public partial class MainPanel
    {
        /// <summary>
        /// The noise view: the rows of CurveAnalysis, the first row (source and rebuilt signal) kept
        /// as chartSrc for RefreshSource, and on each level row below it a threshold pair that starts
        /// at the level's peak and reports its moves through BoundaryChanged under the row index.
        /// </summary>
        public void NoiseAnalysis(List<DataSeries[]> data1, List<DataSeries[]> data2, bool isNoiseFre)
        {
            CurveAnalysis(data1, data2, isNoiseFre);
            chartSrc = null;
            nDecorators.Clear();
            foreach (UIElement item in gridCharts.Children)
            {
                Chart2D chart = item as Chart2D;
                if (chart == null || (int)chart.GetValue(Grid.ColumnProperty) != 1)
                {
                    continue;
                }
                int row = (int)chart.GetValue(Grid.RowProperty);
                if (row == 0)
                {
                    chartSrc = chart;
                    continue;
                }
                double peak = 0;
                foreach (DataSeries series in data1[row])
                {
                    foreach (XY2 point in series.DataPoints)
                    {
                        peak = Math.Max(peak, Math.Abs(point.Y));
                    }
                }
                NoisyBoundedDecorator decorator = new NoisyBoundedDecorator();
                decorator.BoundedValue1 = peak;
                decorator.SetChart(chart);
                decorator.BoundedValueChanged = BoundedValueChanged;
                SetNoisyBoundedDecoratorStyles(decorator);
                nDecorators[row] = decorator;
            }
        }
    }
}
