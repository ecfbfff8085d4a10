/*
 * String keys naming what a query asks for. Callers should use the constants, because several
 * values differ from their member names: IsCurrentChaZhi is "CurrentChaZhi", IsCurrentTop is
 * "CurrentTop", IsCurrentBottom is "CurrentBottom", IsElecTop is "ElecTop", IsElecBottom is
 * "ElecBottom", ISEIS is "IsEIS" and StartAndLeftTime is "LeftTime". Some values coincide with
 * SetName keys, such as "IsExperimenting" and "IsCharge". Because these are const, their values
 * are copied into referencing assemblies at compile time, so changing a value requires rebuilding
 * those assemblies.
 */
namespace DrateZa
{
    /// <summary>
    /// 查询属性名
    /// </summary>
    public class QueryName
    {
        /// <summary>
        /// 是否查询充电电流
        /// </summary>
        public const string IsCurrentChaZhi = "CurrentChaZhi";

        /// <summary>
        /// 是否查询电流上限
        /// </summary>
        public const string IsCurrentTop = "CurrentTop";

        /// <summary>
        /// 是否查询电流下限
        /// </summary>
        public const string IsCurrentBottom = "CurrentBottom";

        /// <summary>
        /// 是否查询电压平均值
        /// </summary>
        public const string IsElecAve = "IsElecAve";

        /// <summary>
        /// 是否查询电压上限
        /// </summary>
        public const string IsElecTop = "ElecTop";

        /// <summary>
        /// 是否查询电压下限
        /// </summary>
        public const string IsElecBottom = "ElecBottom";

        /// <summary>
        /// 是否查询积分1
        /// </summary>
        public const string IsIntegral1 = "IsIntegral1";

        /// <summary>
        /// 是否查询积分2
        /// </summary>
        public const string IsIntegral2 = "IsIntegral2";

        /// <summary>
        /// 是否查询ZRE
        /// </summary>
        public const string IsZRE = "IsZRE";

        /// <summary>
        /// 是否查询ZIM
        /// </summary>
        public const string IsZIM = "IsZIM";

        /// <summary>
        /// 是否查询ZValue
        /// </summary>
        public const string IsZValue = "IsZValue";

        /// <summary>
        /// 是否查询频率
        /// </summary>
        public const string IsFreq = "IsFreq";

        /// <summary>
        /// 是否查询角度
        /// </summary>
        public const string IsJiaoDu = "IsJiaoDu";

        /// <summary>
        /// 是否查询_ZIm
        /// </summary>
        public const string IsPlusZIM = "IsPlusZIM";

        /// <summary>
        /// 查询EIS数据集合
        /// </summary>
        public const string EISData = "EISData";

        /// <summary>
        /// 是否查询容量
        /// </summary>
        public const string IsCapacity = "IsCapacity";

        /// <summary>
        /// 是否查询能量
        /// </summary>
        public const string IsEnergy = "IsEnergy";

        /// <summary>
        /// 是否查询功率
        /// </summary>
        public const string IsP = "IsP";

        /// <summary>
        /// 是否查询充电容量
        /// </summary>
        public const string IsChargeCapacity = "IsChargeCapacity";

        /// <summary>
        /// 是否查询充电循环数
        /// </summary>
        public const string IsChargeCycleNumber = "IsChargeCycleNumber";

        /// <summary>
        /// 是否查询放电容量
        /// </summary>
        public const string IsDisChargeCapacity = "IsDisChargeCapacity";

        /// <summary>
        /// 是否查询放电循环数
        /// </summary>
        public const string IsDisChargeCycleNumber = "IsDisChargeCycleNumber";


        /// <summary>
        /// 是否查询充电
        /// </summary>
        public const string IsCharge = "IsCharge";

        /// <summary>
        /// The value matches the name; this key is distinct from the charge- and discharge-specific
        /// cycle number keys above.
        /// </summary>
        public const string IsCycleNumber = "IsCycleNumber";

