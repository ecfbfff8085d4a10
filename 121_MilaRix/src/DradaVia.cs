/*
 * Exposes routines of a native math library to managed code through P/Invoke, alongside structs
 * laid out to match the records those routines read and write and a managed cosine generator for
 * test signals. The imports cover FFT, windowing, feature extraction, diagnosis, transfer-path and
 * modal-response routines, all cdecl, with bool results read as one byte. Arrays pass straight to
 * native code, so output arrays must already be allocated by the caller at the size the routine
 * writes. Five managed overloads copy a struct array into one unmanaged block, call the matching
 * IntPtr import, copy the results back only on success, and free the block in every case. Pointers
 * returned by imports such as fft_new and pmodal_new are never tracked by the garbage collector.
 */
using System;
using System.Runtime.InteropServices;
using MilaRix;

namespace MilaRix
{
    public class DradaVia
    {
        #region LORDELIX Math structures
        /// <summary>
        /// Values cross to native code as the enum's int value, so each number, including the jump
        /// from 7 to 21, must stay as declared.
        /// </summary>
        public enum EIGEN_TYPE
        {
            EIGEN_TYPE_AVERAGE               = 0, 
            EIGEN_TYPE_RMS                   = 1, //均方根值
            EIGEN_TYPE_PEAK                  = 2, //正峰值
            EIGEN_TYPE_PEAK_ABS              = 3, //绝对峰值
            EIGEN_TYPE_PEAK_RMS              = 4,
            EIGEN_TYPE_PEAK2PEAK             = 5,
            EIGEN_TYPE_PEAK2PEAK_RMS         = 6,
            EIGEN_TYPE_TongPin               = 7,

            EIGEN_TYPE_OCTAVE_AMP_1          = 21, //倍频幅值
            EIGEN_TYPE_OCTAVE_PHA_1          = 22, //倍频相位
            EIGEN_TYPE_OCTAVE_AMP_2          = 23, //倍频幅值
            EIGEN_TYPE_OCTAVE_PHA_2          = 24,
            EIGEN_TYPE_OCTAVE_AMP_05         = 25,
            EIGEN_TYPE_OCTAVE_PHA_05         = 26,
            EIGEN_TYPE_OCTAVE_AMP            = 27, //幅值
            EIGEN_TYPE_OCTAVE_PHA            = 28, //相位
            EIGEN_TYPE_FREQ_AMP              = 29, //频率幅值
            EIGEN_TYPE_FREQ_PHA              = 30, //频率相位
            EIGEN_TYPE_BAND_ENERGY           = 31, //频带能量
        };

        /// <summary>
        /// Explicit layout with every member at offset 0 makes this a union: dFreq, dOctave and the
        /// first double of each band struct share the same eight bytes, so writing one view
        /// rewrites the others. Size 16 fits the largest view, two doubles.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 16)]
        public struct EigenParam
        {
            [FieldOffset(0)]
            public double dFreq;
            [FieldOffset(0)]
            public double dOctave;
            [FieldOffset(0)]
            public BandEnergy_octaveStruct BandEnergy_octave;
            [FieldOffset(0)]
            public BandEnergy_freqStruct BandEnergy_freq;

            public struct BandEnergy_octaveStruct
            {
                public double dCenterOctave;
                public double dBandWidth;
            };

            public struct BandEnergy_freqStruct
            {
                public double dCenterFreq;
                public double dBandWidth;
            };
        }

        /// <summary>
        /// Passed as ints inside the DiagResult array argument, so the numbers must stay as
        /// declared.
        /// </summary>
        public enum FAULT_RALATED_LEVEL
        {
            FAULT_RALATED_LEVEL_UNDEFINED = 0,
            FAULT_RALATED_LEVEL_A = 1,
            FAULT_RALATED_LEVEL_B = 2,
            FAULT_RALATED_LEVEL_C = 3,
            FAULT_RALATED_LEVEL_D = 4,
            FAULT_RALATED_LEVEL_E = 5,
        };

        /// <summary>
        /// The three IntPtr fields are not owned by the runtime; copying this struct copies the
        /// pointers, not the memory behind them.
        /// </summary>
        public struct FFTParam
        {
            public int nFFTSize;
            public bool bIsOneSided;
            public IntPtr plan;
            public IntPtr pdIn;
            public IntPtr pdcOut;
        }

