extern alias DumpModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Algorithm;
using Display;
using DumpModel::ProjectModel;
using Tests.CommonProjectChatTests;
using Xunit;

namespace Tests.DumpModelTests
{
    public class DumpModelTests
    {
        [Fact]
        public void ChartLineWithoutDoubleCursor_ShowsNoDampingOnThePanel()
        {
            using (Panel panel = new Panel { Size = new Size(400, 300) })
            {
                Chat chat = ProjectChart.Create(panel);
                DumpControl view = new DumpControl();
                ProjectChart.JoinAsTheGroupDoes(chat, new DumpAlgorithm { chat = chat }, view);
                ProjectChart.AddSineLine(chat);
                Assert.Equal(new[] { "--Hz", "--%" }, ProjectChart.Shown(view));
            }
        }

        [Fact]
        public void Attri_SavedValuesLoadBack_AndStatDataHoldsThem()
        {
            DumpSignal dump = new DumpSignal();
            dump.GetDumpAttri().Freq = 8f;
            dump.GetDumpAttri().CalResult = 1.5f;
            dump.GetDumpAttri().Digits = 3;
            XmlElement node = new XmlDocument().CreateElement("Signal");
            node.OwnerDocument.AppendChild(node);
            dump.GetDumpAttri().SaveSignalAttri(node);
            DumpAttri loaded = new DumpAttri();
            loaded.LoadSignalAttri(node);
            Assert.Equal(new object[] { 8f, 1.5f, 3 }, new object[] { loaded.Freq, loaded.CalResult, loaded.Digits });

            float[] y, x; List<float[]> z;
            Assert.Equal(2, dump.ReadStatDataFromFile(0, 0, 10, out y, out x, out z));
            Assert.Equal(new[] { 8f, 0f }, x);
            Assert.Equal(new[] { 0f, 1.5f }, y);
        }
    }
}
