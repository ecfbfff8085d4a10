/*
 * Parses a DXF file as alternating group-code and value lines and turns the polyface meshes it
 * finds into WPF triangle models. Load passes each pair through ParseGroupCode and
 * ParseAssociatedValue, which publish it in CurrentCode and CurrentValue. The open Section, its
 * PolyfaceMesh, and that mesh's current vertex and face record all read those two properties from
 * this host. On SEQEND a mesh files itself into Elements under its parent handle. OutputAsWPF must
 * run after Load and emits one gray, black-backed GeometryModel3D per element.
 */
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Collections.Generic;

namespace JalneTec.Wpf3D.Core
{

    internal class DXFReader
    {
        /// <summary>
        /// True when the next line read is a group code and false when it is that code's value;
        /// Load flips it after every line.
        /// </summary>
        private bool isGroupCode;
        /// <summary>
        /// Section opened by 0/SECTION and closed by 0/ENDSEC; null outside a section, and only one
        /// can be open at a time.
        /// </summary>
        private Section currentSection;
        public int CurrentCode { get; set; }
        public string CurrentValue { get; set; }
        private Dictionary<string, Element> elements;
        public Dictionary<string, Element> Elements { get { return elements; } }
        public DXFReader()
        {
            this.elements = new Dictionary<string, Element>();
        }
        public bool Load(string fileName)
        {
            // Any exception while reading or filing meshes makes Load return false; elements filed
            // before the exception stay in Elements.
            try
            {
                string currentLine;
                using (StreamReader reader = new StreamReader(fileName))
                {
                    // The first line of the file is taken as a group code. The flag flips even
                    // when a code fails to parse, so reading stays in step only if each code line
                    // is followed by exactly one value line.
                    isGroupCode = true;

                    while ((currentLine = reader.ReadLine()) != null)
                    {
                        if (this.isGroupCode)
                        {
                            this.ParseGroupCode(currentLine);
                            this.isGroupCode = false;
                        }
                        else
                        {
                            this.ParseAssociatedValue(currentLine);
                            this.isGroupCode = true;
                        }
                    }
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.ToString()); return false; }

            return true;
        }

