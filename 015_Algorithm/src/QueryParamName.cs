using System;
using System.Linq;


namespace Algorithm
{
    /// <summary>
    /// 查询参数名称
    /// </summary>
    public struct QueryParamName
    {
        /// <summary>
        /// 密度统计上限
        /// </summary>
        public const String DENSITY_STATUP = "StatUp";
        /// <summary>
        /// 密度统计下限
        /// </summary>
        public const String DENSITY_STATLOW = "StatLow";
        /// <summary>
        /// 密度统计统计组数
        /// </summary>
        public const String DENSITY_BINS = "Bins";
        /// <summary>
        /// 倍频程中心频率数量
        /// </summary>
        public const String OCTAVE_CENTERFREQNUM = "CenterFreqNum";
        /// <summary>
        /// 倍频程起始位置
        /// </summary>
        public const String OCTAVE_STARTPOS = "StartPos";
        /// <summary>
        /// 倍频程计权类型
        /// </summary>
        public const String OCTAVE_WEIGHTTYPE = "WeightType";
        /// <summary>
        /// 倍频程类型
        /// </summary>
        public const String OCTAVE_OCTAVETYPE = "OctaveType";
        /// <summary>
        /// 频谱类型
        /// </summary>
        public const String FFT_SPECTRUMTYPE = "SpectrumType";
        /// <summary>
        /// 傅里叶类型
        /// </summary>
        public const String FFT_TYPE = "Type";
        /// <summary>
        /// 窗函数类型
        /// </summary>
        public const String WINDOW_TYPE = "WinType";
        /// <summary>
        /// 查询FFT精度
        /// </summary>
        public const String QUERY_FFT_GEZHI = "GeZhi";
        /// <summary>
        /// 查询平均类型
        /// </summary>
        public const String QUERY_FFT_AVERAGETYPE = "AverageType";
        /// <summary>
        /// 是否虚谱
        /// </summary>
        public const String ISCOMPLEX = "IsComplex";
        /// <summary>
        /// 查询列数
        /// </summary>
        public const String ColumnCount = "ColoumCount";
        /// <summary>
        /// 查询信号
        /// </summary>
        public const String SignalNameList = "SignalNameList";
        /// <summary>
        /// 查询系数修正类型
        /// </summary>
        public const String QUERY_USECOIEFTYPE = "UseCoiefType";
        /// <summary>
        /// 传感器灵敏度
        /// </summary>
        public const String QUERY_TRANSFACTOR = "TransFactor";
        /// <summary>
        /// 校准信号灵敏度
        /// </summary>
        public const String QUERY_CALIBRATE = "Calibrate";
        /// <summary>
        /// 校准信号系数
        /// </summary>
        public const String QUERY_CALIBRATECOIEF = "CalibrateCoief";
        /// <summary>
        /// 查询满幅值
        /// </summary>
        public const String QUERY_FULLVALUE = "FullValue";
        /// <summary>
        /// 查询满量程电压
        /// </summary>
        public const String QUERY_FULLVLT = "FullVoltage";
        /// <summary>
        /// 扫描状态获取查询最低扫频
        /// </summary>
        public const String QUERY_SAO_MINFREQ = "SaoMinFreq";
        /// <summary>
        /// 查询扫描状态获取最大扫频
        /// </summary>
        public const String QUERY_SAO_MAXFREQ = "SaoMaxFreq";
        /// <summary>
        ///扫描状态获取查询扫频类型
        /// </summary>
        public const String QUERY_SWEPT_TYPE = "SweptType";
        /// <summary>
        /// 查询扫频方向
        /// </summary>
        public const String QUERY_SWEPT_DIRECTION = "SweptDirection";
        /// <summary>
        /// 查询扫频速率
        /// </summary>
        public const String QUERY_SWEPT_RAPIDITY = "SweptRapidity";
        /// <summary>
        /// 查询频谱线数
        /// </summary>
        public const String QUERY_SPECTRUM_LINES = "SpectrumLines";
        /// <summary>
        /// 手持机，是否允许修改历程名属性
        /// </summary>
        public const String QUERY_AVERAGE_CANREBACK = "Average_CanReBack";
        /// <summary>
        /// 根据这个标志位确定是否需要发送统计消息还是发送回放完成消息
        /// </summary>
        public const String QUERY_AVERAGE_HANDDATA = "Average_bHandData";
        /// <summary>
        /// Parameter key for the averaging store type.
        /// </summary>
        public const String QUERY_AVERAGE_STORETYPE = "Average_StoreType";
        /// <summary>
        /// Parameter key for averaging in playback.
        /// </summary>
        public const String QUERY_AVERAGE_REBACK = "Average_ReBack";
        /// <summary>
        /// 阶比统计
        /// </summary>
        public const String QUERY_ORDER_ORDERUPLIMIT = "ORDER_UPLIMIT";
        /// <summary>
        /// 阶比统计
        /// </summary>
        public const String QUERY_ORDER_CYCLECOUNT = "ORDER_RESOLUTION";
        /// <summary>
        /// 阶比统计
        /// </summary>
        public const String QUERY_ORDER_STARTCANV = "ORDER_STARTCANV";
        /// <summary>
        /// 阶比统计
        /// </summary>
        public const String QUERY_ORDER_ENDCANV = "ORDER_ENDCANV";
        /// <summary>
        /// 阶比统计
        /// </summary>
        public const String SET_ORDER_DATAINDEX = "ORDER_DATATINDEX";
        /// <summary>
        /// 阶比统计
        /// </summary>
        public const String QUERY_CAN_COUNT = "CANCount";
        /// <summary>
        /// 阶比统计
        /// </summary>
        public const String QUERY_ORDER_CURRENTCANV = "ORDER_CURRENTCANV";
        /// <summary>
        /// Parameter key for the maximum order index.
        /// </summary>
        public const String QUERY_ORDER_MAXINDEX = "ORDER_MAXINDEX";
        /// <summary>
        /// 使用系数修正
        /// </summary>
        public const String SET_TIME_USE_OUTCOIEF = "UseOutCoief";

