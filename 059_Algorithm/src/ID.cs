/*
 * Reads sampled signals from text files and splits them into windowed FFT frames. It then compares
 * each response channel with a reference channel, giving averaged spectra, cross-spectrum phase
 * and amplitude ratios for each frequency line. CalcFFTSpectrum keeps the lowest nFFT*100/256+1
 * lines of each frame; CalcRefFFTAveSpec averages several references, and CalcALLSpec combines one
 * reference and one response spectrum of equal shape into an 11-row table. GetFreqDampMagPha takes
 * one line (a node mark), converts it to Hz, estimates damping from the reference amplitude with
 * CalDamp, and gathers rows 8 and 9 across channels; CalcNodeMark and FindPeakPos locate such
 * lines near given base frequencies. The examples show the needed order: load, build slot 0 from
 * the references, fill the other slots from CalcALLSpec, flatten rows 8 and 9, then call
 * GetFreqDampMagPha. Apart from the class constant no state is shared; nhalfspecline and nAvgtimes
 * travel through ref parameters.
 */
using System;
using System.IO;

namespace Algorithm {

    /// <summary>
    ///Access to files and data processing algorithms
    /// </summary>
    public class ID
    {
        /// <summary>
        /// Tolerance below which two neighbouring samples count as flat; FindPeakPos uses it only
        /// to skip a flat run before the first peak is found.
        /// </summary>
        private const double EPS_PEAKVALLY = 1e-16;
        /// <summary>
        /// Read file
        /// </summary>
        /// <param name="sname">File path</param>
        /// <param name="pdata">Data buffer</param>
        /// <param name="ncount">Buffer size</param>
        public static void readdatafromfile(string sname, double[] pdata, int ncount)
        {
            string tempstr;
            int count = 1;
            // Lines are parsed with the current culture, the same one writedatatofile formats
            // with, so a file written and read on one machine round-trips.
            StreamReader sr = new StreamReader(sname);
            tempstr = sr.ReadLine();
            // The first line is read before the loop and always lands in slot 0; a missing or
            // unparsable line leaves 0 there, because TryParse sets its out value to 0 on failure.
            double.TryParse(tempstr, out pdata[0]);
            while ((tempstr = sr.ReadLine()) != null)
            {
                // Stops after ncount values, so a longer file is truncated; a shorter file leaves
                // the remaining slots of pdata as they were, which is zeros for a fresh array.
                if (count >= ncount)
                    break;
                // A non-numeric line does not throw; it becomes 0 and still uses up a slot.
                double.TryParse(tempstr, out pdata[count]);
                count++;
            }
            sr.Close();
        }

        /// <summary>
        /// Write file
        /// </summary>
        /// <param name="sname">Path to write file</param>
        /// <param name="pdata">Data to be written</param>
        /// <param name="biscontinue">Whether to append or overwrite</param>
        public static void writedatatofile(string sname, double[] pdata, bool biscontinue = false)
        {
            // biscontinue true appends to an existing file and false replaces it; each value goes
            // on its own line so readdatafromfile can read it back line by line.
            StreamWriter sw = new StreamWriter(sname, biscontinue);
            foreach (double i in pdata)
            {
                sw.WriteLine(i);
            }
            sw.Close();
        }

        /// <summary>
        /// Write file
        /// </summary>
        /// <param name="sname">Path to write file</param>
        /// <param name="pdata">Data to be written</param>
        /// <param name="biscontinue">Whether to append or overwrite</param>
        public static void writedatatofile(string sname, float[] pdata, bool biscontinue = false)
        {
            // Same one-value-per-line layout as the double overload, using float formatting.
            StreamWriter sw = new StreamWriter(sname, biscontinue);
            foreach (float i in pdata)
            {
                sw.WriteLine(i);
            }
            sw.Close();
        }

        /// <summary>
        /// Example
        /// </summary>
        public static void example()
        {
            // 34 input files; all hold 16384 samples except indices 9 to 13, which hold 8192, and
            // each buffer below is sized to match.
            int[] nDataCount = new int[34];
            for (var i = 0; i < 34; i++)
            {
                nDataCount[i] = 16384;
            }
            for (var i = 9; i <= 13; i++)
            {
                nDataCount[i] = 8192;
            }

            double[][] ndbPreLoadData = new double[34][];
            for (var i = 0; i < 34; i++)
            {
                ndbPreLoadData[i] = new double[nDataCount[i]];
            }

            string temp;
            for (var i = 0; i < 34; i++)
            {
                // Files are numbered from 1, so slot i reads file i+1.
                temp = "E:\\IDyanzheng\\" + (i + 1).ToString() + ".txt";
                readdatafromfile(temp, ndbPreLoadData[i], nDataCount[i]);
            }

            int nhalfspecline = 0;
            int nAvgtimes = 0;
            float[] realtmp, imagtmp;
            // 28 result tables: slot 0 for the reference average, then 3 from the first group and
            // 6×4 from the later groups (1+3+24 = 28).
            float[][][] ndata = new float[28][][];
            int nindex = 1;

            // References sit at file indices 3, 8, 13, 18, 23, 28 and 33 (3+5t); they are averaged
            // together into ndata[0].
            float[][] sdata = new float[7][];
            for (var t = 0; t < 7; t++)
            {
                sdata[t] = new float[nDataCount[3 + 5 * t]];
                for (var u = 0; u < nDataCount[3 + 5 * t]; u++)
                {
                    sdata[t][u] = (float)ndbPreLoadData[3 + 5 * t][u];
                }
            }
            // With nFFT 1024 every table row has 1024*100/256+1 = 401 lines.
            ndata[0] = CalcRefFFTAveSpec(sdata, 7, 1024, WIN_TYPE.WIN_TYPE_RECTANGLE, AVERAGE_TYPE.AVERAGE_MODE_LINEAR, 0);

            float[] data = new float[nDataCount[3]];
            for (var v = 0; v < nDataCount[3]; v++)
            {
                data[v] = (float)ndbPreLoadData[3][v];
            }
            // The spectrum of file 3 is the reference for files 0 to 2. Each CalcFFTSpectrum call
            // overwrites nhalfspecline and nAvgtimes, so CalcALLSpec receives the values from the
            // latest response spectrum.
            dcomplex[] ptimedata = CalcFFTSpectrum(data, 1024, WIN_TYPE.WIN_TYPE_RECTANGLE, 0, ref nhalfspecline, ref nAvgtimes, out realtmp, out imagtmp);

            for (var w = 0; w < 3; w++)
            {
                float[] data2 = new float[nDataCount[w]];
                for (var x = 0; x < nDataCount[w]; x++)
                {
                    data2[x] = (float)ndbPreLoadData[w][x];
                }
                dcomplex[] pnorefdata = CalcFFTSpectrum(data2, 1024, WIN_TYPE.WIN_TYPE_RECTANGLE, 0, ref nhalfspecline, ref nAvgtimes, out realtmp, out imagtmp);
                ndata[nindex] = CalcALLSpec(ptimedata, pnorefdata, nhalfspecline, nAvgtimes, WIN_TYPE.WIN_TYPE_RECTANGLE, AVERAGE_TYPE.AVERAGE_MODE_LINEAR);
                nindex++;
            }

            // Group y uses reference file 8+5y together with files 4+5y to 7+5y; for example y = 0
            // pairs file 8 with files 4 to 7.
            for (var y = 0; y < 6; y++)
            {
                data = new float[nDataCount[3 + 5 * (y + 1)]];
                for (var z = 0; z < nDataCount[3 + 5 * (y + 1)]; z++)
                {
                    data[z] = (float)ndbPreLoadData[3 + 5 * (y + 1)][z];
                }
                ptimedata = CalcFFTSpectrum(data, 1024, WIN_TYPE.WIN_TYPE_RECTANGLE, 0, ref nhalfspecline, ref nAvgtimes, out realtmp, out imagtmp);

                for (var nfileindex = 4 + 5 * y; nfileindex < 8 + 5 * y; nfileindex++)
                {
                    float[] data2 = new float[nDataCount[nfileindex]];
                    for (var nsample = 0; nsample < nDataCount[nfileindex]; nsample++)
                    {
                        data2[nsample] = (float)ndbPreLoadData[nfileindex][nsample];
                    }
                    dcomplex[] pnorefdata = CalcFFTSpectrum(data2, 1024, WIN_TYPE.WIN_TYPE_RECTANGLE, 0, ref nhalfspecline, ref nAvgtimes, out realtmp, out imagtmp);
                    ndata[nindex] = CalcALLSpec(ptimedata, pnorefdata, nhalfspecline, nAvgtimes, WIN_TYPE.WIN_TYPE_RECTANGLE, AVERAGE_TYPE.AVERAGE_MODE_LINEAR);
                    nindex++;
                }
            }

            int nNodeMark = 51;
            // Flattened channel by channel: channel c, line k sits at c*nhalfspecline+k, the
            // layout GetFreqDampMagPha indexes with.
            float[] pZiHuPuAmp = new float[28 * nhalfspecline];
            float[] pZiHuPuPha = new float[28 * nhalfspecline];
            for (var nchan = 0; nchan < 28; nchan++)
            {
                for (var cs = 0; cs < nhalfspecline; cs++)
                {
                    // Row 8 is the local amplitude ratio and row 9 the matching cross phase from
                    // CalcALLSpec; for slot 0 these rows come from CalcRefFFTAveSpec and are
                    // constant 1 and 0.
                    pZiHuPuAmp[nchan * nhalfspecline + cs] = ndata[nchan][8][cs];
                    pZiHuPuPha[nchan * nhalfspecline + cs] = ndata[nchan][9][cs];
                }
                temp = "E:\\IDyanzheng\\dbDatafiveCsharp" + (nchan + 1).ToString() + ".txt";
                // Row 5, the cross-spectrum phase in degrees, is written for each channel into a
                // file numbered from 1.
                writedatatofile(temp, ndata[nchan][5], false);
            }

            float fs = 1000f;
            float freq = 0f;
            float damp = 0f;
            float[] sharpamp, sharppha;
            // The reference's mean amplitude (row 2 of slot 0) drives the damping estimate;
            // bisnorm true scales the gathered amplitudes so the largest becomes 1. The outputs
            // are not written out here.
            GetFreqDampMagPha(ndata[0][2], pZiHuPuAmp, pZiHuPuPha, 28, nhalfspecline, nNodeMark, fs, ref freq, ref damp, out sharpamp, out sharppha, true);
        }

