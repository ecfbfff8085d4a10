/*
 * Adds nothing to MeshObserverVisual3D; only its own type sets it apart.
 */
namespace JalneTec.Wpf3D.Core
{
    public class VertexHoverObserverVisual3D : MeshObserverVisual3D
    {
        public VertexHoverObserverVisual3D()
        {
        }
    }
}
