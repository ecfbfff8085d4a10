/*
 * Declares the result codes for configuring the Agilent source and multimeter, and the AC or DC
 * wave types.
 */
using ObdeVio;
using  Algorithm;

namespace DORVAREN.Demarcate
{
    public enum AglientConfigResult
    {
        Success,
        OpenVISAFailed,
        FailedToConnectSource,
        FailedToConnectMultimeter,
        PrecisionTooHigh
    }

    public enum AgilentWaveType
    {
        AC,
        DC
    }
}
