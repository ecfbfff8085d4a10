/*
 * Holds the shared text identifiers for software types, test packages, a module type, analysis
 * menus and functions, messages, and menu switches. It also has one helper that tells whether a
 * menu name belongs to the measurement UI. Every member apart from IsInMeasureUI is a public const
 * string. C# copies a const's value into each assembly that uses it at compile time, so changing a
 * value means rebuilding those callers, and any text compared against the old value stops
 * matching. IsInMeasureUI is the only logic here; it checks a menu name against two of these
 * constants.
 */
namespace Algorithm
{
    /// <summary>
    /// 软件类型定义
    /// </summary>
    public class CustomSoftDefine
    {
        //常规软件类型（原测试台类型）
        public const string OLD_COMMON_SOFT_TYPE = "OldCommonSoft";
        //测试平台类型
        public const string COMMON_SOFT_TYPE = "CommonSoft";
        //平地桥梁类型
        public const string BRIDGE_SOFT_TYPE = "BridgeSoft";
        /// <summary>
        /// 平面压力机软件类型
        /// </summary>
        public const string PLANE_SOFT_TYPE = "PlaneSoft";
        /// <summary>
        /// 教师演示系统软件类型
        /// </summary>
        public const string Teacher_Student_SOFT_TYPE = "TeacherStudentSoft";

        //通用测试包
        public const string COMMON_TEST_PACKAGE = "CommonTestPackage";
        //静态测试包
        public const string STATIC_TEST_PACKAGE = "StaticTestPackage";
        //作动器测试包
        public const string ACT_TEST_PACKAGE = "ActTestPackage";
        //线束和管路疲劳测试台测试包
        public const string CABLE_TEST_PACKAGE = "CableTestPackage";
        //模态试验测试包
        public const string MODAL_TEST_PACKAGE = "ModalTestPackage";
        //阶比谱测试台测试包
        public const string ORDER_TEST_PACKAGE = "OrderTestPackage";
        /// <summary>
        /// 标定软件类型测试包
        /// </summary>
        public const string CALIBRATESYSTEM_TEST_PACKAGE = "CalibrateSystemTestPackage";
        //平压套件
        public const string PLANE_MTS_PACKAGE = "MTSPackage";
        /// <summary>
        /// 平压套件之moog类型
        /// </summary>
        public const string PLANE_VALROLOR_PACKAGE = "ValrolorPackage";
        /// <summary>
        /// 教师系统之webservice客户端接口
        /// </summary>
        public const string TEACHER_PACKAGE = "TeacherPackage";
        /// <summary>
        /// 教师系统之webservice服务端接口
        /// </summary>
        public const string STUDENT_PACKAGE = "StudentPackage";
        /// <summary>
        ///3840Blowup客户端个服务端通信接口
        /// </summary>
        public const string DH3840Blowup_PACKAGE = "DH3840BlowupPackage";
    }

    /// <summary>
    /// Holds a single module type identifier. Nothing stops a value here from equalling a constant
    /// in another class, so code that compares strings must know which group a name belongs to.
    /// </summary>
    public class ModuleDefine
    {
        /// <summary>
        /// 模块类型定义
        /// </summary>
        public const string ANALYSIS_MODULE = "AnalysisModule";//分析模块
    }

    /// <summary>
    /// 模块分析名字定义
    /// </summary>
    public class ModuleAnalysisDefine
    {
        /// <summary>
        /// Returns true only when menuName exactly equals MEASURE_MODULE_ANALYSIS or
        /// MEASURE_CHATDESIGN_MODULE_ANALYSIS. For example, "MeasureModuleAnalysis" gives true,
        /// while "measuremoduleanalysis", "AnalysisModuleAnalysis" or null give false.
        /// </summary>
        public static bool IsInMeasureUI(string menuName)
        {
            // String == is an ordinal, case-sensitive comparison and is false for null, so no
            // trimming or case folding happens. Any new measurement-side menu name has to be added
            // to this condition, or it will be treated as outside the measurement UI.
            if (menuName == ModuleAnalysisDefine.MEASURE_MODULE_ANALYSIS || menuName == ModuleAnalysisDefine.MEASURE_CHATDESIGN_MODULE_ANALYSIS)
                return true;
            // Every other name, including the analysis-side ANALYSIS_MODULE_ANALYSIS and
            // ANALYSIS_CHATDESIGN_MODULE_ANALYSIS, ends up here.
            return false;
        }

