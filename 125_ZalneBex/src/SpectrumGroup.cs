/*
 * Runs one trigger time-domain algorithm together with a set of FRF algorithms, one for each
 * reference/response signal pair, inside a group. Parameter setters write the shared m_FRFAlgParam
 * or forward to the trigger algorithm, pass the value on to the FRF algorithms, and mark the group
 * as changed while offline. PrepareSample later reads that mark to decide whether data must be
 * recalculated. Adding or swapping source signals deletes the affected FRF algorithms and builds
 * new ones linked to trigger-time signals, and InitDataIndex then orders them and numbers them.
 * Events raised by the trigger algorithm push multi-input and Hv results into the matching FRF
 * algorithms, and most methods need the trigger algorithm to exist first.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows;
using Algorithm;
namespace ZalneBex
{
    /// <summary>
    /// Group holding one TrigTimeAlgorithm plus FRFAlgorithm instances; most public members below
    /// call GetTrigTimeAlgorithm and use the result without a null check, so CheckNeedAlgorithm or
    /// loading must have created it beforehand.
    /// </summary>
    public class SpectrumGroup : Group
    {
        /// <summary>
        /// Element name used both by SaveGroup and LoadGroup, so the two must stay equal for saved
        /// groups to reload their block size.
        /// </summary>
        public const string XML_ANALYSISBLOCKSIZE = "AnalysisBlocksize";  
        /// <summary>
        /// Starts at 1024 in the constructor; it is handed to the trigger algorithm on creation, to
        /// each FRF algorithm as m_nAnalysisSize, and to the Hv reset calls.
        /// </summary>
        public int m_nAnalysisBlockSize;
        /// <summary>
        /// CreateFRFAlgorithm gives each FRF algorithm its own Clone of this object, so writing a
        /// field here reaches existing algorithms only through the Set* methods that forward the
        /// value.
        /// </summary>
        protected FRFAlgParam m_FRFAlgParam;// 所有解算公用的参数，同时该参数的引用和值可能被传递到二级容器用于绑定

        
        /// <summary>
        /// When true, IsNeedCal requests a recalculation regardless of other state; StopSample
        /// resets it to false when the group is offline.
        /// </summary>
        public bool m_bClearData;
        /// <summary>
        /// Written only through SetChangeParamStatus, so it keeps its value while the group is
        /// online; IsNeedCal treats true as a reason to recalculate.
        /// </summary>
        public bool m_bChangeParam;
        /// <summary>
        /// Creates no algorithms; the trigger and FRF algorithms come later from
        /// CheckNeedAlgorithm, CreateDHAlgorithm or the Add*SourceSignal methods.
        /// </summary>
        public SpectrumGroup()
        {
            m_GroupName = "SpectrumGroup";
            m_GroupType = (int)ENUM_ALG_FLOW_MODE.N_MODEL_SPECTRUM_FLOW;
            m_FRFAlgParam = new FRFAlgParam();
            m_nAnalysisBlockSize = 1024;
        }
        public int GetAnalysisBlockSize()
        {
            return m_nAnalysisBlockSize;
        }
        #region 参数设置
        //设置参数时直接设置m_FRFAlgParam中对应的值，而不是调用set方法
        public void SetStoreType(int nStoreType)
        {
            // Store type goes to the trigger algorithm and to every FRF algorithm before the
            // circular-buffer check, so overlap is zeroed after the new type is in place.
            TrigTimeAlgorithm alg = GetTrigTimeAlgorithm();
            alg.SetStoreType(nStoreType);
            List<FRFAlgorithm> lstAlgorithm = GetAllFRFAlgorithm();
            foreach(FRFAlgorithm a in lstAlgorithm)
            {
                a.SetStoreType(nStoreType);
            }
                       
            if (nStoreType == (int)STORE_TYPE.N_CIRCULAR_BUFFER)//线循缓存，重叠为0
            {
                // The list is fetched again and each entry cast back to FRFAlgorithm; only the FRF
                // algorithms get overlap 0 here, while m_FRFAlgParam keeps its stored overlap.
                lstAlgorithm = GetAllFRFAlgorithm();
                foreach (Algorithm.DHAlgorithm alg1 in lstAlgorithm)
                {
                    FRFAlgorithm frfalg = alg1 as FRFAlgorithm;
                    frfalg.SetOverlap(0);
                }
            }
            SetChangeParamStatus(true);
        }
        public void SetTrigType(int nTrigType)
        {
            // Trigger settings follow one pattern: change the trigger algorithm, then
            // ResetAllFRFAlgorithm so the single-input flag and multi-input/Hv parameters are
            // rebuilt and every FRF algorithm resets, then mark the group changed.
            TrigTimeAlgorithm trigalg = GetTrigTimeAlgorithm();
            trigalg.SetTrigType(nTrigType);
            ResetAllFRFAlgorithm();
            SetChangeParamStatus(true);
        }
        public void SetTrigSignal(Signal signal)//传入的信号应该是源信号
        {
            TrigTimeAlgorithm trigalg = GetTrigTimeAlgorithm();
            trigalg.SetTrigSignal(signal);
            ResetAllFRFAlgorithm();
            SetChangeParamStatus(true);
        }
        public void SetTrigLevel(float fltTrigLevel)
        {
            TrigTimeAlgorithm trigalg = GetTrigTimeAlgorithm();
            trigalg.SetTrigLevel(fltTrigLevel);
            ResetAllFRFAlgorithm();
            SetChangeParamStatus(true);
        }
        public void SetNegativeTrig(bool bNegative)
        {
            TrigTimeAlgorithm trigalg = GetTrigTimeAlgorithm();
            trigalg.SetNegativeTrig(bNegative);
            ResetAllFRFAlgorithm();
            SetChangeParamStatus(true);
        }
        public void SetDelayCount(int nDelayCount)
        {
            TrigTimeAlgorithm trigalg = GetTrigTimeAlgorithm();
            trigalg.SetDelayCount(nDelayCount);
            ResetAllFRFAlgorithm();
            SetChangeParamStatus(true);
        }
        
        /// <summary>
        /// Getters read the shared m_FRFAlgParam directly; setters go through the Set* methods so
        /// the value also reaches the trigger and FRF algorithms and sets m_bChangeParam.
        /// </summary>
        public AVERAGE_TYPE AverageType
        {
            get
            {
                return m_FRFAlgParam.m_FFTAlgParam.m_nAverageType;
            }
            set
            {
                SetAverageType(value);
            }
        }

        public int AverageCount
        {
            get
            {
                return m_FRFAlgParam.m_FFTAlgParam.m_nAverageCount;
            }
            set
            {
                SetAverageCount(value);
            }
        }
        public float ExpValue
        {
            get
            {
                return m_FRFAlgParam.m_FFTAlgParam.m_expValue;
            }
            set
            {
                SetExpValue(value);
            }
        }

        /// <summary>
        /// Overlap read here is the stored group value; SetAverageType may zero the trigger
        /// algorithm's overlap without changing this field.
        /// </summary>
        public int Overlap
        {
            get
            {
                return m_FRFAlgParam.m_FFTAlgParam.m_nOverlap;
            }
            set
            {
                SetOverlap(value);
            }
        }

        public int TransType
        {
            get
            {
                return m_FRFAlgParam.m_nTransType;
            }
            set
            {
                SetFRFType(value);
            }
        }

        #endregion
        #region 克隆
        /// <summary>
        /// The base clone copies the algorithm list, but the trigger algorithm's event handlers
        /// must be subscribed to the clone's methods, or its events would update the source group.
        /// The parameter object is replaced with its own Clone rather than sharing the reference,
        /// and the FRF order is rebuilt for the copy.
        /// </summary>
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
			//基类的algm清空不掉
            SpectrumGroup clonegp = (SpectrumGroup)(base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew));
            clonegp.m_nAnalysisBlockSize = m_nAnalysisBlockSize;
            clonegp.m_FRFAlgParam = m_FRFAlgParam.Clone();
            TrigTimeAlgorithm trigalg = clonegp.GetTrigTimeAlgorithm();// 克隆的时候重新绑定时域算法的事件
            if (trigalg != null)
            {
                trigalg.RebackChanged += new EventHandler<ReBackEventArgs>(clonegp.alg_RebackChanged);
                trigalg.SourceSignalStatusChanged += new EventHandler<SignalEventArgs>(clonegp.alg_SourceSignalStatusChanged);
				trigalg.MultiInputSignalCalcChanged += new EventHandler<EventArgs>(clonegp.alg_MultiInputSignalCalcChanged);
                trigalg.HvCalChanged += new EventHandler< EventArgs>(clonegp.alg_HvCalChanged);
            }
            clonegp.InitDataIndex();
            return clonegp;
        }
        #endregion
        #region 生成、保存和读取Xml文本

        /// <summary>
        /// Writes the base group content first, then a FrfAlgParam child filled by SaveAlgParam and
        /// a block-size element holding the integer as text; LoadGroup looks both up by these same
        /// names.
        /// </summary>
        public override void SaveGroup(XmlElement node)
        {
            base.SaveGroup(node);
            XmlElement frfalgparamnode = node.
                OwnerDocument.CreateElement("FrfAlgParam");
            m_FRFAlgParam.SaveAlgParam(frfalgparamnode);
            node.AppendChild(frfalgparamnode);

            XmlElement blocksize = node.
                OwnerDocument.CreateElement(XML_ANALYSISBLOCKSIZE);
            blocksize.InnerText = m_nAnalysisBlockSize.ToString();
            node.AppendChild(blocksize);
        }
        /// <summary>
        /// Parameters and block size are read before base.LoadGroup so algorithms rebuilt by the
        /// base already see them. A missing element keeps the current value, while a block size
        /// that does not parse becomes 0, because int.TryParse writes its out argument even on
        /// failure.
        /// </summary>
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew,bool bOnLine)
        {
            XmlNode paramnode = node.SelectSingleNode("FrfAlgParam");//参数没有修改之前，会创建时域算法（要拷贝的算法），在此进行更改（别的地方直接改了）
            if (paramnode != null)
            {
				m_FRFAlgParam.ReadAlgParam(paramnode);
            }
            XmlNode blocksizenode = node.SelectSingleNode(XML_ANALYSISBLOCKSIZE);
            if (blocksizenode != null)
            {
                int.TryParse(blocksizenode.InnerText, out m_nAnalysisBlockSize);
            }

            base.LoadGroup(node, m_strAnalysisDir, bNew,bOnLine);//需要根据参数重建算法时，先规范参数再创建算法
            // Passing false refreshes the single-input flag and the trigger algorithm's
            // multi-input/Hv parameters but skips ResetAllParam on the FRF algorithms, so loaded
            // FRF state is kept.
            ResetAllFRFAlgorithm(false);
            InitDataIndex();
        }
        /// <summary>
        /// After the base swaps in the looked-up signals, the inside flags of the APS signals and
        /// the FRF data indices are recomputed, because both depend on which signals each algorithm
        /// now holds.
        /// </summary>
        public override void RepalceSourceSignalAfterOpenRun(ILookupSignal find)
        {
            base.RepalceSourceSignalAfterOpenRun(find);
            CheckApsSignalInside();
            InitDataIndex();
        }

        /// <summary>
        /// Same follow-up as after opening a run: inside flags and data indices depend on the
        /// replaced source signals.
        /// </summary>
        public override void RepalceSourceSignalAfterCloneOtherRun(ILookupSignal iFind, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.RepalceSourceSignalAfterCloneOtherRun(iFind, sourceTimeAnalysis, desTimeAnalysis);
            CheckApsSignalInside();
            InitDataIndex();
        }
        #endregion

        #region 创建算法相关函数
        /// <summary>
        /// Factory used by the base class; only the trigger and FRF types are built, and any other
        /// type number returns null. Both creators also add the new algorithm to the group.
        /// </summary>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            DHAlgorithm alg = null;
            switch (t)
            {
                case (int)ENUM_ALGORITHM_TYPE.N_TRIG_ALGORITHM:
                    
                    alg = CreateTrigTimeAlgorithm();
                    break;
                case (int)ENUM_ALGORITHM_TYPE.N_FRF_ALGORITHM:
                    alg = CreateFRFAlgorithm();
                    break;
                default:
                    break;
            }
            return alg;
        }
        /// <summary>
        /// Creates the trigger algorithm only when none is present, and then its average-count
        /// signal; no FRF algorithms are made here.
        /// </summary>
        public void CheckNeedAlgorithm()
        {
            TrigTimeAlgorithm trigalg = GetTrigTimeAlgorithm();
            if (trigalg == null)
            {
                trigalg = CreateTrigTimeAlgorithm();
                trigalg.CreateAveCountSignal();
            }

        }
        /// <summary>
        /// Returns the first algorithm whose type number is the trigger type, or null when the
        /// group holds none.
        /// </summary>
        public TrigTimeAlgorithm GetTrigTimeAlgorithm()
        {
            foreach (DHAlgorithm a in Algorithms)
            {
                if (a.GetAlgorithmType() == (int)ENUM_ALGORITHM_TYPE.N_TRIG_ALGORITHM)
                {
                    return a as TrigTimeAlgorithm;
                }
            }
            return null;
        }
        /// <summary>
        /// Handlers are subscribed before InitialAlgorithm and AddAlgorithm, so the algorithm is
        /// wired to this group from the moment it joins the list; the block size is applied after
        /// it has been added.
        /// </summary>
        public TrigTimeAlgorithm CreateTrigTimeAlgorithm()
        {
            TrigTimeAlgorithm trigalg = new TrigTimeAlgorithm();
            trigalg.RebackChanged += new EventHandler<ReBackEventArgs>(this.alg_RebackChanged);
            trigalg.SourceSignalStatusChanged += new EventHandler<SignalEventArgs>(this.alg_SourceSignalStatusChanged);
			trigalg.MultiInputSignalCalcChanged += new EventHandler<EventArgs>(this.alg_MultiInputSignalCalcChanged);
            trigalg.HvCalChanged += new EventHandler<EventArgs>(this.alg_HvCalChanged);
            InitialAlgorithm(trigalg);
            AddAlgorithm(trigalg);
            trigalg.SetAnalysisBlockSize(m_nAnalysisBlockSize);
            return trigalg;
        }
        /// <summary>
        /// Rebuilds the Hv result dictionaries of every FRF algorithm from the trigger algorithm's
        /// Hv helper. Each dictionary is cleared first because SetMultiInputData uses
        /// Dictionary.Add, which throws when a block index is already present.
        /// </summary>
        void alg_HvCalChanged(object sender, EventArgs e)
        {
            TrigTimeAlgorithm trigalg = GetTrigTimeAlgorithm();
            List<MultiInputSignalData> lstTranData = trigalg.m_HvHelper.m_lstTransferData;

            List<MultiInputSignalData> lstCoheData = trigalg.m_HvHelper.m_lstCoherenceData;

            List<MultiInputSignalData> lstAPSData = trigalg.m_HvHelper.m_lstApsData;

            List<MultiInputSignalData> lstCPSData = trigalg.m_HvHelper.m_lstCpsdData;

            List<MultiInputSignalData> lstPulseData = trigalg.m_HvHelper.m_lstPulseData;


            List<FRFAlgorithm> alls = GetAllFRFAlgorithm();
            foreach (FRFAlgorithm a in alls)
            {
                a.m_HvTransferData.Clear();
                a.m_HvCoherenceData.Clear();
                a.m_HvApsData.Clear();
                a.m_HvCpsdData.Clear();
                a.m_HvPulseData.Clear();
                SetMultiInputData(a, lstTranData, a.m_HvTransferData);
                SetMultiInputData(a, lstCoheData, a.m_HvCoherenceData);
                SetMultiInputData(a, lstAPSData, a.m_HvApsData);
                SetMultiInputData(a, lstCPSData, a.m_HvCpsdData);
                SetMultiInputData(a, lstPulseData, a.m_HvPulseData);
            }

        }
        /// <summary>
        /// When a signal held by the trigger algorithm reports that its status is off, it is
        /// removed from the group's algorithms and from SpectrumSignal.AddedSourceSignals; signals
        /// the trigger algorithm does not hold are ignored.
        /// </summary>
        void alg_SourceSignalStatusChanged(object sender, SignalEventArgs e)
        {
            TrigTimeAlgorithm alg = GetTrigTimeAlgorithm();
            if (alg == null)
            {
                return;
            }
            if (alg.IsExistSourceSignal(e.datachangesignal) && e.datachangesignal.IsSignalStatusON() == false)
            {
                DelSourceSignal(e.datachangesignal);
                SpectrumSignal.AddedSourceSignals.Remove(e.datachangesignal);
            }
        }
        /// <summary>
        /// The reback flag goes to every FRF algorithm before the trigger algorithm is told it may
        /// continue, so no new data is released before the FRF algorithms have switched.
        /// </summary>
        void alg_RebackChanged(object sender, ReBackEventArgs e)
        {
            List<FRFAlgorithm> lstAlgorithm = GetAllFRFAlgorithm();
            foreach (FRFAlgorithm a in lstAlgorithm)
            {
                a.RebackChanged(e.bReback);
            }
            TrigTimeAlgorithm alg = GetTrigTimeAlgorithm();
            alg.SetDataCanContinue();
        }
        /// <summary>
        /// Same rebuild as alg_HvCalChanged but for the transfer, coherence and pulse lists of the
        /// multi-input helper; clearing first avoids duplicate-key failures in Dictionary.Add.
        /// </summary>
        void alg_MultiInputSignalCalcChanged(object sender, EventArgs e)
        {
            TrigTimeAlgorithm trigalg = GetTrigTimeAlgorithm();
            List<MultiInputSignalData> lstTranData = trigalg.m_MultiInputSignalHelper.TransferDataList;
            
            List<MultiInputSignalData> lstCoheData = trigalg.m_MultiInputSignalHelper.CoheDataList;

            List<MultiInputSignalData> lstPulseData = trigalg.m_MultiInputSignalHelper.PulseDataList;

            List<FRFAlgorithm> alls = GetAllFRFAlgorithm();
            foreach (FRFAlgorithm a in alls)
            {
                a.m_dtTransfer.Clear();
                a.m_dtCohe.Clear();
                a.m_dtPulse.Clear();
                
                SetMultiInputData(a, lstTranData, a.m_dtTransfer);
                SetMultiInputData(a, lstCoheData, a.m_dtCohe);
                SetMultiInputData(a, lstPulseData, a.m_dtPulse);


            }
        }
        /// <summary>
        /// Builds the "reference_response" key from serial numbers; for example, a reference with
        /// serial "3" and a response with serial "7" give "3_7". When there are several of one kind
        /// the last one wins, and a missing side leaves that part empty.
        /// </summary>
        string GetTrigSignalNum(List<Signal> lstSource)
        {
            string refnum = string.Empty;
            string respondnum = string.Empty;
            foreach (Signal s in lstSource)
            {
                if (s.IsModalRef())
                {
                    refnum = s.GetSerialNumber();
                }
                else
                {
                    respondnum = s.GetSerialNumber();
                }
            }
            return string.Format("{0}_{1}", refnum, respondnum);
        }
        /// <summary>
        /// Copies into the dictionary each entry whose SingleNum equals the algorithm's key, keyed
        /// by CalcIndex; two matching entries with the same CalcIndex make Add throw
        /// ArgumentException.
        /// </summary>
        void SetMultiInputData(FRFAlgorithm oFRFAlgorithm, List<MultiInputSignalData> lstSignalData, Dictionary<int, float[]> dicBlockIndexData)
        {
            List<Signal> lstSource = oFRFAlgorithm.SourceSignals;
            string trigsignalnum = GetTrigSignalNum(lstSource);
            foreach (MultiInputSignalData s in lstSignalData)
            {
                if (s.SingleNum.Equals(trigsignalnum))
                {
                    dicBlockIndexData.Add(s.CalcIndex, s.DataArray);
                }
            }
        }
        /// <summary>
        /// The new algorithm gets a separate clone of the group parameters and the current block
        /// size, and is added to the group unlinked; callers link it to a reference and a response
        /// with LinkSourceSignal.
        /// </summary>
        public FRFAlgorithm CreateFRFAlgorithm()
        {
            FRFAlgorithm alg = new FRFAlgorithm();
            alg.m_FRFAlgParam = m_FRFAlgParam.Clone();
            alg.m_nAnalysisSize = m_nAnalysisBlockSize;
            InitialAlgorithm(alg);
            AddAlgorithm(alg);
            return alg;
        }
        /// <summary>
        /// The field is set first because ResetHvAlgorithmParam reads m_nAnalysisBlockSize; the
        /// trigger algorithm is updated before the FRF algorithms.
        /// </summary>
        public void SetAnalysisBlockSize(int nAnalysisSize)
        {
            m_nAnalysisBlockSize = nAnalysisSize;
            TrigTimeAlgorithm talg = GetTrigTimeAlgorithm();
            talg.SetAnalysisBlockSize(nAnalysisSize);
            talg.ResetMultiInputParam(m_FRFAlgParam);
            talg.ResetHvAlgorithmParam(m_nAnalysisBlockSize, AverageType, TransType);
            List<FRFAlgorithm>lstAlgorithms = GetAllFRFAlgorithm();
            foreach (FRFAlgorithm alg in lstAlgorithms)
            {
                alg.SetAnalysisBlockSize(nAnalysisSize);
            }
            SetChangeParamStatus(true);
        }
        
        /// <summary>
        /// The trigger algorithm's multi-input parameters are reset from the updated shared object
        /// before ResetAllParam runs. Peak hold and no averaging force the trigger algorithm's
        /// average count and overlap to 0, exponential averaging forces only overlap to 0, and
        /// other types leave them as they are.
        /// </summary>
        public void SetAverageType(AVERAGE_TYPE type)
        {
            m_FRFAlgParam.m_FFTAlgParam.m_nAverageType = type;
            TrigTimeAlgorithm talg = GetTrigTimeAlgorithm();
            talg.ResetMultiInputParam(m_FRFAlgParam);
            talg.ResetHvAlgorithmParam(m_nAnalysisBlockSize, type, TransType);
            if (type == AVERAGE_TYPE.AVERAGE_MODE_PEAKHOLD || type == AVERAGE_TYPE.AVERAGE_MODE_NONE)//峰值保持或瞬态，平均次数是0
            {
                talg.SetAverageCount(0);
                talg.SetOverlap(0);
            }
            if (type == AVERAGE_TYPE.AVERAGE_MODE_EXPONENT)
            {
                talg.SetOverlap(0);
            }
            talg.ResetAllParam();
            List<FRFAlgorithm> lstAlgorithms = GetAllFRFAlgorithm();
            foreach (FRFAlgorithm alg in lstAlgorithms)
            {
                alg.SetAverageType(type);
            }
            SetChangeParamStatus(true);
        }
        /// <summary>
        /// Only the exponential-averaging factor changes; the trigger algorithm reloads multi-input
        /// parameters and resets before the FRF algorithms take the new value.
        /// </summary>
        public void SetExpValue(float fltexpValue)
        {
            m_FRFAlgParam.m_FFTAlgParam.m_expValue = fltexpValue;
            TrigTimeAlgorithm talg = GetTrigTimeAlgorithm();
            talg.ResetMultiInputParam(m_FRFAlgParam);
            talg.ResetAllParam();
            List<FRFAlgorithm> lstAlgorithms = GetAllFRFAlgorithm();
            foreach (FRFAlgorithm alg in lstAlgorithms)
            {
                alg.SetExpValue(fltexpValue);
            }
            SetChangeParamStatus(true);

        }
        /// <summary>
        /// Unlike the type and exponent setters, no ResetMultiInputParam or ResetAllParam is
        /// called; FRF algorithms are updated first, then the trigger algorithm.
        /// </summary>
        public void SetAverageCount(int nAverageCount)
        {
            m_FRFAlgParam.m_FFTAlgParam.m_nAverageCount = nAverageCount;
            List<FRFAlgorithm> lstAlgorithms = GetAllFRFAlgorithm();
            foreach (FRFAlgorithm alg in lstAlgorithms)
            {
                alg.SetAverageCount(nAverageCount);
            }
            TrigTimeAlgorithm trigalg = GetTrigTimeAlgorithm();
            trigalg.SetAverageCount(nAverageCount);     
            SetChangeParamStatus(true);
        }
        /// <summary>
        /// Follows the same order as SetAverageCount: shared value, FRF algorithms, then the
        /// trigger algorithm, with no full reset.
        /// </summary>
        public void SetOverlap(int nOverlap)
        {
            m_FRFAlgParam.m_FFTAlgParam.m_nOverlap = nOverlap;
            List<FRFAlgorithm> lstAlgorithms = GetAllFRFAlgorithm();
            foreach (FRFAlgorithm alg in lstAlgorithms)
            {
                alg.SetOverlap(nOverlap);
            }
            TrigTimeAlgorithm trigalg = GetTrigTimeAlgorithm();
            trigalg.SetOverlap(nOverlap);     
            SetChangeParamStatus(true);
        }
        /// <summary>
        /// The transfer type is stored before ResetHvAlgorithmParam, which receives the new value
        /// explicitly along with the current block size and AverageType.
        /// </summary>
        public void SetFRFType(int nFRFType)
        {
            m_FRFAlgParam.m_nTransType = nFRFType;
            TrigTimeAlgorithm talg = GetTrigTimeAlgorithm();
            talg.ResetMultiInputParam(m_FRFAlgParam);
            talg.ResetHvAlgorithmParam(m_nAnalysisBlockSize, AverageType, nFRFType);
            talg.ResetAllParam();
            List<FRFAlgorithm> lstAlgorithms = GetAllFRFAlgorithm();
            foreach (FRFAlgorithm alg in lstAlgorithms)
            {
                alg.SetFRFType(nFRFType);
            }
            SetChangeParamStatus(true);
        }
        /// <summary>
        /// The data-deletion settings below share the trigger-setter pattern: change the trigger
        /// algorithm, rebuild through ResetAllFRFAlgorithm, and mark the group changed.
        /// </summary>
        public void SetAutoDelData(bool bAutoDelData)
        {
            TrigTimeAlgorithm trigalg = GetTrigTimeAlgorithm();
            trigalg.SetAutoDelData(bAutoDelData);
            ResetAllFRFAlgorithm();
            SetChangeParamStatus(true);
        }
        public void SetDblClickDelData(bool bDelData)
        {
            TrigTimeAlgorithm trigalg = GetTrigTimeAlgorithm();
            trigalg.SetDblClickDelData(bDelData);
            ResetAllFRFAlgorithm();
            SetChangeParamStatus(true);
        }

        public void SetPPPercent(int m_nPPPercent)
        {
            TrigTimeAlgorithm trigalg = GetTrigTimeAlgorithm();
            trigalg.SetPPPercent(m_nPPPercent);
            ResetAllFRFAlgorithm();
            SetChangeParamStatus(true);
        }
        public void SetHandDelData(bool bHandDelData)
        {
            TrigTimeAlgorithm trigalg = GetTrigTimeAlgorithm();
            trigalg.SetHandDelData(bHandDelData);
            ResetAllFRFAlgorithm();
            SetChangeParamStatus(true);
        }
        /// <summary>
        /// Returns early when the value is unchanged, so toggling to the same state neither resets
        /// the FRF algorithms nor sets m_bChangeParam.
        /// </summary>
        public void SetIsSaveBlockData(bool isSave)
        {
            TrigTimeAlgorithm trigalg = GetTrigTimeAlgorithm();
            if (trigalg.IsSaveBlockData() == isSave)
            {
                return;
            }
            trigalg.SetIsSaveBlockData(isSave);
            ResetAllFRFAlgorithm();
            SetChangeParamStatus(true);
        }
        /// <summary>
        /// The FRF algorithms hold trigger-time signals, not the raw source signal, so the matching
        /// trigger-time signal is looked up first. Only the FRF algorithms linked to it are
        /// updated, and if the lookup gives null the list is empty and only the trigger algorithm
        /// changes.
        /// </summary>
        public void SetMeaNodeID(Signal signal ,int nNewMeaID)
        {
            TrigTimeAlgorithm trigalg = GetTrigTimeAlgorithm();
            trigalg.SetMeaNodeID(signal ,nNewMeaID);
            TrigTimeSignal trigsignal = trigalg.GetTrigTimeSignal(signal); 
            List<FRFAlgorithm> lstAlgorithms = GetAllFRFExistSourceSignal(trigsignal);
            foreach (FRFAlgorithm alg in lstAlgorithms)
            {
                alg.SetMeaNodeID(trigsignal, nNewMeaID);
            }
            SetChangeParamStatus(true);
        }
        /// <summary>
        /// Same lookup-then-update path as SetMeaNodeID; FRF algorithms not linked to this signal
        /// are left alone.
        /// </summary>
        public void SetCoordinateType(Signal signal,int nNewCoordinatetype)
        {
            TrigTimeAlgorithm trigalg = GetTrigTimeAlgorithm();
            trigalg.SetCoordinateType(signal,nNewCoordinatetype);
            Signal trigsignal = trigalg.GetTrigTimeSignal(signal);
            List<FRFAlgorithm> lstAlgorithms = GetAllFRFExistSourceSignal(trigsignal);
            foreach (FRFAlgorithm alg in lstAlgorithms)
            {
                alg.SetCoordinateType(trigsignal, nNewCoordinatetype);
            }
            SetChangeParamStatus(true);
        }
        public void SetDirection(Signal signal,int nDirection)
        {
            TrigTimeAlgorithm trigalg = GetTrigTimeAlgorithm();
            trigalg.SetDirection(signal,nDirection);
            Signal trigsignal = trigalg.GetTrigTimeSignal(signal);
            List<FRFAlgorithm> lstAlgorithms = GetAllFRFExistSourceSignal(trigsignal);
            foreach (FRFAlgorithm alg in lstAlgorithms)
            {
                alg.SetDirection(trigsignal, nDirection);
            }
            SetChangeParamStatus(true);
        }
        /// <summary>
        /// Window changes affect every calculation, so instead of updating matching FRF algorithms
        /// the whole set is reset.
        /// </summary>
        public void SetWinType(Signal signal ,WIN_TYPE type)
        {
            TrigTimeAlgorithm trigalg = GetTrigTimeAlgorithm();
            trigalg.SetWinType(signal,type);
            ResetAllFRFAlgorithm();
            SetChangeParamStatus(true);
        }
        public void SetWinWidth(Signal signal,float fltStart, float fltEnd)
        {
            TrigTimeAlgorithm trigalg = GetTrigTimeAlgorithm();
            trigalg.SetWinWidth(signal,fltStart, fltEnd);
            ResetAllFRFAlgorithm();
            SetChangeParamStatus(true);
        }
        /// <summary>
        /// Same targeted path as SetMeaNodeID, for the measure number.
        /// </summary>
        public void SetMeasureNo(Signal signal ,int nMeasureNO)
        {
            TrigTimeAlgorithm trigalg = GetTrigTimeAlgorithm();
            trigalg.SetMeasureNo(signal ,nMeasureNO);
            TrigTimeSignal trigsignal = trigalg.GetTrigTimeSignal(signal); 
            List<FRFAlgorithm> lstAlgorithms = GetAllFRFExistSourceSignal(trigsignal);
            foreach (FRFAlgorithm alg in lstAlgorithms)
            {
                alg.SetMeasureNo(trigsignal, nMeasureNO);
            }
            SetChangeParamStatus(true);
        }
        #endregion
        /// <summary>
        /// Returns the FRF algorithms that hold the given signal among their sources, compared with
        /// ==; the break adds each algorithm at most once. A null signal yields an empty list, so
        /// callers can loop over the result without checks.
        /// </summary>
        protected List<FRFAlgorithm> GetAllFRFExistSourceSignal(Signal signal)//根据时域信号查找解算算法
        {
            if (signal == null)
            {
                return new List<FRFAlgorithm>();
            }
            List<FRFAlgorithm> lstAlgorithms = new List<FRFAlgorithm>();
            foreach (DHAlgorithm a in m_Algorithms)
            {
                if (a.GetAlgorithmType() == (int)ENUM_ALGORITHM_TYPE.N_FRF_ALGORITHM)
                {
                    foreach (Signal s in a.SourceSignals)
                    {
                        if (s == signal)
                        {
                            FRFAlgorithm frf = a as FRFAlgorithm;
                            if (frf != null)
                            {
                                lstAlgorithms.Add(frf);
                                break;
                            }

                        }
                    }
                }
            }
            return lstAlgorithms;
        }
        /// <summary>
        /// Same search, but a source matches only when its IsModalRef result equals bIsModel, which
        /// limits the search to reference or to response links.
        /// </summary>
        protected List<FRFAlgorithm> GetAllFRFExistSourceSignal(Signal signal, bool bIsModel)
        {
            if (signal == null)
            {
                return new List<FRFAlgorithm>();
            }
            List<FRFAlgorithm> lstAlgorithms = new List<FRFAlgorithm>();
            foreach (DHAlgorithm a in m_Algorithms)
            {
                if (a.GetAlgorithmType() == (int)ENUM_ALGORITHM_TYPE.N_FRF_ALGORITHM)
                {
                    foreach (Signal s in a.SourceSignals)
                    {
                        if (s == signal && s.IsModalRef() == bIsModel)
                        {
                            FRFAlgorithm frf = a as FRFAlgorithm;
                            if (frf != null)
                            {
                                lstAlgorithms.Add(frf);
                                break;
                            }

                        }
                    }
                }
            }
            return lstAlgorithms;
        }
        /// <summary>
        /// The group counts as single-input only when the trigger algorithm holds exactly one
        /// reference signal; for example, two references make the flag false on the trigger and on
        /// every FRF algorithm. The multi-input and Hv parameters are rebuilt from the shared
        /// values before the FRF algorithms are optionally reset.
        /// </summary>
        void ResetAllFRFAlgorithm(bool bNeedResetAllParam = true)
        {
            TrigTimeAlgorithm trigAlgorithm = GetTrigTimeAlgorithm();
            List<TrigTimeSignal> allRefSignal = trigAlgorithm.GetAllRefSignal();
            bool isSingleInput = allRefSignal.Count == 1;
            trigAlgorithm.m_bIsSingleInput = isSingleInput;
            trigAlgorithm.ResetMultiInputParam(m_FRFAlgParam);
            trigAlgorithm.ResetHvAlgorithmParam(m_nAnalysisBlockSize, AverageType, TransType);
            List<FRFAlgorithm> lstAlgorithms = GetAllFRFAlgorithm();
            foreach (DHAlgorithm a in lstAlgorithms)
            {
                FRFAlgorithm frfAlgorithm = a as FRFAlgorithm;
                frfAlgorithm.m_bIsSingleInput = isSingleInput;
                if (bNeedResetAllParam)
                {
                    frfAlgorithm.ResetAllParam();
                }
            }
        }
        /// <summary>
        /// Returns a new list each time, so callers can delete algorithms from the group while
        /// looping over it.
        /// </summary>
        protected List<FRFAlgorithm> GetAllFRFAlgorithm()
        {
            List<FRFAlgorithm> lstAlgorithms = new List<FRFAlgorithm>();
            foreach (DHAlgorithm a in Algorithms)
            {
                if (a.GetAlgorithmType() == (int)ENUM_ALGORITHM_TYPE.N_FRF_ALGORITHM)
                {
                    FRFAlgorithm frfAlgorithm = a as FRFAlgorithm;
                    if (frfAlgorithm != null)
                    {
                        lstAlgorithms.Add(frfAlgorithm);
                    }
                }
            }
            return lstAlgorithms;
        }
        #region 加减源信号
        
        public TrigTimeSignal  AddRefSourceSignal(Signal signal)
        {
            TrigTimeAlgorithm trigAlgorithm = GetTrigTimeAlgorithm();
            //解决fft算据出来后，保存解算后数据会发生检查不成功的问题，先根据信号找到算法并将其删除，再将信号加到时域算法中，并创建与它相关的解算算法
            //这样该new ref是按照初始化添加参考顺序的，文件中参考刚好被交换
            trigAlgorithm.DelSourceSignal(signal);
            // One new FRF algorithm is created for each current response and linked
            // reference-first; lstRef already contains the new reference, so with 1 existing
            // reference the new algorithms get single-input false.
            DelFRFAlgorithm(signal);
            TrigTimeSignal trigsignal = trigAlgorithm.AddRefSignal(signal);
            FRFAlgorithm newAlgorithm;
            List<TrigTimeSignal> lstRef = trigAlgorithm.GetAllRefSignal(); // 这个信号必须是参考信号
            List<TrigTimeSignal> lstResponse = trigAlgorithm.GetAllRespondSignal();
            foreach (TrigTimeSignal ns in lstResponse)
            {
                newAlgorithm = CreateFRFAlgorithm();
                newAlgorithm.m_bIsSingleInput = lstRef.Count == 1;
                newAlgorithm.LinkSourceSignal(trigsignal, ns);
            }
            // After the pairs change, every algorithm's single-input flag and parameters are
            // rebuilt and the data indices are recomputed so the new algorithms take their sorted
            // place.
            ResetAllFRFAlgorithm();
            SetChangeParamStatus(true);
            InitDataIndex();
            return trigsignal;
           
        }
        /// <summary>
        /// Mirror of AddRefSourceSignal: the signal becomes a response, and one FRF algorithm is
        /// created for each reference, linked as (reference, response).
        /// </summary>
        public TrigTimeSignal AddRespondSourceSignal(Signal signal)
        {
            TrigTimeAlgorithm trigAlgorithm = GetTrigTimeAlgorithm();
            trigAlgorithm.DelSourceSignal(signal);
            DelFRFAlgorithm(signal);
            TrigTimeSignal trigsignal = trigAlgorithm.AddRespondSignal(signal);
            FRFAlgorithm newAlgorithm;
            List<TrigTimeSignal> lstRef = trigAlgorithm.GetAllRefSignal();// 这个信号必须是响应
            foreach (TrigTimeSignal ns in lstRef)
            {
                newAlgorithm = CreateFRFAlgorithm();
                newAlgorithm.m_bIsSingleInput = lstRef.Count == 1;
                newAlgorithm.LinkSourceSignal(ns,trigsignal);
            }
            ResetAllFRFAlgorithm();
            SetChangeParamStatus(true);
            InitDataIndex();
            return trigsignal;
        }
        /// <summary>
        /// Deletes every FRF algorithm linked to the trigger-time signal found for the given
        /// signal; when none is found the list is empty and nothing is deleted.
        /// </summary>
        protected void DelFRFAlgorithm(Signal signal)
        {
            TrigTimeAlgorithm trigAlgorithm = GetTrigTimeAlgorithm();
            Signal trigsignal = trigAlgorithm.GetTrigTimeSignal(signal);
            List<FRFAlgorithm> lstAlgorithms = GetAllFRFExistSourceSignal(trigsignal);
            foreach (FRFAlgorithm a in lstAlgorithms)
            {
                DeleteAlgorithm(a);
            }
            SetChangeParamStatus(true);

        }
        /// <summary>
        /// FRF algorithms are removed first because DelFRFAlgorithm finds them through the trigger
        /// algorithm's copy of the signal, which DelSourceSignal removes afterwards.
        /// </summary>
        public void DelSourceSignal(Signal signal)
        {
            DelFRFAlgorithm(signal);
            TrigTimeAlgorithm trigAlgorithm = GetTrigTimeAlgorithm();
            trigAlgorithm.DelSourceSignal(signal);
            SetChangeParamStatus(true);
            ResetAllFRFAlgorithm();
        }

        /// <summary>
        /// Both signals are removed from the trigger algorithm and their FRF algorithms deleted, so
        /// the new signal cannot appear twice; it is then added as a reference and paired with each
        /// response.
        /// </summary>
        public void ChangeRefSourceSignal(Signal presignal, Signal newsignal)
        {
            TrigTimeAlgorithm trigAlgorithm = GetTrigTimeAlgorithm();
            //解决fft算据出来后，保存解算后数据会发生检查不成功的问题，先根据信号找到算法并将其删除，再将信号加到时域算法中，并创建与它相关的解算算法
            //这样该new ref是按照初始化添加参考顺序的，文件中参考刚好被交换
            trigAlgorithm.DelSourceSignal(presignal);
            trigAlgorithm.DelSourceSignal(newsignal);
            DelFRFAlgorithm(presignal);
            DelFRFAlgorithm(newsignal);
            TrigTimeSignal trigsignal = trigAlgorithm.AddRefSignal(newsignal);
            FRFAlgorithm newAlgorithm;
            List<TrigTimeSignal> lstRef = trigAlgorithm.GetAllRefSignal(); // 这个信号必须是参考信号
            List<TrigTimeSignal> lstResponse = trigAlgorithm.GetAllRespondSignal();
            foreach (TrigTimeSignal ns in lstResponse)
            {
                newAlgorithm = CreateFRFAlgorithm();
                newAlgorithm.m_bIsSingleInput = lstRef.Count == 1;
                newAlgorithm.LinkSourceSignal(trigsignal, ns);
            }
            ResetAllFRFAlgorithm();
            SetChangeParamStatus(true);
            InitDataIndex();
        }
        /// <summary>
        /// Response counterpart of ChangeRefSourceSignal: the new signal is paired with each
        /// current reference, and single-input depends on the reference count.
        /// </summary>
        public void ChangeRespondSourceSignal(Signal presignal, Signal newsignal)
        {
            TrigTimeAlgorithm trigAlgorithm = GetTrigTimeAlgorithm();
            trigAlgorithm.DelSourceSignal(presignal);
            trigAlgorithm.DelSourceSignal(newsignal);
            DelFRFAlgorithm(presignal);
            DelFRFAlgorithm(newsignal);
            TrigTimeSignal trigsignal = trigAlgorithm.AddRespondSignal(newsignal);
            FRFAlgorithm newAlgorithm;
            List<TrigTimeSignal> lstRef = trigAlgorithm.GetAllRefSignal();// 这个信号必须是响应
            foreach (TrigTimeSignal ns in lstRef)
            {
                newAlgorithm = CreateFRFAlgorithm();
                newAlgorithm.m_bIsSingleInput = lstRef.Count == 1;
                newAlgorithm.LinkSourceSignal(ns, trigsignal);
            }
            ResetAllFRFAlgorithm();
            SetChangeParamStatus(true);
            InitDataIndex();
        }
        #endregion
        /// <summary>
        /// Matching algorithms are collected first because deleting from Algorithms while
        /// enumerating it would break the loop. The trigger algorithm is kept and only loses the
        /// signal, while any other algorithm using the signal is deleted.
        /// </summary>
        public override void DelSignal(Signal delsignal)
        {
            List<DHAlgorithm> lstDelAlgorithms = new List<DHAlgorithm>();
            foreach (DHAlgorithm a in Algorithms)
            {
                if (a.IsExistSourceSignal(delsignal))
                {
                    lstDelAlgorithms.Add(a);
                }
            }
            foreach (DHAlgorithm a in lstDelAlgorithms)
            {
                if (a.GetAlgorithmType() == (int)ENUM_ALGORITHM_TYPE.N_TRIG_ALGORITHM)
                {
                    TrigTimeAlgorithm trigAlgorithm = a as TrigTimeAlgorithm;
                    if (trigAlgorithm != null)
                    {
                        trigAlgorithm.DelSourceSignal(delsignal);
                    }
                }
                else
                {
                    DeleteAlgorithm(a);
                }
            }
            ResetAllFRFAlgorithm();
            SetChangeParamStatus(true);
        }
        #region 对比两组参数是否一致
        /// <summary>
        /// Groups match only when the base comparison passes, the other group is a SpectrumGroup,
        /// and both block size and the shared FRF parameters agree.
        /// </summary>
        public override bool IsSameParamGroup(Group group)
        {
            if (!base.IsSameParamGroup(group))
            {
                return false;
            }
            SpectrumGroup thisgroup = group as SpectrumGroup;
            if (thisgroup == null)
            {
                return false;
            }
            if (thisgroup.m_nAnalysisBlockSize != m_nAnalysisBlockSize || !thisgroup.m_FRFAlgParam.IsSameParam(m_FRFAlgParam))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Ignored while the group is online, so parameter changes made during online work leave
        /// m_bChangeParam as it was.
        /// </summary>
        private void SetChangeParamStatus(bool bChange)
        {
            if (!m_IsOnLine)
            {
                m_bChangeParam = bChange;
            }
        }
        #endregion
        #region 采样命令的准备和停止命令
        /// <summary>
        /// Recalculation is needed when data was cleared, parameters changed, the trigger algorithm
        /// is missing, or the trigger or any FRF algorithm has an output signal without data or
        /// with a differing block count.
        /// </summary>
        private bool IsNeedCal()
        {
            bool bNeedCal = false;
            if (m_bClearData)
            {
                bNeedCal = true;
            }
            else
            {
                if (m_bChangeParam)
                {
                    bNeedCal = true;
                }
                TrigTimeAlgorithm trigalg = GetTrigTimeAlgorithm();
                if (trigalg == null || !trigalg.IsAllDesSignalExistDataAndBlockCountSame())//这个算法必须有才行
                {
                    bNeedCal = true;
                }
                List<FRFAlgorithm> lstFRFAlgorithms = GetAllFRFAlgorithm();
                foreach (FRFAlgorithm frf in lstFRFAlgorithms)
                {
                    if (frf == null || !frf.IsAllDesSignalExistDataAndBlockCountSame())//这个算法必须有才行
                    {
                        bNeedCal = true;
                        break;
                    }
                }
            }
            return bNeedCal;
        }
        /// <summary>
        /// For each reference among the trigger algorithm's output signals, the first linked FRF
        /// algorithm keeps its APS signal marked not inside and the rest are marked inside; for
        /// example, three links give false, true, true.
        /// </summary>
        public void CheckApsSignalInside()
        {
            TrigTimeAlgorithm trigalg = GetTrigTimeAlgorithm();
            foreach (Signal s in trigalg.DesSignals)
            {
                if (s.IsModalRef())
                {
                    List<FRFAlgorithm> lstAlg = GetAllFRFExistSourceSignal(s);
                    for (int i = 0;i < lstAlg.Count;i ++)
                    {
                        FRFAlgorithm frfAlg = lstAlg[i];
                        ApsSignal apsSginal = frfAlg.GetApsSignal();
                        apsSginal.GetAttri().m_IsInside = (i != 0);
                    }
                }
            }
        }
        /// <summary>
        /// Offline only: a resampling that also recalculates forces calculation, otherwise
        /// IsNeedCal decides. Online groups leave the trigger helper's flag as the base left it.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            if(!m_IsOnLine)
            {
                TrigTimeAlgorithm trigalg = GetTrigTimeAlgorithm();
                if (trigalg != null)
                {
                    if (sampleinfo.m_IsReCalData && sampleinfo.m_IsSampling)
                    {
                        trigalg.m_AnalysisHelper.m_bNeedCal = true;
                    }
                    else
                    {
                        trigalg.m_AnalysisHelper.m_bNeedCal = IsNeedCal();
                    }
                }
            }
        }
        /// <summary>
        /// Clears both flags offline once sampling ends, so the next PrepareSample recalculates
        /// only if new changes or missing data require it.
        /// </summary>
        public override void StopSample()
        {
            base.StopSample();
            if (!m_IsOnLine)
            {
                m_bClearData = false;
                SetChangeParamStatus(false);
            }
        }
        #endregion
        /// <summary>
        /// Orders the FRF algorithms that hold a pair of signals (index 0 reference, index 1
        /// response) by reference, then by response within each reference, and numbers them 0, 1, 2
        /// with SetDataIndex. Fewer than two such algorithms leaves the indices unchanged.
        /// </summary>
        public void InitDataIndex()
        {
            List<FRFAlgorithm> algouthms = GetAllFRFAlgorithm();
            if (algouthms.Count < 2)
            {
                return;
            }
            List<FRFAlgorithm> newAlgorithms = new List<FRFAlgorithm>();
            for (int i = 0; i < algouthms.Count; i++)
            {
                if (algouthms[i].SourceSignals.Count > 1)
                {
                    newAlgorithms.Add(algouthms[i]);
                }
            }
            if (newAlgorithms.Count < 2)
            {
                return;
            }
            // Selection sort on the reference signal: j tracks the smallest entry so far and is
            // compared only when serial numbers differ, so algorithms sharing a reference keep
            // their relative places.
            for (int i = 0; i < newAlgorithms.Count; i++)
            {
                int j = i;
                for (int k = i + 1; k < newAlgorithms.Count; k++)
                {
                    Signal verSignal1 = newAlgorithms[j].SourceSignals[0];
                    Signal verSignal2 = newAlgorithms[k].SourceSignals[0];
                    // Keys compare in order ChannelGroupID, MachineID, MacChnID, MacCellID;
                    // nResult is 1 when the current minimum is greater. For example, equal group
                    // IDs with machine IDs 2 and 1 give 1, and k becomes the new minimum.
                    if (verSignal1.GetSerialNumber() != verSignal2.GetSerialNumber())//验证通道不一样
                    {
                        int nResult = 0;
                        if (verSignal1.GetChannelGroupID() > verSignal2.GetChannelGroupID())
                        {
                            nResult = 1;
                        }
                        else if (verSignal1.GetChannelGroupID() == verSignal2.GetChannelGroupID())
                        {
                            if (verSignal1.GetMachineID() > verSignal2.GetMachineID())
                            {
                                nResult = 1;
                            }
                            else if (verSignal1.GetMachineID() == verSignal2.GetMachineID())
                            {
                                if (verSignal1.GetMacChnID() > verSignal2.GetMacChnID())
                                {
                                    nResult = 1;
                                }
                                else if (verSignal1.GetMacChnID() == verSignal2.GetMacChnID())
                                {
                                    if (verSignal1.GetMacCellID() > verSignal2.GetMacCellID())
                                    {
                                        nResult = 1;
                                    }
                                    else if (verSignal1.GetMacCellID() < verSignal2.GetMacCellID())
                                    {
                                        nResult = -1;
                                    }
                                }
                                else
                                {
                                    nResult = -1;
                                }
                            }
                            else
                            {
                                nResult = -1;
                            }
                        }
                        if (nResult > 0)
                        {
                            j = k;
                        }
                    }
                }
                FRFAlgorithm tempVarAlg = newAlgorithms[i];//交换位置
                newAlgorithms[i] = newAlgorithms[j];
                newAlgorithms[j] = tempVarAlg;
            }
            // Distinct references are collected in sorted order by serial number, so each one
            // marks one block of the list in the next step.
            List<Signal> lstVerSignals = new List<Signal>();
            for (int i = 0; i < newAlgorithms.Count; i++)
            {
                bool existSignal = false;
                for (int j = 0; j < lstVerSignals.Count; j++)
                {
                    if (newAlgorithms[i].SourceSignals[0].GetSerialNumber() == lstVerSignals[j].GetSerialNumber())
                    {
                        existSignal = true;
                        break;
                    }
                }
                if (!existSignal)
                {
                    lstVerSignals.Add(newAlgorithms[i].SourceSignals[0]);
                }
            }
            // Each reference gets a block of Count / references algorithms, sorted by response
            // with the same key order; with 6 algorithms and 2 references the blocks are 0–2 and
            // 3–5. Integer division leaves any remainder outside every block.
            for (int j = 0; j < lstVerSignals.Count; j++)
            {
                for (int i = j * (newAlgorithms.Count / lstVerSignals.Count); i < (j + 1) * (newAlgorithms.Count / lstVerSignals.Count); i++)
                {
                    int minIndex = i;
                    for (int nDstIndex = i + 1; nDstIndex < (j + 1) * (newAlgorithms.Count / lstVerSignals.Count); nDstIndex++)
                    {
                        Signal verSignal1 = newAlgorithms[minIndex].SourceSignals[1];
                        Signal verSignal2 = newAlgorithms[nDstIndex].SourceSignals[1];

                        int nResult = 0;

                        if (verSignal1.GetChannelGroupID() > verSignal2.GetChannelGroupID())
                        {
                            nResult = 1;
                        }
                        else if (verSignal1.GetChannelGroupID() == verSignal2.GetChannelGroupID())
                        {
                            if (verSignal1.GetMachineID() > verSignal2.GetMachineID())
                            {
                                nResult = 1;
                            }
                            else if (verSignal1.GetMachineID() == verSignal2.GetMachineID())
                            {
                                if (verSignal1.GetMacChnID() > verSignal2.GetMacChnID())
                                {
                                    nResult = 1;
                                }
                                else if (verSignal1.GetMacChnID() == verSignal2.GetMacChnID())
                                {
                                    if (verSignal1.GetMacCellID() > verSignal2.GetMacCellID())
                                    {
                                        nResult = 1;
                                    }
                                    else if (verSignal1.GetMacCellID() < verSignal2.GetMacCellID())
                                    {
                                        nResult = -1;
                                    }
                                }
                                else
                                {
                                    nResult = -1;
                                }
                            }
                            else
                            {
                                nResult = -1;
                            }
                        }

                        if (nResult > 0)
                        {

                            minIndex = nDstIndex;
                        }
                    }
                    FRFAlgorithm tempVarAlg = newAlgorithms[i];//交换位置
                    newAlgorithms[i] = newAlgorithms[minIndex];
                    newAlgorithms[minIndex] = tempVarAlg;
                }

            }
            // The final position becomes each algorithm's data index, which SortAllAlgs reads.
            for (int i = 0; i < newAlgorithms.Count; i++)
            {
                newAlgorithms[i].SetDataIndex(i);
            }
            // With more than two algorithms, the trigger algorithm's output signals are sorted
            // when it sits first, and the whole list is reordered by type and then data index.
            if (this.Algorithms.Count > 2)
            {
                if (this.Algorithms[0] != null && this.Algorithms[0] is TrigTimeAlgorithm)
                {
                    this.Algorithms[0].DesSignals.Sort(Signal.SortSignal);
                }
                this.Algorithms.Sort(SortAllAlgs);
            }
        }

        /// <summary>
        /// Orders algorithms by type number, then FRF algorithms by m_nDataIndex; other equal-type
        /// pairs compare as 0, and since List.Sort is unstable their order may change.
        /// </summary>
        public int SortAllAlgs(DHAlgorithm first, DHAlgorithm second)
        {
            if (first.GetAlgorithmType() > second.GetAlgorithmType())
            {
                return 1;
            }
            else if (first.GetAlgorithmType() < second.GetAlgorithmType())
            {
                return -1;
            }

            if (first.GetAlgorithmType() == ((int)ENUM_ALGORITHM_TYPE.N_FRF_ALGORITHM) && second.GetAlgorithmType() == ((int)ENUM_ALGORITHM_TYPE.N_FRF_ALGORITHM))
            {
                if ((first as FRFAlgorithm).m_nDataIndex > (second as FRFAlgorithm).m_nDataIndex)
                {
                    return 1;
                }
                else if ((first as FRFAlgorithm).m_nDataIndex == (second as FRFAlgorithm).m_nDataIndex)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            return 0;
        }
    }
}
