/*
 * Serializes a Mesh3DController into an XmlDocument whose root holds one mesh element per
 * MeshElement, with all element names taken from Model3DFileLabels. MeshControllerToDoc calls
 * MeshDomainToXml for each mesh. That method writes the scalar fields, then calls one method per
 * layer (faces, lines, vertices, node indexes, measure indexes, vertex axes, positions) to build a
 * child element. Each method creates its element before checking its input for null, so a null
 * domain or layer still yields an empty element in its place and the document keeps a fixed shape.
 * Items in a layer are written as child elements in enumeration order, and compound values are
 * comma-joined text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Xml;
using JalneTec.Wpf3D.Domain;

namespace JalneTec.Wpf3D.Core
{
    public class Model3DToXml
    {
        /// <summary>
        /// Always returns a document with the root element; a null controller or a null Meshes list
        /// gives that root with no children.
        /// </summary>
        public XmlDocument MeshControllerToDoc( Mesh3DController controller )
        {
            XmlDocument doc = new XmlDocument();
            // The root is appended before the early return, so even the empty case is a
            // well-formed document with one root.
            XmlNode controllerNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.MeshController.Meshes, null );
            doc.AppendChild(controllerNode);

            if (controller == null)
            {
                return doc; 
            }

            if (controller.Meshes != null)
            {
                foreach (MeshElement element in controller.Meshes)
                {            
                    // The document is passed down because an XmlNode can only be appended within
                    // the XmlDocument that created it.
                    XmlNode meshNode = this.MeshDomainToXml(element.MeshDomain, doc);
                    controllerNode.AppendChild(meshNode);
                }
            }

            return doc;
        }
        /// <summary>
        /// For a null domain, returns an empty mesh element. Otherwise it writes Id, Index, Name,
        /// Center, CoordinateSystem, UnitType and Visible as text children, then the seven layer
        /// elements, always in this order.
        /// </summary>
        public XmlNode MeshDomainToXml(Mesh3DDomain meshDomain, XmlDocument doc )
        {
            XmlNode meshNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.Mesh3D.Mesh, null );

            if (meshDomain == null)
            {
                return meshNode; 
            }
            XmlNode idNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.Mesh3D.Id, null );
            idNode.InnerText = meshDomain.Id;
            meshNode.AppendChild(idNode );

            XmlNode indexNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.Mesh3D.Index, null );
            indexNode.InnerText = meshDomain.Index.ToString();
            meshNode.AppendChild(indexNode);

            XmlNode nameNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.Mesh3D.Name, null );
            nameNode.InnerText = meshDomain.Name;
            meshNode.AppendChild(nameNode);

            XmlNode centerNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.Mesh3D.Center, null );
            // Numbers are written with the invariant culture, so the decimal point never clashes
            // with the comma separator on read.
            centerNode.InnerText = meshDomain.Center.X.ToString(CultureInfo.InvariantCulture) + "," + meshDomain.Center.Y.ToString(CultureInfo.InvariantCulture) +"," + meshDomain.Center.Z.ToString(CultureInfo.InvariantCulture);
            meshNode.AppendChild(centerNode);

            XmlNode coordinateNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.Mesh3D.CoordinateSystem, null );
            // Enums are stored as their integer value, so a member whose value is 2 is written as
            // "2"; renumbering the enum changes how existing files must be read.
            coordinateNode.InnerText = ((int)meshDomain.CoordinateSystem).ToString();
            meshNode.AppendChild(coordinateNode);

            XmlNode unitNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.Mesh3D.UnitType, null );
            unitNode.InnerText = ((int)meshDomain.UnitType).ToString();
            meshNode.AppendChild(unitNode);

            XmlNode visibleNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.Mesh3D.Visible, null );
            // bool.ToString writes "True" or "False".
            visibleNode.InnerText = meshDomain.Visible.ToString();
            meshNode.AppendChild(visibleNode);

            // Each layer method returns an element even for a null layer, so all seven are
            // appended without checks.
            XmlNode faceNode = this.FaceDomainToXml(meshDomain.Face, doc );
            meshNode.AppendChild(faceNode);

            XmlNode lineNode = this.LineDomainToXml(meshDomain.Line, doc );
            meshNode.AppendChild(lineNode);

            XmlNode vertexNode = this.VertexDomainToXml(meshDomain.Vertex, doc );
            meshNode.AppendChild(vertexNode);

            XmlNode nodeIndexNode = this.NodeIndexDomainToXml(meshDomain.NodeIndex, doc );
            meshNode.AppendChild(nodeIndexNode);

            XmlNode measureIndexNode = this.MeasureIndexDomainToXml(meshDomain.MeasureIndex, doc );
            meshNode.AppendChild(measureIndexNode);

            XmlNode vertexAxisNode = this.VertexAxisDomainToXml(meshDomain.VertexAxis, doc );
            meshNode.AppendChild(vertexAxisNode);

            XmlNode positionsNode = this.PositionsToXml(meshDomain.Positions, doc );
            meshNode.AppendChild(positionsNode);

            return meshNode;
        }

        /// <summary>
        /// Writes the layer color as A,R,G,B byte values, so opaque red becomes "255,255,0,0", then
        /// a Faces element with one Face child per Face3D.
        /// </summary>
        public XmlNode FaceDomainToXml(Face3DDomain faceDomain, XmlDocument doc )
        {
            XmlNode faceDomainNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.FaceLayer.Layer, null );

            if (faceDomain == null)
            {
                return faceDomainNode;
            }

            System.Windows.Media.Color color = faceDomain.Color;

            XmlNode colorNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.FaceLayer.Color, null );
            colorNode.InnerText = faceDomain.Color.A + "," + faceDomain.Color.R + "," + faceDomain.Color.G + "," + faceDomain.Color.B;
            faceDomainNode.AppendChild(colorNode);

            XmlNode facesNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.FaceLayer.Faces, null );
            // Faces is attached even when the Faces list is null, in which case it stays empty.
            faceDomainNode.AppendChild(facesNode);

            if (faceDomain.Faces != null)
            {
                foreach (Face3D item in faceDomain.Faces)
                {
                    XmlNode faceNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.FaceLayer.Face, null );
                    facesNode.AppendChild(faceNode);

                    XmlNode idNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.FaceLayer.Id, null );
                    idNode.InnerText = item.Id.ToString();
                    faceNode.AppendChild(idNode);

                    XmlNode indexNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.FaceLayer.Index, null );
                    indexNode.InnerText = item.Index.ToString();
                    faceNode.AppendChild( indexNode );
                    
                    XmlNode trianglesNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.FaceLayer.Trias, null );
                    // Only the first three triangle indices are written, as "i,j,k", so each face
                    // must hold at least three.
                    trianglesNode.InnerText = item.TriangleIndices[0] + "," + item.TriangleIndices[1] + "," + item.TriangleIndices[2];
                    faceNode.AppendChild(trianglesNode);
                }
            }

            return faceDomainNode;
        }

        /// <summary>
        /// Same layout as the face layer: color as "A,R,G,B", then one Line element per Line3D with
        /// its Id, its Index and its two endpoint indices as "a,b", for example "0,1".
        /// </summary>
        public XmlNode LineDomainToXml(Line3DDomain lineDomain, XmlDocument doc )
        {
            XmlNode lineDomainNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.LineLayer.Layer, null );

            if (lineDomain == null)
            {
                return lineDomainNode;
            }

            System.Windows.Media.Color color = lineDomain.Color;

            XmlNode colorNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.LineLayer.Color, null );
            colorNode.InnerText = lineDomain.Color.A + "," + lineDomain.Color.R + "," + lineDomain.Color.G + "," + lineDomain.Color.B;
            lineDomainNode.AppendChild(colorNode);

            XmlNode linesNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.LineLayer.Lines, null );
            lineDomainNode.AppendChild(linesNode);

            if (lineDomain.Lines != null)
            {
                foreach (Line3D item in lineDomain.Lines)
                {
                    XmlNode lineNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.LineLayer.Line, null );
                    linesNode.AppendChild(lineNode);

                    XmlNode idNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.LineLayer.Id, null );
                    idNode.InnerText = item.Id;
                    lineNode.AppendChild(idNode);

                    XmlNode indexNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.LineLayer.Index, null );
                    indexNode.InnerText = item.Index.ToString();
                    lineNode.AppendChild( indexNode );
                    
                    XmlNode vertexesNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.LineLayer.Vertexes, null );
                    // Only the first two vertex indices are written, so each line must hold at
                    // least two.
                    vertexesNode.InnerText = item.LineVertexes[0] + "," + item.LineVertexes[1];
                    lineNode.AppendChild(vertexesNode);
                }
            }

            return lineDomainNode;
        }

        /// <summary>
        /// Writes the layer color, then for each vertex its Id, its Visible flag and its
        /// FormulaArchivedText; this layer stores no coordinates.
        /// </summary>
        public XmlNode VertexDomainToXml(Vertex3DDomain vertexDomain, XmlDocument doc )
        {
            XmlNode vertexDomainNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.VertexLayer.Layer, null );

            if (vertexDomain == null)
            {
                return vertexDomainNode;
            }

            System.Windows.Media.Color color = vertexDomain.Color;

            XmlNode colorNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.VertexLayer.Color, null );
            colorNode.InnerText = vertexDomain.Color.A + "," + vertexDomain.Color.R + "," + vertexDomain.Color.G + "," + vertexDomain.Color.B;
            vertexDomainNode.AppendChild(colorNode);

            XmlNode vertexesNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.VertexLayer.Vertexes, null );
            vertexDomainNode.AppendChild(vertexesNode);

            if (vertexDomain.Vertexes != null)
            {
                foreach (Vertex3D item in vertexDomain.Vertexes)
                {
                    XmlNode vertexNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.VertexLayer.Vertex, null );
                    vertexesNode.AppendChild(vertexNode);

                    XmlNode idNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.VertexLayer.Id, null );
                    idNode.InnerText = item.Id;
                    vertexNode.AppendChild(idNode);

                    XmlNode visibleNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.VertexLayer.Visible, null );
                    visibleNode.InnerText = item.Visible.ToString();
                    vertexNode.AppendChild( visibleNode );
                    
                    XmlNode formulaNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.VertexLayer.Formula, null );
                    // The InnerText setter stores the value as text, so formula characters such as
                    // '<' or '&' are escaped on output.
                    formulaNode.InnerText = item.FormulaArchivedText;
                    vertexNode.AppendChild(formulaNode);
                }
            }
            return vertexDomainNode;
        }

        /// <summary>
        /// Writes one NodeIndex element per NodeIndex3D with its Id and integer NodeIndex; unlike
        /// the first three layers it has no color.
        /// </summary>
        public XmlNode NodeIndexDomainToXml(NodeIndex3DDomain nodeIndexDomain, XmlDocument doc )
        {
            XmlNode nodeIndexDomainNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.NodeIndexLayer.Layer, null );

            if (nodeIndexDomain == null)
            {
                return nodeIndexDomainNode;
            }

            XmlNode nodeIndexesNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.NodeIndexLayer.NodeIndexes, null );
            nodeIndexDomainNode.AppendChild(nodeIndexesNode);

            if (nodeIndexDomain.NodeIndexes != null)
            {
                foreach (NodeIndex3D item in nodeIndexDomain.NodeIndexes)
                {
                    XmlNode nodeIndexNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.NodeIndexLayer.NodeIndex, null );
                    nodeIndexesNode.AppendChild(nodeIndexNode);

                    XmlNode idNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.NodeIndexLayer.Id, null );
                    idNode.InnerText = item.Id;
                    nodeIndexNode.AppendChild(idNode);

                    // The value child uses the same label as its parent item, so each item is a
                    // NodeIndex element nested in a NodeIndex element.
                    XmlNode nodeIndex = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.NodeIndexLayer.NodeIndex, null );
                    nodeIndex.InnerText = item.NodeIndex.ToString();
                    nodeIndexNode.AppendChild(nodeIndex);
                }
            }

            return nodeIndexDomainNode;
        }

        /// <summary>
        /// Same structure as the node-index layer: one MeasureIndex element per MeasureIndex3D,
        /// holding its Id and integer MeasureIndex, with no color.
        /// </summary>
        public XmlNode MeasureIndexDomainToXml(MeasureIndex3DDomain measureIndexDomain, XmlDocument doc )
        {
            XmlNode measureIndexDomainNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.MeasureIndexLayer.Layer, null );

            if (measureIndexDomain == null)
            {
                return measureIndexDomainNode;
            }

            XmlNode measureIndexesNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.MeasureIndexLayer.MeasureIndexes, null );
            measureIndexDomainNode.AppendChild(measureIndexesNode);

            if (measureIndexDomain.MeasureIndexes != null)
            {
                foreach (MeasureIndex3D item in measureIndexDomain.MeasureIndexes)
                {
                    XmlNode measureIndexNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.MeasureIndexLayer.MeasureIndex, null );
                    measureIndexesNode.AppendChild(measureIndexNode);

                    XmlNode idNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.MeasureIndexLayer.Id, null );
                    idNode.InnerText = item.Id;
                    measureIndexNode.AppendChild(idNode);

                    // As with node indexes, the value child shares its parent's label, giving a
                    // MeasureIndex element inside a MeasureIndex element.
                    XmlNode measureIndex = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.MeasureIndexLayer.MeasureIndex, null );
                    measureIndex.InnerText = item.MeasureIndex.ToString();
                    measureIndexNode.AppendChild(measureIndex);
                }
            }

            return measureIndexDomainNode;
        }

        /// <summary>
        /// Writes each axis's Id and its ThetaX, ThetaY and ThetaZ as separate elements in the
        /// invariant culture, so 1.5 is always written as "1.5".
        /// </summary>
        public XmlNode VertexAxisDomainToXml(VertexAxis3DDomain vertexAxisDomain, XmlDocument doc )
        {
            XmlNode vertexAxisDomainNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.VertexAxisLayer.Layer, null );

            if (vertexAxisDomain == null)
            {
                return vertexAxisDomainNode;
            }

            XmlNode vertexAxisesNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.VertexAxisLayer.VertexAxises, null );
            vertexAxisDomainNode.AppendChild(vertexAxisesNode);

            if (vertexAxisDomain.VertexAxises != null)
            {
                foreach (VertexAxis3D item in vertexAxisDomain.VertexAxises)
                {
                    XmlNode vertexNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.VertexAxisLayer.VertexAxis, null );
                    vertexAxisesNode.AppendChild(vertexNode);

                    XmlNode idNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.VertexAxisLayer.Id, null );
                    idNode.InnerText = item.Id;
                    vertexNode.AppendChild(idNode);

                    XmlNode thetaXNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.VertexAxisLayer.ThetaX, null );
                    thetaXNode.InnerText = item.ThetaX.ToString(CultureInfo.InvariantCulture);
                    vertexNode.AppendChild(thetaXNode);

                    XmlNode thetaYNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.VertexAxisLayer.ThetaY, null );
                    thetaYNode.InnerText = item.ThetaY.ToString(CultureInfo.InvariantCulture);
                    vertexNode.AppendChild(thetaYNode);

                    XmlNode thetaZNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.VertexAxisLayer.ThetaZ, null );
                    thetaZNode.InnerText = item.ThetaZ.ToString(CultureInfo.InvariantCulture);
                    vertexNode.AppendChild(thetaZNode);
                }
            }
            return vertexAxisDomainNode;
        }

        /// <summary>
        /// Takes the sequence itself rather than a layer object. Each Position element gets its Id
        /// and its point as "X,Y,Z" in the invariant culture, for example "1.5,0,-2".
        /// </summary>
        public XmlNode PositionsToXml(IEnumerable<Position3D> positions, XmlDocument doc )
        {       
            XmlNode positionsNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.Position3D.Positions, null );      
            // A null sequence and an empty one both give an empty Positions element.
            if (positions == null)
            {
                return positionsNode;
            }

            foreach (Position3D item in positions)
            {
                XmlNode positionNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.Position3D.Position, null );
                positionsNode.AppendChild(positionNode);

                XmlNode idNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.Position3D.Id, null );
                idNode.InnerText = item.Id;
                positionNode.AppendChild( idNode );
                
                XmlNode pointNode = doc.CreateNode( XmlNodeType.Element, Model3DFileLabels.Position3D.Point3D, null );
                pointNode.InnerText = item.Point3D.X.ToString(CultureInfo.InvariantCulture) + "," + item.Point3D.Y.ToString(CultureInfo.InvariantCulture) + "," + item.Point3D.Z.ToString(CultureInfo.InvariantCulture);
                positionNode.AppendChild( pointNode );
            }
            return positionsNode;
        }
    }
}
