/*
 * Declares the enumerations for the editing mode, the view layout and the camera actions, plus
 * delegate types that report a new editing type or view type; each enumeration numbers its members
 * from zero in declaration order.
 */
namespace JalneTec.Wpf3D.Core
{


    public enum EditingType
    {
        Mesh = 0,
        Face,
        Line,
        Vertex
    }
    public delegate void EditingTypeChangedHandler(EditingType type);

    public enum ViewType
    {
        Perspective = 0,
        Front,
        Top,
        Right,
        Four
    }

    public delegate void ViewTypeChangedHandler(ViewType type);
    public enum CameraHandlerType
    {
        ZoomIn = 0,
        ZoomOut,
        ZoomExtents,
        ResetCamera,
        IsMovePan,
        IsZoomRect,
        MoveLeft,
        MoveRight,
        MoveUp,
        MoveDown,
        RotateLeft,
        RotateRight,
        RotateUp,
        RotateDown
    }
}