        /// <summary>
        /// Parameter key for the Y unit.
        /// </summary>
        public const String SET_UNIT = "YUnit";
        /// <summary>
        /// 时间分析MV时间序列模式
        /// </summary>
        public const String SET_TIME_USE_MVCOIEF = "UseMvCoief";

        /// <summary>
        /// 查询块索引
        /// </summary>
        public const String SET_ORDER_BLOCKINDEX = "BlockIndex";
        /// <summary>
        /// 查询转速状态
        /// </summary>
        public const String QUERY_ORDER_SPEEDSTATUS = "SpeedStatus";
        /// <summary>
        /// 查询增益值
        /// </summary>
        public const String SET_GAIN_VALUE = "AmpGainValue";
        /// <summary>
        /// 基础分析统计GPS
        /// </summary>
        public const String GET_ORDER_DELTA = "Delta";
        /// <summary>
        /// 查询转速信号
        /// </summary>
        public const String Get_ORDER_TACHOVALUE = "GetRenneliaValue";

        /// <summary>
        /// Parameter key for reading the time value in order analysis, paired with GetRenneliaValue.
        /// </summary>
        public const String GET_ORDER_TIMEVALUE = "GetTimeValue";
        /// <summary>
        /// 历程视频统计宽度信息
        /// </summary>
        public const String GET_VIDEO_WIDTH = "Width";
        /// <summary>
        /// 历程视频统计图像高度信息
        /// </summary>
        public const String GET_VIDEO_HEIGHT = "Height";
        /// <summary>
        /// 历程视频统计帧率信息
        /// </summary>
        public const String GET_VIDEO_FRAMERATE = "FrameRate";
        /// <summary>
        /// Parameter key for the video ID.
        /// </summary>
        public const String GET_VIDEO_ID = "VideoID";

