/*
 * Writes each signal in m_Signals to its own text or ASC file, with optional peak and valley list
 * files, reading the signal block by block between m_StartTime and m_EndTime. SpiltSave creates
 * the headers, pulls each block through GetExportDataEx and writes samples with WriteData2File and
 * extreme points with WritePVData2File. For text output it then writes the collected statistics
 * back into the header before it closes the writers. Cancellation through m_IsExportCanceled and
 * the file size check end the work early. The internal static members below each cast their object
 * argument and forward to one property, method or library call.
 */
using Algorithm;
using ObdeVio;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace ExportData
{
    public partial class TextExport : DataExport
    {
        /// <summary>
        /// 重载分段保存数据文件方法
        /// </summary>
        /// <param name="dataCount"></param>
        /// <param name="fns"></param>
        private int SpiltSave(long dataCount, StrList fns = null)
        {
            // ret counts empty blocks of time-series signals across all signals, and a file size
            // hit sets it to 10. At the end, 3 returns 3, a count equal to m_Signals.Count returns
            // 2, and any other value returns 0. The dataCount argument is replaced for each signal
            // before it is read.
            int ret = 0;

            // Integer division: 3 signals give 33 each, and an m_SignalCount of 0 throws
            // DivideByZeroException.
            int progress = 100 / m_SignalCount;
            // The files written for the signals, the only ones a cancel removes.
            List<string> files = new List<string>();

            foreach (Signal signal in m_Signals)
            {
                m_IsFirst = true;
                // One statistics position per output file (data, peak, valley); only text headers
                // fill them in.
                global::ExportDataPlugin.StatPosition statPosition = new global::ExportDataPlugin.StatPosition();
                global::ExportDataPlugin.StatPosition statPosition2 = new global::ExportDataPlugin.StatPosition();
                global::ExportDataPlugin.StatPosition statPosition3 = new global::ExportDataPlugin.StatPosition();
                KeyValueList statValues = new KeyValueList();
                // Cancellation between signals removes the files this export wrote, and other
                // files under m_FileName stay; cancellation inside the block loop below first
                // closes the open writers and then does the same.
                if (m_IsExportCanceled)
                {
                    foreach (string file in files)
                    {
                        File.Delete(file);
                    }
                    return 4;
                }
                // Stays null unless a type 30 signal supplies its SignalNameList below.
                string[] signalNames = null;
                // The same variable is reused for the peak and valley names, so each name is added
                // to files and fns right after its header is built.
                string fileNameBySignal = GetFileNameBySignal(signal, "");
                StreamWriter streamWriter = null;
                StreamWriter streamWriter2 = null;
                StreamWriter streamWriter3 = null;
                global::ExportDataPlugin.StatPosition[] lstStatPosition;
                if (m_IsTxt)
                {
                    // The text header reports where its statistics fields lie; the first position
                    // is kept so that WriteBackStatValue can fill it after all blocks. ASC headers
                    // keep no such position.
                    streamWriter = BuildTextHeader(fileNameBySignal, signal, m_InstantIndex, false, out lstStatPosition);
                    statPosition = lstStatPosition[0];
                }
                else
                {
                    streamWriter = BuildAscHeader(fileNameBySignal, signal, m_InstantIndex);
                }
                files.Add(fileNameBySignal);
                // fns is an optional collector that gives the caller every file name created.
                if (fns != null)
                {
                    fns.Add(fileNameBySignal);
                }
                if (m_ExportParam.IsSavePeakList)
                {
                    fileNameBySignal = GetFileNameBySignal(signal, "_peak");
                    if (m_IsTxt)
                    {
                        streamWriter2 = BuildTextHeader(fileNameBySignal, signal, m_InstantIndex, true, out lstStatPosition);
                        statPosition2 = lstStatPosition[0];
                    }
                    else
                    {
                        streamWriter2 = BuildAscHeader(fileNameBySignal, signal, m_InstantIndex);
                    }
                    files.Add(fileNameBySignal);
                    if (fns != null)
                    {
                        fns.Add(fileNameBySignal);
                    }
                }
                if (m_ExportParam.IsSaveValleyList)
                {
                    // The "_vally" suffix is used as it stands.
                    fileNameBySignal = GetFileNameBySignal(signal, "_vally");
                    if (m_IsTxt)
                    {
                        streamWriter3 = BuildTextHeader(fileNameBySignal, signal, m_InstantIndex, true, out lstStatPosition);
                        statPosition3 = lstStatPosition[0];
                    }
                    else
                    {
                        streamWriter3 = BuildAscHeader(fileNameBySignal, signal, m_InstantIndex);
                    }
                    files.Add(fileNameBySignal);
                    if (fns != null)
                    {
                        fns.Add(fileNameBySignal);
                    }
                }
                // Sample count spans both ends inclusively: 1000 Hz from 0.5 s to 2.5 s gives 2000
                // + 1 = 2001 samples, starting at sample 500.
                dataCount = (long)(signal.GetSampleFreq() * (m_EndTime - m_StartTime)) + 1L;
                long sampleStartPos = (long)(signal.GetSampleFreq() * m_StartTime);
                int blockCount = 1;
                int blockSize = 1024;
                // GetInfo overwrites both defaults through its out parameters.
                GetInfo(signal, 1, dataCount, out blockCount, out blockSize);
                // A single block shows this signal's share of the bar at once; several blocks
                // reset the bar and advance it per block further down.
                if (blockCount == 1)
                {
                    DisplayProcessBar(progress, signal.GetName());
                }
                else
                {
                    ResetProcessBar();
                }
                try
                {
                    for (int i = 1; i <= blockCount; i++)
                    {
                        if (m_IsExportCanceled)
                        {
                            CloseStream(streamWriter);
                            CloseStream(streamWriter2);
                            CloseStream(streamWriter3);
                            foreach (string file in files)
                            {
                                File.Delete(file);
                            }
                            return 4;
                        }
                        long sampleCount;
                        // Time and stat series split into full blocks with a remainder at the end:
                        // dataCount 2001 and blockSize 1024 give 1024, then 2001 % 1024 = 977.
                        // Other signal kinds request all dataCount samples in every block.
                        if (signal.IsTimeSerial() || signal.IsStatSerial())
                        {
                            sampleCount = (i != blockCount) ? blockSize : dataCount % blockSize;
                        }
                        else
                        {
                            sampleCount = dataCount;
                        }
                        // The time window comes from sample positions: start 1524 and 977 samples
                        // at 1000 Hz span 1.524 s to 2.501 s.
                        double endTime = (sampleStartPos + sampleCount) / signal.GetSampleFreq();
                        double startTime = sampleStartPos / signal.GetSampleFreq();
                        double[] data;
                        double[] times;
                        long validDataCount = GetExportDataEx(signal, m_InstantIndex, m_YellowLinePos, startTime, endTime, sampleStartPos, sampleCount, out data, out times);
                        // An empty block adds nothing to the statistics and writes nothing, but
                        // the read position still moves on, and a time-series signal adds one to
                        // ret.
                        if (validDataCount == 0L || data.Length == 0)
                        {
                            if (signal.IsTimeSerial())
                            {
                                ret++;
                            }
                            sampleStartPos += blockSize;
                            continue;
                        }
                        // Each block's valid count and mean are stored as strings so GetStatValue
                        // can combine them after the loop.
                        statValues.Add(new KeyValue() { Key = validDataCount.ToString(), Value = data.Average().ToString() });
                        // For type 30 the count becomes a third of the data length, so 300 values
                        // give 100 entries, and the signal's name list is passed on to
                        // WriteData2File.
                        if (signal.GetSignalType() != 30)
                        {
                            SetMaxMin(data, times, ref statPosition, null);
                        }
                        else
                        {
                            object nameList;
                            signal.GetParamValue("SignalNameList", null, out nameList);
                            signalNames = (string[])nameList;
                            validDataCount = data.Length / 3;
                        }
                        // The position moves by blockSize rather than sampleCount; only the last,
                        // shorter block differs, and nothing is read after it.
                        sampleStartPos += blockSize;
                        // On the IsChouDian path in text mode, the reduced arrays from
                        // GetChouDianData are written instead of the raw block. Their extra column
                        // is dropped unless IsOutPutChouDianAve is set.
                        if (m_IsTxt && IsChouDian(signal))
                        {
                            double[] chouData;
                            double[] chouTimes;
                            double[] chouExtra;
                            validDataCount = GetChouDianData(data, times, out chouData, out chouTimes, out chouExtra, true);
                            if (!m_ExportParam.IsOutPutChouDianAve)
                            {
                                chouExtra = null;
                            }
                            // Without m_IsOutPutSourceData the block loop stops here, so only the
                            // statistics already gathered reach the header write-back.
                            if (!m_ExportParam.m_IsOutPutSourceData)
                            {
                                break;
                            }
                            WriteData2File(streamWriter, chouData, chouTimes, chouExtra, validDataCount, 1, signal, signalNames);
                        }
                        else
                        {
                            // The writer goes by ref, so the check may change it; on true ret
                            // becomes 10 and this signal's blocks stop, though the write-back and
                            // closing below still run.
                            if (CheckFileSizeLimit(ref streamWriter))
                            {
                                ret = 10;
                                break;
                            }
                            if (!m_ExportParam.m_IsOutPutSourceData)
                            {
                                break;
                            }
                            WriteData2File(streamWriter, data, times, null, validDataCount, 1, signal, signalNames);
                        }
                        // Peak points of the raw block, not of reduced data, go to the peak file.
                        if (m_ExportParam.IsSavePeakList)
                        {
                            if (CheckFileSizeLimit(ref streamWriter2))
                            {
                                ret = 10;
                                break;
                            }
                            if (!m_ExportParam.m_IsOutPutSourceData)
                            {
                                break;
                            }
                            WritePVData2File(streamWriter2, data, times, signal, statPosition2, true);
                        }
                        // This output is gated by IsSaveLowValue, while the valley file itself
                        // depends on IsSaveValleyList; when no file was opened the writer is null
                        // and WritePVData2File returns at once.
                        if (m_ExportParam.IsSaveLowValue)
                        {
                            if (CheckFileSizeLimit(ref streamWriter3))
                            {
                                ret = 10;
                                break;
                            }
                            if (!m_ExportParam.m_IsOutPutSourceData)
                            {
                                break;
                            }
                            WritePVData2File(streamWriter3, data, times, signal, statPosition3, false);
                        }
                        // Percentage of blocks finished before this one: block 3 of 4 shows 50.
                        DisplayProcessBar((int)((i - 1) / (double)blockCount * 100d), signal.GetName());
                    }
                    // Only text headers have statistics fields, so ASC files skip the write-back.
                    if (m_IsTxt)
                    {
                        GetStatValue(ref statPosition, signal, statValues, blockCount, dataCount, blockSize);
                        WriteBackStatValue(streamWriter, signal, statPosition, false);
                        if (m_ExportParam.IsSavePeakList)
                        {
                            WriteBackStatValue(streamWriter2, signal, statPosition2, true);
                        }
                        if (m_ExportParam.IsSaveLowValue)
                        {
                            WriteBackStatValue(streamWriter3, signal, statPosition3, true);
                        }
                    }
                    CloseStream(streamWriter);
                    CloseStream(streamWriter2);
                    CloseStream(streamWriter3);
                }
                catch (Exception ex)
                {
                    // An error is logged and this signal's writers are closed; its files stay on
                    // disk and the export goes on with the next signal.
                    Utility.WriteLog(string.Concat(ex.Message, ex.StackTrace), Utility.LogLevel.Error);
                    CloseStream(streamWriter);
                    CloseStream(streamWriter2);
                    CloseStream(streamWriter3);
                }
            }
            if (ret == 3)
            {
                return 3;
            }
            if (ret == m_Signals.Count)
            {
                return 2;
            }
            return 0;
        }

        /// <summary>
        /// 写峰值、谷值数据文件
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="data"></param>
        /// <param name="xData"></param>
        /// <param name="signal"></param>
        /// <param name="statPosition"></param>
        /// <param name="isPeak"></param>
        private void WritePVData2File(StreamWriter sw, double[] data, double[] xData, Signal signal, global::ExportDataPlugin.StatPosition statPosition, bool isPeak)
        {
            // A null writer, for example when the list file was never opened, makes this a no-op.
            if (sw == null)
            {
                return;
            }
            // Time modes are 0 for relative, 1 for GPS and 2 for computer time; a set
            // IsRelativeTime wins over both others.
            int timeMode = 0;
            if (!m_ExportParam.IsRelativeTime)
            {
                if (m_ExportParam.IsGPSTime)
                {
                    timeMode = 1;
                }
                else if (m_ExportParam.IsComputerTime)
                {
                    timeMode = 2;
                }
            }
            int count = 0;
            int valueDigits = GetDigitalCount();
            int timeDigits = Signal.GetXDigitalCount(signal);
            bool isLast = false;
            int[] positions = null;
            double[] values = null;
            bool writeTime = m_ExportParam.IsSaveTime;
            // Absolute times are computed from the start sample time of index 0.
            long startSampleTime = signal.GetStartSampleTime(0);
            // isLast starts false on every call; the shared m_fpv finder returns the values, their
            // indexes into data and their count.
            if (isPeak)
            {
                count = m_fpv.FindPeak(data, out values, out positions, ref isLast);
            }
            else
            {
                count = m_fpv.FindVally(data, out values, out positions, ref isLast);
            }
            if (positions != null && positions.Length > 0 && count > 0)
            {
                // Updates the given StatPosition from the found extreme values, with their
                // positions passed along for the matching x values.
                SetMaxMin(values, xData, ref statPosition, positions);
                string timeFormat = GetTimeFormatString(timeDigits);
                string relativeTimeFormat = "HH:mm:ss.fffffff";
                // Tick 0 as a base turns seconds into a clock reading: 3725.5 s prints as
                // 01:02:05.5000000. ASC output always uses this form, whatever time mode is set.
                DateTime baseTime = new DateTime(0L);
                List<SUPERADD_SAMPLEPOS> superAddInfo = signal.GetSuperAddInfo();
                int superAddIndex = 0;
                for (int i = 0; i < count; i++)
                {
                    if (writeTime)
                    {
                        if (!m_IsTxt)
                        {
                            sw.Write(m_Fmt, baseTime.AddSeconds(xData[positions[i]]).ToString(relativeTimeFormat));
                        }
                        else if (m_ExportParam.IsRelativeTime)
                        {
                            // Relative text output writes the x value itself, rounded to the
                            // signal's x digit count.
                            sw.Write(m_Fmt, ObdeVio.ExtFun.Round(xData[positions[i]], timeDigits));
                        }
                        else
                        {
                            // Absolute time comes from the signal's super-add sample positions and
                            // the chosen mode; superAddIndex is overwritten on each call and not
                            // read afterwards.
                            sw.Write(m_Fmt, signal.GetValueTime(superAddInfo, startSampleTime, xData[positions[i]], timeMode, out superAddIndex, 0L).ToString(timeFormat));
                        }
                    }
                    // Without IsSaveTime each line holds only the value, rounded to
                    // GetDigitalCount digits.
                    sw.WriteLine(m_Fmt2, ObdeVio.ExtFun.Round(values[i], valueDigits));
                }
            }
        }

        /// <summary>
        /// The casts throw InvalidCastException for non-string arguments, and a null first argument
        /// throws NullReferenceException.
        /// </summary>
        internal static bool StringEqualsWith(object i, object o, StringComparison comparison)
        {
            return ((string)i).Equals((string)o, comparison);
        }

        /// <summary>
        /// Returns a constant and reads no state.
        /// </summary>
        internal static bool AlwaysTrue()
        {
            return true;
        }

        internal static bool AlwaysFalse()
        {
            return false;
        }

        /// <summary>
        /// Rounds toward positive infinity: 2.1 gives 3 and -2.1 gives -2.
        /// </summary>
        internal static double CeilingOf(double i)
        {
            return Math.Ceiling(i);
        }

        internal static bool GetIsSaveInOneFile(object i)
        {
            return ((ExportParam)i).IsSaveInOneFile;
        }

        internal static bool IsTimeSerialSignal(object i)
        {
            return ((Signal)i).IsTimeSerial();
        }

        internal static bool IsStatSerialSignal(object i)
        {
            return ((Signal)i).IsStatSerial();
        }

        internal static bool IsBlockSerialSignal(object i)
        {
            return ((Signal)i).IsBlcokSerial();
        }

        internal static bool GetIsChouDian(object i)
        {
            return ((ExportParam)i).IsChouDian;
        }

        internal static int GetKeyValueCount(object i)
        {
            return ((List<KeyValue>)i).Count;
        }

        internal static bool GetIsSaveJunFang(object i)
        {
            return ((ExportParam)i).IsSaveJunFang;
        }

        internal static bool GetIsSaveFengDu(object i)
        {
            return ((ExportParam)i).IsSaveFengDu;
        }

        /// <summary>
        /// Looks up the text for the given index in MultiLanguage.
        /// </summary>
        internal static object GetLanguageText(int i)
        {
            return MultiLanguage.GetText(i);
        }

        internal static object GetSignalName(object i)
        {
            return ((Signal)i).GetName();
        }

        /// <summary>
        /// Fills the format string with a single argument, so only the {0} placeholder is used.
        /// </summary>
        internal static object FormatText(object i, object o)
        {
            return string.Format((string)i, o);
        }

        internal static float GetSignalSampleFreq(object i)
        {
            return ((Signal)i).GetSampleFreq();
        }

        internal static double SqrtOf(double i)
        {
            return Math.Sqrt(i);
        }

        internal static double AbsOf(double i)
        {
            return Math.Abs(i);
        }

        internal static double PowOf(double i, double o)
        {
            return Math.Pow(i, o);
        }

        internal static bool GetIsSaveMaxValue(object i)
        {
            return ((ExportParam)i).IsSaveMaxValue;
        }

        internal static void WriteFormatted(object i, object o, object arg)
        {
            ((TextWriter)i).Write((string)o, arg);
        }

        internal static void FlushWriter(object i)
        {
            ((TextWriter)i).Flush();
        }

        /// <summary>
        /// StreamWriter buffers its output, so the base stream position counts only bytes already
        /// flushed; FlushWriter makes it current.
        /// </summary>
        internal static object GetBaseStream(object i)
        {
            return ((StreamWriter)i).BaseStream;
        }

        internal static long GetStreamPosition(object i)
        {
            return ((Stream)i).Position;
        }

        /// <summary>
        /// The string cast lets a null argument through, and string.Concat treats null as empty.
        /// </summary>
        internal static object ConcatTwo(object i, object o)
        {
            return string.Concat((string)i, (string)o);
        }

        internal static void WriteLineFormatted(object i, object o, object arg)
        {
            ((TextWriter)i).WriteLine((string)o, arg);
        }

        internal static bool GetIsSavePingJun(object i)
        {
            return ((ExportParam)i).IsSavePingJun;
        }

        internal static bool GetIsSaveBiaoZhun(object i)
        {
            return ((ExportParam)i).IsSaveBiaoZhun;
        }

        internal static bool GetIsSaveFengFeng(object i)
        {
            return ((ExportParam)i).IsSaveFengFeng;
        }

        internal static bool GetIsSavePianDu(object i)
        {
            return ((ExportParam)i).IsSavePianDu;
        }

        /// <summary>
        /// Counts the entries of a List of Signal; any other type throws InvalidCastException.
        /// </summary>
        internal static int GetSignalListCount(object i)
        {
            return ((List<Signal>)i).Count;
        }

        internal static void WriteEmptyLine(object i)
        {
            ((TextWriter)i).WriteLine();
        }

        internal static bool GetIsSaveMinValue(object i)
        {
            return ((ExportParam)i).IsSaveMinValue;
        }

        internal static object ConcatThree(object i, object o, object third)
        {
            return string.Concat((string)i, (string)o, (string)third);
        }

        internal static bool GetIsGPSTime(object i)
        {
            return ((ExportParam)i).IsGPSTime;
        }

        /// <summary>
        /// The index argument is passed straight to GetStartSampleTime.
        /// </summary>
        internal static long GetSignalStartSampleTime(object i, int o)
        {
            return ((Signal)i).GetStartSampleTime(o);
        }

        /// <summary>
        /// Decodes the 64-bit form produced by DateTime.ToBinary, including its Kind.
        /// </summary>
        internal static DateTime DateTimeFromBinary(long i)
        {
            return DateTime.FromBinary(i);
        }
    }
}
