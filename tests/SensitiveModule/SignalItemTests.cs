extern alias SensitiveModule;
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using CalibrateSystem;
using Xunit;
using SM = SensitiveModule::MilaRix;

namespace Tests.SensitiveModuleTests
{
    public class SignalItemTests
    {
        const float Fs = 51200f;
        const float Freq = 160f;

        static SM.SignalItem Channel(float offset, float amplitude, double phaseDeg)
        {
            Signal signal = new Signal();
            signal.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            int count = (int)(4 * Fs / Freq);
            signal.Reset();
            // the block is longer than the 1024 points a signal keeps by default
            signal.SetSerialBufferSize(count);
            signal.GetDataBuffer().Reset();
            signal.SetSampleFreq(Fs);
            float[] samples = new float[count];
            for (int i = 0; i < count; i++)
                samples[i] = offset + amplitude * (float)Math.Sin(2 * Math.PI * Freq * i / Fs + phaseDeg * Math.PI / 180);
            signal.SaveSerialDataToBuffer(0, 0, count, samples);

            SM.SignalItem item = new SM.SignalItem(signal);
            item.SetCalibrateFreq(Freq);
            Assert.Equal(1, item.FillData(new DATAPOS { nTotalDataPos = 0, nPerDataCount = count }, 0));
            return item;
        }

        // The sensitivity view reads one block of four periods from the reference and the tested
        // channel: their RMS values give the tested sensor's sensitivity through the reference's, and
        // their phases at the calibration line give its phase against the reference.
        [Fact]
        public void ReferenceAndTestedBlocks_GiveTheSensitivityAndThePhaseDifference()
        {
            // 2 g at 160 Hz: the 10 mV/g reference gives 20 mV, the tested sensor 50 mV, 30° ahead, on a 5 mV offset
            SM.SignalItem standard = Channel(0f, 20f, 0);
            SM.SignalItem calibrate = Channel(5f, 50f, 30);

            float standardVir = standard.CalVirValue();
            float calibrateVir = calibrate.CalVirValue();
            Assert.Equal(20f / Math.Sqrt(2), standardVir, 1);

            StandardSensor reference = new StandardSensor();
            reference.SetSensitivityData(new List<float> { 80f, 160f, 320f }, new List<float> { 9.8f, 10.0f, 10.3f });
            Assert.Equal(25f, reference.CalSensitive(calibrateVir, standardVir, CommonDefine.Mv_g, Freq), 2);

            int line = standard.GetXData().ToList().IndexOf(Freq);
            Assert.Equal(30f, calibrate.CalPhase()[line] - standard.CalPhase()[line], 1);
        }
    }
}
