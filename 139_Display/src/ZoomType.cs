/*
 * Named kinds of drag-box selection, starting from NONE at zero.
 */
namespace Display
{
    /// <summary>
    /// 拉框类型
    /// </summary>
    public enum ZOOMTYPE
    {
        NONE,
        HORIZONTAL,
        VERTICAL,
        HORANDVER,
        SELPOINT
    }
}