        //共用部分
        public const string MEASURE_MODULE_ANALYSIS = "MeasureModuleAnalysis";
        /// <summary>
        /// This constant and MEASURE_MODULE_ANALYSIS are the only two names IsInMeasureUI accepts,
        /// so renaming either value changes which menus that check reports as measurement menus.
        /// </summary>
        public const string MEASURE_CHATDESIGN_MODULE_ANALYSIS = "MeasureChatDesignModuleAnalysis";
        #region 测试
        #region Tag
        /// <summary>
        /// 标识测试点
        /// </summary>
        public const string MEASURE_TAG_FUNC = "MeasureTagFunc";
        #endregion

        #region DemarcateInfo
        /// <summary>
        /// 指数显示
        /// </summary>
        public const string MEASURE_INFO_FUNC = "RunInfoFunc";
        #endregion

        #region From ABigCAbout 删除所有图形
        /// <summary>
        /// 删除全部图形
        /// </summary>
        public const string MEASURE_DELETEALL_FUNC = "DelAllChatFunc";
        /// <summary>
        /// 删除图形
        /// </summary>
        public const string MEASURE_DELETE_FUNC = "DelChatFunc";
        #endregion

        #region ABigAbout 图形布局
        /// <summary>
        /// 图形水平排列
        /// </summary>
        public const string MEASURE_HORIZ_LAYOUT = "ChatHorizFunc";
        /// <summary>
        /// 图形垂直排列
        /// </summary>
        public const string MEASURE_VERT_LAYOUT = "ChatVertFunc";
        #endregion

        #region ABigAbout 多屏控制
        /// <summary>
        /// 多屏显示
        /// </summary>
        public const string MULTI_SCREEN_FUNC = "MultiScreenFunc";
        /// <summary>
        /// 多屏显示布局管理
        /// </summary>
        public const string MULTI_SCREEN_LAYOUTMGRFUNC = "MultiScreenLayOutMgrFunc";
        #endregion

        #region ABigAbout 音频
        /// <summary>
        /// The text is "MeasureAudioFunc", which is a different string from
        /// CHAT_AUDIO_MODULE_ANALYSIS below, so the two cannot be used interchangeably in
        /// comparisons.
        /// </summary>
        public const string MEASURE_AUDIO_FUNC = "MeasureAudioFunc";
        #endregion

        #region 所有图形添加功能区
        /// <summary>
        /// Identifiers for the layout functions. Each one is a distinct string, and matching is by
        /// the exact value, not by the constant's name.
        /// </summary>
        public const string LAYOUT_CUSTOM_FUNC = "CustomLayoutFunc";
        public const string LAYOUT_RECORDER_FUNC = "LayoutRecorderFunc";
        public const string LAYOUT_FFT_FUNC = "LayoutFFTFunc";
        public const string LAYOUT_SPECTRUM_FUNC = "LayoutSpectrumFunc";
        public const string LAYOUT_SAO_FUNC = "LayoutSaoFreqFunc";
        public const string LAYOUT_SRS_FUNC = "LayoutSRSFunc";
        public const string LAYOUT_2D_FUNC = "Layout2DFunc";
        /// <summary>
        /// The value is "LayoutDigitalFunc", not text built from "Table", so code that compares
        /// strings sees this constant as the digital layout name.
        /// </summary>
        public const string LAYOUT_TABLE_FUNC = "LayoutDigitalFunc";
        public const string LAYOUT_SHOCKCOIEF_FUNC = "LayoutShockCoiefFunc";
        public const string LAYOUT_CABLE_FUNC = "LayoutCableFunc";
        /// <summary>
        /// The three constants from here on are spelled LAYOUY in their names, but their values
        /// begin with "Layout" like the rest of this group.
        /// </summary>
        public const string LAYOUY_MODEL_FUNC = "LayoutModelFunc";
        public const string LAYOUY_STATIC_FUNC = "LayoutStaticFunc";
        public const string LAYOUY_MTS_FUNC = "LayoutMTSFunc";