        /// <summary>
        /// 查询AD值
        /// </summary>
        public const String SET_GET_ADVALUE = "ADValue";
        /// <summary>
        /// 查询斜率
        /// </summary>
        public const String SET_SLOPE_VALUE = "Slope";
        /// <summary>
        /// 查询截距
        /// </summary>
        public const String SET_INTERCEPT_VALUE = "Intercept";
        /// <summary>
        /// 查询初始电压
        /// </summary>
        public const String SET_INITALVLT_VALUE = "InitalVlt";
        /// <summary>
        /// 查询初始电阻
        /// </summary>
        public const String SET_INITALRESISTANCE_VALUE = "InitalResistance";
        /// <summary>
        /// 导线电阻
        /// </summary>
        public const String SET_RLEAD_VALUE = "Rlead";
        /// <summary>
        /// 查询传感器类型
        /// </summary>
        public const String GET_SENSORTYPE = "SensorType";
        /// <summary>
        /// 查询积分类型
        /// </summary>
        public const String GET_INTEGRALTYPE = "IntegralType";
        /// <summary>
        /// 查询增益类型
        /// </summary>
        public const String GET_AMPGAINVALUE = "AmpGainValue";
        /// <summary>
        /// 查询泊松比
        /// </summary>
        public const String GET_POSION = "Posion";
        /// <summary>
        /// 弹性模量
        /// </summary>
        public const String GET_ELASTICITY = "Elasticity";
        /// <summary>
        /// 查询材料类型
        /// </summary>
        public const String GET_MATERIALTYPE = "MaterialType";

        /// <summary>
        /// 查询应变类型
        /// </summary>
        public const String SET_STRAIN = "StrainType";
        /// <summary>
        /// 查询设置类型
        /// </summary>
        public const String GET_SETUP = "Setup";
        /// <summary>
        /// 查询布置方式
        /// </summary>
        public const String GET_SORT = "Sort";
        /// <summary>
        /// 查询测点直径
        /// </summary>
        public const String GET_DIAMETER = "Diameter";
        /// <summary>
        /// 查询安定点值
        /// </summary>
        public const String GET_ANALOG_KEY = "AnalogKey";
        /// <summary>
        /// 查询平衡点
        /// </summary>
        public const String SET_PCK_VALUE = "PCKValue";
        /// <summary>
        /// Parameter key named Alpha.
        /// </summary>
        public const String SET_ALPHA_VALUE = "Alpha";
        /// <summary>
        /// 设置每电压值
        /// </summary>
        public const String SET_VLT_VALUE = "Vlt";
        /// <summary>
        /// Parameter key named ReSample; IS_RESAMPLE_DATA uses Resample, which differs only in
        /// case, so string matching decides whether they collide.
        /// </summary>
        public const String SET_REAMPLE_VALUE = "ReSample";
        /// <summary>
        /// 查询索力ID
        /// </summary>
        public const String Get_Cable_ID = "CableID";
        /// <summary>
        /// 查询索力类型
        /// </summary>
        public const String Get_Cable_Type = "CableType";
        /// <summary>
        /// 查询索力长度
        /// </summary>
        public const String Get_Cable_Length = "CableLength";
        /// <summary>
        /// 查询索力直径
        /// </summary>
        public const String Get_Cable_Dia = "CableDia";


        /// <summary>
        /// 查询杨式模量
        /// </summary>
        public const String Get_Cable_Elasticity = "CableElasticity";
        /// <summary>
        /// 查询密度
        /// </summary>
        public const String Get_Cable_Density = "CableDensity";
        /// <summary>
        /// 查询平均类型
        /// </summary>
        public const String Get_Cable_AverageType = "AverageType";
        /// <summary>
        /// 查询平均个数
        /// </summary>
        public const String Get_Cable_AverageCount = "AverageCount";
        /// <summary>
        /// 查询期望值
        /// </summary>
        public const String Get_Cable_ExpValue = "ExpValue";

        /// <summary>
        /// 查询索力单位
        /// </summary>
        public const String GET_CABLEUNIT = "CableUnit";


        /// <summary>
        /// 查询E1是否修正
        /// </summary>
        public const String IsE1 = "IsE1";
        /// <summary>
        /// 查询E2是否修正
        /// </summary>
        public const String IsE2 = "IsE2";
        /// <summary>
        /// 查询Q1是否修正
        /// </summary>
        public const String IsQ1 = "IsQ1";
        /// <summary>
        /// 查询Q2是否修正
        /// </summary>
        public const String IsQ2 = "IsQ2";

        /// <summary>
        /// 查询角度最大分离
        /// </summary>
        public const String IsTMax = "IsTMax";

