extern alias PlaneChannelChat;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Algorithm;
using ObdeVio;
using Xunit;
using CommonDefine = PlaneChannelChat::ViewControl.CommonDefine;
using PlaneChannelParam = PlaneChannelChat::ViewControl.PlaneChannelParam;
using TableParam = PlaneChannelChat::ViewControl.TableParam;

namespace Tests.PlaneChannelChatTests
{
    /// <summary>
    /// The plane channel chart's table: four recorded channels (X1, Y1, X2, Y2) per table, cut into
    /// one-second blocks; each block gives half its peak-to-peak value and the combined X/Y amplitude,
    /// the table cell of the chosen project holds the largest block value and the detail chart the
    /// per-second series (the table and chart views are WPF, which Mono cannot load).
    /// </summary>
    public class PlaneChannelTableTests
    {
        const float Freq = 4f;
        readonly List<SourceDataOperator> m_Files = new List<SourceDataOperator>();
        readonly List<string> m_Paths = new List<string>();

        // a recorded channel: its samples are written to a data file and read back as the run does
        TimeSignal Channel(params double[] data)
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            CDataCollect collect = new CDataCollect();
            SourceDataOperator op = new SourceDataOperator();
            op.SetParam(collect, sizeof(float), 1, Freq);
            Assert.True(op.OpenFile(path, true));
            op.SaveSerialData(0, 0, data.Length, data.Select(d => (float)d).ToArray());
            collect.SetTotalDataCount(Freq, data.Length);
            TimeSignal signal = new TimeSignal();
            signal.GetAttri().m_IsRealTime = false;
            signal.SetSampleFreq(Freq);
            signal.SetDataOperator(op);
            m_Files.Add(op);
            m_Paths.Add(path);
            return signal;
        }

        void Close()
        {
            m_Files.ForEach(F => F.CloseFile());
            m_Paths.ForEach(File.Delete);
        }

        static double[] Seconds(double[] amplitudes, double trailing = 0)
        {
            // each second one sine period of 4 samples: 0, a, 0, -a (half peak-to-peak a); then two more samples
            List<double> data = new List<double>();
            foreach (double a in amplitudes) data.AddRange(new[] { 0, a, 0, -a });
            data.Add(trailing);
            data.Add(trailing);
            return data.ToArray();
        }

        TableParam Table(double[] x1, double[] y1, double[] x2, double[] y2)
        {
            return new TableParam { m_SignalX1 = Channel(x1), m_SignalY1 = Channel(y1), m_SignalX2 = Channel(x2), m_SignalY2 = Channel(y2) };
        }

        [Fact]
        public void UpdateData_FillsTheProjectsCellsWithTheLargestSecondAndTheChartWithEachSecond()
        {
            // the two samples past the third second (100) make no block of their own
            TableParam table = Table(Seconds(new[] { 1.0, 2.0, 0.5 }, 100), Seconds(new[] { 1.5, 1.5, 1.5 }),
                Seconds(new[] { 0.12345, 0.1, 0.1 }), Seconds(new[] { 0.0, 0.0, 0.0 }));
            table.UpdateData(0, 14, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum3);
            Close();

            Assert.Equal(2f, table.Left_1X_2);
            Assert.Equal(1.5f, table.Left_1Y_2);
            Assert.Equal(2.5f, table.Left_1SUM_2);          // sqrt(2² + 1.5²)
            Assert.Equal(0.123f, table.Left_2X_2);          // rounded to 3 digits
            Assert.Equal(0f, table.Left_2Y_2);
            Assert.Equal(0.123f, table.Left_2SUM_2);
            Assert.Equal(0f, table.Right_1X_2);
            Assert.Equal(0f, table.Left_1X_1);
            Assert.Equal(new[] { 1f, 2f, 0.5f }, table.GetStatData(0, 2, 0).m_lstData);
            Assert.Equal(new[] { 1.803f, 2.5f, 1.581f }, table.GetStatData(0, 2, 2).m_lstData.Select(F => (float)System.Math.Round(F, 3)));
        }

        [Fact]
        public void UpdateData_AgainReplacesTheSeriesOfThatProjectOnly()
        {
            TableParam table = Table(Seconds(new[] { 1.0, 2.0 }), Seconds(new[] { 1.0, 1.0 }), Seconds(new[] { 1.0, 1.0 }), Seconds(new[] { 1.0, 1.0 }));
            table.UpdateData(0, 10, 2, 0);
            table.UpdateData(0, 10, 2, 0);
            table.UpdateData(0, 10, 1, 7);
            Close();

            Assert.Equal(new[] { 1f, 2f }, table.GetStatData(2, 0, 0).m_lstData);
            Assert.Equal(new[] { 1f, 2f }, table.GetStatData(1, 7, 0).m_lstData);
            Assert.Equal(2f, table.Double_1X_0);
            Assert.Equal(2f, table.Right_1X_7);
            Assert.Equal(6 * 2, table.m_lstStatData.Count);
        }

        [Fact]
        public void UpdateData_UnderOneSecondOrWithAChannelMissing_KeepsThePreviousValues()
        {
            TableParam table = Table(Seconds(new[] { 3.0 }), Seconds(new[] { 4.0 }), Seconds(new[] { 0.0 }), Seconds(new[] { 0.0 }));
            table.UpdateData(0, 6, 0, 0);
            Assert.Equal(5f, table.Left_1SUM_0);

            // three samples are less than one second at 4 Hz
            table.UpdateData(0, 3, 0, 0);
            Assert.Equal(5f, table.Left_1SUM_0);
            Assert.Equal(new[] { 3f }, table.GetStatData(0, 0, 0).m_lstData);

            table.m_SignalY2 = null;
            table.UpdateData(0, 6, 0, 1);
            Close();
            Assert.False(table.IsValid());
            Assert.Null(table.m_lstStatData.Find(F => F.m_smallProjectIdx == 1));
        }

