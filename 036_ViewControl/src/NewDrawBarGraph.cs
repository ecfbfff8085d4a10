/*
 * Draws a vertical bar gauge for one signal value inside m_BackGround: a rotated signal title, a
 * value scale with labels, ticks and alarm colour bands, a right and bottom border, and the bar
 * itself in one of four looks (3D tube, LED segments, flat column or needle). Callers set the
 * outer limits, the displayed range, the statistic type, the alarm model and the style, then pass
 * values through SetDrawValue, which clamps them into the range and widens running maximum and
 * minimum markers. Draw runs CalBar, which lays out the areas from the right edge leftward and
 * then converts values into pixel heights with CalHeight. It then paints the axis, the border and
 * finally the bar chosen by m_GraphType. The layout rectangles and heights are shared fields
 * rebuilt on every Draw, so the drawing helpers are only meaningful after CalBar has run for the
 * current Graphics.
 */
#region
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Display;
using ObdeVio;
#endregion

namespace ViewControl
{
    /// <summary>
    /// Value fields are in signal units, while the m_f* heights and every rectangle are in pixels
    /// of the Graphics passed to Draw.
    /// </summary>
    class NewDrawBarGraph : BaseDrawGraph
    {
        /// <summary>
        /// Lower end of the displayed range; every pixel height divides by the difference between
        /// this and m_dMaxCoordValue, so equal bounds make the heights NaN or infinite.
        /// </summary>
        private double m_dMinCoordValue;

        private double m_dMaxCoordValue;

        /// <summary>
        /// Running maximum of the clamped first value since the last SetStatType, drawn as the
        /// upper gold marker.
        /// </summary>
        private double m_dMaxValue;

        /// <summary>
        /// Running minimum, fed by the second value for the UpDown statistic and by the first value
        /// otherwise; drawn as the lower gold marker.
        /// </summary>
        private double m_dMinValue;

        /// <summary>
        /// Outer limit that SetMaxCoordValue clamps against, so SetMaxCV must be called before the
        /// displayed maximum is set.
        /// </summary>
        private double m_MaxCV;

        private double m_MinCV;

        private bool m_IsShowMaxMinValue;

        /// <summary>
        /// Pixel distance from the bottom of the bar area up to the top of the filled part, set by
        /// CalHeight according to the statistic type.
        /// </summary>
        private float m_fValidHeight;

        /// <summary>
        /// Pixel distance from the bottom of the bar area up to the bottom of the filled part; only
        /// cases 0 and 2 of CalHeight write it, and the column and 3D bars subtract it only for
        /// statistics 0 and 2.
        /// </summary>
        private float m_fValidBottom;

        private float m_fValueHeight;

        /// <summary>
        /// Distances from the top of the bar area down to the maximum and minimum markers, unlike
        /// the valid heights, which count up from the bottom.
        /// </summary>
        private float m_fMaxHeight;

        private float m_fMinHeight;

        private double m_dValue;

        /// <summary>
        /// Clamped second value from SetDrawValue, used as the lower end of the bar or needle for
        /// two-valued statistics.
        /// </summary>
        private double m_CurrentObjValue2;

        /// <summary>
        /// Transform of the Graphics saved at the start of Draw and put back after each rotated
        /// text.
        /// </summary>
        private Matrix m_Tf;

        private Matrix m_Mx;

        /// <summary>
        /// Scale label texts, with index 0 holding the range minimum and the last index the
        /// maximum.
        /// </summary>
        private string[] m_ScaleString;

        private Font m_Font;

        private RectangleF m_UintRect;

        private RectangleF m_SVRect;

        private RectangleF m_ScaleRect;

        private RectangleF m_AxisRect;

        private RectangleF m_LineRect;

        /// <summary>
        /// Label rectangles, one for each entry of m_ScaleString at the same index.
        /// </summary>
        private RectangleF[] m_EverySVRect;

        /// <summary>
        /// Tick positions ordered from top to bottom; only X, Y and Width carry meaning, and the
        /// height is zero.
        /// </summary>
        private RectangleF[] m_EveryScaleRect;

        private int m_nStatType = 0;

        private SolidBrush m_BrushEmptyTop;

        /// <summary>
        /// Outline pen for LED segments; it only exists after SetStyle, so SetStyle must run before
        /// an LED bar is drawn.
        /// </summary>
        private Pen m_BackgroundPen;

        private Pen m_GoldPen;

        /// <summary>
        /// Read without a null check while the axis is shown, so SetAlarmModel must be called
        /// before such a Draw.
        /// </summary>
        private AlarmModel m_AlarmModel;

        private bool m_IsShowAxis;

        private bool m_FirstOfTheRow;

        private bool m_LastOfTheRow;

        private bool m_FristRow;

        private bool m_LastRow;

		/// <summary>
		/// 控件最左侧
		/// </summary>
		public bool IsFirstOfTheRow { get { return m_FirstOfTheRow; } set { m_FirstOfTheRow = value; } }

        /// <summary>
        /// 控件最右侧
        /// </summary>
        public bool IsLastOfTheRow { get { return m_LastOfTheRow; } set { m_LastOfTheRow = value; } }

