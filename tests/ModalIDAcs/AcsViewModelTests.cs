using System;
using System.Collections.Generic;
using Algorithm;
using MilaRix;
using Xunit;

namespace Tests.ModalIDAcs
{
    public class AcsViewModelTests
    {
        // A measured time signal whose samples come from memory instead of the run's data file.
        class MemorySignal : Signal
        {
            public float[] Data;
            public override long ReadSerialDataFromFile(int instantIndex, long start, long count, ref float[] lstYData, ref float[] lstXData, bool isNeedX = false)
            {
                lstYData = new float[count];
                Array.Copy(Data, start, lstYData, 0, count);
                return count;
            }
        }

        static MemorySignal Point(int node, bool isRef, Func<double, double> y)
        {
            const float fs = 1024f;
            MemorySignal s = new MemorySignal { Data = new float[8192] };
            s.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            for (int i = 0; i < s.Data.Length; i++)
                s.Data[i] = (float)y(i / fs);
            s.SetSampleFreq(fs, 1);
            s.SetTotalDataCount(s.Data.Length);
            s.SetMeasureNo(1);
            s.SetMeaNodeID(node);
            s.SetDirection(1);
            s.SetModalRef(isRef);
            return s;
        }

        [Fact]
        public void FFT_AveragedMagnitudePeaksAtTheResponseMode()
        {
            // two points that move together in a 100 Hz mode, with a weaker 300 Hz mode on the second
            Func<double, double> mode1 = t => Math.Sin(2 * Math.PI * 100 * t);
            var signals = new List<Signal>
            {
                Point(1, true, mode1),
                Point(2, false, t => 0.8 * mode1(t) + 0.2 * Math.Sin(2 * Math.PI * 300 * t)),
            };
            AcsViewModel vm = new AcsViewModel(signals, 0);

            Assert.True(vm.FFT());

            float[] x = vm.XData, mag = vm.MAGSUM;
            int peak = 0;
            for (int i = 1; i < mag.Length; i++)
                if (mag[i] > mag[peak]) peak = i;
            Assert.Equal(100f, x[peak], 3);
            int weak = Array.IndexOf(x, 300f);
            Assert.True(weak > 0 && mag[weak] < mag[peak]);
        }
    }
}
