/*
 * Plain holder for mesh data: triangle indices, positions, normals and texture coordinates, as
 * settable properties with no change notification or checks between them.
 */
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Media3D;


namespace JalneTec.Wpf3D.Domain
{
    public class Geometry3DDomain
    {
        public Int32Collection TriangleIndices { get; set; }//对应mesh的三角形索引

        public IList<Position3D> Positions { get; set; }

        /// <summary>
        /// Mesh 对应的法线集合
        /// </summary>
        public Vector3DCollection Normals { get; set; }

        public PointCollection TextureCoordinates { get; set; }
    }
}
