using System;
using Algorithm;
using Xunit;

namespace Tests.TimeDumpChatTests
{
    public class DampingPanelTests
    {
        // Calculate (TimeDumpView.btCal_Click → TimeDumpControl.AutoCal) hands the cursor span to SetProjectData,
        // which searches the lengths N/2^i; the panel shows the ratio × 100 with five decimals.
        [Fact]
        public void Calculate_GivesTheDampingOfARingOfTenPeriods()
        {
            const double zeta = 0.01, fd = 10, fs = 1000;
            double wn = 2 * Math.PI * fd / Math.Sqrt(1 - zeta * zeta);
            float[] span = new float[1000];
            for (int i = 0; i < span.Length; i++)
                span[i] = (float)(Math.Exp(-zeta * wn * i / fs) * Math.Cos(2 * Math.PI * fd * i / fs));

            float ratio = 0, tmp = 0;
            float[] up, down;
            new TimeDampRatioCalc().SetProjectData(span, span.Length, (float)fs, out up, out down, ref ratio, ref tmp);
            ratio *= 100;
            Assert.Equal("1.00000%", ratio.ToString("f5") + "%");
            Assert.Equal(span.Length, up.Length);
        }
    }
}
