/*
 * Writes a set of signals to a delimited text file: one title line, one column-header line, then
 * one row per sample. Each row holds an absolute time, the x value and each signal's value.
 * SetParam chooses the separator and must be called before SaveData, which works out the range and
 * hands off to Save. Save reads every signal in blocks sized so that all signals together stay
 * near a million values per pass. It lays each block out column by column with FillData and writes
 * the rows with WriteData2File. Exceptions inside the save loop are logged and returned as an
 * HDEvent code.
 */
using System;
using System.Collections.Generic;
using Algorithm;
using System.IO;
using ExportData;
using System.Diagnostics;
using ObdeVio;
using ViewControl;
using ExtFun = ObdeVio.ExtFun;


namespace MilaRix
{
    public class ValrolorExportText
    {
        /// <summary>
        /// Every cell of the column header and of each data row goes through this format, so those
        /// lines end with a trailing separator.
        /// </summary>
        protected string m_Fmt = "{0}\t";  //存数据的格式，默认制表符分割

        protected string m_Fmt2 = "{0}";   //存时间格式 

        protected string m_Separator = "\t";

        protected string m_FileExt = "";

        protected List<Signal> m_Signals = new List<Signal>();

        /// <summary>
        /// Target number of values read per pass across all signals; GetInfo divides it by the
        /// signal count.
        /// </summary>
        protected const int DataCountEachTime = 1024 * 1024;

        protected int m_SignalCount;

        public MDExportParam m_MDExportParam;

        protected int m_InstantIndex;

        public string m_FileName;

        protected long m_StartIndex;

        protected bool m_IsCsvExport;

        public ValrolorExportText()
        {
        }

        public void SetParam( string _FileName, List<Signal> lstSignal, MDExportParam _ExportParam, bool IsCsvExport)
        {
            m_MDExportParam = _ExportParam;
            // Separator types other than these three keep whatever m_Fmt and m_Separator already
            // hold, which is tab by default.
            if (m_MDExportParam.ASCIISeparatorType == MDExportParam.SeparatorType.Separator_TAB)           //分割符为制表符
            {
                m_Fmt = "{0}\t";
                m_Separator = "\t";
            }
            else if (m_MDExportParam.ASCIISeparatorType == MDExportParam.SeparatorType.Separator_Semicolon)         //分割符为分号
            {
                m_Fmt = "{0};";
                m_Separator = ";";
            }
            else if (m_MDExportParam.ASCIISeparatorType == MDExportParam.SeparatorType.Separator_Comma)//分割符为逗号
            {
                m_Fmt = "{0},";
                m_Separator = ",";
            }

            // CSV export uses a comma whatever separator the parameters select.
            if (IsCsvExport)
            {
                m_Fmt = "{0},";
                m_Separator = ",";
            }
            m_IsCsvExport = IsCsvExport;
            m_Signals = lstSignal;
            m_SignalCount = m_Signals.Count;
            m_FileName = _FileName;
        }

        public int SaveData(StrList fns = null)
        {
            // An empty signal list returns NoDataExport before any file is created.
            if (m_Signals.Count <= 0)
            {
                return (int)HDEvent.NoDataExport;
            }
            long dataCount = 0;
            if (m_MDExportParam.IsExportSelectedRange == true)
            {                
                dataCount = m_MDExportParam.ValuesCount;
                m_StartIndex = m_MDExportParam.StartIndex;
            }
            else
            {
                // Without a selected range, the first signal's length stands for all signals.
                Signal OneSig = m_Signals[0];
                dataCount = OneSig.GetTotalDataCount();
                m_StartIndex = 0;
            }
            return Save(dataCount, fns);
        }

