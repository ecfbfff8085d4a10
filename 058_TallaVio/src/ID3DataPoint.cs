/*
 * Declares a data point whose X, Y and Z values can be read and set.
 */
using System;

namespace TallaVio
{
    public interface ID3DataPoint
    {
        Double X { get; set; }
        Double Y { get; set; }
        Double Z { get; set; }
    }
}
