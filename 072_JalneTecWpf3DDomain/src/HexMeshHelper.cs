/*
 * Builds triangle meshes for a WPF 3D solid by appending interpolated points to a
 * Point3DCollection and triangle index triples to an Int32Collection. Each public method expects
 * pc to already hold a base layout: two Rows×Columns grids, one grid preceded by Rows single
 * points, or one grid preceded by two apex points. It then fills strips between those points with
 * Radials points per strip, counting both ends, so Radials - 2 of them are new. Private methods
 * append their points in a fixed order and compute triangle indices from where earlier calls left
 * off. Callers must therefore keep that order: left wall before right, and walls before the top
 * and bottom strips that reuse their points. Rows, Columns and Radials are read on every call and
 * must stay the same across the calls that build one mesh.
 */
using System.Windows.Media.Media3D;

namespace JalneTec.Wpf3D.Domain
{
    /// <summary>
    /// Holds only the three sizes; all geometry lives in the collections passed to each call.
    /// </summary>
    public class HexMeshHelper
    {
        /// <summary>
        /// Number of rows in each base grid; row r occupies indices r * Columns to r * Columns +
        /// Columns - 1 within its grid.
        /// </summary>
        public int Rows { get; set; }
        /// <summary>
        /// Points per grid row. The Right methods build on column 0 and the Left methods on column
        /// Columns - 1.
        /// </summary>
        public int Columns { get; set; }
        /// <summary>
        /// Points along each generated strip, counting both ends, so every strip gets Radials - 2
        /// new points. With 2 the triangles join existing points directly. Below 2 the point loops
        /// run zero times and the Left and Right methods add no triangles.
        /// </summary>
        public int Radials { get; set; }

        /// <summary>
        /// Expects pc to hold exactly two Rows×Columns grids, at index 0 and Rows * Columns, on
        /// entry. Left must run before Right, and both before the top and bottom pair, because each
        /// later step finds earlier inner points by counting how many were appended before it.
        /// </summary>
        public void CreateFacesExceptFrontAndBack(Point3DCollection pc, Vector3DCollection vc, System.Windows.Media.Int32Collection tc)
        {
            CreateLeft(pc, vc, tc);
            CreateRight(pc, vc, tc);

            // Radials == 2 leaves no inner points, so the top and bottom strips join the two grids
            // directly. This check comes first, so Columns == 2 with Radials == 2 also takes this
            // branch.
            if (Radials == 2)
            {
                CreateRadialsTop(pc, vc, tc);
                CreateRadialsBottom(pc, vc, tc);
            }
            else if (Columns == 2)
            {
                // With two columns, rows 0 and Rows - 1 have no columns between the walls, so
                // these strips reuse the walls' inner points and add none.
                CreateColumnsTop(pc, vc, tc);
                CreateColumnsBottom(pc, vc, tc);
            }
            else
            {
                // CreateTop appends (Columns - 2) * (Radials - 2) points for row 0 before
                // CreateBottom appends as many for the last row, and CreateBottom's start index
                // assumes this. Example: Rows 2, Columns 4, Radials 4 gives grids at 0-7 and 8-15,
                // left wall 16-19, right wall 20-23, top 24-27 and bottom 28-31.
                CreateTop(pc, vc, tc);
                CreateBottom(pc, vc, tc);
            }
        }

        /// <summary>
        /// Создает грани для левой и правой сторон фигуры
        /// </summary>
        public void CreateFacesLeftAndRight(Point3DCollection pc, Vector3DCollection vc, System.Windows.Media.Int32Collection tc)
        {
            // Appends Rows * (Radials - 2) points per wall, left first. pc must hold exactly the
            // two grids on entry, so that the left block starts at 2 * Rows * Columns.
            CreateLeft(pc, vc, tc);
            CreateRight(pc, vc, tc);
        }

        /// <summary>
        /// Expects pc to hold Rows single points at 0 to Rows - 1, followed by one Rows×Columns
        /// grid at index Rows. Single point i is joined to the last and first columns of grid row
        /// i. Call this before CreateFacesTopBottomWithOneInner, whose indices assume both walls'
        /// points already sit after the grid.
        /// </summary>
        public void CreateFacesLeftRightWithOneInner(Point3DCollection pc, Vector3DCollection vc, System.Windows.Media.Int32Collection tc)
        {
            CreateLeftWithOneInner(pc, vc, tc);
            CreateRightWithOneInner(pc, vc, tc);
        }

        /// <summary>
        /// Needs the walls from CreateFacesLeftRightWithOneInner already in pc. The top strip fans
        /// out from point 0 and the bottom from point Rows - 1, each appending (Radials - 2) *
        /// (Columns - 2) points, top first.
        /// </summary>
        public void CreateFacesTopBottomWithOneInner(Point3DCollection pc, Vector3DCollection vc, System.Windows.Media.Int32Collection tc)
        {
            CreateTopWithOneInner(pc, vc, tc);
            CreateBottomWithOneInner(pc, vc, tc);
        }

        /// <summary>
        /// Expects pc to hold exactly two Rows×Columns grids. It fills row 0 and row Rows - 1 as
        /// closed bands of Columns points, with the last column joined back to column 0.
        /// </summary>
        public void CreateFacesOnlyTopAndBottom(Point3DCollection pc, Vector3DCollection vc, System.Windows.Media.Int32Collection tc)
        {
            CreateOnlyTop(pc, vc, tc);
            CreateOnlyBottom(pc, vc, tc);
        }

        /// <summary>
        /// Expects two apex points at 0 and 1 and one Rows×Columns grid from index 2. Each apex
        /// becomes the tip of a closed fan out to row 0 or row Rows - 1, with Columns * (Radials -
        /// 2) new points per fan, top first.
        /// </summary>
        public void CreateFacesOnlyTopBottomByOneVertex(Point3DCollection pc, Vector3DCollection vc, System.Windows.Media.Int32Collection tc)
        {
            CreateOnlyTopByOneVertex(pc, vc, tc);
            CreateOnlyBottomByOneVertex(pc, vc, tc);
        }

        /// <summary>
        /// Создает грани для левой стороны фигуры
        /// </summary>
        private void CreateLeft(Point3DCollection pc, Vector3DCollection vc, System.Windows.Media.Int32Collection tc)
        {
            // Joins the last column of the grid at 0 to the same column of the grid at Rows *
            // Columns, row by row. With Rows 2 and Columns 4 that pairs 3 with 11 and 7 with 15.
            int topIndex = 0, bottomIndex = Rows * Columns;
            for (int i = 1; i < Rows + 1; i++)
            {
                // With i from 1 to Rows, i * Columns - 1 is the last column of row i - 1; for
                // Columns 4 that gives 3, 7, 11 and so on.
                int moveIndex = i * Columns - 1;

                Vector3D topBottom = pc[topIndex + moveIndex] - pc[bottomIndex + moveIndex];
                // One step of 1 / (Radials - 1) along the wall. New points are top - step * j for
                // j = 1..Radials - 2, so neither grid point is repeated. Example: Radials 4 puts
                // points one third and two thirds of the way toward the second grid.
                Vector3D parts = topBottom / (Radials - 1);

                // Each row's points go in as one run of Radials - 2, so row r's first inner point
                // sits at 2 * Rows * Columns + r * (Radials - 2). The triangle loops below rely on
                // this.
                for (int j = 1; j < Radials - 1; j++)
                {
                    Point3D newPoint = pc[topIndex + moveIndex] - parts * j;
                    pc.Add(newPoint);
                }
            }
            // Radials below 2 matches neither branch, so no triangles are added.
            if (Radials > 2)
            {
                // Assumes pc held exactly the two grids before this call, so the first appended
                // point landed here.
                int startLocalLeftInnerIndex = 2 * Rows * Columns;

                // Strip along the first grid. Each quad joins rows i and i + 1 of the last column
                // to the first inner point of each of those rows, as two triangles sharing the
                // diagonal from topIndexLocal to the next row's inner point.
                for (int i = 0; i < Rows - 1; i++)
                {
                    int topIndexLocal = (i + 1) * Columns - 1;
                    int newTopIndexLocal = startLocalLeftInnerIndex + i * (Radials - 2);
                    tc.Add(topIndexLocal);
                    tc.Add(topIndexLocal + Columns);
                    tc.Add(newTopIndexLocal + Radials - 2);

                    tc.Add(topIndexLocal);
                    tc.Add(newTopIndexLocal + Radials - 2);
                    tc.Add(newTopIndexLocal);
                }

                // Interior quads between neighbouring inner points of rows i and i + 1. With
                // Radials 3 each row has one inner point and this loop does nothing.
                for (int i = 0; i < Rows - 1; i++)
                {
                    for (int j = 0; j < Radials - 3; j++)
                    {
                        int newTopIndexLocal = startLocalLeftInnerIndex + i * (Radials - 2) + j;

                        tc.Add(newTopIndexLocal);
                        tc.Add(newTopIndexLocal + Radials - 2);
                        tc.Add(newTopIndexLocal + Radials - 1);

                        tc.Add(newTopIndexLocal);
                        tc.Add(newTopIndexLocal + Radials - 1);
                        tc.Add(newTopIndexLocal + 1);
                    }
                }

                // Strip along the second grid. newTopIndexLocal is row i's last inner point and
                // bottomIndexLocal is row i's last column in that grid.
                for (int i = 0; i < Rows - 1; i++)
                {
                    int bottomIndexLocal = bottomIndex + (i + 1) * Columns - 1;
                    int newTopIndexLocal = startLocalLeftInnerIndex + (i + 1) * (Radials - 2) - 1;

                    tc.Add(newTopIndexLocal);
                    tc.Add(newTopIndexLocal + Radials - 2);
                    tc.Add(bottomIndexLocal + Columns);

                    tc.Add(newTopIndexLocal);
                    tc.Add(bottomIndexLocal + Columns);
                    tc.Add(bottomIndexLocal);
                }
            }
            else if (Radials == 2)
            {
                // No inner points: each quad joins rows i and i + 1 of the last column in both
                // grids directly.
                for (int i = 0; i < Rows - 1; i++)
                {
                    tc.Add(topIndex + (i + 1) * Columns - 1);
                    tc.Add(topIndex + (i + 2) * Columns - 1);
                    tc.Add(bottomIndex + (i + 2) * Columns - 1);
                    
                    tc.Add(topIndex + (i + 1) * Columns - 1);
                    tc.Add(bottomIndex + (i + 2) * Columns - 1);
                    tc.Add(bottomIndex + (i + 1) * Columns - 1);
                }
            }
        }

