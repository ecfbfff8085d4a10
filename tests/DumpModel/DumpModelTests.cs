extern alias DumpModel;
using System.Collections.Generic;
using System.Xml;
using Algorithm;
using Display;
using DumpModel::ProjectModel;
using Tests.FreqDumpModelTests;
using Xunit;

namespace Tests.DumpModelTests
{
    public class DumpModelTests
    {
        class Rows : DumpControl
        {
            public Dictionary<string, ProjectChat.DisplayInfo> Content { get { return contentInfo; } }
        }

        [Fact]
        public void WithoutDoubleCursor_ResultIsMissing_AndShownAsDashes()
        {
            AnswerChat chat = new AnswerChat();
            chat.Answers[QUERY_ID.OPERATE_QUERY_CURSORTYPE] = (int)CURSOR_TYPE.CURSOR_TYPE_SINGLE;
            chat.Answers[QUERY_ID.OPERATE_QUERY_Y_DIGITS] = 2;
            DumpAlgorithm alg = new DumpAlgorithm { chat = chat };
            DumpSignal dump = (DumpSignal)alg.CreateSignal(DumpDefine.Signal_Type_Dump);
            dump.ChangeSignalName("S1");
            alg.UpdateDataSource(null, new DataChangedEventArgs(dump));
            Assert.Equal(new object[] { -1f, -1f, 2 }, new object[] { dump.GetDumpAttri().CalResult, dump.GetDumpAttri().Freq, dump.GetDumpAttri().Digits });

            Rows rows = new Rows();
            rows.SetStyle(new StyleParamter());
            rows.UpdateDataSource(null, new DataChangedEventArgs(dump));
            Assert.Equal("--Hz", rows.Content[dump.GetSerialNumber() + "Freq"].valueInfo);
            Assert.Equal("--%", rows.Content[dump.GetSerialNumber() + DumpDefine.ShortName].valueInfo);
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
