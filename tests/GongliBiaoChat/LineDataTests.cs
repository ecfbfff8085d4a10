using System;
using System.Threading;
using RunGongliLine;
using Xunit;

namespace Tests.GongliBiaoChatTests
{
    public class LineDataTests
    {
        // GongliBiaoControl hands each speed block to LineData and reads m_dbRunSpeed/m_dbRunMileage back
        static void RunUntil(LineData line, Func<bool> done)
        {
            line.m_bThreadRun = true;
            Thread worker = new Thread(LineData.CalsVtoDThread);
            worker.Start(line);
            DateTime stop = DateTime.Now.AddSeconds(5);
            while (!done() && DateTime.Now < stop)
                Thread.Sleep(10);
            line.m_bThreadRun = false;
            worker.Join();
        }

        [Fact]
        public void GpsSpeedInMetresPerSecond_GivesKmPerHourAndTheDistanceOfEachWholeSecond()
        {
            LineData line = new LineData();
            line.SetRealTimeCountPerSec(10);
            line.m_bIsGpsSpeed = true;
            line.m_strSpeedUnit = "m/s";
            line.CalcSpeedCoef();

            double[] speeds = new double[15];
            for (int i = 0; i < speeds.Length; i++)
                speeds[i] = 10;
            // 15 samples at 10 per second: one whole second is computed, 5 samples wait
            line.SetRealTimeData(speeds);
            RunUntil(line, () => line.m_dbRunMileage > 0);

            Assert.Equal(36, line.m_dbRunSpeed, 6);
            Assert.Equal(0.010, line.m_dbRunMileage, 6);

            // the 5 waiting samples and 5 new ones make the second second
            line.SetRealTimeData(new double[] { 20, 20, 20, 20, 20 });
            RunUntil(line, () => line.m_dbRunMileage > 0.010);
            Assert.Equal(54, line.m_dbRunSpeed, 6);
            Assert.Equal(0.025, line.m_dbRunMileage, 6);
        }

        [Fact]
        public void EncoderInRpm_IsConvertedThroughTheWheelCircumference()
        {
            LineData line = new LineData();
            line.SetRealTimeCountPerSec(4);
            line.m_strSpeedUnit = "rpm";
            line.m_dbWheelDiameter = 1000;   // mm: 1 rpm is pi m per minute
            line.CalcSpeedCoef();

            line.SetRealTimeData(new double[] { 60, 60, 60, 60 });
            RunUntil(line, () => line.m_dbRunMileage > 0);

            Assert.Equal(Math.PI * 3.6, line.m_dbRunSpeed, 6);
        }

        [Fact]
        public void ADistanceInAWindowReadPastTheFileStart_GivesTheSpeedOfItsOwnSecond()
        {
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(dir);
            // ten seconds at 36, 72, ... 360 km/h: distances 0.01, 0.03, 0.06, ... 0.55 km
            LineData line = new LineData();
            line.SetRealTimeCountPerSec(1);
            line.OpenMillageFile(dir, "run");
            line.SetRealTimeData(new double[] { 36, 72, 108, 144, 180, 216, 252, 288, 324, 360 });
            RunUntil(line, () => line.m_dbRunSpeed == 360);
            line.CloseFile();

            LineData replay = new LineData();
            replay.SetMileagePathName(dir, "run");
            replay.GetMileageData(5);   // caches seconds 5 to 10
            Assert.Equal(180, replay.m_dbRunSpeed, 6);
            Assert.Equal(6, replay.GetDataPostionSec(0.28));
            Assert.Equal(252, replay.m_dbRunSpeed, 6);
            System.IO.Directory.Delete(dir, true);
        }
    }
}
