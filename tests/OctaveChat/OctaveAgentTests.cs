extern alias OctaveChat;
using Algorithm;
using Display;
using Xunit;
using OC = OctaveChat::ViewControl;

namespace Tests.OctaveChatTests
{
    public class OctaveAgentTests
    {
        // OctaveAgent is internal: OctaveControl creates one per signal it shows and hands it the signal
        static BaseAgent Agent(Signal source)
        {
            BaseAgent agent = (BaseAgent)System.Activator.CreateInstance(typeof(OC.ChatPlugin).Assembly.GetType("Display.OctaveAgent"), true);
            agent.GetType().GetField("m_SourceSignal").SetValue(agent, source);
            agent.m_iSignalInfoQuery = source;
            return agent;
        }

        [Fact]
        public void SignalGivesAnOctaveBandLineOfBlockData()
        {
            Signal signal = new Signal();
            signal.SetSignalType(SIGNAL_TYPE.SIGNAL_TYPE_TIME);
            signal.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            signal.SetSampleFreq(1000f);

            AddLineInfo line;
            Assert.True(Agent(signal).GetLineCondition(out line));
            Assert.Equal(SIGNAL_TYPE.SIGNAL_TYPE_OCTAVE, line.condition.m_YSignalType);
            Assert.Equal(SIGNAL_TYPE.SIGNAL_TYPE_OCTAVE, line.origin.m_YAxisDataCondition.m_nSignalType);
            // the bands are one block of values, drawn on a scale that follows them
            Assert.Equal((int)LINE_DATA_TYPE.LINETYPEConnect, line.condition.m_YDataType);
            Assert.Equal(SCALE_TYPE.SCALE_TYPE_AUTO, line.condition.m_Scale.m_nYScaleType);
            Assert.Equal(signal.GetSerialNumber(), line.origin.m_YAxisDataCondition.m_strSourceSignalSerialNumber);
            Assert.Equal(SIGNAL_TYPE.SIGNAL_TYPE_TIME, line.origin.m_YAxisDataCondition.m_nSourceSignalType);
        }

        [Fact]
        public void NoSourceSignalGivesNoLine()
        {
            AddLineInfo line;
            Assert.False(Agent(null).GetLineCondition(out line));
        }
    }
}
