/*
 * Ids and alignment text compared by ExcelStyleHelper.SaveExcelCellXfs; ids default to 0 and
 * alignments to "Left".
 */
namespace OfficeReport.Excel.Writers
{
    public class ExcelCellXfs
    {
        public int NumFmtId = 0;

        public int FontId = 0;

        public int FillId = 0;

        public int BorderId = 0;

        public int XfId = 0;

        public string HorizontalAlignment = "Left";

        public string VerticalAlignment = "Left";

        public bool wrapText = false;
    }
}
