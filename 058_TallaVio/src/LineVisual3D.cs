/*
 * Renders a polyline as a chain of pipes. Both properties register the inherited GeometryChanged
 * callback, and Tessellate adds one pipe for each consecutive pair of points.
 */
using System.Windows;
using System.Windows.Media.Media3D;

namespace TallaVio
{
    #region LineVisual3D

    /// <summary>
    /// Uses the same property pattern as YLine2DVisual3D but draws round pipes instead of flat
    /// quads.
    /// </summary>
    class LineVisual3D : ExtendedVisual3D
    {
        #region Property

        /// <summary>
        /// The default is 1.0, and the same value is used for every segment.
        /// </summary>
        public static readonly DependencyProperty ThicknessProperty =
            DependencyProperty.Register("Thickness", typeof(double), typeof(LineVisual3D), new UIPropertyMetadata(1.0, GeometryChanged));

        public double Thickness
        {
            get { return (double)GetValue(ThicknessProperty); }
            set { SetValue(ThicknessProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="Points"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PointsProperty =
            DependencyProperty.Register(
                "Points", typeof(System.Collections.Generic.IList<System.Windows.Media.Media3D.Point3D>), typeof(LineVisual3D), new UIPropertyMetadata(null, GeometryChanged));

        /// <summary>
        /// Gets or sets the points of the line.
        /// </summary>
        /// <value>
        /// The points.
        /// </value>
        public System.Collections.Generic.IList<System.Windows.Media.Media3D.Point3D> Points
        {
            get { return (System.Collections.Generic.IList<System.Windows.Media.Media3D.Point3D>)GetValue(PointsProperty); }
            set { SetValue(PointsProperty, value); }
        }

        #endregion Property

        #region Member

        /// <summary>
        /// Renders the line model.
        /// </summary>
        /// <returns>A mesh geometry.</returns>
        protected override MeshGeometry3D Tessellate()
        {
            var b = new DHModeling.Toolkit.MeshBuilder();
            if (Points != null)
            {
                // With n points this adds n − 1 pipes. Fewer than two points leave the mesh empty.
                for (int i = 0; i < Points.Count - 1; i++)
                {
                    b.AddPipe(Points[i], Points[i + 1], 0.0, Thickness, 4);
                }
            }

            var geometry3D = b.ToMesh(false);
            // Frozen so that the returned mesh is read-only.
            geometry3D.Freeze();
            return geometry3D;
        }

        #endregion Member
    }

    #endregion LineVisual3D
}
