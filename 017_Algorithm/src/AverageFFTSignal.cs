/*
 * A spectrum signal whose FFT blocks are averaged. The constructor sets up an FFT attribute, a
 * matching header and a one-block data buffer. When an average count is set, block indexing and
 * block timing are shifted by the analysis block size times that count. Stored blocks are read
 * straight from the data operator for type 5. For other types they are rebuilt through
 * ComplexAverage and reduced to amplitude, real, imaginary or phase, and X values are then
 * computed. The static reader and parameter lookup take the signal or attribute as arguments, so
 * any Signal with an FFTAttri can use them.
 */
using System;
using ZalneBex;

namespace Algorithm
{
    /// <summary>
    ///  用于FFT结果的平均。相对于时域平均，这里简化了处理，只是对信号进行平均，显示瞬时平均结果
    /// </summary>
    public class AverageFFTSignal : Signal
    {
        public AverageFFTSignal()
        {
            m_SignalAttri = new FFTAttri();
            m_Header = new FFTHeader();
            m_SignalAttri.m_SignalType = 12;
            // The header takes its signal type from the attribute, so both report the same value.
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
            m_DataBuffer = new DataBuffer(1);
        }

        #region 公开接口

        /// <summary>
        /// 已计算的次数，每取一次加一（同FFTSignal）
        /// </summary>
        private int m_nCalledCount;

        public int GetCalledCount()
        {
            // Post-increment: each call returns the count from before it was raised, so the first
            // call returns 0 and the next returns 1.
            return m_nCalledCount++;
        }

        /// <summary>
        /// 设置FFT点数(分析块大小)
        /// </summary>
        public void SetFFTSize(int nFFTSize)
        {
            SetAnalysisBlockSize(nFFTSize);
        }

        public FFTAttri GetFFTAttri()
        {
            return (FFTAttri)m_SignalAttri;
        }

        public FFTHeader GetFFTHeader()
        {
            return (FFTHeader)m_Header;
        }
        #endregion

        #region 虚函数实现

        public override int GetOverlap()
        {                  
            return GetFFTAttri().m_FFTAlgParam.m_nOverlap;
        }

        public override int GetMaxScreenSize()
        {
            // Example: a block size of 1024 gives 1024 / 2.56 = 400, plus 1, so 401.
            return (int)(m_SignalAttri.m_AnalysisBlockSize / 2.56f) + 1;                
        }

        public override string GetXUnit()
        {
            return "Hz";            
        }

        public override int GetBlockDataIndex(int nInstantIndex, double dbPos)
        {
            FFTAttri fa = GetFFTAttri();
            // With a nonzero average count the offset is block size times count, for example 1024
            // * 8 = 8192, and the offset overload is used. A zero count falls back to the base
            // behaviour.
            if (fa.m_FFTAlgParam.m_nAverageCount != 0)
            {
                int nOffset = GetAnalysisBlockSize() * fa.m_FFTAlgParam.m_nAverageCount;
                return GetBlockDataIndex(nInstantIndex, dbPos, nOffset);
            }
            else
                return base.GetBlockDataIndex(nInstantIndex, dbPos);
        }

        public override float GetBlockDataTime(int blockIndex)
        {
            FFTAttri fa = GetFFTAttri();
            if (fa.m_FFTAlgParam.m_nAverageCount == 0)
                return base.GetBlockDataTime(blockIndex);
            // Uses the same offset as GetBlockDataIndex, so the index and time calculations stay
            // consistent.
            int nOffset = GetAnalysisBlockSize() * fa.m_FFTAlgParam.m_nAverageCount;
            return base.GetBlockDataTime(blockIndex, nOffset);
        }

        public override void InitMemoryBufferCount()
        {
            // Only type 5 gets the capped buffer sizing below; every other type uses the base
            // sizing.
            if (GetFFTAttri().m_nType != 5)
            {
                base.InitMemoryBufferCount();
                return;
            }

            int nBlockBufferCount = 200;
            if (m_Query != null)
            {
                nBlockBufferCount = m_Query.GetBlockBufferCount();
            }

            int nMaxScreenSize = GetMaxScreenSize();
            // Example: screen size 401 gives 4812 per block, and 200 blocks total 962400, under
            // the 1572864 cap. Screen size 3201 gives 38412 per block; 200 blocks would exceed the
            // cap, so the count drops to 1572864 / 38412 = 40.
            int nBlockSize = nMaxScreenSize * 4 * 3;

            if (nBlockSize * nBlockBufferCount > 4 * 512 * 3 * 256)
                nBlockBufferCount = (4 * 512 * 3 * 256) / nBlockSize;

            // Integer division yields 0 when a single block already exceeds the cap, so the count
            // is raised to 1.
            if (nBlockBufferCount < 1)
            {
                nBlockBufferCount = 1;
            }

            m_DataBuffer.SetBlockBufferSize(nBlockBufferCount, 1);
        }

        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            // Real-time signals use the base reader; stored signals go through the shared static
            // reader.
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            }
            return ReadBlockDataFromFile(this, m_DataOperator, nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
        }

