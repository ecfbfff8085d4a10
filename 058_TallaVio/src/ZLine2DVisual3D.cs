using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Media3D;
using DHModeling.Toolkit;

namespace TallaVio
{
    /// <summary>
    /// A line visual.
    /// </summary>
    internal class ZLine2DVisual3D : ExtendedVisual3D
    {
        /// <summary>
        /// Identifies the <see cref="Thickness"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ThicknessProperty =
            DependencyProperty.Register(
                "Thickness",
                typeof(double),
                typeof(ZLine2DVisual3D),
                new UIPropertyMetadata(1.0, GeometryChanged));

        /// <summary>
        /// Identifies the <see cref="Points"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PointsProperty =
            DependencyProperty.Register(
                "Points",
                typeof(IList<Point3D>),
                typeof(ZLine2DVisual3D),
                new UIPropertyMetadata(null, GeometryChanged));

        /// <summary>
        /// Gets or sets the diameter of the line.
        /// </summary>
        public double Thickness
        {
            get
            {
                return (double)this.GetValue(ThicknessProperty);
            }
            set
            {
                this.SetValue(ThicknessProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the points.
        /// </summary>
        public IList<Point3D> Points
        {
            get
            {
                return (IList<Point3D>)this.GetValue(PointsProperty);
            }
            set
            {
                this.SetValue(PointsProperty, value);
            }
        }

        /// <summary>
        /// Tessellates the line.
        /// </summary>
        /// <returns>A mesh.</returns>
        protected override MeshGeometry3D Tessellate()
        {
            // With null or fewer than two points the mesh is empty.
            var builder = new MeshBuilder();
            if (this.Points != null)
            {
                var d = this.Thickness / 2;
                // Each segment is widened by half the thickness in both X and Y, so the ribbon
                // lies in the XY plane at the points' Z.
                var dv = new Vector3D(d, d, 0);
                for (int i = 0; i < Points.Count - 1; i++)
                {
                    // One quad per consecutive pair: n points give n-1 quads.
                    builder.AddQuad(this.Points[i] - dv, this.Points[i + 1] - dv, this.Points[i + 1] + dv, this.Points[i] + dv);
                }
            }

            var mesh = builder.ToMesh();
            // Freezing makes the mesh read-only so WPF can use it without change tracking.
            mesh.Freeze();
            return mesh;
        }
    }
}
