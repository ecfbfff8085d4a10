/*
 * Groups the fixed names of a model's XML form by the part of the model they describe: positions,
 * layers of node indexes, measure indexes, vertex axes, vertexes, lines and faces, plus meshes and
 * their controller. Each name is a static readonly field rather than a const, so code in other
 * assemblies reads the value at run time instead of copying it in at compile time.
 */
namespace JalneTec.Wpf3D.Core
{
    /// <summary>
    /// Model3D의 Xml표현을 위한 레이블 상수집합 구조체
    /// </summary>
    public struct Model3DFileLabels
    {
        #region Position3D
        public struct Position3D
        {
            public static readonly string Positions = "Positions";
            public static readonly string Position = "Position";
            /// <summary>
            /// Id has the same text in every group except MeshController, so a reader cannot tell
            /// the groups apart by this name alone.
            /// </summary>
            public static readonly string Id = "Id";
            public static readonly string Point3D = "Point3D";
        }
        #endregion

        #region NodeIndex Layer
        public struct NodeIndexLayer
        {
            /// <summary>
            /// Each layer group has a Layer name ending in "Layer" that differs from the Layer
            /// names of the other groups, unlike the shared item names.
            /// </summary>
            public static readonly string Layer = "NodeIndexLayer";
            public static readonly string NodeIndexes = "NodeIndexes";
            public static readonly string Id = "Id";
            public static readonly string NodeIndex = "NodeIndex";
        }
        #endregion
        #region MeaasureIndex Layer
        public struct MeasureIndexLayer
        {
            public static readonly string Layer = "MeasureIndexLayer";
            public static readonly string MeasureIndexes = "MeasureIndexes";
            public static readonly string Id = "Id";
            public static readonly string MeasureIndex = "MeasureIndex";
        }
        #endregion
        #region VertexAxis Layer
        public struct VertexAxisLayer
        {
            public static readonly string Layer = "VertexAxisLayer";
            public static readonly string VertexAxises = "VertexAxises";
            public static readonly string Id = "Id";
            public static readonly string VertexAxis = "VertexAxis";
            /// <summary>
            /// Angle names, one per axis, exist only for vertex axes.
            /// </summary>
            public static readonly string ThetaX = "ThetaX";
            public static readonly string ThetaY = "ThetaY";
            public static readonly string ThetaZ = "ThetaZ";
        }
        #endregion
        #region Vertex Layer
        public struct VertexLayer
        {
            public static readonly string Layer = "VertexLayer";
            /// <summary>
            /// VertexLayer.Vertexes and LineLayer.Vertexes have the same text, "Vertexes", so the
            /// two are told apart only by where they are used.
            /// </summary>
            public static readonly string Vertexes = "Vertexes";
            public static readonly string Vertex = "Vertex";
            public static readonly string Visible = "Visible";
            public static readonly string Id = "Id";
            public static readonly string Color = "Color";
            public static readonly string Formula = "Formula";
        }
        #endregion
        #region Line Layer
        public struct LineLayer
        {
            public static readonly string Layer = "LineLayer";
            /// <summary>
            /// Color and Index also recur with the same text across several groups, as Id does.
            /// </summary>
            public static readonly string Color = "Color";
            public static readonly string Lines = "Lines";
            public static readonly string Line = "Line";
            public static readonly string Id = "Id";
            public static readonly string Index = "Index";
            public static readonly string Vertexes = "Vertexes";
        }
        #endregion
        #region Face Fayer
        public struct FaceLayer
        {
            public static readonly string Layer = "FaceLayer";
            public static readonly string Color = "Color";
            public static readonly string Faces = "Faces";
            public static readonly string Face = "Face";
            public static readonly string Id = "Id";
            public static readonly string Index = "Index";
            public static readonly string Trias = "Trias";
        }
        #endregion
        #region MeshController
        public struct MeshController
        {
            public static readonly string Meshes = "Meshes";//MeshController
        }
        #endregion
        #region Mesh3D
        public struct Mesh3D
        {
            /// <summary>
            /// Unlike the layer groups, Mesh3D has no plural collection name; "Meshes" comes from
            /// MeshController.
            /// </summary>
            public static readonly string Mesh = "Mesh";
            public static readonly string Id = "Id";
            public static readonly string Index = "Index";
            public static readonly string Name = "Name";
            public static readonly string Center = "Center";
            public static readonly string CoordinateSystem = "CoordinateSystem";
            public static readonly string UnitType = "UnitType";
            public static readonly string Visible = "Visible";
        }
        #endregion
    }
}
