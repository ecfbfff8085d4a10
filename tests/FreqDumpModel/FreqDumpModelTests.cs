extern alias FreqDumpModel;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Algorithm;
using Display;
using FreqDumpModel::ProjectModel;
using Tests.CommonProjectChatTests;
using Xunit;

namespace Tests.FreqDumpModelTests
{
    public class FreqDumpModelTests
    {
        class Rows : FreqDumpControl
        {
            public Dictionary<string, ProjectChat.DisplayInfo> Content { get { return contentInfo; } }
        }

        [Fact]
        public void ChartLineWithoutDoubleCursor_ShowsNoDampingOnThePanel()
        {
            using (Panel panel = new Panel { Size = new Size(400, 300) })
            {
                Chat chat = ProjectChart.Create(panel);
                FreqDumpControl view = new FreqDumpControl();
                ProjectChart.JoinAsTheGroupDoes(chat, new FreqDumpAlgorithm { chat = chat }, view);
                ProjectChart.AddSineLine(chat);
                Assert.Equal(new[] { "--Hz", "--%" }, ProjectChart.Shown(view));
            }
        }

        [Fact]
        public void Control_FormatsWithTheDigits()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            FreqDumpSignal dump = new FreqDumpSignal();
            dump.ChangeSignalName("S1");
            dump.GetDumpAttri().Freq = 1234.567f;
            dump.GetDumpAttri().CalResult = 5f;
            dump.GetDumpAttri().Digits = 2;
            Rows rows = new Rows();
            rows.SetStyle(new StyleParamter());
            rows.UpdateDataSource(null, new DataChangedEventArgs(dump));
            Assert.Equal("1,234.57Hz", rows.Content[dump.GetSerialNumber() + "Freq"].valueInfo);
            Assert.Equal("5.00%", rows.Content[dump.GetSerialNumber() + "Dump"].valueInfo);
        }

        [Fact]
        public void Attri_SavedValuesLoadBack_AndStatDataHoldsThem()
        {
            FreqDumpSignal dump = new FreqDumpSignal();
            dump.GetDumpAttri().Freq = 12.5f;
            dump.GetDumpAttri().CalResult = 3.25f;
            dump.GetDumpAttri().Digits = 4;
            XmlElement node = new XmlDocument().CreateElement("Signal");
            node.OwnerDocument.AppendChild(node);
            dump.GetDumpAttri().SaveSignalAttri(node);
            FreqDumpAttri loaded = new FreqDumpAttri();
            loaded.LoadSignalAttri(node);
            Assert.Equal(new object[] { 12.5f, 3.25f, 4 }, new object[] { loaded.Freq, loaded.CalResult, loaded.Digits });

            float[] y, x; List<float[]> z;
            Assert.Equal(2, dump.ReadStatDataFromFile(0, 0, 10, out y, out x, out z));
            Assert.Equal(new[] { 12.5f, 0f }, x);
            Assert.Equal(new[] { 0f, 3.25f }, y);
        }
    }
}