        /// <summary>
        /// Создает грани для правой стороны фигуры
        /// </summary>
        private void CreateRight(Point3DCollection pc, Vector3DCollection vc, System.Windows.Media.Int32Collection tc)
        {
            // Same wall on column 0 of both grids. It reads only grid points, but its triangle
            // indices assume CreateLeft's Rows * (Radials - 2) points were appended first.
            int topIndex = 0;
            int bottomIndex = Rows * Columns;

            for (int i = 0; i < Rows; i++)
            {
                // i * Columns is column 0 of row i.
                int moveIndex = i * Columns;

                Vector3D topBottom = pc[topIndex + moveIndex] - pc[bottomIndex + moveIndex];
                Vector3D parts = topBottom / (Radials - 1);

                for (int j = 1; j < Radials - 1; j++)
                {
                    Point3D newPoint = pc[topIndex + moveIndex] - parts * j;
                    pc.Add(newPoint);
                }
            }
            if (Radials > 2)
            {
                // Start of this wall's block, right after CreateLeft's. Example: Rows 2, Columns
                // 4, Radials 4 gives 16 + 4 = 20.
                int startLocalRightInnerIndex = 2 * Rows * Columns + Rows * (Radials - 2);

                // Same three strips as CreateLeft, but each triangle lists its corners in the
                // reverse order of CreateLeft's pattern.
                for (int i = 0; i < Rows - 1; i++)
                {
                    int topIndexLocal = i * Columns;
                    int newTopIndexLocal = startLocalRightInnerIndex + i * (Radials - 2);
                    tc.Add(newTopIndexLocal);
                    tc.Add(newTopIndexLocal + Radials - 2);
                    tc.Add(topIndexLocal + Columns);

                    tc.Add(newTopIndexLocal);
                    tc.Add(topIndexLocal + Columns);
                    tc.Add(topIndexLocal);
                }

                // Interior quads between rows i and i + 1; none when Radials is 3.
                for (int i = 0; i < Rows - 1; i++)
                {
                    for (int j = 0; j < Radials - 3; j++)
                    {
                        int newTopIndexLocal = startLocalRightInnerIndex + i * (Radials - 2) + j;
                        tc.Add(newTopIndexLocal);
                        tc.Add(newTopIndexLocal + Radials - 1);
                        tc.Add(newTopIndexLocal + Radials - 2);

                        tc.Add(newTopIndexLocal);
                        tc.Add(newTopIndexLocal + 1);
                        tc.Add(newTopIndexLocal + Radials - 1);

                    }
                }

                // Strip along the second grid. newTopIndexLocal is row i's last inner point, so
                // adding Radials - 2 reaches row i + 1's last one.
                for (int i = 0; i < Rows - 1; i++)
                {
                    int bottomIndexLocal = bottomIndex + i * Columns;
                    int newTopIndexLocal = startLocalRightInnerIndex + (i + 1) * (Radials - 2) - 1;
                    tc.Add(bottomIndexLocal);
                    tc.Add(bottomIndexLocal + Columns);
                    tc.Add(newTopIndexLocal + Radials - 2);

                    tc.Add(bottomIndexLocal);
                    tc.Add(newTopIndexLocal + Radials - 2);
                    tc.Add(newTopIndexLocal);
                }
            }
            else if (Radials == 2)
            {
                // No inner points: quads join column 0 of rows i and i + 1 across both grids.
                for (int i = 0; i < Rows - 1; i++)
                {
                    tc.Add(bottomIndex + i * Columns);
                    tc.Add(bottomIndex + (i + 1) * Columns);
                    tc.Add(topIndex + (i + 1) * Columns);

                    tc.Add(bottomIndex + i * Columns);
                    tc.Add(topIndex + (i + 1) * Columns);
                    tc.Add(topIndex + i * Columns);
                }
            }
        }

        private void CreateLeftWithOneInner(Point3DCollection pc, Vector3DCollection vc, System.Windows.Media.Int32Collection tc)
        {
            // Indices 0..Rows - 1 hold one point per row and the grid starts at Rows. So
            // bottomIndex marks the grid, not a second grid.
            int topIndex = 0;
            int bottomIndex = Rows;
            for (int i = 0; i < Rows; i++)
            {
                // Last column of grid row i, relative to the grid start.
                int moveIndex = (i + 1) * Columns - 1;
                // The wall runs from single point i to the end of grid row i, and new points step
                // from the single point toward the grid.
                Vector3D topBottom = pc[topIndex + i] - pc[bottomIndex + moveIndex];
                Vector3D parts = topBottom / (Radials - 1);

                for (int j = 1; j < Radials - 1; j++)
                {
                    Point3D newPoint = pc[topIndex + i] - parts * j;
                    pc.Add(newPoint);
                }
            }

            if (Radials > 2)
            {
                // First index after the single points and the grid, so pc must hold exactly Rows +
                // Rows * Columns points on entry. Example: Rows 3, Columns 4 gives 15.
                int startLocalLeftInnerIndex = Rows + Rows * Columns;

                // Strip along the single points: joins points i and i + 1 to the first inner
                // points of rows i and i + 1.
                for (int i = 0; i < Rows - 1; i++)
                {
                    int topIndexLocal = i;
                    int newTopIndexLocal = startLocalLeftInnerIndex + i * (Radials - 2);
                    tc.Add(topIndexLocal);
                    tc.Add(newTopIndexLocal);
                    tc.Add(newTopIndexLocal + Radials - 2);

                    tc.Add(topIndexLocal);
                    tc.Add(newTopIndexLocal + Radials - 2);
                    tc.Add(topIndexLocal + 1);
                }

                // Interior quads between the inner points of neighbouring rows, in CreateLeft's
                // vertex order.
                for (int i = 0; i < Rows - 1; i++)
                {
                    for (int j = 0; j < Radials - 3; j++)
                    {
                        int newTopIndexLocal = startLocalLeftInnerIndex + i * (Radials - 2) + j;

                        tc.Add(newTopIndexLocal);
                        tc.Add(newTopIndexLocal + Radials - 2);
                        tc.Add(newTopIndexLocal + Radials - 1);

                        tc.Add(newTopIndexLocal);
                        tc.Add(newTopIndexLocal + Radials - 1);
                        tc.Add(newTopIndexLocal + 1);
                    }
                }

                // Strip along the grid: joins each row's last inner point to the last column of
                // grid rows i and i + 1.
                for (int i = 0; i < Rows - 1; i++)
                {
                    int bottomIndexLocal = bottomIndex + (i + 1) * Columns - 1;
                    int newTopIndexLocal = startLocalLeftInnerIndex + (i + 1) * (Radials - 2) - 1;

                    tc.Add(newTopIndexLocal);
                    tc.Add(newTopIndexLocal + Radials - 2);
                    tc.Add(bottomIndexLocal + Columns);

                    tc.Add(newTopIndexLocal);
                    tc.Add(bottomIndexLocal + Columns);
                    tc.Add(bottomIndexLocal);
                }
            }
            else if (Radials == 2)
            {
                // No inner points: each quad joins single points i and i + 1 to the last column of
                // grid rows i and i + 1.
                for (int i = 0; i < Rows - 1; i++)
                {
                    tc.Add(topIndex + i);
                    tc.Add(bottomIndex + (i + 1) * Columns - 1);
                    tc.Add(bottomIndex + (i + 2) * Columns - 1);

                    tc.Add(topIndex + i);
                    tc.Add(bottomIndex + (i + 2) * Columns - 1);
                    tc.Add(topIndex + i + 1);
                }
            }
        }

