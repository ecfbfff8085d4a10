extern alias StockAlgorithm;
using System.IO;
using System.Xml;
using Algorithm;
using StockAlgorithm::Algorithm;
using Xunit;

namespace Tests.StockAlgorithmTests
{
    public class StockWaveTests
    {
        static StockSourceSignal Source(float[] y)
        {
            StockSourceSignal src = new StockSourceSignal();
            src.SetSampleFreq(1000f);
            float[] x = new float[y.Length];
            src.SaveBlockDataToBuffer(0, y.Length, y, x, true, false);
            return src;
        }

        [Fact]
        public void Param_SavedAndLoaded_KeepsAllValues()
        {
            StockWaveParam p = new StockWaveParam { StockWaveType = StockWaveType.TrapeziaPluse, UpOffset = 15, DownOffset = 10, Acceleration = 100, PluaseWidth = 11 };
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("StockWaveGroup");
            doc.AppendChild(root);
            p.SaveSignalParam(root);
            StockWaveParam q = new StockWaveParam();
            q.LoadSignalParam(root);
            Assert.Equal(StockWaveType.TrapeziaPluse, q.StockWaveType);
            Assert.Equal(new[] { 15f, 10f, 100f, 11f }, new[] { q.UpOffset, q.DownOffset, q.Acceleration, q.PluaseWidth });
        }

        [Fact]
        public void MoveLine_ShiftsRightAndUp_AndKeepsOffsets()
        {
            float[] y = new float[10];
            for (int i = 0; i < y.Length; i++) y[i] = i;
            StockSourceSignal src = Source(y);
            MovingAlgorithm alg = new MovingAlgorithm();
            Signal des = alg.LinkSourceSignal(src);
            alg.UpdateDataSource(this, new DataChangedEventArgs(src));
            alg.MoveLine(3.6f, 1f);
            alg.MoveLine(0f, 1f);
            float[] oy = null, ox = null;
            int n = des.ReadBlockDataFromBuffer(0, 0, 100, ref oy, ref ox);
            Assert.Equal(7, n);
            Assert.Equal(0.003f, ox[0], 5);
            Assert.Equal(2f, oy[0]);
            Assert.Equal(8f, oy[6]);
        }

        [Fact]
        public void Pulse_IsCutFromTriggerWithLeadIn()
        {
            // 1000 Hz, half-sine 100 ms: lead-in 0.57 * 100 = 57 samples, trigger at 0.5 * 100 = 50.
            // The recorded channel is a data file written here and read back by a time signal,
            // to which the stock source hands its file reads as the program links them.
            float[] data = new float[1000];
            for (int i = 300; i < 1000; i++) data[i] = 60f;
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            CDataCollect collect = new CDataCollect();
            SourceDataOperator op = new SourceDataOperator();
            op.SetParam(collect, sizeof(float), 1, 1000f);
            Assert.True(op.OpenFile(path, true));
            op.SaveSerialData(0, 0, data.Length, data);
            collect.SetTotalDataCount(1000f, data.Length);
            TimeSignal file = new TimeSignal();
            file.GetAttri().m_IsRealTime = false;
            file.SetSampleFreq(1000f);
            file.SetDataOperator(op);
            StockSourceSignal src = new StockSourceSignal();
            src.SetSampleFreq(1000f);
            src.SetAssicateSignal(file);
            StockAlgorithm::Algorithm.StockAlgorithm alg = new StockAlgorithm::Algorithm.StockAlgorithm();
            alg.SetParam(new StockWaveParam { StockWaveType = StockWaveType.HalfSinPluse, Acceleration = 100, PluaseWidth = 100 });
            Signal des = alg.LinkSourceSignal(src);
            alg.UpdateFullSource(src, 0, 0, 1.0);
            float[] oy = null, ox = null;
            int n = des.ReadBlockDataFromBuffer(0, 0, 1000, ref oy, ref ox);
            Assert.Equal(243L, alg.startPosition);
            Assert.Equal(240, n);   // 2.4 pulse widths
            Assert.Equal(0.243f, ox[0], 5);
            Assert.Equal(0f, oy[56]);
            Assert.Equal(60f, oy[57]);
            op.CloseFile();
            File.Delete(path);
        }

        [Fact]
        public void Pulse_ReplayedAt2000Hz_IsReadInConsecutiveBlocks()
        {
            // 2000 Hz, half-sine 100 ms: lead-in 114 samples, then 366; the step at 1900 lies in the
            // second block of the replay, and the pulse runs on into the third.
            float[] data = new float[3000];
            for (int i = 1900; i < data.Length; i++) data[i] = 60f;
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            CDataCollect collect = new CDataCollect();
            SourceDataOperator op = new SourceDataOperator();
            op.SetParam(collect, sizeof(float), 1, 2000f);
            Assert.True(op.OpenFile(path, true));
            op.SaveSerialData(0, 0, data.Length, data);
            collect.SetTotalDataCount(2000f, data.Length);
            TimeSignal file = new TimeSignal();
            file.GetAttri().m_IsRealTime = false;
            file.SetSampleFreq(2000f);
            file.SetDataOperator(op);
            StockSourceSignal src = new StockSourceSignal();
            src.SetSampleFreq(2000f);
            src.SetAssicateSignal(file);
            StockAlgorithm::Algorithm.StockAlgorithm alg = new StockAlgorithm::Algorithm.StockAlgorithm();
            alg.SetParam(new StockWaveParam { StockWaveType = StockWaveType.HalfSinPluse, Acceleration = 100, PluaseWidth = 100 });
            Signal des = alg.LinkSourceSignal(src);
            alg.UpdateFullSource(src, 0, 0, 1.5);
            float[] oy = null, ox = null;
            int n = des.ReadBlockDataFromBuffer(0, 0, 1000, ref oy, ref ox);
            Assert.Equal(480, n);
            Assert.Equal(0f, oy[113]);
            Assert.Equal(60f, oy[114]);
            Assert.Equal(60f, oy[479]);
            Assert.Equal((1786 + 479) / 2000f, ox[479], 4);
            op.CloseFile();
            File.Delete(path);
        }

        [Fact]
        public void Group_CreatesSourceThenMovingAlgorithm_WithItsParam()
        {
            StockWaveGroup group = new StockWaveGroup { stockParam = new StockWaveParam { Acceleration = 50, UpOffset = 10, DownOffset = 10, PluaseWidth = 6 } };
            DHAlgorithm alg = group.CreateDHAlgorithm(0);
            Assert.IsType<MovingAlgorithm>(alg);
            Assert.Equal(StockWaveDefine.StockMoving_Algorithm, alg.GetAlgorithmType());
            Assert.IsType<StockAlgorithm::Algorithm.StockAlgorithm>(group.Algorithms[0]);
            Assert.Same(alg, group.Algorithms[1]);
        }

        [Fact]
        public void DisplayRange_IsAccelerationWidenedByOffsets()
        {
            StockAlgorithm::Algorithm.StockAlgorithm alg = new StockAlgorithm::Algorithm.StockAlgorithm();
            alg.SetParam(new StockWaveParam { Acceleration = 100, UpOffset = 20, DownOffset = 10, PluaseWidth = 11 });
            Signal des = alg.LinkSourceSignal(Source(new float[4]));
            Assert.Equal(120.0, des.GetAttri().m_MaxScaleValue, 3);
            Assert.Equal(-110.0, des.GetAttri().m_MinScaleValue, 3);
        }
    }
}
