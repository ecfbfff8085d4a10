using ObdeVio;
using Algorithm;
using System.Windows.Forms;

namespace DORVAREN.Demarcate
{
    /// <summary>
    /// Bridge wiring and polarity the strain source can simulate.
    /// </summary>
    public enum StrainSourceBridgeType
    {
        PositiveFull = 0,
        PositiveHalf = 1,
        PositiveQuarter = 2,
        NegativeFull = 3,
        NegativeHalf = 4,
        NegativeQuarter = 5,
        // Chosen value (no file records it); handed to the device as the bridge type.
        Auto = 6
    }

    public enum StrainSourceMeasureType
    {
        Strain = 0,
        Voltage = 1
    }

    /// <summary>
    /// Numbering starts at 6; these values are kept explicit and distinct.
    /// </summary>
    public enum VoltageSourceType
    {
        InnerPositive = 6,
        InnerNegative = 7,
        OuterAC = 8
    }
}
