/*
 * Draws one value as a vertical pseudo-3D bar with a labelled, colour-banded scale on its right.
 * SetValue clamps the value to the coordinate range held in m_BarParam and picks the bar brush
 * from the two alarm thresholds. Draw first calls CalBar, which lays out the unit, label, tick,
 * axis and bar rectangles from right to left across m_BackGround and works out the bar's extent.
 * It then paints the labels, alarm bands, ticks and axis, and finally the bar through Draw3D.
 * CalBar rewrites all the layout fields on every Draw, so they hold nothing until the first Draw.
 */
using Algorithm;
using ObdeVio;
using DisplayCommon;
using System;
using System.Windows.Media;
using System.Windows;

namespace ViewControl
{
    /// <summary>
    /// 画柱状图类
    /// </summary>
    class DrawBar : BaseDraw
    {
        /// <summary>
        /// Distance in pixels from the bottom of m_LineRect to the upper edge of the value bar.
        /// CalHeight writes it and Draw3D reads it.
        /// </summary>
        private float m_fValidHeight;  //有效数据的高度，这是针对设置负值时候使用的
        /// <summary>
        /// Distance from the bottom of m_LineRect to the lower edge of the value bar. Together with
        /// m_fValidHeight it makes the bar span from the zero line to the value, for positive and
        /// negative values alike.
        /// </summary>
        private float m_fValidBottom;  //有效数据距离最底端的高度，这是针对设置负值时候使用的

        /// <summary>
        /// Tick labels in ascending order, with index 0 holding the coordinate minimum. Its length
        /// also sets how many tick and label rectangles CalEveryScaleRect and CalEverySVRect
        /// create.
        /// </summary>
        string[] m_ScaleString;   //Y 坐标 每个刻度对应的数值
        System.Drawing.Font m_ScaleStringFont;



        System.Drawing.RectangleF m_UintRect;  //摆放单位的矩形框
        System.Drawing.RectangleF m_SVRect;    //摆放刻度数字的矩形框
        System.Drawing.RectangleF m_ScaleRect;    //摆放刻度的矩形框
        System.Drawing.RectangleF m_AxisRect;     //摆放坐标轴的矩形框
        System.Drawing.RectangleF m_LineRect;      //摆放数据柱状图的矩形框

        /// <summary>
        /// One rectangle per label, at the same index as m_ScaleString. Its height is the measured
        /// text width because labels are drawn rotated.
        /// </summary>
        System.Drawing.RectangleF[] m_EverySVRect;
        /// <summary>
        /// Zero-height rectangles marking each tick, with index 0 at the top of m_ScaleRect and ten
        /// ticks per label step.
        /// </summary>
        System.Drawing.RectangleF[] m_EveryScaleRect;

        BarParam m_BarParam;


        /// <summary>
        /// Brush for the value bar, reassigned by GetBrush on every SetValue. It refers to one of
        /// the existing brushes, not a new one.
        /// </summary>
        System.Drawing.SolidBrush m_DataBrush;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="forceBrush">强制使用该画刷</param>
        /// <param name="siganl">通道信号</param>
        /// <param name="displayString">显示的字符串</param>
        public DrawBar(System.Drawing.SolidBrush forceBrush, Signal siganl, string displayString, float upValue1, float upValue2)
            : base(forceBrush)
        {
            m_ScaleStringFont = new System.Drawing.Font("Microsoft YaHei", 9f, System.Drawing.FontStyle.Regular);

            // m_BarParam must exist before SetValue, which clamps against its coordinate range and
            // reads its alarm thresholds.
            m_BarParam = new BarParam(400,400,-400,-400,upValue1,upValue2);
            SetValue(0);
            SetDisplayString(displayString);
        }


        /// <summary>
        /// 判断实测的统计值是否有效
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool IsJianCeStatValueValid(float val)
        {
            // Only an exact zero counts as invalid. Any other value, negative ones included, is
            // valid.
            if (val == 0)
                return false;
            else
                return true;

        }
        /// <summary>
        /// 判断非实测的统计值是否有效
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool IsFeiJianCeStatValueValid(float val)
        {
            if(val == 0)
                return false;
            return true;
        }

