using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using OfficeReport.Excel;
using OfficeReport.Excel.Writers;
using Xunit;
using DColor = System.Drawing.Color;
using HorizontalAlignment = OfficeReport.Excel.HorizontalAlignment;

namespace Tests.OfficeReport.ExcelTests
{
    public class OpenXmlExcelTests
    {
        internal static string NewPath()
        {
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xlsx");
        }

        internal static ExcelRowsSet Rows(params object[] xyv)
        {
            ExcelRowsSet set = new ExcelRowsSet();
            for (int i = 0; i < xyv.Length; i += 3)
            {
                int x = (int)xyv[i];
                ExcelRow row = set.Find(F => F.RowIndex == x);
                if (row == null) { row = new ExcelRow { RowIndex = x }; set.Add(row); }
                row.Cells.Add(new ExcelCell { X = x, Y = (int)xyv[i + 1], Value = xyv[i + 2] });
            }
            return set;
        }

        // Writes one sheet of the given rows and returns the file.
        static string WriteOne(ExcelRowsSet rows, Action<OpenXmlExcel> style = null, List<ExcelCellWidthParam> widths = null)
        {
            string path = NewPath();
            OpenXmlExcel excel = new OpenXmlExcel();
            Assert.True(excel.CreateExcel(path, 1));
            excel.SetSheetIndex(1, widths);
            if (style != null) style(excel);
            Assert.True(excel.AddRow(rows));
            excel.Close();
            return path;
        }

        static Worksheet Sheet(SpreadsheetDocument doc, int index)
        {
            Sheet sheet = doc.WorkbookPart.Workbook.Sheets.Elements<Sheet>().ElementAt(index - 1);
            return ((WorksheetPart)doc.WorkbookPart.GetPartById(sheet.Id)).Worksheet;
        }

        static Cell CellAt(Worksheet ws, string reference)
        {
            return ws.Descendants<Cell>().Single(c => c.CellReference == reference);
        }

        [Fact]
        public void WritesStringsNumbersAndDatesThatReadBack()
        {
            DateTime time = new DateTime(2020, 5, 6, 12, 0, 0);
            string path = WriteOne(Rows(1, 1, "a<&>b", 1, 2, 3.5, 2, 28, 7, 2, 1, time, 3, 1, "second"));
            using (var doc = SpreadsheetDocument.Open(path, false))
            {
                Worksheet ws = Sheet(doc, 1);
                SharedStringTable sst = doc.WorkbookPart.SharedStringTablePart.SharedStringTable;
                Cell text = CellAt(ws, "A1");
                Assert.Equal(CellValues.SharedString, text.DataType.Value);
                Assert.Equal("a<&>b", sst.Elements<SharedStringItem>().ElementAt(int.Parse(text.CellValue.Text)).Text.Text);
                Assert.Equal("3.5", CellAt(ws, "B1").CellValue.Text);
                Assert.Equal("7", CellAt(ws, "AB2").CellValue.Text);
                Cell date = CellAt(ws, "A2");
                Assert.Equal(time.ToOADate(), double.Parse(date.CellValue.Text, System.Globalization.CultureInfo.InvariantCulture));
                Assert.Equal(176U, doc.WorkbookPart.WorkbookStylesPart.Stylesheet.CellFormats.Elements<CellFormat>().ElementAt((int)date.StyleIndex.Value).NumberFormatId.Value);
                // the placeholder counts are patched at End
                Assert.Equal(2U, sst.Count.Value);
                Assert.Equal(2U, sst.UniqueCount.Value);
            }
        }

        [Fact]
        public void TitledSheetsAreWrittenEachOnceAndCloseTwiceIsHarmless()
        {
            string path = NewPath();
            OpenXmlExcel excel = new OpenXmlExcel();
            excel.CreateExcel(path, new List<string> { "Lines", "Other", "Empty" });
            excel.SetSheetIndex(1);
            excel.SetSheetIndex(1);
            excel.AddRow(Rows(1, 1, "first"));
            excel.SetSheetIndex(excel.PageIndex + 1);
            Assert.Equal(2, excel.PageIndex);
            excel.AddRow(Rows(1, 1, 1, 2, 1, 2));
            excel.Close();
            excel.Close();
            using (var doc = SpreadsheetDocument.Open(path, false))
            {
                Assert.Equal(new[] { "Lines", "Other", "Empty" }, doc.WorkbookPart.Workbook.Sheets.Elements<Sheet>().Select(s => s.Name.Value));
                Assert.Single(Sheet(doc, 1).Descendants<Cell>());
                Assert.Equal(new[] { "A1", "A2" }, Sheet(doc, 2).Descendants<Cell>().Select(c => c.CellReference.Value));
                Assert.Empty(Sheet(doc, 3).Descendants<Cell>());
            }
        }

        [Fact]
        public void MergesFromCellsAndMergeCellAreWrittenWithoutRepeats()
        {
            ExcelRowsSet rows = Rows(1, 1, "title", 2, 1, "x");
            rows[0].Cells[0].MargeX = 1;
            rows[0].Cells[0].MargeY = 3;
            string path = WriteOne(rows, e => { e.MergeCell(1, 3, 1, 1); e.MergeCell(2, 4, 5, 6); });
            using (var doc = SpreadsheetDocument.Open(path, false))
            {
                MergeCells merges = Sheet(doc, 1).Elements<MergeCells>().Single();
                Assert.Equal(new[] { "A1:C1", "B5:D6" }, merges.Elements<MergeCell>().Select(m => m.Reference.Value));
                Assert.Equal(2U, merges.Count.Value);
            }
        }

