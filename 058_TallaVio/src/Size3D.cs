/*
 * A mutable length-width-height value. D3Control divides the X range by Length, the Y range by
 * Width and the Z range by Height to get its per-axis units.
 */
namespace TallaVio
{
    /// <summary>
    /// 3D尺寸类
    /// </summary>
    public struct Size3D
    {
        private double length;

        private double width;

        private double height;

        public Size3D(double length, double width, double height)
        {
            this.length = length;
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Compares all three parts with exact double equality, and == is its negation. A NaN in
        /// any part makes a size unequal even to itself.
        /// </summary>
        public static bool operator !=(Size3D size1, Size3D size2)
        {
            return size1.Width != size2.Width || size1.Height != size2.Height || size1.Length != size2.Length;
        }

        public static bool operator ==(Size3D size1, Size3D size2)
        {
            return !(size1 != size2);
        }

        public double Length
        {
            get
            {
                return length;
            }
            set
            {
                length = value;
            }
        }

        public double Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
            }
        }

        public double Height
        {
            get
            {
                return height;
            }
            set
            {
                height = value;
            }
        }
    }
}
