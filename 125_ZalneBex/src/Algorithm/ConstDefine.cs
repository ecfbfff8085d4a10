/*
 * Holds the integer codes that select processing options across the Algorithm namespace:
 * integration and differentiation order, filter family, response and design, statistic kinds,
 * density and rain-flow statistics, spectrum units, sweep settings, complex-value views, strain
 * rosette and residual stress outputs, cable kinds and chart command numbers. Every member is a
 * public const int, so its value is copied into calling code at build time, and changing one means
 * rebuilding every caller. Values are unique only within a group. The same number means different
 * things in different groups, so a code must be read against the group that the receiving
 * parameter expects.
 */
namespace Algorithm
{
    public class ConstDefine
    {
        /// <summary>
        /// The number in each integration code is the count of integrations it names, from 0 for
        /// none to 2; the differentiation codes below follow the same scheme.
        /// </summary>
        public const int INTEGRATE_TYPE_NONE = 0;
        public const int INTEGRATE_TYPE_ONE = 1;
        public const int INTEGRATE_TYPE_TWO = 2;

        public const int DIFFERENTIAL_TYPE_NONE = 0;
        public const int DIFFERNTIAL_TYPE_ONE = 1;
        public const int DIFFERENTIAL_TYPE_TWO = 2;

        /// <summary>
        /// Filter family codes (0 to 2) form their own group apart from the response codes that
        /// follow, which also start at 0.
        /// </summary>
        public const int FILTER_FIR_TYPE = 0;
        public const int FILTER_IIR_TYPE = 1;
        public const int FILTER_AVERAGE_TYPE = 2;

        /// <summary>
        /// Response codes run 0 to 4, with CUSTOM as the last value.
        /// </summary>
        public const int FILTER_TYPE_LOW_PASS = 0;
        public const int FILTER_TYPE_HIGH_PASS = 1;
        public const int FILTER_TYPE_BAND_PASS = 2;
        public const int FILTER_TYPE_BAND_STOP = 3;
        public const int FILTER_TYPE_CUSTOM = 4;

        /// <summary>
        /// WINDOW and BARTER_WORDS share 0, and both CHEBIXF modes share 1, so a comparison against
        /// either name of a pair matches the same stored value.
        /// </summary>
        public const int FILTER_MODE_WINDOW = 0;
        public const int FILTER_MODE_BARTER_WORDS = 0;
        public const int FILTER_MODE_CHEBIXF_I = 1;
        public const int FILTER_MODE_CHEBIXF_II = 1;


        /// <summary>
        /// Selects where a statistic is taken from (real time, section or spectrum) and is separate
        /// from the statistic kind below.
        /// </summary>
        public const int STAT_REAL_TIME = 0;
        public const int STAT_SECTION = 1;
        public const int STAT_SPECTRUM = 2;

        /// <summary>
        /// The statistic kinds use each value from 0 to 10 exactly once, but not in declaration
        /// order: PSP is 7 and VIR1 is 8, while CREST, FORM and FCHA fill 4 to 6.
        /// </summary>
        public const int STAT_MAX = 0;
        public const int STAT_MIN = 1;
        public const int STAT_AVERAGE = 2;
        public const int STAT_VIR = 3;								// VIR步态
        public const int STAT_VIR1 = 8;							// VIR+
        public const int STAT_PSP = 7;								// PSP

        public const int STAT_CREST = 4;
        public const int STAT_FORM = 5;
        public const int STAT_FCHA = 6;

        public const int STAT_TOTAL = 9;								// Total值统计
        public const int STAT_SQRT_TOTAL = 10;

        /// <summary>
        /// Density codes run 0 to 6, and each PERCENT variant is one above its plain count form,
        /// e.g. PROBABILITY_STAT 1 and PROBABILITY_STAT_PERCENT 2.
        /// </summary>
        public const int DENSITY_TYPE_TOTAL = 0;

