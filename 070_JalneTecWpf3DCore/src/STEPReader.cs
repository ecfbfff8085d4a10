/*
 * Reads the DATA section of a STEP text file and turns its LINE entities into line segments.
 * Import skips lines until one equals "DATA;" and then feeds each following line into a
 * STEPEntity. Lines are joined until the text ends with ";", and the entity then parses its ID,
 * tag and top-level parameters. Finished entities that have a tag are indexed by ID, and LINE
 * entities are also kept in a separate list. After "ENDSEC;" or end of file, BuildGeometry follows
 * each LINE to its point and vector to get the start and end. GetLineEntities and
 * DumpBySharedPoints copy the segments into a Mesh3DDomain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Globalization;
using System.Windows.Media.Media3D;
namespace JalneTec.Wpf3D.Core
{
    /// <summary>
    /// STEP幾何檔讀取
    /// </summary>
    /// <remarks>
    /// 因為這個檔案是用逗號分隔而非空白，也不是固定格式的文字檔，所以用 C# 讀比較不麻煩。
    /// </remarks>
    class STEPReader
    {
        /// <summary>
        /// STEP檔中會出現這一行就表示DATA開始
        /// </summary>
        private const string TextStart = "DATA;";
        /// <summary>
        /// STEP檔中會出現這個標籤就表示DATA結束
        /// </summary>
        private const string TextEnd = "ENDSEC;";
        /// <summary>
        /// 線段的標籤
        /// </summary>
        private const string TextLine = "LINE";
        /// <summary>
        /// 描述的實體
        /// </summary>
        private Dictionary<int, STEPEntity> entites = new Dictionary<int, STEPEntity>();
        /// <summary>
        /// 找到的線段實體
        /// </summary>
        private List<STEPEntity> lineEnties = new List<STEPEntity>();
        /// <summary>
        /// 解出來的線段資訊
        /// </summary>
        private List<STEPLine3D> lines = new List<STEPLine3D>();
        /// <summary>
        /// 目前正在解的實體
        /// </summary>
        private STEPEntity currentEntity;
        /// <summary>
        /// 匯入STEP檔
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool Import(string fileName)
        {
            // The comparisons with "DATA;" and "ENDSEC;" are exact and untrimmed, so a marker line
            // with extra spaces is not recognised; without "DATA;" nothing is read.
            bool start = false;
            using (StreamReader reader = new StreamReader(fileName))
            {
                string text = null;
                while ((text = reader.ReadLine()) != null)
                {
                    if (!start)
                    {

                        if (text.Equals(TextStart))
                        {
                            start = true;
                        }
                    }
                    else
                    {
                        if (start && text.Equals(TextEnd))
                        {
                            break;
                        }

                        // An entity may span several lines: currentEntity stays set until its text
                        // ends with ';'. For example, "#10=LINE('',#5," followed by "#6);" becomes
                        // "#10=LINE('',#5,#6);".
                        if (currentEntity == null)
                        {
                            currentEntity = CreateEntity(text.Trim());
                        }
                        else
                        {
                            AppendEntityData(currentEntity, text.Trim());
                        }

                        if (currentEntity.IsCompleted)
                        {
                            // An entity with no '=' tag keeps a null Function and is dropped, but
                            // currentEntity is still cleared so that the next line starts a new
                            // entity.
                            if (!string.IsNullOrEmpty(currentEntity.Function))
                            {
                                // Dictionary.Add throws ArgumentException on a repeated ID. These
                                // collections are never cleared in this class, so each Import adds
                                // to what earlier calls stored.
                                entites.Add(currentEntity.ID, currentEntity);

                                // The tag is a whole word, so only an exact, case-sensitive "LINE"
                                // is kept for geometry; other tags are only stored for lookup.
                                if (currentEntity.Function.Equals(TextLine))
                                {
                                    lineEnties.Add(currentEntity);
                                }
                            }
                            currentEntity = null;
                        }
                    }
                }
            }
            // References are resolved only after the whole section is read, so a LINE may refer to
            // entities that appear after it in the file.
            BuildGeometry();
            // BuildLine never returns null and throws on bad data, so false here means the section
            // held no LINE entity.
            return lines != null && lines.Count > 0;
        }
        /// <summary>
        /// 取得所有線段
        /// </summary>
        /// <returns></returns>
        internal JalneTec.Wpf3D.Domain.Mesh3DDomain GetLineEntities()
        {
            JalneTec.Wpf3D.Domain.Mesh3DDomain meshDomain = new JalneTec.Wpf3D.Domain.Mesh3DDomain();
            List<Point3D> ps = new List<Point3D>();
            // Despite its name, this collection holds pairs of point indices, one pair per
            // segment, not triangles.
            System.Windows.Media.Int32Collection triagleIndex = new System.Windows.Media.Int32Collection();
            
            // Every segment adds its own two points, so shared endpoints appear twice. For
            // example, two segments give four points and the indices 0,1,2,3.
            for (int i = 0; i < lines.Count; i++)
            {
                ps.Add(lines[i].Start);
                ps.Add(lines[i].End);
                triagleIndex.Add(i * 2);
                triagleIndex.Add(i * 2 + 1);
            }

            // The indices point into ps in insertion order, so the collection returned by the
            // import is what Translate pairs them against.
            var mps = meshDomain.ImportPoint3DCollection(ps);
            var mls = LineHelper.Translate(mps, triagleIndex);
            meshDomain.ImportLine3DCollection(mls);

            return meshDomain;
        }

        /// <summary>
        /// 轉換出不會有重覆點的線模型
        /// </summary>
        /// <returns></returns>
        internal JalneTec.Wpf3D.Domain.Mesh3DDomain DumpBySharedPoints()
        {
            JalneTec.Wpf3D.Domain.Mesh3DDomain meshDomain = new JalneTec.Wpf3D.Domain.Mesh3DDomain();
            List<Point3D> ps = new List<Point3D>();
            System.Windows.Media.Int32Collection triagleIndex = new System.Windows.Media.Int32Collection();
            // Reuses a point already in ps when BribeDex.Find returns its position, and
            // appends the point when it returns -1. For example, lines A→B and B→C give the points
            // [A,B,C] and the indices 0,1,1,2.
            int position = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                position = BribeDex.Find(lines[i].Start, ps);
                if (-1 == position)
                {
                    ps.Add(lines[i].Start);
                    triagleIndex.Add(ps.Count - 1);
                }
                else
                {
                    triagleIndex.Add(position);
                }

                // End is looked up after Start may have been added, so if Find matches End to the
                // point just added, the segment gets the same index twice.
                position = BribeDex.Find(lines[i].End, ps);
                if (-1 == position)
                {
                    ps.Add(lines[i].End);
                    triagleIndex.Add(ps.Count - 1);
                }
                else
                {
                    triagleIndex.Add(position);
                }
            }
            var mps = meshDomain.ImportPoint3DCollection(ps);
            var mls = LineHelper.Translate(mps, triagleIndex);
            meshDomain.ImportLine3DCollection(mls);

            return meshDomain;
        }

        /// <summary>
        /// 產生一般模型的線模型
        /// </summary>
        /// <param name="lines"></param>
        /// <returns></returns>
        /// <remarks>
        /// 由於線是立面，不符合座標轉換時有指定 X/Y 平面的軸向，在線連在一起時，會看到一大堆錯綜複雜的線條，因此建議不要使用。
        /// </remarks>
        private Model3DGroup MakeWireframe(List<STEPLine3D> lines)
        {
            Model3DGroup model = new Model3DGroup();
            GeometryModel3D geometry = new GeometryModel3D();
            MeshGeometry3D mesh = new MeshGeometry3D();
            // All segments go into one mesh, three positions each, and no material is set here,
            // unlike the single-segment overload.
            foreach (var line in lines)
            {
                AppendLine(mesh, line);
            }
            geometry.Geometry = mesh;
            model.Children.Add(geometry);
            return model;
        }
        /// <summary>
        /// 產生一般模型的線模型
        /// </summary>
        /// <param name="lines"></param>
        /// <returns></returns>
        /// <remarks>
        /// 由於線是立面，不符合座標轉換時有指定 X/Y 平面的軸向，在線連在一起時，會看到一大堆錯綜複雜的線條，因此建議不要使用。
        /// </remarks>
        private GeometryModel3D MakeWireframe(STEPLine3D line)
        {
            GeometryModel3D geometry = new GeometryModel3D();
            MeshGeometry3D mesh = new MeshGeometry3D();
            Point3DCollection ps = new Point3DCollection();
            System.Windows.Media.Int32Collection triagleIndex = new System.Windows.Media.Int32Collection();
            // WPF 3D meshes hold only triangles, and the segment is stored as the triangle Start,
            // End, Start with indices 0,1,2, which has zero area.
            ps.Add(line.Start);
            triagleIndex.Add(triagleIndex.Count);
            ps.Add(line.End);
            triagleIndex.Add(triagleIndex.Count);
            ps.Add(line.Start);
            triagleIndex.Add(triagleIndex.Count);

            mesh.Positions = ps;
            mesh.TriangleIndices = triagleIndex;
            geometry.Geometry = mesh;
            // The front face is gray and the back face is black.
            geometry.Material = new DiffuseMaterial(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray));
            geometry.BackMaterial = new DiffuseMaterial(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black));
            return geometry;
        }

        /// <summary>
        /// 把線段放到模型中
        /// </summary>
        /// <param name="mesh"></param>
        /// <param name="line"></param>
        private void AppendLine(MeshGeometry3D mesh, STEPLine3D line)
        {
            mesh.Positions.Add(line.Start);
            // The new index equals TriangleIndices.Count, which matches the new position's index
            // only while Positions and TriangleIndices grow together. For example, after two
            // segments both hold six entries, so the next Start gets index 6.
            mesh.TriangleIndices.Add(mesh.TriangleIndices.Count);

            mesh.Positions.Add(line.End);
            mesh.TriangleIndices.Add(mesh.TriangleIndices.Count);

            mesh.Positions.Add(line.Start);
            mesh.TriangleIndices.Add(mesh.TriangleIndices.Count);
        }
        #region Entity Helper
        /// <summary>
        /// 建立一個實體來解析
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        private STEPEntity CreateEntity(string line)
        {
            // Append parses the entity as soon as its text ends with ';', so a one-line entity is
            // complete when it is returned.
            STEPEntity entity = new STEPEntity();
            entity.Append(line);
            return entity;
        }

        /// <summary>
        /// 把資料附加到實體中
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="line"></param>
        private void AppendEntityData(STEPEntity entity, string line)
        {
            entity.Append(line);
        }
        #endregion

        #region Entity Builder
        /// <summary>
        /// 把找到的實體解出來
        /// </summary>
        private void BuildGeometry()
        {
            // Lines come out in the order the LINE entities appeared in the file. Any lookup or
            // parse error inside BuildLine stops the loop and propagates out of Import.
            foreach (var item in lineEnties)
            {
                STEPLine3D line = BuildLine(item);
                if (line != null)
                {
                    lines.Add(line);
                }
            }
        }
        /// <summary>
        /// 把線實體解出來變成線段資訊
        /// </summary>
        /// <param name="lineEntity"></param>
        /// <returns></returns>
        private STEPLine3D BuildLine(STEPEntity lineEntity)
        {
            // For "#10=LINE('',#5,#6);" the parameters are "''", "#5" and "#6". Parameters[1]
            // names the start point and Parameters[2] names the vector; an ID that is not in
            // entites makes the indexer throw KeyNotFoundException.
            int pointID = GetID(lineEntity.Parameters[1]);
            STEPEntity pointEntity = entites[pointID];
            Point3D start = GetPoint3D(pointEntity.Parameters[1].Trim());

            int vectorID = GetID(lineEntity.Parameters[2].Trim());
            STEPEntity vectorEntity = entites[vectorID];
            // In the vector entity, Parameters[2] is the magnitude, parsed with the invariant
            // culture, and Parameters[1] names a direction entity whose Parameters[1] is the
            // "(x,y,z)" text.
            double vectorMagnitude = System.Convert.ToDouble(vectorEntity.Parameters[2], CultureInfo.InvariantCulture);
            int directionID = GetID(vectorEntity.Parameters[1].Trim());
            STEPEntity directionEntity = entites[directionID];
            Vector3D vectorDirection = GetVector3D(directionEntity.Parameters[1].Trim());

            // For example, start (0,0,0), direction (1,0,0) and magnitude 10 give end (10,0,0).
            // The direction is not normalised here, so a non-unit direction scales the length.
            Point3D end = start + vectorDirection * vectorMagnitude;

            return new STEPLine3D { Start = start, End = end };
        }
        /// <summary>
        /// 把字串轉成ID
        /// </summary>
        /// <param name="paramText"></param>
        /// <returns></returns>
        private int GetID(string paramText)
        {
            // The first character after trimming is dropped, so "#5" and " #5" both give 5. An
            // empty string makes Substring throw, and a non-numeric remainder throws
            // InvalidDataException.
            string idText = paramText.Trim().Substring(1);
            int id = 0;
            if (!int.TryParse(idText, out id))
            {
                throw new InvalidDataException();
            }

            return id;
        }

        /// <summary>
        /// 把字串轉成Point3D
        /// </summary>
        /// <param name="paramText"></param>
        /// <returns></returns>
        private Point3D GetPoint3D(string paramText)
        {
            // The first and last characters, the parentheses, are removed before splitting on
            // commas: "(1.5,2.,0.)" gives "1.5", "2." and "0.". Fewer than two parts makes ps[1]
            // throw.
            string[] ps = paramText.Substring(1, paramText.Length - 2).Split(new char[] { ',' });
            double x = 0.0d;
            // NumberStyles.Float accepts exponents such as "1.E-3"; AllowThousands has no effect,
            // because commas were already used for splitting.
            if (!double.TryParse(ps[0].Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out x))
            {
                throw new InvalidDataException();
            }
            double y = 0.0d;
            if (!double.TryParse(ps[1].Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out y))
            {
                throw new InvalidDataException();
            }
            double z = 0.0d;
            // A third component is optional; with only two parts z stays 0, which gives a point in
            // the XY plane.
            if (ps.Length >= 3 && !double.TryParse(ps[2].Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out z))
            {
                throw new InvalidDataException();
            }
            ps = null;
            return new Point3D(x, y, z);
        }
        /// <summary>
        /// 把字串轉成Vector3D
        /// </summary>
        /// <param name="paramText"></param>
        /// <returns></returns>
        private Vector3D GetVector3D(string paramText)
        {
            // Parts are not trimmed here. double.TryParse with its default styles accepts leading
            // and trailing white space, and the invariant culture is used.
            string[] ps = paramText.Substring(1, paramText.Length - 2).Split(new char[] { ',' });
            double x = 0.0d;
            if (!double.TryParse(ps[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out x))
            {
                throw new InvalidDataException();
            }
            double y = 0.0d;
            if (!double.TryParse(ps[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out y))
            {
                throw new InvalidDataException();
            }
            double z = 0.0d;
            // As in GetPoint3D, a missing third component leaves z at 0, and a value that does not
            // parse throws InvalidDataException.
            if (ps.Length >= 3 && !double.TryParse(ps[2], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out z))
            {
                throw new InvalidDataException();
            }

            return new Vector3D(x, y, z);
        }

        #endregion
        
        /// <summary>
        /// STEP實體
        /// </summary>
        private class STEPEntity
        {
            /// <summary>
            /// 這個實體整理後的資訊
            /// </summary>
            private string text;
            /// <summary>
            /// 這個實體的ID
            /// </summary>
            private int id;
            /// <summary>
            /// 這個實體的用途標籤
            /// </summary>
            private string function;
            /// <summary>
            /// 這個實體所有的參數
            /// </summary>
            private string[] parameters;
            /// <summary>
            /// 這個實體是否完成
            /// </summary>
            public bool IsCompleted
            {
                get {
                    if (string.IsNullOrEmpty(text))
                    {
                        return false;
                    }
                    
                    // Import trims every line before appending it, so trailing spaces after the
                    // ';' do not stop an entity from completing.
                    return text.EndsWith(";");
                }
            }
            /// <summary>
            /// 附加資料
            /// </summary>
            /// <param name="line"></param>
            public void Append(string line)
            {
                if (string.IsNullOrEmpty(text))
                {
                    text = line;
                }
                else
                {
                    // Lines are joined with nothing between them, so a number or ID split across
                    // two lines is rejoined directly.
                    text += line;
                }
                if (IsCompleted)
                {
                    // Build runs only once, on the Append that completes the text; the parsed
                    // values are not updated afterwards.
                    Build();
                }
            }
            /// <summary>
            /// 將資訊解出來
            /// </summary>
            private void Build()
            {
                //找數字
                string pattern = @"\w+";
                // '#' is not a word character, so for "#12=CARTESIAN_POINT(...)" the first match
                // is "12". A text that starts with a word instead fails TryParse and throws.
                System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(text, pattern);
                string idText = null;
                if (m.Success)
                {
                    idText = m.Value;

                    if (!int.TryParse(idText, out id))
                    {
                        throw new InvalidDataException();
                    }
                }
                else
                {
                    throw new InvalidDataException();
                }

                //暫存實體的用途標籤
                pattern = @"=\s*\w+";
                // The match covers the first '=' and the word after it, for example "=LINE"; the
                // next match strips the '='. Underscores are word characters, so "CARTESIAN_POINT"
                // stays whole.
                System.Text.RegularExpressions.Match m0 = System.Text.RegularExpressions.Regex.Match(text, pattern);

                //找英文的標籤
                pattern = @"\w+";
                System.Text.RegularExpressions.Match m1;
                if (m0.Success)
                {
                    m1 = System.Text.RegularExpressions.Regex.Match(m0.Value, pattern);
                    if (m0.Success)
                    {
                        function = m1.Value;
                    }
                }
                else
                {
                    // Without an '=' the method stops here, leaving function and parameters null,
                    // and Import then drops the entity.
                    return;
                }

                //找出括號內的內容
                int start = text.IndexOf('(') + 1;
                // The parameter text lies between the first '(' and the last ')':
                // "#7=VECTOR('',#8,10.);" gives "'',#8,10.".
                int end = text.LastIndexOf(')') - 1;
                string paramList = text.Substring(start, end - start + 1);
                bool isInBracket = false;
                int currentStart = 0;
                List<string> ps = new List<string>();
                // Commas split the text only outside brackets: "'',(1.,2.,3.)" becomes "''" and
                // "(1.,2.,3.)". The flag tracks a single level of brackets.
                for (int i = 0; i < paramList.Length; i++)
                {
                    if ('(' == paramList[i])
                    {
                        isInBracket = true;
                    }
                    else if(')' == paramList[i])
                    {
                        isInBracket = false;
                    }
                    else if (',' == paramList[i] && !isInBracket)
                    {
                        string temp = paramList.Substring(currentStart, i - currentStart);
                        ps.Add(temp);
                        currentStart = i + 1;
                    }
                }
                // The last parameter has no trailing comma, so it is added after the loop; when
                // the text ends with a comma, no empty final parameter is added.
                if (currentStart < paramList.Length)
                {
                    ps.Add(paramList.Substring(currentStart, paramList.Length - currentStart));
                }

                // Entries keep their spaces and quotes as written, so callers trim them before
                // parsing.
                parameters = ps.ToArray();
            }
            /// <summary>
            /// 實體的ID
            /// </summary>
            public int ID
            {
                get{ return id; }
            }
            /// <summary>
            /// 實體的用途標籤
            /// </summary>
            public string Function
            {
                get { return function; }
            }
            /// <summary>
            /// 實體內所有的參數
            /// </summary>
            public string[] Parameters
            {
                get { return parameters; }
            }

            public override string ToString()
            {
 	            return string.Format("ID: {0} - Function: {1}", id, function);
            }
        }
        /// <summary>
        /// 線的資訊
        /// </summary>
        private class STEPLine3D
        {
            /// <summary>
            /// 起點
            /// </summary>
            public Point3D Start { get; set; }
            /// <summary>
            /// 終點
            /// </summary>
            public Point3D End { get; set; }
        }
       
    }
}
