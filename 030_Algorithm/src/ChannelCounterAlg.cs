/*
 * Turns raw counter-channel samples into counter values for output signals. PrepareSample must run
 * before each sample: it resets the save index, reads the points-per-second rate and picks serial
 * or statistical mode from the query. After that, each data-changed event from the source signal
 * enters UpdateDataSource, which pulls a processed block, scans it for framed words and decodes
 * each frame into PulsData direction, position and pulse counts. In serial mode the frames are
 * interpolated into one row per sample. Otherwise they are thinned and written as points. Results
 * go into the output signals' buffers, are stored through the algorithm that GetSaveDataAlgorithm
 * returns, and then every output fires a data-changed event.
 */
using System;
using System.Xml;
using ObdeVio;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Linq;

namespace Algorithm
{
    /// <summary>
    /// Counter algorithm with two paths. The serial path runs only for the instrument types
    /// accepted by Is5922NProcess. The statistical path has its own decoder for those types and a
    /// 16-word decoder for all other types.
    /// </summary>
    public class ChannelCounterAlg : CounterAlgorithm
    {
        /// <summary>
        /// Target number of statistical points per second, used by PickValidCounter to thin frames.
        /// PrepareSample reads it from "CounterCountPerSec" and falls back to 100000000 when the
        /// value does not parse or is zero or negative.
        /// </summary>
        protected int m_PickCountPerSec = 100000000;
        /// <summary>
        /// Cached by PrepareSample. It chooses DealSerialPulse or DealStatPulse in UpdateDataSource
        /// and turns off thinning in Calc5922NPulseCounterInfo.
        /// </summary>
        private bool m_NeedSerialData;

        /// <summary>
        /// FilterData keeps this state (first flag, last written position, last frame) from one
        /// call to the next. PrepareSample resets it only when serial mode is on.
        /// </summary>
        private bool m_IsFirst;
        private long m_LastFilterPos;
        private PulsData m_LastPulseData;
        /// <summary>
        /// Copied from the sample info. FilterData reads it only for the first frame of an online
        /// sample.
        /// </summary>
        private bool m_IsKeepSample;

        /// <summary>
        /// Registers the three 8254 channel signal types in m_ExistSignalTypes.
        /// GetSerialCounterSignal collects outputs of the same three types.
        /// </summary>
        public ChannelCounterAlg()
        {
            m_AlgorithmType = Define.AlgorithmType.ALGORITHM_COUNTERSTATISTICS;
            m_ExistSignalTypes.Add((int)Define.SIGNAL_TYPE.CHANNEL_8254);
            m_ExistSignalTypes.Add((int)Define.SIGNAL_TYPE.CHANNEL_8254_2);
            m_ExistSignalTypes.Add((int)Define.SIGNAL_TYPE.CHANNEL_8254CONTINUE);
        }

        #region 管理功能

        //保存算法
        public override void SaveAlgorithm(XmlElement node)
        {
            base.SaveAlgorithm(node);
        }

        //读取算法
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
            // Realigns the output data indexes for serial mode once the base load has finished.
            CheckChangeSerialDataBuffer();
        }

