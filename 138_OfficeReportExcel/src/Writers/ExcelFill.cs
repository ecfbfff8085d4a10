/*
 * Pairs a fill colour or border style with an ExcelStyleHelper-assigned id.
 */
using System.Drawing;
namespace OfficeReport.Excel.Writers
{
    public class ExcelFill
    {
        public int FillId;
        public Color FillRgb;

    }

    public class ExcelBorder
    {
        public BorderStyle Style;
        public int BorderID;
    }
}