        /// <summary>
        /// 查询角度统计
        /// </summary>
        public const String IsAngle = "IsAngle";
        /// <summary>
        /// 查询角度统计
        /// </summary>
        public const String IsDiagonal = "IsDiagonal";

        /// <summary>
        /// 数据类型
        /// </summary>
        public const String YBHDataType = "YBHDataType";
        /// <summary>
        /// 统计类型
        /// </summary>
        public const String YBHType = "YBHType";
        /// <summary>
        /// 数据序号
        /// </summary>
        public const String YBHDataIndex = "YBHDataIndex";
        /// <summary>
        /// 分析结果
        /// </summary>
        public const String YBHAnalysis = "YBHAnalysis";

        /// <summary>
        /// 横坐标是否一阶微分
        /// </summary>
        public const String IsDifferential1 = "IsDifferential1";
        /// <summary>
        /// 纵坐标是否二阶微分
        /// </summary>
        public const String IsDifferential2 = "IsDifferential2";

        /// <summary>
        /// 横轴是否一阶积分
        /// </summary>
        public const String IsIntegral1 = "IsIntegral1";
        /// <summary>
        /// 纵坐标是否二阶积分
        /// </summary>
        public const String IsIntegral2 = "IsIntegral2";

        /// <summary>
        /// 基频统计结果
        /// </summary>
        public const String GET_REFMODALPARAM = "RefModalParam";
        /// <summary>
        /// 基频统计--参考通道信号
        /// </summary>
        public const String GET_REFMEASURENODEID = "RefMeasureNodeID";

        /// <summary>
        /// 基频统计--响应通道信号
        /// </summary>
        public const String GET_RESPONDNODEID = "RespondNodeID";

        /// <summary>
        /// 基频统计--参考通道方向
        /// </summary>
        public const String GET_REFMEASURENODEDIRECTION = "RefNodeDirection";
        /// <summary>
        /// 基频统计--响应通道方向
        /// </summary>
        public const String GET_RESPONDNODEDIRECTION = "ResNodeDirection";
        /// <summary>
        /// 基频统计--参考节点坐标
        /// </summary>
        public const String GET_REFMEA_COORD = "RefNodeCoord";
        /// <summary>
        /// 触发位置
        /// </summary>
        public const String TRIG_POS = "TrigPos";

        /// <summary>
        /// 读取雨流坐标类型
        /// </summary>
        public const String RAINFLOWCOORDDATA = "RainFlowCoordData";

        /// <summary>
        /// 获取用户存储设置的默认文件名,将此参数前的
        /// <from type="base">DefaultNames{0}</from>
        /// {0} 为从0递增的数,分别写入和读取则用来区分.
        /// 具有一定的标志作用。
        /// </summary>
        public const String DefaultNames = "DefaultNames";
        /// <summary>
        /// 获取多文件的开始时间
        /// </summary>
        public const String STARTTIMES = "StartTimes";
        /// <summary>
        /// 获取该模块多文件的路径
        /// </summary>
        public const String FILEPATHS = "FilePaths";
        /// <summary>
        /// 获取该模块文件的索引
        /// </summary>
        public const String FILEINDEXS = "FileIndexs";
        /// <summary>
        /// 基础统计相关内容
        /// </summary>
        public const String STABLE_MAX_SPEED = "MaxSpeed";
        /// <summary>
        /// 基础统计相关内容
        /// </summary>
        public const String STABLE_SPEED_STEP = "SpeedStep";
        /// <summary>
        /// 基础统计相关内容
        /// </summary>
        public const String STABLE_SPEED_MODE = "SpeedMode";
        /// <summary>
        /// 基础统计相关内容
        /// </summary>
        public const String STABLE_CAR_NUMBER = "CarNumber";
        /// <summary>
        /// 基础统计相关内容
        /// </summary>
        public const String STABLE_WHEEL_DIAMETER = "WheelDiameter";
        /// <summary>
        /// 稳速报告相关内容
        /// </summary>
        public const String IsGpsSpeed = "IsGpsSpeed";
        /// <summary>
        /// 稳速报告相关内容
        /// </summary>
        public const String IsStableIndex = "IsStableIndex";
        /// <summary>
        /// 稳速报告相关内容
        /// </summary>
        public const String IsAccelerationMax = "IsAccelerationMax";
        /// <summary>
        /// 稳速报告相关内容
        /// </summary>
        public const String IsAccelerationVir = "IsAccelerationVir";
        /// <summary>
        /// 稳速报告相关内容
        /// </summary>
        public const String IsStableSpeed = "IsStableSpeed";
        /// <summary>
        /// 稳速报告相关内容
        /// </summary>
        public const String GET_PRESS_TYPE = "PressType";
        /// <summary>
        /// 稳速报告相关内容
        /// </summary>
        public const String GET_PRESS_STATTYPE = "PressStatType";
        /// <summary>
        /// 用于查询稳速报告是否是转速信号类型
        /// </summary>
        public const String IS_ROTATE_SPEED_TYPE = "RotateSpeedType";
        /// <summary>
        /// 查询，配置
        /// </summary>
        public const String ROTATE_METER = "RotateMeter";
        /// <summary>
        /// Parameter key for the rotation trigger value, paired with RotateMeter.
        /// </summary>
        public const String ROTATE_TRIGVALUE = "RotateTrigValue";
        /// <summary>
        /// 模态分析的系数信息
        /// </summary>
        public const String SET_PARAM_COIEF = "ModalCoief";

