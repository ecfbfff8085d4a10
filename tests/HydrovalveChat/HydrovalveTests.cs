extern alias HydrovalveChat;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Algorithm;
using Display;
using Xunit;
using INNER_CMD_TYPE = HydrovalveChat::ViewControl.INNER_CMD_TYPE;
using OUTTER_CMD_TYPE = HydrovalveChat::ViewControl.OUTTER_CMD_TYPE;

namespace Tests.HydrovalveChatTests
{
    /// <summary>
    /// The servo valve chart (ChatControl, a WPF-hosted control Mono cannot load) draws the pressure
    /// characteristic as an XY line of its two signals, reads the line's data over the preview's time
    /// area back from the chart and computes the pressure gain and zero share from it (CalData); the
    /// commands and queries are the ones it sends.
    /// </summary>
    public class HydrovalveTests
    {
        static Signal Channel(string serial)
        {
            Signal signal = new Signal();
            signal.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            signal.SetSignalType(SIGNAL_TYPE.SIGNAL_TYPE_TIME);
            signal.SetSampleFreq(10f);
            signal.SetSerialNumber(serial);
            return signal;
        }

        [Fact]
        public void PressureCharacteristic_GivesGainAndZeroShare_OverTheShownLength()
        {
            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                Chat chat = new DisplayFacade().CreateXYChat(panel.Handle, new Rectangle(0, 0, 300, 200));
                chat.m_Parent = panel;
                // the XY line as ChatControl.GetLineConditions builds it for the two picked signals
                LineAgent agent = new LineAgent();
                agent.setPositionInfo(false, 0, 0, 40, 0);
                agent.m_strXRunSerialNumber = agent.m_strYRunSerialNumber = "run";
                agent.m_XSignal = Channel("current");
                agent.m_YSignal = Channel("pressure");
                AddLineInfo lineInfo;
                Assert.True(agent.GetLineCondition(out lineInfo));
                Assert.True(ViewControl.ExtFun.SendCmd(chat, (int)INNER_CMD_TYPE.SET_DISPLAY_SIGNAL_LINE, lineInfo));

                // GetShowDataLength: the chart answers the line's sample rate; a time area of 4 s shows 40 points
                QueryCommand freq = new QueryCommand(0);
                Assert.True(ViewControl.ExtFun.QueryCmd(chat, freq, (int)INNER_CMD_TYPE.GET_UP_SAMPLE_FREQ));
                Assert.Equal(40, (int)((4.0 - 0.0) * (float)freq.m_wParam));
            }

            // CalData on the 40 points of the line: control current swept -10..10 and back to -9,
            // load pressure 2(i - 1). Rail value 10: 0.4 of the pressure span (7.2 .. -8.8) over the
            // currents nearest to it (5 and -3) is a gain of 2; zero pressure at current 1 is 10 % of the rail
            List<float> current = new List<float>();
            for (int i = -10; i <= 10; i++) current.Add(i);
            for (int i = 9; i >= -9; i--) current.Add(i);
            float[] x = current.ToArray();
            float[] y = new float[x.Length];
            for (int i = 0; i < x.Length; i++) y[i] = 2 * (x[i] - 1);
            float low = 0f;
            Assert.Equal(2f, Hydrovalve.GetStressUpAndZeroPartial(x, y, 10f, ref low), 4);
            Assert.Equal(10f, low, 4);
        }

        [Fact]
        public void EmptyChart_GivesNoLineData_SoNoResultIsComputed()
        {
            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                Chat chat = new DisplayFacade().CreateXYChat(panel.Handle, new Rectangle(0, 0, 300, 200));
                chat.m_Parent = panel;
                QueryCommand query = new QueryCommand((int)OUTTER_CMD_TYPE.GET_CHAT_POSITION, 0, 0.0, 4.0);
                Assert.False(chat.Query(query));
                // CalData takes the answer as lists of X and Y data; without a line there are none
                Assert.Null(query.m_wParam as List<float[]>);
                Assert.Null(query.m_lParam as List<float[]>);
            }
        }

        [Fact]
        public void PressureGain_IsZeroForUnpairedOrFlatData_AndZeroShareNeedsARail()
        {
            float[] x = { -2, -1, 0, 1, 2, 1, 0, -1 };
            float low = 5f;
            Assert.Equal(0f, Hydrovalve.GetStressUpAndZeroPartial(x, new float[] { 1, 2 }, 10f, ref low));
            Assert.Equal(0f, low);

            // no pressure change: the currents nearest to both levels are the same, no gain
            low = 5f;
            Assert.Equal(0f, Hydrovalve.GetStressUpAndZeroPartial(x, new float[x.Length], 10f, ref low));

            // a rail value of 0 gives no zero share; the gain (0.4 of the span 12 over currents -1..1) still stands
            float[] y = new float[x.Length];
            for (int i = 0; i < x.Length; i++) y[i] = 3 * x[i];
            low = 5f;
            Assert.Equal(2.4f, Hydrovalve.GetStressUpAndZeroPartial(x, y, 0f, ref low), 4);
            Assert.Equal(0f, low);
        }
    }
}
