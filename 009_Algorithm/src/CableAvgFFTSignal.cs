/*
 * Holds averaged FFT spectrum data for a cable signal and turns stored blocks into display or
 * export values. The constructor installs FFT-specific attribute and header objects, which the
 * typed accessors later cast back. Outside real-time mode, ReadBlockDataFromFile reads a block of
 * complex FFT data and averages it with the stored averaging settings. It then converts the
 * amplitudes using the spectrum and window settings, copies the requested slice and fills the
 * matching X values. GetParamValue exposes cable and FFT settings by name for block searches.
 */
using System;
using System.Xml.Serialization;
using ZalneBex;

namespace Algorithm
{
    // 带平均的FFT谱数据类，负责FFT实值谱数据的读取和分析
    public class CableAvgFFTSignal : Signal
    {
        public CableAvgFFTSignal()
        {
            // GetFFTAttri and GetFFTHeader cast these fields, so replacing them with objects of
            // other types makes those casts throw.
            m_SignalAttri = new CableFFTAttri();
            m_Header = new CableFFTHeader();
            m_SignalAttri.m_SignalType = 12;
            // The header takes its type from the attribute, so both carry the same value, 12.
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
            m_DataBuffer = new DataBuffer(1);
        }

        // 获取每帧数据的重叠数
        public override int GetOverlap()
        {
            return GetFFTAttri().m_FFTAlgParam.m_nOverlap;
        }

        // 获得FFT算法类所用的信号属性
        public CableFFTAttri GetFFTAttri()
        {
            return (CableFFTAttri)m_SignalAttri;
        }

        // 获得FFT的信号属性文件头
        public CableFFTHeader GetFFTHeader()
        {
            return (CableFFTHeader)m_Header;
        }

        // 获取屏幕显示的最大点数
        public override int GetMaxScreenSize()
        {
            // The point count is the block size divided by 2.56, plus one; a block size of 1024
            // gives 400 + 1 = 401 points.
            int size = (int)(m_SignalAttri.m_AnalysisBlockSize / 2.56f ) + 1;
            return size;
        }

        // 获得X轴单位
        public override string GetXUnit()
        {
            return "Hz";
        }

        // 得到块文件中的数据，用于最终数据文件导出
        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            // 实时状态下使用基类的读取方式
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            }

            FFTAlgParam fftAlgParam = GetFFTAttri().m_FFTAlgParam;
            int nDataNum = GetAnalysisBlockSize();
            fcomplex[] vectFFTData = null;

            // 先读取块数据
            if (m_DataOperator.ReadBlockData(nBlockIndex, out vectFFTData, 0) == 0)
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

            float fltDeltaOmega = GetSampleFreq();
            float[] vectAmp = new float[nDataNum];
            ComplexAverage avgObj = new ComplexAverage();
            avgObj.SetAttribute(nDataNum, fftAlgParam.m_nAverageType, fftAlgParam.m_nAverageCount);
            avgObj.SetExpValue(fftAlgParam.m_expValue);
            // The averager is a fresh local object built from the stored type, count and
            // exponential value, so no averaging state carries over between calls.
            avgObj.SetPrepResult(vectFFTData, nDataNum, nBlockIndex);
            avgObj.GetAmp(vectAmp);
            // The sample frequency is passed as the frequency step, and the values copied out
            // below are whatever vectAmp holds after this call.
            Spectrum.CalSpectrum(fftAlgParam.m_nSpectrumType, vectAmp, nDataNum, 0, fltDeltaOmega, (int)fftAlgParam.m_WindowParam.m_nWinType);
            avgObj = null;

            // A caller array that is already long enough is reused; iStart + nCount must not
            // exceed the analysis block size, or Array.Copy throws.
            if (lstYData == null || lstYData.Length < nCount)
            {
                lstYData = new float[nCount];
            }
            Array.Copy(vectAmp, iStart, lstYData, 0, nCount);
            vectAmp = null;
            vectFFTData = null;

            // 获取x轴数据
            CalXData(iStart, nCount, ref lstXData);

            // On success this returns the requested count rather than a measured one.
            return nCount;
        }

        // 计算X轴数据
        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            // The shared helper works out the X values from the signal attributes and also
            // supplies the returned length.
            long nLenth = ZalneBex.AlgoUtil.CalXData(m_SignalAttri, iStart, nCount, ref lstXData);

            return nLenth;
        }

        // 根据参数值获得Signal属性值，一般用于搜索信号block的细节
        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            bool bRet = true;
            // Names are matched exactly, including case; an unknown name sets Value to null and
            // returns false.
            switch (strParamName)
            {
                case "Type":
                    Value = GetFFTAttri().m_nType;
                    break;
                case "CableID":
                    Value = GetFFTAttri().CableAlgParam.m_ID;
                    break;
                case "CableDensity":
                    Value = GetFFTAttri().CableAlgParam.m_fltCableDensity;
                    break;
                case "CableDia":
                    Value = GetFFTAttri().CableAlgParam.m_fltCableDia;
                    break;
                case "CableElasticity":
                    Value = GetFFTAttri().CableAlgParam.m_fltCableElasticity;
                    break;
                case "CableLength":
                    Value = GetFFTAttri().CableAlgParam.m_fltCableLength;
                    break;
                case "CableType":
                    Value = GetFFTAttri().CableAlgParam.m_nCableType;
                    break;
                case "SpectrumType":
                    Value = GetFFTAttri().m_FFTAlgParam.m_nSpectrumType;
                    break;
                case "WinType":
                    // The window type is boxed as an int rather than as its own type.
                    Value = (int)GetFFTAttri().m_FFTAlgParam.m_WindowParam.m_nWinType;
                    break;
                case "AverageType":
                    Value = GetFFTAttri().m_FFTAlgParam.m_nAverageType;
                    break;
                case "AverageCount":
                    Value = GetFFTAttri().m_FFTAlgParam.m_nAverageCount;
                    break;
                case "ExpValue":
                    Value = GetFFTAttri().m_FFTAlgParam.m_expValue;
                    break;
                case "CableUnit":
                    Value = GetFFTAttri().CableAlgParam.m_strCableNUnit;
                    break;
                default:
                    Value = null;
                    bRet = false;
                    break;
            }
            return bRet;
        }
    }
}
