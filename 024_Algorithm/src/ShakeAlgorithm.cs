/*
 * Turns nine synchronized source channels into fourteen output signals (nine per-channel octave
 * results, three totals, one comprehensive value and one feeling value) and keeps their settings
 * in XML and their results in files. LinkSourceSignal or a reopen/clone path wires sources to the
 * nine OctaveSignalDeal and three TotalSignalDeal slots and creates the outputs. PrepareAlg then
 * configures the overlap block modules and the shared CarOctave calculator from the per-channel
 * ShakeAlgParam list. Each UpdateDataSource call feeds new source data into the block modules and
 * runs every ready set of nine blocks through CarOctave. It writes accepted results to the output
 * buffers and their file operators. PrepareSample/StopSample bracket acquisition by opening and
 * finalizing the fast-save files of the data-saving algorithm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Windows;
using ObdeVio;
using System.Runtime.InteropServices;


namespace Algorithm
{
    /// <summary>
    /// Index i of the parameter list, the octave-deal array and the order of the source signals all
    /// refer to the same channel; every loop in the class relies on that alignment.
    /// </summary>
    public class ShakeAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Signal type codes handed to the base class through m_ExistSignalTypes in the
        /// constructor; the values are used as given.
        /// </summary>
        public static int[] SupportSignalType = new int[] { 166, 167, 164, 165 };

        /// <summary>
        /// Number of source channels. LinkSourceSignal, CreateOrOpenFile and UpdateDataSource all
        /// return early unless exactly this many sources are present, and the XML lists in
        /// LoadDHAlgorithm are applied only when they hold exactly this many nodes.
        /// </summary>
        public const int InputSignalCount = 9;
        public const int TotalSignalCount = 3;
        /// <summary>
        /// 9 + 3 + 2 = 14 outputs: nine octave signals, three total signals, one comprehensive and
        /// one feeling signal, as LinkSourceSignal creates them; UpdateDataSource does nothing
        /// unless DesSignals holds exactly 14.
        /// </summary>
        public const int DesSignalCount = InputSignalCount + TotalSignalCount + 2;

        #region 成员变量

        /// <summary>
        /// Element names for the combined-output file names. SaveAlgorithm writes the same four
        /// strings as literals, so renaming a constant without the matching literal makes saved
        /// settings fail to load back.
        /// </summary>
        public const string XML_COMNAME = "ShakeComName";
        public const string XML_COMSUFFIX = "ShakeComSuffix";
        public const string XML_FEELINGNAME = "ShakeFeelingName";
        public const string XML_FEELINGSUFFIX = "ShakeFeelingSuffix";
        /// <summary>
        /// One element of this name is saved per channel parameter; LoadDHAlgorithm matches them to
        /// m_lstShakeAlgParam by position, not by ID.
        /// </summary>
        public const string XML_LSTSHAKEPARAM = "LstShakeParam";

        /// <summary>
        /// Holds one parameter set per channel (nine from the constructor), supplying 23 weighting
        /// coefficients and a weight each to CarOctave. The Set* methods look entries up by
        /// m_ShakeID, while InitAttriAndHeader picks them by position.
        /// </summary>
        public System.Collections.Generic.List<ShakeAlgParam> m_lstShakeAlgParam;
        /// <summary>
        /// Averaging mode passed to CarOctave as AVERAGE_TYPE; it is read only in
        /// ResetCarOctaveParam.
        /// </summary>
        protected int m_AvgType;

        /// <summary>
        /// One deal per source channel: holds the source signal, the octave output signal, its
        /// overlap block module and its file operator.
        /// </summary>
        private OctaveSignalDeal[] m_lstOctaveSignalDeal;


        /// <summary>
        /// One deal per total output; these deals only receive values computed from the octave
        /// blocks and have no source of their own.
        /// </summary>
        private TotalSignalDeal[] m_lstTotalSignalDeal;

        /// <summary>
        /// File operator for the comprehensive output; the feeling output has its own operator
        /// below, but both files are written with the same value in UpdateDataSource.
        /// </summary>
        private SourceDataOperator m_DataOperatorCom;
        private SourceDataOperator m_DataOperatorFeeling;


        /// <summary>
        /// Starts as a fresh GUID so that new instances in one directory get distinct files;
        /// LoadDHAlgorithm overwrites it from XML and Clone copies it.
        /// </summary>
        private string m_strFileNameCom;  //主显示信号文件名
        private string m_strFileSuffixCom; //主显示信号扩展名byte[]是否丢包标志
        private string m_strFileNameFeeling;              //主显示信号文件名
        private string m_strFileSuffixFeeling;            //主显示信号扩展名byte[]是否丢包标志

        /// <summary>
        /// Shared calculator for all nine channels; CalData consumes one block from each channel
        /// per call, so its configuration must match the block size and sample rate used to fill
        /// the blocks.
        /// </summary>
        private CarOctave m_CarOctave = new CarOctave();

        /// <summary>
        /// Used both as the block length for the overlap modules and CarOctave and, with the sample
        /// rate, to turn block indices into time stamps.
        /// </summary>
        protected int m_nAnalysisBlockSize = 1024;// 默认谱分析的点数

        #endregion

        #region 成员函数

        /// <summary>
        /// Builds the fixed-size channel structures up front so that load, clone and link code can
        /// index all nine channels and three totals without checking for nulls.
        /// </summary>
        public ShakeAlgorithm()
        {
            m_AlgorithmType = (int)EM_DETECT_TYPE.DETECT_TL_SHAKE;

            m_ExistSignalTypes.AddRange(SupportSignalType);

            m_DataOperatorCom = new SourceDataOperator();
            m_DataOperatorFeeling = new SourceDataOperator();

            // GUID-based names keep two newly made algorithms from sharing the same result files
            // in a directory.
            m_strFileNameCom = Guid.NewGuid().ToString();
            m_strFileSuffixCom = ".shakecom";

            m_strFileNameFeeling = Guid.NewGuid().ToString();
            m_strFileSuffixFeeling = ".feeling";

            // Both combined files reserve a head region for the FileHeadInfo and signal header
            // that SaveFileHeader writes and ReadFileHeader reads back.
            m_DataOperatorCom.SetFileHeadSize(4096);
            m_DataOperatorFeeling.SetFileHeadSize(4096);

            m_lstShakeAlgParam = new List<ShakeAlgParam>();


            // Parameter i and deal i are created together so that their positions line up with the
            // later source order.
            m_lstOctaveSignalDeal = new OctaveSignalDeal[InputSignalCount];
            for (int i = 0; i < InputSignalCount; i++)
            {

                ShakeAlgParam shakeParam = new ShakeAlgParam();
                m_lstShakeAlgParam.Add(shakeParam);

                m_lstOctaveSignalDeal[i] = new OctaveSignalDeal();


            }

            m_lstTotalSignalDeal = new TotalSignalDeal[TotalSignalCount];
            for (int i = 0; i < m_lstTotalSignalDeal.Length; i++)
            {
                m_lstTotalSignalDeal[i] = new TotalSignalDeal();
            }
        }

        /// <summary>
        /// Restores file names and per-channel settings from the node, leaving constructor defaults
        /// in place for any element that is absent. The base class is loaded last, after this
        /// class's own state.
        /// </summary>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            ExtFun.GetValue(node, XML_COMNAME, ref m_strFileNameCom);
            ExtFun.GetValue(node, XML_COMSUFFIX, ref m_strFileSuffixCom);
            ExtFun.GetValue(node, XML_FEELINGNAME, ref m_strFileNameFeeling);
            ExtFun.GetValue(node, XML_FEELINGSUFFIX, ref m_strFileSuffixFeeling);


            //加载 信号处理类参数
            XmlNodeList xmlNodeOctaveSignal = node.SelectNodes("OctaveSignalDeal");//信号处理基类在这里，因为有不同的数据处理对象所以采用分开的方式保存。
            // A list whose node count differs from the expected count is ignored entirely rather
            // than applied partly; for example, eight OctaveSignalDeal nodes leave all nine deals
            // at their defaults.
            if (xmlNodeOctaveSignal != null && xmlNodeOctaveSignal.Count == InputSignalCount)
            {
                for (int i = 0; i < InputSignalCount; i++)
                {
                    m_lstOctaveSignalDeal[i].SetNode(xmlNodeOctaveSignal[i]);

                }

            }
            xmlNodeOctaveSignal = node.SelectNodes("TotalSignalDeal");
            if (xmlNodeOctaveSignal != null && xmlNodeOctaveSignal.Count == TotalSignalCount)
            {
                for (int i = 0; i < TotalSignalCount; i++)
                {
                    m_lstTotalSignalDeal[i].SetNode(xmlNodeOctaveSignal[i]);
                }
            }

            // The nodes are matched to parameters by document order, which is the order
            // SaveAlgorithm appends them.
            xmlNodeOctaveSignal = node.SelectNodes(XML_LSTSHAKEPARAM);
            if (xmlNodeOctaveSignal != null && xmlNodeOctaveSignal.Count == InputSignalCount)
            {
                for (int i = 0; i < InputSignalCount; i++)
                {
                    m_lstShakeAlgParam[i].ReadAlgParam(xmlNodeOctaveSignal[i]);
                }

            }

            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        /// <summary>
        /// After a clone, points each octave deal's source at the cloned signal with the same
        /// serial number; deals without a source, or whose serial is not in the dictionary, keep
        /// their current signal.
        /// </summary>
        public override void ReplaceSourceSignalAfterClone(System.Collections.Generic.Dictionary<string, Signal> dictionary)
        {
            base.ReplaceSourceSignalAfterClone(dictionary);
            foreach (OctaveSignalDeal param in this.m_lstOctaveSignalDeal)
            {
                if (param.m_SourceSignal != null)
                {
                    string key = param.m_SourceSignal.GetSerialNumber();
                    if (dictionary.ContainsKey(key))
                    {
                        param.m_SourceSignal = dictionary[key];
                    }
                }
            }
        }

        public override void ReplaceSourceSignalAfterCloneOtherRun(List<string> sourceserials, List<Signal> signals, ILookupSignal look, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.ReplaceSourceSignalAfterCloneOtherRun(sourceserials, signals, look, sourceTimeAnalysis, desTimeAnalysis);
            //复制到其他runID
        }

        /// <summary>
        /// Reopening a run: deals are reset before they re-resolve their signals through ifind. The
        /// files are then opened with bCreate false, so existing headers are read back instead of
        /// overwritten. The base result is returned unchanged.
        /// </summary>
        public override bool RepalceSourceSignalAfterOpenRun(ILookupSignal ifind)
        {
            bool flag = base.RepalceSourceSignalAfterOpenRun(ifind);
            ResetSignalDeal();
            for (int i = 0; i < m_lstOctaveSignalDeal.Length; i++)
            {
                m_lstOctaveSignalDeal[i].LoadSignal(ifind);
            }
            for (int j = 0; j < m_lstTotalSignalDeal.Length; j++)
            {
                m_lstTotalSignalDeal[j].LoadSignal(ifind);
            }
            CreateOrOpenFile(m_AlgDir, false);
            return flag;
        }

        /// <summary>
        /// Same order as the reopen path, but the deals resolve signals with the source and
        /// destination time-analysis queries. The method returns true whatever the base call
        /// reports.
        /// </summary>
        public override bool RepalceSourceSignalAfterCloneOtherRun(ILookupSignal iFind, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.RepalceSourceSignalAfterCloneOtherRun(iFind, sourceTimeAnalysis, desTimeAnalysis);
            //根据实际情况重置数处理模块,部分子类完成后要调用father的重置
            ResetSignalDeal();
            for (int index = 0; index < this.m_lstOctaveSignalDeal.Length; index++)
            {
                this.m_lstOctaveSignalDeal[index].LoadSignal(iFind, sourceTimeAnalysis, desTimeAnalysis);
            }
            for (int i = 0; i < this.m_lstTotalSignalDeal.Length; i++)
            {
                this.m_lstTotalSignalDeal[i].LoadSignal(iFind, sourceTimeAnalysis, desTimeAnalysis);
            }
            CreateOrOpenFile(m_AlgDir, false);
            return true;
           
        }
     

        /// <summary>
        /// Writes file names, then one child per octave deal, per total deal and per channel
        /// parameter. The element order is the order LoadDHAlgorithm relies on, and the base class
        /// writes last.
        /// </summary>
        public override void SaveAlgorithm(XmlElement node)
        {
            ExtFun.AddChild(node, "ShakeComName", this.m_strFileNameCom);
            ExtFun.AddChild(node, "ShakeComSuffix", this.m_strFileSuffixCom);
            ExtFun.AddChild(node, "ShakeFeelingName", this.m_strFileNameFeeling);
            ExtFun.AddChild(node, "ShakeFeelingSuffix", this.m_strFileSuffixFeeling);

            //保存
            XmlElement xmlElement = null;
            // Nine OctaveSignalDeal elements are written in array order; changing the count or
            // order here breaks the count check on load.
            foreach (OctaveSignalDeal octaveSignalDeal in m_lstOctaveSignalDeal)
            {
                xmlElement = node.OwnerDocument.CreateElement("OctaveSignalDeal");
                octaveSignalDeal.SaveParam(xmlElement);
                node.AppendChild(xmlElement);
            }
            foreach (TotalSignalDeal octaveSignalDeal in m_lstTotalSignalDeal)
            {
                xmlElement = node.OwnerDocument.CreateElement("TotalSignalDeal");
                octaveSignalDeal.SaveParam(xmlElement);
                node.AppendChild(xmlElement);
            }
            foreach (ShakeAlgParam shakeParam in m_lstShakeAlgParam)
            {
                xmlElement = node.OwnerDocument.CreateElement(XML_LSTSHAKEPARAM);
                shakeParam.SaveAlgParam(xmlElement);
                node.AppendChild(xmlElement);
            }
            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// 克隆当前算法.不拷贝state状态
        /// </summary>
        /// <param name="cloneParentGroup"></param>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, String strDirectory, bool bNew)
        {
            // The base clone already copies the output signals; the loops below swap each cloned
            // deal's output for the copy the base clone linked as AssicateSignal. Each deal must
            // have an output signal (set by LinkSourceSignal) for this to run.
            ShakeAlgorithm clonedAlg = (ShakeAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);//函数中对输出信号进行了clone要进行替换

            for (int i = 0; i < m_lstOctaveSignalDeal.Length; i++)
            {
                // The original deal's output is read before the deal is cloned so its associated
                // copy can be found.
                ShakeOctaveSignal clonedDeasSignal = m_lstOctaveSignalDeal[i].m_DesSignal;
                clonedAlg.m_lstOctaveSignalDeal[i] = m_lstOctaveSignalDeal[i].Clone();
                // When the original output has no associated copy of the right type, the cloned
                // deal keeps whatever output its own Clone produced.
                ShakeOctaveSignal clonedAssicate = clonedDeasSignal.AssicateSignal as ShakeOctaveSignal;
                if (clonedAssicate != null)
                {
                    clonedAlg.m_lstOctaveSignalDeal[i].m_DesSignal = clonedAssicate;
                }
                

            }

            for (int i = 0; i < m_lstTotalSignalDeal.Length; i++)
            {
                ShakeTotalSignal clonedDeasSignal = m_lstTotalSignalDeal[i].m_DesSignal;
                clonedAlg.m_lstTotalSignalDeal[i] = m_lstTotalSignalDeal[i].Clone();
                ShakeTotalSignal clonedAssicate = clonedDeasSignal.AssicateSignal as ShakeTotalSignal;
                if (clonedAssicate != null)
                {
                    clonedAlg.m_lstTotalSignalDeal[i].m_DesSignal = clonedAssicate;
                }
                
            }
            // The clone gets a copy of each parameter, so Set* calls on one algorithm leave the
            // other as it is.
            clonedAlg.m_lstShakeAlgParam = m_lstShakeAlgParam.ConvertAll(param => param.Clone());
            // Block size, averaging mode and file names are copied so the clone computes with the
            // same settings and, in strDirectory, uses the same file names.
            clonedAlg.m_nAnalysisBlockSize=m_nAnalysisBlockSize;
            clonedAlg.m_AvgType=m_AvgType;
            clonedAlg.m_strFileNameCom = m_strFileNameCom;
            clonedAlg.m_strFileSuffixCom = m_strFileSuffixCom;
            clonedAlg.m_strFileNameFeeling = m_strFileNameFeeling;
            clonedAlg.m_strFileSuffixFeeling = m_strFileSuffixFeeling;
            //保存与关联时会走不同的初始化线路，在线的算法有对应的规则所以不自动创建文件
            
            clonedAlg.PrepareAlgModule(false, true);

            // bNew decides whether the clone creates fresh files with new headers or opens
            // existing ones and reads their headers.
            clonedAlg.CreateOrOpenFile(strDirectory, bNew);
            return clonedAlg;
             
        }

        /// <summary>
        /// Creates one output of the requested type with index 0; any type other than the four
        /// handled returns null. Each created signal is also added to DesSignals.
        /// </summary>
        public override Signal CreateSignal(int _type)
        {
            Signal signal = null;
            if (_type == (int)EM_DETECT_TYPE.DETECT_TL_OCT)
            {
                signal = CreateShakeOctaveSignal(null, 0);
            }
            else if (_type == (int)EM_DETECT_TYPE.DETECT_TL_SPLTOTAL)
            {
                signal =CreateShakeTotalSignal(null, 0);
            }
            // A second if chain starts here, but the four types are distinct, so at most one
            // branch assigns signal.
            if (_type == (int)EM_DETECT_TYPE.DETECT_TL_SYNTHESIS)
            {
                signal = CreateShakeComprehensiveSignal(null);
            }
            else if (_type == (int)EM_DETECT_TYPE.DETECT_TL_COMFORTBILITY)
            {
                signal=CreateShakeFeelingSignal(null);
            }
            return signal;
        }
        /// <summary>
        /// 返回目标信号 合成
        /// </summary>
        /// <param name="nSignalType"></param>
        /// <returns></returns>
        private Signal GetShakeDesSignal(int nSignalType)
        {
            // Linear search returning the first output of the given type, or null when none
            // exists; UpdateDataSource uses it to find the single comprehensive and feeling
            // outputs.
            for ( int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i].GetSignalType() == nSignalType)
                {
                    return DesSignals[i];
                }
            }
            return null;
        }
        /// <summary>
        /// dataType is the channel index, 0 to 8. It becomes the last character of the signal name,
        /// which InitAttriAndHeader later parses back to choose the channel parameter.
        /// </summary>
        private ShakeOctaveSignal CreateShakeOctaveSignal(Signal inputSignal, int dataType)
        {
            ShakeOctaveSignal destSignal = new ShakeOctaveSignal();

            // For example, dataType 2 gives a name ending in "3", and InitAttriAndHeader maps "3"
            // back to parameter index 2. An index of 9 or more would give a two-digit suffix whose
            // last digit no longer maps back.
            string newSignalName = MultiLanguage.GetText(38452) + (dataType + 1).ToString();
            destSignal.ChangeSignalName(newSignalName);
            destSignal.UpdateDataIndex(dataType);

            if (inputSignal != null)
            {
                destSignal.InitSignal(inputSignal);
                // With auto scaling, the coordinate range runs from 0 to the input signal's
                // maximum coordinate value.
                if (destSignal.IsAutoGetScale())
                {
                    destSignal.UpdateMaxMinCoordValue(inputSignal.GetMaxCoordValue(),
                        0);
                }
            }
           // Attributes and header are set up before the base initialisation and before the signal
           // joins DesSignals.
           this. InitAttriAndHeader(destSignal);
            base.InitSignal(destSignal);

            base.AddDesSignal(destSignal);

            return destSignal;
        }

        /// <summary>
        /// Same construction as the octave output but without the parameter lookup or the
        /// auto-scale step; dataType 0 to 2 only becomes the name suffix and data index.
        /// </summary>
        private ShakeTotalSignal CreateShakeTotalSignal(Signal inputSignal, int dataType)
        {
            ShakeTotalSignal destSignal = new ShakeTotalSignal();

            string newSignalName = MultiLanguage.GetText(38453) + (dataType + 1).ToString();
            destSignal.ChangeSignalName(newSignalName);
            destSignal.UpdateDataIndex(dataType);

            if (inputSignal != null)
            {
                destSignal.InitSignal(inputSignal);
             
            }
           
            this.InitAttriAndHeader(destSignal);
            base.InitSignal(destSignal);

            base.AddDesSignal(destSignal);

            return destSignal;
        }

        /// <summary>
        /// There is a single comprehensive output, so no index is put in its name.
        /// </summary>
        private ShakeComprehensiveSignal CreateShakeComprehensiveSignal(Signal inputSignal)
        {
            ShakeComprehensiveSignal destSignal = new ShakeComprehensiveSignal();

            string newSignalName = MultiLanguage.GetText(38454);
            destSignal.ChangeSignalName(newSignalName);

            if (inputSignal != null)
            {
                destSignal.InitSignal(inputSignal);
            }

            //附带附属信号在AlgParam父类中会释放附属信号
            this.InitAttriAndHeader(destSignal);
            base.InitSignal(destSignal);

            base.AddDesSignal(destSignal);

            return destSignal;
        }

        /// <summary>
        /// Built like the comprehensive output; the only difference here is that its unit is
        /// cleared.
        /// </summary>
        private ShakeFeelingSignal CreateShakeFeelingSignal(Signal inputSignal)
        {
            ShakeFeelingSignal destSignal = new ShakeFeelingSignal();

            string newSignalName = MultiLanguage.GetText(38455);
            destSignal.ChangeSignalName(newSignalName);

            if (inputSignal != null)
            {
                destSignal.InitSignal(inputSignal);
            }
            // The feeling output is given an empty unit string.
            destSignal.SetUnit("");
            //附带附属信号在AlgParam父类中会释放附属信号
            this.InitAttriAndHeader(destSignal);
            base.InitSignal(destSignal);

            base.AddDesSignal(destSignal);

            return destSignal;
        }
        /// <summary>
        /// 整合信号处理操作中必须有的部分
        /// </summary>
        private void ResetSignalDeal()
        {
            // Resets all twelve deals. The link, reopen and clone-to-other-run paths call this
            // before rewiring signals.
            foreach (OctaveSignalDeal octaveSignalDeal in m_lstOctaveSignalDeal)
            {
                octaveSignalDeal.Reset();
            }
            foreach (TotalSignalDeal octaveSignalDeal in m_lstTotalSignalDeal)
            {
                octaveSignalDeal.Reset();
            }
        }
        /// <summary>
        /// 重置块变化模块
        /// </summary>
        private void ResetOverlapBlockData()
        {
            // Each of the nine block modules gets the current analysis block size; only the last
            // argument of SetWrapInfo differs, 10 when online and 0 otherwise, and ReSet follows
            // so the new wrap setting takes effect on empty buffers.
            foreach (OctaveSignalDeal signalDeal in m_lstOctaveSignalDeal)
            {
                OverlapBlockData blockDataModule = signalDeal.m_BlockData;

                if (m_IsOnLineStatus)
                {
                    blockDataModule.SetWrapInfo(this.GetAnalysisBlockSize(), 0, 10);
                }
                else
                {
                    blockDataModule.SetWrapInfo(this.GetAnalysisBlockSize(), 0, 0);
                }
                blockDataModule.ReSet();
            }
        }
       /// <summary>
        /// 重置轨道计算模块
        /// </summary>
        private void ResetCarOctaveParam()
        {
            // Without outputs there is no first signal to read the sample rate from, so CarOctave
            // stays unconfigured until outputs exist.
            if (DesSignals.Count == 0)
            {
                return;
            }
            m_CarOctave.Reset();
            // The sample rate comes from DesSignals[0], the first octave output as
            // LinkSourceSignal orders them, and the block size is the one the block modules use.
            m_CarOctave.SetParam(DesSignals[0].GetSampleFreq(), (AVERAGE_TYPE)m_AvgType, m_nAnalysisBlockSize);

            //iso2631.1的频率计权系数位数（50项）>倍频程计权系数位数（23）  20-[0]为零，21-[30],22-[31]为零
            float[][] weighting = new float[InputSignalCount][];
            float[] weighted = new float[InputSignalCount];

            // Builds a 9×23 coefficient matrix and a 9-element weight array from the parameter
            // list. The arrays are sized by InputSignalCount, so the list must hold nine entries,
            // as the constructor and Clone provide.
            for (int i = 0; i < m_lstShakeAlgParam.Count; i++)
            {
                weighting[i] = new float[23];
                for (int j = 0; j < 23; j++)
                {
                    weighting[i][j] = m_lstShakeAlgParam[i].GetFltNum(j);
                }
                weighted[i] = m_lstShakeAlgParam[i].m_fltWeight;
            }
            m_CarOctave.SetParam(weighting);
            m_CarOctave.SetParam(weighted);
        }

        /// <summary>
        /// Wires a new set of source channels and rebuilds every output. Channel i of lstShakeInfo
        /// becomes source i, deal i and parameter i. On a count other than nine it returns early,
        /// after the reset and DelAlgorithm have already run.
        /// </summary>
        public List<Signal> LinkSourceSignal(List<ShakeInfo> lstShakeInfo)
        {
            // 设置输入信号
            ResetSignalDeal();
            // Existing deals and algorithm state are cleared before any new signals are added.
            DelAlgorithm();

            List<Signal> lstSignal = new List<Signal>();
            foreach (ShakeInfo shakeInfo in lstShakeInfo)
            {
                lstSignal.Add(shakeInfo.Channel.TargetSignal);
            }
            // Exactly nine channels are required, for example ten ShakeInfo entries return without
            // adding any source.
            if (lstSignal == null || lstSignal.Count != InputSignalCount)
            {
                return this.DesSignals;
            }
            for (int i = 0; i < lstSignal.Count; i++)
            {
                Signal signal = lstSignal[i];
                this.AddSourceSignal(signal);
                m_lstOctaveSignalDeal[i].m_SourceSignal = lstSignal[i];
            }
            // The first source serves as the template for every output, so all outputs take its
            // initial settings.
            Signal sourceSignal = lstSignal[0];

            //算法中的9通道  0-8
            for (int i = 0; i < InputSignalCount; i++)
            {
                // Octave outputs are created with indices 0 to 8 so that their name suffixes 1 to
                // 9 map back to the matching channel parameters.
                ShakeOctaveSignal desSignal = CreateShakeOctaveSignal(sourceSignal, i);
                m_lstOctaveSignalDeal[i].m_DesSignal = desSignal;
            }
            for (int Index = 0; Index < TotalSignalCount; Index++)
            {
                ShakeTotalSignal desSignal = CreateShakeTotalSignal(sourceSignal, Index);
                m_lstTotalSignalDeal[Index].m_DesSignal = desSignal;
            }

            //OctaveSignalDeal/TotalSignalDeal的2种4种信号都对应处理，而综合/舒适度只对应处理模式
            CreateShakeComprehensiveSignal(sourceSignal);
            // Creation order fixes DesSignals as nine octave, three total, one comprehensive and
            // one feeling signal, fourteen in all; DesSignals[0] is the first octave output that
            // supplies the sample rate and shared header.
            CreateShakeFeelingSignal(sourceSignal);

            // This must follow signal creation: it runs ResetCarOctaveParam, which does nothing
            // while DesSignals is empty.
            PrepareAlgModule(true, true);

            //在线模式在OnLineRun中设采样对象开启文件写入
            if (!m_IsOnLineStatus)
            {
                // Offline, files are created with fresh headers and the outputs are marked started
                // here; online, this step is left for acquisition start.
                this.CreateOrOpenFile(m_AlgDir, true);

                this.SetAlgSignalStatus((int)SIGNAL_STATUS.STARTED);
            }

            return m_DesSignals;
        }

        /// <summary>
        /// 重置完数据模块后如果是采样对象调用则可以不在这调用PrepareChildrenModule，其他调用则需要，
        /// 因为PrepareAlgModule则会在采样对象中被调用。
        /// </summary>
        private void PrepareAlg()
        {
            // Block modules first, then the CarOctave parameters; both read the same
            // m_nAnalysisBlockSize, so a size change takes effect in both together only when this
            // runs.
            ResetOverlapBlockData();
            ResetCarOctaveParam();
        }

        #region 数据块栏目

     

        /// <summary>
        /// Rebuilds block modules and CarOctave settings before the base preparation. With
        /// bDelFileData, the stored data of the nine octave operators is cleared.
        /// </summary>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            PrepareAlg();

            if (bDelFileData)
            {
                foreach (OctaveSignalDeal signalDeal in m_lstOctaveSignalDeal)
                {
                    signalDeal.m_DataOperator.ClearData();
                }
            }

            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }

        /// <summary>
        /// After the base preparation, the processing modules are rebuilt, then every file operator
        /// of the algorithm that saves data is switched to fast saving with the mapping size from
        /// sampleinfo.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);

            PrepareAlg();

            
            // The fast-save files belong to the algorithm returned by GetSaveDataAlgorithm, which
            // may be a different instance; when it is not a ShakeAlgorithm, no fast save is
            // opened.
            ShakeAlgorithm cloned = GetSaveDataAlgorithm(false) as ShakeAlgorithm;
            if (cloned != null)
            {
                foreach (OctaveSignalDeal signalDeal in cloned.m_lstOctaveSignalDeal)
                {
                    signalDeal.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                }
                foreach (TotalSignalDeal signalDeal in cloned.m_lstTotalSignalDeal)
                {
                    signalDeal.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                }
                cloned.m_DataOperatorCom.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                cloned.m_DataOperatorFeeling.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
        }

        /// <summary>
        /// Counterpart of PrepareSample: the same fourteen operators of the saving algorithm have
        /// their file lengths corrected before the base stops sampling.
        /// </summary>
        public override void StopSample()
        {
            ShakeAlgorithm cloned = GetSaveDataAlgorithm(false) as ShakeAlgorithm;
            if (cloned != null)
            {
                foreach (OctaveSignalDeal signalDeal in cloned.m_lstOctaveSignalDeal)
                {
                    signalDeal.m_DataOperator.ModifyFileLength();
                }
                foreach (TotalSignalDeal signalDeal in cloned.m_lstTotalSignalDeal)
                {
                    signalDeal.m_DataOperator.ModifyFileLength();
                }
                cloned.m_DataOperatorCom.ModifyFileLength();
                cloned.m_DataOperatorFeeling.ModifyFileLength();
            }
            base.StopSample();
        }

        #endregion

        /// <summary>
        /// 初始化signal附属属性 必须在signal attri及signal header添加数据项后才调用
        /// 需要子类重写添加附属属性和头
        /// </summary>
        /// <param name="signal"></param>
        protected override void InitAttriAndHeader(Signal signal)
        {
            // Null signals are skipped. After the base setup, every output gets the algorithm's
            // analysis block size, and octave outputs also get a private copy of their channel
            // parameter in their attributes and header.
            if (signal == null)
            {
                return;
            }
            base.InitAttriAndHeader(signal);

            if (signal.GetSignalType() == (int)EM_DETECT_TYPE.DETECT_TL_OCT)//计算对象指定
            {
                ShakeOctaveSignal sizeSignal = signal as ShakeOctaveSignal;
                if (sizeSignal == null)
                {
                    return;
                }
                string octaveSignalName = sizeSignal.GetName();
                // The channel index is the name's last digit minus one, for example a name ending
                // in "7" gives parameter index 6.
                int algIndex = int.Parse(octaveSignalName.Substring(octaveSignalName.Length - 1, 1)) - 1;

                ShakeOctaveAttri octaveAttri = sizeSignal.GetOctaveAttri();

                // The attribute holds a clone, so later SetNum or SetWeight calls on the algorithm
                // do not change parameters already attached to a signal.
                octaveAttri.m_AlgParam = m_lstShakeAlgParam[algIndex].Clone();

                ShakeOctaveHeader octaveHeader = sizeSignal.GetOctaveHeader();
                octaveHeader.UpdateHeader(octaveAttri);
                sizeSignal.SetAnalysisBlockSize(m_nAnalysisBlockSize);
            }

            // Totals, comprehensive and feeling outputs only need the block size; they carry no
            // channel parameter.
            if (signal.GetSignalType() == (int)EM_DETECT_TYPE.DETECT_TL_SPLTOTAL)
            {
                ShakeTotalSignal sizeSignal = signal as ShakeTotalSignal;
                sizeSignal.SetAnalysisBlockSize(m_nAnalysisBlockSize);
            }

            if (signal.GetSignalType() == (int)EM_DETECT_TYPE.DETECT_TL_SYNTHESIS)
            {
                ShakeComprehensiveSignal comprehensiveSignal = signal as ShakeComprehensiveSignal;
                comprehensiveSignal.SetAnalysisBlockSize(m_nAnalysisBlockSize);
            }

            if (signal.GetSignalType() == (int)EM_DETECT_TYPE.DETECT_TL_COMFORTBILITY)
            {
                ShakeFeelingSignal feelingSignal = signal as ShakeFeelingSignal;
                feelingSignal.SetAnalysisBlockSize(m_nAnalysisBlockSize);
            }

        }

        /// <summary>
        /// Runs only when the event names a changed signal; every auto-scaling output then takes
        /// its upper coordinate from that signal, with 0 as the lower bound.
        /// </summary>
        protected override void signal_CoordinateChanged(object sender, SignalEventArgs e)
        {
            //基础收集的目标信号都没更新完没必要更新
            if (e.datachangesignal == null)
            {
                return;
            }

            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                if (m_DesSignals[i].IsAutoGetScale())
                {
                    m_DesSignals[i].UpdateMaxMinCoordValue(e.datachangesignal.GetMaxCoordValue(), 0);
                }
            }
        }


        /// <summary>
        /// Updates the stored size and every output's block size, then resets the parameter signal
        /// files. The block modules and CarOctave pick up the new size the next time PrepareAlg
        /// runs.
        /// </summary>
        public void SetAnalysisPoint(int analysisPoint)
        {
            m_nAnalysisBlockSize = analysisPoint;
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                m_DesSignals[i].SetAnalysisBlockSize(analysisPoint);
            }
            AllParamSignalFileReset();
        }

        /// <summary>
        /// Only stores the value; it reaches CarOctave when ResetCarOctaveParam runs next through
        /// PrepareAlg.
        /// </summary>
        public void SetAvgType(int avgType)
        {
            m_AvgType = avgType;
        }
        /// <summary>
        /// 通过id判断要改变的数据
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="fltType"></param>
        public void SetShakeType(int Id,int fltType)
        {
            // An unknown ID is ignored here. Both the shake type and the weight type receive the
            // same value, so this also overrides a weight type set earlier with SetWeightType.
            ShakeAlgParam param = m_lstShakeAlgParam.Where(F=>F.m_ShakeID==Id).FirstOrDefault();
            if (param!=null)
            {
                param.m_nShakeType = fltType;
                param.m_WeightType = fltType;
            }
            
        }
        public void SetNum(int Id, int numIndex, float fltNewNum)
        {
            // First() throws InvalidOperationException when no parameter has this ID, unlike
            // SetShakeType. The change reaches CarOctave only when ResetCarOctaveParam runs again.
            ShakeAlgParam param = m_lstShakeAlgParam.Where(F => F.m_ShakeID == Id).First();
            param.UpdateNum(numIndex, fltNewNum);
        }
        public void SetWeight(int Id, float fltNewNum)
        {
            // Weight for one channel, fed to CarOctave as element of its weight array at the next
            // ResetCarOctaveParam; an unknown ID throws.
            ShakeAlgParam param = m_lstShakeAlgParam.Where(F => F.m_ShakeID == Id).First();
            param.m_fltWeight = fltNewNum;
        }

        public void SetWeightType(int Id, int type)
        {
            // Changes only the weight type, leaving the shake type as it is; an unknown ID throws.
            ShakeAlgParam param = m_lstShakeAlgParam.Where(F => F.m_ShakeID == Id).First();
            param.m_WeightType = type;
        }
        public int GetAnalysisBlockSize()
        {
            return m_nAnalysisBlockSize;
        }

        /// <summary>
        /// Restores output headers from existing files. Each storing octave or total deal reads a
        /// FileHeadInfo from offset 0, checks it, then reads the signal header at the offset the
        /// info gives. The combined files are handled last, with one header shared out by signal
        /// type.
        /// </summary>
        private void ReadFileHeader()//读取算法中9单个倍频程信号、3段总  3综合 4舒适度的头，保证路径一致
        {
            byte[] bytesFileHead = null;
            byte[] bytesHeadBuffer = null;

            foreach (OctaveSignalDeal signalDeal in m_lstOctaveSignalDeal)
            {
                if (signalDeal.m_DesSignal == null)
                {
                    continue;
                }
                if (!signalDeal.IsStoreData())
                {
                    continue;
                }
                Signal signal = signalDeal.m_DesSignal;
                SourceDataOperator dataOperator = signalDeal.m_DataOperator;

                //读取文件头
                FileHeadInfo fileHeadInfo = new FileHeadInfo();
                // The read size is the marshalled size of FileHeadInfo, matching what
                // SaveFileHeader serialises at offset 0.
                int nFileHeadSize = Marshal.SizeOf(typeof(FileHeadInfo));
                bytesFileHead = new byte[nFileHeadSize];

                // A short read, a failed conversion or a wrong flag skips only this deal; its
                // output keeps its current header.
                int readBytes = dataOperator.ReadHeadData(bytesFileHead, 0, bytesFileHead.Length);
                if (readBytes != nFileHeadSize)
                {
                    continue;
                }
                fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(bytesFileHead, 0, bytesFileHead.Length, fileHeadInfo.GetType()) as FileHeadInfo;
                if (fileHeadInfo == null)
                {
                    continue;
                }
                if (!fileHeadInfo.IsFlagCorrect())//不正确说明没存入,存入时会修改此值
                {
                    continue;
                }

                //读取大类头
                bytesHeadBuffer = new byte[fileHeadInfo.GetSignalHeaderSize()];

                // The signal header begins at the offset the file info reports and spans the size
                // it records.
                readBytes = dataOperator.ReadHeadData(bytesHeadBuffer, fileHeadInfo.GetHeadInfoSize(), bytesHeadBuffer.Length);

                if (readBytes != bytesHeadBuffer.Length)
                {
                    continue;
                }
                // The bytes are converted to the output's own header type, and a clone of that
                // header is set on the output.
                SignalHeader signalHeader = ObjectBytesMutualConvert.BytesToObject(bytesHeadBuffer, 0, bytesHeadBuffer.Length, signal.GetHeaderType()) as SignalHeader;

                signalDeal.m_DesSignal.SetHeader(signalHeader.Clone());
            }

            // Same header restore for the three total deals, using each total output's header
            // type.
            foreach (TotalSignalDeal signalDeal in m_lstTotalSignalDeal)
            {
                if (signalDeal.m_DesSignal == null)
                {
                    continue;
                }
                if (!signalDeal.IsStoreData())
                {
                    continue;
                }
                Signal signal = signalDeal.m_DesSignal;
                SourceDataOperator dataOperator = signalDeal.m_DataOperator;

                //读取文件头
                FileHeadInfo fileHeadInfo = new FileHeadInfo();
                int nFileHeadSize = Marshal.SizeOf(typeof(FileHeadInfo));
                bytesFileHead = new byte[nFileHeadSize];

                int readBytes = dataOperator.ReadHeadData(bytesFileHead, 0, bytesFileHead.Length);
                if (readBytes != nFileHeadSize)
                {
                    continue;
                }
                fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(bytesFileHead, 0, bytesFileHead.Length, fileHeadInfo.GetType()) as FileHeadInfo;
                if (fileHeadInfo == null)
                {
                    continue;
                }
                if (!fileHeadInfo.IsFlagCorrect())//不正确说明没存入,存入时会修改此值
                {
                    continue;
                }

                //读取大类头
                bytesHeadBuffer = new byte[fileHeadInfo.GetSignalHeaderSize()];

                readBytes = dataOperator.ReadHeadData(bytesHeadBuffer, fileHeadInfo.GetHeadInfoSize(), bytesHeadBuffer.Length);

                if (readBytes != bytesHeadBuffer.Length)
                {
                    continue;
                }
                SignalHeader signalHeader = ObjectBytesMutualConvert.BytesToObject(bytesHeadBuffer, 0, bytesHeadBuffer.Length, signal.GetHeaderType()) as SignalHeader;

                signalDeal.m_DesSignal.SetHeader(signalHeader.Clone());
            }



            //加权值 指示值
            {
                SourceDataOperator dataOperator = m_DataOperatorCom;
                // Without the comprehensive operator or any outputs, the method returns here,
                // which also skips the feeling file below.
                if (dataOperator == null || DesSignals.Count == 0)
                {
                    return;
                }
                //读取文件头
                FileHeadInfo fileHeadInfo = new FileHeadInfo();
                int nFileHeadSize = Marshal.SizeOf(typeof(FileHeadInfo));
                bytesFileHead = new byte[nFileHeadSize];

                dataOperator.ReadHeadData(bytesFileHead, 0, bytesFileHead.Length);
                // Validity of the combined file header here is decided by the conversion result
                // and the flag.
                fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(bytesFileHead, 0, bytesFileHead.Length, fileHeadInfo.GetType()) as FileHeadInfo;
                if (fileHeadInfo != null && fileHeadInfo.IsFlagCorrect())
                {
                    bytesHeadBuffer = new byte[fileHeadInfo.GetSignalHeaderSize()];

                    dataOperator.ReadHeadData(bytesHeadBuffer, fileHeadInfo.GetHeadInfoSize(), bytesHeadBuffer.Length);
                    // The combined files store the header of DesSignals[0], the first octave
                    // output, so they are read back with that signal's header type, matching
                    // SaveFileHeader.
                    SignalHeader signalHeader = ObjectBytesMutualConvert.BytesToObject(bytesHeadBuffer, 0, bytesHeadBuffer.Length, DesSignals[0].GetHeaderType()) as SignalHeader;

                    for (int i = 0; i < DesSignals.Count; i++)
                    {
                        SignalHeader newHeader = signalHeader.Clone();
                        // Each clone has its signal type rewritten to the receiving output's type,
                        // and only comprehensive outputs receive one from this file.
                        newHeader.m_SignalType = DesSignals[i].GetSignalType();
                        if (DesSignals[i].GetSignalType() == (int)EM_DETECT_TYPE.DETECT_TL_SYNTHESIS)
                        {
                            DesSignals[i].SetHeader(newHeader);
                        }
                    }
                }

                // The feeling file is restored the same way, and only feeling outputs receive its
                // header.
                dataOperator = m_DataOperatorFeeling;
                if (dataOperator == null || DesSignals.Count == 0)
                {
                    return;
                }
                //读取文件头
                fileHeadInfo = new FileHeadInfo();
                 nFileHeadSize = Marshal.SizeOf(typeof(FileHeadInfo));
                bytesFileHead = new byte[nFileHeadSize];

                dataOperator.ReadHeadData(bytesFileHead, 0, bytesFileHead.Length);
                fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(bytesFileHead, 0, bytesFileHead.Length, fileHeadInfo.GetType()) as FileHeadInfo;
                if (fileHeadInfo != null && fileHeadInfo.IsFlagCorrect())
                {
                    bytesHeadBuffer = new byte[fileHeadInfo.GetSignalHeaderSize()];

                    dataOperator.ReadHeadData(bytesHeadBuffer, fileHeadInfo.GetHeadInfoSize(), bytesHeadBuffer.Length);
                    SignalHeader signalHeader = ObjectBytesMutualConvert.BytesToObject(bytesHeadBuffer, 0, bytesHeadBuffer.Length, DesSignals[0].GetHeaderType()) as SignalHeader;

                    for (int i = 0; i < DesSignals.Count; i++)
                    {
                        SignalHeader newHeader = signalHeader.Clone();
                        newHeader.m_SignalType = DesSignals[i].GetSignalType();
                        if (DesSignals[i].GetSignalType() == (int)EM_DETECT_TYPE.DETECT_TL_COMFORTBILITY)
                        {
                            DesSignals[i].SetHeader(newHeader);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Binds each output to its file operator and, if any output stores data, opens or creates
        /// the files. bCreate chooses between writing fresh headers and reading existing ones.
        /// Online mode, no outputs, or a source count other than nine leave everything untouched.
        /// </summary>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            //还原方式中已经有打开文件的方式这里不需要打开
            if (m_IsOnLineStatus || DesSignals == null || DesSignals.Count == 0)
            {
                return;
            }

            // With a partial source set the deals are not fully wired, so neither operators nor
            // files are set up.
            if (SourceSignals.Count != InputSignalCount)
            {
                return;
            }

            int nAnalysisBlockSize = GetAnalysisBlockSize();

            foreach (OctaveSignalDeal signalDeal in m_lstOctaveSignalDeal)
            {
                SourceDataOperator dataOperator = signalDeal.m_DataOperator;
                // Octave operators use an element size of 96, unlike the sizeof(float) of the
                // others; the value is kept as given.
                dataOperator.SetParam(m_SampleDataCollect, 96, GetInstantBlockSize(), GetSampleFreq(), 1, 0);//是否需要文件头
                signalDeal.m_DesSignal.SetDataOperator(signalDeal.m_DataOperator);
            }

            foreach (TotalSignalDeal signalDeal in m_lstTotalSignalDeal)
            {
                SourceDataOperator dataOperator = signalDeal.m_DataOperator;
                // Totals store one float per block, matching the BitConverter.GetBytes(float)
                // values UpdateDataSource saves.
                dataOperator.SetParam(m_SampleDataCollect, sizeof(float), GetInstantBlockSize(), GetSampleFreq(), 1, 0);//是否需要文件头
                signalDeal.m_DesSignal.SetDataOperator(signalDeal.m_DataOperator);
            }

            m_DataOperatorCom.SetParam(m_SampleDataCollect, sizeof(float), GetInstantBlockSize(), GetSampleFreq(), 1, 0);//头包含共同属性
            m_DataOperatorFeeling.SetParam(m_SampleDataCollect, sizeof(float), GetInstantBlockSize(), GetSampleFreq(), 1, 0);//头包含共同属性
            // The two combined operators are bound by type rather than position, so every
            // comprehensive and every feeling output shares its operator.
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i].GetSignalType() == (int)EM_DETECT_TYPE.DETECT_TL_SYNTHESIS)
                {
                    DesSignals[i].SetDataOperator(m_DataOperatorCom);
                }
                if (DesSignals[i].GetSignalType() == (int)EM_DETECT_TYPE.DETECT_TL_COMFORTBILITY)
                {
                    DesSignals[i].SetDataOperator(m_DataOperatorFeeling);
                }
            }

            // Operators are bound even when nothing is stored, so outputs can still reach their
            // operators; only file opening depends on storage.
            if (!IsStoreData())
            {
                return;
            }

            foreach (OctaveSignalDeal signalDeal in m_lstOctaveSignalDeal)
            {
                if (signalDeal.IsStoreData())
                {
                    signalDeal.m_DataOperator.OpenFile(strDirectory, signalDeal.m_FileName, signalDeal.m_FileSuffix, bCreate, false, true);
                }
            }

            foreach (TotalSignalDeal signalDeal in m_lstTotalSignalDeal)
            {
                if (signalDeal.IsStoreData())
                {
                    signalDeal.m_DataOperator.OpenFile(strDirectory, signalDeal.m_FileName, signalDeal.m_FileSuffix, bCreate, false, true);
                }
            }

            // Both combined files are opened whenever any output stores data, regardless of the
            // storage flags of the comprehensive or feeling outputs themselves.
            m_DataOperatorCom.OpenFile(strDirectory, m_strFileNameCom, m_strFileSuffixCom, bCreate, false, true);
            m_DataOperatorFeeling.OpenFile(strDirectory, m_strFileNameFeeling, m_strFileSuffixFeeling, bCreate, false, true);

            // New files get headers with flag value 0; existing files have their headers read back
            // into the outputs.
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
        /// True when at least one output stores data; an empty DesSignals gives false.
        /// </summary>
        private bool IsStoreData()
        {
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i].IsStoreData())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes a FileHeadInfo at offset 0 and the output's signal header right after it, for
        /// each storing octave and total deal and for both combined files. Returns early when the
        /// base operator is null or there are no outputs.
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            if (m_DataOperator == null || DesSignals == null || DesSignals.Count == 0)
            {
                return;
            }

            byte[] FileHead;
            byte[] bytesHeadBuffer;
            FileHeadInfo fileHeadInfo;
            SourceDataOperator dataOperator;
            Signal signal;

            foreach (OctaveSignalDeal signalDeal in m_lstOctaveSignalDeal)
            {
                if (signalDeal.m_DesSignal == null)
                {
                    continue;
                }
                if (!signalDeal.IsStoreData())
                {
                    continue;
                }
                dataOperator = signalDeal.m_DataOperator;
                signal = signalDeal.m_DesSignal;
                fileHeadInfo = new FileHeadInfo();

                // The info records one header of the marshalled size of the output's header type,
                // plus the flag passed in.
                fileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(signal.GetHeaderType()), bCorectSaveFlag);
                FileHead = ObjectBytesMutualConvert.ObjectToBytes(fileHeadInfo);
                dataOperator.WriteHeadData(0, FileHead, 0, FileHead.Length);

                // The header follows immediately after the serialised info, at offset
                // FileHead.Length.
                bytesHeadBuffer = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());
                dataOperator.WriteHeadData(FileHead.Length, bytesHeadBuffer, 0, bytesHeadBuffer.Length);
            }

            foreach (TotalSignalDeal signalDeal in m_lstTotalSignalDeal)
            {
                if (signalDeal.m_DesSignal == null)
                {
                    continue;
                }
                if (!signalDeal.IsStoreData())
                {
                    continue;
                }
                dataOperator = signalDeal.m_DataOperator;
                signal = signalDeal.m_DesSignal;
                fileHeadInfo = new FileHeadInfo();

                fileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(signal.GetHeaderType()), bCorectSaveFlag);
                FileHead = ObjectBytesMutualConvert.ObjectToBytes(fileHeadInfo);
                dataOperator.WriteHeadData(0, FileHead, 0, FileHead.Length);

                bytesHeadBuffer = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());
                dataOperator.WriteHeadData(FileHead.Length, bytesHeadBuffer, 0, bytesHeadBuffer.Length);

            }

            // The combined files take the first octave output's header, and that output's storage
            // flag decides whether either combined file gets a header.
            signal = DesSignals[0];
            fileHeadInfo = new FileHeadInfo();
            if (signal.IsStoreData())
            {
                fileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(signal.GetHeaderType()), bCorectSaveFlag);//算法所有存储对象类型一致
                dataOperator = m_DataOperatorCom;
                FileHead = ObjectBytesMutualConvert.ObjectToBytes(fileHeadInfo);
                dataOperator.WriteHeadData(0, FileHead, 0, FileHead.Length);

                bytesHeadBuffer = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());
                dataOperator.WriteHeadData(FileHead.Length, bytesHeadBuffer, 0, bytesHeadBuffer.Length);


                // The feeling file receives the same info and header bytes as the comprehensive
                // file; ReadFileHeader later rewrites the signal type on each copy.
                dataOperator = m_DataOperatorFeeling;
                FileHead = ObjectBytesMutualConvert.ObjectToBytes(fileHeadInfo);
                dataOperator.WriteHeadData(0, FileHead, 0, FileHead.Length);

                bytesHeadBuffer = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());
                dataOperator.WriteHeadData(FileHead.Length, bytesHeadBuffer, 0, bytesHeadBuffer.Length);
            }
        }

        /// <summary>
        /// The base files are closed first, then the two combined files and the twelve deal files.
        /// </summary>
        public override void CloseFile()
        {
            base.CloseFile();

            if (m_DataOperatorCom != null)
            {
                m_DataOperatorCom.CloseFile();
            }
            if (m_DataOperatorFeeling != null)
            {
                m_DataOperatorFeeling.CloseFile();
            }
            foreach (OctaveSignalDeal signalDeal in m_lstOctaveSignalDeal)
            {
                signalDeal.m_DataOperator.CloseFile();
            }
            foreach (TotalSignalDeal signalDeal in m_lstTotalSignalDeal)
            {
                signalDeal.m_DataOperator.CloseFile();
            }
        }

        /// <summary>
        /// Deletes the base operator's file, all twelve deal files and both combined files, then
        /// lets the base class finish its own deletion.
        /// </summary>
        public override void DelAllFile()
        {
            if (m_DataOperator != null)
            {
                m_DataOperator.DelFile();
            }
            foreach (OctaveSignalDeal signalDeal in m_lstOctaveSignalDeal)
            {
                signalDeal.m_DataOperator.DelFile();
            }
            foreach (TotalSignalDeal signalDeal in m_lstTotalSignalDeal)
            {
                signalDeal.m_DataOperator.DelFile();
            }

            m_DataOperatorCom.DelFile();
            m_DataOperatorFeeling.DelFile();
            base.DelAllFile();
        }

        /// <summary>
        /// If any output stores data, all files are recreated with fresh headers; otherwise every
        /// deal and combined file of this class is deleted.
        /// </summary>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            if (IsStore())
            {
                CreateOrOpenFile(m_AlgDir, true);
            }
            else
            {
                foreach (OctaveSignalDeal signalDeal in m_lstOctaveSignalDeal)
                {
                    signalDeal.m_DataOperator.DelFile();
                }
                foreach (TotalSignalDeal signalDeal in m_lstTotalSignalDeal)
                {
                    signalDeal.m_DataOperator.DelFile();
                }

                m_DataOperatorCom.DelFile();
                m_DataOperatorFeeling.DelFile();
            }
        }


        /// <summary>
        /// Same test as IsStoreData: true when any output stores data.
        /// </summary>
        protected bool IsStore()
        {
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i].IsStoreData())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Processes newly available source data. After the guards, the nine channels are filled in
        /// step from the synchronised positions. Each ready block set goes through CarOctave, and
        /// accepted results go to all fourteen outputs and their files. Any exception is logged and
        /// the call returns.
        /// </summary>
        public override void UpdateDataSource(Object sender, DataChangedEventArgs args)
        {
            // Anything other than the full set of 14 outputs, for example before LinkSourceSignal
            // has run, stops processing here.
            if (DesSignals.Count != DesSignalCount)
            {
                return;
            }

            //没有信号源、状态全为停标定时退出
            if (!IsExistSourceSignal() || !IsExistStatusOn() || !IsAllSourceSignalFreqSame())
            {
                return;
            }

            // The deals are indexed by source position, so processing needs all nine sources.
            if (SourceSignals.Count != InputSignalCount)
            {
                return;
            }
            try
            {
                int sourceID = 0;
                bool IsOpenWholeData = false;
                // GetSyncPos gives positions common to all sources plus the source ID used for
                // every read and index lookup below; no positions means nothing new to process.
                List<DATAPOS> listPos = m_ProcessData.GetSyncPos(SourceSignals, out sourceID, out IsOpenWholeData);
                if (listPos.Count == 0)
                {
                    return;
                }
                // The processed count is the end of the last position, for example nTotalDataPos
                // 2048 with nPerDataCount 512 records 2560.
                long nsumData = listPos[listPos.Count - 1].nTotalDataPos + listPos[listPos.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(sourceID, nsumData);

                //大倍频程信号,顺便填充数据,大倍频程的数据块方式一致
                int dataLength = 0;
                // Every channel is fed the same positions in the same order, which keeps the nine
                // block modules producing the same number of blocks.
                for (int i = 0; i < listPos.Count; i++)
                {
                    DATAPOS dataPos = listPos[i];
                    for (int j = 0; j < m_lstOctaveSignalDeal.Length; j++)
                    {
                        Signal signal = m_lstOctaveSignalDeal[j].m_SourceSignal;
                        OverlapBlockData blockDataModule = m_lstOctaveSignalDeal[j].m_BlockData;

                        float[] realdata = null;
                        float[] imagdata = null;
                        signal.ReadSerialDataFromBuffer(sourceID, dataPos.nTotalDataPos, dataPos.nPerDataCount, ref realdata,ref imagdata, false);

                        // dataLength keeps the result of the last FillData call and is used as the
                        // number of block sets to process, so every channel's block list must
                        // reach at least that length.
                        dataLength = blockDataModule.FillData(dataPos.nTotalDataPos, realdata, dataPos.nPerDataCount, 0);
                    }
                }
                // Zero or a negative result means no complete block is ready yet.
                if (dataLength < 1)
                {
                    return;
                }

                int nAnalysisBlockSize = GetAnalysisBlockSize();
                float fRawSampleFreq = GetSampleFreq();

                // The first channel's start block index numbers all outputs, relying on the
                // channels staying in step.
                int blockIndex = m_lstOctaveSignalDeal[0].m_BlockData.GetStartBlockIndex();

                float[][] octaveSignal = new float[InputSignalCount][];//输入的9分量数据
                float[][] desOutput = new float[InputSignalCount][];  //输出的9个数据
                float[] total = new float[TotalSignalCount];  //总值
                float compresive = 0.0f;//综合加权值
                //大块计算
                for (int i = 0; i < dataLength; i++)
                {
                    //取出9个信号每个信号中的一个小块（大块中）
                    for (int index = 0; index < m_lstOctaveSignalDeal.Length; index++)
                    {
                        OctaveSignalDeal signalDeal = m_lstOctaveSignalDeal[index];
                        OverlapBlockData blockDataModule = signalDeal.m_BlockData;

                        // Block i of each channel is taken, so one CalData call sees the same time
                        // slice from all nine channels.
                        List<float[]> lstOverlapBlock = blockDataModule.GetProcessBlockData();

                        float[] dataBlock = lstOverlapBlock[i];

                        octaveSignal[index] = dataBlock;
                    }
                    // CalData returns the nine per-channel results, three totals and one
                    // comprehensive value; results are saved only when it reports true.
                    bool accumulate = m_CarOctave.CalData(octaveSignal, out desOutput, out total, out compresive);

                    if (accumulate)//实时分析 不采集完一直累计
                    {
                        float[] xValue=null;
                        // The x values come from CarOctave and are saved alongside every octave
                        // result, and their count is passed as the stored element count.
                        m_CarOctave.GetXValue(out xValue);
                        //保存各项结果
                        GetSaveDataAlgorithm(false);

                        for (int index = 0; index < m_lstOctaveSignalDeal.Length; index++)
                        {
                            OctaveSignalDeal signalDeal = m_lstOctaveSignalDeal[index];
                            ShakeOctaveSignal shakeSignal = signalDeal.m_DesSignal;
                            if (shakeSignal == null)
                            {
                                // A missing octave output ends saving for it and the remaining
                                // channels in this block.
                                break;
                            }

                            // The octave output's results are buffered under blockIndex.
                            shakeSignal.GetCurrentIndexBaseBlockIndex(sourceID, blockIndex);
                            shakeSignal.SaveBlockDataToBuffer(blockIndex, desOutput[index].Length, desOutput[index],xValue,false,false);

                            // The file write happens when any output stores data, not only when
                            // this deal's own output does.
                            if (IsStore())
                            {
                                m_lstOctaveSignalDeal[index].m_DataOperator.SaveBlockData(blockIndex, desOutput[index], xValue.Length, 0);
                            }
                        }


                        // Time marks the end of the block: with a block size of 1024 and a 2048 Hz
                        // rate, blockIndex 0 gives 0.5 s and blockIndex 3 gives 4 × 1024 / 2048 =
                        // 2.0 s.
                        float time = (blockIndex + 1) * nAnalysisBlockSize / fRawSampleFreq;

                        //保存各项结果
                        //保存输出 Total
                        for (int index = 0; index < m_lstTotalSignalDeal.Length; index++)
                        {
                            TotalSignalDeal signalDeal = m_lstTotalSignalDeal[index];
                            ShakeTotalSignal totalSignal = signalDeal.m_DesSignal;
                            int Curindex = 0;
                            if (totalSignal == null)
                            {
                                break;
                            }
                            // Statistic outputs are buffered at the index their signal derives
                            // from the block index, with the block's end time attached.
                            Curindex=totalSignal.GetCurrentIndexBaseBlockIndex(sourceID, blockIndex);
                            totalSignal.SaveStatDataToBuffer(sourceID, Curindex,total[index],time,null, false);

                            if (IsStore())
                            {
                                // Each total is stored as the four bytes of its float value at the
                                // block's position.
                                m_lstTotalSignalDeal[index].m_DataOperator.SaveStatData(blockIndex, 1, BitConverter.GetBytes(total[index]));
                            }
                        }
                        //综合
                        int currIndex = 0;
                        // The comprehensive output is looked up by type each block; both it and
                        // the feeling output below receive the compresive value from CalData.
                        ShakeComprehensiveSignal signal = GetShakeDesSignal((int)EM_DETECT_TYPE.DETECT_TL_SYNTHESIS) as ShakeComprehensiveSignal;
                        currIndex = signal.GetCurrentIndexBaseBlockIndex(sourceID, blockIndex);
                        signal.SaveStatDataToBuffer(sourceID, currIndex, compresive, time,null,false);
                        m_DataOperatorCom.SaveStatData(blockIndex, 1, BitConverter.GetBytes(compresive));

                        //舒适度
                        ShakeFeelingSignal signal2 = GetShakeDesSignal((int)EM_DETECT_TYPE.DETECT_TL_COMFORTBILITY) as ShakeFeelingSignal;
                        currIndex = signal2.GetCurrentIndexBaseBlockIndex(sourceID, blockIndex);
                        // The feeling output and its file are written the same comprehensive value
                        // and time as the comprehensive output.
                        signal2.SaveStatDataToBuffer(sourceID, currIndex, compresive, time,null, false);
                        m_DataOperatorFeeling.SaveStatData(blockIndex, 1, BitConverter.GetBytes(compresive));
                    }

                    // blockIndex advances for every block set, whether or not CalData accepted it,
                    // so later indices stay tied to block position.
                    blockIndex++;
                }
                // All outputs raise their data-changed event once per call, after every block set
                // has been processed.
                for (int index = 0; index < m_DesSignals.Count; index++)
                {
                    m_DesSignals[index].FireDataChangedEvent(false);
                }

       
            }
            catch (Exception e)
            {
                // Any failure in reading, block processing or saving is logged with its stack
                // trace, and the rest of this update is skipped.
                Utility.WriteLog(e.Message + e.StackTrace, Utility.LogLevel.Error);
            }
           
           
        }


        #endregion
    }
}
