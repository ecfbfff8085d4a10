extern alias ModalAnalysis;
using System;
using System.Collections.Generic;
using ModalAnalysis::ModalAnalysis;
using Xunit;
using ModeScfcPhase = ZalneBex.ModeScfcPhase;
using ModelParamFileInfo = ZalneBex.ModelParamFileInfo;

namespace Tests.ModalAnalysis
{
    public class NyquistFDTests
    {
        const double Df = 0.1;
        const int Lines = 2001;   // 0 .. 200 Hz

        // receptances of two points on a structure with modes at 50 Hz (2 % damping) and 120 Hz (1 %)
        static ResourceData Resource()
        {
            double[] fn = { 50, 120 }, zeta = { 0.02, 0.01 };
            double[][] shape = { new[] { 1.0, 0.6 }, new[] { 0.5, -1.0 } };
            ResourceData rd = new ResourceData
            {
                FitNum = 2, DataCount = Lines, OrderCount = 2, FreqResolution = Df,
                FactCount = Lines, StartFreq = Df,
                FRFre = new double[2 * Lines], FRFim = new double[2 * Lines],
                ChooseFreqIndex = new[] { 500, 1200 },
            };
            for (int c = 0; c < 2; c++)
                for (int i = 0; i < Lines; i++)
                {
                    double w = 2 * Math.PI * i * Df, re = 0, im = 0;
                    for (int m = 0; m < 2; m++)
                    {
                        double wm = 2 * Math.PI * fn[m], a = wm * wm - w * w, b = 2 * zeta[m] * wm * w, d = a * a + b * b;
                        re += shape[m][c] * a / d;
                        im -= shape[m][c] * b / d;
                    }
                    rd.FRFre[c * Lines + i] = re;
                    rd.FRFim[c * Lines + i] = im;
                }
            return rd;
        }

        [Fact]
        public void CalData_CircleFitFindsTheModesOfTheResponse()
        {
            NyquistFD nyquist = new NyquistFD { ResourceData = Resource() };

            DestinationData result = nyquist.CalData();

            Assert.Equal(50.0, result.Freq[0], 1);
            Assert.Equal(120.0, result.Freq[1], 1);
            Assert.InRange(result.Damp[0], 0.018, 0.022);
            Assert.InRange(result.Damp[1], 0.009, 0.011);
        }
    }

    public class ParamFileTests
    {
        // The unattended export reads the shape of mode i as column i of ModeScfcPhase, one row per point.
        [Fact]
        public void GetScfcData_GivesAModesColumnOnlyWhenItIsComplete()
        {
            ModelParamFileInfo file = new ModelParamFileInfo { ModeScfcPhase = new List<ModeScfcPhase>() };
            for (int i = 0; i < 5; i++)
                file.ModeScfcPhase.Add(new ModeScfcPhase { TestNumber = i });

            List<ModeScfcPhase> second = ParamFile.GetScfcData(file, 2, 1);

            Assert.Equal(new[] { 2, 3 }, second.ConvertAll(p => p.TestNumber).ToArray());
            Assert.Null(ParamFile.GetScfcData(file, 2, 2));
        }
    }
}
