// The algorithm, group, signal-type and status codes that AnalysisMath's files read under their
// own holder names. Each member is the code its file means, taken from the holders that keep them:
// ALGORITHM_TYPE and GROUP_TYPE (GlobalDefine.cs), SIGNAL_TYPE and SignalAttri (AnalysisInterface).
namespace Algorithm
{
    public static class ALGORITHMTYPE { public const int ALGTYPE_CEPSTRUM = ALGORITHM_TYPE.CEPSTRUM_ALGORITHM; }
    public static class ALGTYPE { public const int ALGTYPE_DISTORTION = ALGORITHM_TYPE.Distortion_ALGORITHM; }
    public static class AlgType
    {
        public const int ALG_INJECTION = ALGORITHM_TYPE.PENYOUQI_ALGORITHM;
        public const int PulseLimitTransform = ALGORITHM_TYPE.PULSE_ALGORITHM;
    }
    public static class AlgorithFlag { public const int PulseShaftPower = ALGORITHM_TYPE.PULSESHAFTPOWER_ALGORITHM; }
    public static class AlgorithmNumber { public const int AlgNumber_FreqDatasClear = ALGORITHM_TYPE.FREQDATASCLEAR_ALGORITHM; }
    public static class AlgorithmTypeEnum { public const int PeakValue = ALGORITHM_TYPE.PEAKVALUE_ALGORITHM; }
    public static class AlgotithmType { public const int ALG_Tunnel_Type = ALGORITHM_TYPE.TUNNEL_ALGORITHM; }
    public static class DH_ALGORITHM_TYPE { public const int DH_ALG_TYPE_STAT = ALGORITHM_TYPE.STAT_ALGORITHM; }
    public static class DH_ALGORTITHM_TYPE { public const int AT_SRS = ALGORITHM_TYPE.SRS_ALGORITHM; }
    public static class DHALGORITHM_TYPE { public const int SRS_ALGORITHM = ALGORITHM_TYPE.SRS_ALGORITHM; }
    public static class DhAlgorithmType { public const int dhAlgorithmType_Heat = ALGORITHM_TYPE.HEATFLOW_ALGORITHM; }
    public static class EAlgorithmType { public const int ALG_INTERPOLATION = ALGORITHM_TYPE.RESAMPLE_ALGORITHM; }
    public static class E_ALGORITHMTYPE { public const int ALGORITHM_CORRELATION = ALGORITHM_TYPE.CORRELATION_ALGORITHM; }
    public static class EnumDHAlgNames { public const int DH_RAINFLOW = ALGORITHM_TYPE.RAINFLOW_ALGORITHM; }
    public static class EnumDHAlgType { public const int DHALGTYPE_SIMUATESPEED = ALGORITHM_TYPE.SIMULATESPEED_ALGORITHM; }
    public static class PredefinedAlgorithmType { public const int RemainStress = ALGORITHM_TYPE.REMAINSTRESS_ALGORITHM; }
    public static class TypeEnum { public const int Distortion = ALGORITHM_TYPE.Distortion_ALGORITHM; }
    public static class enumAlgType { public const int ALG_FALLFILTER = ALGORITHM_TYPE.FALLFILTER_ALGORITHM; }

    public static class ANALYSIS_MATH { public const int ANALYSIS_OCTAVE = GROUP_TYPE.OCTAVE_GROUP; }
    public static class AlgGroupType { public const int FreqDomainDifferential = GROUP_TYPE.FREQDOMAINDIFFERENTIAL_GROUP; }
    public static class AlgorithmGroupName { public const int StressComposition = GROUP_TYPE.STRESSCOMPSITION_GROUP; }
    public static class AnalysisMothod { public const int HighPowerSpectral = GROUP_TYPE.HP_GROUP; }
    public static class MathNodeType { public const int MNT_DataBase = GROUP_TYPE.DATABASESAVE_GROUP; }
    public static class _CheckItemEnum { public const int ciCheckOver = GROUP_TYPE.OVERLIMIT_GROUP; }

