using System;

namespace Algorithm
{
    public partial class FFTAlgorithm
    {
        // 复数谱的前 nLen 个点分别取幅值、相位（度，与 ComplexAverage.GetPhase 一致）、虚部和实部
        private static void GetComplexAmp(int nLen, fcomplex[] aSpec, float[] aData)
        {
            for (int i = 0; i < nLen; i++)
                aData[i] = (float)Math.Sqrt(aSpec[i].re * aSpec[i].re + aSpec[i].im * aSpec[i].im);
        }

        private static void GetComplexPhase(int nLen, fcomplex[] aSpec, float[] aData)
        {
            for (int i = 0; i < nLen; i++)
                aData[i] = (float)(Math.Atan2(aSpec[i].im, aSpec[i].re) * 180 / Math.PI);
        }

        private static void GetComplexImg(int nLen, fcomplex[] aSpec, float[] aData)
        {
            for (int i = 0; i < nLen; i++)
                aData[i] = aSpec[i].im;
        }

        private static void GetComplexReal(int nLen, fcomplex[] aSpec, float[] aData)
        {
            for (int i = 0; i < nLen; i++)
                aData[i] = aSpec[i].re;
        }
    }
}
