/*
 * Turns up to four synchronized source signals into a set of derived result signals by running
 * StrainFlower.CalacStrainFlower with the configured type, U and E values. Sources sit in
 * m_dictSignalIndex keyed by slot index, GetItemIndex fixes which slots a type uses, and sorting
 * by key decides which source feeds which input array. The flags in m_YBHSel decide which
 * YBHSignal destinations exist, and each destination takes one field of every result struct
 * through GetYBHData. During sampling UpdateDataSource reads each synchronized block, computes it,
 * can pack the results into one file and fills the destination buffers; CalResult recomputes the
 * same values from stored or supplied source data. Loading parks saved source serials in three
 * parallel lists that a later RepalceSourceSignalAfter... call must resolve into the slot map, and
 * SetValidValue re-marks every destination after source or type changes.
 */
using System;
using System.Collections.Generic;
using TalveDor;
using System.Xml;
using System.Windows;
using System.Runtime.InteropServices;
using DHCompute;
using System.Linq;
using AnalysisInterface;
using PhrasesAnalysis;
namespace Algorithm
{
    /// <summary>
    /// Derived algorithm whose destinations are YBHSignal instances, one per selected result type,
    /// all fed from the same computation over the slotted source signals.
    /// </summary>
    public class YBHAlgorithm:DHAlgorithm
    {
        /// <summary>
        /// Element names for the saved algorithm node; XML_PARAM carries the m_YBHSel flags packed
        /// into one integer, and the three XML_DICT_* names tag the children of each XML_DICTSIGNAL
        /// entry that records one source slot.
        /// </summary>
        public const string XML_YBHTYPE = "YbhType";
        public const string XML_FLTU = "fltU";
        public const string XML_FLTE = "fltE";
        public const string XML_DICTSIGNAL = "DictSignal";
        public const string XML_PARAM = "Param";
        public const string XML_DICT_SERIALNUM = "DictSerialNumber";
        public const string XML_DICT_INDEXKEY = "IndexKey";
        public const string XML_DICT_SITYPE = "DictSignalType";
        public const string XML_NAME_INDEX = "NameIndex";

        /// <summary>
        /// Element that stores m_YBHName, written by SaveAlgorithm and read back by
        /// LoadDHAlgorithm.
        /// </summary>
        private const string Xml_YBName = "YBHName";

        /// <summary>
        /// The single signal type this algorithm produces; the constructor registers it in
        /// m_ExistSignalTypes and its display name is the prefix of the default algorithm name.
        /// </summary>
        public static int[] SupportSignalType = new int[] { SignalTypeEnum.SIG_TYPE_YBH };


        /// <summary>
        /// The initializer value is overwritten in the constructor by
        /// YBHFileHelper.m_YBHGroupCount. The count configures the data operator and also sets the
        /// bytes packed per sample (count times 4) when results are stored.
        /// </summary>
        private readonly int m_nChannelsCount = 6;

        /// <summary>
        /// 用来装载历史序列号的临时变量
        /// </summary>
        private List<string> temser = new List<string>();
        /// <summary>
        /// 用来装载历史序列索引的临时变量
        /// </summary>
        private List<int> temindex = new List<int>();
        /// <summary>
        /// Third list parallel to temser and temindex: entry i of all three lists describes one
        /// saved source slot until it is resolved and the lists are cleared.
        /// </summary>
        private List<int> temsignaltype;

        /// <summary>
        /// Static, so shared by every instance: each constructor call increments it and the default
        /// name appends its current value; only ResetVirCount sets it back to zero.
        /// </summary>
        static int m_nVirCount = 0;

        /// <summary>
        /// Number of source slots the current type needs, recomputed only in PrepareAlgModule;
        /// UpdateDataSource computes nothing until the slot map holds exactly this many entries.
        /// </summary>
        int m_Sourcecount;
        /// <summary>
        /// Which result types the user selected; each flag matches one destination signal and the
        /// whole set is saved as one integer.
        /// </summary>
        public YBH_SEL m_YBHSel;

        /// <summary>
        /// Holds the type, E and U values passed to every computation and copied into new
        /// destination headers.
        /// </summary>
        public YBHAlgParam m_YBHAlgParam;

        /// <summary>
        /// Result buffer passed by ref to CalacStrainFlower and reused across blocks; StopSample
        /// resets it to an empty array.
        /// </summary>
        STRAIN_FLOWER_RESULT[] m_Outdata;

        /// <summary>
        /// Keys are slot indexes as listed by GetItemIndex and values the source occupying that
        /// slot; key order, not insertion order, decides which input array a source fills.
        /// </summary>
        Dictionary<int, Signal> m_dictSignalIndex;                  //用来存储源信号的

        /// <summary>
        /// Per-destination scratch buffer reused by CalYBH; it only grows, so after a large block
        /// it stays large until StopSample resets it.
        /// </summary>
        float[] m_lstTmpBuffer = new float[0];

        /// <summary>
        /// Prefix for destination signal names; empty means the names carry only the result type.
        /// </summary>
        string m_YBHName;

        /// <summary>
        /// The name is not set here; InitAlgorithm sets the default. A fresh file name is generated
        /// per instance so each one writes its own result file.
        /// </summary>
        public YBHAlgorithm()
        {
            m_Outdata = new STRAIN_FLOWER_RESULT[0];
            m_dictSignalIndex = new Dictionary<int, Signal>();
            m_AlgorithmType = AnalysisChannelType.AnalysisYBH;

            m_ExistSignalTypes.AddRange(SupportSignalType);
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".sfd";
            temsignaltype = new List<int>();
            m_nChannelsCount = YBHFileHelper.m_YBHGroupCount;
            m_YBHAlgParam = new YBHAlgParam();
            m_YBHSel = new YBH_SEL();

            m_nVirCount++;
        }
        #region static method
        /// <summary>
        /// 重置方法
        /// </summary>
        public static void ResetVirCount(Analysis mathAnalysis)
        {
            int nCount = 0;
            if (mathAnalysis != null)
            {
                foreach (Group group in mathAnalysis.Groups)
                {
                    if (group.GroupType != 3)
                        continue;
                    nCount += group.Algorithms.Count;
                }

                if (nCount == 0)
                    m_nVirCount = 0;
            }
        }

        #endregion

        /// <summary>
        /// Type name plus the shared counter. Since the constructor increments the counter before
        /// InitAlgorithm calls this, the first instance after a reset gets suffix 1, the next 2.
        /// </summary>
        private string GetDefaultYBHName()
        {
            return m_AlgorithmQuery.GetSignalTypeName(SupportSignalType[0]) + m_nVirCount;
        }
        
        #region public method

        /// <summary>
        /// The name must be in place before base initialization, which may create or name signals
        /// from it.
        /// </summary>
        public override bool InitAlgorithm()
        {
            m_YBHName = GetDefaultYBHName();
            return base.InitAlgorithm();
        }

        /// <summary>
        /// Null is stored as empty, which drops the prefix. Every existing destination is renamed
        /// at once so names stay in step with the new prefix.
        /// </summary>
        public void SetYBHName(string name)
        {
            if (string.IsNullOrEmpty(name))
                name = "";
            m_YBHName = name;

            foreach (YBHSignal des in DesSignals)
            {
                string signalname = GetYBHSignalName(des.GetYBHAttri().m_nDataType);
                des.ChangeSignalName(signalname);
            }

        }