        private void CreateRightWithOneInner(Point3DCollection pc, Vector3DCollection vc, System.Windows.Media.Int32Collection tc)
        {
            int topIndex = 0, bottomIndex = Rows;
            // Start of CreateLeftWithOneInner's points. This wall's block follows them, so the
            // left wall must be built first.
            int startLeftInnerIndex = Rows + Rows * Columns;

            for (int i = 0; i < Rows; i++)
            {
                int moveIndex = i * Columns;

                // From single point i to column 0 of grid row i.
                Vector3D topBottom = pc[topIndex + i] - pc[bottomIndex + moveIndex];
                Vector3D parts = topBottom / (Radials - 1);

                for (int j = 1; j < Radials - 1; j++)
                {
                    Point3D newPoint = pc[topIndex + i] - parts * j;
                    pc.Add(newPoint);
                }
            }

            if (Radials > 2)
            {
                // Example: Rows 3, Columns 4, Radials 4 gives 15 + 6 = 21.
                int startLocalRightInnerIndex = startLeftInnerIndex + Rows * (Radials - 2);

                // Walks rows from last to first. topIndexLocal goes from Rows - 1 down to 1, and
                // each quad reaches the previous row through - 1 and - (Radials - 2).
                for (int i = 0; i < Rows - 1; i++)
                {
                    int topIndexLocal = Rows - i - 1;
                    int newTopIndexLocal = startLocalRightInnerIndex + (Rows - i - 1) * (Radials - 2);

                    tc.Add(topIndexLocal);
                    tc.Add(newTopIndexLocal);
                    tc.Add(newTopIndexLocal - (Radials - 2));

                    tc.Add(topIndexLocal);
                    tc.Add(newTopIndexLocal - (Radials - 2));
                    tc.Add(topIndexLocal - 1);

                }

                // Interior quads walk rows forward, in CreateRight's interior vertex order.
                for (int i = 0; i < Rows - 1; i++)
                {
                    for (int j = 0; j < Radials - 3; j++)
                    {
                        int newTopIndexLocal = startLocalRightInnerIndex + i * (Radials - 2) + j;

                        tc.Add(newTopIndexLocal);
                        tc.Add(newTopIndexLocal + Radials - 1);
                        tc.Add(newTopIndexLocal + Radials - 2);

                        tc.Add(newTopIndexLocal);
                        tc.Add(newTopIndexLocal + 1);
                        tc.Add(newTopIndexLocal + Radials - 1);
                    }
                }

                // Also walks rows from last to first. newTopIndexLocal is the last inner point of
                // row Rows - i - 1, and bottomIndexLocal is column 0 of that grid row.
                for (int i = 0; i < Rows - 1; i++)
                {
                    int bottomIndexLocal = bottomIndex + (Rows - i - 1) * Columns;
                    int newTopIndexLocal = startLocalRightInnerIndex + (Rows - i) * (Radials - 2) - 1;
                    tc.Add(newTopIndexLocal);
                    tc.Add(bottomIndexLocal);
                    tc.Add(bottomIndexLocal - Columns);

                    tc.Add(newTopIndexLocal);
                    tc.Add(bottomIndexLocal - Columns);
                    tc.Add(newTopIndexLocal - (Radials - 2));
                }
            }
            else if (Radials == 2)
            {
                // No inner points: quads join single points k and k - 1 to column 0 of grid rows k
                // and k - 1, for k from Rows - 1 down to 1.
                for (int i = 0; i < Rows - 1; i++)
                {
                    int topIndexLocal = Rows - i - 1;
                    int bottomIndexLocal = bottomIndex + (Rows - i - 1) * Columns;

                    tc.Add(topIndexLocal);
                    tc.Add(bottomIndexLocal);
                    tc.Add(bottomIndexLocal - Columns);

                    tc.Add(topIndexLocal);
                    tc.Add(bottomIndexLocal - Columns);
                    tc.Add(topIndexLocal - 1);
                }
            }
        }

        private void CreateTopWithOneInner(Point3DCollection pc, Vector3DCollection vc, System.Windows.Media.Int32Collection tc)
        {
            // The names count blocks in the order the one-inner methods fill pc. Point 0 comes
            // first, then the grid at Rows, then CreateLeftWithOneInner's block at
            // bottomRightIndex and CreateRightWithOneInner's at topRightInnerIndex; this method's
            // points go at topLeftInnerIndex. Example: Rows 3, Columns 4, Radials 4 gives 3, 15,
            // 21 and 27.
            int topRightIndex = 0, topLeftIndex = topRightIndex + Rows;
            int bottomRightIndex = topLeftIndex + Rows * Columns;
            int topRightInnerIndex = bottomRightIndex + (Radials - 2) * Rows;
            int topLeftInnerIndex = bottomRightIndex + 2 * (Radials - 2) * Rows;

            // Fills the fan from point 0 to grid row 0 with one ring per i. Ring i - 1 holds
            // Columns - 2 points aimed at columns 1..Columns - 2, stored at topLeftInnerIndex + (i
            // - 1) * (Columns - 2) + j - 1. Columns 0 and Columns - 1 are skipped because the wall
            // methods already made points along those lines with the same formula.
            for (int i = 1; i < Radials - 1; i++)
            {
                for (int j = 1; j < Columns - 1; j++)
                {
                    // Ring i sits at i / (Radials - 1) of the way from point 0 to the grid point.
                    // With Radials 4 the rings sit at one third and two thirds.
                    Vector3D rightLeftInner = (pc[topLeftIndex + j] - pc[topRightIndex]);
                    Vector3D parts = rightLeftInner / (Radials - 1);
                    Point3D newPoint = pc[topRightIndex] + parts * i;
                    pc.Add(newPoint);
                }

            }

            if (Radials > 2)
            {
                // Innermost ring. Every triangle shares point 0, running from the right wall's
                // first inner point, across this method's first ring, to the left wall's first
                // inner point at bottomRightIndex.
                tc.Add(topRightIndex);
                tc.Add(topRightInnerIndex);
                tc.Add(topLeftInnerIndex);
                for (int i = 0; i < Columns - 3; i++)
                {
                    tc.Add(topRightIndex);
                    tc.Add(topLeftInnerIndex + i);
                    tc.Add(topLeftInnerIndex + i + 1);
                }
                tc.Add(topRightIndex);
                tc.Add(topLeftInnerIndex + (Columns - 3));
                tc.Add(bottomRightIndex);

                // Each pass joins ring i to ring i + 1. The right wall's inner points i and i + 1
                // close one end, the j loop fills the middle, and the left wall's inner points i
                // and i + 1 close the other end.
                for (int i = 0; i < Radials - 3; i++)
                {
                    tc.Add(topRightInnerIndex + i);
                    tc.Add(topRightInnerIndex + i + 1);
                    tc.Add(topLeftInnerIndex + (i + 1) * (Columns - 2));

                    tc.Add(topRightInnerIndex + i);
                    tc.Add(topLeftInnerIndex + (i + 1) * (Columns - 2));
                    tc.Add(topLeftInnerIndex + i * (Columns - 2));

                    for (int j = 0; j < Columns - 3; j++)
                    {
                        tc.Add(topLeftInnerIndex + i * (Columns - 2) + j);
                        tc.Add(topLeftInnerIndex + (i + 1) * (Columns - 2) + j);
                        tc.Add(topLeftInnerIndex + (i + 1) * (Columns - 2) + j + 1);

                        tc.Add(topLeftInnerIndex + i * (Columns - 2) + j);
                        tc.Add(topLeftInnerIndex + (i + 1) * (Columns - 2) + j + 1);
                        tc.Add(topLeftInnerIndex + i * (Columns - 2) + j + 1);
                    }

                    tc.Add(topLeftInnerIndex + (i + 1) * (Columns - 2) - 1);
                    tc.Add(topLeftInnerIndex + (i + 2) * (Columns - 2) - 1);
                    tc.Add(bottomRightIndex + i + 1);

                    tc.Add(topLeftInnerIndex + (i + 1) * (Columns - 2) - 1);
                    tc.Add(bottomRightIndex + i + 1);
                    tc.Add(bottomRightIndex + i);
                }
                // Radials - 3 is the last right inner offset on the first row, as in the loops
                // above.
                tc.Add(topRightInnerIndex + Radials - 3);
                tc.Add(topLeftIndex);
                tc.Add(topLeftIndex + 1);

                tc.Add(topRightInnerIndex + Radials - 3);
                tc.Add(topLeftIndex + 1);
                tc.Add(topLeftInnerIndex + (Columns - 2) * (Radials - 3));

                // Outer band from the last ring to grid row 0, columns 1..Columns - 2. The quads
                // just before and after this loop close it against column 0 with the right wall's
                // last inner point, and against column Columns - 1 with the left wall's.
                for (int i = 0; i < Columns - 3; i++)
                {
                    tc.Add(topLeftInnerIndex + (Columns - 2) * (Radials - 3) + i);
                    tc.Add(topLeftIndex + i + 1);
                    tc.Add(topLeftIndex + i + 2);

                    tc.Add(topLeftInnerIndex + (Columns - 2) * (Radials - 3) + i);
                    tc.Add(topLeftIndex + i + 2);
                    tc.Add(topLeftInnerIndex + (Columns - 2) * (Radials - 3) + i + 1);
                }
                // (Columns - 2) * (Radials - 2) - 1 is the last point this method appended.
                tc.Add(topLeftInnerIndex + (Columns - 2) * (Radials - 2) - 1);
                tc.Add(topLeftIndex + Columns - 2);
                tc.Add(topLeftIndex + Columns - 1);

                tc.Add(topLeftInnerIndex + (Columns - 2) * (Radials - 2) - 1);
                tc.Add(topLeftIndex + Columns - 1);
                tc.Add(bottomRightIndex + Radials - 3);
            }
            else if (Radials == 2)
            {
                // No rings: a fan of Columns - 1 triangles from point 0 to each neighbouring pair
                // of row 0, with no triangle from the last column back to the first.
                for (int i = 0; i < Columns - 1; i++)
                {
                    tc.Add(topRightIndex);
                    tc.Add(topLeftIndex + i);
                    tc.Add(topLeftIndex + i + 1);
                }
            }
        }

