/*
 * Turns linked source signals into triggered time blocks, an average-count signal and optional
 * per-link data files. m_dictSignal1_Signal2 is the shared state: each key is a source serial
 * number and each value holds the serial of the derived output signal, its file operator and its
 * overlap block buffer. UpdateDataSource chooses one of two paths from the store type. Type 0 cuts
 * synchronized continuous data into overlapping blocks in SaveSerialData. Any other type hands
 * data to TrigProcessor, whose EventTrig callback stores one block per source. Both paths then
 * advance the average count, run the Hv or MIMO calculation and raise data-changed events. The
 * setup order is LoadDHAlgorithm or link creation, then CreateOrOpenFile, PrepareAlgModule and
 * PrepareSample, then data updates, then StopSample.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ObdeVio;
using Algorithm;
using System.Runtime.InteropServices;

namespace ZalneBex
{
    public class TrigTimeAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Raised only from signal_EventStatusChanged, for a source that is not the trigger signal
        /// and whose status is no longer ON.
        /// </summary>
        public event EventHandler<SignalEventArgs> SourceSignalStatusChanged;
        /// <summary>
        /// Raised by DealMultiInput after the averaged FRF data is saved and before the helper's
        /// accumulated data is cleared, so listeners still see the saved result.
        /// </summary>
        public event EventHandler<EventArgs> MultiInputSignalCalcChanged;

        // FRF测量状态下计算回调之后的需要的运算。
        public event EventHandler<EventArgs> HvCalChanged;

        #region 成员变量
        protected const string XML_NANALYSISSIZE = "AnalysisSize";
        protected const string XML_NEWVERSION = "NewVersion";
        /// <summary>
        /// A DICTSIGNAL element stores one link: serialnum1 holds the source serial (the dictionary
        /// key) and serialnum2 holds the derived output serial.
        /// </summary>
        protected const string XML_DICTSIGNAL = "DICTSIGNAL";
        protected const string XML_SERIALNUM1 = "serialnum1";
        protected const string XML_SERIALNUM2 = "serialnum2";
        /// <summary>
        /// The block length in points, 1024 by default. It is used as the trigger block length, the
        /// overlap block size, the output signals' analysis size and, multiplied by 4, the file
        /// operator block capacity.
        /// </summary>
        protected int m_nAnalysisSize;
        /// <summary>
        /// Maps a source serial to its link. GetOperatorIndex and both SaveToFile overloads turn an
        /// entry into a position in the enumeration order. A position is therefore only meaningful
        /// while no entry is added or removed between the lookup and the write.
        /// </summary>
        protected Dictionary<String, desSignalOperator> m_dictSignal1_Signal2 = new Dictionary<String, desSignalOperator>();
        /// <summary>
        /// Holds all trigger settings and is serialized under the TrigAlgParam element. It also
        /// keeps the trigger source's type and serial, so m_TrigSignal can be found again after
        /// opening or cloning.
        /// </summary>
        protected TrigAlgParam m_TrigAlgParam = new TrigAlgParam();

        /// <summary>
        /// Coordinates offline replay. Prepare steps Reset it. StopSample and the rollback handler
        /// call Set. The trigger handler calls Wait in manual-delete mode. m_bNeedCal decides
        /// whether UpdateDataSource recomputes or replays stored blocks.
        /// </summary>
        public AnalysisHelper m_AnalysisHelper;
        private string m_strTrigFileSuffix;             //* 文件名扩展名
        /// <summary>
        /// The index of the next stored block that GetSourceDatasFromFile replays. PrepareSample
        /// sets it back to 0.
        /// </summary>
        int m_CurrentReadIndex = 0;    
        /// <summary>
        /// Raised at the end of signal_ReBackChanged and by FireReback with the accept or rollback
        /// flag.
        /// </summary>
        public event EventHandler<ReBackEventArgs> RebackChanged;  

        public MultiInputSignalHelper m_MultiInputSignalHelper = new MultiInputSignalHelper();
        public HvHelper m_HvHelper = new HvHelper();
        /// <summary>
        /// The signal whose level is compared against the threshold. It is excluded from
        /// SourceSignalStatusChanged, and without it no trigger processing runs.
        /// </summary>
        Signal m_TrigSignal = null;
        public bool m_bIsSingleInput = true;//出现是模态分析的面板输入通道选中一个通道还是多个，先缺省单指出

        /// <summary>
        /// Chooses the file-name prefix when existing files are reopened. When it is true, the
        /// derived signal serial is the prefix; otherwise the 1-based machine-channel pair is used.
        /// </summary>
        private bool m_bNewVesion = true; //是否是新版的命名方式

        /// <summary>
        /// Created once in the constructor. SetTrigParam configures it and SaveTrigData feeds it;
        /// accepted blocks come back through m_TrigProcessor_EventTrig.
        /// </summary>
        TrigProcessor m_TrigProcessor;
        /// <summary>
        /// The total-data positions of accepted triggers. They are appended only in the accept
        /// branch of signal_ReBackChanged while block saving is on. Online StopSample copies them
        /// to the associated algorithm, and GetParamValue("TrigPos") returns this same list object.
        /// </summary>
        private List<DATAPOS> m_lstPos;
        /// <summary>
        /// The position of the last trigger that passed IsRightTrigData. It is recorded into
        /// m_lstPos when that block is later accepted.
        /// </summary>
        private long m_TrigPos = 0;
        /// <summary>
        /// Passed to TrigProcessor.DelData. The trigger handler clears it in manual-delete mode so
        /// processing waits for a decision. SetDataCanContinue and the prepare steps set it back to
        /// true.
        /// </summary>
        private bool m_bIsDataCanContinue = true;//保存数据为连续数据模式为true
        #endregion

        #region 构造函数
        public TrigTimeAlgorithm()
        {
            // The naming mode starts from the global setting. LoadDHAlgorithm then overwrites it
            // with the value saved in the project.
            m_bNewVesion = SpectrumConfig.IsNewVersionName;
            m_nAnalysisSize = 1024;
            m_strTrigFileSuffix = ".trig";
            m_AlgorithmType = (int)ENUM_ALGORITHM_TYPE.N_TRIG_ALGORITHM;

            // These are the output types this algorithm can create; they match the two cases
            // handled in CreateSignal.
            m_ExistSignalTypes.Add(SIGNAL_TYPE.SIGNAL_TYPE_TRIG_TIME);
            m_ExistSignalTypes.Add(SIGNAL_TYPE.SIGNAL_TYPE_AVECOUNT);

            // The path is taken from m_AlgDir as it stands during construction.
            // ResetMultiInputParam assigns it again through GetAlgDir.
            m_MultiInputSignalHelper.ProjectPath = m_AlgDir;
            m_MultiInputSignalHelper.ProjectName = "MIMODATA";
            m_AnalysisHelper = new AnalysisHelper();

            m_lstPos = new List<DATAPOS>();

            m_TrigProcessor = new TrigProcessor();
            m_TrigProcessor.EventTrig += new EventHandler<TrigEventArgs>(m_TrigProcessor_EventTrig);
        }
        #endregion

        #region 通用事件、方法
        /// <summary>
        /// Copies the current reference and response output lists (split by IsModalRef), the
        /// averaging settings, the transform type, the block size and the directory into the MIMO
        /// helper. InitParam runs last so that it sees all the new values.
        /// </summary>
        public void ResetMultiInputParam(FRFAlgParam frfAlgParam)
        {
            m_MultiInputSignalHelper.lstRefSignal = GetAllRefSignal();
            m_MultiInputSignalHelper.lstRepSignal = GetAllRespondSignal();
            m_MultiInputSignalHelper.FRFAlgParam.m_FFTAlgParam.m_nAverageType = frfAlgParam.m_FFTAlgParam.m_nAverageType;
            m_MultiInputSignalHelper.FRFAlgParam.m_FFTAlgParam.m_expValue = frfAlgParam.m_FFTAlgParam.m_expValue;
            m_MultiInputSignalHelper.FRFAlgParam.m_nTransType = frfAlgParam.m_nTransType;
            m_MultiInputSignalHelper.AnalysisSize = m_nAnalysisSize;
            m_MultiInputSignalHelper.ProjectPath = GetAlgDir();
            m_MultiInputSignalHelper.bNeedMultiCalc = GetNeedMultiCalc();
            m_MultiInputSignalHelper.InitParam();
        }

        /// <summary>
        /// Takes the window type of the first reference output and of the first response output. It
        /// falls back to the fixed cast value when a list is empty. It then passes all reference
        /// and response outputs, references first, to the Hv helper.
        /// </summary>
        public void ResetHvAlgorithmParam(int analysisBlockSize, AVERAGE_TYPE averageType, int transType)
        {

            // 见WinType.cs文件中的注释，解决打开项目时指针为0的错误.
            WIN_TYPE refWinType = (WIN_TYPE)(7);
            WIN_TYPE respWinType = (WIN_TYPE)(7);

            List<TrigTimeSignal> refSignals = GetAllRefSignal();
            if (refSignals.Count > 0)
                refWinType = refSignals[0].GetTrigTimeAttri().m_WindowParam.m_nWinType;

            List<TrigTimeSignal> respSignals = GetAllRespondSignal();
            if (respSignals.Count > 0)
                respWinType = respSignals[0].GetTrigTimeAttri().m_WindowParam.m_nWinType;

            List<Signal> allSignals = new List<Signal>();
            allSignals.AddRange(GetAllRefSignal());
            allSignals.AddRange(GetAllRespondSignal());

            m_HvHelper.SetParam(analysisBlockSize, allSignals, refWinType, respWinType, averageType, transType);
        }


        public string GetAlgDir()
        {
            return m_AlgDir;
        }

        /// <summary>
        /// 获取平均计数信号
        /// </summary>
        /// <returns></returns>
        public AveCountSignal GetAveCountSignal()
        {
            foreach (Signal signal in DesSignals)
            {
                if (signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_AVECOUNT)
                {
                    return signal as AveCountSignal;
                }
            }

            return null;
        }

        /// <summary>
        /// 根据输入取得触发时域信号
        /// </summary>
        /// <returns></returns>
        public TrigTimeSignal GetTrigTimeSignal(Signal sourcesignal)
        {
            if (sourcesignal == null)
            {
                return null;
            }
            if (m_dictSignal1_Signal2.ContainsKey(sourcesignal.GetSerialNumber()))
            {
                desSignalOperator desopeator = m_dictSignal1_Signal2[sourcesignal.GetSerialNumber()];
                String sSerialNum2 = desopeator.sdesSignalNum;
                foreach (Signal signal in DesSignals)
                {
                    if (sSerialNum2 == signal.GetSerialNumber())
                    {
                        return signal as TrigTimeSignal;
                    }
                }
            }

            return null;
        }     
        #endregion

        #region 通用方法、属性
        public void ResetAllParam()
        {
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置分析块大小
        /// </summary>
        /// <param name="nAnalysisSize"></param>
        public void SetAnalysisBlockSize(int nAnalysisSize)
        {
            m_nAnalysisSize = nAnalysisSize;

            foreach (Signal signal in DesSignals)
            {
                signal.SetAnalysisBlockSize(nAnalysisSize);
            }

            AllParamSignalFileReset();
        }

        #region 时域信号参数
        /// <summary>
        /// The reset runs even when the signal has no linked output.
        /// </summary>
        public void SetWinType(Signal signal, WIN_TYPE type)
        {
            TrigTimeSignal trigSignal = GetTrigTimeSignal(signal);
            if (trigSignal != null)
            {
                trigSignal.SetWindowType(type);
            }

            AllParamSignalFileReset();
        }
        public void SetWinWidth(Signal signal, float fltStart, float fltEnd)
        {
            TrigTimeSignal trigSignal = GetTrigTimeSignal(signal);
            if (trigSignal != null)
            {
                trigSignal.SetWindowWidth(fltStart, fltEnd);
            }

            AllParamSignalFileReset();
        }        
        #endregion        

        #region 触发参数
        //存储方式0在线更新，1完成一次重启
        public int GetStoreType()
        {
            return m_TrigAlgParam.m_nStoreType;
        }
        /// <summary>
        /// Like the other setters in this region, it writes one field of m_TrigAlgParam and then
        /// calls AllParamSignalFileReset.
        /// </summary>
        public void SetStoreType(int nStoreType)
        {
            m_TrigAlgParam.m_nStoreType = nStoreType;
            AllParamSignalFileReset();
        }
        //飞车参数
        public int GetTrigType()
        {
            return m_TrigAlgParam.m_nTrigType;
        }
        public void SetTrigType(int nTrigType)
        {
            m_TrigAlgParam.m_nTrigType = nTrigType;
            AllParamSignalFileReset();
        }
        /// <summary>
        /// Stores the live reference and persists its type and serial; the open and clone paths use
        /// these to find the signal again. A null signal is not accepted here.
        /// </summary>
        public void SetTrigSignal(Signal signal)
        {
            m_TrigSignal = signal;                        //* 全加
            m_TrigAlgParam.m_nSourceSignalType = signal.GetSignalType();
            m_TrigAlgParam.m_strSourceSignalSerialNumber = signal.GetSerialNumber();
            AllParamSignalFileReset();
        }
        public Signal GetTrigSignal()
        {
            return m_TrigSignal;
        }
        /// <summary>
        /// The level is a percentage of the trigger signal's FullValue. SetTrigParam turns it into
        /// an absolute threshold, so a full value of 10 and a level of 20 give 2.
        /// </summary>
        public void SetTrigLevel(float fltTrigLevel)
        {
            m_TrigAlgParam.m_fltTrigLevel = fltTrigLevel;
            AllParamSignalFileReset();
        }
        public float GetTrigLevel()
        {
            return m_TrigAlgParam.m_fltTrigLevel;
        }
        public bool IsNegativeTrig()
        {
            return m_TrigAlgParam.m_bNegativeTrig;
        }
        public void SetNegativeTrig(bool bNegative)
        {
            m_TrigAlgParam.m_bNegativeTrig = bNegative;
            AllParamSignalFileReset();
        }
        public int GetDelayCount()
        {
            return m_TrigAlgParam.m_nDelayCount;
        }
        /// <summary>
        /// SetTrigParam negates this count when negative triggering is off.
        /// </summary>
        public void SetDelayCount(int nDelayCount)
        {
            m_TrigAlgParam.m_nDelayCount = nDelayCount;
            AllParamSignalFileReset();
        }
        public int GetPPPercent()
        {
            return m_TrigAlgParam.m_nPPPercent;
        }
        /// <summary>
        /// This percentage is used by the peak-ratio test in IsRightTrigData when double-click
        /// deletion is on.
        /// </summary>
        public void SetPPPercent(int m_nPPPercent)
        {
            m_TrigAlgParam.m_nPPPercent = m_nPPPercent;
            AllParamSignalFileReset();
        }
        public int GetAverageCount()
        {
            return m_TrigAlgParam.m_nAverageCount;
        }
        /// <summary>
        /// 0 means no limit. Otherwise IsDeal stops processing, and SaveSerialData clamps blocks,
        /// once the average count reaches this value.
        /// </summary>
        public void SetAverageCount(int m_nAverageCount)
        {
            m_TrigAlgParam.m_nAverageCount = m_nAverageCount;
            AllParamSignalFileReset();
        }
        public int GetOverlap()
        {
            return m_TrigAlgParam.m_nOverlap;
        }
        /// <summary>
        /// Passed to OverlapBlockData.SetWrapInfo in the prepare steps and copied into new outputs'
        /// attributes.
        /// </summary>
        public void SetOverlap(int m_nOverlap)
        {
            m_TrigAlgParam.m_nOverlap = m_nOverlap;
            AllParamSignalFileReset();
        }
        //是否在采集完成后，手动处理数据    
        public bool IsHandDelData()
        {
            return m_TrigAlgParam.m_bHandDelData;
        }
        /// <summary>
        /// When this is on, SetTrigParam tells the processor not to handle all data, and each
        /// accepted trigger pauses until a rollback or accept decision.
        /// </summary>
        public void SetHandDelData(bool bHandDelData)
        {
            m_TrigAlgParam.m_bHandDelData = bHandDelData;
            AllParamSignalFileReset();
        }

        //是否保持块数据，用以入谱分析
        public bool IsSaveBlockData()
        {
            return m_TrigAlgParam.m_IsSaveBlockData;
        }

        /// <summary>
        /// When this is on, accepted triggers record their position in m_lstPos.
        /// </summary>
        public void SetIsSaveBlockData(bool isSave)
        {
            m_TrigAlgParam.m_IsSaveBlockData = isSave;
            AllParamSignalFileReset();
        }

        public bool IsAutoDelData()
        {
            return m_TrigAlgParam.m_bAutoDelData;
        }
        /// <summary>
        /// When this is on, a trigger block whose samples reach 95% of full scale is rejected with
        /// an alarm.
        /// </summary>
        public void SetAutoDelData(bool bAutoDelData)
        {
            m_TrigAlgParam.m_bAutoDelData = bAutoDelData;
            AllParamSignalFileReset();
        }
        public bool IsDblClickDelData()
        {
            return m_TrigAlgParam.m_bDblClikDelData;

        }
        /// <summary>
        /// When this is on, a trigger block is rejected when its second-largest peak is too close
        /// to its largest peak.
        /// </summary>
        public void SetDblClickDelData(bool bDelData)
        {
            m_TrigAlgParam.m_bDblClikDelData = bDelData;
            AllParamSignalFileReset();
        }
        #endregion        

        #region MIMO参数
        /// <summary>
        /// Writes the value to the source and to its linked output so both stay consistent. A null
        /// signal returns before the reset. The three setters below follow the same pattern.
        /// </summary>
        public void SetMeaNodeID(Signal signal, int nNewMeaID)
        {
            if (signal == null)
            {
                return;
            }
            signal.SetMeaNodeID(nNewMeaID);

            TrigTimeSignal trigsignal = GetTrigTimeSignal(signal);

            if (trigsignal != null)
            {
                trigsignal.SetMeaNodeID(nNewMeaID);
            }

            AllParamSignalFileReset();
        }

        public void SetCoordinateType(Signal signal, int nNewCoordinatetype)
        {
            if (signal == null)
            {
                return;
            }
            signal.SetCoordinate(nNewCoordinatetype);

            TrigTimeSignal trigsignal = GetTrigTimeSignal(signal);

            if (trigsignal != null)
            {
                trigsignal.SetCoordinate(nNewCoordinatetype);
            }

            AllParamSignalFileReset();
        }
        public void SetDirection(Signal signal, int nDirection)
        {
            if (signal == null)
            {
                return;
            }

            signal.SetDirection(nDirection);

            TrigTimeSignal trigsignal = GetTrigTimeSignal(signal);

            if (trigsignal != null)
            {
                trigsignal.SetDirection(nDirection);
            }

            AllParamSignalFileReset();
        }
        public void SetMeasureNo(Signal signal, int nMeasureNO)
        {
            if (signal == null)
            {
                return;
            }

            signal.SetMeasureNo(nMeasureNO);

            TrigTimeSignal trigsignal = GetTrigTimeSignal(signal);

            if (trigsignal != null)
            {
                trigsignal.SetMeasureNo(nMeasureNO);
            }

            AllParamSignalFileReset();
        }

        #endregion
        #endregion

        #region 输入与输出通用方法、属性

        /// <summary>
        /// True when any output stores data. The file decision is made for the algorithm as a
        /// whole, so one storing output causes files to be opened for all links.
        /// </summary>
        private bool IsStoreData()
        {
            foreach (Signal signal in DesSignals)
            {
                if (signal.IsStoreData())
                {
                    return true;
                }
            }

            return false;
        }

        #region 文件操作
        /// <summary>
        /// Returns at once while online or when there are no outputs. For each output it finds the
        /// link whose destination serial matches, sizes its file operator and attaches that
        /// operator to the output. Files are opened only when storing is on. After the loop,
        /// creating writes fresh headers and opening reads the saved ones back.
        /// </summary>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            if (m_IsOnLineStatus || DesSignals == null || DesSignals.Count == 0)
            {
                return;
            }

            foreach (Signal signal in DesSignals)
            {
                Signal sgignal = signal;
                foreach (KeyValuePair<string, desSignalOperator> item in m_dictSignal1_Signal2)
                {
                    if (item.Value.sdesSignalNum != sgignal.GetSerialNumber())
                    {
                        continue;
                    }

                    item.Value.m_DataOperator.SetParam(this.m_SampleDataCollect, 4 * this.m_nAnalysisSize, GetInstantBlockSize(), this.GetSampleFreq());//* 因为是触发时域信号，一个块对应的块大小是,保险期间扩大4倍为后续数据留足够的数据预留空间

                    sgignal.SetDataOperator(item.Value.m_DataOperator);

                    if (IsStoreData())
                    {
                        // The pair is 1-based, so machine 0 and channel 2 give "1-3".
                        string strPrefixWithValveName = String.Format("{0}-{1}", sgignal.GetMachineID() + 1, sgignal.GetMacChnID() + 1);
                        string strPrefixWithNumber = item.Value.sdesSignalNum;
                        string strPrefix = "";
                        // New files follow the current global naming setting. Existing files
                        // follow the mode saved with the project, so files written under the old
                        // naming can still be found.
                        if (bCreate)
                        {
                            if (SpectrumConfig.IsNewVersionName)
                            {
                                strPrefix = strPrefixWithNumber;
                            }
                            else
                                strPrefix = strPrefixWithValveName;
                        }
                        else
                        {
                            if (m_bNewVesion)
                            {
                                //* 由于删除了改变命名方法的功能，故特此添加，因为现在默认的是新版的命令
                                strPrefix = strPrefixWithNumber;
                            }
                            else
                                strPrefix = strPrefixWithValveName;

                        }

                        item.Value.m_DataOperator.OpenFile(strDirectory, strPrefix, m_strTrigFileSuffix, bCreate, false);
                    }
                }

            }
            // Headers are handled only after the loop, once every link's operator has its file.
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
        /// 保存文件头信息
        /// </summary>
        /// <param name="bCorectSaveFlag">是否是矫正保存标志，0-普通存储，1-矫正存储</param>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            TrigTimeSignal trigSignal = null;
            foreach (Signal signal in DesSignals)
            {
                if (signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TRIG_TIME)
                {
                    trigSignal = signal as TrigTimeSignal;
                    if (trigSignal == null)
                    {
                        continue;
                    }
                    foreach (KeyValuePair<string, desSignalOperator> item in m_dictSignal1_Signal2)
                    {
                        if (item.Value.sdesSignalNum != trigSignal.GetSerialNumber())
                        {
                            continue;
                        }
                        SourceDataOperator dataOperator = item.Value.m_DataOperator;
                        if (dataOperator == null)
                        {
                            continue;
                        }
                        FileHeadInfo fileHeadInfo = new FileHeadInfo();
                        fileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(trigSignal.GetHeaderType()), bCorectSaveFlag);
                        byte[]  fileHeaderBytes = ObjectBytesMutualConvert.ObjectToBytes(fileHeadInfo);
                        dataOperator.WriteHeadData(0, fileHeaderBytes, 0, fileHeaderBytes.Length);

                        byte[] byteAveHeaads = ObjectBytesMutualConvert.ObjectToBytes(trigSignal.GetHeader());
                        dataOperator.WriteHeadData(fileHeaderBytes.Length, byteAveHeaads, 0, byteAveHeaads.Length);
                    }
                }
            }
        }


        /// <summary>
        /// Reads a FileHeadInfo of its marshaled size. Only when it converts and its flag checks
        /// out does it read the signal header from the offset and length the FileHeadInfo reports.
        /// A clone of that header is then placed on the output. If the flag does not match, the
        /// output keeps its current header.
        /// </summary>
        private void ReadFileHeader()
        {
            TrigTimeSignal trigSignal = null;
            foreach (Signal signal in DesSignals)
            {
                if (signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TRIG_TIME)
                {
                    trigSignal = signal as TrigTimeSignal;
                    if (trigSignal == null)
                    {
                        continue;
                    }
                    foreach (KeyValuePair<string, desSignalOperator> item in m_dictSignal1_Signal2)
                    {
                        if (item.Value.sdesSignalNum != trigSignal.GetSerialNumber())
                        {
                            continue;
                        }
                        SourceDataOperator dataOperator = item.Value.m_DataOperator;
                        if (dataOperator == null)
                        {
                            continue;
                        }
                        FileHeadInfo fileHeadInfo = new FileHeadInfo();
                        int FileHeadInfoLength = Marshal.SizeOf(typeof(FileHeadInfo));
                        byte[] fileHeaderBytes = new byte[FileHeadInfoLength];

                        dataOperator.ReadHeadData(fileHeaderBytes, 0, fileHeaderBytes.Length);
                        fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(fileHeaderBytes, 0, fileHeaderBytes.Length,fileHeadInfo.GetType()) as FileHeadInfo;

                        if(fileHeadInfo != null && fileHeadInfo.IsFlagCorrect())
                        {
                            byte[] bytesHeader = new byte[fileHeadInfo.GetSignalHeaderSize()];
                            dataOperator.ReadHeadData(bytesHeader, fileHeadInfo.GetHeadInfoSize(), bytesHeader.Length);
                            SignalHeader header = ObjectBytesMutualConvert.BytesToObject(bytesHeader, 0, bytesHeader.Length, trigSignal.GetHeaderType()) as SignalHeader;
                            signal.SetHeader(header.Clone());
                        }
                        
                        
                    }
                }
            }
        }
        #endregion

        #region 输出模块所需数据
        //读取自身存储所需要的数据
        public override void LoadDHAlgorithm(System.Xml.XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            m_dictSignal1_Signal2.Clear();
            XmlNode trigAlgParamNode = node.SelectSingleNode("TrigAlgParam");
            if (trigAlgParamNode != null)
            {
                m_TrigAlgParam.ReadAlgParamEx(trigAlgParamNode);
            }

            ExtFun.GetValue(node, XML_NANALYSISSIZE, ref m_nAnalysisSize);
            ExtFun.GetValue(node, "FileSuffix", ref m_strTrigFileSuffix);
            XmlNode NEWVERSION = node.SelectSingleNode(XML_NEWVERSION);
            if (NEWVERSION == null)
            { m_bNewVesion = false; }
            else
            {
                ExtFun.GetValue(node, XML_NEWVERSION, ref m_bNewVesion);//* 新加的，为了转换上一个版本的路径
            }

            XmlNodeList desSignalNodeList = node.SelectNodes(XML_DICTSIGNAL);
            if (desSignalNodeList != null)
            {
                foreach (XmlNode desSignalNode in desSignalNodeList)
                {
                    string serialnum1 = "";
                    string serialnum2 = "";
                    ExtFun.GetValue(desSignalNode, XML_SERIALNUM1, ref serialnum1);
                    ExtFun.GetValue(desSignalNode, XML_SERIALNUM2, ref serialnum2);
                    if (serialnum1 != "" && serialnum2 != "")
                    {
                        desSignalOperator desOpeator = new desSignalOperator();
                        {
                            desOpeator.sdesSignalNum = serialnum2;
                            desOpeator.m_DataOperator = new SourceDataOperator();
                            desOpeator.m_averagefftwrap = new OverlapBlockData();
                        };
                        m_dictSignal1_Signal2[serialnum1] = desOpeator;
                    }
                }
            }            
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        //保存xml节点
        public override void SaveAlgorithm(System.Xml.XmlElement node)
        {
            ExtFun.AddChild(node, "FileSuffix", m_strTrigFileSuffix);
            ExtFun.AddChild(node, XML_NANALYSISSIZE, m_nAnalysisSize);
            ExtFun.AddChild(node, XML_NEWVERSION, m_bNewVesion);
            XmlElement trigAlgParam = node.OwnerDocument.CreateElement("TrigAlgParam");
            m_TrigAlgParam.SaveAlgParamEx(trigAlgParam);
            node.AppendChild(trigAlgParam);

            foreach (KeyValuePair<string, desSignalOperator> item in m_dictSignal1_Signal2)
            {
                XmlElement desSigNode = node.OwnerDocument.CreateElement(XML_DICTSIGNAL);
                ExtFun.AddChild(desSigNode, XML_SERIALNUM2, item.Value.sdesSignalNum);
                ExtFun.AddChild(desSigNode, XML_SERIALNUM1, item.Key);
                node.AppendChild(desSigNode);
            }
            base.SaveAlgorithm(node);
        }
        #endregion
                
        #region 替换相关信号

        /// <summary>
        /// 打开工程时，填充信号
        /// 根据算法参数序列化字符串及关联信息查找对应的相关对象
        /// </summary>
        /// <param name="iFind"></param>
        /// <returns></returns>
        public override bool RepalceSourceSignalAfterOpenRun(ILookupSignal ifind)
        {
            base.RepalceSourceSignalAfterOpenRun(ifind);
            m_TrigSignal = ifind.FindSignal(
                m_TrigAlgParam.m_nSourceSignalType,
                m_TrigAlgParam.m_strSourceSignalSerialNumber);
            return true;
        }

        /// <summary>
        /// clone时，填充信号
        /// 根据求解内容序列化字符串及关联信息查找对应的相关对象
        /// </summary>
        /// <param name="iFind"></param>
        /// <returns></returns>
        public override bool RepalceSourceSignalAfterCloneOtherRun(ILookupSignal iFind, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.RepalceSourceSignalAfterCloneOtherRun(iFind, sourceTimeAnalysis, desTimeAnalysis);
            m_TrigSignal = Signal.FindSignal(
                 m_TrigAlgParam.m_nSourceSignalType,
                 m_TrigAlgParam.m_strSourceSignalSerialNumber,
                 iFind, sourceTimeAnalysis, desTimeAnalysis);
            return true;
        }

        /// <summary>
        /// The dictionary maps old serials to the cloned signals. Each link is rewritten to the
        /// clones' serials: a link whose source is not in the map is dropped, and an unmapped
        /// destination becomes "". For example, link A→B with the map A→A', B→B' becomes A'→B'.
        /// Fresh operators replace the old ones, the trigger reference is remapped, and new files
        /// are created.
        /// </summary>
        public override void ReplaceSourceSignalAfterClone(Dictionary<string, Signal> dictionary)
        {
            base.ReplaceSourceSignalAfterClone(dictionary);

            Dictionary<string, string> dictRefSig2Rep = new Dictionary<string, string>();
            foreach (KeyValuePair<string, desSignalOperator> item in m_dictSignal1_Signal2)
            {
                string refSigOldNum = "";
                if (dictionary.ContainsKey(item.Key))
                {
                    refSigOldNum = dictionary[item.Key].GetSerialNumber();
                }
                string repSigOldNum = "";
                if (dictionary.ContainsKey(item.Value.sdesSignalNum))
                {
                    repSigOldNum = dictionary[item.Value.sdesSignalNum].GetSerialNumber();
                }

                if (refSigOldNum != "")
                {
                    dictRefSig2Rep[refSigOldNum] = repSigOldNum;
                }

            }
            m_dictSignal1_Signal2.Clear();

            foreach (KeyValuePair<string, string> item in dictRefSig2Rep)
            {
                m_dictSignal1_Signal2[item.Key] = new desSignalOperator()
                {
                    sdesSignalNum = item.Value,
                    m_DataOperator = new SourceDataOperator(),
                    m_averagefftwrap = new OverlapBlockData(),
                };
            }

            if (m_TrigAlgParam.m_strSourceSignalSerialNumber != null && dictionary.ContainsKey(m_TrigAlgParam.m_strSourceSignalSerialNumber))
            {
                m_TrigSignal = dictionary[m_TrigAlgParam.m_strSourceSignalSerialNumber];
                m_TrigAlgParam.m_strSourceSignalSerialNumber = dictionary[m_TrigAlgParam.m_strSourceSignalSerialNumber].GetSerialNumber();
            }
            CreateOrOpenFile(m_AlgDir, true);


        }

        /// <summary>
        /// clone到新工程时，填充信号
        /// 替换输入信号
        /// </summary>
        /// <param name="iFind"></param>
        public override void ReplaceSourceSignalAfterCloneOtherRun(List<string> sourceserials, List<Signal> signals, ILookupSignal look, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.ReplaceSourceSignalAfterCloneOtherRun(sourceserials, signals, look, sourceTimeAnalysis, desTimeAnalysis);

            Dictionary<string, string> dictRefSig2Rep = new Dictionary<string, string>();
            foreach (KeyValuePair<string, desSignalOperator> item in m_dictSignal1_Signal2)
            {
                string refSigOldNum = "";
                string key = item.Key;
                for (int i = 0; i < sourceserials.Count; i++)
                {
                    if (sourceserials[i] == key)
                    {
                        refSigOldNum = signals[i].GetSerialNumber();
                        break;
                    }
                }

                if (refSigOldNum == "")
                {
                    Signal experimentalSignal = look.FindSignal(item.Key);
                    bool isSignal = sourceTimeAnalysis.IsTimeAnalysisSignal(experimentalSignal.GetSignalType());
                    if (isSignal)
                    {
                        experimentalSignal = Signal.FindSignal(experimentalSignal.GetSignalType(), item.Key, look, sourceTimeAnalysis, desTimeAnalysis);
                        if (experimentalSignal != null)
                        {
                            refSigOldNum = experimentalSignal.GetSerialNumber();
                        }
                    }
                }


                string repSigOldNum = "";
                key = item.Value.sdesSignalNum;
                for (int i = 0; i < sourceserials.Count; i++)
                {
                    if (sourceserials[i] == key)
                    {
                        repSigOldNum = signals[i].GetSerialNumber();
                        break;
                    }
                }

                if (refSigOldNum != "")
                {
                    dictRefSig2Rep[refSigOldNum] = repSigOldNum;
                }

            }
            m_dictSignal1_Signal2.Clear();

            foreach (KeyValuePair<string, string> item in dictRefSig2Rep)
            {
                m_dictSignal1_Signal2[item.Key] = new desSignalOperator()
                {
                    sdesSignalNum = item.Value,
                    m_DataOperator = new SourceDataOperator(),
                    m_averagefftwrap = new OverlapBlockData(),
                };
            }

            if (m_TrigSignal != null)
            {
                m_TrigAlgParam.m_strSourceSignalSerialNumber = m_TrigSignal.GetSerialNumber();
            }
            CreateOrOpenFile(m_AlgDir, true);
        }
        #endregion

        #region signal 响应

        /// <summary>
        /// e.strData is the old serial. The link is re-keyed under the new serial with its operator
        /// and buffer kept, and the trigger source serial is updated if it matched. Only keys
        /// change here; destination serials stored in link values are left as they were.
        /// </summary>
        protected override void signal_EventSignalSerialChanged(object sender, SignalInfoChangeEventArgs e)
        {
            if (m_dictSignal1_Signal2.ContainsKey(e.strData))
            {
                desSignalOperator oldValue = m_dictSignal1_Signal2[e.strData];
                m_dictSignal1_Signal2.Remove(e.strData);
                m_dictSignal1_Signal2[e.datachangesignal.GetSerialNumber()] = oldValue;
            }
            if (m_TrigAlgParam.m_strSourceSignalSerialNumber == e.strData)
            {
                m_TrigAlgParam.m_strSourceSignalSerialNumber = e.datachangesignal.GetSerialNumber();
            }

            base.signal_EventSignalSerialChanged(sender, e);
        }

        /// <summary>
        /// Events for the trigger signal and for signals that are switching ON are ignored. Only
        /// other sources that are no longer ON are forwarded. The base handler is not called.
        /// </summary>
        protected override void signal_EventStatusChanged(object sender, SignalEventArgs e)
        {
            if ((m_TrigSignal != null && e.datachangesignal.GetSerialNumber() == m_TrigSignal.GetSerialNumber()))
            {
                return;
            }


            if (e.datachangesignal.IsSignalStatusON())
            {
                return;
            }

            if (SourceSignalStatusChanged != null)
            {
                SourceSignalStatusChanged(sender, e);
            }
        }

        /// <summary>
        /// The helpers of this instance are reset before cloning. The clone receives the same
        /// desSignalOperator objects, not copies, so both instances use the same data operators and
        /// overlap buffers. The clone is prepared and its files opened before its average-count
        /// signal is wired to its own rollback handler; that signal must exist at that point.
        /// </summary>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, String strDirectory, bool bNew)
        {

            this.m_MultiInputSignalHelper.InitParam();
            this.m_HvHelper.ResetParam();

            TrigTimeAlgorithm clone = (TrigTimeAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            clone.m_TrigSignal = this.m_TrigSignal;
            clone.m_TrigAlgParam = this.m_TrigAlgParam.Clone();
            clone.m_nAnalysisSize = this.m_nAnalysisSize;
            clone.m_strTrigFileSuffix = this.m_strTrigFileSuffix;
            clone.m_bIsSingleInput = this.m_bIsSingleInput;
            clone.m_lstPos = new List<DATAPOS>();
            foreach (KeyValuePair<string, desSignalOperator> item in this.m_dictSignal1_Signal2)
            {
                clone.m_dictSignal1_Signal2[item.Key] = item.Value;
            }
            clone.PrepareAlgModule(false, true);
            clone.CreateOrOpenFile(strDirectory, bNew);

            AveCountSignal avesignal = clone.GetAveCountSignal();
            avesignal.ReBackChanged += new EventHandler<ReBackEventArgs>(clone.signal_ReBackChanged);

            return clone;

        }

        /// <summary>
        /// 关闭文件事件
        /// </summary>
        public override void CloseFile()
        {
            base.CloseFile();
            foreach (KeyValuePair<string, desSignalOperator> item in m_dictSignal1_Signal2)
            {
                item.Value.m_DataOperator.CloseFile();
            }
        }

        /// <summary>
        /// Each link's file is deleted, with its path written to the console, before the base class
        /// deletes its own files.
        /// </summary>
        public override void DelAllFile()
        {
            foreach (KeyValuePair<string, desSignalOperator> item in m_dictSignal1_Signal2)
            {
                if (item.Value.m_DataOperator != null)
                {
                    Console.WriteLine("DelAllFile: " + item.Value.m_DataOperator.DataFilePath);
                    item.Value.m_DataOperator.DelFile();
                }
            }

            base.DelAllFile();
        }

        /// <summary>
        /// The name comes from the language table by id. Attributes are initialized before the
        /// signal is added, and the rollback subscription is what links manual accept and rollback
        /// to this algorithm.
        /// </summary>
        public AveCountSignal CreateAveCountSignal()
        {
            AveCountSignal signal = new AveCountSignal();

            String strName = MultiLanguage.GetText(5702);
            signal.ChangeSignalName(strName);
            InitAttriAndHeader(signal);
            InitSignal(signal);
            AddDesSignal(signal);
            signal.ReBackChanged += new EventHandler<ReBackEventArgs>(this.signal_ReBackChanged);
            return signal;
        }

        /// <summary>
        /// With a source, the name gets a "_trig" suffix, so "Acc1" becomes "Acc1_trig", and the
        /// source's settings are copied. CreateSignal passes null, which skips both steps.
        /// </summary>
        public TrigTimeSignal CreateTrigTimeSignal(Signal sourcesignal)
        {
            TrigTimeSignal signal = new TrigTimeSignal();
            if (sourcesignal != null)
            {
                String strName = sourcesignal.GetName() + "_trig";
                signal.ChangeSignalName(strName);
                signal.InitSignal(sourcesignal);
            }
             
            InitAttriAndHeader(signal);
            InitSignal(signal);
            AddDesSignal(signal);
            SetValidValue();
            return signal;
        }
        private void SetValidValue()
        {
      

        }
        /// <summary>
        /// Any type other than the two listed returns null.
        /// </summary>
        public override Signal CreateSignal(int type)
        {
            Signal signal = null;
            switch (type)
            {
                case SIGNAL_TYPE.SIGNAL_TYPE_TRIG_TIME:
                    signal = CreateTrigTimeSignal(null);
                    break;
                case SIGNAL_TYPE.SIGNAL_TYPE_AVECOUNT:
                    signal = CreateAveCountSignal();
                    break;
            }
            return signal;
        }
        #endregion



        /// <summary>
        /// 获取触发时域信号,输入信号为参考或响应信号
        /// </summary>
        /// <param name="isRef"></param>
        /// <returns></returns>
        public List<Signal> GetTrigSourceSignal(bool isRef)
        {
            List<Signal> lst = SourceSignals.FindAll(F => F.IsModalRef() == isRef
                );
            if (lst != null)
                return lst;

            return new List<Signal>();
        }

        #region 关联信号
        public TrigTimeSignal AddRefSignal(Signal signal)
        {

            return LinkSourceSignal(signal, true);
        }

        public TrigTimeSignal AddRespondSignal(Signal signal)
        {


            return LinkSourceSignal(signal, false);
        }

        /// <summary>
        /// The source's flag is set first, so linking an already linked source only switches it
        /// between reference and response, on both the source and its output. A new link adds the
        /// source, creates its output and records the link. Offline, it also creates files and
        /// turns the signals on before the reset and the validity check.
        /// </summary>
        protected TrigTimeSignal LinkSourceSignal(Signal signal, bool bRef)
        {
            if (signal == null)
            {
                return null;
            }
            signal.SetModalRef(bRef);
            TrigTimeSignal trigTimeSignal = GetTrigTimeSignal(signal);
            if (trigTimeSignal != null)
            {
                trigTimeSignal.SetModalRef(bRef);
                return trigTimeSignal;
            }
            AddSourceSignal(signal);

            TrigTimeSignal trigSignal = CreateTrigTimeSignal(signal);
            trigSignal.SetModalRef(bRef);

            m_dictSignal1_Signal2[signal.GetSerialNumber()] = new desSignalOperator()
            {
                sdesSignalNum = trigSignal.GetSerialNumber(),
                m_DataOperator = new SourceDataOperator(),
                m_averagefftwrap = new OverlapBlockData(),
            };

            if (!m_IsOnLineStatus)
            {
                CreateOrOpenFile(m_AlgDir, true);
                SetAlgSignalStatus(SignalAttri.SIGNAL_STATUS_ON);
            }

            AllParamSignalFileReset();
            CheckAllSignalValid();
            return trigSignal;
        }
        #endregion

        public override void CheckAllSignalValid()
        {
            base.CheckAllSignalValid();
        }

        #region signal 响应

        /// <summary>
        /// Copies the source's coordinate range to the linked output, but only when that output
        /// scales automatically.
        /// </summary>
        protected override void signal_CoordinateChanged(object sender, SignalEventArgs e)
        {
            if (e.datachangesignal == null)
            {
                return;
            }
            TrigTimeSignal algSignal = GetTrigTimeSignal(e.datachangesignal);
            if (algSignal == null)
            {
                return;
            }
            foreach (Signal item in DesSignals)
            {
                if (item.GetSerialNumber() != algSignal.GetSerialNumber())
                {
                    continue;
                }
                if (!item.IsAutoGetScale())
                {
                    continue;
                }

                item.UpdateMaxMinCoordValue(e.datachangesignal.GetMaxCoordValue(), e.datachangesignal.GetMinCoordValue());
            }
        }

        /// <summary>
        /// e.strData is the old unit. The output follows only if it still had that unit, so a unit
        /// set by hand on the output is kept. For example, an output in "g" follows a change from
        /// "g" to "m/s²", but an output in "V" stays.
        /// </summary>
        protected override void signal_EventUnitChanged(object sender, SignalInfoChangeEventArgs e)
        {
            TrigTimeSignal algSignal = GetTrigTimeSignal(e.datachangesignal);
            if (algSignal == null)
            {
                return;
            }
            String oldUnit = algSignal.GetUnit();
            if (e.strData.Equals(oldUnit))
            {
                algSignal.SetUnit(e.datachangesignal.GetUnit());
            }
        }
        #endregion

        #region 删除信号

        /// <summary>
        /// Every link's file is closed first, not only the one being removed. Then the link and its
        /// output are deleted before the source itself is removed.
        /// </summary>
        public void DelSourceSignal(Signal signal)
        {
            if (signal == null)
            {
                return;
            }

            CloseFile();

            String strSerialNumber = signal.GetSerialNumber();
            if (m_dictSignal1_Signal2.ContainsKey(strSerialNumber))
            {
                String strSerialNumber2 = m_dictSignal1_Signal2[strSerialNumber].sdesSignalNum;
                m_dictSignal1_Signal2.Remove(strSerialNumber);
                foreach (Signal signal2 in DesSignals)
                {
                    if (signal2.GetSerialNumber() == strSerialNumber2)
                    {
                        DelDesSignal(signal2);
                        break;
                    }
                }
            }
            DeleteSourceSignal(signal);

            AllParamSignalFileReset();
        }
        #endregion

        private bool GetHandDelData()
        {
            return IsHandDelData();
        }

        /// <summary>
        /// Same test as IsStoreData: true when any output stores data.
        /// </summary>
        protected bool IsStore()
        {
            foreach (Signal signal in DesSignals)
            {
                if (signal.IsStoreData())
                {
                    return true;
                }
            }

            return false;

        }
        #endregion

        #region 计算必须操作，输入各种响应

        //update
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            if (!IsExistSourceSignal(args.datachangesignal) || !IsAllSourceSignalFreqSame())
            {
                return;
            }
         

            try
            {
                if (m_TrigAlgParam.m_nStoreType == 0)
                {
                    if (!args.datachangesignal.GetSerialNumber().Equals(SourceSignals[0].GetSerialNumber()))
                    {
                        return;
                    }

                    if (!IsDeal())
                    {
                        return;
                    }
                    SaveSerialData();
                }
                else
                {
                    #region 读取数据
                    if (!m_IsOnLineStatus && !m_AnalysisHelper.m_bNeedCal)
                    {
                        GetSourceDatasFromFile();
                        return;
                    }
                    #endregion

                    //没有参考通道数据，直接退出
                    Signal trigSignal = GetTrigSignal();
                    if (trigSignal == null)
                    {
                        return;
                    }

                    if (!args.datachangesignal.GetSerialNumber().Equals(SourceSignals[0].GetSerialNumber()))
                    {
                        return;
                    }

                    if (!IsDeal())
                    {
                        return;
                    }

                    SaveTrigData();
                }



            }
            catch
            {
            }
        }

        /// <summary>
        /// The block count comes from the last trigger-time output in the list. While blocks
        /// remain, block m_CurrentReadIndex is read from each trigger output's file into its
        /// buffer, the index advances and data-changed events fire. With 3 blocks, indexes 0, 1 and
        /// 2 are replayed and the call then does nothing.
        /// </summary>
        private void GetSourceDatasFromFile()
        {
            if (m_DesSignals == null || m_DesSignals.Count == 0)
            {
                return;
            }
            //改为块文件获取块数
            Int64 nBlockCount = 0;
            foreach (Signal signal in m_DesSignals)
            {
                if (signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TRIG_TIME)
                {
                    nBlockCount = signal.GetBlockCount();
                }
            }
            if (m_CurrentReadIndex + 1 <= nBlockCount)
            {
                foreach (Signal signal in m_DesSignals)
                {
                    if (signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TRIG_TIME)
                    {
                        TrigTimeSignal trigsignal = signal as TrigTimeSignal;
                        int nReadPoints = trigsignal.GetAnalysisBlockSize();
                        float[] fltSignal = new float[nReadPoints];
                        float[] m_fltXData = new float[nReadPoints];
                        trigsignal.ReadBlockDataFromFile(m_CurrentReadIndex, 0, nReadPoints, ref fltSignal, ref m_fltXData);
                        trigsignal.SaveBlockDataToBuffer(m_CurrentReadIndex, nReadPoints, fltSignal, m_fltXData, false);
                    }
                }
                m_CurrentReadIndex++;
                foreach (Signal signal in m_DesSignals)
                {
                    signal.FireDataChangedEvent();
                }
            }
        }

        /// <summary>
        /// The count is written to the average-count signal of the algorithm returned by
        /// GetSaveDataAlgorithm, which can be another instance.
        /// </summary>
        private void SaveAveCount(int nAveCount)
        {
            TrigTimeAlgorithm saveAlg = GetSaveDataAlgorithm(false) as TrigTimeAlgorithm;
            if (saveAlg != null && saveAlg.GetAveCountSignal() != null)
            {
                saveAlg.GetAveCountSignal().SetAveCount(nAveCount);
            }
        }


        /// <summary>
        /// 是否需要做多通道计算,有3种情况
        /// 1，多通道，自动计算，在线和离线都计算
        /// 2，多通道，手动计算,仅仅离线计算
        /// 3，单通道，或者离线情况下，残缺的多通道 都不计算
        /// </summary>
        public bool GetNeedMultiCalc()
        {
            if (m_bIsSingleInput)
            {
                return false;
            }
            // If the value does not parse, nDataValue stays 0 and the result is false. A value of
            // 1 gives true. A value of 2 gives true only offline.
            String strDataValue = m_Query.GetDataValue("FRFDataCalcType");

            int nDataValue = 0;
            int.TryParse(strDataValue, out nDataValue);
            if (nDataValue == 1)
            {
                return true;
            }
            if (nDataValue == 2 && !m_IsOnLineStatus)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// 处理多通道数据，MIMO
        /// </summary>
        private void DealMultiInput()
        {
            if (!GetNeedMultiCalc())
            {
                return;
            }

            //将求得的FRF平均后保存,需要计算，非动态显示需要计算，手工计算时候也要保存
            m_MultiInputSignalHelper.SaveFRFData();

            //最后还是要更新了信号
            if (MultiInputSignalCalcChanged != null)
            {
                MultiInputSignalCalcChanged(null, new EventArgs());
            }


            //清空当前累积的平均数据
            m_MultiInputSignalHelper.ClearFRFData();
        }

        /// <summary>
        /// 计算多通道的 Hv
        /// </summary>
        private void DealHv()
        {
            bool haveData = this.m_HvHelper.DealHVData();
            if (haveData && this.HvCalChanged != null)
                this.HvCalChanged(null, new EventArgs());
            this.m_HvHelper.ClearData();
        }

        // 允许信号分析继续
        public void SetDataCanContinue()
        {
            m_bIsDataCanContinue = true;
        }
        /// <summary>
        /// Linear search of the source signals; returns null when no serial matches.
        /// </summary>
        private Signal FindSignalByNum(string sSerNum)
        {
            

            Signal signal = null;
            foreach (Signal item in SourceSignals)
            {
                if (item.GetSerialNumber().Equals(sSerNum))
                {
                    signal = item;
                    break;
                }
            }
            return signal;
        }
        /// <summary>
        /// Returns the key's position in the dictionary's enumeration, or -1 if the key is absent.
        /// With keys A, B and C, B gives 1. SaveToFile walks the same enumeration to find the
        /// operator.
        /// </summary>
        private int GetOperatorIndex(string sSerNum)
        {
            int index = -1;
            if (m_dictSignal1_Signal2.ContainsKey(sSerNum))
            {
                index = 0;
                foreach (KeyValuePair<string, desSignalOperator> item in m_dictSignal1_Signal2)
                {
                    if (item.Key != sSerNum)
                    {
                        index++;
                    }
                    else
                        break;
                }
            }
            return index;
        }

        #region Trig Save Data
        /// <summary>
        /// Delegates to the save-data algorithm and returns 0 when there is none. The index comes
        /// from this instance's dictionary but is applied to the save algorithm's dictionary, so it
        /// reaches the same link only when both list their links in the same order.
        /// </summary>
        public long SaveData(int nOperatorIndex, int nBlockIndex, float[] buffer, int count)
        {
            TrigTimeAlgorithm saveAlg = GetSaveDataAlgorithm(false) as TrigTimeAlgorithm;
            if (saveAlg == null)
            {
                return 0;
            }
            return saveAlg.SaveToFile(nOperatorIndex, nBlockIndex, buffer, count);
        }
        /// <summary>
        /// Walks to the nth link. It returns 0 for a negative or out-of-range index, and otherwise
        /// returns the result of SaveBlockData.
        /// </summary>
        private long SaveToFile(int nOperatorIndex, int nBlockIndex, float[] buffer, int count)
        {
            if (nOperatorIndex < 0)
            {
                return 0;
            }
            int nIndex = 0;
            SourceDataOperator dataOperator = null;
            foreach (KeyValuePair<string, desSignalOperator> item in m_dictSignal1_Signal2)
            {
                if (nIndex == nOperatorIndex)
                {
                    dataOperator = item.Value.m_DataOperator;
                    break;
                }
                nIndex++;
            }
            if (dataOperator == null)
            {
                return 0;
            }

            return dataOperator.SaveBlockData(nBlockIndex, buffer, count, 0);
        }

        /// <summary>
        /// Calls the two-argument overload, which cuts the link's file back to nBlockIndex blocks.
        /// </summary>
        public long DelData(int nOperatorIndex, int nBlockIndex)
        {
            TrigTimeAlgorithm saveAlg = GetSaveDataAlgorithm(false) as TrigTimeAlgorithm;
            if (saveAlg == null)
            {
                return 0;
            }
            return saveAlg.SaveToFile(nOperatorIndex, nBlockIndex);
        }
        /// <summary>
        /// Resolves the operator the same way as the overload above, then sets the file size from
        /// the block count.
        /// </summary>
        private long SaveToFile(int nOperatorIndex, int nBlockIndex)
        {
            if (nOperatorIndex < 0)
            {
                return 0;
            }
            int nIndex = 0;
            SourceDataOperator dataOperator = null;
            foreach (KeyValuePair<string, desSignalOperator> item in m_dictSignal1_Signal2)
            {
                if (nIndex == nOperatorIndex)
                {
                    dataOperator = item.Value.m_DataOperator;
                    break;
                }
                nIndex++;
            }
            if (dataOperator == null)
            {
                return 0;
            }

            return dataOperator.SetFileSizeBaseBlockCount(nBlockIndex, 0);
        }
        /// <summary>
        /// Computes the x values for one block, then stores the block at its index in the linked
        /// output's buffer.
        /// </summary>
        private void SaveBufferData(Signal sourcesignal, int nBlockIndex, int nAnalysisFFTBlockSize, float[] aTmpData)
        {
            TrigTimeSignal signal = GetTrigTimeSignal(sourcesignal);

            float[] xData = null;
            signal.CalXData(0, nAnalysisFFTBlockSize, ref xData);
            signal.SaveBlockDataToBuffer(nBlockIndex, nAnalysisFFTBlockSize, aTmpData, xData, false);
        }
        private void DelBufferData(Signal sourcesignal, int nBlockIndex)
        {
            TrigTimeSignal signal = GetTrigTimeSignal(sourcesignal);
            signal.DelBufferBlockData(nBlockIndex);
        }
        #endregion

        #region 计算前事务---填充Attri和header

        /// <summary>
        /// Trigger-time outputs take the overlap, store type and analysis size. Average-count
        /// outputs start from a count of 0.
        /// </summary>
        protected override void InitAttriAndHeader(Signal basesignal)
        {
            base.InitAttriAndHeader(basesignal);
            if (basesignal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TRIG_TIME)
            {
                TrigTimeSignal signal = basesignal as TrigTimeSignal;
                signal.GetTrigTimeAttri().m_nOverlap = m_TrigAlgParam.m_nOverlap;
                signal.GetTrigTimeAttri().m_nStoreType = m_TrigAlgParam.m_nStoreType;

                signal.SetAnalysisBlockSize(m_nAnalysisSize);
               
            }
            if (basesignal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_AVECOUNT)
            {
                AveCountSignal signal = basesignal as AveCountSignal;
                if (signal != null)
                {
                    signal.GetAveCountAttri().m_nAveCount = 0;
                }
                
            }
        }
        #endregion

        #region 计算前准备

        /// <summary>
        /// Each link's overlap buffer is reconfigured, with 10 prefetch blocks online and none
        /// offline, and then emptied. Trigger parameters, positions, the continuation flag and the
        /// average-count state are reset. When bDelFileData is set, the save algorithm's files are
        /// also cleared. The base class runs before the offline helper reset.
        /// </summary>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            foreach (KeyValuePair<string, desSignalOperator> item in m_dictSignal1_Signal2)
            {
                OverlapBlockData overlap = item.Value.m_averagefftwrap;
                //重算修改
                if (m_IsOnLineStatus)
                {
                    overlap.SetWrapInfo(m_nAnalysisSize, m_TrigAlgParam.m_nOverlap, 10);//在线时候进行预读取
                }
                else
                {
                    overlap.SetWrapInfo(m_nAnalysisSize, m_TrigAlgParam.m_nOverlap, 0);
                }
                overlap.ReSet();
            }
            SetTrigParam();
            m_lstPos.Clear();
            m_bIsDataCanContinue = true;


            AveCountSignal aveSignal = GetAveCountSignal();
            if (aveSignal != null)
            {
                aveSignal.SetAveCount(0);
                aveSignal.SetCanReBack(false);
                aveSignal.SetHandDelData(GetHandDelData());
                aveSignal.SetStoreType(GetStoreType());
            }

            if (bDelFileData)
            {
                TrigTimeAlgorithm saveAlg = GetSaveDataAlgorithm(false) as TrigTimeAlgorithm;
                if (saveAlg != null)
                {
                    foreach (KeyValuePair<string, desSignalOperator> item in saveAlg.m_dictSignal1_Signal2)
                    {
                        if (item.Value.m_DataOperator != null)
                        {
                            item.Value.m_DataOperator.ClearData();
                        }
                    }
                }
            }
            base.PrepareAlgModule(bDelFileData, bResetSignal);

            if (!m_IsOnLineStatus)
            {
                m_AnalysisHelper.Reset();
            }

        }

        /// <summary>
        /// Opens fast saving on the save algorithm's operators with the mapping size. Buffers,
        /// helpers, trigger parameters and the processor are reset as in PrepareAlgModule. The
        /// average count is reset except when the run is both a recalculation and sampling, so a
        /// recalculation during sampling continues the existing count.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);

            m_CurrentReadIndex = 0;


            TrigTimeAlgorithm saveAlg = GetSaveDataAlgorithm(false) as TrigTimeAlgorithm;
            if (saveAlg != null)
            {
                foreach (KeyValuePair<string, desSignalOperator> item in saveAlg.m_dictSignal1_Signal2)
                {
                    item.Value.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                }
            }

            foreach (KeyValuePair<string, desSignalOperator> item in m_dictSignal1_Signal2)
            {
                OverlapBlockData overlap = item.Value.m_averagefftwrap;
                if (m_IsOnLineStatus)
                {
                    overlap.SetWrapInfo(m_nAnalysisSize, m_TrigAlgParam.m_nOverlap, 10);//在线时候进行预读取
                }
                else
                {
                    overlap.SetWrapInfo(m_nAnalysisSize, m_TrigAlgParam.m_nOverlap, 0);
                }
                overlap.ReSet();
            }
            m_lstPos.Clear();
            m_bIsDataCanContinue = true;

            this.m_MultiInputSignalHelper.InitParam();
            this.m_HvHelper.ResetParam();
            SetTrigParam();

            this.m_TrigProcessor.Reset();

            if (!sampleinfo.m_IsReCalData || !sampleinfo.m_IsSampling)
            {
                AveCountSignal aveSignal = GetAveCountSignal();
                if (aveSignal != null)
                {
                    aveSignal.SetAveCount(0);
                    aveSignal.SetCanReBack(false);
                    aveSignal.SetHandDelData(GetHandDelData());
                    aveSignal.SetStoreType(GetStoreType());
                }
            }

            if (!m_IsOnLineStatus)
            {
                m_AnalysisHelper.Reset();
            }
        }



        /// <summary>
        /// A source leaving continuous sample mode turns block saving off in the parent group,
        /// which is cast to SpectrumGroup.
        /// </summary>
        protected override void processSampleFreqChangedEvent(object sender, SignalEventArgs arg)
        {
            base.processSampleFreqChangedEvent(sender, arg);

            Signal algSignal = arg.datachangesignal;
            if (!algSignal.IsContinueSampleMode()
                && m_ParentGroup != null)
            {
                (m_ParentGroup as SpectrumGroup).SetIsSaveBlockData(false);
            }
        }
        /// <summary>
        /// Copies the source's sampling and channel settings to its linked output. Each setter is
        /// passed false, and a single FireSampleParamChange follows at the end.
        /// </summary>
        protected override void signal_EventSampleParamChanged(object sender, SignalEventArgs e)
        {
            if (!IsExistSourceSignal(e.datachangesignal))
            {
                return;
            }
            int nSampleBlockSize = e.datachangesignal.GetSampleBlockSize();
            int nSampleMode = e.datachangesignal.GetSampleMode();
            int nTrigMode = e.datachangesignal.GetTrigMode();
            int nDelayCount = e.datachangesignal.GetTrigDelayCount();

            int nChannelGroupID = e.datachangesignal.GetChannelGroupID();
            int nChannelID = e.datachangesignal.GetChannelID();
            int nMachineID = e.datachangesignal.GetMachineID();
            int nMacChnID = e.datachangesignal.GetMacChnID();
            int nMacCellID = e.datachangesignal.GetMacCellID();
            int nClockMode = e.datachangesignal.GetSampleClockMode();

            TrigTimeSignal signal = GetTrigTimeSignal(e.datachangesignal);

            if (signal != null)
            {
                signal.SetSampleBlockSize(nSampleBlockSize, false);
                signal.SetSampleMode(nSampleMode, false);
                signal.SetClockMode(nClockMode,false);
                signal.SetTrigMode(nTrigMode, false);
                signal.SetDelayPoints(nDelayCount, false, false);
                signal.SetMacAndChnID(nChannelGroupID, nChannelID, nMachineID, nMacChnID, nMacCellID);

                signal.FireSampleParamChange();
            }
        }

        /// <summary>
        /// If any output stores data, new files are created for all links. Otherwise each link's
        /// file is deleted.
        /// </summary>
        public override void ChangeSaveFileStatus(List<String> lstSignalSerialNumber, bool bSaveFile)
        {
            if (IsStoreData())
            {
                CreateOrOpenFile(m_AlgDir,true);
            }
            else
            {
                foreach (var item in m_dictSignal1_Signal2)
                {
                    if (item.Value.m_DataOperator != null)
                    {
                        item.Value.m_DataOperator.DelFile();
                    }
                }
            }
        }

        /// <summary>
        /// 获取所有响应信号，包括非关联。
        /// </summary>
        /// <returns></returns>
        public List<TrigTimeSignal> GetAllRespondSignal()
        {
            List<TrigTimeSignal> lstSignals = new List<TrigTimeSignal>();
            foreach (Signal item in DesSignals)
            {
                if (item.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TRIG_TIME && !item.IsModalRef())
                {
                    TrigTimeSignal forOutput = item as TrigTimeSignal;
                    if (forOutput != null)
                    {
                        lstSignals.Add(forOutput);
                    }
                }
            }
            return lstSignals;
        }

        /// <summary>
        /// 获取所有参考信号，包括非关联。
        /// </summary>
        /// <returns></returns>
        public List<TrigTimeSignal> GetAllRefSignal()
        {
            List<TrigTimeSignal> lstSignals = new List<TrigTimeSignal>();
            foreach (Signal item in DesSignals)
            {
                if (item.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TRIG_TIME && item.IsModalRef())
                {
                    TrigTimeSignal forOutput = item as TrigTimeSignal;
                    if (forOutput != null)
                    {
                        lstSignals.Add(forOutput);
                    }
                }
            }
            return lstSignals;
        }


        /// <summary>
        /// 改变了模态参量，增加导纳，需要改变时域属性,此时域信号模态参量属性，应该加载设置里面，因这里只有一个设置，所以就不设置那里了
        /// </summary>
        protected override void signal_ModalParamChanged(object sender, SignalEventArgs e)
        {
            if (!IsExistSourceSignal(e.datachangesignal))
            {
                return;
            }


            TrigTimeSignal signal = GetTrigTimeSignal(e.datachangesignal);

            if (signal != null)
            {
                signal.SetModalParam(e.datachangesignal.GetModalParam());
            }

        }

        /// <summary>
        /// Raises the requested size to at least one analysis block. With a size of 1024, 512
        /// becomes 1024 and 2048 stays.
        /// </summary>
        public override void GetMinContinueDataCount(ref int nBlockSize)
        {
            if (nBlockSize < m_nAnalysisSize)
            {
                nBlockSize = m_nAnalysisSize;
            }
        }
        #endregion

        #region 计算结束
        /// <summary>
        /// File lengths on the save algorithm are finalized first. Offline, recalculation is marked
        /// as needed and the helper is signaled. Online, the associated algorithm's trigger
        /// positions are replaced with this instance's list. The Hv helper is released before the
        /// base stop.
        /// </summary>
        public override void StopSample()
        {
            TrigTimeAlgorithm saveAlg = GetSaveDataAlgorithm(false) as TrigTimeAlgorithm;
            if (saveAlg != null)
            {
                foreach (KeyValuePair<string, desSignalOperator> item in saveAlg.m_dictSignal1_Signal2)
                {
                    item.Value.m_DataOperator.ModifyFileLength();
                }
            }

            if (!m_IsOnLineStatus)
            {
                m_AnalysisHelper.m_bNeedCal = true;
                m_AnalysisHelper.Set();
            }

            if (m_IsOnLineStatus)
            {
                if (m_AssicateAlgorithm != null)
                {
                    (m_AssicateAlgorithm as TrigTimeAlgorithm).m_lstPos.Clear();
                    foreach (var pos in m_lstPos)
                    {
                        (m_AssicateAlgorithm as TrigTimeAlgorithm).m_lstPos.Add(pos);
                    }

                }
            }

            m_HvHelper.Release();

            base.StopSample();
        }

        /// <summary>
        /// There is one file operator per link.
        /// </summary>
        public override int GetFileOperatorCount()
        {
            return m_dictSignal1_Signal2.Count;
        }
        #endregion

        /// <summary>
        /// Requires the base parameters to match, the other algorithm to be of this type, and its
        /// trigger parameters to match.
        /// </summary>
        public override bool IsSameParam(DHAlgorithm alg)
        {
            if (!base.IsSameParam(alg))
            {
                return false;
            }
            TrigTimeAlgorithm item = alg as TrigTimeAlgorithm;
            if (item == null)
            {
                return false;
            }
            return item.m_TrigAlgParam.IsSameParam(m_TrigAlgParam);
        }

        /// <summary>
        /// 判断是否所有输出信号均有数据存储
        /// </summary>
        /// <returns></returns>
        public bool IsAllDesSignalExistDataAndBlockCountSame()
        {
            bool bIsExistData = false;
            if (DesSignals != null && DesSignals.Count > 0)
            {
                bIsExistData = true;
                Int64 nBlockCount = 0;
                bool bNeedInit = true;
                foreach (Signal item in DesSignals)
                {
                    //触发时间导致有为空的问题
                    if (item == null)
                    {
                        bIsExistData = false;
                        break;
                    }

                    if (item.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_AVECOUNT)
                    {
                        continue;
                    }
                    //AveSignalType 不存储数据所以不进入下面的分析
                    if (item.GetBlockCount() == 0)
                    {
                        bIsExistData = false;
                        break;
                    }

                    //总块数相同
                    if (bNeedInit)
                    {
                        nBlockCount = item.GetBlockCount();
                        bNeedInit = false;
                    }
                    else
                    {
                        if (nBlockCount != item.GetBlockCount())
                        {
                            bIsExistData = false;
                            break;
                        }
                    }

                }
            }
            return bIsExistData;
        }

        /// <summary>
        /// Get the param params.
        /// </summary>
        /// <param name="paramName"></param>
        /// <param name="paramobj"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override bool GetParamValue(string paramName, object paramobj, out object value)
        {
            bool isExist = false;
            value = "";
            //多分析改多触发修改，不允许存储信号改变存储状态，写重不影响数据
            switch (paramName)
            {
                case "TrigPos":
                    isExist = true;
                    value = m_lstPos;
                    break;

                default:
                    break;
            }
            return isExist;
        }
        #endregion

        #region 触发

        /// <summary>
        /// Passes the data to the processor along with whether it may continue; accepted triggers
        /// come back through EventTrig.
        /// </summary>
        private void SaveTrigData()
        {
            m_TrigProcessor.DelData(m_bIsDataCanContinue);
        }

        /// <summary>
        /// Checks the trigger-signal block against its FullValue and rejects it when that value is
        /// missing. Auto mode rejects any sample at or above 95% of full scale: for a full value of
        /// 10, |9.5| fails. Peak mode rejects when largest × percent ≤ second largest. With 50%,
        /// peaks 8 and 5 give 4 ≤ 5, which is rejected; peaks 8 and 3 pass. Each rejection raises
        /// an alarm.
        /// </summary>
        private bool IsRightTrigData(float[] lstTrigData)
        {
            object obj = new object();
            m_TrigSignal.GetParamValue("FullValue", null, out obj);
            if (obj == null)
            {
                return false;
            }
            float fullvalue = ExtFun.ToFloat(obj.ToString());
            if (IsAutoDelData())
            {
                float fatalrate = fullvalue * 0.95f;
                foreach (var item in lstTrigData)
                {
                    float v = (float)item;
                    if (Math.Abs(v) >= fatalrate)
                    {
                        SpectrumAlarm.Alarm();
                        return false;
                    }
                }
            }
            if(IsDblClickDelData())
            {
                float limitrate = GetPPPercent() / 100f;
                float[] vals = GetPeakVal(lstTrigData);
                if (vals[0] * limitrate <= vals[1])
                {
                    SpectrumAlarm.Alarm();
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Collects the absolute values of local maxima, then of local minima. Each endpoint is
        /// compared with its one neighbour, and inner points with both neighbours. The values are
        /// returned in descending order. For [0,3,1,-2,0], the maxima give 0 (last point) and 3,
        /// the minima give 0 (first point) and 2, and the result is 3,2,0,0. At least two samples
        /// are needed.
        /// </summary>
        private float[] GetPeakVal(float[] fltVal)
        {
            List<float> lstVal = new List<float>();
            //* 先取得首个点和次个点和倒数第两个点
            if (fltVal[0] > fltVal[1])
            {
                lstVal.Add(Math.Abs(fltVal[0]));
            }

            //* 最后一个点
            if (fltVal[fltVal.Length - 1] > fltVal[fltVal.Length - 2])
            {
                lstVal.Add(Math.Abs(fltVal[fltVal.Length - 1]));
            }

            //* 中间的点
            for (int i = 1; i <= fltVal.Length - 2; i++)
            {
                if (fltVal[i] > fltVal[i + 1] && fltVal[i] > fltVal[i - 1])
                {
                    lstVal.Add(Math.Abs(fltVal[i]));
                }
            }
            //* 先取得首个点和次个点和倒数第两个点——最小值
            if (fltVal[0] < fltVal[1])
            {
                lstVal.Add(Math.Abs(fltVal[0]));
            }

            //* 最后一个点
            if (fltVal[fltVal.Length - 1] < fltVal[fltVal.Length - 2])
            {

                lstVal.Add(Math.Abs(fltVal[fltVal.Length - 1]));
            }

            //* 中间的点
            for (int i = 1; i <= fltVal.Length - 2; i++)
            {
                if (fltVal[i] < fltVal[i + 1] && fltVal[i] < fltVal[i - 1])
                {
                    lstVal.Add(Math.Abs(fltVal[i]));
                }
            }
            var result = from obj in lstVal
                         orderby obj descending
                         select obj;
            return result.ToArray();
        }
        /// <summary>
        /// The current average count is the block index for this trigger. Entry k of the trigger
        /// data is stored for SourceSignals[k], into the buffer and, when storing, into the file.
        /// The count then goes up by one, so a count of 3 writes block 3 and becomes 4. In
        /// manual-delete mode, processing pauses and rollback is enabled. Offline, the handler then
        /// waits until the rollback handler signals.
        /// </summary>
        void m_TrigProcessor_EventTrig(object sender, TrigEventArgs e)
        {

            if (!IsRightTrigData(e.m_TrigSignalData))
            {
                return;
            }
            m_TrigPos = e.m_TrigPos;
            AveCountSignal avesignal = GetAveCountSignal();
            int nBlockIndex = avesignal.GetAveCount();
            for (int k = 0; k < e.m_TrigData.Count; k++)
            {
                float[] aTmpData = e.m_TrigData[k];
                string signalserialnum = SourceSignals[k].GetSerialNumber();
                int index = GetOperatorIndex(signalserialnum);
                Signal srcsignal = FindSignalByNum(signalserialnum);

                SaveBufferData(srcsignal, nBlockIndex, m_nAnalysisSize, aTmpData);
                if (IsStore())
                {
                    SaveData(index, nBlockIndex, aTmpData, m_nAnalysisSize);
                }
            }
            avesignal.SaveStatDataToBuffer(0, 0, nBlockIndex + 1, nBlockIndex, null);
            avesignal.SetAveCount(nBlockIndex + 1);
            SaveAveCount(nBlockIndex + 1);

            if (GetHandDelData())
            {
                m_bIsDataCanContinue = false;
                avesignal.SetCanReBack(true);
                avesignal.SetHandDelData(true);
                avesignal.SetStoreType(1);
            }
            if (m_HvHelper.m_nTransType == Arithmetic.TRF_TYPE_HV)
            {
                DealHv();
            }
            else
            {
                DealMultiInput();
            }
            foreach (Signal signal in m_DesSignals)
            {
                signal.FireDataChangedEvent();
            }
            avesignal.FireDataChangedEvent();
            
            if (!m_IsOnLineStatus && GetHandDelData())
            {
                m_AnalysisHelper.Wait();
                m_AnalysisHelper.Reset();
            }
        }

        //处理回退
        void signal_ReBackChanged(object sender, ReBackEventArgs e)
        {
            bool isReBack = e.bReback;
            AveCountSignal avesignal = GetAveCountSignal();
            int nBlockIndex = avesignal.GetAveCount();
            if (isReBack)
            {
                int nReBackIndex = nBlockIndex;

                AveCountSignal curAveCountSignal = GetAveCountSignal();
                curAveCountSignal.ReplaceLastStatData(1, new float[] { curAveCountSignal.GetAveCount() });
                curAveCountSignal.FireDataChangedEvent();

                foreach (Signal signal in this.SourceSignals)
                {
                    string signalserialnum = signal.GetSerialNumber();
                    int index = GetOperatorIndex(signalserialnum);
                    Signal srcsignal = FindSignalByNum(signalserialnum);
                    DelBufferData(srcsignal, nReBackIndex);
                    if (IsStore())
                    {
                        DelData(index, nReBackIndex);
                    }
                }

                foreach (Signal signal in m_DesSignals)
                {
                    signal.FireDataChangedEvent();
                }

            }
            else
            {
                //添加入谱数据,完成后删除.
                if (m_TrigAlgParam.m_IsSaveBlockData)
                {
                    var alg = GetSaveDataAlgorithm(false);
                    if (alg != null)
                    {
                        DATAPOS pos = new DATAPOS();
                        pos.nTotalDataPos = m_TrigPos;
                        pos.nPerDataCount = m_nAnalysisSize;
                        m_lstPos.Add(pos);
                    }
                }
            }

            //TransType == 2和TransType==4的情况进行FRF计算操作。
            //在释放状态不进行FRF计算
            if (GetNeedMultiCalc())
            {
                m_MultiInputSignalHelper.doReBack(isReBack);
            }

            if (this.RebackChanged != null)
            {
                this.RebackChanged(this, new ReBackEventArgs(isReBack));
            }

            if (!m_IsOnLineStatus)
            {
                m_AnalysisHelper.Set();
            }
        }

        //所有源信号中的数据都到达以后开始处理
        bool IsDeal()
        {
            AveCountSignal avesignal = GetAveCountSignal();
            if (m_TrigAlgParam.m_nAverageCount != 0)
            {
                if (avesignal != null && avesignal.GetAveCount() == m_TrigAlgParam.m_nAverageCount)
                {
                    return false;
                }
            }
            return true;
        }

        //通知响应器
        private void FireReback(bool bIsReBack)
        {
            if (RebackChanged != null)
            {
                RebackChanged(this, new ReBackEventArgs(bIsReBack));
            }
        }

        #region trigger multi alg
        /// <summary>
        /// Does nothing without a trigger signal or its FullValue. The delay count is negated
        /// unless negative triggering is on, so 100 becomes -100. The threshold is the full value
        /// times the level percentage, so 10 and 20 give 2. Manual-delete mode turns off handling
        /// of all data.
        /// </summary>
        private void SetTrigParam()
        {
            if (m_TrigSignal == null)
                return;
            int nDelay = GetDelayCount();
            if (!IsNegativeTrig())
            {
                nDelay = -nDelay;
            }

            object obj = new object();
            m_TrigSignal.GetParamValue("FullValue", null, out obj);
            if (obj == null)
            {
                return;
            }
            float fullvalue = ExtFun.ToFloat(obj.ToString());

            float rate = GetTrigLevel();
            float fValueEx = fullvalue * (rate / 100);
            m_TrigProcessor.SetDealAllData(!GetHandDelData());
            m_TrigProcessor.SetParam(m_TrigSignal, SourceSignals, this.m_nAnalysisSize, nDelay, fValueEx);
        }
        /// <summary>
        /// Gets the synchronized positions and marks data up to the end of the last one as
        /// consumed. It fills each linked source's overlap buffer and keeps the result of the last
        /// fill as the number of complete blocks. For each source, it clamps that number to the
        /// remaining average count, stores the blocks and writes statistics once. It then updates
        /// the count, runs the Hv or MIMO calculation and fires events.
        /// </summary>
        private void SaveSerialData()
        {
            int nDoneTrigCount = 0;
            int nMaxOperatorID = 0;
            bool bIsContinue = false;//是否是连续的数据，不连续的都丢弃
            List<DATAPOS> lstTriPos = m_ProcessData.GetSyncPos(SourceSignals, out nMaxOperatorID, out bIsContinue);
            if (lstTriPos.Count == 0)
            {
                return;
            }
            // The end position is the start of the last position plus its length, so a start of
            // 4096 with 1024 points gives 5120.
            long nEndTriPos = lstTriPos[lstTriPos.Count - 1].nTotalDataPos + lstTriPos[lstTriPos.Count - 1].nPerDataCount;
            m_ProcessData.SetPosCount(nMaxOperatorID, nEndTriPos);

            int fillResult = 0;
            for (int i = 0; i < lstTriPos.Count; i++)
            {
                foreach (Signal signal in SourceSignals)
                {
                    if (!m_dictSignal1_Signal2.ContainsKey(signal.GetSerialNumber()))
                    {
                        continue;
                    }
                    OverlapBlockData overlap = m_dictSignal1_Signal2[signal.GetSerialNumber()].m_averagefftwrap;
                    float[] fltData = null;
                    float[] fltxData = null;
                    signal.ReadSerialDataFromBuffer(nMaxOperatorID, lstTriPos[i].nTotalDataPos, lstTriPos[i].nPerDataCount, ref fltData, ref fltxData);
                    {
                        fillResult = overlap.FillData(lstTriPos[i].nTotalDataPos, fltData, lstTriPos[i].nPerDataCount);
                    }
                }
            }

            // Fewer than one complete block means nothing further is stored or counted for this
            // update.
            if (fillResult < 1)
            {
                return;
            }


            bool calStats = false;//统计信息，
            foreach (Signal signal in SourceSignals)
            {
                if (!m_dictSignal1_Signal2.ContainsKey(signal.GetSerialNumber()))
                {
                    continue;
                }
                OverlapBlockData overlap = m_dictSignal1_Signal2[signal.GetSerialNumber()].m_averagefftwrap;
                //手动删除时
                if (m_TrigAlgParam.m_nAverageCount != 0)
                {
                    AveCountSignal avesignal = this.GetAveCountSignal();
                    // With a target of 10 and a current count of 8, five ready blocks are cut to
                    // 2; a negative remainder is clamped to 0.
                    int nAveCont = m_TrigAlgParam.m_nAverageCount - avesignal.GetAveCount();
                    if (nAveCont < 0)
                    {
                        nAveCont = 0;
                    }

                    if (fillResult >= nAveCont)
                    {
                        fillResult = nAveCont;
                    }
                }

                int nIndex = GetOperatorIndex(signal.GetSerialNumber());
                int nAverageStartBlockIndex = overlap.GetStartBlockIndex();
                List<float[]> list = overlap.GetProcessBlockData();

                for (int j = 0; j < fillResult; j++)
                {
                    //处理完第 *块，就开始处理后续存储和计算数据 
                    float[] aData = list[j];
                    // The output computes the block index from the operator id and the overlap
                    // buffer's starting block, which advances by one for each stored block.
                    int nBlockIndex = GetTrigTimeSignal(signal).GetCurrentIndexBaseBlockIndex(nMaxOperatorID, nAverageStartBlockIndex);
                    SaveBufferData(signal, nBlockIndex, m_nAnalysisSize, aData);
                    if (IsStore())
                    {
                        SaveData(nIndex, nBlockIndex, aData, aData.Length);
                    }
                    nAverageStartBlockIndex++;
                }

                // Statistics are written once, for the first linked source only, so the count is
                // not added again for each source.
                if (!calStats)
                {
                    AveCountSignal avesignal = this.GetAveCountSignal();
                    int nOldAveCount = avesignal.GetAveCount();
                    for (int j = 0; j < fillResult; j++)
                    {
                        //结束处理 nAveBlockIndex
                        avesignal.SaveStatDataToBuffer(0, 0, nOldAveCount + j + 1, 0);
                    }

                    calStats = true;
                }
                nDoneTrigCount = fillResult;
            }
            {
                // The count advances by the number of blocks stored for the last source handled.
                // That count is also copied to the save-data algorithm before the event fires.
                AveCountSignal avesignal = this.GetAveCountSignal();
                int nOldAveCount = avesignal.GetAveCount();
                avesignal.SetAveCount(nDoneTrigCount + nOldAveCount);
                SaveAveCount(nDoneTrigCount + nOldAveCount);
                avesignal.FireDataChangedEvent();
            }

            if (m_HvHelper.m_nTransType == Arithmetic.TRF_TYPE_HV)
            {
                DealHv();
            }
            else
            {
                DealMultiInput();
            }
            foreach (Signal signal in m_DesSignals)
            {
                signal.FireDataChangedEvent();
            }
        }
        #endregion
        #endregion
    }
}
