namespace Algorithm
{
    // Names the acoustics files give to numbers other files of this part set (group, algorithm, surface and
    // signal types, text ids); each value is taken from the file named beside it. Where a value is only an
    // array position inside this part it is marked "position".

    /// <summary>
    /// 声品质评价量在 SEAlgorithm 统计量数组(seSignalSet)中的位置(position)
    /// </summary>
    public enum AIFunctionType
    {
        LOUDNESS = 0,
        SHARPNESS,
        LEQ,
        LE,
        PSIL,
        NR,
    }

    /// <summary>
    /// 统计声级在 SEAlgorithm 统计量数组(sqSignalSet)中的位置(position)
    /// </summary>
    public enum AISQFunction
    {
        L5 = 0,
        L10,
        L50,
        L90,
        L95,
        LNP,
        TNI,
    }

    /// <summary>
    /// SINGLE_PRESSURE: the algorithm SoundPressGroup.CreateDHAlgorithm creates (0); PROJECT_PATH: the surface
    /// number between ProjectThreeReflectorsProxy (5) and the axis path (7)
    /// </summary>
    public enum ALGORITHMTYPES
    {
        SINGLE_PRESSURE = 0,
        PROJECT_PATH = 6,
    }

    /// <summary>
    /// 声功率算法(SPWAlgorithm.m_AlgorithmType = 1)，SPWGroup 只为它建算法
    /// </summary>
    public enum eAlgorithmType
    {
        SPW = 1,
    }

    public static class AcoustAlgorithmClassfy
    {
        public const int EA_SecondSoundPower = (int)eAlgorithmType.SPW;
    }

    /// <summary>
    /// 声功率(SPWGroup，工程组类型 1)
    /// </summary>
    public static class AcoustElementYTypes
    {
        public const int PowerLevelSPMpEop = (int)AcousticsGroupType.SPW;
    }

    public enum MODULE_TYPE
    {
        ALGORITHM_COLOR_GROUP = AcousticsGroupType.Sound_Coefficient, // SoundCoefficientGroup (8)
    }

    public enum ANALYSISGROUP_TYPE
    {
        ANALYSISGROUP_SOUNDPRESSURE = AcousticsGroupType.Sound_Press, // SoundPressGroup (3)
    }

    public enum SptxAlgorithmEnum
    {
        MatrixGroupType = AcousticsGroupType.Sound_Matrix, // SoundMatrixGroup (6)
    }

    public enum EnumSignalType
    {
        ST_ThirdAcousticsStrengthMap = SIGNAL_TYPE.SIGNAL_SOUNDSTRENGTHMAP, // ThirdStrengthMapSignal
    }

    /// <summary>
    /// 测量面编号(各测量面代理所设的 ID：1 半球面 ... 5 三反射面, 8 精密球面 ... 18 扫描自定义)
    /// </summary>
    public enum SurfaceType
    {
        F_ProjectHemisphere = 1,  // DiscreteHemisphereProxy is also 1
        F_ProjectAxisPath = 7,    // between the path (6) and the precise sphere (8)
    }

    public static class Results
    {
        public const int ProjectQuarterSphere = 2;   // between the hemisphere (1) and the one reflector (3)
        public const int CustomScanSurface = 18;     // ScanCustomProxy
    }

    public enum ANSIMethods
    {
        Object_Method = 4,  // two reflectors, between the one (3) and three (5) reflectors
    }

    /// <summary>
    /// 测量面名称的文字编号(ProjectHemisphereProxy 8134, ProjectQuarterSphereProxy 8135)
    /// </summary>
    public enum AcousticsLangID
    {
        半球面 = 8134,
        简易四分之一包络体 = 8135,
    }

    /// <summary>
    /// 吸声系数的变换类型，值为界面变换类型下拉框的序号(SoundCoeffientView)
    /// </summary>
    public enum TRANS_TYPE
    {
        SelfPowerSpectrum = 0,
        FrequencyResponse = 1,
        CrossPowerSpectrum = 2,
    }

    public static class CommonDefinition
    {
        /// <summary>
        /// 算法建好文件后所设的信号状态(其它声学算法写作 SetAlgSignalStatus(1))
        /// </summary>
        public enum SignalStatus
        {
            Recording = 1,
        }
    }

    /// <summary>
    /// 声强算法(SIGroup.CreateDHAlgorithm 只为类型 1 建 SIAlgorithm)
    /// </summary>
    public static class DH_ALGORITHM
    {
        public const int DH_SIALG = 1;
    }

    /// <summary>
    /// 声强图算法的类型；StrengMapGroup 不论类型都返回它唯一的算法
    /// </summary>
    public enum EnumAlgorithmClassify
    {
        EA_FirstStengMap = AnalysisType.StrengMapMartix, // the strength-map type the 3D chart tests
    }

    /// <summary>
    /// 离线建好结果文件时所设的信号状态，同其它声学算法的 SetAlgSignalStatus(1)
    /// </summary>
    public enum EnumAlgoraithmStatus
    {
        ES_Complete = SignalAttri.SIGNAL_STATUS_OFFLINE,
    }

    /// <summary>
    /// 输出项的开关(Signal.SetSignalStatus)，值同 SignalAttri.SIGNAL_STATUS_*
    /// </summary>
    public static class SIGNAL_STATUS
    {
        public const int SIGNAL_ON = SignalAttri.SIGNAL_STATUS_ON;
        public const int SIGNAL_OFF = SignalAttri.SIGNAL_STATUS_OFF;
    }
}

namespace Common
{
    /// <summary>
    /// 信号的性质：声阵列信号(SoundMatrixSignal 的类型 110)
    /// </summary>
    public enum SignalPropertyEnum
    {
        SoundMart = Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_SOUNDMATRIX,
    }
}
