using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Media3D;

namespace TallaVio
{
    #region D3Chart

    /// <summary>
    /// 3D图形控件。由内核组件协调数据组件、UI组件、坐标系、3D/2D插件和数据图形；
    /// XAML中写在控件内的组件按类型放到对应的属性上。
    /// </summary>
    [ContentProperty("Components")]
    public class D3Chart : UserControl
    {
        public static readonly DependencyProperty CoreComponentProperty = DependencyProperty.Register("CoreComponent", typeof(CoreComponent), typeof(D3Chart), new FrameworkPropertyMetadata(null, CoreComponent_Changed));
        public static readonly DependencyProperty DataComponentProperty = DependencyProperty.Register("DataComponent", typeof(DataComponent), typeof(D3Chart), new FrameworkPropertyMetadata(null, DataComponent_Changed));
        public static readonly DependencyProperty UIComponentProperty = DependencyProperty.Register("UIComponent", typeof(UIComponent), typeof(D3Chart), new FrameworkPropertyMetadata(null, UIComponent_Changed));
        public static readonly DependencyProperty CoordinateTableProperty = DependencyProperty.Register("CoordinateTable", typeof(D3CoordinateTable), typeof(D3Chart), new FrameworkPropertyMetadata(null, CoordinateTable_Changed));
        public static readonly DependencyProperty Plugin3DsProperty = DependencyProperty.Register("Plugin3Ds", typeof(Plugin3DCollection), typeof(D3Chart), new FrameworkPropertyMetadata(null, Plugin3Ds_Changed));
        public static readonly DependencyProperty Plugin2DsProperty = DependencyProperty.Register("Plugin2Ds", typeof(Plugin2DCollection), typeof(D3Chart), new FrameworkPropertyMetadata(null, Plugin2Ds_Changed));
        public static readonly DependencyProperty DataSeriesCollectionProperty = DependencyProperty.Register("DataSeriesCollection", typeof(List<ID3DataSeries>), typeof(D3Chart), new FrameworkPropertyMetadata(null, DataSeriesCollection_Changed));

        public D3Chart()
        {
            //3D视图在下，2D插件面板在上
            viewport = new DHModeling.Toolkit.HelixViewport3D();
            gridPanel = new Grid();
            Grid root = new Grid();
            root.Children.Add(viewport);
            root.Children.Add(gridPanel);
            Content = root;
            Focusable = true;

            components = new ComponentCollection(this);
            DataSeriesCollection = new List<ID3DataSeries>();
            CoreComponent = new CommonCoreComponent();
            UIComponent = new CommonUIComponent();
            Plugin3Ds = new Plugin3DCollection();
            Plugin2Ds = new Plugin2DCollection();
            //默认从前下方斜看整个坐标系
            SetCameraInfo(new Point3D(1000, -800, 800), new Vector3D(-750, 1050, -650), new Vector3D(0, 0, 1));
        }

        #region Properties

        /// <summary>
        /// XAML中写在控件内的组件
        /// </summary>
        public Collection<DependencyObject> Components
        {
            get { return components; }
        }

        /// <summary>
        /// 获取或设置内核组件
        /// </summary>
        public CoreComponent CoreComponent
        {
            get { return (CoreComponent)GetValue(CoreComponentProperty); }
            set { SetValue(CoreComponentProperty, value); }
        }

        /// <summary>
        /// 获取或设置数据组件
        /// </summary>
        public DataComponent DataComponent
        {
            get { return (DataComponent)GetValue(DataComponentProperty); }
            set { SetValue(DataComponentProperty, value); }
        }

        /// <summary>
        /// 获取或设置UI组件
        /// </summary>
        public UIComponent UIComponent
        {
            get { return (UIComponent)GetValue(UIComponentProperty); }
            set { SetValue(UIComponentProperty, value); }
        }

        /// <summary>
        /// 获取或设置坐标系
        /// </summary>
        public D3CoordinateTable CoordinateTable
        {
            get { return (D3CoordinateTable)GetValue(CoordinateTableProperty); }
            set { SetValue(CoordinateTableProperty, value); }
        }

        /// <summary>
        /// 获取或设置3D插件集合
        /// </summary>
        public Plugin3DCollection Plugin3Ds
        {
            get { return (Plugin3DCollection)GetValue(Plugin3DsProperty); }
            set { SetValue(Plugin3DsProperty, value); }
        }

        /// <summary>
        /// 获取或设置2D插件集合
        /// </summary>
        public Plugin2DCollection Plugin2Ds
        {
            get { return (Plugin2DCollection)GetValue(Plugin2DsProperty); }
            set { SetValue(Plugin2DsProperty, value); }
        }

