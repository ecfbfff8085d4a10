/*
 * Turns GPS receiver records into a set of curves (longitude, latitude, satellite counts, speed,
 * height, temperature) and manages the one static-style data file that holds those records.
 * LinkSourceSignal creates one GPSSignal per GPS type. Each signal shares this instance's index
 * processor and data operator. Offline, it then creates the file. During sampling, SaveGPSData
 * writes raw records through the save-data algorithm and ReceiveProcessData queues copies of them.
 * CalGPSData turns each queued record into one value per signal, and FireAllDataChangeEvent clears
 * the queue and notifies the signals. Resample, delete and intercept read the stored records in
 * chunks of 102400 and hand each chunk to a Process* helper. PrepareSample, PrePareRebackData and
 * the end-of-sample overrides set up or reset the position check and the index processor.
 */
using System;
using System.Collections.Generic;
using ObdeVio;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Runtime.InteropServices;
using Channel;
namespace Algorithm
{
    /// <summary>
    /// GPS数据算法
    /// </summary>
    public partial class GPSAlgorithm : DHHardwareAlgorithm
    {
        /// <summary>
        /// Unit string compared with each speed signal's unit in CalGPSData. When it matches, the
        /// raw speed is multiplied by 3600/1000, so 10 becomes 36.
        /// </summary>
        protected const string UNIT = "km/h";

        /// <summary>
        /// Index processor shared by every GPS signal created here. The chunked read loops get
        /// their start position and record count from it. It is reset after a sample run, a reback
        /// or an instant ends.
        /// </summary>
        protected StaticPosProcess m_DataIndexProcess = new StaticPosProcess();

        /// <summary>
        /// Queue of copied records. ReceiveProcessData fills it and CalGPSData converts it. Only
        /// FireAllDataChangeEvent and PrepareSample empty it.
        /// </summary>
        protected List<STATIC_DATA> m_lststaticbuffer;

        /// <summary>
        /// When true, SaveGPSData rejects any record whose position is not beyond m_nPos. It is set
        /// from GetMaxPos when a kept continuous sample resumes, so positions already on disk are
        /// not written again.
        /// </summary>
        protected bool m_bCheckPos;
        /// <summary>
        /// Highest stored position found by GetMaxPos; it only has meaning while m_bCheckPos is
        /// true.
        /// </summary>
        protected long m_nPos;
        /// <summary>
        /// Sample index passed to the signals in CalGPSData. It advances once per queued record,
        /// not once per signal, and PrepareSample sets it back to 0.
        /// </summary>
        protected int m_nSaveIndex;

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public GPSAlgorithm()
        {
            m_nPos = 0;
            m_bCheckPos = false;
            m_lststaticbuffer = new List<STATIC_DATA>();
            m_AlgorithmType = AlgorithmType.ALG_TYPE_GPS;

            m_ExistSignalTypes.Add(SIGNAL_TYPE.SIGNAL_TYPE_GPS);//GPS数据

            // A random GUID gives each new instance its own data file name until LoadDHAlgorithm
            // or Clone overwrites it.
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".gps";
        }
        #endregion

        #region 属性函数

        public string GetFilePath()
        {
            // Path of the file the shared data operator currently points to.
            return m_DataOperator.DataFilePath;
        }

        public int GetFileHeadSize()
        {
            // Header size as reported by the shared data operator, which wrote the header through
            // WriteFileHeader.
            return m_DataOperator.GetFileHeadSize();
        }

        // 创建一个信号(曲线)
        public override Signal CreateSignal(int _type)
        {
            Signal pSignal = null;
            // Only SIGNAL_TYPE_GPS is handled, and it yields a longitude curve; any other type
            // returns null without adding a signal.
            switch (_type)
            {
                case SIGNAL_TYPE.SIGNAL_TYPE_GPS: //GPS信号(经度 纬度 卫星数量 跟踪数量 速度 高度 温度)
                    pSignal = CreateGPSSignal((int)DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_LONG);
                    break;
            }
            return pSignal;
        }

