/*
 * Adds nothing to MeshObserverVisual3D and serves only as a separate type.
 */
namespace JalneTec.Wpf3D.Core
{
    public class FaceObserverVisual3D : MeshObserverVisual3D
    {
    }
}