        /// <summary>
        /// 控件最上边
        /// </summary>
        public bool IsTheFirstRow { get { return m_FristRow; } set { m_FristRow = value; } }

        /// <summary>
        /// 控件最下边
        /// </summary>
        public bool IsTheLastRow { get { return m_LastRow; } set { m_LastRow = value; } }

        public NewDrawBarGraph()
        {
            m_GoldPen = new Pen(Color.Gold, 2);
            // m_MaxCV and m_MinCV still hold 0 here, so the displayed range starts as 0 to 0 until
            // the setters run.
            m_dMaxCoordValue = m_MaxCV;
            m_dMinCoordValue = m_MinCV;
            m_Mx = new Matrix();
            m_Font = new Font("Microsoft YaHei", 9, FontStyle.Regular);
            m_BrushEmptyTop = new SolidBrush(Color.FromArgb(100, 100, 100));
        }

        /// <summary>
        /// 设置最大坐标
        /// </summary>
        /// <param name="dmax"></param>
        public void SetMaxCV(double dmax)
        {
            m_MaxCV = dmax;
        }

        /// <summary>
        /// 设置最小坐标
        /// </summary>
        /// <param name="dmin"></param>
        public void SetMinCV(double dmin)
        {
            m_MinCV = dmin;
        }

        /// <summary>
        /// 获取最大坐标
        /// </summary>
        /// <returns></returns>
        public double GetMaxCV()
        {
            return m_MaxCV;
        }

        /// <summary>
        /// 获取最小坐标
        /// </summary>
        /// <returns></returns>
        public double GetMinCV()
        {
            return m_MinCV;
        }

        /// <summary>
        /// 设置绘图曲线是否显示最大最小值
        /// </summary>
        /// <param name="isShow"></param>
        public void SetIsShowMaxMinValue(bool isShow)
        {
            m_IsShowMaxMinValue = isShow;
        }

        /// <summary>
        /// 设置统计类型
        /// </summary>
        /// <param name="type"></param>
        public void SetStatType(int type)
        {
            m_nStatType = type;
            // Changing the statistic restarts both markers at the current value; for UpDown the
            // minimum restarts at the current second value, because that statistic tracks its
            // minimum from the second value.
            m_dMaxValue = m_dValue;
            m_dMinValue = m_nStatType == (int)EnumStatType.UpDown ? m_CurrentObjValue2 : m_dValue;
        }
        /// <summary>
        /// 设置报警参数
        /// </summary>
        /// <param name="alarmModel"></param>
        public void SetAlarmModel(AlarmModel alarmModel)
        {
            m_AlarmModel = alarmModel;
        }

        /// <summary>
        /// 设置是否显示数轴
        /// </summary>
        /// <param name="isShow"></param>
        public void SetIsShowAxis(bool isShow)
        {
            m_IsShowAxis = isShow;
        }

        /// <summary>
        /// 设置曲线最大坐标值
        /// </summary>
        /// <param name="dValue"></param>
        public void SetMaxCoordValue(double dValue)
        {
            // The displayed maximum never exceeds m_MaxCV: with m_MaxCV at 100, a request of 150
            // yields 100 and a request of 80 yields 80.
            if (dValue > m_MaxCV)
            {
                m_dMaxCoordValue = m_MaxCV;
            }
            else
                m_dMaxCoordValue = dValue;
        }
        
        /// <summary>
        /// 设置曲线最小坐标值
        /// </summary>
        /// <param name="dValue"></param>
        public void SetMinCoordValue(double dValue)
        {
            // The displayed minimum never goes below m_MinCV: with m_MinCV at 0, a request of -20
            // yields 0 and a request of 10 yields 10.
            if (dValue < m_MinCV)
            {
                m_dMinCoordValue = m_MinCV;
                return;
            }
            else
                m_dMinCoordValue = dValue;
        }

        /// <summary>
        /// 设置控件样式
        /// </summary>
        /// <param name="styleParam"></param>
        public override void SetStyle(Display.StyleParamter styleParam)
        {
            base.SetStyle(styleParam);
            // m_ColorStyle is read after the base call, so the pen takes the panel colour of the
            // style just applied.
            m_BackgroundPen = new Pen(m_ColorStyle.ClrChartPanel);
        }

