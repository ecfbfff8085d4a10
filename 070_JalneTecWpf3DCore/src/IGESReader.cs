/*
 * Reads a fixed-column text file line by line, joins its P-tagged records into entities, and turns
 * the finished line and point entities into in-memory lists that can then be exported as a
 * Mesh3DDomain. Import drives the flow: a line's tag character decides whether the line is kept,
 * kept lines are joined into currentEntity until a ';' appears, and BuildGeometry then parses the
 * finished text into the lines or points list. The two lists and currentEntity live on the
 * instance. Import must therefore run before GetLineEntities or DumpBySharedPoints, and a second
 * Import on the same reader adds to what the first one read.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Media.Media3D;
using JalneTec.Wpf3D.Domain;

using System.Collections.Generic;

namespace JalneTec.Wpf3D.Core
{
    using System.Windows.Media;

    internal class IGESReader
    {
        /// <summary>
        /// Filled by BuildGeometry in file order; a segment's position in this list fixes its index
        /// pair in GetLineEntities.
        /// </summary>
        private List<IGESLine3D> lines = new List<IGESLine3D>();
        /// <summary>
        /// Filled from type-116 records; of the export methods, only DumpBySharedPoints includes
        /// these points.
        /// </summary>
        private List<IGESPoint3D> points = new List<IGESPoint3D>();

        /// <summary>
        /// Text of one record as it is assembled over one or more file lines; Index is the entity
        /// number that every appended line must repeat.
        /// </summary>
        private class IGESEntity
        {
            public int Index { get; set; }

            public string Data { get; set; }

            /// <summary>
            /// True as soon as any ';' appears in the joined text, which is how Import decides that
            /// the record is finished.
            /// </summary>
            public bool IsCompleted
            {
                get
                {
                    return this.Data.Contains(';');
                }
            }

            /// <summary>
            /// Reads the entity type as the integer before the first comma, so "110,0,0,0,1,2,3;"
            /// gives 110. int.TryParse accepts the spaces that pad the field, but an incomplete
            /// record or a non-numeric first field throws InvalidDataException.
            /// </summary>
            public int GetGeometryType()
            {
                if (!this.IsCompleted)
                {
                    throw new InvalidDataException();
                }

                string[] split = this.Data.Split(new char[] { ',' });
                int result = 0;
                bool bRet = int.TryParse(split[0], out result);
                split = null;
                if (!bRet)
                {
                    throw new InvalidDataException();
                }

                return result;
            }
        }

        private class IGESLine3D
        {
            public Point3D Start { get; set; }

            public Point3D End { get; set; }
        }

        internal class IGESPoint3D
        {
            internal Point3D XYZ { get; set; }
        }

        private const char S = 'S';

        private const char G = 'G';

        private const char D = 'D';

        private const char P = 'P';

        private const char T = 'T';

        /// <summary>
        /// Expected width of every line; a line of another width is only reported to the console
        /// and is still parsed, because the column math below counts back from the line's end.
        /// </summary>
        private const int FixedLength = 80;

        /// <summary>
        /// Record still waiting for its ';', and null between records. It outlives Import, so a
        /// file that ends mid-record leaves it set for the next call.
        /// </summary>
        private IGESEntity currentEntity;

        /// <summary>
        /// Returns true when at least one segment or point is held after reading, including any
        /// kept from earlier calls.
        /// </summary>
        internal bool Import(string fileName)
        {
            using (StreamReader sr = new StreamReader(fileName))
            {
                string line = null;
                // Reading stops at end of file or at the first empty line, so anything after a
                // blank line is ignored.
                while (((line = sr.ReadLine()) != null) && !string.IsNullOrEmpty(line))
                {
                    if (FixedLength != line.Length)
                    {
                        Console.WriteLine("Warnning: line length is NOT {0}", FixedLength);
                        Console.WriteLine(line);
                    }

                    // GetTag needs at least 8 characters; a shorter non-empty line makes Substring
                    // throw.
                    char tag = this.GetTag(line);

                    // Only P-tagged lines are gathered; lines with any other tag are skipped
                    // without checks.
                    if (P == tag)
                    {
                        // With no open record the line starts one; otherwise it continues the open
                        // record and must carry the same entity index.
                        if (this.currentEntity == null)
                        {
                            this.currentEntity = CreateEntity(line);
                        }
                        else
                        {
                            AppendEntityData(this.currentEntity, line);
                        }

                        // Completion is tested after every line, so a record whose first line
                        // already holds ';' is built at once. Clearing currentEntity afterwards
                        // makes the next P line start a fresh record.
                        if (currentEntity.IsCompleted)
                        {
                            BuildGeometry(currentEntity);
                            this.currentEntity = null;
                        }
                    }
                }
            }
            return (lines != null && lines.Count > 0) || (0 < points.Count);
        }

        /// <summary>
        /// Exports each stored segment with its own two positions and does not merge shared
        /// endpoints: segment i gets positions 2i and 2i+1, so two segments give four positions and
        /// indices 0,1,2,3. Stored points are not included.
        /// </summary>
        internal Mesh3DDomain GetLineEntities()
        {
            Mesh3DDomain lineGroup = new Mesh3DDomain();
            List<Point3D> lstPositions = new List<Point3D>();
            Int32Collection indexCollection = new Int32Collection();
            for (int i = 0; i < lines.Count; i++)
            {
                lstPositions.Add(lines[i].Start);
                lstPositions.Add(lines[i].End);

                indexCollection.Add(i * 2);
                indexCollection.Add(i * 2 + 1);
            }

            // ImportPoint3DCollection runs first because LineHelper.Translate pairs the index
            // collection with the positions it returns, and those indices count along lstPositions
            // in the order built above.
            IList<Position3D> positions = lineGroup.ImportPoint3DCollection(lstPositions);
            List<Line3D> lstLine3D = LineHelper.Translate(positions, indexCollection);

            lineGroup.ImportLine3DCollection(lstLine3D);

            return lineGroup;
        }

        /// <summary>
        /// Like GetLineEntities, but a point already found via BribeDex.Find is reused. For example,
        /// lines A-B and B-C give positions A,B,C and indices 0,1,1,2.
        /// </summary>
        internal Mesh3DDomain DumpBySharedPoints()
        {
            Mesh3DDomain lineGroup = new Mesh3DDomain();
            List<Point3D> lstPositions = new List<Point3D>();
            Int32Collection indexCollection = new Int32Collection();
            for (int i = 0; i < lines.Count; i++)
            {
                // StartPoint
                int index = BribeDex.Find(lines[i].Start, lstPositions);
                // A result of -1 means no match yet, so the point is appended and its new slot,
                // Count - 1, becomes the index; otherwise the earlier slot is reused.
                if (-1 == index)
                {
                    lstPositions.Add(lines[i].Start);
                    indexCollection.Add(lstPositions.Count - 1);
                }
                else
                {
                    indexCollection.Add(index);
                }

                // EndPoint
                index = BribeDex.Find(lines[i].End, lstPositions);
                if (-1 == index)
                {
                    lstPositions.Add(lines[i].End);
                    indexCollection.Add(lstPositions.Count - 1);
                }
                else
                {
                    indexCollection.Add(index);
                }
            }

            IList<Position3D> positions = lineGroup.ImportPoint3DCollection(lstPositions);
            List<Line3D> lstLine3D = LineHelper.Translate(positions, indexCollection);

            lineGroup.ImportLine3DCollection(lstLine3D);

            // Points go in through a second ImportPoint3DCollection call, after the line
            // positions, and the list it returns is not kept here.
            if (0 < points.Count)
            {
                List<Point3D> lstPoints = new List<Point3D>();
                foreach (var item in points)
                {
                    lstPoints.Add(item.XYZ);
                }

                lineGroup.ImportPoint3DCollection(lstPoints);
            }

            return lineGroup;
        }

        private Model3DGroup MakeWireframe(List<IGESLine3D> lines)
        {
            Model3DGroup model = new Model3DGroup();
            GeometryModel3D gm = new GeometryModel3D();
            MeshGeometry3D mesh = new MeshGeometry3D();

            foreach (var line in lines)
            {
                this.AppendLine(mesh, line);
            }

            gm.Geometry = mesh;
            model.Children.Add(gm);

            return model;
        }

        private GeometryModel3D MakeWireframe(IGESLine3D line)
        {
            GeometryModel3D gm = new GeometryModel3D();
            MeshGeometry3D mesh = new MeshGeometry3D();

            Point3DCollection pc = new Point3DCollection();
            Int32Collection ic = new Int32Collection();

            pc.Add(line.Start);
            ic.Add(ic.Count);

            pc.Add(line.End);
            ic.Add(ic.Count);

            pc.Add(line.Start);
            ic.Add(ic.Count);

            mesh.Positions = pc;
            mesh.TriangleIndices = ic;

            gm.Geometry = mesh;

            gm.Material = new DiffuseMaterial(new SolidColorBrush(Colors.Gray));
            gm.BackMaterial = new DiffuseMaterial(new SolidColorBrush(Colors.Black));

            return gm;
        }

        private void AppendLine(MeshGeometry3D mesh, IGESLine3D line)
        {
            mesh.Positions.Add(line.Start);
            mesh.TriangleIndices.Add(mesh.TriangleIndices.Count);

            mesh.Positions.Add(line.End);
            mesh.TriangleIndices.Add(mesh.TriangleIndices.Count);

            mesh.Positions.Add(line.Start);
            mesh.TriangleIndices.Add(mesh.TriangleIndices.Count);
        }

        /// <summary>
        /// Starts a record from a line's entity-index field and its data columns.
        /// </summary>
        private IGESEntity CreateEntity(string line)
        {
            return new IGESEntity() { Index = this.GetEntityIndex(line), Data = this.GetEntityData(line) };
        }

        /// <summary>
        /// A continuation line whose index field differs from the open record's index throws
        /// InvalidDataException, so records cannot interleave.
        /// </summary>
        private void AppendEntityData(IGESEntity entity, string line)
        {
            if (entity.Index != this.GetEntityIndex(line))
            {
                throw new InvalidDataException();
            }

            // Data columns are joined as they are, padding included; the parsers rely on TryParse
            // accepting the surrounding spaces.
            entity.Data += this.GetEntityData(line);
        }

        /// <summary>
        /// The tag is the first character of the last 8 columns, upper-cased so that 'p' and 'P'
        /// both match; on an 80-column line it is the character at offset 72.
        /// </summary>
        private char GetTag(string line)
        {
            string tag = line.Substring(line.Length - 8);
            char t = tag.ToUpper()[0];
            return t;
        }

        private int GetLineNumber(string line)
        {
            string tag = line.Substring(line.Length - 8);

            string num = tag.Substring(1);
            int lineNo = 0;
            bool bRet = int.TryParse(num, out lineNo);

            if (!bRet)
            {
                throw new InvalidDataException();
            }

            return lineNo;
        }

        /// <summary>
        /// The entity index is the 8 columns just before the tag block, offsets 64 to 71 on an
        /// 80-column line; a blank or non-numeric field throws InvalidDataException.
        /// </summary>
        private int GetEntityIndex(string line)
        {
            string index = line.Substring(line.Length - 16, 8);
            int indexNumber = 0;

            bool bRet = int.TryParse(index, out indexNumber);

            if (!bRet)
            {
                throw new InvalidDataException();
            }

            return indexNumber;
        }

        /// <summary>
        /// Everything before the last 16 columns is data, which is 64 characters on an 80-column
        /// line.
        /// </summary>
        private string GetEntityData(string line)
        {
            return line.Substring(0, line.Length - 16);
        }

        /// <summary>
        /// Dispatches on the record's type number: 110 adds a segment, 116 adds a point, and any
        /// other type is dropped without error.
        /// </summary>
        private void BuildGeometry(IGESEntity entity)
        {
            const int IGESLine = 110;

            const int IGESPoint = 116;

            switch (entity.GetGeometryType())
            {
                case IGESLine:
                    IGESLine3D line = this.BuildLine(entity);
                    if (line != null)
                    {
                        this.lines.Add(line);
                    }
                    break;
                case IGESPoint:
                    IGESPoint3D point = this.BuildPoint(entity);
                    if (point != null)
                    {
                        this.points.Add(point);
                    }
                    break;
            }
        }

        /// <summary>
        /// Reads fields 1 to 6 after the type as start X, Y, Z and end X, Y, Z, so
        /// "110,0,0,0,1,2,3;" gives a segment from (0,0,0) to (1,2,3). A non-numeric field throws
        /// InvalidDataException, fewer than seven fields make the indexing throw, and extra fields
        /// are ignored.
        /// </summary>
        private IGESLine3D BuildLine(IGESEntity entity)
        {
            if (!entity.IsCompleted)
            {
                throw new InvalidDataException();
            }

            string[] split = entity.Data.Split(new char[] { ',', ';' });

            double x1 = 0;
            // Coordinates are parsed with the invariant culture, so '.' is always the decimal mark.
            if (!double.TryParse(split[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x1))
            {
                throw new InvalidDataException();
            }

            double y1 = 0;
            if (!double.TryParse(split[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y1))
            {
                throw new InvalidDataException();
            }

            double z1 = 0;
            if (!double.TryParse(split[3], NumberStyles.Float, CultureInfo.InvariantCulture, out z1))
            {
                throw new InvalidDataException();
            }

            double x2 = 0;
            if (!double.TryParse(split[4], NumberStyles.Float, CultureInfo.InvariantCulture, out x2))
            {
                throw new InvalidDataException();
            }

            double y2 = 0;
            if (!double.TryParse(split[5], NumberStyles.Float, CultureInfo.InvariantCulture, out y2))
            {
                throw new InvalidDataException();
            }

            double z2 = 0;
            if (!double.TryParse(split[6], NumberStyles.Float, CultureInfo.InvariantCulture, out z2))
            {
                throw new InvalidDataException();
            }

            split = null;

            IGESLine3D line = new IGESLine3D();
            line.Start = new Point3D(x1, y1, z1);
            line.End = new Point3D(x2, y2, z2);
            // Only the start coordinates are written to the console.
            Console.WriteLine("Point:{0}-{1} - {2}", x1, y1, z1);
            return line;
        }

        /// <summary>
        /// Reads fields 1 to 3 as X, Y, Z, so "116,4,5,6;" gives (4,5,6); any later fields are not
        /// read.
        /// </summary>
        private IGESPoint3D BuildPoint(IGESEntity entity)
        {
            if (!entity.IsCompleted)
            {
                throw new InvalidDataException();
            }

            // Splitting on ';' as well as ',' keeps the terminator off Z when it is the last field.
            string[] split = entity.Data.Split(new char[] { ',', ';' });

            double x1 = 0;
            if (!double.TryParse(split[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x1))
            {
                throw new InvalidDataException();
            }

            double y1 = 0;
            if (!double.TryParse(split[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y1))
            {
                throw new InvalidDataException();
            }

            double z1 = 0;
            if (!double.TryParse(split[3], NumberStyles.Float, CultureInfo.InvariantCulture, out z1))
            {
                throw new InvalidDataException();
            }

            split = null;

            IGESPoint3D pt = new IGESPoint3D();
            pt.XYZ = new Point3D(x1, y1, z1);

            return pt;
        }
    }
}
