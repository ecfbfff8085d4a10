/*
 * Converts points between rectangular, cylindrical and spherical coordinates, with every angle in
 * degrees. The two conversions out of rectangular share one azimuth routine that maps the angle
 * into [0, 360). The two conversions back to rectangular are direct trigonometric formulas. Each
 * result is packed into a Point3D whose X, Y and Z hold the target system's components in order:
 * r, theta, z for cylindrical and r, theta, phi for spherical.
 */
using System;
using System.Windows.Media.Media3D;
using System.Windows.Media.Converters;

namespace JalneTec.Wpf3D.Domain
{
    /// <summary>
    /// 自定义坐标系转换
    /// </summary>
    public static class CoordTransform
    {
        /// <summary>
        /// 立方体坐标系转为柱坐标系
        /// </summary>
        public static Point3D ConvertCubeToColumn(double x, double y, double z)
        {
            Point3D p = new Point3D();
            double r = 0;
            double theta = 0;

            // r is the distance in the XY plane only; z passes through unchanged.
            r = Math.Sqrt(Math.Pow(x, 2) + Math.Pow(y, 2));

            // x == 0 is handled apart from the rest so that y / x is never divided by zero; the
            // origin gets theta 0.
            if (x == 0 && y > 0)
            {
                theta = 90;
            }
            else if (x == 0 && y < 0)
            {
                theta = 270;
            }
            else if (x == 0 && y == 0)
            {
                theta = 0;
            }
            else
            {
                theta = Math.Atan(y / x) * 180 / Math.PI;

                // Atan only returns angles in (-90, 90), so points left of the Y axis are shifted
                // by 180: (-1, 1) gives -45 + 180 = 135, and (-1, -1) gives 45 + 180 = 225.
                if ((x < 0 && y <= 0) || (x < 0 && y > 0 && theta < 0))
                {
                    theta = theta + 180;
                }

                // Points right of the axis and below it wrap around: (1, -1) gives -45 + 360 =
                // 315.
                if (theta < 0)
                {
                    theta = theta + 360;
                }
            }
            p.X = r;
            p.Y = theta;
            p.Z = z;
            return p;
        }
        /// <summary>
        /// 立方体坐标系转为球坐标系
        /// </summary>
        public static Point3D ConvertCubeToSphere(double x, double y, double z)
        {
            Point3D p = new Point3D();
            double r = 0;
            double theta = 0;
            double phi = 0;

            r = Math.Sqrt(Math.Pow(x, 2) + Math.Pow(y, 2) + Math.Pow(z, 2));

            if (x == 0 && y > 0)
            {
                theta = 90;
            }
            else if (x == 0 && y < 0)
            {
                theta = 270;
            }
            else if (x == 0 && y == 0)
            {
                theta = 0;
            }
            else
            {
                theta = Math.Atan(y / x) * 180 / Math.PI;

                if ((x < 0 && y <= 0) || (x < 0 && y > 0 && theta < 0))
                {
                    theta = theta + 180;
                }

                if (theta < 0)
                {
                    theta = theta + 360;
                }
            }

            // phi is the polar angle from +Z; at the origin z / r would be 0 / 0, so phi is set to
            // 0 instead.
            if (r == 0)
            {
                phi = 0;
            }
            else
            {
                // Example: (0, 0, 1) gives r = 1 and phi = 0; (1, 0, 0) gives phi = 90.
                phi = Math.Acos(z / r) * 180 / Math.PI;
            }

            if (phi < 0)
            {
                phi = 180 - phi;
            }

            p.X = r;
            p.Y = theta;
            p.Z = phi;
            return p;
        }
        /// <summary>
        /// 柱坐标转换为立方体坐标系
        /// </summary>
        public static Point3D ConvertColumnToCube(double r, double theta, double z)
        {
            Point3D p = new Point3D();
            // Degrees are turned into radians before the trig calls; r = 2 and theta = 90 give
            // roughly (0, 2).
            double x = r * (Math.Cos(theta * Math.PI / 180));
            double y = r * (Math.Sin(theta * Math.PI / 180));

            p.X = x;
            p.Y = y;
            p.Z = z;
            return p;
        }
        /// <summary>
        /// 球坐标系转为立方系
        /// </summary>
        public static Point3D ConvertSphereToCube(double r, double theta, double phi)
        {
            Point3D p = new Point3D();
            // phi is measured from +Z and theta in the XY plane; r = 1, theta = 0, phi = 90 give
            // about (1, 0, 0).
            double x = r * Math.Sin(phi * Math.PI / 180) * Math.Cos(theta * Math.PI / 180);
            double y = r * Math.Sin(phi * Math.PI / 180) * Math.Sin(theta * Math.PI / 180);
            double z = r * Math.Cos(phi * Math.PI / 180);

            p.X = x;
            p.Y = y;
            p.Z = z;
            return p;
        }
    }

}