        /// <summary>
        /// 声矩阵的行
        /// </summary>
        public const String GET_SOUNDMAP_ROWCOUNT = "SoundMapRowCount";
        /// <summary>
        /// 声矩阵的列
        /// </summary>
        public const String GET_SOUNDMAP_COLUMNCOUNT = "SoundMapColumnCount";

        /// <summary>
        /// 声矩阵的LOCATION的TestDistance
        /// </summary>
        public const String SOUNDMAP_TESTDISTANCE = "TestDistance";
        /// <summary>
        /// 声矩阵的LOCATION的area的高度
        /// </summary>
        public const String SOUNDMATRIX_AREAHEIGHT = "SoundMatrixAreaHeight";
        /// <summary>
        /// 声矩阵的LOCATION的area的宽度
        /// </summary>
        public const String SOUNDMATRIX_AREAWIDTH = "SoundMatrixAreaWidth";

        /// <summary>
        /// 是否存在GPS通道
        /// </summary>
        public const String IS_EXIST_GPSCHN = "ExistGPS";
        /// <summary>
        /// GPS绝对时间
        /// </summary>
        public const String GPS_AB_TIME = "GPSTime";
        /// <summary>
        /// 计算器时间
        /// </summary>
        public const String COMPUTER_AB_TIME = "ComputerTime";
        /// <summary>
        /// 相对时间
        /// </summary>
        public const String GPS_RELATIVELY_TIME = "GPSRelatively";

        /// <summary>
        /// 是否重采样
        /// </summary>
        public const String IS_RESAMPLE_DATA = "Resample";

        // 转速计阶比上限（Rev/min）
        public const String ORDER_UP_LIMIT = "OrderLimit"; 
        // 循环圈数
        public const String CYCCOUNT = "CycCount"; 
        // 零位电压值
        public const String ZERO_VALUAE = "ZeroValue";
        // 系数值
        public const String COIEF_VALUE = "CoiefValue";
        // 力臂
        public const String COIEF_ARM_FORCE = "ArmForce";
        // 采集方式
        public const String TORQUE_PICKDATA_TYPE = "PickDataType";
        // 脉冲数
        public const String TORQUE_PULSE = "PulseCount";

        /// <summary>
        /// Parameter key for the zero value used by the DH5682 setting.
        /// </summary>
        public  const string DH5682_ZERO = "DH5682_Zero";
        /// <summary>
        /// Parameter key for the coefficient used by the DH5682 setting.
        /// </summary>
        public  const string DH5682_COIEF = "DH5682_COIEF";

        /// <summary>
        /// 超限状态颜色
        /// </summary>
        public const string OVERLIMIT_COLOR = "OverLimitColor";
        /// <summary>
        /// 超限状态限制值
        /// </summary>
        public const string OVERLIMIT_VALUE = "OverLimitValue";

        /// <summary>
        /// 时间连续进度条开始位置
        /// </summary>
        public const string SET_TIMESERIALSTARTPOS = "SetTimeSerialStartPos";
        /// <summary>
        /// 时间连续进度条每次提供给后台函数的数据点个数
        /// </summary>
        public const string SET_TIMESERIALDataCount = "SetTimeSerialDataCount";

