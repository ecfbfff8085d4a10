using Algorithm;
using Display;
using Xunit;

namespace Tests.DisplayTests
{
    public class LineAgentTests
    {
        private static Signal TimeSignal(int sampleMode)
        {
            Signal signal = new Signal();
            signal.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            signal.SetSampleFreq(100f);
            signal.SetSampleMode(sampleMode, false);
            signal.SetMaxScreenSize(1001);
            signal.SetMaxMinCoordValue(5, -5);
            return signal;
        }

        [Fact]
        public void LineConditionDescribesTheSignalAndFitsTheWindow()
        {
            LineAgent agent = new LineAgent();
            agent.m_YSignal = TimeSignal(0);
            agent.SetCursorType(CURSOR_TYPE.CURSOR_TYPE_DOUBLE);
            agent.setPositionInfo(true, 2, 3, 20, 4);

            AddLineInfo line;
            Assert.True(agent.GetLineCondition(out line));
            Assert.Equal(CURSOR_TYPE.CURSOR_TYPE_DOUBLE, line.condition.m_Cursor.GetCursorType());
            Assert.True(line.m_Custom.m_bCustomCursor);
            Assert.Equal(5.0, line.condition.m_Scale.m_dbSingleCoordMaxY);
            Assert.Equal(-5.0, line.condition.m_Scale.m_dbSingleMinY);
            Assert.Equal(1001, line.origin.m_Position.ScreenDataCount);
            Assert.Equal(2, line.origin.m_Position.BlockIndex);
            Assert.Equal(4.0, line.origin.m_Position.YellowMarkPos);
            // a 17 s window does not fit the 10 s screen (1000 intervals at 100 Hz): 0..10 s is shown
            Assert.Equal(0.0, line.origin.m_Position.ScreenStartTime);
            Assert.Equal(10.0, line.origin.m_Position.ScreenTime, 6);
        }

        [Fact]
        public void ContinuousSamplingKeepsTheWindowAndNoSignalGivesNoLine()
        {
            LineAgent agent = new LineAgent();
            agent.m_YSignal = TimeSignal(2);
            agent.setPositionInfo(true, 0, 3, 20, 0);
            AddLineInfo line;
            Assert.True(agent.GetLineCondition(out line));
            Assert.Equal(3.0, line.origin.m_Position.ScreenStartTime);
            Assert.Equal(17.0, line.origin.m_Position.ScreenTime);

            Assert.False(new LineAgent().GetLineCondition(out line));
        }
    }
}
