/*
 * Binds the frequency-domain modal-fitting routines of a native library and adds managed helpers
 * that pick a frequency band from a spectrum. The polynomial, Prony, peak and Nyquist classes each
 * expose the same stages: a parameter setter, a frequency/damping calculation, and getters for
 * frequencies, damping, mode shapes and the fitted FRF as real part, imaginary part, amplitude and
 * phase. Results come back by the native side writing into arrays the caller passes in. Each
 * AutoCalcPeakParams works only on managed arrays. It turns a frequency range into bin indices,
 * clamps them to the spectrum length and finds the largest spectral line in the band, giving band
 * and peak values that fit the setters' parameters.
 */
using System.Runtime.InteropServices;

namespace Algorithm
{
    #region 多项式法

    /// <summary>
    /// 数据处理：多项式法
    /// </summary>
    public class POLYFD
    {
        /// <summary>
        /// Every DllImport in this class resolves against this library name with the Cdecl
        /// convention, so the native exports must use cdecl and these exact names. Arrays are
        /// passed as a pointer to their first element with no length, so each output array must be
        /// allocated by the caller at least as large as the native routine writes.
        /// </summary>
        public const string MODALFD_LIB = "ModalFDFunc.dll";

        //设置多项式法参数 bisok:是否添加参考点的FRF增加修改多项式拟合方法
        //nAddMode:添加参考点FRF模式 0-不增加 1-在前面添加参考点 2-在后面添加参考点 -1-自动判定 
        //nFitNum:拟合点数，在选择的频率范围内选择点的数量 nCount：每个点的采样变换数量
        //bFreqOffset:是否设置组起始频率偏移,true设置，false不设置 dFreqOffset:起始频率偏移量
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "SetPolyFDParams", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetParams(ref int bisok, int nAddMode, int nFitNum, int nCount, int nFreqCount,
            double df, int bFreqOffset = 0, double dFreqOffset = 0, int nRefNo = 0);

        //计算模态频率和阻尼 pFRFre：变换复频响函数的实部（拟合点实部） pFixFRFim：变换复频响函数的虚部（拟合点虚部）
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "CalPolyFDFreqDamp", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void CalFreqDamp(double[] pFRFre, double[] pFRFim, double[] pXdata, double[] ChooseFreq);

        //获取模态频率和阻尼
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "GetPolyFDFreqDamp", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetFreqDamp(ref int bisok, double[] dbFreq, double[] dbDamp,double[] ChooseFreq);

        //获取振型
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "GetPolyFDShape", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetShape(double[] pRefZxre, double[] pRefZxim, double[] pZxre, double[] pZxim);

        //获取拟合频响函数的实部
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "GetPolyFDFitFRFre", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetFitFRFre(double[] pFitFRFre);

        //获取拟合频响函数的虚部
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "GetPolyFDFitFRFim", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetFitFRFim(double[] pFitFRFim);

        //获取拟合频响函数的幅值
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "GetPolyFDFitFRFamp", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetFitFRFamp(double[] pFitFRFamp);

        //获取拟合频响函数的相位
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "GetPolyFDFitFRFphase", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetFitFRFphase(double[] pFitFRFphase);