        /// <summary>
        /// Passed by value as an int to Window and win_GetWindowCoef.
        /// </summary>
        public enum WIN_TYPE
        {
            WIN_TYPE_RECTANGLE = 0,
            WIN_TYPE_HANNING = 1,
            WIN_TYPE_HAMMING = 2,
            WIN_TYPE_FLATTOP = 3,
            WIN_TYPE_TRIANGLE = 4,
            WIN_TYPE_BLACKMAN = 5,
            WIN_TYPE_FORCE = 6,
            WIN_TYPE_EXP = 7,
            WIN_TYPE_KAISER = 8,
        };

        /// <summary>
        /// Another union: SingleFreq's two doubles overlay dNumStart and dOctaveCoefStart, and Size
        /// 32 covers FreqBand's four doubles. Setting only SingleFreq leaves dNumEnd and
        /// dOctaveCoefEnd holding whatever bytes were there before.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 32)]
        public struct DiagnosisParam
        {
            [FieldOffset(0)]
            public SingleFreqStruct SingleFreq;
            [FieldOffset(0)]
            public FreqBandStruct FreqBand;

            public struct SingleFreqStruct
            {
                public double dNum;
                public double dOctaveCoef;
            };

            public struct FreqBandStruct
            {
                public double dNumStart;
                public double dOctaveCoefStart;
                public double dNumEnd;
                public double dOctaveCoefEnd;
            };
        }

        /// <summary>
        /// Both bools are marshaled as one byte (I1) instead of the default four-byte BOOL.
        /// Marshal.SizeOf of this struct, padding included, sets the stride that the diagnosis
        /// wrappers use when packing arrays.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct DIAGNOSIS_STRUCT
        {
            [MarshalAs(UnmanagedType.I1)]
            public bool isSingleFreq;
            public DiagnosisParam Params;
            [MarshalAs(UnmanagedType.I1)]
            public bool isSuccess;
            public double dAmpValue;
        }
        /// <summary>
        /// No StructLayout attribute is needed because C# structs are sequential by default.
        /// nEigenType travels as a four-byte int and isSuccess as one byte; the wrappers copy the
        /// whole struct back, so any field the native call changed, such as dEigenValue, reaches
        /// the caller.
        /// </summary>
        public struct EIGEN_STRUCT
        {
            public EIGEN_TYPE nEigenType;
            public EigenParam Params;
            [MarshalAs(UnmanagedType.I1)]
            public bool isSuccess;
            public double dEigenValue;
        }

