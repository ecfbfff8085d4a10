/*
 * Reads one signal's samples for export and returns them as a y array and an x array of doubles,
 * together with the number of points read. GetData and GetDataEx check the signal's real-time flag
 * to choose between reading from the live buffer and reading from file. The time-based variants
 * turn a start and end time into a start sample and a count, then call the matching Ex variant.
 * Inside each path, the kind of signal (block, statistics or time series) selects the read call.
 * Block data may then be reduced to magnitudes before the float values are widened to double.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Algorithm;
using System.Runtime.CompilerServices;

namespace ExportDataPlugin
{
    public class ExportDataProvider
    {

        /// <summary>
        /// The real-time path returns a long count, while the file path returns an int that is
        /// widened to long here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long GetData(Signal signal, int nInstanceIndex,
                    double nYellowPos, double dbStartTime, double dbEndTime,
                    out double[] pdata, out double[] pXdata)
        {
            if (signal.GetAttri().m_IsRealTime)
            {
                return GetDataRealTime(signal, nInstanceIndex, nYellowPos,
                                      dbStartTime, dbEndTime, out pdata, out pXdata);
            }
            else
            {
                return GetDataAfterTime(signal, nInstanceIndex, nYellowPos,
                                      dbStartTime, dbEndTime, out pdata, out pXdata);
            }
        }

        /// <summary>
        /// The file path ignores dbStartTime and dbEndTime and reads by position only. The
        /// real-time path casts datacount to int, so a count above int.MaxValue wraps.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long GetDataEx(Signal signal, int nInstanceIndex,
                    double nYellowPos, double dbStartTime, double dbEndTime, 
                    long nStartPos, long datacount, out double[] pdata, out double[] pXdata)
        {
            if (signal.GetAttri().m_IsRealTime)
            {
                return GetDataRealTimeEx(signal, nInstanceIndex, nYellowPos,
                                      dbStartTime, dbEndTime, nStartPos, (int)datacount,  out pdata, out pXdata);
            }
            else
            {
                return GetDataAfterTimeEx(signal, nInstanceIndex, nYellowPos,
                                       nStartPos, datacount,  out pdata, out pXdata);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static long GetDataRealTime(Signal signal, int nInstanceIndex,
                      double nYellowPos, double dbStartTime, double dbEndTime,
                      out double[] pdata, out double[] pXdata)
        {
            float samplefreq = signal.GetSampleFreq();

            // Both indexes are inclusive. For example, at 1000 Hz with a start of 0.5 s and an end
            // of 1.2 s, startpos is 500 and datacount is (int)(1200 - 500) + 1 = 701.
            long startpos = (long)(dbStartTime * samplefreq);
            int datacount = (int)(dbEndTime * samplefreq - startpos) + 1;

            return GetDataRealTimeEx(signal, nInstanceIndex, nYellowPos,
                                     dbStartTime, dbEndTime, startpos, datacount, out pdata, out pXdata);
        }


        /// <summary>
        /// Each read uses only part of the arguments: nYellowPos only selects a block, the time
        /// range only drives statistics reads, and nStartPos with datacount only drives time-series
        /// reads.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static long GetDataRealTimeEx(Signal signal, int nInstanceIndex,
            double nYellowPos, double dbStartTime, double dbEndTime, long nStartPos, 
            int datacount, out double[] pdata, out double[] pXdata)
        {
            long  lReadNum = 0;
            float [] readdata      = null;
            float[] readxdata = null;

            if (signal.IsBlcokSerial())
            {
                
                int index = signal.GetBlockDataIndex(nInstanceIndex, nYellowPos);
                
                int blocksize = signal.GetMaxScreenSize();

                // Reads up to one screen's worth of values from offset 0 of the block chosen by
                // the instance and nYellowPos.
                lReadNum = signal.ReadBlockDataFromBuffer(index, 0, blocksize, ref readdata, ref readxdata);

                // Serial type 1 stores interleaved pairs, and each pair becomes sqrt(a² + b²), so
                // (3, 4) gives 5. If the buffer is not exactly twice lReadNum long, the result is
                // lReadNum zeros. readxdata is left as read.
                if (signal.GetDataBuffer().GetSerialType() == 1)
                {
                    float[] tempdata = new float[lReadNum];
                    if (lReadNum * 2 == readdata.Length)
                    {
                        for (int i = 0; i < lReadNum; i++)
                        {
                            tempdata[i] = (float)Math.Sqrt(readdata[i * 2] * readdata[i * 2] + readdata[i * 2 + 1] * readdata[i * 2 + 1]);
                        }
                    }

                    readdata = tempdata;
                }
                else if (signal.GetSignalType() == 34)
                {
                    List<float> lstReadXData = new List<float>();
                    List<float> lstReadYData = new List<float>();
                    int validcount = 0;

                    for (int i = 0; i < lReadNum; i++)
                    {
                        if (Math.Abs(readdata[i]) == 0f)
                        {
                            continue;
                        }

                        lstReadXData.Add(readxdata[i]);
                        lstReadYData.Add(readdata[i]);
                        validcount++;
                    }

                    lReadNum = validcount;
                    readxdata = lstReadXData.ToArray();
                    readdata = lstReadYData.ToArray();
                }
            }
            else if (signal.IsStatSerial())
            {
                List<float[]> lstYdata  = null;

                // Reads by time range with both times narrowed to float; the per-series y list is
                // discarded.
                lReadNum = signal.ReadStatDataFromBuffer(nInstanceIndex, (float)dbStartTime, (float)dbEndTime,
                                  out readdata, out readxdata, out lstYdata);
            }
            else if (signal.IsTimeSerial())
            {
                // Reads datacount samples starting at sample nStartPos of the chosen instance.
                lReadNum = signal.ReadSerialDataFromBuffer(nInstanceIndex, nStartPos, datacount,
                                    ref readdata, ref readxdata, true);
            }
            else
            {
                // Any other signal kind yields empty arrays and a count of 0.
                readdata  = new float[0];
                readxdata = new float[0];

            }
            
            // Array.ConvertAll throws ArgumentNullException if a read leaves either array null.
            pdata = Array.ConvertAll<float, double>(readdata, (float C) => { return (double)C; });
            pXdata = Array.ConvertAll<float, double>(readxdata, (float C) => { return (double)C; });

            return lReadNum;
        }


        /// <summary>
        /// Same time-to-position conversion as the real-time path, but the count stays a long.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static int GetDataAfterTime(Signal signal, int nInstanceIndex,
                    double nYellowPos, double dbStartTime, double dbEndTime,
                    out double[] pdata, out double[] pXdata)
        {
            float samplefreq = signal.GetSampleFreq();

            long startpos = (long)(dbStartTime * samplefreq);
            long datacount = (long)(dbEndTime * samplefreq - startpos) + 1;

            return GetDataAfterTimeEx(signal, nInstanceIndex, nYellowPos,
                                      startpos, datacount, out pdata, out pXdata);
           
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int GetDataAfterTimeEx(Signal signal, int nInstanceIndex,
                      double nYellowPos, long nStartPos, long datacount, 
                      out double[] pdata, out double[] pXdata)
        {
            int readnum = 0;
            
            float[] readdata = null;

            float[] readxdata = null;

            if (signal.IsBlcokSerial())
            {

                int index = signal.GetBlockDataIndex(nInstanceIndex, nYellowPos);

                int blocksize = signal.GetMaxScreenSize();

                // Same block selection as the real-time path, but the block is read from file.
                readnum = signal.ReadBlockDataFromFile(index, 0, blocksize, ref readdata, ref readxdata);

                // The values are widened first, so the magnitude step below works in double on
                // pdata.
                pdata = Array.ConvertAll<float, double>(readdata, (float C) => { return (double)C; });
                pXdata = Array.ConvertAll<float, double>(readxdata, (float C) => { return (double)C; });
                
                // Pair magnitude as in the real-time path: readnum outputs from 2 × readnum
                // inputs, or all zeros if the lengths do not match.
                if (signal.GetDataBuffer().GetSerialType() == 1)
                {
                    double[] tempdata = new double[readnum];
                    if (readnum * 2 == pdata.Length)
                    {
                        for (int i = 0; i < readnum; i++)
                        {
                            tempdata[i] = Math.Sqrt(pdata[i * 2] * pdata[i * 2] + pdata[i * 2 + 1] * pdata[i * 2 + 1]);
                        }
                    }

                    pdata = tempdata;
                }
                else if (signal.GetSignalType() == 11 || signal.GetSignalType() == 12)
                {
                    //处理如fft数据，可以通过设置数据处理展现复数，bIsComplex为true为复数
                    if (signal.GetParamValue("IsComplex", null, out object complexvalue))
                    {
                        bool bIsComplex = (bool)complexvalue;

                        if (bIsComplex)
                        {
                            float[] tempdata = GetComplexFFTMagData(signal, readdata);

                            // An empty result, returned when complex conversion fails, is replaced
                            // by readnum zeros so the caller still receives a sized array.
                            if (tempdata == null || tempdata.Length == 0)
                            {
                                tempdata = new float[readnum];
                            }

                            pdata = Array.ConvertAll<float, double>(tempdata, (float C) => { return (double)C; });
                        }
                    }
                }
            }
            else if (signal.IsStatSerial())
            {
                List<DATAPOS> lstPos = null;
                List<float[]> lstydata = null;
                List<float[]> lstxdata = null;
                List<List<float[]>> lstfftydata = null;

                // The file read returns the data as parallel per-segment lists; the FFT list is
                // not used here.
                readnum = (int)signal.ReadStatDataFromFileEx(nInstanceIndex,
                        nStartPos, datacount,
                        out lstPos, out lstydata, out lstxdata, out lstfftydata);
                // Flattens the segments into one pair of arrays.
                ArrayListToArray(lstPos, lstydata, lstxdata, readnum, out pdata, out pXdata);
            }
            else if (signal.IsTimeSerial())
            {
                // These out parameters are passed by ref below, so they must be definitely
                // assigned first.
                pdata = null;
                pXdata = null;

                List<DATAPOS> lstPos;
                readnum = (int)signal.ReadSerialDataFromFileEx(nInstanceIndex, nStartPos, (int)datacount,
                        out lstPos, ref pdata, ref pXdata, true);
            }
            else
            {
                pdata = new double[0];

                pXdata = new double[0];     
            }

            return readnum;
        }

        /// <summary>
        /// Builds complex values from pdata using the analysis block size and returns one magnitude
        /// per input pair, so 2048 floats give 1024 values. Type 11 uses ComplexRealMag with the
        /// spectrum and window types; other types use ComplexAveMag, which also takes an averaging
        /// type. If the complex build is empty, an empty array is returned. If a parameter is
        /// missing, the result is a zero-filled array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static float[] GetComplexFFTMagData(Signal signal, float[] pdata)
        {
            float[] tempdata = new float[0];
            int blocksize = signal.GetAnalysisBlockSize();
            fcomplex[] fftdata = ComplexMag.GetComplex(pdata, blocksize);

            if (fftdata == null || fftdata.Length == 0)
            {
                return tempdata;
            }
            // An odd length rounds down, so 2049 inputs still give 1024 outputs.
            tempdata = new float[pdata.Length / 2];

            if (signal.GetSignalType() == 11)
            {
                ComplexRealMag complexSignal = new ComplexRealMag();

                if (!signal.GetParamValue("SpectrumType", null, out object specttype))
                {
                    return tempdata;
                }
                if (!signal.GetParamValue("WinType", null, out object wintype))
                {
                    return tempdata;
                }
                float samplefreq = signal.GetSampleFreq();
                // The window parameter is unboxed as WIN_TYPE and then passed as int.
                float[] magdata = complexSignal.CalMag(fftdata, samplefreq, blocksize, (int)specttype, (int)(WIN_TYPE)wintype);

                // Exactly tempdata.Length values are copied; a shorter magdata makes Array.Copy
                // throw.
                Array.Copy(magdata, 0, tempdata, 0, tempdata.Length);
            }
            else
            {
                ComplexAveMag complexAveSignal = new ComplexAveMag();
                if (!signal.GetParamValue("AverageType", null, out object avetype))
                {
                    return tempdata;
                }
                if (!signal.GetParamValue("SpectrumType", null, out object specttype))
                {
                    return tempdata;
                }
                if (!signal.GetParamValue("WinType", null, out object wintype))
                {
                    return tempdata;
                }
                float samplefreq = signal.GetSampleFreq();
                float[] magdata = complexAveSignal.CalMag(fftdata, samplefreq, blocksize,
                                 (AVERAGE_TYPE)avetype, (int)specttype, (int)(WIN_TYPE)wintype);

                Array.Copy(magdata, 0, tempdata, 0, tempdata.Length);
            }

            return tempdata;
        }

        /// <summary>
        /// Merges parallel per-segment lists into flat arrays. A null list, an empty list or
        /// mismatched list counts all leave both outputs empty. A single segment is converted
        /// directly and totalCount is ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ArrayListToArray(List<DATAPOS> lstPos, List<float[]> lstYData, List<float[]> lstXData, int totalCount,
                        out double[] pdata, out double[] pXdata)
        {
            pdata = new double[0];
            pXdata = new double[0];
            if (lstPos == null || lstXData == null || lstYData == null ||
                lstPos.Count < 1 || lstPos.Count != lstXData.Count || lstPos.Count != lstYData.Count)
            {
                return;
            }

            if (lstPos.Count == 1)
            {
                pdata = Array.ConvertAll<float, double>(lstYData[0], (float C) => { return (double)C; });
                pXdata = Array.ConvertAll<float, double>(lstXData[0], (float C) => { return (double)C; });
            }
            else
            {
                // With several segments the output is sized by totalCount. If the segment lengths
                // add up to less, the tail stays zero; if they add up to more, Array.Copy throws.
                pdata = new double[totalCount];
                pXdata = new double[totalCount]; 
                // j and k track the x and y offsets separately because x and y segments may differ
                // in length. For example, y segments of 3 and 4 fill positions 0–2 and then 3–6.
                int j = 0;
                int k = 0;
                for (int i = 0; i < lstPos.Count; i++)
                {
                    // Array.Copy widens float to double element by element.
                    Array.Copy(lstYData[i], 0, pdata, k, lstYData[i].Length);
                    Array.Copy(lstXData[i], 0, pXdata, j, lstXData[i].Length);

                    j += lstXData[i].Length;
                    k += lstYData[i].Length;
                }
            }

            return;
        }
    }
}
