using System;
using Algorithm;
using Xunit;

namespace Tests.DHMathTests
{
    public class OctaveTests
    {
        [Fact]
        public void ThirdOctaveAxisListsNominalCentresThenWeightedAndLinearMarkers()
        {
            WEIGHT_TYPE w = WEIGHT_TYPE.WEIGHT_TYPE_NONE;
            int high = 49, low = 47, start, num;
            float f1, f2;
            Octave.GetOctaveFreqNumAndStartPos((int)OCTAVE_TYPE.TYPE_THIRD_OCTAVE, ref w, ref high, ref low, out start, out num, out f1, out f2, false);
            Assert.Equal(new[] { 1000f, 1600f, 5f }, new[] { f1, f2, num });
            float[] x = new float[num];
            Octave.GetOctaveXValue((int)OCTAVE_TYPE.TYPE_THIRD_OCTAVE, start, num, x);
            Assert.Equal(new[] { 1000f, 1250f, 1600f, -20000f, -10000f }, x);
        }

        [Fact]
        public void AWeightingKeeps1kHzAndCuts100HzBy19Point1dB()
        {
            Octave oct = new Octave();
            oct.SetWinType(WIN_TYPE.WIN_TYPE_RECTANGLE);
            // 100 Hz ~ 1 kHz 的1/3倍频程
            oct.SetOctaveParam(OCTAVE_TYPE.TYPE_THIRD_OCTAVE, WEIGHT_TYPE.WEIGHT_TYPE_A, 47, 37);
            float[] spec = new float[1024];
            spec[10] = 1;   // 10 Hz/线: 100 Hz
            spec[100] = 1;  // 1 kHz
            float[] o = new float[oct.GetFreqCount()];
            oct.GetOctaveDataFromFFT(spec, 4000, 10, o);
            Assert.Equal(1.0, o[10], 3);
            Assert.Equal(-19.1, 20 * Math.Log10(o[0]), 1);
            Assert.Equal(Math.Sqrt(2), o[12], 3);  // 线性总值不计权
        }

        [Fact]
        public void AWeightingOnSixthOctaveHasNoTableAndLeavesTheBandsAsTheyAre()
        {
            Octave oct = new Octave();
            oct.SetWinType(WIN_TYPE.WIN_TYPE_RECTANGLE);
            // 1/6倍频程 891 Hz ~ 1.12 kHz, 中心 1 kHz 为第60段
            oct.SetOctaveParam(OCTAVE_TYPE.TYPE_SIXTH_OCTAVE, WEIGHT_TYPE.WEIGHT_TYPE_A, 62, 58);
            float[] spec = new float[1024];
            spec[100] = 1;  // 10 Hz/线: 1 kHz
            float[] o = new float[oct.GetFreqCount()];
            oct.GetOctaveDataFromFFT(spec, 4000, 10, o);
            Assert.Equal(7, o.Length);
            Assert.Equal(1.0, o[2], 3);
            Assert.Equal(1.0, o[5], 3);  // 计权总值
        }
    }
}
