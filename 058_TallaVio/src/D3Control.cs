using System;
using System.Windows;
using System.Windows.Media.Media3D;

namespace TallaVio
{
    #region D3Control

    /// <summary>
    /// Provides an abstract class for D3 graphics.
    /// </summary>
    public abstract class D3Control : ModelVisual3D
    {
        /// <summary>
        /// Identifies the Chart dependency property.
        /// </summary>
        public static readonly DependencyProperty ChartProperty
            = DependencyProperty.Register("Chart", typeof(D3Chart), typeof(D3Control), new FrameworkPropertyMetadata(null));

        #region Properties

        /// <summary>
        /// 获取或设置D3Chart控件
        /// </summary>
        public D3Chart Chart
        {
            // Unset until the core component assigns it; every derived value below stays at zero
            // until Update runs with a chart attached.
            get { return (D3Chart)GetValue(ChartProperty); }
            set { SetValue(ChartProperty, value); }
        }

        /// <summary>
        /// 获取坐标原点，为自动计算值
        /// </summary>
        protected Point3D Origin
        {
            get { return origin; }
        }

        /// <summary>
        /// 获取坐标尺寸，为自动计算值
        /// </summary>
        protected Size3D Size
        {
            get { return size; }
        }

        /// <summary>
        /// 获取或设置坐标各个轴的范围，为自动计算值
        /// </summary>
        protected Range3D Range
        {
            get { return range; }
            set { range = value; }
        }

        /// <summary>
        /// 获取坐标系X轴单位量程
        /// </summary>
        protected double UnitX
        {
            get { return unitX; }
        }

        /// <summary>
        /// 获取坐标系Y轴单位量程
        /// </summary>
        protected double UnitY
        {
            get { return unitY; }
        }

        /// <summary>
        /// 获取坐标系Z轴单位量程
        /// </summary>
        protected double UnitZ
        {
            get { return unitZ; }
        }

        /// <summary>
        /// 获取数据组件
        /// </summary>
        protected DataComponent DataComponent
        {
            // Null whenever Chart is null, so callers must check before use.
            get { return Chart != null ? Chart.DataComponent : null; }
        }

        /// <summary>
        /// 获取界面组件
        /// </summary>
        protected UIComponent UIComponent
        {
            get { return Chart != null ? Chart.UIComponent : null; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// 强制更新控件
        /// </summary>
        public abstract void ForceUpdate();

        /// <summary>
        /// 更新控件
        /// </summary>
        public virtual void Update()
        {
            //如果UI组件为空
            if (UIComponent == null)
            {
                return;
            }
            //如果数据组件为空
            if (DataComponent == null)
            {
                return;
            }
            //获取原点坐标
            origin = UIComponent.GetOrigin();
            //获取显示尺寸
            size = UIComponent.GetSize();
            //获取数据范围
            range = DataComponent.GetRange();
            //获取坐标系X轴单位量程
            unitX = (Range.XMax - Range.XMin) / Size.Length;
            //获取坐标系Y轴单位量程
            unitY = (Range.YMax - Range.YMin) / Size.Width;
            //获取坐标系Z轴单位量程
            unitZ = (Range.ZMax - Range.ZMin) / Size.Height;
            //添加控件
            AddControl(this);
        }

        /// <summary>
        /// 添加控件
        /// </summary>
        /// <param name="control"></param>
        protected virtual void AddControl(D3Control control)
        {
            UIComponent.AddControl(control);
        }

        /// <summary>
        /// 移除控件
        /// </summary>
        /// <param name="control"></param>
        protected virtual void RemoveControl(D3Control control)
        {
            UIComponent.RemoveControl(control);
        }

        /// <summary>
        /// 数据点数据转换到平面坐标点
        /// </summary>
        /// <param name="datapoint"></param>
        /// <returns></returns>
        protected virtual Point3D TransformToPoint3D(ID3DataPoint datapoint)
        {
            // Maps a data value into view space. With XMin 0, UnitX 0.2 and Origin.X 0, a data X
            // of 50 lands at 250. A zero unit makes these divisions infinite or NaN.
            double x = (datapoint.X - Range.XMin) / UnitX + Origin.X;
            double y = (datapoint.Y - Range.YMin) / UnitY + Origin.Y;
            double z = (datapoint.Z - Range.ZMin) / UnitZ + Origin.Z;
            return new Point3D(x, y, z);
        }

        #endregion Methods

        #region Private带变量

        /// <summary>
        /// 图形原点
        /// </summary>
        private Point3D origin;

        /// <summary>
        /// 图形尺寸
        /// </summary>
        private Size3D size;

        /// <summary>
        /// 数据取值范围
        /// </summary>
        private Range3D range;

        /// <summary>
        /// X轴单位跨度
        /// </summary>
        private double unitX;

        /// <summary>
        /// Y轴单位跨度
        /// </summary>
        private double unitY;

        /// <summary>
        /// Z轴单位跨度
        /// </summary>
        private double unitZ;

        #endregion Private带变量
    }

    #endregion D3Control

    #region D3CoordinateTable

    /// <summary>
    /// Provides an abstract class for coordinate tables.
    /// </summary>
    public abstract class D3CoordinateTable : D3Control
    {
    }

    #endregion
}
