namespace ObdeVio
{
    /// <summary>
    /// Values are set explicitly, so reordering members keeps their numbers.
    /// </summary>
    public enum AxisStyle
    {
        XY = 0,
        YX = 1,
        XYZ = 2,
        YXZ = 3,
    }
}