        // mainpanel.AddRemark as the start and end buttons make it: "category+item+start/end" at the first channel's
        // sample count, under the chosen item
        static void Mark(EventCollect run, PlaneChannelParam param, int textId, long pos)
        {
            run.AddEvent(new SampleEvent { m_nEventType = 4, m_nEventPos = pos, m_SurveyIndex = param.m_SmallProjectIdx,
                m_strEvent = param.GetBigProjectName() + "+" + param.GetSmallProjectName() + "+" + MultiLanguage.GetText(textId) });
        }

        // mainpanel.RefreshAllData (a WPF window's method): for each category and item, the marks holding its
        // "category+item" name, their last end and the last start before it
        static void RefreshAllData(EventCollect run, PlaneChannelParam param)
        {
            string start = "+" + MultiLanguage.GetText(51459), end = "+" + MultiLanguage.GetText(51460);
            for (int i = 0; i < CommonDefine.AllBigProject.Count; i++)
                for (int j = 0; j < 8; j++)
                {
                    string name = CommonDefine.AllBigProject[i].Text + "+" + CommonDefine.GetSmallProjectInfo(i)[j].Text;
                    List<SampleEvent> marks = run.GetSampleEvent().FindAll(e => e.m_strEvent.Contains(name) && e.m_SurveyIndex == j);
                    if (marks.Count < 2)
                        continue;
                    SampleEvent last = marks.FindLast(e => e.m_strEvent.Contains(end));
                    name = last.m_strEvent.Replace(end, "");
                    param.DealOneData(marks.FindLast(e => e.m_strEvent.Contains(start) && e.m_nEventPos < last.m_nEventPos && e.m_strEvent.Contains(name)), last, i, j);
                }
        }

        [Fact]
        public void ARunsMarks_FillOnlyTheMarkedItemOfTheMarkedCategory()
        {
            // the first table's four recorded channels (coil 1 X, Y, coil 2 X, Y), as PrepareSample finds them
            double[][] amplitudes = { new[] { 3.0, 3.0 }, new[] { 4.0, 4.0 }, new[] { 6.0, 6.0 }, new[] { 8.0, 8.0 } };
            List<Signal> channels = amplitudes.Select((a, i) => { TimeSignal s = Channel(Seconds(a)); s.SetMacAndChnID(0, i, 0, i, 0); return (Signal)s; }).ToList();
            PlaneChannelParam param = new PlaneChannelParam();
            param.PrepareSample(channels);

            // the first category's item 0 marked over its first second, item 1 over half a second
            EventCollect run = new EventCollect();
            Mark(run, param, 51459, 0);
            Mark(run, param, 51460, 3);
            param.m_SmallProjectIdx = 1;
            Mark(run, param, 51459, 4);
            Mark(run, param, 51460, 5);
            RefreshAllData(run, param);
            Close();

            TableParam table = param.m_lstTableParam[0];
            Assert.Equal(new[] { 3f, 4f, 5f, 6f, 8f, 10f }, new[] { table.Left_1X_0, table.Left_1Y_0, table.Left_1SUM_0, table.Left_2X_0, table.Left_2Y_0, table.Left_2SUM_0 });
            Assert.Equal(0f, table.Left_1X_1);
            Assert.Equal(0f, table.Right_1X_0);
            Assert.Equal(0f, table.Double_1X_0);
        }

        [Fact]
        public void Layout_SavedAndLoaded_KeepsTheSelectionAndTheLimits()
        {
            PlaneChannelParam param = new PlaneChannelParam();
            param.Date = "2026-12-13";
            param.Temperature = "21";
            param.m_BigProjectIdx = 1;
            param.m_SmallProjectIdx = 5;
            param.m_LineIdx = 2;
            param.m_ShowLineHeight = 250;
            CommonDefine.RightProject[5].CliqueValue = 12.5f;
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("PlaneChannelChatParam");
            doc.AppendChild(root);
            param.SaveLayOut(root);

            CommonDefine.RightProject[5].CliqueValue = 40;
            PlaneChannelParam loaded = new PlaneChannelParam();
            loaded.LoadLayOut(root);

            Assert.Equal("2026-12-13", loaded.Date);
            Assert.Equal("21", loaded.Temperature);
            Assert.Equal(1, loaded.m_BigProjectIdx);
            Assert.Equal(5, loaded.m_SmallProjectIdx);
            Assert.Equal(2, loaded.m_LineIdx);
            Assert.Equal(250, loaded.m_ShowLineHeight);
            Assert.Equal(param.m_lstTableParam.Count, loaded.m_lstTableParam.Count);
            Assert.Equal(12.5f, CommonDefine.RightProject[5].CliqueValue);
            Assert.Equal(40f, CommonDefine.LeftProject[5].CliqueValue);
            CommonDefine.RightProject[5].CliqueValue = 40;
        }

        [Fact]
        public void LimitsLayout_SkipsAnUnknownCategory()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<C><Project><BigIdx>3</BigIdx><SmallIdx>0</SmallIdx><Value>1</Value></Project>"
                + "<Project><BigIdx>2</BigIdx><SmallIdx>0</SmallIdx><Value>7</Value></Project></C>");
            CommonDefine.LoadLayOut(doc.DocumentElement);
            Assert.Equal(7f, CommonDefine.DoubleProject[0].CliqueValue);
            Assert.Equal(40f, CommonDefine.LeftProject[0].CliqueValue);
            Assert.Equal(40f, CommonDefine.RightProject[0].CliqueValue);
            CommonDefine.DoubleProject[0].CliqueValue = 40;
        }
    }
}