        /// <summary>
        /// Example
        /// </summary>
        public static void example1()
        {
            // 28 files of 307200 samples: even indices are references and each odd index is the
            // response paired with the reference just before it, giving 14 pairs.
            int nfile = 28;
            int[] nDataCount = new int[nfile];
            for (var c = 0; c < nfile; c++)
            {
                nDataCount[c] = 307200;
            }

            double[][] ndbPreLoadData = new double[nfile][];
            for (var e = 0; e < nfile; e++)
            {
                ndbPreLoadData[e] = new double[nDataCount[e]];
            }

            string temp;
            for (var h = 0; h < nfile; h++)
            {
                temp = "E:\\IDCsharp\\" + h.ToString() + ".txt";
                readdatafromfile(temp, ndbPreLoadData[h], nDataCount[h]);
            }

            int nhalfspecline = 0;
            int nAvgtimes = 0;
            float[] realtmp, imagtmp;
            int nMatch = 15;
            // 15 slots: the average of all 14 references in slot 0, then one CalcALLSpec table per
            // pair in slots 1 to 14.
            float[][][] ndata = new float[nMatch][][];
            int nindex = 1;
            int nref = 14;

            float[][] sdata = new float[nref][];
            for (var v = 0; v < nref; v++)
            {
                sdata[v] = new float[nDataCount[2 * v]];
                for (var w = 0; w < nDataCount[2 * v]; w++)
                {
                    sdata[v][w] = (float)ndbPreLoadData[2 * v][w];
                }
            }

            // 16384-point frames give 6401 lines and 307200/16384 = 18 whole frames; integer
            // division drops the remaining 12288 samples.
            int nFFT = 16384;
            ndata[0] = CalcRefFFTAveSpec(sdata, nref, nFFT, WIN_TYPE.WIN_TYPE_RECTANGLE, AVERAGE_TYPE.AVERAGE_MODE_LINEAR, 0);

            for (var y = 0; y < nref; y++)
            {
                float[] refdata = new float[nDataCount[2 * y]];
                for (var z = 0; z < nDataCount[2 * y]; z++)
                {
                    refdata[z] = (float)ndbPreLoadData[2 * y][z];
                }
                dcomplex[] ptimedata = CalcFFTSpectrum(refdata, nFFT, WIN_TYPE.WIN_TYPE_RECTANGLE, 0, ref nhalfspecline, ref nAvgtimes, out realtmp, out imagtmp);

                float[] norefdata = new float[nDataCount[2 * y + 1]];
                for (var aa = 0; aa < nDataCount[2 * y + 1]; aa++)
                {
                    norefdata[aa] = (float)ndbPreLoadData[2 * y + 1][aa];
                }
                dcomplex[] pnorefdata = CalcFFTSpectrum(norefdata, nFFT, WIN_TYPE.WIN_TYPE_RECTANGLE, 0, ref nhalfspecline, ref nAvgtimes, out realtmp, out imagtmp);
                ndata[nindex] = CalcALLSpec(ptimedata, pnorefdata, nhalfspecline, nAvgtimes, WIN_TYPE.WIN_TYPE_RECTANGLE, AVERAGE_TYPE.AVERAGE_MODE_LINEAR);
                nindex++;
            }

            // With fs 5120 and 6401 lines each line spans 5120/6400/2.56 = 0.3125 Hz, which equals
            // fs/nFFT.
            float fs = 5120f;
            float freq = 0f;
            float damp = 0f;
            float[] sharpamp, sharppha;
            float[] pZiHuPuAmp = new float[nMatch * nhalfspecline];
            float[] pZiHuPuPha = new float[nMatch * nhalfspecline];
            for (var dc = 0; dc < nMatch; dc++)
            {
                for (var de = 0; de < nhalfspecline; de++)
                {
                    pZiHuPuAmp[dc * nhalfspecline + de] = ndata[dc][8][de];
                    pZiHuPuPha[dc * nhalfspecline + de] = ndata[dc][9][de];
                }
            }

            int nNodeMark = 126;
            // bisnorm false keeps the raw amplitude ratios; freq and damp are overwritten by every
            // call.
            GetFreqDampMagPha(ndata[0][2], pZiHuPuAmp, pZiHuPuPha, nMatch, nhalfspecline, nNodeMark, fs, ref freq, ref damp, out sharpamp, out sharppha, false);
            temp = "E:\\IDCsharp\\sharpamp126.txt";
            writedatatofile(temp, sharpamp, false);
            temp = "E:\\IDCsharp\\sharppha126.txt";
            writedatatofile(temp, sharppha, false);

            nNodeMark = 493;
            GetFreqDampMagPha(ndata[0][2], pZiHuPuAmp, pZiHuPuPha, nMatch, nhalfspecline, nNodeMark, fs, ref freq, ref damp, out sharpamp, out sharppha, false);
            temp = "E:\\IDCsharp\\sharpamp493.txt";
            writedatatofile(temp, sharpamp, false);
            temp = "E:\\IDCsharp\\sharppha493.txt";
            writedatatofile(temp, sharppha, false);

            nNodeMark = 1116;
            GetFreqDampMagPha(ndata[0][2], pZiHuPuAmp, pZiHuPuPha, nMatch, nhalfspecline, nNodeMark, fs, ref freq, ref damp, out sharpamp, out sharppha, false);
            temp = "E:\\IDCsharp\\sharpamp1116.txt";
            writedatatofile(temp, sharpamp, false);
            temp = "E:\\IDCsharp\\sharppha1116.txt";
            writedatatofile(temp, sharppha, false);
        }