        /// <summary>
        /// 是否查询段落名称
        /// </summary>
        public const string SegmentName = "SegmentName";

        /// <summary>
        /// Differs from SegmentName only by the trailing s, so the two keys are easy to swap by
        /// mistake.
        /// </summary>
        public const string SegmentNames = "SegmentNames";


        /// <summary>
        /// 是否查询Pos
        /// </summary>
        public const string Pos = "Pos";

        /// <summary>
        /// The value matches the name; like ListPosByPos below, it is a separate key from Pos.
        /// </summary>
        public const string PosByDataIndex = "PosByDataIndex";

        public const string ListPosByPos = "ListPosByPos";

        /// <summary>
        ///  本次操作中有效数据的理论总数
        /// </summary>
        public const string CheckedTheoryTotalDataCount = "CheckedTheoryTotalDataCount";

        /// <summary>
        ///  本次操作中实际存储的总数
        /// </summary>
        public const string CheckedSaveTotalDataCount = "CheckedSaveTotalDataCount";

        /// <summary>
        ///  从实验起始到本次操作的数据总共的理论统计值
        /// </summary>
        public const string AllCheckedTheoryTotalDataCount = "AllCheckedTheoryTotalDataCount";

        /// <summary>
        /// 当前数据区域中数据条数
        /// </summary>
        public const string DataCountByArea = "DataCountByArea";

        /// <summary>
        /// 当前实际显示的数据条数
        /// </summary>
        public const string DisplayCount = "DisplayCount";

        /// <summary>
        /// 查询从实验开始到现在的时间
        /// </summary>
        public const string StartTime = "StartTime";

        /// <summary>
        /// 查询从实验开始到结束总共的时间
        /// </summary>
        public const string EndTime = "EndTime";

        /// <summary>
        /// 开始统计的时间作为开始点
        /// </summary>
        public const string StartPos = "StartPos";

        /// <summary>
        /// 结束统计的时间作为结束点
        /// </summary>
        public const string EndPos = "EndPos";

        /// <summary>
        ///  从实验开始到现在的时间 计算到毫秒
        /// </summary>
        public const string CheckedStartTime = "CheckedStartTime";

        /// <summary>
        /// 是否判断如果当前实验已经结束了 就返回实验结束时间
        /// </summary>
        public const string IsDrawCicle = "IsDrawCicle";

        /// <summary>
        /// 是否是故障恢复过来数据
        /// </summary>
        public const string IsRepair = "IsRepair";

        /// <summary>
        /// 是否是绝对值积分
        /// </summary>
        public const string IsAbs = "IsAbs";

        /// <summary>
        /// 是否是对数积分
        /// </summary>
        public const string IsLog = "IsLog";

        /// <summary>
        /// 是否正在进行数据采样
        /// </summary>
        public const string IsExperimenting = "IsExperimenting";


        /// <summary>
        /// 压缩基数
        /// </summary>
        public const string CompressBaseValue = "CompressBaseValue";

        /// <summary>
        /// 是否是阻抗
        /// </summary>
        public const string ISEIS = "IsEIS";

        /// <summary>
        /// The value matches the name, unlike ISEIS above, whose member name and value differ in
        /// case.
        /// </summary>
        public const string IsExistJump = "IsExistJump";

        /// <summary>
        /// DigitalCount and YDigitalCount are separate keys that differ only by the Y prefix.
        /// </summary>
        public const string DigitalCount = "DigitalCount";

        public const string YDigitalCount = "YDigitalCount";

        /// <summary>
        /// The three scale keys are not uniform: the XY key and the Y key contain Auto but the X
        /// recorder key does not, so each must be used exactly as written.
        /// </summary>
        public const string XYRecorderXAutoScaleCoief = "XYRecorderXAutoScaleCoief";

        public const string RecorderXScaleCoief = "RecorderXScaleCoief";

        public const string RecorderYAutoScaleCoief = "RecorderYAutoScaleCoief";

