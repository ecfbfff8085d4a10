using System.Collections.Generic;
using ObdeVio;
using Algorithm;
using System.IO;
namespace ExportDatas
{
    /// <summary>
    /// 组合方式导出
    /// </summary>
    internal class UFFCombineSave : UFFSave
    {
        public UFFCombineSave()
        {
        }

        protected override int SaveData(long dataCount, StrList fns = null)
        {
            return SaveToUFF(dataCount, m_ExportParam.m_IsOutPutSourceData, fns);
        }

        /// <summary>
        /// The first channel creates the file and the later channels append to it. Returns 2 when
        /// no channel produced data and 4 on cancel, after the output file is deleted.
        /// </summary>
        private int SaveToUFF(long dataCount, bool bOutPutSourceData, StrList fns = null)
        {
            int res = 0;
            int nStep = 100 / m_SignalCount;
            List<bool> noData = new List<bool>();
            {
                //只有第一次才是新建一个文件，剩下的追加到文件末尾
                int i = 1;
                bool IsAppend = false;
                foreach (Signal F in m_Signals)
                {
                    if (ProgressBarUtil.m_IsExportCanceled)
                    {
                        break;
                    }
                    IsAppend = i != 1;
                    OutputData(noData, F, IsAppend);
                    i++;
                }

                if (ProgressBarUtil.m_IsExportCanceled)
                {
                    if (File.Exists(m_FileName))
                        File.Delete(m_FileName);
                    return 4;
                }

                if (noData.Count == m_SignalCount)
                {
                    res = 2;
                }
            }
            return res;
        }
    }
}
