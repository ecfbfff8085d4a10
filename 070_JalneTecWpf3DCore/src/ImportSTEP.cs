/*
 * Reads STEP files (.stp, .step) for IMeshReader: STEPReader imports the file, and on success a
 * one-entry list holds its shared-point mesh; on failure it returns null.
 */
using JalneTec.Wpf3D.Domain;
using System.Collections.Generic;

namespace JalneTec.Wpf3D.Core
{
    public class ImportSTEP : IMeshReader
    {
        private readonly string[] ext = new string[] { ".stp", ".step" };

        public IEnumerable<Mesh3DDomain> GetMeshes(string fileName)
        {
            STEPReader reader = new STEPReader();
            bool success = reader.Import(fileName);

            if (success)
            {
                return new List<Mesh3DDomain>(1) { reader.DumpBySharedPoints() }; //建立索引
            }
            return null;
        }

        public string[] Extension
        {
            get { return ext; }
        }


    }

}
