/*
 * Copies the System.Drawing color and font properties of any settings object into a WPF element's
 * resources by reflection, so XAML can look them up by name, and separately shifts a WPF color
 * darker or lighter. ManageStyles turns each color into a SolidColorBrush and splits each font
 * into several entries. ChangeColor is a standalone helper with no shared state.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Data;
using System.Reflection;

using SDF = System.Drawing.Font;
using SDFF = System.Drawing.FontFamily;
using SW = System.Windows;
using SWM = System.Windows.Media;


namespace FenbeVel
{
    public class StyleManager
    {
        #region StaticFunction -------------------------------------------
        /// <summary>
        /// 將字串物件中的Style設定進ResourceDictionary中
        /// </summary>
        /// <param name="app">傳入的FrameworkElement</param>
        /// <param name="set">要設定的Style</param>
        public static void ManageStyles(FrameworkElement app, Object set)
        {
            // If either argument is null, the resources are left untouched.
            if (app == null) return;
            if (set == null) return;
            Type setType = set.GetType();
            // Only public instance properties are read, and any whose type is neither Color nor
            // Font is ignored.
            PropertyInfo[] sProps = setType.GetProperties(BindingFlags.Instance | BindingFlags.Public);

            Object Color;
            System.Drawing.Color temp;
            System.Drawing.Font tempFont;
            Object tempFont2;
            foreach (PropertyInfo item in sProps)
            {
                 
                if (item.PropertyType.Equals(typeof(System.Drawing.Color)))
                {
                    Color = item.GetValue(set, null);
                    if (Color == null) continue;
                    temp = (System.Drawing.Color)Color;
                    // The key is the property name, so a Color property HeaderBack sets
                    // Resources["HeaderBack"] and replaces any earlier value there; alpha is
                    // carried over.
                    app.Resources[item.Name] = new SolidColorBrush(System.Windows.Media.Color.FromArgb(temp.A, temp.R, temp.G, temp.B));
                }
                else if (item.PropertyType.Equals(typeof(System.Drawing.Font)))
                {
                    tempFont2 = item.GetValue(set, null);
                    if (tempFont2 == null) continue;
                    tempFont = (System.Drawing.Font)tempFont2;
                    // A Font property named TitleFont writes TitleFontFamily, TitleFontSize,
                    // TitleFontStyle, TitleFontWeight and TitleFontDecoration, and a 12 pt font
                    // gives a size of 16.
                    app.Resources[item.Name+"Family"] = new FontFamily(tempFont.FontFamily.Name);
                    // The size is stored as a double, the type WPF font size properties take, and
                    // is converted from points to device-independent units (1/96 inch).
                    app.Resources[item.Name+"Size"] = (double)tempFont.SizeInPoints * 96.0 / 72.0;
                    // Style and weight each have two outcomes, italic or normal and bold or
                    // normal, taken from separate flags.
                    System.Windows.FontStyle s = System.Windows.FontStyles.Normal;
                    if (tempFont.Italic)
                        s = System.Windows.FontStyles.Italic;
                    app.Resources[item.Name+"Style"] = s;
                    System.Windows.FontWeight w = System.Windows.FontWeights.Normal;
                    if (tempFont.Bold)
                        w = System.Windows.FontWeights.Bold;
                    app.Resources[item.Name+"Weight"] = w;
                    // A new collection is built for each font; it is empty when neither underline
                    // nor strikeout is set and holds both when both are.
                    System.Windows.TextDecorationCollection d = new System.Windows.TextDecorationCollection();
                    if (tempFont.Underline)
                    {
                        System.Windows.TextDecorationCollection u = System.Windows.TextDecorations.Underline;
                        d.Add(u);
                    }
                    if (tempFont.Strikeout)
                    {
                        System.Windows.TextDecorationCollection s2 = System.Windows.TextDecorations.Strikethrough;
                        d.Add(s2);
                    }
                    app.Resources[item.Name+"Decoration"] = d;
                }
            }
        }
        /// <summary>
        /// 修正顏色
        /// </summary>
        /// <param name="color">要將顏色改變的來源</param>
        /// <param name="correctionFactor">修正的值</param>
        /// <returns>修正後的顏色</returns>
        public static System.Windows.Media.Color ChangeColor(System.Windows.Media.Color color, float correctionFactor)
        {
            float red = color.R;
            float green = color.G;
            float blue = color.B;

            // A negative factor scales each channel by 1 + factor, so -0.25 turns red 200 into
            // 150.
            if (correctionFactor < 0)
            {
                correctionFactor = 1f + correctionFactor;
                red *= correctionFactor;
                green *= correctionFactor;
                blue *= correctionFactor;
            }
            else
            {
                // A positive factor moves each channel toward 255 by that fraction, so 0.5 turns
                // red 100 into 177.5.
                red = (255 - red) * correctionFactor + red;
                green = (255 - green) * correctionFactor + green;
                blue = (255 - blue) * correctionFactor + blue;
            }


            // Factors below -1 or above 1 push channels out of range, so each channel is clamped
            // to 0..255 before the byte cast.
            if (red < 0) red = 0;
            if (red > 255) red = 255;

            if (green < 0) green = 0;
            if (green > 255) green = 255;

            if (blue < 0) blue = 0;
            if (blue > 255) blue = 255;
            // Alpha is kept unchanged, and the cast drops fractions, so 177.5 becomes 177.
            return System.Windows.Media.Color.FromArgb(color.A, (byte)red, (byte)green, (byte)blue);
        }
        #endregion
    }
}
