using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace OfficeReport.Excel.Reader
{
    /// <summary>
    /// 读取xlsx文件各页的单元格文本
    /// </summary>
    public class ExcelDataParser
    {
        /// <summary>
        /// 每页得到 行号→(列号→文本)，行列号从1开始；sheetNames为null时按页序读全部页，否则只读所列的页
        /// </summary>
        public List<Dictionary<int, Dictionary<int, string>>> ParserSheets(string filePath, List<string> sheetNames)
        {
            var result = new List<Dictionary<int, Dictionary<int, string>>>();
            using (SpreadsheetDocument document = SpreadsheetDocument.Open(filePath, false))
            {
                WorkbookPart workbook = document.WorkbookPart;
                List<string> sharedStrings = workbook.SharedStringTablePart == null ? new List<string>()
                    : workbook.SharedStringTablePart.SharedStringTable.Elements<SharedStringItem>().Select(F => F.InnerText).ToList();
                foreach (Sheet sheet in workbook.Workbook.Sheets.Elements<Sheet>())
                {
                    if (sheetNames != null && !sheetNames.Contains(sheet.Name.Value))
                        continue;
                    var rows = new Dictionary<int, Dictionary<int, string>>();
                    WorksheetPart part = (WorksheetPart)workbook.GetPartById(sheet.Id);
                    foreach (Cell cell in part.Worksheet.Descendants<Cell>())
                    {
                        string reference = cell.CellReference.Value;
                        string letters = new string(reference.TakeWhile(char.IsLetter).ToArray());
                        int column = letters.ToUpper().Aggregate(0, (n, c) => n * 26 + (c - 'A' + 1));
                        int row = int.Parse(reference.Substring(letters.Length));
                        string text = cell.CellValue == null ? (cell.InlineString == null ? string.Empty : cell.InlineString.InnerText) : cell.CellValue.Text;
                        if (cell.DataType != null && cell.DataType.Value == CellValues.SharedString)
                            text = sharedStrings[int.Parse(text)];
                        if (!rows.ContainsKey(row))
                            rows[row] = new Dictionary<int, string>();
                        rows[row][column] = text;
                    }
                    result.Add(rows);
                }
            }
            return result;
        }
    }
}