        /// <summary>
        /// 统计量开始块索引
        /// </summary>
        public const string GET_STAT_STARTBLOCKINDEX = "GetStatStartBlockIndex";
        /// <summary>
        /// 统计个数
        /// </summary>
        public const string Get_StatValueCount = "GetStatValueCount";


        /// <summary>
        /// Parameter key for setting a manual IO value.
        /// </summary>
        public const string SET_IO_MANUAL_VALUE = "SetManualIOVAlue";
        /// <summary>
        /// Parameter key for reading the IO alarm status.
        /// </summary>
        public const string Get_IO_ALARMSTATUS_VALUE = "GetIOAlarmStatus";

        /// <summary>
        /// Parameter key for the algorithm name shown in the tree.
        /// </summary>
        public const string TREE_ALGORITHMNAME = "TreeAlgorithmName";

        /// <summary>
        /// Parameter key for MTS YBH data.
        /// </summary>
        public const string MTSYBHData = "MTSYBHData";

        /// <summary>
        /// Same text as IsIntegral1, so a lookup by either constant gets the same stored entry.
        /// </summary>
        public const string IsFreqIntegral1 = "IsIntegral1";
        /// <summary>
        /// Same text as IsIntegral2, so both names read and write one entry.
        /// </summary>
        public const string IsFreqIntegral2 = "IsIntegral2";

        /// <summary>
        /// Zoom FFT keys; start, end and zoom-in number go with the IsZoomFFT switch.
        /// </summary>
        public const string ISZOOMFFTAVERAGE = "IsZoomFFT";
        /// <summary>
        /// Start frequency for zoom FFT.
        /// </summary>
        public const string ZOOMFFT_STARTFREQ = "ZoomFFTStartFreq";
        /// <summary>
        /// End frequency for zoom FFT.
        /// </summary>
        public const string ZOOMFFT_ENDFREQ = "ZoomFFTEndFreq";
        /// <summary>
        /// Zoom-in factor for zoom FFT.
        /// </summary>
        public const string ZOOMFFT_ZOOMIN_NUM = "ZoomFFTZoomInNum";
        /// <summary>
        /// Parameter key for FFT weighting type.
        /// </summary>
        public const string FFT_WEIGHT_TYPE = "FFTWeightType";
        /// <summary>
        /// Parameter key for the speed and mileage signal number.
        /// </summary>
        public const string SPEEN_AND_MILEAGE_PARAM = "SpeedAndMileageSignalNum";

        /// <summary>
        /// PCA check keys; WinType and ExpValue match WINDOW_TYPE and Get_Cable_ExpValue text, so
        /// they share stored entries in one key space.
        /// </summary>
        public const string PCACHECK_ANALYSISBLOCKSIZE = "AnalysisBlockSize";
        /// <summary>
        /// Averaging type for the PCA check.
        /// </summary>
        public const string PCACHECK_AVGTYPE = "AvgType";
        /// <summary>
        /// Overlap setting for the PCA check; the stored key text is spelled Overlop and must stay
        /// so.
        /// </summary>
        public const string PCACHECK_OVERLOP = "Overlop";
        /// <summary>
        /// Window type for the PCA check.
        /// </summary>
        public const string PCACHECK_WINTYPE = "WinType";
        /// <summary>
        /// Expected value for the PCA check.
        /// </summary>
        public const string PCACHECK_EXP = "ExpValue";
        /// <summary>
        /// Flag to re-read data for the PCA check.
        /// </summary>
        public const string PCACHECK_REGETDATA = "RegetData";

        /// <summary>
        /// Parameter key for a virtual channel expression.
        /// </summary>
        public const string Virchn_Express = "VirchnExpress";

        /// <summary>
        /// Parameter key telling whether UDP file saving is in progress.
        /// </summary>
        public const string IsUDPSaveFileIng = "IsUDPSaveFileIng";

        /// <summary>
        /// Parameter key for the injection start angle.
        /// </summary>
        public const string BLG_INJECT_STARTANGLE = "InjectStartAngle";//喷油角
    }
}
