/*
 * Draws one vertical bar gauge for a signal on a GDI+ surface. Values are clamped into the
 * coordinate range and the running maximum and minimum are tracked. Draw stores the Graphics and
 * rebuilds the layout right to left from the background rectangle: unit strip, scale labels, tick
 * strip, axis line, and the remaining work area. It then paints labels, alarm bands, ticks, a grid
 * border and the bar in one of four styles. SetStyle, AlarmModel and m_BarControl must be set
 * before Draw, because drawing reads all three without checks.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows;
using Algorithm;
using Display;
using ObdeVio;
using FenbeVel;

namespace ViewControl
{
    class BarChat
    {

        private float m_fValidHeight;//有效高度
        private float m_fValidBottom;//下端有效高度（反推）

        private float m_fValueHeight;//数值高度
        private float m_fMaxHeight;//最大值高度
        private float m_fMinHeight;//最小值高度

        private double m_dValue;//当前值
        private double m_dValue2;//当前值
        private double m_dMinValue;//最小值
        private double m_dMaxValue;//最大值

        private double m_dMinCoordValue;//最小坐标
        private double m_dMaxCoordValue;//最大坐标

        private string[] m_ScaleString;//刻度字符串
        private Font m_Font = new Font("Microsoft YaHei", 9, System.Drawing.FontStyle.Regular);

        private SolidBrush m_Brush;//画刷
        private RectangleF m_BackGround;//背景矩形
        private RectangleF m_UintRect;//单位矩形
        private RectangleF m_SVRect;//刻度值矩形
        private RectangleF m_ScaleRect;//刻度矩形
        private RectangleF m_AxisRect;//线矩形
        private RectangleF m_LineRect;//工作区矩形

        private RectangleF[] m_EverySVRect;
        private RectangleF[] m_EveryScaleRect;

        /// <summary>
        /// Selects how the bar spans the range. In CalHeight, 0 spans from zero to the value, 2
        /// from the second value to the value, and 1, 3 and 4 from the bottom of the range to the
        /// value.
        /// </summary>
        private int m_nStatType;
        /// <summary>
        /// Set only by Draw; until then MeasureString returns zero sizes and CalBar does nothing.
        /// </summary>
        private Graphics g;

        /// <summary>
        /// The transform g had when Draw began, put back after each rotated text.
        /// </summary>
        private Matrix tf;
        private Matrix mx = new Matrix();
        private SolidBrush brushEmptyTop = new SolidBrush(Color.FromArgb(100, 100, 100));

        private Pen backgroundPen;
        private Pen goldPen = new Pen(Color.Gold, 2);

        private Display.StyleParamter m_ColorStyle;//样式

        public long LastPosition;

        public BarControl m_BarControl;

        #region Bar参数属性
        private Boolean _IsShowUnit;//显示单位
        private Boolean _IsShowAxis;//显示标尺

        private Boolean _IsShowMaxMinValue;//显示最大最小值
        private BarType _BarType;

        public bool IsShowUnit
        {
            get => _IsShowUnit; set => _IsShowUnit = value;
        }
        public bool IsShowAxis
        {
            get => _IsShowAxis; set => _IsShowAxis = value;
        }
        public bool IsShowMaxMinValue
        {
            get => _IsShowMaxMinValue; set => _IsShowMaxMinValue = value;
        }
        public BarType BarType
        {
            get => _BarType; set => _BarType = value;
        }
        #endregion

        #region 测点参数属性
        private Algorithm.Signal _Signal;
        private Double _MaxCV;//上限CV
        private Double _MinCV;//下限CV
        private string _SignalName;
        private string _SerialNumber;
        private string _RunSerialNumber;
        private AlarmModel _AlarmModel;
        public Algorithm.Signal Signal { get => _Signal; set => _Signal = value; }
        /// <summary>
        /// SetMaxCoordValue and SetMinCoordValue compare against these, so set them first.
        /// </summary>
        public double MaxCV { get => _MaxCV; set => _MaxCV = value; }
        public double MinCV { get => _MinCV; set => _MinCV = value; }
        public string SignalName { get => _SignalName; set => _SignalName = value; }
        public string SerialNumber { get => _SerialNumber; set => _SerialNumber = value; }
        public string RunSerialNumber { get => _RunSerialNumber; set => _RunSerialNumber = value; }
        public AlarmModel AlarmModel { get => _AlarmModel; set => _AlarmModel = value; }

        //For Statistic
        private bool _IsFirstOfTheRow;
        private bool _IsLastOfTheRow;
        private bool _IsTheFirstRow;
        private bool _IsTheLastRow;

        public bool IsFirstOfTheRow { get => _IsFirstOfTheRow; set => _IsFirstOfTheRow = value; }
        /// <summary>
        /// DrawBorder reads IsLastOfTheRow and IsTheLastRow to decide whether to draw the right and
        /// bottom separators.
        /// </summary>
        public bool IsLastOfTheRow { get => _IsLastOfTheRow; set => _IsLastOfTheRow = value; }
        public bool IsTheFirstRow { get => _IsTheFirstRow; set => _IsTheFirstRow = value; }
        public bool IsTheLastRow { get => _IsTheLastRow; set => _IsTheLastRow = value; }
        #endregion
        #region 方法
        // 设置样式
        public void SetStyle(Display.StyleParamter styleParam)
        {
            // backgroundPen, created here, outlines LED segments, so SetStyle must precede drawing
            // in LED style.
            m_ColorStyle = styleParam;
            backgroundPen = new Pen(m_ColorStyle.ClrChartPanel);
        }

        // 设置统计方式
        public void SetStatType(int type)
        {
            // Restarts the max/min statistics at the current value. In type 2 the minimum starts
            // at the second value, because that type tracks its low end from it.
            m_nStatType = type;
            m_dMaxValue = m_dValue;
            m_dMinValue = m_dValue;

            if (m_nStatType == 2)
            {
                m_dMinValue = m_dValue2;
            }
           
        }

        public double GetValue()
        {
            return m_dValue;
        }

        // 设置数值
        public void SetValue(double dValue, double dValue2)
        {
            // Both values are clamped to the coordinate range; with range 0..100, an input of 120
            // becomes 100 and -5 becomes 0.
            if (dValue > m_dMaxCoordValue)
            {
                dValue = m_dMaxCoordValue;
            }

            if (dValue < m_dMinCoordValue)
            {
                dValue = m_dMinCoordValue;
            }

            if (dValue2 > m_dMaxCoordValue)
            {
                dValue2 = m_dMaxCoordValue;
            }
            if (dValue2 < m_dMinCoordValue)
            {
                dValue2 = m_dMinCoordValue;
            }

            // A maximum still at double.MinValue is moved to the bottom of the range, and a
            // minimum at double.MaxValue to the top, so the first clamped value replaces them.
            if (m_dMaxValue == double.MinValue)
            {
                m_dMaxValue = m_dMinCoordValue;
            }

            if (m_dMinValue == double.MaxValue)
            {
                m_dMinValue = m_dMaxCoordValue;
            }

            m_dValue = dValue;
            m_dValue2 = dValue2;

            if (m_dValue > m_dMaxValue)
            {
                m_dMaxValue = m_dValue;
            }

            // Type 2 takes its minimum from the second value; every other type takes it from the
            // main value.
            if (m_nStatType == 2)
            {
                if (dValue2 < m_dMinValue)
                {
                    m_dMinValue = m_dValue2;
                }
            }
            else
            {
                if (m_dValue < m_dMinValue)
                {
                    m_dMinValue = m_dValue;
                }
            }

            // The fill colour follows the alarm state of the clamped value; AlarmModel must be
            // assigned.
            m_Brush = AlarmModel.GetBrush(m_dValue);
        }

        public void SetMaxCoordValue(double dValue)
        {
            // The requested top is capped at MaxCV; with MaxCV 100, a request of 150 gives 100.
            // LED style rebuilds its layout at once, but CalBar does nothing before the first
            // Draw.
            if (dValue > MaxCV)
            {
                m_dMaxCoordValue = MaxCV;
            }
            else
            {
                m_dMaxCoordValue = dValue; 
            }

            if (BarType == BarType.LED)
            {
                CalBar();
            }
        }

        public void SetMinCoordValue(double dValue)
        {
            // The requested bottom is raised to MinCV when below it, the mirror of
            // SetMaxCoordValue.
            if (dValue < MinCV)
            {
                m_dMinCoordValue = MinCV;
            }
            else
            {
                m_dMinCoordValue = dValue; 
            }

            if (BarType == BarType.LED)
            {
                CalBar();
            }
        }

        #region bar绘图参数计算函数
        // 重新计算
        public void ReCalculate(System.Drawing.Rectangle rect)
        {
            // Only stores the area and resets the brush; the layout itself is rebuilt on the next
            // Draw.
            m_BackGround = rect;
            m_Brush = AlarmModel.BrushForNomalValue;
        }

        // 计算字符串大小
        private SizeF MeasureString(string str, Font font)
        {
            // Returns a zero size when there is no Graphics yet or measuring throws, so callers
            // then get strips only 1 pixel wide.
            if (g == null)
            {
                return new SizeF(0, 0);
            }

            SizeF size = new SizeF(0, 0);

            try
            {
                size = g.MeasureString(str, font);
            }
            catch (Exception)
            {

            }
            return size; 
            
        }

        //计算需要的矩形
        private void CalBar()
        {
            // Each part takes its width from the right edge, and fLeft moves left only when that
            // part is shown. Hidden parts keep their rectangles but take no room. Example:
            // background 80 wide, title font 16 high and both parts shown: fLeft goes 80, 63
            // (unit), 46 (labels), 40 (ticks), 38 (axis), leaving a work area 38 wide.
            if (g == null)
            {
                return;
            }

            float fLeft;
            SizeF size = MeasureString(SignalName, m_ColorStyle.FontTitle);
            float fWidth;

            // 单位
            fLeft = m_BackGround.Right;
            // Text is drawn rotated by -90 degrees, so the font height becomes the strip width.
            fWidth = (size.Height + 1);
            m_UintRect = new RectangleF(fLeft - fWidth, m_BackGround.Y, fWidth, m_BackGround.Height);
            if (IsShowUnit == true)
            {
                fLeft = m_UintRect.X;
            }

            // 刻度值
            CalScaleValue(m_UintRect);
            size = MeasureString(m_ScaleString[0], m_Font);
            fWidth = (size.Height + 1);
            m_SVRect = new RectangleF(fLeft - fWidth, m_BackGround.Y, fWidth, m_BackGround.Height);
            if (IsShowAxis == true)
            {
                fLeft = m_SVRect.X;
            }

            // Ticks are inset 10 pixels at the top and, when there is room, 10 at the bottom. For
            // backgrounds 20 high or less, the full height is kept below a 10-pixel offset.
            if (m_BackGround.Height > 20)
            {

                m_ScaleRect = new RectangleF(fLeft - 6, m_BackGround.Y + 10, 6, m_BackGround.Height - 20);
            }
            else
            {
                m_ScaleRect = new RectangleF(fLeft - 6, m_BackGround.Y + 10, 6, m_BackGround.Height);
            }

            if (IsShowAxis == true)
            {
                fLeft = m_ScaleRect.X;
            }

            // CalEveryScaleRect must run first, because CalEverySVRect positions labels on the
            // tick rectangles it builds.
            CalEveryScaleRect(m_ScaleRect);
            CalEverySVRect(m_SVRect);

            m_AxisRect = new RectangleF(fLeft - 2, m_ScaleRect.Y, 2, m_ScaleRect.Height);

            if (IsShowAxis == true)
            {
                fLeft = m_AxisRect.X;
            }

            // The work area shares the tick strip's top and height, so bar heights line up with
            // the ticks.
            m_LineRect = new RectangleF(m_BackGround.X, m_ScaleRect.Y, fLeft - m_BackGround.X, m_ScaleRect.Height);
            //计算最大最小值高度，有效高度等
            CalHeight();
        }

        //计算每个刻度值
        private void CalScaleValue(RectangleF rect)
        {
            int nCount;
            double dUint;
            int spacing = 3;
            // The label count doubles for every full 250 pixels of height: 200 gives 3, 300 gives
            // 5 and 500 gives 9. m_EverySVRect is sized to match here.
            nCount = (int)Math.Pow(2, (int)rect.Height / 250 + 1) + 1;
            m_ScaleString = new string[nCount];
            m_EverySVRect = new RectangleF[nCount];
            // Labels run from the minimum at index 0 up to the maximum; range 0..100 with 5 labels
            // gives 0, 25, 50, 75 and 100.
            dUint = (m_dMaxCoordValue - m_dMinCoordValue) / (nCount - 1);
            for (int i = 0; i < nCount; i++)
            {
                m_ScaleString[i] = string.Format("{0:g}", ObdeVio.ExtFun.Round(m_dMinCoordValue + dUint * i, spacing));
            }

        }

        //每个刻度矩形
        private void CalEveryScaleRect(RectangleF rect)
        {
            int nValueCount;
            float fUint;
            int j;

            // 分为10份
            nValueCount = (m_ScaleString.Length - 1) * 10 + 1;

            m_EveryScaleRect = new RectangleF[nValueCount];

            fUint = m_ScaleRect.Height / (nValueCount - 1);

            for (j = 0; j < nValueCount; j++)
            {
                m_EveryScaleRect[j] = new RectangleF(m_ScaleRect.X, m_ScaleRect.Y + fUint * j, m_ScaleRect.Width, 0);
            }
        }

        //计算刻度值对应方框
        private void CalEverySVRect(RectangleF rect)
        {
            int nValueCount;
            SizeF size;
            int i;

            nValueCount = m_ScaleString.Length - 1;

            // 最小刻度值
            size = MeasureString(m_ScaleString[0], m_Font);
            // Labels are drawn rotated, so the text width is their vertical extent. The lowest
            // label is lifted by 0.9 of its width and the highest lowered by 0.3, which keeps both
            // near the strip's ends.
            m_EverySVRect[0] = new RectangleF(m_SVRect.X, m_EveryScaleRect[m_EveryScaleRect.Length - 1].Y - size.Width * 0.9f, m_SVRect.Width, size.Width + 1);

            // 最大刻度值
            size = MeasureString(m_ScaleString[nValueCount], m_Font);
            m_EverySVRect[nValueCount] = new RectangleF(m_SVRect.X, m_EveryScaleRect[0].Y - size.Width * 0.3f, m_SVRect.Width, size.Width + 1);

            // 中间刻度
            for (i = 1; i < nValueCount; i++)
            {
                size = MeasureString(m_ScaleString[i], m_Font);
                m_EverySVRect[nValueCount - i] = new RectangleF(m_SVRect.X, m_EveryScaleRect[i * 10].Y - size.Width / 2, m_SVRect.Width, size.Width + 1);
            }
        }


        //计算bar高度
        private void CalHeight()
        {
            // Heights are measured up from the work area's bottom as H*(v-min)/(max-min). In type
            // 0 the bar runs between zero and the value. Example: range -50..50, H 200. A value of
            // 25 gives a top of 150 and a bottom of 100; a value of -25 gives a top of 100 and a
            // bottom of 50.
            switch (m_nStatType)
            {
                case 0:
                    if (m_dValue > 0)
                    {
                        m_fValidHeight = (float)(m_LineRect.Height * (m_dValue - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue));
                        m_fValidBottom = (float)(m_LineRect.Height * (Math.Max(0, m_dMinCoordValue) - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue));
                    }
                    else
                    {
                        m_fValidHeight = (float)(m_LineRect.Height * (Math.Min(0, m_dMaxCoordValue) - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue));
                        m_fValidBottom = (float)(m_LineRect.Height * (m_dValue - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue));
                    }
                    break;
                case 1:
                // These types draw from the range bottom, so m_fValidBottom is left at its earlier
                // value and their bar drawers do not read it.
                case 3:
                case 4:
                    m_fValidHeight = (float)(m_LineRect.Height * (m_dValue - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue));
                    break;
                case 2:
                    m_fValidHeight = (float)(m_LineRect.Height * (m_dValue - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue));
                    m_fValidBottom = (float)(m_LineRect.Height * (m_dValue2 - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue));
                    break;
                default:
                    break;
            }

            m_fValueHeight = (float)(m_LineRect.Height * (m_dValue - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue));

            //最大值高度
            m_fMaxHeight = (float)((m_dMaxCoordValue - Math.Min(m_dMaxCoordValue, m_dMaxValue)) / (m_dMaxCoordValue - m_dMinCoordValue) * m_LineRect.Height);
            //最小值高度
            m_fMinHeight = (float)((m_dMaxCoordValue - Math.Max(m_dMinCoordValue, m_dMinValue)) / (m_dMaxCoordValue - m_dMinCoordValue) * m_LineRect.Height);
        }
        #endregion

        // 绘制bar
        public void Draw(Graphics graph)
        {
            g = graph;
            int i;
            tf = g.Transform;
            // The layout is rebuilt on every draw from the current rectangle and values. It stays
            // null when graph is null, and then nothing is drawn.
            CalBar();

            if (m_EveryScaleRect == null)
            {
                return;
            }

            // 绘制单位
            if (IsShowUnit == true)
            {
                SizeF size;
                PointF p;
                size = MeasureString(SignalName, m_ColorStyle.FontTitle);
                // The rotation pivot is the text start, placed half the text width below the strip
                // centre, so the name reads bottom to top and is vertically centred.
                p = new PointF(m_UintRect.X, m_UintRect.Y + m_UintRect.Height / 2 + size.Width / 2);
               
                mx.Reset();
                mx.RotateAt(-90f, p, MatrixOrder.Append);
                // The transform is replaced, not combined, with the rotation, and tf is put back
                // afterwards.
                g.Transform = mx;
                g.DrawString(SignalName, m_ColorStyle.FontTitle, new SolidBrush(m_ColorStyle.ClrTitle), m_UintRect.X, m_UintRect.Y + m_UintRect.Height / 2 + size.Width / 2);
                g.Transform = tf;
            }

            if (IsShowAxis == true)
            {
                PointF p;
                p = new PointF(0, 0);
                for (i = 0; i < m_ScaleString.Length; i++)
                {
                    p.X = m_EverySVRect[i].X;
                    p.Y = m_EverySVRect[i].Bottom;
                    mx.Reset();
                    // Each label rotates about the bottom-left corner of its rectangle; the saved
                    // transform is restored once after the loop.
                    mx.RotateAt(-90, p, MatrixOrder.Append);
                    g.Transform = mx;
                    g.DrawString(m_ScaleString[i], m_Font, new SolidBrush(m_ColorStyle.ClrYAxis), m_EverySVRect[i].X, m_EverySVRect[i].Bottom);
                }
                g.Transform = tf;

                // 首先绘制报警区

                // 上上限报警
                if (AlarmModel.UpValue2 < m_dMaxCoordValue)
                {
                    if (AlarmModel.UpAlarm2)
                    {
                        // Upper bands fill the tick strip from the top down to the limit. Range
                        // 0..100, height 280 and a limit of 90 give 28 pixels. Level 1 is painted
                        // after level 2 and covers it where they overlap.
                        float fHeight = (float)((m_dMaxCoordValue - Math.Max(m_dMinCoordValue, AlarmModel.UpValue2)) / (m_dMaxCoordValue - m_dMinCoordValue) * m_ScaleRect.Height);
                        g.FillRectangle(AlarmModel.BrushForUpValue2, m_ScaleRect.X, m_ScaleRect.Y, m_ScaleRect.Width, fHeight);
                    }
                }
                // 上限报警
                if (AlarmModel.UpValue1 < m_dMaxCoordValue)
                {
                    if (AlarmModel.UpAlarm1)
                    {
                        float fHeight = (float)((m_dMaxCoordValue - Math.Max(m_dMinCoordValue, AlarmModel.UpValue1)) / (m_dMaxCoordValue - m_dMinCoordValue) * m_ScaleRect.Height);
                        g.FillRectangle(AlarmModel.BrushForUpValue1, m_ScaleRect.X, m_ScaleRect.Y, m_ScaleRect.Width, fHeight);
                    }
                }
                // 下下限报警
                if (AlarmModel.LowValue2 > m_dMinCoordValue)
                {
                    if (AlarmModel.LowAlarm2)
                    {
                        // Lower bands fill from the bottom up to the limit, clamped to the range.
                        float fHeight = (float)((Math.Min(m_dMaxCoordValue, AlarmModel.LowValue2) - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue) * m_ScaleRect.Height);
                        g.FillRectangle(AlarmModel.BrushForLowValue2, m_ScaleRect.X, m_ScaleRect.Bottom - fHeight, m_ScaleRect.Width, fHeight);
                    }
                }

                // 下限报警
                if (AlarmModel.LowValue1 >  m_dMinCoordValue)
                {
                    if (AlarmModel.LowAlarm1)
                    {
                        float fHeight = (float)((Math.Min(m_dMaxCoordValue, AlarmModel.LowValue1) - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue) * m_ScaleRect.Height);
                        g.FillRectangle(AlarmModel.BrushForLowValue1, m_ScaleRect.X, m_ScaleRect.Bottom - fHeight, m_ScaleRect.Width, fHeight);
                    }
                }

                // 正常区间
                {
                    double dUpMinValue = AlarmModel.UpAlarmMinValue;
                    double dLowMaxValue = AlarmModel.LowAlarmMaxValue;

                    // Limits at or beyond the long range count as unset. The normal band is drawn
                    // only when both limits are set, the upper one is above the lower, and an
                    // alarm direction is on. Example: range 0..100, height 280, limits 20 and 80
                    // give a band 168 high whose top is 224 above the bottom.
                    if (dUpMinValue < long.MaxValue && dLowMaxValue > long.MinValue && dUpMinValue > dLowMaxValue
                        && (AlarmModel.IsUpAlarm == true || AlarmModel.IsLowAlarm == true))
                    {
                        float fBottom = (float)((Math.Min(dUpMinValue, m_dMaxCoordValue) - m_dMinCoordValue) / (m_dMaxCoordValue - m_dMinCoordValue) * m_ScaleRect.Height);
                        float fHeight = (float)((Math.Min(dUpMinValue, m_dMaxCoordValue) - Math.Max(dLowMaxValue, m_dMinCoordValue)) / (m_dMaxCoordValue - m_dMinCoordValue) * m_ScaleRect.Height);
                        g.FillRectangle(AlarmModel.BrushForNomalValue, m_ScaleRect.X, m_ScaleRect.Bottom - fBottom, m_ScaleRect.Width, fHeight);
                    }
                }

                // Every tenth tick, the one at a label, spans the full 6 pixels; the others are 4
                // pixels shorter.
                for (i = 0; i < m_EveryScaleRect.Length; i++)
                {
                    // 绘制刻度线矩形
                    g.DrawLine(new Pen(m_ColorStyle.ClrCoord, 1), m_EveryScaleRect[i].X, m_EveryScaleRect[i].Y, m_EveryScaleRect[i].Right - (i % 10 == 0 ? 0 : 4), m_EveryScaleRect[i].Y);
                }

                // 绘制线
                g.DrawLine(new Pen(m_ColorStyle.ClrAxis, 1), m_AxisRect.Right, m_AxisRect.Y, m_AxisRect.Right, m_AxisRect.Bottom);
            }

            DrawBorder();

            // 绘制bar
            DrawBar(BarType);
        }

        //draw边框，用于统计
        private void DrawBorder()
        {
            // Only the right and bottom edges are drawn, 1 pixel inside the area. They are skipped
            // for the last bar in a row and the last row, so bars in a grid share single separator
            // lines.
            int nLeft = 0;
            int nRight = 1;
            int nTop = 0;
            int nBottom = 1;
            float x1, y1, x2, y2;
            Pen backPen;

            x1 = m_BackGround.X + nLeft;
            y1 = m_BackGround.Y + nTop;
            x2 = m_BackGround.X + m_BackGround.Width - nRight;
            y2 = y1 + m_BackGround.Height - nTop - nBottom;

            backPen = new Pen(m_BarControl.GetCurrentBorderColor(), 1);

            // 右边线
            if (IsLastOfTheRow == false)
            {
                g.DrawLine(backPen, new PointF(x2, y1), new PointF(x2, y2));
            }

            // 下边线
            if (IsTheLastRow == false)
            {
                g.DrawLine(backPen, new PointF(x1, y2), new PointF(x2, y2));
            }

            backPen.Dispose();
        }

        //绘制bar
        private void DrawBar(BarType barType)
        {
            BarType bt = barType;
            // An unknown type draws no bar, though the axis and border are still drawn.
            switch (bt)
            {
                case BarType.Column:
                    DrawColumnBar();
                    break;
                case BarType.Needle:
                    DrawNeedleBar();
                    break;
                case BarType.ThreeD:
                    Draw3DBar();
                    break;
                case BarType.LED:
                    DrawLedBar();
                    break;
                default:
                    break;
            }
        }

        //绘制最大值最小值
        private void DrawMaxMinLines()
        {
            if (IsShowMaxMinValue)
            {
                // Offsets come from CalHeight and are measured down from the work area's top.
                g.DrawLine(goldPen, m_LineRect.X, m_LineRect.Y + m_fMaxHeight, m_LineRect.X + m_LineRect.Width, m_LineRect.Y + m_fMaxHeight);
                g.DrawLine(goldPen, m_LineRect.X, m_LineRect.Y + m_fMinHeight, m_LineRect.X + m_LineRect.Width, m_LineRect.Y + m_fMinHeight);
            }
        }
 
        //立体风格
        private void Draw3DBar()
        {
            float fLeft;
            float fTop;
            float fBarWidth;
            Color clrStart;
            Color clrEnd;
            SizeF sizeEllipse;
            float fBarHeight;
            float fWidth;//椭圆形相连平行四边形短边的宽度

            // The anti-alias mode stays set on g after this method returns.
            g.SmoothingMode = SmoothingMode.AntiAlias;

            //背景部分
            LinearGradientBrush brushBack = null;
            {
                brushBack = new LinearGradientBrush(m_LineRect, Color.FromArgb(200, 200, 200), Color.FromArgb(50, 50, 50), LinearGradientMode.Horizontal);
            }

            //中间部分
            LinearGradientBrush brushMiddle = null;
            {
                clrStart = m_Brush.Color;
                // The shaded side runs from a quarter-intensity copy of the alarm colour to the
                // full colour, keeping its alpha.
                clrEnd = Color.FromArgb(clrStart.A, clrStart.R / 4, clrStart.G / 4, clrStart.B / 4);
                brushMiddle = new LinearGradientBrush(m_LineRect, clrEnd, clrStart, LinearGradientMode.Horizontal);
            }

            // The ellipse height is width/fWidth, so it stays 10 pixels while the width is at
            // least 20. Below that, fWidth is held at 2 and the height is half the width; a width
            // of 12 gives 6.
            fWidth = m_LineRect.Width / 10;
            if (fWidth < 2)
            {
                fWidth = 2;
            }

            sizeEllipse = new SizeF(m_LineRect.Width, m_LineRect.Width / fWidth);

            g.FillRectangle(brushBack, m_LineRect.X, m_LineRect.Y, m_LineRect.Width, m_LineRect.Height);
            g.FillEllipse(brushBack, m_LineRect.X, m_LineRect.Y + m_LineRect.Height - sizeEllipse.Height / 2, sizeEllipse.Width, sizeEllipse.Height);
            // The dark top ellipse is the empty lid of the cylinder; the bottom ellipse rounds its
            // base.
            g.FillEllipse(brushEmptyTop, m_LineRect.X, m_LineRect.Y - sizeEllipse.Height / 2, sizeEllipse.Width, sizeEllipse.Height);

            brushBack.Dispose();
            brushBack = null;

            fLeft = m_LineRect.X;
            fTop = m_LineRect.Y + m_LineRect.Height - m_fValidHeight;
            fBarWidth = m_LineRect.Width;

            // Types 0 and 2 have a raised bottom, so their height is top minus bottom; other types
            // start at the range bottom.
            switch (m_nStatType)
            {
                case 0:
                case 2:
                    fBarHeight = m_fValidHeight - m_fValidBottom;
                    break;
                default:
                    fBarHeight = m_fValidHeight;
                    break;
            }

            // 中间部分，起始值到当前值
            g.FillRectangle(brushMiddle, fLeft, fTop, fBarWidth, fBarHeight);
            g.FillEllipse(brushMiddle, fLeft, fTop + fBarHeight - sizeEllipse.Height / 2, sizeEllipse.Width, sizeEllipse.Height);
            // The lid at the value is filled with the flat alarm colour, over the shaded body.
            g.FillEllipse(m_Brush, fLeft, fTop - sizeEllipse.Height / 2, sizeEllipse.Width, sizeEllipse.Height);

            //释放资源
            brushMiddle.Dispose();
            brushMiddle = null;

            if (IsShowMaxMinValue)
            {
                // In this style, max and min are marked with gold ellipses, not lines.
                g.DrawEllipse(goldPen, m_LineRect.X, m_LineRect.Y + m_fMaxHeight - sizeEllipse.Height / 2, sizeEllipse.Width, sizeEllipse.Height);
                g.DrawEllipse(goldPen, m_LineRect.X, m_LineRect.Y + m_fMinHeight - sizeEllipse.Height / 2, sizeEllipse.Width, sizeEllipse.Height);
            }
        }

        //单柱风格
        private void DrawColumnBar()
        {
            // The top is the value height measured up from the bottom; the height choice follows
            // the same stat-type rule as Draw3DBar.
            float fLeft = m_LineRect.X, fTop = m_LineRect.Y + m_LineRect.Height - m_fValidHeight, fWidth = m_LineRect.Width, fHeight;

            switch (m_nStatType)
            {
                case 0:
                case 2:
                    fHeight = m_fValidHeight - m_fValidBottom;
                    break;
                default:
                    fHeight = m_fValidHeight;
                    break;
            }

            g.FillRectangle(m_Brush, new RectangleF(fLeft, fTop, fWidth, fHeight));

            DrawMaxMinLines();

        }

        //LED风格
        private void DrawLedBar()
        {
            float fLeft, fTop, fWidth, fHeight;
            int i, nZeroIndex, nMinIndex, nCurIndex;

            fLeft = 0;
            fTop = 0;
            fWidth = 0;
            fHeight = 0;

            // The index counts ticks from the top. With 41 ticks, range 0..100 and a value of 75:
            // 41*25/100 = 10.25, which truncates to 10.
            nCurIndex = (int)(m_EveryScaleRect.Length * (m_dMaxCoordValue - m_dValue) / (m_dMaxCoordValue - m_dMinCoordValue));
            nMinIndex = m_EveryScaleRect.Length - 1;

            if (m_nStatType == 2)
            {
                // In type 2 the lit run ends one tick below the second value, capped at the last
                // tick.
                nMinIndex = (int)(m_EveryScaleRect.Length * (m_dMaxCoordValue - m_dValue2) / (m_dMaxCoordValue - m_dMinCoordValue)) + 1;
                if (nMinIndex > m_EveryScaleRect.Length - 1)
                {
                    nMinIndex = m_EveryScaleRect.Length - 1;
                }
            }

            // In type 0 the run lies between zero and the value, whichever is higher. Range
            // -50..50, 41 ticks, value -25: the value index is 30 and the zero index 20, so
            // segments 30 down to 21 light. For 25 the value index is 10, and segments 20 down to
            // 11 light.
            if (m_nStatType == 0)
            {
                nZeroIndex = (int)(m_EveryScaleRect.Length * (m_dMaxCoordValue - 0) / (m_dMaxCoordValue - m_dMinCoordValue));
                if (nZeroIndex >= m_EveryScaleRect.Length)
                {
                    nZeroIndex = m_EveryScaleRect.Length - 1;
                }
                if (nCurIndex >= m_EveryScaleRect.Length)
                {
                    nCurIndex = m_EveryScaleRect.Length - 1;
                }

                if (nZeroIndex <= nCurIndex)
                {
                    nMinIndex = nCurIndex;
                    nCurIndex = nZeroIndex;
                }
                else
                {
                    nMinIndex = nZeroIndex;
                }
            }

            // Clamping keeps the loop from reading index -1.
            if (nCurIndex < 0)
            {
                nCurIndex = 0;
            }

            for (i = nMinIndex; i > nCurIndex; i--)
            {
                fLeft = m_LineRect.X;
                fWidth = m_LineRect.Width;
                // Each segment starts 1 pixel below the upper tick, leaving a gap between
                // segments.
                fTop = m_EveryScaleRect[i - 1].Y + 1; //为了使每个刻度点之间空白为是
                fHeight = m_EveryScaleRect[i].Y - fTop;
                g.FillRectangle(m_Brush, fLeft, fTop, fWidth, fHeight);
                g.DrawRectangle(backgroundPen, fLeft, fTop, fWidth, fHeight);
            }

            DrawMaxMinLines();
        }

        //针形风格
        private void DrawNeedleBar()
        {
            float fLeft = 0;
            float fTop;
            float fWidth;
            RectangleF[] rects;
            float fBottom;
            Int32 i;
            // Each pointer is four slices, a quarter of the width each, with heights 8, 6, 4 and
            // 2, each 1 pixel lower. All are centred on the value line. For a line at y 100 the
            // slices start at 96, 97, 98 and 99.
            fWidth = m_LineRect.Width / 4;
            fTop = m_LineRect.Y + m_LineRect.Height - m_fValidHeight;

            if (m_nStatType == 2)
            {
                // Type 2 also draws a pointer at the second value, in slots 4 to 7.
                rects = new RectangleF[8];
                fBottom = m_LineRect.Y + m_LineRect.Height - m_fValidBottom - 4;
                for (i = 4; i < 8; i++)
                {
                    fLeft = m_LineRect.X + (i - 4) * fWidth;
                    rects[i] = new RectangleF(fLeft, fBottom, fWidth, 8 - 2 * (i - 4));
                    fBottom += 1;
                }
            }
            else
            {
                rects = new RectangleF[4];
                // Other types take the pointer position from m_fValueHeight, which always follows
                // the main value.
                fTop = m_LineRect.Y + m_LineRect.Height - m_fValueHeight;
            }

            fTop -= 4;
            for (i = 0; i < 4; i++)
            {
                fLeft = m_LineRect.X + i * fWidth;
                rects[i] = new RectangleF(fLeft, fTop, fWidth, 8 - 2 * i);
                fTop += 1;
            }

            g.FillRectangles(m_Brush, rects);

            DrawMaxMinLines();
        }
#endregion
        #region 报警
        public void SetAlarm()
        {
            // Uses the clamped current value, so a reading outside the coordinate range is judged
            // at the range edge.
            Boolean bIsAlarm = AlarmModel.GetIsAlarm(m_dValue);
            FenbeVel.AudioAlarm.SetAlarm(bIsAlarm);
        }
        #endregion
    }
}
