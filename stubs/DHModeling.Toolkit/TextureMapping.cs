// Stand-in for DHModeling.Toolkit.TextureMapping (Helix Toolkit based 3D library, not served by any registry):
// the pseudo-colour scale (blue, cyan, green, yellow, red) and the place of a colour on a texture
// that runs that scale from left (0) to right (1).
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace DHModeling.Toolkit
{
    public class TextureMapping
    {
        private const int Steps = 256;

        private readonly List<Color> mapping = new List<Color>();

        /// <summary>Uses the pseudo-colour scale as the texture's colours.</summary>
        public void SetPseudoMaping()
        {
            mapping.Clear();
            for (int i = 0; i < Steps; i++)
            {
                mapping.Add(PseudoColor((double)i / (Steps - 1)));
            }
        }

        /// <summary>
        /// Colour of value d on the pseudo-colour scale: 0 blue, 0.25 cyan, 0.5 green, 0.75 yellow,
        /// 1 red; values outside 0..1 take the end colours.
        /// </summary>
        public static Color PseudoColor(double d)
        {
            if (double.IsNaN(d) || d < 0)
            {
                d = 0;
            }
            if (d > 1)
            {
                d = 1;
            }
            double r = Clamp(4 * d - 2);
            double g = d < 0.25 ? 4 * d : (d > 0.75 ? 4 - 4 * d : 1);
            double b = Clamp(2 - 4 * d);
            return Color.FromRgb((byte)Math.Round(r * 255), (byte)Math.Round(Clamp(g) * 255), (byte)Math.Round(b * 255));
        }

        /// <summary>
        /// Texture coordinate of the mapped colour closest to color: X along the scale, Y in the middle.
        /// </summary>
        public Point GetMappingPosition(Color color)
        {
            int best = 0;
            int bestDistance = int.MaxValue;
            for (int i = 0; i < mapping.Count; i++)
            {
                int dr = mapping[i].R - color.R;
                int dg = mapping[i].G - color.G;
                int db = mapping[i].B - color.B;
                int distance = dr * dr + dg * dg + db * db;
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = i;
                }
            }
            double x = mapping.Count > 1 ? (double)best / (mapping.Count - 1) : 0;
            return new Point(x, 0.5);
        }

        private static double Clamp(double v)
        {
            return v < 0 ? 0 : (v > 1 ? 1 : v);
        }
    }
}
