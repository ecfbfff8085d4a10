extern alias SoundStatChat;
using System.Collections.Generic;
using Algorithm;
using Xunit;
using CalSoundTime = SoundStatChat::ViewControl.CalSoundTime;
using StatSignal = SoundStatChat::ViewControl.StatSignal;

namespace Tests.SoundStatChatTests
{
    public class ReverberationTimeTests
    {
        [Fact]
        public void BandDecayingFortyDecibelsPerSecond_HasReverberationTimeOfOneAndAHalfSeconds()
        {
            Signal source = new Signal();
            source.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            source.SetSampleFreq(51200f);
            // the 1000 Hz band as WpfSignal fills it: one level (dB) per analysis block, at the block's end time
            StatSignal band = StatSignal.CreateStatSignal<StatSignal>(source, 1000);
            for (int i = 0; i <= 100; i++)
            {
                float t = 0.02f * i;
                band.SaveStatDataToBuffer(0, 0, 90f - 40f * t, t, null, false);
            }

            // the two cursors of the band's chart at 0.2 s and 1.2 s
            float t60 = CalSoundTime.Cal(new List<Signal> { band }, 0, 0.2f, 1.2f);
            Assert.Equal(1.5f, t60, 4);
        }
    }
}
