/*
 * Builds WPF mesh data from point grids: one method computes a unit normal per triangle, and the
 * others emit triangle index lists for a rows-by-columns vertex grid stored row after row. The
 * index builders differ in two ways: whether the last column is stitched back to the first to
 * close a band, and whether the first row is replaced by a single apex vertex that fans out to the
 * next ring. Every method takes a starting offset so its indices can point into a larger shared
 * vertex buffer, and all are static with no state.
 */
using System;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace JalneTec.Wpf3D.Domain
{
    public class GeometryHelper
    {
        /// <summary>
        /// 获得三角形的法线
        /// </summary>
        public static Vector3DCollection CreateMeshNormals(Point3DCollection ps, int index0, Int32Collection tris)
        {
            // Yields one normal per triangle, not per vertex, so the result has tris.Count / 3
            // entries and tris is read in groups of three.
            Vector3DCollection normals = new Vector3DCollection();
            for (int i = 0; i < tris.Count; i += 3)
            {
                // Subtracting index0 maps the absolute indices in tris back into ps, which holds
                // only this mesh's points; p0=(0,0,0), p1=(1,0,0), p2=(0,1,0) give d1=(-1,0,0),
                // d2=(1,-1,0) and normal (0,0,1), so counterclockwise order seen from +Z yields a
                // +Z normal.
                Vector3D d1 = Point3D.Subtract(ps[tris[i] - index0], ps[tris[i + 1] - index0]);
                Vector3D d2 = Point3D.Subtract(ps[tris[i + 1] - index0], ps[tris[i + 2] - index0]);
                Vector3D n = Vector3D.CrossProduct(d1, d2);
                n.Normalize();
                normals.Add(n);
            }
            return normals;
        }

        /// <summary>
        /// 获得构成网格的三角形索引
        /// </summary>
        public static Int32Collection CreateMeshTriangleIndices(int index0, int rows, int columns)
        {
            int r;
            int c;
            int i;
            Int32Collection indices = new Int32Collection();
            // Each cell with top-left vertex i becomes triangles (i, i+1+columns, i+1) and
            // (i+1+columns, i, i+columns); rows=2, columns=3, index0=0 give
            // (0,4,1),(4,0,3),(1,5,2),(5,1,4), 6*(rows-1)*(columns-1) indices in all, and none
            // when rows or columns is below two.
            for (r = 0; r < rows - 1; r++)
            {
                for (c = 0; c < columns - 1 ; c++)
                {
                    i = r * columns + c ;
                    indices.Add(index0 + i);
                    indices.Add(index0 + i + 1 + columns);
                    indices.Add(index0 + i + 1);
                    indices.Add(index0 + i + 1 + columns);
                    indices.Add(index0 + i);
                    indices.Add(index0 + i + columns);
                }
            }
            return indices;
        }

        public static Int32Collection CreateLRLinkedMeshTriangleIndices(int index0, int rows, int columns)
        {
            int r;
            int c;
            int i;
            Int32Collection indices = new Int32Collection();
            for (r = 0; r < rows - 1; r++)
            {
                for (c = 0; c < columns - 1; c++)
                {
                    i = r * columns + c;
                    indices.Add(index0 + i);
                    indices.Add(index0 + i + 1 + columns);
                    indices.Add(index0 + i + 1);
                    indices.Add(index0 + i + 1 + columns);
                    indices.Add(index0 + i);
                    indices.Add(index0 + i + columns);
                }
            }
            // Joins the last column to the first in each row band: for columns=4, r=0 adds (3,4,0)
            // and (4,3,7), where 3 and 7 end rows 0 and 1 and 0 and 4 start them.
            for (r = 0; r < rows - 1; r++)
            {
                indices.Add(index0 + (r + 1) * columns - 1);
                indices.Add(index0 + (r + 1) * columns);
                indices.Add(index0 + (r) * columns);
                indices.Add(index0 + (r + 1) * columns );
                indices.Add(index0 + (r + 1) * columns-1);
                indices.Add(index0 + (r + 2) * columns-1);
            }
            return indices;
        }
        /// <summary>
        /// LR-左右链接，第一个节点与最后一列链接。
        /// 其余其点： 百叶窗有序，
        /// </summary>
        public static Int32Collection CreateLRLinkedAndOneVertexMeshTriangleIndices(int i0, int rows, int columns)
        {
            int r;
            int c;
            int i;
            Int32Collection indices = new Int32Collection();

            //单节点
            for (int k = 1; k < columns; k++)
            {
                // Vertex i0 is the apex and the next columns vertices form the first ring; for
                // columns=4 the loop emits (0,1,2),(0,2,3),(0,3,4) and the triangle after it adds
                // (0,4,1) to close the fan.
                indices.Add(i0);
                indices.Add(i0 + k);
                indices.Add(i0 + k+1);
            }
            indices.Add(i0);
            indices.Add(i0 + (columns));
            indices.Add(i0 + 1);

            // Ring vertices start one past the apex, so rows counts the apex as a row and only
            // rows-2 ring-to-ring bands follow, built and stitched as in the plain grid.
            int index0 = i0 + 1;
            //其余节点：
            for (r = 0; r < rows - 2; r++)
            {
                for (c = 0; c < columns - 1; c++)
                {
                    i = r * columns + c;
                    indices.Add(index0 + i);
                    indices.Add(index0 + i + 1 + columns);
                    indices.Add(index0 + i + 1);
                    indices.Add(index0 + i + 1 + columns);
                    indices.Add(index0 + i);
                    indices.Add(index0 + i + columns);
                }
            }
            //左右两列链接
            for (r = 0; r < rows - 2; r++)
            {
                indices.Add(index0 + (r + 1) * columns - 1);
                indices.Add(index0 + (r + 1) * columns);
                indices.Add(index0 + (r) * columns);
                indices.Add(index0 + (r + 1) * columns);
                indices.Add(index0 + (r + 1) * columns - 1);
                indices.Add(index0 + (r + 2) * columns - 1);
            }
            return indices;
        }

        /// <summary>
        /// Same apex fan and bands as the linked variant, but without the closing fan triangle or
        /// last-to-first stitching, so with columns=4 the fan covers only (0,1,2),(0,2,3),(0,3,4).
        /// </summary>
        public static Int32Collection CreateOneVertexMeshTriangleIndices(int i0, int rows, int columns)
        {
            int r;
            int c;
            int i;
            Int32Collection indices = new Int32Collection();

            //单节点
            for (int k = 1; k < columns; k++)
            {
                indices.Add(i0);
                indices.Add(i0 + k);
                indices.Add(i0 + k + 1);
            }

            int index0 = i0 + 1;
            //其余节点：
            for (r = 0; r < rows - 2; r++)
            {
                for (c = 0; c < columns - 1; c++)
                {
                    i = r * columns + c;
                    indices.Add(index0 + i);
                    indices.Add(index0 + i + 1 + columns);
                    indices.Add(index0 + i + 1);
                    indices.Add(index0 + i + 1 + columns);
                    indices.Add(index0 + i);
                    indices.Add(index0 + i + columns);
                }
            }
            return indices; 
        }
    }

     
}
