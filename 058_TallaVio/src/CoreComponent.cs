/*
 * Runs the chart's refresh pipeline. CoreComponent declares the hooks a chart calls when its
 * coordinate table, data component, UI component, plugin sets or series list change, and
 * CommonCoreComponent implements them. Each swap points the new part at the same Chart, and the
 * data and UI swaps then trigger a full rebuild. A rebuild runs in a fixed order: data component,
 * coordinate table, 3D plugins, 2D plugins, and then the series shapes, which are removed and
 * recreated from a series list. The shapes field carries the shapes from one rebuild into the next
 * so that they can be removed.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace TallaVio
{
    #region CoreComponent

    /// <summary>
    /// 内核组件抽象类
    /// </summary>
    public abstract class CoreComponent : DependencyObject
    {
        /// <summary>
        /// Assigned in the static constructor below, and the Chart property reads and writes
        /// through it.
        /// </summary>
        public static readonly DependencyProperty ChartProperty;

        static CoreComponent()
        {
            Type type = typeof(CoreComponent);
            // Registered with CoreComponent as owner. The data, UI, plugin and control classes
            // register their own Chart properties, so each part keeps its own reference to the
            // chart.
            ChartProperty = DependencyProperty.Register("Chart", typeof(D3Chart), type);
        }

        #region Properties

        /// <summary>
        /// 获取或设置内核组件所属的D3Chart控件
        /// </summary>
        public D3Chart Chart
        {
            get { return (D3Chart)GetValue(ChartProperty); }
            set { SetValue(ChartProperty, value); }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// 响应坐标系属性变更
        /// </summary>
        /// <param name="oldtable"></param>
        /// <param name="newtable"></param>
        public abstract void UpdateCoordinateTable(D3CoordinateTable oldtable, D3CoordinateTable newtable);

        /// <summary>
        /// 响应内核数据组件属性变更
        /// </summary>
        /// <param name="olddata"></param>
        /// <param name="newdata"></param>
        public abstract void UpdateDataComponent(DataComponent olddata, DataComponent newdata);

        /// <summary>
        /// 切换UI组件
        /// </summary>
        /// <param name="oldui"></param>
        /// <param name="newui"></param>
        public abstract void UpdateUIComponent(UIComponent oldui, UIComponent newui);

        /// <summary>
        /// 响应3D插件属性变更
        /// </summary>
        /// <param name="oldplugins">原插件集合</param>
        /// <param name="newplugins">新插件集合</param>
        public abstract void UpdatePlugin3Ds(Plugin3DCollection oldplugins, Plugin3DCollection newplugins);

        /// <summary>
        /// 响应2D插件属性变更
        /// </summary>
        /// <param name="oldplugins">原插件集合</param>
        /// <param name="newplugins">新插件集合</param>
        public abstract void UpdatePlugin2Ds(Plugin2DCollection oldplugins, Plugin2DCollection newplugins);

        /// <summary>
        /// 响应数据属性变更
        /// </summary>
        /// <param name="olddata">原属性集合</param>
        /// <param name="newdata">新属性集合</param>
        public abstract void UpdateDataSeriesCollection(List<ID3DataSeries> olddata, List<ID3DataSeries> newdata);

        /// <summary>
        /// 响应内核组件属性变更
        /// </summary>
        public abstract void UpdateCoreComponent();

        /// <summary>
        /// No contract is documented for this hook, and CommonCoreComponent leaves it empty.
        /// </summary>
        public abstract void UpdateData();

        /// <summary>
        /// In CommonCoreComponent this hook runs the rebuild with ForceUpdate on every part instead
        /// of Update.
        /// </summary>
        public abstract void ForceUpdate();

        #endregion Methods
    }

    #endregion CoreComponent

    #region CommonCoreComponent

    /// <summary>
    /// UpdateDataSeriesCollection and ForceUpdate dereference Chart and its components directly, so
    /// Chart must be set before either one runs.
    /// </summary>
    public class CommonCoreComponent : CoreComponent
    {
        #region CoreComponent Member

        /// <summary>
        /// Removes the previous table from the viewport and points the new one at this chart. The
        /// new table is not drawn here. It appears when a rebuild reaches
        /// Chart.CoordinateTable.Update, whose D3Control.Update adds it to the viewport.
        /// </summary>
        public override void UpdateCoordinateTable(D3CoordinateTable oldtable, D3CoordinateTable newtable)
        {
            TraceLog.Trace("正在移除坐标网格插件......");
            if (oldtable != null)
            {
                // This call needs Chart.UIComponent to be set. RemoveControl does nothing for a
                // table that is not in the viewport.
                Chart.UIComponent.RemoveControl(oldtable);
            }
            if (newtable != null)
            {
                //新组件赋给图形
                newtable.Chart = Chart;
            }

            TraceLog.Trace("创建坐标网格插件成功。");
        }

        /// <summary>
        /// olddata is not read. Setting Chart lets the new component reach the chart, and the
        /// rebuild that follows re-derives ranges and shapes from it.
        /// </summary>
        public override void UpdateDataComponent(DataComponent olddata, DataComponent newdata)
        {
            TraceLog.Trace("加载DataComponent组件。");
            if (newdata != null)
            {
                //初始化内嵌数据组件属性
                newdata.Chart = Chart;
            }

            TraceLog.Trace("加载DataComponent组件成功。");
            //切换数据集合
            UpdateDataSeriesCollection(null, Chart.DataSeriesCollection);
        }

        /// <summary>
        /// oldui is not read. The new UI component gets the chart, and the rebuild then removes and
        /// re-adds the shapes through Chart.UIComponent.
        /// </summary>
        public override void UpdateUIComponent(UIComponent oldui, UIComponent newui)
        {
            TraceLog.Trace("正在加载UIComponent组件......");
            if (newui != null)
            {
                //初始化UI组件所属的图形
                newui.Chart = Chart;
            }

            TraceLog.Trace("加载UIComponent组件成功。");
            //切换数据集合
            UpdateDataSeriesCollection(null, Chart.DataSeriesCollection);
        }

        /// <summary>
        /// Old plugins are not detached here. Each new plugin gets the chart before its Update,
        /// because plugin updates reach the components through Chart.
        /// </summary>
        public override void UpdatePlugin3Ds(Plugin3DCollection oldplugins, Plugin3DCollection newplugins)
        {
            TraceLog.Trace("正在加载3D插件......");
            if (newplugins != null)
            {
                foreach (D3Plugin d3p in newplugins)
                {
                    d3p.Chart = Chart;
                    d3p.Update();
                }
            }
            TraceLog.Trace("加载3D插件成功。");
        }

        /// <summary>
        /// A D2Plugin's Update throws ArgumentException unless the chart already has both a
        /// UIComponent and a DataComponent, so those must be set before a 2D plugin collection is
        /// applied.
        /// </summary>
        public override void UpdatePlugin2Ds(Plugin2DCollection oldplugins, Plugin2DCollection newplugins)
        {
            TraceLog.Trace("正在加载2D插件......");
            if (newplugins != null)
            {
                foreach (D2Plugin d2p in newplugins)
                {
                    d2p.Chart = Chart;
                    d2p.Update();
                }
            }
            TraceLog.Trace("加载2D插件成功。");
        }

        /// <summary>
        /// olddata is not read, and newdata is the list that becomes shapes. Example: with two
        /// shapes left from the last build and three series, the two are removed from the viewport,
        /// the list is cleared, and three new shapes are created, bound and updated in list order.
        /// </summary>
        public override void UpdateDataSeriesCollection(List<ID3DataSeries> olddata, List<ID3DataSeries> newdata)
        {
            TraceLog.Trace("正在更新DataSeriesCollection中的数据......");
            //先更新数据组件的数据，若图形的坐标系依赖于数据组件，则需要先更新数据组件的数据以确定是否需要设置坐标系的显示范围
            TraceLog.Trace("正在更新数据组件数据......");
            if (Chart.DataComponent != null)
            {
                Chart.DataComponent.Update();
            }
            TraceLog.Trace("更新数据组件数据成功。");
            //再更新坐标系的数据
            TraceLog.Trace("正在更新坐标系......");
            // The coordinate table's D3Control.Update reads DataComponent.GetRange, so this call
            // must come after the data component update.
            if (Chart.CoordinateTable != null)
            {
                Chart.CoordinateTable.Update();
            }
            TraceLog.Trace("更新坐标系成功。");
            //再更新插件的
            TraceLog.Trace("正在更新3D插件......");
            if (Chart.Plugin3Ds != null)
            {
                foreach (D3Plugin d3p in Chart.Plugin3Ds)
                {
                    d3p.Update();
                }
            }
            TraceLog.Trace("更新3D插件成功。");
            TraceLog.Trace("正在更新2D插件......");
            if (Chart.Plugin2Ds != null)
            {
                foreach (D2Plugin d2p in Chart.Plugin2Ds)
                {
                    d2p.Update();
                }
            }
            TraceLog.Trace("更新2D插件成功。");
            //再删除已有的数据图形，再添加新数据
            TraceLog.Trace("正在移除已有的数据......");
            // This step is skipped on the first rebuild, while shapes is still null. It is also
            // skipped when the chart has no UIComponent, and in that case the old shapes stay in
            // the list and the new ones are appended after them.
            if (shapes != null && Chart.UIComponent != null)
            {
                foreach (D3Shape shape in shapes)
                {
                    Chart.UIComponent.RemoveControl(shape);
                }
                shapes.Clear();
            }
            TraceLog.Trace("移除已有的数据成功");
            // Created lazily so that the first rebuild has a list to fill.
            if (shapes == null)
            {
                shapes = new List<D3Shape>();
            }
            TraceLog.Trace("正在添加新数据......");
            if (newdata != null)
            {
                //添加当前数据
                foreach (ID3DataSeries series in newdata)
                {
                    // Every series gets a new shape object chosen by its ShapeType. No shape is
                    // reused between rebuilds.
                    D3Shape shape = shapeFactory.CreateShape(series.ShapeType);
                    shape.Chart = Chart;
                    // Chart and DataSeries are both set before Update, because D3Control.Update
                    // reads the chart's components and ZCloud2D reads DataSeries.
                    shape.DataSeries = series;
                    shapes.Add(shape);
                    // Update puts the shape into the viewport itself through D3Control.AddControl.
                    // This method never adds it.
                    shape.Update();
                }
            }

            TraceLog.Trace("添加新数据成功。");
            TraceLog.Trace("更新DataSeriesCollection中的数据成功。");
        }

        /// <summary>
        /// Empty here, and nothing in this class calls it.
        /// </summary>
        public override void UpdateCoreComponent()
        {
        }

        public override void UpdateData()
        {
        }

        /// <summary>
        /// Follows the same order as UpdateDataSeriesCollection but calls ForceUpdate on each part.
        /// It takes the series from the chart instead of from a parameter.
        /// </summary>
        public override void ForceUpdate()
        {
            //先更新数据组件的数据，若图形的坐标系依赖于数据组件，则需要先更新数据组件的数据以确定是否需要设置坐标系的显示范围
            TraceLog.Trace("正在更新数据组件数据......");
            if (Chart.DataComponent != null)
            {
                Chart.DataComponent.ForceUpdate();
            }
            TraceLog.Trace("更新数据组件数据成功。");
            //再更新坐标系的数据
            TraceLog.Trace("正在更新坐标系......");
            if (Chart.CoordinateTable != null)
            {
                Chart.CoordinateTable.ForceUpdate();
            }
            TraceLog.Trace("更新坐标系成功。");
            //再更新插件的
            TraceLog.Trace("正在更新3D插件......");
            if (Chart.Plugin3Ds != null)
            {
                foreach (D3Plugin d3p in Chart.Plugin3Ds)
                {
                    d3p.ForceUpdate();
                }
            }
            TraceLog.Trace("更新3D插件成功。");
            TraceLog.Trace("正在更新2D插件......");
            if (Chart.Plugin2Ds != null)
            {
                foreach (D2Plugin d2p in Chart.Plugin2Ds)
                {
                    d2p.ForceUpdate();
                }
            }
            TraceLog.Trace("更新2D插件成功。");
            //再删除已有的数据图形，再添加新数据
            TraceLog.Trace("正在移除已有的数据......");
            if (shapes != null && Chart.UIComponent != null)
            {
                foreach (D3Shape shape in shapes)
                {
                    Chart.UIComponent.RemoveControl(shape);
                }
                shapes.Clear();
            }
            TraceLog.Trace("移除已有的数据成功");
            if (shapes == null)
            {
                shapes = new List<D3Shape>();
            }
            TraceLog.Trace("正在添加新数据......");
            // A null DataSeriesCollection leaves the chart with no shapes after the old ones are
            // removed.
            if (Chart.DataSeriesCollection != null)
            {
                //添加当前数据
                foreach (ID3DataSeries series in Chart.DataSeriesCollection)
                {
                    D3Shape shape = shapeFactory.CreateShape(series.ShapeType);
                    shape.Chart = Chart;
                    shape.DataSeries = series;
                    shapes.Add(shape);
                    shape.ForceUpdate();
                }
            }
            TraceLog.Trace("更新新数据成功。");
        }

        #endregion CoreComponent Member

        #region 变量

        /// <summary>
        /// Holds the shapes built by the last rebuild and is null until the first one. It is the
        /// only record used to remove old shapes, and subclasses can read it.
        /// </summary>
        protected List<D3Shape> shapes;

        /// <summary>
        /// One factory per core component, shared by every rebuild.
        /// </summary>
        private ShapeFactory shapeFactory = new ShapeFactory();

        #endregion 变量
    }

    #endregion CommonCoreComponent
}
