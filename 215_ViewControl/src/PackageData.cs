/*
 * Fits a straight line through the first and last raw sample points and works out two endpoints
 * that keep that line inside a given axis range for drawing. CalKBAndXYDrawData derives the slope
 * and intercept, stores them with SetKBValue, then tests each endpoint with CheckPoint. An
 * endpoint inside the range keeps its raw X; one outside is moved to the left or right axis edge,
 * then clamped in Y by CalXYDrawData. The class also owns a Pen and saves or restores k, b, pen
 * colour and the display flag as XML children through ExtFun.
 */
using System.Drawing;
using System.Xml;

using ObdeVio;
namespace ViewControl
{
    public class PackageData
    {
        const string XML_COLOR = "Color";
        const string XML_SLOP = "Slop";
        const string XML_ISDISPLAY = "IsDisplay";
        const string XML_K = "K";
        const string XML_B = "B";
        //坐标点集合
        public float[] m_XDrawData;
        public float[] m_YDrawData;

        //原始点集合
        public float[] m_XRealData;
        public float[] m_YRealData;

        public PointF[] m_Point;

        public Pen m_Pen = null;

        public float m_K = 0;  //斜率

        public float m_B = 0;  //截距

        public bool m_IsDisplay = true;

        public PackageData()
        {
            // Index 0 holds the left endpoint and index 1 the right; CalKBAndXYDrawData writes
            // into these arrays in place, so they need two slots before it runs.
            m_XDrawData = new float[2];
            m_YDrawData = new float[2];
            m_Point = new PointF[2];
        }

        public void CalKBAndXYDrawData(double xCoorMin, double xCoorMax,
            double yCoorMin, double yCoorMax)
        {
            //计算KB值
            float k = 0, b = 0;

            // Needs at least two X values and at least as many Y values as X values; otherwise k,
            // b and the draw points keep their previous values.
            if (m_XRealData != null && m_YRealData != null
                && m_XRealData.Length >= 2 && m_YRealData.Length >= m_XRealData.Length)
            {
                // Only the first and last samples define the line; the points between them are
                // ignored.
                float x = m_XRealData[m_XRealData.Length - 1] - m_XRealData[0];//X2 - X1
                float y = m_YRealData[m_XRealData.Length - 1] - m_YRealData[0];//Y2 - Y1

                // Equal first and last X gives no slope, so nothing is updated.
                if (x != 0)
                {
                    // Example: points (0,1) and (3,3) give y/x = 2/3 before rounding; b is then
                    // taken from the rounded k, so the line still passes through the first point.
                    k = ObdeVio.ExtFun.Round((y / x), 3);  //y / x
                    b = m_YRealData[0] - k * m_XRealData[0]; //Y1 - (y/x) * X1

                    SetKBValue(k, b);

                    float xOldValue1 = m_XRealData[0];
                    // For the last point, the Y taken from the line can differ slightly from the
                    // raw Y2 because k was rounded.
                    float yOldValue1 = GetYValue(xOldValue1);
                    float xOldValue2 = m_XRealData[m_XRealData.Length - 1];
                    float yOldValue2 = GetYValue(xOldValue2);

                    BorderPosition pos1 = CheckPoint(xOldValue1, yOldValue1, xCoorMin, xCoorMax, yCoorMin, yCoorMax);
                    BorderPosition pos2 = CheckPoint(xOldValue2, yOldValue2, xCoorMin, xCoorMax, yCoorMin, yCoorMax);

                    // An outside endpoint is not clipped along its own X; it is replaced by the
                    // line evaluated at xCoorMin, with Y clamped to the range.
                    if (pos1 == BorderPosition.Innner)
                    {
                        m_XDrawData[0] = m_XRealData[0];
                        m_YDrawData[0] = GetYValue(m_XDrawData[0]);
                    }
                    else
                    {
                        CalXYDrawData((float)xCoorMin, (float)yCoorMin, (float)yCoorMax, ref m_XDrawData[0], ref m_YDrawData[0]);
                    }

                    if (pos2 == BorderPosition.Innner)
                    {
                        m_XDrawData[1] = m_XRealData[m_XRealData.Length - 1];
                        m_YDrawData[1] = GetYValue(m_XDrawData[1]);
                    }
                    else
                    {
                        CalXYDrawData((float)xCoorMax, (float)yCoorMin, (float)yCoorMax, ref m_XDrawData[1], ref m_YDrawData[1]);
                    }
                }
            }
        }



