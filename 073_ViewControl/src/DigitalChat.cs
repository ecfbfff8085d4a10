/*
 * Draws one value as a slanted seven-segment readout inside a framed cell with an optional title
 * line, using GDI+. SetValue turns the incoming object into a display string, a character-slot
 * count, a segment brush chosen by the alarm model, and a flag that switches how dots are drawn.
 * Draw then sizes the glyphs from the rectangle given to ReCalculate and paints them right to
 * left, each glyph built from filled hexagons with a darker shaded half. SetStyle must run before
 * drawing, and AlarmModel must be set before SetValue. A lock shared by SetValue and the glyph
 * loop keeps the string and its length consistent.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Algorithm;
using Display;
using ObdeVio;
using System.Threading;
using FenbeVel;

namespace ViewControl
{
    using Timer = System.Threading.Timer;

    /// <summary>
    /// Holds the layout and state for one readout; the DigitalControl found through HWnd supplies
    /// the border colour.
    /// </summary>
    internal class DigitalChat
    {
        public long LastPosition = 0;

        /// <summary>
        /// Glyph width in pixels, recomputed on each draw; every segment coordinate is a fraction
        /// of it.
        /// </summary>
        internal int m_nCharWidth;
        /// <summary>
        /// Glyph height, normally 19/10 of the width, which is exactly where the bottom segment
        /// ends.
        /// </summary>
        internal int m_nCharHeight;
        /// <summary>
        /// Widest integer part seen so far, minus sign included; it only grows, so the layout
        /// doesn't shrink when a value gets shorter.
        /// </summary>
        internal int m_MaxLength;
        /// <summary>
        /// Y of the top edge of the glyphs, also the row that the slant transform in DrawChar
        /// pivots on.
        /// </summary>
        private int m_nTop;
        /// <summary>
        /// Number of character slots the layout reserves; it drives the glyph width in
        /// SetDigitalString.
        /// </summary>
        private int m_nStringLength;
        private double m_dValue;
        /// <summary>
        /// Text actually drawn, either the formatted number or the raw string.
        /// </summary>
        private string m_sDigitalString;
        private object curValue;
        /// <summary>
        /// Guards m_sDigitalString, m_MaxLength and m_nStringLength between SetValue and the glyph
        /// loop.
        /// </summary>
        private object m_objLock = new object();
        /// <summary>
        /// When true a '.' is drawn as a centred dot taking a full slot; when false it is a decimal
        /// point squeezed between two digits.
        /// </summary>
        private bool m_bShowTime;
        /// <summary>
        /// Graphics of the last Draw call, reused by the helpers and by a direct call to
        /// DrawDigitalString.
        /// </summary>
        private Graphics g;
        private SolidBrush m_Brush;
        private SolidBrush stringBrush;
        private SolidBrush m_TimeBrush;
        /// <summary>
        /// Translucent black (alpha 100) painted over half of each segment to give it a shaded
        /// look.
        /// </summary>
        private SolidBrush m_DarkBrush = new SolidBrush(Color.FromArgb(100, Color.Black));
        private SolidBrush titleBrush;
        /// <summary>
        /// Cell rectangle from ReCalculate; every position is computed relative to it.
        /// </summary>
        private Rectangle m_BackGround;
        private StyleParamter m_ColorStyle;

        /// <summary>
        /// Number of decimal places for numeric values; in the title, the values -1, -2 and
        /// anything lower select localized texts instead of the unit.
        /// </summary>
        public int DotLen { get; set; }

        /// <summary>
        /// Only consulted for non-numeric values: 52 and 167 clear m_bShowTime, any other value
        /// sets it.
        /// </summary>
        public int SignalType { get; set; }

        public AlarmModel AlarmModel { get; set; }

        public bool IsShowUnit { get; set; }

        public bool IsShowDiscription { get; set; }

        public Signal Signal { get; set; }
        /// <summary>
        /// Window handle used to find the owning DigitalControl for the border colour.
        /// </summary>
        public IntPtr HWnd { get; set; }

        public string SignalName { get; set; }
        public string SignalUnit { get; set; }

        public string SerialNumber { get; set; } //是面板上的序号，唯一
        public string RunSerialNumber { get; set; }//通道号 ，class下唯一

        public string SingleDiscription { get; set; }

        public bool IsBalance { get; set; }//是不是平衡图

        public bool IsFirstOfTheRow { get; set; }//是不是第一个

        public bool IsLastOfTheRow { get; set; }//是不是末尾

        public bool IsTheFirstRow { get; set; }//是不是第一行

        public bool IsTheLastRow { get; set; }//是不是最后一行

        /// <summary>
        /// 字宽改变后的回调
        /// </summary>
        public event Action<int> MinCharWidthChanged;

        /// <summary>
        /// Stores the style and rebuilds the title brush from its title colour, disposing the
        /// previous brush; the style's title font is used for measuring and drawing, so this must
        /// precede Draw.
        /// </summary>
        public void SetStyle(StyleParamter styleParam)
        {
            this.m_ColorStyle = styleParam;
            if (stringBrush != null)
            {
                stringBrush.Dispose();
            }
            stringBrush = new SolidBrush(m_ColorStyle.ClrTitle);
        }

        /// <summary>
        /// 获取当前码表显示出来的值
        /// </summary>
        /// <returns></returns>
        public object GetValue()
        {
            // Returns the object last passed to SetValue unchanged, not the formatted string.
            return curValue;
        }

        /// <summary>
        /// 获取最大小数点长度
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static int GetMaxLength(string str)
        {
            // Length of the part before the first '.', or of the whole string if there is no dot,
            // so "-12.75" gives 3 and "450" gives 3; null gives 0.
            int length = 0;
            if (null == str)
                return 0;
            if (!str.Contains("."))
            {
                length = str.Length;
            }
            else
            {
                length = str.Substring(0, str.IndexOf('.')).Length;
            }
            return length;
        }

        /// <summary>
        /// 根据数据源设置当前码表显示的值
        /// </summary>
        /// <param name="value"></param>
        public void SetValue(object value)
        {
            // Keeps the raw object for GetValue before any conversion.
            curValue = value;

            if (value is double || value is float)
            {
                bool bTure = value is double;
                if (bTure)
                {
                    m_dValue = (double)value;
                }
                else
                {
                    // A float goes through its string form, so 0.1f becomes 0.1 rather than its
                    // widened binary value.
                    m_dValue = double.Parse(value.ToString());
                }
                m_bShowTime = false;
                lock (m_objLock)
                {
                    // Builds a custom format with DotLen zeros after the point: DotLen 2 gives
                    // "0.00", so 3.14159 is shown as "3.14".
                    String str = "0.";
                    for (int i = 0; i < DotLen; i++)
                    {
                        str = str + "0";
                    }
                    m_sDigitalString = m_dValue.ToString(str);

                    // The integer width comes from the raw value's text, and m_MaxLength keeps the
                    // largest width seen. Example: 123.456 with DotLen 2 gives width 3, so 2 + 3 +
                    // 1 = 6 slots, the extra slot being for the point.
                    int nLength = GetMaxLength(value.ToString());
                    m_MaxLength = m_MaxLength > nLength ? m_MaxLength : nLength;
                    m_nStringLength = DotLen + m_MaxLength + 1;
                }

                // Numeric values take their segment colour from the alarm model.
                m_Brush = this.AlarmModel.GetBrush(m_dValue);
            }
            else
            {
                lock (m_objLock)
                {
                    // Non-numeric values are shown as they are; the slot count only grows, so a
                    // shorter string keeps the wider layout.
                    m_sDigitalString = value.ToString();
                    m_nStringLength = m_sDigitalString.Length > m_nStringLength ? m_sDigitalString.Length : m_nStringLength;
                }

                switch (this.SignalType)
                {
                    case 52:
                    case 167:
                        m_bShowTime = false;
                        break;
                    default:
                        m_bShowTime = true;
                        break;
                }

                // Text that parses as a number is coloured by the alarm model like a numeric
                // value, otherwise the normal brush is used; m_dValue is left unchanged on this
                // path.
                double dValue = 0;
                if (!string.IsNullOrEmpty(m_sDigitalString) && double.TryParse(m_sDigitalString, out dValue))
                {
                    m_Brush = this.AlarmModel.GetBrush(dValue);
                }
                else
                {
                    m_Brush = this.AlarmModel.BrushForNomalValue;
                }
            }
        }

        /// <summary>
        /// 根据传进来的矩形锁定的当前控件的区域,重新计算，获取相应的大小
        /// </summary>
        /// <param name="rect"></param>
        public void ReCalculate(Rectangle rect)
        {
            // Only stores the rectangle; sizes are recomputed on the next Draw.
            m_BackGround = rect;
        }

        /// <summary>
        /// 画出当前的数字图
        /// </summary>
        /// <param name="graph"></param>
        public void Draw(Graphics graph)
        {
            // Keeps the graphics for the helpers; the glyph size is computed first because
            // DrawDigitalString depends on it.
            g = graph;
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.PixelOffsetMode = PixelOffsetMode.HighQuality;
            SetDigitalString();
            DrawDigitalString();
        }

        /// <summary>
        /// 从数值确定数字图
        /// </summary>
        private void SetDigitalString()
        {
            // Each slot is 1.5 glyph widths, plus one extra width of margin. Example: a 200-pixel
            // cell with 6 slots gives 200 / 10 = 20.
            int nCharWidth = (int)(m_BackGround.Width / (m_nStringLength * 1.5 + 1));

            // The event fires with the width-based value before the height clamp below, so
            // listeners never see a width reduced to fit.
            if (nCharWidth != m_nCharWidth)
            {
                if (MinCharWidthChanged != null)
                    MinCharWidthChanged(nCharWidth);
                m_nCharWidth = nCharWidth;
            }

            // Integer arithmetic: a width of 20 gives a height of 38.
            m_nCharHeight = m_nCharWidth * 19 / 10;

            // Available height is the cell minus 7 pixels and, when a title is shown, minus the
            // title height plus 13 more.
            int nWidth = m_BackGround.Height - 7;
            SizeF size;
            if (IsShowUnit)
            {
                size = g.MeasureString(SignalName, m_ColorStyle.FontTitle);
                nWidth -= (int)size.Height + 13;
            }

            // A glyph that is too tall has its height clamped and its width recomputed from it;
            // for example, 30 pixels of room gives a width of 30 * 10 / 19 = 15.
            if (m_nCharHeight > nWidth)
            {
                m_nCharHeight = nWidth;
                m_nCharWidth = nWidth * 10 / 19;
            }
        }

        /// <summary>
        /// 设置线的颜色
        /// </summary>
        /// <param name="fontSize"></param>
        private void DrawBorder(SizeF fontSize)
        {
            // The frame is inset 5 pixels left and right and 2 pixels top and bottom, so the
            // bottom line lands at Y + Height - 2.
            int nX = 5;

            int nDis = 2;

            int nStartX = m_BackGround.X + nX;
            int nStartY = m_BackGround.Y + nDis;

            int nEndX = m_BackGround.X + m_BackGround.Width - nX;
            int nEndY = nStartY;

            int nBottomY = nStartY + m_BackGround.Height - 2 * nDis;

            Pen pen;
            // A handle that doesn't resolve to a DigitalControl gets a black pen.
            DigitalControl control = Control.FromHandle(HWnd) as DigitalControl;
            if (null != control)
                pen = new Pen(control.GetCurrentBorderColor(), 1f);
            else
                pen = new Pen(Color.Black, 1f);

            g.DrawLine(pen, new Point(nEndX, nEndY), new Point(nEndX, nBottomY));
            g.DrawLine(pen, new Point(nStartX, nStartY), new Point(nStartX, nBottomY));
            g.DrawLine(pen, new Point(nStartX, nBottomY), new Point(nEndX, nBottomY));
            g.DrawLine(pen, new Point(nStartX, nStartY), new Point(nEndX, nEndY));

            // The separator under the title sits one title height below the top of the cell.
            Point startPoint = new Point(nStartX, (int)(m_BackGround.Y + fontSize.Height));
            Point endPoint = new Point(nEndX, (int)(m_BackGround.Y + fontSize.Height));
            g.DrawLine(pen, startPoint, endPoint);

            pen.Dispose();
        }

        /// <summary>
        /// Lays out the title, frame and glyph row, then draws either plain centred text or
        /// seven-segment glyphs; it does nothing until Draw has supplied a graphics object.
        /// </summary>
        public void DrawDigitalString()
        {
            string text;
            SizeF fontSize;
            Font f;
            bool bCheck;

            if (null == g)
                return;

            if (IsShowUnit)
            {
                // A fixed sample string is measured only to get the title line height for the
                // frame and separator.
                text = "DORVAREN";
                fontSize = g.MeasureString(text, m_ColorStyle.FontTitle);
                DrawBorder(fontSize);

                // A DotLen of zero or more shows name, unit and an optional description; -1, -2
                // and lower each append a localized text by id instead.
                if (DotLen > -1)
                {
                    text = SignalName + "  " + SignalUnit;

                    // When a signal is attached, its detail overwrites SingleDiscription on every
                    // draw.
                    if (Signal != null)
                        SingleDiscription = Signal.GetSignalDetail();

                    if (IsShowDiscription)
                    {
                        if (!string.IsNullOrEmpty(SingleDiscription))
                        {
                            text += "(" + SingleDiscription + ")";
                        }
                    }
                }
                else if (DotLen == -1)
                {
                    text = SignalName + "  " + MultiLanguage.GetText(2552);
                }
                else if (DotLen == -2)
                {
                    text = SignalName + "  " + MultiLanguage.GetText(2553);
                }
                else
                {
                    text = SignalName + "  " + MultiLanguage.GetText(2554);
                }

                g.DrawString(text, m_ColorStyle.FontTitle, stringBrush, m_BackGround.X + 5, m_BackGround.Y);

                float nHeight;
                // Rounds a fractional height up: 18.3 becomes 19.3 and is truncated to 19 below,
                // while 18.0 stays 18.
                if (fontSize.Height != (int)fontSize.Height)
                {
                    nHeight = fontSize.Height + 1;
                }
                else
                {
                    nHeight = fontSize.Height;
                }

                // Title band plus 4 pixels; the glyph row is centred in the remaining space after
                // another 3. Example: cell at Y 0, height 100, band 23, glyph height 38 gives 0 +
                // 23 + 3 + (100 - 26 - 38) / 2 = 44. If the glyphs don't fit, m_nTop keeps its
                // previous value.
                int nTop = (int)(nHeight) + 4;
                if (m_BackGround.Height - nTop > m_nCharHeight)
                {
                    m_nTop = m_BackGround.Y + nTop + 3 + (m_BackGround.Height - nTop - 3 - m_nCharHeight) / 2;
                }
            }
            else
            {
                // Without a title, glyphs start 5 pixels below the top of the cell.
                m_nTop = m_BackGround.Y + 5;
            }

            // No brush exists until SetValue has run, so before that only the frame and title
            // appear.
            if (m_Brush == null)
                return;

            bCheck = false;
            // Empty text, or text that doesn't parse as a double such as "N/A" or "12:30", is
            // drawn as ordinary centred text rather than as segments.
            if (string.IsNullOrEmpty(m_sDigitalString))
            {
                bCheck = true;
            }
            else
            {
                double dTemp;
                if (!double.TryParse(m_sDigitalString, out dTemp))
                {
                    bCheck = true;
                }
            }

            if (bCheck)
            {
                // The fitted font keeps at least 20 pixels free on each side; it is disposed only
                // if GetFontSize created a new one, so the style's own font is never disposed
                // here.
                f = GetFontSize(g, m_ColorStyle.FontTitle, m_sDigitalString, m_BackGround, 20, 20);
                SizeF size = g.MeasureString(m_sDigitalString, f);
                float startX = (m_BackGround.Width - size.Width) / 2;
                float startY = (m_BackGround.Height - size.Height) / 2;
                g.DrawString(m_sDigitalString, f, m_Brush, m_BackGround.X + startX, m_BackGround.Y + startY);
                if (f != m_ColorStyle.FontTitle)
                    f.Dispose();
                return;
            }

            // Drawing runs from the rightmost character leftwards, starting two glyph widths plus
            // 2 pixels inside the right edge.
            int nX = m_BackGround.X + m_BackGround.Width - 2 * m_nCharWidth - 2;
            // Same lock as SetValue, so the string can't be replaced halfway through the loop.
            lock (m_objLock)
            {
                for (int i = m_sDigitalString.Length - 1; i >= 0; --i)
                {
                    bool bDot = m_sDigitalString[i] == '.';

                    // A decimal point takes no slot of its own: it is drawn half a slot to the
                    // right, and the position then returns to where it was. Example with width 20:
                    // last digit at X, point at X - 10, preceding digit at X - 30. In time mode a
                    // dot steps 1.5 widths like a digit.
                    if (bDot && !m_bShowTime)
                        nX += m_nCharWidth;

                    DrawChar(m_sDigitalString[i], nX);

                    if (bDot && !m_bShowTime)
                        nX -= m_nCharWidth;
                    else
                        nX -= (int)(m_nCharWidth * 1.5);
                }
            }
        }



        /// <summary>
        /// 获取合适的字体
        /// </summary>
        /// <param name="g"></param>
        /// <param name="font"></param>
        /// <param name="drawString"></param>
        /// <param name="rect"></param>
        /// <param name="topBottomMin">上下余量</param>
        /// <param name="leftRightMin">左右余量</param>
        /// <returns></returns>
        private static Font GetFontSize(Graphics g, Font font, string drawString, Rectangle rect, int topBottomMin, int leftRightMin)
        {
            // Empty text returns the given font unchanged.
            if (string.IsNullOrEmpty(drawString)) return font;

            var FindRight = IsRightFont(g, font, drawString, rect, topBottomMin, leftRightMin);

            // The font only ever grows. If the starting font fits the margins, the size increases
            // one point at a time until a size fails, and the last size that fit is returned. A
            // starting font that doesn't fit is returned as is, without shrinking. New fonts take
            // only the family and size, so the starting font's style isn't carried over.
            if (FindRight)
            {
                //放大
                Font newFont = new Font(font.FontFamily, font.Size + 1);

                while (IsRightFont(g, newFont, drawString, rect, topBottomMin, leftRightMin))
                {
                    Font nextFont = new Font(newFont.FontFamily, newFont.Size + 1);
                    newFont.Dispose();
                    newFont = nextFont;
                }
                Font resultFont = new Font(newFont.FontFamily, newFont.Size - 1);
                newFont.Dispose();
                return resultFont;
            }
            else
            {
                return font;
            }
        }

        /// <summary>
        /// True when the measured text leaves at least leftRightMin free on each side horizontally
        /// and topBottomMin on each side vertically, each margin being half of the leftover space.
        /// </summary>
        private static bool IsRightFont(Graphics g, Font newFont, string drawString, Rectangle rect, int topBottomMin, int leftRightMin)
        {
            SizeF outSize = g.MeasureString(drawString, newFont);
            //判断高宽度上的余量是否满足
            float x = (rect.Width - outSize.Width) / 2;
            if (x >= leftRightMin)
            {
                float y = (rect.Height - outSize.Height) / 2;
                if (y >= topBottomMin)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 画图
        /// </summary>
        /// <param name="c"></param>
        /// <param name="x"></param>
        private void DrawChar(char c, int x)
        {
            // The transform shifts x by 0.25 * (m_nTop - y): zero on the glyph's top row and
            // growing leftwards further down, so every glyph leans like italics while its top
            // stays at x.
            Matrix m = new Matrix();
            m.Shear(-0.25f, 0f);
            m.Translate(m_nTop * 0.25f, 0f);
            g.Transform = m;

            char flag = c;

            // Segments are numbered 1 top, 2 upper right, 3 lower right, 4 bottom, 5 lower left, 6
            // upper left, 7 middle, and the cases combine them into the usual seven-segment
            // digits. Any other character draws nothing but still uses up its slot.
            switch (flag)
            {
                case '0':
                    FillPart1(x);
                    FillPart2(x);
                    FillPart3(x);
                    FillPart4(x);
                    FillPart5(x);
                    FillPart6(x);
                    break;
                case '1':
                    FillPart2(x);
                    FillPart3(x);
                    break;
                case '2':
                    FillPart1(x);
                    FillPart2(x);
                    FillPart4(x);
                    FillPart5(x);
                    FillPart7(x);
                    break;
                case '3':
                    FillPart1(x);
                    FillPart2(x);
                    FillPart3(x);
                    FillPart4(x);
                    FillPart7(x);
                    break;
                case '4':
                    FillPart2(x);
                    FillPart3(x);
                    FillPart6(x);
                    FillPart7(x);
                    break;
                case '5':
                    FillPart1(x);
                    FillPart3(x);
                    FillPart4(x);
                    FillPart6(x);
                    FillPart7(x);
                    break;
                case '6':
                    FillPart1(x);
                    FillPart3(x);
                    FillPart4(x);
                    FillPart5(x);
                    FillPart6(x);
                    FillPart7(x);
                    break;
                case '7':
                    FillPart1(x);
                    FillPart2(x);
                    FillPart3(x);
                    break;
                case '8':
                    FillPart1(x);
                    FillPart2(x);
                    FillPart3(x);
                    FillPart4(x);
                    FillPart5(x);
                    FillPart6(x);
                    FillPart7(x);
                    break;
                case '9':
                    FillPart1(x);
                    FillPart3(x);
                    FillPart4(x);
                    FillPart2(x);
                    FillPart6(x);
                    FillPart7(x);
                    break;
                case '.':
                    if (m_bShowTime)
                        FillTimeDot(x);
                    else
                        FillDot(x);
                    break;
                case ':':
                    FillColon(x);
                    break;
                case '-':
                    FillPart7(x);
                    break;
            }

            // The reset keeps later drawing, such as the title on the next call, from being
            // sheared.
            g.ResetTransform();
        }

        #region 画图细节
        #region 矩形
        /// <summary>
        /// 画矩形
        /// </summary>
        /// <param name="x"></param>
        private void FillPart1(int x)
        {
            // Top bar: a hexagon spanning 0.05 to 0.95 widths across and 0 to 0.2 widths down from
            // m_nTop; the overlay on points 2 to 5 darkens its lower half.
            PointF[] points = new PointF[6];
            points[1].Y = m_nTop;
            points[0].X = x + m_nCharWidth / 10f;
            points[0].Y = m_nTop;
            points[2].X = x + m_nCharWidth * 19 / 20f;
            points[2].Y = m_nTop + m_nCharWidth / 20f;
            points[3].X = x + m_nCharWidth * 17 / 20f;
            points[3].Y = m_nTop + m_nCharWidth / 5f;
            points[4].X = x + m_nCharWidth * 3 / 20f;
            points[4].Y = m_nTop + m_nCharWidth / 5f;
            points[5].X = x + m_nCharWidth / 20f;
            points[5].Y = m_nTop + m_nCharWidth / 20f;
            points[1].X = x + m_nCharWidth * 9 / 10f;
            g.FillPolygon(m_Brush, points);
            PointF[] points2 = new PointF[4];
            points2[0] = points[2];
            points2[1] = points[3];
            points2[2] = points[4];
            points2[3] = points[5];
            g.FillPolygon(m_DarkBrush, points2);
        }

        /// <summary>
        /// Upper right bar between 0.9 and 1.05 widths across and 0.05 to 0.95 down; points 0, 3, 4
        /// and 5 darken its inner half.
        /// </summary>
        private void FillPart2(int x)
        {
            PointF[] points = new PointF[6];
            PointF[] points1 = new PointF[4];
            points[1].X = x + m_nCharWidth * 21 / 20f;
            points[1].Y = m_nTop + m_nCharWidth / 10f;
            points[0].X = x + m_nCharWidth;
            points[0].Y = m_nTop + m_nCharWidth / 20f;
            points[2].X = x + m_nCharWidth * 21 / 20f;
            points[2].Y = m_nTop + m_nCharWidth * 9 / 10f;
            points[3].X = x + m_nCharWidth;
            points[3].Y = m_nTop + m_nCharWidth * 19 / 20f;
            points[4].X = x + m_nCharWidth * 9 / 10f;
            points[4].Y = m_nTop + m_nCharWidth * 17 / 20f;
            points[5].X = x + m_nCharWidth * 9 / 10f;
            points[5].Y = m_nTop + m_nCharWidth / 5f;
            g.FillPolygon(m_Brush, points);
            points1[0] = points[0];
            points1[1] = points[3];
            points1[2] = points[4];
            points1[3] = points[5];
            PointF[] points2 = points1;
            g.FillPolygon(m_DarkBrush, points2);
        }
        /// <summary>
        /// Lower right bar: the same shape as the upper one, moved down to the 0.95 to 1.85 band,
        /// with its inner half darkened.
        /// </summary>
        private void FillPart3(int x)
        {
            PointF[] points = new PointF[6];
            PointF[] points1 = new PointF[4];
            points[1].X = x + m_nCharWidth * 21 / 20f;
            points[1].Y = m_nTop + m_nCharWidth;
            points[0].X = x + m_nCharWidth;
            points[0].Y = m_nTop + m_nCharWidth * 19 / 20f;
            points[2].X = x + m_nCharWidth * 21 / 20f;
            points[2].Y = m_nTop + m_nCharWidth * 9 / 5f;
            points[3].X = x + m_nCharWidth;
            points[3].Y = m_nTop + m_nCharWidth * 37 / 20f;
            points[4].X = x + m_nCharWidth * 9 / 10f;
            points[4].Y = m_nTop + m_nCharWidth * 17 / 10f;
            points[5].X = x + m_nCharWidth * 9 / 10f;
            points[5].Y = m_nTop + m_nCharWidth * 21 / 20f;
            g.FillPolygon(m_Brush, points);
            points1[0] = points[0];
            points1[1] = points[3];
            points1[2] = points[4];
            points1[3] = points[5];
            g.FillPolygon(m_DarkBrush, points1);
        }
        /// <summary>
        /// Bottom bar from 1.7 to 1.9 widths down, which matches the 19/10 glyph height; points 2
        /// to 5 darken its lower half.
        /// </summary>
        private void FillPart4(int x)
        {
            PointF[] points = new PointF[6];
            points[2].X = x + m_nCharWidth * 19 / 20f;
            points[2].Y = m_nTop + m_nCharWidth * 37 / 20f;
            points[0].X = x + m_nCharWidth * 3 / 20f;
            points[0].Y = m_nTop + m_nCharWidth * 17 / 10f;
            points[1].X = x + m_nCharWidth * 17 / 20f;
            points[1].Y = m_nTop + m_nCharWidth * 17 / 10f;
            points[3].X = x + m_nCharWidth * 9 / 10f;
            points[3].Y = m_nTop + m_nCharWidth * 19 / 10f;
            points[4].X = x + m_nCharWidth / 10f;
            points[4].Y = m_nTop + m_nCharWidth * 19 / 10f;
            points[5].X = x + m_nCharWidth / 20f;
            points[5].Y = m_nTop + m_nCharWidth * 37 / 20f;
            g.FillPolygon(m_Brush, points);
            PointF[] points2 = new PointF[4];
            points2[0] = points[2];
            points2[1] = points[3];
            points2[2] = points[4];
            points2[3] = points[5];

            g.FillPolygon(m_DarkBrush, points2);
        }
        /// <summary>
        /// Lower left bar centred on x itself, reaching 0.05 widths to its left, in the 0.95 to
        /// 1.85 band; its outer half is darkened.
        /// </summary>
        private void FillPart5(int x)
        {
            PointF[] points = new PointF[6];
            PointF[] points1 = new PointF[4];
            points[1].X = x + m_nCharWidth / 10f;
            points[1].Y = m_nTop + m_nCharWidth * 21 / 20f;
            points[0].X = x;
            points[0].Y = m_nTop + m_nCharWidth * 19 / 20f;
            points[3].X = x;
            points[3].Y = m_nTop + m_nCharWidth * 37 / 20f;
            points[2].X = x + m_nCharWidth / 10f;
            points[2].Y = m_nTop + m_nCharWidth * 17 / 10f;
            points[4].X = x - m_nCharWidth / 20f;
            points[4].Y = m_nTop + m_nCharWidth * 9 / 5f;
            points[5].X = x - m_nCharWidth / 20f;
            points[5].Y = m_nTop + m_nCharWidth;
            g.FillPolygon(m_Brush, points);
            points1[0] = points[0];
            points1[1] = points[3];
            points1[2] = points[4];
            points1[3] = points[5];
            g.FillPolygon(m_DarkBrush, points1);
        }
        /// <summary>
        /// Upper left bar: the same shape as the lower left one, in the 0.05 to 0.95 band.
        /// </summary>
        private void FillPart6(int x)
        {
            PointF[] points = new PointF[6];
            PointF[] points1 = new PointF[4];
            points[1].X = x + m_nCharWidth / 10f;
            points[1].Y = m_nTop + m_nCharWidth / 5f;
            points[0].X = x;
            points[0].Y = m_nTop + m_nCharWidth / 20f;
            points[3].X = x;
            points[3].Y = m_nTop + m_nCharWidth * 19 / 20f;
            points[2].X = x + m_nCharWidth / 10f;
            points[2].Y = m_nTop + m_nCharWidth * 17 / 20f;
            points[4].X = x - m_nCharWidth / 20f;
            points[4].Y = m_nTop + m_nCharWidth * 9 / 10f;
            points[5].X = x - m_nCharWidth / 20f;
            points[5].Y = m_nTop + m_nCharWidth / 10f;
            g.FillPolygon(m_Brush, points);
            points1[0] = points[0];
            points1[1] = points[3];
            points1[2] = points[4];
            points1[3] = points[5];
            g.FillPolygon(m_DarkBrush, points1);
        }
        /// <summary>
        /// Middle bar between 0.85 and 1.05 widths down, with its lower half darkened; it is also
        /// the only segment a minus sign uses.
        /// </summary>
        private void FillPart7(int x)
        {
            PointF[] points = new PointF[6];
            PointF[] points1 = new PointF[4];
            points[0].X = x + m_nCharWidth * 3 / 20f;
            points[0].Y = m_nTop + m_nCharWidth * 17 / 20f;
            points[1].X = x + m_nCharWidth * 17 / 20f;
            points[1].Y = m_nTop + m_nCharWidth * 17 / 20f;
            points[2].X = x + m_nCharWidth * 19 / 20f;
            points[2].Y = m_nTop + m_nCharWidth * 19 / 20f;
            points[3].X = x + m_nCharWidth * 17 / 20f;
            points[3].Y = m_nTop + m_nCharWidth * 21 / 20f;
            points[4].X = x + m_nCharWidth * 3 / 20f;
            points[4].Y = m_nTop + m_nCharWidth * 21 / 20f;
            points[5].X = x + m_nCharWidth / 20f;
            points[5].Y = m_nTop + m_nCharWidth * 19 / 20f;
            g.FillPolygon(m_Brush, points);
            points1[0] = points[2];
            points1[1] = points[3];
            points1[2] = points[4];
            points1[3] = points[5];

            g.FillPolygon(m_DarkBrush, points1);
        }

        /// <summary>
        /// 小数点
        /// </summary>
        /// <param name="x"></param>
        private void FillDot(int x)
        {
            // Decimal point: a square 0.2 widths on a side at the glyph's bottom left; the
            // triangle through points 0, 2 and 3 darkens its lower-left half.
            PointF[] points = new PointF[4];
            points[0].X = x + m_nCharWidth / 10;
            points[0].Y = m_nTop + m_nCharWidth * 17 / 10f;
            points[1].X = x + m_nCharWidth * 3 / 10f;
            points[1].Y = m_nTop + m_nCharWidth * 17 / 10f;
            points[2].X = x + m_nCharWidth * 3 / 10f;
            points[2].Y = m_nTop + m_nCharWidth * 19 / 10f;
            points[3].X = x + m_nCharWidth / 10f;
            points[3].Y = m_nTop + m_nCharWidth * 19 / 10f;
            g.FillPolygon(m_Brush, points);
            PointF[] points1 = new PointF[3];
            points1[0] = points[0];
            points1[1] = points[2];
            points1[2] = points[3];
            g.FillPolygon(m_DarkBrush, points1);
        }

        /// <summary>
        /// 小数点
        /// </summary>
        /// <param name="x"></param>
        private void FillTimeDot(int x)
        {
            // Dot used in time mode: a 0.2-width square centred 0.5 widths across, 1.2 to 1.4
            // widths down, with its lower-left half darkened.
            PointF[] points = new PointF[4];
            PointF[] points1 = new PointF[3];
            points[0].X = x + m_nCharWidth * 2 / 5f;
            points[0].Y = m_nTop + m_nCharWidth * 12 / 10f;
            points[1].X = x + m_nCharWidth * 3 / 5f;
            points[1].Y = m_nTop + m_nCharWidth * 12 / 10f;
            points[2].X = x + m_nCharWidth * 3 / 5f;
            points[2].Y = m_nTop + m_nCharWidth * 14 / 10f;
            points[3].X = x + m_nCharWidth * 2 / 5f;
            points[3].Y = m_nTop + m_nCharWidth * 14 / 10f;
            g.FillPolygon(m_Brush, points);
            points1[0] = points[0];
            points1[1] = points[2];
            points1[2] = points[3];
            g.FillPolygon(m_DarkBrush, points1);
        }


        /// <summary>
        /// 冒号
        /// </summary>
        /// <param name="x"></param>
        private void FillColon(int x)
        {
            // A colon is the time dot plus a second square of the same size placed 0.7 widths
            // higher.
            FillTimeDot(x);

            PointF[] points = new PointF[4];
            PointF[] points1 = new PointF[3];
            points[0].X = x + m_nCharWidth * 2 / 5f;
            points[0].Y = m_nTop + m_nCharWidth * 5 / 10f;
            points[1].X = x + m_nCharWidth * 3 / 5f;
            points[1].Y = m_nTop + m_nCharWidth * 5 / 10f;
            points[2].X = x + m_nCharWidth * 3 / 5f;
            points[2].Y = m_nTop + m_nCharWidth * 7 / 10f;
            points[3].X = x + m_nCharWidth * 2 / 5f;
            points[3].Y = m_nTop + m_nCharWidth * 7 / 10f;
            g.FillPolygon(m_Brush, points);
            points1[0] = points[0];
            points1[1] = points[2];
            points1[2] = points[3];
            g.FillPolygon(m_DarkBrush, points1);
        }
        #endregion

        #endregion

        #region 设置报警

        /// <summary>
        /// Passes the alarm state of the last numeric value to the audio alarm; string values don't
        /// update m_dValue, so they keep the earlier state.
        /// </summary>
        public void SetAlarm()
        {
            bool bTure = this.AlarmModel.GetIsAlarm(m_dValue);
            FenbeVel.AudioAlarm.SetAlarm(bTure);
        }
        #endregion
    }




}