    public static class AlgSignalType { public const int SIGNAL_DENSITY = SIGNAL_TYPE.SIGNAL_TYPE_DENSITY; }
    public static class AttriType { public const int SIGNAL_HP = SIGNAL_TYPE.SIGNAL_TYPE_HP; }
    public static class DataStruct
    {
        public static class SignalType { public const int FreqDatasClearSignal = SIGNAL_TYPE.SIGNAL_TYPE_FREQDATASCLEAR; }
    }
    public static class DHSignalDefine { public const int Envelope = SIGNAL_TYPE.SIGNAL_TYPE_ENVELOPE_LINE; }
    public static class DhSignalTypeDef { public const int dhSignalType_Heat = SIGNAL_TYPE.SIGNAL_TYPE_HEATFLOW; }
    public static class EM_SIGNALTYPE { public const int ST_CURVE_SPECTRUM = SIGNAL_TYPE.SIGNAL_TYPE_STATUS_LINE; }
    public static class ParamGlobal { public const int SIGNALTYPE_SIGNALBASE = SIGNAL_TYPE.SIGNAL_TYPE_STATUS_LINE; }
    public static class EM_SignalType { public const int SAOFREQ = SIGNAL_TYPE.SIGNAL_TYPE_SAOFREQ; }
    public static class ERatioFrequencySignalType
    {
        public const int sweepfreqw1 = SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQW1;
        public const int sweepfreqw2 = SIGNAL_TYPE.SIGNAL_TYPE_SWEEPFREQW2;
    }
    public static class E_SIGNAL_TYPE { public const int SIGNAL_SHEARWAVE_SPEED = SIGNAL_TYPE.SIGNAL_TYPE_SHEARWAVESPEED; }
    public static class EnumTypeOfSignal
    {
        public const int TypeOfSignalSweptSignal = SIGNAL_TYPE.SIGNAL_TYPE_SAOAMP;
        public const int TypeOfSignalFreq = SIGNAL_TYPE.SIGNAL_TYPE_SAOFREQ;
    }
    public static class StaticVariable
    {
        public static class ENUM_SignalType { public const int SignalType_HP = SIGNAL_TYPE.SIGNAL_TYPE_HP; }
    }
    public static class eSignalType { public const int st_RainFlow = SIGNAL_TYPE.SIGNAL_RAINFLOW; }
    public static class SignalTypeEnum
    {
        public const int INPUT_TYPE = SIGNAL_TYPE.SIGNAL_TYPE_CEP_FACT;
        public const int MIDDLE_TYPE = SIGNAL_TYPE.SIGNAL_TYPE_CEP_DUPLICATE;
        public const int OUTPUT_TYPE = SIGNAL_TYPE.SIGNAL_TYPE_CEP_IDUPLICATE;
        public const int SIG_TYPE_YBH = SIGNAL_TYPE.SIGNAL_TYPE_STRAIN_FLOWER;
        public const int SIG_TYPE_TIME = SIGNAL_TYPE.SIGNAL_TYPE_TIME;
    }
    public static class AnalysisChannelType { public const int AnalysisYBH = ALGORITHM_TYPE.YBH_ALGORITHM; }
    public static class EMDataType { public const int DT_KnocktedDown = SIGNAL_TYPE.SIGNAL_TYPE_KNOCKEDDOWN; }
    public static class ValidEnum { public const int SIG_OPEN = SignalAttri.SIGNAL_STATUS_ON; }
    public static class DHDataMgmt
    {
        public static class SourceDataType { public const int ChnFloat = sizeof(float); }
    }
    public static class SupportSignalTypeDefine { public const int ST_TACHOSIGNAL = SIGNAL_TYPE.SIGNAL_TYPE_ORIGIN_ROTATE_SPEED_VALUE; }
    public static class OtherSignalType { public const int RENNELIA = SIGNAL_TYPE.SIGNAL_TYPE_ORIGIN_ROTATE_SPEED_VALUE; }
    public static class ChannelType { public const int SensorRPM = SIGNAL_TYPE.SIGNAL_TYPE_ORIGIN_ROTATE_SPEED_VALUE; }
    public static class EquimentSignalType { public const int 键相 = SIGNAL_TYPE.SIGNAL_TYPE_RENNELIA_KEYPHASE; }
    public static class GroupType
    {
        public const int ProductionRennelia = SIGNAL_TYPE.SIGNAL_TYPE_ORIGIN_ROTATE_SPEED_VALUE;
        public const int Analog = SIGNAL_TYPE.SIGNAL_TYPE_TIME;
    }
    public static class DHFlag
    {
        public const int siAlarm = SIGNAL_TYPE.SIGNAL_TYPE_ALARM;
        public const int siUnknow = SignalAttri.SIGNAL_STATUS_ON;
    }
    public static class EnumDefine
    {
        public const int SIGNALTYPE_RPM = SIGNAL_TYPE.SIGNAL_TYPE_ORIGIN_ROTATE_SPEED_VALUE;
        public static class DcStatus { public const int DCSTATUS_ALGPROCESSING = SignalAttri.SIGNAL_STATUS_ON; }
        // the byte size of one stored value (the algorithm stores floats)
        public static class DataType { public const int DHEnumTypeShort = sizeof(float); }
    }
    // the byte size of one stored value: the shaft-power algorithm stores its float results under this name
    public static class ByteType { public const int BT_DOUBLE = sizeof(float); }
    public static class SourceDataType { public const int DataTypeFloat = sizeof(float); }

