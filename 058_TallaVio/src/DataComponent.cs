using System.Windows;

namespace TallaVio
{
    #region DataComponent

    /// <summary>
    /// 数据组件基类
    /// </summary>
    public abstract class DataComponent : DependencyObject
    {
        /// <summary>
        /// Identifies the Chart dependency property.
        /// </summary>
        public static readonly DependencyProperty ChartProperty
            = DependencyProperty.Register("Chart", typeof(D3Chart), typeof(DataComponent));

        #region Properties

        /// <summary>
        /// 获取或设置D3Chart控件
        /// </summary>
        public D3Chart Chart
        {
            get { return (D3Chart)GetValue(ChartProperty); }
            set { SetValue(ChartProperty, value); }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// 获取各个坐标轴的最大值和最小值
        /// </summary>
        /// <returns></returns>
        public abstract Range3D GetRange();

        /// <summary>
        /// 更新数据
        /// </summary>
        public abstract void Update();

        /// <summary>
        /// By default a forced update does the same work as Update.
        /// </summary>
        public virtual void ForceUpdate()
        {
            Update();
        }

        #endregion Methods
    }

    #endregion

    #region CommonDataComponent

    /// <summary>
    /// 通用数据组件
    /// </summary>
    public class CommonDataComponent : DataComponent
    {
        #region DependencyProperty

        /// <summary>
        /// Identifies the XMax dependency property.
        /// </summary>
        public static readonly DependencyProperty XMaxProperty
            = DependencyProperty.Register("XMax", typeof(double), typeof(CommonDataComponent));

        /// <summary>
        /// Identifies the XMin dependency property.
        /// </summary>
        public static readonly DependencyProperty XMinProperty
            = DependencyProperty.Register("XMin", typeof(double), typeof(CommonDataComponent));

        /// <summary>
        /// Identifies the YMax dependency property.
        /// </summary>
        public static readonly DependencyProperty YMaxProperty
            = DependencyProperty.Register("YMax", typeof(double), typeof(CommonDataComponent));

        /// <summary>
        /// Identifies the YMin dependency property.
        /// </summary>
        public static readonly DependencyProperty YMinProperty
            = DependencyProperty.Register("YMin", typeof(double), typeof(CommonDataComponent));

        /// <summary>
        /// Identifies the ZMax dependency property.
        /// </summary>
        public static readonly DependencyProperty ZMaxProperty
            = DependencyProperty.Register("ZMax", typeof(double), typeof(CommonDataComponent));

        /// <summary>
        /// Identifies the ZMin dependency property.
        /// </summary>
        public static readonly DependencyProperty ZMinProperty
            = DependencyProperty.Register("ZMin", typeof(double), typeof(CommonDataComponent));

        #endregion DependencyProperty

        #region Properties

        /// <summary>
        /// 获取或设置X轴的最大值
        /// </summary>
        public double XMax
        {
            get { return (double)GetValue(XMaxProperty); }
            set { SetValue(XMaxProperty, value); }
        }

        /// <summary>
        /// 获取或设置X轴的最小值
        /// </summary>
        public double XMin
        {
            get { return (double)GetValue(XMinProperty); }
            set { SetValue(XMinProperty, value); }
        }

        /// <summary>
        /// 获取或设置Y轴的最大值
        /// </summary>
        public double YMax
        {
            get { return (double)GetValue(YMaxProperty); }
            set { SetValue(YMaxProperty, value); }
        }

        /// <summary>
        /// 获取或设置Y轴的最小值
        /// </summary>
        public double YMin
        {
            get { return (double)GetValue(YMinProperty); }
            set { SetValue(YMinProperty, value); }
        }

        /// <summary>
        /// 获取或设置Z轴的最大值
        /// </summary>
        public double ZMax
        {
            get { return (double)GetValue(ZMaxProperty); }
            set { SetValue(ZMaxProperty, value); }
        }

        /// <summary>
        /// 获取或设置Z轴的最小值
        /// </summary>
        public double ZMin
        {
            get { return (double)GetValue(ZMinProperty); }
            set { SetValue(ZMinProperty, value); }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// 获取各个坐标轴的最大值和最小值
        /// </summary>
        /// <returns></returns>
        public override Range3D GetRange()
        {
            // Returns the range exactly as set; min is not checked to be below max, and unset
            // properties are 0.
            return new Range3D() { XMax = XMax, XMin = XMin, YMax = YMax, YMin = YMin, ZMax = ZMax, ZMin = ZMin };
        }

        /// <summary>
        /// Ranges come only from the dependency properties, so there is nothing to recompute.
        /// </summary>
        public override void Update()
        {
        }

        #endregion Methods
    }

    #endregion CommonDataComponent
}
