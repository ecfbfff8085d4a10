using System;
using System.IO;
using Algorithm;
using Channel;
using Xunit;

namespace Tests.AnalysisTimeTests
{
    public class TimeGroupStrainTests
    {
        // A quarter-bridge strain channel with its time group, algorithm and signal as
        // AnalysisTime.CreateAnalogChnSignal makes them (AnalysisTime itself carries WPF members
        // Mono cannot load), and the first packet of bridge readings of a live run.
        [Fact]
        public void TheFirstBlockOfBridgeReadingsBecomesTheStrainSignal()
        {
            ChannelGroup group = new ChannelGroup { IP = "127.0.0.1", GroupID = 1 };
            group.GetSampleParam().SetSampleFreq(200);
            group.ChangeLink(true);
            HardChannel channel = new HardChannel();
            channel.m_strMachineIP = "127.0.0.1";
            channel.m_nChannelGroupID = 1;
            channel.m_nChannelStyle = (int)CHANNEL_STYLE.ANALOG_CHANNEL_STYLE;
            channel.m_bChanUsedFlag = true;
            channel.m_bOnLineFlag = true;
            channel.MeasureType = (ushort)MEASURE_TYPE.MEASURE_TYPE_STRAINMETER;
            // 1/4 bridge (type 7: 350 ohm completion), 350 ohm gauge, factor 2, 2 V, readings in mV
            channel.m_MeasureInfo = new StrainParam { m_nBridgeType = 7, m_fltRStrain = 350, m_fltSenseCoief = 2 };
            channel.m_AmplifierInfo.m_fltBridgeVoltageValue = 2000;
            channel.m_fltADtoMVCoef = 1;
            group.AddChannel(channel);

            TimeGroup timeGroup = new TimeGroup();
            timeGroup.SetOnLineStatus(true);
            timeGroup.SetDir(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            timeGroup.InitialGroup();
            timeGroup.InitHardGroup(group);
            TimeAlgorithm alg = timeGroup.CreateTimeAlgorithm(channel.m_nMachineID, channel.m_nChannelID, channel.m_TeamID);
            TimeSignal signal = alg.LinkSourceSignal(group, channel, "strain");
            timeGroup.PrepareSample(new Sample_Info { m_IsSampling = true });

            // 5 s of a 1 Hz output; 0.49975 mV at 2 V is 500 microstrain (the bridge reads it negated)
            const int n = 1000;
            byte[] block = new byte[n * sizeof(float)];
            for (int i = 0; i < n; i++)
            {
                BitConverter.GetBytes((float)(-0.49975 * Math.Sin(2 * Math.PI * i / 200.0))).CopyTo(block, i * sizeof(float));
            }
            timeGroup.PickOwnData(0, 0, 0, n, block);

            float[] y = null, x = null;
            Assert.Equal(n, signal.ReadSerialDataFromBuffer(0, 0, n, ref y, ref x, false));
            Assert.Equal(500f, y[50], 2);
            Assert.Equal(500f, y[250], 2);
        }
    }
}
