extern alias StakeModel;
using System.Collections.Generic;
using System.Xml;
using Algorithm;
using Display;
using StakeModel::ProjectModel;
using Tests.FreqDumpModelTests;
using Xunit;

namespace Tests.StakeModelTests
{
    public class StakeModelTests
    {
        class Rows : StakeControl
        {
            public Dictionary<string, ProjectChat.DisplayInfo> Content { get { return contentInfo; } }
        }

        [Fact]
        public void WithoutDoubleCursor_ResultIsMissing_AndShownAsDashesInMetres()
        {
            AnswerChat chat = new AnswerChat();
            chat.Answers[QUERY_ID.OPERATE_QUERY_CURSORTYPE] = (int)CURSOR_TYPE.CURSOR_TYPE_SINGLE;
            StakeAlgorithm alg = new StakeAlgorithm { chat = chat };
            alg.stakeParam = new StakeParam { IsWaveSpeed = true, WaveSpeedValue = 3500f };
            Signal source = new Signal();
            source.ChangeSignalName("S1");
            StakeSignal output = (StakeSignal)alg.LinkSourceSignal(source);
            alg.UpdateDataSource(null, new DataChangedEventArgs(source));
            Assert.Equal(-1f, output.GetStakeAttri().CalResult);
            Assert.Equal(3500f, output.GetStakeAttri().stakeParam.WaveSpeedValue);

            Rows rows = new Rows();
            rows.SetStyle(new StyleParamter());
            rows.UpdateDataSource(null, new DataChangedEventArgs(output));
            Assert.Equal("--m", rows.Content[output.GetSerialNumber()].valueInfo);
        }

        [Fact]
        public void ControlParams_SavedAndLoaded_ReachTheGroupCallback()
        {
            StakeControl saved = new StakeControl();
            saved.SetParam(new StakeParam { IsWaveSpeed = false, WaveSpeedValue = 1f, WaveLengthValue = 12.5f });
            XmlElement node = new XmlDocument().CreateElement("Param");
            node.OwnerDocument.AppendChild(node);
            saved.SaveParam(node);

            StakeParam got = new StakeParam();
            StakeControl loaded = new StakeControl { StakeParamChanged = p => got = p };
            loaded.LoadParam(node);
            Assert.Equal(12.5f, got.WaveLengthValue);
            Assert.Equal(false, loaded.LoadParamByName(StakeDefine.Xml_IsWaveSpeed));
            Assert.Equal(1f, loaded.LoadParamByName(StakeDefine.Xml_WaveSpeedValue));
        }

        [Fact]
        public void Attri_SavesAndLoadsResultAndParams()
        {
            StakeAttri attri = new StakeAttri { CalResult = 4.5f };
            attri.stakeParam.WaveLengthValue = 20f;
            XmlElement node = new XmlDocument().CreateElement("Signal");
            node.OwnerDocument.AppendChild(node);
            attri.SaveSignalAttri(node);
            StakeAttri loaded = new StakeAttri();
            loaded.LoadSignalAttri(node);
            Assert.Equal(4.5f, loaded.CalResult);
            Assert.Equal(20f, loaded.stakeParam.WaveLengthValue);
        }
    }
}
