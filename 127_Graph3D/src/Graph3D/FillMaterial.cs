/*
 * Maps a fraction in 0..1 onto an evenly spaced list of colors. GetColor blends the two
 * neighbouring colors channel by channel through GetAlpha. GetBrush builds a linear gradient that
 * shows only the part of the list up to the given fraction, stretched over the whole brush and
 * ended with the blended color from GetColor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows;

namespace Graph3D
{
    public class FillMaterial
    {
        private List<Color> _ribbon;
        /// <summary>
        /// Colors are spaced evenly from 0 to 1; needs at least two entries so the spacing
        /// 1/(Count-1) is finite.
        /// </summary>
        public  List<Color> Pigments
        {
            get { return _ribbon; }
            set { _ribbon = value; }
        }
        public LinearGradientBrush GetBrush(double rate, Point start, Point end)
        {
            LinearGradientBrush brush = null;
            if (rate > 1) rate = 1; else if (rate < 0) rate = 0;
            float offset = 1.0f / (Pigments.Count - 1);
            int j = 0;
            brush = new LinearGradientBrush();
            brush.StartPoint = start;
            brush.EndPoint = end;

            // Stop offsets are divided by rate, so the covered part fills the brush. With three
            // colors (spacing 0.5) and rate 0.75, stops are color 0 at 0 and color 1 at 0.667.
            for (float i = 0; i <= rate; i += offset, j++)
            {
                brush.GradientStops.Add(new GradientStop() { Color = Pigments[j], Offset = rate > 0 ? (i / rate) : 0 });
            }
            // A rate that falls between colors, such as 0.75, gets a closing stop with the blended
            // color at offset 1.
            if (rate % offset != 0)
            {
                brush.GradientStops.Add(new GradientStop() { Color = GetColor((float)rate), Offset = 1 });
            }
            return brush;
        }

        public Color GetColor(float rate)
        {
            Color color = Pigments[0];
            if (rate <= 0)
            {
                return Pigments[0];
            }
            if (rate >= 1)
            {
                return Pigments.Last();
            }
            else
            {
                float offset = 1.0f / (Pigments.Count - 1);
                for (int i = 1; i < Pigments.Count; i++)
                {
                    if (rate <= i * offset)
                    {
                        // rat is 0 at color i and 1 at color i-1. For rate 0.75 with three colors
                        // it is (1-0.75)/0.5 = 0.5, midway.
                        float rat = (i * offset - rate) / offset;
                        color.B = GetAlpha(Pigments[i - 1].B, Pigments[i].B, rat);
                        color.G = GetAlpha(Pigments[i - 1].G, Pigments[i].G, rat);
                        color.R = GetAlpha(Pigments[i - 1].R, Pigments[i].R, rat);
                        color.A = GetAlpha(Pigments[i - 1].A, Pigments[i].A, rat);
                        break;
                    }
                }
            }
            return color;
        }
        /// <summary>
        /// Moves linearly from alpha1 toward alpha0 as rate goes from 0 to 1, truncating to a byte.
        /// </summary>
        byte GetAlpha(byte alpha0, byte alpha1, float rate)
        {
            int _a0;
            if (alpha0 > alpha1)
            {
                _a0 = (Math.Abs(alpha0 - alpha1));
                float alph = alpha1 + _a0 * rate;
                return (byte)alph;
            }
            else
            {
                _a0 = (Math.Abs(alpha0 - alpha1));
                float alph = alpha1 - _a0 * rate;
                return (byte)alph;
            }
        }
    }
}
