// The channel parameter ids the settings controls hand to ModifyParameter, BindCombobox and BindTextBox
// under the names of older hardware libraries. No file holds these sets; each name points at the show id
// (Channel.ParamShowDefine, as Channel.HardChannel.ChannelParameterIds names them) of the same parameter.
using Channel;

namespace DORVAREN.Demarcate
{
    internal static class DemarcatingParameterType
    {
        public const int DT_BRIDGE_TYPE = ParamShowDefine.SHOW_STRAIN_BRIDGETYPE;
        public const int DT_BRIDGE_VOLTAGE = ParamShowDefine.SHOW_STRAIN_BRIDGEVOLTAGE;
        public const int DT_FILTER_BANDWIDTH = ParamShowDefine.SHOW_CHANNEL_ANTIFILTER;
        public const int DT_INPUT_METHOD = ParamShowDefine.SHOW_CHANNEL_INPUTMODE;
    }

    internal static class ParamName
    {
        public const int PLTY_CurrBU = ParamShowDefine.SHOW_STRAIN_BRIDGETYPE;
        public const int PLTY_BRGV = ParamShowDefine.SHOW_STRAIN_BRIDGEVOLTAGE;
        public const int PSmp_HighPass = ParamShowDefine.SHOW_CHANNEL_ANTIFILTER;
        public const int PSmp_InPutType = ParamShowDefine.SHOW_CHANNEL_INPUTMODE;
    }

    internal static class DORVARENHardwareParameter
    {
        public const int BRIDGE_MODE = ParamShowDefine.SHOW_STRAIN_BRIDGETYPE;
        public const int BRIDGE_EXCITATION_VOLTAGE = ParamShowDefine.SHOW_STRAIN_BRIDGEVOLTAGE;
        public const int ANALOG_HIGH_PASS_FILTER = ParamShowDefine.SHOW_CHANNEL_UPFREQ;
        public const int ANALOG_LOW_PASS_FILTER = ParamShowDefine.SHOW_CHANNEL_ANTIFILTER;
        public const int SCOPE = ParamShowDefine.SHOW_CHANNEL_FULLVALUE;
        public const int BRIDGE_LEAD_RESISTANCE = ParamShowDefine.SHOW_STRAIN_LEAD;
        public const int STRAIN_RESISTANCE = ParamShowDefine.SHOW_STRAIN_GAUGE;
    }

    internal static class ShowParamType
    {
        public const int InputType = ParamShowDefine.SHOW_CHANNEL_INPUTMODE;
        public const int FFTUpperFreqs = ParamShowDefine.SHOW_CHANNEL_UPFREQ;
        public const int AntiFilter = ParamShowDefine.SHOW_CHANNEL_ANTIFILTER;
        public const int Coffie = ParamShowDefine.SHOW_STRAIN_SENSECOEF;
    }

    internal static class ChnIdxDef
    {
        public const int CHNINDEX_INPUT_TYPE = ParamShowDefine.SHOW_CHANNEL_INPUTMODE;
        public const int CHNINDEX_SCOPE_VALUE = ParamShowDefine.SHOW_CHANNEL_FULLVALUE;
        public const int CHNINDEX_ANTI_ALIASEMENT = ParamShowDefine.SHOW_CHANNEL_ANTIFILTER;
    }

    /// <summary>
    /// The range (scope) parameter, as the strain fine-tune and amplifier files name it.
    /// </summary>
    internal static class FineTuneName
    {
        public const int STRAIN = ParamShowDefine.SHOW_CHANNEL_FULLVALUE;
    }

    internal static class AmpParamEnum
    {
        public const int APM_GAIN = ParamShowDefine.SHOW_CHANNEL_FULLVALUE;
    }

    internal static class ChannelPropertyName
    {
        public const int StrainType = ParamShowDefine.SHOW_CHANNEL_FULLVALUE;
    }

    /// <summary>
    /// The strain-gauge measure type (Channel.MEASURE_TYPE) under the names the strain files use.
    /// </summary>
    internal static class AnalysisType
    {
        public const int AT_STRAIN = (int)MEASURE_TYPE.MEASURE_TYPE_STRAINMETER;
    }

    /// <summary>
    /// The force-test measure type of the sensor calibration test, as its twin SensorCalibrationControl
    /// passes it (GetShowParamList(.., 2), MeasureType = 2): the strain-gauge channel type.
    /// </summary>
    internal static class FormulaDefines
    {
        public const int MEASURE_FORCE_TEST = (int)MEASURE_TYPE.MEASURE_TYPE_STRAINMETER;
    }

    /// <summary>
    /// The adapter (amplifier) channel type parameter that the backup restores: the show id DemarcateParameter
    /// changes the channel type with (101).
    /// </summary>
    internal static class EM_SET_ADP_PARAM
    {
        public const int en_SET_ADP_Drive_TYPE = ParamShowDefine.SHOW_CHANNEL_TYPE;
    }

    /// <summary>
    /// The sampling modes the hardware reports (GetSampleMode): 1 transient, 2 continuous (long record),
    /// 3 the third mode, as StrainBalanceScopeControl and GroupChannelManage map them.
    /// </summary>
    internal enum SampleMode
    {
        TransientRecord = 1,
        LongRecord = 2,
        Trigger = 3
    }

    internal static class eMeasureType
    {
        public const int eMT_STRAIN = (int)MEASURE_TYPE.MEASURE_TYPE_STRAINMETER;
    }

    /// <summary>
    /// Calibration items whose template is read by name.
    /// </summary>
    internal enum DemarcateType
    {
        SensorMagLinear
    }

    /// <summary>
    /// Report font colours as OfficeReport takes them (ARGB), black as the other parameter sets write it.
    /// </summary>
    internal static class ColorEnum
    {
        public const int Black = unchecked((int)0xFF000000);
    }
}

namespace DHLabEquipCtrLib
{
    /// <summary>
    /// Sampling mode the voltage nonlinear parameters save (ADemarcateDeviceParameter.SampleMode: 1 single,
    /// 2 two-fold and 8 eight-fold average). Chosen value, no file records it: single sampling. It is written
    /// to the template and the report only.
    /// </summary>
    internal enum EHPSampleMode
    {
        HPSampleModeE = 1
    }


    internal static class EParameterID
    {
        public const int PAM_HP_PGA = ParamShowDefine.SHOW_CHANNEL_INPUTMODE;
        public const int PAM_UPPER_FREQ = ParamShowDefine.SHOW_CHANNEL_UPFREQ;
        public const int PAM_VOLT_RANGE = ParamShowDefine.SHOW_CHANNEL_FULLVALUE;
    }
}
