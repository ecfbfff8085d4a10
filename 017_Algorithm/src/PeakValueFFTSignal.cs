/*
 * Computes a frequency-domain (FFT) view of peak-value signal data stored in blocks. Non-real-time
 * reads pull one complex block through m_DataOperator, run the FFT, shape the amplitudes with
 * Spectrum.CalSpectrum, then copy a window of them out with matching frequency X values. The block
 * size comes from m_Lor and the frequency interval from the sample rate and m_Fmax.
 * ReadBlockDataFromFile and CalXData fold and trim the start and count the same way, so Y and X
 * stay aligned.
 */
using System;


namespace Algorithm
{
    /// <summary>
    /// FFT频谱信号类。
    /// </summary>
    public class PeakValueFFTSignal : Signal
    {
        /// <summary>
        ///  构造函数。初始化信号头和信号属性，设置FFT信号的属性默认值。
        /// </summary>
        public PeakValueFFTSignal()
        {
            // 初始化FFT信号。
            m_Header = new PeakValueHeader();
            m_SignalAttri = new PeakValueAttri();

            // 初始化FFT信号属性。
            m_SignalAttri.m_SignalType = 145;
            // The header copies the attribute's signal type so that both report the same type.
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;

            m_DataBuffer = new DataBuffer(1);

            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }
        /// <summary>
        /// 获取峰值频谱信号配置。
        /// </summary>
        /// <returns>返回峰值频谱信号配置。</returns>
        public PeakValueAttri GetPeakValueAttri()
        {
            return (PeakValueAttri)m_SignalAttri;
        }

        public PeakValueHeader GetPeakValueHeader()
        {
            return (PeakValueHeader)m_Header;
        }
        /// <summary>
        /// 获取频谱信号X轴的单位名称。
        /// </summary>
        /// <returns>返回X轴的单位名称。</returns>
        public override string GetXUnit()
        {
            return "Hz";
        }

        /// <summary>
        /// 获取FFT频谱信号最大屏幕点数。
        /// </summary>
        /// <returns>返回最大屏幕点数。</returns>
        public override int GetMaxScreenSize()
        {
            // Example: an analysis block of 1024 gives 1024 / 2.56 = 400, so the result is 401.
            return (int)(m_SignalAttri.m_AnalysisBlockSize / 2.56f) + 1;
        }

        /// <summary>
        /// 获取FFT频谱信号属性参数的值。
        /// </summary>
        /// <param name="strParamName">参数名称。</param>
        /// <param name="param">输入参数。</param>
        /// <param name="Value">参数的值。当函数成功时返回参数的值，失败时，返回空。</param>
        /// <returns>成功返回true，失败返回false.</returns>
        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            // Only these three names are recognised. Any other name, including null, falls through
            // with Value null and returns false.
            switch (strParamName)
            {
                case "WinType":
                    // The window type is cast to int, so callers receive an int rather than the
                    // enum.
                    Value = (int)GetPeakValueAttri().m_FFTAlgParam.m_WindowParam.m_nWinType;
                    return true;

                case "GeZhi":
                    Value = GetPeakValueAttri().m_FFTAlgParam.m_fltGeZhi;
                    return true;
                case "SpectrumType":
                    {
                        Value = GetPeakValueAttri().m_FFTAlgParam.m_nSpectrumType;
                        return true;
                    }
            }
            Value = null;
            return false;
        }