        /// <summary>
        /// 检查点是否在显示范围内
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="xCoorMin"></param>
        /// <param name="xCoorMax"></param>
        /// <param name="yCoorMin"></param>
        /// <param name="yCoorMax"></param>
        /// <returns></returns>
        BorderPosition CheckPoint(float x, float y, double xCoorMin, double xCoorMax, double yCoorMin, double yCoorMax)
        {
            BorderPosition lp = BorderPosition.Out;
            // Bounds are inclusive, so a point exactly on an edge counts as inside.
            if (x >= xCoorMin && x <= xCoorMax && y >= yCoorMin && y <= yCoorMax)
            {
                lp = BorderPosition.Innner;
            }
            return lp;
        }

        //设置KB值
        public void SetKBValue(float k, float b)
        {
            m_K = k;
            m_B = b;
        }

        protected float GetYValue(float xValue)
        {
            return ((m_K * xValue) + m_B);
        }

        protected float GetXValue(float yValue)
        {
            // Divides by k; CalXYDrawData does not call it for a horizontal line (k = 0).
            return ((yValue - m_B) / m_K);
        }

        /// <summary>
        /// Evaluates the line at xValue. If that Y lies outside [yCoorMin, yCoorMax], the point
        /// slides along the line to where it crosses the bound; a horizontal line, which never
        /// crosses it, keeps xValue.
        /// </summary>
        protected void CalXYDrawData(float xValue, float yCoorMin, float yCoorMax, ref float xDraw, ref float yDraw)
        {
            // Example: k = 2, b = 0, xValue = 10 and a Y range of [0, 5] give Y = 20, above the
            // range, so yDraw = 5 and xDraw = (5 - 0) / 2 = 2.5.
            float yOldValue = GetYValue(xValue);
            if (yOldValue < yCoorMin)
            {
                yDraw = yCoorMin;
                xDraw = (m_K != 0) ? GetXValue(yCoorMin) : xValue;
            }
            else if (yOldValue >= yCoorMin && yOldValue <= yCoorMax)
            {
                yDraw = yOldValue;
                xDraw = xValue;
            }
            else
            {
                yDraw = yCoorMax;
                xDraw = (m_K != 0) ? GetXValue(yCoorMax) : xValue;
            }
        }

        /// <summary>
        /// 创建Pen
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        Pen CreatePen(Color color)
        {
            return new Pen(color, 1);
        }

        /// <summary>
        /// 设置Pen
        /// </summary>
        /// <param name="color"></param>
        public void SetPenColor(Color color)
        {
            // The old pen is disposed before it is replaced, so its drawing resource is released
            // rather than left behind.
            DisposePen();
            m_Pen = CreatePen(color);
        }

        /// <summary>
        /// 保存布局
        /// </summary>
        /// <param name="element"></param>
        public virtual void SaveLayOut(XmlElement element)
        {
            ObdeVio.ExtFun.AddChild(element, XML_K, m_K);
            ObdeVio.ExtFun.AddChild(element, XML_B, m_B);
            // m_Pen must already be set through SetPenColor or LoadLayOut, because its colour is
            // read here.
            ObdeVio.ExtFun.AddChild(element, XML_COLOR, m_Pen.Color.ToArgb());
            ObdeVio.ExtFun.AddChild(element, XML_ISDISPLAY, (m_IsDisplay ? 1 : 0));
        }

        /// <summary>
        /// 读取布局
        /// </summary>
        /// <param name="node"></param>
        public virtual void LoadLayOut(XmlNode node)
        {
            // The starting values 0 (colour) and 1 (shown) are what remain if GetValue does not
            // assign the ref.
            int value1 = 0;
            ObdeVio.ExtFun.GetValue(node, XML_COLOR, ref value1);
            SetPenColor(Color.FromArgb(value1));

            int value2 = 1;
            ObdeVio.ExtFun.GetValue(node, XML_ISDISPLAY, ref value2);
            // Any stored value other than 1 means the line is hidden.
            m_IsDisplay = (value2 == 1);

            // K and B are read straight into the fields, and the draw points are not recomputed
            // here.
            ObdeVio.ExtFun.GetValue(node, XML_K, ref m_K);
            ObdeVio.ExtFun.GetValue(node, XML_B, ref m_B);
        }

        /// <summary>
        /// 释放Pen
        /// </summary>
        public void DisposePen()
        {
            if (m_Pen != null)
            {
                m_Pen.Dispose();
                m_Pen = null;
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Releasing the pen is the only cleanup this class does.
            DisposePen();
        }
    }
}