        //自动判定频域法频率范围
        static public bool AutoCalcPeakParams(double freqdn, double frequp, double df,
            double[] pSpec, ref int nposdn, ref int nposup, ref int nCount,
            out double[] pXdata, ref double ChooseFreq)
        {
            // The out parameter is cleared first so it has a value on every early return; callers
            // must check the return value before using pXdata.
            pXdata = null;
            // Rejects a missing spectrum or an empty or reversed range. At this point none of the
            // ref outputs has been touched.
            if (pSpec == null || freqdn >= frequp)
                return false;
            //最大谱线数
            int maxCount = pSpec.Length;

            //频率下标
            nposdn = (int)(freqdn / df);
            // Casting truncates toward zero, so freqdn 12.7 with df 0.5 gives 25.4 and bin 25. df
            // is expected to be positive. With an empty spectrum both indices clamp to -1, and the
            // check below then returns false.
            if (nposdn >= maxCount - 1)
                nposdn = maxCount - 1;

            //频率上标
            nposup = (int)(frequp / df);
            // A range reaching past the spectrum is cut to the last bin. For example, frequp 60
            // with df 0.5 and 100 lines gives 120, which clamps to 99.
            if (nposup > maxCount - 1)
                nposup = maxCount - 1;

            // A band with fewer than two bins is refused. nposdn and nposup have already been
            // overwritten here, but nCount and ChooseFreq keep the caller's values.
            if (nposup <= nposdn)
                return false;

            // Counts both ends of the band. For freqdn 10, frequp 20, df 0.5 and 100 lines, nposdn
            // is 20, nposup is 40 and nCount is 21.
            nCount = nposup - nposdn + 1;
            pXdata = new double[nCount];

            int i;
            int j;
            int maxPos = nposdn;
            for (i = nposdn; i <= nposup; i++)
            {
                // pXdata holds the absolute frequency of each bin in the band, not an offset from
                // the band start. In the example above it runs 10.0, 10.5, … 20.0.
                pXdata[i - nposdn] = i * df;
            }
            // The search starts from the first bin of the band. Because the comparison is strict,
            // the earliest of several equal maxima wins. A NaN at nposdn is never replaced, since
            // every comparison with NaN is false.
            double maxA = pSpec[nposdn];

            for (j = nposdn; j <= nposup; j++)
            {
                if (maxA < pSpec[j])
                {
                    maxA = pSpec[j];
                    maxPos = j;
                }
            }

            // The chosen frequency is snapped to a bin, maxPos * df. For example, a peak at bin 31
            // with df 0.5 gives 15.5. The native CalFreqDamp takes an array of such frequencies,
            // while this method yields a single value.
            ChooseFreq = maxPos * df;
            return true;
        }
    }
    #endregion

    #region Prony法

    /// <summary>
    /// 数据处理：Prony法 延时多项式拟合
    /// </summary>
    public class PRONYFD
    {
        /// <summary>
        /// Names the same native library as POLYFD. Only the entry-point names differ, and they
        /// carry the Prony prefix.
        /// </summary>
        public const string MODALFD_LIB = "ModalFDFunc.dll";

        //设置Prony法参数 nFitNum:拟合点数，在选择的频率范围内选择点的数量 nCount：每个点的采样变换数量 nFreqCount：频率点的数量 df：单位频率
        //bFreqOffset:是否设置组起始频率偏移,true设置，false不设置 dFreqOffset:起始频率偏移量 
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "SetPronyFDParams", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetParams(ref int bisok, int nFitNum, int nCount, int nFreqCount,
            double df, int bFreqOffset = 0, double dFreqOffset = 0, int nRefNo = 0);

        //计算模态频率和阻尼 pFRFre：变换复频响函数的实部（拟合点实部） pFixFRFim：变换复频响函数的虚部（拟合点虚部）
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "CalPronyFDFreqDamp", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void CalFreqDamp(double[] pFRFre, double[] pFRFim, double[] pXdata, double[] ChooseFreq);

        //获取模态频率和阻尼
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "GetPronyFDFreqDamp", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetFreqDamp(ref int bisok, double[] dbFreq, double[] dbDamp, double[] ChooseFreq);

        //获取振型
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "GetPronyFDShape", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetShape(double[] pRefZxre, double[] pRefZxim, double[] pZxre, double[] pZxim);

        //获取拟合频响函数的实部
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "GetPronyFDFitFRFre", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetFitFRFre(double[] pFitFRFre);

        //获取拟合频响函数的虚部
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "GetPronyFDFitFRFim", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetFitFRFim(double[] pFitFRFim);

        //获取拟合频响函数的幅值
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "GetPronyFDFitFRFamp", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetFitFRFamp(double[] pFitFRFamp);

        //获取拟合频响函数的相位
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "GetPronyFDFitFRFphase", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetFitFRFphase(double[] pFitFRFphase);

