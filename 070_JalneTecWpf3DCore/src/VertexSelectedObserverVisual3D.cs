/*
 * Adds nothing to MeshObserverVisual3D; only its own type sets it apart.
 */
namespace JalneTec.Wpf3D.Core
{
    public class VertexSelectedObserverVisual3D : MeshObserverVisual3D
    {

        public VertexSelectedObserverVisual3D()
        {
        }
    }
}