        /// <summary>
        /// Builds "&lt;name&gt;_&lt;type name&gt;", or just the type name when the algorithm name
        /// is empty. Example: name "R1" and data type E1 give "R1_" followed by
        /// YBHSignal.SignalType for E1.
        /// </summary>
        private string GetYBHSignalName(int dataType)
        {
            string chnName = m_YBHName;
            if (string.IsNullOrEmpty(chnName))
            {
                chnName = "";
            }
            else
            {
                chnName += "_";
            }

            chnName += YBHSignal.SignalType(dataType);

            return chnName;
        }

        public string GetYBHName()
        { 
            return m_YBHName;
        }
        public double GetECoief()
        {
            return m_YBHAlgParam.m_fltE;
        }
        public double GetUCoief()
        {
            return m_YBHAlgParam.m_fltU;
        }

        /// <summary>
        /// Returns false and skips the file reset when the value is unchanged; otherwise stores it,
        /// resets all parameter-dependent signal files through the base class and returns true, so
        /// callers can tell whether anything changed.
        /// </summary>
        public bool SetfltECoief(double fltE)
        {
            if (m_YBHAlgParam.m_fltE == fltE) return false;
            m_YBHAlgParam.m_fltE = fltE;
            
            AllParamSignalFileReset();
            return true;
        }
        /// <summary>
        /// Same contract as SetfltECoief, for U.
        /// </summary>
        public bool SetfltUCoief(double fltU)
        {
            if (m_YBHAlgParam.m_fltU == fltU) return false;
            m_YBHAlgParam.m_fltU = fltU;
            AllParamSignalFileReset();
            return true;
        }

        //重设计算参数
        public void SetYBHType(int nType) 
        {
            m_YBHAlgParam.m_nYBHType = nType;

            SetValidValue();
            base.AllParamSignalFileReset();
        }

        public int GetYBHType()
        {
            return m_YBHAlgParam.m_nYBHType;
        }

        /// <summary>
        /// Deletes this algorithm's own data file before the base class cleans up its files.
        /// </summary>
        public override void DelAllFile()
        {
            if (m_DataOperator != null)
                m_DataOperator.DelFile();
            base.DelAllFile();
        }

        /// <summary>
        /// Returns the first destination carrying the given data type, skipping destinations that
        /// are not YBHSignal, or null if none; callers use it to avoid creating a second
        /// destination for one type.
        /// </summary>
        private YBHSignal GetSignalByDataType(int nDataType)
        {
            YBHSignal yBHSignal = null;
            for (int i = 0; i < DesSignals.Count; i++)
            {
                yBHSignal = DesSignals[i] as YBHSignal;
                if (yBHSignal == null) continue;
                if (yBHSignal.GetYBHAttri().m_nDataType != nDataType)
                    continue;
                return yBHSignal;
            }

            return null;
        }

        /// <summary>
        /// Collects time-type signals one level deep: a time-type source is taken directly,
        /// otherwise the time-type sources of that source are taken. Two sources sharing one time
        /// signal add it twice.
        /// </summary>
        public List<Signal> GetTimeSignals()
        {
            List<Signal> lstTimeSignals = new List<Signal>();

            for (int i = 0; i < SourceSignals.Count; i++)
            {
                Signal sourceSignal = SourceSignals[i];
                if (sourceSignal.GetSignalType() == SignalTypeEnum.SIG_TYPE_TIME)
                {
                    lstTimeSignals.Add(sourceSignal);
                }
                //获取源信号的源信号中的时间信号
                else
                {
                    List<Signal> lstSourceSignal = sourceSignal.GetSourceSignals();
                    foreach (Signal _sourceSignal in lstSourceSignal)
                    {
                        if (_sourceSignal.GetSignalType() == SignalTypeEnum.SIG_TYPE_TIME)
                        {
                            lstTimeSignals.Add(_sourceSignal);
                        }
                    }
                }
            }

            return lstTimeSignals;
        }
        #endregion //====

        #region 内部函数
        /// <summary>
        /// 对源信号按索引排序
        /// </summary>
        public List<Signal> GetSortedSourceSignals()
        {
            return GetSortedDicSourceSignals().Values.ToList();
        }
        /// <summary>
        /// 对源信号按索引排序
        /// </summary>
        public Dictionary<int, Signal> GetSortedDicSourceSignals()
        {
            List<int> lstKeys = m_dictSignalIndex.Keys.ToList();

            //根据索引进行排序
            lstKeys.Sort();

            Dictionary<int, Signal> dictSortedSignal = new Dictionary<int, Signal>();

            foreach (int nKey in lstKeys)
            {
                dictSortedSignal.Add(nKey, m_dictSignalIndex[nKey]);
            }

            return dictSortedSignal;
        }
        //对目标信号进行排序函数
        private void SortDesSignals()
        {
            DesSignals.Sort(SortYBHSiganl);
        }

        /// <summary>
        ///  按数据类型排序的比较方法
        /// </summary>
        private static int SortYBHSiganl(Signal signal1, Signal signal2)
        {

            YBHSignal source = signal1 as YBHSignal;
            YBHSignal des = signal2 as YBHSignal;

            int sourcetype = (source.GetYBHAttri()).m_nDataType;
            int destype = (des.GetYBHAttri()).m_nDataType;

            int sourceIndex = GetSortIndex(sourcetype);
            int desIndex = GetSortIndex(destype);

            if (sourceIndex > desIndex) return 1;
            if (sourceIndex < desIndex) return -1;
            return 0;
        }

        /// <summary>
        /// 获得排序的顺序
        /// </summary>
        private static int GetSortIndex(int dataType)
        {
            int nIndex = 0;
            switch (dataType)
            {
                case (int)YBHAttri.YBHType.YBH_E1:
                    nIndex = 0;
                    break;
                case (int)YBHAttri.YBHType.YBH_E2:
                    nIndex = 3;
                    break;
                case (int)YBHAttri.YBHType.YBH_Q1:
                    nIndex = 1;
                    break;
                case (int)YBHAttri.YBHType.YBH_Q2:
                    nIndex = 4;
                    break;
                case (int)YBHAttri.YBHType.YBH_TMAX:
                    nIndex = 2;
                    break;
                case (int)YBHAttri.YBHType.YBH_ANGLE:
                    nIndex = 5;
                    break;
                case (int)YBHAttri.YBHType.YBH_DIAGONAL:
                    nIndex = 6;
                    break; ;
                case (int)YBHAttri.YBHType.YBH_S1:
                    nIndex = 7;
                    break;
                case (int)YBHAttri.YBHType.YBH_S2:
                    nIndex = 8;
                    break;
                case (int)YBHAttri.YBHType.YBH_S3:
                    nIndex = 9;
                    break;
                case (int)YBHAttri.YBHType.YBH_S4:
                    nIndex = 10;
                    break;
                case (int)YBHAttri.YBHType.YBH_ESTIMATE:
                    nIndex = 11;
                    break;
                default:
                    nIndex = 0;
                    break;
            }

            return nIndex;
        }

        /// <summary>
        /// 改变目标信号
        /// </summary>
        /// <param name="nDataType">结果数据类型</param>
        /// <param name="bSelect">True添加，False移除</param>
        private void ChangeDesSignalbyType(int nDataType, bool bSelect)
        {
            YBHSignal sourceSignal = GetSignalByDataType(nDataType);
            if (bSelect)
            {
                if (sourceSignal == null)
                {
                    Signal inputSignal = null;
                    if (SourceSignals.Count != 0)
                    {
                        inputSignal = SourceSignals[0];
                    }

                    bool bSaveFile= IsStoreData();
                    CreateYBHChnSignal(inputSignal, nDataType);
                    if (bSaveFile)
                    {
                        CreateOrOpenFile(m_AlgDir, true);
                    }
                }
            }
            else
            {
                if (sourceSignal != null)
                {
                    DelDesSignal(sourceSignal);
                }

                if (!IsStoreData())
                {
                    m_DataOperator.DelFile();
                }
            }

            SortDesSignals();
            PrepareAlgModule(true, true);
        }