        /// <summary>
        /// Example
        /// </summary>
        public static void example2()
        {
            // Same inputs and pairing as example1; only the frame length and node mark differ.
            int nfile = 28;
            int[] nDataCount = new int[nfile];
            for (var c = 0; c < nfile; c++)
            {
                nDataCount[c] = 307200;
            }

            double[][] ndbPreLoadData = new double[nfile][];
            for (var e = 0; e < nfile; e++)
            {
                ndbPreLoadData[e] = new double[nDataCount[e]];
            }

            string temp;
            for (var h = 0; h < nfile; h++)
            {
                temp = "E:\\IDCsharp\\" + h.ToString() + ".txt";
                readdatafromfile(temp, ndbPreLoadData[h], nDataCount[h]);
            }

            int nhalfspecline = 0;
            int nAvgtimes = 0;
            float[] realtmp, imagtmp;
            int nMatch = 15;
            float[][][] ndata = new float[nMatch][][];
            int nindex = 1;
            int nref = 14;

            float[][] sdata = new float[nref][];
            for (var v = 0; v < nref; v++)
            {
                sdata[v] = new float[nDataCount[2 * v]];
                for (var w = 0; w < nDataCount[2 * v]; w++)
                {
                    sdata[v][w] = (float)ndbPreLoadData[2 * v][w];
                }
            }

            // 2048-point frames give 801 lines of 5120/800/2.56 = 2.5 Hz each, and 307200/2048 =
            // 150 frames per channel.
            int nFFT = 2048;
            ndata[0] = CalcRefFFTAveSpec(sdata, nref, nFFT, WIN_TYPE.WIN_TYPE_RECTANGLE, AVERAGE_TYPE.AVERAGE_MODE_LINEAR, 0);

            for (var y = 0; y < nref; y++)
            {
                float[] refdata = new float[nDataCount[2 * y]];
                for (var z = 0; z < nDataCount[2 * y]; z++)
                {
                    refdata[z] = (float)ndbPreLoadData[2 * y][z];
                }
                dcomplex[] ptimedata = CalcFFTSpectrum(refdata, nFFT, WIN_TYPE.WIN_TYPE_RECTANGLE, 0, ref nhalfspecline, ref nAvgtimes, out realtmp, out imagtmp);

                float[] norefdata = new float[nDataCount[2 * y + 1]];
                for (var aa = 0; aa < nDataCount[2 * y + 1]; aa++)
                {
                    norefdata[aa] = (float)ndbPreLoadData[2 * y + 1][aa];
                }
                dcomplex[] pnorefdata = CalcFFTSpectrum(norefdata, nFFT, WIN_TYPE.WIN_TYPE_RECTANGLE, 0, ref nhalfspecline, ref nAvgtimes, out realtmp, out imagtmp);
                ndata[nindex] = CalcALLSpec(ptimedata, pnorefdata, nhalfspecline, nAvgtimes, WIN_TYPE.WIN_TYPE_RECTANGLE, AVERAGE_TYPE.AVERAGE_MODE_LINEAR);
                nindex++;
            }

            float fs = 5120f;
            float freq = 0f;
            float damp = 0f;
            float[] sharpamp, sharppha;
            float[] pZiHuPuAmp = new float[nMatch * nhalfspecline];
            float[] pZiHuPuPha = new float[nMatch * nhalfspecline];
            for (var dc = 0; dc < nMatch; dc++)
            {
                for (var de = 0; de < nhalfspecline; de++)
                {
                    pZiHuPuAmp[dc * nhalfspecline + de] = ndata[dc][8][de];
                    pZiHuPuPha[dc * nhalfspecline + de] = ndata[dc][9][de];
                }
            }

            int nNodeMark = 16;
            GetFreqDampMagPha(ndata[0][2], pZiHuPuAmp, pZiHuPuPha, nMatch, nhalfspecline, nNodeMark, fs, ref freq, ref damp, out sharpamp, out sharppha, false);
            temp = "E:\\IDCsharp\\sharpamp16.txt";
            writedatatofile(temp, sharpamp, false);
            temp = "E:\\IDCsharp\\sharppha16.txt";
            writedatatofile(temp, sharppha, false);
        }

        /// <summary>
        /// Splits a signal into frames of nFFT samples, stepping by (100−noverlap) percent of nFFT.
        /// It transforms each frame and returns the lowest nhalfspecline lines of every frame;
        /// nhalfspecline and nAvgtimes are written for the caller only when the checks pass.
        /// </summary>
        public static dcomplex[] CalcFFTSpectrum(float[] ptimedata, int nFFT, WIN_TYPE nWintype, int noverlap, ref int nhalfspecline, ref int nAvgtimes)
        {
            // Every rejected input returns null without touching nhalfspecline or nAvgtimes.
            dcomplex[] pspec = null;
            if (ptimedata == null)
            {
                return pspec;
            }
            if (nFFT <= 0)
            {
                return pspec;
            }
            // noverlap is a percentage of nFFT and must lie in 0..99; at 100 the frame step below
            // would be zero.
            if (noverlap >= 100)
            {
                return pspec;
            }
            if (noverlap < 0)
            {
                return pspec;
            }
            int ndatalen = ptimedata.Length;
            // At least one full frame of nFFT samples is required.
            if (ndatalen < nFFT)
            {
                return pspec;
            }
            // Only window enum value 0, Hanning or Hamming pass; any other type returns null.
            if (nWintype != 0 && nWintype != WIN_TYPE.WIN_TYPE_HANNING)
            {
                if (nWintype != WIN_TYPE.WIN_TYPE_HAMMING)
                {
                    return pspec;
                }
            }

            float[] pwindow = new float[nFFT];
            // Window coefficients are computed once per call and reused for every frame.
            WindowCoef.GetWindowCoef(pwindow, nWintype, true);
            FFT fft = new FFT();
            float[] preal = new float[nFFT];
            float[] pimag = new float[nFFT];
            float[] pwin = new float[nFFT];
            // Keeps about nFFT/2.56 + 1 lines using integer arithmetic: 1024 gives 1024*100/256+1
            // = 401, and 1000 gives 390+1 = 391.
            nhalfspecline = nFFT * 100 / 256 + 1;
            // Overlap converted to samples; 50 percent of 1024 is 512, so frames then start every
            // 512 samples.
            int noverlap2 = noverlap * nFFT / 100;
            // Number of whole frames that fit: 16384 samples with nFFT 1024 give 16 with no
            // overlap, or (16384−512)/512 = 31 at 50 percent; leftover samples are ignored.
            nAvgtimes = (ndatalen - noverlap2) / (nFFT - noverlap2);
            // Frame-major layout: line k of frame f is at f*nhalfspecline+k, which CalcALLSpec and
            // CalcRefFFTAveSpec index with.
            pspec = new dcomplex[nhalfspecline * nAvgtimes];
            for (var nframe = 0; nframe < nAvgtimes; nframe++)
            {
                // Works on a scratch copy so MoveDC and AddWin do not alter the caller's samples;
                // they run in this order before the transform, and GetReal and GetImag then read
                // its output.
                Array.Copy(ptimedata, (nFFT - noverlap2) * nframe, pwin, 0, nFFT);
                CommonFunc.MoveDC(pwin, nFFT);
                CommonFunc.AddWin(pwin, pwindow, nFFT);
                fft.fft(nFFT, pwin);
                fft.GetReal(preal);
                fft.GetImag(pimag);
                for (var nline = 0; nline < nhalfspecline; nline++)
                {
                    pspec[nframe * nhalfspecline + nline].re = preal[nline];
                    pspec[nframe * nhalfspecline + nline].im = pimag[nline];
                }
            }
            return pspec;
        }