        private void CreateBottomWithOneInner(Point3DCollection pc, Vector3DCollection vc, System.Windows.Media.Int32Collection tc)
        {
            // Same block layout as CreateTopWithOneInner, but this strip fans from point Rows - 1
            // to the last grid row. Its points follow the top strip's, so CreateTopWithOneInner
            // must run first.
            int topRightIndex = 0, topLeftIndex = topRightIndex + Rows;
            int bottomRightIndex = topLeftIndex + Rows * Columns;
            int topRightInnerIndex = bottomRightIndex + (Radials - 2) * Rows;
            int topLeftInnerIndex = bottomRightIndex + 2 * (Radials - 2) * Rows;
            // Example: Rows 3, Columns 4, Radials 4 gives 27 + 4 = 31.
            int bottomLeftInnerIndex = topLeftInnerIndex + (Radials - 2) * (Columns - 2);

            for (int i = 1; i < Radials - 1; i++)
            {
                for (int j = 1; j < Columns - 1; j++)
                {
                    // topLeftIndex + Rows * Columns - j - 1 counts the last grid row from its end,
                    // so ring points are stored for columns Columns - 2 down to 1.
                    Vector3D rightLeftInner = (pc[topLeftIndex + Rows * Columns - j - 1] - pc[topRightIndex + Rows - 1]);
                    Vector3D parts = rightLeftInner / (Radials - 1);
                    Point3D newPoint = pc[topRightIndex + Rows - 1] + parts * i;
                    pc.Add(newPoint);
                }
            }

            if (Radials > 2)
            {
                // bottomRightIndex + (Radials - 2) * (Rows - 1) is the left wall's first inner
                // point on the last row, and topRightInnerIndex plus the same offset is the right
                // wall's. This fan therefore runs from the left wall to the right, matching the
                // reversed column order.
                tc.Add(topRightIndex + Rows - 1);
                tc.Add(bottomRightIndex + (Radials - 2) * (Rows - 1));
                tc.Add(bottomLeftInnerIndex);

                for (int i = 0; i < Columns - 3; i++)
                {
                    tc.Add(topRightIndex + Rows - 1);
                    tc.Add(bottomLeftInnerIndex + i);
                    tc.Add(bottomLeftInnerIndex + i + 1);
                }
                tc.Add(topRightIndex + Rows - 1);
                tc.Add(bottomLeftInnerIndex + Columns - 3);
                tc.Add(topRightInnerIndex + (Radials - 2) * (Rows - 1));

                // Joins ring i to ring i + 1, between the left wall's and the right wall's inner
                // points on the last row.
                for (int i = 0; i < Radials - 3; i++)
                {
                    tc.Add(bottomRightIndex + (Radials - 2) * (Rows - 1) + i);
                    tc.Add(bottomRightIndex + (Radials - 2) * (Rows - 1) + i + 1);
                    tc.Add(bottomLeftInnerIndex + (i + 1) * (Columns - 2));

                    tc.Add(bottomRightIndex + (Radials - 2) * (Rows - 1) + i);
                    tc.Add(bottomLeftInnerIndex + (i + 1) * (Columns - 2));
                    tc.Add(bottomLeftInnerIndex + i * (Columns - 2));

                    for (int j = 0; j < Columns - 3; j++)
                    {
                        tc.Add(bottomLeftInnerIndex + i * (Columns - 2) + j);
                        tc.Add(bottomLeftInnerIndex + (i + 1) * (Columns - 2) + j);
                        tc.Add(bottomLeftInnerIndex + (i + 1) * (Columns - 2) + j + 1);

                        tc.Add(bottomLeftInnerIndex + i * (Columns - 2) + j);
                        tc.Add(bottomLeftInnerIndex + (i + 1) * (Columns - 2) + j + 1);
                        tc.Add(bottomLeftInnerIndex + i * (Columns - 2) + j + 1);
                    }

                    tc.Add(bottomLeftInnerIndex + (i + 1) * (Columns - 2) - 1);
                    tc.Add(bottomLeftInnerIndex + (i + 2) * (Columns - 2) - 1);
                    tc.Add(topRightInnerIndex + (Radials - 2) * (Rows - 1) + i + 1);

                    tc.Add(bottomLeftInnerIndex + (i + 1) * (Columns - 2) - 1);
                    tc.Add(topRightInnerIndex + (Radials - 2) * (Rows - 1) + i + 1);
                    tc.Add(topRightInnerIndex + (Radials - 2) * (Rows - 1) + i);
                }
                // bottomRightIndex + (Radials - 2) * Rows - 1 is the left wall's last point, which
                // is its last one on row Rows - 1. The quads and loop that follow join the last
                // ring to grid row Rows - 1, from column Columns - 1 down to column 0, ending at
                // the right wall's last point.
                tc.Add(bottomRightIndex + (Radials - 2) * (Rows) - 1);
                tc.Add(topLeftIndex + Rows * Columns - 1);
                tc.Add(topLeftIndex + Rows * Columns - 2);

                tc.Add(bottomRightIndex + (Radials - 2) * (Rows) - 1);
                tc.Add(topLeftIndex + Rows * Columns - 2);
                tc.Add(bottomLeftInnerIndex + (Radials - 3) * (Columns - 2));

                for (int i = 0; i < Columns - 3; i++)
                {
                    tc.Add(bottomLeftInnerIndex + (Columns - 2) * (Radials - 3) + i);
                    tc.Add(topLeftIndex + Rows * Columns - i - 2);
                    tc.Add(topLeftIndex + Rows * Columns - i - 3);

                    tc.Add(bottomLeftInnerIndex + (Columns - 2) * (Radials - 3) + i);
                    tc.Add(topLeftIndex + Rows * Columns - i - 3);
                    tc.Add(bottomLeftInnerIndex + (Columns - 2) * (Radials - 3) + i + 1);
                }
                tc.Add(bottomLeftInnerIndex + (Columns - 2) * (Radials - 2) - 1);
                tc.Add(topLeftIndex + (Rows - 1) * Columns + 1);
                tc.Add(topLeftIndex + (Rows - 1) * Columns);

                tc.Add(bottomLeftInnerIndex + (Columns - 2) * (Radials - 2) - 1);
                tc.Add(topLeftIndex + (Rows - 1) * Columns);
                tc.Add(topRightInnerIndex + (Radials - 2) * (Rows) - 1);
            }
            else if (Radials == 2)
            {
                // No rings: a fan from point Rows - 1 over the last grid row, from column Columns
                // - 1 down to column 0.
                for (int i = 0; i < Columns - 1; i++)
                {
                    tc.Add(topRightIndex + Rows - 1);
                    tc.Add(topLeftIndex + Rows * Columns - i - 1);
                    tc.Add(topLeftIndex + Rows * Columns - i - 2);
                }
            }
        }



