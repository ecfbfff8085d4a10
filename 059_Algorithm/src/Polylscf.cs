/*
 * Wraps a native numerical library through P/Invoke and adds managed routines that turn
 * frequency-response data (flat arrays of complex values, indexed as outer * middle * inner with
 * the last dimension varying fastest) into per-frequency indicators and per-mode comparison
 * matrices. The wrappers allocate every output buffer before each native call, reorder input
 * arrays into the layout the native routine reads, call it, and reorder the results back. Wrappers
 * taking a `ref int flag` treat any nonzero flag after the call as failure and return null or
 * empty outputs instead of partial results. The class has no state beyond the library-name
 * constant, so its methods can be called in any order.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// 靜態link library PolymaxDll.dll
    /// http://www.codeproject.com/Articles/15664/Calling-Fortran-DLL-from-C-code
    /// http://www.codeproject.com/Articles/15657/How-to-Pass-Parameters-Between-Fortran-and-C
    /// </summary>
    public class Polylscf
    {
        /// <summary>
        /// Attribute arguments must be compile-time constants, so this `const` lets every
        /// `DllImport` below name the same library. Renaming the binary is then a single change.
        /// </summary>
        public const string POLYLSCF_LIB = "PolymaxDll.dll";

        /// <summary>
        /// Pole-estimation entry point used by `DH_POLYLSCF`. `part` and `pole` are declared as a
        /// single `ref dcomplex`, but the wrapper passes element 0 of preallocated arrays and reads
        /// the whole arrays back afterwards. The native side therefore writes into the full block
        /// that starts at that element. The caller's `flag` is passed by reference and inspected on
        /// return.
        /// </summary>
        [DllImport(POLYLSCF_LIB, EntryPoint = "VS_MIMO_mp_FPOLYMAX", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void VS_MIMO_mp_FPOLYMAX(
            [MarshalAs(UnmanagedType.LPArray)] int[] a1,
            [In, Out] dcomplex[] frf,
            [MarshalAs(UnmanagedType.LPArray), In] double[] xx,
            [MarshalAs(UnmanagedType.LPArray), In] int[] opt,
            [MarshalAs(UnmanagedType.LPArray), In] double[] error,
            [In, Out] ref int flag,
            [MarshalAs(UnmanagedType.LPArray), In, Out] double[] freq,
            [MarshalAs(UnmanagedType.LPArray), In, Out] double[] damp,

            [In, Out] ref dcomplex part, [In, Out] ref dcomplex pole, [MarshalAs(UnmanagedType.LPArray), In, Out] int[] stable);


        /// <summary>
        /// Same shape as `VS_MIMO_mp_FMODESHAPE2` except that it also takes a `part` array of
        /// complex values before `flag`. `vec` and `fit` follow the same element-0-by-ref
        /// convention as the other imports.
        /// </summary>
        [DllImport(POLYLSCF_LIB, EntryPoint = "VS_MIMO_mp_FMODESHAPE", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void VS_MIMO_mp_FMODESHAPE(
            [MarshalAs(UnmanagedType.LPArray)] int[] a2,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] frf,
            [MarshalAs(UnmanagedType.LPArray)] double[] xx,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] pole,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] part,
            [In, Out] ref int flag,

            [In, Out] ref dcomplex vec,
            [MarshalAs(UnmanagedType.LPArray), In, Out] double[] modalM,
            [MarshalAs(UnmanagedType.LPArray), In, Out] double[] modalK,
            [In, Out] ref dcomplex fit
        );

        /// <summary>
        /// Mode-shape entry point called by `DH_CALCSHAPE`. It expects `frf` with the excitation
        /// index varying fastest. It writes shape vectors through `vec`, modal values into `modalM`
        /// and `modalK`, and the fitted response through `fit`.
        /// </summary>
        [DllImport(POLYLSCF_LIB, EntryPoint = "VS_MIMO_mp_FMODESHAPE2", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void VS_MIMO_mp_FMODESHAPE2(
            [MarshalAs(UnmanagedType.LPArray)] int[] a2,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] frf,
            [MarshalAs(UnmanagedType.LPArray)] double[] xx,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] pole,
            [In, Out] ref int flag,

            [In, Out] ref dcomplex vec,
            [MarshalAs(UnmanagedType.LPArray), In, Out] double[] modalM,
            [MarshalAs(UnmanagedType.LPArray), In, Out] double[] modalK,
            [In, Out] ref dcomplex fit
        );

        /// <summary>
        /// Signature identical to `VS_MIMO_mp_FMODESHAPE2`. `DH_CALCSHAPEBANPU` calls it with
        /// exactly the same argument preparation and result handling.
        /// </summary>
        [DllImport(POLYLSCF_LIB, EntryPoint = "VS_MIMO_mp_FMODESHAPEBANPUD", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void VS_MIMO_mp_FMODESHAPEBANPUD(
            [MarshalAs(UnmanagedType.LPArray)] int[] a2,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] frf,
            [MarshalAs(UnmanagedType.LPArray)] double[] xx,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] pole,
            [In, Out] ref int flag,

            [In, Out] ref dcomplex vec,
            [MarshalAs(UnmanagedType.LPArray), In, Out] double[] modalM,
            [MarshalAs(UnmanagedType.LPArray), In, Out] double[] modalK,
            [In, Out] ref dcomplex fit
        );

        /// <summary>
        /// First of a family of synthesis imports, `Synthesis2` to `Synthesis8`, that differ only
        /// in how many complex input arrays (`b1`..`bN`) follow `flag`. Each returns its result
        /// through `ref b`, so a caller must pass element 0 of an array large enough for the native
        /// output.
        /// </summary>
        [DllImport(POLYLSCF_LIB, EntryPoint = "VS_MIMO_mp_FSYNTHESIS2", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Synthesis2(
            [MarshalAs(UnmanagedType.LPArray)] int[] p,
            [In, Out] ref dcomplex b,
            [In, Out] ref int flag,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b1,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b2
        );

        [DllImport(POLYLSCF_LIB, EntryPoint = "VS_MIMO_mp_FSYNTHESIS3", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Synthesis3(
            [MarshalAs(UnmanagedType.LPArray)] int[] p,
            [In, Out] ref dcomplex b,
            [In, Out] ref int flag,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b1,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b2,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b3
        );

        [DllImport(POLYLSCF_LIB, EntryPoint = "VS_MIMO_mp_FSYNTHESIS4", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Synthesis4(
            [MarshalAs(UnmanagedType.LPArray)] int[] p,
            [In, Out] ref dcomplex b,
            [In, Out] ref int flag,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b1,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b2,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b3,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b4
        );

        [DllImport(POLYLSCF_LIB, EntryPoint = "VS_MIMO_mp_FSYNTHESIS5", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Synthesis5(
            [MarshalAs(UnmanagedType.LPArray)] int[] p,
            [In, Out] ref dcomplex b,
            [In, Out] ref int flag,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b1,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b2,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b3,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b4,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b5
        );

        [DllImport(POLYLSCF_LIB, EntryPoint = "VS_MIMO_mp_FSYNTHESIS6", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Synthesis6(
            [MarshalAs(UnmanagedType.LPArray)] int[] p,
            [In, Out] ref dcomplex b,
            [In, Out] ref int flag,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b1,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b2,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b3,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b4,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b5,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b6
        );

        [DllImport(POLYLSCF_LIB, EntryPoint = "VS_MIMO_mp_FSYNTHESIS7", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Synthesis7(
            [MarshalAs(UnmanagedType.LPArray)] int[] p,
            [In, Out] ref dcomplex b,
            [In, Out] ref int flag,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b1,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b2,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b3,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b4,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b5,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b6,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b7
        );

        /// <summary>
        /// Widest member of the synthesis family, with eight input arrays. Adding a ninth would
        /// need another import with its own entry-point name.
        /// </summary>
        [DllImport(POLYLSCF_LIB, EntryPoint = "VS_MIMO_mp_FSYNTHESIS8", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Synthesis8(
            [MarshalAs(UnmanagedType.LPArray)] int[] p,
            [In, Out] ref dcomplex b,
            [In, Out] ref int flag,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b1,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b2,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b3,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b4,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b5,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b6,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b7,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] b8
        );

        /// <summary>
        /// Native counterpart of the managed indicators. `DH_CMIF` passes the dimension triple in
        /// reversed order and supplies `rst` sized to the product of the first and last entries of
        /// that triple.
        /// </summary>
        [DllImport(POLYLSCF_LIB, EntryPoint = "VS_MIMO_mp_FCMIF", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void VS_MIMO_mp_FCMIF(
            [MarshalAs(UnmanagedType.LPArray)] int[] p,
            [MarshalAs(UnmanagedType.LPArray)] dcomplex[] frf,
            [In, Out] ref int flag,
            [MarshalAs(UnmanagedType.LPArray), In, Out] double[] rst
        );



        /// <summary>
        /// `p` holds row and column counts. `Amatrix` must be column-major, and the three output
        /// buffers must be preallocated by the caller at nrows*nrows, nrows*ncols and ncols*ncols,
        /// as `DH_SVDbyFortran` does. This call returns no status flag.
        /// </summary>
        [DllImport(POLYLSCF_LIB, EntryPoint = "VS_MIMO_mp_FGESVD", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void VS_MIMO_mp_FGESVD(
            [MarshalAs(UnmanagedType.LPArray), In] int[] p,
            [MarshalAs(UnmanagedType.LPArray), In] double[] Amatrix,
            [MarshalAs(UnmanagedType.LPArray), Out] double[] Umatrix,
            [MarshalAs(UnmanagedType.LPArray), Out] double[] Smatrix,
            [MarshalAs(UnmanagedType.LPArray), Out] double[] Vmatrix
        );

        /// <summary>
        /// Real general eigenproblem. Eigenvalues come back split into real and imaginary arrays.
        /// The vector matrices are real-valued, so both `DH_EIGbyFortran` overloads rebuild complex
        /// vectors from adjacent columns.
        /// </summary>
        [DllImport(POLYLSCF_LIB, EntryPoint = "VS_MIMO_mp_FGEEV", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void VS_MIMO_mp_FGEEV(
            [MarshalAs(UnmanagedType.LPArray), In] int[] p,
            [MarshalAs(UnmanagedType.LPArray), In] double[] Amatrix,
            [MarshalAs(UnmanagedType.LPArray), Out] double[] Wreal,
            [MarshalAs(UnmanagedType.LPArray), Out] double[] Wimag,
            [MarshalAs(UnmanagedType.LPArray), Out] double[] VLmatrix,
            [MarshalAs(UnmanagedType.LPArray), Out] double[] VRmatrix
        );

        /// <summary>
        /// Complex-matrix variant: the input matrix and the right eigenvectors are each passed as
        /// separate real and imaginary planes, and no left eigenvectors are returned.
        /// </summary>
        [DllImport(POLYLSCF_LIB, EntryPoint = "VS_MIMO_mp_FCGEEV", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void VS_MIMO_mp_FCGEEV(
            [MarshalAs(UnmanagedType.LPArray), In] int[] p,
            [MarshalAs(UnmanagedType.LPArray), In] double[] AmatrixR,
            [MarshalAs(UnmanagedType.LPArray), In] double[] AmatrixI,
            [MarshalAs(UnmanagedType.LPArray), Out] double[] Wreal,
            [MarshalAs(UnmanagedType.LPArray), Out] double[] Wimag,
            [MarshalAs(UnmanagedType.LPArray), Out] double[] VRmatrixR,
            [MarshalAs(UnmanagedType.LPArray), Out] double[] VRmatrixI
        );

        /// <summary>
        /// Computes an indicator by handing the raw `frf` array to the native routine without
        /// reordering it. Only the dimension triple is rearranged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DH_CMIF(int[] p, dcomplex[] frf, ref int flag, out double[] fltCMIF)
        {
            // The native routine receives the dimensions in the opposite order from `p`. For
            // example, `p` = {4, 2, 100} becomes `dims` = {100, 2, 4}.
            int[] dims = new int[] { p[2], p[1], p[0] };   // 維度順序反轉
            // The result holds `p[2]` * `p[0]` values. With the example above that is 100 * 4 =
            // 400, so the middle dimension is reduced away.
            fltCMIF = new double[dims[0] * dims[2]];
            VS_MIMO_mp_FCMIF(dims, frf, ref flag, fltCMIF);
            // On failure the output becomes an empty array rather than null, so callers can test
            // its `Length` as well as `flag`.
            if (flag != 0)
            {
                fltCMIF = new double[0];
            }
        }

        /// <summary>
        /// Managed indicator over `frf` laid out response-major (response, then excitation, then
        /// frequency fastest). It returns false with an empty array if any dimension is below 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean DH_MIF(int[] p, dcomplex[] frf, out double[] fltMIF)
        {
            // 時域 FRF dimension : Nresp * Nexc * Nfreq
            int Nresp = p[0];
            int Nexc = p[1];
            int Nfreq = p[2];

            double prodv;
            int ndx_pp;
            // All three counts must be at least 1. A zero count would otherwise give an empty
            // result that looks like success.
            if ((Nresp >= 1) && (Nexc >= 1) && (Nfreq >= 1) )
            {
                // One row per response, one column per frequency, matching the `ir` * `Nfreq` +
                // `i` write below.
                fltMIF = new double[Nresp * Nfreq];

                double modenum;
                double modeden;
                double auxnum;

                // Frequency is the inner loop and excitation the innermost, so each output cell
                // sums over every excitation at one response and one frequency.
                for (int ir = 0; ir < Nresp; ir++)
                {
                    for (int i = 0; i < Nfreq; i++)
                    {
                        modenum = 0.0;
                        modeden = 0.0;
                        for (int j = 0; j < Nexc; j++)
                        {
                            // Flat index for (response `ir`, excitation `j`, frequency `i`). With
                            // `Nexc` = 2 and `Nfreq` = 100, (1, 1, 5) maps to 200 + 100 + 5 = 305.
                            ndx_pp = ir * Nexc * Nfreq + j * Nfreq + i;
                            // `auxnum` is |H|², which accumulates into the denominator. Its square
                            // root |H| weights the real-part magnitude in the numerator.
                            auxnum = frf[ndx_pp].re * frf[ndx_pp].re + frf[ndx_pp].im * frf[ndx_pp].im;
                            modeden += auxnum;

                            // 取 MIF = |Hij|/||Hloc||
                            prodv = System.Math.Abs(frf[ndx_pp].re) * System.Math.Sqrt(auxnum);   // 實數為主
                            modenum += prodv;
                        }
                        // The ratio equals the sum of |Re H|·|H| over the sum of |H|². For a
                        // single excitation with H = 3+4i this is 3*5/25 = 0.6, that is |Re
                        // H|/|H|. If every H at this cell is zero the division gives NaN, since no
                        // floor is applied here.
                        fltMIF[ir * Nfreq + i] = modenum / modeden; // MIF matrix    : Nresp * Nfreq
                    }
                }
                return true;
            }
            else
            {
                // Invalid dimensions leave an empty array, and the false return value is the
                // signal to the caller.
                fltMIF = new double[0];
                return false;
            }
        }

        /// <summary>
        /// % -----------------------------------------------------------------
        /// % MMIF matrix calculator
        /// % -----------------------------------------------------------------
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean DH_MMIF(int[] p, dcomplex[] frf, out double[] fltMMIF)
        {
            // 傳入的 Matrix 各自切開來，各自直接相加起來當作 column vector

            // 時域 MMIF dimension : 1 * Nfreq (eg, Nresp * Nexc * Nfreq)
            // 頻域 MMIF dimension : 1 * Nline

            // 時域 FRF dimension : Nresp * Nexc * Nfreq
            int Nresp = p[0];
            int Nexc = p[1];
            int Nfreq = p[2];

            double modenum = 0;
            double modeden = 0;
            double auxnum;
            int ndx_pp;
            // Collapses the response dimension into a single curve. For each frequency, every
            // response whose total energy is not negligible contributes its own ratio of the sum
            // of |Im H|·|H| over the sum of |H|², and the contributions are added together. It
            // uses the imaginary part where `DH_MIF` uses the real part.
            if ((Nresp >= 1) && (Nexc >= 1) && (Nfreq >= 1))
            {
                fltMMIF = new double[Nfreq];

                for (int i = 0; i < Nfreq; i++)
                {
                    // Each frequency's sum starts from zero here because the response loop only
                    // adds to this cell.
                    fltMMIF[i] = 0;

                    for (int ir = 0; ir < Nresp; ir++)
                    {
                        // Both accumulators are reset per response, so each response's ratio is
                        // computed independently before being added.
                        modenum = 0.0;
                        modeden = 0.0;
                        for (int j = 0; j < Nexc; j++)
                        {
                            ndx_pp = ir * Nexc * Nfreq + j * Nfreq + i;
                            auxnum = frf[ndx_pp].re * frf[ndx_pp].re + frf[ndx_pp].im * frf[ndx_pp].im;
                            modeden += auxnum;

                            // 取 MIF = |Hij|/||Hloc||
                            modenum += System.Math.Abs(frf[ndx_pp].im) * System.Math.Sqrt(auxnum);
                        }
                        // A response with energy below 1e-20 at this frequency is skipped, which
                        // avoids dividing by a near-zero denominator. Such a response adds
                        // nothing. If all responses are skipped the value stays 0.
                        if (modeden < 1.0E-20) continue;

                        // The per-response ratios are summed. For example, two responses with
                        // ratios 0.8 and 0.5 give 1.3 at that frequency.
                        fltMMIF[i] += modenum / modeden; // 把 frf column 全部加起來(Nexc)
                    }
                    fltMMIF[i] += 0.0;  // MMIF matrix    : 1 * Nfreq
                }
                return true;
            }
            else
            {
                fltMMIF = new double[0];

                return false;
            }
        }

        //% -----------------------------------------------------------------
        //% SumFRF matrix calculator
        //% -----------------------------------------------------------------
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean DH_FRFSum(int[] p, dcomplex[] frf, out double[] fitsum)
        {
            // Indexing below uses `Nii` as the outer block and `Noo` as the middle, with frequency
            // varying fastest, matching the response-major layout of `DH_MIF`.
            int Nfreq = p[2];
            int Noo = p[1];
            int Nii = p[0];
            int nr = 0;

            // Any dimension below 1 produces an empty array and a false return value.
            if ((Nii >= 1) && (Noo >= 1) && (Nfreq >= 1))
            {
                fitsum = new double[Nfreq];

                double reSum, imSum;

                // For each frequency the complex values over both outer dimensions are summed
                // first, and only then is the magnitude taken, so entries with opposite phase
                // cancel.
                for (int i = 0; i < Nfreq; i++)
                {
                    imSum = 0;
                    reSum = 0;

                    for (int k = 0; k < Nii; k++)
                    {
                        for (int j = 0; j < Noo; j++)
                        {
                            nr = k * Noo * Nfreq + j * Nfreq + i;
                            reSum += frf[nr].re;
                            imSum += frf[nr].im;
                        }
                    }
                    fitsum[i] = reSum * reSum + imSum * imSum;
                    // The magnitude is divided by `Noo` only, not by `Nii`. Example with `Nii` = 1
                    // and `Noo` = 2: values 1+1i and 1-1i sum to 2+0i, and the magnitude 2 divided
                    // by 2 gives 1.
                    fitsum[i] = System.Math.Sqrt(fitsum[i]) / Noo;
                }
                return true;
            }
            else
            {
                fitsum = new double[0];
                return false;
            }
        }

        //% -----------------------------------------------------------------
        //% SAC matrix calculator
        //% -----------------------------------------------------------------
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DH_FRFSAC(int Noo, int Nff, dcomplex[] frf, dcomplex[] fitHij, out double[] SAC)
        {
            // Compares a measured and a fitted array row by row, with `Noo` rows of `Nff` points
            // each (point index varying fastest). Both arrays need at least `Noo` * `Nff` entries.
            // Non-positive counts or a null array produce an empty result.
            if ((Noo > 0) && (Nff > 0))
            {
                SAC = new double[Noo];

                double RE;
                double IM;

                int Nmod = Noo;
                double[] ys;    // sum(Noo)
                int nr;
                if ((frf != null) && (fitHij != null))
                {
                    // A new array starts at zero, so each `ys` entry can be accumulated with `+=`
                    // without explicit initialisation.
                    ys = new double[Nmod];

                    for (int ii = 0; ii < Nmod; ii++)
                    {
                        double REx = 0.0;
                        double IMx = 0.0;

                        for (int i = 0; i < Nff; i++)
                        {
                            nr = ii * Nff + i;
                            // `RE` and `IM` form the plain complex product of the two values, not
                            // a conjugate product. Its magnitude equals |frf|·|fit| regardless of
                            // phase.
                            RE = frf[nr].re * fitHij[nr].re - frf[nr].im * fitHij[nr].im;
                            IM = frf[nr].re * fitHij[nr].im + fitHij[nr].re * frf[nr].im;

                            // Squaring both parts and taking the square root gives that product
                            // magnitude, which is added to the row's running sum.
                            RE *= RE;
                            IM *= IM;
                            ys[ii] += System.Math.Sqrt(RE + IM);

                            // `REx` and `IMx` accumulate the squared magnitudes of the measured
                            // and fitted values, not their real and imaginary parts.
                            REx += (frf[nr].re * frf[nr].re + frf[nr].im * frf[nr].im);
                            IMx += (fitHij[nr].re * fitHij[nr].re + fitHij[nr].im * fitHij[nr].im);
                        }
                        // This gives (Σ|a||b|)² / (Σ|a|² · Σ|b|²). By Cauchy–Schwarz it lies
                        // between 0 and 1 and reaches 1 when the magnitudes are proportional.
                        // Example: magnitudes (1, 2) and (2, 4) give 10²/(5*20) = 1. A row that is
                        // all zero in either array divides by zero.
                        SAC[ii] = ys[ii] * ys[ii] / REx / IMx;
                    }
                }
                else
                {
                    SAC = new double[0];
                }
            }
            else
            {
                SAC = new double[0];
            }
        }

        /// <summary>
        /// `a1` supplies `oo`, `ff` and `nn`. `opt[0]`..`opt[1]` is an inclusive range whose length
        /// `i1` sets how many result groups come back. The method reorders `frf` for the native
        /// call, then regroups every output so that the range index varies slowest.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DH_POLYLSCF(int[] a1, dcomplex[] frf, double[] xx, int[] opt,
            double[] error, ref int flag, out double[] freq, out double[] damp, out dcomplex[] part,
            out dcomplex[] pole, out int[] stable)
        {
            int i1, ii200, oo, ff, nn;
            int[] j;
            dcomplex[] xyz1;   // pole
            dcomplex[] xyz3;   // Modal Participation factor
            double[] xyz5;  // frequency
            double[] xyz4;  // damping

            oo = a1[0];
            ff = a1[1];
            nn = a1[2];

            // Inclusive count, so `opt` = {10, 30} gives `i1` = 21. Each group holds `ii200` =
            // `opt[1]` * `oo` entries, for example 30 * 2 = 60. `pole` then has 21 * 60 = 1260
            // entries and `part` has 21 * 2 * 60 = 2520.
            i1 = opt[1] - opt[0] + 1;
            ii200 = opt[1] * oo;   //取模態所用

            j = new int[i1 * ii200];
            xyz3 = new dcomplex[i1 * oo * ii200];
            xyz1 = new dcomplex[i1 * ii200];
            xyz5 = new double[i1 * ii200];
            xyz4 = new double[i1 * ii200];

            // The input is read with `oo` outermost and `nn` fastest, then written with `nn`
            // outermost and `oo` fastest. For example, with `oo` = 2, `ff` = 3, `nn` = 4, element
            // (fi=1, ci=0, ri=2) moves from index 12 + 0 + 2 = 14 to index 2*6 + 0 + 1 = 13.
            dcomplex[] xyzFrf = new dcomplex[oo * ff * nn];
            for (int ri = 0; ri < nn; ri++)
            {
                for (int ci = 0; ci < ff; ci++)
                {
                    for (int fi = 0; fi < oo; fi++)
                    {
                        xyzFrf[ri * ff * oo + ci * oo + fi].re = frf[fi * ff * nn + ci * nn + ri].re;
                        xyzFrf[ri * ff * oo + ci * oo + fi].im = frf[fi * ff * nn + ci * nn + ri].im;
                    }
                }
            }

            // Element 0 of `xyz3` and `xyz1` is passed by reference. An empty `opt` range or a
            // zero `oo` would make these arrays empty, so the indexing throws before the call.
            // `xyz5` and `xyz4` receive the frequency and damping buffers in that order.
            VS_MIMO_mp_FPOLYMAX(a1, xyzFrf, xx, opt, error, ref flag, xyz5, xyz4, ref xyz3[0], ref xyz1[0], j);
            // Unlike `DH_CMIF`, failure here sets every output to null rather than to an empty
            // array, and no partial native results are copied out.
            if (flag != 0)
            {
                stable = null;
                part = null;
                pole = null;
                freq = null;
                damp = null;
                return;
            }

            stable = new int[i1 * ii200];
            part = new dcomplex[i1 * oo * ii200];
            pole = new dcomplex[i1 * ii200];
            freq = new double[i1 * ii200];
            damp = new double[i1 * ii200];
            // The native participation block has the range index `i2` varying fastest, then `i6`,
            // then `i5` slowest. The output reverses that so `i2` is slowest. Each range index's
            // entries therefore form one contiguous run of `oo` * `ii200` values.
            for (int i2 = 0; i2 < i1; i2++)
            {
                for (int i6 = 0; i6 < oo; i6++)
                {
                    for (int i5 = 0; i5 < ii200; i5++)
                    {
                        part[i2 * oo * ii200 + i6 * ii200 + i5] = xyz3[i5 * i1 * oo + i6 * i1 + i2];
                    }
                }
            }

            // The same regrouping for the four per-pole arrays. With `i1` = 21 and `ii200` = 60,
            // native index `i200`*21 + `i2` = 1 (`i2` = 1, `i200` = 0) lands at output index 1*60
            // + 0 = 60.
            for (int i2 = 0; i2 < i1; i2++)
            {
                for (int i200 = 0; i200 < ii200; i200++)
                {
                    pole[i2 * ii200 + i200] = xyz1[i200 * i1 + i2];
                    stable[i2 * ii200 + i200] = j[i200 * i1 + i2];
                    freq[i2 * ii200 + i200] = xyz5[i200 * i1 + i2];
                    damp[i2 * ii200 + i200] = xyz4[i200 * i1 + i2];
                }
            }
            
        }

        /// <summary>
        /// Prepares `frf` as an `nexc` × `nresp` grid, calls the native mode-shape routine, returns
        /// the fitted response in the caller's layout, and then replaces `vec`, `modalM` and
        /// `modalK` with the results of `ShapeToNormed.ShapeNormed`. The `modalM` and `modalK`
        /// values written by the native call are overwritten at the end.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DH_CALCSHAPE(int[] a2,
            dcomplex[] frf, double[] xx, dcomplex[] pole,
            double[] dbFreq, int nNormVary, int nRePos,
            ref int flag, out dcomplex[] vec,
            out double[] modalM, out double[] modalK, out dcomplex[] fit)
        {
            int nexc, nresp;
            int nn;
            dcomplex[] tempFrf, tempFrft;
            double[] dNormViby, dNormViby1, tempModalM, tempModalK, normedRe, normedIm;

            nexc = a2[0];
            nresp = a2[1];
            nn = a2[2];

            // `vec` is `nexc` * `nn` and `fit` is `nexc` * `nresp`. If either product is zero,
            // passing element 0 by reference below throws `IndexOutOfRangeException`.
            tempFrf = new dcomplex[nexc * nresp];
            tempFrft = new dcomplex[nexc * nresp];
            vec = new dcomplex[nexc * nn];
            fit = new dcomplex[nexc * nresp];
            modalM = new double[nn];
            modalK = new double[nn];

            // Transpose: the caller's `frf` has `nresp` varying fastest, while the native routine
            // receives `nexc` varying fastest. For example, with `nexc` = 2 and `nresp` = 3,
            // (i1=1, i2=2) moves from index 5 to index 2*2 + 1 = 5, and (i1=1, i2=0) moves from
            // index 3 to index 1.
            for (int i1 = 0; i1 < nexc; i1++)
            {
                for (int i2 = 0; i2 < nresp; i2++)
                {
                    tempFrf[i2 * nexc + i1] = frf[i1 * nresp + i2];
                }
            }

            VS_MIMO_mp_FMODESHAPE2(a2, tempFrf, xx, pole, ref flag, ref vec[0], modalM, modalK, ref tempFrft[0]);

            // On failure all four outputs become null and normalisation is skipped.
            if (flag != 0)
            {
                vec = null;
                modalK = null;
                modalM = null;
                fit = null;
                return;
            }

            // The inverse of the earlier transpose, so `fit` uses the same layout as the caller's
            // `frf`. It is done before normalisation, which never touches `fit`.
            for (int i1 = 0; i1 < nexc; i1++)
            {
                for (int i2 = 0; i2 < nresp; i2++)
                {
                    fit[i1 * nresp + i2] = tempFrft[i2 * nexc + i1];
                }
            }

            dNormViby = new double[nn * nexc];
            dNormViby1 = new double[nn * nexc];
            tempModalM = new double[nn];
            tempModalK = new double[nn];
            normedRe = new double[nn * nexc];
            normedIm = new double[nn * nexc];

            // Splits the raw complex shapes into separate real and imaginary arrays in the same
            // linear order, which is the form `ShapeToNormed.ShapeNormed` takes.
            for (int i = 0; i < nn * nexc; i++)
            {
                dNormViby[i] = vec[i].re;
                dNormViby1[i] = vec[i].im;
            }

            // Argument order matters: `nexc` and `nn` describe the layout of the split arrays, and
            // the last four arrays are preallocated outputs that are read back afterwards.
            ShapeToNormed.ShapeNormed(nNormVary, nexc, nn, nRePos, dNormViby, dNormViby1, dbFreq, normedRe, normedIm, tempModalM, tempModalK);

            // The normalised parts overwrite `vec` in place, so the caller never sees the raw
            // native shapes.
            for (int i = 0; i < nn * nexc; i++)
            {
                vec[i].re = normedRe[i];
                vec[i].im = normedIm[i];
            }

            // The modal values from normalisation replace those that the native call wrote into
            // `modalM` and `modalK`.
            for (int i = 0; i < nn; i++)
            {
                modalM[i] = tempModalM[i];
                modalK[i] = tempModalK[i];
            }
        }

        /// <summary>
        /// Same steps as `DH_CALCSHAPE`: transpose in, native call, transpose `fit` back, normalise
        /// `vec`, overwrite `modalM` and `modalK`. The only difference is the native entry point. A
        /// change to one method's layout handling usually has to be made in both.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DH_CALCSHAPEBANPU(int[] a2,
            dcomplex[] frf, double[] xx, dcomplex[] pole,
            double[] dbFreq, int nNormVary, int nRePos,
            ref int flag, out dcomplex[] vec,
            out double[] modalM, out double[] modalK, out dcomplex[] fit)
        {
            int nexc, nresp;
            int nn;
            dcomplex[] tempFrf, tempFrft;
            double[] dNormViby, dNormViby1, tempModalM, tempModalK, normedRe, normedIm;

            nexc = a2[0];
            nresp = a2[1];
            nn = a2[2];

            tempFrf = new dcomplex[nexc * nresp];
            tempFrft = new dcomplex[nexc * nresp];
            vec = new dcomplex[nexc * nn];
            fit = new dcomplex[nexc * nresp];
            modalM = new double[nn];
            modalK = new double[nn];

            for (int i1 = 0; i1 < nexc; i1++)
            {
                for (int i2 = 0; i2 < nresp; i2++)
                {
                    tempFrf[i2 * nexc + i1] = frf[i1 * nresp + i2];
                }
            }

            // Called with the same arguments and the same element-0-by-ref buffers as in
            // `DH_CALCSHAPE`.
            VS_MIMO_mp_FMODESHAPEBANPUD(a2, tempFrf, xx, pole, ref flag, ref vec[0], modalM, modalK, ref tempFrft[0]);

            // A nonzero flag nulls every output before any reordering or normalisation happens.
            if (flag != 0)
            {
                vec = null;
                modalK = null;
                modalM = null;
                fit = null;
                return;
            }

            for (int i1 = 0; i1 < nexc; i1++)
            {
                for (int i2 = 0; i2 < nresp; i2++)
                {
                    fit[i1 * nresp + i2] = tempFrft[i2 * nexc + i1];
                }
            }

            dNormViby = new double[nn * nexc];
            dNormViby1 = new double[nn * nexc];
            tempModalM = new double[nn];
            tempModalK = new double[nn];
            normedRe = new double[nn * nexc];
            normedIm = new double[nn * nexc];

            for (int i = 0; i < nn * nexc; i++)
            {
                dNormViby[i] = vec[i].re;
                dNormViby1[i] = vec[i].im;
            }

            ShapeToNormed.ShapeNormed(nNormVary, nexc, nn, nRePos, dNormViby, dNormViby1, dbFreq, normedRe, normedIm, tempModalM, tempModalK);

            for (int i = 0; i < nn * nexc; i++)
            {
                vec[i].re = normedRe[i];
                vec[i].im = normedIm[i];
            }

            for (int i = 0; i < nn; i++)
            {
                modalM[i] = tempModalM[i];
                modalK[i] = tempModalK[i];
            }
        }

        /// <summary>
        /// Abbreviated MAC is the MAC matrix of the first NM (≦Noo) mode shape vectors.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DH_MAC(int Nm, int Noo, dcomplex[] vec, out double[] mac)
        {
            int i, j, k;
            int nj, nk;
            double uacc1, uacc2, uacc3, uacc4;

            // `vec` holds `Nm` shapes of `Noo` entries each, stored shape by shape, so it needs at
            // least `Nm` * `Noo` values. Non-positive counts or a null `vec` give an empty matrix.
            if ((Nm > 0) && (Noo > 0) && (vec != null))
            {
                mac = new double[Nm * Nm];

                for (i = 0; i < Nm; i++)
                {
                    // The diagonal is set to 1 without computation, because only the upper
                    // triangle is evaluated and then mirrored.
                    mac[i * (Nm + 1)] = 1.0;
                    for (j = i + 1; j < Nm; j++)
                    {
                        uacc1 = uacc2 = uacc3 = uacc4 = 0.0;
                        for (k = 0; k < Noo; k++)
                        {
                            nj = i * Noo + k;
                            nk = j * Noo + k;
                            // `uacc1` and `uacc2` are the real part and the negated imaginary part
                            // of conj(a)·b. Squaring both gives |aᴴb|², so the sign convention of
                            // `uacc2` does not matter.
                            uacc1 += vec[nj].re * vec[nk].re + vec[nj].im * vec[nk].im;
                            uacc3 += vec[nj].re * vec[nj].re + vec[nj].im * vec[nj].im;
                            uacc4 += vec[nk].re * vec[nk].re + vec[nk].im * vec[nk].im;
                            uacc2 += vec[nj].im * vec[nk].re - vec[nj].re * vec[nk].im;
                        }
                        // Norms below 1e-20 are raised to that floor to avoid division by zero. An
                        // all-zero shape also has zero cross terms, so its MAC entries come out 0.
                        if (System.Math.Abs(uacc3) < 1.0E-20) uacc3 = 1.0E-20;
                        if (System.Math.Abs(uacc4) < 1.0E-20) uacc4 = 1.0E-20;

                        // |aᴴb|² / (|a|²|b|²), written to both halves. Example with real shapes a
                        // = (1, 0) and b = (1, 1): 1 / (1 * 2) = 0.5.
                        mac[i * Nm + j] = mac[j * Nm + i] = (uacc1 * uacc1 + uacc2 * uacc2) / uacc3 / uacc4;
                    }
                }
            }
            else
            {
                mac = new double[0];
            }
        }

        /// <summary>
        /// Abbreviated MSF is the MSF matrix of the first NM (≦Noo) mode shape vectors.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DH_MSF(int Nm, int Noo, dcomplex[] vec, out double[] msf)
        {
            int i, j, k;
            int nj, nk;
            double uacc3, uacc4;

            // Same input rules and shape-by-shape layout as `DH_MAC`.
            if ((Nm > 0) && (Noo > 0) && (vec != null))
            {
                msf = new double[Nm * Nm];
                for (i = 0; i < Nm; i++)
                {
                    // The diagonal is 1 by definition, and each off-diagonal pair is filled
                    // together below.
                    msf[i * (Nm + 1)] = 1.0;
                    for (j = i + 1; j < Nm; j++)
                    {
                        uacc3 = uacc4 = 0.0;
                        for (k = 0; k < Noo; k++)
                        {
                            nj = i * Noo + k;
                            nk = j * Noo + k;
                            uacc3 += vec[nj].re * vec[nj].re + vec[nj].im * vec[nj].im;
                            uacc4 += vec[nk].re * vec[nk].re + vec[nk].im * vec[nk].im;
                        }
                        if (System.Math.Abs(uacc3) < 1.0E-20) uacc3 = 1.0E-20;
                        if (System.Math.Abs(uacc4) < 1.0E-20) uacc4 = 1.0E-20;

                        // The matrix is reciprocal rather than symmetric: [i,j] = |vᵢ|²/|vⱼ|² and
                        // [j,i] is its inverse. Example: squared norms 4 and 1 give 4 and 0.25.
                        // The 1e-20 floor keeps a zero shape from dividing by zero.
                        msf[i * Nm + j] = uacc3 / uacc4;
                        msf[j * Nm + i] = uacc4 / uacc3;
                    }
                }
            }
            else
            {
                msf = new double[0];
            }
        }


        /// <summary>
        /// For each of `Nm` modes, returns the fraction of its `Noo` shape entries that pass a
        /// phase test against the mode's eigenvalue, so each result lies in [0, 1]. `refpos` must
        /// index an entry inside a shape. `freq` and `damp` need at least `Nm` values, and `vec`
        /// needs at least `Nm` * `Noo`.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DH_MOV(int Nm, int Noo, int refpos,
            dcomplex[] vec, double[] freq, double[] damp, out double[] mov)
        {
            int j, m;
            int[] ExMult;
            double[] normDenoVect, realFreqSq, imagFreqSq;
            double[] phaseTest, weight, movSum;

            double angularFreq;
            double[] realEigen;
            double[] imagEigen;
            double XX, YY;
            bool negRef;

            if ((Nm > 0) && (Noo > 0) && (vec != null) && (freq != null) && (damp != null) && (refpos >= 0) && (refpos < Noo))
            {
                mov = new double[Nm];
                realEigen = new double[Nm];
                imagEigen = new double[Nm];
                phaseTest = new double[Nm * Noo];
                weight = new double[Nm * Noo];
                movSum = new double[Nm];
                ExMult = new int[Nm * Noo];
                normDenoVect = new double[Nm];
                imagFreqSq = new double[Noo];
                realFreqSq = new double[Noo];

                for (m = 0; m < Nm; m++)
                {
                    // `damp` is divided by 100, so it is a percentage. Example: `freq` 10 and
                    // `damp` 2 give ω ≈ 62.83, real part ≈ −1.257, and imaginary part −√|ω² −
                    // 1.58| ≈ −62.82.
                    angularFreq = freq[m] * 2.0 * System.Math.PI;
                    realEigen[m] = -angularFreq * damp[m] / 100.0;
                    imagEigen[m] = -System.Math.Sqrt(System.Math.Abs(angularFreq * angularFreq - realEigen[m] * realEigen[m]));
                }

                // The sign of the reference entry's imaginary part decides the convention for the
                // whole mode. With a negative reference the stored value is conj(v²). Otherwise it
                // is −conj(v²), since v² = (X² − Y²) + 2XY·i.
                for (m = 0; m < Nm; m++)
                {
                    // reference position decides the sign
                    negRef = vec[m * Noo + refpos].im < 0.0;

                    for (j = 0; j < Noo; j++)
                    {
                        XX = vec[m * Noo + j].re;
                        YY = vec[m * Noo + j].im;
                        if (negRef)
                        {
                            imagFreqSq[j] = -2.0 * XX * YY;
                            realFreqSq[j] = XX * XX - YY * YY;
                        }
                        else
                        {
                            imagFreqSq[j] = 2.0 * XX * YY;
                            realFreqSq[j] = -(XX * XX - YY * YY);
                        }

                        // Every weight is 1, so `normDenoVect[m]` ends up equal to `Noo` and
                        // `mov[m]` is a plain count ratio.
                        weight[m * Noo + j] = 1.0;
                        normDenoVect[m] += weight[m * Noo + j];

                        // The test value combines the squared eigenvalue's real part (re² − im²)
                        // and cross term (re·im) with the stored squared entry. Only its sign is
                        // used below.
                        phaseTest[m * Noo + j] = -((realEigen[m] * realEigen[m] - imagEigen[m] * imagEigen[m]) * imagFreqSq[j]
                            - 2.0 * realEigen[m] * imagEigen[m] * realFreqSq[j]);
                    }
                }

                for (m = 0; m < Nm; m++)
                {
                    if (normDenoVect[m] < 1.0E-20) normDenoVect[m] = 1.0E-20;
                }

                for (m = 0; m < Nm; m++)
                {
                    for (j = 0; j < Noo; j++)
                    {
                        // Entries with a test value of zero or less count as 1.
                        ExMult[m * Noo + j] = (phaseTest[m * Noo + j] <= 0.0) ? 1 : 0;
                    }
                }

                for (m = 0; m < Nm; m++)
                {
                    for (j = 0; j < Noo; j++)
                    {
                        movSum[m] += weight[m * Noo + j] * ExMult[m * Noo + j];
                    }
                }

                for (m = 0; m < Nm; m++)
                {
                    // Example: with `Noo` = 4 and three entries passing, `mov` = 3/4 = 0.75.
                    mov[m] = movSum[m] / normDenoVect[m];
                }
            }
            else
            {
                mov = new double[0];
            }
        }

        /// <summary>
        /// Same formula as `DH_MIF` (sum of |Re H|·|H| over sum of |H|²), but it writes into a
        /// caller-supplied `fltMIF` of at least `Nii` * `Nff` values and allocates nothing. On
        /// invalid counts it returns false and leaves `fltMIF` unchanged. An all-zero cell yields
        /// NaN.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean CalcMIF(dcomplex[] Hij, int Nii, int Noo, int Nff, double[] fltMIF)
        {
            double prodv, V, D;
            int i, j, k;
            int ai;

            if ((Nii >= 1) && (Noo >= 1) && (Nff >= 1))
            {
                for (i = 0; i < Nii; i++)
                {
                    for (j = 0; j < Nff; j++)
                    {
                        V = 0.0;
                        D = 0.0;

                        for (k = 0; k < Noo; k++)
                        {
                            // The layout matches `DH_MIF`: `Nii` outermost, `Noo` in the middle,
                            // frequency fastest.
                            ai = i * Nff * Noo + k * Nff + j;
                            prodv = Hij[ai].re * Hij[ai].re + Hij[ai].im * Hij[ai].im;
                            D += prodv;

                            // 取 MIF = |Hij|/||Hloc||
                            prodv = Math.Abs(Hij[ai].re) * Math.Sqrt(prodv);   // 實數為主
                            V += prodv;
                        }
                        fltMIF[i * Nff + j] = V / D; // MIF matrix    : Nii * Nff
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Like `DH_FRFSum`, but it writes into a caller-supplied `fitsum` of at least `Nff` values
        /// and does not divide by `Noo`. Example: 1+1i and 1-1i give 2 here, where `DH_FRFSum` with
        /// `Noo` = 2 gives 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean ModalSum(dcomplex[] Hij, int Nii, int Noo, int Nff, double[] fitsum)
        {
            double V, D;
            int j, k, L;
            int ai;

            if ((Nii >= 1) && (Noo >= 1) && (Nff >= 1))
            {
                for (j = 0; j < Nff; j++)
                {
                    V = 0.0;
                    D = 0.0;

                    // The real and imaginary sums are taken in two separate passes over the same
                    // indices. The result is the same as one combined pass.
                    for (k = 0; k < Noo; k++)
                    {
                        for (L = 0; L < Nii; L++)
                        {
                            ai = L * Noo * Nff + k * Nff + j;
                            V += Hij[ai].re;
                        }
                    }
                    for (k = 0; k < Noo; k++)
                    {
                        for (L = 0; L < Nii; L++)
                        {
                            ai = L * Noo * Nff + k * Nff + j;
                            D += Hij[ai].im;
                        }
                    }
                    fitsum[j] = V * V + D * D;
                    fitsum[j] = Math.Sqrt(fitsum[j]);
                }
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// ２次元array, UMatrix(dim [0] for (0)0 1 ... nrows - 1、dim [1] for 0 1 ... ncols - 1)
        /// 
        /// C#為Row base
        /// http://msdn.microsoft.com/en-us/library/caa3t7fd%28v=vs.80%29.aspx
        /// http://msdn.microsoft.com/en-us/library/2yd9wwz4%28vs.80%29.aspx
        /// 
        /// FORTRAN為Column base
        /// http://msdn.microsoft.com/en-us/library/kw6wfxz7%28v=vs.80%29.aspx
        /// http://msdn.microsoft.com/en-us/library/kk8thw02%28v=vs.80%29.aspx
        /// 
        ///   Hij = U * Sigma *  W_conj_trans, where W is Vt
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DH_SVDbyFortran(int nrows, int ncols, double[][] Amatrix, double[][] Umatrix, double[][] Smatrix, double[][] Vmatrix)
        {
            // `Amatrix`, `Umatrix`, `Smatrix` and `Vmatrix` must already be allocated as
            // nrows×ncols, nrows×nrows, nrows×ncols and ncols×ncols jagged arrays. The method only
            // fills them and returns no status.
            int i, j;
            int[] p;
            double[] vsvd, vsvdNrow, vsvdMin, temp2;
            p = new int[2];
            p[0] = nrows;
            p[1] = ncols;
            // Packs row-major input into column-major order: element (i, j) goes to j*nrows + i.
            // For a 2×3 matrix, A[1][2] goes to index 2*2 + 1 = 5.
            vsvd = new double[nrows * ncols];   // transpose FOR FORTRAN
            for (i = 0; i < nrows; i++)
            {
                for (j = 0; j < ncols; j++)
                {
                    vsvd[(j * nrows + i)] = Amatrix[i][j];
                }
            }
            vsvdNrow = new double[nrows * nrows];
            vsvdMin = new double[nrows * ncols];    // rows * rank(cols)
            temp2 = new double[ncols * ncols];

            VS_MIMO_mp_FGESVD(p, vsvd, vsvdNrow, vsvdMin, temp2);
        
            // `U` is read back with stride `nrows`. This undoes the column-major packing into an
            // nrows×nrows result.
            for (i = 0; i < nrows; i++)
            {
                for (j = 0; j < nrows; j++)
                {
                    Umatrix[i][j] = vsvdNrow[j * nrows + i];
                }
            }
            // The singular-value buffer is read as a full nrows×ncols matrix with stride `nrows`,
            // not as a vector. The native routine must therefore have written it in that shape.
            for (i = 0; i < nrows; i++)
            {
                for (j = 0; j < ncols; j++)
                {
                    Smatrix[i][j] = vsvdMin[j * nrows + i];
                }
            }
            for (i = 0; i < ncols; i++)
            {
                for (j = 0; j < ncols; j++)
                {
                    // The read-back stride here is ncols, since V is ncols×ncols in column-major
                    // storage.
                    Vmatrix[i][j] = temp2[j * ncols + i];
                }
            }
        }

        /// <summary>
        /// call_eig_cmplx_general_nosym
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DH_EIGbyFortran(double[] amatrix, int ndimension,
            dcomplex[] dEIGvalue, dcomplex[] dEIGvectorL, dcomplex[] dEIGvectorR)
        {
            // `amatrix` is passed to the native call unchanged, so it must already be
            // column-major, unlike the jagged overload that transposes its input. Results go into
            // caller-allocated arrays, and eigenvector i occupies the contiguous run starting at i
            // * `ndimension`.
            int[] p;
            double[] EIGvalueReal, EIGvalueImag, dEIG_VectorLEFT, dEIG_VectorRIGHT;
            int i, j, comCon;

            p = new int[2];
            p[0] = ndimension;
            p[1] = ndimension;
            EIGvalueReal = new double[ndimension];
            EIGvalueImag = new double[ndimension];
            dEIG_VectorLEFT = new double[ndimension * ndimension];
            dEIG_VectorRIGHT = new double[ndimension * ndimension]; 

            VS_MIMO_mp_FGEEV(p, amatrix, EIGvalueReal, EIGvalueImag, dEIG_VectorLEFT, dEIG_VectorRIGHT);

            // Eigenvalue i is rebuilt from the two parallel arrays. An imaginary part within
            // ±1e-10 is treated as real when the vectors are decoded below.
            for (i = 0; i < ndimension; i++)
            {
                dEIGvalue[i].re = EIGvalueReal[i];
                dEIGvalue[i].im = EIGvalueImag[i];
            }

            // SECTION_1 : left eigenvectors
            comCon = 0;
            // `comCon` marks that index i is the second of a complex pair. Columns i and i+1 hold
            // the real and imaginary parts of the pair. The first index takes re = column i, im =
            // −column i+1, and the second reuses columns i−1 and i with the imaginary sign
            // reversed. Example: eigenvalues (real, complex, complex) use column 0 alone, then
            // columns 1 and 2 twice.
            for (i = 0; i < ndimension; i++)
            {
                if (comCon != 0)
                {
                    for (j = 0; j < ndimension; j++)
                    {
                        dEIGvectorL[i * ndimension + j].re = dEIG_VectorLEFT[(i - 1) * ndimension + j];
                        dEIGvectorL[i * ndimension + j].im = dEIG_VectorLEFT[i * ndimension + j];
                    }
                    comCon = 0;
                }
                else if ((EIGvalueImag[i] < 1.0E-10) && (EIGvalueImag[i] > -1.0E-10))
                {
                    for (j = 0; j < ndimension; j++)
                    {
                        dEIGvectorL[i * ndimension + j].re = dEIG_VectorLEFT[i * ndimension + j];
                        dEIGvectorL[i * ndimension + j].im = 0.0;
                    }
                }
                else
                {
                    // Reading column i+1 relies on complex eigenvalues arriving as adjacent
                    // entries, so a complex value in the last position has no partner column.
                    comCon = 1;
                    for (j = 0; j < ndimension; j++)
                    {
                        dEIGvectorL[i * ndimension + j].re = dEIG_VectorLEFT[i * ndimension + j];
                        dEIGvectorL[i * ndimension + j].im = -dEIG_VectorLEFT[(i + 1) * ndimension + j];
                    }
                }
            }

            // SECTION_2 : right eigenvectors
            comCon = 0;
            // The right eigenvectors use the opposite sign convention from the left ones: the
            // first of a pair takes +column i+1 as its imaginary part, and the second takes
            // −column i.
            for (i = 0; i < ndimension; i++)
            {
                if (comCon != 0)
                {
                    for (j = 0; j < ndimension; j++)
                    {
                        dEIGvectorR[i * ndimension + j].re = dEIG_VectorRIGHT[(i - 1) * ndimension + j];
                        dEIGvectorR[i * ndimension + j].im = -dEIG_VectorRIGHT[i * ndimension + j];
                    }
                    comCon = 0;
                }
                else if ((EIGvalueImag[i] < 1.0E-10) && (EIGvalueImag[i] > -1.0E-10))
                {
                    for (j = 0; j < ndimension; j++)
                    {
                        dEIGvectorR[i * ndimension + j].re = dEIG_VectorRIGHT[i * ndimension + j];
                        dEIGvectorR[i * ndimension + j].im = 0.0;
                    }
                }
                else
                {
                    comCon = 1;
                    for (j = 0; j < ndimension; j++)
                    {
                        dEIGvectorR[i * ndimension + j].re = dEIG_VectorRIGHT[i * ndimension + j];
                        dEIGvectorR[i * ndimension + j].im = dEIG_VectorRIGHT[(i + 1) * ndimension + j];
                    }
                }
            }
        }

        /// <summary>
        /// Accepts a row-major jagged matrix and transposes it before the call. Eigenvector i is
        /// returned as column i of the jagged outputs, `dEIGvectorL[j][i]`, rather than as a
        /// contiguous row. The pair decoding and sign conventions match the flat overload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DH_EIGbyFortran(int ndimension, double[][] amatrix, dcomplex[] dEIGvalue, dcomplex[][] dEIGvectorL,
            dcomplex[][] dEIGvectorR)
        {
            int[] p;
            double[] smatrix, dEIG_Value_Real, dEIG_Value_Imag, dEIG_VectorLEFT, dEIG_VectorRIGHT;
            int i, j, k, count;

            p = new int[2];
            p[0] = ndimension;
            p[1] = ndimension;

            smatrix = new double[ndimension * ndimension];

            // `k` runs sequentially while `smatrix[k]` takes `amatrix[j][i]`, so each original
            // column becomes a contiguous block. For n = 2 the buffer is {a00, a10, a01, a11}.
            k = 0;
            for (i = 0; i < ndimension; i++)
            {
                for (j = 0; j < ndimension; j++)
                {
                    smatrix[k] = amatrix[j][i];
                    k++;  // column base
                }
            }

            dEIG_Value_Real = new double[ndimension];
            dEIG_Value_Imag = new double[ndimension];
            dEIG_VectorLEFT = new double[ndimension * ndimension];
            dEIG_VectorRIGHT = new double[ndimension * ndimension];

            VS_MIMO_mp_FGEEV(p, smatrix, dEIG_Value_Real, dEIG_Value_Imag, dEIG_VectorLEFT, dEIG_VectorRIGHT);

            for (i = 0; i < ndimension; i++)
            {
                dEIGvalue[i].re = dEIG_Value_Real[i];
                dEIGvalue[i].im = dEIG_Value_Imag[i];
            }

            //--------------第一部份 : left eigenvectors
            count = 0;
            // `count` plays the same role as `comCon` in the other overload: it makes the next
            // index reuse the previous column as the real part and flip the sign of the imaginary
            // part.
            for (i = 0; i < ndimension; i++)
            {
                if (count != 0)
                {
                    for (j = 0; j < ndimension; j++)
                    {
                        dEIGvectorL[j][i].re = dEIG_VectorLEFT[(i - 1) * ndimension + j];
                        dEIGvectorL[j][i].im = dEIG_VectorLEFT[i * ndimension + j];
                    }
                    count = 0;
                }
                else if ((dEIG_Value_Imag[i] < 1.0E-10) && (dEIG_Value_Imag[i] > -1.0E-10))
                {
                    for (j = 0; j < ndimension; j++)
                    {
                        dEIGvectorL[j][i].re = dEIG_VectorLEFT[i * ndimension + j];
                        dEIGvectorL[j][i].im = 0.0;
                    }
                }
                else
                {
                    count = 1;
                    for (j = 0; j < ndimension; j++)
                    {
                        dEIGvectorL[j][i].re = dEIG_VectorLEFT[i * ndimension + j];
                        dEIGvectorL[j][i].im = -dEIG_VectorLEFT[(i + 1) * ndimension + j];
                    }
                }
            }
            //-------------------第一部份結束

            //-------------------第二部分 : right eigenvectors
            count = 0;
            // As with the left vectors, the first of a complex pair keeps +column i+1 and the
            // second negates it, which is the reverse of the left-vector signs.
            for (i = 0; i < ndimension; i++)
            {
                if (count != 0)
                {
                    for (j = 0; j < ndimension; j++)
                    {
                        dEIGvectorR[j][i].re = dEIG_VectorRIGHT[(i - 1) * ndimension + j];
                        dEIGvectorR[j][i].im = -dEIG_VectorRIGHT[i * ndimension + j];
                    }
                    count = 0;
                }
                else if ((dEIG_Value_Imag[i] < 1.0E-10) && (dEIG_Value_Imag[i] > -1.0E-10))
                {
                    for (j = 0; j < ndimension; j++)
                    {
                        dEIGvectorR[j][i].re = dEIG_VectorRIGHT[i * ndimension + j];
                        dEIGvectorR[j][i].im = 0.0;
                    }
                }
                else
                {
                    count = 1;
                    for (j = 0; j < ndimension; j++)
                    {
                        dEIGvectorR[j][i].re = dEIG_VectorRIGHT[i * ndimension + j];
                        dEIGvectorR[j][i].im = dEIG_VectorRIGHT[(i + 1) * ndimension + j];
                    }
                }
            }
            //------------------------------第二部分結束

        }
    }
}