        private int Save(long dataCount, StrList fns = null)
        {
            long dataStartPos;
            Signal s0 = m_Signals[0];

            int ret = 0;
            int readTimes;
            int perEachTime;
            // GetInfo sets dataCount and the start position from the export parameters, clamping a
            // selected range to the first signal's length.
            GetInfo(s0, m_Signals.Count, out dataStartPos, out dataCount, out readTimes, out perEachTime);

            StreamWriter sw = null;
            try
            {
                Dictionary<string, long> lastPoses = new Dictionary<string, long>();
                // Each signal keeps its own read position, keyed by serial number. Two signals
                // sharing a serial number make Add throw, which ends in ExportDataAscError.
                m_Signals.ForEach(F => { lastPoses.Add(F.GetSerialNumber(), dataStartPos); });

                sw = BuildAscHeader(m_FileName, s0, m_InstantIndex);                
                for (int i = 1; i <= readTimes; i++)
                {
                    List<double> lstTempData = new List<double>();
                    double[] xData = null;
                    double[] temp = null;
                    long lstReadMaxCount = 0;
                    double[] lstTempXData = new double[lstReadMaxCount];
                    List<long> lstReadRealCount = new List<long>();
                    for (int j = 0; j < m_Signals.Count; j++)
                    {
                        Signal s = m_Signals[j];
                        long tmpPerTime;
                        // The last pass reads only the remainder. With dataCount 600000 and
                        // perEachTime 262144, passes 1 and 2 read 262144 values each and pass 3
                        // reads 75712. When dataCount is an exact multiple, the last pass asks for
                        // zero values.
                        if (i == readTimes)
                        {
                            tmpPerTime = dataCount % perEachTime;
                        }
                        else
                        {
                            tmpPerTime = perEachTime;
                        }

                        //下一次从该信号哪里开始读信号值
                        long lastPos = lastPoses[s.GetSerialNumber()];
                        // The array passed first is collected as this signal's column values; the
                        // second is kept as the row x values whenever this read is the longest so
                        // far.
                        long readCount = s.ReadSerialDataFromFile(m_InstantIndex, lastPos, tmpPerTime, ref xData, ref temp, true);
                        lstReadRealCount.Add(readCount);

                        if (readCount > lstReadMaxCount)
                        {
                            lstReadMaxCount = readCount;
                            lstTempXData = temp;
                        }

                        //更新该信号下次读取起始点
                        lastPos += tmpPerTime;
                        // Each position advances by the amount requested rather than by readCount,
                        // so all signals stay on the same sample window.
                        lastPoses[s.GetSerialNumber()] = lastPos;

                        // Empty reads are counted; if every signal is empty in every pass, the
                        // export reports NoDataExport.
                        if (xData.Length == 0)
                        {
                            ret++;
                        }
                        else
                        {
                            lstTempData.AddRange(xData);
                        }
                    }

                    // The reads were appended one after another and may differ in length; FillData
                    // repacks them into equal-length columns.
                    FillData(lstTempData, lstReadMaxCount, lstReadRealCount, out xData);
                    lstTempData = null;

                    if (xData.Length > 0)
                    {
                        if (CheckFileSizeLimit(ref sw))
                        {
                            return (int)HDEvent.NotEnoughDiskSpace;
                        }
                        // Rows are written up to the longest read of this pass, using the x values
                        // of that read.
                        WriteData2File(sw, xData, lstTempXData, lstReadMaxCount, m_SignalCount, s0);
                        xData = null;
                        temp = null;
                    }
                }
                if (ret == m_SignalCount * readTimes)
                {
                    ret = (int)HDEvent.NoDataExport;
                }
                else
                {
                    ret = (int)HDEvent.NoError;
                }
                CloseStream(sw);
            }
            catch (Exception ex)
            {
                // An exception anywhere in the loop is logged, the writer is closed and
                // ExportDataAscError is returned.
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                
                CloseStream(sw);
                
                return (int)HDEvent.ExportDataAscError;
            }
            return ret;
        }

