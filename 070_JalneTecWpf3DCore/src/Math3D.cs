/*
 * Static factory that returns a new instance of each geometric helper: extrusion, mirroring,
 * translation, rotation, rectangular and ring arrays, self rotation and vector rotation. Each call
 * creates a fresh object, so state set on one helper, such as the matrix a MirrorMath keeps after
 * SetTranfrom, is not shared with other callers. MirrorMath's constructor is internal, so code
 * outside this assembly obtains one through CreateMirrorMath.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using JalneTec.Wpf3D.Domain;

namespace JalneTec.Wpf3D.Core
{
    public class Math3D
    {
        public static ExtrudeMath CreateExtrudeMath()
        {
            ExtrudeMath extrude = new ExtrudeMath();
            return extrude;
        }

        public static MirrorMath CreateMirrorMath()
        {
            MirrorMath mirrorMath = new MirrorMath();

            return mirrorMath;
        }

        public static TranslationMath CreateTranslationMath()
        {
            TranslationMath translationMath = new TranslationMath();
            return translationMath;
        }

        public static RotateMath CreateRotateMath()
        {
            RotateMath rotateMath = new RotateMath();
            return rotateMath;
        }

        public static RectangleArrayMath CreateRectangleArrayMath()
        {
            RectangleArrayMath rectangleArrayMath = new RectangleArrayMath();
            return rectangleArrayMath;
        }

        public static RingArrayMath CreateRingArrayMath()
        {
            RingArrayMath ringArrayMath = new RingArrayMath();
            return ringArrayMath;
        }

        public static RotateSelfMath CreateRotateSelfMath()
        {
            RotateSelfMath rotateSelfMath = new RotateSelfMath();
            return rotateSelfMath;
        }

        public static RotateVector3DMath CreateRotateVector3DMath()
        {
            RotateVector3DMath rotateVector3DMath = new RotateVector3DMath();
            return rotateVector3DMath;
        }
    }
}
