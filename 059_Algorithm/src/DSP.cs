using System;

namespace Algorithm
{
    /// <summary>
    /// 复数结构
    /// </summary>
    [Serializable]
    public struct dcomplex
    {
        /// <summary>
        /// The field order re then im is the memory layout, since structs default to sequential
        /// layout; reordering breaks any code that reads these as pairs.
        /// </summary>
        public double re;
        public double im;
    }

    /// <summary>
    /// 复数结构
    /// </summary>
    public struct fcomplex
    {
        /// <summary>
        /// This is the single-precision twin of dcomplex, laid out the same way with re first.
        /// </summary>
        public float re;
        public float im;
    }
    /// <summary>
    /// 窗函数的类型
    /// </summary>
    public enum WIN_TYPE
    {
        /// <summary>
        /// 不用加窗
        /// </summary>
        WIN_TYPE_RECTANGLE = 0,
        /// <summary>
        /// 汉宁窗函数
        /// </summary>
        WIN_TYPE_HANNING,
        /// <summary>
        /// 海明窗函数（汉明窗函数）
        /// </summary>
        WIN_TYPE_HAMMING,
        /// <summary>
        /// 平顶窗函数
        /// </summary>
        WIN_TYPE_FLATTOP,
        /// <summary>
        /// 三角窗函数
        /// </summary>
        WIN_TYPE_TRIANGLE,
        /// <summary>
        /// 布莱克曼窗函数
        /// </summary>
        WIN_TYPE_BLACKMAN,
        /// <summary>
        /// 指数窗口
        /// </summary>
        WIN_TYPE_EXPONENT,
        /// <summary>
        /// 力窗
        /// </summary>
        WIN_TYPE_FORCE,
        /// <summary>
        /// 汉（hann）窗
        /// </summary>
        WIN_TYPE_HANN,
        /// <summary>
        /// 凯塞（Kaiser）
        /// </summary>
        WIN_TYPE_KAISER,
        // the further windows AnalysisMath's FFT window offers, after the ten above (WindowCoef and the native side know none of them and leave the data unweighted)
        CSWIN, HNMWIN, HNSWIN, FFWIN, BMHWIN, SFTWIN, CSCQWIN, CSLJWIN, DWFDSC9WIN, DWFDSC8WIN, FWHWIN, SINCWIN, GK_FLEXWIN, GK_FLATTOPWIN,
        /// <summary>
        /// 用户自定义窗
        /// </summary>
        EUSERDEFINE,
        // the first six windows under the names HammerHitTest's files use
        IP_WIN_RECT = WIN_TYPE_RECTANGLE, IP_WIN_HANNING = WIN_TYPE_HANNING, IP_WIN_HAMMING = WIN_TYPE_HAMMING,
        IP_WIN_FLATTOP = WIN_TYPE_FLATTOP, IP_WIN_TRIANGLE = WIN_TYPE_TRIANGLE, IP_WIN_BLACKMAN = WIN_TYPE_BLACKMAN,
        // and under the names FFTAlgorithmChat's files use (087): its two flat tops are the weighted one (2) and
        // the further flat top (1); GAUSS is a number chosen after EUSERDEFINE (no file records it; unweighted like CSWIN..)
        RECT = WIN_TYPE_RECTANGLE, HANED = WIN_TYPE_HANNING, HAMM = WIN_TYPE_HAMMING, TRIANG = WIN_TYPE_TRIANGLE,
        BLACKMAN = WIN_TYPE_BLACKMAN, COS = CSWIN, WINDOW_FLATTOP_1 = GK_FLATTOPWIN, WINDOW_FLATTOP_2 = WIN_TYPE_FLATTOP,
        GAUSS = EUSERDEFINE + 1,
        // and under the names AnalysisAcoustics's files use (006)
        Hanning = WIN_TYPE_HANNING, WINDOW_HANNING = WIN_TYPE_HANNING, WINDOW_RECTANGLE = WIN_TYPE_RECTANGLE
    }
    /// <summary>
    /// 平均类型
    /// </summary>
    public enum AVERAGE_TYPE
    {
        /// <summary>
        /// 无平均
        /// </summary>
        AVERAGE_MODE_NONE,
        /// <summary>
        /// 线性平均模式
        /// </summary>
        AVERAGE_MODE_LINEAR,
        /// <summary>
        /// 指数平均模式
        /// </summary>
        AVERAGE_MODE_EXPONENT,
        /// <summary>
        /// 峰值保持
        /// </summary>
        AVERAGE_MODE_PEAKHOLD,
        /// <summary>
        /// 同步平均
        /// </summary>
        AVERAGE_MODE_TIMING,
        // the same modes under the names AnalysisMath's files use; AVERAGEERROR is no mode chosen yet
        AVERAGEERROR = -1,
        AVERAGE_TYPE_NONE = AVERAGE_MODE_NONE,
        LINER_AVERAGE = AVERAGE_MODE_LINEAR, AVERAGE_ARITHMETIC = AVERAGE_MODE_LINEAR, ENERGY = AVERAGE_MODE_LINEAR, AVERAGE_TYPE_XIANXING = AVERAGE_MODE_LINEAR,
        EXPONENT_AVERAGE = AVERAGE_MODE_EXPONENT, EXP = AVERAGE_MODE_EXPONENT, AVERAGE_TYPE_INDEX = AVERAGE_MODE_EXPONENT,
        PEAKHOLD_AVERAGE = AVERAGE_MODE_PEAKHOLD, MAX = AVERAGE_MODE_PEAKHOLD, AVERAGE_TYPE_PEAK = AVERAGE_MODE_PEAKHOLD,
        // and under the names the octave charts' files use (136, 137)
        AVERAGE_TYPE_LINE = AVERAGE_MODE_LINEAR, LINE_AVERAGE_SOUND_PRESSURE = AVERAGE_MODE_LINEAR,
        AVERAGE_TYPE_EXPONENT = AVERAGE_MODE_EXPONENT, EXPONENTIAL_AVERAGE_SOUND_PRESSURE = AVERAGE_MODE_EXPONENT,
        AVERAGE_TYPE_MAX = AVERAGE_MODE_PEAKHOLD, MAX_SOUND_PRESSURE = AVERAGE_MODE_PEAKHOLD,
        // and under the names HammerHitTest's files use (REAL_TIME: the live spectrum, no average)
        REAL_TIME = AVERAGE_MODE_NONE, LINEAR = AVERAGE_MODE_LINEAR, KEEP_MAX = AVERAGE_MODE_PEAKHOLD, EXPONENTIAL = AVERAGE_MODE_EXPONENT,
        // and under the names FFTAlgorithmChat's files use (087); MIN_HOLD is a number chosen after the modes
        // (no file records it; ComplexAverage computes no minimum hold)
        NONEAVERAGE = AVERAGE_MODE_NONE, LINE = AVERAGE_MODE_LINEAR, INDEX = AVERAGE_MODE_EXPONENT, EXP_SMOOTH = AVERAGE_MODE_EXPONENT,
        MAXVALUE = AVERAGE_MODE_PEAKHOLD, MAX_HOLD = AVERAGE_MODE_PEAKHOLD, MIN_HOLD = AVERAGE_MODE_TIMING + 1,
        // and under the name ModelChat's files use (122)
        AVERAGE_VALUE = AVERAGE_MODE_LINEAR,
        // and under the names AnalysisAcoustics's files use (006): its four sound-level modes F_NONE, F_SYC, F_AIN, F_ONES
        // (texts 8105, 8106, 8107, 8110) taken as none, linear, exponential, maximum hold, the order of the modes above;
        // the instantaneous level is the exponential (time-weighted) one and its maximum the maximum hold (chosen, no file
        // records them); AVERAGE_VECTOR is the synchronous (time-domain) average
        F_NONE = AVERAGE_MODE_NONE, AverageType_None = AVERAGE_MODE_NONE, NO_AVERAGE = AVERAGE_MODE_NONE,
        F_SYC = AVERAGE_MODE_LINEAR, AVERAGE_LINEAR = AVERAGE_MODE_LINEAR,
        F_AIN = AVERAGE_MODE_EXPONENT, AVERAGE_EXP = AVERAGE_MODE_EXPONENT, EXP_AVERAGE = AVERAGE_MODE_EXPONENT, AVERAGE_SPL_INSTANCE = AVERAGE_MODE_EXPONENT,
        F_ONES = AVERAGE_MODE_PEAKHOLD, AVERAGE_SPL_INSTANCE_MAX = AVERAGE_MODE_PEAKHOLD,
        AVERAGE_VECTOR = AVERAGE_MODE_TIMING, AVERAGE_UNKNOWN = AVERAGEERROR
    }
    /// <summary>
    /// 频谱倍频程类型
    /// </summary>
    public enum OCTAVE_TYPE
    {
        /// <summary>
        /// 连续谱
        /// </summary>
        TYPE_NONE_OCTAVE = -1,
        /// <summary>
        /// 1倍频程
        /// </summary>
        TYPE_ONE_OCTAVE,
        /// <summary>
        /// 1/3倍频程
        /// </summary>
        TYPE_THIRD_OCTAVE,
        /// <summary>
        /// 1/6倍频程    
        /// </summary>
        TYPE_SIXTH_OCTAVE,
        /// <summary>
        /// 1/12倍频程    
        /// </summary>
        TYPE_TWELFTH_OCTAVE,
        /// <summary>
        /// 1/24倍频程    
        /// </summary>
        TYPE_TWENTYFOURTH_OCTAVE,
        // 1/3 octave under the name the octave charts' files use (136, 137)
        THIRD_OCTAVE = TYPE_THIRD_OCTAVE,
        // and under the names AnalysisAcoustics's files use (006): -1 no octave (invalid, line spectrum), 0 the 1/1 octave
        // (F_1d1_3, whose name AcousticsParams.octaveTypes[0] gives), 1 the 1/3 octave; F_1d1, which names an entry
        // octaveTypes lacks, is taken as no octave
        OCTAVE_INVALID = TYPE_NONE_OCTAVE, OCTAVE_INVALID_PARAM = TYPE_NONE_OCTAVE, OT_NOTYPE = TYPE_NONE_OCTAVE, OCTAVE_1_LINE = TYPE_NONE_OCTAVE, F_1d1 = TYPE_NONE_OCTAVE,
        F_1d1_3 = TYPE_ONE_OCTAVE, OCTAVE = TYPE_ONE_OCTAVE, OCTAVE_1_1 = TYPE_ONE_OCTAVE, OCTAVE_ONE = TYPE_ONE_OCTAVE, OCTAVE_ONE_TWO = TYPE_ONE_OCTAVE,
        ONE_2BAND = TYPE_ONE_OCTAVE, TYPE_TWO = TYPE_ONE_OCTAVE, OT_OCTAVETYPE = TYPE_ONE_OCTAVE,
        F_1d3 = TYPE_THIRD_OCTAVE, TierceCoef = TYPE_THIRD_OCTAVE, OCTAVE_1_3 = TYPE_THIRD_OCTAVE, OCTAVE_THIRD = TYPE_THIRD_OCTAVE, OCTAVE_THREE = TYPE_THIRD_OCTAVE,
        OCTAVE_ONE_THREE = TYPE_THIRD_OCTAVE, ONE_3BAND = TYPE_THIRD_OCTAVE, ONE_THIRD_OCTAVE = TYPE_THIRD_OCTAVE, ONE_THREE = TYPE_THIRD_OCTAVE,
        TYPE_THREE = TYPE_THIRD_OCTAVE, OT_OCTAVETHIRDTYPE = TYPE_THIRD_OCTAVE,
        F_1d12 = TYPE_TWELFTH_OCTAVE

    }
    /// <summary>
    /// 电缆索测力模块参数设置信息
    /// </summary>
    public struct CABLE_INFO
    {
        /// <summary>
        /// 索长
        /// </summary>
        public float fltCableLenth;
        /// <summary>
        /// 索的弹性模量
        /// </summary>
        public float fltElas;
        /// <summary>
        /// 索材料的密度
        /// </summary>
        public float fltCableDensity;
        /// <summary>
        /// 索的直径
        /// </summary>
        public float fltCableDia;
        /// <summary>
        /// 索类型编号 0：螺旋密闭钢丝绳 1：高弹束芯 2：多股线
        /// </summary>
        public int nCableType;
    }

