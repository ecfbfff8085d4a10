/*
 * Exports signals into an Access database in two steps: each signal's samples are written to a
 * UTF-8 comma-separated text file in a temp folder, and those files are then imported as tables
 * through COM automation. Save copies the file settings from the DataExport, fills the shared
 * fields through InitParams, estimates the sample count per signal and hands off to the virtual
 * SaveData, which a subclass overrides. OutputData, WriteData and CloseStream produce the temp
 * files, while CreateAccess, Txt2Access and CloseAccess open, fill and release a database. The
 * file-writing members read m_ExportParam and m_UseSelParam, so InitParams must run before any of
 * them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using Algorithm;
using ObdeVio;
using ExtFun = ObdeVio.ExtFun;
using ExportDatas.Source.DataExport;
using ExportDatas.Source.PickData;
using ExportDataPlugin;
using Microsoft.Office.Interop.Access;
using ViewControl;

namespace ExportDatas
{
    /// <summary>
    /// On its own, SaveData returns -1, so a subclass has to supply the actual write loop.
    /// </summary>
    internal class AccessSave:Save
    {
        protected bool m_IsFirst = true;
        /// <summary>
        /// Shared by every OutputData call when peak or valley files are requested.
        /// </summary>
        protected FindPeakVally m_fpv = new FindPeakVally();

        public AccessSave()
        {
        }

        /// <summary>
        /// Returns ER_NoData before doing any work when the signal list is empty; otherwise it
        /// returns whatever SaveData returns.
        /// </summary>
        public int Save(DataExport dataExport, StrList fns = null)
        {
            m_FileName = dataExport.m_FileName;
            m_FileExt = dataExport.m_FileExt;
            m_FileDT = dataExport.m_FileDT;
            m_Project = dataExport.m_Project;
            InitParams(dataExport.m_ExportParam, dataExport.m_UseSelParam, dataExport.m_BaseControl, dataExport.m_Signals);
            m_PickData = new PickData(dataExport.m_ExportParam);
            if (m_Signals.Count <= 0)
            {
                return (int)ExportResult.ER_NoData;
            }
            long dataCount = 0;
            // The first signal alone sets the per-signal sample count used by every signal.
            if (m_Signals[0].IsBlcokSerial())
            {
                dataCount = m_Signals[0].GetMaxScreenSize();
            }
            else
            {
                // Samples in the time window plus one. For example, 1000 Hz over 0 to 200 s gives
                // ceil(200000) + 1 = 200001.
                dataCount = (long)Math.Ceiling(m_Signals[0].GetSampleFreq() * (m_EndTime - m_StartTime)) + 1;
            }
            // With 4 signals of 200001 samples the product is 800004, which is over the threshold,
            // so the progress bar is started; smaller exports run without it.
            if (m_SignalCount * dataCount > 500000)
            {
                ProgressBarUtil.StartProcessBar();
            }

            m_IsFirst = true;

            return SaveData(dataCount, fns);
        }

        /// <summary>
        /// m_DataQuery and m_ChatShortName are assigned only when baseControl qualifies, so a null
        /// control leaves their earlier values in place.
        /// </summary>
        protected void InitParams(ExportParam exportParam, ExportUserSelTmpParam exportUserSelTmpParam, CommonControl baseControl, List<Algorithm.Signal> signals)
        {
            m_ExportParam = exportParam;
            m_UseSelParam = exportUserSelTmpParam;
            m_Signals = signals;
            m_SignalCount = m_Signals.Count;
            m_StartTime = m_UseSelParam.m_dbBeginTime;
            m_EndTime = m_UseSelParam.m_dbEndTime;
            if (baseControl is ISignalInfoQuery)
            {
                m_DataQuery = baseControl as ISignalInfoQuery;
            }

            if (baseControl != null)
            {
                m_ChatShortName = baseControl.ChatShortName;
            }
        }

        protected virtual int SaveData(long dataCount, StrList fns=null)
        {
            return -1;
        }

        /// <summary>
        /// Index 0 targets m_FileName itself. Index n inserts a localized split label and the
        /// number before the extension, so data.accdb with index 2 becomes
        /// data(&lt;label&gt;2).accdb. Any existing file at that path is deleted first, because a
        /// new database is created there.
        /// </summary>
        protected Microsoft.Office.Interop.Access.Application CreateAccess(int idx = 0)
        {
            string file = m_FileName;
            if (idx > 0)
            {
                file = Path.Combine(Path.GetDirectoryName(file), string.Format("{0}({1}{2}){3}", Path.GetFileNameWithoutExtension(file), MultiLanguage.GetText(IDS.IDS_ExportSplit), idx, Path.GetExtension(file)));
            }
            if (File.Exists(file))
            {
                File.Delete(file);
            }
            // The COM class for this fixed CLSID is created at runtime and cast to the Access
            // Application interface. If the class is missing, this throws, and SaveToAccess
            // catches and logs the exception.
            Microsoft.Office.Interop.Access.Application acc = (Microsoft.Office.Interop.Access.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("73A4C9C1-D68D-11D0-98BF-00A0C90DC8D9")));
            acc.Visible = false;
            acc.NewCurrentDatabase(file);
            return acc;
        }

        /// <summary>
        /// Writes one signal's window to a temp text file, plus optional peak and valley files.
        /// noData receives one "" when the signal gave no samples; otherwise it receives the table
        /// name of each file written. Callers count the "" entries to detect an export with no data
        /// at all.
        /// </summary>
        protected void OutputData(int step, List<string> noData, string header, string tmpPath, Algorithm.Signal F, long dataCount)
        {
            double[] xData = null;
            double[] yData = null;
            // The start sample is the sample rate times the start time, truncated, so 1000 Hz and
            // 2.5 s give 2500. PickData advances it through ref.
            long lastPos = (long)(F.GetSampleFreq() * m_StartTime);
            // The first out array holds the values and the second holds the times, as the
            // WriteData call below shows: xData goes into the value column and yData into the time
            // column.
            long len = PickData(F, m_InstantIndex, m_UseSelParam.m_dbYellowLine, ref lastPos, dataCount, out xData, out yData);
            if (len == 0)
            {
                noData.Add("");
            }
            else
            {
                string name = F.GetName();
                // The data, peak and valley file names are passed through CheckFilePath, and
                // later lookups do the same with the table name.
                string path = Path.Combine(tmpPath, this.CheckFilePath(name) + ".txt");
                StreamWriter sw = new StreamWriter(path, false, Encoding.UTF8);

                noData.Add(name);
                sw.WriteLine(header);
                WriteData(sw, xData, xData.Length, yData, null, F);
                CloseStream(sw);
                if (m_ExportParam.IsSaveTopValue)
                {
                    int[] peakIndex;
                    double[] peaks = null;
                    bool contain = false;
                    // Peak rows are written with the x values at peakIndex.
                    len = m_fpv.FindPeak(xData, out peaks, out peakIndex, ref contain);
                    if (len > 0)
                    {
                        string pathPeak = Path.Combine(tmpPath, this.CheckFilePath(name + "_peak") + ".txt");
                        StreamWriter swPeak = new StreamWriter(pathPeak, false, Encoding.UTF8);
                        noData.Add(name + "_Peak");
                        swPeak.WriteLine(header);
                        // Each peak value is paired with the time in yData at the same index.
                        WriteData(swPeak, peaks, len, peakIndex.Select(i => yData[i]).ToArray(), null, F);
                        CloseStream(swPeak);
                        peaks = null;
                        peakIndex = null;
                    }
                }

                if (m_ExportParam.IsSaveLowValue)
                {
                    int[] vallyIndex;
                    double[] vallys = null;
                    bool contain = false;
                    // Same as the peak branch, but for valleys, in a separate file and table.
                    len = m_fpv.FindVally(xData, out vallys, out vallyIndex, ref contain);
                    if (len > 0)
                    {
                        string pathVally = Path.Combine(tmpPath, this.CheckFilePath(name + "_vally") + ".txt");
                        StreamWriter swVally = new StreamWriter(pathVally, false, Encoding.UTF8);
                        noData.Add(name + "_Vally");
                        swVally.WriteLine(header);
                        WriteData(swVally, vallys, len, vallyIndex.Select(i => yData[i]).ToArray(), null, F);
                        CloseStream(swVally);
                        vallys = null;
                        vallyIndex = null;
                    }
                }
            }//else end
            xData = null;
            yData = null;
            // The bar advances by step even when the signal produced no file.
            ProgressBarUtil.DisplayProcessBar(step, MultiLanguage.GetText(IDS.IDS_Exporting));
        }

        /// <summary>
        /// Imports a temp text file as a table, using its first line as field names and reading it
        /// as UTF-8, then makes columnName the primary key. On success the text file is deleted. On
        /// any failure it returns false and leaves the file in place, so the caller can retry the
        /// import into another database.
        /// </summary>
        protected bool Txt2Access(Microsoft.Office.Interop.Access.Application access, string tableName, string fileName, string columnName)
        {
            try
            {
                access.DoCmd.
                    TransferText(AcTextTransferType.acImportDelim, "", tableName, fileName, true,
                    Type.Missing, System.Text.Encoding.UTF8.CodePage);
                // Doubling ']' keeps a name that contains it inside the bracketed identifier.
                access.DoCmd.RunSQL(string.Format("alter table [{0}] add constraint PK_DORVAREN primary key([{1}])", tableName.Replace("]", "]]"), columnName.Replace("]", "]]")), System.Reflection.Missing.Value);
                File.Delete(fileName);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Quits without saving objects and releases the COM reference. The null assignment clears
        /// only the parameter, so callers set their own variable to null afterwards.
        /// </summary>
        protected void CloseAccess(Microsoft.Office.Interop.Access.Application access)
        {
            access.DoCmd.Quit(AcQuitOption.acQuitSaveNone);
            System.Runtime.InteropServices.Marshal.ReleaseComObject(access);
            access = null;
        }
        /// <summary>
        /// Writes one line per sample: a 1-based sequence number, the time, the value, and a fourth
        /// averaged column when that option is on and chouDianAve has an entry at that index.
        /// Values are rounded through ExtFun.Round to GetDigitalCount digits.
        /// </summary>
        protected void WriteData(StreamWriter sw, double[] data, long len, double[] xData, double[] chouDianAve, Algorithm.Signal signal)
        {
            int digitalCount = GetDigitalCount();
            int xDigitalCount = Algorithm.Signal.GetXDigitalCount(signal);
            // timeType is 1 for the GPS clock and 2 for the computer clock. It stays 0 for
            // relative time, and also for absolute time when neither flag is set.
            int timeType = 0;
            if (!m_ExportParam.IsRelativeTime)
            {
                if (m_ExportParam.IsGPSTime)
                {
                    timeType = 1;
                }
                else if (m_ExportParam.IsComputerTime)
                {
                    timeType = 2;
                }
            }

            // Relative mode writes the time value as a number. Absolute mode converts each time
            // through GetValueTime, starting from the signal's first start sample, and formats it
            // with the format for the signal's x digit count.
            if (m_ExportParam.IsRelativeTime)
            {
                for (long xx = 0; xx < len; xx++)
                {
                    double x1 = ExtFun.Round(xData[xx], xDigitalCount);
                    double y1 = ExtFun.Round(data[xx], digitalCount);
                    if (m_ExportParam.IsOutPutChouDianAve && chouDianAve != null && chouDianAve.Length > xx)
                    {
                        sw.WriteLine("{0},{1},{2},{3}", xx + 1, x1, y1, ExtFun.Round(chouDianAve[xx], digitalCount));
                    }
                    else
                    {
                        sw.WriteLine("{0},{1},{2}", xx + 1, x1, y1);
                    }
                }
            }
            else
            {
                if (m_ExportParam.IsOutPutChouDianAve && chouDianAve != null)
                {
                    long startSamplePos = signal.GetStartSampleTime(0);
                    string format = CommonUtil.GetTimeFormatString(xDigitalCount);
                    int tmpI = 0;
                    List<SUPERADD_SAMPLEPOS> superaddInfo = signal.GetSuperAddInfo();
                    for (long xx = 0; xx < len; xx++)
                    {
                        string xTm = signal.GetValueTime(superaddInfo, startSamplePos, xData[xx], timeType, out tmpI, 0).ToString(format);
                        double y1 = ExtFun.Round(data[xx], digitalCount);
                        // The length check runs per row, so a chouDianAve array shorter than len
                        // gives four-column rows first and three-column rows after it runs out.
                        if (m_ExportParam.IsOutPutChouDianAve && chouDianAve != null && chouDianAve.Length > xx)
                        {
                            sw.WriteLine("{0},{1},{2},{3}", xx + 1, xTm, y1, ExtFun.Round(chouDianAve[xx], digitalCount));
                        }
                        else
                        {
                            sw.WriteLine("{0},{1},{2}", xx + 1, xTm, y1);
                        }
                    }
                }
                else 
                {
                    long startSamplePos = signal.GetStartSampleTime(0);
                    string format = CommonUtil.GetTimeFormatString(xDigitalCount);
                    int tmpI = 0;
                    List<SUPERADD_SAMPLEPOS> superaddInfo = signal.GetSuperAddInfo();
                    for (long xx = 0; xx < len; xx++)
                    {
                        string xTm = signal.GetValueTime(superaddInfo, startSamplePos, xData[xx], timeType, out tmpI, 0).ToString(format);
                        double y1 = ExtFun.Round(data[xx], digitalCount);

                        sw.WriteLine("{0},{1},{2}", xx + 1, xTm, y1);
                       
                    }
                }
            }
        }

        /// <summary>
        /// Accepts null; the null assignment affects only the parameter.
        /// </summary>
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
