using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Algorithm;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ExportDataPlugin;
using Xunit;
using Control = System.Windows.Forms.Control;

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

            // the report asks for its file in a save dialog: answer it with the path
            Timer answer = new Timer { Interval = 200 };
            answer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    List<Control> all = All(f).ToList();
                    ComboBox name = all.OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown && c.GetType() == typeof(ComboBox));
                    Button save = all.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Save");
                    if (name == null || save == null) continue;
                    answer.Stop();
                    name.Text = path;
                    save.PerformClick();
                }
            };
            CommonReport.Report report = new CommonReport.Report();
            Assert.True(Init(report, StatReport(Path.GetTempPath()), sel));
            answer.Start();
            string file;
            try { file = report.SelectFileName(); }
            finally { answer.Dispose(); }
            Assert.Equal(path, file);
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

        static IEnumerable<Control> All(Control c)
        {
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control d in All(child)) yield return d;
            }
        }
    }
}
