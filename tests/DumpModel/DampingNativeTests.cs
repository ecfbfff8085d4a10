extern alias DumpModel;
using System;
using Algorithm;
using Display;
using DumpModel::ProjectModel;
using Tests.FreqDumpModelTests;
using Xunit;

namespace Tests.DumpModelTests
{
    public class DampingNativeTests
    {
        [Fact]
        public void DampingOfAKnownResonance_ComesFromTheHalfPowerBandwidth()
        {
            // One-degree-of-freedom response, resonance 10 Hz, damping ratio 2 %, 0.01 Hz lines from 8 Hz.
            int n = 401;
            float[] y = new float[n], x = new float[n];
            for (int i = 0; i < n; i++)
            {
                double r = (8 + 0.01 * i) / 10.0;
                x[i] = (float)(8 + 0.01 * i);
                y[i] = (float)(1 / Math.Sqrt((1 - r * r) * (1 - r * r) + (2 * 0.02 * r) * (2 * 0.02 * r)));
            }
            Signal spectrum = new Signal();
            spectrum.SetDataBuffer(new DataBuffer(DataBuffer.BLOCK_DATA));
            spectrum.SaveBlockDataToBuffer(0, n, y, x, true, false);

            using (System.Windows.Forms.Panel panel = new System.Windows.Forms.Panel())
            {
                BaseChat chat = CursorChat.Make(panel, n - 1, 0);
                Condition condition = (Condition)chat.GetAllLineController()[0].GetCondition();
                condition.m_nYType = AXIS_Y_TYPE.AXIS_YTYPE_DB;
                condition.m_nDigitsY = 2;
                DumpAlgorithm alg = new DumpAlgorithm { chat = chat };
                DumpSignal dump = (DumpSignal)alg.CreateSignal(DumpDefine.Signal_Type_Dump);

                alg.UpdateDataSource(null, new DataChangedEventArgs(spectrum));

                Assert.Equal(2.0, dump.GetDumpAttri().CalResult, 1);
                Assert.Equal(10f, dump.GetDumpAttri().Freq, 2);
            }
        }
    }
}
