/*
 * Converts the analysis settings (FFT window, averaging mode, frequency weighting, octave band
 * type and several integer mode codes) between localized display strings and the enum or int
 * values the algorithms use. Each setting has a static string array filled from
 * ObdeVio.MultiLanguage text IDs when the class is first initialized. A name getter indexes that
 * array from an enum or int, and a type getter finds the string's position with Array.FindIndex
 * and maps that position back. The order of each array is therefore part of the mapping. Separate
 * lists serve the sound power (SI) and sound evaluation (SQ) pages. CalStartPosAndFreqNum passes
 * an OctaveAlgParam's band fields to AcousticsConst to be filled in.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TalveDor;
using Algorithm;

namespace Algorithm
{
    public static partial class AcousticsParams
    {
        // 频谱分析相关参数
        #region  FFT分析窗参数常量

        public static readonly int[] avaliableAnalysisCount = new int[] { 64, 128, 256, 512, 1024, 2048, 4096, 8192, 16384, 32768 };

        /// <summary>
        /// Window names in positional order. GetWindowName and GetWindowType use the array index
        /// directly as the numeric WIN_TYPE value, so entry order must follow that enum. The texts
        /// are fetched once during type initialization, so they stay in the language that was
        /// active at that moment.
        /// </summary>
        public static readonly string[] avaliableFFTWindows = new string[]
                                                               {
                                                                    ObdeVio.MultiLanguage.GetText(8095),
                                                                    ObdeVio.MultiLanguage.GetText(8096),
                                                                    ObdeVio.MultiLanguage.GetText(8097),
                                                                    ObdeVio.MultiLanguage.GetText(8098),
                                                                    ObdeVio.MultiLanguage.GetText(8099),
                                                                    ObdeVio.MultiLanguage.GetText(8100),
                                                                    ObdeVio.MultiLanguage.GetText(8101),
                                                                    ObdeVio.MultiLanguage.GetText(8102),
                                                                    ObdeVio.MultiLanguage.GetText(8103),
                                                                    ObdeVio.MultiLanguage.GetText(8104),
                                                                };

        /// <summary>
        /// Same text as element 0, so GetWindowType on this default yields (WIN_TYPE)0.
        /// </summary>
        public static readonly string defaultFFTWindow = ObdeVio.MultiLanguage.GetText(8095);

        public static string GetWindowName(WIN_TYPE winType)
        {
            // The enum is cast straight to an index with no range check, so a value outside 0..9
            // throws IndexOutOfRangeException.
            return AcousticsParams.avaliableFFTWindows[(int)winType];
        }

        public static WIN_TYPE GetWindowType(string name)
        {
            // FindIndex compares with exact, case-sensitive string equality and returns -1 when
            // nothing matches (a null name included), so an unknown name comes back as
            // (WIN_TYPE)-1 rather than as an error.
            return (WIN_TYPE)Array.FindIndex(AcousticsParams.avaliableFFTWindows, F => F.Equals(name));
        }

        /// <summary>
        /// Default FFT block size; 1024 is one of the avaliableAnalysisCount entries.
        /// </summary>
        public const int defaultAnalysisCount = 1024;
        #endregion

        #region 平均模式
        /// <summary>
        /// Averaging mode texts. Position 0 maps to F_NONE, 1 to F_SYC, 2 to F_AIN and 3 to F_ONES
        /// in both GetAverageName and GetAverageType.
        /// </summary>
        public static readonly string[] averageModes = new string[] 
                                                        { 
                                                            ObdeVio.MultiLanguage.GetText(8105),
                                                            ObdeVio.MultiLanguage.GetText(8106),
                                                            ObdeVio.MultiLanguage.GetText(8107),
                                                            ObdeVio.MultiLanguage.GetText(8110),
                                                        };

        public static readonly string defaultAverageMode = ObdeVio.MultiLanguage.GetText(8105);

        public static string GetAverageName(AVERAGE_TYPE aveType)
        {
            // Starts from the default text, which equals element 0, so an AVERAGE_TYPE value not
            // listed in the switch is shown as the first mode instead of null.
            string str = AcousticsParams.defaultAverageMode;
            switch (aveType)
            {
                case AVERAGE_TYPE.F_NONE:
                    {
                        str = AcousticsParams.averageModes[0];
                        break;
                    }
                case AVERAGE_TYPE.F_SYC:
                    {
                        str = AcousticsParams.averageModes[1];
                        break;
                    }
                case AVERAGE_TYPE.F_AIN:
                    {
                        str = AcousticsParams.averageModes[2];
                        break;
                    }
                case AVERAGE_TYPE.F_ONES:
                    {
                        str = AcousticsParams.averageModes[3];
                        break;
                    }
            }
            return str;
        }

        public static AVERAGE_TYPE GetAverageType(string name)
        {
            // An unmatched name gives index -1, which hits no case and leaves the F_NONE default
            // set below.
            int index = Array.FindIndex(AcousticsParams.averageModes, F => F.Equals(name));
            AVERAGE_TYPE aveType = AVERAGE_TYPE.F_NONE;
            switch (index)
            {
                case 0:
                    {
                        aveType = AVERAGE_TYPE.F_NONE;
                        break;
                    }
                case 1:
                    {
                        aveType = AVERAGE_TYPE.F_SYC;
                        break;
                    }
                case 2:
                    {
                        aveType = AVERAGE_TYPE.F_AIN;
                        break;
                    }
                case 3:
                    {
                        aveType = AVERAGE_TYPE.F_ONES;
                        break;
                    }
            }
            return aveType;
        }
        #endregion

        #region 声功率平均模式
        /// <summary>
        /// The sound power list keeps only the first three averaging texts, so F_ONES has no entry
        /// here.
        /// </summary>
        public static readonly string[] averageModesForSI = new string[] 
                                                        { 
                                                            ObdeVio.MultiLanguage.GetText(8105),
                                                            ObdeVio.MultiLanguage.GetText(8106),
                                                            ObdeVio.MultiLanguage.GetText(8107),
                                                        };

        public static string GetAverageNameForSI(AVERAGE_TYPE aveType)
        {
            // Unlike GetAverageName, this starts at null, so F_ONES or any other unlisted type
            // returns null.
            string str = null;
            switch (aveType)
            {
                case AVERAGE_TYPE.F_NONE:
                    {
                        str = AcousticsParams.averageModesForSI[0];
                        break;
                    }
                case AVERAGE_TYPE.F_SYC:
                    {
                        str = AcousticsParams.averageModesForSI[1];
                        break;
                    }
                case AVERAGE_TYPE.F_AIN:
                    {
                        str = AcousticsParams.averageModesForSI[2];
                        break;
                    }
            }
            return str;
        }

        public static AVERAGE_TYPE GetAverageTypeForSI(string name)
        {
            int index = Array.FindIndex(AcousticsParams.averageModesForSI, F => F.Equals(name));
            // An unknown name (index -1) falls through to F_NONE.
            AVERAGE_TYPE aveType = AVERAGE_TYPE.F_NONE;
            switch (index)
            {
                case 0:
                    {
                        aveType = AVERAGE_TYPE.F_NONE;
                        break;
                    }
                case 1:
                    {
                        aveType = AVERAGE_TYPE.F_SYC;
                        break;
                    }
                case 2:
                    {
                        aveType = AVERAGE_TYPE.F_AIN;
                        break;
                    }
            }
            return aveType;
        }
        #endregion

        #region ABCDZ计权
        /// <summary>
        /// Weighting letters in position order A, B, C, D, Z; GetWeightType maps these positions to
        /// F_A..F_D and F_NONE.
        /// </summary>
        public static readonly string[] weightModes = new string[] { "A", "B", "C", "D", "Z" };
        public static readonly string defaultWeightMode = "A";

        public static string GetWeightName(WEIGHT_TYPE weight)
        {
            // Preset to "Z", so a weight value not handled by the switch displays as Z.
            string str = AcousticsParams.weightModes[4];
            switch (weight)
            {
                case WEIGHT_TYPE.F_A:
                    {
                        // The index is the enum value minus one, so "A" results only if F_A's
                        // value is 1; likewise for F_B and F_C. F_D and F_NONE use the fixed
                        // indexes 3 and 4 instead.
                        str = AcousticsParams.weightModes[(int)(WEIGHT_TYPE.F_A - 1)];
                        break;
                    }
                case WEIGHT_TYPE.F_B:
                    {
                        str = AcousticsParams.weightModes[(int)(WEIGHT_TYPE.F_B - 1)];
                        break;
                    }
                case WEIGHT_TYPE.F_C:
                    {
                        str = AcousticsParams.weightModes[(int)(WEIGHT_TYPE.F_C - 1)];
                        break;
                    }
                case WEIGHT_TYPE.F_D:
                    {
                        str = AcousticsParams.weightModes[3];
                        break;
                    }
                case WEIGHT_TYPE.F_NONE:
                    {
                        str = AcousticsParams.weightModes[4];
                        break;
                    }
            }
            return str;
        }
        public static WEIGHT_TYPE GetWeightType(string name)
        {
            // Unknown names stay F_NONE, the same result as "Z" at index 4.
            WEIGHT_TYPE weightType = WEIGHT_TYPE.F_NONE;

            int index = Array.FindIndex(AcousticsParams.weightModes, F => F.Equals(name));
            switch (index)
            {
                case 0:
                    {
                        weightType = WEIGHT_TYPE.F_A;
                        break;
                    }
                case 1:
                    {
                        weightType = WEIGHT_TYPE.F_B;
                        break;
                    }
                case 2:
                    {
                        weightType = WEIGHT_TYPE.F_C;
                        break;
                    }
                case 3:
                    {
                        weightType = WEIGHT_TYPE.F_D;
                        break;
                    }
                case 4:
                    {
                        weightType = WEIGHT_TYPE.F_NONE;
                        break;
                    }
            }
            return weightType;
        }
        #endregion

        #region 检测辐射噪声和声功率级范围以及异常判断
        /// <summary>
        /// Two octave texts: position 0 maps to F_1d1_3 and position 1 to F_1d3; the mapping for
        /// position 2 only applies if a third text is added.
        /// </summary>
        public static readonly string[] octaveTypes = new string[] 
                                                        { 
                                                            ObdeVio.MultiLanguage.GetText(8108), // 倍频程 
                                                            ObdeVio.MultiLanguage.GetText(8109), // 1/3倍频程 
                                                        };

        public static readonly string defaultOctaveType = ObdeVio.MultiLanguage.GetText(8108);  // 倍频程

        public static string GetOctaveName(OCTAVE_TYPE octave)
        {
            string str = null;
            switch (octave )
            {
                case OCTAVE_TYPE.F_1d1:
                    {
                        // With two entries, Length > 2 is false, so F_1d1 returns null; the check
                        // stops index 2 from throwing.
                        str = AcousticsParams.octaveTypes.Length > 2 ? AcousticsParams.octaveTypes[2] : null;
                        break;
                    }
                case OCTAVE_TYPE.F_1d1_3:
                    {
                        str = AcousticsParams.octaveTypes[0];
                        break;
                    }
                case OCTAVE_TYPE.F_1d3:
                    {
                        str = AcousticsParams.octaveTypes[1];
                        break;
                    }
            }
            return str;
        }

        public static OCTAVE_TYPE GetOctaveType(string name)
        {
            // FindIndex can return only 0, 1 or -1 here; -1 keeps this F_1d3 default.
            OCTAVE_TYPE loType = OCTAVE_TYPE.F_1d3;
            int index = Array.FindIndex(AcousticsParams.octaveTypes, F => F.Equals(name));
            switch (index)
            {
                case 0:
                    {
                        loType = OCTAVE_TYPE.F_1d1_3;
                        break;
                    }
                case 1:
                    {
                        loType = OCTAVE_TYPE.F_1d3;
                        break;
                    }
                case 2:
                    {
                        loType = OCTAVE_TYPE.F_1d1;
                        break;
                    }
            }
            return loType;
        }
        #endregion

        #region 检测声功率用
        /// <summary>
        /// Same two texts as octaveTypes, but a third entry here would map to F_1d12 rather than
        /// F_1d1.
        /// </summary>
        public static readonly string[] octaveTypesForSI = new string[] 
                                                        { 
                                                            ObdeVio.MultiLanguage.GetText(8108), // 倍频程 
                                                            ObdeVio.MultiLanguage.GetText(8109), // 1/3倍频程 
                                                        };

        public static string GetOctaveNameForSI(OCTAVE_TYPE octave)
        {
            string str = null;
            switch (octave )
            {
                case OCTAVE_TYPE.F_1d1_3:
                    {
                        str = AcousticsParams.octaveTypesForSI[0];
                        break;
                    }
                case OCTAVE_TYPE.F_1d3:
                    {
                        str = AcousticsParams.octaveTypesForSI[1];
                        break;
                    }
                case OCTAVE_TYPE.F_1d12:
                    {
                        // The guard returns null for F_1d12 while the list has two entries; F_1d1
                        // and other unlisted types also return null.
                        str = AcousticsParams.octaveTypesForSI.Length > 2 ? AcousticsParams.octaveTypesForSI[2] : null;
                        break;
                    }
            }
            return str;
        }

        public static OCTAVE_TYPE GetOctaveTypeForSI(string name)
        {
            // Unmatched names default to F_1d3.
            OCTAVE_TYPE loType = OCTAVE_TYPE.F_1d3;
            int index = Array.FindIndex(AcousticsParams.octaveTypesForSI, F => F.Equals(name));
            switch (index)
            {
                case 0:
                    {
                        loType = OCTAVE_TYPE.F_1d1_3;
                        break;
                    }
                case 1:
                    {
                        loType = OCTAVE_TYPE.F_1d3;
                        break;
                    }
                case 2:
                    {
                        loType = OCTAVE_TYPE.F_1d12;
                        break;
                    }
            }
            return loType;
        }
        #endregion

        #region 声功率分析参数

        #region 测量类型
        /// <summary>
        /// Measurement time mode texts; the array index itself serves as the integer mode code in
        /// GetTimeModeName, GetTimeMode and ProcessTimeModeChanged.
        /// </summary>
        public static readonly string[] timeModes = new string[] 
                                                        { 
                                                            ObdeVio.MultiLanguage.GetText(8120),
                                                            ObdeVio.MultiLanguage.GetText(8121),
                                                            ObdeVio.MultiLanguage.GetText(8122),
                                                            ObdeVio.MultiLanguage.GetText(8123),
                                                        };

        public static string GetTimeModeName(int idx)
        {
            // No range check, so an index outside 0..3 throws.
            return AcousticsParams.timeModes[idx];
        }

        public static int GetTimeMode(string name)
        {
            // Returns -1 for a name not in the list.
            return Array.FindIndex(AcousticsParams.timeModes, F => F.Equals(name));
        }

        /// <summary>
        /// timeWeight is passed by ref because only modes 0, 1 and 2 assign it (125, 1000 and 35);
        /// mode 3 or any other code leaves the caller's current value untouched.
        /// </summary>
        public static void ProcessTimeModeChanged(int timeMode, ref int timeWeight)
        {
            switch (timeMode)
            {
                case 0:
                    {
                        timeWeight = 125;
                        break;
                    }
                case 1:
                    {
                        timeWeight = 1000;
                        break;
                    }
                case 2:
                    {
                        timeWeight = 35;
                        break;
                    }
            }
        }

        #endregion

        #region 声场类型
        /// <summary>
        /// Sound field texts; the index is the stored sound field code.
        /// </summary>
        public static readonly string[] soundFieldTypes = new string[]
                                                        { 
                                                            ObdeVio.MultiLanguage.GetText(8114),
                                                            ObdeVio.MultiLanguage.GetText(8115),
                                                        };

        public static string GetSoundFieldName(int index)
        {
            return AcousticsParams.soundFieldTypes[index];
        }

        public static int GetSoundField(string name)
        {
            // Returns -1 when the name is not found.
            return Array.FindIndex(AcousticsParams.soundFieldTypes, F => F.Equals(name));
        }
        #endregion

        #region 检测类型
        /// <summary>
        /// Detection type texts; the index is the stored noise type code used by both getters
        /// below.
        /// </summary>
        public static string[] noiseTypes = new string[]
                                                        { 
                                                            ObdeVio.MultiLanguage.GetText(8116),
                                                            ObdeVio.MultiLanguage.GetText(8117),
                                                            
                                                        };
        public static string GetNoiseTypeName(int index)
        {
            return AcousticsParams.noiseTypes[index];
        }

        public static int GetNoiseType(string name)
        {
            // Returns -1 for an unknown name.
            return Array.FindIndex(AcousticsParams.noiseTypes, F => F.Equals(name));
        }
        #endregion
        #endregion

        #region 声评价用
        /// <summary>
        /// The sound evaluation list holds only the first two averaging texts: position 0 maps to
        /// F_NONE and position 1 to F_SYC.
        /// </summary>
        public static readonly string[] averageModesForSQ = new string[] 
                                                        { 
                                                            ObdeVio.MultiLanguage.GetText(8105),
                                                            ObdeVio.MultiLanguage.GetText(8106),
                                                        };

        public static string GetAverageNameForSQ(AVERAGE_TYPE aveType)
        {
            // Starts at null, so F_AIN, F_ONES or any other unlisted type returns null.
            string str = null;
            switch (aveType)
            {
                case AVERAGE_TYPE.F_NONE:
                    {
                        str = AcousticsParams.averageModesForSQ[0];
                        break;
                    }
                case AVERAGE_TYPE.F_SYC:
                    {
                        str = AcousticsParams.averageModesForSQ[1];
                        break;
                    }
            }
            return str;
        }

        public static AVERAGE_TYPE GetAverageTypeForSQ(string name)
        {
            int index = Array.FindIndex(AcousticsParams.averageModesForSQ, F => F.Equals(name));
            // An unmatched name (index -1) leaves F_NONE.
            AVERAGE_TYPE aveType = AVERAGE_TYPE.F_NONE;
            switch (index)
            {
                case 0:
                    {
                        aveType = AVERAGE_TYPE.F_NONE;
                        break;
                    }
                case 1:
                    {
                        aveType = AVERAGE_TYPE.F_SYC;
                        break;
                    }
            }
            return aveType;
        }

        /// <summary>
        /// A single-entry list containing only the first averaging text (ID 8105), so only that one
        /// mode can be offered.
        /// </summary>
        public static readonly string[] averageModesForUstableSQ = new string[] 
                                                        { 
                                                            ObdeVio.MultiLanguage.GetText(8105),
                                                        };
        #endregion

        /// <summary>
        /// The octave type is narrowed to short, and the other fields are passed by ref.
        /// AcousticsConst can therefore write the weighting, band index range, start position,
        /// center frequency count and start/end frequencies directly into octparam's fields;
        /// bChangeLow is forwarded unchanged.
        /// </summary>
        public static void CalStartPosAndFreqNum(OctaveAlgParam octparam, bool bChangeLow = false)
        {
            AcousticsConst.GetOctaveFreqNumAndStartPos((short)octparam.m_OctaveType,
                ref octparam.m_WeightType, ref octparam.m_OctaveHighIndex,
                ref octparam.m_OctaveLowIndex, ref octparam.m_StartPos,
                ref octparam.m_CenterFreqNum, ref octparam.m_StartFreq,
                ref octparam.m_EndFreq, bChangeLow);
        }
    }
}
