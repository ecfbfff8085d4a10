/*
 * Runs one fitting job through a native routine, exchanging data with a calling process through
 * serialized files in the temp folder. Calculate reads the response data, the x values and an
 * optional parameter array, deleting each file right after reading it, and checks the array sizes
 * against the dimensions. PMCalc reorders the response data into the layout the native call takes,
 * runs it, and transposes the outputs back. The outcome, flag included, goes into one result file,
 * so a failed native run yields a result with Flag set and null arrays.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Algorithm;
using ZalneBex;
using ObdeVio;

namespace DHPolyMaxCalc
{
    public class PolyMax
        :MarshalByRefObject
    {
        /// <summary>
        /// Every output array must be allocated by the caller before the call; PMCalc treats a
        /// nonzero flag on return as failure.
        /// </summary>
        [DllImport("PolymaxDll.dll", EntryPoint = "VS_MIMO_mp_FPOLYMAX", CallingConvention = CallingConvention.Cdecl, CharSet=CharSet.Unicode)]
        public static extern void VS_MIMO_mp_FPOLYMAX(
            int[] a1, dcomplex[] frf,
            double[] xx, int[] opt,
            double[] error, ref int flag,
            double[] freq,
            double[] damp,
            ref dcomplex part, ref dcomplex pole,
            int[] stable);

        /// <summary>
        /// Sizes all buffers from a1 and opt, calls the native routine on a reordered copy of frf,
        /// and on success returns the outputs regrouped so each of the nb blocks holds nn
        /// consecutive entries; on failure every out array is null.
        /// </summary>
        private static void PMCalc(int[] a1, dcomplex[] frf, double[] xx, int[] opt,
            double[] error, ref int flag, out double[] freq, out double[] damp,
            out dcomplex[] part, out dcomplex[] pole, out int[] stable)
        {
            int i, j, k;
            int nii = a1[0];
            int noo = a1[1];
            int nff = a1[2];
            // With the defaults opt = {4, 50, 1} and one input: nb = 50 - 4 + 1 = 47, nn = 50, nbm
            // = 2350.
            int nb = opt[1] - opt[0] + 1;
            int nn = opt[1] * nii;
            int nbm = nb * nn;
            int[] tmpstable = new int[nbm];
            dcomplex[] tmppart = new dcomplex[nbm * nii];
            dcomplex[] tmppole = new dcomplex[nbm];
            double[] tmpfreq = new double[nbm];
            double[] tmpdamp = new double[nbm];

            dcomplex[] H = new dcomplex[nii * noo * nff];
            // frf is ordered input, output, frequency; H is ordered frequency, output, input. With
            // noo = 360, nii = 1 and nff = 1201, i = 0, j = 2, k = 5 moves frf[2407] to H[1802].
            for (i = 0; i < nii; i++)
                for (j = 0; j < noo; j++)
                    for (k = 0; k < nff; k++)
                        H[k * noo * nii + j * nii + i] = frf[i * noo * nff + j * nff + k];
            try
            {
                // Only a reference to the first element of tmppart and tmppole is passed, so both
                // buffers are fully sized beforehand from nbm.
                VS_MIMO_mp_FPOLYMAX(a1, H, xx, opt, error, ref flag, tmpfreq, tmpdamp,
                    ref tmppart[0], ref tmppole[0], tmpstable);
            }
            catch (Exception e)
            {
                // A thrown call is folded into the same nonzero flag path as a native failure.
                flag = 1;
                Utility.WriteLog(string.Format("DHPolyMaxCalc.PMCalc Failed\t{0}\r\n{1}", e.Message, e.StackTrace), Utility.LogLevel.Fatal);
            }

            H = null;

            if (flag != 0)
            {
                stable = null;
                part = null;
                pole = null;
                freq = null;
                damp = null;
                return;
            }

            stable = new int[nbm];
            part = new dcomplex[nbm * nii];
            pole = new dcomplex[nbm];
            freq = new double[nbm];
            damp = new double[nbm];

            // The native output has the nb index varying fastest; this regroups it by nb. With nb
            // = 47 and nn = 50, entry i = 2, j = 3 moves from 143 to 103.
            for (i = 0; i < nb; i++)
                for (j = 0; j < nn; j++)
                {
                    stable[i * nn + j] = tmpstable[j * nb + i];
                    pole[i * nn + j] = tmppole[j * nb + i];
                    freq[i * nn + j] = tmpfreq[j * nb + i];
                    damp[i * nn + j] = tmpdamp[j * nb + i];
                }

            tmpstable = null;
            tmppole = null;
            tmpfreq = null;
            tmpdamp = null;

            // part has an extra nii dimension: native order is k, j, i with i fastest; the result
            // is i, j, k with k fastest.
            for (i = 0; i < nb; i++)
                for (j = 0; j < nii; j++)
                    for (k = 0; k < nn; k++)
                        part[i * nii * nn + j * nn + k] = tmppart[k * nii * nb + j * nb + i];

            tmppart = null;
        }

        public static void Calculate()
        {
            try
            {
                int Nii = 1;
                int Noo = 360;
                int Nff = 1201;
                int flag = 0;
                // Defaults used when no parameter file is read; the parameter file replaces all of
                // them.
                int[] opt = { 4, 50, 1 };
                double[] error = { 10.0, 1.0, 5.0, 2.0 };

                double[] xData = null;
                double[] parameters = null;
                dcomplex[] frf = null;
                string filename;
                string currentPath = Path.GetTempPath();
                filename = Path.Combine(currentPath, "Pm_y-Data.dHat");
                ReadData(filename, out frf);
                File.Delete(filename);

                filename = Path.Combine(currentPath, "Pm_x-Data.dHat");
                ReadData(filename, out xData);
                File.Delete(filename);

                filename = Path.Combine(currentPath, "Pm_p-Data.dHat");
                ReadData(filename, out parameters);
                File.Delete(filename);

                // The parameter array holds Nii, Noo, Nff, then opt's three values, then the four
                // error values from index 6, so it needs at least ten entries, or Array.Copy
                // throws and the outer catch logs it without writing a result. The double-to-int
                // casts truncate.
                if (parameters != null)
                {
                    Nii = (int)parameters[0];
                    Noo = (int)parameters[1];
                    Nff = (int)parameters[2];
                    opt[0] = (int)parameters[3];
                    opt[1] = (int)parameters[4];
                    opt[2] = (int)parameters[5];
                    Array.Copy(parameters, 6, error, 0, 4);
                }

                // A null frf or xData throws here and ends in the outer catch; a size mismatch
                // returns early, so in either case no result file is written.
                if (frf.Length != Nii * Noo * Nff)
                {
                    Utility.WriteLog(
                        string.Format("DHPolyMaxCalc.Calculate Error: frf.Length({0}) != Nii * Noo * Nff({1})",
                            frf.Length, Nii * Noo * Nff), Utility.LogLevel.Fatal);
                    return;
                }
                if (xData.Length != Nff)
                {
                    Utility.WriteLog(
                        string.Format("DHPolyMaxCalc.Calculate Error: xData.Length({0}) != Nff({1})", xData.Length, Nff),
                        Utility.LogLevel.Fatal);
                    return;
                }

                int nb = opt[1] - opt[0] + 1;
                int nn = opt[1] * Nii;

                int[] stable = null;
                dcomplex[] polyPart = null;
                dcomplex[] polyPole = null;
                double[] freq = null;
                double[] damp = null;

                // a1 carries the three dimensions, two fixed values, then nb and nn, which PMCalc
                // recomputes independently from the same opt.
                int[] a1 = { Nii, Noo, Nff, 3, 4, nb, nn };

                PMCalc(a1, frf, xData, opt, error, ref flag, out freq, out damp,
                    out polyPart, out polyPole, out stable);

                WriteData(Path.Combine(currentPath, "Pm_r-Data.dHat"), flag, stable, freq, damp, polyPart, polyPole);

                xData = null;
                parameters = null;
                frf = null;
                stable = null;
                polyPart = null;
                polyPole = null;
                freq = null;
                damp = null;
            }
            catch (Exception exp)
            {
                Utility.WriteLog(exp.Message + "\n" + exp.StackTrace, Utility.LogLevel.Fatal);
            }
        }

        private static void ReadData<T>(string filename, out T[] data)
        {
            // The as cast yields null when the deserialized object is not an array of T.
            data = Utility.BinaryDeserialize(filename) as T[];
        }

        private static void WriteData(string filename, int flag, int[] stable,
                                        double[] freq, double[] damp,
                                        dcomplex[] part, dcomplex[] pole)
        {
            ZalneBex.PolyMaxResult pmResult = new PolyMaxResult();
            pmResult.Flag = flag;
            pmResult.Stable = stable;
            pmResult.Freq = freq;
            pmResult.Damp = damp;
            pmResult.Part = part;
            pmResult.Pole = pole;

            Utility.BinarySerialize(filename, pmResult);
        }
    }

    internal class Program
    {
        /// <summary>
        /// Calculate logs its own exceptions; the empty catch keeps anything else from ending the
        /// process with an unhandled exception.
        /// </summary>
        private static void Main(string[] args)
        {
            try
            {
                PolyMax.Calculate();
            }
            catch
            {
            }
        }
    }
}
