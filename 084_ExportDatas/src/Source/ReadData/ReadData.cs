/*
 * Base of the readers. It holds the shared read count and export parameters plus helpers
 * subclasses call after a raw read: turning raw complex FFT data into a magnitude spectrum,
 * joining per-segment float arrays into single double arrays, and cutting samples to the
 * configured X window. Each helper works only on the arrays passed in and on m_ExportParam.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using ObdeVio;
using Algorithm;
using System.Collections.Generic;

namespace ExportDatas.Source.ReadData
{
    public class ReadData
    {
        protected long readDataCount;
        protected List<Signal> m_Signals = new List<Signal>();
        protected double m_StartTime;
        protected double m_EndTime;
        protected ExportParam m_ExportParam;

        public ReadData()
        {

        }
        /// <summary>
        /// Returns an empty array when ComplexMag yields no complex values. Otherwise the output is
        /// half the input length, because the input holds value pairs; for example, 2048 floats
        /// give 1024 magnitudes. FFT signals go through ComplexRealMag with SpectrumType and
        /// WinType, and other types through ComplexAveMag, which also needs AverageType. If any
        /// needed parameter is missing, the output stays all zeros.
        /// </summary>
        protected float[] GetComplexFFTMagData(Signal signal, float[] pdata)
        {
            float[] data = new float[0];
            int fftSize = signal.GetAnalysisBlockSize();

            fcomplex[] complexs = ComplexMag.GetComplex(pdata, fftSize);
            if (complexs == null || complexs.Length == 0)
            {
                return data;
            }

            data = new float[pdata.Length / 2];

            if (signal.GetSignalType() == SIGNALTYPE.FFTSIGNALTYPE)
            {
                ComplexRealMag realMag = new ComplexRealMag();
                object spectrumTypeValue;
                object winTypeValue;
                if (signal.GetParamValue("SpectrumType", null, out spectrumTypeValue) && signal.GetParamValue("WinType", null, out winTypeValue))
                {
                    float sampleRate_ = signal.GetSampleFreq();
                    float[] pmagData = realMag.CalMag(complexs, sampleRate_, fftSize, (int)spectrumTypeValue, (int)((WIN_TYPE)winTypeValue));
                    // Only the first data.Length magnitudes are copied into the output.
                    Array.Copy(pmagData, 0, data, 0, data.Length);
                }
            }
            else
            {
                ComplexAveMag aveMag = new ComplexAveMag();
                object averageTypeValue;
                object spectrumTypeValue;
                object winTypeValue;
                if (signal.GetParamValue("AverageType", null, out averageTypeValue) && signal.GetParamValue("SpectrumType", null, out spectrumTypeValue) && signal.GetParamValue("WinType", null, out winTypeValue))
                {
                    float sampleRate_ = signal.GetSampleFreq();
                    float[] pmagData = aveMag.CalMag(complexs, sampleRate_, fftSize, (AVERAGE_TYPE)averageTypeValue, (int)spectrumTypeValue, (int)((WIN_TYPE)winTypeValue));
                    Array.Copy(pmagData, 0, data, 0, data.Length);
                }
            }
            return data;
        }
        //流转数组，方便导出
        protected void ArrayListToArray(List<DATAPOS> lstPos, List<float[]> lstYData, List<float[]> lstXData, long totalCount, out double[] pYData, out double[] pXData)
        {
            // Both outputs stay empty unless all three lists are non-null, non-empty and of equal
            // length.
            pYData = new double[0];
            pXData = new double[0];

            if (lstPos != null && lstXData != null && lstYData != null && lstPos.Count >= 1 && lstPos.Count == lstXData.Count && lstPos.Count == lstYData.Count)
            {
                if (lstPos.Count == 1)
                {
                    pYData = Array.ConvertAll<float, double>(lstYData[0], delegate(float C) { return C; });
                    pXData = Array.ConvertAll<float, double>(lstXData[0], delegate(float C) { return C; });
                }
                else
                {
                    // Segments are laid end to end into arrays of totalCount, which has to cover
                    // the summed segment lengths; for example, segments of 3 and 2 points with
                    // totalCount 5 fill indices 0–2 and 3–4.
                    pYData = new double[totalCount];
                    pXData = new double[totalCount];

                    int x = 0;
                    int y = 0;
                    for (int i = 0; i < lstPos.Count; i++)
                    {
                        Array.Copy(lstYData[i], 0, pYData, y, lstYData[i].Length);
                        Array.Copy(lstXData[i], 0, pXData, x, lstXData[i].Length);
                        x += lstXData[i].Length;
                        y += lstYData[i].Length;
                    }
                }
            }
        }
        /// <summary>
        /// Filters only when the window is valid (start ≥ 0 and end &gt; start); otherwise both
        /// arrays and their length come back unchanged. Points are kept when their X lies inside
        /// the window, both ends included, and Y is indexed by the same position as X. Example:
        /// window 1.0–2.0 with X [0.5, 1.0, 1.5, 2.5] keeps 1.0 and 1.5 and returns 2.
        /// </summary>
        protected long GetRangeData(ref double[] pdata, ref double[] pXdata)
        {
            long newRealReadCount = pdata.Length;
            List<double> ptmpXData;
            List<double> ptmpYData;
            double startTime = m_ExportParam.m_BlockDataStartTime;
            double endTime = m_ExportParam.m_BlockDataEndTime;
            if (startTime >= 0 && endTime > startTime)
            {
                ptmpXData = new List<double>();
                ptmpYData = new List<double>();
                for (int i = 0; i < pXdata.Length; i++)
                {
                    double val = pXdata[i];
                    if (val >= startTime && val <= endTime)
                    {
                        ptmpXData.Add(val);
                        ptmpYData.Add(pdata[i]);
                    }
                }
                newRealReadCount = ptmpXData.Count;
                pXdata = ptmpXData.ToArray();
                pdata = ptmpYData.ToArray();

                ptmpXData = null;
                ptmpYData = null;
            }
            return newRealReadCount;
        }
    }
}
