/*
 * Draws a numeric value as slanted seven-segment digits below a title line. SetValue formats the
 * value into m_DataString, with three decimals for a rotate signal or through ObdeVio.ExtFun
 * otherwise, and picks the segment brush from the forced brush or the DigitalParam limits. Draw
 * then computes glyph size and row position, draws the separator, title and digits right to left,
 * and adds the selection outline when selected. ChangeStyle must run before Draw, since it
 * supplies the style font that layout measures, the header brush and the border brush.
 */
using Display;
using System.Drawing;

namespace ViewControl
{
    /// <summary>
    /// 描绘数字信号
    /// </summary>
    internal class DrawDigital : BaseDraw
    {

        private const int TopInterval = 2;

        /// <summary>
        /// Font used to draw the title text in DrawString.
        /// </summary>
        private System.Drawing.Font m_HeaderFont = new Font("宋体", 11f, FontStyle.Regular);

        /// <summary>
        /// Set at the start of each Draw so CalPiex, DrawBorder and the Fill helpers share the same
        /// Graphics without passing it around.
        /// </summary>
        private Graphics m_Graphics;

        private Brush m_HeaderBrush;

        /// <summary>
        /// Fill for lit segments, chosen by GetBrush on every SetValue; it points at a static,
        /// forced or DigitalParam brush and is never disposed here.
        /// </summary>
        private Brush m_DataBrush;

        /// <summary>
        /// Formatted value; each character becomes one glyph slot.
        /// </summary>
        private string m_DataString;

        /// <summary>
        /// Glyph width in pixels, recomputed on each Draw; every segment coordinate is a fraction
        /// of it, so a glyph is about 1.9 widths tall.
        /// </summary>
        private int m_nCharWidth;

        private int m_nCharHeight;

        /// <summary>
        /// Y of the top of the digit row: below the measured title plus 5 pixels.
        /// </summary>
        private int m_nTop;

        /// <summary>
        /// System brush for the shaded half of each segment; it is shared and must not be disposed.
        /// </summary>
        private Brush m_DarkBrush = Brushes.Black;

        private DigitalParam m_DigitalParam;

        /// <summary>
        /// 是否为反转信号
        /// </summary>
        protected bool m_IsRotateSignal;

        /// <summary>
        /// 构造
        /// </summary>
        public DrawDigital(SolidBrush forceBrush, string displayString,bool isRotateSignal):base(forceBrush)
        {
            // Created before SetValue because GetBrush reads its limits.
            m_DigitalParam = new DigitalParam();

            this.m_IsRotateSignal = isRotateSignal;
            // Gives m_DataString and m_DataBrush initial values so a Draw before the first real
            // SetValue still has text and a brush.
            SetValue(0);
            base.SetDisplayString(displayString);
        }

        /// <summary>
        /// 修改风格
        /// </summary>
        /// <param name="styleParam"></param>
        public override void ChangeStyle(StyleParamter styleParam,Brush boderBrush)
        {
            base.ChangeStyle(styleParam, boderBrush);

            // The header brush is created by this class, so the previous one is released before
            // each replacement.
            if (m_HeaderBrush != null)
            {
                m_HeaderBrush.Dispose();
            }

            m_HeaderBrush = new SolidBrush(styleParam.ClrTitle);
        }

        /// <summary>
        /// 得到画刷
        /// </summary>
        /// <param name="brush"></param>
        /// <returns></returns>
        protected bool GetBrush(out Brush brush)
        {
            // Returns true only when a limit brush was chosen; the forced brush returns false. If
            // both limits match, which needs m_LowValue above m_UpValue, the later low check wins.
            // Example: m_bUp set, m_UpValue 10, value 12 gives the up brush and true.
            bool bResult = false;
            if (m_IsForceUseBurush)
            {
                brush = m_ForceBrush;
            }
            else
            {
                brush = m_BrushForNomalValue;
                if (m_DigitalParam.m_bUp&&m_dValue > m_DigitalParam.m_UpValue)
                {
                    bResult = true;
                    brush = m_DigitalParam.m_BrushForUpValue;
                }

                if (m_DigitalParam.m_bLow && m_dValue < m_DigitalParam.m_LowValue)
                {
                    bResult = true;
                    brush = m_DigitalParam.m_BrushForLowValue;
                }
            }
            return bResult;
        }

