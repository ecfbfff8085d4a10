/*
 * Writes an ASCII export file and patches its statistics back in. BuildAscHeader creates the file
 * and returns an open writer with the header lines. WriteData2File then writes data rows, either
 * horizontally or through SaveAscData. SetMaxMin is called per data block and carries a running
 * maximum and minimum, with their x positions, in a StatPosition. WriteBackStatValue later seeks
 * to byte offsets stored in that StatPosition and overwrites them with the final statistics. All
 * of these methods read the shared m_ExportParam options and m_Signals list.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ObdeVio;
using Algorithm;
using DisplayCommon;
using ExportDataPlugin;
namespace ExportData
{
    public partial class TextExport : DataExport
    {
        #region  得到文件前面的描述信息
        /// <summary>
        /// Deletes any existing file at fn and returns a new open writer that the caller must keep
        /// and dispose. The recording date uses "yyyy-M-dd" with dashes replaced by slashes, so the
        /// month has no leading zero while the day has one. The start time is built from the value
        /// for instantIndex, treated as DateTime ticks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private StreamWriter BuildAscHeader(string fn, Signal signal, int instantIndex)
        {
            StreamWriter sw = null;
            int exportSignalCount = 0;
            int totalSignalCount = 0;

            if (File.Exists(fn))
                File.Delete(fn);

            sw = new StreamWriter(fn, false);
            sw.WriteLine("DASYLab - V 13.00.00");
            sw.WriteLine("Worksheet name: (unknown)");

            DateTime timeStart = new DateTime(signal.GetStartSampleTime(instantIndex));
            sw.WriteLine("Recording date     : {0}", timeStart.ToString("yyyy-M-dd,  HH:mm:ss").Replace("-", "/"));
            sw.WriteLine("Block length       : {0}", signal.GetSampleBlockSize());
            // Delta is written as the reciprocal of the signal's sample frequency, i.e. the sample
            // period.
            sw.WriteLine("Delta              : {0} sec.", 1 / signal.GetSampleFreq());

            // A combined file gets one column per entry of m_Signals, labelled "Write i [unit]"
            // and each ended by a semicolon, so two signals give "Measurement time[hh:mm:ss];Write
            // 0 [..];Write 1 [..];".
            if (m_ExportParam.IsSaveInOneFile)
            {
                totalSignalCount = m_Signals.Count;
                sw.WriteLine("Number of channels : {0}", totalSignalCount);
                sw.Write("Measurement time[hh:mm:ss];");
                for (exportSignalCount = 0; exportSignalCount < totalSignalCount; exportSignalCount++)
                    sw.Write("Write {0} [{1}];", exportSignalCount, m_Signals[exportSignalCount].GetUnit());
                sw.WriteLine(string.Empty);
            }
            else
            {
                // A per-signal file describes only the passed signal, always as channel 0.
                sw.WriteLine("Number of channels : 1");
                sw.WriteLine("Measurement time[hh:mm:ss];Write 0 [{0}];", signal.GetUnit());
            }

            return sw;
        }


        #endregion

        #region 得到默认的描述信息
        /// <summary>
        /// Falls back to the localized text with id 4070 when the signal detail is null or empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected string GetDesc(Signal signal)
        {
            string desc = signal.GetSignalDetail();
            if (string.IsNullOrEmpty(desc) == true)
                desc = MultiLanguage.GetText(4070);

            return desc;
        }
        #endregion

        #region 得到X轴游标处的X,Y值
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected string GetMaxMinOutPutString(Signal signal, double time, double val)
        {
            string format = "{0} [@{1}]";
            string xStr = string.Empty;
            int valueDigitalCount = GetDigitalCount();
            //横坐标的数据格式
            int digitalCount = Signal.GetXDigitalCount(signal);
            string fmt = GetTimeFormatString(digitalCount);
            if (signal.GetDataBuffer().IsBlockSerial())
            {
                xStr = time.GetXValueStr(signal.GetXUnit());
            }
            else if (m_ExportParam.IsSaveTime)
            {
                if (m_ExportParam.IsRelativeTime)
                {
                    xStr = ObdeVio.ExtFun.Round(time, digitalCount).ToString();
                }
                else
                {
                    // Absolute times are offset from the start of instant 0, not from
                    // m_InstantIndex.
                    long startTime = signal.GetStartSampleTime(0);
                    int type = 0;
                    DateTime dt = signal.GetValueTime(startTime, time, GetTimeType(), out type);

                    xStr = dt.ToString(fmt);
                }
            }
            else
            {
                // With time saving off, xStr stays empty, so the result is the value followed by a
                // single trailing space.
                format = "{0} {1}";
            }

            return string.Format(format, ObdeVio.ExtFun.Round(val, valueDigitalCount), xStr);
        }

        /// <summary>
        /// Maps the time options to a code: relative gives 0, GPS gives 1, computer gives 2.
        /// Relative wins when several flags are set, and 0 is the default when none are.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected int GetTimeType()
        {
            int timeType = 0;
            if (m_ExportParam.IsRelativeTime)
                timeType = 0;
            else if (m_ExportParam.IsGPSTime)
                timeType = 1;
            else if (m_ExportParam.IsComputerTime)
                timeType = 2;
            return timeType;
        }
        #endregion

        #region 把统计值写回

        /// <summary>
        /// Overwrites the placeholders reserved in an already written file with the final
        /// statistics. Each value is written in place at its stored offset, so text longer than the
        /// reserved space overruns the bytes after it. Signal type 30 is skipped entirely. When
        /// isPeakVally is true, only max and min are written. The writer is left positioned after
        /// the last value written, not at the end of the file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void WriteBackStatValue(StreamWriter sw, Signal signal, StatPosition statPosition, bool isPeakVally)
        {
            int digitalCount;//数据格式化长度
            double minX = 0, maxX = 0;
            double maxY = 0, minY = 0;

            if (sw == null)
                return;

            digitalCount = GetDigitalCount();
            if (signal.GetSignalType() == 30)
                return;

            if (m_ExportParam.IsSaveMaxValue)
            {
                // StreamWriter buffers text. Flushing before each Seek makes pending text land at
                // its old position instead of at the new offset.
                sw.Flush();
                sw.BaseStream.Seek(statPosition.PositionOfMaxValue, SeekOrigin.Begin);
                maxX = statPosition.MaxValue.X; maxY = statPosition.MaxValue.Y;
                sw.Write(GetMaxMinOutPutString(signal, maxX, maxY));
            }

            if (m_ExportParam.IsSaveMinValue)
            {
                sw.Flush();
                sw.BaseStream.Seek(statPosition.PositionOfMinValue, SeekOrigin.Begin);
                minX = statPosition.MinValue.X; minY = statPosition.MinValue.Y;
                sw.Write(GetMaxMinOutPutString(signal, minX, minY));
            }

            if (m_ExportParam.IsSavePingJun && isPeakVally == false)
            {
                sw.Flush();
                sw.BaseStream.Seek(statPosition.PositionOfPingJunValue, SeekOrigin.Begin);
                sw.Write("{0}", ObdeVio.ExtFun.Round(statPosition.PingJunValue, digitalCount));
            }

            if (m_ExportParam.IsSaveBiaoZhun && isPeakVally == false)
            {
                sw.Flush();
                sw.BaseStream.Seek(statPosition.PositionOfBiaoZhunValue, SeekOrigin.Begin);
                sw.Write("{0}", ObdeVio.ExtFun.Round(statPosition.BiaoZhunValue, digitalCount));
            }

            if (m_ExportParam.IsSaveJunFang && isPeakVally == false)
            {
                sw.Flush();
                sw.BaseStream.Seek(statPosition.PositionOfJunFangValue, SeekOrigin.Begin);
                sw.Write("{0}", ObdeVio.ExtFun.Round(statPosition.JunFangValue, digitalCount));
            }

            if (m_ExportParam.IsSaveFengFeng && isPeakVally == false)
            {
                sw.Flush();
                sw.BaseStream.Seek(statPosition.PositionOfFengFengValue, SeekOrigin.Begin);
                sw.Write("{0}", ObdeVio.ExtFun.Round(statPosition.FengFengValue, digitalCount));
            }

            if (m_ExportParam.IsSavePianDu && isPeakVally == false)
            {
                sw.Flush();
                sw.BaseStream.Seek(statPosition.PositionOfPianDuValue, SeekOrigin.Begin);
                sw.Write("{0}", ObdeVio.ExtFun.Round(statPosition.PianDuValue, digitalCount));
            }

            if (m_ExportParam.IsSaveFengDu && isPeakVally == false)
            {
                sw.Flush();
                sw.BaseStream.Seek(statPosition.PositionOfFengDuValue, SeekOrigin.Begin);
                sw.Write("{0}", ObdeVio.ExtFun.Round(statPosition.FengDuValue, digitalCount));
            }
        }
        #endregion

        #region  设置峰峰值的最大值与最小值
        /// <summary>
        /// Updates the running extremes with one block. The first non-empty block seeds both Y
        /// values and forces an update, so an initial value of 0 never wins. Peak-to-peak needs
        /// both max and min. When indexes is given, data is a subset and X is looked up through it.
        /// For example, data {3,7,5} with indexes {10,12,15} gives max 7 at position 1, so X =
        /// xData[12].
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetMaxMin(double[] data, double[] xData, ref StatPosition statPosition, int[] indexes = null)
        {
            if (statPosition == null)
                return;

            double max = 0, min = 0;
            int maxIndex = -1, minIndex = -1;
            bool isFirstBlock = false;
            if (statPosition.IsInitMaxMin == false && data != null && data.Length > 0)
            {
                statPosition.MaxValue.Y = statPosition.MinValue.Y = data[0];
                statPosition.IsInitMaxMin = true;
                isFirstBlock = true;
            }

            if (m_ExportParam.IsSaveMaxValue || m_ExportParam.IsSaveFengFeng)
            {
                // A returned index of -1 leaves the stored maximum unchanged.
                maxIndex = ObdeVio.ExtFun.GetMax(data, out max);
                if (maxIndex > -1)
                {
                    if (isFirstBlock || max > statPosition.MaxValue.Y)
                    {
                        statPosition.MaxValue.Y = max;
                        if (indexes == null)
                            statPosition.MaxValue.X = xData[maxIndex];
                        else
                            statPosition.MaxValue.X = xData[indexes[maxIndex]];
                    }
                }
            }

            if (m_ExportParam.IsSaveMinValue || m_ExportParam.IsSaveFengFeng)
            {
                minIndex = ObdeVio.ExtFun.GetMin(data, out min);

                if (minIndex > -1)
                {
                    if (isFirstBlock || min < statPosition.MinValue.Y)
                    {

                        statPosition.MinValue.Y = min;

                        if (indexes == null)
                            statPosition.MinValue.X = xData[minIndex];
                        else
                            statPosition.MinValue.X = xData[indexes[minIndex]];
                    }

                }
            }
        }
        #endregion

        /// <summary>
        /// Does nothing when the writer is null. Otherwise m_IsHorizionExport chooses
        /// row-per-channel output or SaveAscData.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void WriteData2File(StreamWriter sw, double[] data, double[] xData, double[] dataAve, long dataCount, int signalCount, Signal signal, string[] sns = null)
        {
            if (sw != null)
            {
                if (m_ExportParam.m_IsHorizionExport)
                    SaveHorizionData(sw, data, xData, dataAve, dataCount, signalCount, signal, sns);
                else
                    SaveAscData(sw, xData, data, dataAve, dataCount, signal, signalCount);
            }
        }

        /// <summary>
        /// 横向输出：首行为横坐标(时间)，每个通道一行，平均值在最后一行
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SaveHorizionData(StreamWriter sw, double[] data, double[] xData, double[] dataAve, long dataCount, int signalCount, Signal signal, string[] sns = null)
        {
            // data is channel-major: value i of channel sc is at data[i + dataCount*sc]. For
            // example, dataCount 4, sc 2, i 1 reads data[9].
            int nDecLen = GetDigitalCount();
            int nXDecLen = Signal.GetXDigitalCount(signal);
            // For type 30, dataCount counts names, each with three consecutive values. Name 2 uses
            // data[6], data[7] and data[8]. A name missing from sns is written as an empty cell.
            if (signal.GetSignalType() == 30)
            {
                // 类型30每个名称对应三个值，一个名称一行
                for (int i = 0; i < dataCount; i++)
                {
                    sw.Write(m_Fmt, (sns != null && i < sns.Length) ? sns[i] : "");
                    for (int k = 0; k < 3; k++)
                        sw.Write(m_Fmt, ObdeVio.ExtFun.Round(data[3 * i + k], nDecLen));
                    sw.WriteLine("");
                }
                return;
            }
            if (m_ExportParam.IsSaveTime)
            {
                // The time row is written first. Block-serial or relative data writes the rounded
                // x value. Otherwise each x is converted to an absolute time from the start of
                // instant 0.
                sw.Write(m_Fmt, GetTimeHeader(signal, m_InstantIndex));
                string fmt = GetTimeFormatString(nXDecLen);
                long startTime = signal.GetStartSampleTime(0);
                int type;
                for (int i = 0; i < dataCount; i++)
                {
                    if (signal.IsBlcokSerial() || m_ExportParam.IsRelativeTime)
                        sw.Write(m_Fmt, ObdeVio.ExtFun.Round(xData[i], nXDecLen));
                    else
                        sw.Write(m_Fmt, signal.GetValueTime(startTime, xData[i], GetTimeType(), out type).ToString(fmt));
                }
                sw.WriteLine("");
            }
            // Headers and value transforms come from m_Signals[sc], not from the passed signal, so
            // data must follow m_Signals order.
            for (int sc = 0; sc < signalCount; sc++)
            {
                if (m_ExportParam.IsSaveChannelNumber)
                    sw.Write(m_Fmt, GetSignalHeader(m_Signals[sc]));
                for (int i = 0; i < dataCount; i++)
                    sw.Write(m_Fmt, TransforData(m_Signals[sc].GetSignalType(), m_Signals[sc].GetMeasureType(), data[i + dataCount * sc], nDecLen));
                sw.WriteLine("");
            }
            // The average row, labelled "Ave", is added only when dataAve has entries and uses its
            // own length rather than dataCount.
            if (dataAve != null && dataAve.Length > 0)
            {
                sw.Write(m_Fmt, "Ave");
                for (int i = 0; i < dataAve.Length; i++)
                    sw.Write(m_Fmt, ObdeVio.ExtFun.Round(dataAve[i], nDecLen));
                sw.WriteLine("");
            }
        }
    }
}
