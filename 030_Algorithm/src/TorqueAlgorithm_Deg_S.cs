/*
 * Builds a torque angle-rate output signal from two source signals: the instant rate provides
 * statistic points (time, value), and the average rate provides a sample stream. Average samples
 * are kept in a growable window whose first element sits at absolute position m_pos. Each
 * statistic time is converted to a position in that window, and the difference between the
 * statistic value and the window sample there becomes one output point. The points go to the
 * output signal's buffer, to jump detection and to the data file. The window is then shifted past
 * the samples that have been used.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 扭矩角度变化率算法,计算角度变化率，并与扭矩信号对齐
    /// </summary>
    public class TorqueAlgorithm_Deg_S : TorqueAlgorithm
    {
        /// <summary>
        /// Holds the buffered average samples; m_UseDataLength of them are valid and
        /// m_MaxDataLength is the capacity.
        /// </summary>
        float[] m_YData;
        int m_UseDataLength;
        int m_MaxDataLength;
        /// <summary>
        /// Absolute sample position of m_YData[0].
        /// </summary>
        long m_pos;
        /// <summary>
        /// True until the window's start position has been taken from a received block.
        /// </summary>
        private bool m_bRestStatus = true;

        /// <summary>
        /// When true, the next statistic newer than m_LastKeyTime is fetched; otherwise the pending
        /// key time and value are retried.
        /// </summary>
        private bool m_bNeedGetNextTime;
        private double m_LastKeyTime;
        private double m_LastValue;

        /// <summary>
        /// Running count of output points already saved to the signal buffer; it is the start index
        /// of the next save.
        /// </summary>
        private int m_nSaveIndex;
        public TorqueAlgorithm_Deg_S()
        {
            m_AlgorithmType = (int)E_AlgorithmType.Deg_S;
            m_ExistSignalTypes.Add(SIGNAL_TYPE.SIGNAL_TYPE_TORQUE_DEG_S);
            m_FileSuffix = ".torDegS"; ;
        }

        public TorqueSignal LinkSourceSignal(Signal instantSignal, Signal averageSignal, Channel.ChannelGroup groupchannel, Channel.HardChannel channel, string strSerialNumber)
        {
            
            AddSourceSignal(instantSignal);
            AddSourceSignal(averageSignal);
            
            TorqueSignal desSignal = CreateTorqueSignal(SIGNAL_TYPE.SIGNAL_TYPE_TORQUE_DEG_S);

            // Online, the caller's serial number is used. Offline, a new GUID is used, and the
            // algorithm's status is set and its file created.
            if (m_IsOnLineStatus)
            {
                desSignal.SetSerialNumber(strSerialNumber.ToString());
            }
            else
            {
                desSignal.SetSerialNumber(Guid.NewGuid().ToString());
            }

            desSignal.UpdateSignalAttri(channel, groupchannel, false);

            desSignal.GetTorqueAttri().m_IsInside = false;

            PrepareAlgModule(false, true);
            
            if (!m_IsOnLineStatus)
            {
                SetAlgSignalStatus(1);
                CreateOrOpenFile(m_AlgDir, true);
            }

            return desSignal;
        }

        private Signal GetDegSignal(int signalType)
        {
            // Returns the first source signal of the given type, or null.
            for (int i = 0; i < m_SourceSignals.Count; i++)
            {
                if (m_SourceSignals[i].GetSignalType() == signalType)
                {
                    return m_SourceSignals[i];
                }
            }

            return null;
        }
        
        public override void PrepareSample(Sample_Info sampleInfo)
        {
            base.PrepareSample(sampleInfo);
            m_nSaveIndex = 0;
            m_bNeedGetNextTime = true;
            m_LastKeyTime = 0;
            ResetParam();
        }

        private void ResetParam()
        {
            m_bRestStatus = true;
            m_pos = 0;
            m_UseDataLength = 0;
            m_MaxDataLength = 100000;
            m_YData = new float[m_MaxDataLength];
        }
        private void AddNewData(int nMinLength)
        {
            // Grows by 100000 values, or to the needed length plus 100000 if that is larger; for
            // example, capacity 100000 with 250000 needed gives 350000. Only the used part is
            // copied.
            int newLength_4 = m_MaxDataLength + 100000;
            if (newLength_4 < nMinLength)
            {
                newLength_4 = nMinLength + 100000;
            }
            float[] tempData = new float[newLength_4];
            Buffer.BlockCopy(m_YData, 0, tempData, 0, m_UseDataLength * 4);
            m_YData = tempData;
            m_MaxDataLength = newLength_4;
        }

        private void SaveTmpDataToBuffer(float[] yData)
        {
            // Once used length plus capacity exceeds ten million, the window is reset, which
            // discards all buffered samples, before the new data is appended.
            if (m_UseDataLength + m_MaxDataLength > 10000000)
            {
                Console.WriteLine("SaveTmpDataToBuffer Error!");
                Utility.WriteLog("SaveTmpDataToBuffer Error", Utility.LogLevel.Error);
                ResetParam();
            }

            if (yData.Length + m_UseDataLength > m_MaxDataLength)
            {
                AddNewData(yData.Length + m_UseDataLength);
            }
            
            Buffer.BlockCopy(yData, 0, m_YData, m_UseDataLength * 4, yData.Length * 4);
            m_UseDataLength += yData.Length;
        }

        protected override void CreateOrOpenFile(String directory, bool isCreate)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }

            m_DataOperator.SetParam(m_SampleDataCollect, 16, GetInstantBlockSize(), GetSampleFreq(), 1, 0);
            m_DataOperator.OpenFile(directory, m_FileName, m_FileSuffix, isCreate, true, true);

            if (isCreate)
            {
                SaveFileHeader(0);
            }
        }

        public override void UpdateDataSource(Object sender, DataChangedEventArgs args)
        {
            Signal degsignal = GetDegSignal(SIGNAL_TYPE.SIGNAL_TYPE_INSTANT_DEG_S);
            Signal periodsignal = GetDegSignal(SIGNAL_TYPE.SIGNAL_TYPE_AVERAGE_DEG_S);
            if (degsignal == null || periodsignal == null)
            {
                return ;
            }
            
            // New average-rate data is buffered only when the change comes from the average
            // signal. Statistic matching below runs on every call.
            if (args.datachangesignal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_AVERAGE_DEG_S)
            {
                float[] dataSource = null;
                int nInstantIndex = 0;
                List<DATAPOS> lstDataPos;
                bool bRestart;
                bool bGet;
                bGet = m_ProcessData.GetProcessData(periodsignal, ref dataSource, 0, out nInstantIndex, out lstDataPos, out bRestart, false);
                if (!bGet)
                {
                    return;
                }
                
                // The end of the last block (start plus count) is recorded as the instant's total
                // count.
                long nallcount = lstDataPos[lstDataPos.Count - 1].nTotalDataPos + lstDataPos[lstDataPos.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(nInstantIndex, nallcount);
                
                // Unless this is a restart delivering a single block, the window is emptied and
                // rebuilt from the newest block alone, with m_pos at that block's start.
                if ( ! bRestart || lstDataPos.Count > 1)
                {
                    m_UseDataLength = 0;
                    m_bRestStatus = false;
                    m_pos = lstDataPos[lstDataPos.Count - 1].nTotalDataPos;
                    // 只关心最新的数据,前边的没用，丢弃不处理
                    float[] ydata = null;
                    float[] xdata = null;
                    long nCountRead = periodsignal.ReadSerialDataFromBuffer(nInstantIndex, m_pos,
                        lstDataPos[lstDataPos.Count - 1].nPerDataCount, ref ydata, ref xdata, false);
                    // The block is kept only if the whole count was read.
                    if (nCountRead == lstDataPos[lstDataPos.Count - 1].nPerDataCount)
                    {
                        // 只保存当前被分析的这一段数据
                        SaveTmpDataToBuffer(ydata);
                    }
                }
                else
                {
                    // On a single-block restart, the first block seen after a reset sets m_pos.
                    // Later blocks are appended to the window.
                    if (m_bRestStatus)
                    {
                        m_pos = lstDataPos[0].nTotalDataPos;
                        m_bRestStatus = false;
                    }
                    float[] ydata = null;
                    float[] xdata = null;
                    long nCountRead = periodsignal.ReadSerialDataFromBuffer(nInstantIndex, lstDataPos[0].nTotalDataPos,
                        lstDataPos[0].nPerDataCount, ref ydata, ref xdata, false);
                    if (nCountRead == lstDataPos[0].nPerDataCount)
                    {
                        // 只保存当前被分析的这一段数据
                        SaveTmpDataToBuffer(ydata);
                    }
                }

            }
            // degSignal的时间，周期平均转速的时间，扭矩的时间，是对齐的,但是sample rate不一样
            int nInstant = 0;
            degsignal.GetSampleFreq();

            int nDataCount = m_UseDataLength;
            long[] keypos = new long[nDataCount];
            double[] xDatas = new double[nDataCount];
            float[] averagevalue = new float[nDataCount];
            int nSaveCount = 0;
            int nDealCount = 0;
            List<STATDATA> allStats = degsignal.GetAllStatData();
            // A key newer than m_LastKeyTime is taken when a new one is needed. While a key is
            // pending, statistics older than it are skipped and it is retried. The loop stops when
            // the window is empty or a key lies beyond the buffered data.
            for (int i = 0; i < allStats.Count; i++)
            {
                if (m_bNeedGetNextTime)
                {
                    if (allStats[i].time <= m_LastKeyTime)
                    {
                        continue;
                    }
                    m_LastKeyTime = allStats[i].time;
                    m_LastValue = allStats[i].statValue;
                    m_bNeedGetNextTime = false;
                }
                else
                {
                    if (allStats[i].time < m_LastKeyTime)
                    {
                        continue;
                    }
                }
                bool bResult = ProcessCycData(nInstant, periodsignal, keypos, xDatas, averagevalue, ref nDealCount, ref nSaveCount);
                if (m_UseDataLength == 0 || !bResult)  // 如果本次没有取到数据的直接跳出
                {
                    break;
                }
            }
            
            // Shifts out the samples up to and including the last matched one, and advances m_pos
            // by the same amount so positions stay absolute.
            if(nDealCount > 0)
            {
                m_UseDataLength = m_UseDataLength - nDealCount;
                Buffer.BlockCopy(m_YData, nDealCount * 4, m_YData, 0, m_UseDataLength * 4);
                m_pos = m_pos + nDealCount;
            }

            if (nSaveCount > 0)
            {
                DesSignals[0].SaveStatDataToBuffer(nInstant, m_nSaveIndex, nSaveCount, averagevalue, xDatas, false);
            }
            
            m_nSaveIndex += nSaveCount;
            DealJumpData(DesSignals[0], nSaveCount, xDatas, averagevalue);
            SaveDataToFile(nInstant, nSaveCount, keypos, xDatas, averagevalue);
            
            keypos = null;
            xDatas = null;
            averagevalue = null;
            
            foreach (Signal postsignal in m_DesSignals)
            {
                postsignal.FireDataChangedEvent(false);                
            }
            
        }

        

        private bool ProcessCycData(int nInstantIndex, Signal averageSignal, long[] keypos, double[] xDatas, float[] averagevalue, ref int dealCount, ref int saveCount)
        {
            
            float deg = DesSignals[0].GetSampleFreq();
            // The key time times the output signal's sample rate gives the absolute position; for
            // example, 2.5 s at 100 Hz is position 250. With m_pos 200 and 100 samples buffered,
            // this is index 50, and samples up to index 50 count as used.
            long startPos = (long)(m_LastKeyTime * deg);
            // A key at or before the window start cannot be matched, so it is dropped and the next
            // key is requested.
            if (startPos <= m_pos)
            {
                m_bNeedGetNextTime = true;
                // 计算新的
                return true;
            }
            // A key beyond the buffered data stays pending, because m_bNeedGetNextTime stays
            // false.
            if (startPos >= (m_pos + m_UseDataLength))
            {
                // 数据都被使用完了，下次再获取
                return false;
            }

            int startIndex = (int)(startPos - m_pos);

            float deltaValue = (float)(m_LastValue - m_YData[startIndex]);

            double xDataValue = m_LastKeyTime;
            keypos[saveCount] = startPos;
            xDatas[saveCount] = xDataValue;
            averagevalue[saveCount] = deltaValue;
            saveCount++;
            dealCount = startIndex + 1;
            m_bNeedGetNextTime = true;
            return true;
        }


        private void SaveDataToFile(int nInstantIndex, int saveCount, long[] keypos, double[] xDatas, float[] averagevalue)
        {
            TorqueAlgorithm_Deg_S savealg = GetSaveDataAlgorithm(true) as TorqueAlgorithm_Deg_S;
            if (savealg == null || saveCount == 0)
            {
                return;
            }

            // Each record has 24 bytes: two 4-byte fields, then the time and the value as doubles.
            int size = saveCount * (4 +  4 + 8 + 8);
            byte[] buffer = new byte[size];
            int idx = 0;
            // In continuous sampling, the position is stored as high then low 32 bits. Otherwise,
            // the instant index is stored first, followed by only the low 32 bits of the position.
            // BitConverter uses the machine's byte order.
            if (m_SampleDataCollect.IsContinueSample())
            {
                for (int i = 0; i < saveCount; i++)
                {
                    uint lkeypos1 = (uint)((keypos[i]) >> 32);
                    uint lkeypos2 = (uint)((keypos[i]) & 0xFFFFFFFF);
                    byte[] bytes = BitConverter.GetBytes(lkeypos1);
                    Buffer.BlockCopy(bytes, 0, buffer, idx, 4);
                    idx += 4;

                    bytes = BitConverter.GetBytes(lkeypos2);
                    Buffer.BlockCopy(bytes, 0, buffer, idx, 4);
                    idx += 4;

                    bytes = BitConverter.GetBytes(xDatas[i]);
                    Buffer.BlockCopy(bytes, 0, buffer, idx, 8);
                    idx += 8;

                    bytes = BitConverter.GetBytes((double)averagevalue[i]);
                    Buffer.BlockCopy(bytes, 0, buffer, idx, 8);
                    idx += 8;
                }
            }
            else
            {
                byte[] nIndex = BitConverter.GetBytes(nInstantIndex);
                for (int i = 0; i < saveCount; i++)
                {
                    // 保存入口索引
                    Buffer.BlockCopy(nIndex, 0, buffer, idx, 4);
                    idx += 4;

                    uint lkeypos1 = (uint)keypos[i];
                    byte[] bytes = BitConverter.GetBytes(lkeypos1);
                    Buffer.BlockCopy(bytes, 0, buffer, idx, 4);
                    idx += 4;

                    bytes = BitConverter.GetBytes(xDatas[i]);
                    Buffer.BlockCopy(bytes, 0, buffer, idx, 8);
                    idx += 8;

                    bytes = BitConverter.GetBytes((double)averagevalue[i]);
                    Buffer.BlockCopy(bytes, 0, buffer, idx, 8);
                    idx += 8;
                }
            }
            // The bytes are written through the algorithm returned by GetSaveDataAlgorithm(true),
            // which may be another instance.
            savealg.m_DataOperator.SaveMultiStaticData(buffer, 0, size);
            buffer = null;
        }
        protected void DealJumpData(Signal signal, int saveCount, double[] fltTimeDatas, float[] fltyDatas)
        {
            // Jumps are detected only in continuous sampling mode. They are written to file only
            // when the signal stores data.
            if (!signal.IsContinueSampleMode())
            {
                return;
            }
            // 记录跳变
            JUMPDATA[] jumpDatas = signal.GetJumpData().PickStatJumpData(saveCount, fltTimeDatas, fltyDatas, signal.GetSampleFreq(), 1.0);

            if (jumpDatas == null || jumpDatas.Length == 0)
            {
                return;
            }
            signal.SaveJumpDataToBuffer(jumpDatas);

            if (signal.IsStoreData())
            {
                SaveJumpData(jumpDatas);
            }
        }

        /// <summary>
        /// 保存跳变数据
        /// </summary>
        /// <param name="lstJumpData">跳变数据</param>
        protected void SaveJumpData(JUMPDATA[] lstJumpData)
        {
            // Jump data goes to the algorithm from GetSaveDataAlgorithm(false); nothing is written
            // when that algorithm is not of this type.
            TorqueAlgorithm_Deg_S savealg = GetSaveDataAlgorithm(false) as TorqueAlgorithm_Deg_S;  
            if (savealg != null)
            {
                savealg.m_DataOperator.SaveJumpData(lstJumpData, 0);
            }
        }
    }
}