    // signal status codes (SignalAttri.SIGNAL_STATUS_*) set on an algorithm's results
    public static class ALGSIGNALSTATUS { public const int COMPELETE = SignalAttri.SIGNAL_STATUS_ON; }
    public static class ALGSTATUS { public const int INIT = SignalAttri.SIGNAL_STATUS_ON; }
    public static class AlgModuleSignalStatus { public const int ALGMODULESTATUS_CLOSE = SignalAttri.SIGNAL_STATUS_OFF; }
    public static class AlgSignalStatus { public const int ValidOrExist = SignalAttri.SIGNAL_STATUS_ON; }
    public static class AlgorithmStatus { public const int ALG_READSTOP = SignalAttri.SIGNAL_STATUS_OFFLINE; }
    public static class DhSignalStatusDef { public const int dhSignalStatus_Link = SignalAttri.SIGNAL_STATUS_ON; }
    public static class DataStatusType { public const int CreateFileStatus = SignalAttri.SIGNAL_STATUS_ON; }
    public static class E_ALG_STATE { public const int ALG_STATE_OPENING = SignalAttri.SIGNAL_STATUS_ON; }
    public static class E_AlgStatus { public const int Run = SignalAttri.SIGNAL_STATUS_ON; }
    public static class E_SIGNAL_STATE { public const int SIGNAL_STATE_VALID = SignalAttri.SIGNAL_STATUS_ON; }
    public static class LifeSignalStatus { public const int LSS_CREATE = SignalAttri.SIGNAL_STATUS_ON; }
    public static class SIGNALSTATUS
    {
        public const int STATUS_CREATE_NOSTORE = SignalAttri.SIGNAL_STATUS_ON;
        public const int SIGNALSTATUS_ALGINI = SignalAttri.SIGNAL_STATUS_ON;
    }
    public static class SignalState { public const int Preprocess = SignalAttri.SIGNAL_STATUS_ON; }
    public static class SignalStatusFlag { public const int CanLoad = SignalAttri.SIGNAL_STATUS_ON; }
    public static class enumAlgSignalStatus { public const int enumAlgSignalStatus_Change = SignalAttri.SIGNAL_STATUS_ON; }
    public static class enumProcStatus { public const int STATUS_OFFLINE_PARSE = SignalAttri.SIGNAL_STATUS_OFFLINE; }

