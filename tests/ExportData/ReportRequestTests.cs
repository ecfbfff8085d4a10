using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Algorithm;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ExportDataPlugin;
using Xunit;

namespace Tests.ExportDataTests
{
    /// <summary>
    /// Report requests (output type 8) as ExportData's ReportWrapper hands them to CommonReport.Report:
    /// InitParam, SelectFileName, SaveData. Export.OutPut itself cannot run under Mono, because
    /// DataExport holds its WPF progress window in a field and so does not load.
    /// </summary>
    public class ReportRequestTests
    {
        /// <summary>A recorded channel whose file holds the given samples.</summary>
        class RunSignal : Signal
        {
            readonly float[] data;
            public RunSignal(string name, params float[] data)
            {
                this.data = data;
                m_DataBuffer = new DataBuffer(DataBuffer.TIME_SERIAL_DATA);
                ChangeSignalName(name);
                SetSampleFreq(10f);
            }
            public override long GetTotalDataCount() { return data.Length; }
            public override long ReadSerialDataFromFile(int instantIndex, long start, long count, ref float[] lstYData, ref float[] lstXData, bool isNeedX = false)
            {
                long n = Math.Max(0, Math.Min(count, data.Length - start));
                lstYData = data.Skip((int)start).Take((int)n).ToArray();
                lstXData = Enumerable.Range((int)start, (int)n).Select(i => i / 10f).ToArray();
                return n;
            }
        }

        static ExportParam StatReport(string dir)
        {
            return new ExportParam { OutputType = ExportParam.REPORT, ReportType = (int)CommonReport.EnumExportReport.StatBatch, CreateExportDir = dir };
        }

        static bool Init(CommonReport.Report report, ExportParam param, ExportUserSelTmpParam sel)
        {
            return report.InitParam(null, null, param, sel, () => { }, () => { }, () => { }, (step, msg) => { }, () => false);
        }

        [Fact]
        public void ReportWithNoRunSelected_IsRefused()
        {
            ExportUserSelTmpParam sel = new ExportUserSelTmpParam { m_IsShowTip = false };
            Assert.False(Init(new CommonReport.Report(), StatReport(Path.GetTempPath()), sel));
            sel.m_ProjctStatSignals = new List<List<Signal>>();
            Assert.False(Init(new CommonReport.Report(), StatReport(Path.GetTempPath()), sel));
        }

        [Fact]
        public void AllRunStatReport_WritesItsWorkbook()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xlsx");
            ExportUserSelTmpParam sel = new ExportUserSelTmpParam { m_IsShowTip = false };
            sel.m_ProjctStatSignals = new List<List<Signal>> { new List<Signal> { new RunSignal("AI1-01", 1, 5, 3), new RunSignal("AI1-02", -2, 0, 2) } };
            sel.m_lstRunStatName = new List<string> { "Run1" };

            CommonReport.Report report = new CommonReport.Report();
            Assert.True(Init(report, StatReport(Path.GetTempPath()), sel));
            // the file the save dialog of SelectFileName returns (a modal dialog does not run in a test)
            typeof(CommonReport.Report).GetField("m_FileName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(report, path);
            Assert.Equal(0, report.SaveData(null));
            using (SpreadsheetDocument doc = SpreadsheetDocument.Open(path, false))
            {
                WorkbookPart wb = doc.WorkbookPart;
                WorksheetPart first = (WorksheetPart)wb.GetPartById(wb.Workbook.Sheets.Elements<Sheet>().First().Id);
                SharedStringTablePart sst = wb.SharedStringTablePart;
                Func<Cell, string> text = c => c.DataType != null && c.DataType.Value == CellValues.SharedString
                    ? sst.SharedStringTable.ElementAt(int.Parse(c.CellValue.Text)).InnerText
                    : c.CellValue != null ? c.CellValue.Text : c.InnerText;
                List<string> cells = first.Worksheet.Descendants<Cell>().Select(text).ToList();
                Assert.Contains("Run1", cells);
                Assert.Contains("AI1-01", cells);
                Assert.Contains("AI1-02", cells);
            }
        }
    }
}
