/*
 * Runs a triggered capture over four source channels. ResetCal configures a TrigProcessor from the
 * trigger signal and the parameter times, and UpdateDataSource and CalData feed it. Each trigger
 * reaches m_TrigProcessor_EventTrig, which keeps the channel blocks, writes them by block index
 * through the save-data algorithm when storing, and increments the average-count signal's count.
 * LinkSignal must first receive exactly four sources to create the four data signals and the count
 * signal, which later code finds by signal type. A reback from the count signal trims the block at
 * the current count and is passed on through RebackChanged. Offline, m_AnalysisHelper gates the
 * work: the trigger handler calls Wait and Reset, while StopSample and reback handling call Set.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices;

namespace Algorithm
{
	public class ShearWaveDoubleAlgorithm : DHAlgorithm
	{
        /// <summary>
        /// Number of source channels that LinkSignal requires; it is also the channel count given
        /// to the data file and the number of per-channel blocks that SaveData writes.
        /// </summary>
        private const int SourceSignalCount = 4;

        /// <summary>
        /// Signal type codes that CreateSignal, GetAveCountSignal and GetDessignal use to tell the
        /// count signal apart from the four data signals.
        /// </summary>
        private const int AveCountSignalType = 195;

        private const int ShearWaveDoubleSignalType = 193;

        /// <summary>
        /// Raised after every ReBackChanged from the count signal, carrying the same reback flag.
        /// </summary>
        public event EventHandler<ShearWaveReBackEventArgs> RebackChanged;

        /// <summary>
        /// Passed to TrigProcessor.DelData in UpdateDataSource. Every trigger clears it, and
        /// SetDataCanContinue, ResetCal and PrepareAlgModule set it again.
        /// </summary>
        private bool m_bIsDataCanContinue = true;

        public const int ShearWaveDouble_ALGORITHM = 1;

        public ShearWaveDoubleParam m_ShearWaveSpeedAlgParam;
        private TrigProcessor m_TrigProcessor;
        public Signal m_TrigSignal;
        public bool m_bCal;
        /// <summary>
        /// Channel blocks from the latest trigger whose first block held exactly
        /// GetAnalysisBlockSize samples; GetBlockDataFromBuffer returns this list.
        /// </summary>
        public List<float[]> lstResultTrigData;
        public float[] lstXData;
        public AnalysisHelper m_AnalysisHelper;
        /// <summary>
        /// Set through the SetReCal parameter; a true value also resets all parameter signal files
        /// at once.
        /// </summary>
        public bool m_bNeedReCal;

        public ShearWaveDoubleAlgorithm()
            : base()
        {
            m_AlgorithmType = ShearWaveDouble_ALGORITHM;

            m_ShearWaveSpeedAlgParam = new ShearWaveDoubleParam();
            m_TrigProcessor = new TrigProcessor();
            // Every trigger found by the processor is handled in m_TrigProcessor_EventTrig, which
            // stores and counts the blocks.
            m_TrigProcessor.EventTrig += new EventHandler<TrigEventArgs>(m_TrigProcessor_EventTrig);
            // A fresh GUID gives each new instance its own data file name; Clone and
            // LoadDHAlgorithm overwrite it with the stored one.
            m_FileName = System.Guid.NewGuid().ToString();
            m_FileSuffix = ".shearwave";
            m_AnalysisHelper = new AnalysisHelper();
        }

        /// <summary>
        /// Records the trigger signal and copies its type and serial number into the parameters so
        /// they are saved with them; a null signal throws here.
        /// </summary>
        public void SetTrigSignal(Signal signal)
        {
            m_TrigSignal = signal;      
            m_ShearWaveSpeedAlgParam.m_nSourceSignalType = signal.GetSignalType();
            m_ShearWaveSpeedAlgParam.m_strSourceSignalSerialNumber = signal.GetSerialNumber();
        }
        /// <summary>
        /// These setters only write the parameter block; ResetCal and GetAnalysisBlockSize later
        /// multiply the times by the sample frequency to get sample counts, and only ResetCal hands
        /// the trigger value and times to the trigger processor.
        /// </summary>
        public void SetTrigValue(int val)
        {
            m_ShearWaveSpeedAlgParam.m_nTrigValue = val;
        }  
        public void SetDelayTime(float val)
        {
            m_ShearWaveSpeedAlgParam.m_fltDelayTime = val;
        }       
        public void SetSampleTime(float val)
        {
            m_ShearWaveSpeedAlgParam.m_fltSampleTime = val;
        }       
        public void SetDepth(int val)
        {
            m_ShearWaveSpeedAlgParam.m_nDepth = val;
        }        
        public void SetDistance(float val)
        {
            m_ShearWaveSpeedAlgParam.m_fltDistance = val;
        }        
        public void SetCalValue(float val)
        {
            m_ShearWaveSpeedAlgParam.m_fltCalValue = val;
        }
        
        /// <summary>
        /// Copies the parameters and file name so the clone points at the same data file. It then
        /// resets the clone's modules, opens or creates that file in strDirectory, and subscribes
        /// the clone's own handler to the clone's count signal.
        /// </summary>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
           
            ShearWaveDoubleAlgorithm analysisalgorithm = (ShearWaveDoubleAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            analysisalgorithm.m_ShearWaveSpeedAlgParam = m_ShearWaveSpeedAlgParam.Clone();
            analysisalgorithm.m_FileName = this.m_FileName;
            analysisalgorithm.m_FileSuffix=this.m_FileSuffix;
            analysisalgorithm.PrepareAlgModule(false, true);
            analysisalgorithm.CreateOrOpenFile(strDirectory, bNew);

            ShearWaveAveCountSignal ShearWaveAveCountsignal = analysisalgorithm.GetAveCountSignal();
            ShearWaveAveCountsignal.ReBackChanged += new EventHandler<ShearWaveReBackEventArgs>(analysisalgorithm.signal_ReBackChanged);
            return analysisalgorithm;
        }
        /// <summary>
        /// Finalises the save file by rewriting its header with flag 1 and fixing the file length.
        /// Offline, it also marks a calculation as needed and calls Set on the helper before the
        /// base stop runs.
        /// </summary>
        public override void StopSample()
        {
            ShearWaveDoubleAlgorithm saveAnslysisAlgorithm = this.GetSaveDataAlgorithm(false) as ShearWaveDoubleAlgorithm;
            if (saveAnslysisAlgorithm != null)
            {
                saveAnslysisAlgorithm.SaveFileHeader(1);
                saveAnslysisAlgorithm.m_DataOperator.ModifyFileLength();
            }
            if (!m_IsOnLineStatus)
            {
                m_AnalysisHelper.m_bNeedCal = true;
                m_AnalysisHelper.Set();
            }
            base.StopSample();
        }
        /// <summary>
        /// Writes a FileHeadInfo at offset 0, followed directly by the first destination signal's
        /// header. Nothing is written when there is no data operator, no destination signal, or the
        /// first signal is not a storing ShearWaveDoubleSignal. The flag is 0 when a file is
        /// created and 1 from StopSample.
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            if (m_DataOperator == null || this.DesSignals.Count == 0)
            {
                return;
            }

            ShearWaveDoubleSignal sws = this.DesSignals[0] as ShearWaveDoubleSignal;
            if (sws == null || !sws.IsStoreData())
            {
                return;
            }

            FileHeadInfo fileheadinfo = new FileHeadInfo();
            // Records one signal header of the marshalled size of the header type, so
            // ReadFileHeader knows how many bytes follow.
            fileheadinfo.SetSignalHeaderSize(1, Marshal.SizeOf(sws.GetHeaderType()), bCorectSaveFlag);
            byte[] headinfobytes = ObjectBytesMutualConvert.ObjectToBytes(fileheadinfo);
            m_DataOperator.WriteHeadData(0, headinfobytes, 0, headinfobytes.Length);

            byte[] headerbytes = ObjectBytesMutualConvert.ObjectToBytes(sws.GetHeader());
            m_DataOperator.WriteHeadData(headinfobytes.Length, headerbytes, 0, headerbytes.Length);
        }

        /// <summary>
        /// Reverse of SaveFileHeader: it reads a FileHeadInfo-sized block from the start of the
        /// file. Only if that block converts and its flag checks out does it read the signal header
        /// at GetHeadInfoSize() and install it on the first destination signal.
        /// </summary>
        private void ReadFileHeader()
        {
            if (m_DataOperator == null || this.DesSignals.Count == 0)
            {
                return;
            }

            ShearWaveDoubleSignal shearWaveDoubleSignal = this.DesSignals[0] as ShearWaveDoubleSignal;
            if (shearWaveDoubleSignal == null || !shearWaveDoubleSignal.IsStoreData())
            {
                return;
            }

            FileHeadInfo fileheadinfo = new FileHeadInfo();
            int nLen = Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] headinfobytes = new byte[nLen];
            m_DataOperator.ReadHeadData(headinfobytes, 0, headinfobytes.Length);
            fileheadinfo = ObjectBytesMutualConvert.BytesToObject(headinfobytes, 0, headinfobytes.Length, fileheadinfo.GetType()) as FileHeadInfo;
            if (fileheadinfo != null && fileheadinfo.IsFlagCorrect())
            {
                byte[] headerbytes = new byte[fileheadinfo.GetSignalHeaderSize()];
                m_DataOperator.ReadHeadData(headerbytes, fileheadinfo.GetHeadInfoSize(), headerbytes.Length);
                SignalHeader header = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(headerbytes, 0, headerbytes.Length, shearWaveDoubleSignal.GetHeaderType());
                shearWaveDoubleSignal.SetHeader(header);
            }
        }

        /// <summary>
        /// Returns true as soon as any destination signal stores data, and false when there are no
        /// destination signals.
        /// </summary>
        private bool IsStoreData()
        {

            bool bStore = false;
            for (int i = 0; i < DesSignals.Count; i++)
            {
                Signal signal = DesSignals[i];
                if (signal.IsStoreData())
                {
                    bStore = true;
                    break;
                }
            }
            return bStore;
        }
		/// <summary>
		/// Does nothing online or when the first destination signal is not a storing
		/// ShearWaveDoubleSignal. Otherwise it sets up the operator for four channels with blocks
		/// of four analysis blocks, gives it to every destination signal and opens the file. A new
		/// file gets an initial header with flag 0, and an existing file has its header read back.
		/// </summary>
		protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
		{
			if (m_IsOnLineStatus || DesSignals.Count == 0)
			{
				return;
			}
            ShearWaveDoubleSignal bws = DesSignals[0] as ShearWaveDoubleSignal;
            if(bws == null || !bws.IsStoreData())
            {
                return;
            }
			m_DataOperator.SetParam(m_SampleDataCollect,
				SourceSignalCount * GetAnalysisBlockSize(),
				GetInstantBlockSize(),
				GetSampleFreq(),
				SourceSignalCount,
				0);
            for (int i = 0; i < DesSignals.Count; i++)
			{
				DesSignals[i].SetDataOperator(m_DataOperator);
			}
            if(!IsStoreData())
            {
                return;
            }
			m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix, bCreate,false,true);
			if (bCreate)
			{
               //header设置在此处
                SaveFileHeader(0);				
			}
			else
			{
                ReadFileHeader();
			}
		}
       
    
        /// <summary>
        /// Stores the file name, suffix and parameters as child elements ahead of the base data;
        /// LoadDHAlgorithm reads the same element names back.
        /// </summary>
        public override void SaveAlgorithm(XmlElement node)
        {
             XmlElement child = node.OwnerDocument.CreateElement("FileName");
             child.InnerText = m_FileName;
             node.AppendChild(child);

             child = node.OwnerDocument.CreateElement("FileSuffix");
             child.InnerText = m_FileSuffix;
             node.AppendChild(child);

            child = node.OwnerDocument.CreateElement("ShearWaveDoubleParam");
            m_ShearWaveSpeedAlgParam.SaveAlgParam(child);
            node.AppendChild(child);
            base.SaveAlgorithm(node);
        }
      
        /// <summary>
        /// Each element is optional, and a missing one keeps the current value, so an absent
        /// FileName leaves the GUID set by the constructor.
        /// </summary>
        public override void LoadDHAlgorithm(XmlNode node, string directory, bool isNew,bool isOnLine)
        {
            XmlNode child = node.SelectSingleNode("FileName");
            if (child != null)
            {
                m_FileName = child.InnerText;
            }
            child = node.SelectSingleNode("FileSuffix");
            if (child != null)
            {
                m_FileSuffix = child.InnerText;
            }
            child = node.SelectSingleNode("ShearWaveDoubleParam");
            if (child != null)
            {
                m_ShearWaveSpeedAlgParam.ReadAlgParam(child);
            }

            base.LoadDHAlgorithm(node, directory, isNew,isOnLine);
        }

        /// <summary>
        /// Resets the count signal to zero with reback disabled and, if asked, clears the save
        /// algorithm's stored data. It then lets data continue, runs the base preparation and,
        /// offline, calls Reset on the helper.
        /// </summary>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {

            ShearWaveAveCountSignal ShearWaveAveCountSignal = GetAveCountSignal();
            if (ShearWaveAveCountSignal != null)
            {
                ShearWaveAveCountSignal.SetAveCount(0);
                ShearWaveAveCountSignal.SetCanReBack(false);
                ShearWaveAveCountSignal.SetHandDelData(true);
            }
            if (bDelFileData)
            {
                ShearWaveDoubleAlgorithm analysisalgorithm = (this.GetSaveDataAlgorithm(false)) as ShearWaveDoubleAlgorithm;
                if (analysisalgorithm != null)
                {
                    analysisalgorithm.m_DataOperator.ClearData();
                }
            }
            m_bIsDataCanContinue = true;
            base.PrepareAlgModule(bDelFileData,bResetSignal);
            if(!m_IsOnLineStatus)
            {
                m_AnalysisHelper.Reset();
            }
        }
        /// <summary>
        /// Converts the delay and sample times into sample counts and reconfigures the trigger
        /// processor with them, then clears the calculated flag and resets the count signal.
        /// Example: at 1000 Hz, a 0.2 delay and a 0.5 sample time give a 200-sample delay and a
        /// 500-sample window.
        /// </summary>
        public void ResetCal()
        {
            // This fallback is used only when there are no destination signals; otherwise the rate
            // comes from the first source signal.
            float fSampleFreq = 1000.0f;  
            if (m_DesSignals.Count != 0)
            {
                fSampleFreq = m_SourceSignals[0].GetSampleFreq();
            }
            
            int nDelayCount = (int)(m_ShearWaveSpeedAlgParam.m_fltDelayTime * fSampleFreq);
            int AnalysisCount = (int)(m_ShearWaveSpeedAlgParam.m_fltSampleTime * fSampleFreq);
            m_TrigProcessor.SetDealAllData(true);
            m_TrigProcessor.SetParam(m_TrigSignal, SourceSignals, AnalysisCount, nDelayCount, m_ShearWaveSpeedAlgParam.m_nTrigValue * 1.0f,null);
            m_TrigProcessor.Reset();
            m_bCal = false;
            m_bIsDataCanContinue = true;

            ShearWaveAveCountSignal ShearWaveAveCountSignal = GetAveCountSignal();
            if (ShearWaveAveCountSignal != null)
            {
                ShearWaveAveCountSignal.SetAveCount(0);
                ShearWaveAveCountSignal.SetCanReBack(false);
                ShearWaveAveCountSignal.SetHandDelData(true);
            }
        }
        /// <summary>
        /// Runs only when saving data, or offline when a calculation has been requested. It then
        /// prepares the base, opens fast saving on the save algorithm with the mapped byte count,
        /// and rebuilds the trigger setup through ResetCal.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            if ((!m_IsOnLineStatus && m_AnalysisHelper.m_bNeedCal) || sampleinfo.m_IsSaveData)
            {
                base.PrepareSample(sampleinfo);
              
                ShearWaveDoubleAlgorithm analysisalgorithm = (this.GetSaveDataAlgorithm(false)) as ShearWaveDoubleAlgorithm;
                if (analysisalgorithm != null)
                {
                    analysisalgorithm.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                }
                ResetCal();
                if(!m_IsOnLineStatus)
                {
                    m_AnalysisHelper.Reset();
                }
            }

        }
        /// <summary>
        /// Builds a signal from its type code. A data signal made here has no source, so it gets no
        /// data type or initialisation, and an unknown code returns null.
        /// </summary>
        public override Signal CreateSignal(int _type)
        {
            Signal signal = null;
            switch (_type)
            {
                case AveCountSignalType:
                    signal = CreateAveCountSignal();
                    break;
                case ShearWaveDoubleSignalType:
                    
                    signal = CreateShearWaveSpeedSignal(null, 0);
                    break;
            }
            return signal;
        }

        /// <summary>
        /// With a source, the new signal takes data type nType (0 to 3 from LinkSignal), is
        /// initialised from that source and gets an empty name and unit. Without a source, only the
        /// bare signal is added.
        /// </summary>
        protected ShearWaveDoubleSignal CreateShearWaveSpeedSignal(Signal sourcesignal, int nType)
        {
            ShearWaveDoubleSignal Shearsignal = new ShearWaveDoubleSignal();
            if (sourcesignal != null)
            {
                Shearsignal.GetShearWaveDoubleAttri().m_nDataType=nType;
                InitAttriAndHeader(Shearsignal);
                Shearsignal.InitSignal(sourcesignal);	
                Shearsignal.ChangeSignalName("");
                Shearsignal.SetUnit("");
            }
            AddDesSignal(Shearsignal);
            return Shearsignal;
        }
        /// <summary>
        /// Any input other than exactly four signals leaves everything unchanged and returns the
        /// current destinations. Otherwise the old setup is removed and the four sources are added
        /// in order. Four data signals of types 0 to 3 are then made from the first source,
        /// followed by the count signal, and the modules are prepared.
        /// </summary>
        public override List<Signal> LinkSignal(params Signal[] sourcesignals)
        {
            if (sourcesignals == null || sourcesignals.Length != SourceSignalCount)
            {
                return m_DesSignals;
            }

            DelAlgorithm();
            for (int i = 0; i < sourcesignals.Length; i++)
            {
                AddSourceSignal(sourcesignals[i]);
            }
			

            AddShearWaveSpeedSignal(sourcesignals[0],0);
            AddShearWaveSpeedSignal(sourcesignals[0],1);
            AddShearWaveSpeedSignal(sourcesignals[0], 2);
            AddShearWaveSpeedSignal(sourcesignals[0], 3);
            

            CreateAveCountSignal();

            PrepareAlgModule(false, true);
            return m_DesSignals;
        }
        private void AddShearWaveSpeedSignal(Signal soucesignal,int ntype)
        {
            CreateShearWaveSpeedSignal(soucesignal,ntype);
        }


        /// <summary>
        /// Raises the requested block size to at least one analysis block; a larger request is kept
        /// as it is.
        /// </summary>
        public override void GetMinContinueDataCount(ref int nBlockSize)
        {
            if (nBlockSize < GetAnalysisBlockSize())
            {
                //最少这么多数据才计算一次
                nBlockSize = GetAnalysisBlockSize();
            }
        }
        /// <summary>
        /// Sample frequency times sample time, truncated; for example, 2000 Hz and 0.25 give 500
        /// samples.
        /// </summary>
        public int GetAnalysisBlockSize()
        {
            return (int)(GetSampleFreq() * m_ShearWaveSpeedAlgParam.m_fltSampleTime);
        }
        #region 计数值
        /// <summary>
        /// Returns the first destination signal with the count type, or null if there is none.
        /// </summary>
        public ShearWaveAveCountSignal GetAveCountSignal()
        {
            foreach (Signal signal in DesSignals)
            {
                if (signal.GetSignalType() == AveCountSignalType)
                {
                    return signal as ShearWaveAveCountSignal;
                }
            }
            return null;
        }
        /// <summary>
        /// Takes its name from MultiLanguage entry 5702, initialises it, adds it as a destination
        /// and routes its reback events to signal_ReBackChanged.
        /// </summary>
        public ShearWaveAveCountSignal CreateAveCountSignal()
         {
             ShearWaveAveCountSignal AveCountSignal = new ShearWaveAveCountSignal();
             string AveCountname = ObdeVio.MultiLanguage.GetText(5702);
             AveCountSignal.ChangeSignalName(AveCountname);
             InitAttriAndHeader(AveCountSignal);
             InitSignal(AveCountSignal);
             AddDesSignal(AveCountSignal);
             AveCountSignal.ReBackChanged += new EventHandler<ShearWaveReBackEventArgs>(signal_ReBackChanged);
             return AveCountSignal;
         }
         /// <summary>
         /// On a reback, the count signal's last statistic is replaced with its current count. The
         /// block whose index equals that count is removed from every destination buffer, the file
         /// size is set from that block count when storing, and all destinations redraw. In every
         /// case RebackChanged subscribers are told, and offline the helper is Set.
         /// </summary>
         private void signal_ReBackChanged(object sender, ShearWaveReBackEventArgs e)
         {
             bool bIsReBack = e.bReback;
             ShearWaveAveCountSignal ShearWaveAveCountSignal = GetAveCountSignal();
             int nAveCount = ShearWaveAveCountSignal.GetAveCount();
             if (bIsReBack)
             {
                 //存储动作，如果回退上一点
                                
                 int nBlockIndex = nAveCount;
                 ShearWaveAveCountSignal ShearWaveAveCountSignal1 = GetAveCountSignal();
                 ShearWaveAveCountSignal1.ReplaceLastStatData(1, new float[] { ShearWaveAveCountSignal1.GetAveCount() });
                 
                 for (int i = 0; i < DesSignals.Count; i++)//删除预览信号的缓存中数据
                 {
                     DesSignals[i].DelBufferBlockData(nBlockIndex);
                 }
               
                 if (IsStore())
                 {
                     DelData(nBlockIndex);
                 }
                 foreach (Signal signal in m_DesSignals)
                 {
                     //  这个是刷新指示控件的

                     signal.FireDataChangedEvent(false);                   
                 }
             }
          
             FireReback(bIsReBack);
             if (!m_IsOnLineStatus)
             {
                 m_AnalysisHelper.Set();
             }
         }
         private void FireReback(bool bIsReBack)
         {
             if (RebackChanged != null)
             {
                 RebackChanged(this, new ShearWaveReBackEventArgs(bIsReBack));
             }
         }
         /// <summary>
         /// Returns 0 without a save algorithm; otherwise it sets the save algorithm's file size by
         /// block count through SaveToFile and returns that result.
         /// </summary>
         public long DelData(int nBlockIndex)
         {
             ShearWaveDoubleAlgorithm saveAnslysisAlgorithm = (this.GetSaveDataAlgorithm(false)) as ShearWaveDoubleAlgorithm;
             if (saveAnslysisAlgorithm == null)
             {
                 return 0;
             }
             return saveAnslysisAlgorithm.SaveToFile(nBlockIndex);
         }
         private long SaveToFile(int nBlockIndex)
         {
             if (m_DataOperator == null)
             {
                 return 0;
             }
             return m_DataOperator.SetFileSizeBaseBlockCount(nBlockIndex, 0);
         }
        #endregion

        public void SetDataCanContinue()
        {
            m_bIsDataCanContinue = true;
        }
        /// <summary>
        /// Runs once per trigger. If the first channel's block is exactly one analysis block long,
        /// the set becomes the latest result and, when storing, is written at a block index equal
        /// to the current count; any non-empty set marks the calculation done. The count then
        /// always goes up by one here and on the save algorithm, reback is enabled, further data is
        /// held back and every destination redraws.
        /// </summary>
        void m_TrigProcessor_EventTrig(object sender, TrigEventArgs e)
        {
            List<float[]> TrigData = e.m_TrigData;
            int nBlockIndex = e.m_BlockIndex;
            ShearWaveAveCountSignal ShearWaveAveCountSignal = GetAveCountSignal();
            int nAveCount = ShearWaveAveCountSignal.GetAveCount();
            if (TrigData != null && TrigData.Count > 0)
            {

                float[] data = TrigData[0];
                if (data != null && data.Length == GetAnalysisBlockSize())
                {
                    lstResultTrigData = TrigData;
                    if (IsStore())
                    {
                        SaveData(nAveCount, lstResultTrigData, GetAnalysisBlockSize());
                    }
                }
                m_bCal = true;
            }
            
                // Records count+1 at index count, so after the first trigger index 0 holds 1.
                ShearWaveAveCountSignal.SaveStatDataToBuffer(0, 0, nAveCount + 1, nAveCount, null);
                ShearWaveAveCountSignal.SetAveCount(nAveCount + 1);
                SaveAveCount(nAveCount + 1);
           
            
            m_bIsDataCanContinue = false;
            ShearWaveAveCountSignal.SetCanReBack(true);
            ShearWaveAveCountSignal.SetHandDelData(true);
            foreach (Signal signal in m_DesSignals)
            {
                signal.FireDataChangedEvent(false);
            }
           
            // Offline, the handler calls Wait and then Reset on the helper before returning, which
            // pairs with the Set calls in StopSample and the reback handling.
            if (!m_IsOnLineStatus)
            {
                m_AnalysisHelper.Wait();
                m_AnalysisHelper.Reset();
            }
        }

        /// <summary>
        /// Keeps the save algorithm's count signal in step with this one.
        /// </summary>
        private void SaveAveCount(int nAveCount)
        {
            ShearWaveDoubleAlgorithm saveAnslysisAlgorithm = (this.GetSaveDataAlgorithm(false)) as ShearWaveDoubleAlgorithm;
            if (saveAnslysisAlgorithm != null && saveAnslysisAlgorithm.GetAveCountSignal() != null)
            {
                saveAnslysisAlgorithm.GetAveCountSignal().SetAveCount(nAveCount);
            }
        }

        /// <summary>
        /// Same test as IsStoreData: true if any destination signal stores data.
        /// </summary>
        protected bool IsStore()
        {
            bool store = false;
            foreach (Signal DesSignal in DesSignals)
            {
                if (DesSignal.IsStoreData())
                {
                    store = true;
                    break;
                }
            }
            return store;
        }
       
        /// <summary>
        /// Writes one block per source channel at nBlockIndex through the save algorithm's
        /// operator, each block GetAnalysisBlockSize floats long; 500 samples give 2000 bytes per
        /// channel. The buffer needs at least four arrays of at least that length, or BlockCopy
        /// throws. It returns the last channel's write result, or 0 without a save algorithm.
        /// </summary>
        public long SaveData(int nBlockIndex, List<float[]> buffer, int count)
        {

            ShearWaveDoubleAlgorithm ShearWaveAlgorithm = (this.GetSaveDataAlgorithm(false)) as ShearWaveDoubleAlgorithm;
            if (ShearWaveAlgorithm == null)
            {
                return 0;
            }
            int nLen = GetAnalysisBlockSize() * sizeof(float);
            long llRet = 0;
            byte[] bbuf;
            
            for (int i = 0; i < SourceSignalCount; i++)
            {
                bbuf = new byte[nLen];
                Buffer.BlockCopy(buffer[i], 0, bbuf, 0, nLen);
                llRet = ShearWaveAlgorithm.m_DataOperator.SaveBlockData(nBlockIndex, bbuf, i);
            }
            bbuf = null;
            return llRet ;
        }
        /// <summary>
        /// Acts only when a trigger signal is set and the given signal has the first source's
        /// serial number; it then has the trigger processor handle data with the continue flag
        /// forced to true.
        /// </summary>
        public void CalData(Signal sourcesignal)
        {
            if (m_TrigSignal == null)
            {
                return;
            }

            if (!sourcesignal.GetSerialNumber().Equals(
                SourceSignals[0].GetSerialNumber()))
            {
                return;
            }

            m_TrigProcessor.DelData(true);
           
        }
        /// <summary>
        /// Builds the time axis for one block: sample i maps to i / fltSampleFreq, so 1000 Hz gives
        /// 0, 0.001, 0.002 and so on.
        /// </summary>
        protected void GetXData(float fltSampleFreq, int nAnalysisBlockSize, out float[] fltXData)
        {
            fltXData = new float[nAnalysisBlockSize];
            for (int i = 0; i < nAnalysisBlockSize; i++)
            {
                fltXData[i] = i / fltSampleFreq;

            }
        }
        /// <summary>
        /// Ignores changes from signals that are not sources, and changes made while the source
        /// rates differ. Online, or offline once a calculation is needed, it feeds the processor
        /// with the current continue flag; any exception raised there is swallowed.
        /// </summary>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {

            if (!IsExistSourceSignal(args.datachangesignal) || !IsAllSourceSignalFreqSame())
            {
                return;
            }
            try
            {
                if (m_IsOnLineStatus || m_AnalysisHelper.m_bNeedCal)
                {
                    m_TrigProcessor.DelData(m_bIsDataCanContinue);
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Dispatches on the ParamDefine key and returns true only when the value has the expected
        /// type: a Signal, or a boxed int, float or bool. A boxed double for a time, a wrong type
        /// or an unknown key returns false and changes nothing.
        /// </summary>
        public override bool SetParamValue(string paramID, object value)
        {
            bool bRet = false;
            switch (paramID)
            {
                case ParamDefine.SetTrigSignal:
                    if (value is Signal)
                    {
                        Signal el = (Signal)value;
                        SetTrigSignal(el);
                        bRet = true;
                    }
                    break;
                case ParamDefine.SetTrigValue:
                    if (value is int)
                    {
                        int el = (int)value;
                        SetTrigValue(el);
                        bRet = true;
                    }
                    break;
                case ParamDefine.SetSampleTime:
                    if (value is float)
                    {
                        float el = (float)value;
                        SetSampleTime(el);
                        bRet = true;
                    }
                    break;
                case ParamDefine.SetDelayTime:
                    if (value is float)
                    {
                        float el = (float)value;
                        SetDelayTime(el);
                        bRet = true;
                    }
                    break;
                // A false value only stores the flag.
                case ParamDefine.SetReCal:
                    if (value is Boolean)
                    {
                        m_bNeedReCal = (bool)value;
                        if (m_bNeedReCal)
                        {
                            //要重算，为避免错误的结果，先删除绘图部分已经计算的结果
                            AllParamSignalFileReset();
                        }
                        
                        bRet = true;
                    }
                    
                    break;
                default:
                    break;
            }

            return bRet;
        }

        /// <summary>
        /// GetSourceDatasFromFile reads two consecutive stored blocks per channel.
        /// GetBlockDataFromBuffer returns the latest trigger result, which is null before any
        /// trigger. Both report success, while other keys return false with a null value.
        /// </summary>
        public override bool GetParamValue(string paramName, object paramobj, out object valueobj)
        {
            bool bRet = false;
            valueobj = null;
            switch (paramName)
            {
                case ParamDefine.GetSourceDatasFromFile:
                    List<float[]> SourceDatas = new List<float[]>();
                    int npara = (int)paramobj;
                    // For paramobj 3 the blocks read are 6 and 7; paramobj must be a boxed int, or
                    // the cast throws.
                    int nBaseIndex = npara * 2;//每个数据文件按照 1  和 2   和  1 和2来存放

                    for (int i = 0; i < SourceSignalCount; i++)
                    {//通道数
                        ShearWaveDoubleSignal dessignal = GetDessignal(i);
                        if (dessignal != null)
                        {
                            int nAnalysisBlockSize = GetAnalysisBlockSize();
                            int nCount = 0;
                            float[] tempBuffer = new float[nAnalysisBlockSize];
                            float[] temp2Buffer =new float[nAnalysisBlockSize];
                            float[] temp3Buffer = new float[nAnalysisBlockSize];
                             nCount = dessignal.ReadBlockDataFromFile(nBaseIndex, 0, nAnalysisBlockSize, ref tempBuffer, ref temp3Buffer);
                          
                             // Short reads are dropped rather than padded, so the list can hold
                             // fewer than eight arrays and later positions shift.
                             if (nCount == nAnalysisBlockSize)
                             {
                                 SourceDatas.Add(tempBuffer);
                             }
                           
                             nCount = dessignal.ReadBlockDataFromFile(nBaseIndex+1, 0, nAnalysisBlockSize, ref temp2Buffer, ref temp3Buffer);
                              if (nCount == nAnalysisBlockSize)
                             {
                                 SourceDatas.Add(temp2Buffer);
                             }                            

                        }
                    }
                    valueobj = SourceDatas;
                    bRet = true;
                    break;
                case ParamDefine.GetBlockDataFromBuffer:
                    valueobj = lstResultTrigData;
                    bRet = true;
                    break;
                default:
                    break;
            }

            return bRet;
        }

        /// <summary>
        /// Scans every data-type signal and returns the last one with the given data type, or null
        /// if none matches.
        /// </summary>
        private ShearWaveDoubleSignal GetDessignal(int dataType)
        {
            ShearWaveDoubleSignal dessignalRet = null;
            foreach (Signal dessignal in m_DesSignals)
            {
                if (dessignal.GetSignalType() == ShearWaveDoubleSignalType)
                {
                    ShearWaveDoubleSignal ShearWaveDoubleSignal = dessignal as ShearWaveDoubleSignal;
                    if (ShearWaveDoubleSignal.GetShearWaveDoubleAttri().m_nDataType == dataType)
                    {
                        dessignalRet = ShearWaveDoubleSignal;
                    }
                    
                }
            }
            return dessignalRet;
        }

	}
}