        /// <summary>
        /// 获取当前的颜色值
        /// </summary>
        private bool GetBrush(out System.Drawing.SolidBrush brush)
        {
            bool hasChanged = true;
            // A forced brush overrides all alarm colouring and reports no change.
            if (m_IsForceUseBurush)
            {
                hasChanged = false;
                brush = m_ForceBrush;
                return false;
            }

            // Magnitudes from UpValue1 up to just below UpValue2 keep this brush.
            brush = m_BarParam.m_BrushForUpValue1;

            // The magnitude picks the brush, so negative values alarm the same way as positive
            // ones. With thresholds 155 and 260: 300 gives the UpValue2 brush, -200 keeps the
            // UpValue1 brush, and 100 falls back to the normal brush and returns false.
            double dAbsValue = Math.Abs(m_dValue);
            if (dAbsValue >= m_BarParam.m_UpValue2)
            {
                brush = m_BarParam.m_BrushForUpValue2;
            }
            // This test runs last, so a magnitude below UpValue1 wins even if the UpValue2 test
            // also matched.
            if (dAbsValue < m_BarParam.m_UpValue1)
            {
                brush = m_BrushForNomalValue;
                hasChanged = false;
            }
            return hasChanged;
        }

        /// <summary>
        /// The bar brush picks up the new thresholds only at the next SetValue. The bands in Draw
        /// read them directly.
        /// </summary>
        public void SetAlarmLevel(float alarm1, float alarm2)
        {
            m_BarParam.m_UpValue1 = alarm1;
            m_BarParam.m_UpValue2 = alarm2;
        }


        #region 设置坐标值

        /// <summary>
        /// 设置上限值
        /// </summary>
        /// <param name="dValue"></param>
        public override void SetSignalMaxCoordValue(double dValue)
        {
            m_BarParam.SetSignalMaxCoordValue( dValue);
        }

        /// <summary>
        /// 设置下限值
        /// </summary>
        /// <param name="dValue"></param>
        public override void SetSignalMinCoordValue(double dValue)
        {
            m_BarParam.SetSignalMinCoordValue(dValue);
        }


        /// <summary>
        /// 设置当前图像显示值
        /// </summary>
        /// <param name="dValue"></param>
        public override bool SetValue(double dValue)
        {

            // Clamping keeps the bar height computed in CalHeight inside m_LineRect.
            if (dValue > m_BarParam.m_dMaxCoordValue)               //溢出保护
                dValue = m_BarParam.m_dMaxCoordValue;
            if (dValue < m_BarParam.m_dMinCoordValue)               //溢出保护
                dValue = m_BarParam.m_dMinCoordValue;

            m_dValue = dValue;

            // Returns true when no forced brush is set and the magnitude is at least UpValue1.
            return GetBrush(out m_DataBrush);
        }
        #endregion


