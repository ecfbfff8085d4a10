/*
 * Defines the shared integer codes for analysis groups and algorithms, and turns a group into a
 * string detail code that also keys an image resource. GROUP_TYPE and ALGORITHM_TYPE hold matching
 * numbers from 0 to 50, plus two internal group codes. GROUP_DETAILTYPE holds string codes of the
 * form "N" or "N_M", where N is the group number and M a subtype. Its three GetGroupDetailType
 * overloads build such a code from a Group object, from a group number with a subtype id, or from
 * a child plugin GUID. GetImageUri then finds the image for a code in a resource dictionary that
 * the static constructor loads once.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Algorithm
{
    public class MathDefine
    {
        /// <summary>
        /// Holds the three values 25, 33 and 50 in ascending order. The field is static and neither
        /// readonly nor copied on read, so any code that assigns an element or replaces the array
        /// changes what every other reader sees for the rest of the process.
        /// </summary>
        public static int[] OverLaps = new int[]
            {
               25,33,50
            };


    }
    //存储界面PluginViewParam类型分类
    public class GROUP_DETAILTYPE
    {
        /// <summary>
        /// Detail codes are strings, not integers. The part before an underscore equals the
        /// matching GROUP_TYPE value, and the part after it, where present, is a subtype, so "1_2"
        /// is integral group 1 with subtype 2. GetGroupDetailType builds many of these strings by
        /// concatenation, so each constant must keep exactly that text for its results to compare
        /// equal.
        /// </summary>
        public const string VIR_GROUP_MENU = "0";
        public const string ONE_INTEGRAL_GROUP_MENU = "1_1";
        public const string TWO_INTEGRAL_GROUP_MENU = "1_2";
        public const string Differential_One = "2_1";
        public const string Differential_Two = "2_2";
        public const string Strain_Flower = "3";
        public const string FFT_GROUP_MENU = "4";
        /// <summary>
        /// Code for an FFT group whose selection has the large-FFT flag set; a plain FFT group
        /// reports "4", the same text as FFT_GROUP_MENU.
        /// </summary>
        public const string FFT_LARGEGROUP = "4_1";
        public const string OCTAVE = "5";
        public const string AMPL_VALUE = "6";
        public const string RAIN_STREAM = "7";
        /// <summary>
        /// The three filter codes differ only in their subtype. GetGroupDetailType(Group) derives
        /// that subtype as the design type plus one, so design types 0, 1 and 2 give "8_1", "8_2"
        /// and "8_3".
        /// </summary>
        public const string FIR_FILTER = "8_1";
        public const string IIR_FILTER = "8_2";
        public const string FFT_FILTER = "8_3";
        public const string STATISTIC = "9";
        public const string CORRELATION = "10";
        public const string CEPSTRUM = "11";
        public const string WIND_TUNNEL = "12";
        public const string SWEPT = "13";
        public const string SRS = "14";
        public const string IMPERSONATE = "15";
        public const string HEATFLOW = "16";
        public const string Distortion = "17";
        public const string TORQUE = "18";
        public const string SHAFTPOWER = "19";
        public const string RESAMPLE = "20";
        public const string REMAINSTRESS = "21";
        public const string STRESSCOMPSITION = "22";
        public const string FOURIER = "23";
        public const string THREEDIRECTION = "24";
        public const string CYCLECOUNTER = "25";
        public const string STATUSLINE = "26";
        public const string PULSE = "27";
        public const string OVERLIMIT = "28";
        public const string PEAKVALUE = "29";
        public const string ALARM = "30";
        public const string SWEEPFREQ = "31";
        public const string HP = "32";
        /// <summary>
        /// Shares its name with GROUP_TYPE.SIMULATESPEED_Group, but this one is the string "33".
        /// Inside this class the unqualified name resolves to this string, and that string is what
        /// the switch statements below return.
        /// </summary>
        public const string SIMULATESPEED_Group = "33";
        public const string ENVELOPE = "34";
        public const string YBDATA = "35";
        public const string MOVEAVEFILTER = "36";
        /// <summary>
        /// Frequency-domain integral and differential codes carry their subtype after the
        /// underscore. The Group overload takes it from the group's own parameter, and the int
        /// overload takes it from the id argument.
        /// </summary>
        public const string FREQDOMAININTEGRAL_ONE = "37_1";
        public const string FREQDOMAININTEGRAL_TWO = "37_2";
        public const string AETIMESET = "38";
        public const string SMOOTHFILTER = "39";
        public const string SPEEDANDMILEAGE = "40";
        public const string PULSESHAFTPOWER = "41";
        public const string SHAFTPOWERDIV = "42";
        public const string FREQDOMAINDIFFERENT_ONE = "43_1";
        public const string FREQDOMAINDIFFERENT_TWO = "43_2";
        public const string FREQCHARACTER = "44";
        public const string SHEARWAVESPEED = "45"; //剪切波速
        public const string DATABASE = "46"; //分析结果保存数据库
        public const string FREQDATASCLEAR = "47"; //频域计算统计降噪
        public const string KNOCKDOWN = "48"; //Knock-down分析
        public const string FALL_FILTER = "49";   //跌落测试滤波

        public const string PENYOUQI = "50"; //喷油器分析

        /// <summary>
        /// Set once by the static constructor and only read afterwards. It maps keys made of "math"
        /// plus a detail code to image resources.
        /// </summary>
        private static ResourceDictionary m_Resource;

        /// <summary>
        /// Runs before the first call to any static method of this class; reading the const fields
        /// does not trigger it, because their values are compiled into the caller. If loading the
        /// dictionary throws, the runtime wraps the error in a TypeInitializationException, and
        /// every later call to GetImageUri or GetGroupDetailType fails the same way.
        /// </summary>
        static GROUP_DETAILTYPE()
        {
            m_Resource = new ResourceDictionary();
            m_Resource.Source = new Uri("/AnalysisMath;component/Source/View/Style.xaml", UriKind.Relative);
        }

        /// <summary>
        /// Looks up the key "math" plus the given code, for example "math4_1" for a large FFT
        /// group. The as cast turns both a missing key and an entry that is not a BitmapImage into
        /// null, which yields an empty string instead of an exception, so callers must read "" as
        /// no image.
        /// </summary>
        public static string GetImageUri(string groupType)
        {
            string imageUri;
            BitmapImage imageSource = m_Resource["math" + groupType] as BitmapImage;
            if (imageSource != null)
            {
                // OriginalString returns the URI text as it was written in the resource, without
                // resolving a relative path to an absolute one.
                imageUri = imageSource.UriSource.OriginalString;
            }
            else
            {
                imageUri = "";
            }
            return imageUri;
        }
        /// <summary>
        /// Derives the detail code from a live group object, reading the subtype fields that the
        /// int overload must instead receive through its id argument. A null group returns an empty
        /// string before the switch is reached.
        /// </summary>
        public static string GetGroupDetailType(Group group)
        {
            string detailType;
            if (group == null)
            {
                return "";
            }
            switch (group.GroupType)
            {
                case GROUP_TYPE.VIRCHN_GROUP:
                    detailType = VIR_GROUP_MENU;
                    break;
                // For the subtype cases the group is cast with as and its parameter fields are
                // read directly, so the object must really be the matching subclass with its
                // parameter set. The result is the numeric group type joined to the subtype; for
                // example, GroupType 1 with m_nIntergralType 2 gives "1_2".
                case GROUP_TYPE.INTEGRAL_GROUP:
                    IntegralGroup integralGroup = group as IntegralGroup;
                    detailType = integralGroup.GroupType + "_" + integralGroup.m_IntergralAlgParam.m_nIntergralType;
                    break;
                case GROUP_TYPE.DIFFERENTIAL_GROUP:
                    DifferentialGroup differentialGroup = group as DifferentialGroup;
                    detailType = differentialGroup.GroupType + "_" + differentialGroup.m_DifferentialAlgParam.m_nDifferentialType;
                    break;
                case GROUP_TYPE.YBH_GROUP:
                    detailType = Strain_Flower;
                    break;
                // m_FFTSel decides between "4_1" for a large FFT and "4" otherwise. A group with
                // no selection object also reports "4", the FFT_GROUP_MENU code.
                case GROUP_TYPE.FFT_GROUP:
                    FFTGroup fftGroup = group as FFTGroup;
                    if (fftGroup.m_FFTSel != null)
                    {
                        if (fftGroup.m_FFTSel.m_bLargeFFT)
                        {
                             int friendlyName = fftGroup.GroupType;
                            detailType = friendlyName + "_1";
                        }
                        else
                        {
                            int friendlyName = fftGroup.GroupType;
                            detailType = friendlyName.ToString();
                        }
                    }
                    else
                    {
                        detailType = FFT_GROUP_MENU;
                    }
                    break;
                case GROUP_TYPE.OCTAVE_GROUP:
                    detailType = OCTAVE;
                    break;
                case GROUP_TYPE.DENSITY_GROUP:
                    detailType = AMPL_VALUE;
                    break;
                case GROUP_TYPE.RAINFLOW_GROUP:
                    detailType = RAIN_STREAM;
                    break;
                case GROUP_TYPE.FILTER_GROUP:
                    FilterGroup filterGroup = group as FilterGroup;
                    // The parentheses make the addition numeric before concatenation, so design
                    // type 1 becomes 2 and yields "8_2". Without them the string would be joined
                    // piece by piece, and design type 1 would give "8_11".
                    detailType = filterGroup.GroupType + "_" + (filterGroup.m_AlgParam.m_nDesignType + 1);
                    break;
                case GROUP_TYPE.STAT_GROUP:
                    detailType = STATISTIC;
                    break;
                case GROUP_TYPE.CORRELATION_GROUP:
                    detailType = CORRELATION;
                    break;
                case GROUP_TYPE.CEPSTRUM_GROUP:
                    detailType = CEPSTRUM;
                    break;
                case GROUP_TYPE.TUNNEL_GROUP:
                    detailType = WIND_TUNNEL;
                    break;
                case GROUP_TYPE.Swept_GROUP:
                    detailType = SWEPT;
                    break;
                case GROUP_TYPE.SRS_GROUP:
                    detailType = SRS;
                    break;
                case GROUP_TYPE.IMPERSONATE_GROUP:
                    detailType = IMPERSONATE;
                    break;
                case GROUP_TYPE.HEATFLOW_GROUP:
                    detailType = HEATFLOW;
                    break;
                case GROUP_TYPE.Distortion_GROUP:
                    detailType = Distortion;
                    break;
                case GROUP_TYPE.TORQUE_GROUP:
                    detailType = TORQUE;
                    break;
                case GROUP_TYPE.SHAFT_POWER_GROUP:
                    detailType = SHAFTPOWER;
                    break;
                case GROUP_TYPE.RESAMPLE_GROUP:
                    detailType = RESAMPLE;
                    break;
                case GROUP_TYPE.REMAINSTRESS_GROUP:
                    detailType = REMAINSTRESS;
                    break;
                case GROUP_TYPE.STRESSCOMPSITION_GROUP:
                    detailType = STRESSCOMPSITION;
                    break;
                case GROUP_TYPE.FOURIER_GROUP:
                    detailType = FOURIER;
                    break;
                case GROUP_TYPE.THREEDIRECTION:
                    detailType = THREEDIRECTION;
                    break;
                case GROUP_TYPE.CYCLECOUNTER_GROUP:
                    detailType = CYCLECOUNTER;
                    break;
                case GROUP_TYPE.STATUSLINE_GROUP:
                    detailType = STATUSLINE;
                    break;
                case GROUP_TYPE.PULSE_GROUP:
                    detailType = PULSE;
                    break;
                case GROUP_TYPE.OVERLIMIT_GROUP:
                    detailType = OVERLIMIT;
                    break;
                case GROUP_TYPE.PEAKVALUE_GROUP:
                    detailType = PEAKVALUE;
                    break;
                case GROUP_TYPE.ALARM_GROUP:
                    detailType = ALARM;
                    break;
                case GROUP_TYPE.SWEEPFREQ_GROUP:
                    detailType = SWEEPFREQ;
                    break;
                case GROUP_TYPE.HP_GROUP:
                    detailType = HP;
                    break;
                case GROUP_TYPE.SIMULATESPEED_Group:
                    detailType = SIMULATESPEED_Group;
                    break;
                case GROUP_TYPE.ENVELOPE_GROUP:
                    detailType = ENVELOPE;
                    break;
                case GROUP_TYPE.YBDATA_GROUP:
                    detailType = YBDATA;
                    break;
                case GROUP_TYPE.MOVEAVEFILTER_GROUP:
                    detailType = MOVEAVEFILTER;
                    break;
                case GROUP_TYPE.FREQDOMAININTEGRAL_GROUP:
                    FreqDomainIntegralGroup freqDomainIntegralGroup = group as FreqDomainIntegralGroup;
                    detailType = freqDomainIntegralGroup.GroupType + "_" + freqDomainIntegralGroup.m_FreqDomainIntegralParam.m_nIntergralType;
                    break;
                case GROUP_TYPE.AETIME_GROUP:
                    detailType = AETIMESET;
                    break;
                case GROUP_TYPE.SMOOTHFILTER_GROUP:
                    detailType = SMOOTHFILTER;
                    break;
                case GROUP_TYPE.SPEEDANDMILEAGE_GROUP:
                    detailType = SPEEDANDMILEAGE;
                    break;
                case GROUP_TYPE.PULSESHAFTPOWER_GROUP:
                    detailType = PULSESHAFTPOWER;
                    break;
                case GROUP_TYPE.SHAFTPOWERDIV_GROUP:
                    detailType = SHAFTPOWERDIV;
                    break;
                case GROUP_TYPE.FREQDOMAINDIFFERENTIAL_GROUP:
                    FreqDomainDifferentialGroup freqDomainDifferentialGroup = group as FreqDomainDifferentialGroup;
                    detailType = freqDomainDifferentialGroup.GroupType + "_" + freqDomainDifferentialGroup.m_FreqDomainDifferentialParam.m_nDifferentialType;
                    break;
                case GROUP_TYPE.FREQCharacter_GROUP:
                    detailType = FREQCHARACTER;
                    break;
                case GROUP_TYPE.SHEARWAVESPEED_GROUP:
                    detailType = SHEARWAVESPEED;
                    break;
                case GROUP_TYPE.DATABASESAVE_GROUP:
                    detailType = DATABASE;
                    break;
                case GROUP_TYPE.FREQDATASCLEAR_GROUP:
                    detailType = FREQDATASCLEAR;
                    break;
                case GROUP_TYPE.KNOCKEDDOWN_GROUP:
                    detailType = KNOCKDOWN;
                    break;
                case GROUP_TYPE.FALLFILTER_GROUP:
                    detailType = FALL_FILTER;
                    break;
                case GROUP_TYPE.PENYOUQI_GROUP:
                    detailType = PENYOUQI;
                    break;
                // Any group code without a case here, such as REMEASURE_GROUP (100) or
                // SMOOTH_GROUP (103), falls back to its decimal text, so 100 becomes "100". For
                // every plain case above, the named constant currently holds that same decimal
                // text, so changing one of those constants changes the result for its case only.
                default:
                    detailType = group.GroupType.ToString();
                    break;
            }
            return detailType;
        }

        /// <summary>
        /// Builds the detail code from a bare group number and an optional subtype id, for callers
        /// without a Group object. For the integral, differential, filter and both frequency-domain
        /// cases, id is appended unchanged, so (8, 2) gives "8_2". Unlike the Group overload,
        /// nothing is added to a filter id, and the default id 0 gives codes such as "1_0" that
        /// match no constant in this class.
        /// </summary>
        public static string GetGroupDetailType(int groupType, int id = 0)
        {
            string detailType;
            switch (groupType)
            {
                case GROUP_TYPE.VIRCHN_GROUP:
                    detailType = VIR_GROUP_MENU;
                    break;
                case GROUP_TYPE.INTEGRAL_GROUP:
                    detailType = groupType + "_" + id;
                    break;
                case GROUP_TYPE.DIFFERENTIAL_GROUP:
                    detailType = groupType + "_" + id;
                    break;
                case GROUP_TYPE.YBH_GROUP:
                    detailType = Strain_Flower;
                    break;
                case GROUP_TYPE.FFT_GROUP:
                    // Here id does not act as a large-FFT flag: id 1 gives the plain FFT code "4",
                    // while any other value, including the default 0, gives the large-FFT code
                    // "4_1".
                    if (id == 1)
                        detailType = groupType.ToString();
                    else
                        detailType = groupType + "_1";
                    break;
                case GROUP_TYPE.OCTAVE_GROUP:
                    detailType = OCTAVE;
                    break;
                case GROUP_TYPE.DENSITY_GROUP:
                    detailType = AMPL_VALUE;
                    break;
                case GROUP_TYPE.RAINFLOW_GROUP:
                    detailType = RAIN_STREAM;
                    break;
                case GROUP_TYPE.FILTER_GROUP:
                    detailType = groupType + "_" + id;
                    break;
                case GROUP_TYPE.STAT_GROUP:
                    detailType = STATISTIC;
                    break;
                case GROUP_TYPE.CORRELATION_GROUP:
                    detailType = CORRELATION;
                    break;
                case GROUP_TYPE.CEPSTRUM_GROUP:
                    detailType = CEPSTRUM;
                    break;
                case GROUP_TYPE.TUNNEL_GROUP:
                    detailType = WIND_TUNNEL;
                    break;
                case GROUP_TYPE.Swept_GROUP:
                    detailType = SWEPT;
                    break;
                case GROUP_TYPE.SRS_GROUP:
                    detailType = SRS;
                    break;
                case GROUP_TYPE.IMPERSONATE_GROUP:
                    detailType = IMPERSONATE;
                    break;
                case GROUP_TYPE.HEATFLOW_GROUP:
                    detailType = HEATFLOW;
                    break;
                case GROUP_TYPE.Distortion_GROUP:
                    detailType = Distortion;
                    break;
                case GROUP_TYPE.TORQUE_GROUP:
                    detailType = TORQUE;
                    break;
                case GROUP_TYPE.SHAFT_POWER_GROUP:
                    detailType = SHAFTPOWER;
                    break;
                case GROUP_TYPE.RESAMPLE_GROUP:
                    detailType = RESAMPLE;
                    break;
                case GROUP_TYPE.REMAINSTRESS_GROUP:
                    detailType = REMAINSTRESS;
                    break;
                case GROUP_TYPE.STRESSCOMPSITION_GROUP:
                    detailType = STRESSCOMPSITION;
                    break;
                case GROUP_TYPE.FOURIER_GROUP:
                    detailType = FOURIER;
                    break;
                case GROUP_TYPE.THREEDIRECTION:
                    detailType = THREEDIRECTION;
                    break;
                case GROUP_TYPE.CYCLECOUNTER_GROUP:
                    detailType = CYCLECOUNTER;
                    break;
                case GROUP_TYPE.STATUSLINE_GROUP:
                    detailType = STATUSLINE;
                    break;
                case GROUP_TYPE.PULSE_GROUP:
                    detailType = PULSE;
                    break;
                case GROUP_TYPE.OVERLIMIT_GROUP:
                    detailType = OVERLIMIT;
                    break;
                case GROUP_TYPE.PEAKVALUE_GROUP:
                    detailType = PEAKVALUE;
                    break;
                case GROUP_TYPE.ALARM_GROUP:
                    detailType = ALARM;
                    break;
                case GROUP_TYPE.SWEEPFREQ_GROUP:
                    detailType = SWEEPFREQ;
                    break;
                case GROUP_TYPE.HP_GROUP:
                    detailType = HP;
                    break;
                case GROUP_TYPE.SIMULATESPEED_Group:
                    detailType = SIMULATESPEED_Group;
                    break;
                case GROUP_TYPE.ENVELOPE_GROUP:
                    detailType = ENVELOPE;
                    break;
                case GROUP_TYPE.YBDATA_GROUP:
                    detailType = YBDATA;
                    break;
                case GROUP_TYPE.MOVEAVEFILTER_GROUP:
                    detailType = MOVEAVEFILTER;
                    break;
                case GROUP_TYPE.FREQDOMAININTEGRAL_GROUP:
                    detailType = groupType + "_" + id;
                    break;
                case GROUP_TYPE.AETIME_GROUP:
                    detailType = AETIMESET;
                    break;
                case GROUP_TYPE.SMOOTHFILTER_GROUP:
                    detailType = SMOOTHFILTER;
                    break;
                case GROUP_TYPE.SPEEDANDMILEAGE_GROUP:
                    detailType = SPEEDANDMILEAGE;
                    break;
                case GROUP_TYPE.PULSESHAFTPOWER_GROUP:
                    detailType = PULSESHAFTPOWER;
                    break;
                case GROUP_TYPE.SHAFTPOWERDIV_GROUP:
                    detailType = SHAFTPOWERDIV;
                    break;
                case GROUP_TYPE.FREQDOMAINDIFFERENTIAL_GROUP:
                    detailType = groupType + "_" + id;
                    break;
                case GROUP_TYPE.FREQCharacter_GROUP:
                    detailType = FREQCHARACTER;
                    break;
                case GROUP_TYPE.SHEARWAVESPEED_GROUP:
                    detailType = SHEARWAVESPEED;
                    break;
                case GROUP_TYPE.DATABASESAVE_GROUP:
                    detailType = DATABASE;
                    break;
                case GROUP_TYPE.FREQDATASCLEAR_GROUP:
                    detailType = FREQDATASCLEAR;
                    break;
                case GROUP_TYPE.KNOCKEDDOWN_GROUP:
                    detailType = KNOCKDOWN;
                    break;
                case GROUP_TYPE.FALLFILTER_GROUP: //跌落测试滤波
                    detailType = FALL_FILTER;
                    break;
                case GROUP_TYPE.PENYOUQI_GROUP: //喷油器分析
                    detailType = PENYOUQI;
                    break;
                // Unlisted numbers fall back to their decimal text, as in the Group overload, so
                // 103 gives "103".
                default:
                    detailType = groupType.ToString();
                    break;
            }
            return detailType;
        }

        /// <summary>
        /// Maps a child plugin GUID to a detail code by exact, case-sensitive string comparison, so
        /// the same GUID written in upper case or with braces falls to the default. Only two GUIDs
        /// are recognised; every other value, including null, returns an empty string.
        /// </summary>
        public static string GetGroupDetailType(string childPluginGuid)
        {
            string detailType;
            switch (childPluginGuid)
            {
                // Yields "1_1", the same text as ONE_INTEGRAL_GROUP_MENU, built from the integral
                // group number.
                case "38b2e9c7-2b46-4ada-858d-5e0f0a1378c9":
                    int id = GROUP_TYPE.INTEGRAL_GROUP;
                    detailType = id + "_1";
                    break;
                // Yields "3", the same text as Strain_Flower.
                case "5ac96e7e-f5df-4c16-b46c-52eb229bc7b9":
                    int id1 = GROUP_TYPE.YBH_GROUP;
                    detailType = id1.ToString();
                    break;
                default:
                    detailType = "";
                    break;
            }
            return detailType;
        }
    }
    //算法处理的group类型，
    public class GROUP_TYPE
    {
        /// <summary>
        /// These integer codes are the case labels of the switch statements above. The values from
        /// 0 to 50 must stay distinct, because C# rejects duplicate case labels and the
        /// GROUP_DETAILTYPE strings repeat these numbers as text.
        /// </summary>
        public const int VIRCHN_GROUP = 0;
        public const int INTEGRAL_GROUP = 1;
        public const int DIFFERENTIAL_GROUP = 2;
        public const int YBH_GROUP = 3;
        public const int FFT_GROUP = 4;
        public const int OCTAVE_GROUP = 5;
        public const int DENSITY_GROUP = 6;
        public const int RAINFLOW_GROUP = 7;
        public const int FILTER_GROUP = 8;
        public const int STAT_GROUP = 9;
        public const int CORRELATION_GROUP = 10;
        public const int CEPSTRUM_GROUP = 11;
        public const int TUNNEL_GROUP = 12;
        public const int Swept_GROUP = 13;
        public const int SRS_GROUP = 14;
        public const int IMPERSONATE_GROUP = 15;
        public const int HEATFLOW_GROUP = 16;
        public const int Distortion_GROUP = 17;
        public const int TORQUE_GROUP = 18;
        public const int SHAFT_POWER_GROUP = 19;
        public const int RESAMPLE_GROUP = 20;
        public const int REMAINSTRESS_GROUP = 21;
        public const int STRESSCOMPSITION_GROUP = 22;
        public const int FOURIER_GROUP = 23;
        public const int THREEDIRECTION = 24;
        public const int CYCLECOUNTER_GROUP = 25;
        public const int STATUSLINE_GROUP = 26;
        public const int PULSE_GROUP = 27;
        public const int OVERLIMIT_GROUP = 28;
        public const int PEAKVALUE_GROUP = 29;
        public const int ALARM_GROUP = 30;
        /// <summary>
        /// These two codes lie outside the 0 to 50 run and have no case in GetGroupDetailType, so
        /// they map to "100" and "103" through the default branch.
        /// </summary>
        public const int REMEASURE_GROUP = 100; // 内部处理使用
        public const int SMOOTH_GROUP = 103; // 内部处理使用
        public const int SWEEPFREQ_GROUP = 31;
        public const int HP_GROUP = 32;
        public const int SIMULATESPEED_Group = 33;

        public const int ENVELOPE_GROUP = 34;
        public const int YBDATA_GROUP = 35;
        public const int MOVEAVEFILTER_GROUP = 36;
        public const int FREQDOMAININTEGRAL_GROUP = 37;

        public const int AETIME_GROUP = 38;
        public const int SMOOTHFILTER_GROUP = 39;

        public const int SPEEDANDMILEAGE_GROUP = 40;

        public const int PULSESHAFTPOWER_GROUP = 41;
        public const int SHAFTPOWERDIV_GROUP = 42;

        public const int FREQDOMAINDIFFERENTIAL_GROUP = 43;

        public const int FREQCharacter_GROUP = 44;

        public const int SHEARWAVESPEED_GROUP = 45; //剪切波速

        public const int DATABASESAVE_GROUP = 46;

        public const int FREQDATASCLEAR_GROUP = 47; //频域分析统计过滤

        public const int KNOCKEDDOWN_GROUP = 48; //Knock-down分析

        public const int FALLFILTER_GROUP = 49; //跌落测试滤波

        public const int PENYOUQI_GROUP = 50; //喷油器分析
        /// <summary>
        /// All members are constants, so an instance holds no state and offers nothing beyond the
        /// type itself.
        /// </summary>
        public GROUP_TYPE()
        {
        }
    }
    //GROUP_TYPE对应具体的算法
    public class ALGORITHM_TYPE
    {
        /// <summary>
        /// Values 0 to 50 repeat the GROUP_TYPE numbering one for one, so a group code and its
        /// algorithm code are equal numbers; renumbering either class alone breaks that equality.
        /// </summary>
        public const int VIRCHN_ALGORITHM = 0;
        public const int INTEGRAL_ALGORITHM = 1;
        public const int DIFFERENTIAL_ALGORITHM = 2;
        public const int YBH_ALGORITHM = 3;
        public const int FFT_ALGORITHM = 4;
        public const int OCTAVE_ALGORITHM = 5;
        public const int DENSITY_ALGORITHM = 6;
        public const int RAINFLOW_ALGORITHM = 7;
        public const int FILTER_ALGORITHM = 8;
        public const int STAT_ALGORITHM = 9;
        public const int CORRELATION_ALGORITHM = 10;
        public const int CEPSTRUM_ALGORITHM = 11;
        public const int TUNNEL_ALGORITHM = 12;
        public const int SWEPT_ALGORITHM = 13;
        public const int SRS_ALGORITHM = 14;
        public const int IMPERSONATE_ALGORITHM = 15;
        public const int HEATFLOW_ALGORITHM = 16;
        public const int Distortion_ALGORITHM = 17;
        public const int TORQUE_ALGORITHM = 18;
        public const int SHAFTPOWER_ALGORITHM = 19;
        public const int RESAMPLE_ALGORITHM = 20;
        public const int REMAINSTRESS_ALGORITHM = 21;
        public const int STRESSCOM_ALGORITHM = 22;
        public const int FOURIER_ALGORITHM = 23;
        public const int THREEDIRECTION_ALGORITHM = 24;
        public const int CYCLECOUNTER_ALGORITHM = 25;
        public const int STATUSLINE_ALGORITHM = 26;
        public const int PULSE_ALGORITHM = 27;
        public const int OVERLIMIT_ALGORITHM = 28;
        public const int PEAKVALUE_ALGORITHM = 29;
        public const int ALARM_ALGORITHM = 30;
        public const int SWEEPFREQ_ALGORITHM = 31;
        public const int HP_ALGORITHM = 32;
        public const int SIMULATESPEED_ALGORITHM = 33;
        public const int ENVELOPE_ALGORITHM = 34;
        public const int YBDATA_ALGORITHM = 35;
        public const int MOVEAVEFILTER_ALGORITHM = 36;
        public const int FREQDOMAININTEGRAL_ALGORITHM = 37;
        public const int AETIME_ALGORITHM = 38;
        public const int SMOOTHFILTER_ALGORITHM = 39;
        public const int SPEEDANDMILEAGE_ALGORITHM = 40;
        public const int PULSESHAFTPOWER_ALGORITHM = 41;
        public const int SHAFTPOWERDIV_ALGORITHM = 42;
        public const int FREQDOMAINDIFFERENT_ALGORITHM = 43;
        public const int FREQCharacter_ALGORITHM = 44;
        public const int SHEARWAVESPEED_ALGORITHM = 45; //剪切波速
        public const int DATABASESAVE_ALGORITHM = 46; //数据入库
        public const int FREQDATASCLEAR_ALGORITHM = 47; //频域分析统计过滤
        public const int KNOCKEDDOWN_ALGORITHM = 48; //Knock-down分析
        public const int FALLFILTER_ALGORITHM = 49; //跌落测试滤波
        public const int PENYOUQI_ALGORITHM = 50; //喷油器分析
        /// <summary>
        /// These are aliases of earlier constants with the same values (45, 49 and 7), so
        /// comparisons against either name give the same result.
        /// </summary>
        public const int ALG_SHEARWAVE_SPEED = SHEARWAVESPEED_ALGORITHM;
        public const int FALLFILTER_ALGORITHM_TYPE = FALLFILTER_ALGORITHM;
        public const int RAINFLOW = RAINFLOW_ALGORITHM;
        /// <summary>
        /// Only constants are declared, so instances hold no data.
        /// </summary>
        public ALGORITHM_TYPE()
        { }
    }
}