        /// <summary>
        /// 设置值
        /// </summary>
        /// <param name="dValue"></param>
        public override bool SetValue(double dValue)
        {
            this.m_dValue = dValue;
            if (m_IsRotateSignal)
            {
                // Builds "0.000", so 3.14159 becomes "3.142" and 2 becomes "2.000".
                string format = "0.";
                for (int i = 0; i < 3; i++)
                {
                    format += "0";
                }
                this.m_DataString = dValue.ToString(format);
            }
            else
            {
                this.m_DataString = ObdeVio.ExtFun.ToString(dValue, 4, "E");
            }
            // The out parameter writes m_DataBrush directly; the bool tells the caller whether a
            // limit was crossed.
            return GetBrush(out m_DataBrush);
        }

        /// <summary>
        /// 描绘
        /// </summary>
        /// <param name="graph"></param>
        public override void Draw(Graphics graph)
        {
            this.m_Graphics = graph;
            // Order matters: CalPiex sets m_nCharWidth and m_nTop, which the glyph drawing in
            // DrawString reads, and the selection outline comes last so it lies on top.
            this.CalPiex();
            this.DrawBorder();
            this.DrawString();
            if (m_IsSelected)
            {
                base.DrawRect(graph);
            }
        }

        /// <summary>
        /// 计算象素信息
        /// </summary>
        private void CalPiex()
        {
            // Splits the width into 1.5 widths per character plus 2 spare widths. Example: width
            // 200 and "3.142" (5 chars) give 200 / 9.5 = 21.
            int charWidth = (int)(this.m_BackGround.Width / (m_DataString.Length * 1.5 + 2));
            this.m_nCharWidth = charWidth;

            SizeF titleSize = this.m_Graphics.MeasureString(this.m_DisplayString, m_StyleParamter.FontTitle);
            // Height left after the title and two 5-pixel gaps.
            int charHeight = this.m_BackGround.Height - (int)titleSize.Height - 5 - 5;
            this.m_nCharHeight = charHeight;
            this.m_nTop = this.m_BackGround.Y + (int)titleSize.Height + 5;
        }

        /// <summary>
        /// 描绘边框
        /// </summary>
        private void DrawBorder()
        {
            // Only the separator is drawn: a 1-pixel line at the title's measured height, inset 5
            // pixels from each side.
            SizeF titleSize = this.m_Graphics.MeasureString(m_DisplayString, m_StyleParamter.FontTitle);

            int SpaceX = 5;
            int leftX = m_BackGround.X + SpaceX;
            int topY = m_BackGround.Y + TopInterval;
            int rightX = m_BackGround.X + m_BackGround.Width - SpaceX;
            int bottomY = topY + m_BackGround.Height - 4;

            Pen pen = new Pen(this.m_SelectedBorderBrush, 1.0f);
           
            Point pointStart = new Point(leftX, (int)(m_BackGround.Y + titleSize.Height));
            Point pointEnd = new Point(rightX, (int)(m_BackGround.Y + titleSize.Height));
            this.m_Graphics.DrawLine(pen, pointStart, pointEnd);

            pen.Dispose();
        }

        /// <summary>
        /// 描绘字符串
        /// </summary>
        private void DrawString()
        {
            // Title at the top left, inset 5 pixels, in the header font and the colour set by
            // ChangeStyle.
            this.m_Graphics.DrawString(m_DisplayString, m_HeaderFont, m_HeaderBrush, m_BackGround.X + 5, m_BackGround.Y);

            // Glyphs are laid out from the right: x starts one width in from the right edge and
            // steps left 1.5 widths before each character. With width 21 on a 200-pixel cell the
            // last character sits at X+148 and the first of five at X+24, about one width of
            // margin on each side.
            int x = m_BackGround.X + m_BackGround.Width - m_nCharWidth;
            for (int i = m_DataString.Length - 1; i >= 0; i--)
            {
                x -= (int)(m_nCharWidth * 1.5);
                DrawChar(m_DataString[i], x);
            }
        }

        /// <summary>
        /// 描绘指定的字符
        /// </summary>
        /// <param name="c"></param>
        private void DrawChar(char c, int x)
        {
            // Shear then translate: a point at y maps to x + 0.25·(m_nTop − y), so the top row
            // keeps its x and lower points shift left, leaning each glyph forward.
            System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
            matrix.Shear(-0.25f, 0.0f);
            matrix.Translate(m_nTop * 0.25f, 0.0f);
            m_Graphics.Transform = matrix;

            // Segments: 1 top, 2 upper right, 3 lower right, 4 bottom, 5 lower left, 6 upper left,
            // 7 middle. Any other character, such as a letter or '+', draws nothing but still uses
            // its slot in DrawString's spacing.
            switch (c)
            {
                case '-':
                    FillPart7(x);
                    break;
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
                    FillDot(x);
                    break;
                case ':':
                    FillColon(x);
                    break;
            }
            // Reset after every glyph so the title and border of the next Draw are not sheared.
            m_Graphics.ResetTransform();
            matrix = null;
        }