        /// <summary>
        /// 查询裁剪Index
        /// </summary>
        public const string CutIndex = "CutIndex";

        /// <summary>
        ///  查询裁剪标志是否存在
        /// </summary>
        public const string IsExistCutIndex = "IsExistCutIndex";

        /// <summary>
        /// 是否获取当前实验以前（如果没有，则返回null）
        /// </summary>
        public const string IsDealCurrentExperiment = "IsDealCurrentExperiment";

        /// <summary>
        /// 实验开始时间
        /// </summary>
        public const string ExperimentStartTime = "ExperimentStartTime";

        /// <summary>
        /// 实验开始到结束时间
        /// </summary>
        public const string TimeSegment = "TimeSegment";

        /// <summary>
        /// 获取全部的图形显示模式 CurveSignal
        /// </summary>
        public const string AllSignals = "AllSignals";

        /// <summary>
        /// 读取文件头
        /// </summary>
        public const string ReadInfo = "ReadInfo";

        /// <summary>
        /// 读取统计数据
        /// </summary>
        public const string ReadStatData = "ReadStatData";

        /// <summary>
        /// Two keys that differ only in the Float or Long suffix.
        /// </summary>
        public const string GetChouDianDataOfFloat = "GetChouDianDataOfFloat";

        public const string GetChouDianDataOfLong = "GetChouDianDataOfLong";

        /// <summary>
        /// 计时器，计时状态下，每次调用查询时，返回总时间和剩余时间,int[2] {总时间，剩余时间}
        /// </summary>
        public const string StartAndLeftTime = "LeftTime";

        /// <summary>
        /// Unsuffixed forms of the component flags repeated per component in the region below, plus
        /// WeightAngle and Rank.
        /// </summary>
        public const string WeightAngle = "WeightAngle";
        public const string IsAmp = "IsAmp";
        public const string IsPhase = "IsPhase";
        public const string IsE = "IsE";
        public const string IsWeight = "IsWeight";
        public const string Rank = "Rank";

        #region//和谐波返回信号定义及名字

        /// <summary>
        /// The DC component has Amp, Phase and E keys but no Weight key.
        /// </summary>
        public const string IsDCAmp = "IsDCAmp";
        public const string IsDCPhase = "IsDCPhase";
        public const string IsDCE = "IsDCE";

        /// <summary>
        /// AC1 to AC6 each have the same four keys, Amp, Phase, E and Weight, 24 in all, with
        /// values equal to the member names.
        /// </summary>
        public const string IsAC1Amp = "IsAC1Amp";
        public const string IsAC1Phase = "IsAC1Phase";
        public const string IsAC1E = "IsAC1E";
        public const string IsAC1Weight = "IsAC1Weight";

        public const string IsAC2Amp = "IsAC2Amp";
        public const string IsAC2Phase = "IsAC2Phase";
        public const string IsAC2E = "IsAC2E";
        public const string IsAC2Weight = "IsAC2Weight";

        public const string IsAC3Amp = "IsAC3Amp";
        public const string IsAC3Phase = "IsAC3Phase";
        public const string IsAC3E = "IsAC3E";
        public const string IsAC3Weight = "IsAC3Weight";

        public const string IsAC4Amp = "IsAC4Amp";
        public const string IsAC4Phase = "IsAC4Phase";
        public const string IsAC4E = "IsAC4E";
        public const string IsAC4Weight = "IsAC4Weight";

        public const string IsAC5Amp = "IsAC5Amp";
        public const string IsAC5Phase = "IsAC5Phase";
        public const string IsAC5E = "IsAC5E";
        public const string IsAC5Weight = "IsAC5Weight";

        public const string IsAC6Amp = "IsAC6Amp";
        public const string IsAC6Phase = "IsAC6Phase";
        public const string IsAC6E = "IsAC6E";
        public const string IsAC6Weight = "IsAC6Weight";

        #endregion
    }
}
