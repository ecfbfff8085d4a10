/*
 * Captures one pulse window from a source signal and publishes it as a destination signal. Samples
 * come either from the realtime processing buffer (UpdateDataSource, then OriginFullData) or from
 * file in chunks of up to 1000 samples (UpdateFullSource, then FileFullData), and both paths feed
 * GetBufferData. GetBufferData waits for a trigger sample, keeps up to delayCount samples before
 * it in a rolling delay buffer, then fills a result buffer of partailCount samples. When that
 * buffer is full, isCalResult latches and FireDataChange writes both buffers into the type-805
 * destination; later input is ignored until ResetParam runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Runtime.CompilerServices;

namespace Algorithm
{
    public class StockAlgorithm:DHAlgorithm
    {
        /// <summary>
        /// Multiplied by stockWaveParam.Acceleration to give the trigger threshold; with
        /// Acceleration 50, the first sample of at least 25 starts the capture.
        /// </summary>
        private float touchQuantity = 0.5f;                    //触动量（加速度）
        /// <summary>
        /// Latch: while true, UpdateDataSource and UpdateFullSource return at once, so only the
        /// first complete window is published until ResetParam or the IsCalResult setter clears it.
        /// </summary>
        private bool isCalResult;                              //是否计算结果
        private StockWaveParam stockWaveParam;                 //参数      
        /// <summary>
        /// -1 while no trigger has been found; GetBufferData then sets it to the trigger index in
        /// the current block and moves it back by the pre-trigger length, so it ends as the block
        /// index where pre-trigger copying starts.
        /// </summary>
        public long startPosition = -1L;
        private float[] xResultArray;                          //配置0点的X值缓冲
        private float[] yResultArray;                          //输出对应的Y值缓冲
        private float[] xDelayArray;                           //长度为最大延迟的X值缓冲
        private float[] yDelayArray;                           //长度为最大延迟Y值缓冲
        /// <summary>
        /// Number of post-trigger samples already stored in the result buffers; reaching
        /// GetPartailCount marks the window complete.
        /// </summary>
        int currentIndex;                                   //当前数据的点号
        /// <summary>
        /// Number of valid samples in the delay buffers; post-trigger data is accepted only once
        /// this equals GetDelayCount.
        /// </summary>
        long delayIndex;                                    //当前点号延迟与X缓冲的点号

        /// <summary>
        /// Setting false lets the next update run again without clearing any buffer; setting true
        /// blocks further capture.
        /// </summary>
        public bool IsCalResult {[MethodImpl(MethodImplOptions.NoInlining)] set {    isCalResult = value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Signal CreateSignal(int type)
        {
            // The type argument is ignored, and a destination with no source signal is created.
            return CreateSignal(null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitAttriAndHeader(Signal signal)
        {
            if (signal == null)
            {
                return;
            }
            // Only StockSourceSignal instances receive the base attribute and header setup; any
            // other signal is left untouched.
            StockSourceSignal source = signal as StockSourceSignal;
            if (source == null) return;
            base.InitAttriAndHeader(signal);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            StockAlgorithm stockalg = (StockAlgorithm)(base.Clone(cloneParentGroup, passparam, strDirectory, bNew));
            // The copy's capture state and destinations are reset, so it starts detection from
            // scratch instead of continuing the original's progress.
            stockalg.PrepareAlgModule(false, true);
            return stockalg;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            XmlNode paramnode = node.SelectSingleNode("StockWaveParam");
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SaveAlgorithm(XmlElement node)
        {
            // Adds a StockWaveParam child element to node before the base class writes its own
            // content.
            XmlElement subNode = node.OwnerDocument.CreateElement("StockWaveParam");
            node.AppendChild(subNode);
            base.SaveAlgorithm(node);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // Capture state is cleared before the destinations are reset; each destination is cast
            // to StockSourceSignal, so every entry must be of that type.
            this.ResetParam();
            for (int i = 0; i < this.DesSignals.Count; i++)
            {
                StockSourceSignal signal = this.DesSignals[i] as StockSourceSignal;
                signal.Reset();
            }
            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            // A new sample run starts detection over.
            this.ResetParam();
            base.PrepareSample(sampleinfo);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            if (args == null || args.datachangesignal == null || stockWaveParam == null) return;
            // Once a window has been published, later data changes are dropped.
            if (isCalResult) return;
            Signal ownerSignal = GetStockSignal(805);
            if (ownerSignal == null) return;
            // OriginFullData consumes the newly available block; FireDataChange publishes only if
            // this call completed the window.
            isCalResult = OriginFullData(args.datachangesignal);
            FireDataChange(args.datachangesignal, ownerSignal, isCalResult);
        }

        /// <summary>
        /// Coordinate changes of the source cause no recomputation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void signal_CoordinateChanged(object sender, SignalEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Signal LinkSourceSignal(Signal sourcesignal)
        {
            Signal signal = null;
            if (sourcesignal == null)
            {
                return signal;
            }
            // All existing sources and destinations are removed first, so the algorithm follows
            // exactly one source.
            this.DeleteAllSourceSignal();
            this.DeleteAllDesSignal();
            this.AddSourceSignal(sourcesignal);
            if (this.DesSignals.Count == 0)
            {
                // DesSignals was just cleared, so a new destination bound to the source is
                // created; this also subscribes to the source's sample-rate changes.
                signal = CreateSignal(sourcesignal);
            }
            signal.GetAttri().m_IsRealTime = true;
            signal.SetSignalStatus(0);
            if (!sourcesignal.IsSignalValid())
            {
                // An invalid source marks the destination with validity code 3.
                this.DesSignals[0].SetValid(3);
            }
            return signal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PreModule()
        {
            this.PrepareAlgModule(false, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetStockAlg()
        {
            // Only the processing-data reader is reset; capture buffers and the latch are kept,
            // unlike ResetParam.
            this.m_ProcessData.Reset();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetParam(StockWaveParam stockParam)
        {
            if (stockParam == null)
            {
                // A null argument falls back to default parameters.
                stockParam = new StockWaveParam();
            }
            // Stored as a clone, so later edits to the caller's object do not alter detection; the
            // destination's attributes receive their own separate clone.
            this.stockWaveParam = stockParam.Clone();
            StockSourceSignal signal = this.GetStockSignal(805);
            if (signal != null)
            {
                StockWaveAttri attr = signal.GetStockWaveAttri();
                attr.stockWaveParam = stockParam.Clone();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateFullSource(Signal signal, int nInstantIndex, double startTime, double endTime)
        {
            if (signal == null || stockWaveParam == null)
            {
                return;
            }
            if (isCalResult)
            {
                return;
            }
            Signal ownerSignal = GetStockSignal(805);
            if (ownerSignal == null)
            {
                return;
            }
            // FileFullData reads the time range chunk by chunk and stops at the first chunk that
            // completes the window.
            isCalResult = this.FileFullData(signal, nInstantIndex, startTime, endTime);
            this.FireDataChange(signal, ownerSignal, isCalResult);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDisplayMaxMin()
        {
            Signal stockSignal = this.GetStockSignal(805);
            if (stockSignal == null)
            {
                return;
            }
            // Acceleration scaled up by UpOffset percent and down by DownOffset percent:
            // Acceleration 50, UpOffset 20 and DownOffset 10 give max 60 and min -55.
            stockSignal.UpdateMaxMinCoordValue(this.stockWaveParam.Acceleration * (1f + (this.stockWaveParam.UpOffset / 100f)), this.stockWaveParam.Acceleration * (-1f - (this.stockWaveParam.DownOffset / 100f)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FireDataChange(Signal signal, Signal stockSignal, bool isCalResult)
        {
            if (!isCalResult)
            {
                return;
            }
            // Publishes only when exactly partailCount post-trigger samples are stored; the count
            // is recomputed from the current sample rate, so after a rate change the two disagree
            // until ResetParam runs.
            if (this.GetPartailCount(signal) != currentIndex)
            {
                return;
            }
            if (currentIndex <= 0)
            {
                return;
            }
            int arrayLength = 0;
            if (xDelayArray != null)
            {
                arrayLength = xDelayArray.Length;
            }
            // The output holds the pre-trigger samples first, followed by the post-trigger
            // samples, e.g. 62 + 201 = 263 points.
            float[] xReturnArray = new float[arrayLength + xResultArray.Length];
            float[] yReturnArray = new float[arrayLength + yResultArray.Length];
            if (arrayLength > 0)
            {
                System.Array.Copy(xDelayArray, 0, xReturnArray, 0, xDelayArray.Length);
                System.Array.Copy(yDelayArray, 0, yReturnArray, 0, yDelayArray.Length);
            }
            System.Array.Copy(xResultArray, 0, xReturnArray, arrayLength, xResultArray.Length);
            System.Array.Copy(yResultArray, 0, yReturnArray, arrayLength, yResultArray.Length);
            // The destination is cleared and the whole window is written from buffer position 0,
            // replacing any earlier content.
            stockSignal.Reset();
            stockSignal.SaveBlockDataToBuffer(0, xReturnArray.Length, yReturnArray, xReturnArray, true, false);
            stockSignal.FireDataChangedEvent(false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private float GetDelay(StockWaveType stockWaveType)
        {
            StockWaveType type = stockWaveType;
            // Fraction of the pulse width that lies before the trigger for each pulse shape; any
            // other shape yields 0, which makes GetDelayCount 0 so that GetBufferData returns
            // false for every block.
            switch (type)
            {
                case StockWaveType.HalfSinPluse:
                    return 0.57f;
                case StockWaveType.BeheadPluse:
                    return 0.85f;
                case StockWaveType.TrapeziaPluse:
                case StockWaveType.FowardPluse:
                    return 0.45f;
            }
            return 0f;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool OriginFullData(Signal signal)
        {
            int readCount = 0;
            List<DATAPOS> posList = null;
            float[] workArray = null;
            bool completeFlag = false;
            long lastTotalPos = 0L;
            bool result = false;
            if (stockWaveParam == null)
            {
                return false;
            }
            // A failed read returns false and leaves the capture state as it was.
            if (!m_ProcessData.GetProcessData(signal, ref workArray, 0, out readCount, out posList, out completeFlag, false))
            {
                return false;
            }
            // End position of the last block read, passed to SetPosCount together with readCount.
            lastTotalPos = posList[posList.Count - 1].nTotalDataPos + posList[posList.Count - 1].nPerDataCount;
            m_ProcessData.SetPosCount(readCount, lastTotalPos);
            // When the reader reports completeFlag false, collected delay and result data are
            // discarded and detection restarts with this block.
            if (!completeFlag)
            {
                ResetParam();
            }
            // The work array is cut to the first block's sample count (byte length is count ×
            // sizeof(float)); only posList[0] is passed to GetBufferData.
            if (workArray.Length != posList[0].nPerDataCount)
            {
                float[] xArray = new float[posList[0].nPerDataCount];
                Buffer.BlockCopy(workArray, 0, xArray, 0, (int)posList[0].nPerDataCount * sizeof(float));
                workArray = xArray;
            }
            result = GetBufferData(signal, posList[0].nTotalDataPos, posList[0].nPerDataCount, workArray);
            posList = null;
            workArray = null;
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool FileFullData(Signal signal, int nInstantIndex, double starttime, double endTime)
        {
            bool flag = false;
            float[] lstData = null;
            float[] lstAuxData = null;
            startPosition = -1L;

            long length = 0; // 数据长度

            // Seconds are converted to sample indices: 0.0 s to 2.5 s at 1000 Hz gives samples 0
            // to 2500.
            long start = (long)(starttime * signal.GetSampleFreq());
            long end = (long)(endTime * signal.GetSampleFreq());

            // With the range above, reads of 1000, 1000 and 500 samples start at 0, 1000 and 2000;
            // start advances by 1000 whatever length the read returned.
            while (start < end)
            {
                length = signal.ReadSerialDataFromFile(nInstantIndex, start,
                    (int)(start + 1000L > end ? end - start : 1000L), ref lstData, ref lstAuxData, false);

                if (length != 0L)
                {
                    // A zero-length read is skipped; the loop ends at the first chunk that
                    // completes the window.
                    if (flag = GetBufferData(signal, (int)(start), (int)(length), lstData))
                    {
                        break;
                    }
                }
                start += 1000L;
            }

            lstAuxData = null;
            lstData = null;
            return flag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool GetBufferData(Signal signal, long start, long dataCount, float[] lstdata)
        {
            // lstdata holds the block's samples and start is the absolute sample index of
            // lstdata[0]; the method returns true only when this block fills the result buffer.
            long delayCount = GetDelayCount(signal);
            if (delayCount <= 0L)
            {
                return false;
            }
            if (lstdata.Length <= 0)
            {
                return false;
            }

            float[] lstxdata = null;
            float[] lstCopyData = null;

            // 数据起点
            long dataStart = 0L;

            // Entered while no trigger has been found or the delay buffer is not yet full;
            // dataStart ends as the trigger's index in the block. On later blocks after a
            // completed trigger setup, dataStart stays 0 and the whole block is post-trigger data.
            if ((delayIndex < delayCount) || (startPosition < 0L))
            {
                if (startPosition < 0L)
                {
                    float minvalue = touchQuantity * stockWaveParam.Acceleration;
                    // The scan starts late enough that the samples before the trigger, plus those
                    // already buffered, can fill delayCount: with delayCount 62 and delayIndex 20,
                    // it starts at index 42; with a full buffer, it starts at 0.
                    long i = ((xDelayArray == null) || (delayIndex < delayCount)) ? delayCount - delayIndex : 0L;
                    for (; i < lstdata.Length; i++)
                    {
                        if (lstdata[i] < minvalue)
                        {
                            continue;
                        }
                        startPosition = dataStart = i;
                        break;
                    }
                }

                if (startPosition < 0L)
                {
                    // No trigger in this block: its last min(length, delayCount) samples go into
                    // the rolling delay buffer as candidate history, and the block yields no
                    // result.
                    GetDelayData(signal, start, lstdata, lstdata.Length >= delayCount ? delayCount : lstdata.Length, delayCount);
                    return false;
                }

                // Up to delayCount samples right before the trigger become pre-trigger data. With
                // the trigger at 100 and delayCount 62, startPosition becomes 38, samples 38–99
                // are copied and dataStart is 100. With the trigger at 30 and 32 samples already
                // buffered, samples 0–29 are appended and the delay buffer reaches 62.
                long length = startPosition >= delayCount ? delayCount : startPosition;
                startPosition -= length;
                dataStart = startPosition + GetDelayData(signal, start, lstdata, length, delayCount);
            }

            int partailCount = GetPartailCount(signal);

            // Post-trigger samples are taken only when the delay buffer holds exactly delayCount
            // samples.
            if ((delayIndex != delayCount) || (lstdata.Length <= 0) || (yDelayArray.Length != delayCount))
            {
                lstxdata = null;
                lstCopyData = null;
                return false;
            }

            // The number of post-trigger samples still missing; each copy is capped by it and by
            // what remains of the block after dataStart, so the result buffer is never overrun.
            int nPartialLength = partailCount - currentIndex;
            if (nPartialLength > 0)
            {
                // X values are computed from the absolute sample index start + dataStart.
                signal.CalXData(start + dataStart, (int)((dataCount - dataStart) > nPartialLength ? nPartialLength : dataCount - dataStart), ref lstxdata);
                lstCopyData = new float[nPartialLength < lstdata.Length - dataStart ? nPartialLength : lstdata.Length - dataStart];
                Array.Copy(lstdata, dataStart, lstCopyData, 0L, lstCopyData.Length);
                GetPartailArray(lstxdata, lstCopyData, partailCount);
            }

            // Still short of partailCount, so more blocks are needed.
            if ((currentIndex <= 0) || (currentIndex < partailCount))
            {
                lstxdata = null;
                lstCopyData = null;
                return false;
            }

            lstxdata = null;
            lstCopyData = null;
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private long GetDelayData(Signal signal, long start, float[] lstdata, long length, long delayCount)
        {
            try
            {
                long copyStart = 0L;
                // After a trigger, copying begins at the adjusted startPosition (the first
                // pre-trigger sample); without one, it takes the last length samples of the block.
                if (startPosition >= 0)
                {
                    copyStart = startPosition;
                }
                else
                {
                    copyStart = lstdata.Length - length;
                }
                float[] ycopydata = new float[length];
                float[] xcopydata = new float[length];
                Array.Copy(lstdata, copyStart, ycopydata, 0L, length);
                signal.CalXData(start + copyStart, length, ref xcopydata);
                CopyDelayDataToDes(xcopydata, ycopydata, delayCount);
            }
            catch
            {
            }
            // Any exception inside the try is swallowed and length is still returned, so the
            // caller's dataStart advances either way.
            return length;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetDelayCount(Signal signal)
        {
            // Sample rate / 1000 × delay fraction × pulse width: 10000 Hz, half-sine (0.57) and
            // width 11 give 10 × 0.57 × 11 = 62.7, truncated to 62.
            float sampleTime = (signal.GetSampleFreq() / 1000);

            float delayCount = sampleTime * (GetDelay(stockWaveParam.StockWaveType) * stockWaveParam.PluaseWidth);

            return (int)delayCount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetPartailCount(Signal signal)
        {
            float sampleTime = (signal.GetSampleFreq() / 1000);

            // Post-trigger length completes a window of 2.4 pulse widths: the same example gives
            // 10 × 11 × (2.4 − 0.57) = 201.3, truncated to 201.
            float partailCount = sampleTime * stockWaveParam.PluaseWidth * (2.4f - this.GetDelay(stockWaveParam.StockWaveType));

            return (int)partailCount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CopyDelayDataToDes(float[] xCopyArray, float[] yCopyArray, long delayCount)
        {
            if (delayCount == 0L) return;

            if (xCopyArray.Length == 0) return;

            if (yCopyArray.Length == 0)
                return;

            // A size change allocates fresh zeroed buffers, and existing content is lost.
            if ((xDelayArray == null) || (xDelayArray.Length != delayCount))
            {
                ResetArray(out xDelayArray, out yDelayArray, delayCount);
            }

            // A block exactly delayCount long replaces the whole buffer and marks it full.
            if (xCopyArray.Length == delayCount)
            {
                Array.Copy(xCopyArray, 0, xDelayArray, 0, xCopyArray.Length);
                Array.Copy(yCopyArray, 0, yDelayArray, 0, yCopyArray.Length);
                delayIndex = delayCount;
                return;
            }

            // There is still room, so the block is appended after the stored samples.
            if (delayIndex + xCopyArray.Length <= delayCount)
            {
                Array.Copy(xCopyArray, 0L, xDelayArray, delayIndex, xCopyArray.Length);
                Array.Copy(yCopyArray, 0L, yDelayArray, delayIndex, yCopyArray.Length);

                delayIndex += xCopyArray.Length;

                return;
            }

            // Rolling case: keep the newest delayCount − n old samples, shift them to the front
            // and append the n new ones. With delayCount 62 and 20 new samples, old samples 20–61
            // move to 0–41 and the new ones fill 42–61.
            long zeroLength = delayCount - xCopyArray.Length;
            float[] zeroXArray = new float[zeroLength];
            float[] zeroYArray = new float[zeroLength];

            System.Array.Copy(xDelayArray, xDelayArray.Length - zeroLength, zeroXArray, 0L, zeroLength);     //保留delay后面的值
            System.Array.Copy(yDelayArray, yDelayArray.Length - zeroLength, zeroYArray, 0L, zeroLength);

            System.Array.Copy(zeroXArray, 0, xDelayArray, 0, zeroXArray.Length);                            //将delayOldArray前移            
            System.Array.Copy(zeroYArray, 0, yDelayArray, 0, zeroYArray.Length);

            Array.Copy(xCopyArray, 0L, xDelayArray, zeroLength, xCopyArray.Length);
            Array.Copy(yCopyArray, 0L, yDelayArray, zeroLength, yCopyArray.Length);

            delayIndex = delayCount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetPartailArray(float[] xCopyArray, float[] yCopyArray, int partailCount)
        {
            //如果数组尚未初始化，则进行初始化
            if ((xResultArray == null) || (xResultArray.Length != partailCount))
            {
                // Reallocated whenever partailCount differs from the current length, e.g. after a
                // sample-rate change.
                ResetArray(out this.xResultArray, out this.yResultArray, partailCount);
            }

            // Appends at currentIndex; callers cap the length at partailCount − currentIndex.
            if (partailCount > xCopyArray.Length)
            {
                Array.Copy(xCopyArray, 0, xResultArray, currentIndex, xCopyArray.Length);
                Array.Copy(yCopyArray, 0, yResultArray, currentIndex, yCopyArray.Length);

                currentIndex += yCopyArray.Length;
                return;
            }

            // Callers cap the input at partailCount, so this branch sees exactly partailCount
            // samples: both offsets are 0 and the whole buffer is overwritten.
            Array.Copy(yCopyArray, yCopyArray.Length - partailCount, yResultArray, yCopyArray.Length - partailCount, partailCount);
            Array.Copy(xCopyArray, xCopyArray.Length - partailCount, xResultArray, xCopyArray.Length - partailCount, partailCount);
            currentIndex = partailCount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private StockSourceSignal GetStockSignal(int nType)
        {
            // Returns the first destination that is a StockSourceSignal whose attribute type
            // equals nType, or null.
            Signal signal = base.DesSignals.Where(info => (info is StockSourceSignal) && ((info as StockSourceSignal).GetStockWaveAttri().m_SignalType) == nType).FirstOrDefault<Signal>();
            return (signal as StockSourceSignal);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetArray(out float[] xArray, out float[] yArray, long length)
        {
            xArray = new float[length];
            yArray = new float[length];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Signal CreateSignal(Signal inputSignal)
        {
            Signal signal = new StockSourceSignal();

            if (inputSignal != null)
            {
                signal.InitSignal(inputSignal);
                // Sample-rate changes of the source go to inputSignal_EventSampleFreqChanged,
                // since both window lengths depend on the rate.
                inputSignal.EventSampleFreqChanged += new EventHandler<SignalEventArgs>(inputSignal_EventSampleFreqChanged);
            }

            this.InitSignal(signal);
            this.AddDesSignal(signal);

            // The display range reads stockWaveParam once the type-805 destination is found.
            SetDisplayMaxMin();
            return signal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void inputSignal_EventSampleFreqChanged(object sender, SignalEventArgs e)
        {
            // A new sample rate changes delayCount and partailCount, so captured data is discarded
            // before recomputing from the signal named in the event.
            this.ResetParam();
            this.UpdateDataSource(this, new DataChangedEventArgs(e.datachangesignal));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetParam()
        {
            // Returns to the untriggered state; the buffers are reallocated on next use.
            isCalResult = false;
            startPosition = -1L;
            this.currentIndex = 0;
            this.delayIndex = 0;
            this.xDelayArray = null;
            this.yDelayArray = null;
            this.xResultArray = null;
            this.yResultArray = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StockAlgorithm()
        {
        }
    }
}