        /// <summary>
        /// Same checks and framing as the overload above, but it also returns the full nFFT-point
        /// real and imaginary output of every frame in realtmp and imagtmp.
        /// </summary>
        public static dcomplex[] CalcFFTSpectrum(float[] ptimedata, int nFFT, WIN_TYPE nWintype, int noverlap, ref int nhalfspecline, ref int nAvgtimes, out float[] realtmp, out float[] imagtmp)
        {
            dcomplex[] pspec = null;
            // The out arrays are set to null first so that every early return leaves them
            // assigned.
            realtmp = null;
            imagtmp = null;
            if (ptimedata == null)
            {
                return pspec;
            }

            if (nFFT <= 0)
            {
                return pspec;
            }

            if (noverlap >= 100)
            {
                return pspec;
            }

            if (noverlap < 0)
            {
                return pspec;
            }

            int ndatalen = ptimedata.Length;
            if (ndatalen < nFFT)
            {
                return pspec;
            }

            if (nWintype != 0 && nWintype != WIN_TYPE.WIN_TYPE_HANNING)
            {
                if (nWintype != WIN_TYPE.WIN_TYPE_HAMMING)
                {
                    return pspec;
                }
            }

            float[] pwindow = new float[nFFT];
            WindowCoef.GetWindowCoef(pwindow, nWintype, true);
            FFT fft = new FFT();
            float[] preal = new float[nFFT];
            float[] pimag = new float[nFFT];
            float[] pwin = new float[nFFT];
            nhalfspecline = nFFT * 100 / 256 + 1;
            int noverlap2 = noverlap * nFFT / 100;
            nAvgtimes = (ndatalen - noverlap2) / (nFFT - noverlap2);
            pspec = new dcomplex[nhalfspecline * nAvgtimes];
            // Unlike pspec these hold all nFFT bins per frame, laid out frame-major at f*nFFT+n.
            realtmp = new float[nFFT * nAvgtimes];
            imagtmp = new float[nFFT * nAvgtimes];
            for (var nframe = 0; nframe < nAvgtimes; nframe++)
            {
                Array.Copy(ptimedata, (nFFT - noverlap2) * nframe, pwin, 0, nFFT);
                CommonFunc.MoveDC(pwin, nFFT);
                CommonFunc.AddWin(pwin, pwindow, nFFT);
                fft.fft(nFFT, pwin);
                fft.GetReal(preal);
                fft.GetImag(pimag);
                for (var nline = 0; nline < nhalfspecline; nline++)
                {
                    pspec[nframe * nhalfspecline + nline].re = preal[nline];
                    pspec[nframe * nhalfspecline + nline].im = pimag[nline];
                }

                for (var npoint = 0; npoint < nFFT; npoint++)
                {
                    realtmp[nframe * nFFT + npoint] = preal[npoint];
                    imagtmp[nframe * nFFT + npoint] = pimag[npoint];
                }
            }
            return pspec;
        }

        /// <summary>
        /// Averages several reference signals into one 11-row table shaped like CalcALLSpec's
        /// output, so it can sit in slot 0 next to the response tables.
        /// </summary>
        public static float[][] CalcRefFFTAveSpec(float[][] preftimedata, int nref, int nFFT, WIN_TYPE nWintype, AVERAGE_TYPE avetype, int noverlap)
        {
            float[][] presult = null;
            dcomplex[] pref = null;
            // Computed up front so the accumulators can be sized before the first CalcFFTSpectrum
            // call, which writes the same value back.
            int nhalfspecline = nFFT * 100 / 256 + 1;
            int nAvgtimes = 1;
            double[] sumimag = new double[nhalfspecline];
            double[] sumreal = new double[nhalfspecline];
            double[] sumangle = new double[nhalfspecline];
            double[] sumamp = new double[nhalfspecline];
            for (var j = 0; j < nhalfspecline; j++)
            {
                sumimag[j] = 0d;
                sumreal[j] = 0d;
                sumangle[j] = 0d;
                sumamp[j] = 0d;
            }

            for (var k = 0; k < nref; k++)
            {
                // nhalfspecline and nAvgtimes are refreshed for each reference; references of
                // different lengths give different frame counts but the same line count.
                pref = CalcFFTSpectrum(preftimedata[k], nFFT, nWintype, noverlap, ref nhalfspecline, ref nAvgtimes);
                double[] preal = new double[nhalfspecline * nAvgtimes];
                double[] pimag = new double[nhalfspecline * nAvgtimes];
                double[] pamp = new double[nhalfspecline * nAvgtimes];
                for (var o = 0; o < nAvgtimes; o++)
                {
                    for (var p = 0; p < nhalfspecline; p++)
                    {
                        // Each frame's amplitude, real and imaginary parts are stored for
                        // averaging. Its phase in radians is summed divided by the frame count, so
                        // sumangle ends as the sum of each reference's mean phase.
                        pamp[o * nhalfspecline + p] = GetAmp(pref[o * nhalfspecline + p]);
                        sumangle[p] += GetAngle(pref[o * nhalfspecline + p]) / nAvgtimes;
                        preal[o * nhalfspecline + p] = pref[o * nhalfspecline + p].re;
                        pimag[o * nhalfspecline + p] = pref[o * nhalfspecline + p].im;
                    }
                }

                // After these calls the first nhalfspecline entries of each buffer hold the
                // per-line average over frames (or the peak-hold value); only those entries are
                // summed below.
                Average(pamp, nhalfspecline, nAvgtimes, avetype);
                AbsAverage(preal, nhalfspecline, nAvgtimes, avetype);
                AbsAverage(pimag, nhalfspecline, nAvgtimes, avetype);
                for (var q = 0; q < nhalfspecline; q++)
                {
                    sumamp[q] += pamp[q];
                    sumreal[q] += preal[q];
                    sumimag[q] += pimag[q];
                }
            }

            // Row 10 is allocated but never assigned, so it stays 0.
            presult = new float[11][];
            for (var r = 0; r < 11; r++)
            {
                presult[r] = new float[nhalfspecline];
            }

            for (var s = 0; s < nhalfspecline; s++)
            {
                // Rows 0 to 3 are means across references of real part, imaginary part, amplitude
                // and phase; the phase stays in radians here. Row 4 repeats row 2.
                presult[0][s] = (float)sumreal[s] / nref;
                presult[1][s] = (float)sumimag[s] / nref;
                presult[2][s] = (float)sumamp[s] / nref;
                presult[3][s] = (float)sumangle[s] / nref;
                presult[4][s] = (float)sumamp[s] / nref;
                // Rows 5 to 9 get fixed values, so the reference slot reads as unit amplitude
                // ratio with zero phase when rows 8 and 9 are gathered.
                presult[5][s] = 0f;
                presult[6][s] = 1f;
                presult[7][s] = 1f;
                presult[8][s] = 1f;
                presult[9][s] = 0f;
            }
            return presult;
        }

        /// <summary>
        /// Builds the frequency axis for nhalfspecline lines: line i maps to
        /// i*fs/(nhalfspecline−1)/2.56. For example, 401 lines at fs 1000 give steps of 0.9765625
        /// Hz, ending at 390.625 Hz.
        /// </summary>
        public static float[] GetXdata(int nhalfspecline, float fs)
        {
            var final = new float[nhalfspecline];
            var stop = new float();
            stop = fs / (nhalfspecline - 1) / 2.56f;
            for (var i = 0; i < nhalfspecline; i++)
            {
                final[i] = i * stop;
            }
            return final;
        }

