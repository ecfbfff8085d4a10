namespace MilaRix
{
    /// <summary>
    /// 数学处理设置模块定义类
    /// </summary>
    public class MathSetupDefine
    {
        /// <summary>
        /// 数学处理设置模块定义
        /// </summary>
        public const string MATHSETUP_MODULE = "MathSetupModule";
        
        /// <summary>
        /// 数学处理设置分析定义
        /// </summary>
        public const string MATHSETUP_MODULE_ANALYSIS = "MathSetupModuleAnalysis";
        
        /// <summary>
        /// 声学数学处理设置分析定义
        /// </summary>
        public const string MATHACOUSTICS_MODULE_ANALYSIS = "MathAcousticsModuleAnalysis";
        
        /// <summary>
        /// 通用数学处理设置分析定义
        /// </summary>
        public const string MATH_GENERAL_MODULE_ANALYSIS = "GeneralMathModuleAnalysis";
        
        /// <summary>
        /// 谱分析进数学处理插件分析定义
        /// </summary>
        public const string MATH_SPECTRUM_MODULE_ANALYSIS = "SpectrumMathModuleAnalysis";

        /// <summary>
        /// 主轴承计算数学处理插件分析定义
        /// </summary>
        public const string MATH_CABLE_MODULE_ANALYSIS = "CableMathModuleAnalysis";

        /// <summary>
        /// 倍频进数学处理插件分析定义
        /// </summary>
        public const string MATH_ORDER_MODULE_ANALYSIS = "OrderMathModuleAnalysis";

        /// <summary>
        /// 稳态进数学处理插件分析定义
        /// </summary>
        public const string MATH_STABLE_MODULE_ANALYSIS = "StableMathModuleAnalysis";

        /// <summary>
        /// 声学进数学处理插件分析定义
        /// </summary>
        public const string MATH_ACOUSTICS_MODULE_ANALYSIS = "AcousticsMathModuleAnalysis";

        /// <summary>
        /// 通用倍频程进数学处理插件分析定义
        /// </summary>
        public const string MATH_GENERAL_OCTAVE_MODULE_ANALYSIS = "GeneralOctaveMathModuleAnalysis";

        /// <summary>
        /// 轨迹残余应力数学处理插件分析定义
        /// </summary>
        public const string MATH_GENERAL_REMAINSTRESS_MODULE_ANALYSIS = "GeneralRemainStressMathModuleAnalysis";

        /// <summary>
        ///  通用谱进数学处理插件分析定义
        /// </summary>
        public const string MATH_GENERAL_STOCK_MODULE_ANALYSIS = "GeneralStockMathModuleAnalysis";

        /// <summary>
        /// 通用倒谱（包络谱）进数学处理插件分析定义
        /// </summary>
        public const string MATH_GENERAL_CEP_MODULE_ANALYSIS = "GeneralCepMathModuleAnalysis";

        /// <summary>
        /// 通用密度谱进数学处理插件分析定义
        /// </summary>
        public const string MATH_GENERAL_DENSITY_MODULE_ANALYSIS = "GeneralDensityMathModuleAnalysis";

        /// <summary>
        /// 通用FIR滤波进数学处理插件分析定义
        /// </summary>
        public const string MATH_GENERAL_FIRFILTER_MODULE_ANALYSIS = "GeneralFIRFilterMathModuleAnalysis";

        /// <summary>
        /// 通用IIR滤波进数学处理插件分析定义
        /// </summary>
        public const string MATH_GENERAL_IIRFILTER_MODULE_ANALYSIS = "GeneralIIRFilterMathModuleAnalysis";

        /// <summary>
        /// 通用转扭进数学处理插件分析定义
        /// </summary>
        public const string MATH_GENERAL_TORQUE_MODULE_ANALYSIS = "GeneralTorqueMathModuleAnalysis";

        /// <summary>
        /// 通用FFT变换进数学处理插件分析定义
        /// </summary>
        public const string MATH_GENERAL_FFT_MODULE_ANALYSIS = "GeneralFFTMathModuleAnalysis";

        /// <summary>
        /// 通用大点数FFT变换进数学处理插件分析定义
        /// </summary>
        public const string MATH_GENERAL_LARGEFFT_MODULE_ANALYSIS = "GeneralLargeFFTMathModuleAnalysis";

        /// <summary>
        /// 通用功率谱仿进数学处理插件分析定义
        /// </summary>
        public const string MATH_GENERAL_IMPERSONATE_MODULE_ANALYSIS = "GeneralImpersonateMathModuleAnalysis";

        /// <summary>
        /// 通用热流数数学处理插件分析定义
        /// </summary>
        public const string MATH_GENERAL_HEATFLOW_MODULE_ANALYSIS = "GeneralHeatFlowMathModuleAnalysis";

        /// <summary>
        /// 通用扫频统计进数学处理插件分析定义
        /// </summary>
        public const string MATH_GENERAL_SWEPTFREQ_MODULE_ANALYSIS = "GeneralSweptFreqMathModuleAnalysis";

        /// <summary>
        /// 通用畸变系数进数学处理插件分析定义
        /// </summary>
        public const string MATH_GENERAL_DISTORTION_MODULE_ANALYSIS = "GeneralDistortionMathModuleAnalysis";

        /// <summary>
        /// 通用隧径进数学处理插件分析定义
        /// </summary>
        public const string MATH_GENERAL_TUNNEL_MODULE_ANALYSIS = "GeneralTunnelMathModuleAnalysis";

        /// <summary>
        /// 通用统计进数学处理插件分析定义
        /// </summary>
        public const string MATH_GENERAL_STAT_MODULE_ANALYSIS = "GeneralStatMathModuleAnalysis";

        /// <summary>
        /// 通用一次积分进数学处理插件分析定义
        /// </summary>
        public const string MATH_GENERAL_ONEINTEGRAL_MODULE_ANALYSIS = "GeneralOneIntegralMathModuleAnalysis";

        /// <summary>
        /// 通用两次积分进数学处理插件分析定义
        /// </summary>
        public const string MATH_GENERAL_TWOINTEGRAL_MODULE_ANALYSIS = "GeneralTwoIntegralMathModuleAnalysis";

        /// <summary>
        /// 通用一次微分进数学处理插件分析定义
        /// </summary>
        public const string MATH_GENERAL_ONEDIFF_MODULE_ANALYSIS = "GeneralOneDiffMathModuleAnalysis";

        /// <summary>
        /// 通用两次微分进数学处理插件分析定义
        /// </summary>
        public const string MATH_GENERAL_TWODIFF_MODULE_ANALYSIS = "GeneralTwoDiffMathModuleAnalysis";

        /// <summary>
        /// 通用互相关进数学处理插件分析定义
        /// </summary>
        public const string MATH_GENERAL_CORRELATION_MODULE_ANALYSIS = "GeneralCorrelationMathModuleAnalysis";

        /// <summary>
        /// 通用虚拟通道进数学处理插件分析定义
        /// </summary>
        public const string MATH_GENERAL_VIRCHN_MODULE_ANALYSIS = "GeneralVirChnMathModuleAnalysis";

        /// <summary>
        /// 通用圆滑化进数学处理插件分析定义
        /// </summary>
        public const string MATH_GENERAL_YBH_MODULE_ANALYSIS = "GeneralYBHMathModuleAnalysis";

        /// <summary>
        /// 通用应力特性进数学处理插件分析定义
        /// </summary>
        public const string MATH_GENERAL_STRESSCOM_MODULE_ANALYSIS = "GeneralStressComMathModuleAnalysis";

        /// <summary>
        /// 通用雨流进数学处理插件分析定义
        /// </summary>
        public const string MATH_GENERAL_RAINFLOW_MODULE_ANALYSIS = "GeneralRainFlowMathModuleAnalysis";

        /// <summary>
        /// 通用重新采样进数学处理插件分析定义
        /// </summary>
        public const string MATH_GENERAL_RESAMPLE_MODULE_ANALYSIS = "GeneralResampleMathModuleAnalysis";

        /// <summary>
        /// 通用轴功率进数学处理插件分析定义
        /// </summary>
        public const string MATH_GENERAL_SHAFTPOWER_MODULE_ANALYSIS = "GeneralShaftPowerMathModuleAnalysis";

        /// <summary>
        /// 通用傅立叶变换进数学处理插件分析定义
        /// </summary>
        public const string MATH_GENERAL_FOURIER_MODULE_ANALYSIS = "GeneralFourierMathModuleAnalysis";

        /// <summary>
        /// 通用高通进数学处理插件分析定义
        /// </summary>
        public const string MATH_GENERAL_HP_MODULE_ANALYSIS = "GeneralHPMathModuleAnalysis";
        //////////////////////////////////////////////////////////////////////////////////////////////
        /// 声学数学处理

        /// <summary>
        /// 声学声压自由场进数学处理插件分析定义
        /// </summary>
        public const string MATH_ACOUSTICS_PRESS_MODULE_ANALYSIS = "AcousticsPressMathModuleAnalysis";

        /// <summary>
        /// 声学声强自由场进数学处理插件分析定义
        /// </summary>
        public const string MATH_ACOUSTICS_STRENG_MODULE_ANALYSIS = "AcousticsStrengMathModuleAnalysis";

        /// <summary>
        /// 声学声强计算进数学处理插件分析定义
        /// </summary>
        public const string MATH_ACOUSTICS_EVALUATE_MODULE_ANALYSIS = "AcousticsEvaluateMathModuleAnalysis";

        /// <summary>
        /// 声学矩阵求解进数学处理插件分析定义
        /// </summary>
        public const string MATH_ACOUSTICS_MAXTRIX_MODULE_ANALYSIS = "AcousticsMaxtrixMathModuleAnalysis";

        /// <summary>
        /// 声学声功率计算进数学处理插件分析定义
        /// </summary>
        public const string MATH_ACOUSTICS_POWER_MODULE_ANALYSIS = "AcousticsPowerMathModuleAnalysis";

        /// <summary>
        /// 声强计算分析进数学处理插件分析定义
        /// </summary>
        public const string MATH_ACOUSTICS_STRENGMAP_MODULE_ANALYSIS = "AcousticsStrengMapMathModuleAnalysis";

    }
}
