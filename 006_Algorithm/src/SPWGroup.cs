/*
 * Sound-power analysis group that keeps all of its settings in one SPWGroupParameters instance and
 * exposes them as properties. It fans calls out to every SPWAlgorithm in the inherited Algorithms
 * list: linking sources, calculating, and switching sub-algorithms when the measure way or
 * surface/path choice changes. Save and load write and read the parameters as a
 * "SPWGroupParameters" child element before handing off to the base class, and Clone copies them
 * into the new group. UpdateInputItems turns surface input rows into semicolon-joined strings in
 * the parameters plus a source signal list for the algorithms. WriteSurfaceTable and
 * LoadSurfaceTable round-trip a two-row table through two such strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using ObdeVio;
using System.Windows.Forms;
using System.Data;

namespace Algorithm
{
    /// <summary>
    /// 声功率算法组，继承自算法组基类Group
    /// </summary>
    public class SPWGroup : Group
    {
        /// <summary>
        /// 声功率算法组参数
        /// </summary>
        public SPWGroupParameters Parameters
        {
            get { return parameters; }
        }
        /// <summary>
        /// 是否被冻结
        /// </summary>
        public bool IsFrozen { get; set; }
        /// <summary>
        /// 声功率算法组参数
        /// </summary>
        private SPWGroupParameters parameters = new SPWGroupParameters();
        /// <summary>
        /// 声功率算法组构造
        /// </summary>
        public SPWGroup()
            : base()
        {
            // Fixed identity of this group type: numeric type 1, name "SPW", and the "SoundPower"
            // sub-directory, flagged as a project group.
            m_GroupType = 1;
            m_GroupName = "SPW";
            m_FileDirName = @"SoundPower";
            m_IsPrjGroup = true;

            IsFrozen = false;
        }
        /// <summary>
        /// 更新输入信号
        /// </summary>
        /// <param name="source"></param>
        public void UpdateSourceSignals(List<Signal> source)
        {
            // Entries that are not SPWAlgorithm fail the as-cast and are skipped; every
            // SPWAlgorithm receives the same source list.
            for (int i = 0; i < Algorithms.Count; i++)
            {
                SPWAlgorithm algo = Algorithms[i] as SPWAlgorithm;
                if (algo != null)
                {
                    algo.LinkSignal(source);
                }
            }
        }
        /// <summary>
        /// 计算
        /// </summary>
        public void Caculate()
        {
            // Runs each SPWAlgorithm in list order; any other algorithm type in the list is
            // ignored.
            for (int i = 0; i < Algorithms.Count; i++)
            {
                SPWAlgorithm algo = Algorithms[i] as SPWAlgorithm;
                if (algo != null)
                {
                    algo.Caculate();
                }
            }
        }
        /// <summary>
        /// 创建指定算法
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            // Only the SPW algorithm type is created here; any other type id yields null, so
            // callers must check the result.
            if (t == (int)eAlgorithmType.SPW)
            {
                return CreateSPWAlgorithm();
            }
            return null;
        }
        /// <summary>
        /// 创建声功率算法
        /// </summary>
        /// <returns></returns>
        private SPWAlgorithm CreateSPWAlgorithm()
        {
            SPWAlgorithm algorithm = new SPWAlgorithm();
            // Initialised before it is added, so it is fully set up by the time it appears in
            // Algorithms, which UpdateSourceSignals, Caculate and FireOutputSignalRegen walk.
            InitialAlgorithm(algorithm);
            AddAlgorithm(algorithm);
            return algorithm;
        }
        /// <summary>
        /// 保存分析组
        /// </summary>
        /// <param name="node"></param>
        public override void SaveGroup(XmlElement node)
        {
            XmlElement newNode = null;
            // The parameters element is appended before base.SaveGroup runs, so LoadGroup can find
            // it by name with SelectSingleNode.
            newNode = node.OwnerDocument.CreateElement("SPWGroupParameters");
            this.parameters.WriteParameters(newNode);
            node.AppendChild(newNode);

            base.SaveGroup(node);
        }
        /// <summary>
        /// 加载分析组
        /// </summary>
        /// <param name="node"></param>
        /// <param name="m_strAnalysisDir"></param>
        /// <param name="bNew"></param>
        /// <param name="bOnLine"></param>
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir,
            bool bNew, bool bOnLine)
        {
            XmlNode xnN = node.SelectSingleNode("SPWGroupParameters");
            // If the element is absent, the parameters keep the values they were given at
            // construction.
            if (xnN != null)
            {
                this.parameters.LoadParameters(xnN);
            }

            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }
        /// <summary>
        /// 分析组克隆
        /// </summary>
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            // The base clone is cast to SPWGroup and dereferenced directly; only then are the
            // parameters copied over, so the clone carries this group's settings rather than
            // defaults.
            SPWGroup cloneGroup = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew) as SPWGroup;
            cloneGroup.parameters.CopyFrom(this.parameters);
            return cloneGroup;
        }
        /// <summary>
        /// 触发输出信号重组
        /// </summary>
        private void FireOutputSignalRegen()
        {
            for (int i = 0; i < Algorithms.Count; i++)
            {
                SPWAlgorithm algo = Algorithms[i] as SPWAlgorithm;
                if (algo != null)
                {
                    // Both ids are passed together, so changing either one rebuilds the
                    // sub-algorithm from the current pair.
                    algo.ChangeSubAlgo(parameters.MesureWayID, parameters.SurfaceOrPathID);
                }
            }
        }
        /// <summary>
        /// 基准声压值
        /// </summary>
        public float BaseSoundPress
        {
            get
            {
                return parameters.BasicSoundParameters.m_fltBaseSoundPress;
            }
            set
            {
                parameters.BasicSoundParameters.m_fltBaseSoundPress = value;
            }
        }
        /// <summary>
        /// 基准声强值
        /// </summary>
        public float BaseSoundStrenth
        {
            get
            {
                return parameters.BasicSoundParameters.m_fltBaseSoundStreng;
            }
            set
            {
                // Like most setters in this class, this writes only when the new value differs.
                // The comparison is exact, so for float and double any tiny difference counts as a
                // change.
                if (value != parameters.BasicSoundParameters.m_fltBaseSoundStreng)
                {
                    parameters.BasicSoundParameters.m_fltBaseSoundStreng = value;
                }
            }
        }
        /// <summary>
        /// 基准声功率值
        /// </summary>
        public float BaseSoundPower
        {
            get
            {
                return parameters.BaseSoundPower;
            }
            set
            {
                if (value != parameters.BaseSoundPower)
                {
                    parameters.BaseSoundPower = value;
                }
            }
        }
        /// <summary>
        /// 环境温度
        /// </summary>
        public float EnviroTemperature
        {
            get
            {
                return parameters.BasicSoundParameters.m_fltEnviroTemperature;
            }
            set
            {
                parameters.BasicSoundParameters.m_fltEnviroTemperature = value;
            }
        }
        /// <summary>
        /// 环境气压
        /// </summary>
        public double EnviroPressure
        {
            get
            {
                return parameters.BasicSoundParameters.m_dbEnviroPressure;
            }
            set
            {
                parameters.BasicSoundParameters.m_dbEnviroPressure = value;
            }
        }
        /// <summary>
        /// 相对湿度
        /// </summary>
        public float Humidity
        {
            get
            {
                return parameters.BasicSoundParameters.m_fltHumidity;
            }
            set
            {
                parameters.BasicSoundParameters.m_fltHumidity = value;
            }
        }
        /// <summary>
        /// 分析块大小
        /// </summary>
        public int AnalysisBlockSize
        {
            get
            {
                return parameters.AnlysisBlockSize;
            }
            set
            {
                if (value != parameters.AnlysisBlockSize)
                {
                    parameters.AnlysisBlockSize = value;
                }
            }
        }
        /// <summary>
        /// 倍频程的类型
        /// </summary>
        public OCTAVE_TYPE OctaveType
        {
            get
            {
                return parameters.OctaveParameters.m_OctaveType;
            }
            set
            {
                parameters.OctaveParameters.m_OctaveType = value;
                // Changing octave type or weighting recomputes the start position and frequency
                // count from the updated OctaveParameters.
                AcousticsParams.CalStartPosAndFreqNum(parameters.OctaveParameters, false);
            }
        }
        /// <summary>
        /// 频率计权类型
        /// </summary>
        public WEIGHT_TYPE WeightType
        {
            get
            {
                return parameters.OctaveParameters.m_WeightType;
            }
            set
            {
                parameters.OctaveParameters.m_WeightType = value;
                AcousticsParams.CalStartPosAndFreqNum(parameters.OctaveParameters, false);
            }
        }
        /// <summary>
        /// 窗函数的类型
        /// </summary>
        public WIN_TYPE WinType
        {
            get
            {
                return parameters.OctaveParameters.m_WindowParam.m_nWinType;
            }
            set
            {
                parameters.OctaveParameters.m_WindowParam.m_nWinType = value;
            }
        }
        /// <summary>
        /// 计算平均类型
        /// </summary>
        public AVERAGE_TYPE AverageType
        {
            get
            {
                return parameters.OctaveParameters.m_AverageType;
            }
            set
            {
                parameters.OctaveParameters.m_AverageType = value;
            }
        }
        /// <summary>
        /// 重叠率
        /// </summary>
        public int Overlap
        {
            get
            {
                return parameters.OctaveParameters.m_Overlap;
            }
            set
            {
                parameters.OctaveParameters.m_Overlap = value;
            }
        }
        /// <summary>
        /// 起始频率
        /// </summary>
        public float StartFreq
        {
            get
            {
                return parameters.OctaveParameters.m_StartFreq;
            }
            set
            {
                parameters.OctaveParameters.m_StartFreq = value;
                // The low band index is looked up with the octave type as it is now, so set
                // OctaveType before StartFreq. Unlike the other octave setters, this recalculation
                // passes true.
                parameters.OctaveParameters.m_OctaveLowIndex =
                    AcousticsConst.GetOctaveIndex((int)(parameters.OctaveParameters.m_OctaveType),
                    (float)value);
                AcousticsParams.CalStartPosAndFreqNum(parameters.OctaveParameters, true);
            }
        }
        /// <summary>
        /// 终止频率
        /// </summary>
        public float EndFreq
        {
            get
            {
                return parameters.OctaveParameters.m_EndFreq;
            }
            set
            {
                parameters.OctaveParameters.m_EndFreq = value;
                // The high band index likewise depends on the current octave type, and the
                // recalculation passes false.
                parameters.OctaveParameters.m_OctaveHighIndex =
                    AcousticsConst.GetOctaveIndex((int)(parameters.OctaveParameters.m_OctaveType),
                    (float)value);
                AcousticsParams.CalStartPosAndFreqNum(parameters.OctaveParameters, false);
            }
        }
        /// <summary>
        /// 距离
        /// </summary>
        public double Distance
        {
            get
            {
                return parameters.Distance;
            }
            set
            {
                if (value != parameters.Distance)
                {
                    parameters.Distance = value;
                }
            }
        }
        /// <summary>
        /// 忽略负数值
        /// </summary>
        public bool IsPlusOnly
        {
            get
            {
                return parameters.IsPlusOnly;
            }
            set
            {
                if (value != parameters.IsPlusOnly)
                {
                    parameters.IsPlusOnly = value;
                }
            }
        }
        /// <summary>
        /// 测量方法
        /// </summary>
        public int MesureWayID
        {
            get
            {
                return parameters.MesureWayID;
            }
            set
            {
                if (value != parameters.MesureWayID)
                {
                    parameters.MesureWayID = value;
                    // Regeneration runs only on an actual change, so re-assigning the same id does
                    // not rebuild the sub-algorithms.
                    FireOutputSignalRegen();
                }
            }
        }
        /// <summary>
        /// 计算表面积方式或者繁忙路线数
        /// </summary>
        public int SurfaceOrPathID
        {
            get
            {
                return parameters.SurfaceOrPathID;
            }
            set
            {
                if (value != parameters.SurfaceOrPathID)
                {
                    parameters.SurfaceOrPathID = value;
                    // Same rule as MesureWayID: an actual change triggers regeneration across all
                    // SPW algorithms.
                    FireOutputSignalRegen();
                }
            }
        }
        /// <summary>
        /// 测量点、通道数量
        /// </summary>
        public int InputItemCount
        {
            get
            {
                return parameters.InputItemsCount;
            }
            set
            {
                if (value != parameters.InputItemsCount)
                {
                    parameters.InputItemsCount = value;
                }
            }
        }
        /// <summary>
        /// 半球面半径
        /// </summary>
        public double Radius
        {
            get
            {
                return parameters.Radius;
            }
            set
            {
                if (value != parameters.Radius)
                {
                    parameters.Radius = value;
                }
            }
        }
        /// <summary>
        /// 长方体测量表面长度
        /// </summary>
        public double SurfaceW
        {
            get
            {
                return parameters.SurfaceW;
            }
            set
            {
                if (value != parameters.SurfaceW)
                {
                    parameters.SurfaceW = value;
                }
            }
        }
        /// <summary>
        /// 长方体测量表面宽度
        /// </summary>
        public double SurfaceD
        {
            get
            {
                return parameters.SurfaceD;
            }
            set
            {
                if (value != parameters.SurfaceD)
                {
                    parameters.SurfaceD = value;
                }
            }
        }
        /// <summary>
        /// 长方体测量表面高度
        /// </summary>
        public double SurfaceH
        {
            get
            {
                return parameters.SurfaceH;
            }
            set
            {
                if (value != parameters.SurfaceH)
                {
                    parameters.SurfaceH = value;
                }
            }
        }
        /// <summary>
        /// 声环境1/5的点数
        /// </summary>
        public int Count1Of5
        {
            get
            {
                return parameters.Count1Of5;
            }
            set
            {
                if (value != parameters.Count1Of5)
                {
                    parameters.Count1Of5 = value;
                }
            }
        }
        /// <summary>
        /// 声环境2/5的点数
        /// </summary>
        public int Count2Of5
        {
            get
            {
                return parameters.Count2Of5;
            }
            set
            {
                if (value != parameters.Count2Of5)
                {
                    parameters.Count2Of5 = value;
                }
            }
        }
        /// <summary>
        /// 声环境3/5的点数
        /// </summary>
        public int Count3Of5
        {
            get
            {
                return parameters.Count3Of5;
            }
            set
            {
                if (value != parameters.Count3Of5)
                {
                    parameters.Count3Of5 = value;
                }
            }
        }
        /// <summary>
        /// 声环境4/5的点数
        /// </summary>
        public int Count4Of5
        {
            get
            {
                return parameters.Count4Of5;
            }
            set
            {
                if (value != parameters.Count4Of5)
                {
                    parameters.Count4Of5 = value;
                }
            }
        }
        /// <summary>
        /// 声环境5/5的点数
        /// </summary>
        public int Count5Of5
        {
            get
            {
                return parameters.Count5Of5;
            }
            set
            {
                if (value != parameters.Count5Of5)
                {
                    parameters.Count5Of5 = value;
                }
            }
        }
        /// <summary>
        /// 旋转部件旋转频率
        /// </summary>
        public float Omiga
        {
            get
            {
                return parameters.OmigaR;
            }
            set
            {
                if (value != parameters.OmigaR)
                {
                    parameters.OmigaR = value;
                }
            }
        }
        /// <summary>
        /// 旋转部件旋转时间
        /// </summary>
        public float TimeR
        {
            get
            {
                return parameters.TimeR;
            }
            set
            {
                if (value != parameters.TimeR)
                {
                    parameters.TimeR = value;
                }
            }
        }
        /// <summary>
        /// 平行于轨道运动速度
        /// </summary>
        public float VerticalSpeed
        {
            get
            {
                return parameters.VerticalSpeed;
            }
            set
            {
                if (value != parameters.VerticalSpeed)
                {
                    parameters.VerticalSpeed = value;
                }
            }
        }
        /// <summary>
        /// 速度线类型
        /// </summary>
        public int SpeedType
        {
            get
            {
                return parameters.SpeedType;
            }
            set
            {
                if (value != parameters.SpeedType)
                {
                    parameters.SpeedType = value;
                }
            }
        }
        /// <summary>
        /// 将表格数据序列化
        /// </summary>
        /// <param name="table"></param>
        public void WriteSurfaceTable(DataTable table)
        {
            StringBuilder surfaceAreaSet = new StringBuilder();
            StringBuilder surfaceHostCountSet = new StringBuilder();
            // Column 0 is skipped, and the indexing assumes rows 0 and 1 exist. Row 0 feeds the
            // area string and row 1 the path-count string. With 4 columns holding "2", "3", "4" in
            // row 0, the result is "2;3;4", with no trailing separator.
            for (int i = 1, count = table.Columns.Count; i < count; i++)
            {
                // A cell that is not a string becomes null through the as-cast and appends
                // nothing, yet its separator is still written, which keeps positions aligned.
                string value1 = table.Rows[0][i] as string;
                string value2 = table.Rows[1][i] as string;
                surfaceAreaSet.Append(value1);
                if (i != count - 1)
                {
                    surfaceAreaSet.Append(";");
                }
                surfaceHostCountSet.Append(value2);
                if (i != count - 1)
                {
                    surfaceHostCountSet.Append(";");
                }
            }
            // The count excludes column 0, which matches the positions LoadSurfaceTable reads
            // back.
            parameters.SurfaceHostCount = table.Columns.Count - 1;
            parameters.SurfaceHostAreaSet = surfaceAreaSet.ToString();
            parameters.SurfaceHostPahtCountSet = surfaceHostCountSet.ToString();
        }

        public DataTable LoadSurfaceTable(bool isScan)
        {
            // The table shape comes from the stored count. Column i is filled from element i − 1
            // of each split string, the inverse of WriteSurfaceTable.
            DataTable dataTable = CustomSurfaceUtil.CreateDataTable(parameters.SurfaceHostCount, isScan);
            string[] surfaceAreaArray = parameters.SurfaceHostAreaSet.Split(';');
            string[] surfaceHostCountArray = parameters.SurfaceHostPahtCountSet.Split(';');
            for (int i = 1; i < dataTable.Columns.Count; i++)
            {
                // A string with fewer parts than there are columns leaves the remaining cells as
                // CreateDataTable produced them, instead of throwing.
                if (surfaceAreaArray.Length > i - 1)
                {
                    dataTable.Rows[0][i] = surfaceAreaArray[i - 1];
                }
                if (surfaceHostCountArray.Length > i - 1)
                {
                    dataTable.Rows[1][i] = surfaceHostCountArray[i - 1];
                }
            }
            return dataTable;
        }
        /// <summary>
        /// 更新输入项
        /// </summary>
        /// <param name="items"></param>
        public void UpdateInputItems(IList<SurfaceInputModel> items)
        {
            // A frozen group ignores input updates entirely: neither the parameters nor the
            // algorithm links change.
            if (IsFrozen)
            {
                return;
            }
            // An empty or null item list returns early, so the stored strings and signal links
            // keep their previous values.
            if (items == null || items.Count == 0)
            {
                return;
            }
            // Goes through the property so the count is written only when it differs.
            if (items.Count != InputItemCount)
            {
                InputItemCount = items.Count;
            }
            List<Signal> source = new List<Signal>();
            StringBuilder serialNumberSet = new StringBuilder();
            StringBuilder numberSet = new StringBuilder();
            StringBuilder descriptionSet = new StringBuilder();
            StringBuilder areaSet = new StringBuilder();
            StringBuilder bgSet = new StringBuilder();
            StringBuilder surfaceHostSet = new StringBuilder();
            for (int i = 0; i < items.Count; i++)
            {
                SurfaceInputModel model = items[i];
                Signal sensorA = null;
                // The direct Signal takes precedence over SensorASignal. Likewise
                // BackgroundNoiseSignal takes precedence over SensorBSignal.
                if (model.Signal != null)
                {
                    sensorA = model.Signal.GetSignal();
                }
                else if (model.SensorASignal != null)
                {
                    sensorA = model.SensorASignal.GetSignal();
                }
                Signal bgSignal = null;
                if (model.BackgroundNoiseSignal != null)
                {
                    bgSignal = model.BackgroundNoiseSignal.GetSignal();
                }
                else if (model.SensorBSignal != null)
                {
                    bgSignal = model.SensorBSignal.GetSignal();
                }
                // Signals are appended as an A/background pair per item, but a missing one is
                // simply omitted. Positions in source therefore line up with item indices only
                // when every item supplies both signals.
                if (sensorA != null)
                {
                    source.Add(sensorA);
                }
                if (bgSignal != null)
                {
                    source.Add(bgSignal);
                }
                // The separator is left off after the last item, so three items with faces 1, 2, 3
                // give NumberSet "1;2;3". A missing signal still contributes an empty slot, which
                // keeps every string aligned per item.
                string split = i < items.Count - 1 ? ';'.ToString() : string.Empty;
                serialNumberSet.AppendFormat("{0}{1}", sensorA == null ? string.Empty : sensorA.GetSerialNumber(), split);
                numberSet.AppendFormat("{0}{1}", model.Face, split);
                descriptionSet.AppendFormat("{0}{1}", model.TestInfo, split);
                areaSet.AppendFormat("{0}{1}", model.TestArea, split);
                bgSet.AppendFormat("{0}{1}", bgSignal == null ? string.Empty : bgSignal.GetSerialNumber(), split);
                surfaceHostSet.AppendFormat("{0}{1}", model.Surface, split);
            }
            // All six strings are stored before the algorithms are relinked, so they describe the
            // same item list as the new source.
            parameters.SerialNumberSet = serialNumberSet.ToString();
            parameters.NumberSet = numberSet.ToString();
            parameters.DescriptionSet = descriptionSet.ToString();
            parameters.AreaSet = areaSet.ToString();
            parameters.BackgroudNoiseSet = bgSet.ToString();
            parameters.SurfaceHostSet = surfaceHostSet.ToString();
            // 更新算法输入
            for (int i = 0; i < Algorithms.Count; i++)
            {
                // Same fan-out as UpdateSourceSignals: each SPWAlgorithm is linked to the freshly
                // built source list.
                SPWAlgorithm algo = Algorithms[i] as SPWAlgorithm;
                if (algo != null)
                {
                    algo.LinkSignal(source);
                }
            }
        }
        public void ClearInputItems()
        {
            // The counts are reset through their properties, which write only when the value
            // differs from zero.
            InputItemCount = 0;
            Count1Of5 = 0;
            Count2Of5 = 0;
            Count3Of5 = 0;
            Count4Of5 = 0;
            Count5Of5 = 0;
            parameters.SerialNumberSet = string.Empty;
            parameters.NumberSet = string.Empty;
            parameters.DescriptionSet = string.Empty;
            parameters.AreaSet = string.Empty;
            parameters.BackgroudNoiseSet = string.Empty;
            // Also clears the custom-surface table data, so a later LoadSurfaceTable builds a
            // table for zero surfaces.
            parameters.SurfaceHostCount = 0;
            parameters.SurfaceHostAreaSet = string.Empty;
            parameters.SurfaceHostPahtCountSet = string.Empty;
        }
        // 是否使用背景噪声
        public bool ApplyBackgroundNoise
        {
            get
            {
                return parameters.ApplyBackgroundNoise;
            }
            set
            {
                // The background-noise and environment-sound settings below are plain change-only
                // pass-throughs into the parameters, with no recalculation or regeneration.
                if (value != parameters.ApplyBackgroundNoise)
                {
                    parameters.ApplyBackgroundNoise = value;
                }
            }
        }
        // 背景噪声模式
        public int BackgroundNoiseMode
        {
            get
            {
                return parameters.BackgroundNoiseMode;
            }
            set
            {
                if (value != parameters.BackgroundNoiseMode)
                {
                    parameters.BackgroundNoiseMode = value;
                }
            }
        }
        // 环境噪声和噪声值之差
        public double BgNosieOffsetValue
        {
            get
            {
                return parameters.BgNosieOffsetValue;
            }
            set
            {
                if (value != parameters.BgNosieOffsetValue)
                {
                    parameters.BgNosieOffsetValue = value;
                }
            }
        }
        // 背景噪声值
        public double BgNosieValue
        {
            get
            {
                return parameters.BgNosieValue;
            }
            set
            {
                if (value != parameters.BgNosieValue)
                {
                    parameters.BgNosieValue = value;
                }
            }
        }

        // 是否使用环境声
        public bool ApplyEnvironmentSound
        {
            get
            {
                return parameters.ApplyEnvironmentSound;
            }
            set
            {
                if (value != parameters.ApplyEnvironmentSound)
                {
                    parameters.ApplyEnvironmentSound = value;
                }
            }
        }
        // 环境声模式
        public int EnvironmentSoundMode
        {
            get
            {
                return parameters.EnvironmentSoundMode;
            }
            set
            {
                if (value != parameters.EnvironmentSoundMode)
                {
                    parameters.EnvironmentSoundMode = value;
                }
            }
        }
        // 环境噪声和噪声值之差
        public double EnvSoundOffsetValue
        {
            get
            {
                return parameters.EnvSoundOffsetValue;
            }
            set
            {
                if (value != parameters.EnvSoundOffsetValue)
                {
                    parameters.EnvSoundOffsetValue = value;
                }
            }
        }
        // Muffler
        public double Muffler
        {
            get
            {
                return parameters.Muffler;
            }
            set
            {
                if (value != parameters.Muffler)
                {
                    parameters.Muffler = value;
                }
            }
        }

        public double RoomW
        {
            get
            {
                return this.parameters.RoomW;
            }
            set
            {
                // The room dimensions, Modulus and MixTime follow the same change-only pattern,
                // storing straight into the parameters.
                if (value != this.parameters.RoomW)
                {
                    this.parameters.RoomW = value;
                }
            }
        }

        public double RoomD
        {
            get
            {
                return this.parameters.RoomD;
            }
            set
            {
                if (value != this.parameters.RoomD)
                {
                    this.parameters.RoomD = value;
                }
            }
        }

        public double RoomH
        {
            get
            {
                return this.parameters.RoomH;
            }
            set
            {
                if (value != this.parameters.RoomH)
                {
                    this.parameters.RoomH = value;
                }
            }
        }

        public double Modulus
        {
            get
            {
                return this.parameters.Modulus;
            }
            set
            {
                if (value != this.parameters.Modulus)
                {
                    this.parameters.Modulus = value;
                }
            }
        }

        public double MixTime
        {
            get
            {
                return this.parameters.MixTime;
            }
            set
            {
                if (value != this.parameters.MixTime)
                {
                    this.parameters.MixTime = value;
                }
            }
        }
    }
}
