using System;
using Algorithm;
using Channel;
using Tests.AnalysisManageTests;
using Xunit;

namespace Tests.AnalysisTimeTests
{
    [Collection("FuntionLib.Funtion")]
    public class TimeGroupStrainTests
    {
        // A quarter-bridge strain channel as the device's reply loads it, with its time group, algorithm and signal, and
        // the first packet of bridge readings of a live run.
        [Fact]
        public void TheFirstBlockOfBridgeReadingsBecomesTheStrainSignal()
        {
            ChannelGroup group = OnlineChannels.AnalogGroup(200, 1);
            HardChannel channel = group.GetAllChannel()[0];
            // the device's reply for the channel (HardWareUser.GetChannelInfo): strain (2), 1/4 bridge (type 7: 350 ohm
            // completion), 350 ohm gauge, factor 2.5; 2 V, readings in mV
            Assert.True(channel.ParseXML("<Channel><MeasureType>2</MeasureType><MeasureInfo><BridgeType>7</BridgeType>"
                + "<RStrain>350</RStrain><SenseCoief>2.5</SenseCoief></MeasureInfo></Channel>"));
            channel.m_AmplifierInfo.m_fltBridgeVoltageValue = 2000;
            OnlineChannels strain = new OnlineChannels(group, "strain");
            strain.Start();

            // 5 s of a 1 Hz output; 0.49975 mV at 2 V is a 0.35 ohm change, 400 microstrain at factor 2.5 (the bridge
            // reads it negated)
            const int n = 1000;
            float[] block = new float[n];
            for (int i = 0; i < n; i++)
            {
                block[i] = (float)(-0.49975 * Math.Sin(2 * Math.PI * i / 200.0));
            }
            strain.Feed(block);

            float[] y = null, x = null;
            Assert.Equal(n, strain.Signals[0].ReadSerialDataFromBuffer(0, 0, n, ref y, ref x, false));
            Assert.Equal(400f, y[50], 2);
            Assert.Equal(400f, y[250], 2);
        }

        // A group storing its channels at different rates, the first at half the group's 1000 Hz and the second
        // switched off: the bytes a second of the run needs count the first channel only.
        [Fact]
        public void AChannelSwitchedOffInAMultiRateGroupAddsNoBytesPerSecond()
        {
            ChannelGroup group = OnlineChannels.AnalogGroup(1000, 2);
            group.GetAllChannel()[0].SetSampleRate(2);
            group.GetAllChannel()[1].m_bChanUsedFlag = false;
            OnlineChannels run = new OnlineChannels(group, "half", "off");

            // 500 readings of 4 bytes, and 4 bytes for each of the channel's 5 jump blocks
            Assert.Equal(2020, run.TimeGroup.GetOneSecondNeedSaveBytes());
        }
    }
}
