/*
 * Draws chart axis labels on a WPF DrawingContext. DrawReferenceFrame places evenly spaced value
 * labels along the bottom and left edges of drawingArea, interpolating the values across dataArea,
 * and adds the unit strings at the far ends. Bottom labels are drawn directly as FormattedText.
 * Left labels go through DrawTextVertically, which paints the text with GDI+ onto a Bitmap,
 * encodes it as BMP in memory and draws it as a BitmapImage rotated by 180 degrees.
 * CreateFormattedText builds text in a given control's font.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Ink;

using System.Drawing;
using IO = System.IO;
using Imaging = System.Drawing.Imaging;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;


namespace QUANOFEN
{
    public static class DrawingHelper
    {
        #region 文字处理

        /// <summary>
        /// Uses the host control's family, style, weight, stretch and size, with invariant culture
        /// and left-to-right flow.
        /// </summary>
        public static FormattedText CreateFormattedText(string txt, Brush drawingBrush, System.Windows.Controls.Control host)
        {
            return new FormattedText(txt, System.Globalization.CultureInfo.InvariantCulture, System.Windows.FlowDirection.LeftToRight,
                   new Typeface(host.FontFamily, host.FontStyle, host.FontWeight, host.FontStretch), host.FontSize, drawingBrush);
        }
        
        #endregion
        /// <summary>
        /// 绘制参考坐标系
        /// </summary>
        /// <param name="drawingContext"></param>
        /// <param name="drawingArea"></param>
        /// <param name="dataArea"></param>
        /// <param name="unitX"></param>
        /// <param name="unitY"></param>
        /// <param name="backgroundGDI"></param>
        /// <param name="foregroundGDI"></param>
        /// <param name="foreground"></param>
        /// <param name="xGridLines"></param>
        /// <param name="yGridLines"></param>
        /// <param name="format"></param>
        public static void DrawReferenceFrame(DrawingContext drawingContext, Rect drawingArea, Rect dataArea, string unitX, string unitY, System.Drawing.Color backgroundGDI, System.Drawing.Color foregroundGDI,
            Brush foreground = null, int xGridLines = 4, int yGridLines = 4, string format = null)
        {
            // Both counts need at least two lines because the spacing divides by count minus one;
            // with fewer, nothing is drawn.
            if (2 > xGridLines || 2 > yGridLines)
            {
                return ;
            }
    
            var flowDirection = FlowDirection.LeftToRight;
            var culture = System.Globalization.CultureInfo.InvariantCulture;
            var typeface = new Typeface("Verdana");
            var fontSize = 10.0;
            if (foreground == null)
            {
                foreground =  Brushes.WhiteSmoke;
            }

            // 横轴
            double xGridLen = drawingArea.Width / (xGridLines - 1);
            // For example, a height of 300 with four lines gives a step of 100 between labels.
            double yGridLen = drawingArea.Height / (yGridLines - 1);
            for (int i = 0; i < xGridLines; i++)
            {
                // 绘制坐标
                Point point = new Point(drawingArea.Left + (xGridLen * i), drawingArea.Bottom);
                // Interpolates linearly over dataArea; with Left 0, Width 10 and four lines the
                // labels are 0, 3.333, 6.667 and 10.
                double value = (i / (double)(xGridLines - 1)) * dataArea.Width + dataArea.Left;
                string text = null;
                if (string.IsNullOrEmpty(format))
                {
                    // The fixed three-decimal form is used unless it exceeds eight characters;
                    // 12345.678 gives nine, so it becomes 1.235e+004.
                    text = value.ToString("f3");
                    if (text.Length > 8)
                    {
                        text = value.ToString("e3");
                    }
                }
                else
                {
                    text = value.ToString(format);
                }
                var formattedText = new FormattedText(text, culture, flowDirection, typeface, fontSize, foreground);
                // The first label starts at the left edge and the last ends at the right edge, so
                // both stay inside the area; the unit drawn left-aligned from the same point
                // follows the last value, and middle labels are centred on their ticks.
                if (i == 0)
                {
                    formattedText.TextAlignment = TextAlignment.Left;
                }
                else if (xGridLines - 1 == i)
                {
                    formattedText.TextAlignment = TextAlignment.Right;
                    var indexText = new FormattedText(string.Format(" {0}", unitX), culture, flowDirection, typeface, fontSize, foreground);
                    indexText.TextAlignment = TextAlignment.Left;
                    drawingContext.DrawText(indexText, point);
                }
                else
                {
                    formattedText.TextAlignment = TextAlignment.Center;
                }
                drawingContext.DrawText(formattedText, point);

                
                
            }

            // 纵轴
            System.Drawing.Brush forceground = new SolidBrush(foregroundGDI);
            // Index 0 is the bottom label with value dataArea.Y, and the last index is the top
            // label with dataArea.Y plus Height.
            for (int i = 0; i < yGridLines; i++)
            {
                // 绘制坐标
                double t1 = dataArea.Y + (dataArea.Height * i / (yGridLines - 1));

                string text = null;
                if (string.IsNullOrEmpty(format))
                {
                    text = t1.ToString("f3");
                    if (text.Length > 8)
                    {
                        text = t1.ToString("e3");
                    }
                }
                else
                {
                    text = t1.ToString(format);
                }
                var formattedText = new FormattedText(text, culture, flowDirection, typeface, fontSize, foreground);
                // The label column sits 1.5 text heights left of the area, and each step moves up
                // by the spacing from the bottom; the width and height passed on below are swapped
                // because the rotated image is one line high across and one string long down.
                Point point = new Point(drawingArea.Left - formattedText.Height * 1.5, drawingArea.Bottom - (i * yGridLen));
                formattedText.TextAlignment = TextAlignment.Left;
                if (i == 0)
                {

                    // The bottom label is raised by its full length so it ends at the bottom edge,
                    // middle labels are raised by half to centre on their tick (331), and the top
                    // label hangs down from the top edge.
                    point.Y = point.Y - formattedText.Width;
                    DrawTextVertically(drawingContext, formattedText, point, formattedText.Height, formattedText.Width, backgroundGDI, forceground);
                }
                else if (yGridLines - 1 == i)
                {
                    // 绘制单位
                    var indexText = new FormattedText(string.Format(" {0}", unitY), culture, flowDirection, typeface, 10.0, Brushes.WhiteSmoke);
                    // The unit is centred above the area's top using a fixed size and colour
                    // rather than the foreground argument.
                    indexText.TextAlignment = TextAlignment.Center;
                    drawingContext.DrawText(indexText, new Point(point.X, drawingArea.Top - indexText.Height));

                    DrawTextVertically(drawingContext, formattedText, point, formattedText.Height, formattedText.Width, backgroundGDI, forceground);
                }
                else
                {
                    point.Y = point.Y - formattedText.Width / 2;
                    DrawTextVertically(drawingContext, formattedText, point, formattedText.Height, formattedText.Width, backgroundGDI, forceground);
                }

               
            }
                
        }

        /// <summary>
        /// 垂直绘制文本
        /// </summary>
        /// <param name="drawingContext"></param>
        /// <param name="text"></param>
        /// <param name="location"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="backgroud"></param>
        public static void DrawTextVertically(DrawingContext drawingContext, FormattedText text, 
            Point location, double width, double height,System.Drawing.Color backgroud, System.Drawing.Brush forceground = null)
        {
            if (forceground == null)
            {
                forceground = System.Drawing.Brushes.White;
            }
            Bitmap returnBitmap = new Bitmap((int)Math.Ceiling(width), (int)Math.Ceiling(height)+8);     //在原来的基础上加上8，这样就能让文字完全显示出来，位于正中间

            // Every pixel is filled with the background colour first, so the image behind the
            // glyphs is opaque rather than the bitmap's initial transparent black.
            for (int j = 0; j < returnBitmap.Width; j++)
                for (int k = 0; k < returnBitmap.Height; k++)
                    returnBitmap.SetPixel(j, k, backgroud);
            using (Graphics scratchGraphic = Graphics.FromImage(returnBitmap))
            {
                Font myfont = new System.Drawing.Font("Verdana", 8);
                // DirectionVertical turns the glyphs 90 degrees clockwise, and the Rotate180
                // applied later makes the label read bottom to top.
                StringFormat sf = new StringFormat(StringFormatFlags.DirectionVertical);
                // Only the string is taken from the FormattedText; the font is a fixed GDI+
                // Verdana 8 and the colour comes from forceground.
                scratchGraphic.DrawString(text.Text, myfont, forceground, 0f, 0f, sf);
            }

                IO.MemoryStream mem = new IO.MemoryStream();
                returnBitmap.Save(mem, Imaging.ImageFormat.Bmp);

                BitmapImage tempImage = new BitmapImage();
                tempImage.BeginInit();
                tempImage.StreamSource = mem;
                // Rotate180 keeps the image's width and height, so the drawn rectangle matches the
                // bitmap's dimensions.
                tempImage.Rotation = Rotation.Rotate180;
                tempImage.EndInit();
                drawingContext.DrawImage(tempImage, new Rect(location, new Size(tempImage.Width, tempImage.Height)));
                // The pixels are already encoded into the memory stream that the BitmapImage
                // reads, so the GDI+ bitmap can be released.
                returnBitmap.Dispose();
                returnBitmap = null;
        }



    }
}
