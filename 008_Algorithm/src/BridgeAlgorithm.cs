/*
 * Turns live samples of the configured output channels into timestamped records and hands them to
 * the sender. Group code first calls SetParam to share the parameter and sender objects, then
 * InitPackage to add one source signal. Preparing the module or a sample starts the send thread,
 * and stopping the sample stops it. On each data change, UpdateDataSource reads every synchronised
 * block for all output channels and queues the resulting records in one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVio;
using System.Xml;

namespace Algorithm
{
    public class BridgeAlgorithm : DHAlgorithm
    {
        public const string XML_BRIDGEPARAM = "BridgeAlgorithmParam";
        /// <summary>
        /// Shared with the owning group after SetParam, so changes made through the group are seen
        /// here.
        /// </summary>
        public BridgeAlgParam m_Param;

        public SendUDPData m_SendUDPData;

        public BridgeAlgorithm()
        {
            m_AlgorithmType = BridgeDefine.BRIDGE_ALGORITHM;
            m_Param = new BridgeAlgParam();
        }

        public void SetParam(BridgeAlgParam param, SendUDPData data)
        {
            m_Param = param;
            m_SendUDPData = data;
        }

        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            XmlNode paramnode = node.SelectSingleNode(XML_BRIDGEPARAM);
            m_Param.ReadAlgParam(paramnode);
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        public override void SaveAlgorithm(XmlElement node)
        {
            XmlElement paramnode = node.OwnerDocument.CreateElement(XML_BRIDGEPARAM);
            m_Param.SaveAlgParam(paramnode);
            node.AppendChild(paramnode);
            base.SaveAlgorithm(node);
        }

        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            BridgeAlgorithm Alg = (BridgeAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            return Alg;
        }

        public override Signal CreateSignal(int _type)
        {
            Signal ret = null;
            return ret;
        }
        public void InitPackage()
        {
            DelAlgorithm();
            // Only the first output signal becomes a source; that is enough for the source-signal
            // checks in PrepareAlg and UpdateDataSource to pass.
            List<Signal> lstSignals = m_Param.GetAllSignal();
            if (lstSignals.Count > 0)
                AddSourceSignal(lstSignals[0]);
        }
        private void PrepareAlg()
        {
            // Without a source signal the send thread is not started.
            if (SourceSignals.Count == 0)
                return;
            m_SendUDPData.PrepareSample(m_Param);
            BridgeCommonDefine.m_lstLogInfo.Clear();
        }

        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            base.PrepareAlgModule(bDelFileData, bResetSignal);
            PrepareAlg();
        }

        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            PrepareAlg();
        }

        public override void StopSample()
        {
            base.StopSample();
            StopSendThread();
        }

        public void StopSendThread()
        {
            m_SendUDPData.Dispose();
        }

        public void SetTargetHostIp(string targetHostIp)
        {
            m_Param.TargetHostIp = targetHostIp;
            AllParamSignalFileReset();
        }
        public void SetTargetPort(int realTimeTargetPort)
        {
            m_Param.TargetPort = realTimeTargetPort;
            AllParamSignalFileReset();
        }

        protected bool IsAllSourceSignalFreqSame(List<Signal> lstSignal)
        {
            // An empty list counts as not matching, so UpdateDataSource does nothing.
            if (lstSignal.Count <= 0)
                return false;
            // Frequencies must match exactly: 1000 against 1000.5 gives a nonzero difference and
            // returns false.
            float freq = lstSignal[0].GetSampleFreq();
            for (int i = 1; i < lstSignal.Count; i++)
            {
                if (Math.Abs(freq - lstSignal[i].GetSampleFreq()) > 0)
                    return false;
            }
            return true;
        }

        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Nothing is sent when offline, without a source signal, or when source rates differ.
            if (!m_IsOnLineStatus || !IsExistSourceSignal() || !IsAllSourceSignalFreqSame(SourceSignals))
                return;
            try
            {
                bool bIsBreak = false;
                int machineid = 0;
                // Returns the blocks to read and, through machineid, the machine to read them
                // from.
                List<DATAPOS> lstDataPos = m_ProcessData.GetSyncPos(m_Param.GetAllSignal(), out machineid, out bIsBreak);
                if (lstDataPos.Count == 0)
                    return;
                // Record times are offsets from the first output signal's start time.
                long lStartTimeOfData = m_Param.GetAllSignal()[0].GetStartSampleTime(0);
                // This is the end of the last block: a last block starting at 5000 with 200
                // samples gives 5200, which is stored via SetPosCount.
                long lEndPos = lstDataPos[lstDataPos.Count - 1].nTotalDataPos + lstDataPos[lstDataPos.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(machineid, lEndPos);
                List<PackUDPData> lstData = new List<PackUDPData>();
                for (int i = 0; i < lstDataPos.Count; i++)
                {
                    DATAPOS dataPos = lstDataPos[i];
                    long nNewStartPos = dataPos.nTotalDataPos;
                    long onceReadDataCount = 0;
                    long beforeRealCount = 0;

                    // Each call re-filters and returns the same held list, so j walks a stable
                    // order.
                    for (int j = 0; j < m_Param.GetAllOutputSignalinfo().Count; j++)
                    {
                        BridgeSignalInfo bridgeSignalInfo = m_Param.GetAllOutputSignalinfo()[j];

                        double[] tmpdata = null;
                        double[] tmptime = null;
                        onceReadDataCount = bridgeSignalInfo.Signal.ReadSerialDataFromBuffer(machineid,
                                dataPos.nTotalDataPos, dataPos.nPerDataCount,
                                ref tmpdata, ref tmptime, true);
                        if (j == 0)
                        {
                            beforeRealCount = onceReadDataCount;
                        }
                        // If a signal returns a different count than the first, or fewer samples
                        // than the block asks for, the remaining signals in this block are
                        // skipped. Records already added for earlier signals stay.
                        if (beforeRealCount != onceReadDataCount || onceReadDataCount != dataPos.nPerDataCount)
                            break;
                        // One record is made per sample, so a 100-sample block over 3 signals
                        // yields 300 records.
                        for (int k = 0; k < tmpdata.Length; k++)
                        {
                            PackUDPData data = new PackUDPData();
                            data.Time = GetValueTime(lStartTimeOfData, tmptime[k]);
                            data.Index = bridgeSignalInfo.Index;
                            data.SensorID = bridgeSignalInfo.SensorID;
                            data.Data = tmpdata[k];
                            lstData.Add(data);
                        }
                    }

                }
                m_SendUDPData.AddRealTimeData(lstData);
                // Log lines gathered by the sender are flushed here once LogInfoCount is reached.
                if (BridgeCommonDefine.m_lstLogInfo.Count >= BridgeCommonDefine.LogInfoCount)
                    BridgeCommonDefine.WriteLog();
               
            }
            catch (Exception ex)
            {
                // Any failure is only logged; records not yet queued in this call are dropped.
                Utility.WriteLog(ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 根据开始时间和偏移浮点值生成时间
        /// </summary>
        /// <param name="time"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public string GetValueTime(long time, double value)
        {
            DateTime starttime = DateTime.FromBinary(time);
            // The offset is in seconds and a tick is 100 ns, so 1.5 s adds 15,000,000 ticks before
            // formatting with TimeFormat.
            time += (long)(value * 10000000);
            DateTime curTime = DateTime.FromBinary(time);
            return curTime.ToString(BridgeCommonDefine.TimeFormat);
        }
    }
}
