/*
 * Serves zoom FFT results as a signal whose X axis is frequency in Hz. ReadBlockDataFromFile reads
 * a stored complex block through m_DataOperator and turns it into amplitude, real, imaginary or
 * phase values, either directly or through a ComplexAverage when IsZoomFFTAve is set. It then
 * copies out the requested slice, and CalXData builds the matching frequencies across the zoom
 * band. GetZoomFFTDataLen gives the one length shared by the screen size, the working buffer and
 * the frequency step. When averaging is on with a nonzero average count, block indexing and block
 * timing use the analysis block size times that count.
 */
using System;

namespace Algorithm
{
    /// <summary>
    /// ZOOM FFT信号
    /// </summary>
    public class ZoomFFTSignal : Signal
    {
        #region 属性

        /// <summary>
        /// Backing field for IsZoomFFTAve; it starts false, so the base block indexing and direct
        /// conversion are used until it is set.
        /// </summary>
        bool m_bIsZoomFFTAve;
        public bool IsZoomFFTAve
        {
            get { return this.m_bIsZoomFFTAve; }
            set { this.m_bIsZoomFFTAve = value; }
        }
        #endregion

        #region 重写的主比纺法

        public override int GetOverlap()
        {
            return GetFFTAttri().m_FFTAlgParam.m_nOverlap;
        }

        /// <summary>
        /// 设置FFT结果的单位
        /// </summary>
        public void SetFFTUnit(string unit)
        {
            SetUnit(unit);
        }

        public FFTAttri GetFFTAttri()
        {
            // The explicit cast requires m_SignalAttri to be an FFTAttri; any other attribute type
            // throws InvalidCastException here and in every method that reads FFT parameters.
            return (FFTAttri)this.m_SignalAttri;
        }

        public FFTHeader GetFFTHeader()
        {
            return (FFTHeader)this.m_Header;
        }

        /// <summary>
        /// 返回X轴单位
        /// </summary>
        /// <returns></returns>
        public override string GetXUnit()
        {
            return "Hz";
        }

        /// <summary>
        /// 得到使用屏幕显示画线时候使用的数据长度
        /// </summary>
        /// <returns></returns>
        public override int GetMaxScreenSize()
        {
            // The display length equals the zoom data length, so one point is drawn per zoom bin.
            return GetZoomFFTDataLen();
        }

        /// <summary>
        /// 获得从指定的时间开始数据块索引号
        /// </summary>
        /// <param name="nInstantIndex"></param>
        /// <param name="dbPos"></param>
        /// <returns></returns>
        public override int GetBlockDataIndex(int nInstantIndex, double dbPos)
        {
            int nBlockSize;

            // Without averaging, or with an average count of zero, the base block size is kept.
            if (!IsZoomFFTAve)
                return (base.GetBlockDataIndex(nInstantIndex, dbPos));

            FFTAttri FFTAttri = this.GetFFTAttri();
            if (FFTAttri.m_FFTAlgParam.m_nAverageCount == 0)
                return (base.GetBlockDataIndex(nInstantIndex, dbPos));

            // Each averaged result covers several analysis blocks, for example 1024 × 4 = 4096
            // samples when the average count is 4.
            nBlockSize = GetAnalysisBlockSize() * FFTAttri.m_FFTAlgParam.m_nAverageCount;

            return (GetBlockDataIndex(nInstantIndex, dbPos, nBlockSize));
        }

        /// <summary>
        /// 计算数据块的时间
        /// </summary>
        /// <param name="blockIndex"></param>
        /// <returns></returns>
        public override float GetBlockDataTime(int blockIndex)
        {
            int nReadBlockDataCount;

            if (!IsZoomFFTAve) return base.GetBlockDataTime(blockIndex);
            FFTAttri FFTAttri = this.GetFFTAttri();
            if (FFTAttri.m_FFTAlgParam.m_nAverageCount == 0)
                return base.GetBlockDataTime(blockIndex);

            // Uses the same block size as GetBlockDataIndex so that block times and block indices
            // agree.
            nReadBlockDataCount = GetAnalysisBlockSize() * FFTAttri.m_FFTAlgParam.m_nAverageCount;

            return (GetBlockDataTime(blockIndex, nReadBlockDataCount));
        }

