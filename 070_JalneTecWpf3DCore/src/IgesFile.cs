/*
 * Turns an IGES file read through IgesFileDll into one wireframe mesh. ReadData must run first: it
 * loads the file and stores the node and line counts, and GetLines uses these counts to fetch the
 * two endpoints of each line from the DLL. GetLines collects these lines and hands them to
 * DumpBySharedPoints, which merges equal endpoints into one vertex list plus index pairs before
 * importing both into a Mesh3DDomain. The counts are static, so the latest ReadData on any
 * instance sets them for every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalneTec.Wpf3D.Domain;
using System.Windows.Media.Media3D;
using System.Windows.Media;

namespace JalneTec.Wpf3D.Core
{
    public class IgesFile
    {
        #region Local
        class IGESLine3D
        {
            public Point3D Start { get; set; }
            public Point3D End { get; set; }
        }//End class
        internal class IGESPoint3D
        {
            internal Point3D XYZ { get; set; }
        }//End class
        #endregion Local

        private List<IGESLine3D> lines3D = new List<IGESLine3D>();
        private List<IGESPoint3D> points = new List<IGESPoint3D>();
        static int m_TotalPointNum;
        static int m_TotalLineNum;
        IgesFileDll m_Igesdll = null;

        public IgesFile()
        {
            m_Igesdll = new IgesFileDll();
        }

        public bool ReadData( string fileName )
        {
            bool result = m_Igesdll.ReadData(fileName);
            m_TotalPointNum = m_Igesdll.GetTotalNodes();
            m_TotalLineNum = m_Igesdll.GetTotalLine();

            return result;
        }

        public List<Mesh3DDomain> GetLines()
        {
            // The result always holds exactly one mesh, even when there are no lines.
            List<Mesh3DDomain> meshes = new List<Mesh3DDomain>(1);
            for (int i = 0; i < m_TotalLineNum; i++)
            {
                var line = BuildLine(i);
                if( null != line )
                    this.lines3D.Add(line);
            }

            meshes.Add( this.DumpBySharedPoints() );

            return (meshes);
        }

        private IGESLine3D BuildLine(int index)
        {
            var line = new IGESLine3D();
            double x = 0, y = 0, z = 0;
            bool xResult = false;
            bool yResult = false;
            bool zResult = false;

            bool Node1 = false;
            bool Node2 = false;

            // Each line gives two node references, at indexes 0 and 1; a false flag from either
            // leaves both ends at the default point (0, 0, 0), and the line is still kept.
            var data1 = m_Igesdll.GetLineParamIndexData(index, 0, ref Node1);
            var data2 = m_Igesdll.GetLineParamIndexData(index, 1, ref Node2);

            if (Node1 && Node2)
            {
                // References are shifted down by one before lookup, so a reference of 1 reads node
                // index 0.
                data1--;
                data2--;

                x = m_Igesdll.GetNodeParamIndexData( data1, 0, ref xResult );
                y = m_Igesdll.GetNodeParamIndexData( data1, 1, ref yResult );
                z = m_Igesdll.GetNodeParamIndexData( data1, 2, ref zResult );
                // An end is set only when all three coordinate reads succeed; otherwise it keeps
                // its default value.
                if (xResult)
                {
                    if (yResult)
                    {
                        if (zResult)
                        {
                            line.Start = new Point3D(x, y, z);
                        }
                    }
                }

                x = m_Igesdll.GetNodeParamIndexData( data2, 0, ref xResult );
                y = m_Igesdll.GetNodeParamIndexData( data2, 1, ref yResult );
                z = m_Igesdll.GetNodeParamIndexData( data2, 2, ref zResult );
                if (xResult)
                {
                    if (yResult)
                    {
                        if (zResult)
                        {
                            line.End = new Point3D(x, y, z);
                        }
                    }
                }
            }

            return line;
        }
        internal Mesh3DDomain DumpBySharedPoints()
        {
            var mesh = new Mesh3DDomain();

            var sharedInit = new List<Point3D>();
            var sharedIndex = new Int32Collection();
            int i, j;
            // Start and End of each line are handled in turn, so sharedIndex gets exactly two
            // entries per line.
            for (i = 0; i < this.lines3D.Count; i++)
            {
                // A result of -1 means the point is not yet in sharedInit, so it is appended and
                // its new position recorded. For lines A-B and B-C this gives sharedInit [A, B, C]
                // and sharedIndex [0, 1, 1, 2].
                j = BribeDex.Find(this.lines3D[i].Start, sharedInit);
                if (-1 == j)
                {
                    sharedInit.Add(this.lines3D[i].Start);
                    sharedIndex.Add(sharedInit.Count - 1);
                }
                else
                    sharedIndex.Add(j);

                j = BribeDex.Find(this.lines3D[i].End, sharedInit);
                if (-1 == j)
                {
                    sharedInit.Add(this.lines3D[i].End);
                    sharedIndex.Add(sharedInit.Count - 1);
                }
                else
                    sharedIndex.Add(j);
            }
            var vertexes = mesh.ImportPoint3DCollection(sharedInit);

            // The index pairs refer to positions in sharedInit, so they are translated against the
            // vertexes the mesh created from that same list.
            var relations = LineHelper.Translate(vertexes, sharedIndex);
            mesh.ImportLine3DCollection(relations);

            /* iges file에서 라인이 없이 점만으로 이루어진 파일의 읽기 */
            if (0 < this.points.Count)
            {
                List<Point3D> points = new List<Point3D>();
                foreach (var item in this.points)
                {
                    points.Add(item.XYZ);

                    mesh.ImportPoint3DCollection(points);
                }
            }

            return (mesh);
        }
    }//End Class
}
