/*
 * Declares a three-axis enumeration and a value struct that carries one vector as X, Y, Z together
 * with R, Theta, Phi, tagged with an ObdeVio.CoordSystem value.
 */
using System.Windows;
using System.Windows.Media.Media3D;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using JalneTec.Wpf3D.Domain;


namespace JalneTec.Wpf3D.Core
{
    public enum AccordinateDirection
    {
        X = 0,
        Y,
        Z
    };

    public struct AnimationVector
    {
        public ObdeVio.CoordSystem CoordinateSystem;
        public double X;
        public double Y;
        public double Z;

        public double R;
        public double Theta;
        public double Phi;
    }

}
