/*
 * Groups the polyface meshes that share a parent handle, keyed by mesh ID. Meshes builds a new
 * list on every read, and adding an ID that is already present throws.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;


namespace JalneTec.Wpf3D.Core
{
    internal class Element
    {
        public string ID { get; set; }
        private Dictionary<string, PolyfaceMesh> meshes;
        public List<PolyfaceMesh> Meshes { get { return this.meshes.Values.ToList(); } }
        public Element()
        {
            this.meshes = new Dictionary<string, PolyfaceMesh>();
        }
        public bool AddMesh(PolyfaceMesh mesh)
        {
            this.meshes.Add(mesh.ID, mesh);
            return true;
        }
    }
}
