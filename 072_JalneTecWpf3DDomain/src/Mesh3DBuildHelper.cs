/*
 * Turns a Geometry3DDomain's positions and triangle index list into the sub-domains of a
 * Mesh3DDomain: node indexes, vertices, lines, faces, vertex axes and measure indexes. The
 * constructor captures both objects and the set of position ids. Each Build step then creates a
 * fresh sub-domain, assigns it to the mesh, gives it its own copy of that id set and fills it from
 * the geometry. Build runs every step, and its overload lets a caller supply the lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalneTec.Wpf3D.Domain
{
    public class Mesh3DBuildHelper
    {
        /// <summary>
        /// Ids of all geometry positions, with duplicated ids collapsed to one entry. Each
        /// sub-domain receives a copy, never this instance.
        /// </summary>
        private HashSet<string> nodeSet;

        private Mesh3DDomain Mesh3DDomain
        {
            get;
            set;
        }

        private Geometry3DDomain Geometry3D
        {
            get;
            set;
        }

        public Mesh3DBuildHelper(Geometry3DDomain geometry, Mesh3DDomain meshDomain)
        {
            if (geometry == null || meshDomain == null)
            {
                throw new ArgumentNullException();
            }
            Geometry3D = geometry;
            Mesh3DDomain = meshDomain;
            nodeSet = new HashSet<string>(
                geometry.Positions.Select(F => F.Id));
        }

        public void Build()
        {
            BuildNodeIndexDomain();
            BuildVertexDomain();
            BuildLineDomain();
            BuildFaceDomain();
            BuildVertexAxisDomain();
            BuildMeasureIndexDomain();
        }

        /// <summary>
        /// When lineAction is given and returns true, the callback is taken to have produced the
        /// lines, so only Mesh3DDomain.Line.NodeIds is replaced; Line must be non-null after the
        /// callback. A false return or a null callback falls back to BuildLineDomain.
        /// </summary>
        public void Build(Func<Mesh3DDomain, IList<Position3D>, bool> lineAction)
        {
            BuildNodeIndexDomain();
            BuildVertexDomain();
            if (lineAction != null)
            {
                if (lineAction(Mesh3DDomain, Geometry3D.Positions))
                {
                    Mesh3DDomain.Line.NodeIds = new HashSet<string>(nodeSet);
                }
                else
                {
                    BuildLineDomain();
                }
            }
            else
            {
                BuildLineDomain();
            }
            BuildFaceDomain();
            BuildVertexAxisDomain();
            BuildMeasureIndexDomain();
        }

        public void BuildFaceDomain()
        {
            Face3DDomain fd = new Face3DDomain();
            Mesh3DDomain.Face = fd;
            fd.NodeIds = new HashSet<string>(nodeSet);
            fd.Faces = new System.Collections.ObjectModel.ObservableCollection<Face3D>();
            // Three consecutive indices form one triangle and become one face, numbered from 1;
            // six indices give faces 1 and 2. The count must be a multiple of three, otherwise
            // reading i + 1 or i + 2 runs past the end of the list.
            for (int i = 0, j = 1; i < Geometry3D.TriangleIndices.Count; i += 3)
            {
                Face3D face = new Face3D();
                
                face.Index = j;
                j++;
                face.TriangleIndices = new System.Collections.ObjectModel.ObservableCollection<string>();
                // The ints index Geometry3D.Positions, and their ids are stored instead, so faces
                // stay tied to ids rather than list slots.
                face.TriangleIndices.Add(Geometry3D.Positions[Geometry3D.TriangleIndices[i]].Id);
                face.TriangleIndices.Add(Geometry3D.Positions[Geometry3D.TriangleIndices[i + 1]].Id);
                face.TriangleIndices.Add(Geometry3D.Positions[Geometry3D.TriangleIndices[i + 2]].Id);
                face.ParentMeshDomain = Mesh3DDomain;
                fd.Faces.Add(face);
            }

        }

        public void BuildVertexDomain()
        {
            Vertex3DDomain vd = new Vertex3DDomain();
            Mesh3DDomain.Vertex = vd;
            vd.NodeIds = new HashSet<string>(nodeSet);
            vd.Vertexes = new System.Collections.ObjectModel.ObservableCollection<Vertex3D>();
            for (int i = 0; i < Geometry3D.Positions.Count; i++)
            {
                // Id is set while the parent is still null, so the Position is resolved from
                // PositionDict by the ParentMeshDomain setter on the next line.
                Vertex3D vertex = new Vertex3D();
                vertex.Id = Geometry3D.Positions[i].Id;
                vertex.ParentMeshDomain = Mesh3DDomain;
                vd.Vertexes.Add(vertex);
            }
        }

        public void BuildLineDomain()
        {

            Line3DDomain lvd = new Line3DDomain();
            Mesh3DDomain.Line = lvd;
            lvd.NodeIds = new HashSet<string>(nodeSet);

            // The comparer treats lines with the same vertices in any order as one, so an edge
            // shared by neighbouring triangles is kept once.
            HashSet<Line3D> dict = new HashSet<Line3D>(new Line3DEqualityComparer());
            int i = 0;
            // Triangles go to LineBuilder.GetLines in pairs: a true result consumes both, and
            // false advances one triangle so the second is paired with the next. For 9 indices,
            // true at i = 0 gives i = 6 and the loop stops, leaving the third triangle unexamined;
            // false gives i = 3, and triangles two and three are tried together.
            while (i + 6 <= Geometry3D.TriangleIndices.Count)
            {
                int pos1 = Geometry3D.TriangleIndices[i];
                int pos2 = Geometry3D.TriangleIndices[i + 1];
                int pos3 = Geometry3D.TriangleIndices[i + 2];
                int pos4 = Geometry3D.TriangleIndices[i + 3];
                int pos5 = Geometry3D.TriangleIndices[i + 4];
                int pos6 = Geometry3D.TriangleIndices[i + 5];
                if(LineBuilder.GetLines(Geometry3D.Positions, new int[]{pos1, pos2, pos3}, new int[]{pos4,pos5,pos6}, dict))
                {
                    i += 6;
                }
                else
                {
                    i += 3;
                }
            }
            // Lines are numbered from 1 in the set's enumeration order, and those same objects
            // then fill the observable collection.
            int index2 = 1;
            foreach(Line3D item in dict)
            {
                item.Index = index2;
                item.ParentMeshDomain = Mesh3DDomain;
                index2++;
            }
            lvd.Lines = new System.Collections.ObjectModel.ObservableCollection<Line3D>(dict);
        }

        public void BuildNodeIndexDomain()
        {
            NodeIndex3DDomain fd = new NodeIndex3DDomain();
            Mesh3DDomain.NodeIndex = fd;
            fd.NodeIds = new HashSet<string>(nodeSet);
            for (int i = 0; i < Geometry3D.Positions.Count; i++)
            {
                NodeIndex3D nidx = new NodeIndex3D();
                nidx.ParentMeshDomain = Mesh3DDomain;
                nidx.Id = Geometry3D.Positions[i].Id;
                // NodeIndex is the 1-based position order as text, so the first position gets "1".
                nidx.NodeIndex = (i + 1).ToString();
                fd.NodeIndexes.Add(nidx);
            }
        }

        public void BuildMeasureIndexDomain()
        {
            MeasureIndex3DDomain fd = new MeasureIndex3DDomain();
            Mesh3DDomain.MeasureIndex = fd;
            fd.NodeIds = new HashSet<string>(nodeSet);
            for (int i = 0; i < Geometry3D.Positions.Count; i++)
            {
                MeasureIndex3D nidx = new MeasureIndex3D();
                nidx.ParentMeshDomain = Mesh3DDomain;
                nidx.Id = Geometry3D.Positions[i].Id;
                nidx.MeasureIndex = string.Empty;
                fd.MeasureIndexes.Add(nidx);
            }

        }
        public void BuildVertexAxisDomain()
        {
            VertexAxis3DDomain fd = new VertexAxis3DDomain();
            Mesh3DDomain.VertexAxis = fd;
            fd.NodeIds = new HashSet<string>(nodeSet);
            fd.VertexAxises = new System.Collections.ObjectModel.ObservableCollection<VertexAxis3D>();
            for (int i = 0; i < Geometry3D.Positions.Count; i++)
            {
                VertexAxis3D nidx = new VertexAxis3D();
                nidx.ParentMeshDomain = Mesh3DDomain;
                nidx.Id = Geometry3D.Positions[i].Id;
                nidx.ThetaX = 0;
                nidx.ThetaY = 0;
                nidx.ThetaZ = 0;
                fd.VertexAxises.Add(nidx);
            }

        }
    }
}