        /// <summary>
        /// 存盘的FFT块(FFT信号同用)：文件中每块存复数谱，按信号的类型取幅值、实部、虚部或相位
        /// </summary>
        internal static int ReadBlockDataFromFile(Signal signal, SourceDataOperator dataOperator, int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            FFTAlgParam param = ((FFTAttri)signal.GetAttri()).m_FFTAlgParam;

            int nAverageBlockSize = signal.GetAnalysisBlockSize();
            int nType = ((FFTAttri)signal.GetAttri()).m_nType;

            //如果计算类型是实部虚部都计算的话，那么不用要补
            if (nType == 5)
            {
                // Type 5 takes the requested range directly, with no averaging or spectrum step.
                // The operator's returned count replaces nCount and is what the method returns.
                nCount = dataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref lstYData, 2, 0);
            }
            else
            {
                fcomplex[] lstComplexData = null;
                // A return of 0 means no block was read. Null outputs become empty arrays, and no
                // X data is computed.
                if (dataOperator.ReadBlockData(nBlockIndex, out lstComplexData, 0) == 0)
                {
                    if (lstYData == null)
                        lstYData = new float[0];
                    if (lstXData == null)
                        lstXData = new float[0];
                    return 0;
                }

                float fsamplefreq = signal.GetSampleFreq();
                float[] lstTempData = new float[nAverageBlockSize];
                // A new ComplexAverage is created per call. It is configured with the exponent
                // value, average type and count, then given the complex block and its index.
                ComplexAverage compaverage = new ComplexAverage();
                compaverage.SetExpValue(param.m_expValue);
                compaverage.SetAttribute(nAverageBlockSize, param.m_nAverageType, param.m_nAverageCount);
                compaverage.SetPrepResult(lstComplexData, nAverageBlockSize, nBlockIndex);

                switch (nType)
                {
                    // Only amplitude goes through Spectrum.CalSpectrum, with the spectrum type,
                    // sample frequency and window type. Types 1 to 3 are used as extracted; any
                    // other type leaves the temporary array at zero.
                    case 0:
                        compaverage.GetAmp(lstTempData);
                        Spectrum.CalSpectrum(param.m_nSpectrumType, lstTempData, nAverageBlockSize, 0, fsamplefreq, (int)param.m_WindowParam.m_nWinType);
                        break;
                    case 1: compaverage.GetReal(lstTempData); break;
                    case 2: compaverage.GetImg(lstTempData); break;
                    case 3: compaverage.GetPhase(lstTempData); break;
                }
                compaverage = null;

                // The caller's array is reused when it is long enough. The copy starts at iStart,
                // so iStart + nCount must not exceed the block size or Array.Copy throws.
                if (lstYData == null || lstYData.Length < nCount)
                    lstYData = new float[nCount];
                Array.Copy(lstTempData, iStart, lstYData, 0, nCount);

                lstTempData = null;
                lstComplexData = null;
            }

            // X values are computed for both the type 5 path and the averaged path.
            signal.CalXData(iStart, nCount, ref lstXData);

            return nCount;
        }

        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            return ZalneBex.AlgoUtil.CalXData(m_SignalAttri, iStart, nCount, ref lstXData, null);
        }

        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            // The param argument is not used; only the name selects the value.
            return GetParamValue(GetFFTAttri(), strParamName, out Value);
        }

        /// <summary>
        /// FFT信号与平均FFT信号共用的谱参数
        /// </summary>
        internal static bool GetParamValue(FFTAttri fa, string strParamName, out object Value)
        {
            bool bflag = false;
            // Recognised names set the flag to true; any other name returns false with a null
            // Value.
            switch (strParamName)
            {
                case "AverageType":
                    bflag = true;
                    Value = fa.m_FFTAlgParam.m_nAverageType;
                    break;
                case "SpectrumType":
                    bflag = true;
                    Value = fa.m_FFTAlgParam.m_nSpectrumType;
                    break;
                case "Type":
                    bflag = true;
                    Value = fa.m_nType;
                    break;
                case "FFTWeightType":
                    bflag = true;
                    // The weight is reported only for amplitude (type 0); other types report 0.
                    Value = (fa.m_nType == 0) ? fa.m_FFTAlgParam.m_nFFTWeight : 0;
                    break;
                case "WinType":
                    bflag = true;
                    Value = (int)fa.m_FFTAlgParam.m_WindowParam.m_nWinType;
                    break;
                case "GeZhi":
                    bflag = true;
                    Value = fa.m_FFTAlgParam.m_fltGeZhi;
                    break;
                case "IsComplex":
                    bflag = true;
                    // True only for type 5, the type the reader serves without averaging.
                    Value = (fa.m_nType == 5);
                    break;
                default:
                    Value = null;
                    break;
            }

            return bflag;
        }
        #endregion
    }
}