        private void CreateTop(Point3DCollection pc, Vector3DCollection vc, System.Windows.Media.Int32Collection tc)
        {
            // Uses the two-grid layout after CreateLeft and CreateRight. externalTopIndex is
            // CreateLeft's block, on column Columns - 1, and innerTopIndex is CreateRight's, on
            // column 0.
            int leftTopIndex = 0;
            int leftBottomIndex = Rows * Columns;
            int externalTopIndex = 2 * Rows * Columns;
            int innerTopIndex = externalTopIndex + Rows * (Radials - 2);
            // Adds Radials - 2 points for each of columns 1..Columns - 2 of row 0, column by
            // column, so column c's run starts at newTopIndex + (c - 1) * (Radials - 2). The end
            // columns are skipped because the walls already hold them.
            for (int i = 1; i < Columns - 1; i++)
            {
                // Верхние точки параллелепипеда
                int topIndex = i;
                // Разница между верхней и нижней точкой
                Vector3D topBottomVector = pc[leftTopIndex + topIndex] - pc[leftBottomIndex + topIndex];
                // Единица разбиения разницы между верхней и нижней точкой
                Vector3D partVector = topBottomVector / (Radials - 1);

                for (int j = 1; j < Radials - 1; j++)
                {
                    // Новая точка
                    Point3D newPoint = pc[leftTopIndex + topIndex] - partVector * j;
                    pc.Add(newPoint);
                }
            }

            // Start of the points just appended. Example: Rows 2, Columns 4, Radials 4 gives 24,
            // with column 1 at 24-25 and column 2 at 26-27. The first four triangle pairs are
            // corner quads. Next to the first grid, the one at column Columns - 1 is 3, 16, 26, 2
            // and the one at column 0 is 1, 24, 20, 0.
            int newTopIndex = innerTopIndex + Rows * (Radials - 2);

            // Грани внешнего контура ровного на вершине шестигранника
            tc.Add(leftTopIndex + Columns - 1);
            tc.Add(externalTopIndex);
            tc.Add(newTopIndex + (Radials - 2) * (Columns - 3));

            tc.Add(leftTopIndex + Columns - 1);
            tc.Add(newTopIndex + (Radials - 2) * (Columns - 3));
            tc.Add(leftTopIndex + Columns - 2);

            tc.Add(leftTopIndex + 1);
            tc.Add(newTopIndex);
            tc.Add(innerTopIndex);

            tc.Add(leftTopIndex + 1);
            tc.Add(innerTopIndex);
            tc.Add(leftTopIndex);

            // Corners next to the second grid. Radials - 3 is each wall's last inner offset on row
            // 0, and newTopIndex + (Columns - 2) * (Radials - 2) - 1 is the last appended point,
            // on column Columns - 2. In the example this quad is 17, 11, 10, 27.
            tc.Add(externalTopIndex + Radials - 3);
            tc.Add(leftBottomIndex + Columns - 1);
            tc.Add(leftBottomIndex + Columns - 2);

            tc.Add(externalTopIndex + Radials - 3);
            tc.Add(leftBottomIndex + Columns - 2);
            tc.Add(newTopIndex + (Columns - 2) * (Radials - 2) - 1);

            // newTopIndex + Radials - 3 is column 1's last point and innerTopIndex + Radials - 3
            // is the right wall's last on row 0. In the example: 25, 9, 8, 21.
            tc.Add(newTopIndex + Radials - 3);
            tc.Add(leftBottomIndex + 1);
            tc.Add(leftBottomIndex);

            tc.Add(newTopIndex + Radials - 3);
            tc.Add(leftBottomIndex);
            tc.Add(innerTopIndex + Radials - 3);

            // Edge strip between the left wall's inner points and column Columns - 2's run; none
            // when Radials is 3.
            for (int i = 0; i < Radials - 3; i++)
            {
                // Левый левый ряд и левый внешний ряд
                tc.Add(externalTopIndex + i);
                tc.Add(externalTopIndex + i + 1);
                tc.Add(newTopIndex + (Radials - 2) * (Columns - 3) + i + 1);

                tc.Add(externalTopIndex + i);
                tc.Add(newTopIndex + (Radials - 2) * (Columns - 3) + i + 1);
                tc.Add(newTopIndex + (Radials - 2) * (Columns - 3) + i);
            }

            // Edge strip along the first grid for columns 1..Columns - 2. pc[i] and pc[i + 1] join
            // the first points of the runs for columns i and i + 1, at offsets (i - 1) and i times
            // Radials - 2.
            for (int i = 1; i < Columns - 2; i++)
            {
                // Левый верхний ряд и левый горизонтальный ряд
                tc.Add(leftTopIndex + i + 1);
                tc.Add(newTopIndex + i * (Radials - 2));
                tc.Add(newTopIndex + (i - 1) * (Radials - 2));

                tc.Add(leftTopIndex + i + 1);
                tc.Add(newTopIndex + (i - 1) * (Radials - 2));
                tc.Add(leftTopIndex + i);
            }

            // Edge strip between column 1's run and the right wall's inner points on row 0.
            for (int i = 0; i < Radials - 3; i++)
            {
                // Левый вертикальный ряд и второй левый ряд
                tc.Add(newTopIndex + i);
                tc.Add(newTopIndex + i + 1);
                tc.Add(innerTopIndex + i + 1);

                tc.Add(newTopIndex + i);
                tc.Add(innerTopIndex + i + 1);
                tc.Add(innerTopIndex + i);
            }

            // Edge strip along the second grid, joining the last point of each column run to that
            // grid's row-0 points i and i + 1.
            for (int i = 1; i < Columns - 2; i++)
            {
                // Правый вертикальный ряд и второй правый ряд
                tc.Add(newTopIndex + (i + 1) * (Radials - 2) - 1);
                tc.Add(leftBottomIndex + i + 1);
                tc.Add(leftBottomIndex + i);

                tc.Add(newTopIndex + (i + 1) * (Radials - 2) - 1);
                tc.Add(leftBottomIndex + i);
                tc.Add(newTopIndex + i * (Radials - 2) - 1);

            }

            // Interior quads between the runs of neighbouring columns. With Columns 3 or Radials 3
            // there are none, and the corner quads and edge strips cover the whole strip.
            for (int i = 0; i < Columns - 3; i++)
            {
                // Основные грани параллелепипеда
                for (int j = 0; j < Radials - 3; j++)
                {
                    tc.Add(newTopIndex + (i + 1) * (Radials - 2) + j);
                    tc.Add(newTopIndex + (i + 1) * (Radials - 2) + j + 1);
                    tc.Add(newTopIndex + i * (Radials - 2) + j + 1);

                    tc.Add(newTopIndex + (i + 1) * (Radials - 2) + j);
                    tc.Add(newTopIndex + i * (Radials - 2) + j + 1);
                    tc.Add(newTopIndex + i * (Radials - 2) + j);
                }
            }
        }

        private void CreateBottom(Point3DCollection pc, Vector3DCollection vc, System.Windows.Media.Int32Collection tc)
        {
            // Same construction on row Rows - 1, with the same wall blocks. Each wall's points for
            // that row start at offset (Rows - 1) * (Radials - 2) within its block.
            int leftTopIndex = 0;
            int leftBottomIndex = Rows * Columns;
            int externalTopIndex = 2 * Rows * Columns;
            int innerTopIndex = externalTopIndex + Rows * (Radials - 2);
            // topIndex selects columns 1..Columns - 2 of the last row.
            for (int i = 1; i < Columns - 1; i++)
            {
                // Верхние точки параллелепипеда
                int topIndex = i + (Rows - 1) * Columns;

                // Разница между верхней и нижней точкой
                Vector3D topBottomVector = pc[leftTopIndex + topIndex] - pc[leftBottomIndex + topIndex];
                // Единица разбиения разницы между верхней и нижней точкой
                Vector3D partVector = topBottomVector / (Radials - 1);

                for (int j = 1; j < Radials - 1; j++)
                {
                    // Новая точка
                    Point3D newPoint = pc[leftTopIndex + topIndex] - partVector * j;
                    pc.Add(newPoint);
                }
            }

            // Skips CreateTop's (Columns - 2) * (Radials - 2) points, so CreateTop must run first.
            // Example: 20 + 4 + 4 = 28.
            int newTopIndex = innerTopIndex + Rows * (Radials - 2) + (Columns - 2) * (Radials - 2);

            // Грани внешнего контура ровного на вершине шестигранника
            tc.Add(leftTopIndex + (Rows - 1) * Columns);
            tc.Add(innerTopIndex + (Radials - 2) * (Rows - 1));
            tc.Add(newTopIndex);

            tc.Add(leftTopIndex + (Rows - 1) * Columns);
            tc.Add(newTopIndex);
            tc.Add(leftTopIndex + (Rows - 1) * Columns + 1);

            // Corner at columns Columns - 2 and Columns - 1 of the first grid's last row, joined
            // to column Columns - 2's first point and the left wall's first point on that row.
            tc.Add(leftTopIndex + Rows * Columns - 2);
            tc.Add(newTopIndex + (Radials - 2) * (Columns - 3));
            tc.Add(externalTopIndex + (Rows - 1) * (Radials - 2));

            tc.Add(leftTopIndex + Rows * Columns - 2);
            tc.Add(externalTopIndex + (Rows - 1) * (Radials - 2));
            tc.Add(leftTopIndex + Rows * Columns - 1);

            // Corners at the second grid. innerTopIndex + Rows * (Radials - 2) - 1 is the right
            // wall's last point, its last on row Rows - 1, and externalTopIndex + Rows * (Radials
            // - 2) - 1 is the left wall's.
            tc.Add(innerTopIndex + Rows * (Radials - 2) - 1);
            tc.Add(leftBottomIndex + (Rows - 1) * Columns);
            tc.Add(leftBottomIndex + (Rows - 1) * Columns + 1);

            tc.Add(innerTopIndex + Rows * (Radials - 2) - 1);
            tc.Add(leftBottomIndex + (Rows - 1) * Columns + 1);
            tc.Add(newTopIndex + Radials - 3);

            tc.Add(newTopIndex + (Columns - 2) * (Radials - 2) - 1);
            tc.Add(leftBottomIndex + Rows * Columns - 2);
            tc.Add(leftBottomIndex + Rows * Columns - 1);

            tc.Add(newTopIndex + (Columns - 2) * (Radials - 2) - 1);
            tc.Add(leftBottomIndex + Rows * Columns - 1);
            tc.Add(externalTopIndex + Rows * (Radials - 2) - 1);

            // Edge strip between the right wall's inner points on the last row and column 1's run.
            for (int i = 0; i < Radials - 3; i++)
            {
                // Левый левый ряд и левый внешний ряд
                tc.Add(innerTopIndex + (Rows - 1) * (Radials - 2) + i);
                tc.Add(innerTopIndex + (Rows - 1) * (Radials - 2) + i + 1);
                tc.Add(newTopIndex + i + 1);

                tc.Add(innerTopIndex + (Rows - 1) * (Radials - 2) + i);
                tc.Add(newTopIndex + i + 1);
                tc.Add(newTopIndex + i);
            }

            // Edge strip along the first grid's last row, joining columns i and i + 1 to the first
            // points of their runs.
            for (int i = 1; i < Columns - 2; i++)
            {
                // Левый верхний ряд и левый горизонтальный ряд
                tc.Add(leftTopIndex + (Rows - 1) * Columns + i);
                tc.Add(newTopIndex + (i - 1) * (Radials - 2));
                tc.Add(newTopIndex + i * (Radials - 2));

                tc.Add(leftTopIndex + (Rows - 1) * Columns + i);
                tc.Add(newTopIndex + i * (Radials - 2));
                tc.Add(leftTopIndex + (Rows - 1) * Columns + i + 1);
            }

            // Edge strip between column Columns - 2's run and the left wall's inner points on the
            // last row.
            for (int i = 0; i < Radials - 3; i++)
            {
                // Левый вертикальный ряд и второй левый ряд
                tc.Add(newTopIndex + (Columns - 3) * (Radials - 2) + i);
                tc.Add(newTopIndex + (Columns - 3) * (Radials - 2) + i + 1);
                tc.Add(externalTopIndex + (Rows - 1) * (Radials - 2) + i + 1);

                tc.Add(newTopIndex + (Columns - 3) * (Radials - 2) + i);
                tc.Add(externalTopIndex + (Rows - 1) * (Radials - 2) + i + 1);
                tc.Add(externalTopIndex + (Rows - 1) * (Radials - 2) + i);
            }

            // Edge strip along the second grid's last row, using each column run's last point.
            for (int i = 1; i < Columns - 2; i++)
            {
                // Правый вертикальный ряд и второй правый ряд
                tc.Add(newTopIndex + i * (Radials - 2) - 1);
                tc.Add(leftBottomIndex + (Rows - 1) * Columns + i);
                tc.Add(leftBottomIndex + (Rows - 1) * Columns + i + 1);

                tc.Add(newTopIndex + i * (Radials - 2) - 1);
                tc.Add(leftBottomIndex + (Rows - 1) * Columns + i + 1);
                tc.Add(newTopIndex + (i + 1) * (Radials - 2) - 1);
            }

            // Interior quads, with CreateTop's index pattern applied to this method's points.
            for (int i = 0; i < Columns - 3; i++)
            {
                // Основные грани параллелепипеда
                for (int j = 0; j < Radials - 3; j++)
                {
                    tc.Add(newTopIndex + (i + 1) * (Radials - 2) + j);
                    tc.Add(newTopIndex + (i + 1) * (Radials - 2) + j + 1);
                    tc.Add(newTopIndex + i * (Radials - 2) + j + 1);

                    tc.Add(newTopIndex + (i + 1) * (Radials - 2) + j);
                    tc.Add(newTopIndex + i * (Radials - 2) + j + 1);
                    tc.Add(newTopIndex + i * (Radials - 2) + j);
                }
            }
        }