        /// <summary>
        /// Two sequential doubles with no padding, 16 bytes in all; fcomplex below is the same pair
        /// as floats, 8 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct dcomplex
        {
            public Double re;
            public Double im;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct fcomplex
        {
            public float re;
            public float im;
        }
        #endregion
        
        #region 数据产生函数
        /// <summary>
        /// Sample i is ample·cos(2π·signalFreq·i/sampleFreq), taken at time i/sampleFreq. Example:
        /// nDataCount 4, sampleFreq 4 and signalFreq 1 give about ample·{1, 0, −1, 0}. A sampleFreq
        /// of 0 makes every sample NaN, and a negative nDataCount throws OverflowException when the
        /// array is created.
        /// </summary>
        public static double[] GenSignal(int nDataCount, double ample, double sampleFreq, double signalFreq)
        {
            double[] source = new double[nDataCount];
            for (int i = 0; i < source.Length; i++)
            {
                source[i] = ample * Math.Cos(2 * Math.PI * signalFreq * i / sampleFreq);
            }
            return source;
        }
        #endregion

        #region FFT DLL Export

        /// <summary>
        /// fft_malloc and fft_new return unmanaged pointers that the garbage collector never frees,
        /// so whoever receives them must hand them back to the library.
        /// </summary>
        [DllImport("DHMath_c.dll", EntryPoint = "fft_malloc", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern System.IntPtr fft_malloc(Int32 nDataCount);
        [DllImport("DHMath_c.dll", EntryPoint = "fft_free", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern void fft_free(IntPtr pdcSpec);
        [DllImport("DHMath_c.dll", EntryPoint = "fft_new", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern IntPtr fft_new(Int32 nDataCount);
        /// <summary>
        /// pdIn is pinned for the call and seen by native code as a pointer to its first element.
        /// pdcOut is a raw pointer, so its buffer must already have room for the spectrum written
        /// into it.
        /// </summary>
        [DllImport("DHMath_c.dll", EntryPoint = "fft_FFT", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool fft_FFT(System.IntPtr param, double[] pdIn, System.IntPtr pdcOut);
        [DllImport("DHMath_c.dll", EntryPoint = "fft_delete", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern void fft_delete(IntPtr fftParam);

        /// <summary>
        /// Takes the data count directly instead of a handle from fft_new.
        /// </summary>
        [DllImport("DHMath_c.dll", EntryPoint = "FFT", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool FFT(Int32 nDataCount, double[] pdIn, System.IntPtr pdcOut);
        /// <summary>
        /// pdAmpliData and pdPhaseData are filled in place by native code, so the caller allocates
        /// them at the needed length.
        /// </summary>
        [DllImport("DHMath_c.dll", EntryPoint = "fft_GetAmpli", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool fft_GetAmpli(Int32 nDataCount, System.IntPtr pdcSpecData, double[] pdAmpliData);
        [DllImport("DHMath_c.dll", EntryPoint = "fft_GetPhase", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool fft_GetPhase(Int32 nDataCount, System.IntPtr pdcSpecData, double[] pdPhaseData);


        #endregion
        #region 特征值提取
        /// <summary>
        /// This overload takes an already packed struct block; the managed overload of the same
        /// name below builds that block from an EIGEN_STRUCT array.
        /// </summary>
        [DllImport("DHMath_c.dll", EntryPoint = "VibEigenCycle", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool VibEigenCycle(Int32 nDataCount, double[] pdSrcData, System.IntPtr pdSpecData,
                                            Int32 nEigenCount, System.IntPtr pEigenStruct, Int32 nOrderPerCycle, Int32 nCycleCount, double dSpeed);

        /// <summary>
        /// 非整周期特征值提取
        /// </summary>
        /// <param name="nDataCount">Src的数据长度</param>
        /// <param name="pdSrcData">时域数据指针</param>
        /// <param name="pdSpecData">频域数据指针</param>
        /// <param name="nEigenCount">需要抽取特征值的个数</param>
        /// <param name="pEigenStruct">描述各特征值指标的参数</param>
        /// <param name="dSampleFreq">采样频率(仅无转速模式使用到该参数)</param>
        /// <param name="dSpeed">实时转速，RPM</param>
        /// <returns>true:提取成功 false:提取失败</returns>
        [DllImport("DHMath_c.dll", EntryPoint = "VibEigenUncycle", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool VibEigenUncycle(Int32 nDataCount, double[] pdSrcData, System.IntPtr pdSpecData,
                                            Int32 nEigenCount, System.IntPtr pEigenStruct, Double dSampleFreq, Double dSpeed);

        /// <summary>
        /// 非整周期特征值提取(无转速)
        /// </summary>
        /// <param name="nDataCount">Src的数据长度</param>
        /// <param name="pdSrcData">时域数据</param>
        /// <param name="pdSpecData">频域数据</param>
        /// <param name="nEigenCount">需要抽取特征值的个数</param>
        /// <param name="pEigenStruct">描述各特征值指标的参数</param>
        /// <param name="dSampleFreq">采样频率</param>
        /// <returns>true:提取成功 false:提取失败</returns>
        [DllImport("DHMath_c.dll", EntryPoint = "VibEigenUncycleNoSpeed", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool VibEigenUncycleNoSpeed(Int32 nDataCount, double[] pdSrcData, System.IntPtr pdSpecData,
                                            Int32 nEigenCount, System.IntPtr pEigenStruct, Double dSampleFreq);

        /// <summary>
        /// The call inside resolves to the extern because buffer is an IntPtr, so this is not
        /// recursion. The buffer is sized from eigenStruct.Length, so nEigenCount should not exceed
        /// that length. Example: three entries of marshaled size s give a 3·s byte block, with
        /// entries at offsets 0, s and 2·s.
        /// </summary>
        public static bool VibEigenCycle(int nDataCount, double[] srcData, IntPtr pSpecData, int nEigenCount, EIGEN_STRUCT[] eigenStruct, int nOrderPerCycle, int nCycles, double dSpeed)
        {
            // Marshal.SizeOf gives the marshaled size including padding, which can differ from the
            // managed size because the bool is marshaled as one byte.
            int structSize = Marshal.SizeOf(typeof(EIGEN_STRUCT));
            IntPtr buffer = Marshal.AllocHGlobal(structSize * eigenStruct.Length);
            try
            {
                for (int i = 0; i < eigenStruct.Length; i++)
                {
                    // Using ToInt64 keeps the address arithmetic correct in both 32-bit and 64-bit
                    // processes.
                    IntPtr item = new IntPtr(buffer.ToInt64() + structSize * i);
                    Marshal.StructureToPtr(eigenStruct[i], item, true);
                }
                // On failure the method returns before the copy-back loop, so eigenStruct keeps
                // its input values; the finally block still frees the buffer.
                if (!VibEigenCycle(nDataCount, srcData, pSpecData, nEigenCount, buffer, nOrderPerCycle, nCycles, dSpeed))
                {
                    return false;
                }
                for (int i = 0; i < eigenStruct.Length; i++)
                {
                    IntPtr item = new IntPtr(buffer.ToInt64() + structSize * i);
                    // Each element is replaced with a fresh copy read from unmanaged memory;
                    // StructureToPtr copied the value out, so native changes would otherwise be
                    // lost.
                    eigenStruct[i] = (EIGEN_STRUCT)Marshal.PtrToStructure(item, typeof(EIGEN_STRUCT));
                }
                return true;
            }
            finally
            {
                // Runs on success, failure and exceptions alike, so the block never outlives the
                // call.
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Same copy-in, call and copy-back sequence as the cycle overload; only the trailing
        /// arguments, dSampleFreq and dSpeed, differ.
        /// </summary>
        public static bool VibEigenUncycle(int nDataCount, double[] srcData, IntPtr pSpecData, int nEigenCount, EIGEN_STRUCT[] eigenStruct, double dSampleFreq, double dSpeed)
        {
            int structSize = Marshal.SizeOf(typeof(EIGEN_STRUCT));
            IntPtr buffer = Marshal.AllocHGlobal(structSize * eigenStruct.Length);
            try
            {
                for (int i = 0; i < eigenStruct.Length; i++)
                {
                    IntPtr item = new IntPtr(buffer.ToInt64() + structSize * i);
                    Marshal.StructureToPtr(eigenStruct[i], item, true);
                }
                if (!VibEigenUncycle(nDataCount, srcData, pSpecData, nEigenCount, buffer, dSampleFreq, dSpeed))
                {
                    return false;
                }
                for (int i = 0; i < eigenStruct.Length; i++)
                {
                    IntPtr item = new IntPtr(buffer.ToInt64() + structSize * i);
                    eigenStruct[i] = (EIGEN_STRUCT)Marshal.PtrToStructure(item, typeof(EIGEN_STRUCT));
                }
                return true;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Same sequence again, without dSpeed; as before, eigenStruct is left untouched when the
        /// native call returns false.
        /// </summary>
        public static bool VibEigenUncycleNoSpeed(int nDataCount, double[] srcData, IntPtr pSpecData, int nEigenCount, EIGEN_STRUCT[] eigenStruct, double dSampleFreq)
        {
            int structSize = Marshal.SizeOf(typeof(EIGEN_STRUCT));
            IntPtr buffer = Marshal.AllocHGlobal(structSize * eigenStruct.Length);
            try
            {
                for (int i = 0; i < eigenStruct.Length; i++)
                {
                    IntPtr item = new IntPtr(buffer.ToInt64() + structSize * i);
                    Marshal.StructureToPtr(eigenStruct[i], item, true);
                }
                if (!VibEigenUncycleNoSpeed(nDataCount, srcData, pSpecData, nEigenCount, buffer, dSampleFreq))
                {
                    return false;
                }
                for (int i = 0; i < eigenStruct.Length; i++)
                {
                    IntPtr item = new IntPtr(buffer.ToInt64() + structSize * i);
                    eigenStruct[i] = (EIGEN_STRUCT)Marshal.PtrToStructure(item, typeof(EIGEN_STRUCT));
                }
                return true;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        #endregion
        #region 轴心轨迹
        /// <summary>
        /// 轴心轨迹
        /// </summary>
        /// <param name="nDataCount">采样数据点数</param>
        /// <param name="pdXSrcData">X数据(时域)</param>
        /// <param name="pdYSrcData">Y数据(时域)</param>
        /// <param name="nEigenType">特征值类型</param>
        /// <param name="dXEigenValue">X方向特征值参数(具体参数根据所选的特征值类型参考特征值章节)</param>
        /// <param name="dYEigenValue">Y方向特征值参数</param>
        /// <param name="dSampleFreq">采样频率(无转速时使用)</param>
        /// <param name="dSpeed">实时转速RPM</param>
        /// <param name="pdXOrbitWave">X方向轴心轨迹</param>
        /// <param name="pdYOrbitWave">Y方向轴心轨迹</param>
        /// <returns>true:计算成功 false:计算失败</returns>
        [DllImport("DHMath_c.dll", EntryPoint = "VibShaftCenterOrbitWave", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool VibShaftCenterOrbitWave(Int32 nDataCount,
                                            double[] pdXSrcData, double[] pdYSrcData,
                                            EIGEN_TYPE nEigenType, double dXEigenValue, double dYEigenValue,
                                            double dSampleFreq, double dSpeed,
                                            double[] pdXOrbitWave, double[] pdYOrbitWave, double dAngle = 45);
        #endregion

        #region 信号处理
        /// <summary>
        /// pdResult is written by native code and must be allocated by the caller with at least
        /// nDataCount elements.
        /// </summary>
        [DllImport("DHMath_c.dll", EntryPoint = "RemoveDC", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool RemoveDC(Int32 nDataCount, double[] pdSrcData, double[] pdResult);

        [DllImport("DHMath_c.dll", EntryPoint = "Window", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool Window(Int32 nDataCount, WIN_TYPE nWinType, double[] pdSrcData, double[] pdResult);

        /// <summary>
        /// pdWinCoef is an input here; win_GetWindowCoef fills such an array for a given count and
        /// window type.
        /// </summary>
        [DllImport("DHMath_c.dll", EntryPoint = "win_AddWindow", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool win_AddWindow(Int32 nDataCount, double[] pdSrcData, double[] pdWinCoef, double[] pdResult);

        [DllImport("DHMath_c.dll", EntryPoint = "win_GetWindowCoef", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool win_GetWindowCoef(Int32 nDataCount, WIN_TYPE nWinType, double[] pdWinCoef);
        #endregion

        #region 设备诊断
        /// <summary>
        /// 设备诊断
        /// </summary>
        /// <param name="nOrderPerCycle">每转阶次(按单频诊断)</param>
        /// <param name="nCycles">转数(按单频诊断)</param>
        /// <param name="pdAmpli">频域幅值数据(CRE_MALLOC_VAR(pdAmpli, float, nDataCount+2))</param>
        /// <param name="nCharaCount">诊断特征点数</param>
        /// <param name="pDiagStruct">诊断特征值及诊断指标</param>
        /// <returns>true:诊断成功 false:诊断失败</returns>
        [DllImport("DHMath_c.dll", EntryPoint = "DiagCharaAmpliCycle", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool DiagCharaAmpliCycle(Int32 nOrderPerCycle, Int32 nCycles, double[] pdAmpli, Int32 nCharaCount, IntPtr pDiagStruct);

        /// <summary>
        /// 设备诊断
        /// </summary>
        /// <param name="nDataCount">频域幅值数据的个数(CRE_MALLOC_VAR(pdAmpli, float, nDataCount+2))</param>
        /// <param name="pdAmpli">频域幅值数据</param>
        /// <param name="nCharaCount">诊断特征点数</param>
        /// <param name="pDiagStruct">诊断特征值及诊断指标</param>
        /// <returns>true:诊断成功 false:诊断失败</returns>
        [DllImport("DHMath_c.dll", EntryPoint = "DiagCharaAmpliUncycle", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool DiagCharaAmpliUncycle(Int32 nDataCount, double[] pdAmpli, Int32 nCharaCount, IntPtr pDiagStruct, Double dSampleFreq, Double dSpeed);

        /// <summary>
        /// None of the six arrays carries a length, so each must be at least as long as the native
        /// routine reads; FAULT_RALATED_LEVEL values travel as ints.
        /// </summary>
        [DllImport("DHMath_c.dll", EntryPoint = "DiagResult", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool DiagResult(int[] pnCharaFreqNum, double[] pdCharaAmpli, double[] pdLowLimit, double[] pdHighLimit, FAULT_RALATED_LEVEL[] pnFaultRelatedLevel, double[] pdProbability);

        /// <summary>
        /// Packs DIAGNOSIS_STRUCT the same way the eigen wrappers pack EIGEN_STRUCT.
        /// diagStruct.Length sizes the buffer while nCharaCount is the count sent to native code,
        /// so nCharaCount should not exceed the array length.
        /// </summary>
        public static bool DiagCharaAmpliCycle(int nOrderPerCycle, int nCycles, double[] ample, int nCharaCount, DIAGNOSIS_STRUCT[] diagStruct)
        {
            int structSize = Marshal.SizeOf(typeof(DIAGNOSIS_STRUCT));
            IntPtr buffer = Marshal.AllocHGlobal(structSize * diagStruct.Length);
            try
            {
                for (int i = 0; i < diagStruct.Length; i++)
                {
                    IntPtr item = new IntPtr(buffer.ToInt64() + structSize * i);
                    Marshal.StructureToPtr(diagStruct[i], item, true);
                }
                // Resolves to the IntPtr extern because buffer is an IntPtr; on false, diagStruct
                // keeps its input values.
                if (!DiagCharaAmpliCycle(nOrderPerCycle, nCycles, ample, nCharaCount, buffer))
                {
                    return false;
                }
                for (int i = 0; i < diagStruct.Length; i++)
                {
                    IntPtr item = new IntPtr(buffer.ToInt64() + structSize * i);
                    diagStruct[i] = (DIAGNOSIS_STRUCT)Marshal.PtrToStructure(item, typeof(DIAGNOSIS_STRUCT));
                }
                return true;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Same pattern as the cycle variant, but it passes nDataCount, dSampleFreq and dSpeed
        /// instead of order and cycle counts.
        /// </summary>
        public static bool DiagCharaAmpliUncycle(int nDataCount, double[] ample, int nCharaCount, DIAGNOSIS_STRUCT[] diagStruct, double dSampleFreq, double dSpeed)
        {
            int structSize = Marshal.SizeOf(typeof(DIAGNOSIS_STRUCT));
            IntPtr buffer = Marshal.AllocHGlobal(structSize * diagStruct.Length);
            try
            {
                for (int i = 0; i < diagStruct.Length; i++)
                {
                    IntPtr item = new IntPtr(buffer.ToInt64() + structSize * i);
                    Marshal.StructureToPtr(diagStruct[i], item, true);
                }
                if (!DiagCharaAmpliUncycle(nDataCount, ample, nCharaCount, buffer, dSampleFreq, dSpeed))
                {
                    return false;
                }
                for (int i = 0; i < diagStruct.Length; i++)
                {
                    IntPtr item = new IntPtr(buffer.ToInt64() + structSize * i);
                    diagStruct[i] = (DIAGNOSIS_STRUCT)Marshal.PtrToStructure(item, typeof(DIAGNOSIS_STRUCT));
                }
                return true;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
        #endregion

        #region 传递路径分析
        /// <summary>
        /// The transfer-path imports use single-precision float arrays rather than double, and
        /// every output array is filled in place by native code.
        /// </summary>
        [DllImport("DHMath_c.dll", EntryPoint = "tpa_GetLoadForce", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool tpa_GetLoadForce(Int32 nReference, Int32 nLoadForce, Int32 nSpecLines, float[] pdReference, float[] pdH, float[] pdLoadForce);
        [DllImport("DHMath_c.dll", EntryPoint = "tpa_GetPathResponse", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool tpa_GetPathResponse(Int32 nPath, Int32 nLoadForce, Int32 nSpecLines, float[] pdLoadForce, float[] pdH, float[] pdPathResponse);
        [DllImport("DHMath_c.dll", EntryPoint = "tpa_GetAmpliPhase", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool tpa_GetAmpliPhase(Int32 nDataCount, float[] pdComplexData, float[] pdAmpli, float[] pdPhase);
        [DllImport("DHMath_c.dll", EntryPoint = "tpa_GetAmpliPhaseDB", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool tpa_GetAmpliPhaseDB(Int32 nDataCount, float[] pdComplexData, float[] pdAmpli, float[] pdPhase);
        #endregion 

        #region 模态响应平衡法
        /// <summary>
        /// The handle returned here is the first argument of the pmodal_ functions below; the
        /// runtime never frees it.
        /// </summary>
        [DllImport("DHMath_c.dll", EntryPoint = "pmodal_new", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.SysInt)]
        public static extern System.IntPtr pmodal_new();
        [DllImport("DHMath_c.dll", EntryPoint = "pmodal_delete", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern void pmodal_delete(System.IntPtr param);
        /// <summary>
        /// No array lengths are passed, so the model arrays must be sized to agree with the counts
        /// given.
        /// </summary>
        [DllImport("DHMath_c.dll", EntryPoint = "pmodal_Init", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool pmodal_Init(IntPtr pmParam, int nExciterNum, int nResponseNum, int nModalNum,
                                              int nMainModalPos, float[] pdModalShape, float[] pdModalFreq, float[] pdModalDamp);
        [DllImport("DHMath_c.dll", EntryPoint = "pmodal_GetExciterPlan", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool pmodal_GetExciterPlan(IntPtr pmParam, int nPlanNum,
                                                        int[] pnPlanArrangement, float[] pdForceRatio, float[] pdPurityCoef);
        [DllImport("DHMath_c.dll", EntryPoint = "pmodal_SetSweepParam4Tune", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool pmodal_SetSweepParam4Tune(IntPtr pmParam, int nSweepFreqNum, int nDataNum);
        /// <summary>
        /// Returns a four-byte float (R4) as its result instead of a success flag.
        /// </summary>
        [DllImport("DHMath_c.dll", EntryPoint = "pmodal_GetSweepIndicator", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.R4)]
        public static extern float pmodal_GetSweepIndicator(IntPtr pmParam, float dForceFreq, float[] pdMainForce, float[] pdResponse);
        [DllImport("DHMath_c.dll", EntryPoint = "pmodal_GetFreqPlan", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool pmodal_GetFreqPlan(IntPtr pmParam, int nPlanNum, float[] pdForceFreq, float[] pdMaxPurity, float[] pdModalShape);
        [DllImport("DHMath_c.dll", EntryPoint = "pmodal_RecalForceRatio", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool pmodal_RecalForceRatio(IntPtr pmParam, float[] pdMainForce, int[] pnPlanArrangement, float[] pdResponse, float[] pdForceRatio);
        [DllImport("DHMath_c.dll", EntryPoint = "pmodal_SetSweepParam4Identi", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool pmodal_SetSweepParam4Identi(IntPtr pmParam, int nSweepFreqNum, int nDataNum, int nMainForcePos);
        /// <summary>
        /// dPowerReal and dPowerImag are passed by reference and receive outputs, so callers read
        /// them after a true return.
        /// </summary>
        [DllImport("DHMath_c.dll", EntryPoint = "pmodal_CalcComplexPower", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool pmodal_CalcComplexPower(IntPtr pmParam, float dForceFreq, float[] pdForceRatio, float[] pdForce, float[] pdResponse,
                                                          ref float dPowerReal, ref float dPowerImag);
        /// <summary>
        /// dModalFreq and dModalDamp are likewise passed by reference to receive outputs.
        /// </summary>
        [DllImport("DHMath_c.dll", EntryPoint = "pmodal_GetComplexPower", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool pmodal_GetComplexPower(IntPtr pmParam, ref float dModalFreq, ref float dModalDamp);
        /// <summary>
        /// Takes counts and arrays instead of a pmodal_new handle, unlike pmodal_GetSweepIndicator
        /// above.
        /// </summary>
        [DllImport("DHMath_c.dll", EntryPoint = "PmodalGetSweepIndicator", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.R4)]
        public static extern float PmodalGetSweepIndicator(int nDataCount, float[] pdMainForce,
                                                          int nResponseNum,
          float[] pdResponse) ;
        /// <summary>
        /// Also stateless, and it returns its float result directly; pdForce and pdResponse must
        /// each hold at least nDataCount elements as the native routine reads them.
        /// </summary>
        [DllImport("DHMath_c.dll", EntryPoint = "PmodalGetPhaseDiff", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        [return: MarshalAs(UnmanagedType.R4)]
        public static extern float PmodalGetPhaseDiff(int nDataCount, float[] pdForce, float[] pdResponse);
        #endregion
    }
}