        /// <summary>
        /// Each element becomes one child of the group, so an empty Elements yields an empty group.
        /// </summary>
        public Model3D OutputAsWPF()
        {
            Model3DGroup retModel3DGroup = new Model3DGroup();
            foreach (Element element in this.elements.Values)
            {
                GeometryModel3D geometry = GetGeometry(element);
                if (geometry != null) { retModel3DGroup.Children.Add(geometry); }
            }
            return retModel3DGroup;
        }
        /// <summary>
        /// Flattens every mesh of one element into a single unshared triangle list: each face
        /// copies its three vertices into new positions, so face k uses positions and indices 3k to
        /// 3k+2. For example, two faces give six positions and the indices 0 to 5.
        /// </summary>
        private GeometryModel3D GetGeometry(Element element)
        {
            GeometryModel3D geometryModel = new GeometryModel3D();
            MeshGeometry3D meshGeometry3D = new MeshGeometry3D();
            Point3DCollection itemPositions = new Point3DCollection();
            Int32Collection itemIndices = new Int32Collection();
            List<DHPoint> tmpPoints = new List<DHPoint>();
            // Running total of vertices in earlier meshes. It only offsets DHPoint.ID; face
            // indices stay local to the current mesh because tmpPoints is cleared for each one.
            int currentCount = 0;
            for (int i = 0; i < element.Meshes.Count; i++)
            {
                PolyfaceMesh newMesh = element.Meshes[i];
                tmpPoints.Clear();
                for (int j = 0; j < newMesh.Vertexes.Count; j++)
                {
                    DHPoint newPoint = new DHPoint(newMesh.Vertexes[j]);
                    // IDs start at 1 and continue across meshes: a first mesh with 4 vertices gets
                    // 1 to 4, and the next mesh starts at 5.
                    newPoint.ID = currentCount + j + 1;
                    tmpPoints.Add(newPoint);
                }
                for (int j = 0; j < newMesh.Faces.Count; j++)
                {
                    DHPlane plane = new DHPlane();
                    // DXF face indices are 1-based and may be negative. Taking the absolute value
                    // and subtracting 1 gives a zero-based index, so -3 and 3 both become 2.
                    plane.Start = Math.Abs(newMesh.Faces[j].Index1) - 1;
                    plane.Middle = Math.Abs(newMesh.Faces[j].Index2) - 1;
                    plane.End = Math.Abs(newMesh.Faces[j].Index3) - 1;
                    // Only an index of 0 reaches these checks, because Abs(0) - 1 = -1, which is
                    // flipped to 1.
                    if (0 > plane.Start) { plane.Start = -plane.Start; }
                    if (0 > plane.Middle) { plane.Middle = -plane.Middle; }
                    if (0 > plane.End) { plane.End = -plane.End; }
                    Point3D tmp3D = new Point3D();
                    tmp3D.X = tmpPoints[plane.Start].X;
                    tmp3D.Y = tmpPoints[plane.Start].Y;
                    tmp3D.Z = tmpPoints[plane.Start].Z;
                    itemPositions.Add(tmp3D);
                    // The index equals the position just added, so faces never share a vertex.
                    itemIndices.Add(itemIndices.Count);
                    tmp3D = new Point3D();
                    tmp3D.X = tmpPoints[plane.Middle].X;
                    tmp3D.Y = tmpPoints[plane.Middle].Y;
                    tmp3D.Z = tmpPoints[plane.Middle].Z;
                    itemPositions.Add(tmp3D);
                    itemIndices.Add(itemIndices.Count);
                    tmp3D = new Point3D();
                    tmp3D.X = tmpPoints[plane.End].X;
                    tmp3D.Y = tmpPoints[plane.End].Y;
                    tmp3D.Z = tmpPoints[plane.End].Z;
                    itemPositions.Add(tmp3D);
                    itemIndices.Add(itemIndices.Count);
                }
                currentCount += newMesh.Vertexes.Count;
            }
            meshGeometry3D.Positions = itemPositions;
            meshGeometry3D.TriangleIndices = itemIndices;
            geometryModel.Geometry = meshGeometry3D;
            // Front faces are gray and back faces black, so the reverse side of a triangle can be
            // told apart.
            geometryModel.Material = new DiffuseMaterial(new SolidColorBrush(Colors.Gray));
            geometryModel.BackMaterial = new DiffuseMaterial(new SolidColorBrush(Colors.Black));
            return geometryModel;
        }
        /// <summary>
        /// On a non-numeric line CurrentCode keeps the previous code, so the next value line is
        /// read under that earlier code.
        /// </summary>
        private bool ParseGroupCode(string txt)
        {
            string trimedTxt = txt.Trim();
            int tmpCode = 0;
            if (Int32.TryParse(trimedTxt, out tmpCode))
            {
                this.CurrentCode = tmpCode;
            }
            else
            {
                Console.WriteLine("Can not parse group code into int");
                return false;
            }

            return true;
        }
        private bool ParseAssociatedValue(string txt)
        {
            // Empty value, do nothing
            if (string.IsNullOrEmpty(txt)) { return true; }

            this.CurrentValue = txt.Trim();
            // A SECTION pair that arrives while a section is open is only logged, and the pair
            // then falls through to the open section.
            if (this.CurrentCode == 0 && this.CurrentValue.Equals("SECTION"))
            {
                if (this.currentSection == null) { this.currentSection = new Section(this); return true; }
                else { Console.WriteLine("ERROR: m_current_section HAS NOT BEEN RELEASED..."); }
            }

            // Closing the section resets currentSection so the next 0/SECTION can open a new one.
            if (this.CurrentCode == 0 && this.CurrentValue.Equals("ENDSEC"))
            {
                if (this.currentSection != null)
                {
                    this.currentSection.Release();
                    this.currentSection = null;
                    return true;
                }
                else
                {
                    Console.WriteLine("ERROR: NO SECTION TODO RELEASE...");
                }
            }

            // EOF is accepted and not passed on to any section.
            if (this.CurrentCode == 0 && this.CurrentValue.Equals("EOF")) { return true; }

            // Every other pair goes to the open section. Outside a section the pair is dropped and
            // false is returned, which Load ignores.
            return this.currentSection != null && this.currentSection.ParseNewPair();
        }
        /// <summary>
        /// Copy of a parsed vertex's coordinates, with an ID that GetGeometry assigns.
        /// </summary>
        public class DHPoint
        {
            public DHPoint(MeshVertex vertex)
            {
                X = vertex.X;
                Y = vertex.Y;
                Z = vertex.Z;
            }
            public int ID { get; set; }
            public double X { get; set; }
            public double Y { get; set; }
            public double Z { get; set; }
        }
        public class DHLine
        {
            public int ID { get; set; }
            public int Start { get; set; }
            public int End { get; set; }
        }
        /// <summary>
        /// Holds the three zero-based vertex indices of one face while GetGeometry copies its
        /// positions; ID is not set there.
        /// </summary>
        public class DHPlane
        {
            public int ID { get; set; }
            public int Start { get; set; }
            public int Middle { get; set; }
            public int End { get; set; }
        }
        
    }
}