    /// <summary>
    /// 计权类型
    /// </summary>
    public enum WEIGHT_TYPE
    {
        /// <summary>
        /// 无计权
        /// </summary>
        WEIGHT_TYPE_NONE,
        /// <summary>
        /// A计权网络
        /// </summary>
        WEIGHT_TYPE_A,
        /// <summary>
        /// B计权网络
        /// </summary>
        WEIGHT_TYPE_B,
        /// <summary>
        /// C计权网络
        /// </summary>
        WEIGHT_TYPE_C,
        /// <summary>
        /// 组合计权（A + C）
        /// </summary>
        WEIGHT_TYPE_COMBINED,
        /// <summary>
        /// 基础频率计权：K
        /// </summary>
        WEIGHT_TYPE_BASEFREQ_K,
        /// <summary>
        /// 基础频率计权：D
        /// </summary>
        WEIGHT_TYPE_BASEFREQ_D,
        /// <summary>
        /// 基础频率计权：F
        /// </summary>
        WEIGHT_TYPE_BASEFREQ_F,
        /// <summary>
        /// 附加频率计权：Q
        /// </summary>
        WEIGHT_TYPE_ADDFREQ_C,
        /// <summary>
        /// 附加频率计权：E
        /// </summary>
        WEIGHT_TYPE_ADDFREQ_E,
        /// <summary>
        /// 附加频率计权：J
        /// </summary>
        WEIGHT_TYPE_ADDFREQ_J,
        /// <summary>
        /// 附加频率计权：M
        /// </summary>
        WEIGHT_TYPE_ADDFREQ_M,
        /// <summary>
        /// D计权网络
        /// </summary>
        WEIGHT_TYPE_D,
        /// <summary>
        /// 附加频率计权：A
        /// </summary>
        WEIGHT_TYPE_ADDFREQ_A,
        /// <summary>
        /// 附加频率计权：V/L
        /// </summary>
        WEIGHT_TYPE_ADDFREQ_V,
        /// <summary>
        /// 基础频率计权：K2
        /// </summary>
        WEIGHT_TYPE_BASEFREQ_K2,
        /// <summary>
        /// 声压级（倍频程按固定频段、Spl谱）
        /// </summary>
        WEIGHT_TYPE_SPL,
        /// <summary>
        /// 等效声级Leq（同声压级）
        /// </summary>
        WEIGHT_TYPE_LEQ,
        // the two CAWT audibility weightings OctaveAlgorithmChat's group names; Octave computes neither
        WEIGHT_CAWTAudibilityLL,
        WEIGHT_CAWTAudibilityCM,
        // and under the names AnalysisAcoustics's files use (006)
        F_NONE = WEIGHT_TYPE_NONE, F_A = WEIGHT_TYPE_A, F_B = WEIGHT_TYPE_B, F_C = WEIGHT_TYPE_C, F_D = WEIGHT_TYPE_D
    }
    /// <summary>
    /// This holds two-plane balancing data: for each mode there is the original reading, one trial
    /// weight and the readings after the first and second weight.
    /// </summary>
    public struct BALDATA_DOUBLE
    {
        /// <summary>
        /// 第一阶振型原始幅值
        /// </summary>
        public float fltOriginalMag1;
        /// <summary>
        /// 第一阶振型原始相位
        /// </summary>
        public float fltOriginalPha1;
        /// <summary>
        /// 第二阶振型原始幅值
        /// </summary>
        public float fltOriginalMag2;
        /// <summary>
        /// 第二阶振型原始相位
        /// </summary>
        public float fltOriginalPha2;
        /// <summary>
        /// 第一阶配重重量
        /// </summary>
        public float fltPlaneWeight1;
        /// <summary>
        /// 第一阶配重角度
        /// </summary>
        public float fltPhaneAngle1;
        /// <summary>
        /// 第一阶配重状态标志
        /// </summary>
        public int nWeightStatus1;
        /// <summary>
        /// 第一阶振型第一次配重后幅值
        /// </summary>
        public float fltPlaneMag1_1;
        /// <summary>
        /// 第一阶振型第一次配重后相位
        /// </summary>
        public float fltPlanePha1_1;
        /// <summary>
        /// 第一阶振型第二次配重后幅值
        /// </summary>
        public float fltPlaneMag1_2;
        /// <summary>
        /// 第一阶振型第二次配重后相位
        /// </summary>
        public float fltPlanePha1_2;
        /// <summary>
        /// 第二阶配重重量
        /// </summary>
        public float fltPlaneWeight2;
        /// <summary>
        /// 第二阶配重角度
        /// </summary>
        public float fltPhaneAngle2;
        /// <summary>
        /// 第二阶配重状态标志
        /// </summary>
        public int nWeightStatus2;
        /// <summary>
        /// 第二阶振型第一次配重后幅值
        /// </summary>
        public float fltPlaneMag2_1;
        /// <summary>
        /// 第二阶振型第一次配重后相位
        /// </summary>
        public float fltPlanePha2_1;
        /// <summary>
        /// 第二阶振型第二次配重后幅值
        /// </summary>
        public float fltPlaneMag2_2;
        /// <summary>
        /// 第二阶振型第二次配重后相位
        /// </summary>
        public float fltPlanePha2_2;
    }
    /// <summary>
    /// This is the one-plane version of BALDATA_DOUBLE, with a single trial weight and one reading
    /// after it.
    /// </summary>
    public struct BALDATA_SINGLE
    {
        /// <summary>
        /// 第一阶振型原始幅值
        /// </summary>
        public float fltOriginalMag;
        /// <summary>
        /// 第一阶振型原始相位
        /// </summary>
        public float fltOriginalPha;
        /// <summary>
        /// 第一次配重重量
        /// </summary>
        public float fltPlaneWeight;
        /// <summary>
        /// 第一次配重角度
        /// </summary>
        public float fltPhaneAngle;
        /// <summary>
        /// 第一次配重状态标志
        /// </summary>
        public int nWeightStatus;
        /// <summary>
        /// 第一阶振型第一次配重后幅值
        /// </summary>
        public float fltPlaneMag;
        /// <summary>
        /// 第一阶振型第一次配重后相位
        /// </summary>
        public float fltPlanePha;

    }
    /// <summary>
    /// Every array field here is a reference, so copying this struct shares the arrays rather than
    /// duplicating them. A default instance leaves them all null until each is assigned.
    /// </summary>
    public struct BALDATA
    {
        /// <summary>
        /// 基频
        /// </summary>
        public float fltJiggerSpeed;
        /// <summary>
        /// 加重转速
        /// </summary>
        public float[] fltJiggerMag;
        /// <summary>
        /// This phase array pairs element by element with fltJiggerMag.
        /// </summary>
        public float[] fltJiggerPha;
        /// <summary>
        /// 原始转速
        /// </summary>
        public float fltOriginalSpeed;
        /// <summary>
        /// The magnitude and phase arrays below are used in pairs, so each pair needs the same
        /// length.
        /// </summary>
        public float[] fltOriginalMag;
        public float[] fltOriginalPha;
        public float[] fltPlaneWeight;
        public float[] fltPhaneAngle;
        /// <summary>
        /// This holds one status flag per entry of fltPlaneWeight and fltPhaneAngle.
        /// </summary>
        public int[] nWeightStatus;
        public float[] fltPlaneSpeed;
        public float[] fltPlaneMag;
        public float[] fltPlanePha;
        /// <summary>
        /// This speed applies to the residual readings in fltRemainMag and fltRemainPha.
        /// </summary>
        public float fltRemainSpeed;
        public float[] fltRemainMag;
        public float[] fltRemainPha;
        public float[] fltFartherWeight;
        public float[] fltFartherPhase;
        /// <summary>
        /// Weight and phase are read together at the same index.
        /// </summary>
        public float[] fltResultWeight;
        public float[] fltResultPhase;

    }
    /// <summary>
    /// The values are set explicitly, so a new member needs its own number rather than relying on
    /// its position in the list.
    /// </summary>
    public enum SAO_BKBFFER_TYPE
    {
        /// <summary>
        /// The value zero is also what default(SAO_BKBFFER_TYPE) yields.
        /// </summary>
        SAO_BK_INIT = 0,
        SAO_BK_SPEED = 1,
        SAO_BK_XAXIS = 2
    }
    /// <summary>
    /// Members are numbered implicitly from 0 as AMP, so inserting a member renumbers every member
    /// after it.
    /// </summary>
    public enum SaoPinCalMethod
    {
        AMP,
        AVE,
        RMS,
        FILTER,
        /// <summary>
        /// Harmonic has the value 4; new members should be appended after it to keep the existing
        /// values.
        /// </summary>
        Harmonic,
        // the same five methods under the names AnalysisMath's swept-sine files use
        Peak = AMP, SAOPIN_PEAK = AMP, SaoPinCalMethodPeak = AMP, SAO_PIN_QUADRATICMATCH = AMP, E_SPMAX = AMP,
        Ave = AVE, MeanPeak = AVE, SAOPIN_AVE = AVE, SaoPinCalMethodAVERAGE = AVE, SAO_PIN_LINEARMATCH = AVE, E_SPAVE = AVE,
        Rms = RMS, SAOPIN_RMS = RMS, SaoPinCalMethodRMS = RMS, SAO_PIN_EQUALMATCH = RMS, E_SPMS = RMS,
        Filter = FILTER, Fliter = FILTER, SAOPIN_FILETR = FILTER, SaoPinCalMethodFILTER = FILTER, SAO_PIN_FILTER = FILTER, E_SPAMP = FILTER,
        SAOPIN_HARMONIC = Harmonic, SaoPinCalMethodHarmonic = Harmonic, SAO_PIN_HARMONIC = Harmonic, E_SPHARMONIC = Harmonic
    }
    /// <summary>
    /// Every field is a float with no defaults, so a new instance reads all zeros until it is
    /// filled in.
    /// </summary>
    public struct SoundQuality
    {
        /// <summary>
        /// These are percentile levels, L5 through L95, with Lr following them.
        /// </summary>
        public float L5;
        public float L10;
        public float L50;
        public float L90;
        public float L95;
        public float Lr;


