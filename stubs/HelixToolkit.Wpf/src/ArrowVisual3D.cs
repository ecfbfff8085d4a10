// Stands in for HelixToolkit.Wpf.ArrowVisual3D: an arrow from Point1 to Point2, rebuilt on each property change.
using System.Windows.Media.Media3D;

namespace HelixToolkit.Wpf
{
    public class ArrowVisual3D : ModelVisual3D
    {
        private readonly GeometryModel3D model = new GeometryModel3D();
        private Material material;
        private Point3D point1;
        private Point3D point2 = new Point3D(0, 0, 10);
        private double diameter = 1;
        private double headLength = 3;
        private int thetaDiv = 36;

        public ArrowVisual3D()
        {
            Content = model;
            Rebuild();
        }

        public Material Material { get { return material; } set { material = value; model.Material = value; model.BackMaterial = value; } }

        public Point3D Point1 { get { return point1; } set { point1 = value; Rebuild(); } }

        public Point3D Point2 { get { return point2; } set { point2 = value; Rebuild(); } }

        public double Diameter { get { return diameter; } set { diameter = value; Rebuild(); } }

        /// <summary>
        /// 箭头长度，以直径为单位
        /// </summary>
        public double HeadLength { get { return headLength; } set { headLength = value; Rebuild(); } }

        public int ThetaDiv { get { return thetaDiv; } set { thetaDiv = value; Rebuild(); } }

        private void Rebuild()
        {
            MeshBuilder builder = new MeshBuilder(true, false);
            builder.AddArrow(point1, point2, diameter, headLength, thetaDiv);
            model.Geometry = builder.ToMesh(false);
        }
    }
}
