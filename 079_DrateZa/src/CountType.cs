/*
 * Internal two-value choice between linear and cyclic staircase counting.
 */
namespace DrateZa
{
    internal enum CountType
    {
        StaircaseLinear,
        StaircaseCyclic
    }
}
