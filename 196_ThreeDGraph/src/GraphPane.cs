using System.Drawing;

namespace ThreeDGraph
{
    /// <summary>
    /// 坐标轴刻度方式
    /// </summary>
    public enum AxisType
    {
        Linear,
        Log
    }

    /// <summary>
    /// 文字样式
    /// </summary>
    public class FontSpec
    {
        private Color m_FontColor = Color.White;

        public Color FontColor
        {
            get { return m_FontColor; }
            set { m_FontColor = value; }
        }
    }

    /// <summary>
    /// 坐标轴标题：显示为单位文字
    /// </summary>
    public class AxisTitle
    {
        private FontSpec m_FontSpec = new FontSpec();

        public string Unit { get; set; }

        public FontSpec FontSpec
        {
            get { return m_FontSpec; }
        }
    }

    /// <summary>
    /// 坐标轴范围。IsAuto为true时范围取自数据，设置Min或Max后固定
    /// </summary>
    public class AxisScale
    {
        private double m_Min;
        private double m_Max = 1;
        private FontSpec m_FontSpec = new FontSpec();

        public bool IsAuto { get; set; }

        public double Min
        {
            get { return m_Min; }
            set { m_Min = value; IsAuto = false; }
        }

        public double Max
        {
            get { return m_Max; }
            set { m_Max = value; IsAuto = false; }
        }

        public FontSpec FontSpec
        {
            get { return m_FontSpec; }
        }

        internal void SetAuto(double min, double max)
        {
            m_Min = min;
            m_Max = max;
        }
    }

    /// <summary>
    /// 坐标轴
    /// </summary>
    public class Axis
    {
        private AxisTitle m_Title = new AxisTitle();
        private AxisScale m_Scale = new AxisScale();

        public AxisType Type { get; set; }

        public AxisTitle Title
        {
            get { return m_Title; }
        }

        public AxisScale Scale
        {
            get { return m_Scale; }
        }
    }

    /// <summary>
    /// 切片图绘图区：横轴(XAxis)与纵轴(YAxis)及其刻度小数位数
    /// </summary>
    public class GraphPane
    {
        private Axis m_XAxis = new Axis();
        private Axis m_YAxis = new Axis();

        public GraphPane()
        {
            // 横轴范围随数据，纵轴范围由调用者给定(线序号或阶次范围)
            m_XAxis.Scale.IsAuto = true;
        }

        public Axis XAxis
        {
            get { return m_XAxis; }
        }

        public Axis YAxis
        {
            get { return m_YAxis; }
        }

        public int XAxisDigital { get; set; }

        public int YAxisDigital { get; set; }
    }
}
