using System;
using System.Windows;
using System.Windows.Media;

namespace JalneTec.Wpf3D.Framework
{
    /// <summary>
    /// 云图着色：0..1 的值映射为蓝-青-绿-黄-红的伪彩色，再由颜色求出色条贴图上的纹理坐标
    /// （色条从左 0 到右 1 横向排列）
    /// </summary>
    public class TextureMapping
    {
        public static Color PseudoColor(double v)
        {
            if (double.IsNaN(v))
                v = 0;
            v = Math.Max(0, Math.Min(1, v));
            if (v < 0.25)
                return Color.FromRgb(0, ToByte(v * 4), 255);
            if (v < 0.5)
                return Color.FromRgb(0, 255, ToByte(1 - (v - 0.25) * 4));
            if (v < 0.75)
                return Color.FromRgb(ToByte((v - 0.5) * 4), 255, 0);
            return Color.FromRgb(255, ToByte(1 - (v - 0.75) * 4), 0);
        }

        public Point GetMappingPosition(Color c)
        {
            double v;
            if (c.R == 0 && c.B == 255)
                v = c.G / 255.0 / 4;
            else if (c.R == 0 && c.G == 255)
                v = 0.25 + (255 - c.B) / 255.0 / 4;
            else if (c.B == 0 && c.G == 255)
                v = 0.5 + c.R / 255.0 / 4;
            else if (c.R == 255 && c.B == 0)
                v = 0.75 + (255 - c.G) / 255.0 / 4;
            else
                v = 0;
            return new Point(v, 0.5);
        }

        private static byte ToByte(double f)
        {
            return (byte)Math.Round(f * 255);
        }
    }
}