        /// <summary>
        /// 突显度
        /// </summary>
        public float TNI;
        /// <summary>
        /// 语言干扰级别
        /// </summary>
        public float LNP;

        /// <summary>
        /// 调频度
        /// </summary>
        public float LT;

        /// <summary>
        /// 响度指数（响度梯度特性）
        /// </summary>
        public float R1;
        /// <summary>
        /// 响度指数（响度打分）
        /// </summary>
        public float R2;
        /// <summary>
        /// 响度指数（起伏程度）
        /// </summary>
        public float R3;
        /// <summary>
        /// 响度指数（综合响度指数）
        /// </summary>
        public float R4;
        /// <summary>
        /// 响度指数（高低频平衡度）
        /// </summary>
        public float R5;



    };
    /// <summary>
    /// 有理相应分析结果
    /// </summary>
    public struct STRAIN_FLOWER_RESULT
    {
        // ε1
        public float E1;

        // ε2
        public float E2;

        // Q1
        public float Q1;

        // Q2
        public float Q2;

        // Tmax
        public float TMax;

        // α (角度)
        public float Angle;

        // 计算对角线长度
        public float Diagonal;

        // 三组相交应力
        public float S1;
        /// <summary>
        /// S1 to S4 continue the intersecting-stress group that starts at S1.
        /// </summary>
        public float S2;
        public float S3;
        public float S4;


