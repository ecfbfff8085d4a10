/*
 * Writes signal data to delimited text files. SaveData switches to semicolon-separated formatting
 * for an .asc extension and then calls FileSaveAsText. FileSaveAsText estimates the sample count
 * from the first signal and the export time span, opens a progress display for large exports,
 * resets m_IsFirst, and hands off to combined or split writing. GetInfo sizes the read chunks.
 * GetStatValue computes a signal's statistics by re-reading its data chunk by chunk. WriteStatText
 * writes labelled, space-padded statistic fields and records each field's stream offset in a
 * StatPosition.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using ExportDataPlugin;
using Algorithm;
using ViewControl;
using ObdeVio;

namespace ExportData
{
    /// <summary>
    /// Txt格式文件导出类
    /// </summary>
    public partial class TextExport : DataExport
    {
        /// <summary>
        /// 文件后缀名是否为txt
        /// </summary>
        protected bool m_IsTxt;
        /// <summary>
        /// 数据格式1
        /// </summary>
        protected string m_Fmt;
        /// <summary>
        /// 数据格式2
        /// </summary>
        protected string m_Fmt2;
        /// <summary>
        /// 数据分割符
        /// </summary>
        protected string m_Separator;
        /// <summary>
        /// 上一个时间
        /// </summary>
        protected double m_LastTime;
        /// <summary>
        /// 是否是首个导数
        /// </summary>
        protected bool m_IsFirst;
        /// <summary>
        /// 导出文件数据
        /// </summary>
        /// <param name="baseControl">试验通用界面</param>
        /// <returns>是否成功导出</returns>
        protected override int SaveData(CommonControl baseControl)
        {
            // The comparison ignores case, so ".ASC" also matches. For any other extension the
            // format and separator fields keep the values they already hold.
            if (".asc".Equals(m_FileExt, StringComparison.CurrentCultureIgnoreCase))
            {
                m_IsTxt = false;
                m_Separator = ";";
                m_Fmt = "{0};";
                m_Fmt2 = "{0};";
            }
            // Returns whatever FileSaveAsText reports.
            return FileSaveAsText();
        }
        /// <summary>
        /// 导出为txt文件
        /// </summary>
        /// <param name="fns">文件名列表</param>
        /// <returns>是否成功</returns>
        protected int FileSaveAsText(StrList fns = null)
        {
            // The count includes both endpoints. For example, at 1000 Hz with a 0 to 2 s span, it
            // is Round(2000) + 1 = 2001 samples per signal. Only the first signal's sample rate is
            // used.
            long readDataCount;
            //判断是否有通道
            if (m_Signals.Count <= 0)
                return 2;
            //读取数据量
            readDataCount = (long)Math.Round(m_Signals[0].GetSampleFreq() * (m_EndTime - m_StartTime)) + 1;
            //超过50万个数据，打开进度显示框
            if (m_SignalCount * readDataCount > 500000L)
            {
                // The threshold applies to all signals together. For example, 8 signals × 2001
                // samples = 16008 stays below it, while 8 × 100001 exceeds it.
                StartProcessBar();
            }
            // Reset before every export so the writers can treat the first output specially.
            m_IsFirst = true;
            if (m_ExportParam.IsSaveInOneFile)
            {
                // Returns 2 when there are no signals; otherwise the result comes from CombineSave
                // or SpiltSave.
                return CombineSave(readDataCount, fns);
            }
            return SpiltSave(readDataCount, fns);
        }
        /// <summary>
        /// 获取每次读取数据量等信息
        /// </summary>
        /// <param name="readTimes">读取次数</param>
        /// <param name="perEachTime">每次读取数据量</param>
        /// <param name="s0">第一个信号</param>
        /// <param name="signalCount">信号数量</param>
        /// <param name="dataCount">数据量</param>
        protected void GetInfo(Signal s0, int signalCount, long dataCount, out int readTimes, out int perEachTime)
        {
            //默认只读一次
            readTimes = 1;
            // Signals that are neither time- nor stat-serial keep a single pass with a 1024-sample
            // chunk.
            perEachTime = 1024;
            // For time- or stat-serial signals, the DataCountEachTime budget is split across the
            // signals, with a floor of 1024 samples per read.
            if (IsTimeSerialSignal(s0) || IsStatSerialSignal(s0))
            {
                perEachTime = DataCountEachTime / signalCount;
                if (perEachTime < 1024)
                {
                    perEachTime = 1024;
                }
                // One extra pass is always added, and the final pass reads only the remainder. For
                // example, with perEachTime 2000 and dataCount 5001, readTimes is 5001 / 2000 + 1
                // = 3, reading 2000, 2000 and then 1 sample.
                readTimes = (int)((dataCount / perEachTime) + 1);
            }
            else if (IsBlockSerialSignal(s0))
            {
                // Block-serial signals are read in one pass, and perEachTime stays 1024.
                readTimes = 1;
            }
        }

        /// <summary>
        /// 是否为抽点法
        /// </summary>
        /// <param name="signal">信号</param>
        /// <returns>是否为抽点法</returns>
        protected bool IsChouDian(Signal signal)
        {
            // Only time-serial signals with ChouDian export enabled use this mode.
            if (m_ExportParam.IsChouDian && IsTimeSerialSignal(signal))
                return true;
            // False when ChouDian export is off or the signal is not time-serial.
            return false;
        }
        /// <summary>
        /// 获取统计值（平均值/标准差/均方根/偏度/峰度/峰峰值）
        /// </summary>
        /// <param name="statPosition">输出数据</param>
        /// <param name="signal">信号</param>
        /// <param name="kvs">统计数据</param>
        /// <param name="readTimes">读取次数</param>
        /// <param name="dataCount">数据量</param>
        /// <param name="perEachTime">每次读取数量</param>
        protected void GetStatValue(ref StatPosition statPosition, Signal signal, KeyValueList kvs,
            int readTimes, long dataCount, int perEachTime)
        {
            // Statistics are computed only for time-serial signals; for all others
            // statPosition is left unchanged.
            if (!IsTimeSerialSignal(signal))
                return;
            // A null target means there is nowhere to store results, so nothing is computed.
            if (statPosition == null)
                return;
            ExportParam exData = m_ExportParam;
            // Every statistic except peak-to-peak stays 0 when kvs is null or empty, or when
            // dataCount is 0. Peak-to-peak is always taken from the stored max and min.
            double ping = 0, std = 0, junFang = 0, pianDu = 0, fengDu = 0;
            //峰峰值等于最大值与最小值之差
            double fengFeng = statPosition.MaxValue.Y - statPosition.MinValue.Y;
            if (kvs != null && kvs.Count > 0 && dataCount != 0)
            {
                //由统计数据计算平均值
                double sum = 0;
                long count = 0;
                foreach (KeyValue k in kvs)
                {
                    // The mean is Σ(Key × Value) / ΣKey, with both parsed as numbers, so Key acts
                    // as a weight. For example, pairs (2, 5) and (3, 10) give (10 + 30) / 5 = 8. A
                    // non-positive total is replaced by 1 to avoid division by zero.
                    sum += ObdeVio.ExtFun.ToDouble(k.Key) * ObdeVio.ExtFun.ToDouble(k.Value);
                    count += ObdeVio.ExtFun.ToInt(k.Key);
                }
                if (count <= 0)
                    count = 1;
                ping = sum / count;

                //存储标准差/均方根
                if (exData.IsSaveJunFang || exData.IsSaveBiaoZhun || exData.IsSavePianDu || exData.IsSaveFengDu)
                {
                    // A second pass over the raw samples accumulates squared deviations from the
                    // mean, and also squared values if RMS is requested. This block also runs when
                    // only skewness or kurtosis is wanted, because those need the standard
                    // deviation.
                    count = 0;
                    double sumVariance = 0, sumSquare = 0;
                    // start is a sample index. t0 and t1 are obtained by dividing sample indices
                    // by the sample rate.
                    long start = (long)(signal.GetSampleFreq() * m_StartTime);
                    for (int index = 1; index <= readTimes; index++)
                    {
                        // Progress is shown before each chunk is read. For example, chunk 3 of 4
                        // shows (2 / 4) × 100 = 50.
                        DisplayProcessBar((int)(((double)(index - 1)) / readTimes * 100), ObdeVio.MultiLanguage.GetText(4112) + signal.GetName());
                        //读取最后一次数据量
                        int readCount = perEachTime;
                        if (index == readTimes)
                        {
                            readCount = (int)(dataCount % perEachTime);
                        }
                        double t1 = (start + readCount) / signal.GetSampleFreq();
                        double t0 = start / signal.GetSampleFreq();
                        double[] srcValues = null;
                        double[] temp = null;
                        // count grows by the time count that GetExportDataEx returns, not by
                        // srcValues.Length.
                        long timeCount = GetExportDataEx(signal, m_InstantIndex, m_YellowLinePos,
                            t0, t1, start, readCount, out srcValues, out temp);
                        // start advances before the empty-chunk check, so a chunk with no data is
                        // skipped instead of being read again.
                        start += readCount;
                        if (timeCount == 0 || srcValues.Length == 0)
                            continue;
                        count += timeCount;
                        for (int index2 = 0; index2 < srcValues.Length; index2++)
                        {
                            sumVariance += (srcValues[index2] - ping) * (srcValues[index2] - ping);
                        }
                        if (exData.IsSaveJunFang)
                        {
                            for (int index2 = 0; index2 < srcValues.Length; index2++)
                            {
                                sumSquare += srcValues[index2] * srcValues[index2];
                            }
                        }
                        srcValues = null;
                        temp = null;
                    }
                    if (count <= 0)
                        count = 1;
                    // Uses the sample standard deviation (divide by n − 1) when there is more than
                    // one point. For example, values 1 and 3 with mean 2 give sqrt(2 / 1) ≈ 1.414.
                    // The result is rounded to float precision.
                    if (count > 1)
                    {
                        std = (float)Math.Sqrt(sumVariance / (count - 1));
                    }
                    else
                    {
                        std = (float)Math.Sqrt(sumVariance / count);
                    }
                    // RMS is sqrt(Σx² / count). sumSquare stays 0 unless RMS output is enabled, so
                    // the RMS is then 0.
                    junFang = (float)Math.Sqrt(sumSquare / count);
                }

                //存储偏度/峰度
                if (exData.IsSavePianDu || exData.IsSaveFengDu)
                {
                    // A third pass standardizes each sample with the mean and the standard
                    // deviation from the previous block, then sums the third and fourth powers.
                    count = 0;
                    double sumCube = 0, sumFourth = 0;
                    double stdDiv = std;
                    // A standard deviation near zero is replaced by 1, so the sums then use raw
                    // deviations and avoid dividing by zero.
                    if (Math.Abs(std) < 1e-10)
                    {
                        stdDiv = 1;
                    }
                    long start = (long)(signal.GetSampleFreq() * m_StartTime);
                    for (int index = 1; index <= readTimes; index++)
                    {
                        DisplayProcessBar((int)(((double)(index - 1)) / readTimes * 100), ObdeVio.MultiLanguage.GetText(4113) + signal.GetName());
                        //读取最后一次数据量
                        int readCount = perEachTime;
                        if (index == readTimes)
                        {
                            readCount = (int)(dataCount % perEachTime);
                        }
                        double t1 = (start + readCount) / signal.GetSampleFreq();
                        double t0 = start / signal.GetSampleFreq();
                        double[] srcValues = null;
                        double[] temp = null;
                        long timeCount = GetExportDataEx(signal, m_InstantIndex, m_YellowLinePos,
                            t0, t1, start, readCount, out srcValues, out temp);
                        start += readCount;
                        if (timeCount == 0 || srcValues.Length == 0)
                            continue;
                        count += timeCount;
                        if (exData.IsSavePianDu)
                        {
                            for (int index2 = 0; index2 < srcValues.Length; index2++)
                            {
                                double data = (srcValues[index2] - ping) / stdDiv;
                                sumCube += Math.Pow(data, 3);
                            }
                        }
                        if (exData.IsSaveFengDu)
                        {
                            for (int index2 = 0; index2 < srcValues.Length; index2++)
                            {
                                double data = (srcValues[index2] - ping) / stdDiv;
                                sumFourth += Math.Pow(data, 4);
                            }
                        }
                        srcValues = null;
                        temp = null;
                    }
                    pianDu = (float)(sumCube / count);
                    // The 3 is subtracted (excess kurtosis) only when more than 3 points were
                    // counted. For example, count 4 with a fourth-power sum of 10 gives 2.5 − 3 =
                    // −0.5.
                    if (count <= 3)
                    {
                        fengDu = (float)(sumFourth / count);
                    }
                    else
                    {
                        fengDu = (float)(sumFourth / count - 3.0);
                    }
                }
            }
            //统计值
            statPosition.FengFengValue = fengFeng;
            // All six fields are written, including statistics that were not requested, which keep
            // their computed or zero values.
            statPosition.PingJunValue = ping;
            statPosition.BiaoZhunValue = std;
            statPosition.JunFangValue = junFang;
            statPosition.PianDuValue = pianDu;
            statPosition.FengDuValue = fengDu;
            return;
        }
        bool CheckFileSizeLimit(ref StreamWriter sw)
        {
            return false;
        }
        
        /// <summary>
        /// Writes a label and a blank slot for each enabled statistic and returns the slot offsets.
        /// Max and min are written for every export. The other statistics are skipped when
        /// isPeakVally is true.
        /// </summary>
        StatPosition WriteStatText(StreamWriter sw, bool isPeakVally)
        {
            StatPosition sp = new StatPosition();

            //最大值
            if (m_ExportParam.IsSaveMaxValue)
            {
                sw.Write(m_Fmt, MultiLanguage.GetText(626));
                // Flushing pushes buffered text to the stream, so BaseStream.Position is the true
                // byte offset where the slot begins.
                sw.Flush();
                sp.PositionOfMaxValue = sw.BaseStream.Position;
                // Pads an empty string to 50 spaces, reserving a fixed-width slot followed by the
                // separator. With the .asc format, a line reads as the label and ";", then 50
                // spaces and ";".
                sw.WriteLine("{0,-50}" + m_Separator, "");
            }
            //最小值
            if (m_ExportParam.IsSaveMinValue)
            {
                sw.Write(m_Fmt, MultiLanguage.GetText(625));
                sw.Flush();
                sp.PositionOfMinValue = sw.BaseStream.Position;
                sw.WriteLine("{0,-50}" + m_Separator, "");
            }
            //平均值
            if (m_ExportParam.IsSavePingJun && !isPeakVally)
            {
                sw.Write(m_Fmt, MultiLanguage.GetText(4081));
                sw.Flush();
                sp.PositionOfPingJunValue = sw.BaseStream.Position;
                sw.WriteLine("{0,-50}" + m_Separator, "");
            }
            //标准差
            if (m_ExportParam.IsSaveBiaoZhun && !isPeakVally)
            {
                sw.Write(m_Fmt, MultiLanguage.GetText(4082));
                sw.Flush();
                sp.PositionOfBiaoZhunValue = sw.BaseStream.Position;
                sw.WriteLine("{0,-50}" + m_Separator, "");
            }
            //均方根
            if (m_ExportParam.IsSaveJunFang && !isPeakVally)
            {
                sw.Write(m_Fmt, MultiLanguage.GetText(10404));
                sw.Flush();
                sp.PositionOfJunFangValue = sw.BaseStream.Position;
                sw.WriteLine("{0,-50}" + m_Separator, "");
            }
            //峰峰值
            if (m_ExportParam.IsSaveFengFeng && !isPeakVally)
            {
                sw.Write(m_Fmt, MultiLanguage.GetText(4083));
                sw.Flush();
                sp.PositionOfFengFengValue = sw.BaseStream.Position;
                sw.WriteLine("{0,-50}" + m_Separator, "");
            }
            //偏度
            if (m_ExportParam.IsSavePianDu && !isPeakVally)
            {
                sw.Write(m_Fmt, MultiLanguage.GetText(4084));
                sw.Flush();
                sp.PositionOfPianDuValue = sw.BaseStream.Position;
                sw.WriteLine("{0,-50}" + m_Separator, "");
            }
            //峰度
            if (m_ExportParam.IsSaveFengDu && !isPeakVally)
            {
                sw.Write(m_Fmt, MultiLanguage.GetText(4085));
                sw.Flush();
                sp.PositionOfFengDuValue = sw.BaseStream.Position;
                sw.WriteLine("{0,-50}" + m_Separator, "");
            }
            // Offsets for disabled statistics keep their default values in the returned
            // StatPosition.
            return sp;
        }

    }
}