        /// <summary>
        /// 得到ZOOM FFT数据长度
        /// </summary>
        /// <returns></returns>
        public int GetZoomFFTDataLen()
        {
            int zoomFFTDataLen = 0;
            FFTAlgParam param = this.GetFFTAttri().m_FFTAlgParam;
            // The analysis frequency is truncated to int, and the length comes back through the
            // ref argument; it stays 0 if the call never sets it.
            ZoomFFTAlgorithm.Zoom_GetNeedCount((int)GetAnalysisFreq(), param.m_ZoomFFTZoomInNum, GetSampleFreq(), param.m_ZoomFFTStartFreq, param.m_ZoomFFTEndFreq, ref zoomFFTDataLen);
            return zoomFFTDataLen;
        }
        /// <summary>
        /// 读取数据文件
        /// </summary>
        /// <param name="nBlockIndex"></param>
        /// <param name="iStart"></param>
        /// <param name="nCount"></param>
        /// <param name="lstYData"></param>
        /// <param name="lstXData"></param>
        /// <returns></returns>
        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            int nDataCount = 0;
            int nReadCount;
            int nAnalyType;
            float fSampleFreq;
            fcomplex[] lstFFT = null;
            float[] lstFloat = null;
            FFTAlgParam fftParam = null;
            ComplexAverage averageHandle = null;

            // During real-time storage nothing is read, and the caller's arrays are left as they
            // were, possibly null.
            if (m_SignalAttri.m_IsRealTime)
            {
                //当前处于实时存储状态
                return 0;
            }

            // A zero count still hands back non-null empty arrays when the caller passed null.
            if (nCount == 0)
            {
                if (lstYData == null)
                    lstYData = new float[0];

                if (lstXData == null)
                    lstXData = new float[0];

                return (0);
            }

            fftParam = GetFFTAttri().m_FFTAlgParam;
            nDataCount = GetZoomFFTDataLen();
            nAnalyType = GetFFTAttri().m_nType;

            // Type 5 reads the requested range straight from storage with no conversion and
            // returns the count actually read.
            if (nAnalyType == 5)   //复数
            {
                nCount = m_DataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref lstYData, 2, 0);

                CalXData(iStart, nCount, ref lstXData);
                fftParam = null;
                return (nCount);
            }

            lstFFT = null;
            // The whole complex block is read at once, and the requested slice is taken after
            // conversion.
            nReadCount = m_DataOperator.ReadBlockData(nBlockIndex, out lstFFT, 0);
            if (nReadCount == 0)
            {
                if (lstYData == null)
                    lstYData = new float[0];

                if (lstXData == null)
                    lstXData = new float[0];

                return (0);
            }

            fSampleFreq = GetSampleFreq();
            // The buffer covers the full zoom length, so iStart + nCount must not exceed
            // nDataCount or Array.Copy below throws.
            lstFloat = new float[nDataCount];

            if (!IsZoomFFTAve)
            {
                // Types other than 0 to 3 leave the buffer at zeros.
                switch (nAnalyType)
                {
                    case 0:     //幅值
                        ZoomFFTDradaVia.GetAmple(nDataCount, lstFFT, lstFloat);
                        // Amplitude alone is passed through CalSpectrum with the configured
                        // spectrum and window types; real, imaginary and phase are returned
                        // unchanged.
                        Spectrum.CalSpectrum(fftParam.m_nSpectrumType, lstFloat, nDataCount, 0, fSampleFreq, (int)fftParam.m_WindowParam.m_nWinType);
                        break;
                    case 1:     //实部
                        ZoomFFTDradaVia.GetReal(nDataCount, lstFFT, lstFloat);
                        break;
                    case 2:     //虚部
                        ZoomFFTDradaVia.GetImag(nDataCount, lstFFT, lstFloat);
                        break;
                    case 3:     //相位
                        ZoomFFTDradaVia.GetPhase(nDataCount, lstFFT, lstFloat);
                        break;
                }
            }
            else
            {
                // A fresh averager is built for each call and set up in this order: expected
                // value, then length, average type and count, then the block's spectrum together
                // with its block index, and only after that are the results read.
                averageHandle = new ComplexAverage();
                averageHandle.SetExpValue(fftParam.m_expValue);
                averageHandle.SetAttribute(nDataCount, fftParam.m_nAverageType, fftParam.m_nAverageCount);

                averageHandle.SetPrepResult(lstFFT, nDataCount, nBlockIndex);

                switch (nAnalyType)
                {
                    case 0:     //幅值
                        averageHandle.GetAmp(lstFloat);
                        Spectrum.CalSpectrum(fftParam.m_nSpectrumType, lstFloat, nDataCount, 0, fSampleFreq, (int)fftParam.m_WindowParam.m_nWinType);
                        break;
                    case 1:     //实部
                        averageHandle.GetReal(lstFloat);
                        break;
                    case 2:     //虚部
                        averageHandle.GetImg(lstFloat);
                        break;
                    case 3:     //相位
                        averageHandle.GetPhase(lstFloat);
                        break;
                }

                averageHandle = null;
            }