        /// <summary>
        /// Chart module identifiers begin here. Most values are the name turned into CamelCase with
        /// a "Chat" prefix, but the exceptions below show that the value, not the name, is what
        /// counts.
        /// </summary>
        public const string CHAT_RECORD_MODULE_ANALYSIS = "ChatRecordModuleAnalysis";
        public const string CHAT_OSCILLOSCOPE_MODULE_ANALYSIS = "ChatOscilloscopeModuleAnalysis";
        public const string CHAT_XYRECORD_MODULE_ANALYSIS = "ChatXYRecordModuleAnalysis";
        public const string CHAT_FFT_MODULE_ANALYSIS = "ChatFFTModuleAnalysis";
        public const string CHAT_OCTAVE_MODULE_ANALYSIS = "ChatOctaveModuleAnalysis";
        public const string CHAT_POLAR_MODULE_ANALYSIS = "ChatPolarModuleAnalysis";
        public const string CHAT_SCATTER_MODULE_ANALYSIS = "ChatScatterModuleAnalysis";
        public const string CHAT_2D_MODULE_ANALYSIS = "Chat2DModuleAnalysis";
        public const string CHAT_3D_MODULE_ANALYSIS = "Chat3DModuleAnalysis";
        public const string CHAT_AUDIO_MODULE_ANALYSIS = "ChatAudioModuleAnalysis";
        public const string CHAT_VIDEO_MODULE_ANALYSIS = "ChatVideoModuleAnalysis";
        public const string CHAT_METER_MODULE_ANALYSIS = "ChatMeterModuleAnalysis";
        public const string CHAT_DIGITAL_MODULE_ANALYSIS = "ChatDigitalModuleAnalysis";
        public const string CHAT_BAR_MODULE_ANALYSIS = "ChatBarModuleAnalysis";
        public const string CHAT_TABLE_MODULE_ANALYSIS = "ChatTableModuleAnalysis";
        public const string CHAT_STABLE_MODULE_ANALYSIS = "ChatStableModuleAnalysis";
        public const string CHAT_STATTABLE_MODULE_ANALYSIS = "ChatStattableModuleAnalysis";
        /// <summary>
        /// Value "ChatNormalModeModuleAnalysis"; it is kept distinct from the modal identifier
        /// further down.
        /// </summary>
        public const string CHAT_NORMALMODE_MODULE_ANALYSIS = "ChatNormalModeModuleAnalysis";
        public const string CHAT_GONGLIBIAO_MODULE_ANALYSIS = "ChatGongliBiaoModuleAnalysis";
        public const string CHAT_DEMARCATE_MODULE_ANALYSIS = "ChatDemarcateModuleAnalysis";
        public const string CHAT_AIRCONDITION_MODULE_ANALYSIS = "ChatAirConditionModuleAnalysis";
        public const string CHAT_BALANCE_MODULE_ANALYSIS = "ChatBalanceModuleAnalysis";
        public const string CHAT_WAVELET_MODULE_ANALYSIS = "ChatWaveletModuleAnalysis";
        public const string CHAT_HYDROVALVE_MODULE_ANALYSIS = "ChatHydrovalveModuleAnalysis";
        /// <summary>
        /// The value includes "Bar" ("ChatHopkinsonBarModuleAnalysis"), even though the constant's
        /// name does not.
        /// </summary>
        public const string CHAT_HOPKINSON_MODULE_ANALYSIS = "ChatHopkinsonBarModuleAnalysis";
        public const string CHAT_MATERIAL_MODULE_ANALYSIS = "ChatMaterialModuleAnalysis";
        public const string CHAT_CABLEMODEL_MODULE_ANALYSIS = "ChatCableModelModuleAnalysis";
        public const string CHAT_SHOCKCOEF_MODULE_ANALYSIS = "ChatShockCoefModuleAnalysis";
        public const string CHAT_STAKEMODEL_MODULE_ANALYSIS = "ChatStakeModelModuleAnalysis";
        /// <summary>
        /// Two dump identifiers differ only by the "Time" prefix; CHAT_FREQ_DUMP_MODULE_ANALYSIS
        /// below is a third, separate value.
        /// </summary>
        public const string CHAT_TIMEDUMP_MODULE_ANALYSIS = "ChatTimeDumpModuleAnalysis";
        public const string CHAT_DUMP_MODULE_ANALYSIS = "ChatDumpModuleAnalysis";
        public const string CHAT_STOCKWAVE_MODULE_ANALYSIS = "ChatStockWaveModuleAnalysis";
        public const string CHAT_ORDER_MODULE_ANALYSIS = "ChatOrderModuleAnalysis";
        public const string CHAT_SLOPE_MODULE_ANALYSIS = "ChatSlopeModuleAnalysis";
        public const string CHAT_STATIC_MODULE_ANALYSIS = "ChatStaticModuleAnalysis";
        public const string CHAT_CLOUD3D_MODULE_ANALYSIS = "ChatCloud3DModuleAnalysis";
        public const string CHAT_MODAL_MODULE_ANALYSIS = "ChatModalModuleAnalysis";
        /// <summary>
        /// The value "LightModuleAnalysis" has no "Chat" prefix, unlike its neighbours, and the
        /// name is spelled ANALISIS.
        /// </summary>
        public const string LIGHT_MODULE_ANALISIS = "LightModuleAnalysis";
        public const string CHAT_CTLBTN_MODULE_ANALYSIS = "ChatCtlBtnModuleAnalysis";
        public const string CHAT_STATICSTATUS_MODULE_ANALYSIS = "ChatStaticStatusModuleAnalysis";
        public const string CHAT_FREQ_DUMP_MODULE_ANALYSIS = "ChatFreqDumpModuleAnalysis";
        /// <summary>
        /// The name has no CHAT prefix, but the value starts with "Chat"
        /// ("ChatBindBeltTestModuleAnalysis").
        /// </summary>
        public const string BIND_BELT_TEST_MODULE_ANALISIS = "ChatBindBeltTestModuleAnalysis";

