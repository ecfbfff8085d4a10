/*
 * Shared enumerations for calibration: mode, run status, scope, user commands, signal source
 * types, configuration file kinds and product variants.
 */
namespace DORVAREN.Demarcate
{
    public enum DemarcateMode
    {
        Auto = 0,
        Manual = 1
    }

    public enum DemarcateStatusEnum
    {
        Running = 0,
        Paused = 1,
        Stopped = 2
    }

    public enum DemarcateScope
    {
        ShuCai = 0,
        FirstOpsonin = 1,
        SecondOpsonin = 2,
        System = 3,
        // Chosen values (no file records them): the scopes the Is29Pzg checks name beside System.
        Local = 4,
        NonChannel = 5,
    }

    public enum Commander
    {
        /// <summary>
        /// Command values are explicit and run without gaps from 0 to 11.
        /// </summary>
        New = 0,
        Delete = 1,
        Start = 2,
        Pause = 3,
        Continue = 4,
        Stop = 5,
        Save = 6,
        Config = 7,
        Mapping = 8,
        Balance = 9,
        Correct = 10,
        Wave = 11
    }

    public enum SignalSourceType
    {
        DH43018 = 0,
        Agilent = 1,
        DH43019 = 2,
        /// <summary>
        /// No member has the value 3, so casting 3 to this type gives an unnamed value.
        /// </summary>
        ChnSignal = 4,
        Inside = 5,
        // Chosen values (no file records them); handed to the device as the source type.
        DH816 = 6,
        LockInAmp = 7,
        /// <summary>
        /// Unknown sits at 255, well apart from the named device values.
        /// </summary>
        Unknown = 255
    }

    internal enum DemarcateCfgFileType
    {
        /// <summary>
        /// Internal, so these file kinds are visible only inside this assembly.
        /// </summary>
        RunningFile = 0,
        Items = 1,
        Formula = 2,
        Map = 3,
        Template = 4,
        DemarcateSensor = 5,
        DemarcateSensorCfg = 6,
        SensorCalibration = 7,
        CalibrationData = 8,
        CalibrationResult = 9,
        ExportTemplate = 10,
        DH43018StrainExportTemplate = 11
    }

    public enum DemarcateVersion
    {
        Common = 0,
        LandaTro = 1,
        LorreRex = 2
    }
}
