/*
 * Tells whether a template input value is a frequency or a power-of-two exponent for the end
 * frequency.
 */
namespace DORVAREN.Demarcate.AntiFilter
{
    public enum RangeValueType
    {
        UserDefine,
        EndFrequency
    }
}
