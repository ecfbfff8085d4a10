/*
 * Writes every selected signal into Access tables in two phases. First, each signal goes to temp
 * text files through OutputData. Then the sorted table names are imported one by one into the
 * database opened at the start. When an import fails, a new numbered database is created and the
 * import is retried there, so one export can span several files.
 */
using Algorithm;
using ObdeVio;
using ExportDatas.Source.DataExport;
using ExportDatas.Source.PickData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Office.Interop.Access;

namespace ExportDatas
{
    internal class AccessSplitSave:AccessSave
    {
        public AccessSplitSave()
        {
        }

        protected override int SaveData(long dataCount, StrList fns= null)
        {
            return SaveToAccess(dataCount, m_ExportParam.m_IsOutPutSourceData);
        }

        /// <summary>
        /// Returns 0 on success, 1 when a retried import fails or any step throws, ER_NoData when
        /// every signal is empty, and ER_Cancel on cancel.
        /// </summary>
        private int SaveToAccess(long dataCount, bool bOutPutSourceData)
        {
            Microsoft.Office.Interop.Access.Application access = null;
            int noData = 0;
            int step = 100 / m_SignalCount;
            List<string> noDataTable = new List<string>();
            string key = MultiLanguage.GetText(IDS.IDS_DataSn);
            string tm = "";
            string value = MultiLanguage.GetText(IDS.IDS_AccessValue);
            string header = "";
            string path = Path.GetTempPath();
            string file = m_FileName;
            string mav_peak_path = MultiLanguage.GetText(IDS.IDS_ChouDianAve);
            if (m_ExportParam.IsRelativeTime)
            {
                tm = MultiLanguage.GetText(IDS.IDS_RxTime);
            }
            else
            {
                tm = MultiLanguage.GetText(IDS.IDS_SpaceTime);
            }
            // This header is the first line of every temp file, and the import turns it into field
            // names. The primary key is then set on the field named key, which is the sequence
            // column.
            header = string.Format("{0},{1},{2}", key, tm, value);
            if (m_ExportParam.IsOutPutChouDianAve)
            {
                header = header + "," + mav_peak_path;
            }

            try
            {
                access = CreateAccess(0);
                int count = 0;
                // Phase one checks for cancel before each signal. Progress is the share already
                // done, so the third of four signals shows 50.
                foreach (Algorithm.Signal F in this.m_Signals)//signal output
                {
                    if (ProgressBarUtil.m_IsExportCanceled)
                    {
                        break;
                    }
                    OutputData((int)(count / (double)m_Signals.Count * 100.0), noDataTable, header, path, F, dataCount);

                    count++;
                }//for end
                // The database is quit before the delete. access is set to null so the finally
                // block does not quit it a second time.
                if (ProgressBarUtil.m_IsExportCanceled)
                {
                    CloseAccess(access);
                    access = null;
                    File.Delete(m_FileName);
                    return (int)ExportResult.ER_Cancel;
                }

                // OutputData adds exactly one "" per empty signal, so this count equals the signal
                // count only when no signal had data.
                if (noDataTable.Count(F => F == "") == m_SignalCount)
                {
                    noData = (int)ExportResult.ER_NoData;
                }
                else
                {
                    int startIdx = 1;
                    // The "" markers are dropped and the remaining table names are put in sorted
                    // order before importing.
                    List<string> tables = noDataTable.ToList().FindAll(F => F != "");
                    tables.Sort();

                    if (!m_UseSelParam.m_IsAutoExport)
                    {
                        ProgressBarUtil.ResetProcessBar();
                    }
                    count = 0;
                    foreach (string tab in tables)
                    {
                        // A failed import is taken as a full database: the current one is closed,
                        // a new numbered one is created, and the table is imported there once;
                        // a second failure marks the export as failed.
                        if (!Txt2Access(access, tab, System.IO.Path.Combine(path, CheckFilePath(tab) + ".txt"), key))
                        {
                            CloseAccess(access);
                            access = null;
                            access = CreateAccess(startIdx++);
                            if (!Txt2Access(access, tab, System.IO.Path.Combine(path, CheckFilePath(tab) + ".txt"), key))
                            {
                                // After a second failure the table is only logged; the loop
                                // continues with the next table and the result becomes 1.
                                ObdeVio.Utility.WriteLog("Export Access Error\t" + tab, ObdeVio.Utility.LogLevel.Error);
                                noData = 1;
                            }
                        }
                        if (!m_UseSelParam.m_IsAutoExport)
                        {
                            // In phase two the bar is reset and shows the table names, and only
                            // for exports that were not started automatically.
                            ProgressBarUtil.DisplayProcessBar((int)(count / (double)tables.Count * 100.0), tab);
                            if (ProgressBarUtil.m_IsExportCanceled)
                            {
                                CloseAccess(access);
                                access = null;
                                File.Delete(m_FileName);
                                return (int)ExportResult.ER_Cancel;
                            }
                        }

                        count++;
                    }
                    tables = null;
                }
            }
            catch (Exception ex)
            {

                ObdeVio.Utility.WriteLog("Export Access Error\t" + ex.Message + "\r\n" + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
                noData = 1;
            }
            finally
            {
                noDataTable = null;
                if (access != null)
                {
                    CloseAccess(access);
                }
                m_FileName = file;
            }
            return noData;
        }
    }
}
