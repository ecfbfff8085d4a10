/*
 * Turns synchronized input channels into a 13-value feature row per five-second block and queues
 * each row, stamped with the block's end time, to a file sender. LinkSignal wraps every source in
 * a MySignalDeal whose block size is five seconds of samples. PrepareSample starts the sender and
 * StopSample stops it. On each data change, UpdateDataSource reads the span common to all channels
 * into their block buffers. For completed blocks it then stores, by channel kind, an
 * averaged-spectrum band total (metering channels), a max-minus-min range (statistical channels)
 * or a mean (rotate speed), and hands the row to fileHelper. CalFFT supplies the spectrum steps,
 * and CalXData is a standalone axis helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FuntionLib;
using ValueType = System.Single;
using TargetType = System.Single;


namespace Algorithm
{
    /// <summary>
    /// 复频域特征参数算法
    /// </summary>
    class FreqCharacterAlgorithm : DHAlgorithm
    {
        public const string TYPE_719 = "type_719";
        /// <summary>
        /// Empty, so Init adds no entries to m_ExistSignalTypes.
        /// </summary>
        static public int[] SupportSignalType = { };

        public FreqCharacterParam m_FreqCharacterParam;
        private AddWindow m_AddWindow;
        private OverlapBlockData m_OverlapBlockData;
        private FFT m_FFT;

        private ComplexAverage m_CplxAverage;
        /// <summary>
        /// Nonzero and not changed in this class, so CalFFT always removes the DC component and
        /// passes a nonzero value to FFT.GetSeparateCount and SetGeZhiCount.
        /// </summary>
        private float m_fltGeZhi = 0.1f;

        private WindowParam m_WindowParam;

        protected CalTotalValue m_CalTotalVal;

        //保存所有的输入信号，一个输入信号一个对应类
        List<MySignalDeal> m_lstSourceSignalDeal = new List<MySignalDeal>();

        /// <summary>
        /// Owns the data packager that receives one row per block; StartSend and StopSend bracket a
        /// sample run.
        /// </summary>
        FileSendHelper fileHelper;

        /// <summary>
        /// Spectrum buffer shared by UpdateDataSource and CalFFT; it is reallocated at nFFTCount
        /// entries for every metering channel in every block.
        /// </summary>
        private fcomplex[] m_aSpec = new fcomplex[0];

        /// <summary>
        /// Band edges in Hz for the level calculation; they become spectrum indices by dividing by
        /// the frequency resolution.
        /// </summary>
        private int dbMax = 8000;
        private int dbMin = 10;

        public FreqCharacterAlgorithm()
        {
            Init();
        }

        //初始化相关信号类对象
        public void Init()
        {
            //查询得到相应的参数
            m_AlgorithmQuery = new DHQuery();

            m_FreqCharacterParam = new FreqCharacterParam();

            m_FFT = new FFT();
            m_AddWindow = new AddWindow();
            fileHelper = new FileSendHelper();

            m_CplxAverage = new ComplexAverage();
            // A new GUID per instance gives each algorithm its own output file name.
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".Character";
            m_AlgorithmType = 44;

            m_OverlapBlockData = new OverlapBlockData();

            m_WindowParam = new WindowParam();

            m_ExistSignalTypes.AddRange(SupportSignalType);

            m_CalTotalVal = new CalTotalValue();
        }

        public override List<Signal> LinkSignal(params Signal[] sourceSignals)
        {
            // With no inputs, the current outputs are returned and the existing links are left in
            // place.
            if (sourceSignals == null || sourceSignals.Length == 0)
            {
                return this.m_DesSignals;
            }
            this.DelAlgorithm();
            int nCount = sourceSignals.Count();
            for (int i = 0; i < nCount; i++)
            {
                AddSourceSignal(sourceSignals[i]);

                // One MySignalDeal per source, added in the same order as the sources;
                // UpdateDataSource relies on this order when it pairs lstTemp with
                // lstSourceSignalDeal by index.
                MySignalDeal tempSignalDeal = new MySignalDeal(sourceSignals[i]);
                m_lstSourceSignalDeal.Add(tempSignalDeal);

                tempSignalDeal.SetBlockSize(GetAnalysisBlockSize());
            }
            //在初始化的信号以后接着
            this.PrepareAlgModule(false, true);
            return m_DesSignals;
        }
        /// <summary>
        /// Creates an output signal. With a null input, as from CreateSignal, naming and
        /// source-based initialisation are skipped, but header setup, parameter setup and
        /// registration as an output still happen.
        /// </summary>
        private FreqCharacterSignal CreateFreCharacterSignal(Signal inputSignal)
        {
            FreqCharacterSignal reciprocalSignal = new FreqCharacterSignal();

            if (inputSignal != null)
            {
                string strReciprocalName = GetSignalName(reciprocalSignal.GetSignalType(), inputSignal.GetName());

                reciprocalSignal.ChangeSignalName(strReciprocalName);//修改信号名称
                reciprocalSignal.InitSignal(inputSignal);
            }
            InitAttriAndHeader(reciprocalSignal);
            this.InitSignal(reciprocalSignal);                 //初始化信号参数
            this.AddDesSignal(reciprocalSignal);               //保存信号
            return reciprocalSignal;
        }

        /// <summary>
        /// The name is the source name followed by the type name from the query; strAlgName adds
        /// nothing.
        /// </summary>
        private string GetSignalName(int signaltype, string strSourceName)
        {
            string strSignalType = this.m_AlgorithmQuery.GetSignalTypeName(signaltype);
            string strAlgName = "";
            string strName = strSourceName + strAlgName + strSignalType;
            return strName;
        }

        public override Signal CreateSignal(int signalType)
        {
            Signal result = null;
            result = CreateFreCharacterSignal(null);
            return result;
        }

        /// <summary>
        /// Five seconds of samples of the first source, with the sample rate truncated to an
        /// integer: 2560.5 Hz gives 2560 * 5 = 12800. A first source must exist when this is
        /// called.
        /// </summary>
        private int GetAnalysisBlockSize()
        {
            return (int)(this.SourceSignals[0].GetSampleFreq()) * 5;
        }
        public override void PrepareSample(Sample_Info sampleInfo)
        {
            base.PrepareSample(sampleInfo);
            // Clearing the packager before StartSend keeps rows from an earlier run out of this
            // one.
            fileHelper.dataPackager.ClearData();

            //暂时先保存文件
            fileHelper.StartSend();

            // Block sizes are set again here because the sample rate may have been set or changed
            // since LinkSignal.
            foreach (MySignalDeal item in m_lstSourceSignalDeal)
            {
                //设置好采样了以后，各个源数据信号设置好分块数据大小
                item.SetBlockSize(GetAnalysisBlockSize());
            }
        }

        public override void StopSample()
        {
            base.StopSample();
            fileHelper.StopSend();
        }

        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Processing needs at least one source and one shared sample rate, since block times
            // and FFT sizes come from the first channel's rate.
            if (!this.IsExistSourceSignal())
            {
                return;
            }
            if (!this.IsAllSourceSignalFreqSame())
            {
                return;
            }

            try
            {
                List<MySignalDeal> lstMeteSignal = new List<MySignalDeal>();
                List<MySignalDeal> lstStatSignal = new List<MySignalDeal>();
                List<Signal> lstTemp = new List<Signal>();
                List<MySignalDeal> lstSourceSignalDeal = new List<MySignalDeal>();

                MySignalDeal processSignalDeal = null;
                Signal processSignal = null;
                #region 获取鍵值
                // A rotate-speed source becomes processSignal. If it is not a time series, it
                // stays out of the synchronized read and is read later through its statistic
                // buffer. A time-series one is read and blocked like the other channels.
                foreach (MySignalDeal itemDeal in m_lstSourceSignalDeal)
                {
                    if (itemDeal == null)
                        continue;
                    if (itemDeal.m_SourceSignal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_ORIGIN_ROTATE_SPEED_VALUE)
                    {
                        processSignal = itemDeal.m_SourceSignal;
                        if (!processSignal.IsTimeSerial())
                        {
                            continue;
                        }
                        processSignalDeal = itemDeal;
                    }
                    lstTemp.Add(itemDeal.m_SourceSignal);
                    lstSourceSignalDeal.Add(itemDeal);
                }
                // The remaining channels are split by metering type; channels of any other type
                // are read but add nothing to the row.
                foreach (MySignalDeal itemDeal in lstSourceSignalDeal)
                {
                    if (itemDeal == processSignalDeal)
                        continue;
                    int signalType = itemDeal.m_SourceSignal.GetMeterageType();
                    switch (signalType)
                    {
                        case MeterageType.STAT_METERAGE://统计信号
                            lstStatSignal.Add(itemDeal);
                            break;
                        case MeterageType.METE_METERAGE://计量参数信号
                            lstMeteSignal.Add(itemDeal);
                           break;
                    }
                }
                #endregion

                #region 确定采样数，并判断信号采样数是否足够
                float fltSampFreq = lstSourceSignalDeal[0].m_SourceSignal.GetSampleFreq();
                int nCount = 0;
                bool bNext;
                // GetSyncPos returns the spans that all channels in lstTemp have in common;
                // nothing is done until there is at least one.
                List<DATAPOS> data = m_ProcessData.GetSyncPos(lstTemp, out nCount, out bNext);
                if (data.Count == 0)
                {
                    return;
                }

                // lStart is the end of the last span (start plus count), passed on with nCount.
                long lStart = data[data.Count - 1].nTotalDataPos + data[data.Count - 1].nPerDataCount;
                this.m_ProcessData.SetPosCount(nCount, lStart);
                int nBlockCount = 0;
                #region 填充数据
                for (int i = 0; i < data.Count; i++)
                {
                    for (int j = 0; j < lstTemp.Count; j++)
                    {
                        DATAPOS sourceData = data[i];
                        Signal sourceSignal = lstTemp[j];

                        // Index j pairs lstTemp[j] with lstSourceSignalDeal[j]; this holds because
                        // both lists were built together in one loop.
                        OverlapBlockData blockData = lstSourceSignalDeal[j].m_BlockData;
                        float[] _a = null;
                        float[] _aTD = null;
                        sourceSignal.ReadSerialDataFromBuffer(nCount, sourceData.nTotalDataPos, sourceData.nPerDataCount, ref _a, ref _aTD, false);
                        // nBlockCount keeps only the last call's result: the block count reported
                        // for the last channel after the last span.
                        nBlockCount = blockData.FillData(sourceData.nTotalDataPos, _a, sourceData.nPerDataCount, 0);
                    }
                }
                #endregion

                // Less than one full five-second block so far, so the data stays buffered for a
                // later call.
                if (nBlockCount < 1)
                {
                    return;
                }

                //得到上次剩余(未处理)的数据点个数
                int nLastSampleCount = lstSourceSignalDeal[0].m_BlockData.GetStartBlockIndex();

                #endregion
                System.Diagnostics.Trace.WriteLine(nLastSampleCount);

                DateTime startTime = DateTime.FromBinary(lstTemp[0].GetStartSampleTime(nCount));

                //设置特征值
                float[] arrCharValue = new float[13];

                float[] avg = null, lstimes = null;
                List<float[]> pMul = null;

                #region 判断块数
                // arrCharValue is allocated once outside this loop, so a slot not written in a
                // block keeps its value from the previous block. Metering channels fill slots from
                // 0, statistical channels from 9, and rotate speed fills the last slot (12).
                for (int blockCount = 0; blockCount < nBlockCount; blockCount++)//循环块数
                {
                    int iShowBlockCount = nLastSampleCount + blockCount;
                    // Block times in seconds from the start of sampling: at 1000 Hz (5000-sample
                    // blocks) with iShowBlockCount 3, the block spans 15 s to 20 s.
                    float fltBeginTime = (iShowBlockCount) * GetAnalysisBlockSize() / fltSampFreq;
                    float fltEndTime = (iShowBlockCount + 1) * GetAnalysisBlockSize() / fltSampFreq;

                    // The end time is added to the sampling start time, so each block's timestamp
                    // marks the end of that block.
                    DateTime dt = startTime.AddSeconds(fltEndTime);
                    System.Diagnostics.Trace.WriteLine(dt.ToString());
                    #region 统计量
                    if (processSignal != null)
                    {
                        if (processSignal.IsStatSerial())
                        {
                            //判断点数
                            processSignal.ReadStatDataFromBuffer(nCount, fltBeginTime, fltEndTime, out avg, out lstimes, out pMul);

                            // Fewer than two averages in the window skip the whole block, so no
                            // row is sent for it.
                            if (avg.Count() < 2)
                            {
                                continue;
                            }
                            float fltValue = avg.Average();//取这个值的平均值作为特征值
                            arrCharValue[arrCharValue.Length - 1] = fltValue;
                        }
                        else
                        {
                            // A time-series rotate-speed channel uses the mean of its own block
                            // samples.
                            List<float[]> lstBlockData = processSignalDeal.m_BlockData.GetProcessBlockData();
                            float fltValue = lstBlockData[blockCount].Average();
                            arrCharValue[arrCharValue.Length - 1] = fltValue;
                        }
                    }
                    #endregion

                    #region 平稳信号
                    //声压信号
                    for (int nStableIndex = 0; nStableIndex < lstMeteSignal.Count; nStableIndex++)
                    {
                        // FFT length is 16384 when a five-second block exceeds 16384 samples,
                        // otherwise one second of samples: 51200 Hz gives 16384 and 2000 Hz gives
                        // 2000.
                        int nFFTCount = 0;
                        //如果是小于时域点数 则设置，否则让其设置为16384
                        if (fltSampFreq * 5 > 16384)
                        {
                            nFFTCount = 16384;
                        }
                        else
                        {
                            nFFTCount = (int)fltSampFreq;
                        }
                        var blockData = lstMeteSignal[nStableIndex].m_BlockData;
                        List<float[]> lstBlockData = blockData.GetProcessBlockData();
                        float[] data1 = lstBlockData[blockCount];

                        // Number of whole FFT segments in the block, with the remainder dropped:
                        // 256000 / 16384 = 15 and 10000 / 2000 = 5.
                        int nCplxCount = data1.Length / nFFTCount;//个数
                        //计算复频域
                        m_CplxAverage.SetAttribute(nFFTCount, AVERAGE_TYPE.AVERAGE_ARITHMETIC, nCplxCount);
                        m_AddWindow.SetAttribute(m_WindowParam, nFFTCount, fltSampFreq);
                        bool bCalFFT = false;
                        float[] aData = new float[nFFTCount];
                        m_aSpec = new fcomplex[nFFTCount];
                        // Each segment is copied into aData, transformed and added to the running
                        // complex average. GetAmp then writes back into aData, so after the last
                        // segment aData holds the result from the averaged spectrum. The copy at
                        // the top of the next pass overwrites it.
                        for (int i = 0; i < nCplxCount; i++)
                        {
                            Buffer.BlockCopy(data1, i * nFFTCount * sizeof(float), aData, 0, nFFTCount * sizeof(float));
                            if (CalFFT(fltSampFreq, aData, m_aSpec, nFFTCount))
                            {
                                bCalFFT = true;
                            }
                            m_CplxAverage.SetOrginalData(m_aSpec);
                            m_CplxAverage.GetAverageData(m_aSpec);
                            m_CplxAverage.GetAmp(aData);
                        }
                        // If no segment transformed, this channel's slot is left as it was.
                        if (!bCalFFT)
                        {
                            continue;
                        }

                        #region MyRegion上限值下限值与跳点
                        // Frequency resolution in Hz per line. At 51200 Hz and 16384 points it is
                        // 3.125, giving start index 3, end index 2560 and count 2558. Since 2561 *
                        // 3.125 = 8003.125 is not below 8000, count stays.
                        float fltSampfreqOne = fltSampFreq / nFFTCount;

                        int istartIndex = (int)(this.dbMin / fltSampfreqOne);
                        int iEndIndex = (int)(this.dbMax / fltSampfreqOne);
                        int count = iEndIndex - istartIndex + 1;

                        int iRealEndIndex = istartIndex + count;

                        double fltMaxRealEndIndex = iRealEndIndex * fltSampfreqOne;
                        if (fltMaxRealEndIndex < this.dbMax)
                        {
                            count += 1;
                        }
                        #endregion

                        float[] fltData = new float[count];
                        // ToArray copies aData, so CalSpectrum works on Temp in place and leaves
                        // aData untouched.
                        float[] Temp = aData.ToArray();
                        //存储部分得到的数据
                        Spectrum.CalSpectrum(1, Temp, Temp.Length, 0, fltSampFreq, 0);
                        // Caps the copy to the buffer. At 2000 Hz with 2000 points, count would be
                        // 7991, but Temp has 2000 entries, so count becomes 1990 and indices 10 to
                        // 1999 are used.
                        if (Temp.Length < count)
                        {
                            count = Temp.Length - istartIndex;
                        }

                        Array.ConstrainedCopy(Temp, istartIndex, fltData, 0, count);
                        // The total level is worked out over the band-limited copy in fltData.
                        float fltValue = m_CalTotalVal.Cal(0, count - 1, fltData, true, 1e-6, 1d);
                        // Metering channel n writes slot n.
                        arrCharValue[nStableIndex] = fltValue;
                        System.Diagnostics.Trace.WriteLine(fltValue);
                    }
                    #endregion

                    #region 判断其他信号来源
                    // The range of each statistical channel's block, max minus min, goes into
                    // slots from 9 onward.
                    for (int otherSignalIndex = 0; otherSignalIndex < lstStatSignal.Count; otherSignalIndex++)
                    {
                        var blockData = lstStatSignal[otherSignalIndex].m_BlockData;
                        var otherList = blockData.GetProcessBlockData();
                        float fltMax = otherList[blockCount].Max();
                        float fltMin = otherList[blockCount].Min();
                        float fltValue = fltMax - fltMin;
                        arrCharValue[9 + otherSignalIndex] = fltValue;
                    }
                    #endregion

                    // Queued with the block's end time as its timestamp.
                    fileHelper.dataPackager.AddSendData(arrCharValue, dt);
                }
                #endregion
            }
            catch (Exception e)
            {
                // Any exception ends processing for this call; only its message is traced.
                System.Diagnostics.Trace.WriteLine(e.Message);
            }
        }

        public override bool RepalceSourceSignalAfterOpenRun(ILookupSignal iFind)
        {
            base.RepalceSourceSignalAfterOpenRun(iFind);
            if (this.m_SourceSignals.Count == 0)
            {
                return true;
            }
            // Relinks from the stored sources only when no per-source helpers exist; the method
            // returns true in every case.
            if (m_lstSourceSignalDeal.Count == 0)
            {
                LinkSignal(m_SourceSignals.ToArray());
            }
            return true;
        }
        //连续FFT和时间处理数据函数，buffer用以统计运算过程中的数据，一个函数中多次调用
        //blockSize一定要大于 _len，其目的是每次调用该函数时，填充到buff（长度blk）中的数据量
        public long CalXData(
            int blockSize,       //分块的大小
            ValueType freq,      //频率，以计算横坐标
            long start,          //目前处理的绝对起始点
            long count, 		 //需要处理的全部绝对数据量		
            ref TargetType[] xData,    //返回的坐标值，内存已经分配
            Func<int, TargetType> action = null
            )
        {
            // start becomes its offset within a block and count is clipped to what is left of that
            // block: blockSize 1024, start 1030 and count 2000 give offset 6 and count 1018.
            start = start % blockSize;
            if (start + count > blockSize) count = blockSize - start;           //计算可用的源数据长度
            if ((count > 0) && (action == null))					            //将数据填充到对应的对象中
            {
                // The default x value is (offset + i) * freq / blockSize, and the lambda captures
                // start after the modulo. With freq 1024 and blockSize 1024, i = 0 gives 6.
                action = delegate(int F)
                {
                    return (TargetType)((start + F) * (freq / blockSize));	//计算横坐标
                };
            }
            // xData is reallocated only when it is missing or shorter than count; a longer array
            // keeps its extra entries.
            if ((xData == null) || (xData.Length < count)) xData = new TargetType[count];
            for (int i = 0; i < count; i++)
            {
                xData[i] = action(i);
            }
            return count;
        }

        /// <summary>
        /// Works on _aData in place: DC removal, window and FFT, then copies the spectrum into
        /// aSpec. The FFT length is _aData.Length; blockSize only feeds the spacing calculation,
        /// and the caller passes equal values.
        /// </summary>
        private bool CalFFT(
            //设置源参数
            float fltSampleFreq, 
            float[] _aData,     //已经加窗的数据
            fcomplex[] aSpec,       //结果数据
            int blockSize           //FFT的长度
            )
        {
            if (_aData == null)
            {
                return false;
            }

            // aSpec must hold at least as many entries as the input, or nothing is computed.
            if (aSpec == null || aSpec.Length < _aData.Length)                         //检查数据空间是否够用
            {
                return false;
            }

            //接下来要减掉直流了
            if (m_fltGeZhi != 0f)
            {
                if (!CommonFunc.MoveDC(_aData, _aData.Length)) return false;	        //减掉直流
            }

            if (!m_AddWindow.window(_aData, _aData.Length)) return false;       //加窗， 已考虑处理换窗的情况

            if (!m_FFT.fft(_aData.Length, _aData)) return false;								//调用FFT

            // Spacing count from sample rate, FFT length and m_fltGeZhi. GetSpec uses it through
            // SetGeZhiCount, so SetGeZhiCount must come before GetSpec.
            int nAData = FFT.GetSeparateCount(fltSampleFreq, blockSize, m_fltGeZhi);
            m_FFT.SetGeZhiCount(nAData, m_fltGeZhi != 0f);     //设置间隔点数
            m_FFT.GetSpec(aSpec);    //返回复频诺数据， 已考虑根据间隔得到复数
            return true;
        }
    }
}
