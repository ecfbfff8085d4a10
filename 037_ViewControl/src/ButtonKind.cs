
/*
 * Scroll-bar button or key that was hit; Non means none.
 */
namespace ViewControl
{
    public enum ButtonKind
    {
        Non = -1,
        Up = 0,
        Down = 1,
        Left = 2,
        Right = 3
    }
}
