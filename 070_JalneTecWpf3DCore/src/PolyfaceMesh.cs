/*
 * Holds the per-entity parsers for a DXF polyface mesh. Section creates a PolyfaceMesh on POLYLINE
 * and sends it every later pair of that entity. The subclass markers AcDbPolyFaceMeshVertex and
 * AcDbFaceRecord open a new MeshVertex or FaceRecord. Each other pair goes to the latest of each,
 * and each of those takes only its own codes and fills each slot once. All of them read the
 * current pair from the shared DXFReader host, and Release, called on SEQEND, files the mesh under
 * its parent handle.
 */
using System;
using System.Collections.Generic;
using System.Globalization;


namespace JalneTec.Wpf3D.Core
{
    /// <summary>
    /// One face from codes 71, 72 and 73, holding signed 1-based vertex indices; int.MaxValue marks
    /// an index not yet read. Other codes are ignored, so each record yields at most one triangle.
    /// </summary>
    internal class FaceRecord
    {
        private DXFReader host;

        public int Index1 { get; set; }
        public int Index2 { get; set; }
        public int Index3 { get; set; }
        public FaceRecord(DXFReader host)
        {
            this.host = host;
            this.Index1 = int.MaxValue;
            this.Index2 = int.MaxValue;
            this.Index3 = int.MaxValue;
        }
        public bool ParseNewPair()
        {
            // A complete record reports true without changing anything.
            if (int.MaxValue != this.Index1 && int.MaxValue != this.Index2 && int.MaxValue != this.Index3) { return true; }
            if (this.host == null) { Console.WriteLine("ERROR: HOST DXFREADER IS NULL"); return false; }
            int txtValue = 0;
            // Each index is set only the first time its code appears; a repeated code falls
            // through to false.
            if (71 == this.host.CurrentCode && int.MaxValue == this.Index1)
            {
                if (int.TryParse(host.CurrentValue, out txtValue)) { this.Index1 = txtValue; return true; }
                else { Console.WriteLine("ERROR: PARSE TXT TO int FAILED!"); return false; }
            }
            if (72 == this.host.CurrentCode && int.MaxValue == Index2)
            {
                if (int.TryParse(host.CurrentValue, out txtValue)) { this.Index2 = txtValue; return true; }
                else { Console.WriteLine("ERROR: PARSE TXT TO int FAILED!"); return false; }
            }
            if (73 == this.host.CurrentCode && int.MaxValue == Index3)
            {
                if (int.TryParse(host.CurrentValue, out txtValue)) { this.Index3 = txtValue; return true; }
                else { Console.WriteLine("ERROR: PARSE TXT TO int FAILED!"); return false; }
            }
            // Any other code returns false, which PolyfaceMesh ignores.
            return false;
        }
    }
    /// <summary>
    /// One vertex from codes 10, 20 and 30, with NaN marking a coordinate not yet read.
    /// </summary>
    internal class MeshVertex
    {
        private DXFReader host;
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public MeshVertex(DXFReader host)
        {
            this.host = host;
            this.X = double.NaN;
            this.Y = double.NaN;
            this.Z = double.NaN;
        }
        public bool ParseNewPair()
        {
            // Once all three coordinates are set, the vertex keeps them and reports true for every
            // later pair.
            if (!double.IsNaN(X) && !double.IsNaN(Y) && !double.IsNaN(Z)) { return true; }
            if (this.host == null) { Console.WriteLine("ERROR: HOST DXFREADER IS NULL"); return false; }
            double txtValue = 0.0;
            // If current pair is 10, meaning we are reading x
            if (10 == this.host.CurrentCode && double.IsNaN(X))
            {
                // TryParse uses the invariant culture, so the period is always the decimal separator
                // whatever the machine's settings.
                if (double.TryParse(host.CurrentValue, NumberStyles.Float, CultureInfo.InvariantCulture, out txtValue)) { X = txtValue; return true; }
                else { Console.WriteLine("ERROR: PARSE TXT TO DOUBLE FAILED!"); return false; }
            }
            else if (20 == this.host.CurrentCode && double.IsNaN(Y))
            {
                if (double.TryParse(host.CurrentValue, NumberStyles.Float, CultureInfo.InvariantCulture, out txtValue)) { Y = txtValue; return true; }
                else { Console.WriteLine("ERROR: PARSE TXT TO DOUBLE FAILED!"); return false; }
            }
            else if (30 == this.host.CurrentCode && double.IsNaN(Z))
            {
                if (double.TryParse(host.CurrentValue, NumberStyles.Float, CultureInfo.InvariantCulture, out txtValue)) { this.Z = txtValue; return true; }
                else { Console.WriteLine("ERROR: PARSE TXT TO DOUBLE FAILED!"); return false; }
            }
            return false;
        }
    }
    internal class PolyfaceMesh
    {
        private DXFReader host;
        /// <summary>
        /// Entity handle taken from the first code 5 pair. It becomes the key inside Element, so a
        /// mesh with a null ID makes AddMesh throw.
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// Owner handle taken from the first code 330 pair; meshes with the same value are grouped
        /// into one Element.
        /// </summary>
        public string ParentID { get; set; }
        List<MeshVertex> vertexes = new List<MeshVertex>();
        public List<MeshVertex> Vertexes { get { return this.vertexes; } }
        List<FaceRecord> faceRecords = new List<FaceRecord>();
        public List<FaceRecord> Faces { get { return this.faceRecords; } }
        /// <summary>
        /// Latest vertex and face record. Both stay set after the other kind begins, so a pair is
        /// offered to both and each keeps only its own codes.
        /// </summary>
        private MeshVertex currentVertex;
        private FaceRecord currentFaceRecord;

