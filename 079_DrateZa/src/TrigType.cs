/*
 * Trigger conditions: none, open circuit, cyclic polarization, or above/below thresholds of
 * current, capacity or potential.
 */
namespace DrateZa
{
    /// <summary>
    /// 触发类型
    /// </summary>
    public enum TrigType
    {
        None,
        OpenCircuit,
        CyclicPolarization,
        GreaterThanI,
        SmallerThanI,
        GreaterThanCapacity,
        SmallerThanCapacity,
        GreaterThanE,
        SmallerThanE
    }
}
