/*
 * Declares two empty MeshObserverVisual3D subclasses, letting vertex and selected-face visuals be
 * told apart by type.
 */
using System.Windows.Controls;
using System.Windows.Media.Media3D;


namespace JalneTec.Wpf3D.Core
{
    public class VertexObserverVisual3D:MeshObserverVisual3D
    {
    }

    public class FaceSelectedObserverVisual3D : MeshObserverVisual3D
    {
    }
}
