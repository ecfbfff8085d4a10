/*
 * Base class and one implementation for mesh visuals that belong to a D3Shape. ExtendedVisual3D
 * adds a ParentVisual back reference, which D3Shape.AddChildren fills in. YLine2DVisual3D
 * registers the inherited GeometryChanged callback on both of its properties, and its Tessellate
 * builds the mesh from their current values.
 */
using System.Windows;
using System.Windows.Media.Media3D;

namespace TallaVio
{
    #region ExtendedVisual3D

    /// <summary>
    /// 扩展3D Visual基类
    /// </summary>
    public abstract class ExtendedVisual3D : DHModeling.Toolkit.MeshElement3D
    {
        /// <summary>
        /// A plain CLR property rather than a dependency property, so setting it does not trigger
        /// the geometry callback.
        /// </summary>
        public D3Shape ParentVisual
        {
            get;
            set;
        }
    }

    #endregion ExtendedVisual3D

    #region YLine2DVisual3D

    /// <summary>
    /// 创建Y字方向的2D线条3D物体
    /// </summary>
    class YLine2DVisual3D : ExtendedVisual3D
    {
        #region Property

        public static readonly DependencyProperty ThicknessProperty =
            DependencyProperty.Register("Thickness", typeof(double), typeof(YLine2DVisual3D), new UIPropertyMetadata(1.0, GeometryChanged));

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
                "Points", typeof(System.Collections.Generic.IList<System.Windows.Media.Media3D.Point3D>), typeof(YLine2DVisual3D), new UIPropertyMetadata(null, GeometryChanged));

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
                // Each segment becomes a flat quad offset by half the thickness along the X and Z
                // diagonal, with Y unchanged. Example: Thickness 2 gives the vector (1, 0, 1), so
                // a segment from (0,0,0) to (0,5,0) spans the corners (−1,0,−1) to (1,5,1).
                double depth = Thickness / 2.0;
                var vector = new Vector3D(depth, 0, depth);
                // Fewer than two points leave the loop without a pair, and the mesh comes out
                // empty.
                for (int i = 0; i < Points.Count - 1; i++)
                {
                    b.AddQuad(Points[i] - vector, Points[i + 1] - vector, Points[i + 1] + vector, Points[i] + vector);
                }
            }

            var geometry3D = b.ToMesh(false);
            // Frozen before it is returned, so the mesh cannot be changed afterwards.
            geometry3D.Freeze();
            return geometry3D;
        }

        #endregion Member
    }

    #endregion YLine2DVisual3D
}
