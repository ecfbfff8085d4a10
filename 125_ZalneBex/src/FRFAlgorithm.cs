/*
 * Computes frequency-response results for a modal reference (excitation) channel and a response
 * channel: transfer, transfer magnitude, coherence, pulse, auto-spectrum (APS) and
 * cross-power-spectrum (CPSD) outputs. Source blocks arrive through UpdateDataSource, which holds
 * a lock while it walks every unprocessed block index. Each block either goes through the native
 * Arithmetic kernel plus the managed CPSD and RealAverage helpers, or is copied from public
 * per-block dictionaries of precomputed arrays. Every result is written to its output signal's
 * buffer and, when any output stores data, to one of six SourceDataOperator files; each file
 * starts with a FileHeadInfo followed by the signal header. PrepareFRFAlg builds the native
 * objects before blocks are processed, and StopSample or CloseFile releases them. Setters for
 * modal, averaging and block-size parameters update each output's attributes and headers, then
 * reset all parameters, signals and files.
 */
using System;
using System.Collections.Generic;
using Algorithm;
using SpectrumConfig = ZalneBex.SpectrumConfig;
using System.IO;
using System.Xml;
using ObdeVio;
using System.Runtime.InteropServices;
using System.Linq;

namespace ZalneBex
{
    /// <summary>
    /// Instance state is split across the native kernel id, the managed CPSD and RealAverage
    /// helpers, per-block scratch arrays and six file operators, one per output kind. The block
    /// handlers read and write this state without locking it themselves; UpdateDataSource holds the
    /// lock while it calls them.
    /// </summary>
    public class FRFAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Number of points per analysis block. It sizes the scratch buffers, the native kernel,
        /// the file record lengths and the minimum data request. It is saved to and loaded from the
        /// AnalysisBlockSize XML element.
        /// </summary>
        public int m_nAnalysisSize = 1024;
        public FRFAlgParam m_FRFAlgParam = new FRFAlgParam();
        /// <summary>
        /// XML element names for the per-output file suffixes and the block size, used by
        /// SaveAlgorithm and LoadDHAlgorithm.
        /// </summary>
        protected const string XML_TRANSFERSUFFIX = "TransferSuffix";
        protected const string XML_COHERENCESUFFIX = "CoherenceSuffix";
        protected const string XML_PULSESUFFIX = "PulseSuffix";
        protected const string XML_AMPSUFFIX = "AmpSuffix";
        protected const string XML_APSSUFFIX = "ApsSuffix";
        protected const string XML_CPSDSUFFIX = "CpsdSuffix";
        protected const string XML_ANALYSISSIZE = "AnalysisBlockSize";

        /// <summary>
        /// File suffixes that each operator's OpenFile appends to m_FileName. All six outputs share
        /// one base name and differ only by suffix, so the suffixes must stay distinct or two
        /// outputs would open the same file.
        /// </summary>
        protected string m_strTransferSuffix;
        protected string m_strCoherenceSuffix;
        protected string m_strPulseSuffix;
        protected string m_strAmpSuffix;
        protected string m_strApsSuffix;
        protected string m_strCpsdSuffix;

        /// <summary>
        /// Set from the Impedance query value in InitAlgorithm. While false, no transfer-magnitude
        /// signal is created or filled, and GetFileOperatorCount reports one file fewer.
        /// </summary>
        private bool m_bShowAmpSignal;
        /// <summary>
        /// Default suffixes for the auto-spectrum and cross-spectrum files. LoadDHAlgorithm
        /// restores them when the XML gives an empty value.
        /// </summary>
        private const string ApsSuffix = ".aps";
        private const string CpsdSuffix = ".cpsd";
        /// <summary>
        /// Managed helpers that PrepareFRFAlg rebuilds and DisposeRealAverage/DisposeCPSD release.
        /// m_RealAverage averages the auto-spectrum across blocks; m_CPSD computes the cross
        /// spectrum from the reference and response arrays.
        /// </summary>
        private RealAverage m_RealAverage = null;
        private CPSD m_CPSD = null;
        /// <summary>
        /// Scratch arrays that ReadSourceData refills for each block. Ref holds the modal reference
        /// channel and Rep the response channel; StopSample drops all four.
        /// </summary>
        private float[] m_RefXVal;
        private float[] m_RefYVal;
        private float[] m_RepXVal;
        private float[] m_RepYVal;
        /// <summary>
        /// Output buffers for the native kernel, reused across blocks and reallocated only when
        /// m_nAnalysisSize changes. The transfer buffer holds interleaved real and imaginary
        /// values, so it is twice as long as the coherence and pulse buffers.
        /// </summary>
        private float[] m_TransferBuffer;
        private float[] m_CoherBuffer;
        private float[] m_PluseBuffer;
        private float[] m_CPSDBuffer;
        /// <summary>
        /// While this is true, GetNeedMultiCalc returns false, so blocks always go through the
        /// native kernel rather than the precomputed dictionaries below.
        /// </summary>
        public bool m_bIsSingleInput = true;//是否是单输入
        /// <summary>
        /// Precomputed results keyed by block index, used instead of the native kernel when
        /// GetNeedMultiCalc is true. This class only reads them. A block with no entry produces no
        /// output of that kind.
        /// </summary>
        public Dictionary<int, float[]> m_dtTransfer = new Dictionary<int, float[]>();
        public Dictionary<int, float[]> m_dtCohe = new Dictionary<int, float[]>();
        public Dictionary<int, float[]> m_dtPulse = new Dictionary<int, float[]>();
        /// <summary>
        /// One file operator per output kind, all given the same head size in the constructor.
        /// SaveFileHeader, ReadFileHeader, SaveData, DelData and ChangeSaveFileStatus choose among
        /// them by signal type.
        /// </summary>
        protected SourceDataOperator m_TransDataOperator = new SourceDataOperator();
        protected SourceDataOperator m_CoheDataOperator = new SourceDataOperator();
        protected SourceDataOperator m_PulseDataOperator = new SourceDataOperator();
        protected SourceDataOperator m_TransAmpDataOperator = new SourceDataOperator();
        protected SourceDataOperator m_ApsDataOperator = new SourceDataOperator();//自谱是传递函数里有的
        protected SourceDataOperator m_CpsdDataOperator = new SourceDataOperator();
        /// <summary>
        /// Combination index that SetDataIndex copies into each output's TransferAttri.
        /// </summary>
        public int m_nDataIndex = 0;
        /// <summary>
        /// Serialises UpdateDataSource, so two data-changed events cannot process the same block
        /// range at the same time.
        /// </summary>
        private object obj = new object();//作为锁的对象
        /// <summary>
        /// A value of -1 means no native object exists, and UpdateDataSource does nothing while the
        /// id is negative. PrepareFRFAlg assigns it through InitArithmetic; EraseObj sets it back
        /// to -1.
        /// </summary>
        private int m_nAlgorithmClassId = -1;//算法内核对象id
        /// <summary>
        /// This is the next block index to process. UpdateDataSource starts here and sets it one
        /// past the last block handled, RebackChanged decrements it, and PrepareAlgModule or
        /// PrepareSample reset it to 0.
        /// </summary>
        private int m_nLastCalIndex = 0;//记录从源数据得到后，处理了几块数据

        /// <summary>
        /// Per-block results for transfer type 4, consumed by DealHVData. Like the m_dt
        /// dictionaries, they are only read in this class.
        /// </summary>
        public Dictionary<int, float[]> m_HvTransferData = new Dictionary<int, float[]>();
        public Dictionary<int, float[]> m_HvCoherenceData = new Dictionary<int, float[]>();
        public Dictionary<int, float[]> m_HvApsData = new Dictionary<int, float[]>();
        public Dictionary<int, float[]> m_HvCpsdData = new Dictionary<int, float[]>();
        public Dictionary<int, float[]> m_HvPulseData = new Dictionary<int, float[]>();
        /// <summary>
        /// Gives the instance a fresh GUID file name and the default suffixes. It sets the same
        /// head size on every operator and registers the six output kinds this algorithm can
        /// produce.
        /// </summary>
        public FRFAlgorithm()
        {
            m_RealAverage = null;
            m_CPSD = null;
            // A GUID base name keeps the files of separate instances apart until LoadDHAlgorithm,
            // Clone or LinkSourceSignal replaces it.
            m_FileName = Guid.NewGuid().ToString();
            m_strTransferSuffix = ".trf";
            m_strCoherenceSuffix = ".coh";
            m_strPulseSuffix = ".pul";
            m_strAmpSuffix = ".amp";
            m_strApsSuffix = ApsSuffix;
            m_strCpsdSuffix = CpsdSuffix;
            m_TransDataOperator.SetFileHeadSize(4096);
            m_CoheDataOperator.SetFileHeadSize(4096);
            m_PulseDataOperator.SetFileHeadSize(4096);
            m_TransAmpDataOperator.SetFileHeadSize(4096);
            m_ApsDataOperator.SetFileHeadSize(4096);
            m_CpsdDataOperator.SetFileHeadSize(4096);

            // The six types added below are the output kinds CreateSignal and the Create methods
            // can build for this algorithm.
            m_AlgorithmType = (int)ENUM_ALGORITHM_TYPE.N_FRF_ALGORITHM;
            m_ExistSignalTypes.Add(SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER);
            m_ExistSignalTypes.Add(SIGNAL_TYPE.SIGNAL_TYPE_COHERENCE);
            m_ExistSignalTypes.Add(SIGNAL_TYPE.SIGNAL_TYPE_PULSE);

            m_ExistSignalTypes.Add(SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER_AMP);
            m_ExistSignalTypes.Add(SIGNAL_TYPE.SIGNAL_TYPE_APS);
            m_ExistSignalTypes.Add(SIGNAL_TYPE.SIGNAL_TYPE_CPSD);
            
        }

