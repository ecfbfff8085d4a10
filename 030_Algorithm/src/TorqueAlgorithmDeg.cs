/*
 * Derives a torque-degree result stream from a source torque signal's statistic values, and
 * defines the matching TorqueDeg_SSignal output signal type. LinkSourceSignal wires a source to a
 * new TORQUE_DEG output and, offline, creates the data file. On each source change,
 * UpdateDataSource takes the stats newer than the last processed time and trims them to whole
 * cycles of m_nPulse points. ProcessCycData subtracts each cycle's mean and integrates the rest
 * with the trapezoid rule. Results then go to the output buffer, jump data and file before
 * listeners are notified. Fields carried between batches link the calls, and PrepareSample resets
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Algorithm
{
    public class TorqueDeg_SSignal : TorqueInsantDeg_SSignal
    {
        public TorqueDeg_SSignal()
        {
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_TORQUE_DEG_S;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            // Two buffer slots for this signal, with a 100×1024 statistic buffer sized in
            // InitMemoryBufferCount.
            m_DataBuffer = new DataBuffer(2);
        }
        public override void InitMemoryBufferCount()
        {
            m_DataBuffer.SetStatBufferSize(1024 * 100);
        }
    }
    public class TorqueAlgorithmDeg : TorqueAlgorithm
    {
        private Int64 m_TotalDatasCount;
        /// <summary>
        /// The previous batch's last speed value. ProcessCycData offsets it by the first cycle's
        /// mean so the joining trapezoid matches the mean-removed data.
        /// </summary>
        private float m_LastDegSValue;
        private float m_LastDegValue;
        /// <summary>
        /// Time of the last processed stat. Only stats newer than this are taken, and it is the
        /// start time of the first trapezoid in each batch.
        /// </summary>
        private double m_LastKeyTime;
        /// <summary>
        /// Buffer start index for the next batch: the last saved key position plus one.
        /// </summary>
        private int m_LastIndex;
        private double m_LastValue;
        private double m_TempResultData = 0;
        private int m_nPulse = 0;
        public TorqueAlgorithmDeg()
        {
            m_AlgorithmType = (int)ALG_TYPE.ALG_TORQUEPROCESS;
            m_ExistSignalTypes.Add(SIGNAL_TYPE.SIGNAL_TYPE_TORQUE_DEG);
            // File suffix used by CreateOrOpenFile when it opens the result file.
            m_FileSuffix = ".torDeg";
        }
        public TorqueSignal LinkSourceSignal(Signal sourcesignal, Channel.ChannelGroup groupchannel, Channel.HardChannel channel, string strSerialNumber)
        {
            AddSourceSignal(sourcesignal);
            TorqueSignal torsignal = CreateTorqueSignal(SIGNAL_TYPE.SIGNAL_TYPE_TORQUE_DEG);
            // Online, the output takes the given serial number; offline, it gets a fresh GUID.
            if (m_IsOnLineStatus)
            {
                torsignal.SetSerialNumber(strSerialNumber.ToString());
            }
            else
            {
                torsignal.SetSerialNumber(Guid.NewGuid().ToString());
            }
            torsignal.UpdateSignalAttri(channel, groupchannel, false);
            torsignal.GetTorqueAttri().m_IsInside = false;

            PrepareAlgModule(false, true);

            // Offline, the signal status is set and the file is created right away; online,
            // CreateOrOpenFile would return without opening a file.
            if (!m_IsOnLineStatus)
            {
                SetAlgSignalStatus(1);
                //生成数据文件
                CreateOrOpenFile(m_AlgDir, true);
            }
            return torsignal;
        }

        public override void PrepareSample(Sample_Info sampleInfo)
        {
            base.PrepareSample(sampleInfo);
            // With m_LastKeyTime at 0, the first batch takes every stat with a positive time and
            // integrates its first point from time 0 and value 0.
            m_LastKeyTime = 0.0f;
            m_LastValue = 0.0f;
            m_LastIndex = 0;
            m_TotalDatasCount = 0;
            m_LastDegSValue = 0.0f;
            m_LastDegValue = 0.0f;
            m_TempResultData = 0;
        }
        

        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            if (SourceSignals == null || SourceSignals.Count < 1)
            {
                return;
            }
            int index = 0;
            Signal singnal = SourceSignals[0];
            m_nPulse = ((singnal as TorqueSignal).GetTorqueAttri().m_nPulse);
            List<double> xDatas = new List<double>();
            List<float> DegSpeedDatas = new List<float>();
            List<long> keyposDatas = new List<long>();

            List<STATDATA> lastStat;
            // Returns early when the source has no last stat to report.
            if (!singnal.GetLastStatData(1, out lastStat))
            {
                return;
            }
            List<STATDATA> stats = singnal.GetAllStatData();
            for (var i = 0; i < stats.Count; ++i)
            {
                if (stats[i].time > m_LastKeyTime)
                {
                    xDatas.Add(stats[i].time);
                    DegSpeedDatas.Add(stats[i].statValue);
                    keyposDatas.Add(stats[i].nSaveIndex);
                }
            }


            // Only whole cycles are processed. With 7 new stats and m_nPulse 3, 6 are used; the
            // 7th is newer than the updated m_LastKeyTime, so it is picked up on the next call.
            int index_temp = xDatas.Count / m_nPulse;
            List<double> xDatas_temp = xDatas.GetRange(0, index_temp * m_nPulse);
            List<float> DegSpeedDatas_temp = DegSpeedDatas.GetRange(0, index_temp * m_nPulse);
            List<long> keyposDatas_temp = keyposDatas.GetRange(0, index_temp * m_nPulse);
            ///计算
            List<float> DegorTorque = new List<float>();
            bool bCal = ProcessCycData(xDatas_temp, DegSpeedDatas_temp, ref DegorTorque, m_nPulse);
            // When there are fewer than two points or no full cycle, nothing is saved and the
            // carried state stays as it was.
            if (DegorTorque.Count < 1 || !bCal)
            {
                return;
            }
            
            
            //保存计算结果值
            DesSignals[0].SaveStatDataToBuffer(index, m_LastIndex,DegorTorque .Count, DegorTorque.ToArray(), xDatas_temp.ToArray(),false);
            //计算跳数据并且保存跳数据到缓存中
            DealJumpData((DesSignals[0]), DegorTorque.Count, xDatas_temp.ToArray(), DegorTorque.ToArray());
            //保存计算结果值到文件中
            SaveDataToFile(index, DegorTorque.Count, keyposDatas_temp.ToArray(), xDatas_temp.ToArray(), DegorTorque.ToArray());
            // The next batch's buffer index continues right after this batch's last key position.
            m_LastIndex = (int)keyposDatas_temp.Last() + 1;
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                m_DesSignals[i].FireDataChangedEvent(false);
            }
        }
        /// <summary>
        /// Example with nGear 2, zero carried state, times [1,2] and speeds [2,4]. The cycle
        /// integral is 1+3 = 4 and the mean is 4/2 = 2, so the carried value becomes -2 and the
        /// adjusted speeds are [0,2]. Integrating gives -1, then -1+1 = 0, so degTorque is [-1,0].
        /// </summary>
        private bool ProcessCycData(List<double> timeValue, List<float> degSpeed, ref List<float> degTorque, int nGear)
        {
            int TotalCount = timeValue.Count() / nGear;
            if (timeValue.Count() < 2 || timeValue.Count() != degSpeed.Count() || TotalCount == 0)
            {
                return false;
            }
            degTorque.Clear();
            List<float> avDegSpeed = new List<float>();
        
            double temp0;
            int Index_temp = 0;
            for (int i = 0; i < TotalCount; i++)
            {
                temp0 = 0;
                for (int j = 0; j < nGear; j++)
                {
                    Index_temp = i * nGear + j;
                    if (Index_temp == 0)
                    {
                        temp0 += (degSpeed[0] + m_LastDegSValue) * (timeValue[0] - m_LastKeyTime) / 2;
                    }
                    else
                    {
                        temp0 += (degSpeed[Index_temp] + degSpeed[Index_temp - 1]) * (timeValue[Index_temp] - timeValue[Index_temp - 1]) / 2;
                    }
                }
                float DegSvalues;
                if (i == 0)
                {
                    // The first cycle's mean is taken over the span from the previous batch's last
                    // time, matching the trapezoid that joins the two batches.
                    DegSvalues = (float)(temp0 / (timeValue[nGear - 1] - m_LastKeyTime));
                    m_LastDegSValue = m_LastDegSValue - DegSvalues;
                }
                else
                    DegSvalues = (float)(temp0 / (timeValue[nGear * i + nGear - 1] - timeValue[nGear * i - 1]));
                for (int j = 0; j < nGear; j++)
                {
                    Index_temp = i * nGear + j;
                    avDegSpeed.Add(degSpeed[Index_temp] - DegSvalues);
                }
            }
            double temp_temp = 0;
            // The cumulative integral restarts at 0 in each batch, and the output stays all zero
            // when the batch's first raw speed is 0.
            if (degSpeed[0] != 0)
                temp_temp = (avDegSpeed[0] + m_LastDegSValue) * (timeValue[0] - m_LastKeyTime) / 2;
            degTorque.Add((float)temp_temp);
            for (int i = 1; i < timeValue.Count; i++)
            {
                if (degSpeed[0] != 0)
                    temp_temp += (avDegSpeed[i] + avDegSpeed[i - 1]) * (timeValue[i] - timeValue[i - 1]) / 2;
                degTorque.Add((float)temp_temp);
            }
            // The raw last speed, not the mean-removed one, is carried into the next batch.
            m_LastKeyTime = timeValue.Last();
            m_LastDegSValue = degSpeed.Last();
            return true;
        }

        protected override void CreateOrOpenFile(string directory, bool isCreate)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            // Parameters must be set before OpenFile, and the header is written only when a new
            // file is created.
            m_DataOperator.SetParam(m_SampleDataCollect, (int)AnalysisInterface.DATA_RECORD_TYPE.REAL_PROCESS, GetInstantBlockSize(), GetSampleFreq(), 1, 0);
            m_DataOperator.OpenFile(directory, m_FileName, m_FileSuffix, isCreate, true, true);
            if (isCreate)
            {
                SaveFileHeader(0);
            }
        }
        //保存数据到文件
        private void SaveDataToFile(int nInstantIndex, int saveCount, long[] keypos, double[] xDatas, float[] averagevalue)
        {
            TorqueAlgorithmDeg alg = GetSaveDataAlgorithm(true) as TorqueAlgorithmDeg;
            // Writes go through the algorithm chosen by GetSaveDataAlgorithm. Nothing is written
            // if that algorithm is not a TorqueAlgorithmDeg or there are no values.
            if (alg == null || saveCount == 0)
            {
                return;
            }
            // Each record is 24 bytes in the machine's byte order from BitConverter. Continuous
            // sampling writes the key position's high and low 32 bits, then time and value as
            // doubles. Single sampling writes the instant index and the key position's low 32
            // bits, then time and value.
            int buffSize = saveCount * 24;
            byte[] combObjBuf = new byte[buffSize];
            int bufIndex = 0;

            if (m_SampleDataCollect.IsContinueSample())
            {
                for (int i = 0; i < saveCount; i++)
                {
                    UInt32 iuTempStatPos = (UInt32)(keypos[i] >> 32);
                    UInt32 ilTempStatPos = (UInt32)(keypos[i] & 0x00000000FFFFFFFF);
                    //统计索引
                    byte[] tmp = BitConverter.GetBytes(iuTempStatPos);
                    Buffer.BlockCopy(tmp, 0, combObjBuf, bufIndex, 4);
                    bufIndex += 4;

                    //统计索引
                    tmp = BitConverter.GetBytes(ilTempStatPos);
                    Buffer.BlockCopy(tmp, 0, combObjBuf, bufIndex, 4);
                    bufIndex += 4;

                    //时间
                    tmp = BitConverter.GetBytes(xDatas[i]);
                    Buffer.BlockCopy(tmp, 0, combObjBuf, bufIndex, 8);
                    bufIndex += 8;
                    //结果值
                    tmp = BitConverter.GetBytes((double)averagevalue[i]);
                    Buffer.BlockCopy(tmp, 0, combObjBuf, bufIndex, 8);
                    bufIndex += 8;
                }
            }
            else
            {
                byte[] tmp = BitConverter.GetBytes(nInstantIndex);
                //单次采集
                for (int i = 0; i < saveCount; i++)
                {
                    //前四个数据为采样次数
                    Buffer.BlockCopy(tmp, 0, combObjBuf, bufIndex, 4);
                    bufIndex += 4;

                    //然后写统计索引
                    UInt32 iRealStatPos = (UInt32)keypos[i];
                    byte[] posBytes = BitConverter.GetBytes(iRealStatPos);
                    Buffer.BlockCopy(posBytes, 0, combObjBuf, bufIndex, 4);
                    bufIndex += 4;

                    //时间
                    byte[] valueBytes = BitConverter.GetBytes(xDatas[i]);
                    Buffer.BlockCopy(valueBytes, 0, combObjBuf, bufIndex, 8);
                    bufIndex += 8;
                    //结果值
                    valueBytes = BitConverter.GetBytes((double)averagevalue[i]);
                    Buffer.BlockCopy(valueBytes, 0, combObjBuf, bufIndex, 8);
                    bufIndex += 8;
                }
            }
            //将数据保存至文件
            alg.m_DataOperator.SaveMultiStaticData(combObjBuf, 0, buffSize);
            combObjBuf = null;
        }
        //处理跳数据
        protected void DealJumpData(Signal signal, int saveCount, double[] fltTimeDatas, float[] fltyDatas)
        {
            // Jump data is kept only in continuous sampling mode.
            if (!signal.IsContinueSampleMode())
            {
                return;
            }
            //根据结果值，获取跳数据
            JUMPDATA[] jumpData = signal.GetJumpData().PickStatJumpData(saveCount, fltTimeDatas, fltyDatas, signal.GetSampleFreq(), 1.0);
            if (jumpData == null || jumpData.Length == 0)
            {
                return;
            }

             //将跳数据保存至缓存中
            signal.SaveJumpDataToBuffer(jumpData);

             //存在数据文件保存跳数据到数据文件
             if (signal.IsStoreData())
             {
                 SaveJumpData(jumpData);
             }
        }
        /// <summary>
        /// 将跳数据保存到文件
        /// </summary>
        protected void SaveJumpData(JUMPDATA[] lstJumpData)
        {
            // Uses GetSaveDataAlgorithm(false) here, unlike the true used for result records.
            TorqueAlgorithmDeg alg = GetSaveDataAlgorithm(false) as TorqueAlgorithmDeg;
            if (alg != null)
            {
                alg.m_DataOperator.SaveJumpData(lstJumpData,0);
            }
        }
    };
}
