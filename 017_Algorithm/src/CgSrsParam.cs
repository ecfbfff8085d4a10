/*
 * Gives the six SRS parameters explicit integer codes, from 0 to 5.
 */
using System.Xml.Serialization;

namespace Algorithm
{
    /// <summary>
    /// SRS参数
    /// </summary>
    public enum CgSrsParam
    {
        Octave = 0,
        LowBoundary=1,
        HighBoundary = 2,
        RefFrequency = 3,
        DampRatio = 4,
        BlowUp=5
    }
}
