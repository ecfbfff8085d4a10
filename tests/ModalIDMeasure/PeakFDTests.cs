using System;
using MilaRix;
using PelviFen;
using Xunit;

namespace Tests.ModalIDMeasure
{
    public class PeakFDTests
    {
        const double Df = 0.1;
        const int Lines = 2001;   // 0 .. 200 Hz

        // FRFs of two points on a structure with modes at 50 Hz (2 % damping) and 120 Hz (1 %)
        internal static ModalResourceData Resource(int lines)
        {
            double[] fn = { 50, 120 }, zeta = { 0.02, 0.01 };
            double[][] shape = { new[] { 1.0, 0.6 }, new[] { 0.5, -1.0 } };
            ModalResourceData rd = new ModalResourceData
            {
                FitNum = 2, DataCount = lines, OrderCount = 2, FreqResolution = Df,
                FactCount = lines, StartFreq = 0,
                FRFre = new double[2 * lines], FRFim = new double[2 * lines],
                ChooseFreqIndex = new[] { 500, 1200 },
            };
            for (int c = 0; c < 2; c++)
                for (int i = 0; i < lines; i++)
                {
                    double w = 2 * Math.PI * i * Df, re = 0, im = 0;
                    for (int m = 0; m < 2; m++)
                    {
                        double wm = 2 * Math.PI * fn[m], a = wm * wm - w * w, b = 2 * zeta[m] * wm * w, d = a * a + b * b;
                        re += shape[m][c] * a / d;
                        im -= shape[m][c] * b / d;
                    }
                    rd.FRFre[c * lines + i] = re;
                    rd.FRFim[c * lines + i] = im;
                }
            return rd;
        }

        [Fact]
        public void CalData_FindsTheModesOfTheResponse()
        {
            PeakFD peak = new PeakFD { ResourceData = Resource(Lines) };

            DestinationData result = peak.CalData();

            Assert.Equal(50.0, result.Freq[0], 1);
            Assert.Equal(120.0, result.Freq[1], 1);
            Assert.InRange(result.Damp[0], 0.016, 0.024);
            Assert.InRange(result.Damp[1], 0.008, 0.012);
        }

        [Fact]
        public void CalData_FRFsShorterThanChannelsTimesLines_GiveNoResult()
        {
            ModalResourceData rd = Resource(Lines);
            rd.DataCount = Lines + 1;
            PeakFD peak = new PeakFD { ResourceData = rd };

            DestinationData result = peak.CalData();

            Assert.Null(result.Freq);
            Assert.Null(result.Damp);
        }

        // LineCountView stores the batch coefficient on each time signal of the grid as "ModalCoief"
        [Fact]
        public void SignalModel_Coef_ReadsTheStoredCoefficient()
        {
            SignalModel model = new SignalModel(new ModalSerialSignal());
            model.Signal.SetParamValue("ModalCoief", 2.5f);

            Assert.Equal(2.5f, model.Coef);
        }
    }
}
