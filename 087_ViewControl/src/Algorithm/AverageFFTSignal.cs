/*
 * Provides an averaged FFT signal that answers the base Signal's questions in spectrum terms:
 * screen width, X unit, block indexing and timing, buffer sizing and block reads. When an average
 * count is set, block index and block time use a step of the analysis block size times that count
 * instead of the base step. Stored non-complex blocks are read as complex values, averaged by
 * ComplexAverage, and reduced to amplitude, real, imaginary or phase. The requested range is then
 * copied to the caller, and CalXData fills the X values. The accessors cast the attribute and
 * header fields back to the FFT types created in the constructor, so those fields must keep those
 * types.
 */
using System;

using ObdeVio;
using ZalneBex;

namespace Algorithm
{
    public class AverageFFTSignal : Signal
    {
        public AverageFFTSignal()
        {
            // The attribute and header are created as FFT types so that GetFFTAttri, GetFFTHeader
            // and GetOverlap can cast them back later. The header's signal type is copied from the
            // attribute so both report the same type.
            m_SignalAttri = new FFTAttri();
            m_Header = new FFTHeader();
            m_SignalAttri.m_SignalType = Algorithm.SignalType.AVERGAEFFT;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;

            m_DataBuffer = new DataBuffer(1);          
        }

        /// <summary>
        /// Reads the overlap through GetAttri() rather than the field, cast to FFTAttri; a
        /// different attribute type would throw InvalidCastException here.
        /// </summary>
        public override int GetOverlap()
        {
            FFTAttri attri = (FFTAttri)GetAttri();
            return attri.m_FFTAlgParam.m_nOverlap;
        }

        public FFTAttri GetFFTAttri()
        {
            return (FFTAttri)m_SignalAttri;
        }

        public FFTHeader GetFFTHeader()
        {
            return (FFTHeader)m_Header;         
        }

        /// <summary>
        /// Gives the number of spectral lines for one analysis block, truncated and plus one. For
        /// example, a block size of 1024 gives 1024 / 2.56 = 400, so 401 lines; 2048 gives 800, so
        /// 801.
        /// </summary>
        public override int GetMaxScreenSize()
        {         
            return (int)(m_SignalAttri.m_AnalysisBlockSize / 2.56f) + 1;
        }

        public override string GetXUnit()
        {
            return "Hz";
        }

        /// <summary>
        /// With averaging off (count 0), the base row step is used unchanged. Otherwise one row
        /// spans all averaged blocks; for example, a block size of 1024 and a count of 8 give a
        /// step of 8192 points.
        /// </summary>
        public override int GetBlockDataIndex(int nInstantIndex, double dbPos)
        {
            FFTAttri attri = this.GetFFTAttri();
            if (attri.m_FFTAlgParam.m_nAverageCount == 0)
            {//实时谱平均关闭
                return base.GetBlockDataIndex(nInstantIndex, dbPos);
            }

            int nStep = base.GetAnalysisBlockSize()* attri.m_FFTAlgParam.m_nAverageCount;        //实时谱一行的点数;
            int nInstantFirstIndex = base.GetBlockDataIndex(nInstantIndex, dbPos, nStep);//通用方法

            return nInstantFirstIndex;
        }

        /// <summary>
        /// Uses the same step rule as GetBlockDataIndex, so a block's index and its time agree for
        /// both averaged and non-averaged data.
        /// </summary>
        public override float GetBlockDataTime(int blockIndex)
        {
            FFTAttri attri = this.GetFFTAttri();
            if (attri.m_FFTAlgParam.m_nAverageCount == 0)
            {//实时谱平均关闭
                return base.GetBlockDataTime(blockIndex);
            }

            int nStep = base.GetAnalysisBlockSize() * attri.m_FFTAlgParam.m_nAverageCount;        //实时谱一行的点数;
            return base.GetBlockDataTime(blockIndex, nStep);
        }

        /// <summary>
        /// Only complex data gets a custom count; every other type keeps the base sizing. The count
        /// starts at 200, or the query's count when a query exists. It is then capped so that count
        /// times three floats per line stays within the byte limit, with a floor of 1.
        /// </summary>
        public override void InitMemoryBufferCount()
        {
            if (GetFFTAttri().m_nType != (int)Algorithm.DataType.TYPE_COMPLEX)
            {
                base.InitMemoryBufferCount();
                return;
            }
            int nBlockBufferSize = 200;
            if (m_Query != null)
            {
                nBlockBufferSize = m_Query.GetBlockBufferCount();
            }
            int nBlockSize = this.GetMaxScreenSize();
            // For 401 lines, 401 * 4 * 3 = 4812 bytes, and 200 blocks use 962400 bytes, which is
            // under the cap. For 801 lines, 9612 bytes per block exceed the cap at 200, so the
            // count drops to 1572864 / 9612 = 163.
            int nMemSize = nBlockSize * sizeof(float) * 3;
            int nMaxBufferSize = 1572864;
            if (nMemSize * nBlockBufferSize > nMaxBufferSize)
            {
                nBlockBufferSize = nMaxBufferSize / nMemSize;
            }
            if (nBlockBufferSize < 1)
            {
                nBlockBufferSize = 1;
            }
            this.m_DataBuffer.SetBlockBufferSize(nBlockBufferSize, 1);
        }

