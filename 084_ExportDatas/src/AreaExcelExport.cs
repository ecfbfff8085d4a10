/*
 * Handles export through AreaExcelSave. InitParam adds a check that Excel is installed to the base
 * checks, and SaveData passes this whole export object to a new AreaExcelSave.
 */
using ObdeVio;
using Excel = Microsoft.Office.Interop.Excel;
using ExportDatas.Source.DataExport;
using AreaExcel = Microsoft.Office.Interop.Excel;
using ExportDataPlugin;
using ViewControl;
using Algorithm;

namespace ExportDatas
{
    internal class AreaExcelExport : DataExport
    {
        public AreaExcelExport()
        {
        }

        protected override bool InitParam()
        {
            if (!base.InitParam())
            {
                return false;
            }
            // A false result from the base checks or from the Excel check is returned to the
            // caller.
            return MSOffice.Util.OfficeInstalled("Excel", false);
        }
        protected override int SaveData()
        {
            return SaveAsAreaExcel();
        }
        protected int SaveAsAreaExcel()
        {
            AreaExcelSave excelSave = CreateSaveAreaExcel();
            return excelSave.Save(this);
        }
        protected AreaExcelSave CreateSaveAreaExcel()
        {
            AreaExcelSave ascSave = new AreaExcelSave();
            return ascSave;
        }       
    }
}
