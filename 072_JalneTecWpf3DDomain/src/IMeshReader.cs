/*
 * Reader contract: loads meshes from a file and lists the extensions it handles.
 */
using System.Collections.Generic;


namespace JalneTec.Wpf3D.Domain
{
    public interface IMeshReader
    {
        IEnumerable<Mesh3DDomain> GetMeshes(string fileName);
        string[] Extension { get; }
    }
}
