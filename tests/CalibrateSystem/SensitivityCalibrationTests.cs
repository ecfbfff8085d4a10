using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using CalibrateSystem;
using Xunit;

namespace Tests.CalibrateSystemTests
{
    /// <summary>
    /// Back-to-back calibration: the sensor under test and a reference (standard) sensor of known
    /// sensitivity feel the same vibration; each output's amplitude at the calibration frequency is
    /// read from its spectrum (FFTCal), and the reference's sensitivity scaled by the ratio of the
    /// two is the tested sensor's. The result is kept in the sensor's calibration record file.
    /// </summary>
    public class SensitivityCalibrationTests
    {
        const float Fs = 51200f;
        const float Freq = 160f;

        static StandardSensor Reference()
        {
            StandardSensor reference = new StandardSensor();
            // its calibration certificate: mV/g at three frequencies
            reference.SetSensitivityData(new List<float> { 80f, 160f, 320f }, new List<float> { 9.8f, 10.0f, 10.3f });
            return reference;
        }

        // one block of four periods of the calibration frequency, as the sensitivity view takes it
        static float AmplitudeAtCalibrationFrequency(float amplitudeMv, float offsetMv)
        {
            int blockSize = (int)(4 * Fs / Freq);
            float[] block = new float[blockSize];
            for (int i = 0; i < blockSize; i++)
                block[i] = offsetMv + amplitudeMv * (float)Math.Sin(2 * Math.PI * Freq * i / Fs + 0.3);

            FFTCal fft = new FFTCal();
            fft.SetParam(blockSize, Fs);
            Assert.True(fft.CalFFT(block));
            float[] amp = fft.GetAmpData();
            float[] x = fft.GetXData();
            int line = Array.IndexOf(x, Freq);
            return amp[line];
        }

        [Fact]
        public void SensitivityFromReferenceReadings_IsKeptInTheCalibrationRecord()
        {
            // 2 g at 160 Hz: the 10 mV/g reference gives 20 mV, the tested sensor 50 mV (on a 5 mV offset)
            float standardMv = AmplitudeAtCalibrationFrequency(20f, 0f);
            float calibrateMv = AmplitudeAtCalibrationFrequency(50f, 5f);
            Assert.Equal(20f, standardMv, 2);
            Assert.Equal(50f, calibrateMv, 2);

            float sensitivity = Reference().CalSensitive(calibrateMv, standardMv, CommonDefine.Mv_g, Freq);
            Assert.Equal(25f, sensitivity, 3);

            CalibrateResult record = new CalibrateResultMgr().CreateCalibrateResult("Acme", "A100", "S123");
            SensitiveResult x = record.GetXResult().GetSensitiveResult();
            x.SetFreq(Freq);
            x.SetUnit(CommonDefine.Mv_g);
            x.SetMage(standardMv / 10.0f);
            x.SetSensitive(sensitivity);

            string path = Path.Combine(Path.GetTempPath(), "cal" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                record.SaveLayOut(path);
                CalibrateResult read = new CalibrateResult();
                read.LoadLayOut(path);

                Assert.Equal("Acme_A100_S123", read.GetFileName());
                Assert.Equal(25f, read.GetXResult().GetSensitivity(), 3);
                Assert.Equal(Freq, read.GetXResult().GetSensitiveResult().GetFreq());
                Assert.Equal("mV/g", read.GetXResult().GetSensitiveResult().GetUnit());
                Assert.Equal(2f, read.GetXResult().GetSensitiveResult().GetMage(), 3);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void RecordSavedUnderACommaDecimalCulture_KeepsItsSampleLists()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            string path = Path.Combine(Path.GetTempPath(), "cal" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                List<float> samples = new List<float> { 1.5f, -0.25f, 2.75f };
                CalibrateResult record = new CalibrateResultMgr().CreateCalibrateResult("Acme", "A100", "S124");
                record.GetXResult().GetSensitiveResult().FillStandardSourceData(samples);
                FreqRespondResultItem item = new FreqRespondResultItem();
                item.SetFreq(Freq);
                item.FillCalibrateSourceData(samples);
                record.GetXResult().GetFreqRespondResult().GetCalibrateFreqResult().Add(item);
                record.GetXResult().GetResonanceFreqResult().FillCalibratePlusData(samples);
                record.SaveLayOut(path);

                CalibrateResult read = new CalibrateResult();
                read.LoadLayOut(path);
                Assert.Equal(samples, read.GetXResult().GetSensitiveResult().GetStandardSourceData());
                Assert.Equal(samples, read.GetXResult().GetFreqRespondResult().GetCalibrateFreqResult()[0].GetCalibrateSourceData());
                Assert.Equal(samples, read.GetXResult().GetXieZhenData());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                File.Delete(path);
            }
        }

        [Fact]
        public void SensorCopyEditedInTheParameterWindow_LeavesTheSensorAlone()
        {
            // the window edits a copy, so closing it without saving keeps the sensor as it was
            Sensor sensor = new Sensor();
            Sensor copy = sensor.Clone();
            copy.GetDirectionXInfo().GetFreq(0).SetStartFreq(50f);
            Assert.Equal(5f, sensor.GetDirectionXInfo().GetFreq(0).GetStartFreq());
            Assert.Equal(50f, copy.GetDirectionXInfo().GetFreq(0).GetStartFreq());
        }

        [Fact]
        public void VelocityAndMetricUnits_ConvertTheSensitivityPerG()
        {
            StandardSensor reference = Reference();
            // 25 mV/g is 25 / 9.8 mV per m/s²
            Assert.Equal(25f / 9.8f, reference.CalSensitive(50f, 20f, CommonDefine.Mv_m_s2, Freq), 4);
            // 1 g at 160 Hz is a velocity of 9800 / (2π·160) mm/s
            double mmPerS = 9800.0 / (2 * Math.PI * Freq);
            Assert.Equal(25.0 / mmPerS, reference.CalSensitive(50f, 20f, CommonDefine.Mv_mm_s, Freq), 4);
        }

        [Fact]
        public void ReferenceSensitivity_IsTakenAtTheNearestCertifiedFrequency()
        {
            StandardSensor reference = Reference();
            Assert.Equal(10.0f, reference.GetSensitivity(170f));
            Assert.Equal(10.3f, reference.GetSensitivity(1000f));
            // a reference with no certificate gives no sensitivity
            Assert.Equal(0f, new StandardSensor().CalSensitive(50f, 20f, CommonDefine.Mv_g, Freq));
        }

        [Fact]
        public void SensorWithoutARecord_HasNoResult_AndIsRecordedOnce()
        {
            CalibrateResultMgr results = new CalibrateResultMgr();
            Assert.Null(results.GetCalibrateResult("Acme", "A100", "S999"));

            CalibrateResult first = results.CreateCalibrateResult("Acme", "A100", "S999");
            Assert.Same(first, results.CreateCalibrateResult("Acme", "A100", "S999"));
            Assert.Same(first, results.GetCalibrateResult("Acme", "A100", "S999"));
            Assert.True(first.IsNeedSave);
        }
    }
}