        /// <summary>
        /// 设置控件值
        /// </summary>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        public override void SetDrawValue(object value1, object value2 = null)
        {
            double dMinCoordValue = m_dMinCoordValue;
            double dMaxCoordValue = m_dMaxCoordValue;

            // The casts unbox, so each argument must be a boxed double.
            double dTempVal = (double)value1;
            double dTempVal2 = (double)value2;
            // Both values are clamped into the displayed range; with a range of 0 to 100, an input
            // of 120 becomes 100 and an input of -5 becomes 0.
            if (dTempVal > dMaxCoordValue)
            {
                dTempVal = dMaxCoordValue;
            }
            if (dTempVal < dMinCoordValue)
            {
                dTempVal = dMinCoordValue;
            }
            if (dTempVal2 > dMaxCoordValue)
            {
                dTempVal2 = dMaxCoordValue;
            }
            if (dTempVal2 < dMinCoordValue)
            {
                dTempVal2 = dMinCoordValue;
            }
            // A maximum marker holding double.MinValue counts as unset and is seeded with the
            // bottom of the range, so the comparison below takes the first value.
            if (m_dMaxValue == double.MinValue)
            {
                m_dMaxValue = dMinCoordValue;
            }
            // A minimum marker holding double.MaxValue counts as unset and is seeded with the top
            // of the range, for the same reason.
            if (m_dMinValue == double.MaxValue)
            {
                m_dMinValue = dMaxCoordValue;
            }
            m_dValue = dTempVal;
            // The minimum marker is taken from the clamped second value, the same one the
            // comparison below uses. CalHeight clamps the marker height back into
            // range when it computes it.
            m_CurrentObjValue2 = dTempVal2;
            // The markers only ever widen here; only SetStatType pulls them back to the current
            // values.
            if (m_dValue > m_dMaxValue)
            {
                m_dMaxValue = m_dValue;
            }
            // For UpDown the minimum marker follows the second value, and for other statistics it
            // follows the first.
            if (m_nStatType == (int)EnumStatType.UpDown)
            {
                if (dTempVal2 < m_dMinValue)
                {
                    m_dMinValue = m_CurrentObjValue2;
                }
            }
            else
            {
                if (m_dValue < m_dMinValue)
                {
                    m_dMinValue = m_dValue;
                }
            }
        }

        /// <summary>
        /// 绘图
        /// </summary>
        /// <param name="graph"></param>
        public override void Draw(Graphics graph)
        {
            SizeF size;
            PointF pt;
            // m_Graphics must be assigned before CalBar, which returns early when it is null.
            m_Graphics = graph;
            // Saved so each rotation below can be undone; the rotation matrix replaces the whole
            // transform instead of being combined with it.
            m_Tf = m_Graphics.Transform;
            CalBar();
            // Nothing is drawn when no layout has ever been computed, which is the case when
            // CalBar returned early on a null Graphics.
            if (m_EveryScaleRect == null) return;
            if (IsShowUnit)
            {
                size = MeasureString(SignalName, m_ColorStyle.FontTitle);
                // The pivot sits at the left edge of the unit area, below its centre by half the
                // text width, so after turning by -90 degrees the title runs upward and is centred
                // vertically.
                pt = new PointF(m_UintRect.X, m_UintRect.Y + m_UintRect.Height / 2 + size.Width / 2);
                m_Mx.Reset();
                m_Mx.RotateAt(-90, pt, MatrixOrder.Append);
                m_Graphics.Transform = m_Mx;
                m_Graphics.DrawString(SignalName, m_ColorStyle.FontTitle,
                        new SolidBrush(m_ColorStyle.ClrTitle), m_UintRect.X, m_UintRect.Y + m_UintRect.Height / 2 + size.Width / 2);
                m_Graphics.Transform = m_Tf;
            }
            if (m_IsShowAxis)
            {
                pt = new PointF(0, 0);
                // Each label is rotated about the bottom-left corner of its rectangle and drawn
                // from that point, so it reads upward and its text length fills the rectangle's
                // height.
                for (int i = 0; i < m_ScaleString.Length; i++)
                {
                    pt.X = m_EverySVRect[i].X;
                    pt.Y = m_EverySVRect[i].Bottom;
                    m_Mx.Reset();
                    m_Mx.RotateAt(-90, pt, MatrixOrder.Append);
                    m_Graphics.Transform = m_Mx;
                    m_Graphics.DrawString(m_ScaleString[i], m_Font, new SolidBrush(m_ColorStyle.ClrYAxis), m_EverySVRect[i].X, m_EverySVRect[i].Bottom);
                }
                m_Graphics.Transform = m_Tf;

                float height;
                // Upper alarm bands fill from the top of the scale strip down to the threshold;
                // with a range of 0 to 100, a 200-pixel strip and UpValue2 at 80, the band is (100
                // - 80) / 100 * 200 = 40 pixels tall. Level 1 is painted after level 2 and so
                // covers it where they overlap.
                if (m_AlarmModel.UpValue2 < m_dMaxCoordValue)
                {
                    if (m_AlarmModel.UpAlarm2)
                    {
                        height = (float)((m_dMaxCoordValue - Math.Max(m_dMinCoordValue, m_AlarmModel.UpValue2)) / (m_dMaxCoordValue - m_dMinCoordValue) * m_ScaleRect.Height);
                        m_Graphics.FillRectangle(m_AlarmModel.BrushForUpValue2, m_ScaleRect.X, m_ScaleRect.Y, m_ScaleRect.Width, height);
                    }
                }
                if (m_AlarmModel.UpValue1 < m_dMaxCoordValue)
                {
                    if (m_AlarmModel.UpAlarm1)
                    {
                        height = (float)((m_dMaxCoordValue - Math.Max(m_dMinCoordValue, m_AlarmModel.UpValue1)) / (m_dMaxCoordValue - m_dMinCoordValue) * m_ScaleRect.Height);
                        m_Graphics.FillRectangle(m_AlarmModel.BrushForUpValue1, m_ScaleRect.X, m_ScaleRect.Y, m_ScaleRect.Width, height);
                    }
                }
                // Lower alarm bands fill upward from the bottom of the strip to the threshold,
                // which is clamped to the top of the range.
                if (m_AlarmModel.LowValue2 > m_dMinCoordValue)
                {
                    if (m_AlarmModel.LowAlarm2)
                    {
                        height = (float)((Math.Min(m_dMaxCoordValue, m_AlarmModel.LowValue2) - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue) * m_ScaleRect.Height);
                        m_Graphics.FillRectangle(m_AlarmModel.BrushForLowValue2, m_ScaleRect.X, m_ScaleRect.Bottom - height, m_ScaleRect.Width, height);
                    }
                }
                if (m_AlarmModel.LowValue1 > m_dMinCoordValue)
                {
                    if (m_AlarmModel.LowAlarm1)
                    {
                        height = (float)((Math.Min(m_dMaxCoordValue, m_AlarmModel.LowValue1) - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue) * m_ScaleRect.Height);
                        m_Graphics.FillRectangle(m_AlarmModel.BrushForLowValue1, m_ScaleRect.X, m_ScaleRect.Bottom - height, m_ScaleRect.Width, height);
                    }
                }

                double dLimitValue1 = m_AlarmModel.UpAlarmMinValue;
                bool bCon = m_AlarmModel.IsUpAlarm;
                double dlimitValue2 = m_AlarmModel.LowAlarmMaxValue;
                bool bCon2 = m_AlarmModel.IsLowAlarm;

                // The normal band is drawn only when the upper limit is below long.MaxValue, the
                // lower limit is above long.MinValue, the upper limit is greater than the lower
                // one, and at least one alarm direction is enabled. It spans between the two
                // limits, each clamped to the displayed range.
                if (dLimitValue1 < long.MaxValue && dlimitValue2 > long.MinValue && dLimitValue1 > dlimitValue2 && (bCon || bCon2))
                {
                    height = (float)((Math.Min(dLimitValue1, m_dMaxCoordValue) - Math.Max(dlimitValue2, m_dMinCoordValue)) / (m_dMaxCoordValue - m_dMinCoordValue) * m_ScaleRect.Height);

                    // The top edge is the clamped upper limit, converted to a distance up from the
                    // strip bottom and subtracted from it.
                    m_Graphics.FillRectangle(m_AlarmModel.BrushForNomalValue,
                        m_ScaleRect.X,
                        m_ScaleRect.Bottom - (float)((Math.Min(m_dMaxCoordValue, dLimitValue1) - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue) * m_ScaleRect.Height),
                        m_ScaleRect.Width,
                        height
                        );
                }

                // Every tenth tick, which lines up with a label, is drawn full width; the others
                // stop 4 pixels short of the right edge.
                for (int i = 0; i < m_EveryScaleRect.Length; i++)
                {
                    m_Graphics.DrawLine(new Pen(m_ColorStyle.ClrCoord), m_EveryScaleRect[i].X, m_EveryScaleRect[i].Y, m_EveryScaleRect[i].Right - (i % 10 == 0 ? 0 : 4), m_EveryScaleRect[i].Y);
                }
                // The axis line runs along the right edge of the 2-pixel axis area.
                m_Graphics.DrawLine(new Pen(m_ColorStyle.ClrAxis), m_AxisRect.Right, m_AxisRect.Y, m_AxisRect.Right, m_AxisRect.Bottom);
            }
            // The border and the bar are drawn whether or not the axis is shown.
            DrawBorder();

            DrawBar(m_GraphType);
        }

