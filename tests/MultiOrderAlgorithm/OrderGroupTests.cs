extern alias MultiOrderAlgorithm;
extern alias AnalysisMultiOrder;
using System;
using System.IO;
using System.Linq;
using Algorithm;
using Channel;
using Xunit;
using OrderGroup = MultiOrderAlgorithm::Algorithm.OrderGroup;
using OrderAlgorithm = MultiOrderAlgorithm::Algorithm.OrderAlgorithm;
using OrderDefine = MultiOrderAlgorithm::Algorithm.OrderDefine;
using OrderDealStep = MultiOrderAlgorithm::Algorithm.OrderDealStep;
using AnalysisOrder = AnalysisMultiOrder::Algorithm.AnalysisOrder;

namespace Tests.MultiOrderAlgorithmTests
{
    // The multi-order analysis (MultiOrderAlgorithm library, created through AnalysisMultiOrder): the speed channel
    // gives the speed point, the key phase the start of the block, and the vibration channel is resampled at a fixed
    // count of points per revolution and its spectrum read in orders.
    public class OrderGroupTests
    {
        const float SampleFreq = 10000f;
        const float Rpm = 6000f;                 // 100 revolutions a second, one every 100 samples
        const int Samples = 1000;

        static Signal MakeSignal(int type, string serial, int samples, Func<int, float> value, Signal signal = null)
        {
            signal = signal ?? new Signal();
            signal.SetSignalType(type);
            signal.SetSerialNumber(serial);
            signal.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            signal.Reset();
            signal.SetValid(0);
            signal.SetSampleFreq(SampleFreq);
            float[] data = new float[samples];
            for (int i = 0; i < data.Length; i++)
                data[i] = value(i);
            signal.SaveSerialDataToBuffer(0, 0, data.Length, data, 0, null, 0, true);
            return signal;
        }

        static OrderGroup MakeGroup(out Signal speed, out Signal phase, out Signal vibration, out OrderAlgorithm alg, Signal source = null)
        {
            AnalysisOrder analysis = new AnalysisOrder();
            analysis.SetDir(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            analysis.m_Query = new MainController.AnalysisQuery { m_RotateValue = 5 };
            OrderGroup group = (OrderGroup)analysis.CreateGroup(OrderDefine.OrderType);
            group.OrderUpLimit = 4;
            group.OrderResolution = 4;

            // the speed's first millisecond has come in; the key phase pulses once a revolution
            speed = MakeSignal(SIGNAL_TYPE.SIGNAL_TYPE_ORIGIN_ROTATE_SPEED_VALUE, "speed", 10, i => Rpm);
            phase = MakeSignal(SIGNAL_TYPE.SIGNAL_TYPE_RENNELIA_KEYPHASE, "phase", Samples, i => i % 100 == 50 ? 1f : 0f);
            // a 300 Hz tone: the third order of a shaft at 6000 rpm
            vibration = MakeSignal(SIGNAL_TYPE.SIGNAL_TYPE_TIME, "vib", Samples, i => (float)Math.Sin(2 * Math.PI * 300 * i / SampleFreq), source);

            group.SetRenneliaChannel(speed);
            group.SetPhaseSignal(phase);
            group.SetSelectSignal(vibration);
            alg = (OrderAlgorithm)group.Algorithms.Single();
            group.PrepareSample(new Sample_Info());
            return group;
        }

        [Fact]
        public void AToneOfTheThirdOrderPeaksOnTheThirdOrderLine()
        {
            Signal speed, phase, vibration;
            OrderAlgorithm alg;
            OrderGroup group = MakeGroup(out speed, out phase, out vibration, out alg);
            int results = 0;
            group.SendResultDataToSocketEvent += g => results++;

            group.UpdateDataSource(null, new DataChangedEventArgs(speed));
            group.UpdateDataSource(null, new DataChangedEventArgs(phase));
            group.UpdateDataSource(null, new DataChangedEventArgs(vibration));

            Assert.Equal(1, results);
            Signal order = alg.DesSignals.Single(s => s.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_ORDER_FFT);
            float[] y = null, x = null;
            // orders up to 4 at 4 lines an order: 32 points over 4 revolutions (12.5 samples a point), held as
            // (re, im) pairs
            int count = order.ReadBlockDataFromBuffer(0, 0, 32, ref y, ref x);
            Assert.Equal(32, count);
            int peak = 0;
            double best = 0;
            for (int k = 0; k < count / 2; k++)
            {
                double amp = Math.Sqrt(y[2 * k] * y[2 * k] + y[2 * k + 1] * y[2 * k + 1]);
                if (amp > best) { best = amp; peak = k; }
            }
            Assert.Equal(3 * 4, peak);
            Assert.InRange(best, 0.9, 1.1);     // the unit tone's amplitude
        }

        // A channel whose data comes already resampled (its resample setting on, 4 orders at 4 lines an order, as the
        // group): each speed point hands on the next 32-point block, computed as it comes in.
        [Fact]
        public void AResampledChannelsBlockIsComputed()
        {
            TimeSignal source = new TimeSignal();
            source.GetTimeAttri().Update(new HardChannel { m_bResample = true, m_OrderUpLimit = 4, m_CycCount = 4 });
            Signal speed, phase, vibration;
            OrderAlgorithm alg;
            OrderGroup group = MakeGroup(out speed, out phase, out vibration, out alg, source);
            int results = 0;
            group.SendResultDataToSocketEvent += g => results++;

            group.UpdateDataSource(null, new DataChangedEventArgs(speed));
            group.UpdateDataSource(null, new DataChangedEventArgs(vibration));

            Assert.Equal(1, results);
        }
    }
}
