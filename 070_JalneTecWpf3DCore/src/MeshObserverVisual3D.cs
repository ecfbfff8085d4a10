/*
 * A ModelVisual3D carrying a settable string Id; the face observer classes derive from it.
 */
using JalneTec.Wpf3D.Domain;
using System.Windows.Media.Media3D;
using JalneTec.Wpf3D.Framework;

namespace JalneTec.Wpf3D.Core
{
    public class MeshObserverVisual3D : ModelVisual3D
    {
        public string Id { get; set; }
    }
}
