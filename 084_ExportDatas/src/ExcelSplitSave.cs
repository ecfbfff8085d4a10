/*
 * Picks the save path from the file extension: .xlsx writes one workbook per signal, and any other
 * extension goes through the text export in SaveAsCSV. For xlsx, each signal's point count is
 * worked out as in AreaExcelSave. The horizontal or vertical layout setting then selects one of
 * the SaveAs writers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using ViewControl;
using ObdeVio;
using System.Windows;
using ExportDatas.Source.DataExport;
using ExportDataPlugin;

namespace ExportDatas
{
    /// <summary>
    /// 保存一个通道的数据
    /// </summary>
    internal partial class ExcelSplitSave : ExcelSave
    {
        public ExcelSplitSave()
        { 
        }

        /// <summary>
        /// Overrides the base SaveData, and the extension decides the path.
        /// </summary>
        protected override int SaveData(StrList fns = null)
        {
            return SaveToExcel(fns);
        }
        protected int SaveToExcel(StrList fns = null)
        {
            // The comparison ignores case, so ".XLSX" also writes workbooks. ".csv" and every
            // other extension go to SaveAsCSV.
            if (string.Compare(m_FileExt, ".xlsx", true) == 0)
            {
                return SaveAsXLSX(fns);
            }
            else
            {
                return SaveAsCSV();
            }
        }

        /// <summary>
        /// 保存为xlsx
        /// </summary>
        protected int SaveAsXLSX(StrList fns = null)
        {
            if (m_Signals.Count == 0)
            {
                return (int)OperationResult.OK;
            }

            // The bar is started here and updated for each signal; this method does not close it.
            ProgressBarUtil.StartProcessBar();
            int retValue = (int)OperationResult.OK;

            // Each signal is saved on its own. The first result that is not OK, such as CANCELED
            // or DATA_TOO_BIG, stops the loop and is returned.
            for (int i = 0; i < m_Signals.Count; i++)
            {
                Signal sgn = m_Signals[i];
                long len = 0;
                // Block serial signals use their screen size. The others use ceil(freq × span) +
                // 1, for example ceil(1000 × 2.5) + 1 = 2501.
                if (sgn.IsBlcokSerial())
                {
                    len = sgn.GetMaxScreenSize();
                }
                else
                {
                    len = (long)Math.Ceiling(sgn.GetSampleFreq() * (m_EndTime - m_StartTime)) + 1;
                }
                ProgressBarUtil.DisplayProcessBar((int)((i / (float)m_Signals.Count) * 100), string.Format(ObdeVio.MultiLanguage.GetText(4109), sgn.GetName()));

                if (m_ExportParam.m_IsHorizionExport)
                {
                    // Trigger data, or stat data of any size, needs the sheet-by-sheet horizontal
                    // writer.
                    if (IsTriggerXlsx(sgn, len) || sgn.IsStatSerial())
                    {
                        retValue = SaveBreakAsHorizonXLSX(sgn, len, fns);
                    }
                    else
                    {
                        retValue = SaveAsHorizionXLSX(sgn, len, fns);
                    }
                }
                else
                {
                    if (m_Signals[i].GetSignalType()==SIGNAL_TYPE.SIGNAL_TYPE_CAN)
                    {
                        // The CAN writer takes a list, so this signal forms its own one-signal
                        // group.
                        retValue = SaveAsVertCanXLSX(new List<Signal>() { m_Signals[i] });
                    }
                    else
                    {
                        retValue = SaveAsVertXLSX(sgn, len, fns);
                    }
                }

                if (retValue != (int)OperationResult.OK)
                {
                    break;
                }
            }

            return retValue;
        }
    }
}
