using System.Collections.Generic;
using OfficeReport.Excel;
using OfficeReport.Excel.Reader;
using Xunit;

namespace Tests.OfficeReport.ExcelTests
{
    public class ExcelDataParserTests
    {
        [Fact]
        public void ReadsBackEverySheetOrTheNamedOnes()
        {
            string path = OpenXmlExcelTests.NewPath();
            OpenXmlExcel excel = new OpenXmlExcel();
            excel.CreateExcel(path, new List<string> { "L1", "L2" });
            excel.SetSheetIndex(1);
            excel.AddRow(OpenXmlExcelTests.Rows(1, 1, "L1", 2, 1, "Color", 2, 2, "-16777216", 4, 1, 1.5, 4, 30, 2));
            excel.SetSheetIndex(2);
            excel.AddRow(OpenXmlExcelTests.Rows(1, 1, "L2"));
            excel.Close();

            List<Dictionary<int, Dictionary<int, string>>> sheets = new ExcelDataParser().ParserSheets(path, null);
            Assert.Equal(2, sheets.Count);
            Assert.Equal("L1", sheets[0][1][1]);
            Assert.Equal("-16777216", sheets[0][2][2]);
            Assert.Equal("1.5", sheets[0][4][1]);
            Assert.Equal("2", sheets[0][4][30]);
            Assert.Equal(3, sheets[0].Count);

            var named = new ExcelDataParser().ParserSheets(path, new List<string> { "L2" });
            Assert.Equal("L2", Assert.Single(named)[1][1]);
        }
    }
}