        //自动计算Prony法参数
        static public bool AutoCalcPeakParams(double freqdn, double frequp, double df,
            double[] pSpec, ref int nposdn, ref int nposup, ref int nCount,
            out double[] pXdata, ref double ChooseFreq)
        {
            pXdata = null;
            // Same rejection rule as the polynomial helper. The band logic below matches it line
            // for line, so changes to one usually belong in both.
            if (pSpec == null || freqdn >= frequp)
                return false;
            //最大谱线数
            int maxCount = pSpec.Length;

            //频率下标
            nposdn = (int)(freqdn / df);
            // Clamps to the last line. On an empty spectrum the index becomes -1, which makes the
            // band check return false.
            if (nposdn >= maxCount - 1)
                nposdn = maxCount - 1;

            //频率上标
            nposup = (int)(frequp / df);
            // Uses >= where the polynomial helper uses >. When nposup equals maxCount - 1 the
            // assignment leaves it unchanged, so the two give the same result.
            if (nposup >= maxCount - 1)
                nposup = maxCount - 1;

            // Leaves nposdn and nposup overwritten but does not change nCount or ChooseFreq when
            // returning false.
            if (nposup <= nposdn)
                return false;

            nCount = nposup - nposdn + 1;
            pXdata = new double[nCount];

            int i;
            int j;
            int maxPos = nposdn;
            for (i = nposdn; i <= nposup; i++)
            {
                // Fills the absolute bin frequencies, nposdn * df up to nposup * df, that are
                // passed to CalFreqDamp as pXdata.
                pXdata[i - nposdn] = i * df;
            }

            double maxA = pSpec[nposdn];
            // Strict comparison keeps the first bin that reaches the band maximum.
            for (j = nposdn; j <= nposup; j++)
            {
                if (maxA < pSpec[j])
                {
                    maxA = pSpec[j];
                    maxPos = j;
                }
            }

            // The peak frequency is a bin multiple of df. It is not interpolated between lines.
            ChooseFreq = maxPos * df;
            return true;
        }

    }

    #endregion
    #region PEAK法

    /// <summary>
    /// 数据处理：频域法 峰值法
    /// </summary>
    public class PEAKFD
    {
        /// <summary>
        /// The peak method takes its band as a bin count plus a start frequency, rather than an
        /// x-axis array. The native calls write a status flag through bisok.
        /// </summary>
        public const string MODALFD_LIB = "ModalFDFunc.dll";

        //设置峰值法参数 
        //nFitNum:拟合点数，在选择的频率范围内选择点的数量 nCount：每个点的采样变换数量 nFreqCount：频率点的数量
        //df：单位频率 nFactCount:因子数量 dbStartFreq:起始频率
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "SetPeakFDParams", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetParams(ref int bisok, int nFitNum, int nCount, int nFreqCount,
            double df, int nFactCount, double dbStartFreq);

        //计算模态频率和阻尼 pFRFre：变换复频响函数的实部（拟合点实部） pFixFRFim：变换复频响函数的虚部（拟合点虚部）
        //nChooseFreqIndex:选择的频率下标
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "CalPeakFDFreqDamp", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void CalFreqDamp(ref int bisok , double[] pFRFre, double[] pFRFim, int[] nChooseFreqIndex);

        //获取模态频率和阻尼
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "GetPeakFDFreqDamp", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetFreqDamp(double[] dbFreq, double[] dbDamp);

        //获取振型
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "GetPeakFDShape", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetShape(double[] pZxre, double[] pZxim);

        //获取拟合频响函数的实部
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "GetPeakFDFitFRFre", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetFitFRFre(double[] pFitFRFre);

        //获取拟合频响函数的虚部
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "GetPeakFDFitFRFim", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetFitFRFim(double[] pFitFRFim);

        //获取拟合频响函数的幅值
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "GetPeakFDFitFRFamp", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetFitFRFamp(double[] pFitFRFamp);

        //获取拟合频响函数的相位
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "GetPeakFDFitFRFphase", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetFitFRFphase(double[] pFitFRFphase);

        //自动计算PEAK法参数
        static public bool AutoCalcPeakParams(double freqdn, double frequp, double df,
            double[] pSpec, ref int nFactCount, ref int nChooseFreqIndex, ref double dbStartFreq)
        {
            // Unlike the polynomial and Prony helpers, this one works on local indices. Every ref
            // output is left unchanged whenever it returns false.
            if (pSpec == null || freqdn >= frequp)
                return false;
            //最大谱线数
            int maxCount = pSpec.Length;

            //频率下标
            int i = (int)(freqdn / df);
            // Truncates freqdn / df to a bin and clamps it to the last spectral line. An empty
            // spectrum therefore gives -1 for both indices and returns false below.
            if (i >= maxCount - 1)
                i = maxCount - 1;

            //频率上标
            int j = (int)(frequp / df);
            if (j >= maxCount - 1)
                j = maxCount - 1;

            // Requires at least two bins. For example, freqdn 10 and frequp 10.3 with df 0.5 both
            // truncate to bin 20 and are refused.
            if (j <= i)
                return false;

            int k = i;
            double maxA = pSpec[i];

            //寻找频率范围内最值点的位置
            for (int m = i; m <= j; m++)
            {
                // Only a strictly larger value moves the peak, so ties keep the lowest bin. NaN
                // values are never selected.
                if (pSpec[m] > maxA)
                {
                    maxA = pSpec[m];
                    k = m;
                }
            }

            //确定频率起始下标
            nFactCount = j - i + 1;

            // The peak index is absolute within pSpec, not relative to the band start. With the
            // band 20..40 and a peak at bin 31, nChooseFreqIndex is 31 and nFactCount is 21.
            // CalFreqDamp takes such indices as an int array.
            nChooseFreqIndex = k;
            // The start frequency is the first bin's frequency, not the requested freqdn. For
            // example, freqdn 12.7 with df 0.5 gives bin 25 and so 12.5.
            dbStartFreq = i * df;

            return true;
        }
    }
    #endregion


