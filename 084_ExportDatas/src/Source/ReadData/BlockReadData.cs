/*
 * Reads one block of a block-continuous signal and returns it as double Y and X arrays. Real-time
 * signals are read from the buffer and others from the file, chosen by the signal attribute. The
 * samples are then post-processed by signal type and, when m_IsConsiderBlockDataTime is set,
 * trimmed to the configured X window through the inherited GetRangeData. The point count returned
 * is also kept in the inherited readDataCount.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using ObdeVio;
using Algorithm;
using System.Collections.Generic;

namespace ExportDatas.Source.ReadData
{
    public class BlockReadData : ReadData
    {
        public BlockReadData(ExportParam exportParam)
        {
            m_ExportParam = exportParam;
        }
        /// <summary>
        /// Only the signal's m_IsRealTime attribute decides between the buffer read and the file
        /// read.
        /// </summary>
        public long ReadData(Signal signal, int nInstanceIndex, double nBlockPos, out double[] pYData, out double[] pXData)
        {
            if (signal.GetAttri().m_IsRealTime)
            {
                return ReadRealTimeData(signal, nInstanceIndex, nBlockPos, out pYData, out pXData);
            }
            return ReadAfterTimeData(signal, nInstanceIndex, nBlockPos, out pYData, out pXData);
        }
        protected long ReadRealTimeData(Signal signal, int nInstanceIndex, double nBlockPos, out double[] pYData, out double[] pXData)
        {
            float[] realReadFloat_YValue = null;
            float[] realReadFloat_XValue = null;
            // The block index comes from the instance and the block position, and up to
            // GetMaxScreenSize points are read from offset 0 of that block.
            int nContinuousIndex = signal.GetBlockDataIndex(nInstanceIndex, nBlockPos);
            int maxScreenSize = signal.GetMaxScreenSize();

            readDataCount = signal.ReadBlockDataFromBuffer(nContinuousIndex, 0, maxScreenSize, ref realReadFloat_YValue, ref realReadFloat_XValue);

            // Complex-serial Y holds interleaved pairs, and each output point is the pair's
            // magnitude; for example, (3, 4) gives 5. If the Y length is not exactly twice the
            // count, the result is readDataCount zeros. The X array is left as read.
            if (signal.GetDataBuffer().GetSerialType() == DataBuffer.COMPLEX_SERIAL_TYPE)//速度
            {
                float[] speedData = new float[readDataCount];
                if (readDataCount * 2 == realReadFloat_YValue.Length)
                {
                    for (int j = 0; j < readDataCount; j++)
                    {
                        speedData[j] = (float)Math.Sqrt(realReadFloat_YValue[j * 2] * realReadFloat_YValue[j * 2] + realReadFloat_YValue[j * 2 + 1] * realReadFloat_YValue[j * 2 + 1]);
                    }
                }
                realReadFloat_YValue = speedData;
                speedData = null;
            }
            else if (signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_PULSE_POS)//计数 需要过滤数据
            {
                // Pulse-position signals keep only points with nonzero Y, together with their X;
                // for example, Y [0, 2, 0, 5] leaves 2 points and the count drops to 2.
                List<float> lstXTmp = new List<float>();
                List<float> lstYTmp = new List<float>();
                int lTmpReadCount = 0;
                for (int i = 0; i < readDataCount; i++)
                {
                    if (Math.Abs(realReadFloat_YValue[i]) != 0)
                    {
                        lstXTmp.Add(realReadFloat_XValue[i]);
                        lstYTmp.Add(realReadFloat_YValue[i]);
                        lTmpReadCount++;
                    }
                }
                readDataCount = lTmpReadCount;
                realReadFloat_XValue = lstXTmp.ToArray();
                realReadFloat_YValue = lstYTmp.ToArray();
            }

            pYData = Array.ConvertAll<float, double>(realReadFloat_YValue, delegate(float C) { return C; });
            pXData = Array.ConvertAll<float, double>(realReadFloat_XValue, delegate(float C) { return C; });

            realReadFloat_YValue = null;
            realReadFloat_XValue = null;

            if (m_ExportParam.m_IsConsiderBlockDataTime)
            {
                // Trimming to the X window replaces the count with the number of points kept.
                readDataCount = GetRangeData(ref pYData, ref pXData);
            }

            return readDataCount;
        }
        /// <summary>
        /// Unlike the real-time path, this one converts to double first and runs the complex
        /// magnitude step on doubles.
        /// </summary>
        protected long ReadAfterTimeData(Signal signal, int nInstanceIndex, double nBlockPos, out double[] pYData, out double[] pXData)
        {
            int nContinuousIndex = signal.GetBlockDataIndex(nInstanceIndex, nBlockPos);
            int maxScreenSize = signal.GetMaxScreenSize();

            float[] realReadFloat_YValue = null;
            float[] realReadFloat_XValue = null;

            readDataCount = signal.ReadBlockDataFromFile(nContinuousIndex, 0, maxScreenSize, ref realReadFloat_YValue, ref realReadFloat_XValue);

            pYData = Array.ConvertAll<float, double>(realReadFloat_YValue, delegate(float C) { return C; });
            pXData = Array.ConvertAll<float, double>(realReadFloat_XValue, delegate(float C) { return C; });
            //速度型：裸流正余弦两路信号，输出速度值
            if (signal.GetDataBuffer().GetSerialType() == DataBuffer.COMPLEX_SERIAL_TYPE)//速度
            {
                double[] speedData = new double[readDataCount];
                if (readDataCount * 2 == pYData.Length)
                {
                    for (int j = 0; j < readDataCount; j++)
                    {
                        speedData[j] = Math.Sqrt(pYData[j * 2] * pYData[j * 2] + pYData[j * 2 + 1] * pYData[j * 2 + 1]);
                    }
                }
                pYData = speedData;
                speedData = null;
            }
            else if (signal.GetSignalType() == SIGNALTYPE.FFTSIGNALTYPE
                || signal.GetSignalType() == SIGNALTYPE.ZOOMFFTTYPE)
            {
                // For FFT and zoom FFT signals, the magnitude spectrum replaces Y only when the
                // IsComplex parameter exists and is true. It is computed from the raw float Y, and
                // an empty result becomes readDataCount zeros.
                object isComplex;
                if (signal.GetParamValue("IsComplex", null, out isComplex) && (bool)isComplex)
                {
                    float[] complexData = GetComplexFFTMagData(signal, realReadFloat_YValue);
                    if (complexData == null || complexData.Length == 0)
                    {
                        complexData = new float[readDataCount];
                    }
                    pYData = Array.ConvertAll<float, double>(complexData, delegate(float C) { return C; });
                }
            }

            if (m_ExportParam.m_IsConsiderBlockDataTime)
            {
                readDataCount = GetRangeData(ref pYData, ref pXData);
            }

            return readDataCount;
        }
    }
}
