/*
 * Contract for checking a sequence of SignalModel items; returns nothing.
 */
using System.Collections.Generic;

namespace MilaRix
{
    internal interface ISignalsValidate
    {
        void Validate(IEnumerable<SignalModel> signals);
    }
}