        // Part 1
        private void FillPart1(int x)
        {
            // Each segment is a six-point hexagon filled with m_DataBrush, then four of its points
            // are refilled with m_DarkBrush to shade about half of it; here the lower half of the
            // top bar is darkened.
            PointF[] pts1 = new PointF[6];
            pts1[0].X = x + (m_nCharWidth / 10f);
            pts1[0].Y = m_nTop;
            pts1[1].X = x + (m_nCharWidth * 9 / 10f);
            pts1[1].Y = m_nTop;
            pts1[2].X = x + (m_nCharWidth * 19 / 20f);
            pts1[2].Y = m_nTop + (m_nCharWidth / 20f);
            pts1[3].X = x + (m_nCharWidth * 17 / 20f);
            pts1[3].Y = m_nTop + (m_nCharWidth / 5f);
            pts1[4].X = x + (m_nCharWidth * 3 / 20f);
            pts1[4].Y = m_nTop + (m_nCharWidth / 5f);
            pts1[5].X = x + (m_nCharWidth / 20f);
            pts1[5].Y = m_nTop + (m_nCharWidth / 20f);
            m_Graphics.FillPolygon(m_DataBrush, pts1);
            // Dark line
            PointF[] pts2 = { pts1[2], pts1[3], pts1[4], pts1[5] };
            m_Graphics.FillPolygon(m_DarkBrush, pts2);
        }

        // Part 2
        private void FillPart2(int x)
        {
            // Upper right segment, x from w to 1.05w and y from 0.05w to 0.95w; the dark overlay
            // covers its inner edge.
            PointF[] pts1 = new PointF[6];
            pts1[0].X = x + m_nCharWidth;
            pts1[0].Y = m_nTop + (m_nCharWidth / 20f);
            pts1[1].X = x + (m_nCharWidth * 21 / 20f);
            pts1[1].Y = m_nTop + (m_nCharWidth / 10f);
            pts1[2].X = x + (m_nCharWidth * 21 / 20f);
            pts1[2].Y = m_nTop + (m_nCharWidth * 9 / 10f);
            pts1[3].X = x + m_nCharWidth;
            pts1[3].Y = m_nTop + (m_nCharWidth * 19 / 20f);
            pts1[4].X = x + (m_nCharWidth * 9 / 10f);
            pts1[4].Y = m_nTop + (m_nCharWidth * 17 / 20f);
            pts1[5].X = x + (m_nCharWidth * 9 / 10f);
            pts1[5].Y = m_nTop + (m_nCharWidth / 5f);
            m_Graphics.FillPolygon(m_DataBrush, pts1);

            PointF[] pts2 = { pts1[0], pts1[3], pts1[4], pts1[5] };
            m_Graphics.FillPolygon(m_DarkBrush, pts2);
        }

        // Part 3
        private void FillPart3(int x)
        {
            // Lower right, from 0.95w to 1.85w in y, meeting part 2 at 0.95w.
            PointF[] pts1 = new PointF[6];
            pts1[0].X = x + m_nCharWidth;
            pts1[0].Y = m_nTop + (m_nCharWidth * 19 / 20f);
            pts1[1].X = x + (m_nCharWidth * 21 / 20f);
            pts1[1].Y = m_nTop + m_nCharWidth;
            pts1[2].X = x + (m_nCharWidth * 21 / 20f);
            pts1[2].Y = m_nTop + (m_nCharWidth * 9 / 5f);
            pts1[3].X = x + m_nCharWidth;
            pts1[3].Y = m_nTop + (m_nCharWidth * 37 / 20f);
            pts1[4].X = x + (m_nCharWidth * 9 / 10f);
            pts1[4].Y = m_nTop + (m_nCharWidth * 17 / 10f);
            pts1[5].X = x + (m_nCharWidth * 9 / 10f);
            pts1[5].Y = m_nTop + (m_nCharWidth * 21 / 20f);
            m_Graphics.FillPolygon(m_DataBrush, pts1);

            PointF[] pts2 = { pts1[0], pts1[3], pts1[4], pts1[5] };
            m_Graphics.FillPolygon(m_DarkBrush, pts2);
        }

