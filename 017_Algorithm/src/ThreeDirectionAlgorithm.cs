/*
 * Computes block statistics for three linked source signals, one per direction, and combines the
 * three results into one root-sum-square value per statistic. LinkSourceSignal pairs each source
 * with a SignalDeal, then creates one stat output per source and one composition output for each
 * selected statistic; SetCalPsp and its siblings add or remove those outputs later.
 * UpdateDataSource feeds synchronized samples into each deal's overlap block buffer, lets each
 * deal compute its statistics per full block, fills m_CompositionValues from the three deals, and
 * writes values to output buffers and, when storage is on, to files. Stat outputs write through
 * their deal's data operator, composition outputs through m_DataOperator, and CreateOrOpenFile
 * sets up that wiring and the file headers once outputs exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using System.Windows;
using TalveDor;
//三方向分析算法
namespace Algorithm
{
    /// <summary>
    /// Holds exactly three SignalDeal slots, one per input, and treats its outputs in two kinds:
    /// per-direction stat signals kept both in m_DesSignals and in the owning deal's
    /// m_lstDesSignal, and composition signals kept only in m_DesSignals. Most work, including file
    /// handling and data updates, returns early unless m_SourceSignals holds exactly
    /// InputSignalCount entries.
    /// </summary>
    class ThreeDirectionAlgorithm : DHAlgorithm
    {
        //输入信号数目
        public const int InputSignalCount = 3;
        //最大统计数目
        public const int MaxStatCount = 5;
        #region 字符串定义
        /// <summary>
        /// XML element name under which SaveAlgorithm writes m_StatFileSuffix and LoadDHAlgorithm
        /// reads it back.
        /// </summary>
        private const string XML_STATFILESUFFIX = "StatFileSuffix";
        /// <summary>
        /// XML element name for the static group counter, so loading can raise the counter to at
        /// least the saved value.
        /// </summary>
        private const string XML_GROUPCOUNT = "GroupCount";
        #endregion
        //组计数
        private static int m_GroupCount = 0;
        //统计分析对象
        public ThreeDirectionParam m_Param;
        //计算选项
        public ThreeDirectionOption m_Option;
        /// <summary>
        /// One SignalDeal per input, allocated in the constructor and never replaced except by
        /// Clone; each holds a source signal, its direction, its stat outputs, its block buffer,
        /// its data operator and its latest statistics.
        /// </summary>
        private SignalDeal[] m_lstSourceSignalDeal;
        /// <summary>
        /// Latest composed value for each of the five statistics, indexed 0 to 4 as in
        /// GetCompositionValues; composition signals read it by their stat type.
        /// </summary>
        private float[] m_CompositionValues;
        /// <summary>
        /// Runs once for the type, so SupportSignalType is filled before any instance constructor
        /// copies it into m_ExistSignalTypes.
        /// </summary>
        static ThreeDirectionAlgorithm()
        {
            SupportSignalType = new int[2];
            SupportSignalType[0] = SignalType.THREEDIRECTIONSTAT;
            SupportSignalType[1] = SignalType.THREEDIRECTIONCOMPOSITION;
        }
        #region 成员变量
        /// <summary>
        /// Both output signal types this algorithm produces; CreateSignal recognizes only these
        /// two.
        /// </summary>
        public static int[] SupportSignalType;
        //保存统计数据的文件名后缀
        private string m_StatFileSuffix = "";
        /// <summary>
        /// Each instance gets a fresh GUID file name for its composition file, three empty deals
        /// and the five-slot composition buffer, and bumps the shared group counter that later
        /// appears in output names.
        /// </summary>
        public ThreeDirectionAlgorithm()
        {
            m_AlgorithmType = ALGORITHM_TYPE.THREEDIRECTION_ALGORITHM;
            m_ExistSignalTypes.AddRange(SupportSignalType);
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".threedir";
            m_lstSourceSignalDeal = new SignalDeal[InputSignalCount];
            for (int i = 0; i < InputSignalCount; i++)
            {
                m_lstSourceSignalDeal[i] = new SignalDeal();
            }
            m_CompositionValues = new float[5];
            // The counter is static, so two algorithms built in a row get names with consecutive
            // numbers, for example 1 then 2.
            m_GroupCount++;
        }
        #endregion
        /// <summary>
        /// Builds an unlinked output of the given type with data type 0; passing null as input
        /// skips naming and InitSignal on the source, but the signal is still initialized and added
        /// to m_DesSignals. Any other type returns null.
        /// </summary>
        public override Signal CreateSignal(int _type)
        {
            Signal signal = null;
            if (_type == SignalType.THREEDIRECTIONSTAT)
            {
                signal = CreateThreeDirectionStatSignal(null, 0);
            }
            else if (_type == SignalType.THREEDIRECTIONCOMPOSITION)
            {
                signal = CreateThreeDirectionCompositionSignal(null, 0);
            }
            return signal;
        }
        /// <summary>
        /// Stamps every output with one validity code: 2 when fewer than three sources are linked,
        /// 3 when any linked source reports invalid, otherwise 0.
        /// </summary>
        private void SetSignalValid()
        {
            int nValid = 0;
            if (m_SourceSignals.Count < InputSignalCount)
            {
                nValid = 2;
            }
            else
            {
                // No early exit: the whole list is scanned, but any single invalid source leaves
                // the code at 3.
                for(int i = 0; i < m_SourceSignals.Count; i++)
                {
                    if (!m_SourceSignals[i].IsSignalValid())
                    {
                        nValid = 3;
                    }
                }
            }
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                m_DesSignals[i].SetValid(nValid);
            }
        }
        #region 生成信号名字
        /// <summary>
        /// Maps a data type 0 to 4 to the suffix used in output names; any other value yields an
        /// empty suffix, so the name ends with the separator.
        /// </summary>
        private string GetSignalName(int dataType)
        {
            string name = "";
            switch (dataType)
            {
                case 0:
                    name = "Psp";
                    break;
                case 1:
                    name = "Vir";
                    break;
                case 2:
                    name = "Max";
                    break;
                case 3:
                    name = "Min";
                    break;
                case 4:
                    name = "Effec";
                    break;
                default:
                    name = "";
                    break;
            }
            return name;
        }
        #endregion
        /// <summary>
        /// Collects all stat outputs of one data type across the three directions, normally three
        /// signals or none.
        /// </summary>
        private List<ThreeDirectionStatSignal> GetStatSignalsByDataType(int dataType)
        {
            List<ThreeDirectionStatSignal> lstSignal = new List<ThreeDirectionStatSignal>();
            // Scans m_DesSignals rather than the deals, so the result follows the algorithm's
            // output list order.
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                Signal signal = m_DesSignals[i];
                if (signal.GetSignalType() == SignalType.THREEDIRECTIONSTAT)
                {
                    ThreeDirectionStatSignal statSignal = signal as ThreeDirectionStatSignal;
                    if (statSignal.GetStatType() == dataType)
                    {
                        lstSignal.Add(statSignal);
                    }
                }
            }
            return lstSignal;
        }
        /// <summary>
        /// Returns the first composition output whose stat type matches, or null;
        /// ChangeDesSignalbyType uses the null to decide whether one must be created.
        /// </summary>
        private ThreeDirectionCompositionSignal GetThreeDirectionCompositionSignal(int dataType)
        {
            ThreeDirectionCompositionSignal compositionSignal = null;
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                Signal signal = m_DesSignals[i];
                if (signal.GetSignalType() != SignalType.THREEDIRECTIONCOMPOSITION)
                {
                    continue;
                }
                ThreeDirectionCompositionSignal tempComSignal = signal as ThreeDirectionCompositionSignal;
                if(tempComSignal.GetStatType() != dataType)
                {
                    continue;
                }
                compositionSignal = tempComSignal;
                break;
            }
            return compositionSignal;
        }
        /// <summary>
        /// Returns the first composition output of any stat type, or null; the header code uses it
        /// because all composition outputs share one file and one header.
        /// </summary>
        private ThreeDirectionCompositionSignal GetCompositionSignal()
        {
            ThreeDirectionCompositionSignal compositionSignal = null;
            foreach (Signal signal in m_DesSignals)
            {
                if (signal.GetSignalType() != SignalType.THREEDIRECTIONCOMPOSITION)
                {
                    continue;
                }
                compositionSignal = signal as ThreeDirectionCompositionSignal;
                break;
            }
            return compositionSignal;
        }
        /// <summary>
        /// All composition outputs in m_DesSignals order; UpdateDataSource fetches this once per
        /// update, before its block loop.
        /// </summary>
        private List<ThreeDirectionCompositionSignal> GetCompositionSignals()
        {
            List<ThreeDirectionCompositionSignal> lstResult = new List<ThreeDirectionCompositionSignal>();
            foreach (Signal signal in m_DesSignals)
            {
                if (signal.GetSignalType() != SignalType.THREEDIRECTIONCOMPOSITION)
                {
                    continue;
                }
                lstResult.Add(signal as ThreeDirectionCompositionSignal);
            }
            return lstResult;
        }
        /// <summary>
        /// Returns sources ordered X, Y, Z whatever order they were linked in; a direction with no
        /// matching deal contributes null, so the list always has three entries.
        /// </summary>
        public List<Signal> GetSourceSignals()
        {
            List<Signal> lstSignal = new List<Signal>();
            List<DirectionEnum> lstDirections = new List<DirectionEnum>();
            lstDirections.Add(DirectionEnum.X);
            lstDirections.Add(DirectionEnum.Y);
            lstDirections.Add(DirectionEnum.Z);
            foreach (DirectionEnum direction in lstDirections)
            {
                Signal signal = null;
                foreach (SignalDeal signalDeal in m_lstSourceSignalDeal)
                {
                    if (signalDeal.m_Direction == direction)
                    {
                        signal = signalDeal.m_SourceSignal;
                        break;
                    }
                }
                lstSignal.Add(signal);
            }
            return lstSignal;
        }
        #region 信号关联的虚函数实现
        /// <summary>
        /// Clears every deal before relinking or reloading, so no stale source or output from a
        /// previous link remains.
        /// </summary>
        private void ResetSignalDeal()
        {
            foreach (SignalDeal deal in m_lstSourceSignalDeal)
            {
                deal.Reset();
            }
        }
        /// <summary>
        /// Rebuilds all links from scratch: clears deals, calls DelAlgorithm, then records each
        /// source with its direction in deal i. lstDirection needs at least as many entries as
        /// lstSourcesignal, and deal i exists only for i below three.
        /// </summary>
        public List<Signal> LinkSourceSignal(List<Signal> lstSourcesignal, List<DirectionEnum> lstDirection)
        {
            ResetSignalDeal();
            DelAlgorithm();
            // An empty or null list leaves the algorithm with no links and returns the current
            // outputs.
            if ((lstSourcesignal == null) || (lstSourcesignal.Count == 0))
            {
                //清空当前的信号链接关系
                return DesSignals;
            }
            for (int i = 0; i < lstSourcesignal.Count; i++)
            {
                Signal signal = lstSourcesignal[i];
                AddSourceSignal(signal);
                //建立相关的链接关系
                m_lstSourceSignalDeal[i].m_SourceSignal = signal;
                m_lstSourceSignalDeal[i].m_Direction = lstDirection[i];
            }
            // With one or two sources the links are recorded but no outputs are made, so nothing
            // is computed until exactly three are given.
            if (lstSourcesignal.Count != InputSignalCount)
            {
                return DesSignals;
            }
            //步骤3:源信号对应的输出信号
            for (int i = 0; i < lstSourcesignal.Count; i++)
            {
                SignalDeal curDeal = m_lstSourceSignalDeal[i];
                Signal tempSignal = lstSourcesignal[i];
                ThreeDirectionStatSignal statSignal = null;
                if (m_Option.m_bCalPsp)
                {
                    statSignal = CreateThreeDirectionStatSignal(tempSignal, StatType.PspStat);
                    curDeal.m_lstDesSignal.Add(statSignal);
                }
                if (m_Option.m_bCalVir)
                {
                    statSignal = CreateThreeDirectionStatSignal(tempSignal, StatType.VirStat);
                    curDeal.m_lstDesSignal.Add(statSignal);
                }
                if (m_Option.m_bCalMax)
                {
                    statSignal = CreateThreeDirectionStatSignal(tempSignal, StatType.MaxStat);
                    curDeal.m_lstDesSignal.Add(statSignal);
                }
                if (m_Option.m_bCalMin)
                {
                    statSignal = CreateThreeDirectionStatSignal(tempSignal, StatType.MinStat);
                    curDeal.m_lstDesSignal.Add(statSignal);
                }
                if (m_Option.m_bCalEffect)
                {
                    statSignal = CreateThreeDirectionStatSignal(tempSignal, StatType.EffStat);
                    curDeal.m_lstDesSignal.Add(statSignal);
                }
            }
            // Composition outputs are initialized from the first source only, one per selected
            // statistic, so they take their base settings from that source.
            Signal sourceSignal = lstSourcesignal[0];
            if (m_Option.m_bCalPsp)
            {
                CreateThreeDirectionCompositionSignal(sourceSignal, StatType.PspStat);
            }
            if (m_Option.m_bCalVir)
            {
                CreateThreeDirectionCompositionSignal(sourceSignal, StatType.VirStat);
            }
            if (m_Option.m_bCalMax)
            {
                CreateThreeDirectionCompositionSignal(sourceSignal, StatType.MaxStat);
            }
            if (m_Option.m_bCalMin)
            {
                CreateThreeDirectionCompositionSignal(sourceSignal, StatType.MinStat);
            }
            if (m_Option.m_bCalEffect)
            {
                CreateThreeDirectionCompositionSignal(sourceSignal, StatType.EffStat);
            }
            // Resets block buffers and clears stored data now that the output set changed.
            PrepareAlgModule(true, true);
            // Only offline use creates the files here and marks the signal status complete; online
            // use skips both.
            if (m_IsOnLineStatus == false)
            {
                CreateOrOpenFile(m_AlgDir, true);
                SetAlgSignalStatus(ALGSIGNALSTATUS.COMPELETE);
            }
            return m_DesSignals;
        }
        /// <summary>
        /// Makes one stat output. With an input, the name is a translated prefix, the group number,
        /// the source name and the statistic suffix, for example prefix plus "3_AccX_Max" for group
        /// 3 and a source named AccX. The order matters: the stat type is set before
        /// InitAttriAndHeader, and the signal joins m_DesSignals last.
        /// </summary>
        private ThreeDirectionStatSignal CreateThreeDirectionStatSignal(Signal inputSignal,int dataType)
        {
            ThreeDirectionStatSignal statSignal = new ThreeDirectionStatSignal();
            if (inputSignal != null)
            {
                string sourceSignalName = inputSignal.GetName();
                string[] strSignalName = new string[6];
                strSignalName[0] = ObdeVio.MultiLanguage.GetText(30115);
                strSignalName[1] = m_GroupCount.ToString();
                strSignalName[2] = "_";
                strSignalName[3] = sourceSignalName;
                strSignalName[4] = "_";
                strSignalName[5] = GetSignalName(dataType);
                string signalName = string.Concat(strSignalName);
                statSignal.ChangeSignalName(signalName);
                // Copies settings from the source only when there is one; CreateSignal passes null
                // and gets an unnamed output.
                statSignal.InitSignal(inputSignal);
            }
            statSignal.SetStatType(dataType);
            //初始化统计数据信号
            this.InitAttriAndHeader(statSignal);
            InitSignal(statSignal);
            this.AddDesSignal(statSignal);
            return statSignal;
        }
        /// <summary>
        /// Makes one composition output named from the prefix, group number and statistic suffix
        /// only, since it stands for all three directions; it is named even without an input.
        /// </summary>
        private ThreeDirectionCompositionSignal CreateThreeDirectionCompositionSignal(Signal inputSignal, int dataType)
        {
            ThreeDirectionCompositionSignal compositionSignal = new ThreeDirectionCompositionSignal();
            string signalName = ObdeVio.MultiLanguage.GetText(30115) + m_GroupCount.ToString() + "_" + GetSignalName(dataType);
            compositionSignal.ChangeSignalName(signalName);
            if (inputSignal != null)
            {
                compositionSignal.InitSignal(inputSignal);
            }
            compositionSignal.SetStatType(dataType);
            this.InitAttriAndHeader(compositionSignal);
            InitSignal(compositionSignal);
            this.AddDesSignal(compositionSignal);
            return compositionSignal;
        }
        /// <summary>
        /// Finds the deal whose source is the same object as sourceSignal, comparing references;
        /// null input or no match returns null.
        /// </summary>
        private SignalDeal GetSiganlDeal(Signal sourceSignal)
        {
            SignalDeal curDeal = null;
            if (sourceSignal == null)
            {
                return curDeal;
            }
            SignalDeal[] temp = m_lstSourceSignalDeal;
            for (int i = 0; i < temp.Length; i++)
            {
                SignalDeal deal = temp[i];
                if (deal.m_SourceSignal == sourceSignal)
                {
                    curDeal = deal;
                    break;
                }
            }
            return curDeal;
        }
        #endregion
        #region 统计选项操作
        /// <summary>
        /// Adds or removes every output for one statistic. Selecting creates three stat outputs and
        /// one composition output only when none exist yet and three sources are linked, so a
        /// repeated select adds no duplicates. Deselecting deletes them and removes files that no
        /// longer hold any stored output. Both paths end by resetting the module with data cleared.
        /// </summary>
        private void ChangeDesSignalbyType(int nDataType, bool bSelect)
        {
            List<ThreeDirectionStatSignal> lstSignals = GetStatSignalsByDataType(nDataType);
            ThreeDirectionCompositionSignal compositionSignal = GetThreeDirectionCompositionSignal(nDataType);
            if (bSelect == true)
            {
                if ((lstSignals.Count == 0) && (m_SourceSignals.Count == InputSignalCount))
                {
                    foreach (Signal signal in m_SourceSignals)
                    {
                        ThreeDirectionStatSignal statSignal = CreateThreeDirectionStatSignal(signal, nDataType);
                        // The new stat output must also join its deal's list, since that list
                        // drives per-direction storage and header writing.
                        SignalDeal curDeal = GetSiganlDeal(signal);
                        if (curDeal != null)
                        {
                            curDeal.m_lstDesSignal.Add(statSignal);
                        }
                    }
                }
                if ((compositionSignal == null) && (m_SourceSignals.Count == InputSignalCount))
                {
                    CreateThreeDirectionCompositionSignal(m_SourceSignals[0], nDataType);
                }
                // Files are opened or created only if some output stores data; otherwise storage
                // stays untouched.
                if (IsStoreData() == true)
                {
                    CreateOrOpenFile(m_AlgDir, true);
                }
            }
            else
            {
                // Each removed stat output is taken out of the one deal list that holds it; the
                // break stops after the first match since a signal belongs to one deal.
                foreach(ThreeDirectionStatSignal signal in lstSignals)
                {
                    DelDesSignal(signal);
                    for (int i = 0; i < m_lstSourceSignalDeal.Length;i++ )
                    {
                        SignalDeal deal = m_lstSourceSignalDeal[i];
                        List<ThreeDirectionStatSignal> lstDesSignal = deal.m_lstDesSignal;
                        if (lstDesSignal.Contains(signal))
                        {
                            lstDesSignal.Remove(signal);
                            break;
                        }
                    }
                }
                if (compositionSignal != null)
                {
                    DelDesSignal(compositionSignal);
                }
                // Decided after the composition output is removed, so deleting the last stored
                // composition output also deletes the composition file.
                if (IsCompositionSignalStoreData() == false)
                {
                    m_DataOperator.DelFile();
                }
                foreach (SignalDeal deal in m_lstSourceSignalDeal)
                {
                    if (deal.IsStoreData() == false)
                    {
                        deal.m_DataOperator.DelFile();
                    }
                }
            }
            PrepareAlgModule(true, true);
        }
        /// <summary>
        /// Records the option first so LinkSourceSignal and later relinks see it, then updates the
        /// outputs for Psp.
        /// </summary>
        public void SetCalPsp(bool bSelect)
        {
            m_Option.m_bCalPsp = bSelect;
            ChangeDesSignalbyType(StatType.PspStat, bSelect);
        }
        /// <summary>
        /// Same pattern as SetCalPsp for the Vir statistic.
        /// </summary>
        public void SetCalVir(bool bSelect)
        {
            m_Option.m_bCalVir = bSelect;
            ChangeDesSignalbyType(StatType.VirStat, bSelect);
        }
        /// <summary>
        /// Same pattern as SetCalPsp for the Max statistic.
        /// </summary>
        public void SetCalMax(bool bSelect)
        {
            m_Option.m_bCalMax = bSelect;
            ChangeDesSignalbyType(StatType.MaxStat, bSelect);
        }
        /// <summary>
        /// Same pattern as SetCalPsp for the Min statistic.
        /// </summary>
        public void SetCalMin(bool bSelect)
        {
            m_Option.m_bCalMin = bSelect;
            ChangeDesSignalbyType(StatType.MinStat, bSelect);
        }
        /// <summary>
        /// Same pattern as SetCalPsp for the effect statistic, with the StatType.EffectStat
        /// constant.
        /// </summary>
        public void SetCalEffect(bool bSelect)
        {
            m_Option.m_bCalEffect = bSelect;
            ChangeDesSignalbyType(StatType.EffectStat, bSelect);
        }
        #endregion
        #region 统计参数操作
        /// <summary>
        /// Number of samples per analysis block; it sets the block buffer wrap size and the range
        /// handed to each deal's CalStat.
        /// </summary>
        private int GetAnalysisBlockSize()
        {
            return m_Param.m_AnalysisBlockSize;
        }
        /// <summary>
        /// Changing the block size changes block boundaries, so AllParamSignalFileReset is called
        /// right after the value is stored.
        /// </summary>
        public void SetAnalysisBlockSize(int blockSize)
        {
            m_Param.m_AnalysisBlockSize = blockSize;
            AllParamSignalFileReset();
        }
        #endregion
        #region 信号变量初始化
        /// <summary>
        /// After base initialization, gives each stat or composition output m_Param.Clone() and the
        /// current analysis block size. If the signal's attribute object is null, neither is set.
        /// </summary>
        protected override void InitAttriAndHeader(Signal signal)
        {
            base.InitAttriAndHeader(signal);
            if(signal.GetSignalType() == SignalType.THREEDIRECTIONSTAT)
            {
                ThreeDirectionStatSignal statSignal = signal as ThreeDirectionStatSignal;
                //修改信号的属性
                ThreeDirectionAttri statAttri = statSignal.GetThreeDirectionStatAttri();
                if (statAttri == null)
                {
                    return;
                }
                statAttri.m_Param = m_Param.Clone();
                signal.SetAnalysisBlockSize(m_Param.m_AnalysisBlockSize);
            }
            else if (signal.GetSignalType() == SignalType.THREEDIRECTIONCOMPOSITION)
            {
                ThreeDirectionCompositionSignal compositionSignal = signal as ThreeDirectionCompositionSignal;
                ThreeDirectionAttri compisitionAttri = compositionSignal.GetThreeDirectionCompositionAttri();
                if (compisitionAttri == null)
                {
                    return;
                }
                compisitionAttri.m_Param = m_Param.Clone();
                signal.SetAnalysisBlockSize(m_Param.m_AnalysisBlockSize);
            }
        }
        #endregion
        #region 保存报告
        /// <summary>
        /// Writes file names, suffixes, group counter, parameters, options and one SignalDeal
        /// element per deal, then the base data; LoadDHAlgorithm reads the deal elements back by
        /// position, so their order must stay the same.
        /// </summary>
        public override void SaveAlgorithm(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, "FileName", m_FileName);
            ObdeVio.ExtFun.AddChild(node, "FileSuffix", m_FileSuffix);
            ObdeVio.ExtFun.AddChild(node, XML_STATFILESUFFIX,m_StatFileSuffix);
            ObdeVio.ExtFun.AddChild(node, XML_GROUPCOUNT, m_GroupCount);
            XmlElement elem;
            elem = node.OwnerDocument.CreateElement("ThreeDirectionParam");
            m_Param.SaveParam(elem);
            node.AppendChild(elem);
            elem = node.OwnerDocument.CreateElement("ThreeDirectionOption");
            m_Option.SaveParam(elem);
            node.AppendChild(elem);
            foreach (SignalDeal deal in m_lstSourceSignalDeal)
            {
                elem = node.OwnerDocument.CreateElement("SignalDeal");
                deal.SaveParam(elem);
                node.AppendChild(elem);
            }
            base.SaveAlgorithm(node);
        }
        /// <summary>
        /// Restores what SaveAlgorithm wrote and then lets the base load; missing parameter or
        /// option elements leave current values in place.
        /// </summary>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            ObdeVio.ExtFun.GetValue(node, "FileName", ref m_FileName);
            ObdeVio.ExtFun.GetValue(node, "FileSuffix", ref m_FileSuffix);
            ObdeVio.ExtFun.GetValue(node, XML_STATFILESUFFIX, ref m_StatFileSuffix);
            int nTemp = 0;
            ObdeVio.ExtFun.GetValue(node, XML_GROUPCOUNT, ref nTemp);
            // The static counter only ever rises here, so loading an older algorithm never lowers
            // it and later names keep their numbers.
            if(nTemp > m_GroupCount)
            {
                m_GroupCount = nTemp;
            }
            XmlNode childNode;
            childNode = node.SelectSingleNode("ThreeDirectionParam");
            if (childNode != null)
            {
                m_Param.LoadParam(childNode);
            }
            childNode = node.SelectSingleNode("ThreeDirectionOption");
            if (childNode != null)
            {
                m_Option.LoadParam(childNode);
            }
            XmlNodeList sourceSignals = node.SelectNodes("SignalDeal");
            // Deal nodes are applied only when exactly three are present; any other count leaves
            // all three deals unchanged.
            if ((sourceSignals != null) && (sourceSignals.Count == InputSignalCount))
            {
                for(int i = 0; i < InputSignalCount; i++)
                {
                    m_lstSourceSignalDeal[i].SetNode(sourceSignals[i]);
                }
            }
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }
        #endregion
        #region 克隆及相关信息替换
        /// <summary>
        /// After the base swap, each deal's source is replaced by the signal whose serial number
        /// matches in the dictionary; deals without a source or without a match keep their old
        /// reference.
        /// </summary>
        public override void ReplaceSourceSignalAfterClone(Dictionary<string, Signal> dictionary)
        {
            base.ReplaceSourceSignalAfterClone(dictionary);
            foreach (SignalDeal deal in m_lstSourceSignalDeal)
            {
                if (deal.m_SourceSignal == null)
                {
                    continue;
                }
                string serialNumber = deal.m_SourceSignal.GetSerialNumber();
                if (dictionary.ContainsKey(serialNumber))
                {
                    deal.m_SourceSignal = dictionary[serialNumber];
                }
            }
        }
        /// <summary>
        /// Delegates entirely to the base class; the deals are rebuilt in
        /// RepalceSourceSignalAfterCloneOtherRun instead.
        /// </summary>
        public override void ReplaceSourceSignalAfterCloneOtherRun(List<string> sourceserials, List<Signal> signals, ILookupSignal look, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.ReplaceSourceSignalAfterCloneOtherRun(sourceserials, signals, look, sourceTimeAnalysis, desTimeAnalysis);
        }
        /// <summary>
        /// After base resolution, clears the deals and lets each reload its source through ifind,
        /// then reopens the existing files, which reads their headers back; the base result is
        /// returned.
        /// </summary>
        public override bool RepalceSourceSignalAfterOpenRun(ILookupSignal ifind)
        {
            bool bResult = base.RepalceSourceSignalAfterOpenRun(ifind);
            ResetSignalDeal();
            for (int i = 0; i < m_lstSourceSignalDeal.Length;i++ )
            {
                m_lstSourceSignalDeal[i].LoadSignal(ifind);
            }
            CreateOrOpenFile(m_AlgDir, false);
            return bResult;
        }
        /// <summary>
        /// Same flow as RepalceSourceSignalAfterOpenRun but passes the two time analysis queries to
        /// each deal and always returns true, whatever the base call returned.
        /// </summary>
        public override bool RepalceSourceSignalAfterCloneOtherRun(ILookupSignal iFind, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.RepalceSourceSignalAfterCloneOtherRun(iFind, sourceTimeAnalysis, desTimeAnalysis);
            ResetSignalDeal();
            for (int i = 0; i < m_lstSourceSignalDeal.Length; i++)
            {
                m_lstSourceSignalDeal[i].LoadSignal(iFind, sourceTimeAnalysis, desTimeAnalysis);
            }
            CreateOrOpenFile(m_AlgDir, false);
            return true;
        }
        #endregion
        #region 克隆接口
        /// <summary>
        /// Clones through the base, then gives the copy its own cloned deals whose output lists
        /// point at the cloned stat signals, copies parameters, options and file names, resets its
        /// module without clearing data and opens its files in strDirectory.
        /// </summary>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            ThreeDirectionAlgorithm newAlg = base.Clone(cloneParentGroup, passparam, strDirectory, bNew) as ThreeDirectionAlgorithm;
            // The constructor run for the copy raised the shared counter; this lowers it again by
            // one.
            m_GroupCount--;
            for (int i = 0; i < m_lstSourceSignalDeal.Length; i++)
            {
                // The original deal's output list is read before the deal is cloned, and each
                // original output is mapped to its clone through AssicateSignal.
                List<ThreeDirectionStatSignal> lstSignal = (m_lstSourceSignalDeal[i].m_lstDesSignal);
                newAlg.m_lstSourceSignalDeal[i] = m_lstSourceSignalDeal[i].Clone();
                for (int j = 0; j < lstSignal.Count; j++)
                {
                    ThreeDirectionStatSignal cloneSignal = lstSignal[j];
                    ThreeDirectionStatSignal statSignl = cloneSignal.AssicateSignal as ThreeDirectionStatSignal;
                    // Outputs with no associated stat signal are left out of the new deal list
                    // rather than added as null.
                    if (statSignl == null)
                    {
                        continue;
                    }
                    newAlg.m_lstSourceSignalDeal[i].m_lstDesSignal.Add(statSignl);
                }
            }
            newAlg.m_Param = m_Param.Clone();
            newAlg.m_Option = m_Option.Clone();
            newAlg.m_FileName = m_FileName;
            newAlg.m_FileSuffix = m_FileSuffix;
            newAlg.m_StatFileSuffix = m_StatFileSuffix;
            newAlg.PrepareAlgModule(false, true);
            newAlg.CreateOrOpenFile(strDirectory, bNew);
            return newAlg;
        }
        #endregion
        #region 准备分析
        /// <summary>
        /// Resets every deal's block buffer to the current block size; the third wrap argument is 0
        /// offline and 10 online.
        /// </summary>
        private void ResetOverlapBlockData()
        {
            foreach (SignalDeal signal in m_lstSourceSignalDeal)
            {
                OverlapBlockData blockData = signal.m_BlockData;
                if (m_IsOnLineStatus == false)
                {
                    blockData.SetWrapInfo(GetAnalysisBlockSize(), 0, 0);
                }
                else
                {
                    blockData.SetWrapInfo(GetAnalysisBlockSize(), 0, 10);
                }
                blockData.ReSet();
            }
        }
        /// <summary>
        /// Always resets block buffers; when asked to delete data it clears both the composition
        /// operator and all three per-direction operators before the base step.
        /// </summary>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            ResetOverlapBlockData();
            if (bDelFileData)
            {
                m_DataOperator.ClearData();
                foreach (SignalDeal signal in m_lstSourceSignalDeal)
                {
                    signal.m_DataOperator.ClearData();
                }
            }
            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }
        /// <summary>
        /// Resets block buffers for a fresh run, then opens fast-save mapping on the four data
        /// operators of the algorithm that stores data; if there is none, only the reset happens.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            ResetOverlapBlockData();
            ThreeDirectionAlgorithm offLine = GetSaveDataAlgorithm(false) as ThreeDirectionAlgorithm;
            if (offLine == null)
            {
                return;
            }
            offLine.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            foreach (SignalDeal source in offLine.m_lstSourceSignalDeal)
            {
                source.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
        }
        /// <summary>
        /// Before the base stops, the storing algorithm rewrites its headers with flag 1 and
        /// corrects each file's length, composition file first, then each direction's file.
        /// </summary>
        public override void StopSample()
        {
            ThreeDirectionAlgorithm offLine = GetSaveDataAlgorithm(false) as ThreeDirectionAlgorithm;
            if (offLine != null)
            {
                offLine.SaveFileHeader(1);
                offLine.m_DataOperator.ModifyFileLength();
                SignalDeal[] arrSource = offLine.m_lstSourceSignalDeal;
                foreach (SignalDeal source in arrSource)
                {
                    source.m_DataOperator.ModifyFileLength();
                }
            }
            base.StopSample();
        }
        #endregion
        #region 文件操作
        /// <summary>
        /// True when at least one composition output stores data; this alone decides whether the
        /// composition file is opened, written or kept.
        /// </summary>
        private bool IsCompositionSignalStoreData()
        {
            bool bStore = false;
            foreach (Signal signal in m_DesSignals)
            {
                if (signal.GetSignalType() != SignalType.THREEDIRECTIONCOMPOSITION)
                {
                    continue;
                }
                if (signal.IsStoreData() == true)
                {
                    bStore = true;
                    break;
                }
            }
            return bStore;
        }
        /// <summary>
        /// True when any output, stat or composition, stores data.
        /// </summary>
        private bool IsStoreData()
        {
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                if (m_DesSignals[i].IsStoreData())
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Wires outputs to data operators and then opens files: stat outputs use their deal's
        /// operator and composition outputs use m_DataOperator. Nothing happens online, with no
        /// outputs, or without exactly three sources. When creating, the header is written with
        /// flag 0; when opening, the header is read back into the outputs.
        /// </summary>
        protected override void CreateOrOpenFile(string strDir, bool bCreate)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            if (m_DesSignals == null)
            {
                return;
            }
            if (m_DesSignals.Count == 0)
            {
                return;
            }
            if (m_SourceSignals.Count != InputSignalCount)
            {
                return;
            }
            // Composition and per-direction operators get the same settings, so all four files
            // share sample collection, block size and sample frequency.
            m_DataOperator.SetParam(m_SampleDataCollect, 4, GetInstantBlockSize(), GetSampleFreq(), 5, 0);
            foreach (SignalDeal signal in m_lstSourceSignalDeal)
            {
                SourceDataOperator signalSource = signal.m_DataOperator;
                signalSource.SetParam(m_SampleDataCollect, 4, GetInstantBlockSize(), GetSampleFreq(), 5, 0);
            }
            foreach (SignalDeal deal in m_lstSourceSignalDeal)
            {
                foreach (ThreeDirectionStatSignal statSignal in deal.m_lstDesSignal)
                {
                    statSignal.SetDataOperator(deal.m_DataOperator);
                }
            }
            foreach (Signal signal in m_DesSignals)
            {
                if (signal.GetSignalType() != SignalType.THREEDIRECTIONCOMPOSITION)
                {
                    continue;
                }
                signal.SetDataOperator(m_DataOperator);
            }
            // The wiring above is done even when nothing is stored, so outputs always have an
            // operator; only file opening is skipped.
            if (IsStoreData() == false)
            {
                return;
            }
            if (IsCompositionSignalStoreData())
            {
                m_DataOperator.OpenFile(strDir, m_FileName, m_FileSuffix, bCreate, true, true);
            }
            foreach (SignalDeal deal in m_lstSourceSignalDeal)
            {
                if (deal.IsStoreData() == false)
                {
                    continue;
                }
                // Each direction's file uses the deal's own file name with the shared stat suffix,
                // while the composition file uses m_FileName with m_FileSuffix.
                deal.m_DataOperator.OpenFile(strDir, deal.m_FileName, m_StatFileSuffix, bCreate, true, true);
            }
            if (bCreate == false)
            {
                ReadFileHeader();
                return;
            }
            SaveFileHeader(0);
        }
        /// <summary>
        /// Writes the composition header and then the per-direction headers; skipped online or
        /// without exactly three sources.
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            if (m_SourceSignals.Count != InputSignalCount)
            {
                return;
            }
            SaveCompositionHeader(bCorectSaveFlag);
            SaveStatHeader(bCorectSaveFlag);
        }
        /// <summary>
        /// Writes a FileHeadInfo at offset 0 followed right after it by the first composition
        /// output's header, sized by Marshal.SizeOf of its header type; nothing is written when no
        /// composition output stores data.
        /// </summary>
        private void SaveCompositionHeader(int bCorectSaveFlag)
        {
            if (m_DataOperator == null)
            {
                return;
            }
            if (IsCompositionSignalStoreData() == false)
            {
                return;
            }
            ThreeDirectionCompositionSignal compistionSignal = GetCompositionSignal();
            if (compistionSignal == null)
            {
                return;
            }
            //保存统计通用头信息
            FileHeadInfo head = new FileHeadInfo();
            head.SetSignalHeaderSize(1, Marshal.SizeOf(compistionSignal.GetHeaderType()), bCorectSaveFlag);
            byte[] bytHead = ObjectBytesMutualConvert.ObjectToBytes(head);
            m_DataOperator.WriteHeadData(0, bytHead, 0, bytHead.Length);

            //保存具体信号的描述信息头
            byte[] hdr = ObjectBytesMutualConvert.ObjectToBytes(compistionSignal.GetHeader());
            m_DataOperator.WriteHeadData(bytHead.Length, hdr, 0, hdr.Length);
        }
        /// <summary>
        /// For each storing deal with outputs, writes the same layout into its own file, using only
        /// the first stat output's header for the whole deal.
        /// </summary>
        private void SaveStatHeader(int bCorectSaveFlag)
        {
            foreach (SignalDeal deal in m_lstSourceSignalDeal)
            {
                if (deal.m_lstDesSignal.Count == 0)
                {
                    continue;
                }
                if (deal.IsStoreData() == false)
                {
                    continue;
                }
                SourceDataOperator dataOperator = deal.m_DataOperator;
                Signal tempSignal = deal.m_lstDesSignal[0];
                //保存统计通用头信息
                FileHeadInfo save = new FileHeadInfo();
                save.SetSignalHeaderSize(1, Marshal.SizeOf(tempSignal.GetHeaderType()), bCorectSaveFlag);
                byte[] head = ObjectBytesMutualConvert.ObjectToBytes(save);
                dataOperator.WriteHeadData(0, head, 0, head.Length);
                //保存具体信号的描述信息头
                byte[] hdr = ObjectBytesMutualConvert.ObjectToBytes(tempSignal.GetHeader());
                dataOperator.WriteHeadData(head.Length, hdr, 0, hdr.Length);
            }
        }
        /// <summary>
        /// Mirrors SaveFileHeader when opening existing files: composition header first, then each
        /// direction's.
        /// </summary>
        private void ReadFileHeader()
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            if (m_SourceSignals.Count != InputSignalCount)
            {
                return;
            }
            ReadCompositionHeader();
            ReadStatHeader();
        }
        /// <summary>
        /// Reads and checks the FileHeadInfo, then reads the signal header at the offset it reports
        /// and gives each composition output its own clone. A short read, failed conversion or
        /// wrong flag returns and leaves the current headers.
        /// </summary>
        private void ReadCompositionHeader()
        {
            if (IsCompositionSignalStoreData() == false)
            {
                return;
            }
            ThreeDirectionCompositionSignal compositionSignal = GetCompositionSignal();
            if (compositionSignal == null)
            {
                return;
            }
            FileHeadInfo headInfo = new FileHeadInfo();
            int nHeaderSize = Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] bytes = new byte[nHeaderSize];
            int nRealCount = m_DataOperator.ReadHeadData(bytes, 0, bytes.Length);
            // A file shorter than the fixed FileHeadInfo size is treated as having no usable
            // header.
            if (nRealCount != nHeaderSize)
            {
                return;
            }
            headInfo = ObjectBytesMutualConvert.BytesToObject(bytes, 0, bytes.Length, headInfo.GetType()) as FileHeadInfo;
            if (headInfo == null)
            {
                return;
            }
            if (headInfo.IsFlagCorrect() == false)
            {
                return;
            }
            bytes = new byte[headInfo.GetSignalHeaderSize()];
            nRealCount = m_DataOperator.ReadHeadData(bytes, headInfo.GetHeadInfoSize(), bytes.Length);
            if (nRealCount != bytes.Length)
            {
                return;
            }
            // The header type comes from the first composition output, which assumes all
            // composition outputs share one header layout.
            SignalHeader compositionHeader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(bytes, 0, bytes.Length, compositionSignal.GetHeaderType());
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                if (m_DesSignals[i].GetSignalType() == SignalType.THREEDIRECTIONCOMPOSITION)
                {
                    m_DesSignals[i].SetHeader(compositionHeader.Clone());
                }
            }
        }
        /// <summary>
        /// Per storing deal, reads the same two-part header from its file and hands a clone to
        /// every stat output in that deal; a bad header skips only that deal and the loop goes on.
        /// </summary>
        private void ReadStatHeader()
        {
            foreach (SignalDeal deal in m_lstSourceSignalDeal)
            {
                if (deal.m_lstDesSignal.Count == 0)
                {
                    continue;
                }
                if (deal.IsStoreData() == false)
                {
                    continue;
                }
                Signal signal = deal.m_lstDesSignal[0];
                SourceDataOperator dataOperator = deal.m_DataOperator;
                
                //读取通用信息头
                FileHeadInfo headInfo = new FileHeadInfo();
                int nHeaderSize = Marshal.SizeOf(typeof(FileHeadInfo));
                byte[] bytes = new byte[nHeaderSize];
                int nRealCount = dataOperator.ReadHeadData(bytes, 0, bytes.Length);
                if (nRealCount != nHeaderSize)
                {
                    continue;
                }
                headInfo = ObjectBytesMutualConvert.BytesToObject(bytes, 0, bytes.Length, headInfo.GetType()) as FileHeadInfo;
                if (headInfo == null)
                {
                    continue;
                }
                if (headInfo.IsFlagCorrect() == false)
                {
                    continue;
                }
                bytes = new byte[headInfo.GetSignalHeaderSize()];
                nRealCount = dataOperator.ReadHeadData(bytes, headInfo.GetHeadInfoSize(), bytes.Length);
                if (nRealCount != bytes.Length)
                {
                    continue;
                }
                SignalHeader statHeader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(bytes, 0, bytes.Length, signal.GetHeaderType());
                foreach (Signal innerSignal in deal.m_lstDesSignal)
                {
                    innerSignal.SetHeader(statHeader.Clone());//拷贝一份头文件
                }
            }
        }
        /// <summary>
        /// Closes the base files, then the composition file if its operator exists, then all three
        /// direction files.
        /// </summary>
        public override void CloseFile()
        {
            base.CloseFile();
            if (m_DataOperator != null)
            {
                m_DataOperator.CloseFile();
            }
            foreach (SignalDeal deal in m_lstSourceSignalDeal)
            {
                deal.m_DataOperator.CloseFile();
            }
        }
        /// <summary>
        /// Deletes the composition file and every direction file before the base deletes its own.
        /// </summary>
        public override void DelAllFile()
        {
            if (m_DataOperator != null)
            {
                m_DataOperator.DelFile();
            }
            foreach (SignalDeal deal in m_lstSourceSignalDeal)
            {
                deal.m_DataOperator.DelFile();
            }
            base.DelAllFile();
        }
        /// <summary>
        /// Ignores its arguments and decides from the current outputs: if any stores data the files
        /// are created, otherwise all four files are deleted.
        /// </summary>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            if (IsStoreData())
            {
                CreateOrOpenFile(m_AlgDir, true);
            }
            else
            {
                m_DataOperator.DelFile();
                foreach (SignalDeal deal in m_lstSourceSignalDeal)
                {
                    deal.m_DataOperator.DelFile();
                }
            }
        }
        /// <summary>
        /// One composition operator plus one operator for each of the three deals.
        /// </summary>
        public override int GetFileOperatorCount()
        {
            return 4;
        }
        #endregion
        #region 数据更新
        /// <summary>
        /// Recomputes all five composed values from the deals' latest statistics; call it only
        /// after every deal has run CalStat for the current block.
        /// </summary>
        private void FillCompositionValues()
        {
            for (int i = 0; i < 5; i++)
            {
                m_CompositionValues[i] = GetCompositionValues(i);
            }
        }
        /// <summary>
        /// Root-sum-square of one statistic over the three directions, for example direction values
        /// 3, 4 and 0 give sqrt(9 + 16 + 0) = 5. Data type 4 reads each deal's m_Vir1; an
        /// out-of-range type adds zeros and yields 0.
        /// </summary>
        private float GetCompositionValues(int dataType)
        {
            double dblResult = 0;
            double nSum = 0;
            for (int i = 0; i < 3; i++)
            {
                SignalDeal deal = m_lstSourceSignalDeal[i];
                float nTemp = 0;
                switch (dataType)
                {
                    case 0:
                        nTemp = deal.m_Psp;
                        break;
                    case 1:
                        nTemp = deal.m_Vir;
                        break;
                    case 2:
                        nTemp = deal.m_Max;
                        break;
                    case 3:
                        nTemp = deal.m_Min;
                        break;
                    case 4:
                        nTemp = deal.m_Vir1;
                        break;
                }
                nSum += Math.Pow(nTemp, 2);
            }
            dblResult = Math.Sqrt(nSum);
            return (float)dblResult;
        }
        /// <summary>
        /// Runs on each source data change. It reads the synchronized new samples of all three
        /// sources into their block buffers, then for every block now full computes per-direction
        /// statistics and composed values, writes them to output buffers and, when stored, to
        /// files, and finally notifies all outputs. Any exception ends the update without notice.
        /// </summary>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            if (!IsExistSourceSignal())
            {
                return;
            }
            // Skipped unless some required status is on and all sources share one sample
            // frequency, since blocks are cut by sample count across all three.
            if ((IsExistStatusOn() == false) || (IsAllSourceSignalFreqSame() == false))
            {
                return;
            }
            if (m_SourceSignals.Count != InputSignalCount)
            {
                return;
            }
            try
            {
                int dataPosType;
                bool bSynchronized;
                List<DATAPOS> lstDataPos = m_ProcessData.GetSyncPos(base.SourceSignals, out dataPosType, out bSynchronized);
                if (lstDataPos.Count == 0)
                {
                    return;
                }
                // The end position is the last chunk's start plus its length, for example start
                // 4096 with 1024 samples gives 5120, recorded so the next sync continues from
                // there.
                long nEnd = lstDataPos[lstDataPos.Count - 1].nTotalDataPos + lstDataPos[lstDataPos.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(dataPosType, nEnd);
                int writecount = 0;
                for (int j = 0; j < lstDataPos.Count; j++)
                {
                    DATAPOS data = lstDataPos[j];
                    for (int i = 0; i < m_lstSourceSignalDeal.Length; i++)
                    {
                        Signal signalme = m_lstSourceSignalDeal[i].m_SourceSignal;
                        OverlapBlockData blockData = m_lstSourceSignalDeal[i].m_BlockData;
                        float[] xData = null;
                        float[] yData = null;
                        // Reads each chunk per direction and appends it to that direction's block
                        // buffer at its absolute position; FillData returns how many blocks can
                        // now be processed.
                        signalme.ReadSerialDataFromBuffer(dataPosType, data.nTotalDataPos, data.nPerDataCount, ref xData, ref yData, false);
                        writecount = blockData.FillData(data.nTotalDataPos, xData, data.nPerDataCount, 0);
                    }
                }
                // writecount is the value from the last deal filled, so blocks are processed in
                // step for all three directions.
                if (writecount < 1)
                {
                    return;
                }
                int blockSize = GetAnalysisBlockSize();
                float sampleFreq = GetSampleFreq();
                // The block index is taken from the first deal's buffer and used for all three, so
                // times and positions match across directions.
                int blockIndex = m_lstSourceSignalDeal[0].m_BlockData.GetStartBlockIndex();
                List<ThreeDirectionCompositionSignal> lstCompositionSignal = GetCompositionSignals();
                for (int i = 0; i < writecount; i++)
                {
                    for (int j = 0; j < m_lstSourceSignalDeal.Length; j++)
                    {
                        SignalDeal deal = m_lstSourceSignalDeal[j];
                        OverlapBlockData blockData = deal.m_BlockData;
                        List<float[]> processdatas = blockData.GetProcessBlockData();
                        // Block i from each direction's buffer is processed together, so the
                        // composition for that block mixes statistics of the same time span.
                        float[] process = processdatas[i];
                        deal.CalStat(0, blockSize - 1, process);
                    }
                    FillCompositionValues();
                    // Time stamps the end of the block, for example block index 0 with 1024-sample
                    // blocks at 1024 Hz gives (0 + 1) * 1024 / 1024 = 1.0 seconds.
                    float curTime = (blockIndex + 1) * blockSize / (float)sampleFreq;
                    // Buffer writes below go to this instance's outputs, while file writes go to
                    // the operators of the algorithm returned here.
                    ThreeDirectionAlgorithm saveStatDataAlgorithm = GetSaveDataAlgorithm(false) as ThreeDirectionAlgorithm;
                    #region 保存统计数据
                    for (int j = 0; j < m_lstSourceSignalDeal.Length; j++)
                    {
                        SignalDeal curDeal = m_lstSourceSignalDeal[j];
                        List<ThreeDirectionStatSignal> lstSignal = curDeal.m_lstDesSignal;
                        // All of the deal's statistics are packed once per block, and that one
                        // record goes to the deal's file.
                        byte[] bytStat = curDeal.GetStatBytes();
                        int ntotalpos = 0;
                        foreach (ThreeDirectionStatSignal signal in lstSignal)
                        {
                            ntotalpos = signal.GetCurrentIndexBaseBlockIndex(dataPosType, blockIndex);
                            float fValue = 0;
                            int nType = signal.GetStatType();
                            switch (nType)
                            {
                                case StatType.PspStat:
                                    fValue = curDeal.m_Psp;
                                    break;
                                case StatType.VirStat:
                                    fValue = curDeal.m_Vir;
                                    break;
                                case StatType.MaxStat:
                                    fValue = curDeal.m_Max;
                                    break;
                                case StatType.MinStat:
                                    fValue = curDeal.m_Min;
                                    break;
                                case StatType.EffectStat:
                                    fValue = curDeal.m_Vir1;
                                    break;
                                default:
                                    break;
                            }
                            // Each stat output stores only the statistic matching its own type at
                            // the position derived from the block index.
                            signal.SaveStatDataToBuffer(dataPosType, ntotalpos, fValue, curTime, null, false);
                        }
                        // The file record is written at the position of the deal's last stat
                        // output, and only when the matching deal of the storing algorithm stores
                        // data.
                        if (saveStatDataAlgorithm != null)
                        {
                            SignalDeal storeDeal = saveStatDataAlgorithm.m_lstSourceSignalDeal[j];
                            if (storeDeal.IsStoreData())
                            {
                                storeDeal.m_DataOperator.SaveStatData(ntotalpos, 1, bytStat);
                            }
                        }
                    }//j
                    #endregion
                    #region 保存组合信号
                    if (lstCompositionSignal.Count > 0)
                    {
                        int nPos = 0;
                        foreach (ThreeDirectionCompositionSignal signal in lstCompositionSignal)
                        {
                            int nType = signal.GetStatType();
                            nPos = signal.GetCurrentIndexBaseBlockIndex(dataPosType, blockIndex);
                            // The output's stat type picks its entry in m_CompositionValues, so
                            // the type must lie in 0 to 4.
                            signal.SaveStatDataToBuffer(dataPosType, nPos, m_CompositionValues[nType], curTime, null, false);
                        }
                        if (saveStatDataAlgorithm != null)
                        {
                            if(IsCompositionSignalStoreData())
                            {
                                // All five composed values go to the composition file as one
                                // record at the position of the last composition output handled.
                                byte[] bytes = ConvertfloatTobyte(m_CompositionValues, 5, 0);
                                saveStatDataAlgorithm.m_DataOperator.SaveStatData(nPos, 1, bytes);
                            }
                        }
                    }
                    #endregion
                    // Advanced once per processed block so the next block gets the following index
                    // and a time one block later.
                    blockIndex++;
                }
                // Outputs are notified once after all blocks of this update are written, not after
                // each block.
                for (int i = 0; i < m_DesSignals.Count; i++)
                {
                    m_DesSignals[i].FireDataChangedEvent(false);
                }
            }
            catch
            {
            }
        }
        #endregion
    }
}
