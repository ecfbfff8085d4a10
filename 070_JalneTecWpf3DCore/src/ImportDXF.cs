/*
 * Reads a .dxf file into mesh domains by trying up to three readers in turn and keeping the first
 * that yields something. DXFReader.Load must succeed first; otherwise null is returned rather than
 * an empty list. Next comes DxfFile's shared-point output, then each triangle model built by
 * DXFReader is passed to BribeDex.TranslateAsSharePosition, and last comes DxfLineImport's
 * segments. If all of them fail, the result is an empty list.
 */
using System;
using System.Collections.Generic;
using JalneTec.Wpf3D.Core;
using JalneTec.Wpf3D.Domain;
using System.Windows.Media.Media3D;
using System.Windows.Media;

namespace JalneTec.Wpf3D.Core
{
    public class ImportDXF:IMeshReader
    {
        private readonly string[] ext = { ".dxf" };
        public IEnumerable<Mesh3DDomain> GetMeshes(string fileName)
        {
            List<Mesh3DDomain> retList = new List<Mesh3DDomain>();
            DXFReader reader = new DXFReader();
            
            bool loadRC = reader.Load(fileName);
            if (loadRC == true)
            {
                Object obj = reader.OutputAsWPF();
                Model3DGroup group = obj as Model3DGroup;
                if (group != null)
                {
                    DxfFile file = new DxfFile();
                    if (file.ReadData(fileName))
                    {
                        retList.Add(file.DumpBySharedPoints());
                    }
                    if (retList.Count == 0)
                    {
                        foreach (GeometryModel3D geom in group.Children)
                        {
                            Mesh3DDomain dom = BribeDex.TranslateAsSharePosition(geom.Geometry as MeshGeometry3D);
                            if (dom != null)
                            { retList.Add(dom); }
                        }
                    }
                    // The line scan is the last fallback, and its parse errors are not caught
                    // here, so they reach the caller.
                    if (retList.Count == 0)
                    {
                        DxfLineImport line = new DxfLineImport();
                        if (line.Import(fileName))
                        {
                            retList.Add(line.DumpBySharedPoints());
                        }
                    }
                }
            }
            else { return null; }
            return retList;
        }
        public string[] Extension
        {
            get { return ext; }
        }


    }
}
