/*
 * Menu display modes with fixed values; None is 0, the default.
 */
namespace ObdeVio
{
    public enum MenuShowType
    {
        None = 0,
        Both = 1,
        Measure = 2,
        Analysis = 3,
    }
}
