/*
 * Writes area results to an Excel workbook as a three-column table: one header row, then one row
 * per name holding the shared time span and that name's rounded area. InitParam stops the export
 * when the base setup fails or Excel is not found installed, and SaveData builds the table and
 * hands it to MSExcel.
 */
using System.Collections.Generic;
using ObdeVio;
using MSOffice;

namespace ExportData
{
    public class AreaExcel : DataExport
    {
        protected override int SaveData(ViewControl.CommonControl baseControl)
        {
            return this.FileSaveAsAreaExcel();
        }

        protected override bool InitParam()
        {
            if (!base.InitParam())
            {
                return false;
            }
            if (!Util.OfficeInstalled("Excel", false))
            {
                return false;
            }
            return true;
        }
        private int FileSaveAsAreaExcel()
        {
            // Every row gets the same span, end minus start; for example, a start of 2.0 and an
            // end of 5.5 give 3.5.
            double areaInterval = m_EndTime - m_StartTime;
            List<double> areaList = m_UseSelParam.Area;
            List<string> strNameList = m_UseSelParam.StrName;
            // One extra row for the header, so three names give four rows. The areas are read by
            // the same index as the names, so Area needs at least as many entries as StrName.
            int rows = strNameList.Count + 1;
            int cols = 3;
            object[,] dataVals = new object[rows, cols];
            // An empty array, so no merge settings are passed to the export.
            int[] mergePars = new int[0];

            dataVals[0, 0] = MultiLanguage.GetText(419);
            dataVals[0, 1] = MultiLanguage.GetText(529);
            dataVals[0, 2] = MultiLanguage.GetText(10415);

            for (int i = 0; i < strNameList.Count; i++)
            {
                dataVals[1 + i, 0] = strNameList[i];
                dataVals[1 + i, 1] = areaInterval;
                dataVals[1 + i, 2] = ExtFun.Round(areaList[i], m_ExportParam.DigitalCount);
            }

            MSExcel.DataGridExport(m_FileName, rows, cols, dataVals, mergePars);
            return 0;
        }
    }
}