        #region 绘图
        /// <summary>
        /// 绘图
        /// </summary>
        /// <param name="graphics">画布</param>
        public override void Draw(System.Drawing.Graphics graphics)
        {
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
            System.Drawing.Drawing2D.Matrix oldMatrix = graphics.Transform;
            // Layout must be recalculated first because every rectangle used below depends on the
            // current background size and the scale labels.
            CalBar(graphics);       //计算出图像每个矩形的位置
            //------------------------------------------
            bool IsShowDisplayString = m_BarParam.m_IsShowDisplayString;//判断是否需要画展示名称和单位
            bool IsShowSetCoordinate = m_BarParam.m_IsShowSetCoordinate;  //判断是否需要画坐标和刻度值
            string DisplayString = m_DisplayString;//需要展示的名称和单位

            // maxAlarm is the upper threshold and minAlarm the lower one. Each band drawn below is
            // mirrored onto the negative side at equal height.
            double maxAlarm = m_BarParam.m_UpValue2;
            double minAlarm = m_BarParam.m_UpValue1;
            double maxValue = m_BarParam.m_dMaxCoordValue;
            double minValue = m_BarParam.m_dMinCoordValue;
            System.Drawing.SolidBrush brushForNormal = m_BrushForNomalValue;
            if (m_IsForceUseBurush)
                brushForNormal = m_ForceBrush;

            System.Drawing.SolidBrush brushForUpValue2 = m_BarParam.m_BrushForUpValue2;
            if (m_IsForceUseBurush)
                brushForUpValue2 = m_ForceBrush;

            System.Drawing.SolidBrush brushForUpValue1 = m_BarParam.m_BrushForUpValue1;
            if (m_IsForceUseBurush)
                brushForUpValue1 = m_ForceBrush;

            //计算文本位置缩小在指定的范围矩形内
            if (IsShowDisplayString)
            {
                System.Drawing.SizeF sizeNameAndUnit = graphics.MeasureString(DisplayString,  m_StyleParamter.FontTitle);
                // Rotating by -90 degrees about this point makes the text read upwards. Adding
                // half the text width to Y centres it vertically in m_UintRect.
                System.Drawing.PointF pointNameAndUnit = new System.Drawing.PointF(m_UintRect.X, m_UintRect.Y + m_UintRect.Height / 2 + sizeNameAndUnit.Width / 2);

                matrix.Reset();
                matrix.RotateAt(-90, pointNameAndUnit, System.Drawing.Drawing2D.MatrixOrder.Append);
                graphics.Transform = matrix;

                graphics.DrawString(DisplayString, m_StyleParamter.FontTitle, new System.Drawing.SolidBrush(m_StyleParamter.ClrTitle), m_UintRect.X, m_UintRect.Y + m_UintRect.Height / 2 + sizeNameAndUnit.Width / 2);

                // Restores the saved transform so later drawing is not rotated.
                graphics.Transform = oldMatrix;
            }

            if (IsShowSetCoordinate)
            {
                System.Drawing.PointF pointScaleValue = new System.Drawing.PointF(0, 0);
                for (int i = 0; i < m_ScaleString.Length; i++)
                {
                    // Each label is rotated about the bottom-left corner of its rectangle, so it
                    // reads upwards from that corner.
                    pointScaleValue.X = m_EverySVRect[i].X;
                    pointScaleValue.Y = m_EverySVRect[i].Bottom;

                    matrix.Reset();
                    matrix.RotateAt(-90, pointScaleValue, System.Drawing.Drawing2D.MatrixOrder.Append);
                    graphics.Transform = matrix;

                    //画刻度数值
                    graphics.DrawString(m_ScaleString[i], m_ScaleStringFont, new System.Drawing.SolidBrush(m_StyleParamter.ClrYAxis), m_EverySVRect[i].X, m_EverySVRect[i].Bottom);
                }
                graphics.Transform = oldMatrix;

                //------------------------------------------------------------
                //画超限区域上矩形
                if (maxAlarm < maxValue)
                {
                    float CoordInAlarm = (float)((maxValue - Math.Max(minValue, maxAlarm)) / (maxValue - minValue) * m_ScaleRect.Height);
                    graphics.FillRectangle(brushForUpValue2, m_ScaleRect.X,
                        m_ScaleRect.Y, m_ScaleRect.Width, CoordInAlarm);

                    graphics.FillRectangle(brushForUpValue2, m_ScaleRect.X,
                        m_ScaleRect.Y + m_ScaleRect.Height - CoordInAlarm,m_ScaleRect.Width, CoordInAlarm);
                }

                // The lower-threshold bands are drawn only when both thresholds lie within the
                // range of long and maxAlarm exceeds minAlarm.
                if (maxAlarm < long.MaxValue && minAlarm > long.MinValue)
                {
                    if (maxAlarm > minAlarm)
                    {
                        // bottom is the height of maxAlarm above the scale bottom, and height is
                        // the span from minAlarm to maxAlarm. With -400..400, thresholds 155 and
                        // 260 and 400 px, bottom is 330, height 52.5 and top 70. That gives bands
                        // for 155..260 and for its mirror -260..-155.
                        float bottom = (float)((Math.Min(maxAlarm, maxValue) - minValue) / (maxValue - minValue) * m_ScaleRect.Height);
                        float height = (float)((Math.Min(maxAlarm, maxValue) - Math.Max(minAlarm, minValue)) / (maxValue - minValue) * m_ScaleRect.Height);
                        float top = (float)((maxValue - Math.Max(minValue, maxAlarm)) / (maxValue - minValue) * m_ScaleRect.Height);

                        graphics.FillRectangle(brushForUpValue1, m_ScaleRect.X, m_ScaleRect.Bottom - bottom, m_ScaleRect.Width, height);
                        graphics.FillRectangle(brushForUpValue1, m_ScaleRect.X, m_ScaleRect.Bottom - top - height, m_ScaleRect.Width, height);

                    }
                }

                // Normal band centred on zero, from -minAlarm to minAlarm. With the same numbers,
                // bottom is 277.5 and height 155, covering 155 down to -155.
                if (minAlarm > minValue)
                {
                    float bottom = (float)((Math.Min(maxValue, minAlarm) - minValue) / (maxValue - minValue) * m_ScaleRect.Height);
                    float height = (float)((Math.Abs(Math.Min(maxValue, minAlarm)) * 2) / (maxValue - minValue) * m_ScaleRect.Height);

                    graphics.FillRectangle(brushForNormal, m_ScaleRect.X, m_ScaleRect.Bottom - bottom, m_ScaleRect.Width, height);

                }

                //画每个刻度
                for (int i = 0; i < m_EveryScaleRect.Length; i++)
                {
                    graphics.DrawLine(new System.Drawing.Pen(m_StyleParamter.ClrCoord, 1f), m_EveryScaleRect[i].X, m_EveryScaleRect[i].Y,
                        m_EveryScaleRect[i].Right - (i % 10 == 0 ? 0 : 4), m_EveryScaleRect[i].Y);
                }

                // Axis line along the right edge of m_AxisRect.
                graphics.DrawLine(new System.Drawing.Pen(m_StyleParamter.ClrAxis,1f),
                            m_AxisRect.Right, m_AxisRect.Y, m_AxisRect.Right, m_AxisRect.Bottom);

            }
            
            // Draw3D reads m_fValidHeight and m_fValidBottom, which CalBar has just refreshed
            // through CalHeight.
            Draw3D(graphics);

            if (m_IsSelected)
                DrawRect(graphics);

        }