        #region  计算位置

        /// <summary>
        /// 获取字符串长宽
        /// </summary>
        /// <param name="str"></param>
        /// <param name="font"></param>
        /// <returns></returns>
        private SizeF MeasureString(string str, Font font)
        {
            // Returns an empty size when there is no Graphics or when measuring throws, so the
            // layout falls back to zero widths instead of raising an exception.
            SizeF size = new SizeF(0, 0);
            if (m_Graphics == null)
            {
                return size;
            }
            try
            {
                size = m_Graphics.MeasureString(str, font);
            }
            catch (Exception)
            {
                //do nothing
            }
            return size;
        }

        /// <summary>
        /// 计算柱子及坐标轴和数轴的区域
        /// </summary>
        private void CalBar()
        {
            SizeF size;
            float fSizeFHeight = 0;
            float fLength = 0;
            if (m_Graphics == null) return;

            size = MeasureString(SignalName, m_ColorStyle.FontTitle);
            // Areas are placed from the right edge of m_BackGround leftward; fLength is the left
            // edge reached so far, and an area moves it only when that area is shown.
            fLength = m_BackGround.Right;
            fSizeFHeight = size.Height + 1;
            // The unit area is as wide as the title text is tall, because the title is drawn
            // rotated.
            m_UintRect = new RectangleF(fLength - fSizeFHeight, m_BackGround.Y, fSizeFHeight, m_BackGround.Height);
            if (IsShowUnit)
            {
                fLength = m_UintRect.X;
            }

            // The label count depends only on this rectangle's height, which equals the full
            // background height.
            CalScaleValue(m_UintRect);
            // The label column is as wide as the first label is tall, again because the labels are
            // rotated.
            size = MeasureString(m_ScaleString[0], m_Font);
            fSizeFHeight = size.Height + 1;
            m_SVRect = new RectangleF(fLength - fSizeFHeight, m_BackGround.Y, fSizeFHeight, m_BackGround.Height);
            if (m_IsShowAxis)
            {
                fLength = m_SVRect.X;
            }

            // The strip leaves a 10-pixel margin above and below; at 20 pixels or less it keeps
            // the full height but still starts 10 pixels down.
            if (m_BackGround.Height > 20)
            {
                m_ScaleRect = new RectangleF(fLength - 6f, m_BackGround.Y + 10, 6f, m_BackGround.Height - 20);
            }
            else
            {
                m_ScaleRect = new RectangleF(fLength - 6f, m_BackGround.Y + 10, 6f, m_BackGround.Height);
            }
            if (m_IsShowAxis)
            {
                fLength = m_ScaleRect.X;
            }

            // Ticks must exist before the label positions are computed, because those read tick Y
            // values.
            CalEveryScaleRect(m_ScaleRect);
            CalEverySVRect(m_SVRect);

            float axisWidth = 2;
            m_AxisRect = new RectangleF(fLength - axisWidth, m_ScaleRect.Y, axisWidth, m_ScaleRect.Height);
            if (m_IsShowAxis)
            {
                fLength = m_AxisRect.X;
            }
            // The bar area takes all the remaining width and the strip's vertical extent, so bar
            // heights line up with the ticks. With the axis hidden, fLength stays at the unit area
            // or the right edge and the bar becomes wider.
            m_LineRect = new RectangleF(m_BackGround.X, m_ScaleRect.Y, fLength - m_BackGround.X, m_ScaleRect.Height);

            // Heights depend on m_LineRect, so they are computed last.
            CalHeight();
        }