        private StreamWriter BuildAscHeader( string fn, Signal signal, int nInstantIndex)
        {
            // An existing file is deleted first, so a new export never mixes with an old one.
            if (File.Exists(fn))
            {
                File.Delete(fn);
            }
            StreamWriter sw = new StreamWriter(fn, false);
            string strValue = "";

            // The title line is the transform text followed by the application version when
            // IsUseMDServerComment is true, and by MDServerComment otherwise.
            if (m_MDExportParam.IsUseMDServerComment == true)
            {
                sw.WriteLine(MultiLanguage.GetText((int)LangIndex.Transform) + ViewUtil.GetVersion());
            }
            else
            {
                sw.WriteLine(MultiLanguage.GetText((int)LangIndex.Transform) + m_MDExportParam.MDServerComment);
            }
            // Column headers: absolute time, relative time, then one "name [unit]" cell per
            // signal, in the same order as the row cells written by WriteData2File.
            strValue = GetAbsoluteTimeHeader(signal, nInstantIndex);
            sw.Write(m_Fmt, strValue);
            strValue = GetRelativeTimeHeader(signal, nInstantIndex);
            sw.Write(m_Fmt, strValue);

            m_Signals.ForEach(F => { sw.Write(m_Fmt, GetSignalHeader(F)); });
            sw.WriteLine("");

            return sw;
        }

        protected string GetRelativeTimeHeader(Signal signal, int nInstantIndex )
        {
            string strValue = MultiLanguage.GetText((int)LangIndex.RelativeTime);       //相对时刻
            return strValue;
        }

        protected string GetAbsoluteTimeHeader(Signal signal, int nInstantIndex )
        {
            string strValue = MultiLanguage.GetText((int)LangIndex.AbsoluteTime);      //绝对时刻
            return strValue;
        }

        protected string GetSignalHeader(Signal signal)
        {
            return string.Format("{0} [{1}]", signal.GetName(), signal.GetUnit());
        }    

        protected void GetInfo(Signal s0, int signalCount,out long dataStartPos, out long dataCount, out int readTimes, out int perEachTime)
        {
            long startIndex = 0;
            // startIndex receives the clamped start, which becomes the first read position of
            // every signal.
            dataCount = CheckStartIndexAndDataCount(s0, ref startIndex);
            dataStartPos = startIndex;

            readTimes = 1;
            perEachTime = 1024;

            // Example: 4 signals give 1048576 / 4 = 262144 values per signal per pass. 2000
            // signals would give 524, which is raised to the floor of 1024.
            perEachTime = DataCountEachTime / signalCount;
            if (perEachTime < 1024)
            {
                perEachTime = 1024;
            }

            // 600000 values at 262144 per pass give 600000 / 262144 + 1 = 3 passes.
            readTimes = (int)(dataCount / perEachTime + 1);
        }

        private long CheckStartIndexAndDataCount(Signal signal, ref long StarIndex)
        {
            long dataCount = 0;
            long SignalLength = signal.GetTotalDataCount();
            long DataCountSetting = m_MDExportParam.ValuesCount;
            
            // A negative start is treated as 0, and a range past the end is cut back. With length
            // 1000, start 900 and count 500, 100 values are exported; a start beyond the end
            // exports 0.
            if (m_MDExportParam.IsExportSelectedRange == true)
            {
                long startIndex = m_MDExportParam.StartIndex;
                if (startIndex < 0)
                {
                    startIndex = 0;
                }
                StarIndex = startIndex;
                if (startIndex + DataCountSetting > SignalLength)
                {
                    dataCount = SignalLength - startIndex;
                    if (dataCount < 0)
                    {
                        dataCount = 0;
                    }
                }
                else
                {
                    dataCount = DataCountSetting;
                }
            }
            else
            {
                StarIndex = 0;
                dataCount = SignalLength;
            }            
            return dataCount;
        }

        /// <summary>
        /// Lays the concatenated reads out as one zero-padded block of readMaxCount values per
        /// signal. With real counts [3, 2] and readMaxCount 3, the input holds 5 values: signal 0
        /// fills indexes 0 to 2, signal 1 fills 3 and 4, and index 5 stays 0. Any null or empty
        /// input gives an empty array.
        /// </summary>
        protected void FillData(List<double> lstTempData, long readMaxCount, List<long> lstReadRealCount, out double[] lstData)
        {
            lstData = new double[0];
            if(lstTempData == null || lstTempData.Count == 0 || readMaxCount == 0 || lstReadRealCount == null || lstReadRealCount.Count == 0)
            {
                return;
            }

            int signalNum = lstReadRealCount.Count;
            lstData = new double[readMaxCount * signalNum];
            double[] TempData = lstTempData.ToArray();
            for (int i = 0; i < signalNum; i++)
            {
                double[] singleSignalData = new double[readMaxCount];

                long startIndex = 0;
                if (i == 0)
                {
                    startIndex = 0;
                }
                else
                {
                    // A signal's values start after the summed real counts of all earlier signals.
                    for (int j = 0; j < i; j++)
                    {
                        startIndex += lstReadRealCount[j];
                    }
                }
                Array.Copy(TempData, startIndex, singleSignalData, 0, lstReadRealCount[i]);
                Array.Copy(singleSignalData, 0, lstData, i * readMaxCount, readMaxCount);
            }
        }