        private void CreateRadialsTop(Point3DCollection pc, Vector3DCollection vc, System.Windows.Media.Int32Collection tc)
        {
            // Used when Radials is 2. Joins row 0 of the two grids directly, walking from column
            // Columns - 1 down to 0, and adds no points.
            int topIndex = 0, bottomIndex = Rows * Columns;
            for (int i = 0; i < Columns - 1; i++)
            {
                tc.Add(topIndex + Columns - 1 - i);
                tc.Add(bottomIndex + Columns - 1 - i);
                tc.Add(bottomIndex + Columns - 2 - i);

                tc.Add(topIndex + Columns - 1 - i);
                tc.Add(bottomIndex + Columns - 2 - i);
                tc.Add(topIndex + Columns - 2 - i);
            }
        }

        private void CreateRadialsBottom(Point3DCollection pc, Vector3DCollection vc, System.Windows.Media.Int32Collection tc)
        {
            // Row Rows - 1 of both grids, walked from column 0 upward, so its quads list their
            // corners in the reverse direction along the row to CreateRadialsTop's.
            int topIndex = 0, bottomIndex = Rows * Columns;
            for (int i = 0; i < Columns - 1; i++)
            {
                tc.Add(topIndex + (Rows - 1) * Columns + i);
                tc.Add(bottomIndex + (Rows - 1) * Columns + i);
                tc.Add(bottomIndex + (Rows - 1) * Columns + i + 1);

                tc.Add(topIndex + (Rows - 1) * Columns + i);
                tc.Add(bottomIndex + (Rows - 1) * Columns + i + 1);
                tc.Add(topIndex + (Rows - 1) * Columns + i + 1);
            }
        }

        private void CreateColumnsTop(Point3DCollection pc, Vector3DCollection vc, System.Windows.Media.Int32Collection tc)
        {
            // Used when Columns is 2 and Radials is not 2, so row 0 has only column 0 (right wall)
            // and column 1 (left wall). The strip is one column of quads between the two walls'
            // inner points, and no points are added.
            int topIndex = 0, bottomIndex = Rows * Columns;
            int externalTopIndex = bottomIndex + Rows * Columns;
            int innerTopIndex = externalTopIndex + Rows * (Radials - 2);

            // Middle quads between left inner i, i + 1 and right inner i + 1, i; none when Radials
            // is 3.
            for (int i = 0; i < Radials - 3; i++)
            {
                tc.Add(externalTopIndex + i);
                tc.Add(externalTopIndex + i + 1);
                tc.Add(innerTopIndex + i + 1);

                tc.Add(externalTopIndex + i);
                tc.Add(innerTopIndex + i + 1);
                tc.Add(innerTopIndex + i);
            }

            // End quad at the first grid: points 1 and 0 joined to each wall's first inner point.
            tc.Add(topIndex + 1);
            tc.Add(externalTopIndex);
            tc.Add(innerTopIndex);

            tc.Add(topIndex + 1);
            tc.Add(innerTopIndex);
            tc.Add(topIndex);

            // End quad at the second grid, using each wall's last inner point on row 0, at offset
            // Radials - 3.
            tc.Add(externalTopIndex + Radials - 3);
            tc.Add(bottomIndex + 1);
            tc.Add(bottomIndex);

            tc.Add(externalTopIndex + Radials - 3);
            tc.Add(bottomIndex);
            tc.Add(innerTopIndex + Radials - 3);
        }

        private void CreateColumnsBottom(Point3DCollection pc, Vector3DCollection vc, System.Windows.Media.Int32Collection tc)
        {
            // Same strip for row Rows - 1, where each wall's points start at offset (Rows - 1) *
            // (Radials - 2).
            int topIndex = 0, bottomIndex = Rows * Columns;
            int externalTopIndex = bottomIndex + Rows * Columns;
            int innerTopIndex = externalTopIndex + Rows * (Radials - 2);

            for (int i = 0; i < Radials - 3; i++)
            {
                tc.Add(innerTopIndex + (Rows - 1) * (Radials - 2) + i);
                tc.Add(innerTopIndex + (Rows - 1) * (Radials - 2) + i + 1);
                tc.Add(externalTopIndex + (Rows - 1) * (Radials - 2) + i + 1);

                tc.Add(innerTopIndex + (Rows - 1) * (Radials - 2) + i);
                tc.Add(externalTopIndex + (Rows - 1) * (Radials - 2) + i + 1);
                tc.Add(externalTopIndex + (Rows - 1) * (Radials - 2) + i);
            }

            // End quad at the first grid's last row, columns 0 and 1.
            tc.Add(topIndex + (Rows - 1) * Columns);
            tc.Add(innerTopIndex + (Rows - 1) * (Radials - 2));
            tc.Add(externalTopIndex + (Rows - 1) * (Radials - 2));

            tc.Add(topIndex + (Rows - 1) * Columns);
            tc.Add(externalTopIndex + (Rows - 1) * (Radials - 2));
            tc.Add(topIndex + (Rows - 1) * Columns + 1);

            // End quad at the second grid's last two points, which are columns 0 and 1 of its last
            // row when Columns is 2.
            tc.Add(innerTopIndex + Rows * (Radials - 2) - 1);
            tc.Add(bottomIndex + Rows * Columns - 2);
            tc.Add(bottomIndex + Rows * Columns - 1);

            tc.Add(innerTopIndex + Rows * (Radials - 2) - 1);
            tc.Add(bottomIndex + Rows * Columns - 1);
            tc.Add(externalTopIndex + Rows * (Radials - 2) - 1);
        }

