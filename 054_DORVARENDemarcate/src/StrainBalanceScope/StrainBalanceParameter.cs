/*
 * Declares a parameter type that adds nothing to StrainValueParameter and inherits all its
 * members.
 */
using DORVAREN.Demarcate.StrainValue;

namespace DORVAREN.Demarcate.StrainBalanceScope
{
    class StrainBalanceParameter:StrainValueParameter
    {

    }
}
