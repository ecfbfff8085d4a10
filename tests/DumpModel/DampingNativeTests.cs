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

            CURSOR cursor = new CURSOR();
            cursor.ChangeCursorType(CURSOR_TYPE.CURSOR_TYPE_DOUBLE);
            cursor.SetCursorPos(0, n - 1);
            cursor.SetCursorPos(1, 0);
            AnswerChat chat = new AnswerChat();
            chat.Answers[QUERY_ID.OPERATE_QUERY_CURSORTYPE] = (int)CURSOR_TYPE.CURSOR_TYPE_DOUBLE;
            chat.Answers[QUERY_ID.OPERATE_GET_CURSORVALUE] = cursor;
            chat.Answers[QUERY_ID.OPERATE_QUERY_POSITION] = new Position();
            chat.Answers[QUERY_ID.OPERATE_QUERY_YTYPE] = 2;   // dB axis
            chat.Answers[QUERY_ID.OPERATE_QUERY_Y_DIGITS] = 2;
            DumpAlgorithm alg = new DumpAlgorithm { chat = chat };
            DumpSignal dump = (DumpSignal)alg.CreateSignal(DumpDefine.Signal_Type_Dump);

            alg.UpdateDataSource(null, new DataChangedEventArgs(spectrum));

            Assert.Equal(2.0, dump.GetDumpAttri().CalResult, 1);
            Assert.Equal(10f, dump.GetDumpAttri().Freq, 2);
        }
    }
}
