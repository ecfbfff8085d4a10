extern alias StakeModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Algorithm;
using Display;
using StakeModel::ProjectModel;
using Tests.CommonProjectChatTests;
using Xunit;

namespace Tests.StakeModelTests
{
    public class StakeModelTests
    {
        [Fact]
        public void ChartLineWithoutDoubleCursor_ShowsNoLengthOnThePanel()
        {
            using (Panel panel = new Panel { Size = new Size(400, 300) })
            {
                Chat chat = ProjectChart.Create(panel);
                StakeControl view = new StakeControl();
                StakeAlgorithm alg = new StakeAlgorithm { chat = chat };
                alg.stakeParam = new StakeParam { IsWaveSpeed = true, WaveSpeedValue = 3500f };
                ProjectChart.JoinAsTheGroupDoes(chat, alg, view);
                ProjectChart.AddSineLine(chat);
                Assert.Equal(new[] { "--m" }, ProjectChart.Shown(view));
                Assert.Equal(3500f, ((StakeSignal)alg.DesSignals[0]).GetStakeAttri().stakeParam.WaveSpeedValue);
            }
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