        #region ========= H1H2使用的 各算法信号获取 ==========
        /// <summary>
        /// 获取传递函数信号
        /// </summary>
        /// <returns></returns>
        protected TransferSignal GetTransferSignal()
        {
            // Returns the first output of transfer type, or null when there is none. The other
            // getters in this region use the same first-match rule, so if two outputs share a
            // type, only the first is ever found and updated.
            foreach (Signal oSignal in this.DesSignals)
            {
                if (oSignal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER)
                {
                    return oSignal as TransferSignal;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取相干信号
        /// </summary>
        /// <returns></returns>
        protected CoherenceSignal GetCoherenceSignal()
        {
            foreach (Signal oSignal in this.DesSignals)
            {
                if (oSignal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_COHERENCE)
                {
                    return oSignal as CoherenceSignal;
                }
            }
            return null;
        }



        /// <summary>
        /// 获取脉冲系谱信号
        /// </summary>
        /// <returns></returns>
        protected PulseSignal GetPulseSignal()
        {
            foreach (Signal oSignal in this.DesSignals)
            {
                if (oSignal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_PULSE)
                {
                    return oSignal as PulseSignal;
                }
            }
            return null;
        }

        protected TransferAmpSignal GetTransferAmpSignal()
        {
            foreach (Signal oSignal in this.DesSignals)
            {
                if (oSignal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER_AMP)
                {
                    return oSignal as TransferAmpSignal;
                }
            }
            return null;
        }

        public ApsSignal GetApsSignal()
        {
            foreach (Signal oSignal in this.DesSignals)
            {
                if (oSignal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_APS)
                {
                    return oSignal as ApsSignal;
                }
            }
            return null;
        }

        protected CpsdSignal GetCpsdSignal()
        {
            foreach (Signal oSignal in this.DesSignals)
            {
                if (oSignal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_CPSD)
                {
                    return oSignal as CpsdSignal;
                }
            }
            return null;
        }
        #endregion



        /// <summary>
        /// Reads the Impedance query value: exactly 1 enables the transfer-magnitude output, and
        /// any other number or an unparseable string disables it. Only signals created after this
        /// call see the new flag. The base initialisation runs afterwards and supplies the return
        /// value.
        /// </summary>
        public override bool InitAlgorithm()
        {
            String str = m_Query.GetDataValue("Impedance");
            int i = 0;
            if (int.TryParse(str, out i))
            {
                m_bShowAmpSignal = i == 1;
            }
            else
            {
                m_bShowAmpSignal = false;
            }
            return base.InitAlgorithm();
        }

        /// <summary>
        /// Removes every occurrence of "_trig" so that names built from trigger channels match the
        /// plain channel name. For example, "Ch1_trig" becomes "Ch1"; a name without the text is
        /// returned as it is.
        /// </summary>
        private string DelUseLessInfo(string strName)
        {
            //源信号类型为1的时候，通道名可能会多_triger
            if (strName.Contains("_trig"))
            {
                strName = strName.Replace("_trig", "");
            }
            return strName;
        }

        /// <summary>
        /// 信号重命名事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void signal_EventSignalNameChanged(object sender, SignalInfoChangeEventArgs e)
        {
            // e.strData is the text searched for inside each output name, and e.datachangesignal
            // supplies the replacement name. Both pass through DelUseLessInfo, so a trigger suffix
            // on either side does not block the match.
            string strNewChnName = e.strData;
            if (string.IsNullOrEmpty(strNewChnName))
            {
                return;
            }
            strNewChnName = this.DelUseLessInfo(strNewChnName);
            // Only the first occurrence in each output name is replaced. For example, output
            // "Ch1_Ch2(x)" with strData "Ch1_trig" and a source now named "Force" becomes
            // "Force_Ch2(x)".
            for (int i = 0; i < this.m_DesSignals.Count; i++)
            {
                string strOldSignalName = this.m_DesSignals[i].GetName();
                if (strOldSignalName.Length >= strNewChnName.Length)
                {
                    int nIndex = strOldSignalName.IndexOf(strNewChnName, 0);
                    if (strOldSignalName.IndexOf(strNewChnName, 0) != -1)
                    {

                        // The text before and after the match is kept, so the other channel's name
                        // and the bracketed localised suffix survive the rename.
                        string strPrefix = strOldSignalName.Substring(0, nIndex);
                        string strSurfix = strOldSignalName.Substring(nIndex + strNewChnName.Length);
                        string strReplaceChnName = DelUseLessInfo(e.datachangesignal.GetName());
                        string strNewSignalName = strPrefix + strReplaceChnName + strSurfix;
                        this.m_DesSignals[i].ChangeSignalName(strNewSignalName);
                    }
                }
            }
        }

        /// <summary>
        /// 创建传递函数信号
        /// </summary>
        /// <returns>成功生成的传递函数信号</returns>
        protected TransferSignal CreateTransferSignal(Signal refsignal, Signal Respondsignal)
        {
            // The name is built as reference_response(localised text) and the unit as
            // response/reference; for example, units "N" and "g" give "g/N". With null inputs the
            // signal keeps its defaults but is still initialised and added as an output, which is
            // how CreateSignal makes empty channels.
            TransferSignal transfersignal = new TransferSignal();
            if (refsignal != null && Respondsignal != null)
            {
                string strref = this.DelUseLessInfo(refsignal.GetName());
                string strrefsignal = this.DelUseLessInfo(Respondsignal.GetName());
                string strdesignalname = strref + "_" + strrefsignal + "(" + MultiLanguage.GetText(5703) + ")";
                transfersignal.ChangeSignalName(strdesignalname);
                transfersignal.InitSignal(refsignal);
                transfersignal.SetUnit(Respondsignal.GetUnit()+ @"/" + refsignal.GetUnit());

                if (transfersignal.IsAutoGetScale())
                {
                    // An auto-scaled transfer output starts with a range from 0 to the response
                    // signal's maximum.
                    transfersignal.UpdateMaxMinCoordValue(Respondsignal.GetMaxCoordValue(), 0);
                }
            }
            // Runs for every new output, including the null-input case, so each output carries its
            // own clone of the FRF parameters and the analysis block size before it is added to
            // the output list.
            InitAttriAndHeader(transfersignal);
            this.InitSignal(transfersignal);
            this.AddDesSignal(transfersignal);
            return transfersignal;
        }

        /// <summary>
        /// 创建传递函数幅值信号
        /// </summary>
        /// <returns></returns>
        protected TransferAmpSignal CreateTransferAmpSignal(Signal refsignal, Signal Respondsignal)
        {
            // Returns null without adding anything while magnitude output is disabled.
            // CreateSignal and LinkSourceSignal pass that null on, and SaveBufferData drops
            // magnitude data because no output of that type exists.
            if (!m_bShowAmpSignal)
            {
                return null;
            }

            TransferAmpSignal transferAmpsignal = new TransferAmpSignal();
            if (refsignal != null && Respondsignal != null)
            {
                string strref = this.DelUseLessInfo(refsignal.GetName());
                string strrefsignal = this.DelUseLessInfo(Respondsignal.GetName());
                string strdesignalname = strref + "_" + strrefsignal + "(" + MultiLanguage.GetText(5758) + ")";
                transferAmpsignal.ChangeSignalName(strdesignalname);
                transferAmpsignal.InitSignal(refsignal);
                transferAmpsignal.SetUnit(refsignal.GetUnit() + @"/" + Respondsignal.GetUnit());

                if (transferAmpsignal.IsAutoGetScale())
                {
                    transferAmpsignal.UpdateMaxMinCoordValue(Respondsignal.GetMaxCoordValue(), 0);
                }
            }
            InitAttriAndHeader(transferAmpsignal);
            this.InitSignal(transferAmpsignal);
            this.AddDesSignal(transferAmpsignal);
            return transferAmpsignal;
        }

        protected CoherenceSignal CreateCoherenceSignal(Signal refsignal, Signal Respondsignal)
        {
            CoherenceSignal coheresignal = new CoherenceSignal();
            if (refsignal != null && Respondsignal != null)
            {
                string strref = this.DelUseLessInfo(refsignal.GetName());
                string strrefsignal = this.DelUseLessInfo(Respondsignal.GetName());
                string strdesignalname = strref + "_" + strrefsignal + "(" + MultiLanguage.GetText(5704) + ")";
                coheresignal.ChangeSignalName(strdesignalname);
                coheresignal.InitSignal(refsignal);
                // Coherence has no unit and, when auto-scaled, a fixed range from 0 to 1.
                coheresignal.SetUnit(string.Empty);
                if (coheresignal.IsAutoGetScale())
                {
                    coheresignal.UpdateMaxMinCoordValue(1, 0);
                }
            }
            InitAttriAndHeader(coheresignal);
            this.InitSignal(coheresignal);
            this.AddDesSignal(coheresignal);
            return coheresignal;
        }

        protected PulseSignal CreatePulseSignal(Signal refsignal, Signal Respondsignal)
        {
            PulseSignal pulsesignal = new PulseSignal();
            if (refsignal != null && Respondsignal != null)
            {
                string strref = this.DelUseLessInfo(refsignal.GetName());
                string strrefsignal = this.DelUseLessInfo(Respondsignal.GetName());
                string strdesignalname = strref + "_" + strrefsignal + "(" + MultiLanguage.GetText(5705) + ")";
                pulsesignal.ChangeSignalName(strdesignalname);
                pulsesignal.InitSignal(refsignal);
                // The pulse output takes the response unit and, when auto-scaled, the response
                // signal's full minimum-to-maximum range.
                pulsesignal.SetUnit(Respondsignal.GetUnit());

                if (pulsesignal.IsAutoGetScale())
                {
                    pulsesignal.UpdateMaxMinCoordValue(Respondsignal.GetMaxCoordValue(), Respondsignal.GetMinCoordValue());
                }
            }
            InitAttriAndHeader(pulsesignal);
            this.InitSignal(pulsesignal);
            this.AddDesSignal(pulsesignal);
            return pulsesignal;
        }

        protected ApsSignal CreateApsSignal(Signal refsignal)
        {
            ApsSignal apsSignal = new ApsSignal();
            if (refsignal != null)
            {
                string strref = this.DelUseLessInfo(refsignal.GetName());
                // Named after the reference channel only, since the auto-spectrum needs no
                // response channel.
                string strdesignalname = strref + "_Aps(" + MultiLanguage.GetText(5759) + ")";
                apsSignal.ChangeSignalName(strdesignalname);

                apsSignal.InitSignal(refsignal);

                //要更新单位和最大最小值
                string sourceUnit = refsignal.GetUnit();
                string apsUnit = GetApsUnit(sourceUnit);
                apsSignal.SetUnit(apsUnit);

                if (apsSignal.IsAutoGetScale())
                {
                    // The auto-scaled range is the square of the reference maximum, matching the
                    // squared unit; a maximum of 10 gives 0 to 100.
                    apsSignal.UpdateMaxMinCoordValue(refsignal.GetMaxCoordValue() * refsignal.GetMaxCoordValue(), 0);
                }
            }

            InitAttriAndHeader(apsSignal);
            this.InitSignal(apsSignal);
            this.AddDesSignal(apsSignal);
            return apsSignal;
        }

        protected CpsdSignal CreateCpsdSignal(Signal refsignal, Signal Respondsignal)
        {
            CpsdSignal cpsdSignal = new CpsdSignal();
            if (refsignal != null && Respondsignal != null)
            {
                string strref = this.DelUseLessInfo(refsignal.GetName());
                string strrefsignal = this.DelUseLessInfo(Respondsignal.GetName());
                string strdesignalname = strref + "_" + strrefsignal + "(" + MultiLanguage.GetText(5767) + ")";
                cpsdSignal.ChangeSignalName(strdesignalname);
                cpsdSignal.InitSignal(refsignal);

                // The ini flag IsRalrevanSoft selects a fixed localised unit text instead of the
                // composed "(ref*resp)" unit.
                ObdeVio.CommonIniFile inifile = new CommonIniFile(ValteRio.HardWareCfgPath);
                bool bRalrevanSoft = inifile.ReadInt("SystemParameter", "IsRalrevanSoft", 0) != 0;

                string strCpsdUnit = bRalrevanSoft ? MultiLanguage.GetText(5780) : GetCpsdUnit(refsignal.GetUnit(), Respondsignal.GetUnit());
                cpsdSignal.SetUnit(strCpsdUnit);

                if (cpsdSignal.IsAutoGetScale())
                {
                    // The auto-scaled maximum is the product of both signals' maxima; for example,
                    // 10 and 5 give a range from 0 to 50.
                    cpsdSignal.UpdateMaxMinCoordValue(Respondsignal.GetMaxCoordValue() * refsignal.GetMaxCoordValue(), 0);
                }
            }
            InitAttriAndHeader(cpsdSignal);
            this.InitSignal(cpsdSignal);
            this.AddDesSignal(cpsdSignal);
            return cpsdSignal;
        }

        /// <summary>
        /// A unit that contains a slash is bracketed before squaring so the power applies to the
        /// whole ratio: "m/s^2" gives "(m/s^2)²", while "N" gives "N²". A null or empty unit gives
        /// an empty string.
        /// </summary>
        private static string GetApsUnit(string refUnit)
        {
            string strReturn = "";
            if (!string.IsNullOrEmpty(refUnit))
            {
                if (refUnit.Contains(@"/"))
                {
                    strReturn = "(" + refUnit + ")²";
                }
                else
                {
                    strReturn = refUnit + "²";
                }
            }
            return strReturn;
        }

        /// <summary>
        /// Returns the two units as a bracketed product; for example, "N" and "g" give "(N*g)".
        /// signal_EventUnitChanged parses exactly this shape back apart when a source unit changes.
        /// </summary>
        private static string GetCpsdUnit(string refUnit, string respondUnit)
        {
            return "(" + refUnit + "*" + respondUnit + ")";
        }

        /// <summary>
        /// 根据信号类型创建信号 用于新建通道
        /// </summary>
        /// <param name="type">信号类型</param>
        /// <returns></returns>
        public override Signal CreateSignal(int type)
        {
            // Creates an empty output of the requested kind, with no source names, units or
            // scaling. An unknown type, or a magnitude output while that output is disabled,
            // yields null.
            Signal retSignal = null;
            switch (type)
            {
                case SIGNAL_TYPE.SIGNAL_TYPE_COHERENCE:
                    {
                        retSignal = CreateCoherenceSignal(null,null);
                    }
                    break;
                case SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER:
                    {
                        retSignal = CreateTransferSignal(null,null);
                    }
                    break;
                case SIGNAL_TYPE.SIGNAL_TYPE_PULSE:
                    {
                        retSignal = CreatePulseSignal(null,null);
                    }
                    break;
                case SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER_AMP:
                    {
                        retSignal = CreateTransferAmpSignal(null, null);
                    }
                    break;
                case SIGNAL_TYPE.SIGNAL_TYPE_APS:
                    {
                        retSignal = CreateApsSignal(null);
                    }
                    break;
                case SIGNAL_TYPE.SIGNAL_TYPE_CPSD:
                    {
                        retSignal = CreateCpsdSignal(null, null);
                    }
                    break;
            }
            return retSignal;
        }
        /// <summary>
        /// 装入分析之后的配置信息后，替换输入信号
        /// </summary>
        /// <param name="ifind"></param>
        /// <returns></returns>
        public override bool RepalceSourceSignalAfterOpenRun(ILookupSignal ifind)
        {
            //基类替换源信号
            bool bResult = base.RepalceSourceSignalAfterOpenRun(ifind);

            //new 版本是没有这两个信号的，需要做兼容
            ApsSignal apsSignal = this.GetApsSignal();
            // Configurations that lack an APS or CPSD output get one here. The APS output needs a
            // modal reference source; the CPSD output needs both a reference and a non-reference
            // source. When these are missing, nothing is added.
            if (apsSignal == null && this.SourceSignals != null && this.SourceSignals.Count > 0)
            {
                // The query picks the first source flagged as modal reference.
                var firsttimesignal = (from epsignal in this.SourceSignals where epsignal.IsModalRef() select epsignal).FirstOrDefault();
                if (firsttimesignal != null)
                {
                    apsSignal = this.CreateApsSignal(firsttimesignal);
                }
            }

            CpsdSignal cpsdSignal = this.GetCpsdSignal();
            if (cpsdSignal == null && this.SourceSignals != null && this.SourceSignals.Count > 0)
            {
                var firsttimesignal = (from epsignal in this.SourceSignals where epsignal.IsModalRef() select epsignal).FirstOrDefault();
                // The first source not flagged as modal reference serves as the response for the
                // CPSD output.
                var nexttimesignal = (from epsignal in this.SourceSignals where !epsignal.IsModalRef() select epsignal).FirstOrDefault();
                if (firsttimesignal != null && nexttimesignal != null)
                {
                    cpsdSignal = this.CreateCpsdSignal(firsttimesignal, nexttimesignal);
                }
            }
            // Returns the base result; adding the APS or CPSD outputs does not change it.
            return bResult;
        }

        /// <summary>
        /// 读取到脱机记录配置信息后 用于替换源信号使用
        /// </summary>
        /// <param name="iFind"></param>
        /// <param name="sourceTimeAnalysis"></param>
        /// <param name="desTimeAnalysis"></param>
        /// <returns></returns>
        public override bool RepalceSourceSignalAfterCloneOtherRun(ILookupSignal iFind, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            //复制源信号
            base.RepalceSourceSignalAfterCloneOtherRun(iFind, sourceTimeAnalysis, desTimeAnalysis);

            //new 版本是没有这两个信号的，需要做兼容
            ApsSignal apsSignal = this.GetApsSignal();
            // Adds the missing APS and CPSD outputs as after an open. This variant ignores the
            // base result and always returns true.
            if (apsSignal == null && this.SourceSignals != null && this.SourceSignals.Count > 0)
            {
                var firsttimesignal = (from epsignal in this.SourceSignals where epsignal.IsModalRef() select epsignal).FirstOrDefault();
                if (firsttimesignal != null)
                {
                    apsSignal = this.CreateApsSignal(firsttimesignal);
                }
            }

            CpsdSignal cpsdSignal = this.GetCpsdSignal();
            if (cpsdSignal == null && this.SourceSignals != null && this.SourceSignals.Count > 0)
            {
                var firsttimesignal = (from epsignal in this.SourceSignals where epsignal.IsModalRef() select epsignal).FirstOrDefault();
                var nexttimesignal = (from epsignal in this.SourceSignals where !epsignal.IsModalRef() select epsignal).FirstOrDefault();
                if (firsttimesignal != null && nexttimesignal != null)
                {
                    cpsdSignal = this.CreateCpsdSignal(firsttimesignal, nexttimesignal);
                }
            }
            return true;
        }

        /// <summary>
        /// 打开或创建文件
        /// </summary>
        /// <param name="strDirectory"></param>
        /// <param name="bCreate"></param>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            // Files are handled only offline and only when outputs exist; the online path returns
            // without touching any operator.
            if (m_IsOnLineStatus || this.DesSignals == null || this.DesSignals.Count == 0)
            {
                return;
            }

            foreach (Signal oDesSignal in this.DesSignals)
            {
                string nSerialNumber = oDesSignal.GetSerialNumber();
                if (oDesSignal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER)
                {
                    // Transfer records are twice as long as the others because each point is an
                    // interleaved real/imaginary pair. With 1024 points, the value passed here is
                    // 8192 and 4096 for the other outputs.
                    m_TransDataOperator.SetParam(m_SampleDataCollect, 4 * m_nAnalysisSize * 2, GetInstantBlockSize(), GetSampleFreq(), 1, 0);
                    // Each output is bound to its operator whether or not anything is stored. The
                    // file itself is opened only when at least one output stores data, and bCreate
                    // chooses between creating a new file and opening an existing one.
                    oDesSignal.SetDataOperator(m_TransDataOperator);
                    if (IsStoreData())
                    {
                        m_TransDataOperator.OpenFile(strDirectory, m_FileName, m_strTransferSuffix, bCreate, false, true);
                    }
                    continue;
                }
                if (oDesSignal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_COHERENCE)
                {
                    m_CoheDataOperator.SetParam(m_SampleDataCollect, 4 * m_nAnalysisSize, GetInstantBlockSize(), GetSampleFreq(), 1, 0);

                    oDesSignal.SetDataOperator(m_CoheDataOperator);
                    if (IsStoreData())
                    {
                        m_CoheDataOperator.OpenFile(strDirectory, m_FileName, m_strCoherenceSuffix, bCreate, false, true);
                    }
                    continue;
                }
                if (oDesSignal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_PULSE)
                {
                    m_PulseDataOperator.SetParam(m_SampleDataCollect, 4 * m_nAnalysisSize, GetInstantBlockSize(), GetSampleFreq(), 1, 0);
                    oDesSignal.SetDataOperator(m_PulseDataOperator);
                    if (IsStoreData())
                    {
                        m_PulseDataOperator.OpenFile(strDirectory, m_FileName, m_strPulseSuffix, bCreate, false, true);
                    }
                    continue;
                }
                if (oDesSignal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER_AMP)
                {
                    m_TransAmpDataOperator.SetParam(m_SampleDataCollect, 4 * m_nAnalysisSize, GetInstantBlockSize(), GetSampleFreq(), 1, 0);
                    oDesSignal.SetDataOperator(m_TransAmpDataOperator);
                    if (IsStoreData())
                    {
                        m_TransAmpDataOperator.OpenFile(strDirectory, m_FileName, m_strAmpSuffix, bCreate, false, true);
                    }
                    continue;
                }
                if (oDesSignal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_APS)
                {
                    // APS and CPSD use helper methods because SaveData also calls them to create
                    // these files when they are missing.
                    CreateOrOpenApsFile(m_ApsDataOperator, oDesSignal, strDirectory, bCreate);
                    continue;
                }
                if (oDesSignal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_CPSD)
                {
                    CreateOrOpenCpsdFile(m_CpsdDataOperator, oDesSignal, strDirectory, bCreate);
                    continue;
                }
            }

            // A new file set gets fresh headers written with flag 0; for an existing set, each
            // output's header is restored from its file.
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
        /// Shared by CreateOrOpenFile and SaveData. SaveData calls it to create the APS file on
        /// demand in m_AlgDir when the data file does not exist yet.
        /// </summary>
        private void CreateOrOpenApsFile(SourceDataOperator dataOperator, Signal signal, string strDirectory, bool bCreate)
        {
            dataOperator.SetParam(m_SampleDataCollect, 4 * m_nAnalysisSize, GetInstantBlockSize(), GetSampleFreq(), 1, 0);
            signal.SetDataOperator(dataOperator);
            if (IsStoreData())
            {
                dataOperator.OpenFile(strDirectory, m_FileName, m_strApsSuffix, bCreate, false, true);
            }
        }

        /// <summary>
        /// CPSD records hold one magnitude per point, so their length matches the APS file rather
        /// than the double-length transfer file.
        /// </summary>
        private void CreateOrOpenCpsdFile(SourceDataOperator dataOperator, Signal signal, string strDirectory, bool bCreate)
        {
            int nLength = 0;
            nLength = 4 * m_nAnalysisSize;
            dataOperator.SetParam(m_SampleDataCollect, nLength, GetInstantBlockSize(), GetSampleFreq(), 1, 0);
            signal.SetDataOperator(dataOperator);
            if (IsStoreData())
            {
                dataOperator.OpenFile(strDirectory, m_FileName, m_strCpsdSuffix, bCreate, false, true);
            }
        }

        /// <summary>
        /// 数据是否正确保存 AnalysisID确认标识
        /// </summary>
        /// <param name="bCorectSaveFlag"></param>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            // For each output, writes a FileHeadInfo that describes one signal header of the
            // header type's marshalled size, then writes the signal header right after it.
            // ReadFileHeader reads the same layout back.
            for (int i = 0; i < this.DesSignals.Count; i++)
            {
                Signal oDesSignal = this.DesSignals[i];

                SourceDataOperator dataOperator = null;
                if (this.DesSignals[i].GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER)
                {
                    dataOperator = m_TransDataOperator;
                }
                else if (this.DesSignals[i].GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_COHERENCE)
                {
                    dataOperator = m_CoheDataOperator;
                }
                else if (this.DesSignals[i].GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_PULSE)
                {
                    dataOperator = m_PulseDataOperator;
                }
                else if (this.DesSignals[i].GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER_AMP)
                {
                    dataOperator = m_TransAmpDataOperator;
                }
                else if (this.DesSignals[i].GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_APS)
                {
                    dataOperator = m_ApsDataOperator;
                }
                else if (this.DesSignals[i].GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_CPSD)
                {
                    dataOperator = m_CpsdDataOperator;
                }


                // bCorectSaveFlag is stored in the head info; ReadFileHeader restores the signal
                // header only when IsFlagCorrect accepts the stored flag.
                FileHeadInfo fileinfo = new FileHeadInfo();
                fileinfo.SetSignalHeaderSize(1,
                    Marshal.SizeOf(oDesSignal.GetHeaderType()),
                    bCorectSaveFlag);

                byte[] dataheadinfo = ObjectBytesMutualConvert.ObjectToBytes(fileinfo);
                // The head info goes at offset 0, and the signal header follows at an offset equal
                // to the head info's byte length.
                dataOperator.WriteHeadData(0, dataheadinfo, 0, dataheadinfo.Length);

                byte[] designalheader = ObjectBytesMutualConvert.ObjectToBytes(oDesSignal.GetHeader());
                dataOperator.WriteHeadData(dataheadinfo.Length,
                    designalheader, 0, designalheader.Length);
            }
        }

        /// <summary>
        /// 读取文件头
        /// </summary>
        private void ReadFileHeader()
        {
            // Reads the fixed-size FileHeadInfo at the start of each output file. When its flag
            // checks out, it reads GetSignalHeaderSize bytes starting at GetHeadInfoSize and
            // installs a clone as the output's header; a failed check leaves the in-memory header
            // untouched.
            for (int i = 0; i < this.DesSignals.Count; i++)
            {
                Signal oDesSignal = this.DesSignals[i];
                SourceDataOperator dataOperator = null;
                if (this.DesSignals[i].GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER)
                {
                    dataOperator = m_TransDataOperator;
                }
                else if (this.DesSignals[i].GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_COHERENCE)
                {
                    dataOperator = m_CoheDataOperator;
                }
                else if (this.DesSignals[i].GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_PULSE)
                {
                    dataOperator = m_PulseDataOperator;
                }
                else if (this.DesSignals[i].GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER_AMP)
                {
                    dataOperator = m_TransAmpDataOperator;
                }
                else if (this.DesSignals[i].GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_APS)
                {
                    dataOperator = m_ApsDataOperator;
                }
                else if (this.DesSignals[i].GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_CPSD)
                {
                    dataOperator = m_CpsdDataOperator;
                }

                
                FileHeadInfo fileHead = new FileHeadInfo();
                // Marshal.SizeOf gives the byte size of FileHeadInfo, so the read covers exactly
                // the head info that SaveFileHeader wrote at offset 0.
                int nLen = Marshal.SizeOf(typeof(FileHeadInfo));
                byte[] dataHeadinfo = new byte[nLen];
                dataOperator.ReadHeadData(dataHeadinfo, 0, dataHeadinfo.Length);
                fileHead = ObjectBytesMutualConvert.BytesToObject(
                    dataHeadinfo, 0, dataHeadinfo.Length, fileHead.GetType()) as FileHeadInfo;


                if (fileHead != null && fileHead.IsFlagCorrect())
                {
                    byte[] signaldata = new byte[fileHead.GetSignalHeaderSize()];
                    dataOperator.ReadHeadData(signaldata, fileHead.GetHeadInfoSize(), signaldata.Length);
                    // The bytes are converted back into the output's own header type, and a clone
                    // is installed rather than the object built from the file bytes.
                    SignalHeader header = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(signaldata, 0, signaldata.Length, oDesSignal.GetHeaderType());
                    this.DesSignals[i].SetHeader(header.Clone());
                }
            }
        }

        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            //请调用基类
            XmlNode oFrfAlgParamNode = node.SelectSingleNode("FrfAlgParam");
            // The FRF parameter block is optional; without it, m_FRFAlgParam keeps its current
            // values.
            if (oFrfAlgParamNode != null)
            {
                m_FRFAlgParam.ReadAlgParam(oFrfAlgParamNode);
            }
            ExtFun.GetValue(node, "FileName", ref m_FileName);
            ExtFun.GetValue(node, XML_PULSESUFFIX, ref m_strPulseSuffix);
            ExtFun.GetValue(node, XML_TRANSFERSUFFIX, ref m_strTransferSuffix);
            ExtFun.GetValue(node, XML_COHERENCESUFFIX, ref m_strCoherenceSuffix);
            ExtFun.GetValue(node, XML_APSSUFFIX, ref m_strApsSuffix);
            // An empty APS or CPSD suffix falls back to the class default, so a configuration
            // without these elements still yields distinct file names.
            if (string.IsNullOrEmpty(m_strApsSuffix))
            {
                m_strApsSuffix = ApsSuffix;
            }
            ExtFun.GetValue(node, XML_CPSDSUFFIX, ref m_strCpsdSuffix);
            if (string.IsNullOrEmpty(m_strCpsdSuffix))
            {
                m_strCpsdSuffix = CpsdSuffix;
            }
            ExtFun.GetValue(node, XML_ANALYSISSIZE, ref m_nAnalysisSize);
            // The base loader runs last, after the file name, suffixes and block size are in
            // place.
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        public override void SaveAlgorithm(XmlElement node)
        {
            // Writes the file name, all six suffixes and the block size as child elements, then
            // the FRF parameters under their own element, before the base class adds its data.
            ExtFun.AddChild(node, "FileName", m_FileName);
            ExtFun.AddChild(node, XML_PULSESUFFIX, m_strPulseSuffix);
            ExtFun.AddChild(node, XML_AMPSUFFIX, m_strAmpSuffix);
            ExtFun.AddChild(node, XML_TRANSFERSUFFIX, m_strTransferSuffix);
            ExtFun.AddChild(node, XML_COHERENCESUFFIX, m_strCoherenceSuffix);
            ExtFun.AddChild(node, XML_APSSUFFIX, m_strApsSuffix);
            ExtFun.AddChild(node, XML_CPSDSUFFIX, m_strCpsdSuffix);
            ExtFun.AddChild(node, XML_ANALYSISSIZE, m_nAnalysisSize);
            // LoadDHAlgorithm looks up this element by the same FrfAlgParam name.
            XmlElement oFrfAlgParam = node.OwnerDocument.CreateElement("FrfAlgParam");
            m_FRFAlgParam.SaveAlgParam(oFrfAlgParam);
            node.AppendChild(oFrfAlgParam);
            base.SaveAlgorithm(node);
        }

        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            // The base clone is cast back to FRFAlgorithm, and the FRF-specific settings and this
            // file name are copied onto it. The native helpers are nulled so the forced rebuild in
            // PrepareAlgModule has nothing to release and creates fresh ones for the clone. The
            // clone then opens or creates its files in strDirectory.
            FRFAlgorithm tempAlgorithm = (FRFAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            tempAlgorithm.m_FRFAlgParam = this.m_FRFAlgParam.Clone();
            tempAlgorithm.m_strCoherenceSuffix = this.m_strCoherenceSuffix;
            tempAlgorithm.m_strPulseSuffix = this.m_strPulseSuffix;
            tempAlgorithm.m_strTransferSuffix = this.m_strTransferSuffix;
            tempAlgorithm.m_strApsSuffix = this.m_strApsSuffix;
            tempAlgorithm.m_strCpsdSuffix = this.m_strCpsdSuffix;
            tempAlgorithm.m_FileName = this.m_FileName;
            tempAlgorithm.m_nAnalysisSize = this.m_nAnalysisSize;
            tempAlgorithm.m_CPSD = null;
            tempAlgorithm.m_RealAverage = null;
            
            tempAlgorithm.PrepareAlgModule(false,true);
            tempAlgorithm.CreateOrOpenFile(strDirectory, bNew);
            return tempAlgorithm;
        }

        public override void CloseFile()
        {
            // Closes the files first, then releases the native kernel object, the CPSD helper and
            // the averager. PrepareFRFAlg has to run again before more blocks can be processed,
            // because UpdateDataSource returns early once the kernel id is -1.
            base.CloseFile();
            m_PulseDataOperator.CloseFile();
            m_CoheDataOperator.CloseFile();
            m_TransDataOperator.CloseFile();
            this.m_TransAmpDataOperator.CloseFile();
            this.m_ApsDataOperator.CloseFile();
            this.m_CpsdDataOperator.CloseFile();

            // 释放工作区指针
            EraseObj();

            // 释放main对象
            DisposeCPSD();

            DisposeRealAverage();
        }

        public override void DelAllFile()
        {
            // Deletes the six output files through their operators, then lets the base class
            // remove its own files.
            if (m_PulseDataOperator != null)
            {
                m_PulseDataOperator.DelFile();
            }
            if (m_CoheDataOperator != null)
            {
                m_CoheDataOperator.DelFile();
            }
            if (m_TransDataOperator != null)
            {
                m_TransDataOperator.DelFile();
            }
            if (m_TransAmpDataOperator != null)
            {
                m_TransAmpDataOperator.DelFile();
            }
            if (m_ApsDataOperator != null)
            {
                m_ApsDataOperator.DelFile();
            }
            if (m_CpsdDataOperator != null)
            {
                m_CpsdDataOperator.DelFile();
            }
            base.DelAllFile();
        }

        /// <summary>
        /// 将复数转换为float  abs(1/(1+jw)); 频响函数或显示幅值谱的计算方法
        /// </summary>
        /// <param name="fltTransfer"></param>
        /// <returns></returns>
        private float[] ConvertComplexTofloat(float[] fltTransfer, int nAnalysisBlockSize)
        {
            // fmsingleCh=sqrt(RealTrans^2+ImgTrans^2);
            float[] fltData = new float[nAnalysisBlockSize];
            // For each point j, the values at 2j and 2j+1 give the magnitude, and the stored value
            // is its reciprocal. For example, a pair of 3 and 4 has magnitude 5 and yields 0.2.
            double dltTemp = 0;
            for (int j = 0; j < nAnalysisBlockSize; j++)
            {
                dltTemp = Math.Sqrt(fltTransfer[j * 2] * fltTransfer[j * 2] + fltTransfer[j * 2 + 1] * fltTransfer[j * 2 + 1]);

                // A magnitude below 1e-10 is written as 0 instead of being inverted, which avoids
                // dividing by zero or producing huge values for empty bins.
                if (Math.Abs(dltTemp) < 0.0000000001)
                {
                    dltTemp = 0;
                }
                else
                {
                    dltTemp = 1 / dltTemp;
                }
                fltData[j] = (float) dltTemp;
            }
            return fltData;
        }

        /// <summary>
        /// 获取是否需要多个数据计算平均 激励或脉冲系谱计算,用hmt展示才用
        /// </summary>
        /// <returns></returns>
        private bool GetNeedMultiCalc()
        {
            if (m_bIsSingleInput)//输入输出都有才用的到
            {
                return false;
            }
            // FRFDataCalcType 1 always uses precomputed blocks, 2 uses them only offline, and any
            // other value uses the native kernel; an unparseable string counts as 0 because
            // TryParse leaves the value at 0.
            String strFrfDataCalcType = m_Query.GetDataValue("FRFDataCalcType");
            int nFrfDataCalcType = 0;
            int.TryParse(strFrfDataCalcType, out nFrfDataCalcType);
            if (nFrfDataCalcType == 1)
            {
                return true;
            }
            else if (nFrfDataCalcType == 2	//表示包络，需要用多块计算 
                    && !m_IsOnLineStatus)   //脱机需要用多块计算
            {
                return true;
            }
            return false;
        }

        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // The lock keeps block processing and updates to m_nLastCalIndex from overlapping when
            // several sources raise data events.
            lock (obj)
            {
                Signal oSignal = args.datachangesignal;
                // Blocks are processed only for a change on one of this algorithm's own sources,
                // only once a native kernel id of 0 or more exists, and only while all sources
                // share one sample rate.
                if (!IsExistSourceSignal(oSignal) || (m_nAlgorithmClassId < 0) || !IsAllSourceSignalFreqSame())
                {
                    return;
                }
                // Any exception thrown inside ends processing for this call without advancing
                // m_nLastCalIndex or raising data events.
                try
                {
                    // Only the first source's buffer decides how far to process; ReadSourceData
                    // still rejects a block if any source has too few points for it.
                    int nMaxBufferBlockCount = SourceSignals[0].GetBufferMaxBlockIndex();

                    if (m_nLastCalIndex > nMaxBufferBlockCount)
                    {
                        return;
                    }
                    // Every block from the next unprocessed index up to the newest is handled in
                    // order. For example, with m_nLastCalIndex 3 and a newest index of 5, blocks
                    // 3, 4 and 5 are computed and the index becomes 6.
                    for (int nBlockIndex = m_nLastCalIndex; nBlockIndex <= nMaxBufferBlockCount; nBlockIndex++)
                    {
                        // Transfer type 4 takes its results from the m_Hv dictionaries; every
                        // other type goes through the reference/response path.
                        if (m_FRFAlgParam.m_nTransType == 4)
                        {
                            //HV计算
                            DealHVData(nBlockIndex);
                        }
                        else
                        {
                            DealH1H2TransTypeData(nBlockIndex);
                        }
                    }
                    // The index advances even past blocks that produced no output, so those blocks
                    // are not retried on the next event.
                    m_nLastCalIndex = nMaxBufferBlockCount + 1;

                    // Listeners are notified once per call, after the whole range is done, rather
                    // than once per block.
                    foreach (Signal designal in m_DesSignals)
                    {
                        designal.FireDataChangedEvent(false);
                    }              
                }
                catch { }
            }
        }

        /// <summary>
        /// Reads the block and updates the APS and CPSD outputs first. It then gets the transfer,
        /// coherence and pulse arrays either from the native kernel or from the m_dt dictionaries,
        /// and pushes each available array to its output buffer and, when storing, to its file.
        /// </summary>
        private void DealH1H2TransTypeData(int blockIndex)
        {
            bool bNeedMultiCalc = GetNeedMultiCalc();
            bool bIsCalTransfer = false;
            bool bIsCalCohe = false;
            bool bIsCalPulse = false;
            int nTransLen = 0;
            int nCoheLen = 0;
            int nPulseLen = 0;

            bool bReved = ReadSourceData(blockIndex);
            // A block with too few points in any source produces no output at all, not even APS or
            // CPSD.
            if (!bReved)
            {
                return;
            }
            // APS and CPSD are computed from the raw arrays in both modes, before the choice
            // between the kernel and the dictionaries.
            SaveApsSigalData(blockIndex);//求自谱
            SaveCpsdSigalData(blockIndex);//求互功率谱

            // These hold references to either the reused kernel buffers or the dictionary arrays;
            // nothing is copied here.
            float[] transdata = null;
            float[] cohedata = null;
            float[] pulsedata = null;

            if (!bNeedMultiCalc)
            {
                // Buffers are reused across blocks and reallocated only after the analysis size
                // changes; the transfer buffer needs two floats per point.
                if (m_TransferBuffer == null || m_TransferBuffer.Length != m_nAnalysisSize * 2)
                {
                    m_TransferBuffer = new float[m_nAnalysisSize * 2];
                }
                if (m_CoherBuffer == null || m_CoherBuffer.Length != m_nAnalysisSize)
                {
                    m_CoherBuffer = new float[m_nAnalysisSize];
                }
                if (m_PluseBuffer == null || m_PluseBuffer.Length != m_nAnalysisSize)
                {
                    m_PluseBuffer = new float[m_nAnalysisSize];
                }
                // The kernel takes the response array before the reference array. RebackChanged
                // can later step it back one block with Arithmetic.BackBlock.
                bool bSuccessed = Arithmetic.AnalyzeArithmetic(m_nAlgorithmClassId, m_RepYVal, m_RefYVal, m_nAnalysisSize);
                if (!bSuccessed)
                {
                    return;
                }
                // Each result is fetched separately, with the same threshold from the FFT
                // parameters, and its length comes back through the ref argument. A false return
                // skips only that one output for this block.
                bIsCalTransfer = Arithmetic.GetArithmeticData(m_nAlgorithmClassId, Arithmetic.ARITHMETIC_DT_TRANSFER, m_TransferBuffer, ref nTransLen, m_FRFAlgParam.m_FFTAlgParam.m_fltGeZhi);
                bIsCalCohe = Arithmetic.GetArithmeticData(m_nAlgorithmClassId, Arithmetic.ARITHMETIC_DT_COHE, m_CoherBuffer, ref nCoheLen, m_FRFAlgParam.m_FFTAlgParam.m_fltGeZhi);
                bIsCalPulse = Arithmetic.GetArithmeticData(m_nAlgorithmClassId, Arithmetic.ARITHMETIC_DT_IMPLUSE, m_PluseBuffer, ref nPulseLen, m_FRFAlgParam.m_FFTAlgParam.m_fltGeZhi);

                transdata = m_TransferBuffer;
                cohedata = m_CoherBuffer;
                pulsedata = m_PluseBuffer;
            }
            else
            {
                // In precomputed mode, a block without a dictionary entry skips that output, and
                // lengths come from the stored arrays.
                if (m_dtTransfer.ContainsKey(blockIndex))
                {
                    bIsCalTransfer = true;
                    transdata = m_dtTransfer[blockIndex];
                    nTransLen = transdata.Length;
                }
                if (m_dtCohe.ContainsKey(blockIndex))
                {
                    bIsCalCohe = true;
                    cohedata = m_dtCohe[blockIndex];
                    nCoheLen = cohedata.Length;
                }
                if (m_dtPulse.ContainsKey(blockIndex))
                {
                    bIsCalPulse = true;
                    pulsedata = m_dtPulse[blockIndex];
                    nPulseLen = pulsedata.Length;
                }
            }




            if (bIsCalTransfer)
            {
                // The buffer gets nTransLen/2 points because the transfer array interleaves real
                // and imaginary parts, while the file receives all nTransLen floats. For example,
                // 2048 floats become 1024 displayed points.
                SaveBufferData(SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER, blockIndex, nTransLen / 2, transdata);
                if (IsStore())
                {
                    SaveData(SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER, blockIndex, transdata, nTransLen);
                }


                // The magnitude output is derived from this same transfer array, so it exists only
                // for blocks that produced a transfer result.
                if (m_bShowAmpSignal)
                {
                    // A new magnitude array is allocated for every block and handed to the buffer
                    // and file.
                    float[] AmpTransdata = ConvertComplexTofloat(transdata, nTransLen / 2);
                    this.SaveBufferData(SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER_AMP, blockIndex, nTransLen / 2, AmpTransdata);
                    if (IsStore())
                    {
                        SaveData(SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER_AMP, blockIndex, AmpTransdata, nTransLen / 2);
                    }
                    AmpTransdata = null;
                }
            }

            if (bIsCalCohe)
            {
                SaveBufferData(SIGNAL_TYPE.SIGNAL_TYPE_COHERENCE, blockIndex, nCoheLen, cohedata);
                if (IsStore())
                {
                    SaveData(SIGNAL_TYPE.SIGNAL_TYPE_COHERENCE, blockIndex, cohedata, nCoheLen);
                }
                cohedata = null;
            }

            if (bIsCalPulse)
            {
                SaveBufferData(SIGNAL_TYPE.SIGNAL_TYPE_PULSE, blockIndex, nPulseLen, pulsedata);
                if (IsStore())
                {
                    SaveData(SIGNAL_TYPE.SIGNAL_TYPE_PULSE, blockIndex, pulsedata, nPulseLen);
                }
                pulsedata = null;
            }
        }

        /// <summary>
        /// 计算并保存自谱信号数据
        /// </summary>
        /// <param name="blockIndex"></param>
        private void SaveApsSigalData(int blockIndex)
        {
            // Returns early when there is no APS output or no modal reference source. Otherwise,
            // the reference array read for this block becomes a force auto-spectrum, using the
            // reference window parameters and that source's sample rate.
            ApsSignal aps = this.GetApsSignal();
            if (aps == null)
            {
                return;
            }
            bool bIsTrigSignal = false;

            Signal oTrigSignal = null;
            foreach (Signal sourceSinal in this.SourceSignals)
            {
                TrigTimeSignal trigsignal = sourceSinal as TrigTimeSignal;
                if (trigsignal.IsModalRef())
                {
                    oTrigSignal = trigsignal;
                    bIsTrigSignal = true;
                    break;
                }
            }
            if (!bIsTrigSignal)
            {
                return;
            }

            WindowParam refWindowParam = this.m_FRFAlgParam.m_RefWindowParam;
            WIN_TYPE nWinType = refWindowParam.m_nWinType;
            float fltStartWinWidth = refWindowParam.m_fltStartWinWidth;
            float fltEndWinWidth = refWindowParam.m_fltEndWinWidth;
            float oSampleFreq = oTrigSignal.GetSampleFreq();
            float[] fAutoSpecValue;
            float[] apsData = Arithmetic.GetForceAutoSpec(m_RefYVal, nWinType, fltStartWinWidth, fltEndWinWidth, oSampleFreq, out fAutoSpecValue);
            // The new spectrum is fed to the averager, and the averaged result is written back
            // into the same array, so what is saved is the running average rather than this block
            // alone.
            m_RealAverage.SetOrginalData(apsData);
            m_RealAverage.GetAverageData(apsData);

            if (apsData == null || apsData.Length == 0)
            {
                return;
            }
            int nApsLen = apsData.Length;

            SaveBufferData(SIGNAL_TYPE.SIGNAL_TYPE_APS, blockIndex, nApsLen, apsData);
            if (IsStore())
            {
                SaveData(SIGNAL_TYPE.SIGNAL_TYPE_APS, blockIndex, apsData, nApsLen);
            }
        }

        private void SaveCpsdSigalData(int blockIndex)
        {

            // Computes the cross spectrum of the reference and response arrays with the CPSD
            // helper; a null result leaves the output unchanged for this block.
            CpsdSignal cpsd = this.GetCpsdSignal();
            if (cpsd == null)
            {
                return;
            }
            fcomplex[] cpsdfcomplex = m_CPSD.CalcCPSD(m_RefYVal, m_RepYVal);
            if (cpsdfcomplex == null)
            {
                return;
            }
            // The magnitude buffer is reused across blocks and reallocated only when the analysis
            // size changes.
            if (m_CPSDBuffer == null || m_CPSDBuffer.Length != m_nAnalysisSize)
            {
                m_CPSDBuffer = new float[m_nAnalysisSize];
            }
            // Magnitudes are multiplied by the frequency resolution. At 2048 Hz with 1024 points
            // the resolution is 2 Hz, so every value doubles.
            m_CPSD.GetAmp(m_CPSDBuffer);
            float fltresulation = this.GetSampleFreq() / m_nAnalysisSize;
            for (int i = 0; i < m_nAnalysisSize; i++)
            {
                m_CPSDBuffer[i] *= fltresulation;
            }

            SaveBufferData(SIGNAL_TYPE.SIGNAL_TYPE_CPSD, blockIndex, m_nAnalysisSize, m_CPSDBuffer);
            if (IsStore())
            {
                SaveData(SIGNAL_TYPE.SIGNAL_TYPE_CPSD, blockIndex, m_CPSDBuffer, m_nAnalysisSize);
            }
        }

        /// <summary>
        /// Reads m_nAnalysisSize points of the block from every source into the reference or
        /// response arrays, and returns false as soon as one read is short. With several
        /// non-reference sources, each overwrites m_RepYVal, so the last one in SourceSignals is
        /// used.
        /// </summary>
        private bool ReadSourceData(int blockIndex)
        {
            bool bIsOk = true;


            //Trig  模态 参考信号
            foreach (Signal sourceSinal in this.SourceSignals)
            {
                TrigTimeSignal trigsignal = sourceSinal as TrigTimeSignal;
                if (trigsignal.IsModalRef())
                {
                    // ReadBlockDataFromBuffer reports how many points it read; anything less than
                    // a full block fails the whole block.
                    int nLen = trigsignal.ReadBlockDataFromBuffer(blockIndex, 0, this.m_nAnalysisSize, ref this.m_RefYVal, ref this.m_RefXVal);
                    if (nLen == m_nAnalysisSize)
                    {
                        continue;
                    }
                    else
                    {
                        bIsOk = false;
                        break;
                    }
                }
                else
                {
                    int nLen1 = trigsignal.ReadBlockDataFromBuffer(blockIndex, 0, this.m_nAnalysisSize, ref this.m_RepYVal, ref this.m_RepXVal);
                    if (nLen1 != m_nAnalysisSize)
                    {
                        bIsOk = false;
                        break;
                    }
                }
            }
            return bIsOk;
        }

        /// <summary>
        /// 传递函数的计算数据的Key 主要是在LMS统一V4查看数据使用
        /// </summary>
        /// <returns>传递函数文件的时间块号序列,以","逗号分隔</returns>
        private string GetKeyValue()
        {
            // Joins the transfer dictionary keys with commas and trims the trailing comma: keys 0,
            // 1 and 5 give "0,1,5", and an empty dictionary gives an empty string.
            string strKeyValue = string.Empty;
            int[] keys = m_dtTransfer.Keys.ToArray();
            for (int i = 0; i < keys.Length; i++)
            {
                strKeyValue += keys[i] + ",";
            }
            if (!string.IsNullOrEmpty(strKeyValue))
            {
                strKeyValue = strKeyValue.Substring(0, strKeyValue.Length - 1);
            }
            return strKeyValue;
        }

        /// <summary>
        /// Undoes the most recent block. The index drops by one; in kernel mode, the native kernel,
        /// averager and CPSD helper step back; and that block is removed from every output buffer
        /// and, when storing, from the files. For example, with m_nLastCalIndex 6, block 5 is
        /// removed and is computed again on the next data event.
        /// </summary>
        public void RebackChanged(bool bIsReBack)
        {
            if (!bIsReBack) return;
            m_nLastCalIndex--;
            if (!GetNeedMultiCalc())
            {
                Arithmetic.BackBlock(m_nAlgorithmClassId);
                m_RealAverage.RebackData();
                m_CPSD.BackBlock();
            }
            foreach (Signal signal in this.DesSignals)
            {
                // Both the in-memory block and, when storing, the file copy are removed, so
                // buffers and files stay in step for the recomputation.
                DelBufferData(signal, m_nLastCalIndex);
                if (this.IsStore())
                {
                    DelData(signal.GetSignalType(), m_nLastCalIndex);
                }
            }
            foreach (Signal designal in m_DesSignals)
            {
                designal.FireDataChangedEvent(false);
            }
        }

        /// <summary>
        /// Stores into the first output of the given type, first computing that output's x axis for
        /// the given number of points. If no such output exists, for example while magnitude output
        /// is disabled, the data are dropped.
        /// </summary>
        private void SaveBufferData(int nSignalType, int nBlockIndex, int nAnalysisFFTBlockSize, float[] fltData)
        {
            Signal oDesSignal = null;
            foreach (Signal designal in m_DesSignals)
            {
                if (designal.GetSignalType() == nSignalType)
                {
                    oDesSignal = designal;
                    break;
                }
            }
            if (oDesSignal == null)
            {
                return;
            }
            float[] xAxis = null;
            // The x axis is recomputed on every call from the output's own settings for exactly
            // this many points.
            oDesSignal.CalXData(0, nAnalysisFFTBlockSize, ref xAxis);
            oDesSignal.SaveBlockDataToBuffer(nBlockIndex, nAnalysisFFTBlockSize, fltData, xAxis,false,false);
        }

        private void DelBufferData(Signal oDesSignal, int nBlockIndex)
        {
            oDesSignal.DelBufferBlockData(nBlockIndex);
        }

        /// <summary>
        /// Writes through the operators of the algorithm that GetSaveDataAlgorithm(false) returns,
        /// which need not be this instance. An unknown type, or no such algorithm, returns 0.
        /// </summary>
        public long SaveData(int nSignalType, int nBlockIndex, float[] buffer, int count)
        {
            FRFAlgorithm tempAlgorithm = GetSaveDataAlgorithm(false) as FRFAlgorithm;

            if (tempAlgorithm == null)
            {
                return 0;
            }
            else
            {
                if (nSignalType == SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER)
                {
                    return tempAlgorithm.m_TransDataOperator.SaveBlockData(nBlockIndex, buffer, count, 0);
                }
                else if (nSignalType == SIGNAL_TYPE.SIGNAL_TYPE_COHERENCE)
                {
                    return tempAlgorithm.m_CoheDataOperator.SaveBlockData(nBlockIndex, buffer, count, 0);
                }
                else if (nSignalType == SIGNAL_TYPE.SIGNAL_TYPE_PULSE)
                {
                    return tempAlgorithm.m_PulseDataOperator.SaveBlockData(nBlockIndex, buffer, count, 0);
                }
                else if (nSignalType == SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER_AMP)
                {
                    return tempAlgorithm.m_TransAmpDataOperator.SaveBlockData(nBlockIndex, buffer, count, 0);
                }
                else if (nSignalType == SIGNAL_TYPE.SIGNAL_TYPE_APS)
                {
                    var dataOperator = tempAlgorithm.m_ApsDataOperator;
                    // APS and CPSD files are created on demand in m_AlgDir when the operator's
                    // data file is missing, using this instance's output signal.
                    if (!File.Exists(dataOperator.DataFilePath))
                    {
                        CreateOrOpenApsFile(dataOperator, this.GetApsSignal(), m_AlgDir, true);
                    }
                    return dataOperator.SaveBlockData(nBlockIndex, buffer, count, 0);
                }
                else if (nSignalType == SIGNAL_TYPE.SIGNAL_TYPE_CPSD)
                {
                    var dataOperator = tempAlgorithm.m_CpsdDataOperator;
                    if (!File.Exists(dataOperator.DataFilePath))
                    {
                        CreateOrOpenCpsdFile(dataOperator, this.GetCpsdSignal(), m_AlgDir, true);
                    }
                    return dataOperator.SaveBlockData(nBlockIndex, buffer, count, 0);
                }
                return 0;
            }
        }

        /// <summary>
        /// Resizes the chosen file by block count, passing nBlockIndex to
        /// SetFileSizeBaseBlockCount, on the same saving algorithm that SaveData uses.
        /// RebackChanged passes the block it has just removed.
        /// </summary>
        public long DelData(int nSignalType, int nBlockIndex)
        {
            FRFAlgorithm tempAlgorithm = GetSaveDataAlgorithm(false) as FRFAlgorithm;

            if (tempAlgorithm == null)
            {
                return 0;
            }
            else
            {
                if (nSignalType == SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER)
                {
                    return tempAlgorithm.m_TransDataOperator.SetFileSizeBaseBlockCount(nBlockIndex, 0);
                }
                else if (nSignalType == SIGNAL_TYPE.SIGNAL_TYPE_COHERENCE)
                {
                    return tempAlgorithm.m_CoheDataOperator.SetFileSizeBaseBlockCount(nBlockIndex, 0);
                }
                else if (nSignalType == SIGNAL_TYPE.SIGNAL_TYPE_PULSE)
                {
                    return tempAlgorithm.m_PulseDataOperator.SetFileSizeBaseBlockCount(nBlockIndex, 0);
                }
                else if (nSignalType == SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER_AMP)
                {
                    return tempAlgorithm.m_TransAmpDataOperator.SetFileSizeBaseBlockCount(nBlockIndex, 0);
                }
                else if (nSignalType == SIGNAL_TYPE.SIGNAL_TYPE_APS)
                {
                    return tempAlgorithm.m_ApsDataOperator.SetFileSizeBaseBlockCount(nBlockIndex, 0);
                }
                else if (nSignalType == SIGNAL_TYPE.SIGNAL_TYPE_CPSD)
                {
                    return tempAlgorithm.m_CpsdDataOperator.SetFileSizeBaseBlockCount(nBlockIndex, 0);
                }
                return 0;
            }
        }

        /// <summary>
        /// 有一个需要保存文件  就认为需要保存
        /// </summary>
        /// <returns></returns>
        protected bool IsStore()
        {
            foreach (Signal oDesSignal in this.DesSignals)
            {
                if (oDesSignal.IsStoreData())
                {
                    return true;
                }
            }
            return false;
        }

        #region============== HV的计算 ================

        /// <summary>
        /// True as soon as one output stores data. CreateOrOpenFile, the APS and CPSD file helpers,
        /// and ChangeSaveFileStatus use it to decide whether files are opened at all.
        /// </summary>
        private bool IsStoreData()
        {
            foreach (Signal oSignal in this.DesSignals)
            {
                if (oSignal.IsStoreData())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Both out values stay null for any type outside the six FRF outputs, or when the cast
        /// fails, so callers must check them before use.
        /// </summary>
        private void GetAttriAndHeader(Signal basesignal, out TransferAttri attri, out TransferHeader header)
        {
            attri = null;
            header = null;
            switch (basesignal.GetSignalType())
            {
                case SIGNAL_TYPE.SIGNAL_TYPE_PULSE:
                    {
                        PulseSignal signal = basesignal as PulseSignal;
                        if (signal != null)
                        {
                            attri = signal.GetTransferAttri();
                            header = signal.GetTransferHeader();
                        }
                    }
                    break;
                case SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER:
                    {
                        TransferSignal signal = basesignal as TransferSignal;
                        if (signal != null)
                        {
                            attri = signal.GetTransferAttri();
                            header = signal.GetTransferHeader();
                        }
                    }
                    break;
                case SIGNAL_TYPE.SIGNAL_TYPE_COHERENCE:
                    {
                        CoherenceSignal signal = basesignal as CoherenceSignal;
                        if (signal != null)
                        {
                            attri = signal.GetTransferAttri();
                            header = signal.GetTransferHeader();
                        }
                    }
                    break;
                case SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER_AMP:
                    {
                        TransferAmpSignal signal = basesignal as TransferAmpSignal;
                        if (signal != null)
                        {
                            attri = signal.GetTransferAttri();
                            header = signal.GetTransferHeader();
                        }
                    }
                    break;
                case SIGNAL_TYPE.SIGNAL_TYPE_APS:
                    {
                        ApsSignal signal = basesignal as ApsSignal;
                        if (signal != null)
                        {
                            attri = signal.GetTransferAttri();
                            header = signal.GetTransferHeader();
                        }
                    }
                    break;
                case SIGNAL_TYPE.SIGNAL_TYPE_CPSD:
                    {
                        CpsdSignal signal = basesignal as CpsdSignal;
                        if (signal != null)
                        {
                            attri = signal.GetTransferAttri();
                            header = signal.GetTransferHeader();
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Gives the output a clone of the FRF parameters and the transfer type, then copies modal
        /// info and window parameters from each trigger source. The modal reference fills the
        /// reference fields; the other sources fill the response fields.
        /// </summary>
        protected override void InitAttriAndHeader(Signal basesignal)
        {
            base.InitAttriAndHeader(basesignal);
            
            //更新频响函数分析参数和窗参数
            TransferAttri desAttri;
            TransferHeader desHeader;
            this.GetAttriAndHeader(basesignal, out desAttri,out desHeader);
            if (desAttri != null && desHeader != null)
            {
                // Each output gets its own clone, so later writes to m_FRFAlgParam do not change
                // parameters already attached to outputs.
                desAttri.m_FRFAlgParam = m_FRFAlgParam.Clone();
                desHeader.m_nTransType = m_FRFAlgParam.m_nTransType;

                foreach (Signal signal in this.SourceSignals)
                {
                    TrigTimeSignal trigsignal = signal as TrigTimeSignal;
                    if (trigsignal != null)
                    {
                        if (trigsignal.IsModalRef())
                        {
                            desAttri.m_RefModalInfo = trigsignal.GetModalParam().Clone();
                            desHeader.m_RefModalInfo = trigsignal.GetModalParam().Clone();

                            // The source's window is also written back into m_FRFAlgParam, so the
                            // next PrepareFRFAlg builds its windows from the sources' current
                            // settings.
                            desAttri.m_FRFAlgParam.m_RefWindowParam = trigsignal.GetTrigTimeAttri().m_WindowParam.Clone();
                            m_FRFAlgParam.m_RefWindowParam = trigsignal.GetTrigTimeAttri().m_WindowParam.Clone();
                        }
                        else
                        {
                            desAttri.m_ModalParam = trigsignal.GetModalParam().Clone();
                            desHeader.m_ModalParam = trigsignal.GetModalParam().Clone();
                            
                            desAttri.m_FRFAlgParam.m_FFTAlgParam.m_WindowParam = trigsignal.GetTrigTimeAttri().m_WindowParam.Clone();
                            m_FRFAlgParam.m_FFTAlgParam.m_WindowParam = trigsignal.GetTrigTimeAttri().m_WindowParam.Clone();
                        }
                    }
                }
            }
            // The block size is set even when the signal has no attributes or header.
            basesignal.SetAnalysisBlockSize(m_nAnalysisSize);
        }

        /// <summary>
        /// 准备分析模块
        /// </summary>
        /// <param name="bDelFileData">是否删除分析文件暂存的数据</param>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // Restarts block processing at 0 and forces a rebuild of the native objects,
            // optionally clears stored data, and then runs the base preparation.
            m_nLastCalIndex = 0;
            PrepareFRFAlg(true);
            if (bDelFileData)
            {
                // Stored data are cleared only on request; Clone and LinkSourceSignal pass false
                // and keep existing file contents.
                m_TransDataOperator.ClearData();
                m_CoheDataOperator.ClearData();
                m_PulseDataOperator.ClearData();
                m_TransAmpDataOperator.ClearData();
                m_ApsDataOperator.ClearData();
                m_CpsdDataOperator.ClearData();
            }
            base.PrepareAlgModule(bDelFileData,bResetSignal);
        }

        /// <summary>
        /// 采样之前准备
        /// </summary>
        /// <param name="sampleinfo"></param>
        public override void PrepareSample(Algorithm.Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            // Fast-save mapping is opened on the operators of the saving algorithm, sized from the
            // sample info.
            FRFAlgorithm tempAlgorithm = GetSaveDataAlgorithm(false) as FRFAlgorithm;

            if (tempAlgorithm != null)
            {
                tempAlgorithm.m_TransDataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                tempAlgorithm.m_CoheDataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                tempAlgorithm.m_PulseDataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                tempAlgorithm.m_TransAmpDataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                tempAlgorithm.m_ApsDataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                tempAlgorithm.m_CpsdDataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }

            // A recalculation during sampling keeps the current block index and native state.
            // Otherwise processing restarts at block 0, and only missing native objects are
            // created.
            if (sampleinfo.m_IsSampling && sampleinfo.m_IsReCalData)
            {
                return;
            }
            m_nLastCalIndex = 0;
            PrepareFRFAlg(false);
        }

        /// <summary>
        /// Builds the averager, the CPSD helper and, in kernel mode, the native object. With
        /// isForce false, each one that already exists is kept.
        /// </summary>
        private void PrepareFRFAlg(bool isForce)
        {
            // Nothing is prepared while the algorithm is not processing, so the kernel id and
            // helpers stay as they were.
            if (!IsProcess())
            {
                return;
            }
            AVERAGE_TYPE aveType = m_FRFAlgParam.m_FFTAlgParam.m_nAverageType;
            if (isForce || m_RealAverage == null)
            {
                // The old averager is released before the new one replaces it, so the forced path
                // does not leave two alive.
                DisposeRealAverage();

                m_RealAverage = new RealAverage();
                m_RealAverage.SetAttribute(m_nAnalysisSize, aveType, 0, 2.0f);
            }
            if (isForce || m_CPSD == null)
            {
                DisposeCPSD();
                WindowParam refwinparam = this.m_FRFAlgParam.m_RefWindowParam;
                WindowParam winParam = this.m_FRFAlgParam.m_FFTAlgParam.m_WindowParam;
                m_CPSD = new CPSD();
                // The CPSD helper gets the analysis size, the sample rate, the response window
                // type, the averaging type, and the reference window type and widths.
                m_CPSD.SetParams(m_nAnalysisSize,
                    GetSampleFreq(),
                    winParam.m_nWinType,
                    aveType,
                    refwinparam.m_nWinType,
                    refwinparam.m_fltStartWinWidth,
                    refwinparam.m_fltEndWinWidth, 
                    -3f);
            }

            // The native object is needed only when blocks are computed here rather than taken
            // from the m_dt dictionaries.
            if (!GetNeedMultiCalc())
            {
                if (isForce || m_nAlgorithmClassId == -1)
                {
                    // Any existing native object is erased before InitArithmetic creates the new
                    // one.
                    EraseObj();
                    
                    int nOverAlg = GetAveType();
                    // Transfer type 0 maps to calc type 0, and every other type to 1.
                    int nCalcType = (m_FRFAlgParam.m_nTransType == 0) ? 0 : 1;
                    // The current id is passed in, and the returned id replaces it for every later
                    // kernel call.
                    m_nAlgorithmClassId = Arithmetic.InitArithmetic(m_nAlgorithmClassId,
                        Arithmetic.ARITHMETIC_DHTRF, m_nAnalysisSize,
                        nOverAlg, nCalcType);

                    // Each source initialises its own window in the kernel at its own sample rate:
                    // true with the reference window for the modal reference, false with the FFT
                    // window for every other source.
                    foreach (Signal signal in this.SourceSignals)
                    {
                        TrigTimeSignal trigsignal = signal as TrigTimeSignal;
                        WindowParam winParam = null;
                        if (trigsignal.IsModalRef())
                        {
                            winParam = m_FRFAlgParam.m_RefWindowParam;
                            Arithmetic.InitWinType(m_nAlgorithmClassId,
                                true, GetWinType(winParam.m_nWinType), winParam.m_fltStartWinWidth,
                                winParam.m_fltEndWinWidth, trigsignal.GetSampleFreq(),
                                m_FRFAlgParam.m_FFTAlgParam.m_expValue);
                        }
                        else
                        {
                            winParam = m_FRFAlgParam.m_FFTAlgParam.m_WindowParam;
                            Arithmetic.InitWinType(m_nAlgorithmClassId,
                                false, GetWinType(winParam.m_nWinType), winParam.m_fltStartWinWidth,
                               winParam.m_fltEndWinWidth, trigsignal.GetSampleFreq(),
                               m_FRFAlgParam.m_FFTAlgParam.m_expValue);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Releases the native object only for a positive id, then marks the id as -1.
        /// </summary>
        private void EraseObj()
        {
            if (m_nAlgorithmClassId > 0)
            {
                Arithmetic.EraseObj(m_nAlgorithmClassId);
                m_nAlgorithmClassId = -1;
            }
        }

        /// <summary>
        /// Clears the field after Release, so PrepareFRFAlg's null test creates a fresh helper and
        /// repeated calls do not release twice.
        /// </summary>
        private void DisposeCPSD()
        {
            if (m_CPSD != null)
            {
                m_CPSD.Release();
                m_CPSD = null;
            }
        }

        private void DisposeRealAverage()
        {
            if (m_RealAverage != null)
            {
                m_RealAverage.Release();
                m_RealAverage = null;
            }
        }

        /// <summary>
        /// Maps averaging modes to kernel codes: linear 0, exponential 1, peak hold 2, none 3. Any
        /// other mode also gives 0.
        /// </summary>
        private int GetAveType()
        {
            AVERAGE_TYPE emAverType = m_FRFAlgParam.m_FFTAlgParam.m_nAverageType;
            int nAverType = 0;
            switch (emAverType)
            {
                case AVERAGE_TYPE.AVERAGE_MODE_LINEAR:
                    {
                        nAverType = 0;
                    }
                    break;
                case AVERAGE_TYPE.AVERAGE_MODE_EXPONENT:
                    {
                        nAverType = 1;
                    }
                    break;
                case AVERAGE_TYPE.AVERAGE_MODE_PEAKHOLD:
                    {
                        nAverType = 2;
                    }
                    break;
                case AVERAGE_TYPE.AVERAGE_MODE_NONE:
                    {
                        nAverType = 3;
                    }
                    break;
            }
            return nAverType;
        }

        /// <summary>
        /// Maps the window type to the kernel's integer codes. The force window is 6 and Triangle is 7,
        /// not in enum order. Unlisted types fall back to 0 (Hanning).
        /// </summary>
        private int GetWinType(WIN_TYPE eWinType)
        {
            int nWinType = 0;
            switch (eWinType)
            {
                case WIN_TYPE.WIN_TYPE_HANNING:
                    {
                        nWinType = 0;
                    }
                    break;
                case WIN_TYPE.WIN_TYPE_HAMMING:
                    {
                        nWinType = 1;
                    }
                    break;
                case WIN_TYPE.WIN_TYPE_BLACKMAN:
                    {
                        nWinType = 2;
                    }
                    break;
                case WIN_TYPE.WIN_TYPE_KAISER:
                    {
                        nWinType = 3;
                    }
                    break;
                case WIN_TYPE.WIN_TYPE_FLATTOP:
                    {
                        nWinType = 4;
                    }
                    break;
                case WIN_TYPE.WIN_TYPE_RECTANGLE:
                    {
                        nWinType = 5;
                    }
                    break;
                case WIN_TYPE.WIN_TYPE_TRIANGLE:
                    {
                        nWinType = 7;
                    }
                    break;
                case WIN_TYPE.WIN_TYPE_FORCE:
                    {
                        nWinType = 6;
                    }
                    break;
            }
            return nWinType;
        }

        /// <summary>
        /// When any output stores data, the files are created anew in m_AlgDir. Otherwise an
        /// operator is chosen by walking the outputs by type, and its file is deleted. The list and
        /// flag arguments are not consulted.
        /// </summary>
        public override void ChangeSaveFileStatus(System.Collections.Generic.List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            if (IsStoreData())
            {
                this.CreateOrOpenFile(m_AlgDir, true);
            }
            else
            {
                SourceDataOperator oFileOperator = null;
                foreach (Signal oDesSignal in this.DesSignals)
                {
                    if (oDesSignal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER)
                    {
                        oFileOperator = m_TransDataOperator;
                    }
                    else if (oDesSignal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_COHERENCE)
                    {
                        oFileOperator = m_CoheDataOperator;
                    }
                    else if (oDesSignal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_PULSE)
                    {
                        oFileOperator = m_PulseDataOperator;
                    }
                    else if (oDesSignal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER_AMP)
                    {
                        oFileOperator = m_TransAmpDataOperator;
                    }
                    else if (oDesSignal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_APS)
                    {
                        oFileOperator = m_ApsDataOperator;
                    }
                    else if (oDesSignal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_CPSD)
                    {
                        oFileOperator = m_CpsdDataOperator;
                    }
                }
                if (oFileOperator != null)
                {
                    oFileOperator.DelFile();
                }
            }
        }

        /// <summary>
        /// When SpectrumConfig.IsNewVersionName is set, each link gets a GUID. Otherwise the name
        /// is built from 1-based machine and channel numbers; for example, machine 0 channel 2 and
        /// machine 0 channel 3 give "1-3,1-4".
        /// </summary>
        private string GetFileName(Signal oRefSignal, Signal oRepondSignal)
        {
            if (SpectrumConfig.IsNewVersionName)
            {
                return Guid.NewGuid().ToString();
            }

            return string.Format("{0},{1}", GetMacAndChnId(oRefSignal), GetMacAndChnId(oRepondSignal));
        }

        private string GetMacAndChnId(Signal oSignal)
        {
            return string.Format("{0}-{1}", oSignal.GetMachineID() + 1, oSignal.GetMacChnID() + 1);
        }

        /// <summary>
        /// Replaces all sources with one reference and one response and moves the window-change
        /// handler onto them. It then creates the six outputs (the magnitude one only if enabled),
        /// rebuilds the native objects and names the files after the pair.
        /// </summary>
        public List<Signal> LinkSourceSignal(TrigTimeSignal refsignal, TrigTimeSignal Repondsignal)
        {
            // Handlers are removed from the old sources before they are deleted, so no stale
            // WindowChanged subscription can trigger a reset later.
            foreach (Signal signal in this.SourceSignals)
            {
                TrigTimeSignal trigsignal = signal as TrigTimeSignal;
                if (trigsignal != null)
                {
                    RemoveSourceEvent(trigsignal);
                }
            }
            this.DeleteAllSourceSignal();
            this.AddSourceSignal(refsignal);
            this.AddSourceSignal(Repondsignal);
            AddSourceEvent(refsignal);
            AddSourceEvent(Repondsignal);

            CreateTransferSignal(refsignal, Repondsignal);
            CreateCoherenceSignal(refsignal, Repondsignal);
            CreatePulseSignal(refsignal, Repondsignal);
            CreateTransferAmpSignal(refsignal, Repondsignal);
            CreateApsSignal(refsignal);
            CreateCpsdSignal(refsignal, Repondsignal);

            // The native objects are rebuilt for the new pair, and existing stored data are kept.
            this.PrepareAlgModule(false, true);
            // The file name is chosen before CreateOrOpenFile, which opens the files under
            // m_FileName.
            m_FileName = GetFileName(refsignal, Repondsignal);

            // Offline, the files are created at once and the outputs switched on; online, the
            // files are left unopened.
            if (!m_IsOnLineStatus)
            {
                this.CreateOrOpenFile(m_AlgDir, true);
                SetAlgSignalStatus(SignalAttri.SIGNAL_STATUS_ON);
            }


            return this.m_DesSignals;
        }

        /// <summary>
        /// Keeps auto-scaled output ranges in line with a source's new range. A reference change
        /// updates only the APS maximum, squared. A response change sets transfer and magnitude to
        /// 0..max, pulse to min..max, and CPSD to max squared; coherence keeps 0..1.
        /// </summary>
        protected override void signal_CoordinateChanged(object sender, SignalEventArgs e)
        {
            if (e.datachangesignal == null)
            {
                return;
            }
            TrigTimeSignal trigsignal = e.datachangesignal as TrigTimeSignal;
            if (trigsignal == null)
            {
                return;
            }

            if (trigsignal.IsModalRef())
            {
                ApsSignal apsSignal = this.GetApsSignal();
                if (apsSignal != null && apsSignal.IsAutoGetScale())
                {
                    apsSignal.UpdateMaxMinCoordValue(e.datachangesignal.GetMaxCoordValue() * e.datachangesignal.GetMaxCoordValue(), 0);
                }
            }
            else
            {
                foreach (Signal Signal in this.DesSignals)
                {
                    // Coherence has a fixed 0..1 range and APS depends only on the reference, so
                    // both are excluded from response updates.
                    if (Signal.IsAutoGetScale() && Signal.GetSignalType() != SIGNAL_TYPE.SIGNAL_TYPE_COHERENCE && Signal.GetSignalType() != SIGNAL_TYPE.SIGNAL_TYPE_APS)
                    {
                        if (Signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER)
                        {
                            Signal.UpdateMaxMinCoordValue(e.datachangesignal.GetMaxCoordValue(), 0);
                        }
                        else if (Signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_PULSE)
                        {
                            Signal.UpdateMaxMinCoordValue(e.datachangesignal.GetMaxCoordValue(), e.datachangesignal.GetMinCoordValue());
                        }
                        else if (Signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER_AMP)
                        {
                            Signal.UpdateMaxMinCoordValue(e.datachangesignal.GetMaxCoordValue(), 0);
                        }
                        else if (Signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_CPSD)
                        {
                            Signal.UpdateMaxMinCoordValue(e.datachangesignal.GetMaxCoordValue() * e.datachangesignal.GetMaxCoordValue(), 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites output units when a source's unit changes. e.strData is compared with the
        /// matching part of each output unit, and only an exact match is replaced by the source's
        /// current unit. Coherence has no unit and is skipped; APS is not handled here.
        /// </summary>
        protected override void signal_EventUnitChanged(object sender, SignalInfoChangeEventArgs e)
        {
            foreach (Signal Signal in this.DesSignals)
            {
                if (Signal.GetSignalType() != SIGNAL_TYPE.SIGNAL_TYPE_COHERENCE)
                {
                    //判断Signal信号是否信号是来源于e对应的信号
                    string SignalUnit = Signal.GetUnit();
                    if (Signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER || Signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER_AMP)
                    {
                        // t[0] is the text before the slash and t[1] the text after it. A
                        // reference change replaces the part after the slash and a response change
                        // the part before, matching the response/reference order from
                        // CreateTransferSignal.
                        string[] t = SignalUnit.Split('/');
                        string strRepond = t[1];
                        string strRef = t[0];
                        if (e.datachangesignal.IsModalRef())
                        {
                            //激励
                            if (e.strData.Equals(strRepond))
                            {
                                Signal.SetUnit(strRef + "/" + e.datachangesignal.GetUnit());
                            }
                        }
                        else
                        {
                            //响应
                            if (e.strData.Equals(strRef))
                            {
                                Signal.SetUnit(e.datachangesignal.GetUnit() + "/" + strRepond);
                            }
                        }
                    }
                    else if (Signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_PULSE)
                    {
                        //("m/s^2")(kg))
                        if (!e.datachangesignal.IsModalRef())
                        {
                            //响应
                            if (e.strData.Equals(SignalUnit))
                            {
                                Signal.SetUnit(e.datachangesignal.GetUnit());
                            }
                        }
                    }
                    else if (Signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_CPSD)
                    {
                        // The unit "(ref*resp)" is reduced to "ref*resp" and split, so "(N*g)"
                        // gives N and g. A unit without an asterisk, such as the localised text
                        // chosen by the ini flag, gives fewer than two parts and is left alone.
                        SignalUnit = SignalUnit.Replace("/Hz", "");
                        SignalUnit = SignalUnit.Replace("(", "");
                        SignalUnit = SignalUnit.Replace(")", "");
                        string[] arryUni = SignalUnit.Split('*');
                        if (arryUni.Length < 2)
                        {
                            continue;
                        }
                        string strRef = arryUni[0], strRepond = arryUni[1];
                        // A reference change replaces the first factor and a response change the
                        // second, and the unit is rebuilt through GetCpsdUnit in the same
                        // bracketed shape.
                        if (e.datachangesignal.IsModalRef())
                        {
                            //激励
                            if (e.strData.Equals(strRef))
                            {
                                Signal.SetUnit(GetCpsdUnit(e.datachangesignal.GetUnit(), strRepond));
                            }
                        }
                        else
                        {
                            //响应
                            if (e.strData.Equals(strRepond))
                            {
                                Signal.SetUnit(GetCpsdUnit(strRef, e.datachangesignal.GetUnit()));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes to the source's WindowChanged event. RemoveSourceEvent must run before a
        /// source is dropped; otherwise the handler stays on the old source, and a second add would
        /// attach it twice.
        /// </summary>
        protected void AddSourceEvent(TrigTimeSignal trigsignal)
        {
            trigsignal.WindowChanged+=new EventHandler<WindowChangedEventArgs>(signal_WindowChanged);
        }

        /// <summary>
        /// A window change on one of this algorithm's sources resets all parameters, signals and
        /// files through AllParamSignalFileReset.
        /// </summary>
        private void signal_WindowChanged(object sender, WindowChangedEventArgs e)
        {
            if (this.IsExistSourceSignal(e.datachangesignal))
            {
                this.AllParamSignalFileReset();
            }
        }

        protected void RemoveSourceEvent(TrigTimeSignal trigsignal)
        {
            trigsignal.WindowChanged -= signal_WindowChanged;
        }

        /// <summary>
        /// Swaps one source for another and moves the window handler with it. The reset runs even
        /// when oldsignal is not a source, in which case newSignal is not added.
        /// </summary>
        public void ChangeSourceSignal(TrigTimeSignal oldsignal, TrigTimeSignal newSignal)
        {
            bool bfind = false;
            foreach (Signal tempSignal in this.SourceSignals)
            {
                // Matching is by reference identity, not by name.
                if (tempSignal == oldsignal)
                {
                    RemoveSourceEvent(oldsignal);
                    this.DeleteSourceSignal(oldsignal);
                    bfind = true;
                    break;
                }
            }
            if (bfind)
            {
                AddSourceEvent(newSignal);
                this.AddSourceSignal(newSignal);
            }

            AllParamSignalFileReset();
        }
        /// <summary>
        /// 重置所有的分析参数和文件和文件头信息
        /// </summary>
        public void ResetAllParam()
        {
            // Public entry point for the same full reset the setters below use.
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 改变分析块大小
        /// </summary>
        /// <param name="nAnalysisSize"></param>
        public void SetAnalysisBlockSize(int nAnalysisSize)
        {
            // The new size is stored and pushed to every output before the full reset runs.
            m_nAnalysisSize = nAnalysisSize;
            foreach (Signal signal in this.DesSignals)
            {
                signal.SetAnalysisBlockSize(nAnalysisSize);
            }
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置平均类型
        /// </summary>
        /// <param name="type"></param>
        public void SetAverageType(AVERAGE_TYPE type)
        {
            // Linear and no averaging clear both the count and the overlap, peak hold clears only
            // the overlap, and exponential keeps both. Every setter here ends with
            // AllParamSignalFileReset.
            m_FRFAlgParam.m_FFTAlgParam.m_nAverageType = type;
            if (type == AVERAGE_TYPE.AVERAGE_MODE_LINEAR || type == AVERAGE_TYPE.AVERAGE_MODE_NONE)
            {
                m_FRFAlgParam.m_FFTAlgParam.m_nAverageCount = 0;
                m_FRFAlgParam.m_FFTAlgParam.m_nOverlap = 0;
            }
            else if (type == AVERAGE_TYPE.AVERAGE_MODE_PEAKHOLD)
            {
                m_FRFAlgParam.m_FFTAlgParam.m_nOverlap = 0;
            }

            AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置指数平均
        /// </summary>
        /// <param name="fltexpValue"></param>
        public void SetExpValue(float fltexpValue)
        {
            // The exponential weight is passed to the kernel's window initialisation in
            // PrepareFRFAlg.
            m_FRFAlgParam.m_FFTAlgParam.m_expValue = fltexpValue;
            AllParamSignalFileReset();
        }
        /// <summary>
        /// 设置平均次数
        /// </summary>
        /// <param name="nAverageCount"></param>
        public void SetAverageCount(int nAverageCount)
        {
            m_FRFAlgParam.m_FFTAlgParam.m_nAverageCount = nAverageCount;
            AllParamSignalFileReset();
        }
        /// <summary>
        /// 重叠率
        /// </summary>
        /// <param name="nOverlap"></param>
        public void SetOverlap(int nOverlap)
        {
            m_FRFAlgParam.m_FFTAlgParam.m_nOverlap = nOverlap;
            AllParamSignalFileReset();
        }

        public void SetStoreType(int nStoreType)
        {
            // The store type is only recorded in m_FRFAlgParam here; outputs get it through the
            // parameter clone in InitAttriAndHeader.
            this.m_FRFAlgParam.m_nStoreType = nStoreType;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// Writes the new type into m_FRFAlgParam and into each output's attributes. Headers get
        /// the type from InitAttriAndHeader, not here.
        /// </summary>
        public void SetFRFType(int nFRFType)
        {
            this.m_FRFAlgParam.m_nTransType = nFRFType;
            for (int i = 0; i < this.DesSignals.Count; i++)
            {
                TransferAttri desAttri;
                TransferHeader desHeader;
                this.GetAttriAndHeader(this.DesSignals[i], out desAttri, out desHeader);
                if (desAttri != null)
                {
                    desAttri.m_FRFAlgParam.m_nTransType = nFRFType;
                }
            }
            AllParamSignalFileReset();
        }

        /// <summary>
        /// For a source of this algorithm, writes the node id into both the attributes and the
        /// header of every output. It uses the reference-side fields when the source is the modal
        /// reference and the response-side fields otherwise. SetCoordinateType, SetDirection and
        /// SetMeasureNo below follow the same pattern for their own field.
        /// </summary>
        public void SetMeaNodeID(Signal signal, int nNewMeaID)
        {
            // Signals that are not sources of this algorithm are ignored and trigger no reset.
            if (!IsExistSourceSignal(signal))
            {
                return;
            }
            if (signal.IsModalRef())
            {
                TransferSignal transfersignal = this.GetTransferSignal();
                if (transfersignal != null)
                {
                    transfersignal.GetTransferAttri().m_RefModalInfo.MeaNodeID = nNewMeaID;
                    transfersignal.GetTransferHeader().m_RefModalInfo.MeaNodeID = nNewMeaID;
                }
                CoherenceSignal cohersignal = this.GetCoherenceSignal();
                if (cohersignal != null)
                {
                    cohersignal.GetTransferAttri().m_RefModalInfo.MeaNodeID = nNewMeaID;
                    cohersignal.GetTransferHeader().m_RefModalInfo.MeaNodeID = nNewMeaID;
                }
                PulseSignal pulsesignal = this.GetPulseSignal();
                if (pulsesignal != null)
                {
                    pulsesignal.GetTransferAttri().m_RefModalInfo.MeaNodeID = nNewMeaID;
                    pulsesignal.GetTransferHeader().m_RefModalInfo.MeaNodeID = nNewMeaID;
                }

                TransferAmpSignal transferAmpSignal = this.GetTransferAmpSignal();
                if (transferAmpSignal != null)
                {
                    transferAmpSignal.GetTransferAttri().m_RefModalInfo.MeaNodeID = nNewMeaID;
                    transferAmpSignal.GetTransferHeader().m_RefModalInfo.MeaNodeID = nNewMeaID;
                }

                ApsSignal apsSignal = this.GetApsSignal();
                if (apsSignal != null)
                {
                    apsSignal.GetTransferAttri().m_RefModalInfo.MeaNodeID = nNewMeaID;
                    apsSignal.GetTransferHeader().m_RefModalInfo.MeaNodeID = nNewMeaID;
                }

                CpsdSignal cpsdSignal = this.GetCpsdSignal();
                if (cpsdSignal != null)
                {
                    cpsdSignal.GetTransferAttri().m_RefModalInfo.MeaNodeID = nNewMeaID;
                    cpsdSignal.GetTransferHeader().m_RefModalInfo.MeaNodeID = nNewMeaID;
                }
            }
            else
            {
                TransferSignal transfersignal = this.GetTransferSignal();
                if (transfersignal != null)
                {
                    transfersignal.GetTransferAttri().m_ModalParam.MeaNodeID = nNewMeaID;
                    transfersignal.GetTransferHeader().m_ModalParam.MeaNodeID = nNewMeaID;
                }
                CoherenceSignal cohersignal = this.GetCoherenceSignal();
                if (cohersignal != null)
                {
                    cohersignal.GetTransferAttri().m_ModalParam.MeaNodeID = nNewMeaID;
                    cohersignal.GetTransferHeader().m_ModalParam.MeaNodeID = nNewMeaID;
                }
                PulseSignal pulsesignal = this.GetPulseSignal();
                if (pulsesignal != null)
                {
                    pulsesignal.GetTransferAttri().m_ModalParam.MeaNodeID = nNewMeaID;
                    pulsesignal.GetTransferHeader().m_ModalParam.MeaNodeID = nNewMeaID;
                }

                TransferAmpSignal transferAmpSignal = this.GetTransferAmpSignal();
                if (transferAmpSignal != null)
                {
                    transferAmpSignal.GetTransferAttri().m_ModalParam.MeaNodeID = nNewMeaID;
                    transferAmpSignal.GetTransferHeader().m_ModalParam.MeaNodeID = nNewMeaID;
                }

                ApsSignal apsSignal = this.GetApsSignal();
                if (apsSignal != null)
                {
                    apsSignal.GetTransferAttri().m_ModalParam.MeaNodeID = nNewMeaID;
                    apsSignal.GetTransferHeader().m_ModalParam.MeaNodeID = nNewMeaID;
                }

                CpsdSignal cpsdSignal = this.GetCpsdSignal();
                if (cpsdSignal != null)
                {
                    cpsdSignal.GetTransferAttri().m_ModalParam.MeaNodeID = nNewMeaID;
                    cpsdSignal.GetTransferHeader().m_ModalParam.MeaNodeID = nNewMeaID;
                }
            }

            AllParamSignalFileReset();
        }


        /// <summary>
        /// Coordinate type follows the same reference/response split as SetMeaNodeID, then resets
        /// everything.
        /// </summary>
        public void SetCoordinateType(Signal signal, int nNewCoordinatetype)
        {
            if (!IsExistSourceSignal(signal))
            {
                return;
            }

            if (signal.IsModalRef())
            {
                TransferSignal transfersignal = this.GetTransferSignal();
                if (transfersignal != null)
                {
                    transfersignal.GetTransferAttri().m_RefModalInfo.Coordinate = nNewCoordinatetype;
                    transfersignal.GetTransferHeader().m_RefModalInfo.Coordinate = nNewCoordinatetype;
                }
                CoherenceSignal cohersignal = this.GetCoherenceSignal();
                if (cohersignal != null)
                {
                    cohersignal.GetTransferAttri().m_RefModalInfo.Coordinate = nNewCoordinatetype;
                    cohersignal.GetTransferHeader().m_RefModalInfo.Coordinate = nNewCoordinatetype;
                }
                PulseSignal pulsesignal = this.GetPulseSignal();
                if (pulsesignal != null)
                {
                    pulsesignal.GetTransferAttri().m_RefModalInfo.Coordinate = nNewCoordinatetype;
                    pulsesignal.GetTransferHeader().m_RefModalInfo.Coordinate = nNewCoordinatetype;
                }

                TransferAmpSignal transferAmpSignal = this.GetTransferAmpSignal();
                if (transferAmpSignal != null)
                {
                    transferAmpSignal.GetTransferAttri().m_RefModalInfo.Coordinate = nNewCoordinatetype;
                    transferAmpSignal.GetTransferHeader().m_RefModalInfo.Coordinate = nNewCoordinatetype;
                }

                ApsSignal apsSignal = this.GetApsSignal();
                if (apsSignal != null)
                {
                    apsSignal.GetTransferAttri().m_RefModalInfo.Coordinate = nNewCoordinatetype;
                    apsSignal.GetTransferHeader().m_RefModalInfo.Coordinate = nNewCoordinatetype;
                }

                CpsdSignal cpsdSignal = this.GetCpsdSignal();
                if (cpsdSignal != null)
                {
                    cpsdSignal.GetTransferAttri().m_RefModalInfo.Coordinate = nNewCoordinatetype;
                    cpsdSignal.GetTransferHeader().m_RefModalInfo.Coordinate = nNewCoordinatetype;
                }


            }
            else
            {
                TransferSignal transfersignal = this.GetTransferSignal();
                if (transfersignal != null)
                {
                    transfersignal.GetTransferAttri().m_ModalParam.Coordinate = nNewCoordinatetype;
                    transfersignal.GetTransferHeader().m_ModalParam.Coordinate = nNewCoordinatetype;
                }
                CoherenceSignal cohersignal = this.GetCoherenceSignal();
                if (cohersignal != null)
                {
                    cohersignal.GetTransferAttri().m_ModalParam.Coordinate = nNewCoordinatetype;
                    cohersignal.GetTransferHeader().m_ModalParam.Coordinate = nNewCoordinatetype;
                }
                PulseSignal pulsesignal = this.GetPulseSignal();
                if (pulsesignal != null)
                {
                    pulsesignal.GetTransferAttri().m_ModalParam.Coordinate = nNewCoordinatetype;
                    pulsesignal.GetTransferHeader().m_ModalParam.Coordinate = nNewCoordinatetype;
                }

                TransferAmpSignal transferAmpSignal = this.GetTransferAmpSignal();
                if (transferAmpSignal != null)
                {
                    transferAmpSignal.GetTransferAttri().m_ModalParam.Coordinate = nNewCoordinatetype;
                    transferAmpSignal.GetTransferHeader().m_ModalParam.Coordinate = nNewCoordinatetype;
                }

                ApsSignal apsSignal = this.GetApsSignal();
                if (apsSignal != null)
                {
                    apsSignal.GetTransferAttri().m_ModalParam.Coordinate = nNewCoordinatetype;
                    apsSignal.GetTransferHeader().m_ModalParam.Coordinate = nNewCoordinatetype;
                }

                CpsdSignal cpsdSignal = this.GetCpsdSignal();

                if (cpsdSignal != null)
                {
                    cpsdSignal.GetTransferAttri().m_ModalParam.Coordinate = nNewCoordinatetype;
                    cpsdSignal.GetTransferHeader().m_ModalParam.Coordinate = nNewCoordinatetype;
                }
            }

            AllParamSignalFileReset();
        }

        /// <summary>
        /// Direction follows the same reference/response split, then resets everything.
        /// </summary>
        public void SetDirection(Signal signal, int nDirection)
        {
            if (!IsExistSourceSignal(signal))
            {
                return;
            }
            if (signal.IsModalRef())
            {
                TransferSignal transfersignal = this.GetTransferSignal();
                if (transfersignal != null)
                {
                    transfersignal.GetTransferAttri().m_RefModalInfo.Direction = nDirection;
                    transfersignal.GetTransferHeader().m_RefModalInfo.Direction = nDirection;
                }
                CoherenceSignal cohersignal = this.GetCoherenceSignal();
                if (cohersignal != null)
                {
                    cohersignal.GetTransferAttri().m_RefModalInfo.Direction = nDirection;
                    cohersignal.GetTransferHeader().m_RefModalInfo.Direction = nDirection;
                }
                PulseSignal pulsesignal = this.GetPulseSignal();
                if (pulsesignal != null)
                {
                    pulsesignal.GetTransferAttri().m_RefModalInfo.Direction = nDirection;
                    pulsesignal.GetTransferHeader().m_RefModalInfo.Direction = nDirection;
                }

                TransferAmpSignal transferAmpSignal = this.GetTransferAmpSignal();
                if (transferAmpSignal != null)
                {
                    transferAmpSignal.GetTransferAttri().m_RefModalInfo.Direction = nDirection;
                    transferAmpSignal.GetTransferHeader().m_RefModalInfo.Direction = nDirection;
                }
                ApsSignal apsSignal = this.GetApsSignal();
                if (apsSignal != null)
                {
                    apsSignal.GetTransferAttri().m_RefModalInfo.Direction = nDirection;
                    apsSignal.GetTransferHeader().m_RefModalInfo.Direction = nDirection;
                }
                CpsdSignal cpsdSignal = this.GetCpsdSignal();
                if (cpsdSignal != null)
                {
                    cpsdSignal.GetTransferAttri().m_RefModalInfo.Direction = nDirection;
                    cpsdSignal.GetTransferHeader().m_RefModalInfo.Direction = nDirection;
                }
            }
            else
            {
                TransferSignal transfersignal = this.GetTransferSignal();
                if (transfersignal != null)
                {
                    transfersignal.GetTransferAttri().m_ModalParam.Direction = nDirection;
                    transfersignal.GetTransferHeader().m_ModalParam.Direction = nDirection;
                }
                CoherenceSignal cohersignal = this.GetCoherenceSignal();
                if (cohersignal != null)
                {
                    cohersignal.GetTransferAttri().m_ModalParam.Direction = nDirection;
                    cohersignal.GetTransferHeader().m_ModalParam.Direction = nDirection;
                }
                PulseSignal pulsesignal = this.GetPulseSignal();
                if (pulsesignal != null)
                {
                    pulsesignal.GetTransferAttri().m_ModalParam.Direction = nDirection;
                    pulsesignal.GetTransferHeader().m_ModalParam.Direction = nDirection;
                }

                TransferAmpSignal transferAmpSignal = this.GetTransferAmpSignal();
                if (transferAmpSignal != null)
                {
                    transferAmpSignal.GetTransferAttri().m_ModalParam.Direction = nDirection;
                    transferAmpSignal.GetTransferHeader().m_ModalParam.Direction = nDirection;
                }

                ApsSignal apsSignal = this.GetApsSignal();
                if (apsSignal != null)
                {
                    apsSignal.GetTransferAttri().m_ModalParam.Direction = nDirection;
                    apsSignal.GetTransferHeader().m_ModalParam.Direction = nDirection;
                }

                CpsdSignal cpsdSignal = this.GetCpsdSignal();
                if (cpsdSignal != null)
                {
                    cpsdSignal.GetTransferAttri().m_ModalParam.Direction = nDirection;
                    cpsdSignal.GetTransferHeader().m_ModalParam.Direction = nDirection;
                }
            }
            AllParamSignalFileReset();
        }

        /// <summary>
        /// Measurement number follows the same reference/response split, then resets everything.
        /// </summary>
        public void SetMeasureNo(Signal signal, int nMeasureNO)
        {
            if (!IsExistSourceSignal(signal))
            {
                return;
            }
            if (signal.IsModalRef())
            {
                TransferSignal transfersignal = this.GetTransferSignal();
                if (transfersignal != null)
                {
                    transfersignal.GetTransferAttri().m_RefModalInfo.MeasureNO = nMeasureNO;
                    transfersignal.GetTransferHeader().m_RefModalInfo.MeasureNO = nMeasureNO;
                }
                CoherenceSignal cohersignal = this.GetCoherenceSignal();
                if (cohersignal != null)
                {
                    cohersignal.GetTransferAttri().m_RefModalInfo.MeasureNO = nMeasureNO;
                    cohersignal.GetTransferHeader().m_RefModalInfo.MeasureNO = nMeasureNO;
                }
                PulseSignal pulsesignal = this.GetPulseSignal();
                if (pulsesignal != null)
                {
                    pulsesignal.GetTransferAttri().m_RefModalInfo.MeasureNO = nMeasureNO;
                    pulsesignal.GetTransferHeader().m_RefModalInfo.MeasureNO = nMeasureNO;
                }

                TransferAmpSignal transferAmpSignal = this.GetTransferAmpSignal();
                if (transferAmpSignal != null)
                {
                    transferAmpSignal.GetTransferAttri().m_RefModalInfo.MeasureNO = nMeasureNO;
                    transferAmpSignal.GetTransferHeader().m_RefModalInfo.MeasureNO = nMeasureNO;
                }

                ApsSignal apsSignal = this.GetApsSignal();
                if (apsSignal != null)
                {
                    apsSignal.GetTransferAttri().m_RefModalInfo.MeasureNO = nMeasureNO;
                    apsSignal.GetTransferHeader().m_RefModalInfo.MeasureNO = nMeasureNO;
                }

                CpsdSignal cpsdSignal = this.GetCpsdSignal();
                if (cpsdSignal != null)
                {
                    cpsdSignal.GetTransferAttri().m_RefModalInfo.MeasureNO = nMeasureNO;
                    cpsdSignal.GetTransferHeader().m_RefModalInfo.MeasureNO = nMeasureNO;
                }
            }
            else
            {
                TransferSignal transfersignal = this.GetTransferSignal();
                if (transfersignal != null)
                {
                    transfersignal.GetTransferAttri().m_ModalParam.MeasureNO = nMeasureNO;
                    transfersignal.GetTransferHeader().m_ModalParam.MeasureNO = nMeasureNO;
                }
                CoherenceSignal cohersignal = this.GetCoherenceSignal();
                if (cohersignal != null)
                {
                    cohersignal.GetTransferAttri().m_ModalParam.MeasureNO = nMeasureNO;
                    cohersignal.GetTransferHeader().m_ModalParam.MeasureNO = nMeasureNO;
                }
                PulseSignal pulsesignal = this.GetPulseSignal();
                if (pulsesignal != null)
                {
                    pulsesignal.GetTransferAttri().m_ModalParam.MeasureNO = nMeasureNO;
                    pulsesignal.GetTransferHeader().m_ModalParam.MeasureNO = nMeasureNO;
                }

                TransferAmpSignal transferAmpSignal = this.GetTransferAmpSignal();
                if (transferAmpSignal != null)
                {
                    transferAmpSignal.GetTransferAttri().m_ModalParam.MeasureNO = nMeasureNO;
                    transferAmpSignal.GetTransferHeader().m_ModalParam.MeasureNO = nMeasureNO;
                }

                ApsSignal apsSignal = this.GetApsSignal();
                if (apsSignal != null)
                {
                    apsSignal.GetTransferAttri().m_ModalParam.MeasureNO = nMeasureNO;
                    apsSignal.GetTransferHeader().m_ModalParam.MeasureNO = nMeasureNO;
                }

                CpsdSignal cpsdSignal = this.GetCpsdSignal();
                if (cpsdSignal != null)
                {
                    cpsdSignal.GetTransferAttri().m_ModalParam.MeasureNO = nMeasureNO;
                    cpsdSignal.GetTransferHeader().m_ModalParam.MeasureNO = nMeasureNO;
                }
            }


            AllParamSignalFileReset();
        }

        /// <summary>
        /// Copies the changed source's modal parameters into all outputs. A reference change puts
        /// separate clones into the attributes and headers; a response change goes through each
        /// output's SetModalParam. Unlike the setters above, no reset follows.
        /// </summary>
        protected override void signal_ModalParamChanged(object sender, SignalEventArgs e)
        {

            if (!this.IsExistSourceSignal(e.datachangesignal))
            {
                return;
            }
            if (e.datachangesignal.IsModalRef())
            {
                TransferSignal transfersignal = this.GetTransferSignal();
                if (transfersignal != null)
                {
                    transfersignal.GetTransferAttri().m_RefModalInfo = e.datachangesignal.GetModalParam().Clone();
                    transfersignal.GetTransferHeader().m_RefModalInfo = e.datachangesignal.GetModalParam().Clone();
                }
                CoherenceSignal cohersignal = this.GetCoherenceSignal();
                if (cohersignal != null)
                {
                    cohersignal.GetTransferAttri().m_RefModalInfo = e.datachangesignal.GetModalParam().Clone();
                    cohersignal.GetTransferHeader().m_RefModalInfo = e.datachangesignal.GetModalParam().Clone();
                }
                PulseSignal pulsesignal = this.GetPulseSignal();
                if (pulsesignal != null)
                {
                    pulsesignal.GetTransferAttri().m_RefModalInfo = e.datachangesignal.GetModalParam().Clone();
                    pulsesignal.GetTransferHeader().m_RefModalInfo = e.datachangesignal.GetModalParam().Clone();
                }

                TransferAmpSignal transferAmpSignal = this.GetTransferAmpSignal();
                if (transferAmpSignal != null)
                {
                    transferAmpSignal.GetTransferAttri().m_RefModalInfo = e.datachangesignal.GetModalParam().Clone();
                    transferAmpSignal.GetTransferHeader().m_RefModalInfo = e.datachangesignal.GetModalParam().Clone();
                }


                ApsSignal apsSignal = this.GetApsSignal();
                if (apsSignal != null)
                {
                    apsSignal.GetTransferAttri().m_RefModalInfo = e.datachangesignal.GetModalParam().Clone();
                    apsSignal.GetTransferHeader().m_RefModalInfo = e.datachangesignal.GetModalParam().Clone();
                }

                CpsdSignal cpsdSignal = this.GetCpsdSignal();
                if (cpsdSignal != null)
                {
                    cpsdSignal.GetTransferAttri().m_RefModalInfo = e.datachangesignal.GetModalParam().Clone();
                    cpsdSignal.GetTransferHeader().m_RefModalInfo = e.datachangesignal.GetModalParam().Clone();
                }
            }
            else
            {
                TransferSignal transfersignal = this.GetTransferSignal();
                if (transfersignal != null)
                {
                    transfersignal.SetModalParam(e.datachangesignal.GetModalParam());
                }
                CoherenceSignal cohersignal = this.GetCoherenceSignal();
                if (cohersignal != null)
                {
                    cohersignal.SetModalParam(e.datachangesignal.GetModalParam());
                }
                PulseSignal pulsesignal = this.GetPulseSignal();
                if (pulsesignal != null)
                {
                    pulsesignal.SetModalParam(e.datachangesignal.GetModalParam());
                }

                TransferAmpSignal transferAmpSignal = this.GetTransferAmpSignal();
                if (transferAmpSignal != null)
                {
                    transferAmpSignal.SetModalParam(e.datachangesignal.GetModalParam());
                }

                ApsSignal apsSignal = this.GetApsSignal();
                if (apsSignal != null)
                {
                    apsSignal.SetModalParam(e.datachangesignal.GetModalParam());
                }

                CpsdSignal cpsdSignal = this.GetCpsdSignal();
                if (cpsdSignal != null)
                {
                    cpsdSignal.SetModalParam(e.datachangesignal.GetModalParam());
                }
            }
        }

        /// <summary>
        /// 用于脱机远程服务的时候获取最小需要的数据量
        /// </summary>
        /// <param name="nBlockSize"></param>
        public override void GetMinContinueDataCount(ref int nBlockSize)
        {
            // Raises the requested count to at least one analysis block: with the default size,
            // 512 becomes 1024, while 2048 stays.
            if (nBlockSize < m_nAnalysisSize)
            {
                nBlockSize = m_nAnalysisSize;
            }
        }

        public override void StopSample()
        {
            // Finalises the length of each file through the saving algorithm, then drops the
            // native object, scratch arrays and helpers before the base stop. PrepareFRFAlg or
            // PrepareSample has to rebuild them before the next run.
            FRFAlgorithm tempAlgorithm = GetSaveDataAlgorithm(false) as FRFAlgorithm;

            if (tempAlgorithm != null)
            {
                tempAlgorithm.m_TransDataOperator.ModifyFileLength();
                tempAlgorithm.m_CoheDataOperator.ModifyFileLength();
                tempAlgorithm.m_PulseDataOperator.ModifyFileLength();
                tempAlgorithm.m_TransAmpDataOperator.ModifyFileLength();
                tempAlgorithm.m_ApsDataOperator.ModifyFileLength();
                tempAlgorithm.m_CpsdDataOperator.ModifyFileLength();
            }

            // 释放工作区指针
            EraseObj();
            // The scratch arrays are dropped, so the next run reallocates them at the current
            // size.
            m_RefXVal = null;
            m_RefYVal = null;
            m_RepXVal = null;
            m_RepYVal = null;
            m_TransferBuffer = null;
            m_CoherBuffer = null;
            m_PluseBuffer = null;

            m_CPSDBuffer = null;
            // 释放main对象
            DisposeCPSD();

            DisposeRealAverage();
            // The base stop runs last, after all FRF resources are released.
            base.StopSample();
        }

        /// <summary>
        /// 获取需要打开文件数量
        /// </summary>
        /// <returns></returns>
        public override int GetFileOperatorCount()
        {
            // Counts the files this algorithm opens: five without the magnitude output and six
            // with it.
            int nCount = 5;
            if (m_bShowAmpSignal)
            {
                nCount = 6;
            }
            return nCount;
        }

        /// <summary>
        /// 是否所有的输出信号都存在数据，且信号的块个数一致
        /// </summary>
        /// <returns></returns>
        public bool IsAllDesSignalExistDataAndBlockCountSame()
        {
            // True only when there is at least one output, none is null, none has zero blocks, and
            // all report the same count. For example, counts 4, 4, 4 give true, while 4, 4, 3 give
            // false.
            bool bRet = false;
            if (this.DesSignals != null && this.DesSignals.Count > 0)
            {
                bRet = true;
                bool bFirst = true;
                long firstValue = 0;
                foreach (Signal oSignal in this.DesSignals)
                {
                    if (oSignal == null)
                    {
                        bRet = false;
                        break;
                    }
                    if (oSignal.GetBlockCount() == 0)
                    {
                        bRet = false;
                        break;
                    }
                    if (bFirst)
                    {
                        firstValue = oSignal.GetBlockCount();
                        bFirst = false;
                    }
                    else
                    {
                        if (firstValue != oSignal.GetBlockCount())
                        {
                            bRet = false;
                            break;
                        }
                    }
                }
            }
            return bRet;
        }

        /// <summary>
        /// 设置传递函数组合索引
        /// </summary>
        /// <param name="nDataIndex"></param>
        public void SetDataIndex(int nDataIndex)
        {
            // The index is stored in the attributes of every output but not in their headers, and
            // no reset follows.
            m_nDataIndex = nDataIndex;
            TransferSignal transfersignal = this.GetTransferSignal();
            if (transfersignal != null)
            {
                transfersignal.GetTransferAttri().m_nDataIndex = nDataIndex;
            }
            CoherenceSignal cohersignal = this.GetCoherenceSignal();
            if (cohersignal != null)
            {
                cohersignal.GetTransferAttri().m_nDataIndex = nDataIndex;
            }
            PulseSignal pulsesignal = this.GetPulseSignal();
            if (pulsesignal != null)
            {
                pulsesignal.GetTransferAttri().m_nDataIndex = nDataIndex;
            }

            TransferAmpSignal transferAmpSignal = this.GetTransferAmpSignal();
            if (transferAmpSignal != null)
            {
                transferAmpSignal.GetTransferAttri().m_nDataIndex = nDataIndex;
            }
            ApsSignal apsSignal = this.GetApsSignal();
            if (apsSignal != null)
            {
                apsSignal.GetTransferAttri().m_nDataIndex = nDataIndex;
            }
            CpsdSignal cpsdSignal = this.GetCpsdSignal();
            if (cpsdSignal != null)
            {
                cpsdSignal.GetTransferAttri().m_nDataIndex = nDataIndex;
            }
        }

        /// <summary>
        /// 处理HV计算数据
        /// </summary>
        /// <param name="blockIndex"></param>
        public void DealHVData(int blockIndex)
        {
            // Takes each result for the block from the m_Hv dictionaries, skipping kinds without
            // an entry. It stores them in the order APS, CPSD, transfer with its magnitude,
            // coherence, pulse.
            bool bIsCalTransfer = false;
            bool bIsCalCohe = false;
            bool bIsCalAps = false;
            bool bIsCalCpsd = false;
            bool bIsCalPulse = false;
            float[] TransData = null;
            float[] CoherenceData = null;
            float[] ApsData = null;
            float[] CpsData = null;
            float[] PulseData = null;
            int nTransLen = 0;
            int nCoheLen = 0;
            int nApsLen = 0;
            int nCpsLen = 0;
            int nPulseLen = 0;
            if (m_HvTransferData.ContainsKey(blockIndex))
            {
                bIsCalTransfer = true;
                TransData = m_HvTransferData[blockIndex];
                nTransLen = TransData.Length;
            }
            if (m_HvCoherenceData.ContainsKey(blockIndex))
            {
                bIsCalCohe = true;
                CoherenceData = m_HvCoherenceData[blockIndex];
                nCoheLen = CoherenceData.Length;
            }
            if (m_HvApsData.ContainsKey(blockIndex))
            {
                bIsCalAps = true;
                ApsData = m_HvApsData[blockIndex];
                nApsLen = ApsData.Length;
            }
            if (m_HvCpsdData.ContainsKey(blockIndex))
            {
                bIsCalCpsd = true;
                CpsData = m_HvCpsdData[blockIndex];
                nCpsLen = CpsData.Length;
            }
            if (m_HvPulseData.ContainsKey(blockIndex))
            {
                bIsCalPulse = true;
                PulseData = m_HvPulseData[blockIndex];
                nPulseLen = PulseData.Length;
            }
            if (bIsCalAps)
            {
                // APS arrays hold one value per point, so the buffer and file receive the same
                // length.
                SaveBufferData(SIGNAL_TYPE.SIGNAL_TYPE_APS, blockIndex, nApsLen, ApsData);
                if (IsStore())
                {
                    SaveData(SIGNAL_TYPE.SIGNAL_TYPE_APS, blockIndex, ApsData, nApsLen);
                }
            }

            if (bIsCalCpsd)
            {
                // As with transfer, the CPSD buffer receives half the array length in points while
                // the file gets every float; 2048 floats become 1024 points.
                SaveBufferData(SIGNAL_TYPE.SIGNAL_TYPE_CPSD, blockIndex, nCpsLen / 2, CpsData);
                if (IsStore())
                {
                    SaveData(SIGNAL_TYPE.SIGNAL_TYPE_CPSD, blockIndex, CpsData, nCpsLen);
                }
            }

            if (bIsCalTransfer)
            {
                SaveBufferData(SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER, blockIndex, nTransLen / 2, TransData);
                if (IsStore())
                {
                    SaveData(SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER, blockIndex, TransData, nTransLen);
                }
                // The magnitude is derived from the HV transfer array in the same way as on the
                // kernel path, and only when magnitude output is enabled.
                if (m_bShowAmpSignal)
                {
                    float[] AmpTransdata = ConvertComplexTofloat(TransData, nTransLen / 2);
                    this.SaveBufferData(SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER_AMP, blockIndex, nTransLen / 2, AmpTransdata);
                    if (IsStore())
                    {
                        SaveData(SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER_AMP, blockIndex, AmpTransdata, nTransLen / 2);
                    }
                    AmpTransdata = null;
                }
            }

            if (bIsCalCohe)
            {
                // Coherence and pulse arrays hold one value per point, so the buffer and file
                // receive the same length.
                SaveBufferData(SIGNAL_TYPE.SIGNAL_TYPE_COHERENCE, blockIndex, nCoheLen, CoherenceData);
                if (IsStore())
                {
                    SaveData(SIGNAL_TYPE.SIGNAL_TYPE_COHERENCE, blockIndex, CoherenceData, nCoheLen);
                }
            }


            if (bIsCalPulse)
            {
                SaveBufferData(SIGNAL_TYPE.SIGNAL_TYPE_PULSE, blockIndex, nPulseLen, PulseData);
                if (IsStore())
                {
                    SaveData(SIGNAL_TYPE.SIGNAL_TYPE_PULSE, blockIndex, PulseData, nPulseLen);
                }
            }
        }
        #endregion
    }
}