        /// <summary>
        /// Lays out rectangles right to left from m_BackGround.Right: the unit text, the labels, a
        /// 6 px tick column and a 2 px axis, with the bar filling what remains on the left. A
        /// hidden element still gets a rectangle, but left moves past it only when it is shown.
        /// </summary>
        private void CalBar(System.Drawing.Graphics g)
        {
            System.Drawing.SizeF sf1 = g.MeasureString(m_DisplayString,  m_StyleParamter.FontTitle);
            float left = m_BackGround.Right;
            // The width is taken from the text height because the text is drawn rotated by -90
            // degrees.
            float width = sf1.Height + 1;
            m_UintRect = new System.Drawing.RectangleF(left - width, m_BackGround.Y, width, m_BackGround.Height);

            if (m_BarParam.m_IsShowDisplayString)
                left = m_UintRect.X;

            // Labels must exist before m_SVRect can be sized from the first label and before the
            // tick and label rectangles are built.
            CalScaleValue(m_UintRect);

            sf1 = g.MeasureString(m_ScaleString[0], m_ScaleStringFont);
            width = sf1.Height + 1;
            m_SVRect = new System.Drawing.RectangleF(left - width, m_BackGround.Y, width, m_BackGround.Height);
            if (m_BarParam.m_IsShowSetCoordinate)
                left = m_SVRect.X;

            // Leaves 10 px above and 10 px below the scale for the end labels. Backgrounds of 20
            // px or less keep the full height.
            if (m_BackGround.Height > 20)
                m_ScaleRect = new System.Drawing.RectangleF(left - 6, m_BackGround.Y + 10, 6, m_BackGround.Height - 20);
            else
                m_ScaleRect = new System.Drawing.RectangleF(left - 6, m_BackGround.Y + 10, 6, m_BackGround.Height);

            if (m_BarParam.m_IsShowSetCoordinate)
                left = m_ScaleRect.X;

            // Tick rectangles must be built first, because the label rectangles are placed on tick
            // Y values.
            CalEveryScaleRect(m_ScaleRect);
            CalEverySVRect(g, m_SVRect);
            
              m_AxisRect = new System.Drawing.RectangleF(left - 2, m_ScaleRect.Y, 2, m_ScaleRect.Height);
            if (m_BarParam.m_IsShowSetCoordinate)
                left = m_AxisRect.X;

            // The bar shares the scale's vertical span, so bar pixels line up with the ticks.
            m_LineRect = new System.Drawing.RectangleF(m_BackGround.X, m_ScaleRect.Y, left - m_BackGround.X, m_ScaleRect.Height);

            // Runs last because it scales by m_LineRect.Height.
            CalHeight();
        }