        #endregion
        #endregion

        #region 分析
        /// <summary>
        /// 分析功能区
        /// </summary>
        public const string ANALYSIS_MODULE_ANALYSIS = "AnalysisModuleAnalysis";
        /// <summary>
        /// The analysis-side counterpart of MEASURE_CHATDESIGN_MODULE_ANALYSIS. IsInMeasureUI does
        /// not list it, so it returns false for this name.
        /// </summary>
        public const string ANALYSIS_CHATDESIGN_MODULE_ANALYSIS = "AnalysisChatDesignModuleAnalysis";
        #region ABigAbout数学
        //Sea系列指令
        public const string SEA_ORDERMATH_MODULE_ANALYSIS = "SeaOrderMathModuleAnalysis";
        #region 自定义算法
        /// <summary>
        /// The whole custom-algorithm module and its partial variant use two separate values, so a
        /// comparison for one does not match the other.
        /// </summary>
        public const string MATHSELFDEFINE_Module_ANALYSIS = "MathSelfDefineModuleAnalysis";
        /// <summary>
        /// Differs from MATHSELFDEFINE_Module_ANALYSIS only by the "Part" segment in its value.
        /// </summary>
        public const string MATHSELFDEFINE_PARTMODULE_ANALYSIS = "MathSelfDefinePartModuleAnalysis";
        #endregion
        /// <summary>
        /// The identifier for the general math module, followed by its setup step actions: move up,
        /// move down and delete.
        /// </summary>
        public const string MATHGENERAL_MODULE_ANALYSIS = "MathGeneralModuleAnalysis";
        public const string MATHSETUP_UP_FUNC = "MathSetupUpFunc";
        public const string MATHSETUP_DOWN_FUNC = "MathSetupDownFunc";
        public const string MATHSETUP_DEL_FUNC = "MathSetupDelFunc";
        /// <summary>
        /// Function name for saving the current algorithm parameters.
        /// </summary>
        public const string MATH_SAVECURRENTALGPARAM_FUNC = "MathSaveCurrentAlgParamFunc";
        /// <summary>
        /// The value reads "ModalIndentifyDataFunc" exactly; any comparison must use this exact
        /// text.
        /// </summary>
        public const string MODELIDENTIFY_DATA_FUNC = "ModalIndentifyDataFunc";
        /// <summary>
        /// Its value "ShowModelFunc" puts the verb first, unlike the "…Func" names around it.
        /// </summary>
        public const string MODEL_SHOW_FUNC = "ShowModelFunc";
        #endregion
        #endregion
    }

    /// <summary>
    /// 消息定义
    /// </summary>
    public class MessgeDefine
    {
        /// <summary>
        /// 发送Message，获取主控播放的图像
        /// </summary>
        public const string GETPRINTBITMAP = "GetPrintBitmap";
        /// <summary>
        /// 取得数据快照
        /// </summary>
        public const string QUERYDATAPREVIEW = "QueryDataPreview";
        /// <summary>
        /// 发送Message，获取当前已经打开的公共控制参数窗口
        /// </summary>
        public const string QUERYACTIVECOMMONCONTROL = "QueryActiveCommonControl";
        /// <summary>
        /// 发送Message，获取新建的公共控制参数窗口
        /// </summary>
        public const string QUERYNEWCOMMONCONTROL = "QueryNewCommonControl";
        /// <summary>
        /// 获取当前是否自动增益
        /// </summary>
        public const string QUERYAUTOCAL = "QueryAutoCal";
    }

    /// <summary>
    /// 切换程序定义
    /// </summary>
    public class SwitchDefine
    {
        /// <summary>
        /// 切换测试菜单
        /// </summary>
        public const string SWITCHMEASUREPATH = "SwitchMeasurePath";
        /// <summary>
        /// 切换分析菜单
        /// </summary>
        public const string SWITCHANALYSISPATH = "SwitchAnalysisPath";
    }
}