        /// <summary>
        /// Row i takes signal j's value from data[i + dataCount * j], matching the column blocks
        /// built by FillData, so dataCount has to be the readMaxCount used there.
        /// </summary>
        private void WriteData2File(StreamWriter sw, double[] data, double[] xData, long dataCount, int signalCount, Signal signal, string[] sns = null)
        {
            if (sw == null) return;
            int digitalCount = GetDigitalCount();

            int xDigitalCount = Signal.GetXDigitalCount(signal);
            long startSampleTime = signal.GetStartSampleTime(m_InstantIndex);

            string FormatTime = GetTimeFormatString(xDigitalCount);

            int tmp;
            for (int i = 0; i < dataCount; i++)
            {
                DateTime dt = signal.GetValueTime(startSampleTime, xData[i], 0, out tmp, i);
                // CSV rows use seven fractional digits and a leading space; otherwise the format
                // follows the x digit count.
                if (m_IsCsvExport == true)
                {
                    string tmpFormatTime = "yyyy-MM-dd HH:mm:ss.fffffff";
                    sw.Write(m_Fmt, " " + dt.ToString(tmpFormatTime));
                }
                else
                {
                    sw.Write(m_Fmt, dt.ToString(FormatTime));
                }
                
                sw.Write(m_Fmt, ExtFun.Round(xData[i],xDigitalCount));

                for (int j = 0; j < signalCount; j++)
                {
                    // Values of time-series signals with the Brake or PBRelAct measure type are
                    // written as timestamps instead of numbers.
                    bool isTimeSignal = m_Signals[j].IsTimeSerial() && (m_Signals[j].GetMeasureType() == (short)MeaType.MeaType_Brake ||
                        m_Signals[j].GetMeasureType() == (short)MeaType.MeaType_PBRelAct);
                    if (isTimeSignal)
                    {
                        DateTime time = Signal.ConvertToValrolorTime(data[i + dataCount * j]);
                        // The sub-millisecond remainder of the ticks is multiplied by 100 and
                        // padded to six digits, so a remainder of 1234 ticks becomes 123400.
                        sw.Write(m_Fmt, time.ToString(@"yyyy-MM-dd HH:mm:ss.fff.") + (time.Ticks % TimeSpan.TicksPerMillisecond * 100).ToString("000000"));
                    }
                    else
                    {
                        sw.Write(m_Fmt, ExtFun.Round(data[i + dataCount * j], digitalCount));
                    }
                }
                sw.WriteLine("");
            }
            sns = null;
        }

        /// <summary>
        /// Non-time signal values are rounded to three decimals.
        /// </summary>
        private int GetDigitalCount()
        {
            return 3;
        }

        /// <summary>
        /// Zero or one digit gives one fractional digit, 2 gives two, and any value of 3 or more is
        /// capped at three.
        /// </summary>
        public string GetTimeFormatString(int timeDigital)
        {
            string timeFormatString = "yyyy-MM-dd HH:mm:ss.f";
            if (timeDigital >= 2)
            {
                if (timeDigital >= 3)
                {
                    timeDigital = 3;
                }
                for (int i = 2; i <= timeDigital; i++)
                {
                    timeFormatString += "f";
                }
            }
            return timeFormatString;
        }

        private bool CheckFileSizeLimit(ref StreamWriter sw)
        {
            return false;
        }

        protected void CloseStream(StreamWriter sw)
        {
            if (sw != null)
            {
                sw.Flush();
                sw.Close();
                sw = null;
            }
        }
    }
}