        /// <summary>
        /// 计算有效数据的高度
        /// </summary>
        private void CalHeight()
        {
            double dMin = m_BarParam.m_dMinCoordValue;
            double dMax = m_BarParam.m_dMaxCoordValue;

            System.Double height;
            System.Double bottom;
            // Both distances are measured from the bottom of m_LineRect. With range -400..400 and
            // 400 px, value 200 gives height 300 and bottom 200, while -200 gives height 200 and
            // bottom 100, a 100 px bar either way.
            if (m_dValue > 0)
            {
                height = m_LineRect.Height * (m_dValue - dMin) / (dMax - dMin);
                // When the minimum is above zero, the bar starts at the bottom of the rectangle.
                bottom = m_LineRect.Height * (Math.Max(0d, dMin) - dMin) / (dMax - dMin);
            }
            else
            {
                height = m_LineRect.Height * (0 - dMin) / (dMax - dMin);
                bottom = m_LineRect.Height * (m_dValue - dMin) / (dMax - dMin);
            }
            m_fValidHeight = (float)height;
            m_fValidBottom = (float)bottom;
        }
        /// <summary>
        /// 计算每个刻度线 和坐标值
        /// </summary>
        /// <param name="rect"></param>
        private void CalScaleValue(System.Drawing.RectangleF rect)
        {
            //2的n次方+1
            int numberCoordinate = (int)Math.Pow(2, (int)rect.Height / 250 + 1)+1;

            // m_EverySVRect is only allocated here. CalEverySVRect fills it.
            m_ScaleString = new string[numberCoordinate];
            m_EverySVRect = new System.Drawing.RectangleF[numberCoordinate];
            // The label count is 2^(height/250, integer division, +1) + 1. Heights under 250 px
            // give 3 labels, 400 px gives 5 and 600 px gives 9. The labels split the range evenly,
            // so -400..400 with 5 labels steps by 200.
            double eScale = ((m_BarParam.m_dMaxCoordValue - m_BarParam.m_dMinCoordValue) / (numberCoordinate - 1));
            for (int i = 0; i < numberCoordinate; i++)
            {
                // Each label is the minimum plus i steps, passed through Round(3) and printed with
                // the general format.
                m_ScaleString[i] = String.Format("{0:g}", (m_BarParam.m_dMinCoordValue + eScale * i).Round(3));
            }
        }
        /// <summary>
        /// 计算 每个刻度 区域矩形
        /// </summary>
        /// <param name="rect"></param>
        private void CalEveryScaleRect(System.Drawing.RectangleF rect)
        {
            // Ten tick intervals per label step, so 5 labels give 41 ticks, 9.5 px apart on a 380
            // px scale. It reads m_ScaleRect, not the rect argument.
            int scaleNum =( m_ScaleString.Length-1) * 10 + 1;
            System.Single height = m_ScaleRect.Height / (scaleNum - 1);
            m_EveryScaleRect = new System.Drawing.RectangleF[scaleNum];
            for (int i = 0; i < scaleNum; i++)
            {
                // Ticks run from top to bottom, so tick 0 marks the coordinate maximum.
                m_EveryScaleRect[i] = new System.Drawing.RectangleF(m_ScaleRect.X, m_ScaleRect.Y+height*i, m_ScaleRect.Width, 0);
            }
        }
        /// <summary>
        /// 计算每个刻度值区域矩形
        /// </summary>
        /// <param name="g"></param>
        /// <param name="rect"></param>
        private void CalEverySVRect(System.Drawing.Graphics g, System.Drawing.RectangleF rect)
        {
            int max = m_ScaleString.Length - 1;
            System.Drawing. SizeF sf = g.MeasureString(m_ScaleString[0], m_ScaleStringFont);
            // The minimum label sits at the bottom tick, raised by 0.9 of its text width so most
            // of it stays above that tick.
            m_EverySVRect[0] = new System.Drawing.RectangleF(m_SVRect.X, m_EveryScaleRect[m_EveryScaleRect.Length - 1].Y - sf.Width * 0.9f, m_SVRect.Width, sf.Width+1);
            sf = g.MeasureString(m_ScaleString[max], m_ScaleStringFont);
            // The maximum label sits at the top tick with 0.3 of its width above it, inside the 10
            // px margin that CalBar leaves.
            m_EverySVRect[max] = new System.Drawing.RectangleF(m_SVRect.X, m_EveryScaleRect[0].Y - sf.Width * 0.3f, m_SVRect.Width, sf.Width + 1);
            for (int i = 1; i < max; i++)
            {
                sf = g.MeasureString(m_ScaleString[i], m_ScaleStringFont);
                // Middle labels are centred on every tenth tick. Ticks count from the top while
                // labels ascend, so tick i*10 takes label max-i. With 5 labels, tick 10 gets label
                // 3, the second highest value.
                m_EverySVRect[max - i] = new System.Drawing.RectangleF(m_SVRect.X, m_EveryScaleRect[i * 10].Y - sf.Width / 2f, m_SVRect.Width, sf.Width + 1);
            }

        }

