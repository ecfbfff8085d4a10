/*
 * A MeshObserverVisual3D subclass that adds no members; its constructor does nothing beyond the
 * base.
 */
using System.Windows.Media.Media3D;
using JalneTec.Wpf3D.Domain;


namespace JalneTec.Wpf3D.Core
{
    using System.Diagnostics.Contracts;

    public class LineObserverVisual3D : MeshObserverVisual3D
    {
        public LineObserverVisual3D()
        {
        }
    }
}
