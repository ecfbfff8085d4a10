namespace DrateZa
{
    /// <summary>
    /// （设置方法名称定义，不要随意改，保证其他函数的兼容性）
    /// </summary>
    public class SetName
    {
        /// <summary>
        /// EIS测试的频率列表 <para/>
        /// 参数是一个存储 EIS 属性的列表
        /// </summary>
        public const string FreqList = "FreqList";

        /// <summary>
        /// EIS的测试选项,多少个周期之后抽含0到7次滤波，单一双频和循环双频都有
        /// </summary>
        public const string CycleCount = "CycleCount";


        /// <summary>
        /// EIS测试是否进行滤波
        /// </summary>
        public const string IsFilter = "IsFilter";

        /// <summary>
        /// 是否写EIS测试的原始数据(单频时写到1个文件中，双频时每个点分别写到文件中)
        /// </summary>
        public const string IsWriteEISSourceData = "IsWriteEISSourceData";

        /// <summary>
        /// 是否进行EIS测试，如果采用比单频快的测试方式，则不再设置EIS 
        /// </summary>
        public const string IsTestEIS = "IsTestEIS";

        /// <summary>
        /// 是否进行EIS测试，执行定点补偿
        /// </summary>
        public const string IsUseAttenuationCoief = "IsUseAttenuationCoief";

        /// <summary>
        /// 设置拟合次数<para />
        /// 此参数与 <see cref="SetName.CycleCount"/> 会冲击，但优先级较低
        /// </summary>
        public const string RmsCount = "RmsCount";

        /// <summary>
        /// 设置采样频率,必须大于当前采样频率。会自动匹配，不能改变用户的实际设置
        /// </summary>
        public const string SampleFreq = "SampleFreq";

        /// <summary>
        /// 检验参数的合法性
        /// </summary>
        public const string CheckAlgorithmInfo = "CheckAlgorithmInfo";

        /// <summary>
        /// 设置当前实验序列<para/>
        /// 此接口慎重调用，重新调用将会删除当前运行结果，重新开始运行
        /// </summary>
        public const string CurrentExperimentIndex = "CurrentExperimentIndex";

        /// <summary>
        /// 开始实验
        /// </summary>
        public const string ExperimentInfos = "ExperimentInfos";

        /// <summary>
        /// 添加算法处理
        /// </summary>
        public const string AddAlgorithmInfos = "AddAlgorithmInfos";

        /// <summary>
        /// 故障恢复
        /// </summary>
        public const string RepairInfos = "RepairInfos";

        /// <summary>
        /// 添加触发信息
        /// </summary>
        public const string AddTrigInfo = "AddTrigInfos";

        /// <summary>
        /// 添加提取信息
        /// </summary>
        public const string AddFeachInfo = "AddFeachInfo";

        /// <summary>
        /// 添加跳转信息
        /// </summary>
        public const string AddJumpInfo = "AddJumpInfo";

        /// <summary>
        /// 添加自动量程
        /// </summary>
        public const string AddScaleInfo = "AddScaleInfo";

        /// <summary>
        /// 去除自动量程
        /// </summary>
        public const string RemoveScaleInfo = "RemoveScaleInfo";

        /// <summary>
        /// 是否高低交替实验
        /// </summary>
        public const string IsAdvancedSample = "IsAdvancedSample";

        /// <summary>
        /// 高低阶算法 用来传输参考电压
        /// </summary>
        public const string RefValue = "RefValue";

        /// <summary>
        /// 添加采样指定的信息
        /// </summary>
        public const string AddDataIndex = "AddDataIndex";

        /// <summary>
        /// 设置抽点个数
        /// </summary>
        public const string ChouDianCount = "ChouDianCount";

        /// <summary>
        /// 设置优先级
        /// </summary>
        public const string SmoothInfo = "SmoothInfo";

        /// <summary>
        /// 重置放置数据信息
        /// </summary>
        public const string ResteBufferInfo = "ResteBufferInfo";
        /// <summary>
        /// 重置算法缓存信息
        /// </summary>
        public const string ResteAlgorithmBufferInfo = "ResteAlgorithmBufferInfo";

        /// <summary>
        /// 为随机恒定波设置的参数
        /// </summary>
        public const string CurrentRandList = "RandList";

        /// <summary>
        /// No description is given here. The value must stay matched to its handler.
        /// </summary>
        public const string AddFakeInfos = "AddFakeInfos";

        /// <summary>
        /// 准备进行实验
        /// </summary>
        public const string PrepareExperiment = "PrepareExperiment";

        /// <summary>
        /// 准备当前实验的方式
        /// </summary>
        public const string PrepareCurrentExperiment = "PrepareCurrentExperiment";

        /// <summary>
        /// 工作站起来之前需要首先复位SampleFreqModel
        /// </summary>
        public const string RestSampleFreqModel = "RestSampleFreqModel";

        /// <summary>
        /// 停止采样
        /// </summary>
        public const string StopSample = "StopSample";

        /// <summary>
        /// 设置当前实验数据保留在内存的标志
        /// </summary>
        public const string IsCanUseTempData = "IsCanUseTempData";

        /// <summary>
        /// 设置当前完成实验标志
        /// </summary>
        public const string IsExperimenting = "IsExperimenting";
        
        /// <summary>
        /// 设置当前实验是否进行数据存储标志
        /// </summary>
        public const string IsStoreData = "IsStoreData";

        /// <summary>
        /// 修改当前试验序列
        /// </summary>
        public const string ChangeCurrentExperimentSeiralData = "ChangeCurrentExperimentSeiralData";

        /// <summary>
        /// 删除实验信息
        /// </summary>
        public const string RemoveExperimentInfo = "RemoveExperimentInfo";

        /// <summary>
        /// 插入实验序列
        /// </summary>
        public const string InsertExperimentInfo = "InsertExperimentInfo";

        /// <summary>
        /// 插入算法信息
        /// </summary>
        public const string InsertAlgorithmInfo = "InsertAlgorithmInfo";

        /// <summary>
        /// 插入故障信息
        /// </summary>
        public const string InsertRepairInfo = "InsertRepairInfo";

        /// <summary>
        /// 插入触发信息
        /// </summary>
        public const string InsertTrigInfo = "InsertTrigInfo";

        /// <summary>
        /// 插入传感器信息
        /// </summary>
        public const string InsertFakeInfo = "InsertFakeInfo";

        /// <summary>
        /// 插入跳转信息
        /// </summary>
        public const string InsertJumpInfo = "InsertJumpInfo";

        /// <summary>
        /// 在当前实验时间上加指定时间
        /// </summary>
        public const string AddSeconds = "AddSeconds";

        /// <summary>
        /// Sets an initial charge value. It is kept as a string key like the others.
        /// </summary>
        public const string InitQ = "InitQ";

        /// <summary>
        /// Sets an initial capacity value and is separate from InitQ.
        /// </summary>
        public const string InitCapacity = "InitCapacity";
        /// <summary>
        /// 改变传感器参数
        /// </summary>
        public const string ChangeFakeInfo = "ChangeFakeInfo";


        /// <summary>
        /// 修改触发信息中的内容
        /// </summary>
        public const string ChangeTrigInfo = "ChangeTrigInfo";

        /// <summary>
        /// 是否进行充电
        /// </summary>
        public const string ChargeStatus = "IsCharge";

        /// <summary>
        /// 累加电量或累加电能统计时采用哪种（0是Q1Q2，1是Q5，其余的暂时没开放）
        /// </summary>
        public const string IsSelectAccrueQ = "IsSelectAccrueQ";

        /// <summary>
        /// Q1Q2方式下判断恒流时采用什么方式判断（0是正负电流获取阶值，去掉充放电绝对值，1是充放电绝对值，大于存储值的90%）
        /// </summary>
        public const string IsConstantCurrent = "IsConstantCurrent";

        /// <summary>
        /// 选择电量户或电能
        /// </summary>
        public const string ESetting = "ESetting";

        /// <summary>
        /// 和谐波分析块大小
        /// </summary>
        public const string HumorousWaveAnalysisBlockSize = "HumorousWaveAnalysisBlockSize";

         /// <summary>
        /// 增益补偿的相位
        /// </summary>
        public const string WeightJiaoDu = "WeightJiaoDu";

        /// <summary>
        /// 增益补偿的相位
        /// </summary>
        public const string ChangeWeightAngle = "ChangeWeightAngle";


    }
}