    #region NyquistFD法

    /// <summary>
    /// 数据处理：频域法 Nyquist法
    /// </summary>
    public class NYQUISTFD
    {
        /// <summary>
        /// Same library as the other classes, with the Nyquist-prefixed entry points. The parameter
        /// layout mirrors PEAKFD, so one AutoCalcPeakParams result shape feeds either method.
        /// </summary>
        public const string MODALFD_LIB = "ModalFDFunc.dll";

        //设置Nyquist法参数 
        //nFitNum:拟合点数，在选择的频率范围内选择点的数量 nCount：每个点的采样变换数量 nFreqCount：频率点的数量
        //df：单位频率 nFactCount:因子数量 dbStartFreq:起始频率
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "SetNyquistFDParams", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetParams(ref int bisok, int nFitNum, int nCount, int nFreqCount,
            double df, int nFactCount, double dbStartFreq);

        //计算模态频率和阻尼 pFRFre：变换复频响函数的实部（拟合点实部） pFixFRFim：变换复频响函数的虚部（拟合点虚部）
        //nChooseFreqIndex:选择的频率下标
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "CalNyquistFDFreqDamp", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void CalFreqDamp(ref int bisok, double[] pFRFre, double[] pFRFim, int[] nChooseFreqIndex);

        //获取模态频率和阻尼
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "GetNyquistFDFreqDamp", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetFreqDamp(double[] dbFreq, double[] dbDamp);

        //获取振型
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "GetNyquistFDShape", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetShape(double[] pZxre, double[] pZxim);

        //获取拟合频响函数的实部
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "GetNyquistFDFitFRFre", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetFitFRFre(double[] pFitFRFre);

        //获取拟合频响函数的虚部
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "GetNyquistFDFitFRFim", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetFitFRFim(double[] pFitFRFim);

        //获取拟合频响函数的幅值
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "GetNyquistFDFitFRFamp", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetFitFRFamp(double[] pFitFRFamp);

        //获取拟合频响函数的相位
        [DllImportAttribute(MODALFD_LIB, EntryPoint = "GetNyquistFDFitFRFphase", CharSet = CharSet.Unicode,
            CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetFitFRFphase(double[] pFitFRFphase);

        //自动计算Nyquist法参数
        static public bool AutoCalcPeakParams(double freqdn, double frequp, double df,
            double[] pSpec, ref int nFactCount, ref int nChooseFreqIndex, ref double dbStartFreq)
        {
            // Works exactly like PEAKFD.AutoCalcPeakParams. On any false return the ref outputs
            // keep the caller's values.
            if (pSpec == null || freqdn >= frequp)
                return false;
            //最大谱线数
            int maxCount = pSpec.Length;

            //频率下标
            int i = (int)(freqdn / df);
            if (i >= maxCount - 1)
                i = maxCount - 1;

            //频率上标
            int j = (int)(frequp / df);
            if (j >= maxCount - 1)
                j = maxCount - 1;

            // Rejects bands that collapse after clamping, including the empty-spectrum case where
            // both indices are -1.
            if (j <= i)
                return false;

            int k = i;
            double maxA = pSpec[i];

            for (int m = i; m <= j; m++)
            {
                if (pSpec[m] > maxA)
                {
                    maxA = pSpec[m];
                    k = m;
                }
            }

            //确定频率起始下标
            nFactCount = j - i + 1;

            // The index is absolute in pSpec, and ties keep the lowest bin because the search
            // above uses >.
            nChooseFreqIndex = k;
            dbStartFreq = i * df;

            return true;
        }
    }
    #endregion

    #region FREQMIMOFD法

    /// <summary>
    /// 数据处理：频域逐步多输入输出法
    /// </summary>
    public class FREQMIMOFD
    {
        /// <summary>
        /// Only the library name is declared in this class. It binds no native entry points and has
        /// no helper.
        /// </summary>
        public const string MODALFD_LIB = "ModalFDFunc.dll";
    }

    #endregion

}