        /// <summary>
        /// 增加一个GPS信号
        /// </summary>
        protected GPSSignal CreateGPSSignal(int gpsType)
        {
            GPSSignal sg = new GPSSignal();
            // Base initialisation runs before the GPS type and range are set, so the type-specific
            // values below take precedence over what InitSignal applied.
            InitSignal(sg);
            GPSChnAttri attr = sg.GetGPSAttri();
            attr.m_nGPSType = gpsType;
            SetDefaultCoordMaxMin(sg, gpsType, false);
            // Speed starts in m/s, so CalGPSData stores raw speed unless the unit is later set to
            // km/h. Types without a branch keep the unit InitSignal gave them.
            if (gpsType == (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_HORVEL)
            {
                sg.SetUnit("m/s");
            }
            else if (gpsType == (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_GPSHEIGHT)
            {
                sg.SetUnit("m");
            }
            else if(gpsType == (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPS_TYPE_TEMPERATURE)
            {
                sg.SetUnit("km");
            }
			// Every signal gets the same index processor and data operator; InitAllSignal applies
			// both again after cloning.
			sg.SetDataIndex(m_DataIndexProcess);
			sg.SetDataOperator(m_DataOperator);
            //将sg增加进m_DesSignals的容器中
            AddDesSignal(sg);

            return sg;
        }

        // 设置最大最小坐标值
        private void SetDefaultCoordMaxMin(Signal signal, int gpsType, bool bUpdate)
        {
            // Limits per type, for example longitude -180..180 and height -2000..30000. A type
            // with no case keeps both limits at 0.
            float fltMaxValue = 0, fltMinValue = 0;
            switch (gpsType)
            {
                case (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPS_TYPE_TEMPERATURE:  //温度
                    fltMaxValue = 10000;
                    fltMinValue = 0;
                    break;
                case (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_LONG: //GPS经度
                    fltMaxValue = 180; fltMinValue = -180;
                    break;
                case (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_LAT: //GPS纬度
                    fltMaxValue = 90; fltMinValue = -90;
                    break;
                case (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_VISIBLECOUNT:  //GPS可视星数
                    fltMaxValue = 12; fltMinValue = 0;
                    break;
                case (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_ACTIVECOUNT: //GPS活动星数
                    fltMaxValue = 8; fltMinValue = 0;
                    break;
                case (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_HORVEL:  //GPS速度
                    fltMaxValue = 500; fltMinValue = 0;
                    break;
                case (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_GPSHEIGHT:  //GPS高度
                    fltMaxValue = 30*1000; fltMinValue = -2*1000;
                    break;
            }

            // UpdateMaxMinCoordValue is used on update and ChangeMaxMinValue otherwise; within
            // this class only the second path is taken, from CreateGPSSignal.
            if (bUpdate)
            {
                signal.UpdateMaxMinCoordValue((double)fltMaxValue, (double)fltMinValue);
            }
            else
            {
                signal.ChangeMaxMinValue((double)fltMaxValue, (double)fltMinValue);
            }
        }
        #endregion

        #region 处理数据
        
        // 获取GPS信号
        public List<Signal> FindGPSSignal()
        {
            // Collects every destination signal that is a GPSSignal, in m_DesSignals order, and
            // skips other signal kinds. The list is empty if there are none.
            List<Signal> lstSignal = new List<Signal>();
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                GPSSignal pgps = m_DesSignals[i] as GPSSignal;
                if (pgps != null)
                {
                    lstSignal.Add(pgps);
                }
            }

            return lstSignal;
        }

        // 获取GPS信号
        private Signal FindGPSSignal(int nGPSType)
        {
            // Returns the first GPS signal of the requested type, or null. LoadDHAlgorithmEx uses
            // it to apply saved settings by GPS type rather than by list position.
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                GPSSignal pgps = m_DesSignals[i] as GPSSignal;
                if ((pgps != null) && (pgps.GetGPSAttri().m_nGPSType == nGPSType))
                {
                    return pgps;
                }
            }

            return null;
        }

        /// <summary>
        /// 连接信号通道 
        /// </summary>
        public void LinkSourceSignal(ChannelGroup groupchannel, HardChannel hardchannel, List<string> strSerialNumbers)
        {
            // The instrument type stored here later decides, in CalGPSData and
            // FireAllDataChangeEvent, whether GPS data needs a sampling stop.
            m_nInstrumentType = groupchannel.GetInstrumentType();
            m_nInterfaceType = groupchannel.GetInterfaceType();
           
            // The loop index is used as the GPS type, so the enum values from 0 through
            // GPSTYPE_GPSHEIGHT decide which curves exist. Online, strSerialNumbers must hold an
            // entry for each of these indexes.
            for (int i = 0; i < (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_GPSHEIGHT + 1; i++)
            {
                GPSSignal pSignal = CreateGPSSignal(i);
                pSignal.GetGPSAttri().m_IsRealTime = m_IsOnLineStatus;

                if (m_IsOnLineStatus)
                {
                    pSignal.SetSerialNumber(strSerialNumbers[i]);
                }               
                else
                {
                    // Offline signals are not tied to a device serial, so each gets a fresh GUID.
                    pSignal.SetSerialNumber(Guid.NewGuid().ToString());
                }

                pSignal.UpdateSignalAttri(hardchannel, groupchannel, false);
                // Set after UpdateSignalAttri so that this value is the one kept.
                pSignal.GetGPSAttri().m_IsInside = false;
            }

            // Offline only, the signals are marked as imported and a new data file is created in
            // m_AlgDir. Online, CreateOrOpenFile would return at once anyway.
            PrepareAlgModule(false, true);

            if (!m_IsOnLineStatus)
            {
                SetAlgSignalStatus((int)DHTypeDefine.ComputeStatus.MANU_IMPORT_FINISH);

                CreateOrOpenFile(m_AlgDir, true);
            }
        }

        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            // Online instances keep no file of their own; their data goes through the save-data
            // algorithm.
            if (m_IsOnLineStatus)
                return;
            // Each record is sized as one GPS_PARAM and stored in static style;
            // ReadGPSDataFromFile relies on this size plus an 8-byte position prefix.
            m_DataOperator.SetParam(m_SampleDataCollect, Marshal.SizeOf(typeof(GPS_PARAM)), GetInstantBlockSize(), GetSampleFreq(), (int)SourceDataStyle.SOURCE_STATICE_STYLE, 0);
            
            m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix, bCreate, false, true);
           // A new file gets its header written with flag 0. An existing file has its header read
           // and applied to the signals.
           if (bCreate)
            {
                SaveFileHeader(0);
            }
            else
            {
                ReadFileHeader();
            }
        }

        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            if (m_IsOnLineStatus)
                return;
            // The header is written only when at least one signal stores data.
            if (!IsStoreData())
            {
                return;
            }

            WriteFileHeader(m_DataOperator,bCorectSaveFlag);
            
        }

        private void WriteFileHeader(SourceDataOperator dataOperator, int bCorectSaveFlag)
        {
            if (dataOperator == null)
                return;

            // The header describes DesSignals[0], so at least one signal is required.
            if(DesSignals.Count ==0)
                return;

            FileHeadInfo info = new FileHeadInfo();
            // Layout is FileHeadInfo at offset 0, then one signal header directly after it;
            // ReadFileHeader reads the two back in the same order.
            info.SetSignalHeaderSize(1, Marshal.SizeOf(DesSignals[0].GetHeaderType()), bCorectSaveFlag);
            byte[] bbqinfo = ObjectBytesMutualConvert.ObjectToBytes(info);
            dataOperator.WriteHeadData(0, bbqinfo, 0, bbqinfo.Length);

            byte[] buffer = ObjectBytesMutualConvert.ObjectToBytes(DesSignals[0].GetHeader());
            dataOperator.WriteHeadData(bbqinfo.Length, buffer, 0, buffer.Length);

        }

        private void ReadFileHeader()
        {
            // Nothing is read without an operator or a signal, since the header type comes from
            // DesSignals[0].
            if (m_DataOperator == null||DesSignals.Count ==0)
                return;

            if (!IsStoreData())
            {
                return;
            }

            FileHeadInfo info = new FileHeadInfo();
            int nLen = Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] buffer = new byte[nLen];
            m_DataOperator.ReadHeadData(buffer, 0, buffer.Length);
            info = ObjectBytesMutualConvert.BytesToObject(buffer, 0, buffer.Length, info.GetType()) as FileHeadInfo;
            // When the flag check fails, the signals keep their current headers. Otherwise the
            // single stored header is applied to every signal, because the file holds only one.
            if (info != null && info.IsFlagCorrect())
            {
                byte[] bufs = new byte[info.GetSignalHeaderSize()];
                m_DataOperator.ReadHeadData(bufs, info.GetHeadInfoSize(), bufs.Length);
                SignalHeader sheader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(bufs, 0, bufs.Length, DesSignals[0].GetHeaderType());

                for (int j = 0; j < DesSignals.Count; j++ )
                {
                    DesSignals[j].SetHeader(sheader);
                }
            }
        }

        public bool IsStoreData()
        {
            // True as soon as any signal stores data; false when there are no signals.
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i].IsStoreData())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 保存原始数据
        /// </summary>
        /// <param name="nBlockIndex">块索引</param>
        /// <param name="nDataPos">数据位置</param>
        /// <param name="buffer">原始数据</param>
        /// <param name="nBytesCount">字节数</param>
        public bool SaveGPSData(int nBlockIndex, long nDataPos, byte[] buffer, int nBytesCount)
        {
            // With the check on and m_nPos = 500, positions up to 500 return false and 501 is
            // saved.
            if (m_bCheckPos && m_nPos >= nDataPos)
                return false;
            // The record is written through the save-data algorithm's operator, which may belong
            // to another instance.
            GPSAlgorithm ga = GetSaveDataAlgorithm(true) as GPSAlgorithm;
            if (ga == null)
            {
                return false;
            }
            return ga.m_DataOperator.SaveStaticData(nBlockIndex, nDataPos, buffer, 0, nBytesCount);
       }

        public void ReceiveProcessData(int nBlockIndex, long nDataPos, byte[] data, int nBytesCount)
        {
            STATIC_DATA tt;
            tt.nBlockIndex = nBlockIndex;
            tt.nPos = nDataPos;
            tt.data = new byte[nBytesCount];
            // The bytes are copied so the caller can reuse its buffer; only the first nBytesCount
            // bytes are kept, and BlockCopy throws if data is shorter than that.
            Buffer.BlockCopy(data, 0, tt.data, 0, nBytesCount);
            m_lststaticbuffer.Add(tt);
        }
       
        public void ReadGPSDataFromFile(int nBlockIndex, long nStart, int nCount, List<SampleData> lstData)
        {
            if (DesSignals.Count == 0)
                return;
            GPSSignal gsinal = DesSignals[0] as GPSSignal;
            if (gsinal == null)
                return;
            byte[] pData;
            // Reads through the first signal only, because all signals share one operator and one
            // file.
            int readCount = gsinal.ReadBytesDataFromFile(nBlockIndex, nStart, nCount, out pData);
           
            if (readCount == 0)
                return;
            // Each stored record is an 8-byte position prefix followed by one GPS_PARAM. If
            // GPS_PARAM were 40 bytes, record 2 would start at byte 96 and its payload at 104.
            int nsampleGPSLength = Marshal.SizeOf(typeof(GPS_PARAM)) + 8;
            for (int nIndex = 0; nIndex < readCount; nIndex++)
            {
                 SampleData sData = new SampleData();
                // The message ID depends on whether this algorithm is tied to an instrument
                // channel.
                if (m_bAssicateInstrChn)
                {
                    sData.m_nMessageID = (int)DHTypeDefine.ObdeVioMessageType.MSG_INSTRUMENTCHN_SAMPLEBLOCK;
                }
                else
                {
                    sData.m_nMessageID = (int)DHTypeDefine.ObdeVioMessageType.MSG_CHN_SAMPLEBLOCK;
                }
                sData.m_strMachineIP = m_strIP;
                sData.m_nChannelGroupID = m_nChannelGroupID;
                sData.m_nChannelStyle = (int)DHTypeDefine.ChannelStyle.CHN_TYPE_RS232;
                sData.m_nTotalBytesCount = Marshal.SizeOf(typeof(GPS_PARAM));
                sData.m_SampleData = new byte[sData.m_nTotalBytesCount];
                sData.m_nTrigBlockIndex = nBlockIndex;
                // In continuous mode the two 32-bit words form a 64-bit position with the first
                // word high: 1 and 5 give 4294967301. Otherwise only the second word is used, read
                // as a signed 32-bit value.
                if (m_SampleDataCollect.IsContinueSample())
                {
                    uint pos1 = BitConverter.ToUInt32(pData, nIndex * nsampleGPSLength + 0);
                    uint pos2 = BitConverter.ToUInt32(pData, nIndex * nsampleGPSLength + 4);
                    long pos = (long)pos1 << 32 | pos2;
                    sData.SetStartPos(pos);
                }
                else
                {
                    int pos = BitConverter.ToInt32(pData, nIndex * nsampleGPSLength + 4);
                    sData.SetStartPos(pos);
                }

                // The payload copy skips the 8-byte prefix.
                Buffer.BlockCopy(pData, nIndex * nsampleGPSLength + 8, sData.m_SampleData, 0, sData.m_nTotalBytesCount);
                lstData.Add(sData);
            }
        }

        public bool ResampleData(float fltSourFreq, float fltReSampleFreq, int nInstantIndex, double dbStart, double dbEnd, bool bAllInstant, bool bContinueSample, Action<string> eventstring)
        {
            GPSAlgorithm ga = m_AssicateAlgorithm as GPSAlgorithm;
            if (ga == null)
            {
                return false;
            }

            long pos = 0;
            long count = 0;
            // Start position and total record count come from the shared index; without them
            // nothing is processed and false is returned.
            if (!m_DataIndexProcess.ReadTotalDataIndex(m_DataOperator, out pos, out count))
            {
                return false;
            }

            // Time bounds become sample indices by truncation: 1.25 s at 100 Hz gives 125.
            long nStartCoordIndex = (long)(dbStart * fltSourFreq);//开始坐标
            long nEndCoordIndex = (long)(dbEnd * fltSourFreq); //结束坐标

            // Ratio of new to source rate, for example 50 Hz from 100 Hz gives 0.5.
            double fltPermultiple = fltReSampleFreq / fltSourFreq;
           

            int nParamSize = Marshal.SizeOf(typeof(GPS_PARAM));

            // Records are read in chunks of 102400. A count of 250000 gives two full chunks and a
            // final read of 45200.
            int bbCount = 102400;
            long countocol = count / bbCount;
            for (long j = 0; j < countocol; j++)
            {
                byte[] dataSGPS;
                int nsize = m_DataOperator.ReadStaticData(0, pos, bbCount, out dataSGPS);
                ProcessResampleData(nStartCoordIndex, nEndCoordIndex, fltPermultiple, nsize, dataSGPS);
                // The position advances by the count actually read, not by the count requested.
                pos = pos + nsize;
            }

            int lastCount = (int)(count % bbCount);
            if (lastCount != 0)
            {
                byte[] dataSGPS;
                int nsize = m_DataOperator.ReadStaticData(0, pos, lastCount, out dataSGPS);
                ProcessResampleData(nStartCoordIndex, nEndCoordIndex, fltPermultiple, nsize, dataSGPS);
            }          

            return true;
        }

        public bool DeleteData(float fltSampleFreq, double dbStart, double dbEnd, Action<string> eventstring)
        {
            GPSAlgorithm ga = m_AssicateAlgorithm as GPSAlgorithm;
            if (ga == null)
            {
                return false;
            }

            // Records are read from this instance's file and written into the associated
            // algorithm's operator.
            SourceDataOperator dataOperator = ga.m_DataOperator;
            //写入文件
            return WriteData(dataOperator, fltSampleFreq, dbStart, dbEnd, eventstring);
        }

        private bool WriteData(SourceDataOperator dataOperator, float fltSampleFreq, double dbStart, double dbEnd, Action<string> eventstring)
        {
            long pos = 0;
            long count = 0;
            // The index is taken from this instance's own operator, even when the target operator
            // belongs to another file.
            if (!m_DataIndexProcess.ReadTotalDataIndex(m_DataOperator, out pos, out count))
            {
                return false;
            }
            int nParamSize = Marshal.SizeOf(typeof(GPS_PARAM));
            int nActRestBlockBlockCount = 102400;
           
            long countocol = count / nActRestBlockBlockCount;
            // The start index is truncated and the end index rounded up, so a partly covered last
            // sample is included: 1.234 s to 2.345 s at 100 Hz gives 123 to 235.
            long nStartCoordIndex = (long)(fltSampleFreq * dbStart); //开始坐标
            long nEndCoordIndex = (long)Math.Ceiling((fltSampleFreq * dbEnd)); //结束坐标
            for (long j = 0; j < countocol; j++)
            {
                byte[] dataSGPS;
                // Same chunking as ResampleData: full chunks of 102400, then the remainder.
                int nsize = m_DataOperator.ReadStaticData(0, pos, nActRestBlockBlockCount, out dataSGPS);

                ProcessWriteData(dataOperator, nStartCoordIndex, nEndCoordIndex, nsize, dataSGPS);

                pos = pos + nsize;
            }

            int lastCount = (int)(count % nActRestBlockBlockCount);
            if (lastCount != 0)
            {
                byte[] dataSGPS;
                int nsize = m_DataOperator.ReadStaticData(0, pos, lastCount, out dataSGPS);

                ProcessWriteData(dataOperator, nStartCoordIndex, nEndCoordIndex, nsize, dataSGPS);
            }
            
            return true;
        }

        public bool DeleteOwnData(float fltSampleFreq, double dbStart, double dbEnd, Action<string> eventstring)
        {
            //生成缓存文件
            string strFilePath = m_DataOperator.DataFilePath;
            // Without the data file there is nothing to rewrite, so false is returned.
            if (!File.Exists(strFilePath))
            {
                return false;
            }

            // The kept data is first written to a temporary file built from the data file's path.
            string DirectoryPath = ObdeVio.Utility.GetTempFilePath(strFilePath);
            SourceDataOperator dataOperator = new SourceDataOperator();
            dataOperator.SetParam(m_SampleDataCollect, Marshal.SizeOf(typeof(GPS_PARAM)), GetInstantBlockSize(), GetSampleFreq(), (int)SourceDataStyle.SOURCE_STATICE_STYLE, 0);
            dataOperator.OpenFile(Path.GetDirectoryName(DirectoryPath), Path.GetFileNameWithoutExtension(DirectoryPath), m_FileSuffix, true, false, true);
            // The header is written before any data, with flag 1.
            this.WriteFileHeader(dataOperator,1);
            //写入文件
            if (!this.WriteData(dataOperator, fltSampleFreq, dbStart, dbEnd, eventstring))
            {
                // On failure the temporary file is closed and deleted, and the original file is
                // left as it was.
                dataOperator.CloseFile();
                File.Delete(DirectoryPath);
                return false;
            }

            //关闭文件
            m_DataOperator.CloseFile();
            dataOperator.CloseFile();
            //替换文件
            File.Copy(DirectoryPath, strFilePath, true);
            File.Delete(DirectoryPath);
            //文件打开
            m_DataOperator.OpenFile(Path.GetDirectoryName(DirectoryPath), Path.GetFileNameWithoutExtension(strFilePath), m_FileSuffix, false, false, true);

            return true;
        }

        public bool DeleteData(float fltSampleFreq, List<Start_End> lstStartEnd, Action<string> eventstring)
        {
            // A null or empty range list returns false before any file access.
            if (lstStartEnd == null || lstStartEnd.Count == 0)
            {
                return false;
            }

            GPSAlgorithm ga = m_AssicateAlgorithm as GPSAlgorithm;
            if (ga == null)
            {
                return false;
            }

            long pos = 0;
            long count = 0;
            if (!m_DataIndexProcess.ReadTotalDataIndex(m_DataOperator, out pos, out count))
            {
                return false;
            }

            int nParamSize = Marshal.SizeOf(typeof(GPS_PARAM));
            int nActRestBlockBlockCount = 102400;
           
            long countocol = count / nActRestBlockBlockCount;
            // Each chunk is checked against every range inside ProcessDeleteData, so ranges need
            // not be sorted or merged beforehand.
            for (int j = 0; j < countocol; j++)
            {
                byte[] dataSGPS;
                int nsize = m_DataOperator.ReadStaticData(0, pos, nActRestBlockBlockCount, out dataSGPS);

                ProcessDeleteData(fltSampleFreq, lstStartEnd, nsize, dataSGPS);

                pos = pos + nsize;
            }

            int lastCount = (int)(count % nActRestBlockBlockCount);
            if (lastCount != 0)
            {
                byte[] dataSGPS;
                int nsize = m_DataOperator.ReadStaticData(0, pos, lastCount, out dataSGPS);

                ProcessDeleteData(fltSampleFreq, lstStartEnd, nsize, dataSGPS);
            }          
            return true;
        }

        public void CalGPSData()
        {
            // An empty queue leaves m_nSaveIndex and the signals untouched.
            if (m_lststaticbuffer.Count == 0)
                return;
            float fvalue = 0;
            float fltTime = 0;

            // Looked up once per call because it depends only on the instrument type.
            bool bNeedStopSample = HardChannel.IsNeedGPSStopSample(this.m_nInstrumentType);

            for (int n = 0; n < m_lststaticbuffer.Count; n++ )
            {
                // Each queued record is decoded once into GPS_PARAM, then read once for every GPS
                // signal.
                GPS_PARAM gpValue = (GPS_PARAM)ObjectBytesMutualConvert.BytesToObject(m_lststaticbuffer[n].data, 0, m_lststaticbuffer[n].data.Length, typeof(GPS_PARAM));
                for(int nSignalIndex = 0; nSignalIndex < DesSignals.Count; nSignalIndex++)
                {
                    GPSSignal gps = DesSignals[nSignalIndex] as GPSSignal;
                    if (gps != null)
                    {
                        int gpsType = gps.GetGPSAttri().m_nGPSType;
                        // Time is the record position divided by the signal's sample frequency.
                        fltTime = m_lststaticbuffer[n].nPos / gps.GetSampleFreq();
                        switch (gpsType)
                        {
                            case (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_LONG://经度
                                // Longitude, latitude and height come from the FilterUsePos part
                                // of the record, and the other values from its top-level fields.
                                fvalue = gpValue.FilterUsePos.fltLONG;
                                break;
                            case (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_LAT://纬度
                                fvalue = gpValue.FilterUsePos.fltLAT;
                                break;
                            case (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_VISIBLECOUNT://可视星数
                                fvalue = gpValue.nVisCount;
                                break;
                            case (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_ACTIVECOUNT://活动星数
                                fvalue = gpValue.nTrackCount;
                                break;
                            case (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_HORVEL://速度

                                // The raw speed is in m/s and is converted only for a km/h signal:
                                // 10 becomes 36.
                                fvalue = gpValue.fltVel3D;
                                if (UNIT.Equals(gps.GetUnit()))
                                {
                                    fvalue = gpValue.fltVel3D * 3600 / 1000;
                                }
                                else
                                {
                                    fvalue = gpValue.fltVel3D;
                                }
                                break;
                            case (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPS_TYPE_TEMPERATURE://温度
                                fvalue = gpValue.fltTemperature;
                                break;
                            case (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_GPSHEIGHT://高度
                                fvalue = gpValue.FilterUsePos.fltGPSHeight;
                                break;
                        }
                        // Every signal gets the same save index for one record, so the curves stay
                        // aligned sample by sample.
                        gps.SaveStatDataToBuffer(m_lststaticbuffer[n].nBlockIndex, m_nSaveIndex, fvalue, fltTime, null, bNeedStopSample);
                    }
                }
                m_nSaveIndex++;
            }
        }

        public void FireAllDataChangeEvent()
        {
            bool bNeedStopSample = HardChannel.IsNeedGPSStopSample(this.m_nInstrumentType);
            // Only a non-empty queue triggers notification. CalGPSData must run first, or the
            // queued records are dropped unconverted.
            if (m_lststaticbuffer.Count != 0)
            {
                m_lststaticbuffer.Clear();
                for (int nIndex = 0; nIndex < m_DesSignals.Count; nIndex++)
                {
                    m_DesSignals[nIndex].FireDataChangedEvent(bNeedStopSample);
                }
            }
        }

        #endregion

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="node">算法节点</param>
        public override void SaveAlgorithm(System.Xml.XmlElement node)
        {
            base.SaveAlgorithm(node);
            // File name and suffix are saved so LoadDHAlgorithm can restore them in place of the
            // constructor's GUID.
            ExtFun.AddChild(node, "FileName", m_FileName);
            ExtFun.AddChild(node, "FileSuffix", m_FileSuffix);
        }

        /// <summary>
        /// 加载算法
        /// </summary>
        /// <param name="node"></param>
        public override void LoadDHAlgorithm(System.Xml.XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // Read before the base load so the base sees the saved names.
            ExtFun.GetValue(node, "FileName", ref m_FileName);
            ExtFun.GetValue(node, "FileSuffix", ref m_FileSuffix);
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }
        
        public void InitAllSignal()
        {
            // Re-attaches the shared index processor and operator to every GPS signal; Clone calls
            // it after creating the new file.
            for (int nIndex = 0; nIndex < DesSignals.Count; nIndex++)
            {
                GPSSignal signal = DesSignals[nIndex] as GPSSignal;
                if (signal != null)
                {

                    signal.SetDataIndex(m_DataIndexProcess);
                    signal.SetDataOperator(m_DataOperator);
                }
            }
        }

        /// <summary>
        /// 克隆一个算法，用于导入
        /// </summary>
        /// <param name="cloneParentGroup">克隆后算法归属的组</param>
        /// <param name="passparam">传递参数</param>
        /// <returns>克隆后的算法</returns>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            //克隆传递运算结果的算法
            GPSAlgorithm galg = (GPSAlgorithm) base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            // The clone keeps the same file name and suffix but creates a fresh file in
            // strDirectory, then re-links its signals.
            galg.m_FileName = m_FileName;
            galg.m_FileSuffix = m_FileSuffix;
            galg.CreateOrOpenFile(strDirectory, true);
            galg.InitAllSignal();
            return galg;
        }

        public override void CloseFile()
        {
            base.CloseFile();
            // The base close runs first, then the GPS file is closed.
            m_DataOperator.CloseFile();
        }

        public override void DelAllFile()
        {
            base.DelAllFile();
            // The GPS file is deleted only when an operator exists.
            if (m_DataOperator != null)
            {
                m_DataOperator.DelFile();
            }

        }
        public override void LoadDHAlgorithmEx(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            XmlNode item = null;

            // Each DesSignal entry needs the SignalType and SignalName attributes plus seven child
            // nodes; entries lacking any of them are skipped.
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                item = node.ChildNodes[i];
               
                switch (item.Name)
                {
                    case "DesSignal":
                        {
                            XmlNode signaltype = item.Attributes["SignalType"];

                            XmlNode titleNode = item.Attributes["SignalName"];

                            if (signaltype != null && titleNode != null)
                            {
                                int nDesSignalType = ExtFun.ToInt(signaltype.InnerText);

                                XmlNode chnstyle = item.SelectSingleNode("ChannelStyle");
                                XmlNode chngroupid = item.SelectSingleNode("GroupChannelID");
                                XmlNode machineip = item.SelectSingleNode(XML_MACHINEIP);
                                XmlNode channelid = item.SelectSingleNode(XML_CHANNELID);
                                XmlNode maccellid = item.SelectSingleNode("MacCellID");
                                XmlNode tagNode = item.SelectSingleNode("Tag");
                                XmlNode colorNode = item.SelectSingleNode("Color");
                                XmlNode gpstype = item.SelectSingleNode("GPSType");
                                XmlNode maxValueNode = item.SelectSingleNode("MaxScaleValue");
                                XmlNode minValueNode = item.SelectSingleNode("MinScaleValue");
                                XmlNode auotogetscale = item.SelectSingleNode("AutoGetScale");
                                XmlNode modalNode = item.SelectSingleNode("ModalParam");
                                // A default ModalParam is applied when the entry has no ModalParam
                                // node.
                                ModalParam modalparam = new ModalParam();
                                if (modalNode != null)
                                {
                                    modalparam.Load(modalNode);
                                }

                                if (chnstyle != null && chngroupid != null && machineip != null && channelid != null 
                                    && maccellid != null && colorNode != null && gpstype != null)
                                {
                                    Channel_Key chnstr = new Channel_Key();
                                    chnstr.m_strIP = machineip.InnerText;
                                    chnstr.m_nCellID = ExtFun.ToInt(maccellid.InnerText);
                                    chnstr.m_nChannelID = ExtFun.ToInt(channelid.InnerText);
                                    chnstr.m_nChannelStyle = ExtFun.ToInt(chnstyle.InnerText);
                                    chnstr.m_nChannelGroupID = ExtFun.ToInt(chngroupid.InnerText);
                                    int nGpsType = ExtFun.ToInt(gpstype.InnerText);

                                    // Settings are matched by GPS type, not by order; an entry
                                    // with no matching signal is ignored.
                                    Signal sg = FindGPSSignal(nGpsType);
                                    if (sg != null)
                                    {
                                        sg.ChangeSignalName(titleNode.InnerText);
                                        sg.SetColor(ExtFun.ToInt(colorNode.InnerText));
                                        if (tagNode != null)
                                        {
                                            sg.SetSignalDetail(tagNode.InnerText);
                                        }
                                        // The scale is changed only when both scale nodes are
                                        // present, like the optional Tag and AutoGetScale nodes.
                                        if (maxValueNode != null && minValueNode != null)
                                        {
                                            sg.ChangeMaxMinValue(ExtFun.ToFloat(maxValueNode.InnerText), ExtFun.ToFloat(minValueNode.InnerText));
                                        }
                                        if (auotogetscale != null)
                                        {
                                            sg.SetAutoGetScale(ExtFun.ToBool(auotogetscale.InnerText));
                                        }
                                        sg.SetModalParam(modalparam);
                                    }
                                }
                            }
                        }
                        break;
                    // SourceSignal entries need no handling.
                    case "SourceSignal":
                        {
                            
                        }
                        break;
                }
            }
        }

        public override void StopSample()
        {
            // Online, the save-data algorithm owns the file; offline, this instance does.
            GPSAlgorithm ggps = GetSaveDataAlgorithm(true) as GPSAlgorithm;

            //离线计算的时候,取创建的当前算法,如果是在线采集,则是取源头站
            if (!m_IsOnLineStatus)
            {
                ggps = this;
            }

            if (ggps != null)
            {
                // The file length is trimmed and the index reset before the base stop runs.
                ggps.m_DataOperator.ModifyFileLength();
                ggps.m_DataIndexProcess.Reset();
            }
            base.StopSample();
        }

        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            // Counters, queue and position check start fresh for each run.
            m_nSaveIndex = 0;

            m_lststaticbuffer.Clear();
            GPSAlgorithm ggps = GetSaveDataAlgorithm(true) as GPSAlgorithm;
            m_bCheckPos = false;
            if (ggps != null)
            {
                // Fast saving is opened on the owner's operator with the mapped byte count for
                // this run.
                ggps.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                if (sampleinfo.m_IsKeepSample && ggps.DesSignals.Count > 0 && ggps.DesSignals[0].IsContinueSampleMode())
                {
                    // The position check is on only for a kept sample in continuous mode, and only
                    // if GetMaxPos succeeds.
                    m_bCheckPos = ggps.m_DataIndexProcess.GetMaxPos(ggps.m_DataOperator, out m_nPos);
                }
            }
        }

        public override void PrePareRebackData(bool bKeepSample)
        {
            // Same check as PrepareSample, but no file is opened here.
            m_bCheckPos = false;
            m_nPos = 0;
            GPSAlgorithm ggps = GetSaveDataAlgorithm(true) as GPSAlgorithm;
           if (bKeepSample && ggps != null && ggps.DesSignals.Count > 0 && ggps.DesSignals[0].IsContinueSampleMode())
           {
               m_bCheckPos = ggps.m_DataIndexProcess.GetMaxPos(ggps.m_DataOperator, out m_nPos);
           }
        }


        public override void RebackDataEnd()
        {
            GPSAlgorithm ggps = GetSaveDataAlgorithm(true) as GPSAlgorithm;
            if (ggps != null)
            {
                // Resetting the index makes the next read start from a fresh index.
                ggps.m_DataIndexProcess.Reset();
            }
            base.RebackDataEnd();
        }

        public override int GetFileOperatorCount()
        {
            // This algorithm keeps exactly one data file.
            return 1;
        }

        public override void OneInstantSampleEnd()
        {
            GPSAlgorithm ggps = GetSaveDataAlgorithm(true) as GPSAlgorithm;
            if (ggps != null)
            {
                // The index is reset at the end of each instant, so the next instant starts from a
                // fresh index.
                ggps.m_DataIndexProcess.Reset();
            }
        }

        public bool Intercept(float fltSampleFreq, int nInstantIndex, double dbStart, double dbEnd, bool bInner, Action<string> eventstring)
        {
            GPSAlgorithm ga = m_AssicateAlgorithm as GPSAlgorithm;
            if (ga == null)
            {
                return false;
            }

            // The target operator belongs to the associated algorithm, as in DeleteData.
            SourceDataOperator dataOperator = ga.m_DataOperator;
            //写入文件
            return InterceptWriteData(dataOperator, fltSampleFreq, dbStart, dbEnd, eventstring);
        }

        public bool InterceptWriteData(SourceDataOperator dataOperator, float fltSampleFreq, double dbStart, double dbEnd, Action<string> eventstring)
        {
            long pos = 0;
            long count = 0;
            if (!m_DataIndexProcess.ReadTotalDataIndex(m_DataOperator, out pos, out count))
            {
                return false;
            }
            int nParamSize = Marshal.SizeOf(typeof(GPS_PARAM));
            int nActRestBlockBlockCount = 102400;

            long countocol = count / nActRestBlockBlockCount;
            // Bounds are computed as in WriteData: start truncated, end rounded up.
            long nStartCoordIndex = (long)(fltSampleFreq * dbStart); //开始坐标
            long nEndCoordIndex = (long)Math.Ceiling((fltSampleFreq * dbEnd)); //结束坐标
            for (int j = 0; j < countocol; j++)
            {
                byte[] dataSGPS;
                int nsize = m_DataOperator.ReadStaticData(0, pos, nActRestBlockBlockCount, out dataSGPS);

                // The chunks go to ProcessInterceptData instead of ProcessWriteData; reading and
                // chunking are the same.
                ProcessInterceptData(dataOperator, nStartCoordIndex, nEndCoordIndex, nsize, dataSGPS);

                pos = pos + nsize;
            }

            int lastCount = (int)(count % nActRestBlockBlockCount);
            if (lastCount != 0)
            {
                byte[] dataSGPS;
                int nsize = m_DataOperator.ReadStaticData(0, pos, lastCount, out dataSGPS);

                ProcessInterceptData(dataOperator, nStartCoordIndex, nEndCoordIndex, nsize, dataSGPS);
            }
            return true;
        }
    }
}