        [Fact]
        public void FontFillBorderAndAlignmentReachTheCellStyle()
        {
            ExcelRowsSet rows = Rows(1, 1, "head");
            string path = WriteOne(rows, e =>
            {
                e.SetFontStyle(1, 1, ref rows, HorizontalAlignment.hCenter, VerAlignment.VTop, DColor.Red.ToArgb(), 14, "Arial", true);
                // saveColor false keeps the colour already saved for the cell
                e.SetFontStyle(1, 1, ref rows, HorizontalAlignment.Right, VerAlignment.xlBottom, DColor.Blue.ToArgb(), 14, "Arial", true, -1, -1, false);
                e.SetBackGroundColor(1, 1, DColor.Yellow, ref rows, -1, 2);
                e.SetCellBorder(1, 1, ref rows, 1, 1);
            });
            Assert.Equal(2, rows[0].Cells.Count);
            using (var doc = SpreadsheetDocument.Open(path, false))
            {
                Stylesheet styles = doc.WorkbookPart.WorkbookStylesPart.Stylesheet;
                Worksheet ws = Sheet(doc, 1);
                CellFormat xf = styles.CellFormats.Elements<CellFormat>().ElementAt((int)CellAt(ws, "A1").StyleIndex.Value);
                Font font = styles.Fonts.Elements<Font>().ElementAt((int)xf.FontId.Value);
                Assert.NotNull(font.Bold);
                Assert.Equal("ffff0000", font.Color.Rgb.Value);
                Assert.Equal("right", xf.Alignment.Horizontal.InnerText);
                Assert.Equal("bottom", xf.Alignment.Vertical.InnerText);
                Fill fill = styles.Fills.Elements<Fill>().ElementAt((int)xf.FillId.Value);
                Assert.Equal("ffffff00", fill.PatternFill.ForegroundColor.Rgb.Value);
                Border border = styles.Borders.Elements<Border>().ElementAt((int)xf.BorderId.Value);
                Assert.True(border.LeftBorder.Style != null && border.RightBorder.Style != null && border.TopBorder.Style != null && border.BottomBorder.Style != null);
                // the placeholder B1 made by the fill range carries the fill only
                CellFormat b1 = styles.CellFormats.Elements<CellFormat>().ElementAt((int)CellAt(ws, "B1").StyleIndex.Value);
                Assert.Equal(xf.FillId.Value, b1.FillId.Value);
                Assert.Equal(0U, b1.BorderId.Value);
            }
        }

        [Fact]
        public void RangeBorderDrawsOnlyTheOuterEdges()
        {
            ExcelRowsSet rows = new ExcelRowsSet();
            string path = WriteOne(rows, e => e.SetCellBorder(1, 1, ref rows, 2, 3));
            using (var doc = SpreadsheetDocument.Open(path, false))
            {
                Stylesheet styles = doc.WorkbookPart.WorkbookStylesPart.Stylesheet;
                Func<string, string> edges = r =>
                {
                    CellFormat xf = styles.CellFormats.Elements<CellFormat>().ElementAt((int)CellAt(Sheet(doc, 1), r).StyleIndex.Value);
                    Border b = styles.Borders.Elements<Border>().ElementAt((int)xf.BorderId.Value);
                    return (b.LeftBorder.Style != null ? "l" : "") + (b.RightBorder.Style != null ? "r" : "") + (b.TopBorder.Style != null ? "t" : "") + (b.BottomBorder.Style != null ? "b" : "");
                };
                Assert.Equal(new[] { "lt", "t", "rt", "lb", "b", "rb" }, new[] { "A1", "B1", "C1", "A2", "B2", "C2" }.Select(edges));
            }
        }

        [Fact]
        public void DropdownRowHeightAndColumnWidthsAreWritten()
        {
            ExcelRowsSet rows = Rows(1, 2, "yes");
            rows[0].Cells[0].Formula1 = "yes,no";
            rows[0].height = 30;
            string path = WriteOne(rows, null, new List<ExcelCellWidthParam> { new ExcelCellWidthParam { Id = 2, Width = 20 } });
            using (var doc = SpreadsheetDocument.Open(path, false))
            {
                Worksheet ws = Sheet(doc, 1);
                DataValidation dv = ws.Descendants<DataValidation>().Single();
                Assert.Equal("B1", dv.SequenceOfReferences.InnerText);
                Assert.Equal("\"yes,no\"", dv.Formula1.Text);
                Row row = ws.Descendants<Row>().Single();
                Assert.Equal(30D, row.Height.Value);
                Assert.True(row.CustomHeight.Value);
                Column col = ws.Descendants<Column>().Single();
                Assert.Equal(2U, col.Min.Value);
                Assert.Equal(20D, col.Width.Value);
            }
        }

        [Fact]
        public void UnsupportedValuesAndRowsBeforeASheetAreRefused()
        {
            OpenXmlExcel excel = new OpenXmlExcel();
            excel.CreateExcel(NewPath(), 1);
            Assert.Throws<Exception>(() => excel.AddRow(Rows(1, 1, "x")));
            excel.SetSheetIndex(1);
            Exception e = Assert.Throws<Exception>(() => excel.AddRow(Rows(1, 1, 5L)));
            Assert.Contains("Int64", e.Message);
        }
    }
}
