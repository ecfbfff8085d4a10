extern alias SlopeChat;
using System;
using SlopeChat::ViewControl;
using Xunit;

namespace Tests.SlopeChatTests
{
    public class SlopeHelperTests
    {
        // y = x + 1 at even samples, x - 1 at odd ones, over x = 0..20; reversal at x = 10
        private static void MakeRipple(out float[] x, out float[] y)
        {
            x = new float[21];
            y = new float[21];
            for (int i = 0; i < x.Length; i++)
            {
                x[i] = i;
                y[i] = i + (i % 2 == 0 ? 1f : -1f);
            }
        }

        [Fact]
        public void CalcSlopeDistanceByRMS_FitsEnvelopeAroundRippleBeforeReversal()
        {
            float[] x, y;
            MakeRipple(out x, out y);

            float[] xs, ys, up, mid, dn, xr, yr, rUp, rMid, rDn;
            float start, center, end;
            bool ok = SlopeHelper.CalcSlopeDistanceByRMS(10f, x, y, out xs, out ys, out up, out mid, out dn,
                out xr, out yr, out rUp, out rMid, out rDn, out start, out center, out end);

            Assert.True(ok);
            Assert.Equal(11, xs.Length);
            for (int i = 0; i < xs.Length; i++)
            {
                // the upper line runs through the peaks, the lower through the valleys
                Assert.Equal(i + 1f, up[i], 3);
                Assert.Equal(i - 1f, dn[i], 3);
                Assert.Equal((float)i, mid[i], 3);
            }
            // two parallel lines of slope 1, 2 apart vertically: sqrt(2) apart
            Assert.Equal((float)Math.Sqrt(2), start, 3);
        }

        [Fact]
        public void CalcSlopeDistanceByRMS_FailsWhenReversalIsNotASample()
        {
            float[] x, y;
            MakeRipple(out x, out y);

            float[] xs, ys, up, mid, dn, xr, yr, rUp, rMid, rDn;
            float start, center, end;
            bool ok = SlopeHelper.CalcSlopeDistanceByRMS(10.5f, x, y, out xs, out ys, out up, out mid, out dn,
                out xr, out yr, out rUp, out rMid, out rDn, out start, out center, out end);

            Assert.False(ok);
            Assert.Null(up);
        }
    }
}
