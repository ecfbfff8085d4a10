/*
 * Renders one signal value inside m_Rect as a digital readout: a header line holding text from
 * GetDisplayHeader, and below it numeric values drawn as slanted seven-segment glyphs or other
 * text drawn plainly and fitted to the space. SetValue keeps the raw string, formats numbers to
 * m_DigitalCount decimals, takes the value brush from AlarmModel and reports a new alarm.
 * ChangeDisplayParam and ChangeDigitalCount reformat the kept string when the decimal count
 * changes. Draw stores the Graphics it is given, then runs CalPiex, DrawBorder and DrawString in
 * that order, because the glyph painters read the sizes CalPiex computes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using ObdeVio;
using Display;

namespace ViewControl
{
    internal class DrawDigital : BaseDraw
    {
        /// <summary>
        /// SetValue("0") runs last, so m_DataString is already formatted with barParam's decimal
        /// count (for example "0.00" for two decimals) before any Draw reads its length.
        /// ChangeDisplayParam runs earlier, while no value is stored, so its reformat does nothing.
        /// </summary>
        public DrawDigital(StyleParamter styleParameter, Brush boderBrush, Algorithm.Signal signal, DisplayParam barParam,Rectangle rect)
        {
            SetStyle(styleParameter, boderBrush);
            SetDisplayHeader(signal);
            ChangeDisplayParam(barParam );
            ChangeRect(rect);
            SetValue("0");
        }

        private const int TopInterval = 2;
        private StyleParamter m_ColorStyle;
        private Graphics m_Graphics;
        private Font m_HeaderFont = new Font("宋体", 11, FontStyle.Regular);
        /// <summary>
        /// Paints the shaded part of every segment, dot and colon square over the value brush.
        /// </summary>
        private Brush m_DarkBrush = Brushes.Black;
        private Brush m_HeaderBrush;
        private string HeaderDetail;
        /// <summary>
        /// Brush for the value: AlarmModel's choice for numbers, or the normal-value brush for
        /// text.
        /// </summary>
        private Brush m_DataBrush;
        private string m_DataString;
        /// <summary>
        /// Last raw string passed to SetValue, kept so that a new decimal count can reformat it
        /// without a new value arriving.
        /// </summary>
        private string m_BackUpString;
        private int m_nCharWidth;//唯一7段数码管的整体宽度
        private int m_nCharHeight;//唯一7段数码管的整体高度
        /// <summary>
        /// Y of the top edge of the glyphs, just below the header; every segment offset is measured
        /// down from it.
        /// </summary>
        private int m_nTop;
        /// <summary>
        /// Number of decimals in formatted numeric values, 3 until ChangeDisplayParam sets it.
        /// </summary>
        private int m_DigitalCount = 3;
        public override void SetStyle(StyleParamter styleParam, Brush boderBrush)
        {
            base.SetStyle(styleParam, boderBrush);
            m_ColorStyle = styleParam;
            // SetStyle can be called again after construction, so the old header brush is disposed
            // before the new title-colour brush replaces it; on the first call there is none.
            if (m_HeaderBrush != null)
            {
                m_HeaderBrush.Dispose();
            }
            m_HeaderBrush = new SolidBrush(m_ColorStyle.ClrTitle);
        }

        public override void ChangeDisplayParam(DisplayParam barParam)
        {
            // The new decimal count is applied to the stored value at once, so the next Draw shows
            // it reformatted; the alarm settings are then handed to this drawer's AlarmModel
            // through CopyData.
            m_DigitalCount = barParam.m_DigitalCount;
            ChangeDigitalCount();
            AlarmModel.CopyData(barParam.AlarmModel); 
        }

        public override void SetDisplayHeader(Algorithm.Signal signal)
        {
            HeaderDetail = GetDisplayHeader(signal); 
        }

        /// <summary>
        /// Null, empty, or text that float.TryParse rejects under the current culture counts as
        /// non-numeric.
        /// </summary>
        static bool IsNumber(String str)
        {
            float a;

            if (!string.IsNullOrEmpty(str) && float.TryParse(str, out a))
            {
                return true;
            }
            return false;
        }

        private void ChangeDigitalCount()
        {
            // Non-numeric stored text is left exactly as SetValue set it. With m_DigitalCount 2
            // the format grows from "0." to "0.00", so 3.14159 becomes "3.14" and 7 becomes
            // "7.00".
            if (IsNumber(m_BackUpString))
            {
                double value = ObdeVio.ExtFun.ToDouble(m_BackUpString);
                string strFormat = "0.";
                for (int i=0;i< m_DigitalCount ;i++)
                {
                    strFormat = strFormat + "0";
                }
                m_DataString = value.ToString(strFormat);
            }
        } 

        /// <summary>
        /// Returns true only when a numeric value is in alarm and differs from the previous one;
        /// non-numeric text never raises an alarm and uses the normal-value brush.
        /// </summary>
        public override bool SetValue(string str)
        {
            m_BackUpString = str;
            if (IsNumber(str))
            {
                ChangeDigitalCount(); 
                double value = ObdeVio.ExtFun.ToDouble(str);

                // The comparison is on the raw text, and m_BackUpValue changes only on numeric
                // input. So, after some other value and with 80 in alarm, the inputs "80", "--",
                // "80" return true, false, false, while "80" followed by "80.0" counts as a
                // change.
                bool isAlarm = AlarmModel.GetIsAlarm(value) && str != m_BackUpValue;
                m_BackUpValue = str;
                m_DataBrush = AlarmModel.GetBrush(value); 

                return isAlarm;
            }
            else
            {
                m_DataString = str;
                m_DataBrush = AlarmModel.BrushForNomalValue;
                return false;
            }
        }

        public override void Draw(Graphics graph)
        {
            base .Draw (graph );
            // The Graphics is held only for this pass, and every helper below draws through
            // m_Graphics, so the helpers may only run inside Draw.
            m_Graphics = graph;

            // CalPiex must come first, because DrawString and the segment painters read
            // m_nCharWidth and m_nTop from it.
            CalPiex();

            DrawBorder();

            DrawString();
        }

        /// <summary>
        /// 像素尺寸计算
        /// </summary>
        private void CalPiex()
        {
            // The +2 in the divisor leaves roughly one digit width of right margin plus some left
            // space. For example, width 200 with "0.000" (5 chars) gives 200 / (5*1.5 + 2) =
            // 21.05, so 21 px per digit.
            int nCharWidth = (int)(m_Rect.Width / (m_DataString.Length * 1.5 + 2));//一个数码管之间的距离为数码管宽度的0.5倍
            m_nCharWidth = nCharWidth;

            SizeF headerSize = m_Graphics.MeasureString(HeaderDetail, m_ColorStyle.FontTitle);
            // Height is the rect height less the header and two 5 px gaps. The segment painters
            // size glyphs from m_nCharWidth alone, with a digit spanning 1.9 widths vertically
            // from m_nTop.
            int nCharHeight =m_Rect.Height - (int)headerSize.Height - 5 - 5;
            m_nCharHeight = nCharHeight;
            m_nTop =  m_Rect .Y + (int ) headerSize .Height + 5 ;
        }

        /// <summary>
        /// 画控件边缘和表头
        /// </summary>
        private void DrawBorder()
        {
            SizeF headerSize = m_Graphics.MeasureString(HeaderDetail, m_ColorStyle.FontTitle);
            int Interval = 5;
            int x1 = m_Rect.X + Interval;
            int y1 = m_Rect.Y + TopInterval;
            int x2 = m_Rect.X + m_Rect.Width - Interval;
            int y2 = y1 + m_Rect.Height - TopInterval *2;

            // Draws one horizontal rule at the bottom of the header, inset 5 px from the left and
            // right edges, using the base class border brush; the pen is disposed right after.
            Pen borderPen = new Pen(m_BoderBursh , 1);
            Point point1 = new Point(x1, (int)(m_Rect.Y + headerSize.Height));
            Point point2 = new Point(x2, (int)(m_Rect.Y + headerSize.Height));
            m_Graphics.DrawLine(borderPen, point1, point2);
            borderPen.Dispose();
        }

        private void DrawString()
        {
            // The header text sits at the top-left of the rect, 5 px in.
            m_Graphics.DrawString(HeaderDetail, m_HeaderFont, m_HeaderBrush , m_Rect.X + 5, m_Rect.Y );
            if (IsNumber(m_DataString))
            {

                // Digits are laid out from the right: x starts one digit width inside the right
                // edge and moves 1.5 widths left before each glyph, so every character, the
                // decimal point included, takes one slot. With X 0, width 200 and 21 px digits,
                // (int)31.5 = 31 and "0.000" lands at 148, 117, 86, 55 and 24.
                int x = m_Rect.X + m_Rect.Width - m_nCharWidth;
                for (int i = m_DataString.Length - 1; i >= 0; i--)
                {
                    x = x - (int)(m_nCharWidth * 1.5);
                    DrawChar(m_DataString[i], x);
                }

            }
            else
            {
                Font drawFont = m_HeaderFont;
                SizeF headerSize = m_Graphics.MeasureString(HeaderDetail, m_ColorStyle.FontTitle);
                float width = m_Rect.Width - 6;
                float height = m_Rect.Height - headerSize.Height - 3;

                // Starting from the header font, the size grows by one point while the next size
                // still fits inside the rect less 6 px across and less the header plus 3 px down.
                // Text that already overflows stays at the header font, and empty text skips the
                // loop.
                while (!string.IsNullOrEmpty(m_DataString) && !IsOverSize(m_Graphics, m_DataString, new Font(drawFont.FontFamily, drawFont.Size + 1), width, height))
                    drawFont = new Font (drawFont .FontFamily ,drawFont .Size +1 );

                SizeF dataSize = m_Graphics.MeasureString(m_DataString, drawFont );
                // The text is anchored 3 px from the right and bottom edges of the rect, and a
                // negative coordinate is clamped to 0.
                float x = m_Rect.X + m_Rect.Width - 3 - dataSize.Width;
                if (x < 0)
                    x = 0;

                float y = m_Rect.Y + m_Rect.Height -3 - dataSize.Height ;
                if (y < 0)
                    y = 0;

                m_Graphics.DrawString(m_DataString, drawFont, m_DataBrush,new PointF(x, y));

            }
        }

        /// <summary>
        /// 判断目标字符串是否超出了控件显示大小
        /// </summary>
        /// <param name="g"></param>
        /// <param name="str"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        private static bool IsOverSize(Graphics g, String str, Font font, float width, float height)
        {
            // A string over the limit in either direction counts as oversized; exactly equal still
            // fits.
            bool bOver = false;
            SizeF s = g.MeasureString(str, font);
            if (s.Width > width || s.Height > height)
            {
                bOver = true;
            }
            return bOver;
        }

        private void DrawChar(char c, int x)
        {
            Matrix myMatrix = new Matrix();
            // Shear moves each point left by a quarter of its y, and the translate adds back a
            // quarter of m_nTop. The glyph's top row therefore stays put while lower rows lean
            // left: with 21 px digits the bottom, about 40 px down, shifts 10 px.
            myMatrix.Shear(-0.25f, 0f);
            myMatrix.Translate(m_nTop * 0.25f, 0);


            m_Graphics.Transform =myMatrix;
            // Segments are Part1 top, Part2 upper right, Part3 lower right, Part4 bottom, Part5
            // lower left, Part6 upper left and Part7 middle, as the cases for '1' and '7' show.
            // Characters without a case draw nothing but still use their slot.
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

            // Resetting keeps the slant from reaching the header and rule drawn on the next pass.
            m_Graphics.ResetTransform();
            myMatrix = null;
        }

        private void FillPart1(int x)
        {
            // Each segment is a six-point bar filled with the value brush; the four-point polygon
            // after it repaints the bar's lower or left part with m_DarkBrush, so only its top or
            // right edge keeps the value colour. For this top bar the colour stays in the strip
            // from m_nTop down to m_nTop + width/20.
            PointF[] points = new PointF[6];
            points[0].X = x + m_nCharWidth / 10f;
            points[0].Y = m_nTop;
            points[1].X = x + m_nCharWidth * 9 / 10f;
            points[1].Y = m_nTop;
            points[2].X = x + m_nCharWidth * 19 / 20f;
            points[2].Y = m_nTop + m_nCharWidth / 20f;
            points[3].X = x + m_nCharWidth * 17 / 20f;
            points[3].Y = m_nTop + m_nCharWidth / 5f;
            points[4].X = x + m_nCharWidth * 3 / 20f;
            points[4].Y = m_nTop + m_nCharWidth / 5f;
            points[5].X = x + m_nCharWidth / 20f;
            points[5].Y = m_nTop + m_nCharWidth / 20f;
            m_Graphics.FillPolygon(m_DataBrush, points);

            PointF[] dPoint = new PointF[4] { points[2], points[3], points[4], points[5] };
            m_Graphics.FillPolygon(m_DarkBrush , dPoint);
        }

        private void FillPart2(int x)
        {
            // A right-hand bar spanning 0.9 to 1.05 widths across; the dark fill covers x up to
            // one width, leaving the outer 0.05 in the value colour.
            PointF[] points = new PointF[6];
            points[0].X = x + m_nCharWidth;
            points[0].Y = m_nTop + m_nCharWidth / 20f;
            points[1].X = x + m_nCharWidth * 21 / 20f;
            points[1].Y = m_nTop + m_nCharWidth / 10f;
            points[2].X = x + m_nCharWidth * 21 / 20f;
            points[2].Y = m_nTop + m_nCharWidth * 9 / 10f;
            points[3].X = x + m_nCharWidth;
            points[3].Y = m_nTop + m_nCharWidth * 19 / 20f;
            points[4].X = x + m_nCharWidth * 9 / 10f;
            points[4].Y = m_nTop + m_nCharWidth * 17 / 20f;
            points[5].X = x + m_nCharWidth * 9 / 10f;
            points[5].Y = m_nTop + m_nCharWidth / 5f;
            m_Graphics.FillPolygon(m_DataBrush, points);

            PointF[] dPoint = new PointF[4] { points[0], points[3], points[4], points[5] };
            m_Graphics.FillPolygon(m_DarkBrush, dPoint);
        }

        private void FillPart3(int x)
        {
            PointF[] points = new PointF[6];
            points[0].X = x + m_nCharWidth;
            points[0].Y = m_nTop + m_nCharWidth * 19 / 20f;
            points[1].X = x + m_nCharWidth * 21 / 20f;
            points[1].Y = m_nTop + m_nCharWidth;
            points[2].X = x + m_nCharWidth * 21 / 20f;
            points[2].Y = m_nTop + m_nCharWidth * 9 / 5f;
            points[3].X = x + m_nCharWidth;
            points[3].Y = m_nTop + m_nCharWidth * 37 / 20f;
            points[4].X = x + m_nCharWidth * 9 / 10f;
            points[4].Y = m_nTop + m_nCharWidth * 17 / 10f;
            points[5].X = x + m_nCharWidth * 9 / 10f;
            points[5].Y = m_nTop + m_nCharWidth * 21 / 20f;
            m_Graphics.FillPolygon(m_DataBrush, points);

            PointF[] dPoint = new PointF[4] { points[0], points[3], points[4], points[5] };
            m_Graphics.FillPolygon(m_DarkBrush, dPoint);
        }

        private void FillPart4(int x)
        {
            PointF[] points = new PointF[6];
            points[0].X = x + m_nCharWidth * 3 / 20f;
            points[0].Y = m_nTop + m_nCharWidth * 17 / 10f;
            points[1].X = x + m_nCharWidth * 17 / 20f;
            points[1].Y = m_nTop + m_nCharWidth * 17 / 10f;
            points[2].X = x + m_nCharWidth * 19 / 20f;
            points[2].Y = m_nTop + m_nCharWidth * 37 / 20f;
            points[3].X = x + m_nCharWidth * 9 / 10f;
            points[3].Y = m_nTop + m_nCharWidth * 19 / 10f;
            points[4].X = x + m_nCharWidth / 10f;
            points[4].Y = m_nTop + m_nCharWidth * 19 / 10f;
            points[5].X = x + m_nCharWidth / 20f;
            points[5].Y = m_nTop + m_nCharWidth * 37 / 20f;
            m_Graphics.FillPolygon(m_DataBrush, points);

            PointF[] dPoint = new PointF[4] { points[2], points[3], points[4], points[5] };
            m_Graphics.FillPolygon(m_DarkBrush, dPoint);
        }

        /// <summary>
        /// The left verticals sit on x and reach width/20 past it to the left; here the dark fill
        /// covers that outer part, so the inner strip out to x + width/10 stays lit.
        /// </summary>
        private void FillPart5(int x)
        {
            PointF[] points = new PointF[6];
            points[0].X = x;
            points[0].Y = m_nTop + m_nCharWidth * 19 / 20f;
            points[1].X = x + m_nCharWidth / 10f;
            points[1].Y = m_nTop + m_nCharWidth * 21 / 20f;
            points[2].X = x + m_nCharWidth / 10f;
            points[2].Y = m_nTop + m_nCharWidth * 17 / 10f;
            points[3].X = x;
            points[3].Y = m_nTop + m_nCharWidth * 37 / 20f;
            points[4].X = x - m_nCharWidth / 20f;
            points[4].Y = m_nTop + m_nCharWidth * 9 / 5f;
            points[5].X = x - m_nCharWidth / 20f;
            points[5].Y = m_nTop + m_nCharWidth;
            m_Graphics.FillPolygon(m_DataBrush, points);

            PointF[] dPoint = new PointF[4] { points[0], points[3], points[4], points[5] };
            m_Graphics.FillPolygon(m_DarkBrush, dPoint);
        }

        private void FillPart6(int x)
        {
            PointF[] points = new PointF[6];
            points[0].X = x;
            points[0].Y = m_nTop + m_nCharWidth / 20f;
            points[1].X = x + m_nCharWidth / 10f;
            points[1].Y = m_nTop + m_nCharWidth / 5f;
            points[2].X = x + m_nCharWidth / 10f;
            points[2].Y = m_nTop + m_nCharWidth * 17 / 20f;
            points[3].X = x;
            points[3].Y = m_nTop + m_nCharWidth * 19 / 20f;
            points[4].X = x - m_nCharWidth / 20f;
            points[4].Y = m_nTop + m_nCharWidth * 9 / 10f;
            points[5].X = x - m_nCharWidth / 20f;
            points[5].Y = m_nTop + m_nCharWidth / 10f;
            m_Graphics.FillPolygon(m_DataBrush, points);

            PointF[] dPoint = new PointF[4] { points[0], points[3], points[4], points[5] };
            m_Graphics.FillPolygon(m_DarkBrush, dPoint);
        }

        /// <summary>
        /// The middle bar lies between 0.85 and 1.05 widths down, straddling the joint of the upper
        /// and lower verticals at 0.95, and its lower half is shaded.
        /// </summary>
        private void FillPart7(int x)
        {
            PointF[] points = new PointF[6];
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
            m_Graphics.FillPolygon(m_DataBrush, points);

            PointF[] dPoint = new System.Drawing.PointF[4] { points[2], points[3], points[4], points[5] };
            m_Graphics.FillPolygon(m_DarkBrush, dPoint);
        }

        /// <summary>
        /// A square from 0.1 to 0.3 widths across at the foot of the glyph, 1.7 to 1.9 widths down;
        /// the dark triangle shades its lower-left half.
        /// </summary>
        private void FillDot(int x)
        {
            PointF[] points = new PointF[4];
            points[0].X = x + m_nCharWidth / 10;
            points[0].Y = m_nTop + m_nCharWidth * 17 / 10f;
            points[1].X = x + m_nCharWidth * 3 / 10f;
            points[1].Y = m_nTop + m_nCharWidth * 17 / 10f;
            points[2].X = x + m_nCharWidth * 3 / 10f;
            points[2].Y = m_nTop + m_nCharWidth * 19 / 10f;
            points[3].X = x + m_nCharWidth / 10f;
            points[3].Y = m_nTop + m_nCharWidth * 19 / 10f;
            m_Graphics.FillPolygon(m_DataBrush, points);

            PointF[] dPoint = new PointF[3] { points[0], points[2], points[3] };
            m_Graphics.FillPolygon(m_DarkBrush, dPoint);
        }

        /// <summary>
        /// The lower square of the colon, 1.2 to 1.4 widths down and centred in the slot between
        /// 0.4 and 0.6 widths across.
        /// </summary>
        private void FillTimeDot(int x)
        {
            PointF[] points = new PointF[4];
            points[0].X = x + m_nCharWidth * 2 / 5f;
            points[0].Y = m_nTop + m_nCharWidth * 12 / 10f;
            points[1].X = x + m_nCharWidth * 3 / 5f;
            points[1].Y = m_nTop + m_nCharWidth * 12 / 10f;
            points[2].X = x + m_nCharWidth * 3 / 5f;
            points[2].Y = m_nTop + m_nCharWidth * 14 / 10f;
            points[3].X = x + m_nCharWidth * 2 / 5f;
            points[3].Y = m_nTop + m_nCharWidth * 14 / 10f;
            m_Graphics.FillPolygon(m_DataBrush, points);

            PointF[] dPoint = new PointF[3] { points[0], points[2], points[3] };
            m_Graphics.FillPolygon(m_DarkBrush, dPoint);

        }

        /// <summary>
        /// Adds the upper square, 0.5 to 0.7 widths down, above the lower one; both are shaded on
        /// their lower-left half like the decimal point.
        /// </summary>
        private void FillColon(int x)
        {
            FillTimeDot(x); 

            PointF[] points = new PointF[4];
            points[0].X = x + m_nCharWidth * 2 / 5f;
            points[0].Y = m_nTop + m_nCharWidth * 5 / 10f;
            points[1].X = x + m_nCharWidth * 3 / 5f;
            points[1].Y = m_nTop + m_nCharWidth * 5 / 10f;
            points[2].X = x + m_nCharWidth * 3 / 5f;
            points[2].Y = m_nTop + m_nCharWidth * 7 / 10f;
            points[3].X = x + m_nCharWidth * 2 / 5f;
            points[3].Y = m_nTop + m_nCharWidth * 7 / 10f;
            m_Graphics.FillPolygon(m_DataBrush, points);

            PointF[] dPoint = new PointF[3] { points[0], points[2], points[3] };
            m_Graphics.FillPolygon(m_DarkBrush, dPoint);

        }

        public override void Dispose()
        {
             
        }
    }
}
