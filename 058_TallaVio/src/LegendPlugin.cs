/*
 * Builds a legend for the 2D plugin. When the chart has a series collection, Update creates a
 * two-column grid with one 18-pixel row per series. Each row holds a 12×5 color swatch in a
 * 25-pixel first column and the series legend text in the second column. The grid becomes the
 * plugin's Content. If the collection is null, Content is left as it was.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TallaVio
{
    /// <summary>
    /// 图例插件  <para />
    /// 为各数据系列绘制显示图例。
    /// </summary>
    public class LegendPlugin : D2Plugin
    {
        #region OverrideMethod

        /// <summary>
        /// 更新数据内容。
        /// </summary>
        public override void Update()
        {
            TraceLog.Trace("正在加载Legend插件......");
            base.Update();
            if (Chart.DataSeriesCollection != null)
            {
                Grid g = new Grid();
                g.ColumnDefinitions.Add(new ColumnDefinition() { Width = new System.Windows.GridLength(25) });
                g.ColumnDefinitions.Add(new ColumnDefinition());
                g.Margin = new System.Windows.Thickness(20, 0, 20, 0);
                // Row index i ties each swatch and its label to the series at the same position in
                // the collection.
                for (int i = 0; i < Chart.DataSeriesCollection.Count; i++)
                {
                    var series = Chart.DataSeriesCollection[i];
                    g.RowDefinitions.Add(new RowDefinition() { Height = new System.Windows.GridLength(18) });

                    Border b = new Border();
                    b.Width = 12;
                    b.Height = 5;
                    b.VerticalAlignment = VerticalAlignment.Center;
                    b.Background = new SolidColorBrush(series.Color);
                    b.SetValue(Grid.ColumnProperty, 0);
                    b.SetValue(Grid.RowProperty, i);

                    TextBlock txt = new TextBlock();
                    txt.Text = series.Legend;
                    txt.VerticalAlignment = VerticalAlignment.Center;
                    txt.SetValue(Grid.ColumnProperty, 1);
                    txt.SetValue(Grid.RowProperty, i);

                    g.Children.Add(b);
                    g.Children.Add(txt);
                }
                // Replacing Content with a new grid means repeated updates never accumulate rows.
                this.Content = g;
            }
            TraceLog.Trace("加载Legend成功。");
        }
        #endregion
    }
}
