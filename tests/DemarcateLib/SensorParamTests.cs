using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;
using DORVAREN.Demarcate.Sensor.Model;
using Xunit;

namespace Tests.DemarcateLibTests
{
    // A sensor type as the sensor parameter window edits it (MainSensorParam): a new one starts from
    // the calibration frequencies and linear amplitudes of the sensor settings file under
    // Imports/demarcate (DemarcateCfgFile.DemarcateSensorCfg), and the window's Create button spaces
    // the chosen number of linear points evenly up to the largest acceleration. The path holds '\',
    // which File.Exists does not map, so a link named with it points at the file.
    [Collection("FuntionLib.Funtion")]
    public class SensorParamTests : IDisposable
    {
        private readonly string m_oldDir = Environment.CurrentDirectory;
        private readonly string m_oldImports = ObdeVio.Utility.ImportsDir;
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "sensor_" + Guid.NewGuid().ToString("N"));

        public SensorParamTests()
        {
            ObdeVio.Utility.ImportsDir = "imports";
            Directory.CreateDirectory(Path.Combine(m_dir, "imports", "demarcate"));
            string file = "imports/demarcate/DemarcateSensorCfg.xml";
            File.WriteAllText(Path.Combine(m_dir, file),
                "<Sensors><Freq>10,1;160,1;</Freq><Linear>1,2,5</Linear></Sensors>");
            using (Process ln = Process.Start(new ProcessStartInfo("ln", "-sf '" + Path.Combine(m_dir, file) + "' '" + file.Replace('/', '\\') + "'")
                { WorkingDirectory = m_dir, UseShellExecute = false }))
            {
                ln.WaitForExit();
            }
            Environment.CurrentDirectory = m_dir;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = m_oldDir;
            ObdeVio.Utility.ImportsDir = m_oldImports;
            Directory.Delete(m_dir, true);
        }

        [Fact]
        public void ASingleCreatedLinearPointTakesTheLargestAcceleration()
        {
            MainSensorParam sensor = new MainSensorParam();
            Assert.Equal(3, sensor.LinearAmplitudeParam.AmplitudeNum);

            sensor.LinearAmplitudeParam.AmplitudeNum = 1;
            sensor.LinearAmplitudeParam.MaxG = 20f;
            sensor.LinearAmplitudeParam.CreateLinearAmplitude();

            AmplitudeParam point = Assert.Single(sensor.LinearAmplitudeParam.LinearAmplitudeList);
            Assert.Equal(1, point.Id);
            Assert.Equal(20f, point.G);
            Assert.Equal(196f, point.M, 3);
        }

        [Fact]
        public void ASensorSavedWithDecimalCommasLoadsTheSameValuesUnderADecimalPoint()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            XmlDocument doc = new XmlDocument();
            XmlElement sensorNode = doc.CreateElement("Sensor");
            XmlElement paramNode = doc.CreateElement("SensorParam");
            XmlElement freqNode = doc.CreateElement("CalibrationFreqParam");
            XmlElement linearNode = doc.CreateElement("LinearAmplitudeParam");
            sensorNode.AppendChild(paramNode);
            sensorNode.AppendChild(freqNode);
            sensorNode.AppendChild(linearNode);
            MainSensorParam saved = new MainSensorParam();
            saved.SensorParam.Sensibility = 12.5f;
            saved.SensorParam.Freq = 0.5f;
            saved.CalibrationFreqParam.StartFreq = 2.5f;
            saved.LinearAmplitudeParam.MaxG = 1.5f;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                saved.SensorParam.Save(paramNode);
                saved.CalibrationFreqParam.Save(freqNode);
                saved.LinearAmplitudeParam.Save(linearNode);
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                MainSensorParam loaded = new MainSensorParam();
                loaded.Load(sensorNode);
                Assert.Equal(12.5f, loaded.SensorParam.Sensibility);
                Assert.Equal(0.5f, loaded.SensorParam.Freq);
                Assert.Equal(2.5f, loaded.CalibrationFreqParam.StartFreq);
                Assert.Equal(1.5f, loaded.LinearAmplitudeParam.MaxG);
                Assert.Equal(9.8f, loaded.LinearAmplitudeParam.LinearAmplitudeList[0].M);
                Assert.Equal(1f, loaded.LinearAmplitudeParam.LinearAmplitudeList[0].G);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
