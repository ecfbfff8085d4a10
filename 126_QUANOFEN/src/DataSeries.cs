/*
 * Holds one chart series as a WPF dependency object: its list of XY2 points, fill and border
 * brushes, a RenderType that selects how it is drawn, and legend and unit strings. Each of these
 * is stored through a registered dependency property, so it can take part in bindings and styles.
 * AttachInfo is the one plain CLR property, and it carries an arbitrary object alongside the
 * series.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using ObdeVio;
namespace QUANOFEN
{
    ///<summary>
    /// 图表系列数据包
    ///</summary>
    public class DataSeries: DependencyObject
    {
        public DataSeries()
        {
            // Each instance gets its own list here because the default in the property metadata is
            // a single List created once at registration, and every series that never set
            // DataPoints would otherwise share it.
            this.DataPoints = new  List<XY2>();
        }
        #region 依赖属性
        public static readonly DependencyProperty DataPointsProperty = DependencyProperty.Register(
          "DataPoints", typeof(List<XY2>), typeof(DataSeries), new PropertyMetadata(new List<XY2>())
          );
        public static readonly DependencyProperty BorderBrushProperty = DependencyProperty.Register(
            "BorderBrush", typeof(Brush), typeof(Chart2D), new PropertyMetadata(Brushes.Black)//边界色
        );
        public static readonly DependencyProperty FillBrushProperty = DependencyProperty.Register(
            "FillBrush", typeof(Brush), typeof(Chart2D), new PropertyMetadata(Brushes.SkyBlue)//填充色
        );
        /// <summary>
        /// A series that never sets RenderType reads as Column.
        /// </summary>
        public static readonly DependencyProperty RenderTypeProperty = DependencyProperty.Register(
           "RenderType", typeof(RenderType), typeof(Chart2D), new PropertyMetadata(RenderType.Column)
        );
        /// <summary>
        /// 图例
        /// </summary>
        public static readonly DependencyProperty LegendProperty = DependencyProperty.Register(
            "Legend", typeof(string), typeof(Chart2D)//图例
        );
        /// <summary>
        /// Legend and Unit are registered without metadata, so both read as null until assigned.
        /// </summary>
        public static readonly DependencyProperty UnitProperty = DependencyProperty.Register(
            "Unit", typeof(string), typeof(Chart2D)
        );
        #endregion


        ///<summary>
        /// 存储系列数据的容器
        ///</summary>
        public List<XY2> DataPoints
        {
            get
            {
                // The property is registered with type List<XY2>, so SetValue rejects other types
                // and this cast yields either the list or null.
                return GetValue(DataPointsProperty) as List<XY2>;
            }
            set { SetValue(DataPointsProperty, value); }
        }
        ///<summary>
        /// 数据系列的填充色
        ///</summary>
        public Brush FillBrush
        {
            get
            {
                return (Brush)GetValue(FillBrushProperty);
            }
            set { SetValue(FillBrushProperty, value); }
        }
        ///<summary>
        /// 数据系列的边界色
        ///</summary>
        public Brush BorderBrush
        {
            get
            {
                return (Brush)GetValue(BorderBrushProperty);
            }
            set { SetValue(BorderBrushProperty, value); }
        }

        public RenderType RenderType
        {

            get { return (RenderType)GetValue(RenderTypeProperty); }
            set { SetValue(RenderTypeProperty, value); }
        }


        public string Legend
        {
            get { return (string)GetValue(LegendProperty); }
            set { SetValue(LegendProperty, value); }
        }
        public string Unit
        {
            get { return (string)GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }
        /// <summary>
        /// This is not a dependency property, so it takes no part in bindings, styling or property
        /// metadata and simply keeps whatever object the caller attaches.
        /// </summary>
        public object AttachInfo { get; set; }




    }

}