        /// <summary>
        /// 计算数轴的值
        /// </summary>
        private void CalScaleValue(RectangleF rect)
        {
            int nLabelCount;
            double dscalevalue;

            // The label count doubles for every 250 pixels of height: below 250 pixels there are 3
            // labels, from 250 to under 500 there are 5, and from 500 to under 750 there are 9.
            nLabelCount = (int)(Math.Pow(2, ((int)(rect.Height / 250)) + 1)) + 1;
            m_EverySVRect = new RectangleF[nLabelCount];
            m_ScaleString = new string[nLabelCount];
            // The step splits the range into nLabelCount - 1 equal parts; a range of 0 to 100 with
            // 5 labels gives 0, 25, 50, 75 and 100.
            dscalevalue = (m_dMaxCoordValue - m_dMinCoordValue) / (nLabelCount - 1);
            for (int i = 0; i < nLabelCount; i++)
            {
                m_ScaleString[i] = string.Format("{0:g}", ObdeVio.ExtFun.Round(m_dMinCoordValue + dscalevalue * i, 3));
            }
        }
        /// <summary>
        /// 获取每个刻度的位置
        /// </summary>
        /// <param name="rect"></param>
        private void CalEveryScaleRect(RectangleF rect)
        {
            // Each label interval holds ten tick intervals, so 5 labels give 41 ticks spaced a
            // fortieth of the strip height apart, with index 0 at the top; the positions are taken
            // from m_ScaleRect itself.
            int nTickCount = (m_ScaleString.Length - 1) * 10 + 1;
            m_EveryScaleRect = new RectangleF[nTickCount];
            float scalevalue = m_ScaleRect.Height / (nTickCount - 1);
            for (int i = 0; i < nTickCount; i++)
            {
                m_EveryScaleRect[i] = new RectangleF(m_ScaleRect.X, m_ScaleRect.Y + scalevalue * i, m_ScaleRect.Width, 0);
            }
        }
        /// <summary>
        /// 得到刻度值的每个位置
        /// </summary>
        /// <param name="rect"></param>
        private void CalEverySVRect(RectangleF rect)
        {
            SizeF sf = new SizeF();
            SizeF sf1 = new SizeF();
            // Because the labels are drawn rotated, the text width is their vertical extent. The
            // minimum label sits at the bottom tick with 90 percent of its text above it.
            sf1 = MeasureString(m_ScaleString[0], m_Font);
            m_EverySVRect[0] = new RectangleF(m_SVRect.X, m_EveryScaleRect[m_EveryScaleRect.Length - 1].Y - sf1.Width * 0.9f, m_SVRect.Width, sf1.Width + 1);
            // Middle labels are centred on every tenth tick. Tick i*10 counts from the top, so it
            // takes label n - 1 - i and larger values sit higher: with 5 labels, tick 10 gets
            // label 3, tick 20 gets label 2 and tick 30 gets label 1.
            for (int i = 1; i <= (m_ScaleString.Length - 2); i++)
            {
                sf = MeasureString(m_ScaleString[i], m_Font);
                m_EverySVRect[m_ScaleString.Length - 1 - i] = new RectangleF(m_SVRect.X, m_EveryScaleRect[i * 10].Y - sf.Width / 2, m_SVRect.Width, sf.Width + 1);
            }
            int nLastLabel = m_ScaleString.Length - 1;
            sf = MeasureString(m_ScaleString[nLastLabel], m_Font);
            // The maximum label is placed at the top tick with 70 percent of its text below it.
            m_EverySVRect[nLastLabel] = new RectangleF(m_SVRect.X, m_EveryScaleRect[0].Y - sf.Width * 0.3f, m_SVRect.Width, sf.Width + 1);
        }

