/*
 * Exports the peak and valley lists found in each signal's samples over a chosen time range,
 * either as one combined file or as one file per signal, in .xlsx, .xls or .csv form. Output first
 * picks which lists to write from the export parameters, then branches on the extension. Every
 * path gets each signal's lists from GetExportInfoBySignal, which reads samples in chunks, and
 * lays them out as three header rows followed by one row per list index, with a position column
 * and a value column for each list. The .csv and .xls paths first write text under temporary .txt
 * names, then move or convert those files. m_FileName and m_FileExt are rewritten during a run,
 * and failures are logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Linq;
using Algorithm;
using ObdeVio;
using OfficeReport.Excel;
using OfficeReport.Excel.Writers;
using System.Diagnostics;

namespace ExportData
{
    /// <summary>
    /// Export state such as the file name, extension, cell formats, cancel flag and progress bar is
    /// inherited from TextExport. SetNewFileName changes m_FileName for good, so a second Output
    /// call on one instance would start from the already renamed path.
    /// </summary>
    public class PeakValleyListExport: TextExport
    {
        /// <summary>
        /// Chunk size, in samples, for reading a signal. The first chunk reads one sample fewer
        /// than this, and later chunks read up to this many.
        /// </summary>
        const int ROW_MAX_COUNT = 1048575;
        /// <summary>
        /// Workbook being written on the .xlsx paths. A new one is created for each per-signal
        /// file, and the catch blocks close whichever one is current.
        /// </summary>
        OpenXmlExcel m_Excel;
        /// <summary>
        /// Set by DealExportType at the start of Output. The layout code reads it to choose 4 or 2
        /// columns per signal and which header labels to write.
        /// </summary>
        ExportType m_ExportType;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PeakValleyListExport(List<Signal> lstSignal, ExportParam param, string fileName, string fileext, double starttime, double lasttime,string filedt)
        {
            m_FileDT = filedt;
            m_Signals = lstSignal;
            m_ExportParam = param;
            m_FileName = fileName;
            m_FileExt = fileext;
            m_StartTime = starttime;
            m_EndTime = lasttime;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetNewFileName()
        {
            // Needs a '.' in m_FileName, because LastIndexOf returns -1 otherwise and Substring
            // throws. For example, "D:\out\run.xlsx" becomes "D:\out\run", then the localized text
            // and m_FileExt are appended.
            var oldExt = m_FileName.Substring(0, m_FileName.LastIndexOf("."));
            m_FileName = oldExt + MultiLanguage.GetText(51167) + m_FileExt;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DealExportType()
        {
            // Valley and peak together give Both, valley alone gives Valley, and peak alone or
            // neither flag gives Peak. Every branch overwrites this first assignment.
            m_ExportType = ExportType.Both;
            if (m_ExportParam.IsSaveValleyList) //存谷值
            {
                m_ExportType = ExportType.Valley;
                if (m_ExportParam.IsSavePeakList) //存峰值
                {
                    m_ExportType = ExportType.Both;
                }
            }
            else //不存谷值
            {
                m_ExportType = ExportType.Peak;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Output()
        {
            // Returning on an empty list guarantees that m_Signals[0] exists. All four save
            // methods read it for the digit count and the start sample time.
            if (m_Signals.Count == 0)
                return;
            // Must run before either save path, because the columns per signal and the header
            // labels depend on m_ExportType.
            DealExportType();
            // The compare ignores case. Every other extension, .xls and .csv included, takes the
            // text path.
            if (string.Compare(m_FileExt, ".xlsx", true) == 0)
            {
                FileSaveAs_XLSX();
            }
            else
            {
                FileSaveAs_XlS_CSV();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        List<SignalExportInfo> GetLstExportInfo(ref int maxPeakCount, ref int maxValleyCount)
        {
            List<SignalExportInfo> infos = new List<SignalExportInfo>();
            for (int j = 0; j < m_Signals.Count; ++j)
            {
                // On cancel the loop stops early, so the returned list can hold fewer entries than
                // m_Signals.
                if (m_IsExportCanceled)
                    break;
                // The same ref counters are passed for every signal. After the loop they hold the
                // largest peak count and the largest valley count over all signals, and the larger
                // of the two sets the row count of the combined file.
                SignalExportInfo info = GetExportInfoBySignal(m_Signals[j], ref maxPeakCount, ref maxValleyCount);
                infos.Add(info);
            }
            return infos;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        SignalExportInfo GetExportInfoBySignal(Signal signal, ref int maxPeakCount , ref int maxValleyCount)
        {
            // Each call builds a new info object, so the lists cover only this signal.
            SignalExportInfo info = new SignalExportInfo(signal, m_ExportParam);

            // Sample count and offset use this signal's own rate. Example: rate
            // 1000, start 2 s, end 5 s gives Ceiling(3000) + 1 = 3001 samples from offset 2000.
            long totalSampleCnt = (long)(Math.Ceiling(signal.GetSampleFreq() * (m_EndTime - m_StartTime))) + 1;
            // The offset is the start time times the rate, truncated to a whole sample index.
            long sampleOffset = (long)(signal.GetSampleFreq() * m_StartTime);

            long sampleBase = 0;
            // Example: 2,100,000 samples gives 2,100,000 / 1,048,575 = 2, plus 1, so 3 chunks.
            int loopCount = (int)(totalSampleCnt / ROW_MAX_COUNT) + 1;
            for (int i = 0; i < loopCount; ++i)
            {
                int readCount = 0;
                // Continuing the 2,100,000 example: the first chunk reads 1,048,574, the second
                // reads the full 1,048,575 because 1,051,426 remain, and the third reads the last
                // 2,851.
                if (i == 0)
                {
                    if (totalSampleCnt > ROW_MAX_COUNT - 1)
                        readCount = ROW_MAX_COUNT - 1;
                    else
                        readCount = (int)totalSampleCnt;
                }
                else
                {
                    if (totalSampleCnt - sampleBase > ROW_MAX_COUNT)
                        readCount = ROW_MAX_COUNT;
                    else
                        readCount = (int)(totalSampleCnt - sampleBase);
                }

                double[] data;
                double[] walk;
                long lCount = 0L;
                // The chunk's start and end times come from the sample offset and the offset plus
                // readCount, each divided by the rate. The offset and count are also passed
                // directly. lCount is the number of samples returned.
                lCount = GetExportDataEx(signal, m_InstantIndex, m_YellowLinePos, sampleOffset / signal.GetSampleFreq(),
                    (sampleOffset + readCount) / signal.GetSampleFreq(), sampleOffset, readCount, out data, out walk);

                // sampleOffset is an absolute sample index in the signal, while sampleBase counts
                // samples within the range. Both advance by the requested readCount, not by
                // lCount.
                sampleOffset += readCount;
                sampleBase += readCount;

                // A chunk that returns no samples adds nothing to the peak/valley lists, but the
                // next chunk still starts after it.
                if (lCount == 0L || data.Length == 0)
                    continue;
                // Each non-empty chunk is passed to the same info object along with its walk and
                // data arrays and the returned count.
                info.CalData(walk, data, lCount);

                // The maxima are checked after every chunk, so they end at the largest list sizes
                // this info reaches. The counters may already hold larger values from earlier
                // signals.
                if (info.m_lstPeakList.Count > maxPeakCount)
                    maxPeakCount = info.m_lstPeakList.Count;

                if (info.m_lstValleyList.Count > maxValleyCount)
                    maxValleyCount = info.m_lstValleyList.Count;
            }
            return info;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override string GetFileNameBySignal(Signal signal, string suffix = "")
        {
            // m_FileName is used as a folder here. Example: signal "Temp" with filedt "A1" gives
            // "Temp_A1", then the localized text, the suffix and the current m_FileExt. During the
            // text path that extension is ".txt".
            return Path.Combine(m_FileName, string.Format("{0}_{1}{2}{3}{4}", CheckFilePath(signal.GetName()), m_FileDT, MultiLanguage.GetText(51167), suffix, m_FileExt));

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void FileSaveAs_XlS_CSV()
        {
            // In one-file mode the localized suffix is added before the extension swap below, so
            // the swap works on the renamed path.
            if (m_ExportParam.IsSaveInOneFile)
                SetNewFileName();
            string oldExt = m_FileExt;
            bool isCsvFile = false;
            #region 变换后缀名 ('.csv' or '.xls')
            // All text is written under .txt names first. string.Replace is case-sensitive and
            // replaces every occurrence of oldExt in the path, not only the final one.
            m_FileExt = ".txt";
            m_FileName = m_FileName.Replace(oldExt, m_FileExt);
            // Only .csv switches the cell format and separator to commas. For .xls the inherited
            // formats stay, and the text is converted afterwards.
            if (string.Compare(oldExt, ".csv", true) == 0)
            {
                isCsvFile = true;
                m_Fmt = "{0},";
                m_Fmt2 = "{0},";
                m_Separator = ",";
            }
            #endregion

            // Collects the path of every text file written, in signal order. The moves and
            // conversions below walk this list.
            var strFilenames = new StrList();

            if (m_ExportParam.IsSaveInOneFile)
            {
                SaveInOneFileCsv(strFilenames);

            }
            else
            {
                SaveEveryFileCsv(strFilenames);
            }

            // Empty when nothing was written, for example when an exception came before the writer
            // was created.
            string fname = strFilenames.Count > 0 ? strFilenames[0] : "";
            // Reverses the swap, so final paths use the original extension. In per-signal mode
            // m_FileName is restored as the output folder.
            m_FileName = m_FileName.Replace(m_FileExt, oldExt);
            m_FileExt = oldExt;
            StartProcessBar();
            List<int> colCount = new List<int>();
            // A one-element list, passed unchanged to every TextSaveAsExcel call.
            colCount.Add(1);
            try
            {
                if (m_ExportParam.IsSaveInOneFile)
                {
                    if (isCsvFile)
                    {
                        // If SaveInOneFileCsv deleted the temporary file after a failure, Exists
                        // is false and nothing is moved.
                        var fi = new FileInfo(fname);
                        if (fi.Exists)
                        {
                            // The existing target is deleted first because FileInfo.MoveTo(string)
                            // throws when the destination file exists.
                            if (File.Exists(m_FileName))
                                File.Delete(m_FileName);

                            fi.MoveTo(m_FileName);
                        }
                    }
                    else
                    {
                        DisplayProcessBar(0, string.Format(MultiLanguage.GetText(4109), ""));
                        // Converts the combined text file into m_FileName. The .txt file is not
                        // removed here.
                        DataExport.TextSaveAsExcel(fname, m_FileName, colCount);
                    }
                }
                else
                {
                    if (isCsvFile)
                    {
                        for (int i = 0; i < strFilenames.Count; ++i)
                        {
                            if (m_IsExportCanceled)
                                break;
                            var fn = strFilenames[i];
                            // Each .txt file is moved into the output folder under the same base
                            // name with the original extension. For example, "Temp_A1<text>.txt"
                            // becomes "Temp_A1<text>.csv".
                            var newfn = Path.Combine(m_FileName, Path.GetFileNameWithoutExtension(fn) + m_FileExt);
                            var fi = new FileInfo(fn);
                            if (fi.Exists)
                            {
                                if (File.Exists(newfn))
                                    File.Delete(newfn);
                                fi.MoveTo(newfn);
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < strFilenames.Count; ++i)
                        {
                            if (m_IsExportCanceled)
                                break;
                            var fn = strFilenames[i];
                            string sname = "";
                            // After a cancel, strFilenames can be shorter than m_Signals. The
                            // guard keeps the name lookup inside m_Signals.
                            if(m_Signals.Count > i)
                                sname = m_Signals[i].GetName();

                            // Progress comes from the file index. Example: file 2 of 4 shows 50.
                            DisplayProcessBar((int)((float)i / strFilenames.Count * 100f), string.Format(MultiLanguage.GetText(4109), sname));
                            fname = Path.Combine(m_FileName, Path.GetFileNameWithoutExtension(fn) + m_FileExt);
                            DataExport.TextSaveAsExcel(fn, fname, colCount);

                        }
                    }
                }
                strFilenames = null;
            }
            catch (Exception ex)
            {
                // Exceptions are only logged, so Output returns normally after a failed export.
                // The progress bar is closed in finally.
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            finally
            {
                CloseProcessBar();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SaveInOneFileCsv(StrList fns)
        {
            StreamWriter writer = null;
            try
            {
                // The digit count and the start sample time come from the first signal and are
                // used for the positions of every signal.
                int digitalCount = Signal.GetXDigitalCount(m_Signals[0]);
                long sampleOffsetTime = m_Signals[0].GetStartSampleTime(m_InstantIndex);
                int fmtType = GetTimeType();

                int maxPeakCount = 0;
                int maxValleyCount = 0;
                // Every signal is fully analysed before the file is opened, so all peak and valley
                // lists are held in memory together.
                List<SignalExportInfo> lstInfos = GetLstExportInfo(ref maxPeakCount, ref maxValleyCount);

                if (File.Exists(m_FileName))
                    File.Delete(m_FileName);
                // The file is opened with append set to false, so it is overwritten, and written
                // as UTF-8.
                writer = new StreamWriter(m_FileName, false, Encoding.UTF8);
                if (fns != null)
                    fns.Add(m_FileName);

                // The row count is the longest peak or valley list of any signal. Shorter lists
                // are padded below.
                int rowCount = maxPeakCount > maxValleyCount ? maxPeakCount : maxValleyCount;
                int eachSignalColumnCount = m_ExportType == ExportType.Both ? 4 : 2;
                // Row 1 has each signal's name followed by blank cells to fill its block. With
                // "{0}," and two signals in Both mode the line reads "A,,,,B,,,,".
                for (int j = 0; j < m_Signals.Count; ++j)
                {
                    writer.Write(m_Fmt, m_Signals[j].GetName());
                    for (int k = 1; k < eachSignalColumnCount; ++k)
                        writer.Write(m_Fmt, "");
                }
                writer.WriteLine();
                // Row 2 puts a group label over each position column and a blank over the value
                // column beside it.
                for (int j = 0; j < m_Signals.Count; ++j)
                {
                    if (m_ExportType == ExportType.Both)
                    {
                        writer.Write(m_Fmt, MultiLanguage.GetText(51162));
                        writer.Write(m_Fmt, "");
                        writer.Write(m_Fmt, MultiLanguage.GetText(51163));
                        writer.Write(m_Fmt, "");
                    }
                    else if (m_ExportType == ExportType.Peak)
                    {
                        writer.Write(m_Fmt, MultiLanguage.GetText(51162));
                        writer.Write(m_Fmt, "");
                    }
                    else
                    {
                        writer.Write(m_Fmt, MultiLanguage.GetText(51163));
                        writer.Write(m_Fmt, "");
                    }

                }
                writer.WriteLine();
                // Row 3 repeats the same pair of column labels for each exported list.
                for (int j = 0; j < m_Signals.Count; ++j)
                {
                    if (m_ExportType == ExportType.Both)
                    {
                        writer.Write(m_Fmt, MultiLanguage.GetText(51164));
                        writer.Write(m_Fmt, MultiLanguage.GetText(51165));
                        writer.Write(m_Fmt, MultiLanguage.GetText(51164));
                        writer.Write(m_Fmt, MultiLanguage.GetText(51165));
                    }
                    else
                    {
                        writer.Write(m_Fmt, MultiLanguage.GetText(51164));
                        writer.Write(m_Fmt, MultiLanguage.GetText(51165));
                    }
                }
                writer.WriteLine();
                // Format string for absolute times, built from the first signal's digit count.
                string temp = GetTimeFormatString(digitalCount);

                for (int i = 0; i < rowCount; ++i)
                {
                    if (m_IsExportCanceled)
                        break;
                    for (int j = 0; j < m_Signals.Count; ++j)
                    {
                        SignalExportInfo info = lstInfos[j];
                        // Row i takes entry i of each list. A missing entry writes two empty
                        // cells, so the columns of later signals stay aligned.
                        if (m_ExportType != ExportType.Valley)
                        {
                            if (i < info.m_lstPeakList.Count)
                            {
                                object posTota;
                                // Relative mode writes the position rounded to digitalCount
                                // decimals. Absolute mode turns it into a formatted date and time.
                                if (m_ExportParam.IsRelativeTime)
                                    posTota = ExtFun.Round(info.m_lstPeakList[i].pos, digitalCount);
                                else
                                {
                                    int temp1 = 0;
                                    // GetValueTime receives the first signal's start sample time
                                    // and the fmtType from GetTimeType. Its out value is not used.
                                    System.DateTime time = m_Signals[j].GetValueTime(sampleOffsetTime, info.m_lstPeakList[i].pos, fmtType, out temp1);
                                    posTota = time.ToString(temp);
                                }
                                writer.Write(m_Fmt, posTota);
                                writer.Write(m_Fmt, ExcelTransforData(info.m_lstPeakList[i].data));
                            }
                            else
                            {
                                writer.Write(m_Fmt, "");
                                writer.Write(m_Fmt, "");
                            }
                        }
                        if (m_ExportType != ExportType.Peak)
                        {
                            if (i < info.m_lstValleyList.Count)
                            {
                                object posTota;
                                if (m_ExportParam.IsRelativeTime)
                                    posTota = ExtFun.Round(info.m_lstValleyList[i].pos, digitalCount);
                                else
                                {
                                    int temp1 = 0;
                                    DateTime time = m_Signals[j].GetValueTime(sampleOffsetTime, info.m_lstValleyList[i].pos, fmtType, out temp1);
                                    posTota = time.ToString(temp);
                                }

                                writer.Write(m_Fmt, posTota);
                                writer.Write(m_Fmt, ExcelTransforData(info.m_lstValleyList[i].data));
                            }
                            else
                            {
                                writer.Write(m_Fmt, "");
                                writer.Write(m_Fmt, "");
                            }
                        }
                    }
                    writer.WriteLine();
                    // Progress comes from the row index. Example: row 250 of 1000 shows 25.
                    DisplayProcessBar((int)((float)i / rowCount * 100f), MultiLanguage.GetText(51168));
                }

                CloseStream(writer);
            }
            catch (System.Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                // The partial file is deleted, but its path stays in fns. The later .csv move then
                // finds no file and skips it.
                if (writer != null)
                {
                    writer.Close();
                    File.Delete(m_FileName);
                }
            }


        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SaveEveryFileCsv(StrList fns)
        {
            // Read once from the first signal and used for every per-signal file.
            int digitalCount = Signal.GetXDigitalCount(m_Signals[0]);
            long sampleOffsetTime = m_Signals[0].GetStartSampleTime(m_InstantIndex);
            int fmtType = GetTimeType();
            // This progress bar is closed in finally. FileSaveAs_XlS_CSV starts a new one after
            // this method returns.
            StartProcessBar();

            StreamWriter writer = null;
            try
            {
                string temp = GetTimeFormatString(digitalCount);
                for (int i = 0; i < m_Signals.Count; ++i)
                {
                    if (m_IsExportCanceled)
                    {
                        // On cancel the files already written in this run are deleted; the other
                        // files in the output folder, such as the data export itself, stay.
                        foreach (string file in fns)
                        {
                            File.Delete(file);
                        }
                        break;
                    }

                    // While this runs m_FileExt is ".txt", so each path ends in .txt inside the
                    // m_FileName folder.
                    var fn = GetFileNameBySignal(m_Signals[i]);
                    if (File.Exists(fn))
                        File.Delete(fn);
                    writer = new StreamWriter(fn, false, Encoding.UTF8);
                    if (fns != null)
                        fns.Add(fn);

                    // Fresh counters give each file a row count that depends only on its own
                    // signal.
                    int maxPeakCount = 0;
                    int maxValleyCount = 0;
                    SignalExportInfo info = GetExportInfoBySignal(m_Signals[i], ref maxPeakCount, ref maxValleyCount);

                    // WriteLine with the format writes the name, then one separator, then the line
                    // end. Unlike the combined file, no blank cells are added after the name.
                    writer.WriteLine(m_Fmt, m_Signals[i].GetName());
                    if (m_ExportType == ExportType.Both)
                    {
                        writer.Write(m_Fmt, MultiLanguage.GetText(51162));
                        writer.Write(m_Fmt, "");
                        writer.Write(m_Fmt, MultiLanguage.GetText(51163));
                        writer.Write(m_Fmt, "");
                    }
                    else if (m_ExportType == ExportType.Peak)
                    {
                        writer.Write(m_Fmt, MultiLanguage.GetText(51162));
                        writer.Write(m_Fmt, "");
                    }
                    else
                    {
                        writer.Write(m_Fmt, MultiLanguage.GetText(51163));
                        writer.Write(m_Fmt, "");
                    }
                    writer.WriteLine();

                    if (m_ExportType == ExportType.Both)
                    {
                        writer.Write(m_Fmt, MultiLanguage.GetText(51164));
                        writer.Write(m_Fmt, MultiLanguage.GetText(51165));
                        writer.Write(m_Fmt, MultiLanguage.GetText(51164));
                        writer.Write(m_Fmt, MultiLanguage.GetText(51165));
                    }
                    else
                    {
                        writer.Write(m_Fmt, MultiLanguage.GetText(51164));
                        writer.Write(m_Fmt, MultiLanguage.GetText(51165));
                    }
                    writer.WriteLine();

                    // The row count is the longer of this signal's peak list and valley list.
                    int rowCount = maxPeakCount > maxValleyCount ? maxPeakCount : maxValleyCount;

                    if (m_IsExportCanceled)
                    {
                        break;
                    }
                    // Same cell layout and padding as the combined file, with one signal per file.
                    for (int j = 0; j < rowCount; ++j)
                    {
                        if (m_ExportType != ExportType.Valley)
                        {
                            if (j < info.m_lstPeakList.Count)
                            {
                                object posTota;
                                if (m_ExportParam.IsRelativeTime)
                                    posTota = ExtFun.Round(info.m_lstPeakList[j].pos, digitalCount);
                                else
                                {
                                    int temp1 = 0;
                                    System.DateTime time = m_Signals[i].GetValueTime(sampleOffsetTime, info.m_lstPeakList[j].pos, fmtType, out temp1);
                                    posTota = time.ToString(temp);
                                }
                                writer.Write(m_Fmt, posTota);
                                writer.Write(m_Fmt, ExcelTransforData(info.m_lstPeakList[j].data));
                            }
                            else
                            {
                                writer.Write(m_Fmt, "");
                                writer.Write(m_Fmt, "");
                            }
                        }
                        if (m_ExportType != ExportType.Peak)
                        {
                            if (j < info.m_lstValleyList.Count)
                            {
                                object posTota;
                                if (m_ExportParam.IsRelativeTime)
                                    posTota = ExtFun.Round(info.m_lstValleyList[j].pos, digitalCount);
                                else
                                {
                                    int temp1 = 0;
                                    System.DateTime time = m_Signals[i].GetValueTime(sampleOffsetTime, info.m_lstValleyList[j].pos, fmtType, out temp1);
                                    posTota = time.ToString(temp);
                                }
                                writer.Write(m_Fmt, posTota);
                                writer.Write(m_Fmt, ExcelTransforData(info.m_lstValleyList[j].data));
                            }
                            else
                            {
                                writer.Write(m_Fmt, "");
                                writer.Write(m_Fmt, "");
                            }
                        }

                        writer.WriteLine();
                    }
                    CloseStream(writer);
                    // Progress is shown after each finished file. Example: the third of 4 files
                    // shows 75.
                    DisplayProcessBar((int)((float)(i + 1) / m_Signals.Count * 100f), MultiLanguage.GetText(51168));

                }
            }
            catch (System.Exception ex)
            {
                // Any earlier files stay on disk and stay in fns, so the caller still moves or
                // converts them.
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                if (writer != null)
                    writer.Close();
            }
            finally
            {
                CloseProcessBar();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void FileSaveAs_XLSX()
        {
            if (m_ExportParam.IsSaveInOneFile)
            {
                // In one-file mode the name gets the localized suffix before the workbook is
                // created.
                SetNewFileName();
                SaveInOneFile();
            }
            else
            {
                SaveEveryFile();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SaveInOneFile()
        {
            try
            {
                // An existing file is deleted before the workbook is created at the same path.
                if (File.Exists(m_FileName))
                    File.Delete(m_FileName);
                StartProcessBar();
                m_Excel = new OpenXmlExcel();
                m_Excel.CreateExcel(m_FileName, 1);
                // Sheet 1 is selected before any rows are added.
                m_Excel.SetSheetIndex(1, null);
                int digitalCount = Signal.GetXDigitalCount(m_Signals[0]);
                long sampleOffsetTime = m_Signals[0].GetStartSampleTime(m_InstantIndex);
                int fmtType = GetTimeType();
                int eachSignalColumnCount = 0;
                if (m_ExportType == ExportType.Both)
                {
                    eachSignalColumnCount = 4;
                }
                else
                {
                    eachSignalColumnCount = 2;
                }
                int maxPeakCount = 0;
                int maxValleyCount = 0;
                // All signals are analysed before any data row is built, and the shared maxima set
                // the number of rows.
                List<SignalExportInfo> lstInfos = GetLstExportInfo(ref maxPeakCount, ref maxValleyCount);
                ExcelRowsSet rowsSet = FillHeaderRowsSet(m_Signals, eachSignalColumnCount);
                // The header takes rows 1 to 3, so data rows start at row 4.
                m_Excel.AddRow(rowsSet);
                int rowCount = maxPeakCount > maxValleyCount ? maxPeakCount : maxValleyCount;
                // Offset of the valley pair within a signal's block: 3 when the peak pair sits in
                // front of it, 1 otherwise.
                int valleyColumn = m_ExportType == ExportType.Both ? 3 : 1;
                List<ExcelRow> dataRow = new List<ExcelRow>();
                for (int i = 0; i < rowCount; ++i)
                {
                    if (m_IsExportCanceled)
                        break;

                    ExcelRow excelRow = new ExcelRow();
                    for (int j = 0; j < m_Signals.Count; ++j)
                    {
                        SignalExportInfo info = lstInfos[j];
                        // Signal j's block starts at column 1 + j * eachSignalColumnCount.
                        // Example, in Both mode with j = 2: peaks go in columns 9 and 10, and
                        // valleys in 11 and 12.
                        if (i < info.m_lstPeakList.Count)
                        {
                            object posTota;
                            if (m_ExportParam.IsRelativeTime)
                                posTota = ExtFun.Round(info.m_lstPeakList[i].pos, digitalCount);
                            else
                            {
                                int temp = 0;
                                // In absolute mode the cell gets the value returned by
                                // GetValueTime, not a formatted string as on the text path.
                                posTota = m_Signals[j].GetValueTime(sampleOffsetTime, info.m_lstPeakList[i].pos, fmtType, out temp);
                            }
                            AddExcelCell(4 + i, 1 + j * eachSignalColumnCount, posTota, ref excelRow);
                            AddExcelCell(4 + i, 2 + j * eachSignalColumnCount, ExcelTransforData(info.m_lstPeakList[i].data), ref excelRow);
                        }
                        // When an index is past the end of a list, no cell is added here, unlike
                        // the text path, which writes blanks.
                        if (i < info.m_lstValleyList.Count)
                        {
                            object posTota;
                            if (m_ExportParam.IsRelativeTime)
                                posTota = ExtFun.Round(info.m_lstValleyList[i].pos, digitalCount);
                            else
                            {
                                int temp = 0;
                                posTota = m_Signals[j].GetValueTime(sampleOffsetTime, info.m_lstValleyList[i].pos, fmtType, out temp);
                            }
                            AddExcelCell(4 + i, valleyColumn + j * eachSignalColumnCount, posTota, ref excelRow);
                            AddExcelCell(4 + i, valleyColumn + 1 + j * eachSignalColumnCount, ExcelTransforData(info.m_lstValleyList[i].data), ref excelRow);
                        }
                    }
                    // Rows are collected and written in one WriteToExcel call after the loop. A
                    // cancel still writes the rows already built and closes the workbook.
                    dataRow.Add(excelRow);
                    DisplayProcessBar((int)((float)i / rowCount * 100f), MultiLanguage.GetText(51168));
                }
                WriteToExcel(ref dataRow);
                m_Excel.Close();
            }
            catch (Exception ex)
            {
                // Close has its own try, so a second failure does not replace the original
                // exception, which is then logged.
                try
                {
                    if (m_Excel != null)
                        m_Excel.Close();
                }
                catch (Exception)
                {
                }
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            finally
            {
                CloseProcessBar();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SaveEveryFile()
        {
            // Taken from the first signal and used for every workbook.
            int digitalCount = Signal.GetXDigitalCount(m_Signals[0]);
            long sampleOffsetTime = m_Signals[0].GetStartSampleTime(m_InstantIndex);
            int fmtType = GetTimeType();
            StartProcessBar();
            try
            {
                for (int i = 0; i < m_Signals.Count; ++i)
                {
                    if (m_IsExportCanceled)
                        break;

                    int maxPeakCount = 0;
                    int maxValleyCount = 0;
                    // The signal is analysed before its file is created. The counters start at
                    // zero, so the row count covers this signal only.
                    SignalExportInfo info = GetExportInfoBySignal(m_Signals[i], ref maxPeakCount, ref maxValleyCount);
                    var fn = GetFileNameBySignal(m_Signals[i]);
                    if (File.Exists(fn))
                        File.Delete(fn);
                    m_Excel = new OpenXmlExcel();
                    m_Excel.CreateExcel(fn, 3);
                    m_Excel.SetSheetIndex(1, null);
                    // Valleys share columns 1 and 2 unless Both mode puts them in 3 and 4.
                    int valleyColumn = m_ExportType == ExportType.Both ? 3 : 1;

                    var excelRow = new ExcelRow();
                    var excelRow2 = new ExcelRow();
                    var excelRow3 = new ExcelRow();
                    AddExcelCell(1, 1, m_Signals[i].GetName(), ref excelRow);
                    // Header rows and data rows share one list, so a single WriteToExcel call
                    // writes both.
                    var dataRow = new List<ExcelRow>();
                    if (m_ExportType == ExportType.Both)
                    {
                        AddExcelCell(2, 1, MultiLanguage.GetText(51162), ref excelRow2);
                        AddExcelCell(2, 3, MultiLanguage.GetText(51163), ref excelRow2);
                        AddExcelCell(3, 1, MultiLanguage.GetText(51164), ref excelRow3);
                        AddExcelCell(3, 2, MultiLanguage.GetText(51165), ref excelRow3);
                        AddExcelCell(3, 3, MultiLanguage.GetText(51164), ref excelRow3);
                        AddExcelCell(3, 4, MultiLanguage.GetText(51165), ref excelRow3);
                    }
                    else if (m_ExportType == ExportType.Peak)
                    {
                        AddExcelCell(2, 1, MultiLanguage.GetText(51162), ref excelRow2);
                        AddExcelCell(3, 1, MultiLanguage.GetText(51164), ref excelRow3);
                        AddExcelCell(3, 2, MultiLanguage.GetText(51165), ref excelRow3);
                    }
                    else
                    {
                        AddExcelCell(2, 1, MultiLanguage.GetText(51163), ref excelRow2);
                        AddExcelCell(3, 1, MultiLanguage.GetText(51164), ref excelRow3);
                        AddExcelCell(3, 2, MultiLanguage.GetText(51165), ref excelRow3);
                    }
                    dataRow.Add(excelRow);
                    dataRow.Add(excelRow2);
                    dataRow.Add(excelRow3);

                    var rowCount = maxPeakCount > maxValleyCount ? maxPeakCount : maxValleyCount;
                    if (m_IsExportCanceled)
                        break;

                    for (int j = 0; j < rowCount; ++j)
                    {
                        // Row 4 + j holds entry j of each list. Entries past a list's end add no
                        // cells.
                        var excelRow4 = new ExcelRow();
                        if (j < info.m_lstPeakList.Count)
                        {
                            object posTota;
                            if (m_ExportParam.IsRelativeTime)
                                posTota = ExtFun.Round(info.m_lstPeakList[j].pos, digitalCount);
                            else
                            {
                                int temp = 0;
                                posTota = m_Signals[i].GetValueTime(sampleOffsetTime, info.m_lstPeakList[j].pos, fmtType, out temp);
                            }
                            AddExcelCell(4 + j, 1, posTota, ref excelRow4);
                            AddExcelCell(4 + j, 2, ExcelTransforData(info.m_lstPeakList[j].data), ref excelRow4);
                        }
                        if (j < info.m_lstValleyList.Count)
                        {
                            object posTota;
                            if (m_ExportParam.IsRelativeTime)
                                posTota = ExtFun.Round(info.m_lstValleyList[j].pos, digitalCount);
                            else
                            {
                                int temp = 0;
                                posTota = m_Signals[i].GetValueTime(sampleOffsetTime, info.m_lstValleyList[j].pos, fmtType, out temp);
                            }
                            AddExcelCell(4 + j, valleyColumn, posTota, ref excelRow4);
                            AddExcelCell(4 + j, valleyColumn + 1, ExcelTransforData(info.m_lstValleyList[j].data), ref excelRow4);
                        }
                        dataRow.Add(excelRow4);
                    }
                    // Each workbook is written and closed before the next signal starts, so
                    // m_Excel only ever holds the current file.
                    WriteToExcel(ref dataRow);
                    m_Excel.Close();
                    DisplayProcessBar((int)((float)(i + 1) / m_Signals.Count * 100f), MultiLanguage.GetText(51168));
                }
            }
            catch (Exception ex)
            {
                try
                {
                    if (m_Excel != null)
                        m_Excel.Close();
                }
                catch (Exception)
                {
                }
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            finally
            {
                CloseProcessBar();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ExcelRowsSet FillHeaderRowsSet(List<Signal> lstSignal, int eachSignalColumnCount)
        {
            ExcelRowsSet rowsSet = new ExcelRowsSet();
            // A null or empty list gives an empty set of rows.
            if (lstSignal == null || lstSignal.Count == 0)
                return rowsSet;

            var excelRow = new ExcelRow();
            var excelRow2 = new ExcelRow();
            var excelRow3 = new ExcelRow();
            // Example, in Both mode with i = 1: the name and the first group label go in column 5,
            // the second group label in column 7, and the row-3 labels in columns 5 to 8.
            for (int i = 0; i < lstSignal.Count; ++i)
            {
                AddExcelCell(1, 1 + eachSignalColumnCount * i, lstSignal[i].GetName(), ref excelRow);
                if (m_ExportType == ExportType.Both)
                {
                    AddExcelCell(2, 1 + eachSignalColumnCount * i, MultiLanguage.GetText(51162), ref excelRow2);
                    AddExcelCell(2, 3 + eachSignalColumnCount * i, MultiLanguage.GetText(51163), ref excelRow2);
                    AddExcelCell(3, 1 + eachSignalColumnCount * i, MultiLanguage.GetText(51164), ref excelRow3);
                    AddExcelCell(3, 2 + eachSignalColumnCount * i, MultiLanguage.GetText(51165), ref excelRow3);
                    AddExcelCell(3, 3 + eachSignalColumnCount * i, MultiLanguage.GetText(51164), ref excelRow3);
                    AddExcelCell(3, 4 + eachSignalColumnCount * i, MultiLanguage.GetText(51165), ref excelRow3);
                }
                else if (m_ExportType == ExportType.Peak)
                {
                    AddExcelCell(2, 1 + eachSignalColumnCount * i, MultiLanguage.GetText(51162), ref excelRow2);
                    AddExcelCell(3, 1 + eachSignalColumnCount * i, MultiLanguage.GetText(51164), ref excelRow3);
                    AddExcelCell(3, 2 + eachSignalColumnCount * i, MultiLanguage.GetText(51165), ref excelRow3);
                }
                else
                {
                    AddExcelCell(2, 1 + eachSignalColumnCount * i, MultiLanguage.GetText(51163), ref excelRow2);
                    AddExcelCell(3, 1 + eachSignalColumnCount * i, MultiLanguage.GetText(51164), ref excelRow3);
                    AddExcelCell(3, 2 + eachSignalColumnCount * i, MultiLanguage.GetText(51165), ref excelRow3);
                }
            }
            rowsSet.Add(excelRow);
            rowsSet.Add(excelRow2);
            rowsSet.Add(excelRow3);
            return rowsSet;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddExcelCell(int rowIndex, int columnIndex, object val, ref ExcelRow excelRow)
        {
            // X is the row number and Y the column number, both starting at 1, as the callers use
            // them.
            var cell = new ExcelCell();
            cell.X = rowIndex;
            cell.Y = columnIndex;
            cell.Value = val;
            excelRow.Cells.Add(cell);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void WriteToExcel(ref List<ExcelRow> dataRow)
        {
            // Rows with no cells are left out. AddRow is called only when at least one row has
            // cells.
            bool hasData = false;
            var rowsSet = new ExcelRowsSet();
            for (int i = 0; i < dataRow.Count; ++i)
            {
                if (dataRow[i].Cells.Count > 0)
                {
                    hasData = true;
                    rowsSet.Add(dataRow[i]);
                }
            }
            if (hasData)
            {
                m_Excel.AddRow(rowsSet);
                // Replaces the caller's list through ref after writing. When no row had cells, the
                // list is left unchanged.
                dataRow = new List<ExcelRow>();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ExcelTransforData(double data)
        {
            // Every exported value is rounded to the digit count from GetDigitalCount, on both the
            // text and the Excel paths.
            return ExtFun.Round(data, GetDigitalCount());
        }
    }
}
