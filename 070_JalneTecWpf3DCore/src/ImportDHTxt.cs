/*
 * Reads a model from a plain text file in the same steps as the Excel reader: non-blank lines go
 * to BribeDex.Import, and on success BribeDex.Translate builds the one mesh that is returned.
 */
using JalneTec.Wpf3D.Domain;
using System;
using System.Collections.Generic;
using System.IO;

namespace JalneTec.Wpf3D.Core
{
    /// <summary>
    /// 메모장으로 만든 3D 모델 정보를 3D 뷰로 변환하기 위한 객체
    /// </summary>
    public class ImportDHTxt : IMeshReader
    {
        private readonly string[] ext = { ".txt" };

        public IEnumerable<Mesh3DDomain> GetMeshes(string fileName)
        {
            // Remains null when the file is missing or Import fails; any exception also returns
            // null.
            List<Mesh3DDomain> meshes = null;
            try
            {
                if (File.Exists(fileName))
                {
                    var lines = File.ReadAllLines(fileName);
                    List<string> readData = new List<string>();
                    foreach (var line in lines)
                    {
                        // Blank and whitespace-only lines are dropped, while kept lines keep their
                        // original spacing.
                        if (line == null || string.IsNullOrEmpty(line.Trim()) || string.IsNullOrWhiteSpace(line.Trim()))
                        {
                        }
                        else
                        {
                            readData.Add(line);
                        }
                    }
                    DHPoint[] points = null;
                    DHLine[] relations = null;
                    DHTriangle[] trias = null;
                    var isRead = BribeDex.Import(readData.ToArray(), out points, out relations, out trias);
                    if (isRead)
                    {
                        // On success the list always holds exactly one mesh.
                        meshes = new List<Mesh3DDomain>(1);
                        var mesh = BribeDex.Translate(points, relations, trias);
                        meshes.Add(mesh);
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }

            return meshes;
        }

        public string[] Extension
        {
            get { return ext; }
        }
    }//End Class
}