        #region FFT信号的相关运算
        /// <summary>
        /// 获取FFT信号运算的点数。
        /// </summary>
        /// <returns>运算点数</returns>
        private int GetFFTSignalBlockSize()
        {
            // 获取FFT信号属性参数信息。
            PeakValueParam param = (m_SignalAttri as PeakValueAttri).m_Param;
            // Example: m_Lor 400 gives 1024 points. The fractional part is truncated by the cast.
            return (int)(2.56 * param.m_Lor);
        }
        /// <summary>
        /// 获取FFT信号的频率分辨率。
        /// </summary>
        /// <returns>频率分辨率。</returns>
        private float GetFFTFreq()
        {
            // 获取FFT信号属性参数信息。
            PeakValueParam param = (m_SignalAttri as PeakValueAttri).m_Param;
            // Example: a sample rate of 25600 with m_Fmax 10000 gives 25600 / 4 = 6400.
            return this.GetSampleFreq() / (40000 / param.m_Fmax);
        }
        /// <summary>
        /// 从文件块取一块数据，按FFT算法计算得到的频谱信号，并返回连续的Y值。
        /// </summary>
        /// <param name="nBlockIndex">指定的块号。</param>
        /// <param name="iStart">数据输出的起始位置。</param>
        /// <param name="nCount">输出数据的长度。</param>
        /// <param name="lstYData">返回的Y值。</param>
        /// <param name="lstXData">返回的X值。</param>
        /// <returns>输出数据的长度，未读取到数据时返回0。</returns>
        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            // 如果为实时信号，则进入实时数据处理流程。
            if (m_SignalAttri.m_IsRealTime)
            {
                // Real-time signals skip the FFT path entirely and use the base class behaviour.
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            }
            // 获取FFT运算参数。
            FFTAlgParam algParam = GetPeakValueAttri().m_FFTAlgParam;
            // 获取FFT运算的点数。
            int nBlockSize = GetFFTSignalBlockSize();
            fcomplex[] lstComplex = null;
            // 读取所需要的数据块。
            int nPoints = m_DataOperator.ReadBlockData(nBlockIndex, out lstComplex, 0);
            // 未读取到数据，返回空数组。
            if (nPoints == 0)
            {
                // On an empty read, only null arrays are replaced. A caller's existing arrays keep
                // their old contents, so callers must check the returned 0.
                if (lstYData == null)
                {
                    lstYData = new float[0];
                }
                if (lstXData == null)
                {
                    lstXData = new float[0];
                }
                return 0;
            }

            // 通过FFT变化得到频谱数据。
            FFT fft = new FFT();
            fft.SetfComplexData(nBlockSize, lstComplex);
            float interval = GetFFTFreq();

            float[] lstAmplitude = new float[nBlockSize];

            fft.GetAmple(lstAmplitude);
            // The spectrum step receives the amplitudes together with the spectrum type, the
            // frequency interval and the window type. The Y values are then copied from the same
            // lstAmplitude array.
            Spectrum.CalSpectrum(algParam.m_nSpectrumType, lstAmplitude, nBlockSize, 0, interval, (int)algParam.m_WindowParam.m_nWinType);
            fft = null;

            // Fold the start and trim the count to the block, as CalXData does.
            iStart %= nBlockSize;
            // Example: with 1024 points, iStart 1030 folds to 6, and nCount 2000 is trimmed to
            // 1018.
            if (iStart + nCount > nBlockSize)
                nCount = nBlockSize - iStart;

            // 输入数据为空或长度不足，重新构建lstYData，并进行赋值。
            if (lstYData == null || lstYData.Length < nCount)
                lstYData = new float[nCount];

            // 复制所需要的数据。
            Array.Copy(lstAmplitude, iStart, lstYData, 0, nCount);
            lstAmplitude = null;
            // 计算X值。
            CalXData(iStart, nCount, ref lstXData);
            return nCount;
        }

        /// <summary>
        /// 计算X轴的频率值。
        /// </summary>
        /// <returns>计算得到的点数。</returns>
        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            Func<int, float> fn = null;
            long nBlockSize = GetFFTSignalBlockSize();

            iStart %= nBlockSize;
            if (iStart + nCount > nBlockSize)
                nCount = (nBlockSize - iStart);

            if (nCount > 0)
            {
                // Each point is spaced by interval / points. Example: 6400 / 1024 = 6.25, so point
                // 6 lies at 37.5 Hz.
                float delta = GetFFTFreq() / nBlockSize;
                // The lambda captures the already folded iStart, so X values begin at the folded
                // position.
                fn = (F) => { return (iStart + F) * delta; };
            }

            if (lstXData == null || lstXData.Length < nCount)
                lstXData = new float[nCount];

            // When nCount is 0 or less this loop does not run, so fn, which is null in that case,
            // is never called.
            for (int i = 0; i < nCount; ++i)
                lstXData[i] = fn(i);

            return nCount;
        }
        #endregion
    }
}
