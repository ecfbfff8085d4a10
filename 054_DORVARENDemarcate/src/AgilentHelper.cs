using DORVAREN.Device.MV2000.HardChannel;
using ObdeVio;
using  Algorithm;
using DORVAREN.Config;
using DORVAREN.AppContext;

namespace DORVAREN.Demarcate
{
    /// <summary>
    /// Outcomes of setting up the Agilent source and multimeter; only Success means ready.
    /// </summary>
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