        // Part 4
        private void FillPart4(int x)
        {
            // Bottom bar, 1.7w to 1.9w below m_nTop, mirroring part 1 with its lower half
            // darkened.
            PointF[] pts1 = new PointF[6];
            pts1[0].X = x + (m_nCharWidth * 3 / 20f);
            pts1[0].Y = m_nTop + (m_nCharWidth * 17 / 10f);
            pts1[1].X = x + (m_nCharWidth * 17 / 20f);
            pts1[1].Y = m_nTop + (m_nCharWidth * 17 / 10f);
            pts1[2].X = x + (m_nCharWidth * 19 / 20f);
            pts1[2].Y = m_nTop + (m_nCharWidth * 37 / 20f);
            pts1[3].X = x + (m_nCharWidth * 9 / 10f);
            pts1[3].Y = m_nTop + (m_nCharWidth * 19 / 10f);
            pts1[4].X = x + (m_nCharWidth / 10f);
            pts1[4].Y = m_nTop + (m_nCharWidth * 19 / 10f);
            pts1[5].X = x + (m_nCharWidth / 20f);
            pts1[5].Y = m_nTop + (m_nCharWidth * 37 / 20f);
            m_Graphics.FillPolygon(m_DataBrush, pts1);

            PointF[] pts2 = { pts1[2], pts1[3], pts1[4], pts1[5] };
            m_Graphics.FillPolygon(m_DarkBrush, pts2);
        }

        // Part 5
        private void FillPart5(int x)
        {
            // Lower left, starting at x and reaching 0.05w to its left.
            PointF[] pts1 = new PointF[6];
            pts1[0].X = x;
            pts1[0].Y = m_nTop + (m_nCharWidth * 19 / 20f);
            pts1[1].X = x + (m_nCharWidth / 10f);
            pts1[1].Y = m_nTop + (m_nCharWidth * 21 / 20f);
            pts1[2].X = x + (m_nCharWidth / 10f);
            pts1[2].Y = m_nTop + (m_nCharWidth * 17 / 10f);
            pts1[3].X = x;
            pts1[3].Y = m_nTop + (m_nCharWidth * 37 / 20f);
            pts1[4].X = x - (m_nCharWidth / 20f);
            pts1[4].Y = m_nTop + (m_nCharWidth * 9 / 5f);
            pts1[5].X = x - (m_nCharWidth / 20f);
            pts1[5].Y = m_nTop + m_nCharWidth;
            m_Graphics.FillPolygon(m_DataBrush, pts1);

            PointF[] pts2 = { pts1[0], pts1[3], pts1[4], pts1[5] };
            m_Graphics.FillPolygon(m_DarkBrush, pts2);
        }

        // Part 6
        private void FillPart6(int x)
        {
            // Upper left, same x span as part 5, from 0.05w to 0.95w in y.
            PointF[] pts1 = new PointF[6];
            pts1[0].X = x;
            pts1[0].Y = m_nTop + (m_nCharWidth / 20f);
            pts1[1].X = x + (m_nCharWidth / 10f);
            pts1[1].Y = m_nTop + (m_nCharWidth / 5f);
            pts1[2].X = x + (m_nCharWidth / 10f);
            pts1[2].Y = m_nTop + (m_nCharWidth * 17 / 20f);
            pts1[3].X = x;
            pts1[3].Y = m_nTop + (m_nCharWidth * 19 / 20f);
            pts1[4].X = x - (m_nCharWidth / 20f);
            pts1[4].Y = m_nTop + (m_nCharWidth * 9 / 10f);
            pts1[5].X = x - (m_nCharWidth / 20f);
            pts1[5].Y = m_nTop + (m_nCharWidth / 10f);
            m_Graphics.FillPolygon(m_DataBrush, pts1);

            PointF[] pts2 = { pts1[0], pts1[3], pts1[4], pts1[5] };
            m_Graphics.FillPolygon(m_DarkBrush, pts2);
        }

