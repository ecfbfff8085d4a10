// Stand-in for Geb.Image.ImageRgb24, the picture type the Geb.Video.FFMPEG decoder returns (no registry serves it):
// a 24-bit image held as top-down rows of blue, green, red bytes.
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Geb.Image
{
    public class ImageRgb24
    {
        internal readonly int Width, Height;
        internal readonly byte[] Data;

        internal ImageRgb24(int width, int height)
        {
            Width = width;
            Height = height;
            Data = new byte[width * height * 3];
        }

        public Bitmap ToBitmap()
        {
            Bitmap bmp = new Bitmap(Width, Height, PixelFormat.Format24bppRgb);
            BitmapData bd = bmp.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            for (int y = 0; y < Height; y++)
            {
                Marshal.Copy(Data, y * Width * 3, bd.Scan0 + y * bd.Stride, Width * 3);
            }
            bmp.UnlockBits(bd);
            return bmp;
        }
    }
}
