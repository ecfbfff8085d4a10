/*
 * Turns raw tachometer samples from the first source signal into rotation-speed values and hands
 * them to the destination rotate signals. UpdateDataSource is the entry point and picks one of two
 * paths. DealSerialRotate keeps the raw blocks as a continuous stream through SaveSerialRennelia.
 * DealStatRotate decodes framed speed words into speed points through GetRotateSpeedEx or
 * GetRotateSpeed5923, both of which use ParseRenneliaValue. Those points go to stat buffers and
 * the algorithm file, or are rebuilt into a continuous stream by FilterData or DownFreqFilterData.
 * PrepareSample must run before data arrives: it reads the query flags that choose the path and
 * resets the save index, first-block flag, last filter position and last speed that these methods
 * share.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 转速计算
    /// </summary>
    public class ChannelRenneliaAlg : RenneliaAlgorithm
    {
        /// <summary>
        /// 瞬时值字节数组
        /// </summary>
        public const string XML_NROTATESPEEDBYTES = "RotateSpeedBytes";

        /// <summary>
        /// 瞬时值字节数数组
        /// </summary>
        private int[] m_nByte = new int[8];

        /// <summary>
        /// 是否处理采集数据
        /// </summary>
        private bool m_IsDealRenneliaData;

        /// <summary>
        /// 是否定制了5923硬件
        /// </summary>
        private bool m_bCustom5923;

        /// <summary>
        /// 是否进行降采样
        /// </summary>
        private bool m_Downsampling;

        /// <summary>
        /// 是否需要连续数据
        /// </summary>
        private bool m_NeedSerialData;

        /// <summary>
        /// 是否是第一次数据
        /// </summary>
        private bool m_IsFirst;

        /// <summary>
        /// 上一次数据的位置
        /// </summary>
        private long m_LastFilterPos;

        /// <summary>
        /// 上一次转速的值
        /// </summary>
        private float m_LastSpeed;

        /// <summary>
        /// 是否需要强制从开始触发保存
        /// </summary>
        private bool m_IsKeepSample;

        /// <summary>
        /// 保存转速状态值的索引
        /// </summary>
        private int m_nSaveIndex;

        /// <summary>
        /// Marks the algorithm as a tachograph channel and registers the rotate signal type. Speed
        /// processing is on by default, and PrepareSample sets that flag again from the query.
        /// </summary>
        public ChannelRenneliaAlg()
        {
            m_IsDealRenneliaData = true;
            m_AlgorithmType = (int)_enumHardChannelType.TACHOGRAPH_CHANNEL;
            m_ExistSignalTypes.Add((int)_enumSignalType.SIGNALTYPE_ROTATE);
        }

        /// <summary>
        /// Adds nothing of its own to the node. The mode flags used here are read from the query in
        /// PrepareSample.
        /// </summary>
        public override void SaveAlgorithm(XmlElement node)
        {
            base.SaveAlgorithm(node);
        }

        #region public method

        /// <summary>
        /// After the base load, the destination buffers may be switched to the original-data type,
        /// so that continuous values have a matching buffer (see CheckChangeSerialDataBuffer).
        /// </summary>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
            CheckChangeSerialDataBuffer();
        }

        /// <summary>
        /// The clone goes through the same buffer check, so a copied channel ends up with the same
        /// buffer type as one freshly loaded.
        /// </summary>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            ChannelRenneliaAlg newAlgorithm = (ChannelRenneliaAlg)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            newAlgorithm.CheckChangeSerialDataBuffer();
            return newAlgorithm;
        }

        /// <summary>
        /// Runs each time a signal changes. It does nothing unless the changed signal is one of
        /// this algorithm's sources and at least one destination exists.
        /// </summary>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            if (!IsExistSourceSignal(args.datachangesignal) || DesSignals.Count == 0)
            {
                return;
            }

            // Processing also stops here unless IsExistStatusOn returns true.
            if (!IsExistStatusOn())
            {
                return;
            }

            // Stat-serial destinations, or a query that asks for serial data, go through speed
            // decoding. Every other case keeps the raw block as a continuous stream.
            if (DesSignals[0].IsStatSerial() || m_NeedSerialData)
            {
                DealStatRotate();
            }
            else
            {
                DealSerialRotate();
            }
        }
        #endregion

        #region 连续转速处理

        /// <summary>
        /// 处理连续数据的转速
        /// </summary>
        private void DealSerialRotate()
        {
            // Pulls all pending blocks of the first source signal. pData holds them back to back,
            // and lstDataPos gives each block's absolute start and point count.
            OriRotateSignal rotateSignal = DesSignals[0] as OriRotateSignal;
            Signal signal = m_SourceSignals[0];
            int nInstantIndex = 0;
            List<DATAPOS> lstDataPos;
            float[] pData = null;
            bool bNeedCont;
            bool bRet = m_ProcessData.GetProcessData(signal, ref pData, 0, out nInstantIndex, out lstDataPos, out bNeedCont, false);

            // When nothing could be fetched, no position is advanced and no event fires.
            if (!bRet)
            {
                return;
            }
            // The end of the last block becomes the processed position. For example, a last block
            // starting at 1000 with 200 points gives 1200.
            long nToatalPos = lstDataPos[lstDataPos.Count - 1].nTotalDataPos + lstDataPos[lstDataPos.Count - 1].nPerDataCount;
            m_ProcessData.SetPosCount(nInstantIndex, nToatalPos);
            long nSavePos = 0;
            int nOffset = 0;
            int nDataOffset = 0;
            // Each block is saved at its own absolute position, while nDataOffset walks through
            // pData. For example, blocks of 200 and 300 points are read from offsets 0 and 200.
            for (int i = 0; i < lstDataPos.Count; i++)
            {
                nSavePos = lstDataPos[i].nTotalDataPos;
                nOffset = (int)lstDataPos[i].nPerDataCount;
                SaveSerialRennelia(rotateSignal, nInstantIndex, nSavePos, nOffset, pData, nDataOffset);
                nDataOffset += nOffset;
            }
            // Listeners are notified once, after all blocks are saved.
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                m_DesSignals[i].FireDataChangedEvent(false);
            }
        }

        /// <summary>
        /// 处理连续数据的跳变值
        /// </summary>
        /// <param name="signal">通道对应的信号</param>
        /// <param name="nInstantIndex">采集配置组索引</param>
        /// <param name="nPos">数据位置</param>
        /// <param name="nDataCount">数据个数</param>
        /// <param name="lstBuffer">数据</param>
        /// <param name="nOffset">数据偏移</param>
        protected void DealJumpData(Signal signal, int nInstantIndex, long nPos, int nDataCount, float[] lstBuffer, int nOffset)
        {
            // Picks jump values from this slice using the signal's sample frequency. When none are
            // found, nothing is stored.
            JUMPDATA[] lstJumpData = signal.GetJumpData().PickJumpData(nInstantIndex, nPos, nDataCount, lstBuffer, nOffset, signal.GetSampleFreq());

            if (lstJumpData == null || lstJumpData.Length == 0)
            {
                return;
            }
            //保存到信号上
            signal.SaveJumpDataToBuffer(lstJumpData);

            if (signal.IsStoreData())
            {
                SaveJumpData(lstJumpData);
            }
        }

        /// <summary>
        /// 保存跳变值数据到作业上
        /// </summary>
        /// <param name="lstJumpData">跳变值数据</param>
        protected void SaveJumpData(JUMPDATA[] lstJumpData)
        {
            // Writes through the algorithm returned by GetSaveDataAlgorithm(false), which need not
            // be this instance. If that result is not a ChannelRenneliaAlg, the jump values are
            // not written.
            ChannelRenneliaAlg saveDataAlg = GetSaveDataAlgorithm(false) as ChannelRenneliaAlg;
            if (saveDataAlg != null)
            {
                saveDataAlg.m_DataOperator.SaveJumpData(lstJumpData, 0);
            }
        }

        /// <summary>
        /// 保存数据，转速信号的数据保存在算法的x个文件里面
        /// </summary>
        /// <param name="nTrigBlockIndex">触发索引</param>
        /// <param name="nDataPos">数据位置</param>
        /// <param name="nPerChnCount">每个通道点数</param>
        /// <param name="buffer">数据</param>
        /// <param name="offset">数据偏移</param>
        public long SaveData(int nTrigBlockIndex, long nDataPos, int nPerChnCount, float[] buffer, int offset)
        {
            // Returns the position reported by the save algorithm's data operator, or 0 when there
            // is no save algorithm. SaveSerialRennelia uses this value as the count position.
            ChannelRenneliaAlg saveDataAlg = GetSaveDataAlgorithm(false) as ChannelRenneliaAlg;
            if (saveDataAlg == null)
            {
                return 0;
            }
            return saveDataAlg.m_DataOperator.SaveSerialData(nTrigBlockIndex, nDataPos, nPerChnCount, buffer, offset);
        }

        #endregion

        #region 转速状态值处理

        /// <summary>
        /// 处理转速状态值
        /// </summary>
        private void DealStatRotate()
        {
            // Fetches data the same way as the continuous path. Here each block is decoded into
            // speed points, each with a position, a main speed and a secondary speed.
            Signal signal = m_SourceSignals[0];
            int nInstantIndex = 0;
            List<DATAPOS> lstDataPos;
            float[] pData = null;
            bool bNeedCont;
            bool bRet = m_ProcessData.GetProcessData(signal, ref pData, 0, out nInstantIndex, out lstDataPos, out bNeedCont, false);
            if (!bRet)
            {
                return;
            }
            bool bResult = false;
            // These three lists run in parallel: index k of each one describes the same speed
            // point.
            List<long> lsttachopos = new List<long>();
            List<float> lstSpeed1 = new List<float>();
            List<float> lstSpeed2 = new List<float>();
            long nToatalPos = 0;
            int nDataOffset = 0;
            // Each block goes to one of three decoders. When the query asks for serial data,
            // GetRotateSpeedEx is used. During an online run whose raw words are not all speed
            // values, GetRotateSpeed5923 takes one speed per block. Every other case uses
            // GetRotateSpeedEx.
            for (int i = 0; i < lstDataPos.Count; i++)
            {
                bool bDealSucc = false;
                if (m_NeedSerialData)
                {
                    // GetRotateSpeedEx replaces the three lists with new ones, so afterwards they
                    // hold only this block's points.
                    if (GetRotateSpeedEx(lstDataPos[i].nTotalDataPos, pData, (int)lstDataPos[i].nPerDataCount, nDataOffset, out lsttachopos, out lstSpeed1, out lstSpeed2))
                    {
                        bResult = true;
                        bDealSucc = true;
                        nToatalPos = lsttachopos[lsttachopos.Count - 1];
                    }
                }
                else if (m_IsOnLineStatus && !IsAllDataRotateValue())
                {
                    // This branch yields one point per block, so the lists are emptied and
                    // refilled with a single entry.
                    lsttachopos.Clear();
                    lstSpeed1.Clear();
                    lstSpeed2.Clear();
                    float fltSpeed1, fltSpeed2;
                    // One representative speed is taken from the last frames of the block and
                    // stamped at the block's end position.
                    if (GetRotateSpeed5923(pData, (int)lstDataPos[i].nPerDataCount, nDataOffset, out fltSpeed1, out fltSpeed2))
                    {
                        bResult = true;
                        bDealSucc = true;
                        nToatalPos = lstDataPos[i].nTotalDataPos + lstDataPos[i].nPerDataCount;
                    }
                    else
                    {
                        // When no frame is found, bDealSucc stays false, so the point added below
                        // is not saved. For a block of more than 1024 points, that point carries
                        // zero speed at the block end.
                        if (lstDataPos[i].nPerDataCount > 1024)
                        {
                            nToatalPos = lstDataPos[i].nTotalDataPos + lstDataPos[i].nPerDataCount;
                            fltSpeed1 = 0;
                            fltSpeed2 = 0;
                        }
                    }
                    lsttachopos.Add(nToatalPos);
                    lstSpeed1.Add(fltSpeed1);
                    lstSpeed2.Add(fltSpeed2);
                }
                else if (GetRotateSpeedEx(lstDataPos[i].nTotalDataPos, pData, (int)lstDataPos[i].nPerDataCount, nDataOffset, out lsttachopos, out lstSpeed1, out lstSpeed2))
                {
                    bResult = true;
                    bDealSucc = true;
                    nToatalPos = lsttachopos[lsttachopos.Count - 1];
                }
                // The offset advances for every block, decoded or not, so the next block is read
                // from the right place in pData.
                nDataOffset += (int)lstDataPos[i].nPerDataCount;
                if (bDealSucc)
                {
                    // When serial data is requested, the points are turned back into a continuous
                    // stream instead of being saved as stat values.
                    if (m_NeedSerialData)
                    {
                        if (m_Downsampling)
                        {
                            OriRotateSignal desRotate = DesSignals[0] as OriRotateSignal;
                            // DownFreqFilterData receives the first block's start position, and it
                            // only uses that position on its first call of a run.
                            DownFreqFilterData(desRotate, nInstantIndex, lstDataPos[0].nTotalDataPos, lstSpeed1);//降采样操作
                        }
                        else
                        {
                            OriRotateSignal desRotate = DesSignals[0] as OriRotateSignal;
                            for (int j = 0; j < lsttachopos.Count; j++)
                            {
                                // Without downsampling, the gap between consecutive points is
                                // filled by linear interpolation, one point at a time.
                                FilterData(desRotate, nInstantIndex, lsttachopos[j], lstSpeed1[j]);
                            }
                        }
                    }
                    else
                    {
                        // The points are written to the algorithm file first, then to every
                        // destination's stat buffer.
                        SaveDataToFile(nInstantIndex, lsttachopos, lstSpeed1, lstSpeed2);
                        // Both arrays are allocated once per block and fully overwritten for each
                        // destination before it is saved.
                        float[] pStatData = new float[lstSpeed1.Count];
                        float[] pSpeedData = new float[lstSpeed1.Count];
                        for (int nSigIndex = 0; nSigIndex < DesSignals.Count; nSigIndex++)
                        {
                            OriRotateSignal desRotate = DesSignals[nSigIndex] as OriRotateSignal;
                            {
                                float fltSpeed;
                                for (int nPoints = 0; nPoints < lstSpeed1.Count; nPoints++)
                                {
                                    // Destinations alternate: even indices (0, 2, ...) take the
                                    // main speed and odd indices take the secondary speed.
                                    if (nSigIndex % 2 == 1)   //副通道
                                    {
                                        fltSpeed = lstSpeed2[nPoints];
                                    }
                                    else
                                    {
                                        fltSpeed = lstSpeed1[nPoints];
                                    }
                                    // The stat value is the point's time in seconds. For example,
                                    // position 51200 at 25600 Hz gives 2.
                                    pStatData[nPoints] = lsttachopos[nPoints] / desRotate.GetSampleFreq();
                                    pSpeedData[nPoints] = desRotate.CalData(fltSpeed);
                                }
                            }
                            // m_nSaveIndex counts the stat points saved so far in this run and is
                            // shared by all destinations, so each block is appended after the
                            // previous one. PrepareSample resets it to 0.
                            desRotate.SaveStatDataToBuffer(nInstantIndex, m_nSaveIndex, lstSpeed1.Count, pSpeedData, pStatData, null, false);
                        }
                        m_nSaveIndex += lstSpeed1.Count;

                        pStatData = null;
                        pSpeedData = null;
                    }
                }
            }
            // The processed position and the events move forward only when at least one block
            // decoded. Otherwise neither happens.
            if (bResult)
            {
                m_ProcessData.SetPosCount(nInstantIndex, nToatalPos);
                for (int i = 0; i < m_DesSignals.Count; i++)
                {
                    m_DesSignals[i].FireDataChangedEvent(false);
                }
            }
        }

        /// <summary>
        /// 保存数据到算法文件
        /// </summary>
        /// <param name="instantIndex">配置组</param>
        /// <param name="lsttachopos">位置列表</param>
        /// <param name="lstSpeed1">主通道速度数组</param>
        /// <param name="lstSpeed2">副通道速度数组</param>
        private void SaveDataToFile(int instantIndex, List<long> lsttachopos, List<float> lstSpeed1, List<float> lstSpeed2)
        {
            // Nothing is written when there is no save algorithm or this algorithm does not store
            // data.
            ChannelRenneliaAlg saveDataAlg = GetSaveDataAlgorithm(true) as ChannelRenneliaAlg;
            if (saveDataAlg == null || !IsStoreData())
            {
                return;
            }
            int nSignalCount = 1;
            if (DesSignals.Count >= 2)
            {
                nSignalCount = 2;
            }
            //写入数据，每个点需要2个4字节和速度数据，如果有副通道，需要多4字节
            int nSize = lsttachopos.Count * (4 * nSignalCount + 4 + 4);
            byte[] pBuffer = new byte[nSize];
            int nSetSize = 0;
            // In continuous sampling, the first two words hold the high and low 32-bit halves of
            // the position. For example, 0x100000005 gives high 1 and low 5.
            if (m_SampleDataCollect.IsContinueSample())
            {
                for (int i = 0; i < lstSpeed1.Count; i++)
                {
                    long nPos = lsttachopos[i];
                    // When m_bCheckPos is set, points at or before m_nPos are skipped. The buffer
                    // can therefore be only partly filled, and only nSetSize bytes are written.
                    if (m_bCheckPos && m_nPos >= nPos)
                    {
                        continue;
                    }
                    uint nhigh = (uint)(nPos >> 32);
                    uint nlow = (uint)(nPos & 0x00000000FFFFFFFF);

                    byte[] pData2 = BitConverter.GetBytes(nhigh);
                    System.Buffer.BlockCopy(pData2, 0, pBuffer, nSetSize, 4);
                    nSetSize += 4;

                    pData2 = BitConverter.GetBytes(nlow);
                    System.Buffer.BlockCopy(pData2, 0, pBuffer, nSetSize, 4);
                    nSetSize += 4;

                    byte[] pData3 = BitConverter.GetBytes(lstSpeed1[i]);
                    byte[] pData4 = BitConverter.GetBytes(lstSpeed2[i]);
                    System.Buffer.BlockCopy(pData3, 0, pBuffer, nSetSize, 4);
                    nSetSize += 4;

                    //从通道数据
                    if (DesSignals.Count >= 2)
                    {
                        System.Buffer.BlockCopy(pData4, 0, pBuffer, nSetSize, 4);
                        nSetSize += 4;
                    }
                }
            }
            else
            {
                // Outside continuous sampling, the first word is the instant index and the second
                // holds only the low 32 bits of the position. For example, 0x100000005 is stored
                // as 5.
                byte[] pData1 = BitConverter.GetBytes(instantIndex);
                for (int i = 0; i < lstSpeed1.Count; i++)
                {
                    long nPos = lsttachopos[i];
                    if (m_bCheckPos && m_nPos >= nPos)
                    {
                        continue;
                    }
                    System.Buffer.BlockCopy(pData1, 0, pBuffer, nSetSize, 4);
                    nSetSize += 4;

                    uint nlow = (uint)nPos;
                    byte[] pData2 = BitConverter.GetBytes(nlow);
                    System.Buffer.BlockCopy(pData2, 0, pBuffer, nSetSize, 4);
                    nSetSize += 4;

                    byte[] pData3 = BitConverter.GetBytes(lstSpeed1[i]);
                    byte[] pData4 = BitConverter.GetBytes(lstSpeed2[i]);
                    System.Buffer.BlockCopy(pData3, 0, pBuffer, nSetSize, 4);
                    nSetSize += 4;

                    //从通道数据
                    if (DesSignals.Count >= 2)
                    {
                        System.Buffer.BlockCopy(pData4, 0, pBuffer, nSetSize, 4);
                        nSetSize += 4;
                    }
                }
            }

            // The write happens only if at least one point passed the position check.
            if (nSetSize > 0)
            {
                //保存数据
                saveDataAlg.m_DataOperator.SaveMultiStaticData(pBuffer, 0, nSetSize);
            }
        }

        #endregion

        /// <summary>
        /// 处理连续数据的转速
        /// </summary>
        /// <param name="nInstantIndex">配置组</param>
        /// <param name="nSavePos">保存位置</param>
        /// <param name="nSaveSize">保存数据的大小</param>
        /// <param name="lstdata">数据</param>
        /// <param name="nDataOffset">数据偏移</param>
        protected void SaveSerialRennelia(OriRotateSignal rotateSignal, int nInstantIndex, long nSavePos, int nSaveSize, float[] lstdata, int nDataOffset)
        {
            // Empty slices are ignored. The end position defaults to start plus size, and when the
            // signal stores data, SaveData's return value replaces it.
            if (nSaveSize == 0)
            {
                return;
            }
            long nPos = nSavePos + nSaveSize;
            if (rotateSignal.IsStoreData())
            {
                nPos = SaveData(nInstantIndex, nSavePos, nSaveSize, lstdata, nDataOffset);
            }
            // Only during an online run is the count set to that end position.
            if (m_IsOnLineStatus)
            {
                SetCount(nPos);
            }
            // File storage has already happened before this call. CalData then runs before the
            // buffer save and jump picking, which read the same slice.
            rotateSignal.CalData(lstdata, nDataOffset, nSaveSize);

            rotateSignal.SaveSerialDataToBuffer(nInstantIndex, nSavePos, nSaveSize, lstdata, nDataOffset, false);
            DealJumpData(rotateSignal, nInstantIndex, nSavePos, nSaveSize, lstdata, nDataOffset);
        }

        #region 降采样处理
        /// <summary>
        /// On the first call of a run, this lays the stream out with a padded start. Each later
        /// call appends the points unchanged at m_LastFilterPos and advances that position by the
        /// number of points.
        /// </summary>
        protected void DownFreqFilterData(OriRotateSignal rotateSignal, int nInstantIndex, long pos, List<float> lstspeed)
        {
            if (m_IsFirst)  //第一次数据
            {
                if (m_IsOnLineStatus)
                {
                    // In an online run, the gap before the first point is padded with the first
                    // speed. For example, pos 3 with speeds [10, 12] saves [10, 10, 10, 10, 12] at
                    // 0 and sets m_LastFilterPos to 5.
                    if (pos != 0)
                    {
                        //判断间隔时间多少
                        long interval = pos;
                        int intervalCount = (int)interval;

                        float[] pFirstdata = new float[intervalCount + lstspeed.Count];
                        for (int i = 0; i < intervalCount; i++)
                        {
                            pFirstdata[i] = lstspeed[0];
                        }
                        for (int i = 0; i < lstspeed.Count; i++)
                        {
                            pFirstdata[i + intervalCount] = lstspeed[i];
                        }

                        SaveSerialRennelia(rotateSignal, nInstantIndex, 0, intervalCount + lstspeed.Count, pFirstdata, 0);
                        m_LastFilterPos = intervalCount + lstspeed.Count;
                    }
                    else
                    {
                        float[] pFirstdata = new float[lstspeed.Count];
                        for (int i = 0; i < lstspeed.Count; i++)
                        {
                            pFirstdata[i] = lstspeed[i];
                        }

                        SaveSerialRennelia(rotateSignal, nInstantIndex, 0, lstspeed.Count, pFirstdata, 0);
                        m_LastFilterPos = lstspeed.Count;
                    }
                }
                else
                {
                    // Offline, the padding is capped at one second of samples. For example, 100 Hz
                    // with pos 250 gives 100 padding points. The save position is (250 − 100) / 8
                    // = 18 by integer division, and m_LastFilterPos becomes 100 + count + 18.
                    int sampleCount = (int)rotateSignal.GetSampleFreq();
                    int intervalCount = (int)pos;
                    if (sampleCount < intervalCount)
                    {
                        intervalCount = sampleCount;
                    }
                    float[] pFirstdata = new float[intervalCount + lstspeed.Count];
                    for (int i = 0; i < intervalCount; i++)
                    {
                        pFirstdata[i] = lstspeed[0];
                    }
                    for (int i = 0; i < lstspeed.Count; i++)
                    {
                        pFirstdata[i + intervalCount] = lstspeed[i];
                    }

                    long savepos = (pos - intervalCount) / 8;

                    SaveSerialRennelia(rotateSignal, nInstantIndex, savepos, intervalCount + lstspeed.Count, pFirstdata, 0);
                    m_LastFilterPos = intervalCount + lstspeed.Count + savepos;
                }
                // Cleared so that every later block takes the append path.
                m_IsFirst = false;
            }
            else
            {
                float[] pFilterdata = new float[lstspeed.Count];
                for (int i = 0; i < lstspeed.Count; i++)
                {
                    pFilterdata[i] = lstspeed[i];
                }

                SaveSerialRennelia(rotateSignal, nInstantIndex, m_LastFilterPos, lstspeed.Count, pFilterdata, 0);
                m_LastFilterPos += lstspeed.Count;
            }
        }
        #endregion

        #region 建谱相关
        /// <summary>
        /// 插值处理转速数据
        /// </summary>
        /// <param name="rotateSignal"></param>
        /// <param name="nInstantIndex"></param>
        /// <param name="pos"></param>
        /// <param name="speed"></param>
        protected void FilterData(OriRotateSignal rotateSignal, int nInstantIndex, long pos, float speed)
        {
            // The first point fills the stream before it with its own speed. Online, positions 0
            // to pos − 1 are filled unless keep-sample is set or pos is 0. Offline, at most one
            // second of samples before pos is filled.
            if (m_IsFirst)
            {
                if (m_IsOnLineStatus)
                {
                    if (!m_IsKeepSample && pos != 0)//判断是否强制采集数据
                    {
                        int intervalCount = (int)pos;

                        float[] pFirstdata = new float[intervalCount];
                        for (int i = 0; i < intervalCount; i++)
                        {
                            pFirstdata[i] = speed;
                        }

                        SaveSerialRennelia(rotateSignal, nInstantIndex, 0, intervalCount, pFirstdata, 0);
                    }
                }
                else
                {
                    // For example, at 100 Hz with pos 250, the fill is capped at 100 points and
                    // saved from position 150.
                    int sampleCount = (int)rotateSignal.GetSampleFreq();
                    int intervalCount = (int)pos;
                    if (sampleCount < intervalCount)
                    {
                        intervalCount = sampleCount;
                    }
                    float[] pFirstdata = new float[intervalCount];
                    for (int i = 0; i < intervalCount; i++)
                    {
                        pFirstdata[i] = speed;
                    }
                    SaveSerialRennelia(rotateSignal, nInstantIndex, pos - intervalCount, intervalCount, pFirstdata, 0);
                }
                m_IsFirst = false;

            }
            else
            {
                // Later points fill the gap with a linear ramp from the last speed, starting at
                // m_LastFilterPos. For example, 100 at position 10 followed by 130 at position 13
                // saves [110, 120, 130] at 10. A point at or before the last position saves
                // nothing.
                if (m_LastFilterPos + 1 <= pos)
                {
                    int cCount = (int)(pos - m_LastFilterPos);//当前需要插值的值
                    float diff = (speed - m_LastSpeed) / cCount;
                    float[] pFilterdata = new float[cCount];
                    for (int i = 0; i < cCount; i++)
                    {
                        pFilterdata[i] = m_LastSpeed + diff * (i + 1);
                    }
                    SaveSerialRennelia(rotateSignal, nInstantIndex, m_LastFilterPos, cCount, pFilterdata, 0);
                }
            }
            // These are updated on every call, including skipped and first points, so the next
            // ramp starts here.
            m_LastSpeed = speed;
            m_LastFilterPos = pos;
        }
        #endregion

        #region 获取数据算法


        /// <summary>
        /// 从缓冲区获取转速值,用于5923
        /// </summary>
        private bool GetRotateSpeed5923(float[] pRotateData, int nCount, int nOffset, out float fltSpeed1, out float fltSpeed2)
        {
            // Searches backward for up to three frames. Each GetLastRotateSpeed5923 call looks
            // only below the start of the frame found before it (nNewCount = nSpeedPos).
            fltSpeed1 = 0;
            fltSpeed2 = 0;

            int nSpeedPos;
            float[] pSpeedData1 = new float[3];
            float[] pSpeedData2 = new float[3];

            int nNewCount = nCount;
            int nGetSpeedCount = 0;  //获得转速个数，如果是0，则全部数据无效
            if (GetLastRotateSpeed5923(pRotateData, nOffset, nNewCount, out pSpeedData1[0], out pSpeedData2[0], out nSpeedPos))
            {
                nGetSpeedCount++;
                nNewCount = nSpeedPos;
                if (GetLastRotateSpeed5923(pRotateData, nOffset, nNewCount, out pSpeedData1[1], out pSpeedData2[1], out nSpeedPos))
                {
                    nGetSpeedCount++;
                    nNewCount = nSpeedPos;
                    if (GetLastRotateSpeed5923(pRotateData, nOffset, nNewCount, out pSpeedData1[2], out pSpeedData2[2], out nSpeedPos))
                    {
                        nGetSpeedCount++;
                    }
                }
            }
            if (nGetSpeedCount == 0)
            {
                return false;
            }

            //取到3个值时，按从大到小排序后取最小的一个
            if (nGetSpeedCount < 3)
            {
                fltSpeed1 = pSpeedData1[0];
                fltSpeed2 = pSpeedData2[0];
            }
            else
            {
                // The secondary speeds are swapped in step with the main ones, so each pair stays
                // together. For example, mains 100, 95 and 102 sort to 102, 100, 95, giving 95.
                for (int i = 0; i < 3; i++)
                {
                    for (int j = i; j < 3; j++)
                    {
                        if (pSpeedData1[i] < pSpeedData1[j])
                        {
                            swap(ref pSpeedData1[i], ref pSpeedData1[j]);
                            swap(ref pSpeedData2[i], ref pSpeedData2[j]);
                        }
                    }
                }
                fltSpeed1 = pSpeedData1[2];
                fltSpeed2 = pSpeedData2[2];
            }
            return true;
        }

        /// <summary>
        ///  从缓冲区获取转速值
        /// </summary>
        private bool GetRotateSpeedEx(long nStartPos, float[] pRotateData, int nCount, int nOffset, out List<long> lstpos, out List<float> lstSpeed1, out List<float> lstSpeed2)
        {
            // The lists are always new, even when the method returns false, so callers never see
            // stale points.
            lstpos = new List<long>();
            lstSpeed1 = new List<float>();
            lstSpeed2 = new List<float>();
            if (nCount <= 0)
            {
                return false;
            }

            //每秒输出的转速数据个数
            float samplefreq = GetSampleFreq();
            // nsampleCount is the number of raw samples per output point, and both values are
            // clamped to at least 1. For example, 1000 Hz with m_nRotatePerSec 10 gives a step of
            // 100, and a 450-point block gives 4 points.
            int nsampleCount = (int)(samplefreq / m_nRotatePerSec);  //每次采样的个数
            if (nsampleCount < 1)
            {
                nsampleCount = 1;
            }
            int npointCount = nCount / nsampleCount;  //采一次转速平均资源的个数
            if (npointCount <= 0)
            {
                npointCount = 1;
            }

            long startPos;
            float fltSpeed1, fltSpeed2;
            // When every raw value is already a speed, every nsampleCount-th value is taken, with
            // main and secondary equal. A step of 100 picks offsets 0, 100, 200 and 300.
            if (IsAllDataRotateValue())
            {
                for (int i = 0; i < npointCount; i++)
                {
                    fltSpeed1 = pRotateData[i * nsampleCount + nOffset];
                    fltSpeed2 = fltSpeed1;
                    startPos = nStartPos + i * nsampleCount;
                    lstpos.Add(startPos);
                    lstSpeed1.Add(fltSpeed1);
                    lstSpeed2.Add(fltSpeed2);
                }
                return true;
            }

            bool bResult = false;
            int nIntegerValue;
            switch (m_nInstrumentType)
            {
                case (int)_tachotype.e5923Data:
                    {
                        // Each frame is 8 words with the marker word at index 4, meaning bits
                        // 12–15 equal 0xC. The frame spans i−4 to i+3, which is why the scan
                        // starts at 4 and stops before nCount−3. The point is stamped at the frame
                        // end, and i += 7 plus the loop increment skips past the frame.
                        if (!m_bCustom5923)
                        {
                            if (nCount < 8)
                            {
                                return false;
                            }
                            int cbMask = 0xf000;
                            int cs = 0xc000;
                            for (int i = 4; i < nCount - 3; i++)
                            {
                                nIntegerValue = (int)pRotateData[i + nOffset];
                                if ((nIntegerValue & cbMask) == cs)
                                {
                                    for (int j = 0; j < 8; j++)
                                    {
                                        m_nByte[j] = (int)pRotateData[i - 4 + j + nOffset];
                                    }
                                    bResult = true;
                                    ParseRenneliaValue(m_nByte, out fltSpeed1, out fltSpeed2);
                                    // For example, a marker at i = 4 takes words 0–7, stamps the
                                    // point at nStartPos + 8, and resumes the search at 12.
                                    startPos = i - 4 + nStartPos + 8;
                                    lstpos.Add(startPos);
                                    lstSpeed1.Add(fltSpeed1);
                                    lstSpeed2.Add(fltSpeed2);
                                    i = i + 7;
                                }
                            }
                        }
                        else
                        {
                            //自定义的5923
                            if (nCount < 8)
                            {
                                return false;
                            }
                            // The layout is the same, but the marker sits in bits 20–23 and each
                            // word is shifted right by 8 before parsing.
                            int cbMask = 0x00F00000;
                            int cs = 0x00C00000;
                            for (int i = 4; i < nCount - 3; i++)
                            {
                                nIntegerValue = (int)pRotateData[i + nOffset];
                                if ((nIntegerValue & cbMask) == cs)
                                {
                                    for (int j = 0; j < 8; j++)
                                    {
                                        m_nByte[j] = ((int)pRotateData[i - 4 + j + nOffset] >> 8);
                                    }
                                    bResult = true;

                                    ParseRenneliaValue(m_nByte, out fltSpeed1, out fltSpeed2);

                                    startPos = i - 4 + nStartPos + 8;
                                    lstpos.Add(startPos);
                                    lstSpeed1.Add(fltSpeed1);
                                    lstSpeed2.Add(fltSpeed2);
                                    i = i + 7;
                                }
                            }
                        }
                        break;
                    }
                // This type uses the same layout and shift as the custom 5923 branch.
                case 36:
                    {
                        if (nCount < 8)
                        {
                            return false;
                        }
                        int cbMask = 0x00F00000;
                        int cs = 0x00C00000;
                        for (int i = 4; i < nCount - 3; i++)
                        {
                            nIntegerValue = (int)pRotateData[i + nOffset];
                            if ((nIntegerValue & cbMask) == cs)
                            {

                                for (int j = 0; j < 8; j++)
                                {
                                    m_nByte[j] = ((int)pRotateData[i - 4 + j + nOffset] >> 8);
                                }
                                bResult = true;
                                ParseRenneliaValue(m_nByte, out fltSpeed1, out fltSpeed2);
                                startPos = i - 4 + nStartPos + 8;
                                lstpos.Add(startPos);
                                lstSpeed1.Add(fltSpeed1);
                                lstSpeed2.Add(fltSpeed2);
                                i = i + 7;
                            }
                        }
                        break;
                    }
                // Each frame is 4 words, ending at a word whose bits 11 and 12 are both set. The
                // point is stamped one past that word, and i += 3 skips the frame.
                case (int)_tachotype.e730Data:
                    {
                        //730装置如果小于4个数不足
                        if (nCount < 4)
                        {
                            return false;
                        }
                        for (int i = 3; i < nCount; i++)
                        {
                            nIntegerValue = ((int)pRotateData[i + nOffset]);
                            if ((nIntegerValue & 0x1800) == 0x1800)
                            {
                                for (int j = 0; j < 4; j++)
                                {
                                    m_nByte[j] = (int)pRotateData[i - 3 + j + nOffset];
                                }
                                bResult = true;
                                ParseRenneliaValue(m_nByte, out fltSpeed1, out fltSpeed2);
                                startPos = i - 3 + nStartPos + 4;
                                lstpos.Add(startPos);
                                lstSpeed1.Add(fltSpeed1);
                                lstSpeed2.Add(fltSpeed2);


                                i = i + 3;
                            }

                        }
                        break;
                    }
                // A frame is four consecutive words whose values masked with 0xFC00 equal 0x0000,
                // 0x1000, 0x2000 and 0x3000 in that order. Bits 1–8 of each word feed the parser,
                // and the point is stamped at the frame start plus 4.
                case (int)_tachotype.e931FData:
                    {
                        //931F装置
                        if (nCount < 4)
                        {
                            return false;
                        }
                        int[] nValue = new int[4];
                        for (int i = 0; i < nCount - 4; i++)
                        {
                            nValue[0] = ((int)pRotateData[i + nOffset]);
                            nValue[1] = ((int)pRotateData[i + 1 + nOffset]);
                            nValue[2] = ((int)pRotateData[i + 2 + nOffset]);
                            nValue[3] = ((int)pRotateData[i + 3 + nOffset]);
                            if ((nValue[0] & 0xFC00) == 0x0000 && (nValue[1] & 0xFC00) == 0x1000 && (nValue[2] & 0xFC00) == 0x2000 && (nValue[3] & 0xFC00) == 0x3000)
                            {
                                for (int j = 0; j < 4; j++)
                                {
                                    m_nByte[j] = (nValue[j] >> 1) & 0xFF;
                                }
                                bResult = true;
                                ParseRenneliaValue(m_nByte, out fltSpeed1, out fltSpeed2);
                                startPos = i + nStartPos + 4;
                                lstpos.Add(startPos);
                                lstSpeed1.Add(fltSpeed1);
                                lstSpeed2.Add(fltSpeed2);
                                i = i + 3;
                            }
                        }
                        break;
                    }
                // Other instrument types use the standard 8-word layout without a shift.
                default:
                    {
                        if (nCount < 8)
                        {
                            return false;
                        }
                        int cbMask = 0xf000;
                        int cs = 0xc000;
                        for (int i = 4; i < nCount - 3; i++)
                        {
                            nIntegerValue = (int)pRotateData[i + nOffset];
                            if ((nIntegerValue & cbMask) == cs)
                            {
                                for (int j = 0; j < 8; j++)
                                {
                                    m_nByte[j] = ((int)pRotateData[i - 4 + j + nOffset]);
                                }
                                bResult = true;
                                ParseRenneliaValue(m_nByte, out fltSpeed1, out fltSpeed2);
                                startPos = i - 4 + nStartPos + 8;
                                lstpos.Add(startPos);
                                lstSpeed1.Add(fltSpeed1);
                                lstSpeed2.Add(fltSpeed2);
                                i = i + 7;
                            }
                        }
                        break;
                    }
            }
            // Thins the points when there are more than npointCount. Every ni-th point is kept,
            // plus the last one if the division leaves a remainder. For example, 10 points with
            // npointCount 4 give ni = 2, keeping indices 0, 2, 4, 6 and 9. With ni = 1 nothing is
            // removed.
            if (lstpos.Count > npointCount)
            {
                int ni = lstpos.Count / npointCount;
                if (ni > 1)
                {
                    List<long> lstpos1 = new List<long>();
                    List<float> lstSpeedT1 = new List<float>();
                    List<float> lstSpeedT2 = new List<float>();

                    for (int i = 0; i < npointCount; i++)
                    {
                        lstpos1.Add(lstpos[i * ni]);
                        lstSpeedT1.Add(lstSpeed1[i * ni]);
                        lstSpeedT2.Add(lstSpeed2[i * ni]);
                    }
                    if (lstpos.Count % npointCount != 0)
                    {
                        lstpos1.Add(lstpos[lstpos.Count - 1]);
                        lstSpeedT1.Add(lstSpeed1[lstpos.Count - 1]);
                        lstSpeedT2.Add(lstSpeed2[lstpos.Count - 1]);
                    }
                    lstpos = lstpos1;
                    lstSpeed1 = lstSpeedT1;
                    lstSpeed2 = lstSpeedT2;
                }
            }

            // Returns true when at least one frame was found. The all-values branch above always
            // returns true.
            return bResult;
        }
        /// <summary>
        /// 从缓冲区获取最后一次转速值,用于5923
        /// </summary>
        private bool GetLastRotateSpeed5923(float[] pRotateData, int nOffset, int nCount, out float fltSpeed1, out float fltSpeed2, out int nSpeedPos)
        {
            // Finds the latest complete frame among the first nCount words after nOffset.
            // nSpeedPos is set to i − 4, and GetRotateSpeed5923 uses it as the next search limit.
            nSpeedPos = 0;
            fltSpeed1 = 0;
            fltSpeed2 = 0;
            if (nCount <= 0)
            {
                return false;
            }
            // When every value is a speed, the last value is used and nSpeedPos is nCount − 1. For
            // example, nCount 5 reads index 4, and the next call searches only the first 4 values.
            if (IsAllDataRotateValue())
            {
                nSpeedPos = nCount - 1;
                fltSpeed1 = pRotateData[nCount - 1 + nOffset];
                fltSpeed2 = fltSpeed1;
                return true;
            }
            // Fewer than 8 words always fail here, including for the 4-word layouts below.
            if (nCount < 8)
            {
                return false;
            }
            int i;
            int[] nByte = new int[8];
            uint nIntegerValue;
            bool bResult = false;
            switch (m_nInstrumentType)
            {
                case (int)_tachotype.e5923Data:
                    {
                        if (m_bCustom5923)
                        {
                            int cbMask = 0x00F00000;
                            int cs = 0x00C00000;
                            // Scans from nCount − 4 down to 7, so the frame from i − 4 to i + 3
                            // always lies inside the range.
                            for (i = nCount - 4; i >= 7; i--)
                            {
                                nIntegerValue = (uint)pRotateData[i + nOffset];
                                if ((nIntegerValue & cbMask) == cs)
                                {

                                    for (int j = 0; j < 8; j++)
                                    {
                                        nByte[j] = (int)pRotateData[i - 4 + j + nOffset] >> 8;
                                    }
                                    bResult = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            int cbMask = 0xf000;
                            int cs = 0xc000;
                            for (i = nCount - 4; i >= 7; i--)
                            {
                                nIntegerValue = (uint)pRotateData[i + nOffset];
                                if ((nIntegerValue & cbMask) == cs)
                                {
                                    for (int j = 0; j < 8; j++)
                                    {
                                        nByte[j] = (int)pRotateData[i - 4 + j + nOffset];
                                    }
                                    bResult = true;
                                    break;
                                }
                            }
                        }
                        break;
                    }
                case 36:
                    {
                        int cbMask = 0x00F00000;
                        int cs = 0x00C00000;
                        for (i = nCount - 4; i >= 7; i--)
                        {
                            nIntegerValue = (uint)pRotateData[i + nOffset];
                            if ((nIntegerValue & cbMask) == cs)
                            {

                                for (int j = 0; j < 8; j++)
                                {
                                    nByte[j] = ((int)pRotateData[i - 4 + j + nOffset] >> 8);
                                }
                                bResult = true;
                                break;
                            }
                        }
                        break;
                    }
                case (int)_tachotype.e730Data:
                    {
                        // For this type, the frame is the 4 words ending at the last word whose
                        // bits 11 and 12 are both set.
                        for (i = nCount - 1; i >= 3; i--)
                        {
                            nIntegerValue = (uint)(pRotateData[i + nOffset]);
                            if ((nIntegerValue & 0x1800) == 0x1800)
                            {

                                for (int j = 0; j < 4; j++)
                                {
                                    nByte[j] = (int)pRotateData[i - 3 + j + nOffset];
                                }
                                bResult = true;
                                break;
                            }
                        }
                        break;
                    }
                case (int)_tachotype.e931FData:
                    {
                        //931F装置
                        if (nCount < 4)
                        {
                            return false;
                        }
                        int[] nValue = new int[4];
                        // For this type, the window of words i − 3 to i is tested, from the end
                        // downward.
                        for (i = nCount - 1; i >= 3; i--)
                        {
                            nValue[0] = ((int)pRotateData[i - 3 + nOffset]);
                            nValue[1] = ((int)pRotateData[i - 2 + nOffset]);
                            nValue[2] = ((int)pRotateData[i - 1 + nOffset]);
                            nValue[3] = ((int)pRotateData[i + nOffset]);
                            if ((nValue[0] & 0xFC00) == 0x0000 && (nValue[1] & 0xFC00) == 0x1000 && (nValue[2] & 0xFC00) == 0x2000 && (nValue[3] & 0xFC00) == 0x3000)
                            {
                                for (int j = 0; j < 4; j++)
                                {
                                    nByte[j] = (nValue[j] >> 1) & 0xFF;
                                }
                                bResult = true;
                                break;
                            }
                        }
                        break;
                    }
                default:
                    {
                        int cbMask = 0xf000;
                        int cs = 0xc000;
                        for (i = nCount - 4; i >= 7; i--)
                        {
                            nIntegerValue = (uint)pRotateData[i + nOffset];
                            if ((nIntegerValue & cbMask) == cs)
                            {
                                for (int j = 0; j < 8; j++)
                                {
                                    nByte[j] = (int)pRotateData[i - 4 + j + nOffset];
                                }
                                bResult = true;
                                break;
                            }
                        }
                        break;
                    }
            }
            if (bResult)
            {
                ParseRenneliaValue(nByte, out fltSpeed1, out fltSpeed2);
                // For every layout, nSpeedPos is set to i − 4.
                nSpeedPos = i - 4;
            }

            return bResult;
        }

        #endregion

        #region  指定算法处理
        /// <summary>
        /// 解析转速值
        /// </summary>
        /// <param name="nByte">数据数组</param>
        /// <param name="fltSpeed1">主通道转速</param>
        /// <param name="fltSpeed2">副通道转速</param>
        private void ParseRenneliaValue(int[] nByte, out float fltSpeed1, out float fltSpeed2)
        {
            // Builds two counts from the frame words and, when processing is enabled, turns each
            // into coef × 10^9 / count. Unlisted instrument types leave both counts at 0, so both
            // speeds stay 0.
            long nSpeed1 = 0;
            long nSpeed2 = 0;

            fltSpeed1 = 0.0f;
            fltSpeed2 = 0.0f;
            double coef = 3.6;
            switch (m_nInstrumentType)
            {
                case 13:
                case 8:
                case 27:
                case 30:
                case 31:
                case 32:
                case 33:
                case 34:
                case 93:
                case 94:
                case 126:
                    {
                        // For this group, bits 1–8 of each word form one byte. The main count uses
                        // words 0, 7, 6, 5 and the secondary count uses words 4, 3, 2, 1, each
                        // from most to least significant.
                        nSpeed1 = ((nByte[0] >> 1) & 0xff) * 256 * 256 * 256 + ((nByte[7] >> 1) & 0xff) * 256 * 256 + ((nByte[6] >> 1) & 0xff) * 256 + ((nByte[5] >> 1) & 0xff);
                        nSpeed2 = ((nByte[4] >> 1) & 0xff) * 256 * 256 * 256 + ((nByte[3] >> 1) & 0xff) * 256 * 256 + ((nByte[2] >> 1) & 0xff) * 256 + ((nByte[1] >> 1) & 0xff);
                        break;
                    }
                case 19:
                    {
                        // For type 19, the low bytes of words 0–3 are read least significant
                        // first, the secondary count copies the main one, and coef is 3.
                        nSpeed1 = (nByte[0] & 0xff) + (nByte[1] & 0xff) * 256 + (nByte[2] & 0xff) * 256 * 256 + (nByte[3] & 0xff) * 256 * 256 * 256;
                        nSpeed2 = nSpeed1;
                        coef = 3;
                        break;
                    }
                case (int)_tachotype.e5923Data:
                case 36:
                    {
                        // For these types, the main count comes from the low bytes of words 0–3
                        // and the secondary count from words 4–7, least significant first.
                        nSpeed1 = ((nByte[3] & 0xff) * 256 * 256 * 256 + (nByte[2] & 0xff) * 256 * 256 + (nByte[1] & 0xff) * 256 + (nByte[0] & 0xff));
                        nSpeed2 = ((nByte[7] & 0xff) * 256 * 256 * 256 + (nByte[6] & 0xff) * 256 * 256 + (nByte[5] & 0xff) * 256 + (nByte[4] & 0xff));
                        break;
                    }
                case 87:
                    {
                        // For type 87, only words 0–3 are read and the secondary count copies the
                        // main one.
                        nSpeed1 = ((nByte[3] & 0xff) * 256 * 256 * 256 + (nByte[2] & 0xff) * 256 * 256 + (nByte[1] & 0xff) * 256 + (nByte[0] & 0xff));
                        nSpeed2 = nSpeed1;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            if (m_IsDealRenneliaData)
            {
                // Counts of 10 or less leave the speed at 0, which also rules out dividing by
                // zero. For example, a count of 3,600,000 with coef 3.6 gives 3.6e9 / 3.6e6 =
                // 1000.
                if (nSpeed1 > 10)
                {
                    fltSpeed1 = (float)(coef * Math.Pow(10, 9) / nSpeed1);
                }
                if (nSpeed2 > 10)
                {
                    fltSpeed2 = (float)(coef * Math.Pow(10, 9) / nSpeed2);
                }
            }
            else
            {
                // When the query's IsDealRenneliaData is 0, the raw counts are passed through
                // unconverted.
                fltSpeed1 = nSpeed1;
                fltSpeed2 = nSpeed2;
            }

            //电平信号，如果是0脉冲，则速度强制置0
            if (m_nInstrumentType == 8 || m_nInstrumentType == 27)
            {
                if (nSpeed1 == 0)
                {
                    fltSpeed1 = 0;
                }
            }
        }

        private void swap(ref float _X, ref float _Y)
        {
            float tmp = _X;
            _X = _Y;
            _Y = tmp;
        }
        #endregion

        #region 公有方法
        /// <summary>
        /// Custom-5923 channels keep their buffer type. Otherwise, when raw values are speeds or
        /// serial data is requested, every destination that is an OriRotateSignal gets an
        /// OriBuffer-type buffer. Other destinations are skipped.
        /// </summary>
        protected override void CheckChangeSerialDataBuffer()
        {
            if (IsCustom5923())
            {
                return;
            }
            bool bNeedSerial = IsNeedSerialData();
            if (IsAllDataRotateValue() || bNeedSerial)
            {
                for (int i = 0; i < DesSignals.Count; i++)
                {
                    OriRotateSignal desSignal = DesSignals[i] as OriRotateSignal;
                    if (desSignal != null)
                    {
                        desSignal.GetDataBuffer().SetDataType((int)_enumDataType.OriBuffer);
                    }
                }
            }
        }
        /// <summary>
        /// 是否需要连续数据
        /// </summary>
        private bool IsNeedSerialData()
        {
            // Serial data is needed when either the RenneliaFilter or the RenneliaSerial query
            // value parses to 1. A missing query or a non-numeric value gives false.
            bool bNeedSerial = false;
            if (m_Query != null)
            {
                string strFilter = m_Query.GetDataValue("RenneliaFilter");
                int nVal = 0;
                if (int.TryParse(strFilter, out nVal) && nVal == 1)
                {
                    bNeedSerial = true;
                }
                string strSerial = m_Query.GetDataValue("RenneliaSerial");
                nVal = 0;
                if (int.TryParse(strSerial, out nVal) && nVal == 1)
                {
                    bNeedSerial = true;
                }
            }
            return bNeedSerial;
        }
        /// <summary>
        /// Uses the same condition as CheckChangeSerialDataBuffer, so jump files exist exactly for
        /// the channels given OriBuffer buffers.
        /// </summary>
        protected override bool IsNeedJumpFile()
        {
            if (IsCustom5923())
            {
                return false;
            }
            if (IsAllDataRotateValue() || IsNeedSerialData())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 得到每秒需要存储的数据大小
        /// </summary>
        /// <returns></returns>
        public override int GetOneSecondNeedSaveBytes()
        {
            // With jump files, each destination needs 4 bytes per sample plus 4 per jump window.
            // For example, 1000 Hz, 2 destinations and a window of 100 give 8000 + 80 = 8080.
            // Otherwise one 12-byte record per 8 samples is counted: 1000 / 8 × 12 × 2 = 3000.
            int nIndex = 0;
            bool bFileJump = IsNeedJumpFile();
            float fltSampleFreq = GetSampleFreq();
            if (bFileJump)
            {
                nIndex = (int)(fltSampleFreq * 4 * DesSignals.Count);
                bool bContinue = true;
                if (DesSignals.Count > 0)
                {
                    bContinue = DesSignals[0].IsContinueSampleMode();
                }
                int nCalcCount = PickupJumpData.CalJumpCount(fltSampleFreq, bContinue);  //跳变值计算窗口长度
                nIndex += (int)((fltSampleFreq / nCalcCount) * 4 * DesSignals.Count);
            }
            else
            {
                nIndex = (int)((fltSampleFreq / 8) * 12 * DesSignals.Count);
            }
            return nIndex;
        }

        public override void PrepareSample(Sample_Info sampleinfo)
        {
            // The base preparation runs first. The per-run state used by DealStatRotate and the
            // filter methods is reset after it.
            base.PrepareSample(sampleinfo);
            m_nSaveIndex = 0;
            m_IsKeepSample = sampleinfo.m_IsKeepSample;
            m_bCustom5923 = IsCustom5923();
            m_IsDealRenneliaData = true;
            if (m_Query != null)
            {
                string strDealRenneliaData = m_Query.GetDataValue("IsDealRenneliaData");
                int nDealRenneliaData = 1;
                // Only an explicit 0 turns processing off. An empty or non-numeric value leaves it
                // on.
                if (!string.IsNullOrEmpty(strDealRenneliaData) && int.TryParse(strDealRenneliaData, out nDealRenneliaData) && nDealRenneliaData == 0)
                {
                    m_IsDealRenneliaData = false;
                }
                m_NeedSerialData = IsNeedSerialData();
                string filterdata = m_Query.GetDataValue("RenneliaFilter");
                int downsign = 0;
                // m_Downsampling follows the filter setting of the current run.
                m_Downsampling = false;
                if (int.TryParse(filterdata, out downsign) && downsign == 1)
                {
                    m_Downsampling = true;
                }
                // The first-block flag, last filter position and last speed are reset only when
                // serial data is needed, which is the only case where FilterData and
                // DownFreqFilterData are called.
                if (m_NeedSerialData)
                {
                    m_IsFirst = true;
                    m_LastFilterPos = 0;
                    m_LastSpeed = 0;
                }
            }
            // The data operator is cleared last, after all flags are in place.
            m_DataOperator.ClearData();
        }

        /// <summary>
        /// SaveData, SaveJumpData and SaveDataToFile all write through the one m_DataOperator of
        /// the save algorithm.
        /// </summary>
        public override int GetFileOperatorCount()
        {
            return 1;
        }

        /// <summary>
        /// 每次数据是否全部是有效的转速值
        /// </summary>
        /// <returns></returns>
        public override bool IsAllDataRotateValue()
        {
            // Always false for custom 5923. Otherwise the hardware table decides from the
            // instrument and interface type, and a Serial5902Rennelia query value of 1 can only
            // turn the result to true, never to false.
            if (IsCustom5923())
            {
                return false;
            }
            bool bAllValid = DHHardwareAlgorithm.IsAllDataValidRenneliaValue(m_nInstrumentType, m_nInterfaceType);

            if (m_Query != null)
            {
                string ss = m_Query.GetDataValue("Serial5902Rennelia");
                int val = 0;
                if (int.TryParse(ss, out val) && val == 1)
                {
                    bAllValid = true;
                }
            }
            return bAllValid;
        }
        #endregion
    }
}