            // A caller array that is long enough is reused, and any entries beyond nCount keep
            // their old values.
            if (lstYData == null || lstYData.Length < nCount)
            {
                lstYData = new float[nCount];
            }

            Array.Copy(lstFloat, iStart, lstYData, 0, nCount);

            lstFloat = null;
            lstFFT = null;

            // The X values are built for the same iStart and nCount as the Y slice.
            CalXData(iStart, nCount, ref lstXData);
            fftParam = null;

            return nCount;
        }

        public override long CalXData(long iStart, long count, ref float[] lstXData)
        {
            FFTAlgParam fftParam;
            float zoomStep;
            int datalen;
            int i;

            if (count == 0L)
                return (0);

            fftParam = this.GetFFTAttri().m_FFTAlgParam;
            // The step spans the whole zoom band over the full zoom data length.
            datalen = this.GetZoomFFTDataLen();
            zoomStep = 0f;
            // The step divides the zoom band evenly over the full zoom length; for example start
            // 100, end 200 and length 101 give 1 Hz. With a length of 0 or 1 the step stays 0, so
            // every X equals the start frequency.
            if (datalen > 1)
                zoomStep = (float)(fftParam.m_ZoomFFTEndFreq - fftParam.m_ZoomFFTStartFreq) / (datalen - 1);

            if (lstXData == null || lstXData.Length < count)
                lstXData = new float[count];

            for (i = 0; i < count; i++)
            {
                // Offsetting by iStart places the slice correctly; with a 1 Hz step from 100 Hz,
                // iStart 10 gives 110, 111, and so on.
                lstXData[i] = fftParam.m_ZoomFFTStartFreq + zoomStep * (iStart + i);
            }

            return (count);
        }

        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            bool bHas = false;

            switch (strParamName)
            {
                case "Type":
                    bHas = true;
                    Value = GetFFTAttri().m_nType;
                    break;
                case "SpectrumType":
                    bHas = true;
                    Value = GetFFTAttri().m_FFTAlgParam.m_nSpectrumType;
                    break;
                case "WinType":
                    bHas = true;
                    Value = (int)GetFFTAttri().m_FFTAlgParam.m_WindowParam.m_nWinType;
                    break;
                case "GeZhi":
                    bHas = true;
                    Value = GetFFTAttri().m_FFTAlgParam.m_fltGeZhi;
                    break;
                case "IsComplex":
                    bHas = true;
                    // IsComplex is true only for type 5, the same case that ReadBlockDataFromFile
                    // returns without conversion.
                    Value = (GetFFTAttri().m_nType == 5);//ZOOM FFT 与FFT 保持一致，第4个参数也表示是否复数计算
                    break;
                case "AverageType":
                    bHas = true;
                    Value = GetFFTAttri().m_FFTAlgParam.m_nAverageType;
                    break;
                case "IsZoomFFT":
                    bHas = true;
                    // IsZoomFFT is reported as an int, 1 or 0, taken from the averaging flag
                    // rather than returned as a bool.
                    Value = 0;
                    if (IsZoomFFTAve)
                        Value = 1;
                    break;
                case "ZoomFFTStartFreq":
                    bHas = true;
                    Value = GetFFTAttri().m_FFTAlgParam.m_ZoomFFTStartFreq;
                    break;
                case "ZoomFFTEndFreq":
                    bHas = true;
                    Value = GetFFTAttri().m_FFTAlgParam.m_ZoomFFTEndFreq;
                    break;
                case "ZoomFFTZoomInNum":
                    bHas = true;
                    Value = GetFFTAttri().m_FFTAlgParam.m_ZoomFFTZoomInNum;
                    break;

                default:
                    // An unknown name yields false with a null Value, which the out parameter
                    // requires.
                    Value = null;
                    break;
            }

            return bHas;
        }
        #endregion
    }
}