        public const int DENSITY_TYPE_PROBABILITY_STAT = 1;			// 概率密度统计
        public const int DENSITY_TYPE_PROBABILITY_STAT_PERCENT = 2;	// 概率密度百分比统计
        public const int DENSITY_TYPE_PROBABILITY_CONSIST = 3;		// 概率密度累计统计
        public const int DENSITY_TYPE_PROBABILITY_CONSIST_PERCENT = 4;
        public const int DENSITY_TYPE_CUMULATE_CONSIST = 5;			// 概率密度累计统计
        public const int DENSITY_TYPE_CUMULATE_CONSIST_PERCENT = 6;

        //密度统计量
        public const int DENSITY_STAT_SKEWNESS = 0;
        /// <summary>
        /// Skewness is 0 and kurtosis is 1, a separate selector from the density type codes.
        /// </summary>
        public const int DENSITY_STAT_KURTOSIS = 1;

        /// <summary>
        /// The rain-flow codes 0 to 2 line up with DENSITY_TYPE 0 to 2: total count, probability
        /// and probability percent.
        /// </summary>
        public const int RAINFLOW_TOTALCOUNT_STAT = 0;
        public const int RainFlow_PROBABILITY_STAT = 1;
        public const int RainFlow_PROBABILITYPERCENT_STAT = 2;

        //积分类型
        public const int ONE_DIMENSION = 0;
        public const int TWO_DIMENSION = 1;

        //算法参数类型
        public const int GENERAL_TYPE = 0;
        public const int SIMPLE_TYPE = 1;

        //谱统计类型选择
        public const int SPECTRUM_TYPE_EU = 0;
        /// <summary>
        /// Spectrum units run 0 to 8: even codes up to 6 are the EU forms and the odd code after
        /// each is its rms form, e.g. 4 EUEUHZ and 5 EUrmsEUrmsHZ, with EU2 alone at 8.
        /// </summary>
        public const int SPECTRUM_TYPE_EUrms = 1;
        public const int SPECTRUM_TYPE_EUEU = 2;
        public const int SPECTRUM_TYPE_EUrmsEUrms = 3;
        public const int SPECTRUM_TYPE_EUEUHZ = 4;
        public const int SPECTRUM_TYPE_EUrmsEUrmsHZ = 5;
        public const int SPECTRUM_TYPE_EURootHZ = 6;
        public const int SPECTRUM_TYPE_EUrmsRootHZ = 7;
        public const int SPECTRUM_TYPE_EU2 = 8;

        /// <summary>
        /// Sweep scale (LIN 0, LOG 1) and sweep direction (0 to 2) are two independent selectors
        /// that both start at 0.
        /// </summary>
        public const int Swept_LIN_TYPE = 0;
        public const int Swept_LOG_TYPE = 1;
        public const int Swept_OBVERSE = 0;
        public const int Swept_REVERSE = 1;
        public const int Swept_BIDIRECTIONAL = 2;

        //阶次类型
        public const int MAGNITUDE_TYPE = 0;
        /// <summary>
        /// The value views of complex data run 0 to 5, with COMPLEX at 5.
        /// </summary>
        public const int REAL_TYPE = 1;
        public const int IMAGINARY_TYPE = 2;
        public const int PHASE_TYPE = 3;
        public const int UNWRAPPHASE_TYPE = 4;
        public const int COMPLEX_TYPE = 5;

        //应变花类型定义
        public const int YBH_TYPE_RIGHTANGEL  = 0;
        /// <summary>
        /// Rosette layouts run 0 to 5, with UNDEFINED as the last code.
        /// </summary>
        public const int YBH_TYPE_RIGHTANGEL_3 = 1;
        public const int YBH_TYPE_EQUIANGLE = 2;
        public const int YBH_TYPE_UMBRELLA = 3;
        public const int YBH_TYPE_SECTOR = 4;
        public const int YBH_TYPE_UNDEFINED = 5;