        private void CreateOnlyTop(Point3DCollection pc, Vector3DCollection vc, System.Windows.Media.Int32Collection tc)
        {
            // Joins row 0 of the two grids as a closed band. New points run from the grid at Rows
            // * Columns toward the grid at 0, and the last column is joined back to column 0.
            int topIndex = 0, bottomIndex = Rows * Columns;
            // Stores Radials - 2 layers of Columns points, with layer i - 1 at 2 * Rows * Columns
            // + (i - 1) * Columns + j, at i / (Radials - 1) of the way from the second grid to the
            // first. Example: Rows 2, Columns 3, Radials 3 puts one layer at 12-14, halfway
            // between points 6-8 and 0-2.
            for (int i = 1; i < Radials - 1; i++)
            {
                for (int j = 0; j < Columns; j++)
                {
                    Vector3D topBottomVector = pc[topIndex + j] - pc[bottomIndex + j];
                    Vector3D partVector = topBottomVector / (Radials - 1);
                    Point3D newPoint = pc[bottomIndex + j] + partVector * i;
                    pc.Add(newPoint);
                }
            }

            if (Radials > 2)
            {
                // pc must hold exactly the two grids on entry, so that the first layer starts
                // here.
                int innerTopIndex = 2 * Rows * Columns;
                // Band from the second grid's row 0 to the first layer. The quad after the loop
                // joins column Columns - 1 back to column 0.
                for (int i = 0; i < Columns - 1; i++)
                {
                    tc.Add(bottomIndex + i);
                    tc.Add(innerTopIndex + i);
                    tc.Add(innerTopIndex + i + 1);

                    tc.Add(bottomIndex + i);
                    tc.Add(innerTopIndex + i + 1);
                    tc.Add(bottomIndex + i + 1);
                }
                tc.Add(bottomIndex + Columns - 1);
                tc.Add(innerTopIndex + Columns - 1);
                tc.Add(innerTopIndex);

                tc.Add(bottomIndex + Columns - 1);
                tc.Add(innerTopIndex);
                tc.Add(bottomIndex);

                // Band between layers i and i + 1, closed by a wrap quad after the inner loop.
                for (int i = 0; i < Radials - 3; i++)
                {
                    for (int j = 0; j < Columns - 1; j++)
                    {
                        tc.Add(innerTopIndex + i * Columns + j);
                        tc.Add(innerTopIndex + (i + 1) * Columns + j);
                        tc.Add(innerTopIndex + (i + 1) * Columns + j + 1);

                        tc.Add(innerTopIndex + i * Columns + j);
                        tc.Add(innerTopIndex + (i + 1) * Columns + j + 1);
                        tc.Add(innerTopIndex + i * Columns + j + 1);
                    }
                    tc.Add(innerTopIndex + (i + 1) * Columns - 1);
                    tc.Add(innerTopIndex + (i + 2) * Columns - 1);
                    tc.Add(innerTopIndex + (i + 1) * Columns);

                    tc.Add(innerTopIndex + (i + 1) * Columns - 1);
                    tc.Add(innerTopIndex + (i + 1) * Columns);
                    tc.Add(innerTopIndex + i * Columns);
                }

                // Band from the last layer, at offset (Radials - 3) * Columns, to the first grid's
                // row 0, closed by the wrap quad below.
                for (int i = 0; i < Columns - 1; i++)
                {
                    tc.Add(innerTopIndex + i + (Radials - 3) * Columns);
                    tc.Add(topIndex + i);
                    tc.Add(topIndex + i + 1);

                    tc.Add(innerTopIndex + i + (Radials - 3) * Columns);
                    tc.Add(topIndex + i + 1);
                    tc.Add(innerTopIndex + i + (Radials - 3) * Columns + 1);
                }

                tc.Add(innerTopIndex + (Radials - 2) * Columns - 1);
                tc.Add(topIndex + Columns - 1);
                tc.Add(topIndex);

                tc.Add(innerTopIndex + (Radials - 2) * Columns - 1);
                tc.Add(topIndex);
                tc.Add(innerTopIndex + (Radials - 3) * Columns);
            }
            else if (Radials == 2)
            {
                // No layers: the band joins row 0 of the two grids directly, with Columns quads
                // including the wrap.
                for (int i = 0; i < Columns - 1; i++)
                {
                    tc.Add(bottomIndex + i);
                    tc.Add(topIndex + i);
                    tc.Add(topIndex + i + 1);

                    tc.Add(bottomIndex + i);
                    tc.Add(topIndex + i + 1);
                    tc.Add(bottomIndex + i + 1);
                }

                tc.Add(bottomIndex + Columns - 1);
                tc.Add(topIndex + Columns - 1);
                tc.Add(topIndex);

                tc.Add(bottomIndex + Columns - 1);
                tc.Add(topIndex);
                tc.Add(bottomIndex);
            }
        }

        private void CreateOnlyBottom(Point3DCollection pc, Vector3DCollection vc, System.Windows.Media.Int32Collection tc)
        {
            // Same band for row Rows - 1. Its layers follow CreateOnlyTop's, so CreateOnlyTop must
            // run first.
            int topIndex = 0, bottomIndex = Rows * Columns;
            for (int i = 1; i < Radials - 1; i++)
            {
                for (int j = 0; j < Columns; j++)
                {
                    // (Rows - 1) * Columns selects the last row in both grids.
                    Vector3D topBottomVector = pc[topIndex + (Rows - 1) * Columns + j] - pc[bottomIndex + (Rows - 1) * Columns + j];
                    Vector3D partVector = topBottomVector / (Radials - 1);
                    Point3D newPoint = pc[bottomIndex + (Rows - 1) * Columns + j] + partVector * i;
                    pc.Add(newPoint);
                }
            }

            if (Radials > 2)
            {
                // Skips CreateOnlyTop's (Radials - 2) * Columns points. Example: 12 + 3 = 15.
                int innerTopIndex = 2 * Rows * Columns + (Radials - 2) * Columns;
                // Walks columns from Columns - 1 down to 0, so each quad lists its corners round
                // the band in the reverse direction to CreateOnlyTop's. The quad after the loop
                // wraps column 0 back to Columns - 1.
                for (int i = 0; i < Columns - 1; i++)
                {
                    tc.Add(bottomIndex + Columns * Rows - i - 1);
                    tc.Add(innerTopIndex + Columns - i - 1);
                    tc.Add(innerTopIndex + Columns - i - 2);

                    tc.Add(bottomIndex + Columns * Rows - i - 1);
                    tc.Add(innerTopIndex + Columns - i - 2);
                    tc.Add(bottomIndex + Columns * Rows - i - 2);
                }
                tc.Add(bottomIndex + Columns * (Rows - 1));
                tc.Add(innerTopIndex);
                tc.Add(innerTopIndex + Columns - 1);

                tc.Add(bottomIndex + Columns * (Rows - 1));
                tc.Add(innerTopIndex + Columns - 1);
                tc.Add(bottomIndex + Columns * Rows - 1);

                // Band between layers i and i + 1, walking columns downward, with the wrap quad
                // after the inner loop.
                for (int i = 0; i < Radials - 3; i++)
                {
                    for (int j = 0; j < Columns - 1; j++)
                    {
                        tc.Add(innerTopIndex + (i + 1) * Columns - j - 1);
                        tc.Add(innerTopIndex + (i + 2) * Columns - j - 1);
                        tc.Add(innerTopIndex + (i + 2) * Columns - j - 2);

                        tc.Add(innerTopIndex + (i + 1) * Columns - j - 1);
                        tc.Add(innerTopIndex + (i + 2) * Columns - j - 2);
                        tc.Add(innerTopIndex + (i + 1) * Columns - j - 2);
                    }
                    tc.Add(innerTopIndex + i * Columns);
                    tc.Add(innerTopIndex + (i + 1) * Columns);
                    tc.Add(innerTopIndex + (i + 2) * Columns - 1);

                    tc.Add(innerTopIndex + i * Columns);
                    tc.Add(innerTopIndex + (i + 2) * Columns - 1);
                    tc.Add(innerTopIndex + (i + 1) * Columns - 1);
                }

                // Band from the last layer to the first grid's last row, closed by the wrap quad
                // below.
                for (int i = 0; i < Columns - 1; i++)
                {
                    tc.Add(innerTopIndex + (Radials - 2) * Columns - i - 1);
                    tc.Add(topIndex + Rows * Columns - i - 1);
                    tc.Add(topIndex + Rows * Columns - i - 2);

                    tc.Add(innerTopIndex + (Radials - 2) * Columns - i - 1);
                    tc.Add(topIndex + Rows * Columns - i - 2);
                    tc.Add(innerTopIndex + (Radials - 2) * Columns - i - 2);
                }
                tc.Add(innerTopIndex + (Radials - 3) * Columns);
                tc.Add(topIndex + (Rows - 1) * Columns);
                tc.Add(topIndex + Rows * Columns - 1);

                tc.Add(innerTopIndex + (Radials - 3) * Columns);
                tc.Add(topIndex + Rows * Columns - 1);
                tc.Add(innerTopIndex + (Radials - 2) * Columns - 1);
            }
            else if (Radials == 2)
            {
                // No layers: joins the last row of both grids directly, walking columns downward,
                // with the wrap quad last.
                for (int i = 0; i < Columns - 1; i++)
                {
                    tc.Add(bottomIndex + Rows * Columns - i - 1);
                    tc.Add(topIndex + Rows * Columns - i - 1);
                    tc.Add(topIndex + Rows * Columns - i - 2);

                    tc.Add(bottomIndex + Rows * Columns - i - 1);
                    tc.Add(topIndex + Rows * Columns - i - 2);
                    tc.Add(bottomIndex + Rows * Columns - i - 2);
                }
                tc.Add(bottomIndex + (Rows - 1) * Columns);
                tc.Add(topIndex + (Rows - 1) * Columns);
                tc.Add(topIndex + Rows * Columns - 1);

                tc.Add(bottomIndex + (Rows - 1) * Columns);
                tc.Add(topIndex + Rows * Columns - 1);
                tc.Add(bottomIndex + Rows * Columns - 1);
            }
        }

        private void CreateOnlyTopByOneVertex(Point3DCollection pc, Vector3DCollection vc, System.Windows.Media.Int32Collection tc)
        {
            // Passes straight through; all the work is in CreateOnlyTopAndFillByOneVertex.
            CreateOnlyTopAndFillByOneVertex(pc, vc, tc);
        }