        #endregion
       
        #region 源信号枚举

        /// <summary>
        /// Each setter below records one selection flag and then adds or removes that type's
        /// destination; assigning m_YBHSel fields directly elsewhere does not create or remove
        /// signals.
        /// </summary>
        public void SetE1(bool bSelect)
        {
            m_YBHSel.m_bE1 = bSelect;
            ChangeDesSignalbyType((int)YBHAttri.YBHType.YBH_E1, bSelect);
        }

        public void SetE2(bool bSelect)
        {
            m_YBHSel.m_bE2 = bSelect;
            ChangeDesSignalbyType((int)YBHAttri.YBHType.YBH_E2, bSelect);
        }

        public void SetQ1(bool bSelect)
        {
            m_YBHSel.m_bQ1 = bSelect;
            ChangeDesSignalbyType((int)YBHAttri.YBHType.YBH_Q1, bSelect);
        }

        public void SetQ2(bool bSelect)
        {
            m_YBHSel.m_bQ2 = bSelect;
            ChangeDesSignalbyType((int)YBHAttri.YBHType.YBH_Q2, bSelect);
        }

        public void SetTMax(bool bSelect)
        {
            m_YBHSel.m_bTMax = bSelect;
            ChangeDesSignalbyType((int)YBHAttri.YBHType.YBH_TMAX, bSelect);
        }

        public void SetAngle(bool bSelect)
        {
            m_YBHSel.m_bAngle = bSelect;
            ChangeDesSignalbyType((int)YBHAttri.YBHType.YBH_ANGLE, bSelect);
        }

        /// <summary>
        /// Also called by CheckSourceDesSignal to drop Diagonal when the type does not allow it.
        /// </summary>
        public void SetDiagonal(bool bSelect)
        {
            m_YBHSel.m_Diagonal = bSelect;
            ChangeDesSignalbyType((int)YBHAttri.YBHType.YBH_DIAGONAL, bSelect);
        }

        public void SetS1(bool bSelect)
        {
            m_YBHSel.m_S1 = bSelect;
            ChangeDesSignalbyType((int)YBHAttri.YBHType.YBH_S1, bSelect);
        }

        public void SetS2(bool bSelect)
        {
            m_YBHSel.m_S2 = bSelect;
            ChangeDesSignalbyType((int)YBHAttri.YBHType.YBH_S2, bSelect);
        }

        public void SetS3(bool bSelect)
        {
            m_YBHSel.m_S3 = bSelect;
            ChangeDesSignalbyType((int)YBHAttri.YBHType.YBH_S3, bSelect);
        }

        public void SetS4(bool bSelect)
        {
            m_YBHSel.m_S4 = bSelect;
            ChangeDesSignalbyType((int)YBHAttri.YBHType.YBH_S4, bSelect);
        }

        /// <summary>
        /// Also called by CheckSourceDesSignal to drop Estimate when the type does not allow it.
        /// </summary>
        public void SetEstimate(bool bSelect)
        {
            m_YBHSel.m_Estimate = bSelect;
            ChangeDesSignalbyType((int)YBHAttri.YBHType.YBH_ESTIMATE, bSelect);
        }

