using System;
using System.Collections.Generic;
using Algorithm;
using Channel;
using Tests.AnalysisManageTests;
using Xunit;

namespace Tests.AnalysisTimeTests
{
    [Collection("FuntionLib.Funtion")]
    public class PulseAndFreqChannelTests
    {
        // A pulse-count channel (17) and a frequency channel (67) online. The pulse channel's inside time signal and its
        // counter as AnalysisTime.CreatePulseChnSignal makes them; its packets hold a common 16-word two-encoder frame
        // (inverted words, a count byte in bits 8-15) every 100 points: 1200, then 1800, which the counter's speed signal
        // gives as r/min over the channel's transfer factor 1. The frequency channel's period count 786432 at the
        // 39.3216 MHz clock is 50 Hz.
        [Fact]
        public void PulseAndFrequencyChannelsHoldTheirValuesAndTheCounterItsSpeed()
        {
            const int Fs = 1000;
            ChannelGroup hard = OnlineChannels.AnalogGroup(Fs, 2);
            HardChannel pulse = hard.GetAllChannel()[0];
            Assert.True(pulse.ParseXML("<Channel><MeasureType>17</MeasureType></Channel>"));
            Assert.True(hard.GetAllChannel()[1].ParseXML("<Channel><MeasureType>67</MeasureType></Channel>"));
            OnlineChannels channels = new OnlineChannels(hard, "pulse", "freq");
            channels.Signals[0].GetTimeAttri().m_IsInside = true;
            ChannelCounterAlg counter = channels.AddHardwareGroup<PulseCounterGroup>().CreateCounterAlgorithm(0, pulse.m_nChannelID);
            counter.LinkSourceSignal(channels.Signals[0], hard, pulse, new List<string> { "pulse0", "pulse1", "pulse2" });
            channels.Start();

            foreach (uint count in new uint[] { 1200, 1800 })
            {
                uint[] words = new uint[Fs * 2];
                for (int i = 0; i < Fs; i++)
                {
                    int word = i % 100;
                    if (word < 16)
                        words[i * 2] = (ushort)~(word < 4 ? ((count >> (8 * word)) & 0xff) << 8 : 0);
                    words[i * 2 + 1] = 786432;
                }
                byte[] block = new byte[words.Length * 4];
                Buffer.BlockCopy(words, 0, block, 0, block.Length);
                channels.Feed(block);
            }

            float[] y = null, x = null, hz = null;
            Assert.Equal(2 * Fs, channels.Signals[0].ReadSerialDataFromBuffer(0, 0, 2 * Fs, ref y, ref x, false));
            Assert.Equal(new float[] { 0x4fff, 0xfbff, 0xffff, 0xffff, 0 }, new[] { y[0], y[1], y[2], y[15], y[16] });
            Assert.Equal(new float[] { 0xf7ff, 0xf8ff }, new[] { y[Fs], y[Fs + 1] });
            Assert.Equal(2 * Fs, channels.Signals[1].ReadSerialDataFromBuffer(0, 0, 2 * Fs, ref hz, ref x, false));
            Assert.All(hz, v => Assert.Equal(50f, v));

            List<float[]> z;
            Assert.Equal(20, counter.DesSignals[1].ReadStatDataFromBuffer(0, 0f, 2f, out y, out x, out z));
            Assert.Equal(new[] { 1200f, 1800f }, new[] { y[0], y[19] });
            Assert.Equal(10, Array.FindAll(y, v => v == 1200f).Length);
        }

        // The pulse channel's packets hold the common 16-word frame back to back, each 1200: the counter takes every
        // frame, 64 in the block of 1024 points, each one past its frame's end.
        [Fact]
        public void BackToBackCounterFramesAreEachTaken()
        {
            const int Fs = 1024;
            ChannelGroup hard = OnlineChannels.AnalogGroup(Fs, 1);
            HardChannel pulse = hard.GetAllChannel()[0];
            Assert.True(pulse.ParseXML("<Channel><MeasureType>17</MeasureType></Channel>"));
            OnlineChannels channels = new OnlineChannels(hard, "pulse");
            channels.Signals[0].GetTimeAttri().m_IsInside = true;
            ChannelCounterAlg counter = channels.AddHardwareGroup<PulseCounterGroup>().CreateCounterAlgorithm(0, pulse.m_nChannelID);
            counter.LinkSourceSignal(channels.Signals[0], hard, pulse, new List<string> { "pulse0", "pulse1", "pulse2" });
            channels.Start();

            uint[] words = new uint[Fs];
            for (int i = 0; i < Fs; i++)
            {
                int word = i % 16;
                words[i] = (ushort)~(word < 4 ? ((1200u >> (8 * word)) & 0xff) << 8 : 0);
            }
            byte[] block = new byte[words.Length * 4];
            Buffer.BlockCopy(words, 0, block, 0, block.Length);
            channels.Feed(block);

            float[] y, x;
            List<float[]> z;
            Assert.Equal(64, counter.DesSignals[1].ReadStatDataFromBuffer(0, 0f, 2f, out y, out x, out z));
            Assert.All(y, v => Assert.Equal(1200f, v));
            Assert.Equal(32f / Fs, x[1], 5);
        }
    }
}
