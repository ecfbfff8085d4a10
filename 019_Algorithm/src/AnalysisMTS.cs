/*
 * Records acquisition samples, each made of per-channel voltage values, a sample status record and
 * optional status strings for the selected MTS IDs, and serves them back for display and playback.
 * When offline it keeps three files in one directory: a voltage file handled by
 * SourceDataOperator, an .mts file of status strings, and a sample-status file. When online,
 * AddDHSampleData parses incoming buffers, writes them through the analysis returned by
 * GetSaveDataAnalysis, converts the values and pushes them into an in-memory OnlineDataManage
 * buffer, then raises events. The channel list comes from the time analysis (or the voltage file
 * header), and MTSLinkSourceSignal must map it to TimeSignal objects before any conversion can use
 * them. All reads are clipped to m_nTotalDataCount, which CalTotalDataCount derives from file
 * sizes on load and SaveDataToFile advances while recording.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObdeVio;
using System.Xml;
using System.IO;
using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// MTS平台序列化存储与显示
    /// </summary>
    public class AnalysisMTS : Analysis
    {
        /// <summary>
        /// 数据发生变化（如果在接收数据时则在线保存的文件也要变化）
        /// </summary>
        public event EventHandler<MTSDataChangedEventArgs> EventDataChanged;
        /// <summary>
        /// Raised by AddRealSampleData after the latest single reading has been replaced; it is
        /// invoked with null event args.
        /// </summary>
        public event EventHandler<EventArgs> EventRealDataChanged;
        /// <summary>
        /// 数据模式发生变化
        /// </summary>
        public event Action EventDataModeChanged;
        /// <summary>
        /// 筛选的状态ID发生变化
        /// </summary>
        public event Action EventSelMTSIDChanged;
        /// <summary>
        /// 实时的采集数据条件
        /// </summary>
        private PlaneTrigCondition m_Condition = new PlaneTrigCondition();
        /// <summary>
        /// In-memory buffer of recorded samples plus the latest real-time reading; GetBufferInfo on
        /// it gives the buffer start position and count that AddDHSampleData turns into a file
        /// position.
        /// </summary>
        private OnlineDataManage m_OnlineData = new OnlineDataManage();
        /// <summary>
        /// MachineID、GroupID、chnid、signaltype
        /// </summary>
        private Dictionary<Chn_StoreInfo, TimeSignal> m_DicKeys = new Dictionary<Chn_StoreInfo, TimeSignal>();
        /// <summary>
        /// Reverse of m_DicKeys; it is used to find the stored channel of a repair signal, so that
        /// the repair channel's raw value can be located in a sample.
        /// </summary>
        private Dictionary<TimeSignal, Chn_StoreInfo> m_DicSignalKeys = new Dictionary<TimeSignal, Chn_StoreInfo>();
        /// <summary>
        /// 根据信号获取对应的数据下标
        /// </summary>
        private Dictionary<Signal, int> m_DicDataIndex = new Dictionary<Signal,int>();
        /// <summary>
        /// 所有数据的统计个数
        /// </summary>
        private long m_nTotalDataCount = 0;
        /// <summary>
        /// 备份文件的名称
        /// </summary>
        private string m_strMTSStatusFileName = "MTSStatus";   // MTS文件名	
        /// <summary>
        /// Each path is built as directory + name + suffix, for example "MTSStatus.mts" and
        /// "SampleStatus.stu" inside the analysis directory.
        /// </summary>
        private string m_strMTSStatusFileSuffix = ".mts";      // MTS文件后缀 
        private string m_strSampleStatusFileName = "SampleStatus";  // 样品状态文件名	
        private string m_strSampleStatusFileSuffix = ".stu";   // 样品状态文件后缀 

        /// <summary>
        /// The voltage file name and suffix are passed separately to SourceDataOperator.OpenFile
        /// rather than joined here.
        /// </summary>
        private string m_strDHDataFileName = "DHData"; //'电压文件名	
        private string m_strDHDataFileSuffix = ".dat"; //电压文件后缀 

        /// <summary>
        /// Voltage file accessor, configured in CreateOrOpenDHDataFile with 4-byte elements and one
        /// value per channel in m_MacChns for each sample.
        /// </summary>
        SourceDataOperator m_DHDataFile = new SourceDataOperator();
        /// <summary>
        /// Channel store infos in a fixed order: the list position is what m_DicDataIndex records,
        /// while each entry's m_DataIndex locates its value inside one sample's float block. The
        /// list is filled from the time analysis when online or sampling, and from the voltage file
        /// header when an existing file is opened.
        /// </summary>
        List<Chn_StoreInfo> m_MacChns = new List<Chn_StoreInfo>();
        /// <summary>
        /// Cleared by ReadDHDataFileHeader when the existing header layout differs from the one
        /// this code would produce; while false, SaveDHDataFileHeader returns without writing
        /// anything.
        /// </summary>
        private bool m_bWriteHead = true;

        /// <summary>
        /// Number of samples already in the file that are kept when a new sample run starts; it is
        /// added to buffer positions to form file positions and subtracted again for
        /// EventDataChanged.
        /// </summary>
        private long m_KeepCount = 0; //保留过程数据之前在缓存中的个数
        /// <summary>
        /// MTS文件
        /// </summary>
        FileStream m_MTSFile;
        /// <summary>
        /// Holds a 4-byte flag followed by fixed-size CMTSSampleStatus records; this stream and
        /// m_MTSFile are only opened when not online.
        /// </summary>
        FileStream m_SampleStatusFile;

        public AnalysisMTS()
        {
            m_AnalysisMethodType = "BE2BAE12-A7F0-4F71-909D-64003DD06C92";
        }

        public override string GetFileName()
        {
            return "AnalysisMTS";
        }
        /// <summary>
        /// Looks up the time analysis by its identifier and casts it with "as", so the result is
        /// null if that analysis is not an AnalysisTime; callers use it directly, so the time
        /// analysis must exist.
        /// </summary>
        private AnalysisTime GetTimeAnalysis()
        {
            Analysis iAnalysis = m_AnalysisManage.GetAnalysisByCreate("437EBEBE-DD9B-4F54-96AC-752878ED376B");
            AnalysisTime iTime = iAnalysis as AnalysisTime;
            return iTime;
        }
        /// <summary>
        /// 根据源信号查询所有MTS数据通道的信号
        /// </summary>
        /// <param name="sourceSignal">[in]</param>
        /// <param name="signal">[out]</param>
        /// <returns></returns>
        public bool FindSourceSignal(Signal sourceSignal,out Signal signal)
        {
            // Returns false either when no stored channel matches the signal's four keys, or when
            // the channel matched but MTSLinkSourceSignal has not linked a TimeSignal to it.
            signal = null;
            Chn_StoreInfo sChn;
            if (this.FindChnStoreBaseSignal(sourceSignal, out sChn))
            {
                if (!m_DicKeys.ContainsKey(sChn))
                    return false;
            }
            else
            {
                return false;
            }
            signal = m_DicKeys[sChn];
            return true;
        }
        /// <summary>
        /// 根据信号关键字查询所在的数据索引
        /// </summary>
        /// <param name="signal">[in]</param>
        /// <param name="nIndex">[out]</param>
        /// <returns></returns>
        public bool FindSignalDataIndex(Signal signal, out int nIndex)
        {
            // The index returned is the channel's position in m_MacChns as recorded by
            // MTSLinkSourceSignal, not its m_DataIndex.
            nIndex = 0;
            if (!m_DicDataIndex.ContainsKey(signal))
                return false;
            nIndex = m_DicDataIndex[signal];
            return true ;
        }

        /// <summary>
        /// Linear scan that takes the first entry in m_MacChns whose signal type, channel group,
        /// machine and machine channel all equal the signal's; when nothing matches, chnInfo stays
        /// at its default value and the result is false.
        /// </summary>
        private bool FindChnStoreBaseSignal(Signal sourceSignal, out Chn_StoreInfo chnInfo)
        {
            int nType = sourceSignal.GetSignalType();
            int nGrupChannelID = sourceSignal.GetChannelGroupID();
            int nMachineID = sourceSignal.GetMachineID();
            int nMacchnID = sourceSignal.GetMacChnID();
            chnInfo = default(Chn_StoreInfo);
            bool bFind = false;
            for (int i = 0; i < this.m_MacChns.Count; i++)
            {
                if (this.m_MacChns[i].m_SignalType == nType && this.m_MacChns[i].m_GroupChannelID == nGrupChannelID && this.m_MacChns[i].m_MachineID == nMachineID && this.m_MacChns[i].m_MacChnID == nMacchnID)
                {
                    bFind = true;
                    chnInfo = this.m_MacChns[i];
                    break;
                }
            }
            return bFind;
        }
        /// <summary>
        /// 获取采集条件
        /// </summary>
        /// <returns></returns>
        public PlaneTrigCondition GetTrigCondition()
        {
            return m_Condition;
        }

        #region -------------------Analysis 重载函数-------------------

        public override Group CreateGroup(int grouptype)
        {
            // This analysis creates no groups; every group type yields null.
            return null;
        }
        
        public override void PrepareSample(Sample_Info sampleInfo)
        {
            // Online runs refresh the channel list from the time analysis and relink signals
            // before recording, so that conversions in AddDHSampleData use the current channels.
            if (m_IsOnLine)
            {
                AnalysisTime iTime = GetTimeAnalysis();
                this.m_MacChns = iTime.GetAllTimeSignalStoreInfo();

                MTSLinkSourceSignal();

                // Keeping the sample makes new writes follow existing data: with 500 samples
                // already counted, the first new sample is written at buffer position + buffer
                // count + 500.
                if (sampleInfo.m_IsKeepSample)
                {
                    this.m_KeepCount = this.m_nTotalDataCount;
                }
                else
                {
                    this.m_KeepCount = 0;
                }
                this.m_OnlineData.Reset();
            }
            base.PrepareSample(sampleInfo);
        }
        public override void StopSample()
        {
            base.StopSample();
            AnalysisMTS iSaveData = (AnalysisMTS)GetSaveDataAnalysis();
        }
        public override bool SaveAnaLysis(XmlElement node)
        {
            // The condition is written into the same node that LoadAnalysis later passes to
            // m_Condition.Load.
            m_Condition.Save(node);
            return base.SaveAnaLysis(node);
        }

        public override bool LoadAnalysis(string parentDir, XmlNode node, bool isNew,bool isOnLine)
        {
            bool bSuccess = base.LoadAnalysis(parentDir, node, isNew, isOnLine);
            // The files are opened after the base load and before the condition is loaded;
            // CalTotalDataCount runs last because it needs the open streams, the channel list read
            // from the voltage header, and the selected-ID count.
            this.CreateOrOpenFile(parentDir, isNew);
            this.m_Condition.Load(node);

            this.CalTotalDataCount();

            return bSuccess;
        }
        public override void CloseAllFile()
        {
            // Closes the voltage file and whichever of the two status streams were opened; both
            // streams stay null when online.
            base.CloseAllFile();
            this.m_DHDataFile.CloseFile();
            if (m_MTSFile != null)
            {
                m_MTSFile.Close();
            }
            if (m_SampleStatusFile != null)
            {
                m_SampleStatusFile.Close();
            }
        }
        /// <summary>
        /// Derives the sample count as the smallest count that all three files can fully supply.
        /// Example: with 2 selected IDs, an MTSChn of 40 bytes and an MTSData of 20 bytes, an .mts
        /// length of 8+80+400 gives (488-8-80)/(2*20) = 10 rows. With 3 channels, 120 bytes of
        /// voltage data past the header also give 10 samples, so the total is 10 as long as the
        /// status file holds at least 10 records.
        /// </summary>
        private void CalTotalDataCount()
        {
            // Online instances have no status streams, so the count is left as it is.
            if (m_IsOnLine) 
                return;
            int nCount = 0;
            int nExistSize = Marshal.SizeOf(typeof(MTSChn));
            int nSize = Marshal.SizeOf(typeof(MTSData));
            //根据MTS电压文件的大小计算个数
            int nMTSDataChnCount = this.m_Condition.m_SelMTSID.Count;
            int nlong = 0;
            // With no selected IDs the .mts file holds no data rows, so it places no limit, and
            // only the status file count is used.
            if (nMTSDataChnCount != 0)
            {
                nlong = (int)(this.m_MTSFile.Length - 8 - nExistSize * nMTSDataChnCount) / (nMTSDataChnCount * nSize);
            }
            //根据样品状态文件的大小计算个数
            nSize = Marshal.SizeOf(typeof(CMTSSampleStatus));
            // The status file count is (length minus the 4-byte flag) divided by the record size.
            int nStatus = (int)(this.m_SampleStatusFile.Length - 4) / nSize;
            if (nlong != 0)
            {
                nCount = (nlong > nStatus) ? nStatus : nlong;
            }
            else
            {
                nCount = nStatus;
            }
            this.m_nTotalDataCount = nCount;

            long filelong;
            int totalNum = 0;
            if (this.m_DHDataFile.GetFileSizeLeaveHeaderSize(out filelong))
            {
                int signalCount = m_MacChns.Count;
                // A zero channel count is treated as 1 so the division below cannot divide by
                // zero.
                if (signalCount <= 0)
                    signalCount = 1;
                // Each sample in the voltage file takes one 4-byte float per channel.
                totalNum = (int)filelong / (signalCount * 4);
            }
            this.m_nTotalDataCount = (totalNum < nCount) ? totalNum : nCount;
        }
        /// <summary>
        /// 由于采集卡变化，通道个数可能增加或减少，需要重新关联源信号
        /// </summary>
        public override bool RepalceSourceSignalAfterOpenRun(ILookupSignal iFind)
        {
            // Relinks the stored channels to the signals that the time analysis now exposes, then
            // lets the base class replace its own source signals.
            MTSLinkSourceSignal();
            return base.RepalceSourceSignalAfterOpenRun(iFind);
        }

        public override Analysis Clone(PassParam passParam, string parentDir, bool isNew)
        {
            // The clone gets its own copy of the condition and a fresh channel list from the time
            // analysis before its files are opened, so a new voltage header records the current
            // channel count.
            AnalysisMTS pNew = (AnalysisMTS)base.Clone(passParam, parentDir, isNew);
            //拷贝条件
            AnalysisTime iAna = GetTimeAnalysis();
            pNew.m_Condition = this.m_Condition.Clone();
            pNew.m_MacChns = iAna.GetAllTimeSignalStoreInfo();
            pNew.CreateOrOpenFile(parentDir, isNew);
            return pNew;
        }
        public override void ReplaceSourceSignalAfterClone(Dictionary<string,Signal> signals)
        {
            base.ReplaceSourceSignalAfterClone(signals);
            // After the base class swaps in the cloned signals, the dictionaries are rebuilt
            // against them.
            MTSLinkSourceSignal();
        }

        /// <summary>
        /// For every stored channel, asks the time analysis for the matching signal and records it
        /// both ways together with its list position. Results that are not TimeSignal are skipped.
        /// Entries are only added or overwritten here, never removed.
        /// </summary>
        private void MTSLinkSourceSignal()
        {
            AnalysisTime iAna = GetTimeAnalysis();
            Signal signal;
            TimeSignal storeSignal = null;
            for (int i = 0; i < this.m_MacChns.Count; i++)
            {
                signal = iAna.FindSignalBaseChnKey(this.m_MacChns[i]);
                storeSignal = signal as TimeSignal;
                if (storeSignal != null)
                {
                    m_DicKeys[this.m_MacChns[i]] = storeSignal;
                    m_DicSignalKeys[storeSignal] = m_MacChns[i];
                    m_DicDataIndex[storeSignal] = i;
                }
            }
        }
        #endregion

        #region -------------数据文件读取写入-----------

        /// <summary>
        /// The voltage file is handled first; when an existing file is opened, its header replaces
        /// m_MacChns. All three helpers return at once when online.
        /// </summary>
        private void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            this.CreateOrOpenDHDataFile(strDirectory, bCreate);
            this.CreateMTSStatusFile(strDirectory, bCreate);
            this.CreateSampleStatusFile(strDirectory, bCreate);
        }
        /// <summary>
        /// With bCreate the file is created or truncated; otherwise opening is tried first, and
        /// creation is the fallback if opening throws. If creation also fails, the error is logged
        /// and null is returned, which the header routines check for.
        /// </summary>
        private FileStream OpenOrCreateFile(string filePath, bool bCreate)
        {
            FileStream file = null;
            try
            {
                if (bCreate)
                    file = new FileStream(filePath, FileMode.Create);
                else
                {
                    try
                    {
                        file = new FileStream(filePath, FileMode.Open);
                    }
                    catch (Exception)
                    {
                        file = new FileStream(filePath, FileMode.Create);
                    }
                }
            }
            catch (Exception e)
            {
                Utility.WriteLog("CreateFile Error" + e.Message + e.Source, ObdeVio.Utility.LogLevel.Error);
                if(file!=null)
                    file.Close();
                file = null;
            }
            return file;
        }
        /// <summary>
        /// 保存数据信息
        /// </summary>
        /// <param name="savepos">保存位置</param>
        /// <param name="lstData">数据信息</param>
        private void SaveDataToFile(long savepos, List<OneSampleData> lstData)
        {
            // Writes go to the analysis returned by GetSaveDataAnalysis, not to this instance.
            // Both instances then set their total to the end of the written block, for example
            // savepos 100 with 5 items gives 105, so reads on either side are clipped to the new
            // end.
            AnalysisMTS iSaveData = (AnalysisMTS)GetSaveDataAnalysis();
            if(iSaveData == null) 
                return;
            iSaveData.SaveSampleSatatusToFile(savepos, lstData);
            iSaveData.SaveMTSStatusToFile(savepos, lstData);
            iSaveData.m_nTotalDataCount = savepos + lstData.Count;
            m_nTotalDataCount = savepos + lstData.Count;
        }

        /// <summary>
        /// 保存Dh电压数据
        /// </summary>
        /// <param name="savepos">保存位置</param>
        /// <param name="count">保存个数</param>
        /// <param name="point">保存缓冲区指针</param>
        private void SaveSampleDataToFile(long savepos, int count, IntPtr point)
        {
            // Voltage data are likewise written into the save-data analysis's file; a null save
            // analysis drops the write silently.
            AnalysisMTS iSaveData = (AnalysisMTS)GetSaveDataAnalysis();
            if (iSaveData == null) 
                return;
            iSaveData.SaveDHDataToFile(savepos,count,point);
        }
        #region -------MTSStatus表相关API------
        /// <summary>
        /// 创建mts文件
        /// </summary>
        /// <param name="strDirectory">路径</param>
        /// <param name="bCreate">create or open</param>
        private void CreateMTSStatusFile(string strDirectory, bool bCreate)
        {
            // Online instances keep no .mts stream.
            if (m_IsOnLine) 
                return;
            if (m_MTSFile != null)
            {
                m_MTSFile.Close();
                m_MTSFile = null;
            }
            // The path is joined with a backslash separator, which is added only when the
            // directory lacks one.
            if (!strDirectory.EndsWith("\\"))
                strDirectory = string.Format("{0}\\", strDirectory);
            string strPath = strDirectory + this.m_strMTSStatusFileName + this.m_strMTSStatusFileSuffix;
            this.m_MTSFile = this.OpenOrCreateFile(strPath, bCreate);
            if (bCreate)
            {
                this.SaveMTSFileHeader();
            }
            else
            {
                this.ReadMTSFileHeader();
            }
        }
        /// <summary>
        /// 保存mts文件文件头
        /// </summary>
        private void SaveMTSFileHeader()
        { 
           // Header layout: a 4-byte flag of 1, a 4-byte count of selected IDs, then that many
           // marshalled MTSChn structures. Data rows therefore start at 8 + count *
           // sizeof(MTSChn), the offset that the save and read methods and CalTotalDataCount all
           // use.
           if(m_MTSFile == null)
               return;
           int nFlag = 1;
           //标识
            byte[] data = BitConverter.GetBytes(nFlag);
            m_MTSFile.Seek(0, SeekOrigin.Begin);
            m_MTSFile.Write(data, 0, 4);
            //写入选择个数
            int count = m_Condition.m_SelMTSID.Count;
            data = BitConverter.GetBytes(count);
            m_MTSFile.Write(data, 0, 4);
            //写入选择的MTSID
            int nSize = Marshal.SizeOf(typeof(MTSChn));
            byte[] bytes = new byte[count * nSize];
            for (int i = 0; i < count; i++)
            {
                // Each selected ID is serialized into its own slot, i * nSize, of one buffer, and
                // the buffer is written in a single call.
                ObjectBytesMutualConvert.ObjectToBytes(m_Condition.m_SelMTSID[i], i * nSize, bytes);
            }
            m_MTSFile.Write(bytes, 0, count * nSize);
           
        }
        /// <summary>
        /// 读取MTS文件中MTSID信息
        /// </summary>
        private void ReadMTSFileHeader()
        {
            // Rebuilds m_Condition.m_SelMTSID from the file header, so the selected IDs match the
            // layout of the rows already stored.
            if(m_MTSFile == null)
                return;
            byte[] header = new byte[4];
            m_MTSFile.Seek(0,SeekOrigin.Begin);
            m_MTSFile.Read(header, 0, 4);
            int nFlag = System.BitConverter.ToInt32(header,0);
            m_MTSFile.Read(header, 0, 4);

            int count = System.BitConverter.ToInt32(header, 0);
            // The list is cleared before the IDs from the file are added, so entries are not
            // duplicated.
            m_Condition.m_SelMTSID.Clear();

            int nSize = Marshal.SizeOf(typeof(MTSChn));
            byte[] bytes = new byte[nSize];
            for (int i = 0; i < count; i++)
            {
                int nUse = m_MTSFile.Read(bytes, 0, nSize);
                MTSChn mtchn = (MTSChn)ObjectBytesMutualConvert.BytesToObject(bytes, 0, nSize, typeof(MTSChn));
                m_Condition.m_SelMTSID.Add(mtchn);
            }
            
        }
        /// <summary>
        /// 保存MTS信息到文件
        /// </summary>
        private void SaveMTSStatusToFile(long savepos, List<OneSampleData> lstData)
        {
            // Lays out one row per sample with one MTSData per selected ID, marshalling each
            // string through a single unmanaged buffer into a contiguous byte array. Each sample's
            // m_MTSStatus must hold at least mtsdatachncount entries; PickMTSStatus guarantees
            // exactly that many when any ID is selected.
            int nMTSExistSize = Marshal.SizeOf(typeof(MTSChn));
            int nMTSDataSize = Marshal.SizeOf(typeof(MTSData));
            int mtsdatachncount = this.m_Condition.m_SelMTSID.Count;
            int nPerLen = lstData.Count * mtsdatachncount * nMTSDataSize;
            byte[] data = new byte[nPerLen];
            IntPtr pMTSData = Marshal.AllocHGlobal(nMTSDataSize);
            MTSData mdata;
            for (int j = 0; j < lstData.Count; j++)
            {
                for (int i = 0; i < mtsdatachncount; i++)
                {
                    mdata.m_MTSData = lstData[j].m_MTSStatus[i];
                    Marshal.StructureToPtr(mdata, pMTSData, false);
                    Marshal.Copy(pMTSData, data, j * mtsdatachncount * nMTSDataSize + i * nMTSDataSize, nMTSDataSize);
                }
            }
            Marshal.FreeHGlobal(pMTSData);
            // Row offset example: with 2 IDs, 40-byte MTSChn and 20-byte MTSData, sample 7 starts
            // at 8 + 80 + 7*40 = 368.
            m_MTSFile.Seek(8 + nMTSExistSize * mtsdatachncount + savepos * nMTSDataSize * mtsdatachncount, SeekOrigin.Begin);
            m_MTSFile.Write(data, 0, nPerLen);
        }
        /// <summary>
        /// 从文件读取MTS信息
        /// </summary>
        /// <param name="pos">起始位置</param>
        /// <param name="count">个数,对于筛选的MTSID，只返回一组数据 SSIGID有效</param>
        /// <param name="lstMTSStatus">返回的列表（MTSStatus可能为空）</param>
        public int ReadMTSStatusFromFile(long pos,int count,out List<string[]> lstMTSStatus,string SSIGID="")
        {
            // Clips the requested range to m_nTotalDataCount and returns the number of whole rows
            // actually read. Without SSIGID each row returns all columns; with SSIGID each row
            // returns a one-element array that stays null if no selected ID matches.
            lstMTSStatus =new List<string[]>();
            if (pos < 0)
                pos = 0;
            if (pos + count > this.m_nTotalDataCount)
                count =(int)(this.m_nTotalDataCount - pos);

            int nMTSExistSize = Marshal.SizeOf(typeof(MTSChn));
            int nMTSDataSize = Marshal.SizeOf(typeof(MTSData));
            int allmtssigcount = this.m_Condition.m_SelMTSID.Count;
            // Returns 0 rows when no IDs are selected; ReadDataFromFile treats 0 as having no
            // status strings.
            if (allmtssigcount == 0)
                return 0;
            byte[] data = new byte[nMTSDataSize * allmtssigcount * count];
            m_MTSFile.Seek(8 + nMTSExistSize * allmtssigcount + pos * nMTSDataSize * allmtssigcount, SeekOrigin.Begin);
            int nUse=m_MTSFile.Read(data, 0, nMTSDataSize * allmtssigcount * count);
            // A short read at the end of the file yields fewer rows; a partial trailing row is
            // dropped by the integer division.
            int readCount = nUse/ (nMTSDataSize * allmtssigcount);
            IntPtr pMTSData = Marshal.AllocHGlobal(nMTSDataSize);
            MTSData mdatachn;
            string[] mtsstatus;
            for (int i = 0; i < readCount; i++)
            {
                if (string.IsNullOrEmpty(SSIGID))
                {
                    mtsstatus = new string[allmtssigcount];
                    for(int j=0;j<allmtssigcount;j++)
                    {
                        mdatachn = (MTSData)ObjectBytesMutualConvert.BytesToObject(data, i * nMTSDataSize * allmtssigcount + j * nMTSDataSize, nMTSDataSize, typeof(MTSData));
                        mtsstatus[j] = mdatachn.m_MTSData;
                    }
                    lstMTSStatus.Add(mtsstatus);
                }
                else
                {
                    mtsstatus = new string[1];
                    for (int j = 0; j < allmtssigcount; j++)
                    {
                        if (m_Condition.m_SelMTSID[j].m_SIGID == SSIGID)
                        {
                            mdatachn = (MTSData)ObjectBytesMutualConvert.BytesToObject(data, i * nMTSDataSize * allmtssigcount + j * nMTSDataSize, nMTSDataSize, typeof(MTSData));
                            mtsstatus[0] = mdatachn.m_MTSData;
                            break;
                        }
                    }
                    lstMTSStatus.Add(mtsstatus);
                }
            }
            Marshal.FreeHGlobal(pMTSData);//释放非托管内存空间
            return readCount;
        }
        #endregion
        #region ---样品记录相关API---
        /// <summary>
        /// 创建样品状态文件
        /// </summary>
        /// <param name="strDirectory">文件路径</param>
        /// <param name="bCreate">create or open</param>
        private void CreateSampleStatusFile(string strDirectory, bool bCreate)
        {
            // Online instances keep no sample-status stream.
            if (m_IsOnLine) 
                return;
            if(m_SampleStatusFile !=null)
            {
                m_SampleStatusFile.Close();
                m_SampleStatusFile=null;
            }
            if (!strDirectory.EndsWith("\\"))
                strDirectory = string.Format("{0}\\", strDirectory);
            string strPath = strDirectory + this.m_strSampleStatusFileName + this.m_strSampleStatusFileSuffix;
            this.m_SampleStatusFile = this.OpenOrCreateFile(strPath, bCreate);
            if (bCreate)
            {
                this.SaveSampleStatusFileHeader();
            }
            else
            {
                this.ReadSampleStatusFileHeader();
            }
        }
        /// <summary>
        /// 保存样本状态自定义文件信息
        /// </summary>
        private void SaveSampleStatusFileHeader()
        {
            // The sample-status header is only the 4-byte flag, so record n starts at byte 4 + n *
            // record size.
            if(m_SampleStatusFile == null)
                return;
            int nFlag = 1;
            //标识
            byte[] data = BitConverter.GetBytes(nFlag);
            m_SampleStatusFile.Seek(0, SeekOrigin.Begin);
            m_SampleStatusFile.Write(data, 0, 4);
        }

        private void ReadSampleStatusFileHeader()
        {
            
        }
        /// <summary>
        /// 保存样本状态到文件
        /// </summary>
        /// <param name="savepos"></param>
        /// <param name="lstData"></param>
        private void SaveSampleSatatusToFile(long savepos, List<OneSampleData> lstData)
        { 
            // Marshals every sample's status through one unmanaged buffer into a contiguous block,
            // then writes it at 4 + savepos * record size; for example, with 32-byte records,
            // savepos 10 writes at byte 324.
            int nExitSize=Marshal.SizeOf(typeof(CMTSSampleStatus));
            int nPerLen=lstData.Count*nExitSize;
            byte[] data=new byte[nPerLen];
            IntPtr pMTSSampleStatus=Marshal.AllocHGlobal(nExitSize);
            for(int i=0;i<lstData.Count;i++)
            {
                Marshal.StructureToPtr(lstData[i].m_SampleStatus, pMTSSampleStatus, false);
                Marshal.Copy(pMTSSampleStatus, data,i* nExitSize,nExitSize);
            }
            Marshal.FreeHGlobal(pMTSSampleStatus);
            m_SampleStatusFile.Seek(4+savepos*nExitSize,SeekOrigin.Begin);
            m_SampleStatusFile.Write(data, 0, nPerLen);
        }
        /// <summary>
        /// 从文件中读取样品信息
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="count"></param>
        /// <param name="lstSampleStatus"></param>
        public int ReadSampleStatusFromFile(long pos,int count, out CMTSSampleStatus[] lstSampleStatus)
        {
            // Clips the range to m_nTotalDataCount and returns only whole records read; the output
            // array length equals the returned count.
            if (pos < 0)
                pos = 0;
            if (pos + count > this.m_nTotalDataCount)
                count = (int)(this.m_nTotalDataCount - pos);

            int nExitSize = Marshal.SizeOf(typeof(CMTSSampleStatus));
            byte[] data = new byte[nExitSize * count];
            m_SampleStatusFile.Seek(4 + pos * nExitSize, SeekOrigin.Begin);
            int nUse=m_SampleStatusFile.Read(data, 0, nExitSize*count);
            int nReadCount=nUse/nExitSize;
            lstSampleStatus = new CMTSSampleStatus[nReadCount];
            IntPtr pMTSSampleStatus = Marshal.AllocHGlobal(nExitSize);
            for (int i = 0; i < nReadCount; i++)
            {
                lstSampleStatus[i] = (CMTSSampleStatus)ObjectBytesMutualConvert.BytesToObject(data, i* nExitSize, nExitSize, typeof(CMTSSampleStatus));
            }
            Marshal.FreeHGlobal(pMTSSampleStatus);//释放非托管内存空间
            data = null;
            return nReadCount;
        }

        #endregion
        #region --------MTS 数据管理-----------

        /// <summary>
        /// The voltage file is configured with the current channel count. When an existing file is
        /// opened, its header replaces m_MacChns, so SetParam is repeated with the loaded count.
        /// When the file is created, a header describing the current channels is written.
        /// </summary>
        private void CreateOrOpenDHDataFile(string strDirectory, bool bCreate)
        {
            if (m_IsOnLine) 
                return;
            MTSDataCollect pCallback = new MTSDataCollect();
            pCallback.m_Analysis = this;
            this.m_DHDataFile.SetParam(pCallback, 4, 1024, 1000, this.m_MacChns.Count, 0);
            this.m_DHDataFile.OpenFile(strDirectory, this.m_strDHDataFileName, m_strDHDataFileSuffix, bCreate, false, true);
            if (bCreate)
            {
                this.SaveDHDataFileHeader(0);
            }
            else
            {
                this.ReadDHDataFileHeader();
                this.m_DHDataFile.SetParam(pCallback, 4, 1024, 1000, this.m_MacChns.Count, 0);
            }
        }

        /// <summary>
        /// Reads the fixed head first; a short read leaves m_MacChns empty and still returns true.
        /// The file's offset and per-channel record size are compared with what this code would
        /// produce for the same count, and any mismatch clears m_bWriteHead. With a valid flag, the
        /// data offset is taken from the file, and the channel records are decoded using the file's
        /// own record size.
        /// </summary>
        private bool ReadDHDataFileHeader()
        {
            m_MacChns.Clear();
            FileHeadInfo head = new FileHeadInfo();
            int nHeadSize = Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] headdata = new byte[nHeadSize];
            int len = m_DHDataFile.ReadHeadData(headdata, 0, nHeadSize);
            if (len != nHeadSize)
                return true;
            head = ObjectBytesMutualConvert.BytesToObject(headdata, 0, nHeadSize, head.GetType()) as FileHeadInfo;
            int nsignalsize = Marshal.SizeOf(typeof(Chn_StoreInfo));
            FileHeadInfo prehead = new FileHeadInfo();
            prehead.SetSignalHeaderSize(head.GetCount(), nsignalsize, 1);
            if (prehead.GetOffset() > head.GetOffset())
            {
                m_bWriteHead = false;
            }
            if (head.GetSignalHeaderSize() > nsignalsize)
            {
                m_bWriteHead = false;
            }
            if (head != null && head.IsFlagCorrect())
            {
                m_DHDataFile.SetFileHeadSize(head.GetOffset());
                byte[] content = new byte[head.GetSignalHeaderSize() * head.GetCount()];
                m_DHDataFile.ReadHeadData(content, head.GetHeadInfoSize(), content.Length);
                for (int i = 0; i < head.GetCount(); i++)
                {
                    Chn_StoreInfo one = (Chn_StoreInfo)ObjectBytesMutualConvert.BytesToObject(content, head.GetSignalHeaderSize() * i, head.GetSignalHeaderSize(), typeof(Chn_StoreInfo));
                    m_MacChns.Add(one);
                }
            }
            return true;
        }
        /// <summary>
        /// Writes the channel records first, directly after the fixed head at offset data.Length,
        /// then the fixed head at offset 0, and then flushes. The data offset is also set on the
        /// accessor so that sample writes start after the header.
        /// </summary>
        private void SaveDHDataFileHeader(int bCorectSaveFlag)
        {
            if (m_bWriteHead == false)
                return;
            FileHeadInfo head=new FileHeadInfo();
            int nsignalsize = Marshal.SizeOf(typeof(Chn_StoreInfo));
            head.SetSignalHeaderSize(m_MacChns.Count, nsignalsize, bCorectSaveFlag);
            this.m_DHDataFile.SetFileHeadSize(head.GetOffset());
            byte[] data = ObjectBytesMutualConvert.ObjectToBytes(head); 
            byte[] content = new byte[m_MacChns.Count * head.GetSignalHeaderSize()];
            for (int i = 0;i< m_MacChns.Count;i++)
            {
                ObjectBytesMutualConvert.ObjectToBytes(m_MacChns[i],i* head.GetSignalHeaderSize(),content);
            }
            this.m_DHDataFile.WriteHeadData(data.Length, content, 0, content.Length);
            this.m_DHDataFile.WriteHeadData(0, data, 0, data.Length);
            this.m_DHDataFile.Flush();
        }
        /// <summary>
        /// 保存数据到文件
        /// </summary>
        /// <param name="savepos"></param>
        /// <param name="count"></param>
        /// <param name="point"></param>
        private void SaveDHDataToFile(long savepos, int count, IntPtr point)
        {
            // Passes the raw float block at point to the voltage file at sample position savepos;
            // AddDHSampleData calls this with one sample at a time.
            this.m_DHDataFile.SaveSerialData(0, savepos, count, point, 0);
        }

        /// <summary>
        /// 从文件读指定通道的数据
        /// </summary>
        /// <param name="dataIndex"></param>
        /// <param name="pos"></param>
        /// <param name="count"></param>
        /// <param name="lstData"></param>
        /// <returns></returns>
        private int ReadDHDataFromFile(int dataIndex, long pos, int count, out float[] lstData)
        {
            // Reads in chunks of under 1 MB. With 8 channels, nMaxCount = 1048576/8/4 = 32768
            // samples, so 70000 samples take 3 chunks and the last one reads 70000 % 32768 = 4464.
            // dataIndex -1 returns all channels interleaved per sample; any other value returns
            // one channel. Reading stops early when a chunk returns nothing, and the total of
            // values reported is returned.
            if (this.m_MacChns.Count == 0)
            {
                lstData = new float[0];
                return 0;
            }
            if (pos < 0)
                pos = 0;
            if (pos + count > this.m_nTotalDataCount)
                count = (int)(this.m_nTotalDataCount - pos);
            
            int nTotal=m_MacChns.Count * count;
            int nMaxSize = 1024 * 1024;
            int nMaxCount = nMaxSize / m_MacChns.Count/4;//每次读的数据大小要小于1M
            int nMaxNum = count/nMaxCount; 
            if(count%nMaxCount!=0)
                nMaxNum++;
         
            // The buffer is sized for all channels interleaved, or for one value per sample when a
            // single channel is read.
            if(dataIndex==-1)//表示所有通道的数据
            {
                lstData = new float[m_MacChns.Count * count];
            }
            else//一个通道
            {
                lstData = new float[count];
            }
            int nTotalRead=0;
            int tmpmaxCount = nMaxCount;
            for (int i = 0; i < nMaxNum;i++)
            {
                if (i == nMaxNum - 1)
                {
                    if (count % nMaxCount != 0)
                    {
                        tmpmaxCount = count % nMaxCount;
                    }
                }
                // Each chunk starts i * nMaxCount samples after pos and is stored at destination
                // offset i * nMaxCount.
                int nread = this.m_DHDataFile.ReadSerialData(dataIndex, 0, pos + i * nMaxCount, tmpmaxCount, ref lstData, i * nMaxCount); 
                if (nread == 0)
                {
                    break;
                }
                nTotalRead += nread;
            }
            return nTotalRead;
        }

        #endregion

        #endregion

        #region ------实时数据处理----------
        /// <summary>
        /// Reports the online buffer's start position and element count.
        /// </summary>
        public void GetBufferInfo(out long pos,out int count)
        {
            this.m_OnlineData.GetBufferInfo(out pos, out count);
        }
        /// <summary>
        /// 获取数据文件信息
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="count"></param>
        public void GetFileInfo(out long pos,out int count)
        {
            // The file range always starts at 0 and spans the current total.
            pos = 0;
            count = (int)this.m_nTotalDataCount;
        }
        /// <summary>
        /// 获取采集条件
        /// </summary>
        /// <returns></returns>
        public PlaneTrigCondition GetTrigParam()
        {
            return this.m_Condition;
        }
        /// <summary>
        /// 从文件读取样品数据
        /// </summary>
        /// <param name="bCalStrainStress"></param>
        /// <param name="pos"></param>
        /// <param name="count"></param>
        /// <param name="lstdata"></param>
        /// <returns></returns>
        public long ReadDataFromFile(bool bCalStrainStress, long pos, int count, out List<OneSampleData> lstdata)
        {
            // An online instance reads through its associated file-backed analysis. Offline, it
            // reads the status rows, the sample statuses and all-channel voltages over the same
            // clipped range, converts each sample, and returns the number of voltage samples read.
            // When status strings exist, count is cut to the shorter of the two status reads
            // before the voltages are read.
            if (m_IsOnLine)
            {
                if (m_AssociateAnalysis != null)
                {
                    AnalysisMTS iMTS = m_AssociateAnalysis as AnalysisMTS;
                    return iMTS.ReadDataFromFile(bCalStrainStress, pos, count, out lstdata);
                }
                else
                {
                    lstdata = new List<OneSampleData>();
                    return 0;
                }
            }
            else
            {
                if (this.m_nTotalDataCount == 0)
                {
                    lstdata = new List<OneSampleData>();
                    return 0;
                }
                if (pos < 0)
                    pos = 0;
                if (pos + count > this.m_nTotalDataCount)
                    count = (int)(this.m_nTotalDataCount - pos);
                List<string[]> strMTSStatus;
                int readCountMTS = this.ReadMTSStatusFromFile(pos, count, out strMTSStatus);//读MTS数据 注意 可能会返回0
                CMTSSampleStatus[] sampleStatus;
                int readCountStatus=this.ReadSampleStatusFromFile(pos, count, out sampleStatus);//读取样本状态
                if(readCountMTS !=0)
                {
                    count = (readCountMTS > readCountStatus) ? readCountStatus : readCountMTS;
                }
                lstdata = new List<OneSampleData>();
                float[] lstDHData ;
                int readCountChn = this.ReadDHDataFromFile(-1, pos, count, out lstDHData);
                // The voltage block is split into per-sample arrays and converted with the linked
                // signals, optionally as stress/strain pairs.
                List<float[]> datalist = CalDHData(bCalStrainStress, readCountChn, lstDHData); 
                for (int i = 0; i < datalist.Count; i++)
                {
                    OneSampleData one = new OneSampleData();
                    one.m_DHData = datalist[i];
                    if (readCountMTS != 0)
                    {
                        one.m_MTSStatus = strMTSStatus[i];
                    }
                    one.m_SampleStatus = sampleStatus[i];
                    lstdata.Add(one);
                    pos++;
                }
                return readCountChn;
            }
        }

        #region---根据通道获取数据的API
        /// <summary>
        /// Returns the requested pos unchanged when the signal has no stored channel or no linked
        /// TimeSignal, and otherwise returns the number of values produced. When the signal's
        /// repair signal is activated and is itself stored, its channel is read over the same range
        /// and the count is cut to the shorter read.
        /// </summary>
        public long ReadDataFromFile(Signal sourceSignal, bool bCalStrainStress, long pos, int count, out CMTSSampleStatus[] lstsampleStatus, out float[] desData)
        {
            Chn_StoreInfo chnInfo;
            if (!FindChnStoreBaseSignal(sourceSignal, out chnInfo))
            {
                lstsampleStatus = new CMTSSampleStatus[0];
                desData = new float[0];
                return pos;
            }
            TimeSignal timeSignal;
            if (!m_DicKeys.TryGetValue(chnInfo, out timeSignal))
            {
                lstsampleStatus = new CMTSSampleStatus[0];
                desData = new float[0];
                return pos;
            }

            TimeSignal repairSignal = null;
            Chn_StoreInfo repairChnInfo = default(Chn_StoreInfo);
            double repairSrcClbKey = 0;
            float repairSrcPolar = 0;
            String repairSrcEngineer_Unit = null;
            // The source signal's attributes are swapped for the repair signal's here, and the
            // saved values are restored by ResetRepairSignalAttri after processing.
            if (ReadChnDataCore.SetRepairSignalAsSourceSignalAttri(timeSignal, timeSignal.m_RepairSignal, out repairSrcClbKey, out repairSrcPolar, out repairSrcEngineer_Unit))
            {
                repairSignal = timeSignal.GetRepairSignal();
                if (!m_DicSignalKeys.TryGetValue(repairSignal, out repairChnInfo))
                {
                    repairSignal = null;
                }
            }

            if (pos < 0)
                pos = 0;
            if (pos + count > this.m_nTotalDataCount)
                count = (int)(this.m_nTotalDataCount - pos);
            // Count becomes the number of status records actually read, so the voltage read covers
            // the same samples.
            count = ReadSampleStatusFromFile(pos, count, out lstsampleStatus);
            float[] arrayDataSub = null;
            int readCountChn = this.ReadDHDataFromFile(chnInfo.m_DataIndex, pos, count, out desData);
            int readCountSub;
            if (repairSignal != null)
            {
                readCountSub = this.ReadDHDataFromFile(repairChnInfo.m_DataIndex, pos, count, out arrayDataSub);
                readCountChn = (readCountChn > readCountSub) ? readCountSub : readCountChn;
            }

            // Raw floats are widened to doubles for ProcessData, which writes the converted values
            // back into desData.
            double[] dSource = new double[readCountChn];
            for (int i = 0; i < readCountChn; ++i)
            {
                dSource[i] = desData[i];
            }

            if (bCalStrainStress)
            {
                // Produces interleaved pairs: converted value i goes to slot 2i, and
                // CalStressAndStrain works on the pair starting there. For example, 3 values give
                // a 6-element array with the converted values at 0, 2 and 4.
                timeSignal.ProcessData(dSource, desData, 0, arrayDataSub, readCountChn, true, null);
                float[] tmpStressStrain = new float[readCountChn * 2];
                for (int i = 0; i < readCountChn; i++)
                {
                    tmpStressStrain[i * 2] = desData[i];
                    timeSignal.GetTimeAttri().CalStressAndStrain(tmpStressStrain, i * 2);
                }
                desData = tmpStressStrain;
            }
            else
            {
                timeSignal.ProcessData(dSource, desData, 0, arrayDataSub, readCountChn, true, null);
            }
            ReadChnDataCore.ResetRepairSignalAttri(timeSignal, timeSignal.m_RepairSignal, repairSrcClbKey, repairSrcPolar, repairSrcEngineer_Unit);
            return readCountChn;
        }
        #endregion
        /// <summary>
        /// MTS信息和缓存中MTS状态得到DH数据和Status数据
        /// </summary>
        /// <param name="bCalStrainStress"></param>
        /// <param name="count"></param>
        /// <param name="data">DH缓冲区的数据</param>
        /// <returns></returns>
        private List<float[]> CalDHData(bool bCalStrainStress, int count, float[] data)
        {
            // Splits an interleaved block of count samples, each m_MacChns.Count floats long, into
            // converted per-sample arrays; with 3 channels, sample 2 starts at offset 6.
            List<float[]> lstData = new List<float[]>();
            int nCal=m_MacChns.Count;
            for (int i = 0; i < count; i++)
            {
                float[] lstDHData;
                CalDHData(bCalStrainStress, data, i * m_MacChns.Count, out lstDHData);
                lstData.Add(lstDHData);
            }
            return lstData;
        }
        /// <summary>
        /// 根据Dh数据信息 计算可显示的Dh数据
        /// </summary>
        /// <param name="bCalStrainStress">计算应力应变</param>
        /// <param name="sourceData">数据缓存区1</param>
        /// <param name="offset">数据缓存区1的偏移量</param>
        /// <param name="desData">显示的Dh数据</param>
        /// <returns></returns>
        private unsafe void CalDHData(bool bCalStrainStress, float[] sourceData, int offset, out float[] desData)
        {
            // The array is pinned so its pointer stays valid during conversion.
            fixed (float* fDH = sourceData)
            {
                CalDHData(bCalStrainStress, fDH, offset, out desData);
            }
        }

        private unsafe void CalDHData(bool bCalStrainStress, float* sourceData, int offset, out float[] desData)
        {
            // Converts one sample. The output holds one slot per channel, or two per channel for
            // stress/strain, and each channel is placed at its m_DataIndex (doubled for pairs).
            // Channels without a linked TimeSignal stay 0. For a channel with an active repair
            // signal, the repair channel's raw value is converted into f first and passed to the
            // channel's ProcessData as its auxiliary input.
            desData = null;
            //先计算电压数据
            TimeSignal timeSignal, repairSignal;
            Chn_StoreInfo repairChnInfo;
            double repairSrcClbKey = 0;
            float repairSrcPolar = 0;
            String repairSrcEngineer_Unit = null;
            float[] f = new float[1];
            if (bCalStrainStress)
            {
                desData = new float[m_MacChns.Count * 2];
            }
            else
            {
                desData = new float[m_MacChns.Count];
            }
            double[] d = new double[1];
            for (int i = 0; i < m_MacChns.Count; i++)
            {
                if (m_DicKeys.TryGetValue(m_MacChns[i], out timeSignal))
                {
                    if (ReadChnDataCore.SetRepairSignalAsSourceSignalAttri(timeSignal, timeSignal.m_RepairSignal, out repairSrcClbKey, out repairSrcPolar, out repairSrcEngineer_Unit))
                    {
                        repairSignal = timeSignal.GetRepairSignal();
                        if (m_DicSignalKeys.TryGetValue(repairSignal, out repairChnInfo))
                        {
                            d[0] = sourceData[repairChnInfo.m_DataIndex+offset];
                            repairSignal.ProcessData(d, f, 0, null, 1, false, null);
                        }
                        // The repair attributes are restored right after the repair value is
                        // computed, before the channel itself is processed.
                        ReadChnDataCore.ResetRepairSignalAttri(timeSignal, timeSignal.m_RepairSignal, repairSrcClbKey, repairSrcPolar, repairSrcEngineer_Unit);
                    }

                    if (bCalStrainStress)
                    {
                        d[0] = sourceData[m_MacChns[i].m_DataIndex+offset];
                        timeSignal.ProcessData(d, desData, m_MacChns[i].m_DataIndex * 2, f, 1, true, null);
                        timeSignal.GetTimeAttri().CalStressAndStrain(desData, m_MacChns[i].m_DataIndex * 2);
                    }
                    else
                    {
                        d[0] = sourceData[m_MacChns[i].m_DataIndex+offset];
                        timeSignal.ProcessData(d, desData, m_MacChns[i].m_DataIndex, f, 1, true, null);
                    }
                }
            }
        }
        /// <summary>
        /// 获取实时数据
        /// </summary>
        /// <returns></returns>
        public bool GetRealData(bool bCalStrainStress, out OneSampleData realData)
        {
            // Returns false when no real-time reading exists. With stress/strain, each linked
            // channel's stored value moves to slot 2 * m_DataIndex, and the pair is filled from
            // there.
            if (!m_OnlineData.GetRealTimeData(out realData))
                return false;
            if (bCalStrainStress)
            {
                TimeSignal tSgnal;
                int realCount = m_MacChns.Count;
                float[] realStrainStress = new float[realCount * 2];
                for (int i = 0; i < realCount; i++)
                {
                    if (m_DicKeys.TryGetValue(m_MacChns[i], out tSgnal))
                    {
                        int index = m_MacChns[i].m_DataIndex;
                        realStrainStress[index * 2] = realData.m_DHData[index];
                        tSgnal.GetTimeAttri().CalStressAndStrain(realStrainStress, index * 2);
                    }
                }
                realData.m_DHData = realStrainStress;
            }
            return true;
        }
        /// <summary>
        /// 从缓存中读取数据
        /// </summary>
        /// <param name="bCalStrainStress">计算应力应变</param>
        /// <param name="pos">起始位置（文件中位置）</param>
        /// <param name="count">个数</param>
        /// <param name="lstdata"></param>
        /// <returns>返回的缓存中的位置</returns>
        public long ReadDataFromBuffer(bool bCalStrainStress, long pos,int count, out List<OneSampleData> lstdata)
        {
            // Returns whatever position the buffer reports for the request. With stress/strain,
            // every returned sample's values are expanded into pairs in the same way as in
            // GetRealData.
            long ret= m_OnlineData.GetData(pos, count, out lstdata);
            if (bCalStrainStress)
            {
                TimeSignal tSgnal;
                int realCount = m_MacChns.Count;
                for (int i = 0; i < lstdata.Count; i++)
                {
                    float[] realStrainStress = new float[realCount * 2];
                    for (int j = 0; j < realCount; j++)
                    {
                        if (m_DicKeys.TryGetValue(m_MacChns[j], out tSgnal))
                        {
                            int index = m_MacChns[j].m_DataIndex;
                            realStrainStress[index * 2] = lstdata[i].m_DHData[index];
                            tSgnal.GetTimeAttri().CalStressAndStrain(realStrainStress, index * 2);
                        }
                    }
                    lstdata[i].m_DHData = realStrainStress;
                }
            }
            return ret;
        }
        #region---根据通道获取数据的API
        /// <summary>
        /// Returns pos unchanged when the signal has no stored channel. The buffer returns the
        /// channel's values already laid out for the requested mode; with stress/strain, each
        /// status record's pair starting at 2i is then completed.
        /// </summary>
        public long ReadDataFromBuffer(Signal sourceSignal, bool bCalStrainStress, long pos, int count, out CMTSSampleStatus[] lstsampleStatus, out float[] desData)
        {
            Chn_StoreInfo chnInfo;
            if (!FindChnStoreBaseSignal(sourceSignal, out chnInfo))
            {
                lstsampleStatus = new CMTSSampleStatus[0];
                desData = new float[0];
                return pos;
            }
            long ret= m_OnlineData.GetData(bCalStrainStress, chnInfo.m_DataIndex, pos, count, out lstsampleStatus, out desData);
            if (bCalStrainStress)
            { 
                TimeSignal timeSignal;
                if (m_DicKeys.TryGetValue(chnInfo, out timeSignal))
                {
                    for (int i = 0; i < lstsampleStatus.Length; i++)
                    {
                        timeSignal.GetTimeAttri().CalStressAndStrain(desData, i * 2);
                    }
                }
            }
            return ret;
        }
        #endregion
        /// <summary>
        /// 样本状态数据字符替换了，日期和描述，MTSStatus只能传MTS的状态
        /// </summary>
        /// <param name="status"></param>
        /// <param name="samplestatus"></param>
        /// <returns></returns>
        private bool PickSampleStatus(string status, out CMTSSampleStatus samplestatus)
        {
            // Expects at least three comma fields: seconds, milliseconds and status text. Example:
            // "1,500,Run" gives 1*10000000 + 500*10000 = 15,000,000 ticks after 1970-01-01. The
            // value is treated as UTC, converted to local time and stored in binary form.
            // Unparsable numbers count as 0, an out-of-range date falls back to the current time,
            // and any fields after the third are ignored.
            samplestatus= new CMTSSampleStatus();
            string[] content = status.Split(',');
            if (content.Length < 3)
                return false;
            long ticks;
            long.TryParse(content[0], out ticks);
            int num;
            int.TryParse(content[1], out num);
            long longdate = ticks * 10000000 + DateTime.Parse("1970-1-1",System.Globalization.CultureInfo.InvariantCulture).Ticks + num * 10000;
            DateTime dt;
            try
            {
                dt = new DateTime(longdate);
                DateTime dateTime = dt.ToLocalTime();
                longdate = dateTime.ToBinary();
            }
            catch (Exception err)
            {
                Console.WriteLine("AddSampleStatus " + err.Message + " " + err.StackTrace);
                DateTime now = System.DateTime.Now;
                now = now.ToLocalTime();
                longdate = now.ToBinary();
            }
            samplestatus.m_Status = content[2];
            samplestatus.m_Time = longdate;
            return true;
        }
        private bool PickMTSStatus(string info, out string[] mtsstatus)
        {
            // With no selected IDs every input, null included, succeeds with an empty array.
            // Otherwise the text must split into exactly as many comma fields as there are
            // selected IDs.
            int count=m_Condition.m_SelMTSID.Count;
            if (count == 0)//未筛选任何MTS状态id
            {
                mtsstatus = new string[0];
                return true;
            }
            mtsstatus = null;
            if (info == null)
            {
                return false;
            }
            string[] infoarray=info.Split(',');
            if (infoarray == null || infoarray.Length != count)
                return false;
            mtsstatus = infoarray;
            return true;
        }
        /// <summary>
        /// 添加实时采集数据
        /// </summary>
        /// <param name="nBufferSize"></param>
        /// <param name="sampledata"></param>
        /// <param name="xml"></param>
        /// <returns></returns>
        public unsafe bool AddRealSampleData(int nBufferSize, IntPtr sampledata,string xml)
        {
            // The buffer must hold one 4-byte float per channel. That single sample is converted
            // without stress/strain and stored as the latest real-time reading, and its status
            // strings must pass PickMTSStatus.
            int RealChncount = m_MacChns.Count;
            if (RealChncount * 4 > nBufferSize)
            {
                Utility.WriteLog("AddRealSampleData nBufferSize NotCorrect", Utility.LogLevel.Error);
                return false;
            }
            string[] mtsstatus;
            //MTS状态
            if (!PickMTSStatus(xml, out mtsstatus))
                return false;
            float* pDHData = (float*)sampledata.ToPointer() ;
            float[] lstDHData = new float[RealChncount];
            float[] tmpDHData;
            OneSampleData onedata=new OneSampleData();
            CalDHData(false, pDHData, 0, out tmpDHData);
            onedata.m_DHData = tmpDHData;
            onedata.m_MTSStatus = mtsstatus;
            this.m_OnlineData.UpdateRealTimeData(onedata);
            if (EventRealDataChanged != null)
            {
                EventRealDataChanged(this, null);
            }
            return true;
        }
        /// <summary>
        /// 添加采集的数据
        /// </summary>
        /// <param name="index"></param>
        /// <param name="nPerChnCount"></param>
        /// <param name="nBufferSize"></param>
        /// <param name="sampledata"></param>
        /// <param name="xml"></param>
        /// <returns></returns>
        public unsafe bool AddDHSampleData(int index, int nPerChnCount, int nBufferSize, IntPtr sampledata, string xml)
        {
            // The buffer holds nPerChnCount samples of RealChncount floats each. The text has a
            // sample-status part and an MTS-status part separated by '$', and each part holds one
            // '|'-separated entry per sample. Samples whose entries fail to parse are skipped, and
            // lstIndex keeps their original positions so their voltages can still be found in the
            // buffer.
            int RealChncount = m_MacChns.Count;
            if (RealChncount * 4 * nPerChnCount > nBufferSize)
            {
                Utility.WriteLog("AddDHSampleData nBufferSize NotCorrect", Utility.LogLevel.Error);
                return false;
            }
            int Allchncount = this.m_Condition.m_SelMTSID.Count; //所有通道的个数 可能为空
            //样品记录数据和MTS状态数据
            string[] content = xml.Split('$');
            if (content == null || content.Length < 2)
            {
                Utility.WriteLog("AddDHSampleData splitxmlerror " + xml, Utility.LogLevel.Error);
                return false;
            }
            string[] xmlSampleinfo = content[0].Split('|');
            string[] xmlsampleMTS = content[1].Split('|');
            content = null;
            if (Allchncount == 0)
            {
                // With no selected IDs the status part is replaced by an array of nulls of
                // matching length, which PickMTSStatus accepts as empty status arrays.
                xmlsampleMTS = new string[xmlSampleinfo.Length];
            }
            if (xmlsampleMTS.Length != xmlSampleinfo.Length || xmlSampleinfo.Length != nPerChnCount)
            {
                Utility.WriteLog("AddDHSampleData splitsamplexml Error " + xml, Utility.LogLevel.Error);
                return false;
            }
            //试样采样格式有问题就不加
            List<OneSampleData> lstData = new List<OneSampleData>();
            List<int> lstIndex = new List<int>();//each kept reading's raw index
            for (int i = 0; i < nPerChnCount; i++)
            {
                CMTSSampleStatus sampleStatus;
                if (!PickSampleStatus(xmlSampleinfo[i], out sampleStatus))
                    continue;
                string[] mtsstatus;
                if (!PickMTSStatus(xmlsampleMTS[i], out mtsstatus))
                    continue;
                OneSampleData onedata = new OneSampleData();
                onedata.m_SampleStatus = sampleStatus;
                onedata.m_MTSStatus = mtsstatus;
                lstData.Add(onedata);
                lstIndex.Add(i);
            }
            xmlSampleinfo = null;
            xmlsampleMTS = null;
            if (lstData.Count == 0)
                return false;
            //MTSState与MTSData 保存到文件 只要无筛选的状态ID，无论是否在数据空间中，保存时都统一修改成”"空状态
            long bufferpos;
            int tmpCount;
            this.m_OnlineData.GetBufferInfo(out bufferpos, out tmpCount);
            // Example: buffer position 0, buffer count 40 and kept count 100 give savepos 140, so
            // the second accepted reading goes to file position 141.
            long savepos = bufferpos + tmpCount + m_KeepCount;//包括了保留的数据个数
            //存电压文件 只要无筛选的状态ID ，无论数据是否是无状态，统一保存为“”空状态
            for (int i = 0; i < lstData.Count; i++)
                this.SaveSampleDataToFile(savepos + i, 1, sampledata + lstIndex[i] * RealChncount * 4);
            this.SaveDataToFile(savepos, lstData);
            // The converted voltages are computed only when the collect mode is nonzero; otherwise
            // the buffered samples carry no m_DHData.
            if (this.m_Condition.m_CollectDataMode != 0)//存储
            {
                //计算数据 有状态且不存储的数据，不计算数据，赋值“”
                float* pDHData = (float*)sampledata.ToPointer();
                for (int i = 0; i < lstData.Count; i++)
                {
                    float[] tmpData;
                    CalDHData(false, pDHData, lstIndex[i] * RealChncount, out tmpData);
                    lstData[i].m_DHData = tmpData;
                }
            }
            //将数据添加到缓存中
            this.m_OnlineData.AddData(lstData);
            //ND_MTS_STAETEADD_BUFFER就表示通知MTS窗口将文件中的数据加进列表需要的消息包括 位置 个数
            if (EventDataChanged != null)
            {
                // The event position excludes the kept samples, 40 in the example above, together
                // with the number of accepted samples.
                EventDataChanged(this, new MTSDataChangedEventArgs(savepos - m_KeepCount, lstData.Count));
            }
            lstData = null;
            return true;
        }
        #endregion
        #region --回放--

        /// <summary>
        /// Offline, pos is treated as 1-based and record pos-1 is read; pos 0 is clipped to the
        /// first record. When nothing can be read, the current time is returned; otherwise the
        /// stored binary time is restored.
        /// </summary>
        public DateTime GetCurrentTime(long pos)
        {
            if (m_IsOnLine)
            {
                return this.m_OnlineData.GetCurrentTime(pos);
            }
            else
            {
                CMTSSampleStatus[] samplestatus;
                int readCount=ReadSampleStatusFromFile(pos - 1, 1, out samplestatus);
                if (readCount == 0)
                    return DateTime.Now;
                return DateTime.FromBinary(samplestatus[0].m_Time);
            }
        }
      
        /// <summary>
        /// //数据采集方式模式发生改变
        /// </summary>
        public void DataModeChanged()
        {
            // Only notifies subscribers; nothing happens when there are none.
            if (EventDataModeChanged != null)
                EventDataModeChanged();
        }
        /// <summary>
        /// //筛选MTS数据
        /// </summary>
        public void SetSelMTSID()
        {
            // Only notifies subscribers; m_SelMTSID itself is not changed here.
            if (EventSelMTSIDChanged != null)
                EventSelMTSIDChanged();
        }

        #endregion
    }
}
