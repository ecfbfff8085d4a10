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
        // A quarter-bridge strain channel with its time group, algorithm and signal, and the first packet of bridge
        // readings of a live run.
        [Fact]
        public void TheFirstBlockOfBridgeReadingsBecomesTheStrainSignal()
        {
            ChannelGroup group = OnlineChannels.AnalogGroup(200, 1);
            HardChannel channel = group.GetAllChannel()[0];
            channel.MeasureType = (ushort)MEASURE_TYPE.MEASURE_TYPE_STRAINMETER;
            // 1/4 bridge (type 7: 350 ohm completion), 350 ohm gauge, factor 2, 2 V, readings in mV
            channel.m_MeasureInfo = new StrainParam { m_nBridgeType = 7, m_fltRStrain = 350, m_fltSenseCoief = 2 };
            channel.m_AmplifierInfo.m_fltBridgeVoltageValue = 2000;
            OnlineChannels strain = new OnlineChannels(group, "strain");
            strain.Start();

            // 5 s of a 1 Hz output; 0.49975 mV at 2 V is 500 microstrain (the bridge reads it negated)
            const int n = 1000;
            float[] block = new float[n];
            for (int i = 0; i < n; i++)
            {
                block[i] = (float)(-0.49975 * Math.Sin(2 * Math.PI * i / 200.0));
            }
            strain.Feed(block);

            float[] y = null, x = null;
            Assert.Equal(n, strain.Signals[0].ReadSerialDataFromBuffer(0, 0, n, ref y, ref x, false));
            Assert.Equal(500f, y[50], 2);
            Assert.Equal(500f, y[250], 2);
        }
    }
}