        // 预估值
        public float Estimate;

    };
    /// <summary>
    /// r1 is the hole radius and R is measured from the hole centre, so the code treats R and r1 as
    /// separate distances.
    /// </summary>
    public struct REMAINSTRESS_PARAMS
    {
        /// <summary>
        /// 泊松比
        /// </summary>
        public float Mu;
        /// <summary>
        /// 孔心到测试点1的距离
        /// </summary>
        public float R;
        /// <summary>
        /// 孔半径
        /// </summary>
        public float r1;
        /// <summary>
        /// 测试片的半径
        /// </summary>
        public float r2;
        /// <summary>
        /// 残余应力测量装置宽度
        /// </summary>
        public float W;
        /// <summary>
        /// 残余应力测量装置长度
        /// </summary>
        public float L;
    }
    /// <summary>
    /// E0, E45 and E90 are the three measured coefficients, one for each gauge direction.
    /// </summary>
    public struct REMAINSTRESS_DATA
    {
        /// <summary>
        /// 理论系数A
        /// </summary>
        public float A;
        /// <summary>
        /// 理论系数B
        /// </summary>
        public float B;
        /// <summary>
        /// 弹性系数E
        /// </summary>
        public float E;
        /// <summary>
        /// 残余应力计算分量
        /// </summary>
        public float S0;
        /// <summary>
        /// 实测应力系数
        /// </summary>
        public float E0;
        /// <summary>
        /// 实测应力系数
        /// </summary>
        public float E45;
        /// <summary>
        /// 实测应力系数
        /// </summary>
        public float E90;

    }
    /// <summary>
    /// The field order is fixed by declaration, and every result, including Angle, is a single
    /// float.
    /// </summary>
    public struct REMAINSTRESS_RESULT
    {

        /// <summary>
        /// 剩余应力计算结果
        /// </summary>
        public float E1;
        /// <summary>
        /// 剩余应力计算结果
        /// </summary>
        public float E2;
        /// <summary>
        /// 剩余应力计算结果
        /// </summary>
        public float E3;
        /// <summary>
        /// 剩余应力计算结果
        /// </summary>
        public float Qmax;
        /// <summary>
        /// 剩余应力计算结果
        /// </summary>
        public float Qmin;
        /// <summary>
        /// 剩余应力计算结果
        /// </summary>
        public float Qr;
        /// <summary>
        /// 剩余应力计算结果
        /// </summary>
        public float Qx;
        /// <summary>
        /// 剩余应力计算结果
        /// </summary>
        public float Qy;
        /// <summary>
        /// 剩余应力计算结果
        /// </summary>
        public float Angle;
    }
}
