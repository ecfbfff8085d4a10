/*
 * Renders a signal value inside m_BackGround, either as ordinary text scaled to fit or as slanted
 * seven-segment glyphs built from shaded polygons. Draw stores the Graphics and calls
 * DrawDigitalString. That method first sizes the digit cell from the area and the slot count. When
 * IsShowUnit is set it then draws the frame and title and centres the digit row vertically, and
 * finally it draws the value. The setters only store flags and sizes that the next Draw reads, and
 * SetDrawValue supplies the string. Every segment and dot is measured in multiples of m_nCharWidth
 * from m_nTop, so both must be set before DrawChar runs.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Display;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// 绘制数字模拟量的类
    /// </summary>
    class NewDrawDigitalGraph : BaseDrawGraph
    {
        /// <summary>
        /// Base unit w for all glyph geometry: a glyph spans from x - w/20 to x + 21w/20 across and
        /// 1.9w down, and the seven-segment loop steps 1.5w per slot.
        /// </summary>
        internal int m_nCharWidth;
        /// <summary>
        /// Kept at 19/10 of m_nCharWidth by SetDigitalString; used to clamp the glyphs to the
        /// available height and to centre the row under the title.
        /// </summary>
        internal int m_nCharHeight;
        internal int m_MaxLength;
        /// <summary>
        /// Top y of the seven-segment row; every polygon is offset from it and DrawChar anchors the
        /// slant on it.
        /// </summary>
        private int m_nTop;
        /// <summary>
        /// Number of character slots the area width is divided among; zero gives a divisor of 1, so
        /// one cell then takes the whole width.
        /// </summary>
        private int m_nStringLength;
        /// <summary>
        /// Non-negative values make the title show unit and description; negative values select one
        /// of three multi-language texts instead.
        /// </summary>
        private int m_nDateTimeType;    //-1:时间、-2:日期、-3:时间方按
        /// <summary>
        /// Semi-transparent black (alpha 100 of 255) laid over half of each filled segment to give
        /// a bevel: horizontal pieces get their lower half darkened, vertical pieces their left
        /// half.
        /// </summary>
        private SolidBrush m_DarkBrush = new SolidBrush(Color.FromArgb(100, Color.Black));

        /// <summary>
        /// When set, '.' is drawn as a centred time dot that uses a full slot, instead of a decimal
        /// point that takes no slot.
        /// </summary>
        private bool m_bShowTime;

        /// <summary>
        /// Text that is displayed; it starts as "0" and is replaced by SetDrawValue.
        /// </summary>
        private string m_sDigitalString = "0";

        /// <summary>
        /// 是否显示时间
        /// </summary>
        /// <param name="bShowTime"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetShowTime(bool bShowTime)
        {
            m_bShowTime = bShowTime;
        }

        /// <summary>
        /// 设置字符的长度
        /// </summary>
        /// <param name="strLen"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetStrValueLength(int strLen)
        {
            // Takes effect on the next Draw, where SetDigitalString divides the area width by
            // strLen * 1.5 + 1.
            m_nStringLength = strLen;
        }

        /// <summary>
        /// Defaults to true, so the value is drawn as fitted text until this is set to false, which
        /// switches DrawDigitalValueStr to seven-segment glyphs.
        /// </summary>
        private bool m_bIsShowSignalValue = true;

        /// <summary>
        /// 设置是否显示
        /// </summary>
        /// <param name="isShow"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetIsShowSignalValue(bool isShow)
        {
            m_bIsShowSignalValue = isShow;
        }

        /// <summary>
        /// 设置时间或日期型式
        /// </summary>
        /// <param name="dtType"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDateTimeType(int dtType)
        {
            // Read only by DrawDigitalHeadStr, to choose the suffix after the signal name.
            m_nDateTimeType = dtType;
        }

        /// <summary>
        /// 得到字符宽度
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetCharWidth()
        {
            return m_nCharWidth;
        }

        /// <summary>
        /// 绘制单个字符
        /// </summary>
        /// <param name="c"></param>
        /// <param name="x"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawChar(char c, int x)
        {
            // The translation is applied to points first, then the shear, giving x' = x + 0.25 *
            // m_nTop - 0.25 * y. Points on the row's top edge stay in place and lower points move
            // left, so glyphs lean right. Example: with m_nTop 10 and w 20, the bottom edge at y
            // 48 shifts left by 9.5.
            Matrix myMatrix = new Matrix();
            myMatrix.Shear(-0.25f, 0);
            myMatrix.Translate(m_nTop * 0.25f, 0);
            m_Graphics.Transform = myMatrix;
            // Segments by position: 1 top, 2 upper right, 3 lower right, 4 bottom, 5 lower left, 6
            // upper left, 7 middle; for example '7' lights 1, 2 and 3. A character with no case
            // draws nothing but still uses a slot in DrawDigitalValueStr.
            switch (c)
            {
                case '9':
                    FillPart1(x);
                    FillPart3(x);
                    FillPart4(x);
                    FillPart2(x);
                    FillPart6(x);
                    FillPart7(x);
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
                case '3':
                    FillPart1(x);
                    FillPart2(x);
                    FillPart3(x);
                    FillPart4(x);
                    FillPart7(x);
                    break;
                case '5':
                    FillPart1(x);
                    FillPart3(x);
                    FillPart4(x);
                    FillPart6(x);
                    FillPart7(x);
                    break;
                case '7':
                    FillPart1(x);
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
                case '4':
                    FillPart2(x);
                    FillPart3(x);
                    FillPart6(x);
                    FillPart7(x);
                    break;
                case '1':
                    FillPart2(x);
                    FillPart3(x);
                    break;
                // FillDot places the point at the bottom left of the cell, on the glyph's bottom
                // line; FillTimeDot places it horizontally centred, 1.2w to 1.4w down.
                case '.':
                    if (m_bShowTime)
                    {
                        FillTimeDot(x);
                    }
                    else
                    {
                        FillDot(x);
                    }
                    break;
                case '6':
                    FillPart1(x);
                    FillPart3(x);
                    FillPart4(x);
                    FillPart5(x);
                    FillPart6(x);
                    FillPart7(x);
                    break;
                case ':':
                    FillColon(x);
                    break;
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
            }
            // Resetting leaves the shared Graphics unsheared for anything drawn after the glyph.
            m_Graphics.ResetTransform();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillPart1(int x)
        {
            // Segment 1, the top bar: a hexagon from x + w/20 to x + 19w/20 across and from m_nTop
            // to m_nTop + w/5 down, with pointed ends that meet the verticals at w/20.
            PointF[] point = new PointF[6];
            point[0].X = x + (m_nCharWidth / 10f);
            point[0].Y = m_nTop;
            point[1].X = x + (m_nCharWidth * 9 / 10f);
            point[1].Y = m_nTop;
            point[2].X = x + (m_nCharWidth * 19 / 20f);
            point[2].Y = m_nTop + (m_nCharWidth / 20f);
            point[3].X = x + (m_nCharWidth * 17 / 20f);
            point[3].Y = m_nTop + (m_nCharWidth / 5f);
            point[4].X = x + (m_nCharWidth * 3 / 20f);
            point[4].Y = m_nTop + (m_nCharWidth / 5f);
            point[5].X = x + (m_nCharWidth / 20f);
            point[5].Y = m_nTop + (m_nCharWidth / 20f);
            m_Graphics.FillPolygon(m_ValueBrush, point);
            // Points 2 to 5 are the lower half of the hexagon, so the dark overlay shades the
            // bar's underside; every segment fills its full shape first and then overlays half in
            // the same way.
            PointF[] darkPart = new PointF[4];
            darkPart[0] = point[2];
            darkPart[1] = point[3];
            darkPart[2] = point[4];
            darkPart[3] = point[5];
            PointF[] darkPart1 = darkPart;
            m_Graphics.FillPolygon(m_DarkBrush, darkPart1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillPart2(int x)
        {
            // Segment 2, upper right: a vertical hexagon from 9w/10 to 21w/20 across and from w/20
            // to 19w/20 down; points 0, 3, 4 and 5 form its left half for the shading.
            PointF[] point = new PointF[6];
            point[0].X = x + m_nCharWidth;
            point[0].Y = m_nTop + (m_nCharWidth / 20f);
            point[1].X = x + (m_nCharWidth * 21 / 20f);
            point[1].Y = m_nTop + (m_nCharWidth / 10f);
            point[2].X = x + (m_nCharWidth * 21 / 20f);
            point[2].Y = m_nTop + (m_nCharWidth * 9 / 10f);
            point[3].X = x + m_nCharWidth;
            point[3].Y = m_nTop + (m_nCharWidth * 19 / 20f);
            point[4].X = x + (m_nCharWidth * 9 / 10f);
            point[4].Y = m_nTop + (m_nCharWidth * 17 / 20f);
            point[5].X = x + (m_nCharWidth * 9 / 10f);
            point[5].Y = m_nTop + (m_nCharWidth / 5f);
            m_Graphics.FillPolygon(m_ValueBrush, point);
            PointF[] darkPart = new PointF[4];
            darkPart[0] = point[0];
            darkPart[1] = point[3];
            darkPart[2] = point[4];
            darkPart[3] = point[5];
            PointF[] darkPart1 = darkPart;
            m_Graphics.FillPolygon(m_DarkBrush, darkPart1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillPart3(int x)
        {
            // Segment 3, lower right: the shape of segment 2 moved down 0.9w, spanning 19w/20 to
            // 37w/20.
            PointF[] point = new PointF[6];
            point[0].X = x + m_nCharWidth;
            point[0].Y = m_nTop + (m_nCharWidth * 19 / 20f);
            point[1].X = x + (m_nCharWidth * 21 / 20f);
            point[1].Y = m_nTop + m_nCharWidth;
            point[2].X = x + (m_nCharWidth * 21 / 20f);
            point[2].Y = m_nTop + (m_nCharWidth * 9 / 5f);
            point[3].X = x + m_nCharWidth;
            point[3].Y = m_nTop + (m_nCharWidth * 37 / 20f);
            point[4].X = x + (m_nCharWidth * 9 / 10f);
            point[4].Y = m_nTop + (m_nCharWidth * 17 / 10f);
            point[5].X = x + (m_nCharWidth * 9 / 10f);
            point[5].Y = m_nTop + (m_nCharWidth * 21 / 20f);
            m_Graphics.FillPolygon(m_ValueBrush, point);
            PointF[] darkPart = new PointF[4];
            darkPart[0] = point[0];
            darkPart[1] = point[3];
            darkPart[2] = point[4];
            darkPart[3] = point[5];
            PointF[] darkPart1 = darkPart;
            m_Graphics.FillPolygon(m_DarkBrush, darkPart1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillPart4(int x)
        {
            // Segment 4, the bottom bar, from 1.7w to 1.9w down; its lower edge is the glyph
            // bottom that m_nCharHeight = 1.9w matches.
            PointF[] point = new PointF[6];
            point[0].X = x + (m_nCharWidth * 3 / 20f);
            point[0].Y = m_nTop + (m_nCharWidth * 17 / 10f);
            point[1].X = x + (m_nCharWidth * 17 / 20f);
            point[1].Y = m_nTop + (m_nCharWidth * 17 / 10f);
            point[2].X = x + (m_nCharWidth * 19 / 20f);
            point[2].Y = m_nTop + (m_nCharWidth * 37 / 20f);
            point[3].X = x + (m_nCharWidth * 9 / 10f);
            point[3].Y = m_nTop + (m_nCharWidth * 19 / 10f);
            point[4].X = x + (m_nCharWidth / 10f);
            point[4].Y = m_nTop + (m_nCharWidth * 19 / 10f);
            point[5].X = x + (m_nCharWidth / 20f);
            point[5].Y = m_nTop + (m_nCharWidth * 37 / 20f);
            m_Graphics.FillPolygon(m_ValueBrush, point);
            PointF[] darkPart = new PointF[4];
            darkPart[0] = point[2];
            darkPart[1] = point[3];
            darkPart[2] = point[4];
            darkPart[3] = point[5];
            PointF[] darkPart1 = darkPart;
            m_Graphics.FillPolygon(m_DarkBrush, darkPart1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillPart5(int x)
        {
            // Segment 5, lower left: a mirror of segment 3 on the left edge, reaching w/20 left of
            // x, so glyphs extend slightly left of their slot.
            PointF[] point = new PointF[6];
            point[0].X = x;
            point[0].Y = m_nTop + (m_nCharWidth * 19 / 20f);
            point[1].X = x + (m_nCharWidth / 10f);
            point[1].Y = m_nTop + (m_nCharWidth * 21 / 20f);
            point[2].X = x + (m_nCharWidth / 10f);
            point[2].Y = m_nTop + (m_nCharWidth * 17 / 10f);
            point[3].X = x;
            point[3].Y = m_nTop + (m_nCharWidth * 37 / 20f);
            point[4].X = x - (m_nCharWidth / 20f);
            point[4].Y = m_nTop + (m_nCharWidth * 9 / 5f);
            point[5].X = x - (m_nCharWidth / 20f);
            point[5].Y = m_nTop + m_nCharWidth;
            m_Graphics.FillPolygon(m_ValueBrush, point);
            PointF[] darkPart = new PointF[4];
            darkPart[0] = point[0];
            darkPart[1] = point[3];
            darkPart[2] = point[4];
            darkPart[3] = point[5];
            PointF[] darkPart1 = darkPart;
            m_Graphics.FillPolygon(m_DarkBrush, darkPart1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillPart6(int x)
        {
            // Segment 6, upper left: a mirror of segment 2 on the left edge.
            PointF[] point = new PointF[6];
            point[0].X = x;
            point[0].Y = m_nTop + (m_nCharWidth / 20f);
            point[1].X = x + (m_nCharWidth / 10f);
            point[1].Y = m_nTop + (m_nCharWidth / 5f);
            point[2].X = x + (m_nCharWidth / 10f);
            point[2].Y = m_nTop + (m_nCharWidth * 17 / 20f);
            point[3].X = x;
            point[3].Y = m_nTop + (m_nCharWidth * 19 / 20f);
            point[4].X = x - (m_nCharWidth / 20f);
            point[4].Y = m_nTop + (m_nCharWidth * 9 / 10f);
            point[5].X = x - (m_nCharWidth / 20f);
            point[5].Y = m_nTop + (m_nCharWidth / 10f);
            m_Graphics.FillPolygon(m_ValueBrush, point);
            PointF[] darkPart = new PointF[4];
            darkPart[0] = point[0];
            darkPart[1] = point[3];
            darkPart[2] = point[4];
            darkPart[3] = point[5];
            PointF[] darkPart1 = darkPart;
            m_Graphics.FillPolygon(m_DarkBrush, darkPart1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillPart7(int x)
        {
            // Segment 7, the middle bar, centred at 0.95w down, where the upper and lower
            // verticals meet.
            PointF[] point = new PointF[6];
            point[0].X = x + (m_nCharWidth * 3 / 20f);
            point[0].Y = m_nTop + (m_nCharWidth * 17 / 20f);
            point[1].X = x + (m_nCharWidth * 17 / 20f);
            point[1].Y = m_nTop + (m_nCharWidth * 17 / 20f);
            point[2].X = x + (m_nCharWidth * 19 / 20f);
            point[2].Y = m_nTop + (m_nCharWidth * 19 / 20f);
            point[3].X = x + (m_nCharWidth * 17 / 20f);
            point[3].Y = m_nTop + (m_nCharWidth * 21 / 20f);
            point[4].X = x + (m_nCharWidth * 3 / 20f);
            point[4].Y = m_nTop + (m_nCharWidth * 21 / 20f);
            point[5].X = x + (m_nCharWidth / 20f);
            point[5].Y = m_nTop + (m_nCharWidth * 19 / 20f);
            m_Graphics.FillPolygon(m_ValueBrush, point);
            PointF[] darkPart = new PointF[4];
            darkPart[0] = point[2];
            darkPart[1] = point[3];
            darkPart[2] = point[4];
            darkPart[3] = point[5];
            PointF[] darkPart1 = darkPart;
            m_Graphics.FillPolygon(m_DarkBrush, darkPart1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillDot(int x)
        {
            // Decimal point: a square from w/10 to 3w/10 across and 1.7w to 1.9w down; the
            // triangle through points 0, 2 and 3 shades its lower-left half.
            PointF[] point = new PointF[4];
            point[0].X = x + m_nCharWidth / 10;
            point[0].Y = m_nTop + (m_nCharWidth * 17 / 10f);
            point[1].X = x + (m_nCharWidth * 3 / 10f);
            point[1].Y = m_nTop + (m_nCharWidth * 17 / 10f);
            point[2].X = x + (m_nCharWidth * 3 / 10f);
            point[2].Y = m_nTop + (m_nCharWidth * 19 / 10f);
            point[3].X = x + (m_nCharWidth / 10f);
            point[3].Y = m_nTop + (m_nCharWidth * 19 / 10f);
            m_Graphics.FillPolygon(m_ValueBrush, point);
            PointF[] darkPart = new PointF[3];
            darkPart[0] = point[0];
            darkPart[1] = point[2];
            darkPart[2] = point[3];
            PointF[] darkPart1 = darkPart;
            m_Graphics.FillPolygon(m_DarkBrush, darkPart1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillTimeDot(int x)
        {
            // Time dot: a 0.2w square, horizontally centred (0.4w to 0.6w) and 1.2w to 1.4w down.
            PointF[] point = new PointF[4];
            point[0].X = x + (m_nCharWidth * 2 / 5f);
            point[0].Y = m_nTop + (m_nCharWidth * 12 / 10f);
            point[1].X = x + (m_nCharWidth * 3 / 5f);
            point[1].Y = m_nTop + (m_nCharWidth * 12 / 10f);
            point[2].X = x + (m_nCharWidth * 3 / 5f);
            point[2].Y = m_nTop + (m_nCharWidth * 14 / 10f);
            point[3].X = x + (m_nCharWidth * 2 / 5f);
            point[3].Y = m_nTop + (m_nCharWidth * 14 / 10f);
            m_Graphics.FillPolygon(m_ValueBrush, point);
            PointF[] darkPart = new PointF[3];
            darkPart[0] = point[0];
            darkPart[1] = point[2];
            darkPart[2] = point[3];
            PointF[] darkPart1 = darkPart;
            m_Graphics.FillPolygon(m_DarkBrush, darkPart1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillColon(int x)
        {
            // The colon reuses the time dot as its lower dot and adds a dot of the same size 0.5w
            // to 0.7w down.
            FillTimeDot(x);

            PointF[] point = new PointF[4];
            point[0].X = x + (m_nCharWidth * 2 / 5f);
            point[0].Y = m_nTop + (m_nCharWidth * 5 / 10f);
            point[1].X = x + (m_nCharWidth * 3 / 5f);
            point[1].Y = m_nTop + (m_nCharWidth * 5 / 10f);
            point[2].X = x + (m_nCharWidth * 3 / 5f);
            point[2].Y = m_nTop + (m_nCharWidth * 7 / 10f);
            point[3].X = x + (m_nCharWidth * 2 / 5f);
            point[3].Y = m_nTop + (m_nCharWidth * 7 / 10f);
            m_Graphics.FillPolygon(m_ValueBrush, point);
            PointF[] darkPart = new PointF[3];
            darkPart[0] = point[0];
            darkPart[1] = point[2];
            darkPart[2] = point[3];
            PointF[] darkPart1 = darkPart;
            m_Graphics.FillPolygon(m_DarkBrush, darkPart1);
        }

        /// <summary>
        /// 绘制
        /// </summary>
        /// <param name="graph"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Draw(Graphics graph)
        {
            // Kept in a field because every helper draws through m_Graphics rather than taking it
            // as a parameter.
            m_Graphics = graph;
            // High-quality smoothing and pixel offset anti-alias the edges of the segment
            // polygons.
            m_Graphics.SmoothingMode = SmoothingMode.HighQuality;
            m_Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;

            DrawDigitalString();
        }

        /// <summary>
        /// 绘制数字开关图的边框
        /// </summary>
        /// <param name="fontSize">信息描述的大小值</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawBorder(SizeF fontSize)
        {
            // The frame is inset 5 px from left and right and 2 px from top and bottom; for
            // example a 200 x 100 area at (0,0) gives a rectangle from (5,2) to (195,98).
            int spaceWidth = 5;
            int topSpace = 2;
            int x1 = m_BackGround.X + spaceWidth;
            int y1 = m_BackGround.Y + topSpace;
            int x2 = m_BackGround.X + m_BackGround.Width - spaceWidth;
            int y2 = y1 + m_BackGround.Height - 2 * topSpace;

            Pen framePen;
            // The border colour comes from the DigitalControl that owns HWnd; if the handle maps
            // to no such control, black is used.
            var display = Control.FromHandle(HWnd) as DigitalControl;
            if (display == null)
            {
                framePen = new Pen(Color.Black, 1f);
            }
            else
            {
                framePen = new Pen(display.GetCurrentBorderColor(), 1f);
            }

            m_Graphics.DrawLine(framePen, new Point(x2, y1), new Point(x2, y2));
            m_Graphics.DrawLine(framePen, new Point(x1, y1), new Point(x1, y2));
            m_Graphics.DrawLine(framePen, new Point(x1, y2), new Point(x2, y2));
            m_Graphics.DrawLine(framePen, new Point(x1, y1), new Point(x2, y1));

            // Divider under the title at the measured title height, truncated to whole pixels.
            Point point1 = new Point(x1, (int)(m_BackGround.Y + fontSize.Height));
            Point point2 = new Point(x2, (int)(m_BackGround.Y + fontSize.Height));
            m_Graphics.DrawLine(framePen, point1, point2);
            // The pen is created on each call and released here.
            framePen.Dispose();
        }

        /// <summary>
        /// 画数字模拟量
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawDigitalString()
        {
            // Returns without drawing when Draw was given a null Graphics.
            if (m_Graphics == null)
            {
                return;
            }

            // Sizing runs first because the title centring reads m_nCharHeight and the glyph
            // drawing reads m_nCharWidth.
            SetDigitalString();

            if (IsShowUnit)
            {
                DrawDigitalHeadStr();
            }
            else
            {
                // Without a title the row starts 5 px below the top of the area and is not
                // centred.
                m_nTop = m_BackGround.Y + 5;
            }
            DrawDigitalValueStr();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetDigitalString()
        {
            // Width sizing gives each slot 1.5w plus one spare w; for example width 200 with 6
            // slots gives 200 / 10 = 20.
            SizeF fontSize;
            int charWidth;
            int charHeight;

            //为了方便，统一设置横向的字体尺寸
            charWidth = (int)(m_BackGround.Width / (m_nStringLength * 1.5 + 1));
            if (charWidth != m_nCharWidth || m_nCharWidth == 0)
            {
                m_nCharWidth = charWidth;
            }

            m_nCharHeight = m_nCharWidth * 19 / 10;
            // Height left for glyphs: the area height less 7 px, and when a title is shown also
            // less the title height and another 13 px.
            charHeight = m_BackGround.Height - 7;

            if (IsShowUnit)
            {
                fontSize = m_Graphics.MeasureString(SignalName, m_ColorStyle.FontTitle);
                charHeight -= (int)fontSize.Height + 13;
            }
            // If 1.9w does not fit, the width is derived back from the height. Example: height 60
            // with no title leaves 53 px; w 30 would need 57, so w becomes 530 / 19 = 27 and the
            // height 53.
            if (m_nCharHeight > charHeight)
            {
                m_nCharWidth = charHeight * 10 / 19;
                m_nCharHeight = charHeight;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawDigitalHeadStr()
        {
            // The header height and the frame come from measuring this fixed sample string, not
            // the title actually drawn, so they do not change with the signal's text.
            string drawString = "DORVAREN";
            SizeF size = m_Graphics.MeasureString(drawString, m_ColorStyle.FontTitle);

            // The frame is drawn before the title, so the title text lies on top of it.
            DrawBorder(size);

            // Non-negative types show the name, the unit and an optional bracketed description;
            // -1, -2 and any lower value each add a different multi-language text after the name.
            if (m_nDateTimeType > -1)
            {
                drawString = SignalName + "  " + SignalUnit;
                if (IsShowDiscription && !string.IsNullOrEmpty(SingleDiscription))
                {
                    drawString = drawString + "(" + SingleDiscription + ")";
                }
            }
            else if (m_nDateTimeType == -1)
            {
                drawString = SignalName + "  " + ObdeVio.MultiLanguage.GetText(2552);
            }
            else if (m_nDateTimeType == -2)
            {
                drawString = SignalName + "  " + ObdeVio.MultiLanguage.GetText(2553);
            }
            else
            {
                drawString = SignalName + "  " + ObdeVio.MultiLanguage.GetText(2554);
            }

            m_Graphics.DrawString(drawString, m_ColorStyle.FontTitle, m_HeadStrBrush, m_BackGround.X + 5, m_BackGround.Y);

            // The header band is the title height rounded up plus 4 px, and the row is centred in
            // the space below it less 3 px. Example: Y 0, height 100 and a title 15.2 px tall give
            // 20; with m_nCharHeight 38, m_nTop = 23 + (100 - 20 - 3 - 38) / 2 = 42. If the glyphs
            // do not fit below the header, m_nTop keeps its previous value.
            int headHeight = (int)Math.Ceiling(size.Height) + 4;
            if (m_BackGround.Height - headHeight > m_nCharHeight)
            {
                m_nTop = m_BackGround.Y + headHeight + 3
                    + (m_BackGround.Height - headHeight - 3 - m_nCharHeight) / 2;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawDigitalValueStr()
        {
            // Both drawing modes need m_ValueBrush, so nothing is drawn without it.
            if (m_ValueBrush == null)
            {
                return;
            }

            if (m_bIsShowSignalValue)
            {
                // Text mode: the title font is enlarged to the largest size that still leaves at
                // least 20 px on every side, then the string is centred in the area.
                Font m_Font = GetFontSize(m_Graphics, m_ColorStyle.FontTitle, m_sDigitalString,
                    m_BackGround, 20, 20);
                SizeF size = m_Graphics.MeasureString(m_sDigitalString, m_Font);

                float top = (m_BackGround.Height - size.Height) / 2;
                float left = (m_BackGround.Width - size.Width) / 2;
                m_Graphics.DrawString(m_sDigitalString, m_Font, m_ValueBrush,
                    m_BackGround.X + left, m_BackGround.Y + top);
                // GetFontSize hands back the passed font when it cannot grow; only a newly created
                // font is disposed, so the shared title font stays usable.
                if (m_Font != m_ColorStyle.FontTitle)
                    m_Font.Dispose();
                return;
            }

            // Seven-segment mode lays out glyphs right to left, starting from the last character,
            // with the rightmost slot 2w + 2 px in from the right edge; for example X 0, width 200
            // and w 20 give 158.
            int x = m_BackGround.X + m_BackGround.Width - 2 * m_nCharWidth - 2;
            int stringIndex = m_sDigitalString.Length - 1;
            while (stringIndex >= 0)
            {
                // A decimal point takes no slot. It is drawn w further right, at the right edge of
                // the glyph before it, and x is restored so that glyph uses the same slot. For
                // "12.5" with w 20: '5' at 158, the point at 148 (filling 150 to 154), '2' at 128
                // and '1' at 98.
                bool isDot = m_sDigitalString[stringIndex] == '.' && !m_bShowTime;
                if (isDot)
                {
                    x += m_nCharWidth;
                }

                DrawChar(m_sDigitalString[stringIndex], x);

                if (isDot)
                {
                    x -= m_nCharWidth;
                }
                else
                {
                    // Every other character, including '.' in time mode, moves x left by one 1.5w
                    // slot, truncated to whole pixels.
                    x -= (int)(m_nCharWidth * 1.5);
                }

                stringIndex--;
            }
        }

        /// <summary>
        /// 设置使用的文本格式大小
        /// </summary>
        /// <param name="g"></param>
        /// <param name="font"></param>
        /// <param name="drawString"></param>
        /// <param name="rect"></param>
        /// <param name="topBottomMin"></param>
        /// <param name="leftRightMin"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Font GetFontSize(Graphics g, Font font, string drawString, Rectangle rect, int topBottomMin, int leftRightMin)
        {
            bool isBigFont;
            Font newFont;

            // Null or empty text needs no fitting, so the given font is returned as is.
            if (string.IsNullOrEmpty(drawString))
            {
                return font;
            }

            // If the starting font already breaks the margins it is returned unchanged; the method
            // only grows a font and never shrinks it.
            isBigFont = IsRightFont(g, font, drawString, rect, topBottomMin, leftRightMin);
            if (!isBigFont)
            {
                return font;
            }

            // Grows one point at a time until the margins break, then steps back one point; for
            // example a 9 pt font that fits at 14 pt but not at 15 pt yields 14 pt. Each trial
            // font is disposed, and this branch always returns a new font, which the caller owns.
            newFont = new Font(font.FontFamily, font.Size + 1);
            isBigFont = IsRightFont(g, newFont, drawString, rect, topBottomMin, leftRightMin);
            while (isBigFont)
            {
                Font nextFont = new Font(newFont.FontFamily, newFont.Size + 1);
                newFont.Dispose();
                newFont = nextFont;
                isBigFont = IsRightFont(g, newFont, drawString, rect, topBottomMin, leftRightMin);
            }

            Font resultFont = new Font(newFont.FontFamily, newFont.Size - 1);
            newFont.Dispose();
            return resultFont;
        }


        /// <summary>
        /// 返回的字体是否正确
        /// </summary>
        /// <param name="g"></param>
        /// <param name="newFont"></param>
        /// <param name="drawString"></param>
        /// <param name="rect"></param>
        /// <param name="topBottomMin"></param>
        /// <param name="leftRightMin"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsRightFont(Graphics g, Font newFont, string drawString, Rectangle rect, int topBottomMin, int leftRightMin)
        {
            // The text fits when half the leftover width and height, the margin on each side once
            // centred, reach the minimums; for example a 200 x 100 rectangle with minimums of 20
            // accepts text up to 160 x 60.
            SizeF size = g.MeasureString(drawString, newFont);
            float width = (rect.Width - size.Width) / 2;
            float height = (rect.Height - size.Height) / 2;

            if (width >= leftRightMin && height >= topBottomMin)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置绘制的值
        /// </summary>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetDrawValue(object value1, object value2 = null)
        {
            // Only value1 is used: its ToString result becomes the text for the next Draw, and a
            // null value1 throws NullReferenceException.
            m_sDigitalString = value1.ToString();
        }
    }
}
