/*
 * Writes a set of signals recorded at different sample rates into one tab-separated UTF-8 text
 * file, with one row per sample of the fastest signal. Save takes that fastest signal as the
 * reference. GetInfo splits the reference's sample count into chunks. For each chunk, every other
 * signal is read at the same index range, cubic-spline resampled through Spline.spline3, or, for
 * the time channel, resampled piecewise between break values. Each row then holds a formatted
 * timestamp from the reference followed by one rounded or H:MM:SS value per signal. Spline solves
 * its tridiagonal system with TDMA.
 */
using System;  
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Algorithm;
using System.IO;

namespace CommonReport.DifferentSamplefreq
{
    public class DifferentSamplefreqOutputText
    {
        /// <summary>
        /// A signal counts as the time channel when its measure type is 97 and its channel ID is 1.
        /// Such a signal is resampled in segments and printed through GetDisplayTime.
        /// </summary>
        private bool IsTimeSignal(Signal signal)
        {
            return signal.GetMeasureType() == 97
                && signal.GetMacChnID() == 1;
        }
        /// <summary>
        /// This point budget is shared by all signals of one chunk: GetInfo divides it by the
        /// signal count.
        /// </summary>
        private const int DataCountEachTime = 1024 * 1024;  // 一次读取的点数总数. 如果是变化频率的数据，然后是读取时间的。
        /// <summary>
        /// The list must be non-empty, because the reference s0 is used without a null check. The
        /// method returns 0 once the file is written.
        /// </summary>
        public int Save(String fileName, List<Signal> Signallst)
        {
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
            StreamWriter sw = new StreamWriter(fileName, false, Encoding.UTF8);
            String m_Fmt = "{0}\t";

            // 采样频率最高的原始.
            Signal s0 = GetLargestSampleFreqSignal(Signallst);

            // The start sample time of the reference is passed to GetValueTime for every row, so
            // all timestamps are taken relative to it.
            long startCount = s0.GetStartSampleTime(0);
            long dataCount = s0.GetTotalDataCount();

            int readTimes;
            int perEachTime;
            GetInfo(s0, Signallst.Count, dataCount, out readTimes, out perEachTime);
            // 写文件头信息了.
            sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(39110).PadRight(26, ' '));
            for (int s = 0; s < Signallst.Count; s++)
            {
                String ttt = "";
                // The first eight columns take consecutive text ids starting at 39102. Every later
                // column shares the header text of id 39109.
                if (s < 8)
                {
                    ttt = String.Format(ObdeVio.MultiLanguage.GetText(39102 + s));
                }
                else
                {
                    ttt = String.Format(ObdeVio.MultiLanguage.GetText(39109));
                }
                sw.Write(m_Fmt, ttt.PadRight(10, ' '));

            }
            sw.WriteLine();
            long startRead = 0;


