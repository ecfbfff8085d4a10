/*
 * Cuts strain channel streams into cycles and sends the results over UDP. StrainSignalDeal holds
 * one source channel's block buffer and its collected samples. On each data update,
 * StrainAlgorithm fills every channel's blocks and appends the processed blocks to each channel's
 * list. It also queues the selected channel's samples for a background thread that sends one
 * sample per pass. It then finds peaks in the selected channel and sends all channels'
 * peak-to-peak values for each accepted cycle. PrepareSample builds the endpoints, socket and
 * thread before samples arrive, and StopSample stops the thread and closes the socket.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Windows;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// Per-channel working state. m_Data collects processed samples from m_BlockData until
    /// UpdateDataSource cuts finished cycles off its front. Every instance in one algorithm gets
    /// the same number of blocks and the same trims, so all lists keep one length and share
    /// indices.
    /// </summary>
    internal class StrainSignalDeal
    {
        /// <summary>
        /// 频率统一后的信号
        /// </summary>
        public Signal m_SourceSignal;
        /// <summary>
        /// 源信号处理块
        /// </summary>
        public OverlapBlockData m_BlockData;
        /// <summary>
        /// 通道ID
        /// </summary>
        public int m_ChnId;

        /// <summary>
        /// Samples appended block by block. After a trim, index 0 holds the last detected peak,
        /// which starts the next segment.
        /// </summary>
        public List<float> m_Data;

        public StrainSignalDeal()
        {
            this.m_BlockData = new OverlapBlockData();
            this.m_Data = new List<float>();
        }
        /// <summary>
        /// 重设参数
        /// </summary>
        public void Reset()
        {
            // Only drops the signal link; the buffers keep their content until
            // ResetOverlapBlockData clears them.
            this.m_SourceSignal = null;
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public StrainSignalDeal Clone()
        {
            // The clone gets its own m_BlockData and m_Data, so each instance feeds and trims its
            // own buffers.
            StrainSignalDeal Clone = (StrainSignalDeal)this.MemberwiseClone();
            Clone.m_BlockData = new OverlapBlockData();
            Clone.m_Data = new List<float>(this.m_Data);
            return Clone;
        }
    }

    public class StrainAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// These are multiplied by the sample rate to give sample counts. Peaks closer than 0.8 s
        /// or farther than 2.5 s apart mark a cycle as not right, and segments of 0.8 s or less are
        /// not sent. At 100 Hz the bounds are 80 and 250 samples.
        /// </summary>
        private const float MIN_CYCLE = 0.8f;
        private const float MAX_CYCLE = 2.5f;
        /// <summary>
        /// Seconds of data per processing block in online mode, e.g. 100 Hz gives 50-sample blocks.
        /// </summary>
        private const float SEND_TIME = 0.5f;

        public const string XML_STRAINPARAM = "StrainParam";

        public StrainAlgParam m_Param;

        private CalStatInfo m_CalStatInfo;

        StrainSignalDeal m_SelectSignalDeal;

        StrainSignalDeal[] m_lstSourceSignalDeal;

        /// <summary>
        /// Package numbers written into each UDP packet and incremented per send. PrepareAlg
        /// reloads them from m_Param, so numbering restarts at the configured values on each
        /// preparation.
        /// </summary>
        private int m_RealTimePackage;
        private int m_CyclePackage;

        private IPEndPoint sendRealTimeEndIP;
        private IPEndPoint sendCycleEndIP;
        private UdpClient udpcSend; //客户端Socket

        /// <summary>
        /// Selected-channel samples waiting to be sent. UpdateDataSource fills the list and the
        /// send thread drains it, both under m_obj.
        /// </summary>
        private List<float> m_lstRealTimeData;
        private Thread m_SendThread;
        /// <summary>
        /// Milliseconds slept between real-time sends, set in PrepareAlg.
        /// </summary>
        private int m_CurrentInterval;
        protected object m_obj = new object();
        /// <summary>
        /// Loop condition of SendRealTimeData; CreateSendDataThread clears it and StopSendThread
        /// sets it.
        /// </summary>
        private bool m_bThreadStop = true;

        public StrainAlgorithm()
            : base()
        {
            this.m_AlgorithmType = StrainDefine.STRAIN_ALGORITHM;
            this.m_Param = new StrainAlgParam();
            this.m_CalStatInfo = new CalStatInfo();

            this.m_lstRealTimeData = new List<float>();
        }

        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            XmlNode paramNode = node.SelectSingleNode(StrainAlgorithm.XML_STRAINPARAM);
            m_Param.ReadAlgParam(paramNode);

            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        public override void SaveAlgorithm(XmlElement node)
        {
            // Saved as a StrainParam child, the node name LoadDHAlgorithm reads back.
            XmlElement paramNode = node.OwnerDocument.CreateElement(StrainAlgorithm.XML_STRAINPARAM);
            m_Param.SaveAlgParam(paramNode);
            node.AppendChild(paramNode);

            base.SaveAlgorithm(node);
        }

        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            StrainAlgorithm dhalg = (StrainAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);

            // The clone shares this StrainAlgParam instance, so setter calls on either algorithm
            // change the other's parameters too.
            dhalg.m_Param = this.m_Param;
            dhalg.PrepareAlgModule(false, true);
            dhalg.CreateOrOpenFile(strDirectory, bNew);

            // Each channel deal is cloned with fresh block data and a copy of m_Data.
            // ResetOverlapBlockData then clears those copies and resets the clone's blocks.
            if (m_lstSourceSignalDeal != null)
            {
                dhalg.m_lstSourceSignalDeal = new StrainSignalDeal[m_lstSourceSignalDeal.Length];
                for (int i = 0; i < m_lstSourceSignalDeal.Length; i++)
                {
                    dhalg.m_lstSourceSignalDeal[i] = m_lstSourceSignalDeal[i].Clone();
                }
                dhalg.ResetOverlapBlockData();
            }

            return dhalg;
        }

        private void ResetOverlapBlockData()
        {
            // The block size for all channels comes from the first channel's sample rate alone.
            if (this.m_lstSourceSignalDeal == null || this.m_lstSourceSignalDeal.Length == 0
                || this.m_lstSourceSignalDeal[0].m_SourceSignal == null)
            {
                return;
            }

            // Truncated to whole samples, so a rate times 0.5 that is not whole (for example 25 Hz
            // giving 12.5) yields 12.
            int blockSize = (int)(this.m_lstSourceSignalDeal[0].m_SourceSignal.GetSampleFreq() * SEND_TIME);
            foreach (StrainSignalDeal sd in this.m_lstSourceSignalDeal)
            {
                sd.m_Data.Clear();
                OverlapBlockData overlapBD = sd.m_BlockData;
                // Block size is set only online; offline the blocks are only reset.
                if (this.m_IsOnLineStatus)
                {
                    overlapBD.SetWrapInfo(blockSize, 0, 0);
                }
                overlapBD.ReSet();
            }
        }

        public override Signal CreateSignal(int _type)
        {
            Signal destsignal = null;

            return destsignal;
        }

        /// <summary>
        /// 移除内部算法参数
        /// </summary>
        private void ResetSignalDeal()
        {
            if (this.m_lstSourceSignalDeal == null)
            {
                return;
            }

            foreach (StrainSignalDeal SigDeal in this.m_lstSourceSignalDeal)
            {
                SigDeal.Reset();
            }
        }

        public List<Signal> LinkSourceSignal(List<SignalChannel> lstSignal)
        {
            // Old deals are unlinked and the algorithm state deleted before new channels are
            // linked. A null or empty list returns right after that and leaves the previous array
            // in place, with null signals.
            this.ResetSignalDeal();
            this.DelAlgorithm();

            if (lstSignal == null || lstSignal.Count == 0)
            {
                return this.DesSignals;
            }

            this.m_lstSourceSignalDeal = new StrainSignalDeal[lstSignal.Count];
            for (int i = 0; i < lstSignal.Count; i++)
            {
                Signal sig = lstSignal[i].TargetSignal;
                //缓存源信号
                this.AddSourceSignal(sig);
                //定义内部算法参数
                StrainSignalDeal overlapDeal = new StrainSignalDeal();
                overlapDeal.m_SourceSignal = sig;
                // This ID is compared with m_Param.ChnId to pick the selected channel. It also
                // gives the slot in the 192-channel cycle packet.
                overlapDeal.m_ChnId = lstSignal[i].DisplayName;

                this.m_lstSourceSignalDeal[i] = overlapDeal;
            }

            //准备算法模块
            this.PrepareAlgModule(true, true);

            // Offline, the result file is created fresh and the signal status is set; online, both
            // steps are skipped.
            if (!this.m_IsOnLineStatus)
            {
                this.CreateOrOpenFile(this.m_AlgDir, true);

                this.SetAlgSignalStatus(Define.SIGNAL_STATUS.STATUS_NORMAL);
            }

            return this.m_DesSignals;
        }

        /// <summary>
        /// 资源准备时，准备数据
        /// </summary>
        private void PrepareAlg()
        {
            // Skipped until channels are linked. The first channel's sample rate sets the block
            // size and send interval for all channels.
            if (this.SourceSignals.Count == 0 || this.m_lstSourceSignalDeal == null
                || this.m_lstSourceSignalDeal.Length == 0 || this.m_lstSourceSignalDeal[0].m_SourceSignal == null)
            {
                return;
            }

            this.ResetOverlapBlockData();

            this.m_RealTimePackage = this.m_Param.RealTimePackage;
            this.m_CyclePackage = this.m_Param.CyclePackage;
            // IPAddress.Parse throws FormatException for a string that is not an IP address.
            // Real-time and cycle packets go to the same host on two ports.
            this.sendRealTimeEndIP = new IPEndPoint(IPAddress.Parse(this.m_Param.TargetHostIp), this.m_Param.RealTimeTargetPort);
            this.sendCycleEndIP = new IPEndPoint(IPAddress.Parse(this.m_Param.TargetHostIp), this.m_Param.CycleTargetPort);

            this.m_lstRealTimeData.Clear();
            // 1 / rate * 1000, truncated to int: 100 Hz gives 10 ms and 3 Hz gives 333. Rates
            // above 1000 Hz give 0, so the sender only yields between packets.
            this.m_CurrentInterval = ((int)(1 / this.m_lstSourceSignalDeal[0].m_SourceSignal.GetSampleFreq() * 1000));
        }

        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            this.PrepareAlg();
            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }

        public override void PrepareSample(Sample_Info sampleinfo)
        {
            // Preparing again at sample start refreshes counters, endpoints and buffers; the
            // thread starts after the endpoints exist.
            base.PrepareSample(sampleinfo);
            this.PrepareAlg();

            this.CreateSendDataThread();
        }

        public override void StopSample()
        {
            base.StopSample();

            this.StopSendThread();
        }

        /// <summary>
        /// 申请发送线程
        /// </summary>
        private void CreateSendDataThread()
        {
            // A new socket on a system-chosen port is made on each start, online or not.
            // SendCycleData also uses it from UpdateDataSource.
            this.udpcSend = new UdpClient(0);

            this.m_bThreadStop = false;
            // No thread is started offline or while m_SendThread is still set.
            if (this.m_SendThread == null && this.m_IsOnLineStatus)
            {
                this.m_SendThread = new Thread(SendRealTimeData);
                this.m_SendThread.IsBackground = true;
                this.m_SendThread.Start();
            }
        }

        /// <summary>
        /// 停止发送线程
        /// </summary>
        public void StopSendThread()
        {
            // The thread clears m_SendThread when its loop ends. This waits in 100 ms steps and
            // gives up after 21 sleeps, about 2.1 s, then drops the reference without joining the
            // thread.
            this.m_bThreadStop = true;
            int ThreadWaitCount = 0;
            while (this.m_SendThread != null)
            {
                Thread.Sleep(100);
                ThreadWaitCount++;

                if (ThreadWaitCount > 20)
                {
                    this.m_SendThread = null;
                    break;
                }
            }

            if (this.udpcSend != null)
            {
                this.udpcSend.Close();
            }
        }

        /// <summary>
        /// 设置通道ID
        /// </summary>
        /// <param name="chnId">通道ID值</param>
        public void SetChnId(int chnId)
        {
            // ChnId and MinPPV are read on every data update, so they act on the next update.
            // Package numbers, IP and ports reach the sender only through PrepareAlg.
            this.m_Param.ChnId = chnId;
            this.AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置最小峰峰值
        /// </summary>
        /// <param name="minPPV">最小峰峰值</param>
        public void SetMinPPV(float minPPV)
        {
            this.m_Param.MinPPV = minPPV;
            this.AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置实时包号
        /// </summary>
        /// <param name="realTimePackage">实时包号</param>
        public void SetRealTimePackage(int realTimePackage)
        {
            this.m_Param.RealTimePackage = realTimePackage;
            this.AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置周期包号
        /// </summary>
        /// <param name="cyclePackage">周期包号</param>
        public void SetCyclePackage(int cyclePackage)
        {
            this.m_Param.CyclePackage = cyclePackage;
            this.AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置接收数据IP
        /// </summary>
        /// <param name="targetHostIp">接收数据IP</param>
        public void SetTargetHostIp(string targetHostIp)
        {
            this.m_Param.TargetHostIp = targetHostIp;
            this.AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置实时数据接收端口
        /// </summary>
        /// <param name="realTimeTargetPort">实时数据接收端口</param>
        public void SetRealTimeTargetPort(int realTimeTargetPort)
        {
            this.m_Param.RealTimeTargetPort = realTimeTargetPort;
            this.AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置周期数据接收端口
        /// </summary>
        /// <param name="cycleTargetPort">周期数据接收端口</param>
        public void SetCycleTargetPort(int cycleTargetPort)
        {
            this.m_Param.CycleTargetPort = cycleTargetPort;
            this.AllParamSignalFileReset();
        }

        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Runs only when sources exist and share one sample rate, since that one rate drives
            // block size, cycle bounds and cycle time for all channels.
            if (!this.IsExistSourceSignal() || !this.IsAllSourceSignalFreqSame())
            {
                return;
            }

            try
            {
                int freqadd;
                bool isSampleAdd;
                List<DATAPOS> SourcePosDat = this.m_ProcessData.GetSyncPos(this.SourceSignals, out freqadd, out isSampleAdd);

                if (SourcePosDat.Count == 0)
                {
                    return;
                }

                // End of the last synced position: start 1000 with 50 samples gives 1050.
                long endpos = SourcePosDat[SourcePosDat.Count - 1].nTotalDataPos + SourcePosDat[SourcePosDat.Count - 1].nPerDataCount;

                this.m_ProcessData.SetPosCount(freqadd, endpos);

                int FilledBlockNum = 0;

                for (int i = 0; i < SourcePosDat.Count; i++)
                {
                    DATAPOS sigpos = SourcePosDat[i];
                    for (int j = 0; j < this.m_lstSourceSignalDeal.Length; j++)
                    {
                        Signal s = this.m_lstSourceSignalDeal[j].m_SourceSignal;
                        OverlapBlockData overlapBD = this.m_lstSourceSignalDeal[j].m_BlockData;

                        float[] data = null;
                        float[] data1 = null;

                        s.ReadSerialDataFromBuffer(freqadd, sigpos.nTotalDataPos, sigpos.nPerDataCount, ref data, ref data1, false);
                        // FilledBlockNum keeps only the value from the last FillData call, the
                        // last channel at the last position. That value stands for all channels in
                        // the loop below.
                        FilledBlockNum = overlapBD.FillData(sigpos.nTotalDataPos, data, sigpos.nPerDataCount, 0);
                    }
                }

                if (FilledBlockNum < 1)
                {
                    return;
                }

                // For each filled block, every channel appends its block to m_Data in channel
                // order. The selected channel's block is also queued for the real-time sender.
                for (int i = 0; i < FilledBlockNum; i++)
                {
                    //组织参与计算的数据
                    for (int j = 0; j < this.m_lstSourceSignalDeal.Length; j++)
                    {
                        StrainSignalDeal overlapDeal = this.m_lstSourceSignalDeal[j];
                        OverlapBlockData overlapBD = overlapDeal.m_BlockData;
                        List<float[]> lstProcceBlockData = overlapBD.GetProcessBlockData();

                        if (overlapDeal.m_ChnId == this.m_Param.ChnId)
                        {
                            this.AddRealTimeData(lstProcceBlockData[i]);
                        }

                        overlapDeal.m_Data.AddRange(lstProcceBlockData[i]);
                    }
                }

                this.m_SelectSignalDeal = this.GetSelectSignalDeal();
                if (this.m_SelectSignalDeal == null)
                {
                    return;
                }
                List<CyclePosItem> CycPosDat = this.GetAllCycle();

                if (CycPosDat.Count == 0)
                {
                    return;
                }

                List<SendCycleData> lstSenderData = new List<SendCycleData>();
                int removeCount = 0;
                int lastPos = 0;
                int currPos = 0;
                // Each segment runs from the previous peak to this peak; the first runs from index
                // 0 to the first peak. removeCount adds every segment, skipped ones too, so it
                // ends equal to the last peak's index. Peaks at 40, 140 and 300 give segments 40,
                // 100 and 160, and removeCount 300.
                for (int i = 0; i < CycPosDat.Count; i++)
                {
                    if (i >= 1)
                    {
                        lastPos = CycPosDat[i - 1].CyclePos;
                    }
                    currPos = CycPosDat[i].CyclePos;

                    int cycleCount = currPos - lastPos;
                    removeCount += cycleCount;

                    // Skipped segments still count toward removeCount, so their data is dropped
                    // unsent.
                    if (!CycPosDat[i].IsRight)
                    {
                        continue;
                    }

                    // This also drops segments of 0.8 s or less, which matters for the first
                    // segment because GetAllCycle always marks it right. At 100 Hz, 80 samples or
                    // fewer are skipped.
                    if (cycleCount <= this.m_lstSourceSignalDeal[0].m_SourceSignal.GetSampleFreq() * MIN_CYCLE)
                    {
                        continue;
                    }

                    lstSenderData.Clear();
                    float sendData = 0;
                    foreach (StrainSignalDeal SigDeail in this.m_lstSourceSignalDeal)
                    {
                        //循甲
                        float[] ChannalData = new float[cycleCount];
                        // Copies indices lastPos to lastPos+cycleCount-1. The selected channel's
                        // peak indices work for every channel because all lists grow and shrink
                        // together.
                        Array.Copy(SigDeail.m_Data.ToArray(), lastPos, ChannalData, 0, cycleCount);
                        //统计循甲极值
                        this.m_CalStatInfo.CalMaxMinAve(0, cycleCount - 1, ChannalData);

                        // Peak-to-peak of the segment: max 120 and min -30 give 150.
                        float va = this.m_CalStatInfo.m_fltValueMax - this.m_CalStatInfo.m_fltValueMin;
                        lstSenderData.Add(new SendCycleData() { ChnId = SigDeail.m_ChnId, Data = va });

                        if (SigDeail.m_ChnId == this.m_Param.ChnId)
                        {
                            sendData = va;
                        }
                    }

                    // Only the selected channel's value is checked against MinPPV; when it passes,
                    // all channels are sent together. Cycle time is in seconds: 150 samples at 100
                    // Hz give 1.5.
                    if (sendData > this.m_Param.MinPPV)
                    {
                        this.SendCycleData(lstSenderData, cycleCount / this.m_lstSourceSignalDeal[0].m_SourceSignal.GetSampleFreq());
                    }
                }

                foreach (StrainSignalDeal SigDeail in this.m_lstSourceSignalDeal)
                {
                    // Removing up to the last peak leaves that peak at index 0 to start the next
                    // segment; data after it waits for more samples.
                    SigDeail.m_Data.RemoveRange(0, removeCount);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the update abandoned; data appended before the error stays
                // in the buffers.
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
        }


        /// <summary>
        /// 查找所有周期
        /// </summary>
        /// <returns>所有周期位置</returns>
        private List<CyclePosItem> GetAllCycle()
        {
            List<CyclePosItem> lstPos = new List<CyclePosItem>();

            int minRes = (int)(this.m_lstSourceSignalDeal[0].m_SourceSignal.GetSampleFreq() * MIN_CYCLE);
            int maxRes = (int)(this.m_lstSourceSignalDeal[0].m_SourceSignal.GetSampleFreq() * MAX_CYCLE);
            // Finds local maxima of the selected channel, each a sample at least as large as both
            // neighbours. The ends are excluded. On a flat top every equal sample counts as a
            // peak, one sample apart and so marked not right.
            for (int i = 1; i < this.m_SelectSignalDeal.m_Data.Count - 1; i++)
            {
                if (this.m_SelectSignalDeal.m_Data[i] >= this.m_SelectSignalDeal.m_Data[i + 1]
                    && this.m_SelectSignalDeal.m_Data[i] >= this.m_SelectSignalDeal.m_Data[i - 1])
                {
                    bool IsRight = true;

                    // The first peak has no predecessor and is always right. A later peak is right
                    // only when its distance to the previous peak, right or not, lies between
                    // minRes and maxRes inclusive.
                    if (lstPos.Count > 0)
                    {
                        int resiCount = i - lstPos[lstPos.Count - 1].CyclePos;
                        if (resiCount > maxRes || resiCount < minRes)
                        {
                            IsRight = false;
                        }
                    }

                    lstPos.Add(new CyclePosItem() { CyclePos = i, IsRight = IsRight, });
                }
            }

            return lstPos;
        }

        private void AddRealTimeData(float[] data)
        {
            lock (this.m_obj)
            {
                this.m_lstRealTimeData.AddRange(data);
            }
        }

        /// <summary>
        /// 发送实时数据
        /// </summary>
        private void SendRealTimeData()
        {
            while (!this.m_bThreadStop)
            {
                try
                {
                    // Count is read here without the lock, so it is checked again inside.
                    if (this.SourceSignals.Count == 0 || this.m_lstRealTimeData.Count == 0)
                    {
                        Thread.Sleep(this.m_CurrentInterval);
                        continue;
                    }

                    float sendData = 0;
                    lock (this.m_obj)
                    {
                        if (this.m_lstRealTimeData.Count == 0)
                        {
                            continue;
                        }

                        // Takes the oldest sample; each loop pass sends at most one.
                        sendData = this.m_lstRealTimeData[0];
                        this.m_lstRealTimeData.RemoveAt(0);
                    }

                    // Packet of 12 bytes: ChnId at 0, package number at 4, sample float at 8, all
                    // in BitConverter byte order.
                    Byte[] BytSendData = this.GetRealTimeCommonByte();
                    Byte[] AxialSensitivity = BitConverter.GetBytes(sendData);
                    for (int i = 0; i < AxialSensitivity.Length; i++)
                    {
                        BytSendData[8 + i] = AxialSensitivity[i];
                    }

                    this.udpcSend.Send(BytSendData, BytSendData.Length, this.sendRealTimeEndIP);
                    this.m_RealTimePackage++;
                }
                catch (Exception ex)
                {
                    Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                }

                Thread.Sleep(this.m_CurrentInterval);
            }
            // Tells StopSendThread that the loop has ended.
            this.m_SendThread = null;
        }

        /// <summary>
        /// Fills bytes 0 to 7 and leaves 8 to 11 for the caller's value.
        /// </summary>
        private Byte[] GetRealTimeCommonByte()
        {
            Byte[] btyData = new Byte[12];
            Byte[] chnIdData = BitConverter.GetBytes(this.m_Param.ChnId);
            for (int i = 0; i < chnIdData.Length; i++)
            {
                btyData[i] = chnIdData[i];
            }
            chnIdData = BitConverter.GetBytes(this.m_RealTimePackage);
            for (int i = 0; i < chnIdData.Length; i++)
            {
                btyData[i + 4] = chnIdData[i];
            }

            return btyData;
        }

        private void SendCycleData(List<SendCycleData> sendData, float cycleTime)
        {
            // Returns while no socket exists, before PrepareSample has made one.
            if (this.udpcSend == null)
            {
                return;
            }

            // 776 bytes: package number at 0, cycle time float at 4, then 192 floats with channel
            // N at 8 + 4*(N-1). Channel 192 ends at byte 775.
            Byte[] btyData = new Byte[256 * 3 + 8];
            Byte[] chnIdData = BitConverter.GetBytes(this.m_CyclePackage);
            for (int i = 0; i < chnIdData.Length; i++)
            {
                btyData[i] = chnIdData[i];
            }

            chnIdData = BitConverter.GetBytes(cycleTime);
            for (int i = 0; i < chnIdData.Length; i++)
            {
                btyData[i + 4] = chnIdData[i];
            }

            // Channel IDs outside 1 to 192 are not sent, and channels with no entry are sent as 0.
            for (int chnId = 1; chnId < 193; chnId++)
            {
                float data = this.GetData(chnId, sendData);
                chnIdData = BitConverter.GetBytes(data);
                for (int i = 0; i < chnIdData.Length; i++)
                {
                    btyData[4 * (chnId - 1) + 8 + i] = chnIdData[i];
                }
            }

            this.udpcSend.Send(btyData, btyData.Length, this.sendCycleEndIP);
            this.m_CyclePackage++;
        }

        private float GetData(int chnId, List<SendCycleData> sendData)
        {
            float result = 0;
            // The first entry with a matching ID wins; the result is 0 when none matches.
            foreach (SendCycleData sd in sendData)
            {
                if (chnId == sd.ChnId)
                {
                    result = sd.Data;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 获取选中通道
        /// </summary>
        /// <returns></returns>
        private StrainSignalDeal GetSelectSignalDeal()
        {
            // Returns the first deal whose ID matches ChnId, or null, which ends UpdateDataSource
            // before cycle detection.
            foreach (StrainSignalDeal SigDat in this.m_lstSourceSignalDeal)
            {
                if (SigDat.m_ChnId == this.m_Param.ChnId)
                {
                    return SigDat;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// One peak from GetAllCycle: its index in the selected channel's m_Data and whether its
    /// distance to the previous peak was in range.
    /// </summary>
    internal class CyclePosItem
    {
        public int CyclePos;
        public bool IsRight;
    }

    /// <summary>
    /// One channel's peak-to-peak value for one cycle, placed in the cycle packet by ChnId.
    /// </summary>
    internal class SendCycleData
    {
        public int ChnId;
        public float Data;
    }
}
