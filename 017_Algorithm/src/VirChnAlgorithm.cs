/*
 * Computes a virtual channel: one output signal whose samples come from evaluating a math
 * expression over one or more source signals. Run parses the back-end expression with CalUnit and
 * matches each referenced (serial, type) pair to a source signal in m_lsParam. It also checks that
 * all parameters share a data type and records the outcome on the first output signal.
 * UpdateDataSource then feeds each new block of source data through either the time-series path or
 * the statistic path, keeps the result in memory, and writes it through a data operator when the
 * signal stores data. Expressions and per-parameter data types are kept in XML, and the data file
 * header is written on create and read back on open. Serial numbers inside the expression are
 * plain text, so every clone, reload or serial change has to rewrite them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObdeVio;
using TalveDor;
using DHCompute;
using System.Xml;
using System.Windows;
using System.Runtime.InteropServices;
using AnalysisInterface;
namespace Algorithm
{
    /// <summary>
    /// Algorithm that owns one virtual-channel output signal and recomputes it from its source
    /// signals whenever they report new data.
    /// </summary>
    public class VirChnAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Runs once per type: this algorithm supports only the virtual-channel signal type, and
        /// the shared name counter starts at 1.
        /// </summary>
        static VirChnAlgorithm()
        {
            SupportSignalType = new int[1];
            {
                SupportSignalType[0] = GlobalVar.SIGNALFILETYPE.SIG_VIRCHANNAL;
            }   
            // Shared by every instance, so the first created channel gets suffix 1, the next 2,
            // and so on, across all algorithms in the process.
            m_nVirCount = 1;
        }

        public const string XML_BACKEXPRESS = "BackExpress";
        public const string XML_UIEXPRESS = "UIEXPRESS";
        /// <summary>
        /// Position index handed to the output signal in CreateOrOpenFile and reset in StopSample.
        /// </summary>
        protected StaticPosProcess m_DataIndexProcess;
        public static int[] SupportSignalType;
        #region 构造函数



        /// <summary>
        /// Sets up the per-instance state; Run, the save methods and the data paths all expect
        /// these objects to exist.
        /// </summary>
        public VirChnAlgorithm()
        {
            // A fresh GUID gives each instance its own data file name unless LoadDHAlgorithm or
            // Clone overwrites it.
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".vtm";
            m_AlgorithmType = (int)DHAlgorithmType.ALG_VIRCHN;
            m_ExistSignalTypes.AddRange(SupportSignalType);
            m_calunit = new CalUnit();

            m_lsParam = new List<Signal>();
            m_DicDataType = new Dictionary<string, int>();
            m_StatProcess = new MultiStatProcessData();
            m_DataIndexProcess = new StaticPosProcess();
            lockobj = new object();
        }

        #endregion
        #region 子类必须要重写的接口

        /// <summary>
        /// Deletes this channel's own data file before the base class removes the rest.
        /// </summary>
        public override void DelAllFile()
        {
            if (m_DataOperator != null)
            {
                m_DataOperator.DelFile(); 
            }
            base.DelAllFile();
        }
        #endregion
        #region 方程和参数
        private string m_strExpress;
        private string m_struiexpress;
        private static int m_nVirCount;
        private object lockobj;
        private bool m_IsRun = false;
        protected bool m_IsSuccee;
        /// <summary>
        /// The back expression is the one Run parses; the UI expression is only shown to the user
        /// and copied onto each output signal so the display updates at once.
        /// </summary>
        public void SetMathAndUIExpress(string strExpress,string strUIExpress)
        {
            // Clearing m_IsRun makes the next UpdateDataSource call Run again, so the new
            // expression is parsed before any data is computed.
            m_IsRun = false;
            m_strExpress = strExpress;
            m_struiexpress = strUIExpress;
            foreach (VirChnSignal sig in DesSignals)
            {//前台数学表达式可以实时更新
                sig.GetVirchnAttri().strExpress = strUIExpress;
            }
            AllParamSignalFileReset();
        }
        public string GetUIString()
        {
            return m_struiexpress;
        }
        public bool IsSucess()
        {
            return m_IsSuccee;
        }

        /// <summary>
        /// Records a Run outcome on the first output signal only, and marks Run as done even on
        /// failure, so UpdateDataSource will not retry until the expression is set again.
        /// </summary>
        private void SetSignalStatusAfterRun(int status)
        {
            if (DesSignals.Count > 0)
            {
                DesSignals[0].SetValid(status);
            }
            m_IsRun = true;
        }
        /// <summary>
        /// Checks whether the expression can be computed from the current sources and sets
        /// m_IsSuccee and the output status; m_lsParam ends up in the order CalUnit lists its
        /// referenced signals.
        /// </summary>
        protected void Run()
        {
            // The lock keeps concurrent callers, such as data updates and reloads, from rebuilding
            // m_lsParam at the same time.
            lock (lockobj)
            {
                if (DesSignals.Count < 1)
                { return; }
                // Parsing must come before reading m_IsSuccee and m_dictSignal, which this call
                // fills in.
                m_calunit.SetBackString(m_strExpress);
                m_lsParam.Clear();
                m_IsSuccee = m_calunit.m_IsSuccee;
                if (m_IsSuccee == false)
                {
                    SetSignalStatusAfterRun(GlobalVar.SIGNALSTATUS.SIG_NOTCOMMON);
                    return;
                }
                // Each entry names a serial number and a signal type; a source counts as a match
                // only when both agree.
                foreach (var key in m_calunit.m_dictSignal)
                {
                    int i = 0;
                    Signal sig = null;
                    for (i = 0; i < m_SourceSignals.Count; i++)
                    {
                        if (m_SourceSignals[i].GetSerialNumber() == key.Key && m_SourceSignals[i].GetSignalType() == key.Value)
                        {
                            sig = m_SourceSignals[i];
                            break;
                        }
                    }
                    // One unmatched reference fails the whole run, because the expression cannot
                    // be evaluated without it.
                    if (sig == null)
                    {
                        m_IsSuccee = false;
                        break;
                    }
                    m_lsParam.Add(sig);
                }
                if (m_IsSuccee == false)
                {
                    SetSignalStatusAfterRun(GlobalVar.SIGNALSTATUS.SIG_NOTCOMMON);
                    return;
                }
                //处理数据类型
                if (m_lsParam.Count > 0)
                {//检查参数信号通道的类型必须相同
                    bool bok = true;
                    int datatype = GetDataType(m_lsParam[0]);
                    for (int i = 1; i < m_lsParam.Count; i++)
                    {
                        Signal param = m_lsParam[i];
                        if (GetDataType(param) != datatype)
                        {
                            bok = false;
                            break;
                        }

                    }
                    if (!bok)
                    {
                        m_IsSuccee = false;
                        SetSignalStatusAfterRun(GlobalVar.SIGNALSTATUS.SIG_NOTCOMMON);
                        return;
                    }
                }
                // Stays 0 when every source passes; otherwise it holds the first failing source's
                // status.
                int nStatus = 0;
                //检查通道是否可以由当前通道转换


                for (int i = 0; i < m_SourceSignals.Count; i++)
                {
                    // Every linked source is checked, not just those the expression uses, and the
                    // first that cannot feed this output or is invalid stops the loop.
                    if (!m_SourceSignals[i].IsSignalCanSetSource(DesSignals[0]))
                    {
                        nStatus = GlobalVar.SIGNALSTATUS.SIG_SOURCECNANNOTSET;
                        m_IsSuccee = false;
                        break;
                    }
                    if (!m_SourceSignals[i].IsSignalValid())
                    {
                        nStatus = GlobalVar.SIGNALSTATUS.SIG_SOURCEINVALID;
                        m_IsSuccee = false;
                        break;
                    }
                }
                SetSignalStatusAfterRun(nStatus);

            }

            // Called outside the lock so the output's data type follows the first source even when
            // the run failed.
            SetVirtualSignalDataType();
        }
        #endregion
        #region 接口函数

        public override bool InitAlgorithm()
        {
            return base.InitAlgorithm();
        }

        /// <summary>
        /// The base close runs first, then this channel's own data file is closed.
        /// </summary>
        public override void CloseFile()
        {
            base.CloseFile();
            if (m_DataOperator != null)
            {
                m_DataOperator.CloseFile();
            }
        }

        /// <summary>
        /// After a copy, each old source serial found in the map is swapped for the new signal's
        /// serial inside the back expression, before the base relinks the sources.
        /// </summary>
        public override void ReplaceSourceSignalAfterClone(Dictionary<string, Signal> dictionary)
        {
            foreach (var item in m_SourceSignals)
            {
                string strOldSerial = item.GetSerialNumber();
                if (dictionary.ContainsKey(strOldSerial))
                {
                    string strSerialNumber = dictionary[strOldSerial].GetSerialNumber();
                               //复原数学表达式中的所有源信号
                    if (m_strExpress != null)
                    {
                        m_strExpress = m_strExpress.Replace(strOldSerial, strSerialNumber);
                    }

                }
            }
            base.ReplaceSourceSignalAfterClone(dictionary);
            // Re-prepares without deleting file data so Run parses the rewritten expression.
            PrepareAlgModule(false, true);
        }
        /// <summary>
        /// Variant for copies made from another run: the base relinks first, then each source that
        /// was found in the given lists is renamed in the expression.
        /// </summary>
        public override void ReplaceSourceSignalAfterCloneOtherRun(List<string> sourceserials, List<Signal> signals, ILookupSignal look, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.ReplaceSourceSignalAfterCloneOtherRun(sourceserials, signals, look, sourceTimeAnalysis, desTimeAnalysis);
            // Without an expression there are no serials to rewrite, and PrepareAlgModule is
            // skipped too.
            if (string.IsNullOrEmpty(m_strExpress))
            {
                return;
            }

            foreach (var item in m_SourceSignals)
            {
                string strOldSerial = null;
                // Only sources in the new signal list are renamed, using the serial they had in
                // the old run.
                if (Signal.FindSourceSerialNumber(item, sourceserials, signals, out strOldSerial) && signals.Contains(item))
                {
                    m_strExpress = m_strExpress.Replace(strOldSerial, item.GetSerialNumber());
                }
            }
            PrepareAlgModule(false, true);
        }


        /// <summary>
        /// Resolves the serials and types recorded at load time (two parallel lists) against the
        /// target run and writes the found serials into the expression; sources that are not found
        /// keep their old text.
        /// </summary>
        public override bool RepalceSourceSignalAfterCloneOtherRun(ILookupSignal iFind, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            for (int i = 0; i < m_loadSourceNumbers.Count; i++)
            {
                string Serial = m_loadSourceNumbers[i];
                int type= m_LoadSourceTypes[i];
                Signal sourcesig = Signal.FindSignal(type, Serial, iFind, sourceTimeAnalysis, desTimeAnalysis);
                if (sourcesig == null)
                {
                    continue;
                }
                //重新复原数学表达式中的源信号序列号

                m_strExpress = m_strExpress.Replace(Serial, sourcesig.GetSerialNumber());


            }
            base.RepalceSourceSignalAfterCloneOtherRun(iFind, sourceTimeAnalysis, desTimeAnalysis);
            // Data type and Run follow the base relink, because both read the relinked source
            // list.
            SetVirtualSignalDataType();
            Run();
            return true;
        }
        /// <summary>
        /// Keeps the expression consistent when a source signal's serial changes: the old serial
        /// text in the event is replaced with the new one.
        /// </summary>
        protected override void signal_EventSignalSerialChanged(object sender, SignalInfoChangeEventArgs e)
        {
            m_strExpress = m_strExpress.Replace(e.strData, e.datachangesignal.GetSerialNumber());
        }
        /// <summary>
        /// Only the virtual-channel type can be created here; any other type gives null.
        /// </summary>
        public override Signal CreateSignal(int _type)
        {
            Signal sig;
            int type = _type;
            if (type == GlobalVar.SIGNALFILETYPE.SIG_VIRCHANNAL)
            {
                sig = CreateVirChnSignal(null);
                return sig;
            }
            return null;
        }
        protected override void InitAttriAndHeader(Signal signal)
        {
            base.InitAttriAndHeader(signal);
        }

        /// <summary>
        /// Builds the output signal, optionally copying settings from a source, and gives it the
        /// current UI expression before header setup and registration as an output.
        /// </summary>
        protected VirChnSignal CreateVirChnSignal(Signal inputSignal)
        {
            VirChnSignal vsignal = new VirChnSignal();
            vsignal.ChangeSignalName(GetSignalName(vsignal.GetSignalType()));
            if (inputSignal != null)
            {
                vsignal.InitSignal(inputSignal);
            }
            vsignal.GetVirchnAttri().strExpress = m_struiexpress;
            InitAttriAndHeader(vsignal);
            InitSignal(vsignal);
            AddDesSignal(vsignal);
            return vsignal;
        }
        /// <summary>
        /// Name is the type's display name plus the shared counter, for example a display name
        /// followed by 3 when two channels were named before.
        /// </summary>
        protected string GetSignalName(int signaltype)
        {
            string strName = m_AlgorithmQuery.GetSignalTypeName(signaltype) + m_nVirCount.ToString();
            m_nVirCount++;
            return strName;
        }


        /// <summary>
        /// The serial-number list is not used: saving opens or creates this channel's file in the
        /// algorithm directory, and turning saving off deletes the file.
        /// </summary>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            if (bSaveFile)
            {
                CreateOrOpenFile(m_AlgDir, true);
            }
            else
            {
                m_DataOperator.DelFile();
            }
        }
        /// <summary>
        /// Replaces all current sources with the given ones. With no arguments it returns the
        /// outputs unchanged.
        /// </summary>
        public override List<Signal> LinkSignal(params Signal[] signals)
        {
            if(signals==null||signals.Length==0)
            {
                return m_DesSignals;
            }
            DeleteAllSourceSignal();
            foreach (var sig in signals)
            {
                AddSourceSignal(sig);
            }
   
            // The first link creates the output from the first source; on relink it is
            // re-initialised only when there is exactly one source.
            if (m_DesSignals.Count == 0)
            {
                CreateVirChnSignal(signals[0]);
            }
            else if(SourceSignals.Count==1)
            {
                m_DesSignals[0].InitSignal(SourceSignals[0]);
            }
            SetVirtualSignalDataType();
            // Resetting parameter files after relinking makes later processing start from the new
            // sources.
            AllParamSignalFileReset();

            // Offline, the output is marked as not yet calculated, since nothing has run against
            // the new sources.
            if (!m_IsOnLineStatus)
            {
                SetAlgSignalStatus(GlobalVar.SIGNALSTATUS.SIG_NOCALCULATED);
            }
            return m_DesSignals;
        }
        /// <summary>
        /// Restores expressions, file names and saved parameter data types from XML before the base
        /// class loads the rest.
        /// </summary>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            ObdeVio.ExtFun.GetValue(node, XML_BACKEXPRESS, ref m_strExpress);
            ObdeVio.ExtFun.GetValue(node, XML_UIEXPRESS, ref m_struiexpress);

            // Only FileName and FileSuffix child nodes change state in SetValue; other children
            // are ignored here.
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
            //由于使用$代替xml所依赖的'。因此要在加载的时候提换回来
            if (m_strExpress != null)
            {
                // SaveAlgorithm writes each apostrophe as $, so this turns it back, for example
                // $x$ returns to 'x'.
                m_strExpress = m_strExpress.Replace('$', '\'');//各种背景表达式
            }
            if (m_struiexpress != null)
            {
                m_struiexpress = m_struiexpress.Replace('$', '\'');
            }
            // Cleared first so a reload does not mix in types from an earlier load.
            m_DicDataType.Clear();

            string StrDataType = "";
            ObdeVio.ExtFun.GetValue(node, "DataTypeList", ref StrDataType);
            if (!string.IsNullOrEmpty(StrDataType))
            {
                // Each |-separated entry is serial,type, for example S1,0|S2,0 gives two
                // dictionary entries that GetDataType uses when a signal has no data buffer.
                string[] subDatatype = StrDataType.Split('|');
                //"serialnumber,type | serialnumber,type 
                for (int i = 0; i < subDatatype.Length; i++)
                {
                    string[] vecDataInfo = subDatatype[i].Split(',');
                    m_DicDataType.Add(vecDataInfo[0], ObdeVio.ExtFun.ToInt(vecDataInfo[1]));
                }
            }
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }
        /// <summary>
        /// After opening a saved run, the base relinks the sources. The data type is then set, the
        /// existing file is opened and its header read with bCreate false, and Run checks the
        /// expression.
        /// </summary>
        public override bool RepalceSourceSignalAfterOpenRun(ILookupSignal ifind)
        {
            bool bRet = base.RepalceSourceSignalAfterOpenRun(ifind);
            SetVirtualSignalDataType();

            CreateOrOpenFile(m_AlgDir, false);
            Run();
            return bRet;
        }
        /// <summary>
        /// 设置虚拟通道的通道信息
        /// </summary>
        private void SetVirtualSignalDataType()
        {
            if (DesSignals.Count == 0)
            {
                return;
            }
            VirChnSignal virsignal = DesSignals[0] as VirChnSignal;
            virsignal.ChangeDataType(GetSourceSignalDataType());
        }
        /// <summary>
        /// Only the two file-name keys are recognised; every other node name falls through
        /// unchanged.
        /// </summary>
        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            switch (strName)
            {
                case "FileName":
                    m_FileName = strValue;
                    break;
                case "FileSuffix":
                    m_FileSuffix = strValue;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Writes file name, suffix, both expressions with apostrophes encoded as $, and the
        /// parameter type list, then lets the base save the rest.
        /// </summary>
        public override void SaveAlgorithm(XmlElement node)
        {
            XmlElement childElement;
            childElement = node.OwnerDocument.CreateElement("FileName");
            childElement.InnerText = m_FileName;
            node.AppendChild(childElement);
            childElement = node.OwnerDocument.CreateElement("FileSuffix");
            childElement.InnerText = m_FileSuffix;
            node.AppendChild(childElement);
            if (m_strExpress != null)
            {
                //因为xml不支持'回退保存，会在加载数学表达式的时候回退回来
                //不能使用return,base.SaveAlgorithm不会继续调用会导致宿主信号丢失
                ObdeVio.ExtFun.AddChild(node, XML_BACKEXPRESS, m_strExpress.Replace('\'', '$'));

            }
            if (m_struiexpress != null)
            {
                ObdeVio.ExtFun.AddChild(node, XML_UIEXPRESS, m_struiexpress.Replace('\'', '$'));
            }
            Signal sig;
            string strsignalseral = "";
            // For each parameter the associated signal's serial and type are used when one is set,
            // otherwise the parameter's own.
            for (int i = 0; i < m_lsParam.Count; i++)
            {
                sig = m_lsParam[i].AssicateSignal;
                if (sig == null)
                {
                    sig = m_lsParam[i];
                }

                strsignalseral += sig.GetSerialNumber() + "," + sig.GetDataType();
                // The separator goes only between entries, so two parameters give
                // serial,type|serial,type and none gives an empty string.
                if (i == m_lsParam.Count - 1)
                {
                    continue;
                }
                strsignalseral += "|";

            }

            ObdeVio.ExtFun.AddChild(node, "DataTypeList", strsignalseral);
            base.SaveAlgorithm(node);
        }
        /// <summary>
        /// Works out a signal's data type in order: null gives 0, a signal with a data buffer
        /// reports its own type, a real-time signal gives 0, then the type saved in XML, and
        /// otherwise 0.
        /// </summary>
        private int GetDataType(Signal signal)
        {
            if (signal == null)
            {
                return 0;
            }
            if (signal.GetDataBuffer() != null)
            {//为了支持频谱通道
                return signal.GetDataType();
            }
            if (signal.IsRealTime())
            { return 0; }
            if (m_DicDataType.ContainsKey(signal.GetSerialNumber()))
            {
                return m_DicDataType[signal.GetSerialNumber()];
            }
            return 0;
        }
        /// <summary>
        /// The base does the generic copy; the cast assumes it returns a VirChnAlgorithm. The copy
        /// then takes the expressions and the same file name, and creates or opens its file under
        /// the target directory.
        /// </summary>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {


            DHAlgorithm alg = base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            VirChnAlgorithm vAlg = (VirChnAlgorithm)alg;

            vAlg.m_strExpress = m_strExpress;
            vAlg.m_struiexpress = m_struiexpress;
            vAlg.m_FileName = m_FileName;
            vAlg.m_FileSuffix = m_FileSuffix;

            //更改信号虚拟通道的信号类型
            vAlg.SetVirtualSignalDataType();
            //克隆的模块要保证保存数据文件头
            vAlg.PrepareAlgModule(false, true);
            vAlg.CreateOrOpenFile(strDirectory, bNew);
            return vAlg;



        }

        /// <summary>
        /// At the end of sampling, the algorithm that owns the data file rewrites the header with
        /// flag 1, fixes the file length and clears the position index.
        /// </summary>
        public override void StopSample()
        {
            VirChnAlgorithm locDataAlg = GetSaveDataAlgorithm(false) as VirChnAlgorithm;
            if (locDataAlg != null)
            {
                locDataAlg.SaveFileHeader(1);
                locDataAlg.m_DataOperator.ModifyFileLength();
                locDataAlg.m_DataIndexProcess.Reset();
            }
            base.StopSample();
        }
        /// <summary>
        /// This algorithm uses a single data operator.
        /// </summary>
        public override int GetFileOperatorCount()
        {
            return 1;
        }
        /// <summary>
        /// Writes a FileHeadInfo block at offset 0, followed at once by the output signal's header,
        /// whose size the first block records; it does nothing when there is no output or it does
        /// not store data.
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            if (DesSignals.Count == 0)
            {
                return;
            }
            byte[] buffer, headinfo;
            Signal signal = DesSignals[0];
            if (!signal.IsStoreData())
            {
                return;
            }

            FileHeadInfo headInfo = new FileHeadInfo();
            headInfo.SetSignalHeaderSize(GlobalVar.SIGNALSAVETYPE.SAVE_VIRCHN, Marshal.SizeOf(signal.GetHeaderType()), bCorectSaveFlag);
            buffer = ObjectBytesMutualConvert.ObjectToBytes(headInfo);
            m_DataOperator.WriteHeadData(0, buffer, 0, buffer.Length);
            //写参数头信息
            headinfo = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());
            m_DataOperator.WriteHeadData(buffer.Length, headinfo, 0, headinfo.Length);
        }
        /// <summary>
        /// Reverse of SaveFileHeader: reads the fixed-size FileHeadInfo and stops on a short read
        /// or a bad flag, then reads the signal header of the size it records and sets it on the
        /// output.
        /// </summary>
        private void ReadFileHeader()
        {
            if (DesSignals.Count == 0)
            { return; }
            Signal signal = DesSignals[0];
            if (!signal.IsStoreData())
            { return; }
            byte[] buffer, headinfo;
            FileHeadInfo headInfo = new FileHeadInfo();
            int headsize = Marshal.SizeOf(typeof(FileHeadInfo));
            buffer = new byte[headsize];
            int ncount = m_DataOperator.ReadHeadData(buffer, 0, buffer.Length);
            if (ncount != headsize)
            {
                return;
            }
            headInfo = ObjectBytesMutualConvert.BytesToObject(buffer, 0, buffer.Length, headInfo.GetType()) as FileHeadInfo;
            if (headInfo == null || !headInfo.IsFlagCorrect())
            {
                return;
            }
            //获取源信号头文件数据
            SignalHeader Head;
            headinfo = new byte[headInfo.GetSignalHeaderSize()];
            m_DataOperator.ReadHeadData(headinfo, headInfo.GetHeadInfoSize(), headinfo.Length);

            Head = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(headinfo, 0, headinfo.Length, signal.GetHeaderType());
            signal.SetHeader(Head);
        }
        /// <summary>
        /// Statistic processing gets the real sources only after a successful Run; otherwise an
        /// empty list means nothing will be produced.
        /// </summary>
        private void ResetDataProcess()
        {
            if (m_IsSuccee)
            {
                m_StatProcess.SetSourceSignal(SourceSignals);
            }
            else
            {
                m_StatProcess.SetSourceSignal(new List<Signal>());
            }
            m_StatProcess.Reset();
        }
        /// <summary>
        /// Order matters: Run must set m_IsSuccee before ResetDataProcess reads it, and data is
        /// cleared only when the caller asks.
        /// </summary>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            base.PrepareAlgModule(bDelFileData, bResetSignal);
            Run();
            ResetDataProcess();
            if (bDelFileData)
            {
                m_DataOperator.ClearData();
            }

        }
        /// <summary>
        /// Before sampling, resets statistic processing and opens fast saving on the algorithm that
        /// owns the file, sized from the sample info.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);

            ResetDataProcess();
            VirChnAlgorithm locDataAlg = GetSaveDataAlgorithm(false) as VirChnAlgorithm;
            if (locDataAlg != null)
            {
                locDataAlg.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
        }
        /// <summary>
        /// Does nothing online, with no output, or when the output does not store data; otherwise
        /// it binds the operator and index to the output, sets parameters by data type, and opens
        /// the file.
        /// </summary>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {//虚拟通道要兼容读取旧的虚拟通道的文件头的和源信号通道类型
            int nDataType;
            Signal signal;
            if (m_IsOnLineStatus)
            {
                return;
            }

            if (DesSignals.Count == 0)
            { return; }
            signal = DesSignals[0];

            if (!signal.IsStoreData())
            { return; }
            signal.SetDataOperator(m_DataOperator);
            (signal as VirChnSignal).SetDataIndex(m_DataIndexProcess);

            nDataType = GetSourceSignalDataType();
            // Type 0 is set up with 4 and type 2 with 8, which matches the 8-byte value records
            // DealStatData writes; for any other type SetParam is not called before opening.
            if (nDataType == 0)
            {
                m_DataOperator.SetParam(m_SampleDataCollect, 4,
                   GetInstantBlockSize(), GetSampleFreq(), 1, 0);
            }
            else if (nDataType == 2)
            {
                m_DataOperator.SetParam(m_SampleDataCollect, 8,
                   GetInstantBlockSize(), GetSampleFreq(), 1, 0);
            }

            m_DataOperator.
                OpenFile(strDirectory, m_FileName, m_FileSuffix, bCreate, true, true);
            // An existing file keeps its header and only reads it back; a new file gets a header
            // written with flag 0.
            if (!bCreate)
            {
                ReadFileHeader();
                return;
            }
            SaveFileHeader(0);
        }
        /// <summary>
        /// The whole channel takes its data type from the first source, which Run has checked
        /// matches the other parameters; no sources gives 0.
        /// </summary>
        private int GetSourceSignalDataType()
        {
            int nType = 0;
            List<Signal> lstParam = SourceSignals;
            if (lstParam == null)
            {
                 return nType;
            }
            if (lstParam.Count > 0)
            {
                nType = GetDataType(lstParam[0]);
            }
            return nType;
        }

        /// <summary>
        /// Uses the first source's analysis block size, and falls back to 1024 when there are no
        /// sources or the first is null.
        /// </summary>
        private int GetSourceSignalBlockSize()
        {
            int nblocksize = 1024;
            List<Signal> lstParam = SourceSignals;
            if (lstParam == null)
            {
                return 1024;
            }
            if (lstParam.Count <= 0)
            {
                return 1024;
            }
            if (lstParam[0] != null)
            {
                nblocksize = lstParam[0].GetAnalysisBlockSize();
            }
            return nblocksize;

        }



      
        /// <summary>
        /// Event handler for new source data: it returns early unless the changed signal is a
        /// source, a status is on, and all sources share a frequency. It then runs Run if needed,
        /// computes and fires a change on the output.
        /// </summary>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            try
            {
                if (!IsExistSourceSignal(args.datachangesignal))
                {
                    return;
                }
                if (IsExistStatusOn() == false)
                {
                    return;
                }
                //检查处理状态
                if (IsAllSourceSignalFreqSame() == false)
                {
                    return;
                }
                // Lazy Run after an expression change; a failed run leaves m_IsSuccee false and
                // the next check returns.
                if (m_IsRun == false)
                {
                    Run();
                }
                if (!m_IsSuccee)
                {
                    return;
                }
                Signal signal = m_SourceSignals[0];
                VirChnSignal virsignal = m_DesSignals[0] as VirChnSignal;
                // The calculator's inputs are cleared once here, and each path then adds one input
                // array per parameter.
                m_calunit.lsSource.Clear();
                bool bret = false;
                // Type 0 goes through time-series blocks and type 2 through statistic results;
                // other types compute nothing and fire no event.
                int datatype = GetSourceSignalDataType();
                //处理信号通道
                if (datatype == 0)
                {
                    bret = DealTimeSerialData(virsignal);
                }
                else if (datatype == 2)
                {
                    bret = DealStatData(virsignal, signal.GetSignalType());
                }

                if (bret)
                {
                    // Fired only when at least one block or statistic batch was computed.
                    virsignal.FireDataChangedEvent(false);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged at warning level and swallowed, so one failed update
                // does not stop later events.
                ObdeVio.Utility.WriteLog(ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Warn);
            }
        }
        /// <summary>
        /// Computes the channel over every synchronised block that all parameters have ready,
        /// stores each result, and returns true if at least one block was computed.
        /// </summary>
        private bool DealTimeSerialData(VirChnSignal virsignal)
        {
            bool bRet = false;
            int nInstantIndex = 0;
            int i, j;
            bool bcomplete;
            List<DATAPOS> lstPos = m_ProcessData.GetSyncPos(m_lsParam, out nInstantIndex, out bcomplete);

            if (lstPos.Count == 0)
            {
                return false;
            }
            #region 获取总共的数据量
            // Total length handled is the end of the last block, for example start 2048 plus 1024
            // samples gives 3072.
            long nLenToOperator = lstPos[lstPos.Count - 1].nTotalDataPos + lstPos[lstPos.Count - 1].nPerDataCount;
            #endregion
            m_ProcessData.SetPosCount(nInstantIndex, nLenToOperator);
            long nPos, nReadLen, endPos;
            for (i = 0; i < lstPos.Count; i++)
            {
                nPos = lstPos[i].nTotalDataPos;
                nReadLen = 0;
                long readLen;
                bool bSameLen = true;
                for (j = 0; j < m_lsParam.Count; j++)
                {
                    float[] buffer = null;
                    float[] jumpbuffer = null;
                    // Each parameter must return exactly the block's sample count, and the same
                    // count as the first parameter, or the whole block is skipped.
                    readLen = m_lsParam[j].ReadSerialDataFromBuffer(nInstantIndex, lstPos[i].nTotalDataPos, lstPos[i].nPerDataCount, ref buffer, ref jumpbuffer, false);
                    if (j != 0)
                    {
                        if (readLen != nReadLen)
                        {
                            bSameLen = false;
                            break;
                        }

                    }
                    else
                    {
                        nReadLen = readLen;
                    }
                    if (readLen != lstPos[i].nPerDataCount)
                    {
                        bSameLen = false;
                        break;
                    }

                    m_calunit.AddSourceData(buffer);
                }
                if (!bSameLen)
                {
                    continue;
                }
                bRet = true;
                // The calculator evaluates as many samples as the block holds, one value from each
                // parameter's buffer per sample.
                m_calunit.SetDataCount((int)lstPos[i].nPerDataCount);
                VirBuffer = m_calunit.GetResult();
                virsignal.SaveSerialDataToBuffer(nInstantIndex, nPos, VirBuffer.Length, VirBuffer, 0, false);
                endPos = nPos + VirBuffer.Length;
                // The in-memory end position is replaced by the file's returned end when the
                // output stores data.
                if (virsignal.IsStoreData())
                {
                    endPos = SaveSerialData(nInstantIndex, nPos, VirBuffer.Length, VirBuffer);
                }
                if (m_IsOnLineStatus)
                {//同时要更新核心的大小，因为T9回放是直接回读文件虚拟通道的。
                    // Online, the core count is moved to the saved end so data read back from the
                    // file includes this block.
                    SetCount(endPos);
                }

                DealJumpData(virsignal, nInstantIndex, nPos, VirBuffer.Length, VirBuffer);
            }
            return bRet;
        }
        /// <summary>
        /// Derives jump data from the computed block; null or empty results are ignored, otherwise
        /// they go to the signal buffer and, when stored, to the data file.
        /// </summary>
        private void DealJumpData(Signal signal, int nInstantIndex, long nPos,  int nDataCount, float[] lstBuffer)
        {
            JUMPDATA[] lstjumpdata;
            /////////////////////有参数来计算出跳变信号////////////////////////
            lstjumpdata = signal.GetJumpData().PickJumpData(nInstantIndex, nPos, nDataCount,  lstBuffer, 0, signal.GetSampleFreq());
            if (lstjumpdata == null)
            {//初始化什么都不做
                return;
            }
            if (lstjumpdata.Length == 0)
            {
                return;
            }
            signal.SaveJumpDataToBuffer(lstjumpdata);
            if (signal.IsStoreData())
            {//将结束点暂时存出来

                SaveJumpData(lstjumpdata);
            }
        }
        /// <summary>
        /// Jump data goes through the algorithm that owns the data file, and nothing is saved when
        /// there is none.
        /// </summary>
        private void SaveJumpData(JUMPDATA[] lstJumpData)
        {

            VirChnAlgorithm algDataSave = GetSaveDataAlgorithm(false) as VirChnAlgorithm;
            if (algDataSave == null)
            {
                return;
            }

            algDataSave.m_DataOperator.SaveJumpData(lstJumpData, 0);
        }
        /// <summary>
        /// Serial data goes to the owning algorithm's file; the returned end position is 0 when
        /// there is none.
        /// </summary>
        private long SaveSerialData(int nTrigBlockIndex, long nDataPos, int nPerChnCount, float[] buffer)
        {

            VirChnAlgorithm locDataAlg = GetSaveDataAlgorithm(false) as VirChnAlgorithm;
            if (locDataAlg == null)
            {
                return 0;
            }
            return locDataAlg.m_DataOperator.
                SaveSerialData(nTrigBlockIndex, nDataPos, nPerChnCount, buffer, 0);
        }
        /// <summary>
        /// Computes the channel from statistic results: each outer list holds one parameter's
        /// values, and the first list also gives the instant index, count, save positions and times
        /// for every output value.
        /// </summary>
        private bool DealStatData(VirChnSignal virsignal, int scrSignalType)
        {
            List<List<STATDATA>> result = null;

            bool bRet = m_StatProcess.ProcessData(out result);
            if (!bRet)
            {
                return false;
            }
            if (result == null)
            { return false; }
            if (result.Count == 0 || result[0] == null)
            {
                return false;
            }
            if (result[0].Count == 0)
            {
                return false;
            }

            #region 1.处理统计量的保存
            int instatIndex, nSerialCount, nLenToOperator;
            List<STATDATA> firstResult = result[0];
            {
                instatIndex = firstResult[0].instantIndex;
                nSerialCount = firstResult.Count;
                // The last entry's save index marks how far statistic processing has got.
                nLenToOperator = firstResult[firstResult.Count - 1].nSaveIndex;
            }
            m_StatProcess.SetPosCount(instatIndex, nLenToOperator);
            #endregion
            #region  统计完毕计算虚拟通道
            // Each parameter's statistic values become one calculator input array, sized by the
            // first parameter's count.
            foreach (var locresult in result)
            {
                float[] vecResult = new float[nSerialCount];
                for (int i = 0; i < locresult.Count; i++)
                {
                    vecResult[i] = locresult[i].statValue;
                }
                m_calunit.AddSourceData(vecResult);
            }
            m_calunit.SetDataCount(nSerialCount);
            VirBuffer = m_calunit.GetResult();
            #endregion
            VirChnAlgorithm locDataAlg = GetSaveDataAlgorithm(false) as VirChnAlgorithm;
            bool bStore = virsignal.IsStoreData();
            int nSaveIndex;
            float fvalue, ftime;
            for (int i = 0; i < nSerialCount; i++)
            {
                nSaveIndex = firstResult[i].nSaveIndex;
                fvalue = VirBuffer[i];
                ftime = (float)firstResult[i].time;
                virsignal.SaveStatDataToBuffer(instatIndex, nSaveIndex, fvalue, ftime, null, false);
                // Values always go to the signal buffer; they go to the file only when an owning
                // algorithm exists and the output stores data.
                if (locDataAlg == null || !bStore)
                {
                    continue;
                }
                #region  存参数到参数文件
                // A statistic-type source stores an 8-byte record with the value in bytes 4 to 7
                // and bytes 0 to 3 left zero, at its save index.
                if (scrSignalType == GlobalVar.SIGNALFILETYPE.SIG_STATISTICS)
                {
                    byte[] pValueBuffer = new byte[8];
                    Buffer.BlockCopy(BitConverter.GetBytes(fvalue), 0, pValueBuffer, 4, 4);
                    locDataAlg.m_DataOperator.SaveStatData(nSaveIndex, 1, pValueBuffer);
                }
                else
                {
                    byte[] pTimeBuffer = new byte[8];
                    Buffer.BlockCopy(BitConverter.GetBytes(ftime), 0, pTimeBuffer, 0, 4);

                    Buffer.BlockCopy(BitConverter.GetBytes(fvalue), 0, pTimeBuffer, 4, 4);
                    // Other sources store time then value, at position time times sample
                    // frequency, for example 0.5 s at 1000 Hz gives position 500.
                    locDataAlg.m_DataOperator.SaveStaticData(instatIndex, (long)(ftime * GetSampleFreq()), pTimeBuffer, 0, pTimeBuffer.Length);
                }
                #endregion
            }
            return true;
        }

        /// <summary>
        /// Beyond the base check, two virtual channels have the same parameters only if their UI
        /// expressions are equal; the back expression is not compared.
        /// </summary>
        public override bool IsSameParam(DHAlgorithm alg)
        {
            if (base.IsSameParam(alg) == false)
            {
                return false;
            }
            VirChnAlgorithm vAlg = alg as VirChnAlgorithm;
            if (vAlg == null)
            {
                return false;
            }
            if (vAlg.m_struiexpress != m_struiexpress)
            {
                return false;
            }

            return true;
        }
        #region 数学表达式
        /// <summary>
        /// Expression evaluator; Run parses into it and the data paths feed its inputs and read
        /// GetResult.
        /// </summary>
        private CalUnit m_calunit;
        /// <summary>
        /// Source signals referenced by the expression, in the order Run resolved them.
        /// </summary>
        private List<Signal> m_lsParam;
        /// <summary>
        /// Serial number to data type, loaded from XML and used by GetDataType for signals without
        /// a data buffer.
        /// </summary>
        private Dictionary<string, int> m_DicDataType;

        /// <summary>
        /// Most recent computed block, kept between the compute and save steps.
        /// </summary>
        private float[] VirBuffer;
        private MultiStatProcessData m_StatProcess;

        /// <summary>
        /// Recomputes a range from the parameters' stored files; any parameter returning a
        /// different length from the first gives an empty result, as does an empty calculator
        /// result.
        /// </summary>
        private float[] CalResult(int instatntIndex, long startPos, long dataCount)
        {
            bool isRight = true;
            int i;
            float[] mathValue = null;
            float[] buffer = null;
            float[] jumpbuffer = null;
            long readLen = 0;
            long nlen = 0;
            m_calunit.lsSource.Clear();
            for (i = 0; i < m_lsParam.Count; i++)
            {
                buffer = null;
                jumpbuffer = null;
                readLen = m_lsParam[i].ReadSerialDataFromFile(instatntIndex, startPos, dataCount, ref buffer, ref jumpbuffer, false);
                if (i != 0)
                {
                    if (readLen != nlen)
                    {
                        isRight = false;
                        break;
                    }
                }
                else
                {
                    nlen = readLen;
                }

                m_calunit.AddSourceData(buffer);
            }

            if (!isRight)
            {
                return new float[0];
            }
            // Uses the last length read, which equals every parameter's length once the check
            // above passes.
            m_calunit.SetDataCount((int)readLen);
            mathValue = m_calunit.GetResult();
            if (mathValue == null || mathValue.Length <= 0)
            {
                return new float[0];
            }
            return mathValue;
        }
        /// <summary>
        /// Reuses the caller's array when it is large enough, otherwise replaces it; for example a
        /// 2048-element array receives a 1024-value result in its first 1024 slots and 1024 is
        /// returned.
        /// </summary>
        public override long CalResultByReadFileData(int instatntIndex, long startPos, long dataCount, object obj, ref float[] data)
        {
            float[] result = CalResult(instatntIndex, startPos, dataCount);
            if (data == null || data.Length < result.Length)
            {
                data = new float[result.Length];
            }
            Array.Copy(result, 0, data, 0, result.Length);
            return result.Length;

        }

        /// <summary>
        /// Same as the float overload, widening each computed float into the caller's double array.
        /// </summary>
        public override long CalResultByReadFileData(int instatntIndex, long startPos, long dataCount, object obj, ref double[] data)
        {
            float[] result = CalResult(instatntIndex, startPos, dataCount);
            if (data == null || data.Length < result.Length)
            {
                data = new double[result.Length];
            }
            Array.Copy(result, 0, data, 0, result.Length);
            return result.Length;
        }
        #endregion

        #endregion
    }
}