        /// <summary>
        /// 画发光二极管
        /// </summary>
        /// <param name="g"></param>
        private void DrawLedBar(System.Drawing.Graphics g)
        {

            double maxValue = m_BarParam.m_dMaxCoordValue;
            double minValue = m_BarParam.m_dMinCoordValue;
            System.Single x = 0;
            System.Single y = 0;
            System.Single width = 0;
            System.Single height = 0;

            // from and zero are tick indices, counted from the top, of the value and of zero. With
            // 41 ticks, range -400..400 and value 200, from is 10 and zero is 20.
            int from = (int)(m_EveryScaleRect.Length * (maxValue - m_dValue) / (maxValue - minValue));
            int to = m_EveryScaleRect.Length - 1;
            int zero = (int)(m_EveryScaleRect.Length * (maxValue - 0) / (maxValue - minValue));

            if (zero >= m_EveryScaleRect.Length)
            { zero = m_EveryScaleRect.Length - 1; }

            if (from >= m_EveryScaleRect.Length)
            { from = m_EveryScaleRect.Length - 1; }

            // Orders the pair so cells are filled from the lower index to the higher, whichever
            // side of zero the value lies on. The example fills the cells between ticks 10 and 20.
            if (zero > from)
            {
                to = zero;
            }
            else
            {
                to = from;
                from = zero;
            }

            if (from < 0)
            {
                from = 0;
            }

            System.Drawing.Pen pen = new System.Drawing.Pen(m_StyleParamter.ClrChartPanel);
            System.Drawing.Brush brush =m_DataBrush;
            // Each cell spans from one pixel below tick i-1 to tick i, leaving a one-pixel gap
            // between cells.
            for (int i = to; i > from; i--)
            {
                x = m_LineRect.X;
                width = m_LineRect.Width;
                y = m_EveryScaleRect[i - 1].Y + 1;
                height = m_EveryScaleRect[i].Y - y;
                g.FillRectangle(brush, x, y, width, height);
                g.DrawRectangle(pen, x, y, width, height);
            }

            brush.Dispose();
            brush = null;
            pen.Dispose();
            pen = null;
        }
        /// <summary>
        /// 画3d效果
        /// </summary>
        /// <param name="g">画布</param>
        private void Draw3D(System.Drawing.Graphics g)
        {
            // The cap height is width / (width/10), which is 10 px unless the width is under 20.
            // Below that, the clamp to 2 gives width/2: width 40 gives 10, width 10 gives 5.
            int n = 10;
            float ellipseHeight = m_LineRect.Width / n;
            if (ellipseHeight < 2)
                ellipseHeight = 2;

            #region 整根柱子
            System.Drawing.SolidBrush shadowBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(100,100,100));
            System.Drawing.Drawing2D.LinearGradientBrush capBrush = new System.Drawing.Drawing2D.LinearGradientBrush(m_LineRect,
                System.Drawing.Color.FromArgb(200, 200, 200), System.Drawing.Color.FromArgb(50,50,50),
                System.Drawing.Drawing2D.LinearGradientMode.Horizontal);

