extern alias HammerHitTest;
using System.IO;
using System.Xml;
using Algorithm;
using Xunit;
using AnalysisPlugin = HammerHitTest::Algorithm._AnalysisPlugin;
using HammerAlgorithm = HammerHitTest::Algorithm.HammerAlgorithm;
using HammerGroup = HammerHitTest::Algorithm.HammerGroup;
using HammerParam = HammerHitTest::Algorithm.HammerParam;

namespace Tests.HammerHitTestTests
{
    public class HammerAlgorithmTests
    {
        const int BlockSize = 1024;

        // One block of a time signal at 1024 Hz.
        static Signal TimeSignal(string name, float[] data)
        {
            Signal signal = new Signal();
            signal.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            signal.Reset();
            signal.ChangeSignalName(name);
            signal.SetValid(0);
            signal.SetSampleFreq(1024f);
            signal.SaveSerialDataToBuffer(0, 0, data.Length, data, 0, null, 0, true);
            return signal;
        }

        static float[] Hit(float height)
        {
            float[] data = new float[BlockSize];
            data[0] = height;
            return data;
        }

        // What the plug-in hands the manager, the hammer group its "New > Hammer" menu creates
        // and the algorithm the setup dialog makes when X, Y, Z and P are chosen.
        static HammerGroup NewGroup()
        {
            Analysis analysis = new AnalysisPlugin().GetAnalysis(null);
            analysis.SetDir(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            return (HammerGroup)analysis.CreateGroup((int)HammerHitTest::HammerHitTest.GroupType.HAMMER);
        }

        [Fact]
        public void AHammerHitOfForceTwoAnsweredByThreeAndFourGivesAFlatResponseOfTwoAndAHalf()
        {
            HammerGroup group = NewGroup();
            HammerAlgorithm alg = group.CreateHammerAlogrithm();
            alg.LinkSourceSignal(TimeSignal("X", Hit(3)), TimeSignal("Y", Hit(4)), TimeSignal("Z", Hit(0)), TimeSignal("P", Hit(2)));
            alg.UpdateDataSource(null, null);

            Signal response = alg.DesSignals[0];
            Assert.Equal("X_Hammer", response.GetName());
            float[] y = null, x = null;
            // the lines up to fs/2.56: 1024 * 100 / 256 + 1
            Assert.Equal(401, response.ReadBlockDataFromBuffer(0, 0, 401, ref y, ref x));
            // sqrt(3^2 + 4^2) / 2 on every line; the responses lose their mean (line 0), the force keeps it
            Assert.Equal(0f, y[0], 3);
            for (int i = 1; i < 401; i++)
            {
                Assert.Equal(2.5f, y[i], 3);
                Assert.Equal(i, x[i], 3);
            }
        }

        [Fact]
        public void AllFourInputsAreNeededAndOnlyTheHammerGroupTypeIsKnown()
        {
            HammerGroup group = NewGroup();
            HammerAlgorithm alg = group.CreateHammerAlogrithm();
            Assert.Null(alg.LinkSourceSignal(TimeSignal("X", Hit(3)), TimeSignal("Y", Hit(4)), null, TimeSignal("P", Hit(2))));
            Assert.Empty(alg.DesSignals);
            Assert.Empty(alg.SourceSignals);

            Assert.Null(group.CreateDHAlgorithm(1));
            Assert.Null(group.m_ParentAnalysis.CreateGroup(1));
        }

        [Fact]
        public void GroupSettingsReachItsAlgorithmsAndSurviveSaving()
        {
            HammerGroup group = NewGroup();
            HammerAlgorithm alg = group.CreateHammerAlogrithm();
            group.SetAnalysisBlockSize(4096);
            group.SetAverageType(AVERAGE_TYPE.EXPONENTIAL);
            group.SetSeparateCount(0.2f);
            Assert.Equal(4096, alg.m_HammerParam.m_nAnalysisBlockSize);
            Assert.Equal(AVERAGE_TYPE.EXPONENTIAL, alg.m_HammerParam.m_AverageType);

            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement(HammerParam.HammerALGPARAM);
            alg.m_HammerParam.SaveAlgParam(node);
            HammerParam loaded = new HammerParam();
            loaded.LoadAlgParam(node);
            Assert.True(loaded.IsSameParam(alg.m_HammerParam));

            // a value that does not parse is read as 0
            node.SelectSingleNode("BlockSize").InnerText = "x";
            loaded.LoadAlgParam(node);
            Assert.Equal(0, loaded.m_nAnalysisBlockSize);
        }
    }
}