        /// <summary>
        /// The arguments are ignored: the file is created or opened if any destination stores data
        /// and deleted otherwise.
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
            }
        }

        #endregion

        /// <summary>
        /// Writes parameters, file name and suffix, packed selection flags and name, then one
        /// XML_DICTSIGNAL child per slot with its serial, key and signal type; LoadDHAlgorithm
        /// reads the same element names back.
        /// </summary>
        public override void SaveAlgorithm(XmlElement node)
        {
            XmlElement eleParam = node.OwnerDocument.CreateElement("YBHAlgParam");
            m_YBHAlgParam.SaveAlgParam(eleParam);
            node.AppendChild(eleParam);

            ObdeVio.ExtFun.AddChild(node, "FileName", m_FileName);
            ObdeVio.ExtFun.AddChild(node, "FileSuffix", m_FileSuffix);

            ObdeVio.ExtFun.AddChild(node, XML_PARAM, m_YBHSel.GetIntValue());

            ObdeVio.ExtFun.AddChild(node, Xml_YBName, m_YBHName);

            XmlElement eleDictSignal;
            foreach (KeyValuePair<int, Signal> pair in m_dictSignalIndex)
            {
                eleDictSignal = node.OwnerDocument.CreateElement(XML_DICTSIGNAL);

                ObdeVio.ExtFun.AddChild(eleDictSignal, XML_DICT_SERIALNUM, pair.Value.GetSerialNumber());
                ObdeVio.ExtFun.AddChild(eleDictSignal, XML_DICT_INDEXKEY, pair.Key);
                ObdeVio.ExtFun.AddChild(eleDictSignal, XML_DICT_SITYPE, pair.Value.GetSignalType());

                node.AppendChild(eleDictSignal);
            }
            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="node">XML节点</param>
        /// <param name="strDirectory">XML所在绝对路径</param>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            temser.Clear();
            temindex.Clear();
            temsignaltype.Clear();

            XmlNode algParamNode = node.SelectSingleNode("YBHAlgParam");
            m_YBHAlgParam.LoadAlgParam(algParamNode);

            int nParamYBH = 0;
            ObdeVio.ExtFun.GetValue(node, XML_PARAM, ref nParamYBH);
            m_YBHSel.SetIntValue(nParamYBH);

            ObdeVio.ExtFun.GetValue(node, "FileName", ref m_FileName);
            ObdeVio.ExtFun.GetValue(node, "FileSuffix", ref m_FileSuffix);

            ObdeVio.ExtFun.GetValue(node, Xml_YBName, ref m_YBHName);   
            XmlNodeList nodes = node.SelectNodes(XML_DICTSIGNAL);
            if (nodes != null)
            {
                int nLength = nodes.Count;
                for (int i = 0; i < nLength; i++)
                {
                    string strSerialNumber = "";

                    int ntype = 0;
                    int nIndex = 0;
                    ObdeVio.ExtFun.GetValue(nodes[i], XML_DICT_SITYPE, ref ntype);
                    ObdeVio.ExtFun.GetValue(nodes[i], XML_DICT_INDEXKEY, ref nIndex);
                    ObdeVio.ExtFun.GetValue(nodes[i], XML_DICT_SERIALNUM, ref strSerialNumber);

                    temser.Add(strSerialNumber);
                    temindex.Add(nIndex);
                    temsignaltype.Add(ntype);

                }
            }

            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        /// <summary>
        /// Base clone first, then copies of the selection flags and parameters via their Clone
        /// methods, the same file name and suffix, the name and every slot entry.
        /// PrepareAlgModule(false, true) keeps file data, and the file is then created or opened
        /// under strDirectory.
        /// </summary>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            YBHAlgorithm sampleAlg = (YBHAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            
            sampleAlg.m_YBHSel = m_YBHSel.Clone();

            sampleAlg.m_YBHAlgParam = m_YBHAlgParam.Clone();

            sampleAlg.m_FileName = m_FileName;
            sampleAlg.m_FileSuffix = m_FileSuffix;

            sampleAlg.m_YBHName = m_YBHName;

            foreach (KeyValuePair<int, Signal> pair in m_dictSignalIndex)        //源异变信号
            {         
                sampleAlg.m_dictSignalIndex[pair.Key] = pair.Value;
            }

            sampleAlg.PrepareAlgModule(false, true);
            sampleAlg.CreateOrOpenFile(strDirectory, bNew);

            return sampleAlg;
        }

        /// <summary>
        /// 在本算法所在组中新建一个算法(界面添加一行)：沿用本算法的输出选择与计算参数，不带信号
        /// </summary>
        public YBHAlgorithm Clone()
        {
            YBHAlgorithm alg = ((YBHGroup)m_ParentGroup).CreateYBHAlgorithm();
            alg.m_YBHSel = m_YBHSel.Clone();
            alg.m_YBHAlgParam = m_YBHAlgParam.Clone();
            return alg;
        }

        /// <summary>
        /// The algorithm that owns the saved data rewrites the header with flag 1 and corrects the
        /// file length before the buffers are dropped and the base class stops sampling.
        /// </summary>
        public override void StopSample() 
        {
            YBHAlgorithm saveYbhAlg = GetSaveDataAlgorithm(false) as YBHAlgorithm;
            if (saveYbhAlg != null)
            {
                saveYbhAlg.SaveFileHeader(1);
                saveYbhAlg.m_DataOperator.ModifyFileLength();
            }
            m_Outdata = new STRAIN_FLOWER_RESULT[0];
            m_lstTmpBuffer = new float[0];
            base.StopSample();
        }

        /// <summary>
        /// This algorithm writes through one data operator.
        /// </summary>
        public override int GetFileOperatorCount()
        { 
            return 1;
        }

        /// <summary>
        /// Layout: the FileHeadInfo bytes at offset 0, then the first destination's header right
        /// after them. Only one header is written because ReadFileHeader gives the same header to
        /// every destination. Flag 0 is written on creation and 1 by StopSample; with no
        /// destinations nothing is written.
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            if (m_DataOperator != null)
            {
                if (DesSignals.Count == 0)
                    return;

                YBHSignal ybhSignal = DesSignals[0] as YBHSignal;

                FileHeadInfo fileHeadInfo = new FileHeadInfo();
                fileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(ybhSignal.GetHeaderType()), bCorectSaveFlag);

                byte[] lstFileinfo = ObjectBytesMutualConvert.ObjectToBytes(fileHeadInfo);
                m_DataOperator.WriteHeadData(0, lstFileinfo, 0, lstFileinfo.Length);

                byte[] lstTxdsrInfo = ObjectBytesMutualConvert.ObjectToBytes(ybhSignal.GetHeader());
                m_DataOperator.WriteHeadData(lstFileinfo.Length, lstTxdsrInfo, 0, lstTxdsrInfo.Length);
            }
        }

        /// <summary>
        /// Reads the fixed-size FileHeadInfo, then the signal header at GetHeadInfoSize with the
        /// size stored in the file. A short read or a failed flag check returns early and leaves
        /// existing headers as they are. Each destination gets its own clone so they do not share
        /// one header object.
        /// </summary>
        private void ReadFileHeader()
        {
            Signal signal;
            byte[] ldata;
            byte[] lstSignalInfo;
            FileHeadInfo fileHeadInfo;
            int nFilCnt = 0;
            int nLength = 0;
            SignalHeader signalHeader;

            if (DesSignals == null)
                return;
            if (DesSignals.Count == 0)
                return;
            signal = DesSignals[0];

            //获取文件信息头
            fileHeadInfo = new FileHeadInfo();
            nLength = Marshal.SizeOf(typeof(FileHeadInfo));
            ldata = new byte[nLength];

            nFilCnt = m_DataOperator.ReadHeadData(ldata, 0, ldata.Length);
            if (nFilCnt != nLength)
            {
                return;
            }
            fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(ldata, 0, ldata.Length, fileHeadInfo.GetType()) as FileHeadInfo;

            if (fileHeadInfo != null && fileHeadInfo.IsFlagCorrect())
            {
                lstSignalInfo = new byte[fileHeadInfo.GetSignalHeaderSize()];
                nFilCnt = m_DataOperator.ReadHeadData(lstSignalInfo, fileHeadInfo.GetHeadInfoSize(), lstSignalInfo.Length);

                if (nFilCnt != lstSignalInfo.Length)
                {
                    return;
                }

                signalHeader = ObjectBytesMutualConvert.BytesToObject(lstSignalInfo, 0,lstSignalInfo.Length, signal.GetHeaderType()) as SignalHeader;

                for (int nChn = 0; nChn < DesSignals.Count; nChn++)
                {
                    DesSignals[nChn].SetHeader(signalHeader.Clone());
                }
            }
        }

        #region 获取参数方法
    
        /// <summary>
        /// Base preparation runs first; then the required slot count is taken from GetItemIndex: 2
        /// for ARA, 3 for DRA or TRA, 4 for QRA or PCB, 0 for any other type.
        /// </summary>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            base.PrepareAlgModule(bDelFileData, bResetSignal);

            m_Sourcecount = YBHAlgorithm.GetItemIndex(m_YBHAlgParam.m_nYBHType).Count;

            if (bDelFileData)
            {
                m_DataOperator.ClearData();
            }
        }

        /// <summary>
        /// Only the algorithm that owns the saved data opens its file for fast saving, sized by the
        /// sample info's byte count.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            YBHAlgorithm saveDataA = GetSaveDataAlgorithm(false) as YBHAlgorithm;

            if (saveDataA != null)
            {
                saveDataA.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
        }

        /// <summary>
        /// 根据模式创建或打开文件，参数指权是否可以执行创建该文件，因文件名可能会改
        /// </summary>
        protected override void CreateOrOpenFile(string strDir, bool bCreate)
        {
            if (m_IsOnLineStatus) return;
            if (DesSignals == null) return;
            if (DesSignals.Count == 0) return;
            m_DataOperator.SetParam(m_SampleDataCollect, DHDataMgmt.SourceDataType.ChnFloat, GetInstantBlockSize(),
                                GetSampleFreq(), m_nChannelsCount, 0);

            for (int i = 0; i < DesSignals.Count;i++)
            {
                DesSignals[i].SetDataOperator(m_DataOperator);
            }

            if (!IsStoreData()) return;

            m_DataOperator.OpenFile(strDir,m_FileName,m_FileSuffix,bCreate,true,true);

            if (bCreate)
            {
                SaveFileHeader(0);
            }
            else
            {
                ReadFileHeader();
            }
        }
        /// <summary>
        /// 创建Signal实例对象
        /// </summary>
        /// <param name="_type">需要创建Signal的类型</param>
        public override Signal CreateSignal(int _type)
        {
            Signal signal = null;
            if (_type == 3)
            {
                signal = CreateYBHChnSignal(null, 0);
            }

            return signal;
        }

        /// <summary>
        /// Each YBHSignal gets its own copy of the parameters in its attributes, and the type, E
        /// and U values in its header, taken as they stand at this call.
        /// </summary>
        protected override void InitAttriAndHeader(Signal signal)
        {   
            base.InitAttriAndHeader(signal);

            YBHSignal ybhSignal = signal as YBHSignal;
            if (ybhSignal != null)
            {
                ybhSignal.GetYBHAttri().m_YBHParam = m_YBHAlgParam.Clone();
                ybhSignal.GetYBHHeader().m_nYBHType = m_YBHAlgParam.m_nYBHType;
                ybhSignal.GetYBHHeader().m_fltE = m_YBHAlgParam.m_fltE;
                ybhSignal.GetYBHHeader().m_fltU = m_YBHAlgParam.m_fltU;
            }
        }

        /// <summary>
        /// Order matters: the data type is set before InitAttriAndHeader and the unit, the signal
        /// is added as a destination and validity is recomputed so it starts with the current
        /// source status. The input signal, when given, initializes the new signal after its name
        /// and type are set.
        /// </summary>
        private Signal CreateYBHChnSignal(Signal inputSignal, int nDataType)
        {
            YBHSignal signal = null;
            signal = new YBHSignal();

            signal.ChangeSignalName(GetYBHSignalName(nDataType));

            (signal.GetYBHAttri()).m_nDataType = nDataType;

            if (inputSignal != null)
            {
                signal.InitSignal(inputSignal);
            }

            string unit = GetUnit(nDataType);
            signal.SetUnit(unit);

            InitAttriAndHeader(signal);

            InitSignal(signal);

            AddDesSignal(signal);

            SetValidValue();
            return signal;
        }

        /// <summary>
        /// Strain unit for E1, E2 and Diagonal, MPa for the stress and estimate types, degrees for
        /// Angle, and an empty unit for any other type.
        /// </summary>
        private string GetUnit(int nType)
        {
            string unit = "";
            switch (nType)
            {
                case (int)YBHAttri.YBHType.YBH_E1:
                case (int)YBHAttri.YBHType.YBH_E2:
                case (int)YBHAttri.YBHType.YBH_DIAGONAL:
                    unit = "με";
                    break;
                case (int)YBHAttri.YBHType.YBH_Q1:
                case (int)YBHAttri.YBHType.YBH_Q2:
                case (int)YBHAttri.YBHType.YBH_TMAX:
                case (int)YBHAttri.YBHType.YBH_S1:
                case (int)YBHAttri.YBHType.YBH_S2:
                case (int)YBHAttri.YBHType.YBH_S3:
                case (int)YBHAttri.YBHType.YBH_S4:
                case (int)YBHAttri.YBHType.YBH_ESTIMATE:
                    unit = "MPa";
                    break;
                case (int)YBHAttri.YBHType.YBH_ANGLE:
                    unit = "°";
                    break;
                default:
                    break;
            }
            return unit;
        }
        #endregion

        /// <summary>
        /// Runs only when sources exist, their status is on, their frequencies match and the slot
        /// map holds exactly m_Sourcecount entries. For each synchronized block, every sorted
        /// source must return exactly the block's count, otherwise that block is skipped. Computed
        /// blocks are optionally stored, then split into the destinations; a change event fires
        /// once per destination after all blocks. Any exception is logged and not rethrown.
        /// </summary>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            try
            {
                if (!IsExistSourceSignal()) return;
                if (!IsExistStatusOn()) return;
                if (!IsAllSourceSignalFreqSame()) return;
                if (m_Sourcecount != m_dictSignalIndex.Count) return;

                bool bUpdate = false;

                long pos = 0;
                long firstPos = 0;
                int count = 0;
                bool bSave = false;

                List<DATAPOS> lstPosfortime = m_ProcessData.GetSyncPos(base.SourceSignals, out count, out bSave);
                if (lstPosfortime.Count == 0) return;

                List<Signal> sourceSignals = GetSortedSourceSignals();
                // End of the last block, e.g. last block at position 1000 with 200 values gives
                // 1200.
                long maxPos = lstPosfortime[lstPosfortime.Count - 1].nTotalDataPos + lstPosfortime[lstPosfortime.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(count, maxPos);

                float[] data = null;
                float[] ljdata = null;
                // Reused for every block; slots past m_Sourcecount stay null, e.g. with ARA only
                // srcValues[0] and srcValues[1] are filled.
                float[][] srcValues = new float[4][];

                for (int nindex = 0; nindex < lstPosfortime.Count; nindex++)
                {
                    long nDataPos = lstPosfortime[nindex].nTotalDataPos;
                    int nDataCount = (int)lstPosfortime[nindex].nPerDataCount;
                    bool bCalc = true;
                    pos = 0;
                    firstPos = 0;

                    for (int i = 0; i < m_Sourcecount; i++)
                    {
                        data = null;
                        ljdata = null;
                        pos = sourceSignals[i].ReadSerialDataFromBuffer(count, lstPosfortime[nindex].nTotalDataPos, lstPosfortime[nindex].nPerDataCount, ref data, ref ljdata, false);
                        if (i == 0)
                        {
                            firstPos = pos;
                        }
                        // Every source must return the same count, equal to the block's count;
                        // otherwise inputs would be misaligned, so the whole block is skipped.
                        if (pos != firstPos || pos != lstPosfortime[nindex].nPerDataCount)
                        {
                            bCalc = false;
                            break;
                        }
                        srcValues[i] = SignalHelper.ConvertData(sourceSignals[i], data);
                    }

                    if (!bCalc) continue;

                    StrainFlower.CalacStrainFlower(nDataCount,
                                                            srcValues[0], srcValues[1], srcValues[2], srcValues[3],
                                                            m_YBHAlgParam.m_nYBHType,
                                                            ObdeVio.ExtFun.ToFloat(m_YBHAlgParam.m_fltU.ToString()),
                                                            ObdeVio.ExtFun.ToFloat(m_YBHAlgParam.m_fltE.ToString()),
                                                            ref m_Outdata);

                    if (m_Outdata == null)
                        continue;

                    if (m_Outdata.Length == 0)
                        continue;

                    bUpdate = true;
                    long nEndPos = nDataPos + nDataCount;

                    if (IsStoreData())
                    {
                        // Bytes per sample equal channel count times 4-byte floats to match the
                        // ChnFloat setup: 6 channels give 24 bytes, so 100 samples need 2400.
                        // m_TmpData only grows, and only the leading ybhStructSize bytes of each
                        // result struct are packed.
                        int ybhStructSize = m_nChannelsCount * 4;
                        if (m_TmpData == null || m_TmpData.Length < (ybhStructSize * nDataCount))
                            m_TmpData = new byte[nDataCount * ybhStructSize];
                        // One unmanaged scratch block the size of the result struct is reused for
                        // every sample and freed after the loop.
                        IntPtr intPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(STRAIN_FLOWER_RESULT)));
                        for (int i = 0; i < nDataCount; i++)
                        {
                            Marshal.StructureToPtr(m_Outdata[i], intPtr, false);
                            Marshal.Copy(intPtr, m_TmpData, i * ybhStructSize, ybhStructSize);
                        }

                        Marshal.FreeHGlobal(intPtr);

                        // When stored, the end position comes from the save call instead of start
                        // plus count.
                        nEndPos = SaveData(count, nDataPos, nDataCount, m_TmpData);
                    }

                    if (m_IsOnLineStatus)
                    {
                        SetCount(nEndPos);
                    }

                    // The destination buffers are filled whether or not the block was stored.
                    CalYBH(m_Outdata, count, nDataPos, nDataCount);
                }

                if (bUpdate)
                {
                    for (int i = 0; i < m_DesSignals.Count; i++)
                    {
                        m_DesSignals[i].FireDataChangedEvent(false);
                    }
                }
            }
            catch (Exception ex)
            {
                ObdeVio.Utility.WriteLog(ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// Codes are plain numbers: 0 E1, 1 E2, 2 Q1, 3 Q2, 4 TMax, 5 Angle, 6 Diagonal, 7 to 10 S1
        /// to S4, 11 Estimate; any other code gives 0.
        /// </summary>
        private float GetYBHData(STRAIN_FLOWER_RESULT result, int ybhDataType)
        {
            float _data = 0;
            switch (ybhDataType)
            {
                case 0:
                    _data = result.E1;
                    break;
                case 1:
                    _data = result.E2;
                    break;
                case 2:
                    _data = result.Q1;
                    break;
                case 3:
                    _data = result.Q2;
                    break;
                case 4:
                    _data = result.TMax;
                    break;
                case 5:
                    _data = result.Angle;
                    break;
                case 6:
                    _data = result.Diagonal;
                    break;
                case 7:
                    _data = result.S1;
                    break;
                case 8:
                    _data = result.S2;
                    break;
                case 9:
                    _data = result.S3;
                    break;
                case 10:
                    _data = result.S4;
                    break;
                case 11:
                    _data = result.Estimate;
                    break;
                default:
                    break;
            }

            return _data;
        }

        /// <summary>
        /// For each destination, copies its own field from the first nDataCount results into the
        /// shared scratch buffer, writes that into the signal's buffer and extracts jump data. Jump
        /// data goes to the signal's buffer and, only when some destination stores data, to the
        /// file under the signal's save index. The scratch buffer is overwritten per destination,
        /// so only its first nDataCount entries count.
        /// </summary>
        private void CalYBH(STRAIN_FLOWER_RESULT[] _Outdata, int nInstantIndex, long _pos, int nDataCount)
        {
            if (m_lstTmpBuffer == null || m_lstTmpBuffer.Length < nDataCount)
                m_lstTmpBuffer = new float[nDataCount];

            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                YBHSignal ybhSignal = m_DesSignals[i] as YBHSignal;
                int nDataType = ybhSignal.GetYBHAttri().m_nDataType;

                for (int j = 0; j < nDataCount; j++)
                {
                    m_lstTmpBuffer[j] = GetYBHData(_Outdata[j], nDataType);
                }

                ybhSignal.SaveSerialDataToBuffer(nInstantIndex, _pos, nDataCount, m_lstTmpBuffer, 0, false);

                JUMPDATA[] lstjumpdata = ybhSignal.GetJumpData().PickJumpData(nInstantIndex, _pos, nDataCount, m_lstTmpBuffer, 0, ybhSignal.GetSampleFreq());
                if (lstjumpdata.Length > 0)
                {
                    ybhSignal.SaveJumpDataToBuffer(lstjumpdata);
                    //只有选择存储时才对跳转数据进行保存
                    if (IsStoreData())
                    {
                        SaveJumpData(lstjumpdata, ybhSignal.GetSaveDataIndex());
                    }
                }
            }
        }

        /// <summary>
        /// Writes through the algorithm that owns the saved data; returns 0 when there is none,
        /// otherwise the value from SaveSerialData, which UpdateDataSource uses as the block's end
        /// position.
        /// </summary>
        public long SaveData(int nTrigBlockIndex, long nDataPos, int nPerChnCount, byte[] buffer)
        {
            YBHAlgorithm saveAlg = GetSaveDataAlgorithm(false) as YBHAlgorithm;
            if (saveAlg == null)
                return 0;

            return saveAlg.m_DataOperator.SaveSerialData(nTrigBlockIndex, nDataPos, nPerChnCount, buffer, 0);
        }

        /// <summary>
        /// Same routing as SaveData; without an owning algorithm the jump data is silently skipped.
        /// </summary>
        public void SaveJumpData(JUMPDATA[] lstjumpdata, int nSaveIndex)
        {
            YBHAlgorithm saveAlg = GetSaveDataAlgorithm(false) as YBHAlgorithm;
            if (saveAlg == null)
                return;
            saveAlg.m_DataOperator.SaveJumpData(lstjumpdata, nSaveIndex);
        }

        /// <summary>
        /// 是否进行了存储操作
        /// </summary>
        private bool IsStoreData()
        {
            for (int i = 0; i < base.DesSignals.Count; i++)
            {
                if (base.DesSignals[i].IsStoreData())
                    return true;
            }
            return false;
        }


        #region 工程打开成功后，源信号改变回调
        /// <summary>
        /// Resolves each parked entry by signal type and serial and puts found signals into their
        /// saved slot; unresolved slots stay empty. The lists are cleared afterwards, so a second
        /// call changes nothing. Always returns true.
        /// </summary>
        public override bool RepalceSourceSignalAfterOpenRun(ILookupSignal ifind)
        {
            base.RepalceSourceSignalAfterOpenRun(ifind);

            #region 替换源信号

            for (int i = 0; i < temser.Count; i++)
            {
               
                Signal sg = ifind.FindSignal(temsignaltype[i], temser[i]);
                if (sg != null)
                {                  
                    m_dictSignalIndex[temindex[i]] = sg;
                }
            }

            temsignaltype.Clear();
            temser.Clear();
            temindex.Clear();

            #endregion

            SetValidValue();
            return true;
        }
        #endregion

        #region 克隆分析参数后，源信号改变回调

        /// <summary>
        /// Like RepalceSourceSignalAfterOpenRun, but the lookup also uses the source and
        /// destination time-analysis queries.
        /// </summary>
        public override bool RepalceSourceSignalAfterCloneOtherRun(ILookupSignal iFind, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.RepalceSourceSignalAfterCloneOtherRun(iFind, sourceTimeAnalysis, desTimeAnalysis);

            #region 替换源信号

            for (int i = 0; i < temser.Count; i++)
            {
                Signal sg = Signal.FindSignal(temsignaltype[i], temser[i], iFind, sourceTimeAnalysis, desTimeAnalysis);
                //必须判断不为空否则会状态失效
                if (sg != null)
                {
                   m_dictSignalIndex[temindex[i]] = sg;
                }
            }

            temsignaltype.Clear();
            temser.Clear();
            temindex.Clear();
            #endregion

            SetValidValue();
            return true;
        }
        #endregion

        /// <summary>
        /// Base files close first, then this algorithm's data file.
        /// </summary>
        public override void CloseFile()
        {
            base.CloseFile();
            if (m_DataOperator != null)
                m_DataOperator.CloseFile();

        }
        /// <summary>
        /// 通过克隆进行参数恢复
        /// </summary>
        public override void ReplaceSourceSignalAfterClone(Dictionary<string, Signal> dictionary)
        {
            List<string> lstSourceSerial = new List<string>();
            List<int> nLstIndex = new List<int>();

            foreach (KeyValuePair<int, Signal> pair in m_dictSignalIndex)
            { 
                nLstIndex.Add(pair.Key);
                lstSourceSerial.Add(pair.Value.GetSerialNumber());
            }

            for (int i = 0; i < nLstIndex.Count; i++)
            {
                if (dictionary.ContainsKey(lstSourceSerial[i]))
                {
                    m_dictSignalIndex[nLstIndex[i]] = dictionary[lstSourceSerial[i]];
                }
            }
            base.ReplaceSourceSignalAfterClone(dictionary);
            SetValidValue();
        }

        /// <summary>
        /// Only the base replacement runs; validity is then refreshed for the new sources.
        /// </summary>
        public override void ReplaceSourceSignalAfterCloneOtherRun(List<string> sourceserials, List<Signal> signals, ILookupSignal look, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.ReplaceSourceSignalAfterCloneOtherRun(sourceserials, signals,look,sourceTimeAnalysis,desTimeAnalysis);
            SetValidValue();
        }

        /// <summary>
        /// Empty override, so serial-change events from signals cause no handling in this class,
        /// and the base handler does not run.
        /// </summary>
        protected override void signal_EventSignalSerialChanged(object sender, SignalInfoChangeEventArgs e)
        {
            
        }

        /// <summary>
        /// Drops Diagonal when the isForPCB flag is set and the type is not DRA, and Estimate when
        /// the isForMainPowerEstimate flag is set and the type is not ARA. Then any slot the
        /// current type does not use is emptied, e.g. switching from QRA to ARA clears slots 1 and
        /// 3. The loop walks a sorted copy, so emptying slots does not disturb it.
        /// </summary>
        public void CheckSourceDesSignal()
        {
            int nYBHType = GetYBHType();
            List<int> lstIndex;

            if (YBHFileHelper.isForPCB && nYBHType != (int)EnumCollectType.DRA)
            {
                SetDiagonal(false);
            }

            if (YBHFileHelper.isForMainPowerEstimate && nYBHType != (int)EnumCollectType.ARA)
            {
                SetEstimate(false);
            }

            lstIndex = YBHAlgorithm.GetItemIndex(GetYBHType());

            Dictionary<int, Signal> dictNewSourceIndex = GetSortedDicSourceSignals();
            foreach (int item in dictNewSourceIndex.Keys)
            {
                if (!lstIndex.Contains(item))
                    ChangeSourceSignal(null, item);
            }
        }

        /// <summary>
        /// Removes the current occupant of the slot, if any, from both the map and the source list;
        /// a non-null signal then takes the slot, while null leaves it empty. Validity is
        /// recomputed either way.
        /// </summary>
        public void ChangeSourceSignal(Signal signal, int nIndex)
        {
            Signal ybhSourceSignal;

            if (m_dictSignalIndex.ContainsKey(nIndex))
            {
                ybhSourceSignal = m_dictSignalIndex[nIndex];
                DeleteSourceSignal(ybhSourceSignal);
                m_dictSignalIndex.Remove(nIndex);
            }

            if (signal != null)
            {
                m_dictSignalIndex[nIndex] = signal;
                AddSourceSignal(signal);
            }

            SetValidValue();
        }

        /// <summary>
        /// With null it returns the current destinations unchanged. Otherwise all sources and slots
        /// are cleared so only this signal remains, in slot nIndex. Missing destinations are
        /// created for every selected type, data is cleared, and offline the file is created and
        /// signals opened. The sorted destination list is returned.
        /// </summary>
        public List<Signal> LinkSourceSignal(Signal sourcesignal, int nIndex)
        {
            if (sourcesignal == null)
            {
                return DesSignals;
            }

            DeleteAllSourceSignal();
            m_dictSignalIndex.Clear();

            m_dictSignalIndex[nIndex] = sourcesignal;

            AddSourceSignal(sourcesignal);

            //按选择创建目标信号
            if (m_YBHSel.m_bE1)
            {
                YBHSignal ybhSignal = GetSignalByDataType((int)YBHAttri.YBHType.YBH_E1);
                if (ybhSignal == null)
                {
                    CreateYBHChnSignal(sourcesignal, (int)YBHAttri.YBHType.YBH_E1);
                }
            }

            if (m_YBHSel.m_bE2)
            {
                YBHSignal ybhSignal = GetSignalByDataType((int)YBHAttri.YBHType.YBH_E2);
                if (ybhSignal == null)
                {
                    CreateYBHChnSignal(sourcesignal, (int)YBHAttri.YBHType.YBH_E2);
                }
            }

            if (m_YBHSel.m_bQ1)
            {
                YBHSignal ybhSignal = GetSignalByDataType((int)YBHAttri.YBHType.YBH_Q1);
                if (ybhSignal == null)
                {
                    CreateYBHChnSignal(sourcesignal, (int)YBHAttri.YBHType.YBH_Q1);
                }
            }

            if (m_YBHSel.m_bQ2)
            {
                YBHSignal ybhSignal = GetSignalByDataType((int)YBHAttri.YBHType.YBH_Q2);
                if (ybhSignal == null)
                {
                    CreateYBHChnSignal(sourcesignal, (int)YBHAttri.YBHType.YBH_Q2);
                }
            }

            if (m_YBHSel.m_bTMax)
            {
                YBHSignal ybhSignal = GetSignalByDataType((int)YBHAttri.YBHType.YBH_TMAX);
                if (ybhSignal == null)
                {
                    CreateYBHChnSignal(sourcesignal, (int)YBHAttri.YBHType.YBH_TMAX);
                }
            }

            if (m_YBHSel.m_bAngle)
            {
                YBHSignal ybhSignal = GetSignalByDataType((int)YBHAttri.YBHType.YBH_ANGLE);
                if (ybhSignal == null)
                {
                    CreateYBHChnSignal(sourcesignal, (int)YBHAttri.YBHType.YBH_ANGLE);
                }
            }

            if (m_YBHSel.m_Diagonal)
            {
                YBHSignal ybhSignal = GetSignalByDataType((int)YBHAttri.YBHType.YBH_DIAGONAL);
                if (ybhSignal == null)
                {
                    CreateYBHChnSignal(sourcesignal, (int)YBHAttri.YBHType.YBH_DIAGONAL);
                }
            }

            if (m_YBHSel.m_S1)
            {
                YBHSignal ybhSignal = GetSignalByDataType((int)YBHAttri.YBHType.YBH_S1);
                if (ybhSignal == null)
                {
                    CreateYBHChnSignal(sourcesignal, (int)YBHAttri.YBHType.YBH_S1);
                }
            }

            if (m_YBHSel.m_S2)
            {
                YBHSignal ybhSignal = GetSignalByDataType((int)YBHAttri.YBHType.YBH_S2);
                if (ybhSignal == null)
                {
                    CreateYBHChnSignal(sourcesignal, (int)YBHAttri.YBHType.YBH_S2);
                }
            }

            if (m_YBHSel.m_S3)
            {
                YBHSignal ybhSignal = GetSignalByDataType((int)YBHAttri.YBHType.YBH_S3);
                if (ybhSignal == null)
                {
                    CreateYBHChnSignal(sourcesignal, (int)YBHAttri.YBHType.YBH_S3);
                }
            }

            if (m_YBHSel.m_S4)
            {
                YBHSignal ybhSignal = GetSignalByDataType((int)YBHAttri.YBHType.YBH_S4);
                if (ybhSignal == null)
                {
                    CreateYBHChnSignal(sourcesignal, (int)YBHAttri.YBHType.YBH_S4);
                }
            }

            if (m_YBHSel.m_Estimate)
            {
                YBHSignal ybhSignal = GetSignalByDataType((int)YBHAttri.YBHType.YBH_ESTIMATE);
                if (ybhSignal == null)
                {
                    CreateYBHChnSignal(sourcesignal, (int)YBHAttri.YBHType.YBH_ESTIMATE);
                }
            }

            SetValidValue();

            PrepareAlgModule(true, true);

            if (!m_IsOnLineStatus)
            {
                CreateOrOpenFile(m_AlgDir, true);

                //修改目标信号状态
                SetAlgSignalStatus(ValidEnum.SIG_OPEN);
            }

            SortDesSignals();

            return m_DesSignals;
        }

        /// <summary>
        /// 条件判断，修改正确的目标输入信号
        /// </summary>
        private void SetValidValue()
        {
            int nValidValue = 0;
            int nSourceCount = 0;
            int nYBHType = m_YBHAlgParam.m_nYBHType;

            if (nYBHType == (int)EnumCollectType.ARA)
            {
                nSourceCount = 2;
            }
            else if (nYBHType == (int)EnumCollectType.DRA || nYBHType == (int)EnumCollectType.TRA)
            {
                nSourceCount = 3;
            }
            else if (nYBHType == (int)EnumCollectType.QRA || nYBHType == (int)EnumCollectType.PCB)
            {
                nSourceCount = 4;
            }
            else if (nYBHType == (int)EnumCollectType.EP)
            {
                nValidValue = 3;
            }

            if (nSourceCount > 0)
            {
                if (SourceSignals.Count < nSourceCount)
                {
                    nValidValue = 2;
                }
                else
                {
                    for (int i = 0; i < nSourceCount; i++)
                    {
                        if (SourceSignals[i].IsSignalValid() == false)
                        {
                            nValidValue = 3;
                            break;
                        }
                    }
                }
            }

            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                m_DesSignals[i].SetValid(nValidValue);
            }
        }

        /// <summary>
        /// 给定n个数据源,表示应力花R方向应力Q1，
        /// Rs方向应力Q2,方向应力角Angle，对角线应力Diagonal，
        /// 三级缺陷距离计算值S1到S4，估算值Estimate
        /// </summary>
        private float[] CalResult(int instatntIndex, long startPos, long dataCount, int ybhDataType)
        {
            List<Signal> _signals = GetSortedSourceSignals();

            float[][] srcValues = new float[4][];
            long _lastPos = 0;
            long pos = 0;
            bool bCalc = true;
            for (int i = 0; i < m_Sourcecount; i++)
            {
                float[] lfltale = null, ljdata = null;
                pos = _signals[i].ReadSerialDataFromFile(instatntIndex, startPos, dataCount, ref lfltale, ref ljdata, false);
                if (i == 0)
                {
                    _lastPos = pos;
                }
                if (pos != _lastPos || pos != dataCount)
                {
                    bCalc = false;
                    break;
                }
                srcValues[i] = SignalHelper.ConvertData(_signals[i], lfltale);
            }

            if (!bCalc)
            {
                return new float[0];
            }

            StrainFlower.CalacStrainFlower((int)dataCount, srcValues[0], srcValues[1], srcValues[2], srcValues[3], m_YBHAlgParam.m_nYBHType, ObdeVio.ExtFun.ToFloat(m_YBHAlgParam.m_fltU.ToString()), ObdeVio.ExtFun.ToFloat(m_YBHAlgParam.m_fltE.ToString()), ref m_Outdata);

            if (m_Outdata == null || m_Outdata.Length == 0)
            {
                return new float[0];
            }

            float[] _data = new float[m_Outdata.Length];
            for (int i = 0; i < m_Outdata.Length; i++)
            {
                _data[i] = GetYBHData(m_Outdata[i], ybhDataType);
            }
            return _data;
        }

        /// <summary>
        /// obj must be a boxed int data type code. The target grows only when too small and
        /// elements past the returned count are left untouched; the return value is the number of
        /// values written.
        /// </summary>
        public override long CalResultByReadFileData(int instatntIndex, long startPos, long dataCount, object obj,
            ref float[] data)
        {
            float[] re = CalResult(instatntIndex, startPos, dataCount, (int)obj);
            if (data == null || data.Length < re.Length)
            {
                data = new float[re.Length];
            }
            Array.Copy(re, 0, data, 0, re.Length);
            return re.Length;
        }

        /// <summary>
        /// Same as the float overload; Array.Copy widens each float to double.
        /// </summary>
        public override long CalResultByReadFileData(int instatntIndex, long startPos, long dataCount, object obj, ref double[] data)
        {          
            float[] re = CalResult(instatntIndex, startPos, dataCount, (int)obj);
            if (data == null || data.Length < re.Length)
            {
                data = new double[re.Length];
            }
            Array.Copy(re, 0, data, 0, re.Length);
            return re.Length;
        }

        /// <summary>
        /// 根据给定的源信号数据计算各目标信号的结果
        /// </summary>
        public Dictionary<Signal, float[]> CalResult(Dictionary<Signal, float[]> dicInput)
        {
            List<Signal> lstSourceSignals = GetSortedSourceSignals();
            List<float[]> lstInputData = new List<float[]>();
            foreach (Signal sourceSignal in lstSourceSignals)
            {
                if (dicInput.ContainsKey(sourceSignal))
                {
                    lstInputData.Add(dicInput[sourceSignal]);
                }
            }

            Dictionary<Signal, float[]> dictResult = new Dictionary<Signal, float[]>();
            if (lstInputData.Count == 0 || lstInputData.Count != m_Sourcecount)
            {
                return dictResult;
            }

            float[][] srcValues = new float[4][];
            for (int i = 0; i < lstInputData.Count; i++)
            {
                srcValues[i] = SignalHelper.ConvertData(lstSourceSignals[i], lstInputData[i]);
            }

            int nDataCount = lstInputData[0].Length;
            STRAIN_FLOWER_RESULT[] outData = new STRAIN_FLOWER_RESULT[nDataCount];
            StrainFlower.CalacStrainFlower(nDataCount, srcValues[0], srcValues[1], srcValues[2], srcValues[3], m_YBHAlgParam.m_nYBHType, ObdeVio.ExtFun.ToFloat(m_YBHAlgParam.m_fltU.ToString()), ObdeVio.ExtFun.ToFloat(m_YBHAlgParam.m_fltE.ToString()), ref outData);
            if (outData == null || outData.Length == 0)
            {
                return dictResult;
            }

            for (int i = 0; i < DesSignals.Count; i++)
            {
                int nDataType = (DesSignals[i] as YBHSignal).GetYBHAttri().m_nDataType;
                float[] data = new float[outData.Length];
                for (int j = 0; j < outData.Length; j++)
                {
                    data[j] = GetYBHData(outData[j], nDataType);
                }
                dictResult.Add(DesSignals[i], data);
            }
            return dictResult;
        }

        /// <summary>
        /// 应变花算法，查询属性参数方法
        /// </summary>
        /// <returns>是否查询到参数</returns>
        public override bool GetParamValue(string paramName, object paramObj, out object value)
        {
            bool bExist = false;
            string _value = "";
            value = null;
            switch (paramName)
            {
                case "TreeAlgorithmName":
                    bExist = true;
                    _value = m_YBHName;
                    if (string.IsNullOrEmpty(_value))
                    {
                        _value = YBHSignal.YBHType(m_YBHAlgParam.m_nYBHType);
                    }
                    else
                    {
                        _value = _value + "(" + YBHSignal.YBHType(m_YBHAlgParam.m_nYBHType) + ")";
                    }

                    value = _value;
                    break;
                case "MTSYBHData":
                    Dictionary<Signal, float[]> dicInput = paramObj as Dictionary<Signal, float[]>;
                    if (dicInput == null)
                    {
                        value = null;
                        return false;
                    }
                    value = this.CalResult(dicInput);
                    bExist = true;
                    break;
                default:
                    break;
            }
            return bExist;
        }

        /// <summary>
        /// 计算时将使用到的源信号下标索引,保持统一
        /// </summary>
        public static List<int> GetItemIndex(int ybhType)
        {
            List<int> lstItemIndex = new List<int>();
            if (ybhType == (int)EnumCollectType.ARA)
            {
                lstItemIndex.Add(0);
                lstItemIndex.Add(2);
            }
            else if (ybhType == (int)EnumCollectType.DRA)
            {
                lstItemIndex.Add(0);
                lstItemIndex.Add(1);
                lstItemIndex.Add(2);
            }
            else if (ybhType == (int)EnumCollectType.TRA)
            {
                lstItemIndex.Add(0);
                lstItemIndex.Add(1);
                lstItemIndex.Add(3);
            }
            else if (ybhType == (int)EnumCollectType.QRA)
            {
                lstItemIndex.Add(0);
                lstItemIndex.Add(1);
                lstItemIndex.Add(2);
                lstItemIndex.Add(3);
            }
            else if (ybhType == (int)EnumCollectType.PCB)
            {
                lstItemIndex.Add(0);
                lstItemIndex.Add(1);
                lstItemIndex.Add(2);
                lstItemIndex.Add(3);
            }
            return lstItemIndex;
        }      
    }
}
