/*
 * Selects horizontal or vertical chart layout; Horizontal is 0, Vertical is 1.
 */
namespace ViewControl
{
    /// <summary>
    /// 图表方向(横、纵)
    /// </summary>
    public enum ChartDirection : int
    {
        Horizontal = 0,
        Vertical = 1,
    }
}
