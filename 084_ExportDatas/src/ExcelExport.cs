/*
 * Writes Excel output: SaveData picks ExcelCombineSave when IsSaveInOneFile is set and
 * ExcelSplitSave when it is not, then returns that saver's Save result, giving it this exporter.
 */
using Algorithm;
using ExportDatas.Source.DataExport;
using ExportDataPlugin;
namespace ExportDatas
{
    /// <summary>
    /// Microsoft Office Excel File
    /// </summary>
    internal class ExcelExport : DataExport
    {
        public ExcelExport()
        {
        }

        protected override int SaveData()
        {
            return SaveAsExcel();
        }

        protected int SaveAsExcel()
        {
            ExcelSave excelSave = CreateSaveExcel();

            return excelSave.Save(this);
        }

        protected ExcelSave CreateSaveExcel()
        {
            ExcelSave excelSave = null;

            if (m_ExportParam.IsSaveInOneFile)
            {
                excelSave = new ExcelCombineSave();
            }
            else
            {
                excelSave = new ExcelSplitSave();
            }
            return excelSave;
        }
    }
}
