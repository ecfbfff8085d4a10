/*
 * Five coordinate systems with fixed values; Rectangular is 0, the default value.
 */
namespace ObdeVio
{
    public enum CoordSystem
    {
        Rectangular = 0,
        Cylindrical = 1,
        Spherical = 2,
        Polar = 3,
        LogFreq = 4,
    }
}
