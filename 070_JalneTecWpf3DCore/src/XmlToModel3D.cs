/*
 * Rebuilds mesh domains from an XML document and registers each one with a controller.
 * DocToMeshController walks the root's children and passes each mesh element to XmlToMeshDomain.
 * That method reads the positions element first, then sets scalar properties and layers from the
 * remaining children. Each layer parser fills a domain object whose items point back to the mesh
 * through ParentMeshDomain. Element names must equal the Model3DFileLabels values exactly, decimal
 * numbers are parsed in the invariant culture, and malformed text makes the parse calls throw out
 * of DocToMeshController.
 */
using System.Windows.Media.Media3D;
using System.Windows.Media;
namespace JalneTec.Wpf3D.Core
{
    using JalneTec.Wpf3D.Domain;
    using System.Xml;
    using System.Collections.ObjectModel;
    using ObdeVio;

    /// <summary>
    /// Holds no fields, and each call builds fresh domain objects, so one instance can read several
    /// documents.
    /// </summary>
    public class XmlToModel3D
    {
        /// <summary>
        /// Reads only direct children of the root whose name equals the mesh label and skips other
        /// elements. Meshes reach the controller in document order, one AddMesh call each. The
        /// document must have a root element, because root is used without a null check.
        /// </summary>
        public void DocToMeshController(XmlDocument doc, Mesh3DController controller)
        {
            XmlElement root = doc.DocumentElement;
            if (root.HasChildNodes)
            {
                Mesh3DDomain meshDomain;
                foreach (XmlNode meshNode in root.ChildNodes)
                {
                    // String.Equals here is an ordinal, case-sensitive comparison, so element
                    // names must match the labels exactly.
                    if (meshNode.Name.Equals(Model3DFileLabels.Mesh3D.Mesh))
                    {
                        meshDomain = XmlToMeshDomain(meshNode);
                        controller.AddMesh(meshDomain);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one mesh from its element. Positions are assigned before the loop, so the layer
        /// parsers, which receive meshDomain, already see them. If several children share a label,
        /// the last one read wins, because each branch overwrites its property. A childless mesh
        /// element yields a mesh with default values.
        /// </summary>
        private Mesh3DDomain XmlToMeshDomain(XmlNode node)
        {
            Mesh3DDomain meshDomain = new Mesh3DDomain();
            if (node.HasChildNodes)
            {
                // SelectSingleNode treats the label as a relative XPath and returns the first
                // child element of that name. XmlToPositions uses the result directly, so a mesh
                // element with children must contain one.
                XmlNode positionNode = node.SelectSingleNode(Model3DFileLabels.Position3D.Positions);
                ObservableCollection<Position3D> positions = XmlToPositions(positionNode, meshDomain);
                meshDomain.Positions = positions;

                foreach (XmlNode n in node.ChildNodes)
                {
                    if (n.Name.Equals(Model3DFileLabels.Mesh3D.Id))
                    {
                        meshDomain.Id = n.InnerText;
                    }
                    else if (n.Name.Equals(Model3DFileLabels.Mesh3D.Index))
                    {
                        // int.Parse throws FormatException on non-numeric text, which stops the
                        // whole import.
                        meshDomain.Index = int.Parse(n.InnerText);
                    }
                    else if (n.Name.Equals(Model3DFileLabels.Mesh3D.Name))
                    {
                        meshDomain.Name = n.InnerText;
                    }
                    else if (n.Name.Equals(Model3DFileLabels.Mesh3D.Center))
                    {
                        // Center text is x,y,z separated by commas, so '1.5,0,-2' gives (1.5, 0,
                        // -2). Fewer than three parts throw IndexOutOfRangeException, and extra
                        // parts are ignored.
                        string[] xyz = n.InnerText.Split(new char[] { ',' });
                        // The parts are parsed with the invariant culture, so '.' is the decimal
                        // separator whatever the current culture is.
                        Point3D center = new Point3D { X = double.Parse(xyz[0], System.Globalization.CultureInfo.InvariantCulture), Y = double.Parse(xyz[1], System.Globalization.CultureInfo.InvariantCulture), Z = double.Parse(xyz[2], System.Globalization.CultureInfo.InvariantCulture) };
                        meshDomain.Center = center;
                    }
                    else if (n.Name.Equals(Model3DFileLabels.Mesh3D.CoordinateSystem))
                    {
                        int cs = int.Parse(n.InnerText);
                        // The integer is cast to the enum with no range check, so a number that
                        // matches no named value is stored as it is.
                        meshDomain.CoordinateSystem = (CoordSystem)cs;
                    }
                    else if (n.Name.Equals(Model3DFileLabels.Mesh3D.UnitType))
                    {
                        int unitType = int.Parse(n.InnerText);
                        // Same cast as the coordinate system: any integer is accepted.
                        meshDomain.UnitType = (UnitType)unitType;
                    }
                    else if (n.Name.Equals(Model3DFileLabels.Mesh3D.Visible))
                    {
                        // bool.Parse accepts 'True' or 'false' in any letter case, with
                        // surrounding spaces, and throws on anything else, such as '1'.
                        bool visible = bool.Parse(n.InnerText);
                        meshDomain.Visible = visible;
                    }
                    else if (n.Name.Equals(Model3DFileLabels.FaceLayer.Layer))
                    {
                        // Each layer parser receives meshDomain, so the items it creates can refer
                        // back to this mesh.
                        Face3DDomain faceDomain = XmlToFaceDomain(n, meshDomain);
                        meshDomain.Face = faceDomain;
                    }
                    else if (n.Name.Equals(Model3DFileLabels.LineLayer.Layer))
                    {
                        Line3DDomain lineDomain = XmlToLineDomain(n, meshDomain);
                        meshDomain.Line = lineDomain;
                    }
                    else if (n.Name.Equals(Model3DFileLabels.VertexLayer.Layer))
                    {
                        Vertex3DDomain vertexDomain = XmlToVertexDomain(n, meshDomain);
                        meshDomain.Vertex = vertexDomain;
                    }
                    else if (n.Name.Equals(Model3DFileLabels.NodeIndexLayer.Layer))
                    {
                        NodeIndex3DDomain nodeIndexDomain = XmlToNodeIndexDomain(n, meshDomain);
                        meshDomain.NodeIndex = nodeIndexDomain;
                    }
                    else if (n.Name.Equals(Model3DFileLabels.MeasureIndexLayer.Layer))
                    {
                        MeasureIndex3DDomain measureIndexDomain = XmlToMeasureIndexDomain(n, meshDomain);
                        meshDomain.MeasureIndex = measureIndexDomain;
                    }
                    else if (n.Name.Equals(Model3DFileLabels.VertexAxisLayer.Layer))
                    {
                        VertexAxis3DDomain vertexAxisDomain = XmlToVertexAxisDomain(n, meshDomain);
                        meshDomain.VertexAxis = vertexAxisDomain;
                    }
                }
            }
            return meshDomain;
        }

        /// <summary>
        /// Every child of the positions element becomes a Position3D, even a child with no content
        /// of its own. A position's place in the list is therefore its element's place in the
        /// document.
        /// </summary>
        private ObservableCollection<Position3D> XmlToPositions(XmlNode node, Mesh3DDomain meshDomain)
        {
            ObservableCollection<Position3D> positions = new ObservableCollection<Position3D>();
            if (node.HasChildNodes)
            {
                Position3D position;
                foreach (XmlNode positionNode in node.ChildNodes)
                {
                    position = new Position3D();
                    // The position is listed before its fields are read. Fields missing from the
                    // element keep their defaults.
                    positions.Add(position);
                    if (positionNode.HasChildNodes)
                    {
                        foreach (XmlNode n in positionNode.ChildNodes)
                        {
                            if (n.Name.Equals(Model3DFileLabels.Position3D.Id))
                            {
                                position.Id = n.InnerText;
                            }
                            else if (n.Name.Equals(Model3DFileLabels.Position3D.Point3D))
                            {
                                // Point text is x,y,z with '.' as the decimal point, for example
                                // '0.5,1,2'. Fewer than three parts throw
                                // IndexOutOfRangeException.
                                string[] xyz = n.InnerText.Split(new char[] { ',' });
                                Point3D point3D = new Point3D { X = double.Parse(xyz[0], System.Globalization.CultureInfo.InvariantCulture), Y = double.Parse(xyz[1], System.Globalization.CultureInfo.InvariantCulture), Z = double.Parse(xyz[2], System.Globalization.CultureInfo.InvariantCulture) };
                                position.point3D = point3D;
                            }
                        }
                    }
                }
            }
            return positions;
        }

        /// <summary>
        /// Reads the vertex layer: an optional color and a vertexes element whose entries each
        /// become a Vertex3D tied to this mesh. Entries without children are skipped, unlike
        /// positions, so the vertex count can be lower than the number of entry elements.
        /// </summary>
        private Vertex3DDomain XmlToVertexDomain(XmlNode n, Mesh3DDomain meshDomain)
        {
            Vertex3DDomain vertexDomain = new Vertex3DDomain();

            if (n.HasChildNodes)
            {
               
                foreach (XmlNode vertexLayerNode in n.ChildNodes)
                {
                    if (vertexLayerNode.Name.Equals(Model3DFileLabels.VertexLayer.Color))
                    {
                        vertexDomain.Color = ColorFromString(vertexLayerNode.InnerText);
                        
                    }
                    else if (vertexLayerNode.Name.Equals(Model3DFileLabels.VertexLayer.Vertexes))
                    {
                        if (vertexLayerNode.HasChildNodes)
                        {
                            foreach (XmlNode vertexNode in vertexLayerNode.ChildNodes)
                            {
                                if (vertexNode.HasChildNodes)
                                {
                                    var vertex = new Vertex3D();
                                    vertex.ParentMeshDomain = meshDomain;
                                    // The vertex is linked and listed before its fields are read;
                                    // fields absent from the entry keep their defaults.
                                    vertexDomain.Vertexes.Add(vertex);
                                    foreach (XmlNode vn in vertexNode)
                                    {
                                        if (vn.Name.Equals(Model3DFileLabels.VertexLayer.Id))
                                        {
                                            vertex.Id = vn.InnerText;
                                        }
                                        else if (vn.Name.Equals(Model3DFileLabels.VertexLayer.Visible))
                                        {
                                            vertex.Visible = bool.Parse(vn.InnerText);
                                        }
                                        else if (vn.Name.Equals(Model3DFileLabels.VertexLayer.Formula))
                                        {
                                            // The formula text goes to the vertex unchanged, and
                                            // ParseFormula decides how it is read.
                                            vertex.ParseFormula(vn.InnerText);
                                        }
                                    }
                                }
                            }
                           
                        }
                    }
                    
                }
               
            }
            return vertexDomain;
        }

        /// <summary>
        /// Reads node indexes. Only the NodeIndexes element is examined, and each entry with
        /// children becomes a NodeIndex3D whose Id and NodeIndex are kept as raw text, with no
        /// parsing.
        /// </summary>
        private NodeIndex3DDomain XmlToNodeIndexDomain(XmlNode n, Mesh3DDomain meshDomain)
        {
            NodeIndex3DDomain nodeIndexDomain = new NodeIndex3DDomain();

            if (n.HasChildNodes)
            {
                foreach (XmlNode vertexLayerNode in n.ChildNodes)
                {
                    if (vertexLayerNode.Name.Equals(Model3DFileLabels.NodeIndexLayer.NodeIndexes))
                    {
                        if (vertexLayerNode.HasChildNodes)
                        {
                            foreach (XmlNode nodeIndexNode in vertexLayerNode.ChildNodes)
                            {
                                if (nodeIndexNode.HasChildNodes)
                                {
                                    var nodeIndex = new NodeIndex3D();
                                    nodeIndex.ParentMeshDomain = meshDomain;
                                    nodeIndexDomain.NodeIndexes.Add(nodeIndex);
                                    foreach (XmlNode nn in nodeIndexNode)
                                    {
                                        if (nn.Name.Equals(Model3DFileLabels.NodeIndexLayer.Id))
                                        {
                                            nodeIndex.Id = nn.InnerText;
                                        }
                                        else if (nn.Name.Equals(Model3DFileLabels.NodeIndexLayer.NodeIndex))
                                        {
                                            nodeIndex.NodeIndex = nn.InnerText;
                                        }
                                    }
                                }
                            }

                        }
                    }
                }

            }
            return nodeIndexDomain;
        }

        /// <summary>
        /// Reads measure indexes in the same shape as the node indexes. Entries with children
        /// become MeasureIndex3D items whose Id and MeasureIndex stay text.
        /// </summary>
        private MeasureIndex3DDomain XmlToMeasureIndexDomain(XmlNode n, Mesh3DDomain meshDomain)
        {
            MeasureIndex3DDomain measureIndexDomain = new MeasureIndex3DDomain();

            if (n.HasChildNodes)
            {
                foreach (XmlNode vertexLayerNode in n.ChildNodes)
                {
                    if (vertexLayerNode.Name.Equals(Model3DFileLabels.MeasureIndexLayer.MeasureIndexes))
                    {
                        if (vertexLayerNode.HasChildNodes)
                        {
                            foreach (XmlNode measureIndexNode in vertexLayerNode.ChildNodes)
                            {
                                if (measureIndexNode.HasChildNodes)
                                {
                                    var measureIndex = new MeasureIndex3D();
                                    measureIndex.ParentMeshDomain = meshDomain;
                                    measureIndexDomain.MeasureIndexes.Add(measureIndex);
                                    foreach (XmlNode n2 in measureIndexNode)
                                    {
                                        if (n2.Name.Equals(Model3DFileLabels.MeasureIndexLayer.Id))
                                        {
                                            measureIndex.Id = n2.InnerText;
                                        }
                                        else if (n2.Name.Equals(Model3DFileLabels.MeasureIndexLayer.MeasureIndex))
                                        {
                                            measureIndex.MeasureIndex = n2.InnerText;
                                        }
                                    }
                                }
                            }

                        }
                    }
                }

            }
            return measureIndexDomain;
        }

        /// <summary>
        /// Reads vertex axes. Each entry with children becomes a VertexAxis3D with an Id and three
        /// angle values, and angles missing from an entry keep their defaults.
        /// </summary>
        private VertexAxis3DDomain XmlToVertexAxisDomain(XmlNode n, Mesh3DDomain meshDomain)
        {
            VertexAxis3DDomain vertexAxisDomain = new VertexAxis3DDomain();

            if (n.HasChildNodes)
            {
                foreach (XmlNode vertexAxisLayerNode in n.ChildNodes)
                {
                    if (vertexAxisLayerNode.Name.Equals(Model3DFileLabels.VertexAxisLayer.VertexAxises))
                    {
                        if (vertexAxisLayerNode.HasChildNodes)
                        {
                            foreach (XmlNode vertexAxisNode in vertexAxisLayerNode.ChildNodes)
                            {
                                if (vertexAxisNode.HasChildNodes)
                                {
                                    var vertexAxis = new VertexAxis3D();
                                    vertexAxis.ParentMeshDomain = meshDomain;
                                    vertexAxisDomain.VertexAxises.Add(vertexAxis);
                                    foreach (XmlNode n2 in vertexAxisNode)
                                    {
                                        if (n2.Name.Equals(Model3DFileLabels.VertexAxisLayer.Id))
                                        {
                                            vertexAxis.Id = n2.InnerText;
                                        }
                                        else if (n2.Name.Equals(Model3DFileLabels.VertexAxisLayer.ThetaX))
                                        {
                                            vertexAxis.thetaX = System.Convert.ToDouble(n2.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                                        }
                                        else if (n2.Name.Equals(Model3DFileLabels.VertexAxisLayer.ThetaY))
                                        {
                                            vertexAxis.thetaY = System.Convert.ToDouble(n2.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                                        }
                                        else if (n2.Name.Equals(Model3DFileLabels.VertexAxisLayer.ThetaZ))
                                        {
                                            vertexAxis.thetaZ = System.Convert.ToDouble(n2.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                                        }
                                    }
                                }
                            }

                        }
                    }
                }

            }
            return vertexAxisDomain;
        }

        /// <summary>
        /// Reads the line layer: an optional color and a lines element whose entries with children
        /// become Line3D items tied to this mesh.
        /// </summary>
        private Line3DDomain XmlToLineDomain(XmlNode n, Mesh3DDomain meshDomain)
        {
            Line3DDomain lineDomain = new Line3DDomain();

            if (n.HasChildNodes)
            {
                foreach (XmlNode lineLayerNode in n.ChildNodes)
                {
                    if (lineLayerNode.Name.Equals(Model3DFileLabels.LineLayer.Color))
                    {
                        lineDomain.Color = ColorFromString(lineLayerNode.InnerText);
                        // continue skips the lines check once the color is read, which gives the
                        // same effect as the else-if chains in the other layer parsers.
                        continue;
                    }

                    if (lineLayerNode.Name.Equals(Model3DFileLabels.LineLayer.Lines))
                    {
                        if (lineLayerNode.HasChildNodes)
                        {
                            foreach (XmlNode lineNode in lineLayerNode.ChildNodes)
                            {
                                if (lineNode.HasChildNodes)
                                {
                                    var line = new Line3D();
                                    line.ParentMeshDomain = meshDomain;
                                    lineDomain.Lines.Add(line);
                                    foreach (XmlNode ln in lineNode)
                                    {
                                        if (ln.Name.Equals(Model3DFileLabels.LineLayer.Id))
                                        {
                                            line.Id = ln.InnerText;
                                        }
                                        else if (ln.Name.Equals(Model3DFileLabels.LineLayer.Index))
                                        {
                                            line.Index = int.Parse(ln.InnerText);
                                        }
                                        else if (ln.Name.Equals(Model3DFileLabels.LineLayer.Vertexes))
                                        {
                                            // A fresh collection replaces any earlier one, so a
                                            // repeated vertexes element leaves only the last pair.
                                            line.LineVertexes = new ObservableCollection<string>();
                                            // '3,7' stores the strings '3' and '7'. Parts after
                                            // the second are ignored, and fewer than two throw
                                            // IndexOutOfRangeException. The references stay text,
                                            // unlike the integer Index.
                                            string[] vertexIndexs = ln.InnerText.Split(new char[] { ',' });
                                            line.LineVertexes.Add(vertexIndexs[0]);
                                            line.LineVertexes.Add(vertexIndexs[1]);
                                        }
                                    }
                                }
                            }

                        }
                    }
                }

            }
            return lineDomain;
        }

        /// <summary>
        /// Reads the face layer the same way as the line layer, except that each face carries three
        /// corner references.
        /// </summary>
        private Face3DDomain XmlToFaceDomain(XmlNode n, Mesh3DDomain meshDomain)
        {
            Face3DDomain faceDomain = new Face3DDomain();

            if (n.HasChildNodes)
            {
                
                foreach (XmlNode faceLayerNode in n.ChildNodes)
                {
                    if (faceLayerNode.Name.Equals(Model3DFileLabels.FaceLayer.Color))
                    {
                        faceDomain.Color = ColorFromString(faceLayerNode.InnerText);
                    }
                    else if (faceLayerNode.Name.Equals(Model3DFileLabels.FaceLayer.Faces))
                    {
                        if (faceLayerNode.HasChildNodes)
                        {
                            foreach (XmlNode faceNode in faceLayerNode.ChildNodes)
                            {
                                if (faceNode.HasChildNodes)
                                {
                                    var face = new Face3D();
                                    face.ParentMeshDomain = meshDomain;
                                    faceDomain.Faces.Add(face);
                                    foreach(XmlNode fn in faceNode)
                                    {
                                        if (fn.Name.Equals(Model3DFileLabels.FaceLayer.Id))
                                        {
                                            face.Id = fn.InnerText;
                                        }
                                        else if (fn.Name.Equals(Model3DFileLabels.FaceLayer.Index))
                                        {
                                            face.Index = int.Parse(fn.InnerText);
                                        }
                                        else if (fn.Name.Equals(Model3DFileLabels.FaceLayer.Trias))
                                        {
                                           
                                            face.TriangleIndices = new ObservableCollection<string>();
                                            // '0,1,2' stores '0', '1' and '2'. A fourth part is
                                            // ignored, fewer than three throw
                                            // IndexOutOfRangeException, and a repeated element
                                            // replaces the earlier corners.
                                            string[] vertexIndexs = fn.InnerText.Split(new char[] { ',' });
                                            face.TriangleIndices.Add(vertexIndexs[0]);
                                            face.TriangleIndices.Add(vertexIndexs[1]);
                                            face.TriangleIndices.Add(vertexIndexs[2]);

                                        }

                                    }
                                }
                            }
                           
                        }
                    }
                    
                }
               
            }
            return faceDomain;
        }

        /// <summary>
        /// Parses comma-separated byte values in the order alpha, red, green, blue, so
        /// '255,128,0,64' gives A 255, R 128, G 0 and B 64. byte.Parse allows spaces around each
        /// value, throws OverflowException above 255 and FormatException on non-digits. Fewer than
        /// four parts throw IndexOutOfRangeException.
        /// </summary>
        private Color ColorFromString(string colorString)
        {
            string[] abgr = colorString.Split(new[] { ',' });
            var color = new Color { A = byte.Parse(abgr[0]), R = byte.Parse(abgr[1]), G = byte.Parse(abgr[2]), B = byte.Parse(abgr[3]) };
            return color;
        }
    }
}
