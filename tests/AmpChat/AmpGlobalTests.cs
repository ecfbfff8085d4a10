extern alias AmpChat;
using System;
using System.Collections.Generic;
using Algorithm;
using Xunit;
using Matrix = AmpChat::ViewControl.Matrix;
using ResultData = AmpChat::ViewControl.ResultData;

namespace Tests.AmpChatTests
{
    /// <summary>
    /// The amplitude chart's AmpGlobal holds WPF-typed fields (its view and control), so it cannot be
    /// loaded under Mono. What it computes with is tested here: the one-second blocks it reads from each
    /// row's channel through MultiBlockProcessData (set up as AmpGlobal.PrepareSample does), its Matrix
    /// and its ResultData curves.
    /// </summary>
    public class AmpGlobalTests
    {
        private const int Freq = 1000;

        private static Signal Channel(float offset, float amplitude, int count)
        {
            Signal signal = new Signal();
            signal.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            signal.Reset();
            signal.SetSampleFreq(Freq);
            float[] data = new float[count];
            for (int i = 0; i < count; i++)
                data[i] = offset + amplitude * (float)Math.Sin(2 * Math.PI * 5 * i / Freq);
            signal.SaveSerialDataToBuffer(0, 0, count, data, 0, null, 0, true);
            return signal;
        }

        [Fact]
        public void EachRowGetsOneSecondBlockOfItsChannelWhoseRangeGivesTheAmplitude()
        {
            Signal a = Channel(1f, 2f, Freq), b = Channel(-1f, 6f, Freq);
            MultiBlockProcessData blocks = new MultiBlockProcessData();
            blocks.SetSourceSignal(new List<Signal> { a, b });
            blocks.Reset();
            blocks.SetWrapInfo((int)a.GetSampleFreq(), 0, 1, false);

            Assert.Equal(1, blocks.ProcessData());
            List<float[]> data;
            blocks.GetBlockData(b, out data);
            float[] block = Assert.Single(data);
            Assert.Equal(Freq, block.Length);
            float max, min;
            ObdeVio.ExtFun.GetMax(block, out max);
            ObdeVio.ExtFun.GetMin(block, out min);
            Assert.Equal(6f, (max - min) / 2, 3);

            // Nothing new in the buffers: no block, so the rows keep their values.
            Assert.Equal(0, blocks.ProcessData());
        }

        [Fact]
        public void MatrixReadAndWriteOutsideItsSizeGiveTheirSentinels()
        {
            Matrix m = new Matrix(2, 3);
            m.init_matrix();
            Assert.Equal(1, m.write(1, 2, 7f));
            Assert.Equal(7f, m.arr[5]);
            Assert.Equal(-1, m.write(2, 0, 1f));
            Assert.Equal(-31415f, m.read(0, 3));
        }

        [Fact]
        public void ResultDataNeedsAsManyYValuesAsXValues()
        {
            ResultData data = new ResultData(0, true, new[] { 0.0, 1.0 }, new[] { 5.0, 8.0 });
            Assert.Equal(new[] { 5f, 8f }, data.YData);
            Assert.Throws<IndexOutOfRangeException>(() => data.SetData(new[] { 0.0, 1.0 }, new[] { 5.0 }));
        }
    }
}
