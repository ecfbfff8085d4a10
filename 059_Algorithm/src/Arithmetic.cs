/*
 * Declares P/Invoke bindings to the native arithmetic.dll, the integer codes passed to it, and two
 * managed helpers. Every native entry point takes nClassId as its first argument, so a single id
 * links the InitArithmetic, InitWinType, AnalyzeArithmetic, GetArithmeticData, BackBlock and
 * EraseObj calls. GetDrawExpWinData builds an exponential decay curve scaled to the largest input
 * sample. GetForceAutoSpec windows a force record, runs it through FFT and squares the amplitude
 * bins into a power spectrum. It returns the matching frequency axis through an out array.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices; // For MethodImpl

namespace Algorithm
{
    public class Arithmetic
    {
        public const int ARITHMETIC_DORVAREN = 1;
        public const int ARITHMETIC_DHTRF = 2;
        public const int ARITHMETIC_DHSIT = 3;
        public const int ARITHMETIC_DHCOR = 4;
        public const int ARITHMETIC_DHCEP = 5;

        public const int AVERAGE_MODE_NONE = 0;
        public const int AVERAGE_MODE_LINEAR = 1;
        public const int AVERAGE_MODE_EXPONENT = 2;
        public const int AVERAGE_MODE_PEAKHOLD = 3;

        public const int TRF_TYPE_H1 = 0;
        public const int TRF_TYPE_H2 = 1;
        public const int TRF_TYPE_H1_CONVERSE = 2;
        public const int TRF_TYPE_H2_CONVERSE = 3;
        public const int TRF_TYPE_HV = 4;

        public const int ARITHMETIC_DT_MAG = 0;
        public const int ARITHMETIC_DT_ANG = 1;
        public const int ARITHMETIC_DT_REAL_IME = 2;
        public const int ARITHMETIC_DT_MONITOR_MAG = 3;
        public const int ARITHMETIC_DT_MONITOR_ANG = 4;
        public const int ARITHMETIC_DT_MONITOR_REAL_IME = 5;
        public const int ARITHMETIC_DT_SELF_SPEC = 6;
        public const int ARITHMETIC_DT_MUTUAL_SPEC = 7;
        public const int ARITHMETIC_DT_REF_SELF_SPEC = 8;
        public const int ARITHMETIC_DT_TRANSFER = 9;
        public const int ARITHMETIC_DT_COHE = 10;
        public const int ARITHMETIC_DT_IMPLUSE = 11;
        public const int ARITHMETIC_DT_RPOBALITY = 12;
        public const int ARITHMETIC_DT_RPOBALITY_COMULATE = 13;
        public const int ARITHMETIC_DT_DENSITY = 14;
        public const int ARITHMETIC_DT_COMULATE_DENSITY = 15;
        public const int ARITHMETIC_DT_SEL_CORRELATE_NO = 16;
        public const int ARITHMETIC_DT_SEL_CORRELATE = 17;
        public const int ARITHMETIC_DT_MUTUAL_CORRELATE_NO = 18;
        public const int ARITHMETIC_DT_MUTUAL_CORRELATE = 19;
        public const int ARITHMETIC_DT_REAL_INVERSE_SPEC = 20;
        public const int ARITHMETIC_DT_COMPLEX_INVERSE_SPEC = 21;
        public const int ARITHMETIC_DT_ATHWART_CPX_INV_SPEC = 22;

        public const int WIN_TYPE_NONE = 0;
        /// <summary>
        /// Rectangle shares the value 0 with NONE, so an unwindowed block and a rectangular window
        /// use the same code.
        /// </summary>
        public const int WIN_TYPE_RECTANGLE = WIN_TYPE_NONE;
        public const int WIN_TYPE_HANNING = 1;
        public const int WIN_TYPE_HAMMING = 2;
        public const int WIN_TYPE_FLATTOP = 3;
        public const int WIN_TYPE_TRIANGLE = 4;
        public const int WIN_TYPE_BLACKMAN = 5;
        public const int WIN_TYPE_FORCE = 6;
        public const int WIN_TYPE_EXP = 7;

        [DllImport("arithmetic.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int InitArithmetic(int nClassId, int nArithmeticID, int nFFTBlockSize, int AnalysisAverageMode, int nCommonData);
        [DllImport("arithmetic.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool InitWinType(int nClassId, bool bRefChannel, int nWintype, float fltStartPercent, float fltEndPercent, float fltSampleFrequency, float fltExp);
        [DllImport("arithmetic.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AnalyzeArithmetic(int nClassId, float[] pSamlepData, float[] pRefernceData, int nFFTBlockSize);
        /// <summary>
        /// nBlockSize is passed by ref, so the native call can write a length back into the
        /// caller's variable. The bool returns here use the default four-byte BOOL marshaling.
        /// </summary>
        [DllImport("arithmetic.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetArithmeticData(int nClassId, int nDataID, float[] Data, ref int nBlockSize, float fltSepValue);
        [DllImport("arithmetic.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void EraseObj(int nClassId);
        [DllImport("arithmetic.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool BackBlock(int nClassId);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float[] GetDrawExpWinData(float[] pindata, float fs)
        {
            int i, block_size;
            float fc, coef, duration;
            int num;
            float[] pdrawdata;

            if (pindata == null)
                return null;
            // An fs below 1e-6, including zero and negative values, returns null. This also keeps
            // block_size / fs from dividing by zero.
            if (fs < 0.000001f || pindata.Length == 0)
                return null;

            block_size = pindata.Length;
            // fc ends up as the largest value, not the largest magnitude, so an all-negative
            // record gives a negative envelope.
            fc = pindata[0];
            for (num = 1; num < block_size; num++)
            {
                if (fc < pindata[num])
                    fc = pindata[num];
            }

            duration = block_size / fs;
            pdrawdata = new float[block_size];
            for (i = 0; i < block_size; i++)
            {
                // With t = i / fs this is 10^(-3 t / duration), which falls from 1 at i = 0 toward
                // 0.001 (-60 dB) at the end of the block. For example, block_size 1000 and fs 1000
                // give a duration of 1 s, and i = 500 gives 10^-1.5 ≈ 0.0316.
                coef = (float)Math.Exp(-3d / duration * Math.Log(10d) * i / fs);
                pdrawdata[i] = coef * fc;
            }
            return pdrawdata;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float[] GetForceAutoSpec(float[] pForceData, WIN_TYPE nWinType, double fPara1, double fPara2, float fs, out float[] pxdata)
        {
            float[] pcorspec, pamplitude, psamdata;
            bool brtn;

            if (pForceData == null || pForceData.Length == 0)
            {
                // The out parameter must be assigned on every return path, so failure paths set
                // pxdata to null alongside the null result.
                pxdata = null;
                return null;
            }
            int block_size = pForceData.Length;
            pamplitude = new float[block_size];
            psamdata = new float[block_size];

            // psamdata first receives the window coefficients and is then overwritten in place
            // with the windowed samples. It serves as both the coefficient buffer and the FFT
            // input.
            brtn = WindowCoef.GetWindowCoef(psamdata, nWinType, fPara1, fPara2, (double)fs, -3f, true);
            // If the window cannot be built, both outputs are null.
            if (!brtn)
            {
                pxdata = null;
                return null;
            }

            for (int num = 0; num < block_size; num++)
            {
                psamdata[num] = pForceData[num] * psamdata[num];
            }

            FFT powfft = new FFT();
            // GetAmple must run after fft so that pamplitude reads the transformed block.
            powfft.fft(block_size, psamdata);
            powfft.GetAmple(pamplitude);

            pcorspec = new float[block_size];
            pxdata = new float[block_size];
            for (int num = 0; num < block_size; num++)
            {
                // Squaring each amplitude bin gives the auto (power) spectrum.
                pcorspec[num] = pamplitude[num] * pamplitude[num];
                // Bin frequency is num * fs / block_size. For example, block_size 1024 and fs 2048
                // give 2 Hz spacing, so bin 10 is 20 Hz. The axis spans the whole block, up to
                // just under fs.
                pxdata[num] = num * fs / block_size;
            }

            return pcorspec;
        }
    }
}