    // the SRS results' signal types, each named case setting the flag of its own result,
    // and the response quantity (SRSParam.m_CalType as SrsDataHelper.GetSrsData turns it: acceleration, pseudo-velocity, displacement)
    public static class SRS_TYPE
    {
        public const int SRS_PSRS = SIGNAL_TYPE.SIGNAL_TYPE_SRS_MAX;
        public const int SRS_NSRS = SIGNAL_TYPE.SIGNAL_TYPE_SRS_POSITIVE;
        public const int SRS_MSR = SIGNAL_TYPE.SIGNAL_TYPE_SRS_NEGATIVE;
        public const int SRS_RSR = SIGNAL_TYPE.SIGNAL_TYPE_SRS_MAIN;
        public const int SRS_PSR = SIGNAL_TYPE.SIGNAL_TYPE_SRS_REMAIN;
        public const int SRS_G = 0;
        public const int SRS_MOVE = 2;
        public const int SRS_SPEED = 1;
    }
    // the order of a (frequency-domain) differential: once or twice, as CreateGroup("2_1"/"43_1", ...) sets it
    public static class E_DifferentialType
    {
        public const int MEAN = 1;
        public const int TWO = 2;
    }
    // the frequency-domain differential window's title: type 1 ("43_1") is the differential, 2 the frequency multiple
    public static class EDifferentialType { public const int FrequencyDifferentialAlgorithm = E_DifferentialType.MEAN; }
    // the rain-flow mean signal's statistic (RainFlowParam.m_RainFlowCalType, the window's combo index)
    public enum EnumAvgOrStd { AVG = 0, STD = 1 }
    // the value column a serial signal reads (SourceDataOperator's data index): the fall filter stores one, at 0
    public static class DataColumn { public const int Amplitude = 0; }
    public static class IntegralType
    {
        public const int FreqDITYPE1 = 1;
        public const int FreqDITYPE2 = 2;
    }

    // the statistics' calculation modes (StatAlgParam.m_nCalType): 0 real time, 1 sections,
    // 2 spectrum (the window's three buttons); tracking is the fourth mode, which the window does not offer
    public static class DH_STAT_TYPE { public const int DH_STAT_SPECTRUM = 2; }
    public static class StatCalType { public const int TRACK = 3; }

    // the octave's spectrum type (OctaveAlgParam.m_nSpectrumType, a Spectrum.SPECTRUM_TYPE_* code):
    // a sound pressure level is taken from the rms amplitude
    public static class SpetrumType { public const int Spl = Spectrum.SPECTRUM_TYPE_EUrms; }
    // text keys looked up in language.xml (MultiLanguage.GetText(string))
    public static class MCommonResStrName { public const string OctaveGroupName = "OctaveGroupName"; }

    // floats per stored value handed to SourceDataOperator.ReadBlockData (one, as CepFactSignal reads the same file layout)
    public static class ListFlag { public const int LIST_FLAG_CONTROL = 1; }

    public static class GlobalVar
    {
        public static class SIGNALFILETYPE
        {
            public const int SIG_VIRCHANNAL = SIGNAL_TYPE.SIGNAL_TYPE_VIR_TIME;
            public const int SIG_STATISTICS = SIGNAL_TYPE.SIGNAL_TYPE_STAT;
        }
        // the result's validity (SignalAttri.SIGNAL_VALID_*) and, for SIG_NOCALCULATED, its status
        public static class SIGNALSTATUS
        {
            public const int SIG_NOTCOMMON = SignalAttri.SIGNAL_VALID_ERROR;
            public const int SIG_SOURCECNANNOTSET = SignalAttri.SIGNAL_VALID_ERROR;
            public const int SIG_SOURCEINVALID = SignalAttri.SIGNAL_VALID_LOSTINPUT;
            public const int SIG_NOCALCULATED = SignalAttri.SIGNAL_STATUS_OFFLINE;
        }
        // the number of signal headers written after the file head
        public static class SIGNALSAVETYPE { public const int SAVE_VIRCHN = 1; }
    }
}