            // Chunk sizes come from GetInfo. For example, 600000 points with perEachTime 262144
            // gives readTimes 3: two chunks of 262144 and a last chunk of 600000 % 262144 = 75712.
            // A remainder of 0 falls back to a full chunk. Non-time-serial data is read in a
            // single pass.
            for (int readIndex = 1; readIndex <= readTimes; readIndex++)
            {
                long macNeedRead = 0;
                if (s0.IsTimeSerial())
                {
                    if (readIndex == readTimes)
                    {
                        macNeedRead = dataCount % perEachTime;
                        if (macNeedRead == 0)
                        {
                            macNeedRead = perEachTime;
                        }
                    }
                    else
                    {
                        macNeedRead = perEachTime;
                    }
                }
                else
                {
                    macNeedRead = dataCount;
                }


                List<float[]> lstArray = new List<float[]>();
                float endT = (startRead + macNeedRead) / (float)s0.GetSampleFreq();
                // startT is the chunk start in seconds at the reference rate. Slower signals
                // convert it into their own sample index.
                float startT = startRead / (float)s0.GetSampleFreq();
                float sampleFreq = s0.GetSampleFreq();

                // 先读出来时间列.
                float[] aryTime = null;
                float[] aryValue = null;
                // The first ref array holds the sample values written into the reference's data
                // column. The second holds the x positions that later drive the row count and the
                // timestamps.
                s0.ReadSerialDataFromFile(0, startRead, macNeedRead, ref aryTime, ref aryValue);
                
                // 所有的频率需要统一到最大的采样频率.
                for (int ss = 0; ss < Signallst.Count; ss++)
                {
                    float[] array = null;
                    float[] arrayTime = null;
                    // The reference reuses the arrays already read, so its column gets the first
                    // array, the sample values.
                    if(Signallst[ss] == s0)
                    {
                        array = aryTime;
                        arrayTime = aryValue;
                    }
                    else if (Signallst[ss].GetSampleFreq() == s0.GetSampleFreq())
                    {
                        Signallst[ss].ReadSerialDataFromFile(0, startRead, macNeedRead, ref array, ref arrayTime);
                    }
                    else
                    {
                        float[] tempTime = null;
                        float[] tempValue = null;
                        // The chunk length is scaled to this signal's rate. For example, 262144
                        // reference points at 1000 Hz become (long)(262144 * 10 / 1000) = 2621
                        // points for a 10 Hz signal.
                        long realcount = (long)(macNeedRead * Signallst[ss].GetSampleFreq() / sampleFreq);
                        long macReadCount = Signallst[ss].ReadSerialDataFromFile(0, (long)(startT * Signallst[ss].GetSampleFreq()), realcount, ref tempTime, ref tempValue);
                        if (!IsTimeSignal(Signallst[ss]))
                        {
                            // The read x positions serve as spline X and the values as Y. The
                            // curve is resampled to as many points as the reference chunk, and its
                            // Y output becomes this signal's column.
                            Spline.spline3((int)macReadCount, tempValue, tempTime, aryTime.Length, out arrayTime, out array);
                        }
                        else
                        {
                           // 时间信号的.时间信号都是断续的.需要分段.
                            List<List<float>> lstValData = new List<List<float>>();
                            List<List<float>> lstTimeData = new List<List<float>>();
                            List<float> lstTimeFlag = new List<float>();
                            List<float> lstTimeRecord = new List<float>();
                            List<float> lstVal = new List<float>();
                            // Any value whose text contains "59.5" ends the current segment. It is
                            // kept in lstTimeFlag as a break value and is not added to any
                            // segment.
                            for (int i = 0; i < tempTime.Length; ++i)
                            {
                                float tm = tempTime[i];
                                String strtm = tm.ToString();
                                if (!strtm.Contains("59.5"))
                                {
                                    lstVal.Add(tm);
                                    lstTimeRecord.Add(tempValue[i]);
                                }
                                else
                                {
                                    lstValData.Add(lstVal);
                                    lstTimeData.Add(lstTimeRecord);

                                    lstVal = new List<float>();
                                    lstTimeRecord = new List<float>();
                                    lstTimeFlag.Add(tm);
                                }
                            }

                            // The values after the last break form a final segment, which has no
                            // break value after it.
                            if (lstVal.Count > 0)
                            {
                                lstValData.Add(lstVal);
                                lstTimeData.Add(lstTimeRecord);
                            }
                            // The integer rate ratio is the number of output points per input
                            // point. For example, 1000 / 10 gives 100; a fractional ratio is
                            // truncated.
                            int freqSpan = (int)(s0.GetSampleFreq() / Signallst[ss].GetSampleFreq());
                            int pointcount = 0;
                            for (int k = 0; k < lstValData.Count; k++)
                            {
                                pointcount = pointcount + lstValData[k].Count * freqSpan;
                            }

                            // 还需要填充的数据点.
                            int needFillData = aryTime.Length - pointcount;
                            // The shortfall is split evenly among the break values, and the last
                            // break takes the remainder. For example, 10 missing points over 3
                            // breaks gives 3, 3 and 4.
                            int[] arrayNeedFillData = new int[lstValData.Count];
                            if (needFillData > 0 && lstTimeFlag.Count > 0)
                            {
                                int needEach = needFillData / lstTimeFlag.Count;
                                for (int k = 0; k < lstTimeFlag.Count - 1; k++)
                                {
                                    arrayNeedFillData[k] = needEach;
                                }

                                arrayNeedFillData[lstTimeFlag.Count - 1] = needFillData - arrayNeedFillData.Sum();

                            }
                            List<float> lstResult = new List<float>();
                            for (int k = 0; k < lstValData.Count; k++)
                            {
                                List<float> lstTime = lstValData[k];
                                List<float> lstValue = lstTimeData[k];
                                float[] arrayXdata1 = null;
                                float[] arrayYdata1 = null;
                                // Each segment is resampled to count * freqSpan points. When
                                // spline3 fails, for example with fewer than three points, each
                                // value is instead repeated freqSpan times.
                                if (!Spline.spline3(lstValue.Count, lstValue.ToArray(), lstTime.ToArray(), lstValue.Count * freqSpan, out arrayYdata1, out arrayXdata1))
                                {
                                    arrayXdata1 = lstTime.SelectMany(v => Enumerable.Repeat(v, freqSpan)).ToArray();
                                }
                                lstResult.AddRange(arrayXdata1.ToList());

                                // A segment gets its break value repeated its share of times only
                                // if a break followed it, so the trailing segment receives no
                                // fill.
                                if (lstTimeFlag.Count > k)
                                {
                                    for (int s = 0; s < arrayNeedFillData[k]; s++)
                                    {
                                        lstResult.Add(lstTimeFlag[k]);
                                    }
                                }
                            }
                            array = lstResult.ToArray();
                        }
                    }

                    // Every signal adds exactly one array, so lstArray[ss] lines up with
                    // Signallst[ss].
                    if (array.Length == 0)
                    {
                        lstArray.Add(new float[0]);
                    }
                    else
                    {
                        lstArray.Add(array);
                    }
                }
                // 记录下一次开始索引.
                startRead += macNeedRead;
                // The whole chunk is skipped if any column came back empty. Otherwise every row of
                // the chunk is written, and shorter columns leave blank cells.
                int readcount = lstArray[0].Length;
                for(int s = 0;s<lstArray.Count;s++)
                {
                    if(lstArray[s].Length < readcount)
                    {
                        readcount = lstArray[s].Length;
                    }
                }
                if (readcount == 0)
                {
                    continue;
                }
                int valuedigital = 3;

                // The reference's x-digit count sets how many fraction-of-second digits the
                // timestamp shows; see GetTimeFormatString.
                int xdigital = Signal.GetXDigitalCount(s0);
                // 保存时间列了.
                String strTimeFmtString = GetTimeFormatString(xdigital);
                List<SUPERADD_SAMPLEPOS> lstSuper = s0.GetSuperAddInfo();
                // One row is written per entry of the reference's x-position array.
                for (int k = 0; k < aryValue.Length; k ++ )
                {
                    int idex = 0;
                    // GetValueTime maps the position to a time using the super-add sample
                    // positions and the start time. That time is then formatted with the date-time
                    // pattern and padded to 25 characters.
                    String strtt = s0.GetValueTime(lstSuper, startCount, aryValue[k], 0, out idex).ToString(strTimeFmtString);
                    sw.Write(m_Fmt, strtt.PadRight(25, ' '));
                    for (int ss = 0; ss < Signallst.Count; ss++)
                    {
                        float[] value = lstArray[ss];
                        String str = "";
                        // Time-channel values are printed as H:MM:SS text; a missing point is left
                        // blank as for the other channels.
                        if (IsTimeSignal(Signallst[ss]) && value.Length > k)
                        {
                            str = GetDisplayTime(value[k].ToString());
                        }
                        else if (value.Length > k)
                        {
                            // Ordinary values are rounded to valuedigital (3) decimal places.
                            str = ObdeVio.ExtFun.Round(value[k], valuedigital).ToString();
                        }
                        else
                        {
                            str = "";
                        }
                        sw.Write(m_Fmt, str.PadRight(10, ' '));
                    }
                    sw.WriteLine("");
                }
            }
            if (sw != null)
            {
                // The file content is flushed only when the writer is closed here.
                sw.Close();
                sw.Dispose();
                sw = null;
            }
            return 0;
        }