        /// <summary>
        /// Compares a response spectrum with a reference spectrum frame by frame and returns 11
        /// rows of nhalfspecline values. Rows 0 and 1 hold the response's mean real and imaginary
        /// parts, row 2 its mean amplitude and row 3 its mean phase in degrees. Row 4 is the
        /// averaged cross magnitude and row 5 the cross phase in degrees. Rows 6 and 7 are ratios
        /// of summed cross and auto powers, row 8 is the local amplitude ratio, row 9 the cross
        /// phase at the local peak, and row 10 is row 2 squared.
        /// </summary>
        public static float[][] CalcALLSpec(dcomplex[] prefdata, dcomplex[] pnorefdata, int nhalfspecline, int nAvgtimes, WIN_TYPE nWintype, AVERAGE_TYPE avetype)
        {
            float[][] final = null;
            double dbWinCoef;
            double dbtemp, dbtemp1, dbAngle, dbPower;
            double dbreal, dbimag, norefamp, norefpha;
            float todeg;
            int nOffsetStep, nOffSet;
            int noffset;

            // Only prefdata is checked for null; both lengths must match and equal
            // nhalfspecline*nAvgtimes, as CalcFFTSpectrum produces with the same nFFT and overlap
            // on equally long signals.
            if (prefdata == null)
            {
                return null;
            }

            if (prefdata.Length != pnorefdata.Length)
            {
                return final;
            }

            if (nhalfspecline * nAvgtimes != prefdata.Length)
            {
                return final;
            }

            final = new float[11][];
            for (var i = 0; i < 11; i++)
            {
                final[i] = new float[nhalfspecline];
                for (var j = 0; j < nhalfspecline; j++)
                {
                    final[i][j] = 0f;
                }
            }

            dbWinCoef = 1d;
            // dbWinCoef only scales row 4, which is divided by its square; rectangle and unknown
            // types use 1.
            switch (nWintype)
            {
                case WIN_TYPE.WIN_TYPE_HANNING:
                    dbWinCoef = 1.5;
                    break;
                case WIN_TYPE.WIN_TYPE_RECTANGLE:
                    dbWinCoef = 1d;
                    break;
                case WIN_TYPE.WIN_TYPE_HAMMING:
                    dbWinCoef = 1.3628250360488892;
                    break;
                default:
                    dbWinCoef = 1d;
                    break;
            }

            double[] crossreal = new double[nhalfspecline];
            double[] crossimag = new double[nhalfspecline];
            double[] norefpow = new double[nhalfspecline];
            double[] refpow = new double[nhalfspecline];
            double[] refamp = new double[nhalfspecline];
            for (var k = 0; k < nhalfspecline; k++)
            {
                crossreal[k] = 0d;
                crossimag[k] = 0d;
                norefpow[k] = 0d;
                refpow[k] = 0d;
                refamp[k] = 0d;
            }

            for (var j = 0; j < nAvgtimes; j++)
            {
                for (var i = 0; i < nhalfspecline; i++)
                {
                    // Both spectra share the frame-major layout, so one offset addresses line i of
                    // frame j in each.
                    noffset = j * nhalfspecline + i;
                    dbreal = pnorefdata[noffset].re;
                    dbimag = pnorefdata[noffset].im;
                    norefamp = GetAmp(pnorefdata[noffset]);
                    norefpha = GetAngle(pnorefdata[noffset]);
                    // Cross term conj(ref)·response: for ref a+ib and response c+id this is
                    // (ac+bd) + i(ad−bc), whose angle is the response phase minus the reference
                    // phase.
                    dbtemp = GetCrossReal(prefdata[noffset], pnorefdata[noffset]);
                    dbtemp1 = GetCrossImag(prefdata[noffset], pnorefdata[noffset]);
                    crossreal[i] += dbtemp;
                    crossimag[i] += dbtemp1;
                    // The cross magnitude sqrt(re²+im²) divided by dbWinCoef twice; for a
                    // rectangular window it equals the magnitude.
                    dbPower = GetAmp(dbtemp, dbtemp1) / dbWinCoef / dbWinCoef;
                    dbAngle = final[5][i];
                    // Running circular mean of the cross angle in radians; GetCrossAngle receives
                    // the previous mean, the new angle and the frame index j.
                    final[5][i] = (float)GetCrossAngle(dbAngle, Math.Atan2(dbtemp1, dbtemp), j);
                    // Plain running mean of the response phase, without the wrap handling used for
                    // row 5.
                    final[3][i] += ((float)norefpha - final[3][i]) / (j + 1);
                    // Rows 0 to 2 and 4 use running averages in the avetype mode; with linear
                    // averaging, after frame j they equal the mean of frames 0..j.
                    final[0][i] = AbsAverage(final[0][i], dbreal, avetype, j);
                    final[1][i] = AbsAverage(final[1][i], dbimag, avetype, j);
                    final[2][i] = Average(final[2][i], norefamp, avetype, j);
                    final[4][i] = Average(final[4][i], dbPower, avetype, j);
                    // Summed auto powers and a running mean of reference amplitude feed rows 6 to
                    // 8 after the loop.
                    norefpow[i] += GetAmp2(pnorefdata[noffset]);
                    refpow[i] += GetAmp2(prefdata[noffset]);
                    refamp[i] = Average((float)refamp[i], GetAmp(prefdata[noffset]), avetype, j);
                }
            }

            // 180/π, converting the radian phases in rows 3 and 5 to degrees.
            todeg = 57.295776f;
            for (var i = 0; i < nhalfspecline; i++)
            {
                final[3][i] *= todeg;
                final[5][i] *= todeg;
                final[10][i] = final[2][i] * final[2][i];
            }

            for (var i = 0; i < nhalfspecline; i++)
            {
                // |Σcross|² summed over all frames for line i.
                dbtemp = GetAmp2(crossreal[i], crossimag[i]);
                // Row 7 gets |Σcross|²/(Σ|ref|²·Σ|resp|²); when either power sum is below 1e-28
                // the unnormalized value is kept instead of dividing by almost nothing.
                if (refpow[i] < 1e-28 || norefpow[i] < 1e-28)
                {
                    final[7][i] = (float)dbtemp;
                }
                else
                {
                    final[7][i] = (float)(dbtemp / (refpow[i] * norefpow[i]));
                }

                // Row 6 is |Σcross|/Σ|ref|²; when the reference power is near zero, |Σcross| is
                // scaled by 1e20 instead.
                if (refpow[i] < 1e-28)
                {
                    final[6][i] = (float)Math.Sqrt(dbtemp) * 1e+20f;
                }
                else
                {
                    final[6][i] = (float)(Math.Sqrt(dbtemp) / refpow[i]);
                }
            }

            // Half-width of the neighbourhood searched for local maxima, growing with resolution:
            // 401 lines give log2(400*2.56/512)+2 = 3, 801 lines give 4 and 6401 lines give 7.
            nOffsetStep = (int)(Math.Log((nhalfspecline - 1) * 2.56 / 512d) / Math.Log(2d)) + 2;
            nOffSet = 0;
            for (var i = 0; i < nhalfspecline; i++)
            {
                // The reference peak near line i is floored at 1e-20 so that the ratio below stays
                // finite.
                dbtemp = GetMaxValue(nhalfspecline, nOffsetStep, i, ref nOffSet, refamp);
                if (dbtemp < 1e-20)
                {
                    dbtemp = 1e-20;
                }

                // This second search overwrites nOffSet with the offset of the response peak,
                // which row 9 uses; swapping the two calls would take the phase at the reference
                // peak instead.
                dbtemp1 = GetMaxValue(nhalfspecline, nOffsetStep, i, ref nOffSet, final[2]);
                // Row 8 is the ratio of local maxima, e.g. response peak 4 over reference peak 2
                // gives 2. Row 9 reads the cross phase in degrees at the response peak, which
                // stays within nOffsetStep lines of i and inside the array.
                final[8][i] = (float)(dbtemp1 / dbtemp);
                final[9][i] = final[5][i + nOffSet];
            }

            return final;
        }

