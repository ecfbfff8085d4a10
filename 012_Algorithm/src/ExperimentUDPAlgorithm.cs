/*
 * Sends sampled channel data as UDP packets, one stream per configured package, and can also write
 * each block to a save file. InitPackage builds one UDPSignalDeal per package and registers that
 * package's first signal as a source. PrepareSample or PrepareAlgModule then reset every deal, its
 * store file and the shared SendUDPData sender, in that order. While online, UpdateDataSource
 * reacts to data changes on a registered first signal. It reads synchronized data for all bound
 * channels of that package, splits it into complete blocks and passes each serialized block to the
 * sender. StopSample shuts the sender down and closes the package files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml;
using Windows = System.Windows;
using Channel;
using System.Net.Sockets;
using System.Diagnostics;
using ObdeVio;

namespace Algorithm
{
    public class ExperimentUDPAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Name of the child XML element that holds m_Param; LoadDHAlgorithm reads it and
        /// SaveAlgorithm writes it, so both must use the same name.
        /// </summary>
        public const string XML_STRAINPARAM = "ExperimentUDPAlgorithmParam";

        /// <summary>
        /// 3ji绝对时间格式
        /// </summary>
        private const String AbsoluteTimeFormat = "yyyy-MM-dd_HH:mm:ss.ffffff";

        /// <summary>
        /// Configuration loaded from and saved to the element named above; it also supplies the
        /// package list and the target and send addresses.
        /// </summary>
        public ExperimentUDPAlgParam m_Param;

        /// <summary>
        /// 每一个UDP的数据处理对象
        /// </summary>
        UDPSignalDeal[] m_lstSourceSignalDeal;

        /// <summary>
        /// Single sender shared by all packages: PrepareAlg prepares it, UpdateDataSource queues
        /// blocks on it and StopSendThread disposes it. It is created once in the constructor, so
        /// the same instance is prepared again on each sample start.
        /// </summary>
        SendUDPData m_SendUDPData;

        /// <summary>
        /// 保存文件时可使用
        /// </summary>
        private bool m_bSaveFile;

        /// <summary>
        /// Relative time in seconds of each point of the block being sent; it is rebuilt for every
        /// block and set to null after a batch.
        /// </summary>
        private double[] _xDoubleData;

        /// <summary>
        /// Read buffer passed by ref to ReadSerialDataFromBuffer, which can resize or replace it;
        /// it is kept as a field so it is reused between calls.
        /// </summary>
        private float[] ydata;

        /// <summary>
        /// Absolute time strings that match _xDoubleData point by point; they are only filled while
        /// data is being saved to file.
        /// </summary>
        private string[] _xAbsoluteTime;

        /// <summary>
        /// Sets the algorithm type and creates the parameter holder and the sender; the packages
        /// themselves are built later by InitPackage.
        /// </summary>
        public ExperimentUDPAlgorithm()
        {
            this.m_AlgorithmType = (int)CommonDefine.PreprocessingAlgComType.ExperimentUDPAlg;
            this.m_Param = new ExperimentUDPAlgParam();
            this.m_SendUDPData = new SendUDPData();
        }

        /// <summary>
        /// 仿真采集离线时，解析UDP文件用
        /// </summary>
        public void ReadDataFromFile(List<Signal> lstSignal, List<Signal> lstVirchnSignal)
        {
            m_Param.ReadDataFromFile(lstSignal, lstVirchnSignal);
        }


        public override void LoadDHAlgorithm(System.Xml.XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            XmlNode xmlnode = node.SelectSingleNode(XML_STRAINPARAM);
            // SelectSingleNode returns null when the element is absent, and ReadAlgParam receives
            // that null unchanged; the parameters are read before the base class loads its own
            // state.
            this.m_Param.ReadAlgParam(xmlnode);
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        public override void SaveAlgorithm(System.Xml.XmlElement node)
        {
            // The element is created from the owner document so that it can be appended to node.
            // Parameters are written into it before it joins the tree and before the base class
            // saves its own data.
            XmlElement xmlnode = node.OwnerDocument.CreateElement(XML_STRAINPARAM);
            this.m_Param.SaveAlgParam(xmlnode);
            node.AppendChild(xmlnode);
            base.SaveAlgorithm(node);
        }
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            // The instance is built entirely by the base Clone and only cast here; this override
            // copies no UDP-specific state.
            ExperimentUDPAlgorithm metaalg = (ExperimentUDPAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            return metaalg;
        }

        /// <summary>
        /// Resets every package deal with the project's current channel zero values, which are
        /// fetched once and shared by all deals. Null slots come from packages that had no signals
        /// in InitPackage and are skipped.
        /// </summary>
        private void ResetSignalDeal()
        {
            if (this.m_lstSourceSignalDeal == null || this.m_lstSourceSignalDeal.Length == 0)
            {
                return;
            }
            List<Analog_Key> lstAnaKey = m_Project.GetAllChannelZeroValue();
            foreach (UDPSignalDeal sinfo in this.m_lstSourceSignalDeal)
            {
                if (sinfo!=null )
                {
                    sinfo.Reset(this.m_Param, m_Project, lstAnaKey);
                }
                
            }
        }

        public override Signal CreateSignal(int _type)
        {
            Signal signal = null;
            return signal;
        }

        /// <summary>
        /// Rebuilds the per-package deals from the current parameters. The array has one slot per
        /// package so that indexes match GetAllPackage. A package with no signals leaves its slot
        /// null, which every other loop in this class checks for.
        /// </summary>
        public void InitPackage()
        {
            this.DelAlgorithm();
            //只考虑了绑定通道参与UDP发送，对于未绑定通道暂时还没有加入考虑
            List<Package> lstPackage = this.m_Param.GetAllPackage();

            // With no packages, no array is built and no source is added.
            if (lstPackage.Count == 0)
            {
                return;
            }
            this.m_lstSourceSignalDeal = new UDPSignalDeal[lstPackage.Count];
            for (int num = 0; num < lstPackage.Count; num++)
            {
                Package udpPackage = lstPackage[num];
                List<Signal> lstSource = udpPackage.GetAllSignal();
                if (lstSource.Count == 0)
                {
                    continue;
                }
                // Only the first signal of each package is registered as a source;
                // UpdateDataSource matches incoming changes against it and reads the package's
                // other channels itself.
                base.AddSourceSignal(lstSource[0]);
                UDPSignalDeal sinfo = new UDPSignalDeal();
                sinfo.m_FirstSignal = lstSource[0];//以第一个通道作为该UDP包中所有通道的参考
                sinfo.m_Package = udpPackage;
                // The store file helper also takes its sample rate from that first signal.
                sinfo.m_Package.m_StoreData = new StoreData(lstSource[0].GetSampleFreq());
                this.m_lstSourceSignalDeal[num] = sinfo;
            }
        }
        /// <summary>
        /// Order matters here. ResetSignalDeal fills each deal's SendUDPParam, which ResetStoreData
        /// then passes to the store file. The sender is prepared last, with the reset deals and the
        /// current save flag. Returns early when no source is registered or no deals exist.
        /// </summary>
        private void PrepareAlg()
        {
            if (this.SourceSignals.Count == 0 || this.m_lstSourceSignalDeal == null || this.m_lstSourceSignalDeal.Length == 0)
            {
                return;
            }
            
            ResetSignalDeal();
            foreach (UDPSignalDeal signal in this.m_lstSourceSignalDeal)
            {
                if (signal!=null)
                {
                    signal.ResetStoreData(this.m_Param, this.m_Project);
                }
               
            }
            this.m_SendUDPData.PrepareSample(this.m_Param, this.m_lstSourceSignalDeal,this.m_bSaveFile);
            
            // Debug log entries from a previous run are dropped, so the count compared with
            // LogInfoCount starts from zero.
            CommonDefine.m_lstLogInfo.Clear();
        }

        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            base.PrepareAlgModule(bDelFileData, bResetSignal);
            PrepareAlg();
        }

        /// <summary>
        /// m_bSaveFile must be set before PrepareAlg runs, because PrepareAlg passes it to the
        /// sender and it also decides whether UpdateDataSource builds file buffers.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            this.m_bSaveFile = sampleinfo.m_IsSaveData;
            PrepareAlg();
        }
        public override void StopSample()
        {
            base.StopSample();
            
            StopSendThread();
            //暂时不考虑另一种方式，直接关闭文件，因为有可能另一线程会继续操作需要关闭的文件的
            CloseUDPFile();
        }

        /// <summary>
        /// 关闭UDP发送线程
        /// </summary>
        public void StopSendThread()
        {
            this.m_SendUDPData.Dispose();
        }
        /// <summary>
        /// 取消发送数据也得关闭文件
        /// </summary>
        public void CancelUDP()
        {
            // Unlike CloseUDPFile, this disposes each package, which closes its file and empties
            // its channel lists; from then on UpdateDataSource skips those packages.
            if (this.m_lstSourceSignalDeal!=null)
            {
                foreach (UDPSignalDeal signal in this.m_lstSourceSignalDeal)
                {
                    if (signal != null)
                    {
                        signal.m_Package.Dispose();
                    }
                }
            }
        }
        /// <summary>
        /// Closes only the store files and leaves the package channel lists intact, so the deals
        /// can be reused on the next sample start.
        /// </summary>
        private void CloseUDPFile()
        {
            if (this.m_lstSourceSignalDeal == null )
            {
                return;
            }
            foreach (UDPSignalDeal signal in this.m_lstSourceSignalDeal)
            {
                if (signal != null)
                {
                    signal.m_Package.CloseFile();
                }
            }
          
        }
        /// <summary>
        /// Each setter stores its value in m_Param and then calls the base reset
        /// AllParamSignalFileReset.
        /// </summary>
        public void SetTargetHostIp(string targetHostIp)
        {
            this.m_Param.TargetHostIp = targetHostIp;
            this.AllParamSignalFileReset();
        }
        public void SetTargetPort(int realTimeTargetPort)
        {
            this.m_Param.TargetPort = realTimeTargetPort;
            this.AllParamSignalFileReset();
        }
        public void SetSendHostIp(string targetHostIp)
        {
            this.m_Param.SendHostIp = targetHostIp;
            this.AllParamSignalFileReset();
        }
        public void SetSendPort(int realTimeTargetPort)
        {
            this.m_Param.SendPort = realTimeTargetPort;
            this.AllParamSignalFileReset();
        }
        public void SetSaveData(bool issave)
        {
            this.m_Param.IsSaveFile = issave;
            this.AllParamSignalFileReset();
        }
        /// <summary>
        /// Compares every sample rate exactly with the first one. An empty list returns false, so a
        /// package without bound signals is never sent. Example: rates 1000, 1000 and 500 return
        /// false at the third signal.
        /// </summary>
        protected bool IsAllSourceSignalFreqSame(List<Signal> lstSignal)
        {
            if (lstSignal.Count <= 0)
            {
                return false;
            }
            float freq = lstSignal[0].GetSampleFreq();
            for (int num = 1; num < lstSignal.Count; num++)
            {
                if (Math.Abs(freq - lstSignal[num].GetSampleFreq()) > 0)
                {
                    return false;
                }
            }
            return true;
        }
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Nothing happens offline, without sources, or before InitPackage has built the deals.
            if (!m_IsOnLineStatus || !IsExistSourceSignal()||m_lstSourceSignalDeal==null)
            {
                return;
            }

            bool IsExist = false;
            UDPSignalDeal sinfo = null;
            // Picks the deal whose first signal raised the event, but only if its package serial
            // number is listed in OutputPackSerialNum; all other changes are ignored.
            foreach (UDPSignalDeal signal in m_lstSourceSignalDeal)
            {
                if (signal!=null )
                {
                    if (signal.m_FirstSignal == args.datachangesignal 
                        && CommonDefine.OutputPackSerialNum.Contains(signal.m_Package.PackageSerialNumber))
                    {
                        IsExist = true;
                        sinfo = signal;
                        break;
                    }
                }
              
            }
            if (!IsExist)
            {
                return;
            }
            // All channels of a package are read at shared positions, so they must have one common
            // sample rate; otherwise the package is skipped.
            if (!this.IsAllSourceSignalFreqSame(sinfo.m_Package.GetAllSignal()))
            {
                return;
            }
            try
            {
                List<UDPSignalInfo> lstSignal = sinfo.m_Package.m_lstValidSignalInfo;//试验系统UDP发送只发送绑定的通道
                int nChlNum = 0;
                bool bResetFlag;
                // Returns read windows, each with a start and a length, that are shared by the
                // package's signals, together with the channel count passed to each buffer read.
                List<DATAPOS> lstDataPos = sinfo.m_ProcessData.GetSyncPos(sinfo.m_Package.GetAllSignal(), out nChlNum, out bResetFlag);
                if (lstDataPos.Count == 0)
                {
                    return;
                }
                // Position just past the last window: a last window starting at 900 with 100
                // points gives 1000.
                long nDataCount = lstDataPos[lstDataPos.Count - 1].nTotalDataPos + lstDataPos[lstDataPos.Count - 1].nPerDataCount;
                sinfo.m_ProcessData.SetPosCount(nChlNum, nDataCount);
                int nFillCount = 0;
                float[] pData = null;
                // Each window is read for every bound channel and added to that channel's block
                // data, which collects values until whole blocks are ready.
                for (int i = 0; i < lstDataPos.Count; i++)
                {
                    DATAPOS datapos = lstDataPos[i];
                    for (int j = 0; j < lstSignal.Count; j++)
                    {
                        UDPSignalInfo item = lstSignal[j];
                        OverlapBlockData tempblock = item.m_BlockData;
                        item.Signal.ReadSerialDataFromBuffer(nChlNum, datapos.nTotalDataPos, datapos.nPerDataCount, ref ydata, ref pData, false);//取数据
                        // nFillCount keeps only the last FillData result but is used as the block
                        // count for all channels; this holds because every channel is filled with
                        // the same windows.
                        nFillCount = tempblock.FillData(datapos.nTotalDataPos, ydata, datapos.nPerDataCount, 0);//读取的数据是形成连续块的数据
                    }
                }
                if (nFillCount <1)
                {
                    return;
                }
                // Start time of the first signal, used as the base for every absolute time string
                // in this batch.
                long timepos = sinfo.m_FirstSignal.GetStartSampleTime(0);
                // For each complete block: copy it into every channel's m_lstData, build the time
                // axes when saving, serialize, queue, then advance the package counters.
                for (int i = 0; i < nFillCount; i++)
                {
                    int firstTimePos = 0;
                    for (int j = 0; j < lstSignal.Count; j++)
                    {
                        UDPSignalInfo item = lstSignal[j];
                        OverlapBlockData tempblock = item.m_BlockData;
                        //连续块数据
                        List<float[]> pBlockData = tempblock.GetProcessBlockData();
                        float[] blockdata = pBlockData[i];
                        item.m_lstData.Clear();
                        item.m_lstData.AddRange(blockdata);

                        if (j == 0)
                        {
                            // Block index of the first channel's first ready block, so block i
                            // starts at sample (firstTimePos + i) * nPerChnCount.
                            firstTimePos = tempblock.GetStartBlockIndex();
                        }
                    }

                    //发送数据
                    int nPerChnCount = sinfo.m_Package.EachChnTotalCount;
                    this._xDoubleData = new Double[nPerChnCount];
                    if (this.m_SendUDPData.GetSaveFileStatus() && this.m_bSaveFile)
                    {
                        float sampleFreq = sinfo.m_FirstSignal.GetSampleFreq();
                        for (Int64 num = 0; num < nPerChnCount; num++)
                        {
                            // Example: firstTimePos 3, i 1, 100 points per channel and num 0 give
                            // sample 400, which at 1000 Hz is 0.4 s.
                            Double data = (Double)(firstTimePos + i) * nPerChnCount + num;
                            this._xDoubleData[num] = data / sampleFreq;
                        }
                        this._xAbsoluteTime = new String[nPerChnCount];
                        for (int num = 0; num < _xDoubleData.Length; num++)
                        {
                            // Example: an offset of 0.4 s adds 4,000,000 ticks to the start time
                            // in GetValueTime.
                            this._xAbsoluteTime[num] = this.GetValueTime(timepos, _xDoubleData[num]);
                        }
                    }

                    // The UDP bytes are built from the m_lstData just filled; the header carries
                    // PackageID and DataCount as they are before this block is counted.
                    byte[] udpData = sinfo.SaveUPDDataToBuffer();
                    byte[] fileData = null;
                    String xFlieABSTime = null;
                    // File bytes and the first time string exist only when the sender reports
                    // saving and this sample run saves data; otherwise null is passed.
                    if (this.m_SendUDPData.GetSaveFileStatus() && this.m_bSaveFile)
                    {
                        fileData = sinfo.SaveFileDataToBuffer(_xDoubleData, this._xAbsoluteTime);
                        xFlieABSTime = _xAbsoluteTime[0];
                    }
                    bool isSendUDPData = this.m_SendUDPData.AddRealTimeData(sinfo.m_Package, udpData, fileData, xFlieABSTime);

                    // The counters advance only when the sender accepts the block, so a rejected
                    // block's PackageID and DataCount are reused by the next block. Example: with
                    // 100 points, accepted blocks carry DataCount 0, 100, 200 and PackageID 0, 1,
                    // 2.
                    if (isSendUDPData)
                    {
                        if (CommonDefine.IsDebug&& CommonDefine.LogPackSerialNum.Contains(sinfo.m_Package.PackageSerialNumber))
                        {
                            string debugTxt = string.Format(MultiLanguage.GetText((int)TipInfo.TipInfo_UdpDebugSequenceFormat), DateTime.Now.ToString("yyyy/MM/dd/HH:mm:ss.ff"), sinfo.m_Package.PackageSerialNumber,
                                         sinfo.m_Package.PackageID, sinfo.m_Package.DataCount, _xDoubleData[0], string.IsNullOrEmpty(xFlieABSTime) ? "" : xFlieABSTime);
                            CommonDefine.m_lstLogInfo.Add(debugTxt);
                        }
                        sinfo.m_Package.DataCount += sinfo.m_Package.EachChnTotalCount;
                        sinfo.m_Package.PackageID++;
                    }
                    // Debug lines are written out once LogInfoCount entries have built up.
                    if (CommonDefine.IsDebug && CommonDefine.m_lstLogInfo.Count >= CommonDefine.LogInfoCount)
                    {
                        CommonDefine.WriteLog();
                    }
                }
                _xDoubleData = null;
            }
            catch (Exception ex)
            {
                // Any exception ends the batch; it is logged and not rethrown to the event source.
                Utility.WriteLog(ex.Message + ex.StackTrace,Utility.LogLevel.Fatal);
            }
        }
        /// <summary>
        /// 根据传入的起始绝对时间（time）及时间偏移量（value）计算出当前时刻的绝对时间
        /// </summary>
        public string GetValueTime(Int64 time, Double value)
        {
            DateTime dt = DateTime.FromBinary(time);
            // time is treated as a DateTime binary value. One second is 10,000,000 ticks, so the
            // offset in seconds is scaled by that before it is added. Example: 0.000001 s adds 10
            // ticks, the smallest step the six-digit fraction shows.
            time = time + (long)(value * 10000000);
            dt = DateTime.FromBinary(time);
            return dt.ToString(AbsoluteTimeFormat);//精确到微秒
        }

        /// <summary>
        /// Only IsUDPSaveFileIng is answered, with the sender's save status; any other name returns
        /// false and a null value.
        /// </summary>
        public override bool GetParamValue(string paramName, object paramobj, out object valueobj)
        {
            bool bValue = false;
            valueobj = null;
            switch (paramName)
            {
                case "IsUDPSaveFileIng":
                    valueobj = this.m_SendUDPData.GetSaveFileStatus();
                    bValue = true;
                    break;
            }
            return bValue;
        }
        /// <summary>
        /// Only IsUDPSaveFileIng is handled. value is not read, and SetSaveFileStatus on the sender
        /// is called without arguments. Any other ID returns false.
        /// </summary>
        public override bool SetParamValue(string paramID, Object value)
        {
            bool bRet = false;
            switch (paramID)
            {
                case "IsUDPSaveFileIng":
                    this.m_SendUDPData.SetSaveFileStatus();
                    bRet = true;
                    break;
            }

            return bRet;
        }
    }
}
