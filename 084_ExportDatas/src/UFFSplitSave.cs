/*
 * Writes each channel to its own UFF files: OutputData always starts a new file per channel, and
 * the names it used are rebuilt afterwards so a cancel can delete them. The result is 4 on cancel,
 * 2 when no channel read any data, and 0 otherwise.
 */
using System.Collections.Generic;
using ObdeVio;
using Algorithm;
using System.IO;
namespace ExportDatas
{
    /// <summary>
    /// 分离方式导出
    /// </summary>
    internal class UFFSplitSave : UFFSave
    {
        public UFFSplitSave()
        {
        }

        protected override int SaveData(long dataCount, StrList fns = null)
        {
            return SaveToUFF(dataCount, m_ExportParam.m_IsOutPutSourceData, fns);
        }

        private int SaveToUFF(long dataCount, bool bOutPutSourceData, StrList fns = null)
        {
            int res = 0;
            int nStep = 100 / m_SignalCount;
            List<bool> noData = new List<bool>();
            // The files written for the channels, the only ones a cancel removes.
            List<string> files = new List<string>();
            //每个通道单独新建一个文件
            foreach (Signal F in m_Signals)
            {
                // Cancel is checked between channels. A channel stopped inside OutputData still
                // has its names added afterwards, so its files are removed too.
                if (ProgressBarUtil.m_IsExportCanceled)
                {
                    break;
                }
                OutputData(noData, F, false);
                // The names are rebuilt with the same suffixes OutputData uses. File.Delete does
                // not throw for a path that doesn't exist.
                files.Add(GetFileNameBySignal(F, "new"));
                if (m_ExportParam.IsSaveTopValue)
                {
                    files.Add(GetFileNameBySignal(F, "_peak"));
                }
                if (m_ExportParam.IsSaveLowValue)
                {
                    files.Add(GetFileNameBySignal(F, "_vally"));
                }
            }

            if (ProgressBarUtil.m_IsExportCanceled)
            {
                foreach (string file in files)
                {
                    File.Delete(file);
                }
                return 4;
            }

            // 2 is returned only when every channel added an entry to noData.
            if (noData.Count == m_SignalCount)
            {
                res = 2;
            }
            return res;
        }
    }
}