namespace ObdeVio
{
    public static class AlgorithmTypeFlag { public const int ALG_SmoothFilter = Algorithm.ALGORITHM_TYPE.SMOOTHFILTER_ALGORITHM; }
    public static class SignalTypeFlag
    {
        public const int TC_MIN = Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_SMOOTHFILTER;
        public const int PulseShaftPower = Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_PULSE_SHAFTPOWER;
    }
}

namespace Algorithm
{
    // the FFT window's spectrum choices, each the Spectrum.SPECTRUM_TYPE_* code it stands for
    public enum FFTSPECTRYM_TYPE
    {
        SPECTRYM_A = Spectrum.SPECTRUM_TYPE_EU,             // 幅值
        SPECTRYM_AX = Spectrum.SPECTRUM_TYPE_EUrms,         // 有效值谱
        SPECTRYM_G = Spectrum.SPECTRUM_TYPE_EUEU,           // 功率
        SPECTRYM_GLP = Spectrum.SPECTRUM_TYPE_EUrmsEUrms,   // 功率谱
        SPECTRYM_GZY = Spectrum.SPECTRUM_TYPE_EUrmsEUrmsHZ, // 功率谱密度
        SPECTRYM_A2 = Spectrum.SPECTRUM_TYPE_EU2,           // 幅值谱
        SPECTRYM_DBA = Spectrum.SPECTRUM_TYPE_DBA,
        SPECTRYM_DBB = Spectrum.SPECTRUM_TYPE_DBB,
        SPECTRYM_DBC = Spectrum.SPECTRUM_TYPE_DBC,
        SPECTRYM_DBL = Spectrum.SPECTRUM_TYPE_DBL,
    }
}

namespace Algorithm
{
    // the measure type of a time channel (an NTP time channel, Channel.MEASURE_TYPE)
    public static class MEASURE_TYPE { public const int MEASURE_TIME = (int)global::Channel.MEASURE_TYPE.MEASURE_TYPE_NTPTIME; }
    // the groups (GROUP_TYPE) whose signal list keeps statistic signals: the AE save setting and the distortion (THD)
    public static class QueryType
    {
        public const int Setting = GROUP_TYPE.AETIME_GROUP;
        public const int THD = GROUP_TYPE.Distortion_GROUP;
    }
    // the frequency characteristic's source kinds by quantity (Channel.MEASURE_METERAGE): sound pressure
    // is analysed as a steady signal, a user-defined quantity by its range
    public static class MeterageType
    {
        public const int METE_METERAGE = (int)global::Channel.MEASURE_METERAGE.MEASURE_METERAGE_AUDIO;
        public const int STAT_METERAGE = (int)global::Channel.MEASURE_METERAGE.MEASURE_METERAGE_OTHER;
    }
    // the filter's design (FilterAlgParam.m_nFilterMode as the summary reads it)
    public enum FilterMode { FIR = ConstDefine.FILTER_FIR_TYPE, IIR = ConstDefine.FILTER_IIR_TYPE, SVG, MEAN }
    // the rock layer types TrigParam.GetTypeRatio knows (1 泥岩, 2 砂泥岩, ...)
    public enum RockLittype { shabonite = 2 }
    // text keys looked up in language.xml (MultiLanguage.GetText(string))
    public static class Phrase { public const string StressSynthesis = "StressSynthesis"; }
    // the strain rosette's result kinds (YBHAttri.m_nDataType, 0-11) hold no boolean one
    public static class YBHDataType { public const int TYPE_BOOL = -1; }
}

namespace ZalneBex.Algorithm
{
    public static class AlgoCommon
    {
        // the injector's cycle-count result
        public static class AlgoType { public const int ANGLESIGNAL = global::Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_PENYOUQI_CYCLETIMES; }
    }
}
