extern alias AnalysisMath;
using System;
using Algorithm;
using Channel;
using Tests.AnalysisManageTests;
using Xunit;
using SpeedAndMileageGroup = AnalysisMath::Algorithm.SpeedAndMileageGroup;

namespace Tests.AnalysisMathTests
{
    // A wheel of 800 mm at 600 r/min on a 5928W tacho channel (its period count given where each revolution ends,
    // as in the order run-up), its speed signal as AnalysisTime makes it, taken by the speed and mileage group as
    // its window's tick does (SpeedAndMileageWindow.Signal_Checked): π·0.8 m·600/min = 90.48 km/h, 0.02513 km a second.
    [Collection("FuntionLib.Funtion")]
    public class SpeedAndMileageTests
    {
        const int Fs = 1000, Instrument = (int)INSTRUMENT_TYPE.INSTRUMENT_TYPE_5928W, Interface = 2;

        /// <summary>The block on the wheel's tacho, made in the online math analysis.</summary>
        internal static DHAlgorithm SpeedAndMileageBlock(out OnlineChannels channels)
        {
            ChannelGroup hard = OnlineChannels.AnalogGroup(Fs, 1, Instrument, Interface);
            HardChannel tacho = hard.GetAllChannel()[0];
            // the device's reply for the channel (HardWareUser.GetChannelInfo): rotation speed (7), a wheel of 800 mm
            Assert.True(tacho.ParseXML("<Channel><MeasureType>7</MeasureType><MeasureInfo><Diameter>800</Diameter></MeasureInfo></Channel>"));
            channels = new OnlineChannels(hard, "tacho");
            channels.Signals[0].GetTimeAttri().m_IsInside = true; // the tacho's time signal is inside (CreateRtotateChnSignal)
            OriRotateSignal speed = channels.AddHardwareGroup<RenneliaGroup>().CreateRenneliaAlgorithm(0, tacho.m_nChannelID)
                .LinkSourceSignal(channels.Signals[0], hard, tacho, "tacho_Rennelia");
            SpeedAndMileageGroup group = channels.MathAnalysis.Create<SpeedAndMileageGroup>();
            DHAlgorithm alg = group.CreateSpeedAndMileageAlgorithm();
            alg.LinkSignal(speed);
            group.UpdateGroup();
            return alg;
        }

        [Fact]
        public void AWheelOf800mmAt600RpmGivesItsSpeedAndMileage()
        {
            OnlineChannels channels;
            DHAlgorithm alg = SpeedAndMileageBlock(out channels);
            channels.Start();

            uint[] counts = new uint[Fs];
            for (int i = 99; i < Fs; i += 100)
                counts[i] = (uint)(DHHardwareAlgorithm.GetRenneliaTestFreq(Instrument, Interface) / 1000);
            byte[] block = new byte[Fs * 4];
            Buffer.BlockCopy(counts, 0, block, 0, block.Length);
            for (int s = 0; s < 10; s++)
                channels.Feed(block);

            // 90.48 km/h from the first revolution's end on, at a packet's start too; after 10 s, 9.9 s of it: 0.2488 km
            float[] kmh = null, km = null, x = null;
            Assert.Equal(10 * Fs, alg.DesSignals[0].ReadSerialDataFromBuffer(0, 0, 10 * Fs, ref kmh, ref x, false));
            alg.DesSignals[1].ReadSerialDataFromBuffer(0, 0, 10 * Fs, ref km, ref x, false);
            Assert.Equal(90.478, kmh[9000], 3);
            Assert.Equal(0.249, km[10 * Fs - 1], 3);
        }
    }
}