        // Part 7
        private void FillPart7(int x)
        {
            // Middle bar, centred at 0.95w in y, drawn alone for '-'.
            PointF[] pts1 = new PointF[6];
            pts1[0].X = x + (m_nCharWidth * 3 / 20f);
            pts1[0].Y = m_nTop + (m_nCharWidth * 17 / 20f);
            pts1[1].X = x + (m_nCharWidth * 17 / 20f);
            pts1[1].Y = m_nTop + (m_nCharWidth * 17 / 20f);
            pts1[2].X = x + (m_nCharWidth * 19 / 20f);
            pts1[2].Y = m_nTop + (m_nCharWidth * 19 / 20f);
            pts1[3].X = x + (m_nCharWidth * 17 / 20f);
            pts1[3].Y = m_nTop + (m_nCharWidth * 21 / 20f);
            pts1[4].X = x + (m_nCharWidth * 3 / 20f);
            pts1[4].Y = m_nTop + (m_nCharWidth * 21 / 20f);
            pts1[5].X = x + (m_nCharWidth / 20f);
            pts1[5].Y = m_nTop + (m_nCharWidth * 19 / 20f);
            m_Graphics.FillPolygon(m_DataBrush, pts1);

            PointF[] pts2 = { pts1[2], pts1[3], pts1[4], pts1[5] };
            m_Graphics.FillPolygon(m_DarkBrush, pts2);
        }

        private void FillDot(int x)
        {
            // Decimal point: a square from 0.1w to 0.3w across and 1.7w to 1.9w down, at the
            // glyph's lower left; its lower-left triangle is darkened.
            PointF[] pts1 = new PointF[4];

            pts1[0].X = x + (m_nCharWidth / 10);
            pts1[0].Y = m_nTop + (m_nCharWidth * 17 / 10f);

            pts1[1].X = x + (m_nCharWidth * 3 / 10f);
            pts1[1].Y = m_nTop + (m_nCharWidth * 17 / 10f);

            pts1[2].X = x + (m_nCharWidth * 3 / 10f);
            pts1[2].Y = m_nTop + (m_nCharWidth * 19 / 10f);

            pts1[3].X = x + (m_nCharWidth / 10f);
            pts1[3].Y = m_nTop + (m_nCharWidth * 19 / 10f);

            m_Graphics.FillPolygon(m_DataBrush, pts1);

            PointF[] pts2 = { pts1[0], pts1[2], pts1[3] };
            m_Graphics.FillPolygon(m_DarkBrush, pts2);
        }

        private void FillTimeDot(int x)
        {
            // Lower dot of ':', centred across the slot at 1.2w to 1.4w down; '.' uses FillDot
            // instead.
            PointF[] pts1 = new PointF[4];

            pts1[0].X = x + (m_nCharWidth * 2 / 5f);
            pts1[0].Y = m_nTop + (m_nCharWidth * 12 / 10f);

            pts1[1].X = x + (m_nCharWidth * 3 / 5f);
            pts1[1].Y = m_nTop + (m_nCharWidth * 12 / 10f);

            pts1[2].X = x + (m_nCharWidth * 3 / 5f);
            pts1[2].Y = m_nTop + (m_nCharWidth * 14 / 10f);

            pts1[3].X = x + (m_nCharWidth * 2 / 5f);
            pts1[3].Y = m_nTop + (m_nCharWidth * 14 / 10f);

            m_Graphics.FillPolygon(m_DataBrush, pts1);

            PointF[] pts2 = { pts1[0], pts1[2], pts1[3] };
            m_Graphics.FillPolygon(m_DarkBrush, pts2);
        }

        private void FillColon(int x)
        {
            // Adds the upper dot, 0.5w to 0.7w down, above the lower dot from FillTimeDot.
            FillTimeDot(x);

            PointF[] pts1 = new PointF[4];

            pts1[0].X = x + (m_nCharWidth * 2 / 5f);
            pts1[0].Y = m_nTop + (m_nCharWidth * 5 / 10f);

            pts1[1].X = x + (m_nCharWidth * 3 / 5f);
            pts1[1].Y = m_nTop + (m_nCharWidth * 5 / 10f);

            pts1[2].X = x + (m_nCharWidth * 3 / 5f);
            pts1[2].Y = m_nTop + (m_nCharWidth * 7 / 10f);

            pts1[3].X = x + (m_nCharWidth * 2 / 5f);
            pts1[3].Y = m_nTop + (m_nCharWidth * 7 / 10f);

            m_Graphics.FillPolygon(m_DataBrush, pts1);

            PointF[] pts2 = { pts1[0], pts1[2], pts1[3] };
            m_Graphics.FillPolygon(m_DarkBrush, pts2);
        }

        public override void Dispose()
        {
            // Only the header brush belongs to this class; m_DataBrush and m_DarkBrush are shared
            // and left alone.
            if (m_HeaderBrush != null) m_HeaderBrush.Dispose();
        }
    }
}
