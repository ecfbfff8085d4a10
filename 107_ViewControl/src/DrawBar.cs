/*
 * Draws a horizontal bar gauge for one signal value: a header, numeric labels, a tick strip with
 * alarm bands, and a pseudo-3D cylinder whose filled part runs between zero (or the nearer range
 * limit) and the current value. SetValue parses each new value, picks the fill brush from the
 * alarm model, clamps the value to the coordinate range and tracks a running minimum and maximum.
 * Draw stores the Graphics it receives and rebuilds the whole layout through CalBar on every call,
 * so the layout fields are valid only after the first Draw. CalBar runs CalScaleValue,
 * CalEveryScaleRect, CalEverySVRect and CalHeight in that order because each reads what the step
 * before it built.
 */
using System;
using System.Drawing;
using Algorithm;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// Layout fields are recomputed from m_Rect and the stored Graphics on each Draw; value fields
    /// change only through SetValue and ChangeDisplayParam.
    /// </summary>
    internal class DrawBar : BaseDraw
    {
        #region { 属性定义 }

        /// <summary>
        /// 左侧留白像素
        /// </summary>
        private const float BarLeftPixel = 10f;

        /// <summary>
        /// 绘制参数定义
        /// </summary>
        private Display.StyleParamter m_ColorStyle;

        /// <summary>
        /// 高度绘制字号(大)
        /// </summary>
        private Font m_HeaderFont = new Font("宋体", 11, FontStyle.Regular);

        /// <summary>
        /// Bar的值和坐标范围
        /// </summary>
        private double m_dValue;
        /// <summary>
        /// Running minimum and maximum of the clamped values. They start at the opposite extremes,
        /// so the first SetValue (the constructor's "0") sets both, and ChangeDisplayParam does not
        /// reset them.
        /// </summary>
        private double m_dMinValue = double.MaxValue;
        private double m_dMaxValue = double.MinValue;
        /// <summary>
        /// Displayed range after clipping to the signal's range; every position below is the
        /// fraction (v - min) / (max - min) of a width.
        /// </summary>
        private double m_dMinCoordValue;
        private double m_dMaxCoordValue;
        /// <summary>
        /// The signal's own range, read once in the constructor and used as the outer bound for the
        /// displayed range.
        /// </summary>
        private double MaxCV { get; set; }
        private double MinCV { get; set; }

        /// <summary>
        /// 主高度绘制字号(小)
        /// </summary>
        private Font m_ScaleFont = new Font("宋体", 9, FontStyle.Regular);

        /// <summary>
        /// 有效值绘制定位
        /// </summary>
        float m_fValidWidth;
        /// <summary>
        /// m_fValidWidth holds the x offset of the filled bar's right end inside m_LineRect and
        /// m_fValidRight the offset of its left end; Draw3DBar takes their difference as the bar
        /// width.
        /// </summary>
        float m_fValidRight;

        /// <summary>
        /// 实际值绘制定位
        /// </summary>
        float m_fValueWidth;

        /// <summary>
        /// 最大值绘制定位
        /// </summary>
        float m_fMaxWidth;
        /// <summary>
        /// Offsets of the running maximum and minimum inside m_LineRect, where Draw3DBar puts the
        /// gold outlines.
        /// </summary>
        float m_fMinWidth;

        /// <summary>
        /// 经度标示
        /// </summary>
        string[] m_ScaleString;

        /// <summary>
        /// 绘图对象
        /// </summary>
        private Graphics g;

        #region { 画刷定义 }

        /// <summary>
        /// 底部填充色
        /// </summary>
        SolidBrush brushEmptyTop = new SolidBrush(Color.FromArgb(100, 100, 100));

        /// <summary>
        /// 柱状图图像填充画刷
        /// </summary>
        SolidBrush m_Brush;

        /// <summary>
        /// 最大最小值Pen
        /// </summary>
        Pen goldPen = new Pen(Color.Gold, 2);

        #endregion

        #region { 位置区域定义 }

        /// <summary>
        /// 单位显示区域
        /// </summary>
        RectangleF m_UintRect;

        /// <summary>
        /// 经度显示区域
        /// </summary>
        RectangleF m_SVRect;

        /// <summary>
        /// 经度显示区域
        /// </summary>
        RectangleF m_ScaleRect;

        /// <summary>
        /// 图像显示区域
        /// </summary>
        RectangleF m_AxisRect;

        /// <summary>
        /// 图像显示区域
        /// </summary>
        RectangleF m_LineRect;

        /// <summary>
        /// 经度单个区域
        /// </summary>
        RectangleF[] m_EverySVRect;

        /// <summary>
        /// 经度单个细分区域
        /// </summary>
        RectangleF[] m_EveryScaleRect;

        #endregion

        /// <summary>
        /// Text from the base class's GetDisplayHeader; its measured height sets the height of the
        /// header strip.
        /// </summary>
        private string HeaderDetail { get; set; }

        public bool IsShowMaxMinValue { get; set; }//最大最小值显示

        #endregion

        #region { 接口实现 }

        public override void SetStyle(Display.StyleParamter styleParam, Brush boderBrush)
        {
            base.SetStyle(styleParam, boderBrush);
            // Kept so Draw can take the title, label, tick and axis colours from it.
            m_ColorStyle = styleParam;
        }

        public override void SetDisplayHeader(Signal signal)
        {
            HeaderDetail = GetDisplayHeader(signal);
        }

        #endregion

        #region { 构造函数 }

        public DrawBar(Display.StyleParamter styleParameter, Brush boderBrush, Signal signal, DisplayParam barParam, Rectangle rect)
            : base()
        {
            this.SetStyle(styleParameter, boderBrush);
            // These must be read before ChangeDisplayParam, because it clips the displayed range
            // to them.
            MaxCV = signal.GetMaxCoordValue();
            MinCV = signal.GetMinCoordValue();

            this.SetDisplayHeader(signal);
            ChangeDisplayParam(barParam);
            ChangeRect(rect);
            // Sets a first value so a fill brush is chosen before any Draw; the clamped 0 also
            // becomes the first running minimum and maximum.
            this.SetValue("0");
        }

        #endregion

        public override void ChangeDisplayParam(DisplayParam barParam)
        {
            double maxValue, minValue;
            // With custom coordinates the given range is used, otherwise the signal's full range;
            // either way the setters clip it, e.g. signal 0..100 with custom -20..150 ends as
            // 0..100.
            if (barParam.m_IsShowSetCoordinate)
            {
                maxValue = barParam.m_dMaxCoordValue;
                minValue = barParam.m_dMinCoordValue;
            }
            else
            {
                maxValue = MaxCV;
                minValue = MinCV;
            }
            SetMaxCoordValue(maxValue);
            SetMinCoordValue(minValue);
            IsShowMaxMinValue = barParam.m_IsShowMaxMinValue;
            // Thresholds and brushes are copied into the existing AlarmModel, which SetValue and
            // Draw read.
            AlarmModel.CopyData(barParam.AlarmModel);
        }

        /// <summary>
        /// 设置最大坐标值
        /// </summary>
        private void SetMaxCoordValue(double dValue)
        {
            //　如果设置的最大值大于最大量程
            if (dValue > MaxCV)
            {
                m_dMaxCoordValue = MaxCV;
                return;
            }
            // Values at or below MaxCV are kept as given.
            m_dMaxCoordValue = dValue;
        }

        /// <summary>
        /// 设置最小坐标值
        /// </summary>
        private void SetMinCoordValue(double dValue)
        {
           //　如果设置的最小值小于最小量程
            if (dValue < MinCV)
            {
                m_dMinCoordValue = MinCV;
                return;
            }
            //　为当前值下限值
            m_dMinCoordValue = dValue;
        }

        #region：设置值

        public override bool SetValue(string str)
        {
            //　数值转换
            double dValue = ObdeVio.ExtFun.ToDouble(str);
            //　报警标志
            bool alarm = AlarmModel.GetIsAlarm(dValue) && str != m_BackUpValue;
            // The text is stored before clamping, and the brush below is chosen from the raw
            // value, not the clamped one.
            m_BackUpValue = str;
            //　获得画刷
            m_Brush = AlarmModel.GetBrush(dValue);
            //　处理超范围值
            if (dValue > m_dMaxCoordValue)
            {
                dValue = m_dMaxCoordValue;
            }
            if (dValue < m_dMinCoordValue)
            {
                dValue = m_dMinCoordValue;
            }

            // Example: range 0..100, input "130" is stored as 100 and can raise the running
            // maximum to 100.
            m_dValue = dValue;
            //　计算最大值
            if (m_dValue > m_dMaxValue)
            {
                m_dMaxValue = m_dValue;
            }
            //　计算最小值
            if (m_dValue < m_dMinValue)
            {
                m_dMinValue = m_dValue;
            }
            return alarm;
        }

        #endregion

        #region 计算柱状图坐标

        /// <summary>
        /// 计算整个Bar的比例
        /// </summary>
        private void CalBar()
        {
            // Text measuring needs a Graphics, so before the first Draw nothing is laid out.
            if (g == null)
                return;
            SizeF rectF = g.MeasureString(HeaderDetail, m_HeaderFont);

            // Header strip: starts 10 px in, full width, as tall as the header text; its width
            // also sets the label count.
            m_UintRect = new RectangleF(m_Rect.X+BarLeftPixel, m_Rect.Y, m_Rect.Width, rectF.Height);
            //标记值
            CalScaleValue(m_UintRect);

            rectF = g.MeasureString(m_ScaleString[0], m_ScaleFont);

            // The label row sits at the bottom of m_Rect, as tall as the first label; the 6 px
            // tick strip sits directly above it, inset 10 px on the left and 20 px narrower.
            m_SVRect = new RectangleF(m_Rect.X, m_Rect.Y + m_Rect.Height - rectF.Height, m_Rect.Width, rectF.Height);

            m_ScaleRect = new RectangleF(m_Rect.X + BarLeftPixel, m_Rect.Y + m_Rect.Height - rectF.Height - 6, m_Rect.Width - 20, 6);

            // Tick positions must exist first, because label placement reads them.
            CalEveryScaleRect();
            CalEverySVRect();

            // A 2 px axis band lies on top of the tick strip; the bar gets all height left between
            // the header and that band.
            m_AxisRect = new RectangleF(m_ScaleRect.X, m_ScaleRect.Y - 2, m_ScaleRect.Width, 2);

            m_LineRect = new RectangleF(m_ScaleRect.X,
                                        m_UintRect.Bottom,
                                        m_ScaleRect.Width,
                                        m_Rect.Height - m_UintRect.Height - m_AxisRect.Height - m_ScaleRect.Height - m_SVRect.Height);

            CalHeight();
        }

        /// <summary>
        /// 计算坐标标记值
        /// </summary>
        private void CalScaleValue(RectangleF rect)
        {
            // The label count doubles for every 250 px of width: 200 px gives 2^1+1 = 3 labels,
            // 600 px gives 2^3+1 = 9 labels, i.e. 8 equal intervals.
            int nCount = (int)Math.Pow(2, (int)rect.Width / 250 + 1) + 1;

            m_ScaleString = new string[nCount];
            m_EverySVRect = new RectangleF[nCount];

            double dDiff = (m_dMaxCoordValue - m_dMinCoordValue) / (nCount - 1);
            for (int i = 0; i < nCount; i++)
            {

                // Labels are evenly spaced from min to max, passed through ExtFun.Round with 3 and
                // written in general format; e.g. 0..100 with 9 labels steps by 12.5.
                m_ScaleString[i] = string.Format("{0:g}", ObdeVio.ExtFun.Round((m_dMinCoordValue + dDiff * i), 3));
            }
        }

        /// <summary>
        /// 计算每个细分区
        /// </summary>
        private void CalEveryScaleRect()
        {
            // Ten minor divisions per label interval: 9 labels give 81 ticks, 7.25 px apart on a
            // 580 px strip. Each tick is a zero-width rectangle whose X is its position.
            int nCount = (m_ScaleString.Length - 1) * 10 + 1;
            float fWidth = m_ScaleRect.Width / (nCount - 1);
            m_EveryScaleRect = new RectangleF[nCount];
            for (int i = 0; i < nCount; i++)
            {
                m_EveryScaleRect[i] = new RectangleF(m_ScaleRect.X + fWidth * i,
                                                     m_ScaleRect.Y,
                                                     0,
                                                     m_ScaleRect.Height);
            }
        }

        /// <summary>
        /// 计算标记值区域
        /// </summary>
        private void CalEverySVRect()
        {
            int nCount = (m_ScaleString.Length) - 1;
            SizeF size = g.MeasureString(m_ScaleString[0], m_ScaleFont);
            // The first label is shifted left by only a tenth of its width, so most of it lies
            // right of the first tick.
            m_EverySVRect[0] = new RectangleF(m_EveryScaleRect[0].X - size.Width * 0.1F,
                                              m_SVRect.Y,
                                              size.Width + 1,
                                              m_SVRect.Height);

            size = g.MeasureString(m_ScaleString[nCount], m_ScaleFont);
            // The last label is shifted left by 70 % of its width, so most of it stays left of the
            // last tick.
            m_EverySVRect[nCount] = new RectangleF(m_EveryScaleRect[m_EveryScaleRect.Length - 1].X - size.Width * 0.7F,
                                              m_SVRect.Y,
                                              size.Width + 1,
                                              m_SVRect.Height);

            for (int i = 1; i < nCount; i++)
            {
                size = g.MeasureString(m_ScaleString[i], m_ScaleFont);
                // Inner labels are centred on every tenth tick, the major tick that matches their
                // value.
                m_EverySVRect[i] = new RectangleF(m_EveryScaleRect[i * 10].X - size.Width / 2,
                                                  m_SVRect.Y,
                                                  size.Width + 1,
                                                  m_SVRect.Height);
            }
        }

        /// <summary>
        /// 计算柱状图高度
        /// </summary>
        private void CalHeight()
        {
            // The bar runs between zero and the value, or from the scale minimum when the minimum
            // is above zero, or to the scale maximum when the maximum is below zero. For example, with a scale of -50..50 on 200 px, the value 25 gives a
            // bar from 100 to 150 px. The value -25 gives a bar from 50 to 100 px.
            if (m_dValue > 0)
            {
                m_fValidWidth = (float)(m_LineRect.Width * (m_dValue - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue));
                m_fValidRight = (float)(m_LineRect.Width * (Math.Max(0, m_dMinCoordValue) - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue));
            }
            else
            {
                m_fValidWidth = (float)(m_LineRect.Width * (Math.Min(0, m_dMaxCoordValue) - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue));
                m_fValidRight = (float)(m_LineRect.Width * (m_dValue - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue));
            }

            m_fValueWidth = (float)(m_LineRect.Width * (m_dValue - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue));

            // Marker offsets for the running max and min, held to the range; e.g. range 0..100 on
            // 200 px with a maximum of 80 gives 160 px.
            m_fMaxWidth = (float)((Math.Min(m_dMaxCoordValue, m_dMaxValue) - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue) * m_LineRect.Width);
            m_fMinWidth = (float)((Math.Max(m_dMinCoordValue, m_dMinValue) - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue) * m_LineRect.Width);
        }
        #endregion

        #region 绘制柱状图

        /// <summary>
        /// 绘制柱状图
        /// </summary>
        /// <param name="graph"></param>
        public override void Draw(Graphics graph)
        {
            // The layout is rebuilt from the current m_Rect on every call, so size changes show on
            // the next paint.
            base.Draw(graph);
            g = graph;
            CalBar();
            if (m_EveryScaleRect == null)
            {
                return;
            }

            SizeF sizeId = g.MeasureString(HeaderDetail, m_HeaderFont);

            g.DrawString(HeaderDetail, m_HeaderFont, new SolidBrush(m_ColorStyle.ClrTitle), m_UintRect.X, m_UintRect.Y);

            for (int i = 0; i < m_ScaleString.Length; i++)
            {
                g.DrawString(m_ScaleString[i], m_ScaleFont, new SolidBrush(m_ColorStyle.ClrYAxis), m_EverySVRect[i].X, m_EverySVRect[i].Y);
            }

            // Alarm bands are painted on the tick strip, later fills covering earlier ones: upper
            // level 2, then level 1, each from the right edge back to its threshold; lower level
            // 2, then level 1, each from the left edge up to its threshold. Example: range 0..100,
            // strip 200 px, UpValue2 90 gives a 20 px band at the right end.
            if (AlarmModel.UpValue2 < m_dMaxCoordValue && AlarmModel.UpAlarm2)
            {
                float fWidth = (float)((m_dMaxCoordValue - Math.Max(m_dMinCoordValue, AlarmModel.UpValue2)) / (m_dMaxCoordValue - m_dMinCoordValue) * m_ScaleRect.Width);
                g.FillRectangle(AlarmModel.BrushForUpValue2, m_ScaleRect.Right - fWidth, m_ScaleRect.Y, fWidth, m_ScaleRect.Height);
            }
            if (AlarmModel.UpValue1 < m_dMaxCoordValue && AlarmModel.UpAlarm1)
            {
                float fWidth = (float)((m_dMaxCoordValue - Math.Max(m_dMinCoordValue, AlarmModel.UpValue1)) / (m_dMaxCoordValue - m_dMinCoordValue) * m_ScaleRect.Width);
                g.FillRectangle(AlarmModel.BrushForUpValue1, m_ScaleRect.Right - fWidth, m_ScaleRect.Y, fWidth, m_ScaleRect.Height);
            }
            if (AlarmModel.LowValue2 > m_dMinCoordValue && AlarmModel.LowAlarm2)
            {
                float fWidth = (float)((Math.Max(AlarmModel.LowValue2, m_dMinCoordValue) - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue) * m_ScaleRect.Width);
                g.FillRectangle(AlarmModel.BrushForLowValue2, m_ScaleRect.X, m_ScaleRect.Y, fWidth, m_ScaleRect.Height);
            }
            if (AlarmModel.LowValue1 > m_dMinCoordValue &&AlarmModel.LowAlarm1)
            {
                float fWidth = (float)((Math.Max(AlarmModel.LowValue1, m_dMinCoordValue) - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue) * m_ScaleRect.Width);
                g.FillRectangle(AlarmModel.BrushForLowValue1, m_ScaleRect.X, m_ScaleRect.Y, fWidth, m_ScaleRect.Height);
            }

            // When either side is in alarm, the span between LowAlarmMaxValue and UpAlarmMinValue,
            // clipped to the range, is painted over with the normal brush.
            if (AlarmModel.IsUpAlarm || AlarmModel.IsLowAlarm)
            {
                float fLeftWidth = (float)((Math.Max(AlarmModel.LowAlarmMaxValue, m_dMinCoordValue) - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue) * m_ScaleRect.Width);
                float fRightWidth = (float)((Math.Min(AlarmModel.UpAlarmMinValue, m_dMaxCoordValue) - Math.Max(AlarmModel.LowAlarmMaxValue, m_dMinCoordValue)) / (m_dMaxCoordValue - m_dMinCoordValue) * m_ScaleRect.Width);
                g.FillRectangle(AlarmModel.BrushForNomalValue, m_ScaleRect.X + fLeftWidth, m_ScaleRect.Y, fRightWidth, m_ScaleRect.Height);
            }

            for (int i = 0; i < m_EveryScaleRect.Length; i++)
            {
                // Every tenth tick is a full 6 px major tick; the others stop 4 px short of the
                // bottom, leaving 2 px.
                g.DrawLine(new Pen(m_ColorStyle.ClrCoord, 1), m_EveryScaleRect[i].X, m_EveryScaleRect[i].Y, m_EveryScaleRect[i].X, m_EveryScaleRect[i].Bottom - (i % 10 == 0 ? 0 : 4));
            }

            g.DrawLine(new Pen(m_ColorStyle.ClrAxis, 1), m_AxisRect.X, m_AxisRect.Y, m_AxisRect.Right, m_AxisRect.Y);

            Draw3DBar();
        }

        private void Draw3DBar()
        {

            System.Drawing.Drawing2D.LinearGradientBrush brushEmpty = new System.Drawing.Drawing2D.LinearGradientBrush(m_LineRect, Color.FromArgb(200, 200, 200), Color.FromArgb(50, 50, 50), System.Drawing.Drawing2D.LinearGradientMode.Vertical);
            Color endColor = m_Brush.Color;

            // The bar gradient runs from a quarter-brightness copy of the fill colour with the
            // same alpha to the colour itself; e.g. (200, 40, 40) starts at (50, 10, 10).
            Color startColor = Color.FromArgb(endColor.A, endColor.R / 4, endColor.G / 4, endColor.B / 4);
            System.Drawing.Drawing2D.LinearGradientBrush brush3d = new System.Drawing.Drawing2D.LinearGradientBrush(m_LineRect, startColor, endColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
            // Cap ellipse width: for a bar height of 20 px or more it is height / (height / 10) =
            // 10 px; below that the divisor is held at 2, so a 12 px bar gets 6 px wide caps.
            float fWidth = m_LineRect.Height / BarLeftPixel;
            if (fWidth < 2)
            {
                fWidth = 2;
            }
            SizeF eSize = new SizeF(m_LineRect.Height / fWidth, m_LineRect.Height);


            // The empty track is drawn first: a gradient rectangle over the full width, a gradient
            // cap at the right end and a flat dark cap at the left; the filled bar then covers its
            // own part of it.
            g.FillRectangle(brushEmpty, m_LineRect.X, m_LineRect.Y, m_LineRect.Width, m_LineRect.Height);
            g.FillEllipse(brushEmpty, m_LineRect.X + m_LineRect.Width - eSize.Width / 2, m_LineRect.Y, eSize.Width, eSize.Height);
            g.FillEllipse(brushEmptyTop, m_LineRect.X - eSize.Width / 2, m_LineRect.Y, eSize.Width, eSize.Height);
            brushEmpty.Dispose();
            brushEmpty = null;

            float fBarWidth, fBarY, fBarLeft;
            float fBarHeight = m_LineRect.Height;
            fBarWidth = m_fValidWidth - m_fValidRight;
            fBarY = m_LineRect.Y;
            // This reduces to m_LineRect.X + m_fValidRight, so the bar spans exactly the two
            // offsets from CalHeight.
            fBarLeft = m_LineRect.X + m_fValidWidth - fBarWidth;

            //绘制
            g.FillRectangle(brush3d, fBarLeft, fBarY, fBarWidth, fBarHeight);
            g.FillEllipse(brush3d, fBarLeft + fBarWidth - eSize.Width / 2, fBarY, eSize.Width, eSize.Height);
            // The left cap is filled solid with the fill brush, while the right cap uses the
            // gradient.
            g.FillEllipse(m_Brush, fBarLeft - eSize.Width / 2, fBarY, eSize.Width, eSize.Height);
            brush3d.Dispose();
            brush3d = null;

            if (IsShowMaxMinValue)
            {
                // Gold outlines mark the running maximum and minimum at the offsets CalHeight
                // computed.
                g.DrawEllipse(goldPen, m_LineRect.X + m_fMaxWidth - eSize.Width / 2, m_LineRect.Y, eSize.Width, eSize.Height);
                g.DrawEllipse(goldPen, m_LineRect.X + m_fMinWidth - eSize.Width / 2, m_LineRect.Y, eSize.Width, eSize.Height);
            }
        }
        #endregion

        public override void Dispose()
        {
        }
    }
}
