/*
 * Exposes IGES import through IMeshReader: GetMeshes hands reading to IgesFile and returns its
 * line meshes. It returns null rather than an empty sequence when ReadData reports failure.
 */
using System.Collections.Generic;
using JalneTec.Wpf3D.Domain;

namespace JalneTec.Wpf3D.Core
{
    public class ImportIGES : IMeshReader
    {
        private readonly string[] ext = { ".igs", ".iges" };
        public IEnumerable<Mesh3DDomain> GetMeshes(string fileName)
        {
            IgesFile igesFile = new IgesFile();
            bool bRet = igesFile.ReadData(fileName);
            if (bRet)
            {
                var lstMeshes = igesFile.GetLines();

                return lstMeshes;
            }
            return null;
        }

        public string[] Extension
        {
            get { return ext; }
        }
    }
}