        //数据类型定义
        public const int YBH_DATA_TYPE_E1 = 0;
        /// <summary>
        /// The rosette output selectors run 0 to 11 without gaps.
        /// </summary>
        public const int YBH_DATA_TYPE_E2 = 1;
        public const int YBH_DATA_TYPE_Q1 = 2;
        public const int YBH_DATA_TYPE_Q2 = 3;
        public const int YBH_DATA_TYPE_TMAX = 4;
        public const int YBH_DATA_TYPE_ANGLE = 5;
        public const int YBH_DATA_TYPE_DIAGONAL = 6;
        public const int YBH_DATA_TYPE_S1 = 7;
        public const int YBH_DATA_TYPE_S2 = 8;
        public const int YBH_DATA_TYPE_S3 = 9;
        public const int YBH_DATA_TYPE_S4 = 10;
        public const int YBH_DATA_TYPE_Estimate = 11;

        //拉索索力类型
        public const int Rope_Type_ArchBridge = 1;
        /// <summary>
        /// Cable kinds start at 1, so 0 matches none of them.
        /// </summary>
        public const int Rope_Type_DiagonalBridge = 2;
        public const int Rope_Type_HangingBridge = 3;

        //失真度算法种类常量
        public const int DistortionKuaiSuCal = 0;
        public const int DistortionJingQueCal = 1;

        //残余应力类型常量
        public const int RemainStress_Type_E1 = 0;
        /// <summary>
        /// The residual stress outputs run 0 to 8 without gaps.
        /// </summary>
        public const int RemainStress_Type_E2 = 1;
        public const int RemainStress_Type_E3 = 2;
        public const int RemainStress_Type_Qmax = 3;
        public const int RemainStress_Type_Qmin = 4;
        public const int RemainStress_Type_Qr = 5;
        public const int RemainStress_Type_Qx = 6;
        public const int RemainStress_Type_Qy = 7;
        public const int RemainStress_Type_Angle = 8;

        // 三方向统计方式
        public const int THREEDIRECTION_PSP = 0;
        /// <summary>
        /// In this group PSP is 0, while STAT_PSP above is 7, so values from the two groups cannot
        /// be exchanged.
        /// </summary>
        public const int THREEDIRECTION_VIR = 1;
        public const int THREEDIRECTION_MAX = 2;
        public const int THREEDIRECTION_MIN = 3;
        public const int THREEDIRECTION_EFFEC = 4;

        //频域先积分前微分类型
        public const int FREQDEMAININTEGRATE_TYPE_ONE = 1;
        /// <summary>
        /// The frequency-domain order codes start at 1 and have no zero member.
        /// </summary>
        public const int FREQDEMAININTEGRATE_TYPE_TWO = 2;
        public const int FREQDEMAINDIFFERENTIAL_TYPE_ONE = 1;
        public const int FREQDEMAINDIFFERENTIAL_TYPE_TWO = 2;

        //冶炼参数类型
        public const int YBData_Type_E1 = 0;
        /// <summary>
        /// These parameter selectors run 0 to 8 without gaps.
        /// </summary>
        public const int YBData_Type_E2 = 1;
        public const int YBData_Type_E3 = 2;
        public const int YBData_Type_X = 3;
        public const int YBData_Type_XL = 4;
        public const int YBData_Type_F = 5;
        public const int YBData_Type_F0 = 6;
        public const int YBData_Type_A = 7;
        public const int YBData_Type_B = 8;

        // the chart commands of ModalAnalysis's EFDDControl: the numbers of their synonyms in Display.OPERATE_ID/QUERY_ID
        // (as ModalControl's CHAT_CMD); DISP_BPOINT has none and takes the unused 98 (chosen; the chart answers false)
        public const int DISP_CLEARALL = 170;        // OPERATE_DEL_ALLLINE
        public const int DISP_ADDLINE = 3;           // OPERATE_ADD_LINE, wParam: AddLineInfo
        public const int DISP_CURSORSET = 109;       // OPERATE_CURSORTYPE_CHANGE
        public const int DISP_LINEXSCALE = 112;      // OPERATE_XSCALE_CHANGE
        public const int DISP_LINEYSCALE = 111;      // OPERATE_SCALE_CHANGE
        public const int DISP_BPOINT = 98;
        public const int QUERY_GETDATABYDATA = 37;   // QUERY_ID.OPERATE_QUERY_PELS: values -> screen points
    }

}