        /// <summary>
        /// 计算各参数值所占高度
        /// </summary>
        private void CalHeight()
        {
            // Every height here divides by the displayed range, so a zero-width range yields NaN
            // or infinite heights.
            switch (m_nStatType)
            {

                case 0:
                    // For statistic 0 the bar grows from zero. A positive value spans from max(0,
                    // min) up to the value. A value at or below zero spans from the value up to
                    // min(0, max), with the "height" holding that line and the "bottom" holding
                    // the value.
                    if (m_dValue > 0)
                    {
                        m_fValidHeight = (float)(m_LineRect.Height * ((m_dValue - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue)));
                        m_fValidBottom = (float)(m_LineRect.Height * ((Math.Max(0, m_dMinCoordValue) - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue)));
                    }
                    else
                    {
                        m_fValidHeight = (float)(m_LineRect.Height * ((Math.Min(0, m_dMaxCoordValue) - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue)));
                        m_fValidBottom = (float)(m_LineRect.Height * ((m_dValue - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue)));
                    }
                    break;
                case 1:
                case 3:
                case 4:
                    // These statistics fill from the bottom of the bar area up to the value;
                    // m_fValidBottom keeps its old value, but the column and 3D bars do not use it
                    // for these types.
                    m_fValidHeight = (float)(m_LineRect.Height * ((m_dValue - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue)));
                    break;
                case 2:
                    // The bar spans between the two values: the first value gives the top and the
                    // second gives the bottom.
                    m_fValidHeight = (float)(m_LineRect.Height * ((m_dValue - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue)));
                    m_fValidBottom = (float)(m_LineRect.Height * ((m_CurrentObjValue2 - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue)));
                    break;
            }
            // m_fValueHeight is the height of the first value whatever the statistic, and the
            // needle uses it outside UpDown.
            m_fValueHeight = (float)(m_LineRect.Height * ((m_dValue - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue)));
            // Marker distances count down from the top and are clamped to the range: a range of 0
            // to 100, 200 pixels and a maximum marker of 75 give (100 - 75) / 100 * 200 = 50
            // pixels.
            m_fMaxHeight = (float)((m_dMaxCoordValue - Math.Min(m_dMaxCoordValue, m_dMaxValue)) / (m_dMaxCoordValue - m_dMinCoordValue) * m_LineRect.Height);
            m_fMinHeight = (float)((m_dMaxCoordValue - Math.Max(m_dMinCoordValue, m_dMinValue)) / (m_dMaxCoordValue - m_dMinCoordValue) * m_LineRect.Height);
        }

        #endregion

        #region 绘制图形

        public void DrawBorder()
        {
            float left = 0, right = 0, bottom = 0, top = 0;
            float pointXLeft = 0, pointXRight = 0, pointYTop = 0, pointYBottom = 0;
            PointF pointRightTop = new PointF();
            PointF pointLeftBottom = new PointF();
            PointF pointRightBottom = new PointF();

            // One-pixel offsets on the right and bottom keep both lines inside m_BackGround.
            left = 0;
			right = 1;
			top = 0;
			bottom = 1;
			pointXLeft = m_BackGround.X + left;
			pointXRight = m_BackGround.X + m_BackGround.Width - right;
			pointYTop = m_BackGround.Y + top;
			pointYBottom = m_BackGround.Y + m_BackGround.Height - bottom;
			pointRightTop = new PointF(pointXRight, pointYTop);
			pointLeftBottom = new PointF(pointXLeft, pointYBottom);
			pointRightBottom = new PointF(pointXRight, pointYBottom);

            Pen pen;
            // The border colour comes from the BarControl that owns HWnd, so the handle must
            // belong to a BarControl or ctBar is null.
            BarControl ctBar = Control.FromHandle(HWnd) as BarControl;
            pen = new Pen(ctBar.GetCurrentBorderColor(), 1);
            //右线
            if (!IsLastOfTheRow)
            {
                m_Graphics.DrawLine(pen, pointRightTop, pointRightBottom);
            }
            //底线            
            if (!IsTheLastRow)
            {
                m_Graphics.DrawLine(pen, pointLeftBottom, pointRightBottom);
            }
            pen.Dispose();
        }