        /// <summary>
        /// Real-time signals are read by the base class. Complex data is read straight from
        /// storage. Every other type is rebuilt from the stored complex block, so the averaging and
        /// the chosen view are applied at read time.
        /// </summary>
        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            if (this.m_SignalAttri.m_IsRealTime)
            {
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            }

            FFTAlgParam fftAlgParam = this.GetFFTAttri().m_FFTAlgParam;
            int analysisBlockSize = GetAnalysisBlockSize();
            int nType = GetFFTAttri().m_nType;
            if (nType == (int)Algorithm.DataType.TYPE_COMPLEX)
            {
                // two floats (re, im) per complex value
                nCount = this.m_DataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref lstYData, 2, 0);
            }
            else
            {
                //数据在SharedMem中，从OtherAgent中读出
                fcomplex[] srcBuf = null;
                // A return of 0 means no stored block. The method then hands back empty arrays
                // instead of null and returns 0 without computing X data.
                int nCopyCount = this.m_DataOperator.ReadBlockData(nBlockIndex, out srcBuf, 0);
                if (nCopyCount == 0)
                {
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

                float fltSampleFreq = base.GetSampleFreq();

                // The whole block is computed into this scratch buffer, and only the requested
                // slice is copied out afterwards. A type that matches no case below leaves it
                // filled with zeros.
                float[] TempBuf = new float[analysisBlockSize];
                
                ComplexAverage average = new ComplexAverage();
                // The smoothing value, the averaging settings and the source block must all be set
                // before any Get call extracts a result.
                average.SetExpValue(fftAlgParam.m_expValue);

                average.SetAttribute(analysisBlockSize, fftAlgParam.m_nAverageType, fftAlgParam.m_nAverageCount);
                average.SetPrepResult(srcBuf, analysisBlockSize, nBlockIndex);

                switch (nType)
                {
                    case ((int)Algorithm.DataType.TYPE_AUTO): //[AMP]
                        {
                            average.GetAmp(TempBuf);
                            // Only the amplitude view is converted further, using the configured
                            // spectrum type, sample frequency and window type; the real, imaginary
                            // and phase views are returned as averaged.
                            Spectrum.CalSpectrum(fftAlgParam.m_nSpectrumType, TempBuf, analysisBlockSize, 0, fltSampleFreq, (int)fftAlgParam.m_WindowParam.m_nWinType);
                            break;
                        }
                    case ((int)Algorithm.DataType.TYPE_REAL): //[REAL]
                        {
                            average.GetReal(TempBuf);
                            break;
                        }
                    case ((int)Algorithm.DataType.TYPE_IMG): //[IMG]
                        {
                            average.GetImg(TempBuf);
                            break;
                        }
                    case ((int)Algorithm.DataType.TYPE_PHASE): //[PHASE]
                        {
                            average.GetPhase(TempBuf);
                            break;
                        }
                }
                average = null;

                // The caller's array is reused when it is large enough and replaced only when it
                // is null or too short. iStart + nCount must not exceed the analysis block size,
                // or Array.Copy throws.
                if (lstYData == null || lstYData.Length < nCount)
                {
                    lstYData = new float[nCount];
                }
                Array.Copy(TempBuf, iStart, lstYData, 0, nCount);

                TempBuf = null;
                srcBuf = null;
            }
            // X values are computed for the same start and count as the Y data, so the two arrays
            // line up point for point.
            this.CalXData(iStart, nCount, ref lstXData);
            fftAlgParam = null;
            return nCount;
        }

        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            return AlgoUtil.CalXData(m_SignalAttri, iStart, nCount, ref lstXData, null);
        }

        /// <summary>
        /// Returns true only for the names listed here; any other name sets Value to null and
        /// returns false. Value must be assigned on every path because it is an out parameter.
        /// </summary>
        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            bool bFind = false;
            switch (strParamName)
            {
                case "Type":
                    bFind = true;
                    Value = GetFFTAttri().m_nType;
                    break;
                case "SpectrumType":
                    bFind = true;
                    Value = GetFFTAttri().m_FFTAlgParam.m_nSpectrumType;
                    break;
                case "WinType":
                    bFind = true;
                    Value = (int)GetFFTAttri().m_FFTAlgParam.m_WindowParam.m_nWinType;
                    break;
                case "GeZhi":
                    bFind = true;
                    Value = GetFFTAttri().m_FFTAlgParam.m_fltGeZhi;
                    break;
                case "IsComplex":
                    bFind = true;
                    Value = (GetFFTAttri().m_nType == (int)Algorithm.DataType.TYPE_COMPLEX);
                    break;
                case "AverageType":
                    bFind = true;
                    Value = GetFFTAttri().m_FFTAlgParam.m_nAverageType;
                    break;
                // The weight is reported only for the amplitude (auto) type; for any other type it
                // reads as 0, whatever is stored.
                case "FFTWeightType":
                    bFind = true;
                    if (GetFFTAttri().m_nType == (int)DataType.TYPE_AUTO)
                    {
                        Value = GetFFTAttri().m_FFTAlgParam.m_nFFTWeight;
                    }
                    else
                    {
                        Value = 0;
                    }
                    break;
                default:
                    Value = null;
                    break;
            }
            return bFind;
        }              
    }
}
