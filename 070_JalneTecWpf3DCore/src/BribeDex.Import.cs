/*
 * Turns model geometry into Mesh3DDomain objects by two routes. A plain-text model, given as an
 * array of rows, is parsed by Import into point, line and triangle arrays. Translate then hands
 * these to a new mesh domain as points plus 0-based index lists, which LineHelper and
 * TriangleHelper turn into lines and faces. A MeshGeometry3D goes to the other Translate overload,
 * which derives three edges per triangle; TranslateAsSharePosition first merges coincident
 * positions through SharePoints. The remaining helpers compare points within small tolerances.
 */
namespace JalneTec.Wpf3D.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Globalization;
    using System.Windows.Media.Media3D;
    using System.Windows.Media;
    using JalneTec.Wpf3D.Domain;

    internal static class BribeDex
    {
        /// <summary>
        /// Per-axis tolerance used by IsSamePoint. Coordinates differing by less than 1e-7 count as
        /// equal, so 1.00000005 matches 1.0 but 1.0000002 does not.
        /// </summary>
        private const double eps = 0.0000001;

        /// <summary>
        /// Reads a text model laid out as follows: a DHMODEL row, an integer version row, a POINT
        /// block, then an optional LINE block and an optional PLANE block. Each block is a keyword
        /// row, a positive count row and that many data rows, and keywords match case-insensitively
        /// after trimming. Returns false on the first malformed row. For example DHMODEL, 1, POINT,
        /// 2, two point rows, LINE, 1 and one line row give 2 points, 1 line and an empty triangle
        /// array.
        /// </summary>
        internal static bool Import(string[] geometryData, out DHPoint[] points, out DHLine[] lines, out DHTriangle[] triangles)
        {
            int pntCnt = 0, lineCnt = 0, planeCnt = 0;
            // The outputs start as empty arrays, so every early return leaves them non-null; a
            // later failure can leave a partly filled points or lines array.
            points = new DHPoint[pntCnt];
            lines = new DHLine[lineCnt];
            triangles = new DHTriangle[planeCnt];

            // Rows are indexed without bounds checks, so an array shorter than the header and
            // counts promise throws IndexOutOfRangeException instead of returning false.
            string gline = geometryData[0].Trim();
            if (0 != string.Compare(gline, "DHMODEL", true))
                return false;

            int i;
            int lineNumber;

            int version;
            gline = geometryData[1].Trim();
            if (!Int32.TryParse(gline, out version))
                return false;

            gline = geometryData[2].Trim();
            if (0 != string.Compare(gline, "POINT", true))
                return false;

            gline = geometryData[3].Trim();
            if (!Int32.TryParse(gline, out pntCnt) || pntCnt < 1)
                return false;

            // Point rows follow the four header rows. With pntCnt 3 they sit at indices 4 to 6,
            // and endInd becomes 7, the index where a LINE keyword would be.
            int startLine = 4;
            int endInd = pntCnt + startLine;
            points = new DHPoint[pntCnt];
            int pntId;
            for (i = startLine; i < endInd; i++)
            {
                gline = geometryData[i].Trim();
                if (String.IsNullOrEmpty(gline))
                    return false;

                // Fields are split on a single space, so rows must use exactly one space between
                // fields. A double space or a tab gives the wrong field count and the import
                // fails.
                string[] strPnt = gline.Split(new[] { ' ' });
                if (4 != strPnt.Length)
                    return false;

                if (!Int32.TryParse(strPnt[0], out pntId))
                    return false;

                double x = 0.0;
                // The invariant culture makes '.' the decimal point. AllowThousands lets '1,000.5'
                // parse as 1000.5, and NumberStyles.Float accepts exponents such as 1e3.
                if (!Double.TryParse(strPnt[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out x))
                    return false;

                double y = 0.0;
                if (!Double.TryParse(strPnt[2], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out y))
                    return false;

                double z = 0.0;
                if (!Double.TryParse(strPnt[3], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out z))
                    return false;

                lineNumber = i - startLine;
                // Points are numbered 1, 2, 3 in row order. Translate subtracts 1 from the point
                // references in lines and triangles to turn these numbers back into array indices.
                points[lineNumber] = new DHPoint(lineNumber + 1, x, y, z);
            }

            // The LINE block is read only if rows remain after the points. endInd is moved past
            // the keyword and count rows, so the loop starts at the first line row.
            if (endInd < geometryData.Length)
            {
                gline = geometryData[endInd++].Trim();
                if (0 != string.Compare(gline, "LINE", true))
                    return false;

                gline = geometryData[endInd++].Trim();
                if (!Int32.TryParse(gline, out lineCnt) || lineCnt < 1)
                    return false;

                lines = new DHLine[lineCnt];
                int lineId;
                int pntA;
                int pntB;
                for (i = endInd; i < endInd + lineCnt; i++)
                {
                    gline = geometryData[i].Trim();
                    if (String.IsNullOrEmpty(gline))
                        return false;

                    string[] strLine = gline.Split(new[] { ' ' });
                    if (3 != strLine.Length)
                        return false;

                    if (!Int32.TryParse(strLine[0], out lineId))
                        return false;

                    if (!Int32.TryParse(strLine[1], out pntA))
                        return false;

                    if (!Int32.TryParse(strLine[2], out pntB))
                        return false;

                    lineNumber = i - endInd;
                    lines[lineNumber] = new DHLine(lineId, pntA, pntB);
                }

                // Moves endInd past the line rows, so the PLANE check starts at the next row.
                endInd += lineCnt;
            }

            if (endInd < geometryData.Length)
            {
                gline = geometryData[endInd++].Trim();
                if (0 != string.Compare(gline, "PLANE", true))
                    return false;

                gline = geometryData[endInd++].Trim();
                if (!Int32.TryParse(gline, out planeCnt) || planeCnt < 1)
                    return false;
            }
            // When no PLANE block follows, planeCnt stays 0, an empty triangle array is created
            // and the loop below does not run.
            triangles = new DHTriangle[planeCnt];
            int triId;
            int pa;
            int pb;
            int pc;
            for (i = endInd; i < endInd + planeCnt; i++)
            {
                gline = geometryData[i].Trim();
                if (String.IsNullOrEmpty(gline))
                    return false;

                string[] strTri = gline.Split(new[] { ' ' });
                if (4 != strTri.Length)
                    return false;

                if (!Int32.TryParse(strTri[0], out triId))
                    return false;

                if (!Int32.TryParse(strTri[1], out pa))
                    return false;

                if (!Int32.TryParse(strTri[2], out pb))
                    return false;

                if (!Int32.TryParse(strTri[3], out pc))
                    return false;

                lineNumber = i - endInd;
                triangles[lineNumber] = new DHTriangle(triId, pa, pb, pc);
            }

            return true;
        }

        /// <summary>
        /// Feeds imported arrays into a new mesh domain, importing points first. The returned
        /// position list is indexed with the 0-based numbers built below, so its order must follow
        /// points. Null or empty line and triangle arrays are skipped.
        /// </summary>
        internal static Mesh3DDomain Translate(DHPoint[] points, DHLine[] lines, DHTriangle[] triangles)
        {
            Mesh3DDomain meshDomain = new Mesh3DDomain();

            //point
            List<Point3D> point3DCollection = new List<Point3D>(points.Length);
            for (int i = 0; i < points.Length; i++)
            {
                point3DCollection.Add(points[i].Point);
            }
            IList<Position3D> positionCollection = meshDomain.ImportPoint3DCollection(point3DCollection);

            //line
            if (lines != null && lines.Length > 0)
            {
                Int32Collection endPointPairs = new Int32Collection();
                for (int i = 0; i < lines.Length; i++)
                {
                    // A line that refers to points 1 and 2 adds 0 and 1, which LineHelper reads as
                    // one pair.
                    endPointPairs.Add(lines[i].VectorIDs[0] - 1);
                    endPointPairs.Add(lines[i].VectorIDs[1] - 1);
                }
                List<Line3D> lineCollection = LineHelper.Translate(positionCollection, endPointPairs);
                meshDomain.ImportLine3DCollection(lineCollection);
            }
            
            //Triangle
            if (triangles != null && triangles.Length > 0)
            {
                Int32Collection endPointPairs = new Int32Collection();
                for (int i = 0; i < triangles.Length; i++)
                {
                    endPointPairs.Add(triangles[i].VectorIDs[0] - 1);
                    endPointPairs.Add(triangles[i].VectorIDs[1] - 1);
                    endPointPairs.Add(triangles[i].VectorIDs[2] - 1);
                }
                List<Face3D> triangleCollection = TriangleHelper.Translate(positionCollection, endPointPairs);
                meshDomain.ImportFace3DCollection(triangleCollection);
            }
            
            return meshDomain;
        }

        /// <summary>
        /// Builds a mesh domain from a WPF mesh whose TriangleIndices index its Positions. Lines
        /// are derived rather than read: each triangle a, b, c yields the edges (a,b), (b,c) and
        /// (c,a). Indices 0,1,2 thus become the pairs 0,1,1,2,2,0, and an edge shared by two
        /// triangles is listed once for each of them.
        /// </summary>
        internal static Mesh3DDomain Translate(MeshGeometry3D meshGeometry3D)
        {
            Mesh3DDomain meshDomain = new Mesh3DDomain();
            //point
            IList<Position3D> positionCollection = meshDomain.ImportPoint3DCollection(meshGeometry3D.Positions);

            //get the edge array
            Int32Collection endPointPairs = new Int32Collection();
            for (int i = 0; i < meshGeometry3D.TriangleIndices.Count; i += 3)
            {
                endPointPairs.Add(meshGeometry3D.TriangleIndices[i]);
                endPointPairs.Add(meshGeometry3D.TriangleIndices[i + 1]);
                endPointPairs.Add(meshGeometry3D.TriangleIndices[i + 1]);
                endPointPairs.Add(meshGeometry3D.TriangleIndices[i + 2]);
                endPointPairs.Add(meshGeometry3D.TriangleIndices[i + 2]);
                endPointPairs.Add(meshGeometry3D.TriangleIndices[i]);
            }

            //line
            List<Line3D> lineCollection = LineHelper.Translate(positionCollection, endPointPairs);
            meshDomain.ImportLine3DCollection(lineCollection);

            //Triangle
            List<Face3D> triangleCollection = TriangleHelper.Translate(positionCollection, meshGeometry3D.TriangleIndices);
            meshDomain.ImportFace3DCollection(triangleCollection);
            
            return meshDomain;
        }

        /// <summary>
        /// For meshes whose triangles each carry their own copies of corner positions. Coincident
        /// positions are merged first, so adjacent triangles refer to one shared position, and the
        /// result is then translated as above.
        /// </summary>
        internal static Mesh3DDomain TranslateAsSharePosition(MeshGeometry3D nonePositionShared)
        {
            var sharedMesh = SharePoints(nonePositionShared);
            return Translate(sharedMesh);
        }

        /// <summary>
        /// Treats the input positions as consecutive triangle corners, one index per position; the
        /// input's TriangleIndices only set the capacity of the new list. Each position is looked
        /// up among the positions already kept: a new one is appended and indexed, and a
        /// near-duplicate reuses the kept index. For example, A, B, C, C2, B, D with C2 within 1e-7
        /// of C give positions A, B, C, D and indices 0,1,2,2,1,3. The search is linear, so the
        /// work grows with the square of the position count.
        /// </summary>
        private static MeshGeometry3D SharePoints(MeshGeometry3D noneShareMesh)
        {
            var sharedMesh = new MeshGeometry3D();
            Point3DCollection positions = new Point3DCollection();
            Int32Collection triangleIndices = new Int32Collection(noneShareMesh.TriangleIndices.Count);
            int index;
            int searchIndex = -1;
            for (index = 0; index < noneShareMesh.Positions.Count; index++)
            {
                searchIndex = LocatePoint(positions, noneShareMesh.Positions[index]);
                if (-1 == searchIndex)
                {
                    // The index is added before the point, so positions.Count is the index the
                    // point is about to take.
                    triangleIndices.Add(positions.Count);
                    positions.Add(noneShareMesh.Positions[index]);
                }
                else
                {
                    triangleIndices.Add(searchIndex);
                }
            }
            sharedMesh.Positions = positions;
            sharedMesh.TriangleIndices = triangleIndices;
            return sharedMesh;
        }

        /// <summary>
        /// Returns the index of the first kept position that matches pnt by IsSamePoint, or -1 if
        /// none does.
        /// </summary>
        private static int LocatePoint(Point3DCollection positions, Point3D pnt)
        {
            for (int i = 0; i < positions.Count; i++)
            {
                if (IsSamePoint(positions[i], pnt))
                    return i;
            }

            return -1;
        }

        private static bool IsSamePoint(Point3D pntA, Point3D pntB)
        {
            // Tests each axis separately, a box test rather than a distance. Points offset by just
            // under eps on all three axes therefore still match.
            return Math.Abs(pntA.X - pntB.X) < eps && Math.Abs(pntA.Y - pntB.Y) < eps && Math.Abs(pntA.Z - pntB.Z) < eps;
        }

        /// <summary>
        /// Unlike IsSamePoint, this tests straight-line distance against delta. With the default
        /// 1e-5, points (0,0,0) and (0.000006,0.000006,0) are about 8.5e-6 apart and match.
        /// </summary>
        internal static bool IsSameLocation(Point3D left, Point3D right, double delta = 0.00001)
        {
            Vector3D vec = left - right;
            double distance = Math.Abs(vec.Length);
            return distance < delta;
        }

        /// <summary>
        /// Returns the index of the first point within 1e-5 of point, or -1 if there is none; an
        /// empty list returns -1.
        /// </summary>
        internal static int Find(Point3D point, IList<Point3D> points)
        {
            for (int i = 0; i < points.Count; i++)
            {
                bool same = BribeDex.IsSameLocation(point, points[i], 0.00001);
                if (same) return i;
            }

            return -1;
        }
    }
}
