/*
 * Filter criteria; Non is -1, so the others number from 0.
 */
namespace GalnoDor
{
    public enum FilterType
    {
        Non = -1,
        MachineId,
        MeasureType,
        MeterageType,
        YBHType,
        CustomChnType,
        PointPosition
    }
}