        /// <summary>
        /// Reads the digits as HHMMSS, for example "123045.5" gives "12:30:45.5"; an integer part
        /// shorter than 4 digits is padded with leading zeros.
        /// </summary>
        private static String GetDisplayTime(String str)
        {
            String s1 = "";
            String s2 = "";
            if (str.Contains("."))
            {
                String[] ary = str.Split('.');
                s1 = ary[0];
                s2 = ary[1];
            }
            else
            {
                s1 = str;
            }
            // Padding to four digits keeps the minute and second substrings in range. For example,
            // "930" becomes "0930" and prints as ":09:30", with an empty hour part.
            s1 = s1.PadLeft(4, '0');
            String sSeconds = s1.Substring(s1.Length - 2, 2);
            if (!String.IsNullOrEmpty(s2))
            {
                sSeconds = sSeconds + "." + s2;
            }
            String sMinute = s1.Substring(s1.Length - 2 - 2, 2);
            String sHour = s1.Substring(0, s1.Length - 4);
            return sHour + ":" + sMinute + ":" + sSeconds;
        }

        /// <summary>
        /// For example, 0 or 1 digits gives "yyyy-MM-dd HH:mm:ss.f", 2 gives ".ff", and 3 or more
        /// is capped at ".fff".
        /// </summary>
        private String GetTimeFormatString(int timeDigital)
        {
            String strFormat = "yyyy-MM-dd HH:mm:ss.f";
            if (timeDigital >= 2)
            {
                if (timeDigital >= 3)
                {
                    timeDigital = 3;
                }
                for (int i = 2; i <= timeDigital; i++)
                {
                    strFormat += "f";
                }
                
            }
            return strFormat;
        }