        private void CreateOnlyTopAndFillByOneVertex(Point3DCollection pc, Vector3DCollection vc, System.Windows.Media.Int32Collection tc)
        {
            // Layout: apex points at 0 and 1, grid from index 2. This method fans from point 0 to
            // grid row 0.
            int topRightIndex = 0, topLeftIndex = 2;
            // Layer i - 1 holds Columns points at i / (Radials - 1) of the way from point 0 to
            // each column of row 0, stored at 2 + Rows * Columns + (i - 1) * Columns + j. Example:
            // Rows 2, Columns 5, Radials 3 puts one layer at 12-16.
            for (int i = 1; i < Radials - 1; i++)
            {
                for (int j = 0; j < Columns; j++)
                {
                    Vector3D topBottomVector = pc[topLeftIndex + j] - pc[topRightIndex];
                    Vector3D partVector = topBottomVector / (Radials - 1);
                    Point3D newPoint = pc[topRightIndex] + partVector * i;
                    pc.Add(newPoint);
                }
            }

            if (Radials > 2)
            {
                // pc must hold exactly the two apexes and the grid on entry.
                int innerTopIndex = topLeftIndex + Rows * Columns;
                // Closed fan from point 0 to the first layer. The triangle after the loop joins
                // column Columns - 1 back to column 0.
                for (int i = 0; i < Columns - 1; i++)
                {
                    tc.Add(topRightIndex);
                    tc.Add(innerTopIndex + i);
                    tc.Add(innerTopIndex + i + 1);
                }
                tc.Add(topRightIndex);
                tc.Add(innerTopIndex + Columns - 1);
                tc.Add(innerTopIndex);

                // Band between layers i and i + 1, closed by its wrap quad.
                for (int i = 0; i < Radials - 3; i++)
                {
                    for (int j = 0; j < Columns - 1; j++)
                    {
                        tc.Add(innerTopIndex + i * Columns + j);
                        tc.Add(innerTopIndex + (i + 1) * Columns + j);
                        tc.Add(innerTopIndex + (i + 1) * Columns + j + 1);

                        tc.Add(innerTopIndex + i * Columns + j);
                        tc.Add(innerTopIndex + (i + 1) * Columns + j + 1);
                        tc.Add(innerTopIndex + i * Columns + j + 1);
                    }
                    tc.Add(innerTopIndex + (i + 1) * Columns - 1);
                    tc.Add(innerTopIndex + (i + 2) * Columns - 1);
                    tc.Add(innerTopIndex + (i + 1) * Columns);

                    tc.Add(innerTopIndex + (i + 1) * Columns - 1);
                    tc.Add(innerTopIndex + (i + 1) * Columns);
                    tc.Add(innerTopIndex + i * Columns);
                }

                // Band from the last layer to grid row 0, closed by the wrap quad below.
                for (int i = 0; i < Columns - 1; i++)
                {
                    tc.Add(innerTopIndex + i + (Radials - 3) * Columns);
                    tc.Add(topLeftIndex + i);
                    tc.Add(topLeftIndex + i + 1);

                    tc.Add(innerTopIndex + i + (Radials - 3) * Columns);
                    tc.Add(topLeftIndex + i + 1);
                    tc.Add(innerTopIndex + i + (Radials - 3) * Columns + 1);
                }

                tc.Add(innerTopIndex + (Radials - 2) * Columns - 1);
                tc.Add(topLeftIndex + Columns - 1);
                tc.Add(topLeftIndex);

                tc.Add(innerTopIndex + (Radials - 2) * Columns - 1);
                tc.Add(topLeftIndex);
                tc.Add(innerTopIndex + (Radials - 3) * Columns);
            }
            else if (Radials == 2)
            {
                // No layers: a closed fan of Columns triangles from point 0 straight to grid row
                // 0.
                for (int i = 0; i < Columns - 1; i++)
                {
                    tc.Add(topRightIndex);
                    tc.Add(topLeftIndex + i);
                    tc.Add(topLeftIndex + i + 1);
                }

                tc.Add(topRightIndex);
                tc.Add(topLeftIndex + Columns - 1);
                tc.Add(topLeftIndex);
            }
        }

        private void CreateOnlyBottomByOneVertex(Point3DCollection pc, Vector3DCollection vc, System.Windows.Media.Int32Collection tc)
        {
            // Passes straight through; all the work is in CreateOnlyBottomAndFillByOneVertex.
            CreateOnlyBottomAndFillByOneVertex(pc, vc, tc);
        }

        private void CreateOnlyBottomAndFillByOneVertex(Point3DCollection pc, Vector3DCollection vc, System.Windows.Media.Int32Collection tc)
        {
            // Fans from point 1 to grid row Rows - 1. Its layers follow the top fan's, so the top
            // must be built first.
            int topRightIndex = 1, topLeftIndex = 2;
            for (int i = 1; i < Radials - 1; i++)
            {
                for (int j = 0; j < Columns; j++)
                {
                    // topLeftIndex + (Rows - 1) * Columns + j is column j of the grid's last row.
                    Vector3D topBottomVector = pc[topLeftIndex + (Rows - 1) * Columns + j] - pc[topRightIndex];
                    Vector3D partVector = topBottomVector / (Radials - 1);
                    Point3D newPoint = pc[topRightIndex] + partVector * i;
                    pc.Add(newPoint);
                }
            }

            if (Radials > 2)
            {
                int innerTopIndex = topLeftIndex + Rows * Columns;
                // Start of this method's layers, after the top fan's (Radials - 2) * Columns
                // points. Example: 12 + 5 = 17.
                int localInnerTopIndex = innerTopIndex + (Radials - 2) * Columns;
                // Closed fan from point 1 to the first layer. innerTopIndex + Columns * (Radials -
                // 2) equals localInnerTopIndex, and innerTopIndex + Columns * (Radials - 1) - 1 is
                // that layer's last point.
                for (int i = 0; i < Columns - 1; i++)
                {
                    tc.Add(topRightIndex);
                    tc.Add(innerTopIndex + Columns * (Radials - 2) + i);
                    tc.Add(innerTopIndex + Columns * (Radials - 2) + i + 1);
                }
                tc.Add(topRightIndex);
                tc.Add(innerTopIndex + Columns * (Radials - 1) - 1);
                tc.Add(innerTopIndex + Columns * (Radials - 2));

                // Bands between layers walk columns from last to first, with the wrap quad after
                // the inner loop.
                for (int i = 0; i < Radials - 3; i++)
                {
                    for (int j = 0; j < Columns - 1; j++)
                    {
                        tc.Add(localInnerTopIndex + (i + 1) * Columns - j - 1);
                        tc.Add(localInnerTopIndex + (i + 2) * Columns - j - 1);
                        tc.Add(localInnerTopIndex + (i + 2) * Columns - j - 2);

                        tc.Add(localInnerTopIndex + (i + 1) * Columns - j - 1);
                        tc.Add(localInnerTopIndex + (i + 2) * Columns - j - 2);
                        tc.Add(localInnerTopIndex + (i + 1) * Columns - j - 2);
                    }
                    tc.Add(localInnerTopIndex + i * Columns);
                    tc.Add(localInnerTopIndex + (i + 1) * Columns);
                    tc.Add(localInnerTopIndex + (i + 2) * Columns - 1);

                    tc.Add(localInnerTopIndex + i * Columns);
                    tc.Add(localInnerTopIndex + (i + 2) * Columns - 1);
                    tc.Add(localInnerTopIndex + (i + 1) * Columns - 1);
                }

                // Band from the last layer to the grid's last row, walking columns forward, closed
                // by the wrap quad below.
                for (int i = 0; i < Columns - 1; i++)
                {
                    tc.Add(localInnerTopIndex + i + (Radials - 3) * Columns);
                    tc.Add(topLeftIndex + (Rows - 1) * Columns + i);
                    tc.Add(topLeftIndex + (Rows - 1) * Columns + i + 1);

                    tc.Add(localInnerTopIndex + i + (Radials - 3) * Columns);
                    tc.Add(topLeftIndex + (Rows - 1) * Columns + i + 1);
                    tc.Add(localInnerTopIndex + i + (Radials - 3) * Columns + 1);
                }

                tc.Add(localInnerTopIndex + (Radials - 2) * Columns - 1);
                tc.Add(topLeftIndex + Rows * Columns - 1);
                tc.Add(topLeftIndex + (Rows - 1) * Columns);

                tc.Add(localInnerTopIndex + (Radials - 2) * Columns - 1);
                tc.Add(topLeftIndex + (Rows - 1) * Columns);
                tc.Add(localInnerTopIndex + (Radials - 3) * Columns);
            }
            else if (Radials == 2)
            {
                // No layers: a closed fan from point 1 to the grid's last row.
                for (int i = 0; i < Columns - 1; i++)
                {
                    tc.Add(topRightIndex);
                    tc.Add(topLeftIndex + (Rows - 1) * Columns + i);
                    tc.Add(topLeftIndex + (Rows - 1) * Columns + i + 1);
                }

                tc.Add(topRightIndex);
                tc.Add(topLeftIndex + Rows * Columns - 1);
                tc.Add(topLeftIndex + (Rows - 1) * Columns);
            }
        }
    }
}
