/*
 * Reads a model from an Excel workbook. The sheet data comes back as text rows and blank rows are
 * dropped. BribeDex.Import parses the remaining rows into points, lines and triangles, and
 * BribeDex.Translate turns them into a single mesh.
 */
using JalneTec.Wpf3D.Domain;
using System;
using System.Diagnostics;
using System.Collections.Generic;

namespace JalneTec.Wpf3D.Core
{
    public class ImportDHExcel : IMeshReader
    {
        private Stopwatch sw = new Stopwatch();
        private readonly string[] ext = { ".xls", ".xlsx" };

        public IEnumerable<Mesh3DDomain> GetMeshes(string fileName)
        {
            // Stays null unless Import succeeds, so a parse failure returns null rather than an
            // empty list.
            List<Mesh3DDomain> meshes = null;
            try
            {
                var lines = GetFromExcelFile( fileName );
                List<string> readData = new List<string>();
                // If no rows come back, the null array makes this loop throw, and the catch below
                // returns null.
                foreach (var line in lines)
                {
                    // Rows that are null, empty or whitespace only are skipped; others are kept
                    // untrimmed.
                    if (line == null || string.IsNullOrEmpty(line.Trim()) || string.IsNullOrWhiteSpace(line.Trim()))
                    {
                    }
                    else
                    {
                        readData.Add(line);
                    }
                }

                if (lines != null)
                {
                    DHPoint[] points = null;
                    DHLine[] relations = null;
                    DHTriangle[] trias = null;
                    var isRead = BribeDex.Import(readData.ToArray(), out points, out relations, out trias);
                    if (isRead)
                    {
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

        private string[] GetFromExcelFile( string fileName )
        {
            var strings = MSOffice.MSExcel.GetModelData(fileName);

            return( strings?.ToArray() );
        }

        public string[] Extension
        {
            get
            {
                return ext;
            }
        }
    }
}
