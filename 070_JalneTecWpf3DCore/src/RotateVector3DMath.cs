/*
 * Rotates a vector about one coordinate axis by an angle given in degrees. Each method converts
 * the angle to radians, applies the right-handed rotation formulas to the two other components,
 * and keeps the axis component as it is.
 */
using System;
using System.Windows.Media.Media3D;

namespace JalneTec.Wpf3D.Core
{
    /// <summary>
    /// 3D座標轉換矩陣
    /// </summary>
    public class RotateVector3DMath
    {
        /// <summary>
        /// The constructor is internal, so instances are created only within this assembly.
        /// </summary>
        internal RotateVector3DMath()
        {
        }
        /// <summary>
        /// 繞著X軸旋轉
        /// </summary>
        /// <param name="v"></param>
        /// <param name="theta"></param>
        /// <returns></returns>
        public Vector3D RotateX(Vector3D v, double theta)
        {
            // Only an angle of exactly 0 returns v untouched; 360 goes through cos and sin and
            // returns v with small rounding errors.
            if (theta == 0)
            {
                return v;
            }

            double angle = theta * System.Math.PI / 180;
            // For example, RotateX((0,1,0), 90) gives Y = cos 90° ≈ 6.1e-17 and Z = sin 90° = 1.
            return new Vector3D { X = v.X, Y = v.Y * System.Math.Cos(angle) - v.Z * System.Math.Sin(angle), Z = v.Y * System.Math.Sin(angle) + v.Z * System.Math.Cos(angle) };
        }
        /// <summary>
        /// 繞著Y軸旋轉
        /// </summary>
        /// <param name="v"></param>
        /// <param name="theta"></param>
        /// <returns></returns>
        public Vector3D RotateY(Vector3D v, double theta)
        {
            if (theta == 0)
            {
                return v;
            }

            double angle = theta * System.Math.PI / 180;
            // A positive angle turns Z toward X: RotateY((0,0,1), 90) gives X = 1 and Z ≈ 0.
            return new Vector3D { Y = v.Y, Z = v.Z * System.Math.Cos(angle) - v.X * System.Math.Sin(angle), X = v.Z * System.Math.Sin(angle) + v.X * System.Math.Cos(angle) };
        }
        /// <summary>
        /// 繞著Z軸旋轉
        /// </summary>
        /// <param name="v"></param>
        /// <param name="theta"></param>
        /// <returns></returns>
        public Vector3D RotateZ(Vector3D v, double theta)
        {
            if (theta == 0)
            {
                return v;
            }

            double angle = theta * System.Math.PI / 180;
            // A positive angle turns X toward Y: RotateZ((1,0,0), 90) gives approximately (0,1,0).
            return new Vector3D { Z = v.Z, X = v.X * System.Math.Cos(angle) - v.Y * System.Math.Sin(angle), Y = v.X * System.Math.Sin(angle) + v.Y * System.Math.Cos(angle) };
        }
    }
}