        /// <summary>
        /// Picks spectral line nNodeMark and returns its frequency in Hz and a damping estimate
        /// from pMag. For each of the nMatch channels it also returns the amplitude and phase at
        /// that line; bisnorm divides the amplitudes by their largest value.
        /// </summary>
        public static void GetFreqDampMagPha(float[] pMag, float[] pZiHuPuAmp, float[] pZiHuPuPha, int nMatch, int nhalfspecline, int nNodeMark, float fs, ref float freq, ref float damp, out float[] sharpamp, out float[] sharppha, bool bisnorm = false)
        {
            float sharppamp;
            sharpamp = null;
            sharppha = null;
            // Null inputs or inconsistent lengths return with sharpamp and sharppha null and freq
            // and damp unchanged.
            if (pMag == null || pZiHuPuAmp == null || pZiHuPuPha == null)
                return;

            if (pMag.Length != nhalfspecline || pZiHuPuAmp.Length != pZiHuPuPha.Length)
                return;

            if (nhalfspecline * nMatch != pZiHuPuAmp.Length)
                return;

            // CalDamp returns 0 for a node mark of 0 or less.
            damp = CalDamp(pMag, nNodeMark);
            // For example, nNodeMark 126 at fs 5120 with 6401 lines gives 126*5120/6400/2.56 =
            // 39.375 Hz.
            freq = nNodeMark * fs / (nhalfspecline - 1) / 2.56f;
            sharpamp = new float[nMatch];
            sharppha = new float[nMatch];
            for (var dbtmparr = 0; dbtmparr < nMatch; dbtmparr++)
            {
                // Channel c's value sits at c*nhalfspecline+nNodeMark in the flattened arrays the
                // examples build.
                sharpamp[dbtmparr] = pZiHuPuAmp[dbtmparr * nhalfspecline + nNodeMark];
                sharppha[dbtmparr] = pZiHuPuPha[dbtmparr * nhalfspecline + nNodeMark];
            }
            if (bisnorm)
            {
                // The search starts at 0, so only positive values can become the divisor;
                // amplitudes 2, 4 and 1 become 0.5, 1 and 0.25.
                sharppamp = 0;
                for (var dbtmparr = 0; dbtmparr < nMatch; dbtmparr++)
                {
                    if (sharpamp[dbtmparr] > sharppamp)
                    {
                        sharppamp = sharpamp[dbtmparr];
                    }
                }
                for (var dbtmparr = 0; dbtmparr < nMatch; dbtmparr++)
                {
                    sharpamp[dbtmparr] /= sharppamp;
                }

            }

        }

        /// <summary>
        /// FFT spectrum peak resonance frequency calculation
        /// </summary>
        public static int[] CalcNodeMark(float fs, int nfft, float[] pMagSum, float[] pBaseFreq, float[] perrorfreq)
        {
            // Any null input, or base and tolerance arrays of different lengths, returns null.
            int[] final = null;
            if (pMagSum == null)
                return final;
            if (pBaseFreq == null)
                return final;
            if (perrorfreq == null)
                return final;
            if (pBaseFreq.Length != perrorfreq.Length)
                return final;

            // Upper limit fs/2.56; bases at or above it, or at or below 0, are left unmarked.
            var nMaxFreq = fs / 2.56f;
            var nLen = pBaseFreq.Length;
            var stop = new float();
            // Line spacing fs/nfft, e.g. 5120/16384 = 0.3125 Hz.
            stop = fs / nfft;
            // Line count, by the same formula as CalcFFTSpectrum; search windows are clipped to
            // its last index.
            var nForePos = nfft * 100 / 256 + 1;
            var nCalcLen = 0;
            var nPos3 = 0;
            var nPos4 = 0;
            var nAfterPos = 0;

            final = new int[nLen];
            bool[] bIsNeedMark = new bool[nLen];
            for (var i = 0; i < nLen; i++)
            {
                if (pBaseFreq[i] <= 0 || pBaseFreq[i] >= nMaxFreq)
                {
                    bIsNeedMark[i] = false;
                    continue;
                }

                nPos3 = (int)((pBaseFreq[i] - perrorfreq[i]) / stop);
                if (nPos3 < 0)
                    nPos3 = 0;
                nAfterPos = (int)((pBaseFreq[i] + perrorfreq[i]) / stop);
                if (nAfterPos >= nForePos)
                    nAfterPos = nForePos - 1;

                // A one-line window is taken as it is.
                if (nAfterPos == nPos3)
                {
                    bIsNeedMark[i] = true;
                    final[i] = nPos3;
                    nCalcLen++;
                }
                else if (nAfterPos - nPos3 == 1)
                {
                    bIsNeedMark[i] = true;
                    // For two lines the larger magnitude wins, and the upper line wins a tie.
                    if (pMagSum[nAfterPos] < pMagSum[nPos3])
                    {
                        final[i] = nPos3;
                    }
                    else
                    {
                        final[i] = nAfterPos;
                    }
                    nCalcLen++;
                }
                else
                {
                    // Windows of three or more lines go to FindPeakPos, which returns an absolute
                    // index because nPos3 is passed as its offset.
                    var ffMaxData = new float[nAfterPos - nPos3 + 1];
                    for (var k = 0; k < nAfterPos - nPos3 + 1; k++)
                    {
                        ffMaxData[k] = pMagSum[k + nPos3];
                    }

                    final[i] = FindPeakPos(ffMaxData, nPos3);
                    // Only a non-negative position marks the base as found.
                    if (final[i] >= 0)
                    {
                        bIsNeedMark[i] = true;
                        nCalcLen++;
                    }
                    else
                    {
                        bIsNeedMark[i] = false;
                    }
                }
            }

            // Marked positions are packed in the order of pBaseFreq, skipping unmarked entries;
            // when none are marked the result is null rather than an empty array.
            int[] nresultarray = null;
            if (nCalcLen <= 0)
                return nresultarray;
            nresultarray = new int[nCalcLen];
            for (var k = 0; k < nLen; k++)
            {
                if (nPos4 >= nCalcLen)
                    break;
                if (bIsNeedMark[k])
                {
                    nresultarray[nPos4] = final[k];
                    nPos4++;
                }
            }

            return nresultarray;
        }

        /// <summary>
        /// Formats an array as {a,b,c}, with commas and no spaces; an empty array gives {}.
        /// </summary>
        private static string Dump<T>(T[] array)
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("{");
            for (var i = 0; i < array.Length; i++)
            {
                sb.AppendFormat(i == (array.Length - 1) ? "{0}" : "{0},", array[i]);
            }

            sb.Append("}");
            return sb.ToString();
        }