        /// <summary>
        /// 获取或设置数据集合，设置后重建所有数据图形
        /// </summary>
        public List<ID3DataSeries> DataSeriesCollection
        {
            get { return (List<ID3DataSeries>)GetValue(DataSeriesCollectionProperty); }
            set { SetValue(DataSeriesCollectionProperty, value); }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// 设置相机位置、视线方向和上方向
        /// </summary>
        public void SetCameraInfo(Point3D position, Vector3D lookDirection, Vector3D upDirection)
        {
            viewport.Camera.Position = position;
            viewport.Camera.LookDirection = lookDirection;
            viewport.Camera.UpDirection = upDirection;
        }

        /// <summary>
        /// 按类型放置组件
        /// </summary>
        private void SetComponent(DependencyObject component)
        {
            if (component is CoreComponent)
            {
                CoreComponent = (CoreComponent)component;
            }
            else if (component is DataComponent)
            {
                DataComponent = (DataComponent)component;
            }
            else if (component is UIComponent)
            {
                UIComponent = (UIComponent)component;
            }
            else if (component is D3CoordinateTable)
            {
                CoordinateTable = (D3CoordinateTable)component;
            }
            else if (component is D3Plugin)
            {
                Plugin3Ds.Add((D3Plugin)component);
                CoreComponent.UpdatePlugin3Ds(null, Plugin3Ds);
            }
            else if (component is D2Plugin)
            {
                Plugin2Ds.Add((D2Plugin)component);
                CoreComponent.UpdatePlugin2Ds(null, Plugin2Ds);
            }
        }

        private static void CoreComponent_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            D3Chart chart = (D3Chart)d;
            CoreComponent core = (CoreComponent)e.NewValue;
            if (core != null)
            {
                core.Chart = chart;
                core.UpdateCoreComponent();
            }
        }

        private static void DataComponent_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            D3Chart chart = (D3Chart)d;
            if (chart.CoreComponent != null)
            {
                chart.CoreComponent.UpdateDataComponent((DataComponent)e.OldValue, (DataComponent)e.NewValue);
            }
        }

        private static void UIComponent_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            D3Chart chart = (D3Chart)d;
            UIComponent ui = (UIComponent)e.NewValue;
            //UI组件未指定视图时使用控件自带的视图和面板
            if (ui != null && ui.Viewport == null)
            {
                ui.Viewport = chart.viewport;
            }
            if (ui != null && ui.GridPanel == null)
            {
                ui.GridPanel = chart.gridPanel;
            }
            if (chart.CoreComponent != null)
            {
                chart.CoreComponent.UpdateUIComponent((UIComponent)e.OldValue, ui);
            }
        }

        private static void CoordinateTable_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            D3Chart chart = (D3Chart)d;
            if (chart.CoreComponent != null)
            {
                chart.CoreComponent.UpdateCoordinateTable((D3CoordinateTable)e.OldValue, (D3CoordinateTable)e.NewValue);
            }
        }

        private static void Plugin3Ds_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            D3Chart chart = (D3Chart)d;
            if (chart.CoreComponent != null)
            {
                chart.CoreComponent.UpdatePlugin3Ds((Plugin3DCollection)e.OldValue, (Plugin3DCollection)e.NewValue);
            }
        }

        private static void Plugin2Ds_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            D3Chart chart = (D3Chart)d;
            if (chart.CoreComponent != null)
            {
                chart.CoreComponent.UpdatePlugin2Ds((Plugin2DCollection)e.OldValue, (Plugin2DCollection)e.NewValue);
            }
        }

        private static void DataSeriesCollection_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            D3Chart chart = (D3Chart)d;
            if (chart.CoreComponent != null)
            {
                chart.CoreComponent.UpdateDataSeriesCollection((List<ID3DataSeries>)e.OldValue, (List<ID3DataSeries>)e.NewValue);
            }
        }

        #endregion Methods

        #region 变量

        private DHModeling.Toolkit.HelixViewport3D viewport;

        private Grid gridPanel;

        private ComponentCollection components;

        #endregion 变量

        /// <summary>
        /// 组件集合，加入的组件即放到图形上
        /// </summary>
        private class ComponentCollection : Collection<DependencyObject>
        {
            private D3Chart chart;

            public ComponentCollection(D3Chart chart)
            {
                this.chart = chart;
            }

            protected override void InsertItem(int index, DependencyObject item)
            {
                base.InsertItem(index, item);
                chart.SetComponent(item);
            }
        }
    }

    #endregion D3Chart
}