        // 每次读取的数据是和信号个数和每个数据的粒度有关系的。
        protected void GetInfo(Signal s0, int signalCount, Int64 dataCount, out int readTimes, out int perEachTime)
        {
            // The defaults of one read of 1024 points are kept for non-time-serial data, which
            // Save reads in one pass anyway.
            readTimes = 1;
            perEachTime = 1024;
            if (s0.IsTimeSerial())
            {
                // For example, 4 signals get 1048576 / 4 = 262144 points per read. Many signals
                // would shrink the share, so it never drops below 1024.
                perEachTime = DataCountEachTime / signalCount;
                if (perEachTime < 1024)
                {
                    perEachTime = 1024;
                }
                // Integer division plus one, so 600000 points in chunks of 262144 gives 3 reads.
                readTimes = (int)(dataCount / perEachTime + 1);
            }
        }
        /// <summary>
        /// Returns null for a null or empty list. Because only a strictly higher rate replaces the
        /// current pick, ties keep the earliest signal.
        /// </summary>
        private static Signal GetLargestSampleFreqSignal(List<Signal> Signallst)
        {
            Signal s = null;
            if (Signallst == null || Signallst.Count == 0)
            {
                return null;
            }
            s = Signallst[0];
            for (int i = 1; i < Signallst.Count; i++)
            {
                if (Signallst[i].GetSampleFreq() > s.GetSampleFreq())
                {
                    s = Signallst[i];
                }
            }
            return s;
        }
    }
    /// <summary>
    /// Resamples a curve through given points onto evenly spaced X values using cubic splines. The
    /// spline's second derivatives come from a tridiagonal system that TDMA solves.
    /// </summary>
    public class Spline
    {
        /************************************************************************
        nDataCount(in): 所给数据序列X、Y的数据个数
        pdXData[nDataCount](in): 给出的X数据序列；X序列要求：由小到大排列
        pdYData[nDataCount](in): 给出的Y数据序列
        nSplineCount(in): 样条条数（即等分数）
        pdSplineXData(out): 重采样后的数据序列X
        pdSplineYData(out): 重采样后的数据序列Y
        Comment:
          函数根据nDataCount数据的pdXData、pdYData，用三次样条法进行等分计算，在nSplineCount等分时，存入pdSplineXData、pdSplineYData。
          实现可参考同济数学教研室主编《高等数学》(第五版)的三次样条法进行开发的。
        *************************************************************************/
        public static bool spline3(int nDataCount, float[] pdXData, float[] pdYData, 
            int nSplineCount, out float[] pdSplineXData, out float[] pdSplineYData)
        {
            // The outputs are allocated before validation, so a caller that gets false still
            // receives zero-filled arrays of nSplineCount length.
            pdSplineXData = new float[nSplineCount];
            pdSplineYData = new float[nSplineCount];
            // 检验所给数据序列X、Y的有效性
            if((nDataCount < 3) || (pdXData == null) || (pdYData == null))
            {
                return false;
            }
            // 检验样条条数（即等分数）与重采样后的数据序列X、Y的有效性
            if((nSplineCount < 1) || (pdSplineXData == null) || (pdSplineYData == null))
            {
                return false;
            }
            // 样条区间长度
            float[] pdLength = new float[nDataCount - 1];
            float[] pdDeltaY = new float[nDataCount - 1];
            float[] pdDeltaYDivLength = new float[nDataCount - 1];
            // Interval widths h, differences and slopes. X must be ascending, as the header
            // comment requires.
            for(int i = 0; i < nDataCount - 1; i++)
            {
                pdLength[i] = pdXData[i + 1] - pdXData[i];
                pdDeltaY[i] = pdYData[i + 1] - pdYData[i];
                pdDeltaYDivLength[i] = pdDeltaY[i] / pdLength[i];
            }
            float[] pdMA = new float[nDataCount];
            float[] pdMB = new float[nDataCount];
            float[] pdMC = new float[nDataCount];
            float[] pdMD = new float[nDataCount];
            // The interior rows encode h[i-1]*M[i-1] + 2*(h[i-1]+h[i])*M[i] + h[i]*M[i+1] =
            // 6*(slope[i] - slope[i-1]), where M holds the second derivatives at the knots.
            for(int i = 1; i < nDataCount - 1; i++)
            {
                pdMA[i] = pdLength[i - 1];
                pdMB[i] = 2.0f * (pdLength[i] + pdLength[i - 1]);
                pdMC[i] = pdLength[i];
                pdMD[i] = 6.0f * (pdDeltaYDivLength[i] - pdDeltaYDivLength[i - 1]);
            }
            // The boundary rows set 2*M[0] + M[1] = 0 and M[n-2] + 2*M[n-1] = 0, which closes the
            // system.
            pdMA[0] = 0.0f;
            pdMB[0] = 2.0f;
            pdMC[0] = 1.0f;
            pdMD[0] = 0.0f;
            pdMA[nDataCount - 1] = 1.0f;
            pdMB[nDataCount - 1] = 2.0f;
            pdMC[nDataCount - 1] = 0.0f;
            pdMD[nDataCount - 1] = 0.0f;
            // 调用追赶法求出矩阵系数（即各三次条函数的2阶导数值）。
            float[] pdM = new float[nDataCount];
            // TDMA overwrites pdMC and pdMD in place; both are local scratch arrays here.
            TDMA(nDataCount, pdM, pdMA, pdMB, pdMC, pdMD);
            float[] pdA = new float[nDataCount - 1];
            float[] pdB = new float[nDataCount - 1];
            float[] pdC = new float[nDataCount - 1];
            float[] pdD = new float[nDataCount - 1];
            // On interval i the curve is a + b*t + c*t^2 + d*t^3, with t = x - x[i], so it passes
            // through y[i] and has second derivative M[i] at the left knot.
            for(int i = 0; i < nDataCount - 1; i++)
            {
                pdA[i] = pdYData[i];
                pdB[i] = pdDeltaYDivLength[i] - pdLength[i] * (2.0f * pdM[i] + pdM[i + 1]) / 6.0f;
                pdC[i] = pdM[i] / 2.0f;
                pdD[i] = (pdM[i + 1] - pdM[i]) / (6.0f * pdLength[i]);
            }
            // 重新计算长度
            float fTemp;
            // The output points split the full X range into nSplineCount - 1 equal steps. For
            // example, X from 0 to 10 with nSplineCount 6 gives the points 0, 2, 4, 6, 8 and 10.
            float fSplineLength = (pdXData[nDataCount - 1] - pdXData[0]) / (nSplineCount - 1);
            int k = 0;
            for(int j = 1; j < nSplineCount - 1; j++)
            {
                pdSplineXData[j] = j * fSplineLength + pdXData[0];
                // k is never reset, because the output X values increase, and the search resumes
                // from the last matching interval. A point that falls in no half-open interval
                // keeps Y = 0.
                for(; k < nDataCount - 1; k++)
                {
                    if( (pdSplineXData[j] >= pdXData[k]) && (pdSplineXData[j] < pdXData[k + 1]) )
                    {
                        fTemp = pdSplineXData[j] - pdXData[k];
                        pdSplineYData[j] = pdA[k] + pdB[k] * fTemp + pdC[k] * fTemp * fTemp + pdD[k] * fTemp * fTemp * fTemp;
                        break;
                    }
                }
            }
            // The endpoints are copied from the input rather than evaluated, so the first and last
            // samples match exactly.
            pdSplineXData[0] = pdXData[0];
            pdSplineYData[0] = pdYData[0];
            pdSplineXData[nSplineCount - 1] = pdXData[nDataCount - 1];
            pdSplineYData[nSplineCount - 1] = pdYData[nDataCount - 1];

            return true;
        }
        // 追赶法求解线性方程组
        private static void TDMA(int nDataCount, float[] X, float[] A, float[] B, float[] C, float[] D)
        {
            // Forward sweep of the Thomas algorithm: each row is normalised by its pivot B[i] -
            // A[i]*C[i-1], which must not be zero.
            C[0] = C[0] / B[0];
            D[0] = D[0] / B[0];
            for(int i = 1; i < nDataCount; i++)
            {
                float temp = B[i] - A[i] * C[i - 1];
                C[i] = C[i] / temp;
                D[i] = (D[i] - A[i] * D[i - 1]) / temp;
            }

            // Back substitution from the last row upward gives the solution in X.
            X[nDataCount - 1] = D[nDataCount - 1];
            for(int i = nDataCount - 2; i >= 0; i--)
            {
                X[i] = D[i] - C[i] * X[i + 1];
            }
        }
    }	
}