        /// <summary>
        /// Returns nleft plus the local index of the highest strict local maximum, the first such
        /// peak winning ties. With no peak it returns the larger endpoint, or the left end on a
        /// tie. A null array or one shorter than 3 returns -1.
        /// </summary>
        private static int FindPeakPos(float[] data, int nleft)
        {
            int nCount, i, nLen;
            int loc;
            float max;
            int[] locTmp;
            float[] maxTmp;

            if (data == null)
                return -1;

            if (data.Length <= 2)
                return -1;

            nCount = 0;
            nLen = data.Length;
            // A strict peak needs lower neighbours on both sides, so no more than about half the
            // positions can be peaks, and nLen/2+1 slots are enough.
            locTmp = new int[nLen / 2 + 1];
            maxTmp = new float[nLen / 2 + 1];

            for (i = 1; i < nLen - 1; i++)
            {
                // Until the first peak is found, a step smaller than EPS_PEAKVALLY is skipped
                // without testing; once a peak exists every position is tested.
                if (nCount == 0 && Math.Abs(data[i] - data[i - 1]) < EPS_PEAKVALLY)
                {
                    continue;
                }

                // With [1,3,2,5,4] and nleft 10, peaks are found at 1 (value 3) and 3 (value 5);
                // the highest is at 3, so the result is 13.
                if (data[i - 1] < data[i] && data[i] > data[i + 1])
                {
                    locTmp[nCount] = i;
                    maxTmp[nCount] = data[i];
                    nCount++;
                }
            }

            loc = -1;
            if (nCount > 0)
            {
                max = maxTmp[0];
                loc = locTmp[0];
                for (i = 0; i < nCount; i++)
                {
                    if (max < maxTmp[i])
                    {
                        max = maxTmp[i];
                        loc = locTmp[i];
                    }
                }

                loc = loc + nleft;
            }

            // A rising array such as [1,2,3] has no interior peak, so index 2 is chosen and nleft
            // is added.
            if (loc == -1)
            {
                if (data[0] < data[nLen - 1])
                {
                    loc = nLen - 1;
                }
                else
                {
                    loc = 0;
                }

                loc = loc + nleft;
            }

            return loc;
        }

        /// <summary>
        /// Overload for several node marks: freq and damp hold one value per mark. sharpamp and
        /// sharppha are laid out mark-major, with mark i and channel j at i*nMatch+j.
        /// </summary>
        public static void GetFreqDampMagPha(float[] pMag, float[] pZiHuPuAmp, float[] pZiHuPuPha, int nMatch, int nhalfspecline, int[] nNodeMark, float fs, out float[] freq, out float[] damp, out float[] sharpamp, out float[] sharppha, bool bisnorm = false)
        {
            int i, j;
            int nLen;
            float fmax;

            freq = null;
            damp = null;
            sharpamp = null;
            sharppha = null;

            // Any null argument or length mismatch leaves all four outputs null.
            if (nNodeMark == null || pMag == null || pZiHuPuAmp == null || pZiHuPuPha == null)
                return;

            if (pMag.Length != nhalfspecline || pZiHuPuAmp.Length != pZiHuPuPha.Length)
                return;

            if (nhalfspecline * nMatch != pZiHuPuAmp.Length)
                return;

            nLen = nNodeMark.Length;

            freq = new float[nLen];
            damp = new float[nLen];
            for (i = 0; i < nLen; i++)
            {
                damp[i] = CalDamp(pMag, nNodeMark[i]);
                freq[i] = nNodeMark[i] * fs / (nhalfspecline - 1) / 2.56f;
            }

            sharpamp = new float[nLen * nMatch];
            sharppha = new float[nLen * nMatch];
            for (i = 0; i < nLen; i++)
            {
                for (j = 0; j < nMatch; j++)
                {
                    sharpamp[i * nMatch + j] = pZiHuPuAmp[j * nhalfspecline + nNodeMark[i]];
                    sharppha[i * nMatch + j] = pZiHuPuPha[j * nhalfspecline + nNodeMark[i]];
                }
            }

            // Each mark is normalized separately by its own largest channel amplitude.
            if (bisnorm)
            {
                for (i = 0; i < nLen; i++)
                {
                    fmax = 0;
                    for (j = 0; j < nMatch; j++)
                    {
                        if (sharpamp[i * nMatch + j] > fmax)
                        {
                            fmax = sharpamp[i * nMatch + j];
                        }
                    }

                    for (j = 0; j < nMatch; j++)
                    {
                        sharpamp[i * nMatch + j] /= fmax;
                    }
                }
            }
        }

        /// <summary>
        /// Magnitude |z| of a spectrum line.
        /// </summary>
        private static double GetAmp(dcomplex pdata)
        {
            return Math.Sqrt(pdata.re * pdata.re + pdata.im * pdata.im);
        }
        /// <summary>
        /// Squared magnitude without the square root; used for the power sums.
        /// </summary>
        private static double GetAmp2(dcomplex pdata)
        {
            return pdata.re * pdata.re + pdata.im * pdata.im;
        }

        /// <summary>
        /// Magnitude from separate real and imaginary parts.
        /// </summary>
        private static double GetAmp(double real, double imag)
        {
            return Math.Sqrt(real * real + imag * imag);
        }

        /// <summary>
        /// Squared magnitude from separate parts; gives |Σcross|² in CalcALLSpec.
        /// </summary>
        private static double GetAmp2(double real, double imag)
        {
            return real * real + imag * imag;
        }

        /// <summary>
        /// Phase in radians in [−π, π], from Math.Atan2(im, re).
        /// </summary>
        private static double GetAngle(dcomplex pdata)
        {
            return Math.Atan2(pdata.im, pdata.re);
        }

        /// <summary>
        /// Real part of conj(ref)·response.
        /// </summary>
        private static double GetCrossReal(dcomplex prefdata, dcomplex pnorefdata)
        {
            return prefdata.re * pnorefdata.re + prefdata.im * pnorefdata.im;
        }

        /// <summary>
        /// Imaginary part of conj(ref)·response; together with the real part its angle is the
        /// response phase minus the reference phase.
        /// </summary>
        private static double GetCrossImag(dcomplex prefdata, dcomplex pnorefdata)
        {
            return prefdata.re * pnorefdata.im - prefdata.im * pnorefdata.re;
        }

        /// <summary>
        /// Folds a new angle dbAngle into the running mean dbtemp of navecum earlier values:
        /// (dbtemp*n + dbAngle)/(n+1). If they differ by more than π, the negative one is first
        /// shifted up by 2π, and a result above π is wrapped back. Mean 3.0 and new −2.9 at n = 1
        /// give 3.192, returned as about −3.09.
        /// </summary>
        private static double GetCrossAngle(double dbtemp, double dbAngle, int navecum)
        {
            double dbxin = 0;
            // Rounded value of π, used for the wrap test and the 2π shifts.
            var pai = 3.141592653589;
            if (Math.Abs(dbtemp - dbAngle) > pai)
            {
                if (dbtemp < 0)
                {
                    dbtemp += 2 * pai;
                    dbxin = dbtemp * navecum / (navecum + 1) + dbAngle / (navecum + 1);
                    if (dbxin > pai)
                    {
                        dbxin -= 2 * pai;
                    }
                    return dbxin;
                }

                if (dbAngle < 0)
                {
                    dbAngle += 2 * pai;
                    dbxin = dbtemp * navecum / (navecum + 1) + dbAngle / (navecum + 1);
                    if (dbxin > pai)
                    {
                        dbxin -= 2 * pai;
                    }
                    return dbxin;
                }
            }

            dbxin = dbtemp * navecum / (navecum + 1) + dbAngle / (navecum + 1);
            return dbxin;
        }

        /// <summary>
        /// One step of a running average on a scalar. Peak-hold keeps the value of larger magnitude
        /// with its sign, linear returns pave+(x−pave)/(i+1), and any other mode returns the newest
        /// value. Linear steps over 2, 4, 6 at i = 0, 1, 2 give 2, 3, 4.
        /// </summary>
        private static float AbsAverage(float pave, double dtmp, AVERAGE_TYPE avetype, int i)
        {
            switch (avetype)
            {
                case AVERAGE_TYPE.AVERAGE_MODE_PEAKHOLD:
                    if (Math.Abs(pave) < Math.Abs(dtmp))
                    {
                        return (float)dtmp;
                    }
                    else
                    {
                        return pave;
                    }

                case AVERAGE_TYPE.AVERAGE_MODE_LINEAR:
                    return pave + ((float)dtmp - pave) / (i + 1);
            }

            return (float)dtmp;
        }

