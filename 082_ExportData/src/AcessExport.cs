/*
 * Exports the chosen signals into a Microsoft Access database through Office interop. Each signal
 * is first written to a UTF-8 comma-separated text file in the temp folder, with one row per
 * sample giving row number, time and value, plus extra files for peaks and valleys when those
 * options are set. A hidden Access instance then imports these files as tables, in sorted name
 * order, and gives each table a primary key on the row-number column. FileSaveAsAccess drives the
 * run and returns a status code. When an import fails, it starts another numbered database file
 * and retries the table there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Algorithm;
using Microsoft.Office.Interop.Access;
using ObdeVio;
using MSOffice;

namespace ExportData
{
    /// <summary>
    /// Access variant of DataExport: the overrides below plug the file-name choice, the parameter
    /// check and the save step into the base export flow.
    /// </summary>
    public class AcessExport : DataExport
    {
        #region  数据生成
        protected override void SelectFileName()
        {
            if (m_UseSelParam.m_IsAutoExport) //自动模式下用规定路径
            {
                // Auto mode names the file after the first signal's start time, e.g. a start at
                // 2:05:09 pm on a given day becomes yyyyMMdd140509.accdb in the Exports folder
                // under BaseDir.
                string dataPath = Path.Combine(Utility.BaseDir, "Exports");
                m_FileName = Path.Combine(dataPath,
                    System.DateTime.FromBinary(m_Signals[0].GetStartSampleTime(0)).ToString("yyyyMMddHHmmss") +
                    ".accdb");
            }
            else
            {
                SetFileName(4057);
            }
        }


        protected override int SaveData(ViewControl.CommonControl baseControl)
        {
            // The status code from FileSaveAsAccess is passed straight through: 0 success, 1
            // error, 2 no data in any signal, 4 cancelled.
            return FileSaveAsAccess();
        }


        protected override bool InitParam()
        {
            if (!base.InitParam()) return false;
            // Fails the export before any work when Access is not installed, since every later
            // step needs the Access interop application.
            return (Util.OfficeInstalled("msAccess", true));
        }


        /// <summary>
        /// 生成数据库文件
        /// </summary>
        /// <returns>生成成功与否</returns>
        private int FileSaveAsAccess()
        {
            Microsoft.Office.Interop.Access.Application access = null;
            int ret = 0;
            List<string> csvTableNames = new List<string>();
            string indexTitle = MultiLanguage.GetText(16049);
            string timeTitle = "";
            string valueTitle = MultiLanguage.GetText(4068);
            string headtitle = "";
            string tmpPath = Path.GetTempPath();
            string saveFileTmp = m_FileName;
            string aveTitle = MultiLanguage.GetText(4080);

            if (m_ExportParam.IsRelativeTime)
            {
                timeTitle = MultiLanguage.GetText(186);
            }
            else
            {
                timeTitle = MultiLanguage.GetText(187);
            }

            // The header's first column title is also the column that Txt2Access makes the primary
            // key, so it must match the row-number column written by WriteData.
            headtitle = string.Format("{0},{1},{2}", indexTitle, timeTitle, valueTitle);
            // With the average option the header gets a fourth column; WriteData fills it only for
            // rows that have an average value.
            if (m_ExportParam.IsOutPutChouDianAve)
            {
                //抽点后平均值列
                headtitle = headtitle + "," + aveTitle;
            }

            try
            {
                // The database file is created before any text is written, so m_FileName must
                // already be set by SelectFileName.
                access = CreateAccess();
                //初始化进度条
                if (m_Signals.Count > 0)
                {
                    // Sample count per signal is frequency times duration plus one. For example,
                    // 1000 Hz over 10 s gives 10001, and 60 signals give 600060, which is over
                    // 500000 and shows the progress bar outside auto mode.
                    long signalLong = (long)(m_Signals[0].GetSampleFreq() * (m_EndTime - m_StartTime)) + 1;
                    if (m_SignalCount * signalLong > 500000)
                    {
                        if (!m_UseSelParam.m_IsAutoExport)
                        {
                            StartProcessBar();
                        }
                    }
                }

                int dataCount = 0;

                foreach (Signal F in m_Signals)
                {
                    if (m_IsExportCanceled) break;

                    // Progress is taken before the increment, so with 4 signals the third one
                    // reports 2/4*100 = 50.
                    OutputData((int)(dataCount / (double)m_Signals.Count * 100), csvTableNames, headtitle, tmpPath, F);
                    dataCount++;
                }

                // On cancel the partly built database is closed and deleted. Temp text files
                // already written are left in the temp folder.
                if (m_IsExportCanceled)
                {
                    CloseAccess(access);
                    access = null;
                    File.Delete(m_FileName);
                    return 4;
                }

                // Each signal without data adds exactly one empty entry, so status 2 means that no
                // signal had any data in the range.
                if (csvTableNames.Count(F => F == "") == m_SignalCount)
                {
                    ret = 2;
                }

                if (ret == 0)
                {
                    int iOpenAccess = 1;
                    // Empty entries only mark channels without data. Dropping them leaves the
                    // table names, each text file in tmpPath named after its table via CheckFilePath.
                    csvTableNames = csvTableNames.ToList().FindAll(F => !String.Equals(F, ""));
                    // Sorting makes tables import in name order, so a signal's _Peak and _Vally
                    // tables follow its main table.
                    csvTableNames.Sort();
                    if (!m_UseSelParam.m_IsAutoExport)
                    {
                        ResetProcessBar();
                    }

                    dataCount = 0; //重置进度显示
                    foreach (var tableName in csvTableNames)
                    {
                        // If an import fails, a new numbered database is created from the same
                        // file name and the table is retried there. Tables imported later go into
                        // that new file. A failed retry marks the export as failed.
                        if (!Txt2Access(access, tableName, Path.Combine(tmpPath, CheckFilePath(tableName) + ".txt"), indexTitle))
                        {
                            //导入失败时新建数据库继续导入
                            CloseAccess(access);
                            access = null;
                            // The counter starts at 1 so the first fallback file gets suffix 1,
                            // and each later failure gets the next number.
                            access = CreateAccess(iOpenAccess++);
                            if (!Txt2Access(access, tableName, Path.Combine(tmpPath, CheckFilePath(tableName) + ".txt"), indexTitle))
                            {
                                // A failed retry sets the status but does not stop the loop;
                                // remaining tables still go into the current database.
                                ret = 1;
                            }
                        }

                        if (!m_UseSelParam.m_IsAutoExport)
                        {
                            // Progress here counts imported tables out of the filtered list, so it
                            // restarts from zero after the data-writing phase.
                            DisplayProcessBar((int)(dataCount / (double)csvTableNames.Count * 100), tableName);
                            if (m_IsExportCanceled)
                            {
                                CloseAccess(access);
                                access = null;
                                File.Delete(m_FileName);
                                return 4;
                            }
                        }

                        dataCount++;
                    }

                    csvTableNames = null;
                }
            }
            catch (Exception e)
            {
                Utility.WriteLog("Export Access Error" + "\t" + e.Message + "\r\n" + e.StackTrace,
                    Utility.LogLevel.Error);

                ret = 1;
            }
            finally
            {
                csvTableNames = null;
                CloseAccess(access);
                // Puts back the path saved at the start, so later steps see the main database name
                // even after fallback files were created.
                m_FileName = saveFileTmp;
            }

            return (ret);
        }

        /// <summary>
        /// 处理数据 
        /// </summary>
        /// <param name="step">进度条进度0-100</param>
        /// <param name="noData">导出的数据表名，无数据的通道为空字符串</param>
        /// <param name="header"></param>
        /// <param name="tmpPath"></param>
        /// <param name="F"></param>
        private void OutputData(int step, List<string> noData, string header, string tmpPath, Signal F)
        {
            double[] xData = null, yData = null;

            // xData holds the sample X positions and yData the values over the current time range;
            // the return value is the sample count, 0 meaning the channel is skipped.
            long ExportdataNum = GetExportData(F, m_InstantIndex, m_YellowLinePos, m_StartTime, m_EndTime, out xData,
                out yData);
            if (ExportdataNum == 0)
            {
                // The empty entry keeps one list item per empty channel, which FileSaveAsAccess
                // counts to spot an export with no data.
                noData.Add("");
            }
            else
            {
                string strLogFileName = F.GetName(); //通道名
                //获得txt文件名
                string tempFile = Path.Combine(tmpPath, CheckFilePath(strLogFileName) + ".txt");
                // UTF-8 here must match the code page that Txt2Access passes to TransferText, so
                // non-ASCII channel names and headers import intact.
                StreamWriter logFile = new StreamWriter(tempFile, false, System.Text.Encoding.UTF8);
                // The channel name is both the table name and, after CheckFilePath, the text file
                // name that the import step rebuilds from it.
                noData.Add(strLogFileName);
                logFile.WriteLine(header);
                if (m_ExportParam.IsChouDian)
                {
                    double[] yBuf = null, xBuf = null, dataAve = null;
                    // With decimation on, the reduced arrays and their average values replace the
                    // full data in the main table.
                    GetChouDianData(xData, yData, out xBuf, out yBuf, out dataAve, true);

                    WriteData(logFile, xBuf, xBuf.Length, yBuf, dataAve, F);

                    yBuf = null;
                    xBuf = null;
                }
                else
                {
                    WriteData(logFile, xData, xData.Length, yData, null, F);
                }

                CloseStream(logFile);

                if (m_ExportParam.IsSaveTopValue)
                {
                    double[] peakyData = null;
                    int[] peakPos = null;
                    bool isTail = false;
                    // Peak search runs on the full xData even when decimation is on, and its
                    // positions index into the full yData.
                    ExportdataNum = m_fpv.FindPeak(xData, out peakyData, out peakPos, ref isTail);
                    if (ExportdataNum > 0)
                    {
                        //获得txt文件名
                        string tempFile1 = Path.Combine(tmpPath, CheckFilePath(strLogFileName + "_peak") + ".txt");
                        StreamWriter logFile1 = new StreamWriter(tempFile1, false, System.Text.Encoding.UTF8);
                        noData.Add(strLogFileName + "_Peak");
                        logFile1.WriteLine(header);
                        // Peak values fill the value column, and the yData entries at the peak
                        // positions fill the time column.
                        WriteData(logFile1, peakyData, ExportdataNum, peakPos.Select(p => yData[p]).ToArray(), null, F);
                        CloseStream(logFile1);
                        peakyData = null;
                        peakPos = null;
                    }
                }

                if (m_ExportParam.IsSaveLowValue)
                {
                    double[] vallyyData = null;
                    int[] vallyPos = null;
                    bool isTail = false;
                    ExportdataNum = m_fpv.FindVally(xData, out vallyyData, out vallyPos, ref isTail);
                    if (ExportdataNum > 0)
                    {
                        //获得txt文件名
                        string tempFile2 = Path.Combine(tmpPath, CheckFilePath(strLogFileName + "_vally") + ".txt");
                        StreamWriter logFile2 = new StreamWriter(tempFile2, false, System.Text.Encoding.UTF8);
                        noData.Add(strLogFileName + "_Vally");
                        logFile2.WriteLine(header);
                        WriteData(logFile2, vallyyData, ExportdataNum, vallyPos.Select(p => yData[p]).ToArray(), null, F);
                        CloseStream(logFile2);
                        vallyyData = null;
                        vallyPos = null;
                    }
                }
            }

            xData = null;
            yData = null;
            // Reports progress after every signal, including ones without data.
            DisplayProcessBar(step, MultiLanguage.GetText(4086));
        }


        /// <summary>
        /// 创建新的DataBase
        /// </summary>
        /// <param name="idx">打开次数</param>
        /// <returns></returns>
        private Microsoft.Office.Interop.Access.Application CreateAccess(int idx = 0)
        {
            Microsoft.Office.Interop.Access.Application NewApp = null;
            string fileName = m_FileName;

            if (idx > 0)
            {
                // The numbered name keeps the folder and extension, inserting a localized word and
                // the index in parentheses before the extension.
                fileName = Path.Combine(Path.GetDirectoryName(fileName),
                    String.Format("{0}({1}{2}){3}", Path.GetFileNameWithoutExtension(fileName),
                        MultiLanguage.GetText(4069), idx, Path.GetExtension(fileName)));
            }

            if (File.Exists(fileName))
            {
                // Any old file at the target path is removed first, so the new database can be
                // created at that path.
                File.Delete(fileName);
            }

            NewApp = new Application();
            // Access stays hidden, so the export runs without showing the Access window.
            NewApp.Visible = false;
            // Open a new database
            NewApp.NewCurrentDatabase(fileName);
            return NewApp;
        }

        /// <summary>
        /// 导入
        /// </summary>
        /// <param name="access"></param>
        /// <param name="tableName"></param>
        /// <param name="fileName"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        private bool Txt2Access(Microsoft.Office.Interop.Access.Application access, string tableName, string fileName,
            string columnName)
        {
            // Import Data
            try
            {
                // Imports the delimited file using its first line as field names, read with the
                // UTF-8 code page the writer used.
                access.DoCmd.TransferText(AcTextTransferType.acImportDelim, "", tableName, fileName, true, Type.Missing,
                    System.Text.Encoding.UTF8.CodePage);
                // Closing brackets are removed from both names so they cannot end the bracketed
                // identifier early in the SQL text.
                access.DoCmd.RunSQL(
                    string.Format("alter table [{0}] add constraint PK_DORVAREN primary key([{1}])",
                        tableName.Replace("]", ""), columnName.Replace("]", "")), Missing.Value);

                // The temp file is deleted only after a successful import; on failure it stays, so
                // the caller can retry it against a new database.
                File.Delete(fileName);
                return true;
            }
            catch (Exception e)
            {
                Utility.WriteLog("Import Access Error" + "\t" + e.Message + "\r\n" + e.StackTrace,
                    Utility.LogLevel.Error);
            }

            // Any exception from import or key creation is logged and reported as false, never
            // thrown to the caller.
            return false;
        }

        /// <summary>
        /// 关闭数据库
        /// </summary>
        /// <param name="access"></param>
        private void CloseAccess(Microsoft.Office.Interop.Access.Application access)
        {
            if (access != null)
            {
                // Quits Access without saving design changes. The imported table data is already
                // stored in the database file.
                access.DoCmd.Quit(AcQuitOption.acQuitSaveNone);
                System.Runtime.InteropServices.Marshal.ReleaseComObject(access);
                // Clearing the parameter does not affect the caller's variable, which is why
                // callers set their own reference to null after this call.
                access = null;
            }
        }

        /// <summary>
        /// data supplies the value column and xData the X positions that become the time column;
        /// len limits how many rows are written.
        /// </summary>
        private void WriteData(StreamWriter sw, double[] data, long len, double[] xData, double[] chouDianAve,
            Signal signal)
        {
            int digitalCount = GetDigitalCount();
            int digitalXCount = Signal.GetXDigitalCount(signal);
            // Relative time leaves timeType at 0; otherwise GPS takes priority over computer time
            // when both flags are set.
            int timeType = 0; //0:绝对时间 1:GPS时间 2:计算机时间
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

            if (m_ExportParam.IsRelativeTime)
            {
                for (long F = 0; F < len; F++)
                {
                    // X and Y are rounded separately, X with the signal's X-axis digits and Y with
                    // the export digit setting.
                    double xValue = ObdeVio.ExtFun.Round(xData[F], digitalXCount);
                    //数据应该取当前Signal的位数，不会用X轴所需的位数
                    double yValue = ObdeVio.ExtFun.Round(data[F], digitalCount);

                    // The length check lets an average array shorter than the data leave later
                    // rows with only three fields.
                    if (m_ExportParam.IsOutPutChouDianAve && chouDianAve != null && chouDianAve.Length > F)
                    {
                        // Row numbers start at 1, e.g. the first sample with X 0.001 and value 2.5
                        // gives 1,0.001,2.5 plus the rounded average when present.
                        sw.WriteLine("{0},{1},{2},{3}", F + 1, xValue, yValue,
                            ObdeVio.ExtFun.Round(chouDianAve[F], digitalCount));
                    }
                    else
                    {
                        sw.WriteLine("{0},{1},{2}", F + 1, xValue, yValue);
                    }
                }
            }
            else
            {
                // Absolute times are derived from the signal's first start sample time, combined
                // with each X position by GetValueTime.
                long timeInteval = signal.GetStartSampleTime(0);
                // The time format depends on the X digit count, so finer X resolution gives finer
                // time output.
                string timeFormat = GetTimeFormatString(digitalXCount);
                var pathPoint = signal.GetSuperAddInfo();
                int msec = 0;
                for (long F = 0; F < len; F++)
                {
                    // The millisecond output from GetValueTime is not used; the formatted time
                    // string carries the precision.
                    var markTime = signal.GetValueTime(pathPoint, timeInteval, xData[F], timeType, out msec, 0L);
                    string mdfTimeS = markTime.ToString(timeFormat);
                    double yValue = ObdeVio.ExtFun.Round(data[F], digitalCount);

                    if (m_ExportParam.IsOutPutChouDianAve && chouDianAve != null && chouDianAve.Length > F)
                    {
                        sw.WriteLine("{0},{1},{2},{3}", F + 1, mdfTimeS, yValue,
                            ObdeVio.ExtFun.Round(chouDianAve[F], digitalCount));
                    }
                    else
                    {
                        sw.WriteLine("{0},{1},{2}", F + 1, mdfTimeS, yValue);
                    }
                }
            }
        }
        #endregion
    }
}