        //克隆
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            ChannelCounterAlg counter = (ChannelCounterAlg)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);

            // Gives the clone the same serial-mode data index layout as a freshly loaded instance.
            counter.CheckChangeSerialDataBuffer();

            return counter;
        }

        //如果同时计算状态和串行数据，要进行如下检测并修正
        protected override void CheckChangeSerialDataBuffer()
        {
            // Does nothing unless "PulseSerial" is 1. In serial mode it sets each CounterSignal
            // output to data type 0 and gives it a fixed column by signal type: direction 0,
            // position 1, pulse counter 2. These columns match the three int columns that
            // FilterData writes per row, from which SaveSerialPulse picks values by GetDataIndex.
            bool issered = IsNeedSerialData();
            if (issered)
            {
                for (int i = 0; i < m_DesSignals.Count; i++)
                {
                    CounterSignal outStat = m_DesSignals[i] as CounterSignal;
                    // Outputs that are not CounterSignal are skipped. Outputs of other signal
                    // types keep their current index.
                    if (outStat == null)
                        continue;

                    outStat.GetDataBuffer().SetDataType(0);
                    if (outStat.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_PULSE_DIRECTION)
                    {
                        outStat.GetCounterAttri().m_nDataIndex = 0;
                    }
                    else if (outStat.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_PULSE_POS) //8254
                    {
                        outStat.GetCounterAttri().m_nDataIndex = 1;
                    }
                    else if (outStat.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_PULSE_COUNTER) //8254负计数
                    {
                        outStat.GetCounterAttri().m_nDataIndex = 2;
                    }
                }
            }
        }


        #endregion

        /// 需要跳变文件，将方向数据写入跳变文件
        protected override bool IsNeedJumpFile()
        {
            // A jump file is wanted only when a query exists and serial mode is on.
            if (m_Query == null)
                return false;

            return IsNeedSerialData();
        }

        #region 计算数据

        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            // m_SaveIndex is the running write offset for statistical points. Each decoded segment
            // advances it, so it must start at zero for every sample.
            m_SaveIndex = 0;
            m_IsKeepSample = sampleinfo.m_IsKeepSample;

            // If m_Query is null, the rate, the serial flag and the FilterData state all keep
            // their previous values.
            if (m_Query != null)
            {
                string strfreq = m_Query.GetDataValue("CounterCountPerSec");

                // For example, "abc" or "0" both end with 100000000.
                if (!Int32.TryParse(strfreq, out m_PickCountPerSec))
                {
                    m_PickCountPerSec = 100000000;
                }
                if (m_PickCountPerSec <= 0)
                {
                    m_PickCountPerSec = 100000000;
                }

                m_NeedSerialData = IsNeedSerialData();
                // Serial state is reset so that the first frame of the new sample takes the
                // m_IsFirst branch of FilterData.
                if (m_NeedSerialData)
                {
                    m_IsFirst = true;
                    m_LastFilterPos = 0;
                    m_LastPulseData = null;
                }
            }
            m_DataOperator.ClearData();
        }

        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Events from signals that are not sources are ignored. Events are also ignored when
            // there is no output to fill or no status is on.
            if (!IsExistSourceSignal(args.datachangesignal))
                return;

            if (m_DesSignals.Count == 0)
            {
                return;
            }

            if (!IsExistStatusOn())
            {
                return;
            }

            // Only the first source signal is processed.
            Signal sourceSignal = m_SourceSignals[0];

            if (m_NeedSerialData)
            {
                DealSerialPulse(sourceSignal);
            }
            else
            {
                DealStatPulse(sourceSignal);
            }
        }

        /// <summary>
        /// Serial path. Frames are decoded only for the types accepted by Is5922NProcess, so for
        /// any other instrument type this method writes nothing and fires no events.
        /// </summary>
        protected void DealSerialPulse(Signal sourceSignal)
        {
            int nInstantValueIndex = 0;
            List<DATAPOS> lstPos;
            float[] lstBuffer = null;
            bool isMergeMem;
            // Fetches the pending block. lstBuffer holds the samples, lstPos splits them into
            // segments with absolute start positions, and nInstantValueIndex identifies the block.
            bool bGet = m_ProcessData.GetProcessData(sourceSignal, ref lstBuffer, 0, out nInstantValueIndex, out lstPos, out isMergeMem);

            if (!bGet)
                return;

            long nEndPos = 0;
            bool iscompute = false;

            bool is5922N = Is5922NProcess();
            if (is5922N)
            {
                iscompute = Deal5922NDataSerial(lstPos, lstBuffer, nInstantValueIndex, ref nEndPos);
            }

            if (iscompute)
            {
                // Passes nEndPos, the absolute position of the last decoded frame, to
                // m_ProcessData. This happens only when at least one frame was found.
                m_ProcessData.SetPosCount(nInstantValueIndex, nEndPos);

                for (int i = 0; i < m_DesSignals.Count; i++)
                    m_DesSignals[i].FireDataChangedEvent(false);
            }
        }

        /// <summary>
        /// Groups outputs by signal type, keeping their order within each group. DealCommonData
        /// relies on that order, because a signal's index inside its group decides which of the two
        /// counters it reads.
        /// </summary>
        private Dictionary<int, List<CounterSignal>> GetCounterSignal()
        {
            Dictionary<int, List<CounterSignal>> dicCtrSignal = new Dictionary<int, List<CounterSignal>>();

            foreach (CounterSignal outStat in m_DesSignals)
            {
                int type = outStat.GetSignalType();
                if (dicCtrSignal.Keys.Contains(type))
                {
                    dicCtrSignal[type].Add(outStat);
                    continue;
                }
                dicCtrSignal.Add(type, new List<CounterSignal>() { outStat });
            }
            return dicCtrSignal;
        }

        /// <summary>
        /// Statistical path. The outputs are grouped once per block, then decoded either by the
        /// Is5922NProcess decoder or by the 16-word common decoder.
        /// </summary>
        protected void DealStatPulse(Signal sourcesignal)
        {
            int nInstantValueIndex = 0;
            List<DATAPOS> lstPos;
            float[] lstBuffer = null;
            bool isMergeMem;
            bool bGet = m_ProcessData.GetProcessData(sourcesignal, ref lstBuffer, 0, out nInstantValueIndex, out lstPos, out isMergeMem);

            if (!bGet)
                return;

            Dictionary<int, List<CounterSignal>> dicCounterSignal = GetCounterSignal();

            long nEndPos = 0;
            bool iscompute = false;

            bool is5922N = Is5922NProcess();
            if (is5922N)
            {
                iscompute = Deal5922NData(lstPos, dicCounterSignal, lstBuffer, nInstantValueIndex, ref nEndPos);
            }
            else
            {
                iscompute = DealCommonData(lstPos, dicCounterSignal, lstBuffer, nInstantValueIndex, ref nEndPos);
            }

            if (iscompute)
            {
                m_ProcessData.SetPosCount(nInstantValueIndex, nEndPos);

                for (int i = 0; i < m_DesSignals.Count; i++)
                    m_DesSignals[i].FireDataChangedEvent(false);
            }
        }

        /// <summary>
        /// Collects outputs in a fixed order: all CHANNEL_8254, then all CHANNEL_8254_2, then all
        /// CHANNEL_8254CONTINUE. Deal5922NDataSerial needs at least three of them.
        /// </summary>
        private List<CounterSignal> GetSerialCounterSignal()
        {
            List<CounterSignal> signals = new List<CounterSignal>();

            int type = (int)Define.SIGNAL_TYPE.CHANNEL_8254;
            foreach (CounterSignal outStat in m_DesSignals)
            {
                int signaltype = outStat.GetSignalType();
                if (signaltype == type)
                {
                    signals.Add(outStat);
                }
            }
            type = (int)Define.SIGNAL_TYPE.CHANNEL_8254_2;
            foreach (CounterSignal outStat in m_DesSignals)
            {
                int signaltype = outStat.GetSignalType();
                if (signaltype == type)
                {
                    signals.Add(outStat);
                }
            }
            type = (int)Define.SIGNAL_TYPE.CHANNEL_8254CONTINUE;
            foreach (CounterSignal outStat in m_DesSignals)
            {
                int signaltype = outStat.GetSignalType();
                if (signaltype == type)
                {
                    signals.Add(outStat);
                }
            }

            return signals;
        }

        /// <summary>
        /// True for the listed instrument type codes, and for code 33 only when the interface type
        /// is 7. The result decides both the serial path and the decoder used in the statistical
        /// path.
        /// </summary>
        private bool Is5922NProcess()
        {
            bool is5922 = false;
            switch (m_nInstrumentType)
            {
                case 8:
                case 27:
                case 55:
                case 69:
                case 72:
                case 93:
                case 106:
                case 114:
                case 121:
                    is5922 = true;
                    break;
                case 33:
                    if (m_nInterfaceType == 7)
                    {
                        is5922 = true;
                    }
                    break;
            }
            return is5922;
        }

        /// <summary>
        /// For each segment it decodes frames and sends every frame, at its absolute position, to
        /// FilterData, which fills in the per-sample rows. Thinning is skipped here because
        /// m_NeedSerialData is true.
        /// </summary>
        protected bool Deal5922NDataSerial(List<DATAPOS> lstPos, float[] lstBuffer, int nInstantIndex, ref long nEndPos)
        {
            bool bCompute = false;
            int nTotal = 0;
            long nTotalDataPos = 0;

            List<CounterSignal> signals = GetSerialCounterSignal();
            // FilterData writes three columns per row, so with fewer than three serial outputs
            // nothing is computed.
            if (signals.Count < 3)
            {
                return false;
            }

            //写入数据库，只写跟方向有关的数据
            for (int p = 0; p < lstPos.Count; p++)
            {
                List<long> calpos;
                List<PulsData> PulseCounter1 = null;
                nTotalDataPos = lstPos[p].nTotalDataPos;

                // nTotal is the segment's start inside lstBuffer, because segments lie back to
                // back. With segment counts 100 and 50, the second segment is scanned from index
                // 100. nTotalDataPos is the segment's absolute sample position.
                bool bSucc = Calc5922NPulseCounterInfo(lstBuffer, (int)lstPos[p].nPerDataCount, nTotal, out calpos, out PulseCounter1);
                if (bSucc)
                {
                    bCompute = true;
                    // The absolute position of the segment's last frame. A later successful
                    // segment overwrites it.
                    nEndPos = calpos[calpos.Count - 1] + nTotalDataPos;

                    for (int i = 0; i < calpos.Count; i++)
                    {
                        FilterData(signals, nInstantIndex, calpos[i] + nTotalDataPos, PulseCounter1[i]);
                    }
                }
                nTotal += (int)lstPos[p].nPerDataCount;
            }
            return bCompute;
        }

        /// <summary>
        /// Converts sparse frames into one row per sample. Each row holds three ints: direction,
        /// position count and pulse count. The row stride is lstSignal.Count, and only columns 0 to
        /// 2 are filled. Every call ends by remembering this frame and its position for the next
        /// call.
        /// </summary>
        protected void FilterData(List<CounterSignal> lstSignal, int nInstantIndex, long pos, PulsData pulsdata)
        {
            int signalnum = lstSignal.Count;
            if (m_IsFirst)
            {
                if (m_IsOnLineStatus)
                {
                    // First frame online: rows 0 to pos-1 all get this frame's values. When
                    // keep-sample is set or pos is 0, nothing is written, but the state is still
                    // recorded.
                    if (m_IsKeepSample == false && pos != 0)
                    {
                        int size = (int)pos;
                        int[] data = new int[size * signalnum];
                        for (int i = 0; i < size; i++)
                        {
                            data[i * signalnum] = pulsdata.nCircleDirection;
                            data[i * signalnum + 1] = pulsdata.nPosCounter;
                            data[i * signalnum + 2] = pulsdata.nPulseCounter;
                        }
                        SaveSerialPulse(lstSignal, nInstantIndex, 0, size, data);
                    }
                }
                else
                {
                    // First frame offline: at most GetSampleFreq() rows just before pos are filled
                    // with constant values. For example, pos 5000 and a frequency of 1000 fill
                    // rows 4000 to 4999.
                    int filtersize = (int)(lstSignal[0].GetSampleFreq());
                    int size = (int)pos;
                    if (filtersize < size)
                    {
                        size = filtersize;
                    }
                    int[] data = new int[size * signalnum];
                    for (int i = 0; i < size; i++)
                    {
                        data[i * signalnum] = pulsdata.nCircleDirection;
                        data[i * signalnum + 1] = pulsdata.nPosCounter;
                        data[i * signalnum + 2] = pulsdata.nPulseCounter;
                    }
                    SaveSerialPulse(lstSignal, nInstantIndex, pos - size, size, data);
                }
                m_IsFirst = false;
            }
            else
            {
                // Later frames: only a frame past the last position writes anything. For a
                // repeated or earlier position, only the remembered frame and position change.
                if (m_LastFilterPos + 1 <= pos)
                {
                    int filledsize = (int)(pos - m_LastFilterPos);
                    if (m_LastPulseData == null)
                    {
                        m_LastPulseData = pulsdata;
                    }
                    // Linear interpolation from the previous frame to this one, and row i gets the
                    // value at step i+1, so the last row equals this frame. For example, a
                    // previous frame at position 100 with pulse 10 and this frame at 104 with
                    // pulse 18 give delta 2 and write 12, 14, 16 and 18 into rows 100 to 103.
                    // Direction always comes from the new frame.
                    float deltaPos = (pulsdata.nPosCounter - m_LastPulseData.nPosCounter) / (float)filledsize;
                    float deltaPulse = (pulsdata.nPulseCounter - m_LastPulseData.nPulseCounter) / (float)filledsize;
                    int[] data = new int[filledsize * signalnum];
                    for (int i = 0; i < filledsize; i++)
                    {
                        data[i * signalnum] = pulsdata.nCircleDirection;
                        data[i * signalnum + 1] = (int)(m_LastPulseData.nPosCounter + deltaPos * (i + 1));
                        data[i * signalnum + 2] = (int)(m_LastPulseData.nPulseCounter + deltaPulse * (i + 1));
                    }
                    SaveSerialPulse(lstSignal, nInstantIndex, m_LastFilterPos, filledsize, data);
                }
            }

            m_LastPulseData = pulsdata;
            m_LastFilterPos = pos;
        }

        /// <summary>
        /// Stores the rows when the first signal stores data, sets the online count, then hands
        /// each signal its own column as floats.
        /// </summary>
        protected void SaveSerialPulse(List<CounterSignal> lstSignal, int nInstantIndex, long nSavePos, int nSaveSize, int[] lstdata)
        {
            if (nSaveSize == 0)
                return;
            long endPos = nSavePos + nSaveSize;
            // SaveData returns the stored end position. Without storage the end is nSavePos plus
            // nSaveSize. When SaveData finds no target algorithm it returns 0, and 0 is what
            // SetCount then gets.
            if (lstSignal[0].IsStoreData())
                endPos = SaveData(nInstantIndex, nSavePos, nSaveSize, lstdata, 0);

            if (m_IsOnLineStatus)
                SetCount(endPos);

            // One buffer is shared by all signals, and each signal overwrites all nSaveSize
            // entries. For example, with 3 signals and index 1, entry j=2 comes from lstdata[7].
            float[] buffer = new float[nSaveSize];
            int signalnum = lstSignal.Count;
            for (int i = 0; i < signalnum; i++)
            {
                int index = lstSignal[i].GetDataIndex();
                for (int j = 0; j < nSaveSize; j++)
                {
                    buffer[j] = lstdata[j * signalnum + index];
                }

                lstSignal[i].CalData(buffer);
                lstSignal[i].SaveSerialDataToBuffer(nInstantIndex, nSavePos, nSaveSize, buffer, 0);
                DealJumpData(lstSignal[i], nInstantIndex, nSavePos, nSaveSize, buffer, 0);
            }
        }

        protected void DealJumpData(CounterSignal signal, int nInstantIndex, long nPos, int nDataCount, float[] lstBuffer, int nOffset)
        {
            // Scans the values just written for jumps. Jumps are buffered and, when the signal
            // stores data, saved under its data index.
            JUMPDATA[] jumpdata = signal.GetJumpData().PickJumpData(nInstantIndex, nPos, nDataCount, lstBuffer, nOffset, signal.GetSampleFreq());
            if (jumpdata == null || jumpdata.Length == 0)
            {
                return;
            }

            signal.SaveJumpDataToBuffer(jumpdata);

            if (signal.IsStoreData())
            {
                SaveJumpData(jumpdata, signal.GetDataIndex());
            }
        }

        protected void SaveJumpData(JUMPDATA[] lstJumpData, int dataIndex)
        {
            // Saving goes through the algorithm returned by GetSaveDataAlgorithm(false). If that
            // is not a ChannelCounterAlg, nothing is saved.
            ChannelCounterAlg counter = GetSaveDataAlgorithm(false) as ChannelCounterAlg;
            if (counter != null)
            {
                counter.m_DataOperator.SaveJumpData(lstJumpData, dataIndex);
            }
        }

        /// <summary>
        /// Writes interleaved int rows through the save algorithm's data operator and returns its
        /// end position, or 0 when there is no ChannelCounterAlg to save to.
        /// </summary>
        public Int64 SaveData(int nTrigBlockIndex, Int64 nDataPos, int nPerChnCount, int[] buffer, int offset)
        {
            ChannelCounterAlg counter = GetSaveDataAlgorithm(false) as ChannelCounterAlg;
            if (counter == null)
            {
                return 0;
            }

            return counter.m_DataOperator.SaveSerialData(nTrigBlockIndex, nDataPos, nPerChnCount, buffer, offset);
        }

        /// <summary>
        /// Statistical decoding for the Is5922NProcess types. Per segment it decodes and thins
        /// frames, turns their positions into absolute ones, optionally stores a packed record per
        /// frame, then appends one point per frame to every output from m_SaveIndex onward.
        /// </summary>
        protected bool Deal5922NData(List<DATAPOS> lstPos, Dictionary<int, List<CounterSignal>> dicCounterSignal, float[] lstBuffer, int nInstantIndex, ref long nEndPos)
        {
            bool bCompute = false;
            int nTotal = 0;

            int sizeCounter1 = Marshal.SizeOf(typeof(PulsData));

            ////写入数据库
            for (int p = 0; p < lstPos.Count; p++)
            {
                bool bValid = false;

                List<long> calpos;
                List<PulsData> PulseCounter1 = null;
                // calpos is always a new list, even when decoding fails, so the Count check below
                // is safe on failure.
                bool bSucc = Calc5922NPulseCounterInfo(lstBuffer, (int)lstPos[p].nPerDataCount, nTotal, out calpos, out PulseCounter1);
                if (bSucc)
                {
                    bCompute = true;
                    bValid = true;

                    for (int i = 0; i < calpos.Count; i++)
                    {
                        calpos[i] += lstPos[p].nTotalDataPos;
                    }
                    nEndPos = calpos[calpos.Count - 1];
                }

                nTotal += (int)lstPos[p].nPerDataCount;

                if (m_IsOnLineStatus)
                {
                    // Online, only the last 10 frames of a segment are kept. For example, with 25
                    // frames, indices 15 to 24 survive.
                    if (calpos.Count > 10)
                    {
                        List<long> nPos = new List<long>();
                        List<PulsData> pulsData = new List<PulsData>();
                        for (int i = 0; i < 10; i++)
                        {
                            nPos.Add(calpos[calpos.Count - 10 + i]);
                            pulsData.Add(PulseCounter1[PulseCounter1.Count - 10 + i]);
                        }

                        calpos = nPos;
                        PulseCounter1 = pulsData;
                    }
                }

                if (bValid)
                {
                    if (IsStoreData())
                    {
                        // Each record is two 4-byte words followed by the marshalled PulsData. If
                        // PulsData marshals to 12 bytes, for example, a record is 20 bytes.
                        int nWriteBytes = calpos.Count * (sizeCounter1 + 4 + 4);
                        byte[] element = new byte[nWriteBytes]; //对于线数据存储的方式，只需要知道序号和线数据，所以这个是4字节，对于单个跟总孔数据的4字节是当前线的位置
                        // One unmanaged scratch block the size of PulsData is reused for every
                        // frame and freed after the loop.
                        IntPtr pMarshalMemArray = Marshal.AllocHGlobal(sizeCounter1);

                        int nByteStart = 0;
                        // In continuous sampling the two words are the high and low 32 bits of the
                        // absolute position. Otherwise they are the block's instant index and the
                        // low 32 bits of the position. BitConverter writes in the machine's byte
                        // order.
                        if (m_SampleDataCollect.IsContinueSample())
                        {
                            for (int i = 0; i < calpos.Count; ++i)
                            {
                                //线序号
                                uint nLine1 = (uint)(calpos[i] >> 32);
                                uint nLine2 = (uint)(calpos[i] & 0x00000000ffffffff);

                                byte[] lineNumsSave1 = BitConverter.GetBytes(nLine1);
                                Buffer.BlockCopy(lineNumsSave1, 0, element, nByteStart, 4);
                                nByteStart += 4;

                                byte[] lineNumsSave2 = BitConverter.GetBytes(nLine2);
                                Buffer.BlockCopy(lineNumsSave2, 0, element, nByteStart, 4);
                                nByteStart += 4;

                                Marshal.StructureToPtr(PulseCounter1[i], pMarshalMemArray, false);
                                Marshal.Copy(pMarshalMemArray, element, nByteStart, sizeCounter1);
                                nByteStart += sizeCounter1;
                            }
                        }
                        else
                        {
                            byte[] indexSave = BitConverter.GetBytes(nInstantIndex);

                            for (int i = 0; i < calpos.Count; ++i)
                            {
                                Buffer.BlockCopy(indexSave, 0, element, nByteStart, 4);
                                nByteStart += 4;

                                uint nCalPos = (uint)calpos[i];
                                byte[] calPosSave = BitConverter.GetBytes(nCalPos);
                                Buffer.BlockCopy(calPosSave, 0, element, nByteStart, 4);
                                nByteStart += 4;

                                Marshal.StructureToPtr(PulseCounter1[i], pMarshalMemArray, false);
                                Marshal.Copy(pMarshalMemArray, element, nByteStart, sizeCounter1);
                                nByteStart += sizeCounter1;
                            }
                        }
                        Marshal.FreeHGlobal(pMarshalMemArray);

                        SaveMultiCountData(nWriteBytes, element);

                        element = null;
                    }

                    float[] posarry = new float[calpos.Count];
                    float[] valuearry = new float[calpos.Count];
                    foreach (int type in dicCounterSignal.Keys)
                    {
                        for (int i = 0; i < dicCounterSignal[type].Count; i++)
                        {
                            CounterSignal curstat = dicCounterSignal[type][i];
                            for (int j = 0; j < calpos.Count; j++)
                            {
                                // The point's x value is the absolute sample position divided by
                                // the signal's sample frequency. Its y value is the counter value
                                // the signal picks out of the frame.
                                posarry[j] = calpos[j] / curstat.GetSampleFreq();
                                valuearry[j] = curstat.GetCounterValue(PulseCounter1[j]);
                            }
                            curstat.SaveStatDataToBuffer(nInstantIndex, m_SaveIndex, calpos.Count, valuearry, posarry, null);
                        }
                    }
                    posarry = null;
                    valuearry = null;
                    // Advancing by the frame count makes the next segment's points follow these
                    // ones.
                    m_SaveIndex += calpos.Count;
                }
            }
            return bCompute;
        }

        /// <summary>
        /// Stores packed records through the algorithm returned by GetSaveDataAlgorithm(true). The
        /// callers ignore the result.
        /// </summary>
        private bool SaveMultiCountData(int nWriteBytes, byte[] saveBytes)
        {
            ChannelCounterAlg counter = GetSaveDataAlgorithm(true) as ChannelCounterAlg;
            if (counter == null)
            {
                return false;
            }

            return counter.m_DataOperator.SaveMultiStaticData(saveBytes, 0, nWriteBytes);
        }

        /// <summary>
        /// Scans nCount words starting at nOffset for frames. A frame is 4 words, or 8 for
        /// instrument type 8. Each match becomes a PulsData plus a position relative to the
        /// segment. Fewer than len words returns false with empty lists.
        /// </summary>
        protected bool Calc5922NPulseCounterInfo(float[] pBuffer, int nCount, int nOffset, out List<long> calpos, out List<PulsData> PulseCounter1)
        {
            PulseCounter1 = new List<PulsData>(); calpos = new List<long>();

            int len = 4;
            if (m_nInstrumentType == 8)
            {
                len = 8;
            }
            if (nCount < len)
                return false;

            int[] tempByte = new int[len];  //用于计算字块里转速计1数据；

            bool bFind = false;
            int Ch1 = 0;
            // The scan runs while i <= nCount - len, so a frame starting exactly at the last
            // possible slot is still matched.
            for (int i = 0; i <= nCount - len; i++) //对i形成控制，为了能快速的找到有效数据，同时在一个数据块中避免重复查找。
            {
                Ch1 = (int)pBuffer[i + nOffset]; //找出通道0,如果通道0数据符合条件，就是有效数据，然后继续找出其他通道的数据。首先找出CH1，CH2,CH3,CH4 符合调理要求的数据。
                // A frame matches when the top three bits (mask 224) of four consecutive words
                // read 0x00, 0x20, 0x40 and 0x60 in order. For 8-word frames only the first four
                // words are checked.
                if (((Ch1 & 224) == 0x00) && (((int)pBuffer[i + nOffset + 1] & 224) == 0x20) && (((int)pBuffer[i + nOffset + 2] & 224) == 0x40) && (((int)pBuffer[i + nOffset + 3] & 224) == 0x60))
                { //Ch2,    Ch3,        Ch4                      Ch1一样在程序前面判断；     
                    bFind = true;
                    for (int k = 0; k < len; k++)
                    {
                        tempByte[k] = (int)pBuffer[i + k + nOffset];  //ch1-ch4 找出有效计数的数字
                    }

                    PulsData pulseCounter;
                    PickPulseCounter(tempByte, out pulseCounter);   //通道0数据的值，转成计数值，现在只需要通道1
                    PulseCounter1.Add(pulseCounter);

                    i += len - 1;   //此处i跳出,继续检查余下的数据。			
                    // The recorded position is the frame's last word. For example, a frame at i=10
                    // with len 4 records 13, and the search resumes at 14.
                    calpos.Add(i);
                }
            }

            // Thinning applies only in statistical mode and only when there is more than one
            // frame. The return value reports whether any frame was found, not how many remain.
            if ((calpos.Count > 1) && (!m_NeedSerialData))
            {
                List<PulsData> nulldata;
                PickValidCounter(nCount, calpos, PulseCounter1, null, out calpos, out PulseCounter1, out nulldata);
            }

            return bFind;
        }

        /// <summary>
        /// Keeps roughly m_PickCountPerSec points per second of the segment. The target equals
        /// nCount divided by the sample frequency, times the rate, with a minimum of 1. The step is
        /// the frame count divided by the target, with a minimum of 1. When the step is 1, the
        /// source lists are returned as they are.
        /// </summary>
        private void PickValidCounter(int nCount, List<long> srcpos, List<PulsData> srcPulseCounter1, List<PulsData> srcPulseCounter2, out List<long> despos, out List<PulsData> desPulseCounter1, out List<PulsData> desPulseCounter2)
        {
            int nTotalCount = (int)(nCount / GetSampleFreq() * m_PickCountPerSec); if (nTotalCount <= 0) nTotalCount = 1;

            int nValidCount = srcpos.Count / nTotalCount; if (nValidCount <= 1) nValidCount = 1;

            if (nValidCount == 1)
            {
                despos = srcpos;
                desPulseCounter1 = srcPulseCounter1;
                desPulseCounter2 = srcPulseCounter2;
            }
            else
            {
                despos = new List<long>();
                desPulseCounter1 = new List<PulsData>();
                desPulseCounter2 = new List<PulsData>();

                // For example, with a target of 10 and 95 frames, the step is 9 and indices 0, 9,
                // up to 90 are kept. Because 95 is not a multiple of 10, the last frame, index 94,
                // is appended.
                for (int i = 0; i < srcpos.Count; i = i + nValidCount)
                {
                    despos.Add(srcpos[i]);
                    desPulseCounter1.Add(srcPulseCounter1[i]);
                    // With no second counter list, desPulseCounter2 comes out empty when thinning
                    // happens and null when it does not.
                    if (srcPulseCounter2 != null)
                    {
                        desPulseCounter2.Add(srcPulseCounter2[i]);
                    }
                }
                if (srcpos.Count % nTotalCount != 0)
                {
                    despos.Add(srcpos[srcpos.Count - 1]);
                    desPulseCounter1.Add(srcPulseCounter1[srcpos.Count - 1]);
                    if (srcPulseCounter2 != null)
                    {
                        desPulseCounter2.Add(srcPulseCounter2[srcpos.Count - 1]);
                    }
                }
            }
        }

        /// <summary>
        /// Decodes a 4- or 8-word frame. Bit 0x04 of word 0 gives the direction: 1 when set,
        /// otherwise 0.
        /// </summary>
        protected void PickPulseCounter(int[] nByte, out PulsData PulseCounter1)   //nByte计算计数的字节信息。
        {
            PulseCounter1 = new PulsData();
            PulseCounter1.nCircleDirection = 0;
            PulseCounter1.nPosCounter = 0;
            PulseCounter1.nPulseCounter = 0;
            int m_direction = nByte[0] & 0x04;  //这是5922的算法：  只需要一个码盘反向信号，就可以进行控制了，那个反向信号也就是中断信号。
            if (m_direction == 0x04)
            {
                PulseCounter1.nCircleDirection = 1;  //脉冲反向
            }
            else
            {
                PulseCounter1.nCircleDirection = 0;  //脉冲正向
            }

            if (m_nInstrumentType == 8)
            {
                // Type 8: the second byte (bits 8 to 15) of words 0 to 3 forms the pulse count,
                // lowest byte first, and the same bytes of words 4 to 7 form the position count.
                PulseCounter1.nPulseCounter = ((nByte[0] >> 8) & 0xff) + (((nByte[1] >> 8) & 0xff) << 8) + (((nByte[2] >> 8) & 0xff) << 16) + (((nByte[3] >> 8) & 0xff) << 24);
                PulseCounter1.nPosCounter = ((nByte[4] >> 8) & 0xff) + (((nByte[5] >> 8) & 0xff) << 8) + (((nByte[6] >> 8) & 0xff) << 16) + (((nByte[7] >> 8) & 0xff) << 24);
            }
            else
            {
                // Other types: bits 8 to 23 of words 0 and 1 form the low and high halves of the
                // pulse count, and words 2 and 3 do the same for the position count.
                PulseCounter1.nPulseCounter = ((nByte[0] >> 8) & 0xffff) + (((nByte[1] >> 8) & 0xffff) << 16);
                PulseCounter1.nPosCounter = ((nByte[2] >> 8) & 0xffff) + (((nByte[3] >> 8) & 0xffff) << 16);
                // When bit 23 of word 1, the top bit of the pulse count, is set, 0xffffffff is
                // subtracted and the result is cast back to int.
                if (((nByte[1] >> 23) & 0x1) == 1)
                {
                    PulseCounter1.nPulseCounter = (int)(PulseCounter1.nPulseCounter - 0xffffffff);
                }
            }
        }

        /// <summary>
        /// Statistical decoding for all other instrument types. Each 16-word frame carries two
        /// counters. Per segment it decodes and thins frames, makes their positions absolute,
        /// stores packed records and appends points to every output. Unlike the other decoder,
        /// there is no online trim to 10 frames.
        /// </summary>
        protected bool DealCommonData(List<DATAPOS> lstPos, Dictionary<int, List<CounterSignal>> dicCounterSignal, float[] lstBuffer, int nInstantIndex, ref long nEndPos)
        {
            int nWriteSigCount = GetCountOfSameSignalType();

            int sizeCounter1 = Marshal.SizeOf(typeof(PulsData));
            int sizeCounter2 = Marshal.SizeOf(typeof(PulsData));
            bool bCompute = false;

            int nTotalLineNums = 0;

            for (int p = 0; p < lstPos.Count; p++)
            {
                bool bValid = false;
                List<long> calpos;
                List<PulsData> PulseCounter1, PulseCounter2;

                bool bSucc = CalcCommonPulseCounterInfo(lstBuffer, (int)lstPos[p].nPerDataCount, nTotalLineNums, out calpos, out PulseCounter1, out PulseCounter2);
                if (bSucc)
                {
                    bCompute = true;
                    bValid = true;

                    for (int i = 0; i < calpos.Count; i++)
                    {
                        calpos[i] += lstPos[p].nTotalDataPos;
                    }

                    nEndPos = calpos[calpos.Count - 1];
                }

                nTotalLineNums += (int)lstPos[p].nPerDataCount;

                if (bValid)
                {
                    if (IsStoreData())
                    {
                        // A record is two 4-byte words followed by nWriteSigCount PulsData slots.
                        // Only counter 1 is copied, plus counter 2 when the count is 2 or more.
                        int nWriteBytes = calpos.Count * (sizeCounter1 * nWriteSigCount + 4 + 4);
                        byte[] element = new byte[nWriteBytes]; //对于线数据存储的方式，只需要知道序号和线数据，所以这个是4字节，对于单个跟总孔数据的4字节是当前线的位置
                        IntPtr pMarshalMemArray = Marshal.AllocHGlobal(sizeCounter1);

                        int nByteStart = 0;

                        if (m_SampleDataCollect.IsContinueSample())
                        {
                            for (int i = 0; i < calpos.Count; ++i)
                            {
                                //线序号
                                uint nLine1 = (uint)(calpos[i] >> 32);
                                uint nLine2 = (uint)(calpos[i] & 0x00000000ffffffff);

                                byte[] lineNumsSave1 = BitConverter.GetBytes(nLine1);
                                Buffer.BlockCopy(lineNumsSave1, 0, element, nByteStart, 4);
                                nByteStart += 4;

                                byte[] lineNumsSave2 = BitConverter.GetBytes(nLine2);
                                Buffer.BlockCopy(lineNumsSave2, 0, element, nByteStart, 4);
                                nByteStart += 4;

                                Marshal.StructureToPtr(PulseCounter1[i], pMarshalMemArray, false);
                                Marshal.Copy(pMarshalMemArray, element, nByteStart, sizeCounter1);
                                nByteStart += sizeCounter1;
                                if (nWriteSigCount >= 2)
                                {
                                    Marshal.StructureToPtr(PulseCounter2[i], pMarshalMemArray, false);
                                    Marshal.Copy(pMarshalMemArray, element, nByteStart, sizeCounter2);
                                    nByteStart += sizeCounter2;
                                }
                            }
                        }
                        else
                        {
                            byte[] indexSave = BitConverter.GetBytes(nInstantIndex);

                            for (int i = 0; i < calpos.Count; ++i)
                            {
                                Buffer.BlockCopy(indexSave, 0, element, nByteStart, 4);
                                nByteStart += 4;

                                uint nCalPos = (uint)(calpos[i]);
                                byte[] calPosSave = BitConverter.GetBytes(nCalPos);
                                Buffer.BlockCopy(calPosSave, 0, element, nByteStart, 4);
                                nByteStart += 4;

                                Marshal.StructureToPtr(PulseCounter1[i], pMarshalMemArray, false);
                                Marshal.Copy(pMarshalMemArray, element, nByteStart, sizeCounter1);
                                nByteStart += sizeCounter1;
                                if (nWriteSigCount >= 2)
                                {
                                    Marshal.StructureToPtr(PulseCounter2[i], pMarshalMemArray, false);
                                    Marshal.Copy(pMarshalMemArray, element, nByteStart, sizeCounter2);
                                    nByteStart += sizeCounter2;
                                }
                            }
                        }
                        Marshal.FreeHGlobal(pMarshalMemArray);

                        SaveMultiCountData(nWriteBytes, element);

                        element = null;
                    }

                    float[] posarry = new float[calpos.Count];
                    float[] valuearry = new float[calpos.Count];
                    foreach (int type in dicCounterSignal.Keys)
                    {
                        for (int i = 0; i < dicCounterSignal[type].Count; i++)
                        {
                            CounterSignal curstat = dicCounterSignal[type][i];
                            for (int j = 0; j < calpos.Count; j++)
                            {
                                PulsData pulsData = PulseCounter1[j];
                                // Inside each type group, signals at even indexes read counter 1
                                // and signals at odd indexes read counter 2. For a group of three,
                                // indexes 0 and 2 read counter 1 and index 1 reads counter 2.
                                if ((i % 2) == 1)
                                {
                                    pulsData = PulseCounter2[j];
                                }
                                CounterChnAttri attri = curstat.GetCounterAttri();
                                posarry[j] = calpos[j] / curstat.GetSampleFreq();
                                valuearry[j] = curstat.GetCounterValue(pulsData);
                            }
                            curstat.SaveStatDataToBuffer(nInstantIndex, m_SaveIndex, calpos.Count, valuearry, posarry, null);
                        }
                    }
                    posarry = null;
                    valuearry = null;
                    m_SaveIndex += calpos.Count;
                }
            }
            return bCompute;
        }

        /// <summary>
        /// Scans for 16-word frames. Every word is converted to ushort and bit-inverted before it
        /// is tested or decoded. Fewer than 16 words returns false with empty lists.
        /// </summary>
        protected bool CalcCommonPulseCounterInfo(float[] pBuffer, int nCount, int nOffset, out List<long> calpos, out List<PulsData> PulseCounter1, out List<PulsData> PulseCounter2)
        {
            PulseCounter1 = new List<PulsData>(); PulseCounter2 = new List<PulsData>(); calpos = new List<long>();

            if (nCount < 16)
                return false;

            ushort[] tempByte = new ushort[16];  //用于计算一个数据字块的里程计数值；

            ushort Ch1;
            bool bFind = false;
            int k = 0;

            for (k = 0; k <= nCount - 16; k++)  //对k形成控制，为了能快速的找到有效数据，同时在一个数据块中避免重复查找。
            {
                Ch1 = (ushort)pBuffer[k + nOffset];
                Ch1 = (ushort)(~Ch1); //测试中发力，在取反之前一直判断不成立，所以取反，再一次判断。
                //包含码盘反向数据 and    
                if (((Ch1 & 0xe0) == 0x00) && ((Ch1 & 0x02) == 0x00))
                { //4路计算里程
                    bFind = true;
                    // 找出有效计数的数字
                    for (int j = 0; j < 16; j++)
                    {
                        tempByte[j] = (ushort)~(ushort)pBuffer[k + j + nOffset]; //在这里的数据块，里程计的数据高位是0，反向位是1，所以取反处理；
                    }
                    PulsData pulsCounter1, pulsCounter2;
                    PickPulseCounter(tempByte, out pulsCounter1, out pulsCounter2);   //计数值，
                    PulseCounter1.Add(pulsCounter1);
                    PulseCounter2.Add(pulsCounter2);

                    // Advances 15 and the loop's k++ adds one more, so the next search starts 16
                    // words after the header; the recorded position is one past the frame's end,
                    // where the next read of the source starts.
                    k += 15;  //此处k跳出,继续检查余下的数据。			
                    calpos.Add(k + 1);
                }
            }

            // Thinning always applies here when there is more than one frame, because this decoder
            // is only reached from the statistical path.
            if (calpos.Count > 1)
            {
                PickValidCounter(nCount, calpos, PulseCounter1, PulseCounter2, out calpos, out PulseCounter1, out PulseCounter2);
            }

            return bFind;
        }

        /// <summary>
        /// Decodes two counters from an inverted 16-word frame. Counter 1 uses words 0 to 7 and
        /// counter 2 uses words 8 to 15. Bit 0x04 of words 0 and 8 gives each counter's direction.
        /// </summary>
        protected void PickPulseCounter(ushort[] nByte, out PulsData PulseCounter1, out PulsData PulseCounter2)   //nByte计算计数的字节信息。
        {
            PulseCounter1 = new PulsData();
            PulseCounter2 = new PulsData();

            PulseCounter1.nCircleDirection = 0;
            PulseCounter1.nPosCounter = 0;
            PulseCounter1.nPulseCounter = 0;

            PulseCounter2.nCircleDirection = 0;
            PulseCounter2.nPosCounter = 0;
            PulseCounter2.nPulseCounter = 0;

            //码盘一
            int m_direction = nByte[0] & 0x04;  //这是5922的算法：  只需要一个码盘反向信号，就可以进行控制了，那个反向信号也就是中断信号。
            if (m_direction == 0x04)
            {
                PulseCounter1.nCircleDirection = 1;  //脉冲反向 
            }
            else
            {
                PulseCounter1.nCircleDirection = 0;  //脉冲正向
            }
            // The high byte of each word contributes 8 bits, lowest word first. For example, high
            // bytes 0x10, 0, 0 and 0 in words 0 to 3 give pulse count 16.
            PulseCounter1.nPulseCounter = ((nByte[0] >> 8) & 0xff) + (((nByte[1] >> 8) & 0xff) << 8) + (((nByte[2] >> 8) & 0xff) << 16) + (((nByte[3] >> 8) & 0xff) << 24);
            PulseCounter1.nPosCounter = ((nByte[4] >> 8) & 0xff) + (((nByte[5] >> 8) & 0xff) << 8) + (((nByte[6] >> 8) & 0xff) << 16) + (((nByte[7] >> 8) & 0xff) << 24);

            //码盘二
            m_direction = nByte[8] & 0x04;  //这是5922的算法：  只需要一个码盘反向信号，就可以进行控制了，那个反向信号也就是中断信号。
            if (m_direction == 0x04)
            {
                PulseCounter2.nCircleDirection = 1;  //脉冲反向 
            }
            else
            {
                PulseCounter2.nCircleDirection = 0;  //脉冲正向
            }
            PulseCounter2.nPulseCounter = ((nByte[8] >> 8) & 0xff) + (((nByte[9] >> 8) & 0xff) << 8) + (((nByte[10] >> 8) & 0xff) << 16) + (((nByte[11] >> 8) & 0xff) << 24);
            PulseCounter2.nPosCounter = ((nByte[12] >> 8) & 0xff) + (((nByte[13] >> 8) & 0xff) << 8) + (((nByte[14] >> 8) & 0xff) << 16) + (((nByte[15] >> 8) & 0xff) << 24);

            // Bit 15 of words 7 and 15 is the top bit of each position count. When it is set,
            // 0xffffffff is subtracted and the result is cast back to int.
            if ((nByte[7] >> 15 & 0x01) == 1)
            {
                PulseCounter1.nPosCounter = (int)(PulseCounter1.nPosCounter - 0xffffffffL);     //4路计数的符号位，需要判断正反，还是需要多加判断。
            }

            if ((nByte[15] >> 15 & 0x01) == 1)
            {
                PulseCounter2.nPosCounter = (int)(PulseCounter2.nPosCounter - 0xffffffffL);     //4路计数的符号位，需要判断正反，还是需要多加判断。
            }
        }

        /// <summary>
        /// True only when a query exists and "PulseSerial" parses as the integer 1. For example,
        /// "1" turns it on, while "true" or an empty value leaves it off.
        /// </summary>
        private bool IsNeedSerialData()
        {
            bool isrecalc = false;
            if (m_Query != null)
            {
                string issercalc = m_Query.GetDataValue("PulseSerial");
                int nissercalc = 0;
                if (Int32.TryParse(issercalc, out nissercalc))
                {
                    if (nissercalc == 1)
                        isrecalc = true;
                }
            }

            return isrecalc;
        }

        #endregion
    }

    /// <summary>
    /// Counter attributes that add a data index and a number to the base hardware channel
    /// attributes, saved to and loaded from XML.
    /// </summary>
    public class OutStatAttri : HardChnAttri
    {
        public int m_nDataIndex;

        public const string XML_NUMBER = "ChnNumber";
        public int m_nNumber;

        public override void SaveSignalAttri(XmlElement node)
        {
            base.SaveSignalAttri(node);
            // The data index is written under the inherited XML_DATAINDEX name and the number
            // under "ChnNumber". Load reads the same two names back.
            ExtFun.AddChild(node, XML_DATAINDEX, m_nDataIndex);
            ExtFun.AddChild(node, XML_NUMBER, m_nNumber);
        }

        public override void LoadSignalAttri(XmlNode node)
        {
            base.LoadSignalAttri(node);

            ExtFun.GetValue(node, XML_DATAINDEX, ref m_nDataIndex);
            ExtFun.GetValue(node, XML_NUMBER, ref m_nNumber);

        }
    }
}
