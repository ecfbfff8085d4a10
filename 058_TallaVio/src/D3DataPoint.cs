/*
 * A mutable value type that holds one X, Y, Z sample wherever an ID3DataPoint is needed. For
 * example, ZCloud2D builds fixed points from it to map its Z limits into view space.
 */
namespace TallaVio
{
    /// <summary>
    /// 3D散点类
    /// </summary>
    public struct D3DataPoint : ID3DataPoint
    {
        private double x;

         private double y;

         private double z;

         /// <summary>
         /// Sets all three coordinates. The default struct value is the point (0, 0, 0).
         /// </summary>
         public D3DataPoint(double x, double y, double z)
         {
             this.x = x;
             this.y = y;
             this.z = z;
         }

         public double X
         {
             get
             {
                 return x;
             }
             set
             {
                 x = value;
             }
         }

         public double Y
         {
             get
             {
                 return y;
             }
             set
             {
                 y = value;
             }
         }

         public double Z
         {
             get
             {
                 return z;
             }
             set
             {
                 z = value;
             }
         }
    }
}