            System.Drawing.SizeF capSize = new System.Drawing.SizeF(m_LineRect.Width, m_LineRect.Width / ellipseHeight);

            // Paints the whole column as a grey horizontal gradient, with a gradient ellipse at
            // the bottom and a dark grey ellipse at the top.
            g.FillRectangle(capBrush, m_LineRect.X, m_LineRect.Y, m_LineRect.Width, m_LineRect.Height);

            g.FillEllipse(capBrush,
                m_LineRect.X,
                m_LineRect.Y + m_LineRect.Height - capSize.Height / 2,
                capSize.Width, capSize.Height);

            g.FillEllipse(shadowBrush,
                m_LineRect.X,
                m_LineRect.Y - capSize.Height / 2,
                capSize.Width, capSize.Height);

            capBrush.Dispose();
            capBrush = null;

            shadowBrush.Dispose();
            shadowBrush = null;
            #endregion

            #region 数据柱子
            //  计算数据对象在画布上的位置和大小
            //画有效数据区域，覆盖下方刚才画的区域，这里是为了实现小于等于0时，自己设置的效果
            System.Single x = m_LineRect.X;
            // Turns the distances measured from the bottom into a top y and a height. The data
            // part is painted over the grey column.
            System.Single y = m_LineRect.Y + m_LineRect.Height - m_fValidHeight;
            System.Single width = m_LineRect.Width;
            System.Single height = m_fValidHeight - m_fValidBottom;
            System.Drawing.SolidBrush brush = m_DataBrush;
            System.Drawing.Color startColor = brush.Color;
            // The gradient runs from a quarter-intensity copy of the bar colour on the left to the
            // full colour on the right, keeping alpha.
            System.Drawing.Color endColor = System.Drawing.Color.FromArgb(startColor.A, startColor.R / 4, startColor.G / 4, startColor.B / 4);
            System.Drawing.Drawing2D.LinearGradientBrush gradienBrush = new System.Drawing.Drawing2D.LinearGradientBrush(m_LineRect,
                endColor, startColor,
                System.Drawing.Drawing2D.LinearGradientMode.Horizontal);

            g.FillRectangle(gradienBrush, x, y, width, height);

            g.FillEllipse(gradienBrush,
                x,
                y + height - capSize.Height / 2,
                capSize.Width, capSize.Height);
            // The top cap is filled with the solid bar brush, and the bottom cap above with the
            // gradient.
            g.FillEllipse(brush,
                x,
                y - capSize.Height / 2,
                capSize.Width, capSize.Height);

            gradienBrush.Dispose();
            gradienBrush = null;
            #endregion
        }
        #endregion
    }
}