        public PolyfaceMesh(DXFReader host)
        {
            this.host = host;
        }
        public bool ParseNewPair()
        {
            if (this.host == null) { Console.WriteLine("ERROR: HOST DXFREADER IS NULL"); return false; }
            // Only the first code 5 and 330 pairs are taken; later ones, such as those in vertex
            // records, fall through to the current vertex and face.
            if (5 == this.host.CurrentCode && string.IsNullOrEmpty(this.ID))
            {
                this.ID = this.host.CurrentValue;
                return true;
            }
            if (330 == this.host.CurrentCode && string.IsNullOrEmpty(this.ParentID))
            {
                this.ParentID = this.host.CurrentValue;
                return true;
            }
            // A subclass marker starts a new record, and the marker pair itself is not passed on.
            if (100 == this.host.CurrentCode && this.host.CurrentValue.Equals("AcDbPolyFaceMeshVertex"))
            {
                this.currentVertex = new MeshVertex(this.host);
                this.vertexes.Add(this.currentVertex);
            }
            else if (100 == this.host.CurrentCode && this.host.CurrentValue.Equals("AcDbFaceRecord"))
            {
                this.currentFaceRecord = new FaceRecord(this.host);
                this.faceRecords.Add(this.currentFaceRecord);
            }
            else
            {
                if (this.currentVertex != null) { this.currentVertex.ParseNewPair(); }
                if (this.currentFaceRecord != null) { this.currentFaceRecord.ParseNewPair(); }
            }
            // Always true, whatever the vertex or face parsers returned.
            return true;
        }
        public void Release()
        {
            // A mesh with no owner handle is filed under the key NOID.
            if (string.IsNullOrEmpty(this.ParentID)) { this.ParentID = "NOID"; }
            // The first mesh for a parent creates its Element, and later ones join it. A repeated
            // mesh ID makes Dictionary.Add throw, which Load reports as false.
            if (this.host.Elements.ContainsKey(this.ParentID))
            {
                Element theElement = this.host.Elements[this.ParentID];
                theElement.AddMesh(this);
            }
            else
            {
                Element theElement = new Element();
                theElement.ID = this.ParentID;
                this.host.Elements.Add(theElement.ID, theElement);
                theElement.AddMesh(this);
            }
        }
    }

}