        /// <summary>
        /// 画出柱子
        /// </summary>
        private void DrawBar(int barType)
        {
            // An unknown graph type draws no bar, leaving only the axis and the border.
            switch (barType)
            {
                case (int)EnumBarModelGraphType.THREE:
                    Draw3DBar();
                    break;
                case (int)EnumBarModelGraphType.LED:
                    DrawLedBar();
                    break;
                case (int)EnumBarModelGraphType.COLUMN:
                    DrawColumnBar();
                    break;
                case (int)EnumBarModelGraphType.NEEDLE:
                    DrawNeedleBar();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 画出最大最小值坐标线
        /// </summary>
        private void DrawMaxMinLines()
        {
            if (!m_IsShowMaxMinValue) return;
            // Both lines span the width of the bar area at the marker distances measured from its
            // top.
            m_Graphics.DrawLine(m_GoldPen, m_LineRect.X, m_LineRect.Y + m_fMaxHeight, m_LineRect.X + m_LineRect.Width, m_LineRect.Y + m_fMaxHeight);
            m_Graphics.DrawLine(m_GoldPen, m_LineRect.X, m_LineRect.Y + m_fMinHeight, m_LineRect.X + m_LineRect.Width, m_LineRect.Y + m_fMinHeight);
        }
        /// <summary>
        /// 画3D柱子
        /// </summary>
        private void Draw3DBar()
        {
            LinearGradientBrush brush;
            LinearGradientBrush valueBrush;
            Color second;
            Color first;
            float bevelwidth;
            float width;
            float height;
            float pointX;
            float pointY;

            m_Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // The empty tube is a horizontal gradient from light to dark grey across the whole bar
            // area.
            brush = new LinearGradientBrush(m_LineRect, Color.FromArgb(200, 200, 200), Color.FromArgb(50, 50, 50), LinearGradientMode.Horizontal);
            first = m_ValueBrush.Color;
            // The value gradient runs from the value colour at a quarter of its brightness on the
            // left to the full colour on the right, keeping the alpha.
            second = Color.FromArgb(first.A, first.R / 4, first.G / 4, first.B / 4);
            valueBrush = new LinearGradientBrush(m_LineRect, second, first, LinearGradientMode.Horizontal);

            // The cap height is width / bevelwidth, so it is 10 pixels whenever the bar is at
            // least 20 pixels wide, and width / 2 for narrower bars; a 12-pixel bar gets a 12 by 6
            // ellipse.
            bevelwidth = (float)(m_LineRect.Width / 10.0);
            if (bevelwidth < 2)
            {
                bevelwidth = 2;
            }
            
            SizeF size = new SizeF(m_LineRect.Width, m_LineRect.Width / bevelwidth);
            m_Graphics.FillRectangle(brush, m_LineRect.X, m_LineRect.Y, m_LineRect.Width, m_LineRect.Height);
            // A bottom cap in the tube gradient and a top cap in the dark grey empty-top brush
            // give the tube its round ends.
            m_Graphics.FillEllipse(brush, m_LineRect.X, m_LineRect.Y + m_LineRect.Height - size.Height / 2, size.Width, size.Height);
            m_Graphics.FillEllipse(m_BrushEmptyTop, m_LineRect.X, m_LineRect.Y - size.Height / 2, size.Width, size.Height);
            brush.Dispose();
            brush = null;

            pointX = m_LineRect.X;
            // The filled column starts m_fValidHeight above the bottom; for statistics 0 and 2 it
            // ends m_fValidBottom above the bottom, and for the others it ends at the bottom.
            pointY = m_LineRect.Y + m_LineRect.Height - m_fValidHeight;
            width = m_LineRect.Width;
            height = m_fValidHeight;
            if (m_nStatType == 0 || m_nStatType == 2)
            {
                height = m_fValidHeight - m_fValidBottom;
            }
            m_Graphics.FillRectangle(valueBrush, pointX, pointY, width, height);
            // The lower cap uses the gradient while the upper cap uses the solid value brush, so
            // the top face is drawn in a different fill from the side.
            m_Graphics.FillEllipse(valueBrush, pointX, pointY + height - size.Height / 2, size.Width, size.Height);
            m_Graphics.FillEllipse(m_ValueBrush, pointX, pointY - size.Height / 2, size.Width, size.Height);
            valueBrush.Dispose();
            valueBrush = null;

            if (m_IsShowMaxMinValue)
            {
                // The markers are outlined as cap-sized ellipses centred at the marker distances
                // from the top.
                m_Graphics.DrawEllipse(m_GoldPen, m_LineRect.X, m_LineRect.Y + m_fMaxHeight - size.Height / 2, size.Width, size.Height);
                m_Graphics.DrawEllipse(m_GoldPen, m_LineRect.X, m_LineRect.Y + m_fMinHeight - size.Height / 2, size.Width, size.Height);
            }
        }
        /// <summary>
        /// 画柱
        /// </summary>
        private void DrawColumnBar()
        {
            float pointX, y, width, height;

            pointX = m_LineRect.X;
            // The geometry matches the 3D bar without the caps: the top lies m_fValidHeight above
            // the bottom.
            y = m_LineRect.Y + m_LineRect.Height - m_fValidHeight;
            width = m_LineRect.Width;

            switch (m_nStatType)
            {
                case 0:
                case 2:
                    height = m_fValidHeight - m_fValidBottom;
                    break;
                default:
                    height = m_fValidHeight;
                    break;
            }

            m_Graphics.FillRectangle(m_ValueBrush, new RectangleF(pointX, y, width, height));

            DrawMaxMinLines();
        }
        /// <summary>
        /// 画Led柱子
        /// </summary>
        private void DrawLedBar()
        {
            float pointX, pointY, width, height;
            int nTopTick;
            int nBottomTick;
            int nZeroTick;
            int nTick;

            // nTopTick is the index of the tick reached by the value, counted from the top. Segments
            // are filled from nBottomTick up to nTopTick, and each segment is the gap between two adjacent
            // ticks.
            nTopTick = (int)(m_EveryScaleRect.Length * (m_dMaxCoordValue - m_dValue) / (m_dMaxCoordValue - m_dMinCoordValue));
            // Outside the special statistics the segments reach down to the bottom tick. With 41
            // ticks on a range of 0 to 100, a value of 60 gives nTopTick = (int)(41 * 40 / 100) =
            // 16, so ticks 40 down to 17 bound 24 segments; a value at the minimum gives 41 and no
            // segments.
            nBottomTick = m_EveryScaleRect.Length - 1;

            //以刻度值为单位绘制
            if (m_nStatType == (int)EnumStatType.UpDown)
            {
                // For UpDown the lowest segment is set by the second value, one index below its
                // truncated tick and capped at the last tick.
                nBottomTick = (int)(m_EveryScaleRect.Length * (m_dMaxCoordValue - m_CurrentObjValue2) / (m_dMaxCoordValue - m_dMinCoordValue)) + 1;
                if (nBottomTick > m_EveryScaleRect.Length - 1)
                {
                    nBottomTick = m_EveryScaleRect.Length - 1;
                }
            }
            if (m_nStatType == (int)EnumStatType.ExceedTarget)
            {
                // For ExceedTarget the segments run between zero and the value. A zero below the
                // range gives an index of at least the tick count, which is capped here; a zero
                // above the range gives a negative index, which is clamped further down.
                nZeroTick = (int)(m_EveryScaleRect.Length * (m_dMaxCoordValue - 0) / (m_dMaxCoordValue - m_dMinCoordValue));
                if (nZeroTick >= m_EveryScaleRect.Length)
                {
                    nZeroTick = m_EveryScaleRect.Length - 1;
                }
                if (nTopTick >= m_EveryScaleRect.Length)
                {
                    nTopTick = m_EveryScaleRect.Length - 1;
                }
                // A larger index lies lower, so when zero sits at or above the value, the value
                // becomes the bottom end and zero the top end; otherwise zero is the bottom end.
                if (nZeroTick <= nTopTick)
                {
                    nBottomTick = nTopTick;
                    nTopTick = nZeroTick;
                }
                else
                {
                    nBottomTick = nZeroTick;
                }
            }
            // Negative indices arise when zero lies above the range in ExceedTarget; clamping them
            // to 0 lets the loop stop at the top tick.
            if (nTopTick < 0)
            {
                nTopTick = 0;
            }

            // The loop stops before nTopTick, so nTick - 1 is never below zero. The + 1 leaves a
            // one-pixel gap that separates the segments.
            for (nTick = nBottomTick; nTick > nTopTick; nTick--)
            {
                pointX = m_LineRect.X;
                pointY = m_EveryScaleRect[nTick - 1].Y + 1;
                width = m_LineRect.Width;
                height = m_EveryScaleRect[nTick].Y - pointY;
                m_Graphics.FillRectangle(m_ValueBrush, pointX, pointY, width, height);
                // Each segment is outlined in the panel colour on top of its fill.
                m_Graphics.DrawRectangle(m_BackgroundPen, pointX, pointY, width, height);
            }
            DrawMaxMinLines();
        }
        /// <summary>
        /// 画出指针
        /// </summary>
        private void DrawNeedleBar()
        {
            float pointX, pointY, width, height;
            RectangleF[] rect;
            float pointYtemp;
            int i;
            int j;

            // The needle is four stacked strips, each a quarter of the bar width, 8, 6, 4 and 2
            // pixels tall and each one pixel lower than the one before, forming a wedge centred on
            // the value line that narrows to the right.
            width = m_LineRect.Width / 4;
            pointY = m_LineRect.Y + m_LineRect.Height - m_fValidHeight;
            if (m_nStatType == (int)EnumStatType.UpDown)
            {
                // For UpDown a second wedge for the second value fills slots 4 to 7, built the
                // same way around m_fValidBottom, while the main wedge uses m_fValidHeight.
                rect = new RectangleF[8];
                pointYtemp = m_LineRect.Y + m_LineRect.Height - m_fValidBottom - 4;
                for (j = 4; j < 8; j++)
                {
                    pointX = m_LineRect.X + (j - 4) * width;
                    height = 8 - 2 * (j - 4);
                    rect[j] = new RectangleF(pointX, pointYtemp, width, height);
                    pointYtemp++;
                }
            }
            else
            {
                rect = new RectangleF[4];
                // Other statistics place the needle at the first value's height regardless of the
                // bar geometry.
                pointY = m_LineRect.Y + m_LineRect.Height - m_fValueHeight;
            }

            // A zero-width range, such as the 0 to 0 range left by the constructor, makes the
            // position NaN or infinite, and the needle is then skipped.
            if (float.IsInfinity(pointY) || float.IsNaN(pointY))
            {
                return;
            }
            pointY -= 4;
            for (i = 0; i < 4; i++)
            {
                pointX = m_LineRect.X + i * width;
                height = 8 - 2 * i;
                rect[i] = new RectangleF(pointX, pointY, width, height);
                pointY++;
            }

            // All strips are filled in one call, which for UpDown includes both wedges.
            m_Graphics.FillRectangles(m_ValueBrush, rect);
            DrawMaxMinLines();
        }

        #endregion

    }
}