        /// <summary>
        /// Like AbsAverage, except that peak-hold compares signed values, as suits amplitudes.
        /// </summary>
        private static float Average(float pave, double dtmp, AVERAGE_TYPE avetype, int i)
        {
            switch (avetype)
            {
                case AVERAGE_TYPE.AVERAGE_MODE_PEAKHOLD:
                    if (pave < dtmp)
                    {
                        return (float)dtmp;
                    }
                    else
                    {
                        return pave;
                    }

                case AVERAGE_TYPE.AVERAGE_MODE_LINEAR:
                    return pave + ((float)dtmp - pave) / (i + 1);
            }
            return (float)dtmp;
        }

        /// <summary>
        /// Collapses nAvg frames of nSize lines into one frame: peak-hold takes the per-line
        /// maximum and every other mode the arithmetic mean. The result overwrites the first nSize
        /// entries and later entries keep the frame data; nSize 2, nAvg 2 and [1,3,5,7] become
        /// [3,5,5,7].
        /// </summary>
        private static void Average(double[] dbData, int nSize, int nAvg, AVERAGE_TYPE avetype)
        {
            double[] dbTmp = new double[nSize];
            switch (avetype)
            {
                case AVERAGE_TYPE.AVERAGE_MODE_PEAKHOLD:
                    for (var j = 0; j < nSize; j++)
                    {
                        // Seeded from frame 0; the inner loop visits frame 0 again, which changes
                        // nothing.
                        dbTmp[j] = dbData[j];
                        for (var i = 0; i < nAvg; i++)
                        {
                            var k = j + i * nSize;
                            if (dbTmp[j] < dbData[k])
                                dbTmp[j] = dbData[k];
                        }
                    }
                    break;

                default:
                    for (var j = 0; j < nAvg; j++)
                    {
                        for (var i = 0; i < nSize; i++)
                        {
                            var k = i + j * nSize;
                            // Each term is divided by nAvg as it is added, so the finished sum is
                            // the mean.
                            dbTmp[i] += dbData[k] / nAvg;
                        }
                    }
                    break;
            }

            for (var j = 0; j < nSize; j++)
            {
                dbData[j] = dbTmp[j];
            }
        }

        /// <summary>
        /// Same as the array Average, except that peak-hold keeps the signed value with the largest
        /// magnitude, for real and imaginary parts that can be negative.
        /// </summary>
        private static void AbsAverage(double[] dbData, int nSize, int nAvg, AVERAGE_TYPE avetype)
        {
            double[] dbTmp = new double[nSize];
            switch (avetype)
            {
                case AVERAGE_TYPE.AVERAGE_MODE_PEAKHOLD:
                    for (var j = 0; j < nSize; j++)
                    {
                        dbTmp[j] = dbData[j];
                        for (var i = 0; i < nAvg; i++)
                        {
                            var k = j + i * nSize;
                            if (Math.Abs(dbTmp[j]) < Math.Abs(dbData[k]))
                                dbTmp[j] = dbData[k];
                        }
                    }
                    break;

                default:
                    for (var j = 0; j < nAvg; j++)
                    {
                        for (var i = 0; i < nSize; i++)
                        {
                            var k = i + j * nSize;
                            dbTmp[i] += dbData[k] / nAvg;
                        }
                    }
                    break;
            }

            for (var j = 0; j < nSize; j++)
            {
                dbData[j] = dbTmp[j];
            }
        }

        /// <summary>
        /// Finds the maximum of pInData within nOffsetStep of nStartPos, clipped to 0 and nCount−1,
        /// and sets nOffSet to its position relative to nStartPos. An equal value never replaces
        /// the current best, so nStartPos wins ties, and otherwise the first maximum wins.
        /// </summary>
        private static double GetMaxValue(int nCount, int nOffsetStep, int nStartPos, ref int nOffSet, double[] pInData)
        {
            int i;
            double fMax;
            int nMin;
            int nMax;
            fMax = pInData[nStartPos];
            nOffSet = nStartPos;
            if (nStartPos - nOffsetStep > 0)
            {
                nMin = nStartPos - nOffsetStep;
            }
            else
            {
                nMin = 0;
            }

            if (nStartPos + nOffsetStep > nCount - 1)
            {
                nMax = nCount - 1;
            }
            else
            {
                nMax = nStartPos + nOffsetStep;
            }

            for (i = nMin; i <= nMax; i++)
            {
                if (fMax < pInData[i])
                {
                    fMax = pInData[i];
                    nOffSet = i;
                }
            }

            nOffSet = nOffSet - nStartPos;
            return fMax;
        }

        private static double GetMaxValue(int nCount, int nOffsetStep, int nStartPos, ref int nOffSet, float[] pInData)
        {
            int i;
            float fMax;
            int nMin;
            int nMax;
            fMax = pInData[nStartPos];
            nOffSet = nStartPos;
            if (nStartPos - nOffsetStep > 0)
            {
                nMin = nStartPos - nOffsetStep;
            }
            else
            {
                nMin = 0;
            }

            if (nStartPos + nOffsetStep > nCount - 1)
            {
                nMax = nCount - 1;
            }
            else
            {
                nMax = nStartPos + nOffsetStep;
            }

            for (i = nMin; i <= nMax; i++)
            {
                if (fMax < pInData[i])
                {
                    fMax = pInData[i];
                    nOffSet = i;
                }
            }
            nOffSet = nOffSet - nStartPos;
            return fMax;
        }

        /// <summary>
        /// Estimates damping from the width at 0.707 of a[index] (about 1/√2, the half-power
        /// level). It finds where a falls through that level on each side, interpolating between
        /// lines, and returns (right−left)/(2*index). For a = [0,2,6,10,6,2,0] and index 3, the
        /// crossings are 2.2675 and 3.7325, so damping is 1.465/6 ≈ 0.244.
        /// </summary>
        private static float CalDamp(float[] a, int index)
        {
            int i;
            double maxleft, maxright, maxpos;
            float damp;
            // An index of 0 or below returns 0, which also avoids dividing by 2*index.
            if (index <= 0)
                return 0f;

            // Defaults when no crossing is found: one line on either side, the right one clipped
            // to the last line.
            maxleft = index - 1;
            if (index + 1 >= a.Length)
            {
                maxright = a.Length - 1;
            }
            else
            {
                maxright = index + 1;
            }
            maxpos = a[index];

            for (i = index; i < a.Length - 1; i++)
            {
                // Stops at the first line that is above the threshold while its right neighbour is
                // below it; an exact hit on the threshold is taken directly.
                if (a[i] - maxpos * 0.707 > 0 && a[i + 1] - maxpos * 0.707 < 0)
                {
                    maxright = i + 1 - ((0.707 * maxpos - a[i + 1]) / (a[i] - a[i + 1]));
                    break;
                }
                else if (a[i] == maxpos * 0.707)
                {
                    maxright = i;
                    break;
                }
            }

            for (i = index; i > 0; i--)
            {
                if (a[i] - maxpos * 0.707 > 0 && a[i - 1] - maxpos * 0.707 < 0)
                {
                    maxleft = i - 1 + (0.707 * maxpos - a[i - 1]) / (a[i] - a[i - 1]);
                    break;
                }
                else if (a[i] == maxpos * 0.707)
                {
                    maxleft = i;
                    break;
                }
            }

            damp = (float)((maxright - maxleft) / (2 * index));
            return damp;
        }

    }
}
