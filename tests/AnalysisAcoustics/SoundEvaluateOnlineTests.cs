using System;
using System.Linq;
using Algorithm;
using Tests.AnalysisManageTests;
using Xunit;

namespace Tests.AnalysisAcousticsTests
{
    [Collection("FuntionLib.Funtion")]
    public class SoundEvaluateOnlineTests
    {
        // A new sound-evaluation group (5) takes the microphone as its page does (SEGroupEdit): a 1 kHz tone at
        // 40 dB re 20 µPa over one 8192-point block reads 40 dB and 1 sone (DIN 45631 / ISO 532-1; its tables give 0.94).
        [Fact]
        public void A1kHzToneAt40dBIsOneSone()
        {
            OnlineChannels mic = OnlineChannels.Microphone(12800f);
            Analysis acoustics = mic.JoinPlugin("4735A532-3D51-4356-9EBA-BEB2F7A13611");
            DHAlgorithm alg = acoustics.CreateGroup(5).CreateDHAlgorithm(3);
            alg.LinkSignal(new Signal[] { mic.Signals[0] });
            mic.Start();
            mic.Feed(Enumerable.Range(0, 8192).Select(i => (float)(0.002 * Math.Sqrt(2) * Math.Sin(2 * Math.PI * 1000 * i / 12800.0))).ToArray());

            STATDATA[] loudness, leq;
            alg.DesSignals[0].ReadStatDataFromBuffer(0, 0, 1, out loudness);
            alg.DesSignals[1].ReadStatDataFromBuffer(0, 0, 1, out leq);
            Assert.InRange(leq[0].statValue, 39.8, 40.2);
            Assert.InRange(loudness[0].statValue, 0.9, 1.1);
        }
    }
}
