/*
 * Computes stability figures from a sampled record. GetLocomotiveSW and GetCarAndTruckSW cut the
 * record into equal blocks and average their FFT amplitude spectra. They then walk the spectral
 * lines to build a frequency-weighted acceleration, returned through LAw, and an index that
 * combines amplitude, frequency and a coefficient from CalcVFMC or CalcHFMC. An ntype of 0 selects
 * CalcLVFW and CalcVFMC, 1 selects CalcLHFW and CalcHFMC, and any other value yields zeros.
 * CalcLAMAX works from the record's local extremes instead.
 */
namespace AnalysisStable
{
    using Algorithm;
    using System;

    public class StableMath
    {
        /// <summary>
        /// Maps a weighted acceleration to an index as k*sqrt(Aw), with k of 0.914 for ntype 0 and
        /// 1.02 for ntype 1. Example: Aw 4 with ntype 0 gives 1.828. Any other ntype returns 0.
        /// </summary>
        public static float AwtoW(float Aw, int ntype)
        {
            if (ntype == 0)
            {
                return (float)(0.914 * Math.Sqrt((double)Aw));
            }
            if (ntype == 1)
            {
                return (float)(1.02 * Math.Sqrt((double)Aw));
            }
            return 0f;
        }

        /// <summary>
        /// Returns the mean plus three sample standard deviations of the absolute extreme values.
        /// Example: extremes 1 and -3 become 1 and 3, giving mean 2, deviation sqrt(2/1) = 1.414
        /// and a result of about 6.24. Input with fewer than three samples has no extremes and
        /// returns 0.
        /// </summary>
        public static float CalcLAMAX(float[] ptimedata, int ncount)
        {
            float[] peaks = null;
            if ((ptimedata == null) || (ncount <= 0))
            {
                return 0f;
            }
            int peakCount = DH_FindPeakVally(ptimedata, ncount, out peaks);
            float mean = 0f;
            float stdDev = 0f;
            if (peakCount > 0)
            {
                float sum = 0f;
                for (int i = 0; i < peakCount; i++)
                {
                    peaks[i] = Math.Abs(peaks[i]);
                    sum += peaks[i];
                }
                mean = sum / peakCount;
                sum = 0f;
                for (int j = 0; j < peakCount; j++)
                {
                    sum += (peaks[j] - mean) * (peaks[j] - mean);
                }
                // With a single extreme the n-1 denominator would be zero, so the deviation stays
                // 0 and the result is that extreme's magnitude.
                if (peakCount > 1)
                {
                    stdDev = (float)Math.Sqrt((double)(sum / (peakCount - 1)));
                }
            }
            float result = mean + (3f * stdDev);
            peaks = null;
            return result;
        }

        /// <summary>
        /// Combines per-line indices as (sum of W^10)^0.1, the same tenth-power synthesis that
        /// GetCarAndTruckSW builds inline, so the largest values dominate. Example: 2 and 2 give
        /// 2048^0.1 = 2.14.
        /// </summary>
        private static float CalcCarAndTruckSynthesizeW(float[] pW, int ncount)
        {
            if ((pW == null) || (ncount <= 0))
            {
                return 0f;
            }
            double sum = 0.0;
            for (int i = 0; i < ncount; i++)
            {
                sum += Math.Pow(pW[i], 10.0);
            }
            return (float)Math.Pow(sum, 0.1);
        }

        /// <summary>
        /// The per-line index is 7.08*(amp^3*fcoef/freq)^0.1, and lines below 0.5 contribute 0.
        /// </summary>
        private static float CalcCarAndTruckW(float amp, float freq, float fcoef)
        {
            float w = 0f;
            if (freq < 0.5f)
            {
                return w;
            }
            w = (((amp * amp) * amp) * fcoef) / freq;
            return (7.08f * ((float)Math.Pow((double)w, 0.1)));
        }

        /// <summary>
        /// Piecewise coefficient: 0.8*f^2 on [0.5, 5.4), 650/f^2 on [5.4, 26), 1 from 26 up, and 0
        /// below 0.5. Example: f 10 gives 6.5.
        /// </summary>
        private static float CalcHFMC(float freq)
        {
            if ((0.5 <= freq) && (freq < 5.4))
            {
                return ((0.8f * freq) * freq);
            }
            if ((5.4 <= freq) && (freq < 26f))
            {
                return ((650f / freq) / freq);
            }
            if (freq >= 26f)
            {
                return 1f;
            }
            return 0f;
        }

        /// <summary>
        /// pxdata holds line frequencies and pydata holds amplitudes, and both need at least ncount
        /// entries. Each amplitude is divided by sqrt 2 to give an RMS, which is weighted and
        /// squared; sqrt(2*sum) then equals sqrt of the sum of (A*w)^2. Example: amplitude 1 at 1.5
        /// has weight 1 and gives 1.
        /// </summary>
        public static float CalcLHAw(float[] pxdata, float[] pydata, int ncount)
        {
            float sum = 0f;
            float weight = 0f;
            float rms = 0f;
            for (int i = 0; i < ncount; i++)
            {
                weight = CalcLHFW(pxdata[i]);
                rms = pydata[i] / ((float)Math.Sqrt(2.0));
                sum += ((rms * rms) * weight) * weight;
            }
            return (float)Math.Sqrt((double)(2.0 * sum));
        }

        /// <summary>
        /// Works like CalcLHAw but weights with CalcLVFW. Example: amplitude 2 at 16 has weight 0.5
        /// and gives 1.
        /// </summary>
        public static float CalcLVAw(float[] pxdata, float[] pydata, int ncount)
        {
            float sum = 0f;
            float weight = 0f;
            float rms = 0f;
            for (int i = 0; i < ncount; i++)
            {
                weight = CalcLVFW(pxdata[i]);
                rms = pydata[i] / ((float)Math.Sqrt(2.0));
                sum += ((rms * rms) * weight) * weight;
            }
            return (float)Math.Sqrt((double)(2.0 * sum));
        }

        /// <summary>
        /// The weight is 1 on [1, 2), 2/f on [2, 80), and 0 elsewhere. Example: f 4 gives 0.5.
        /// </summary>
        private static float CalcLHFW(float freq)
        {
            float weight = 0f;
            if ((1f <= freq) && (freq < 2f))
            {
                weight = 1f;
            }
            else if ((2f <= freq) && (freq < 80f))
            {
                weight = 2f / freq;
            }
            return weight;
        }

        /// <summary>
        /// Unlike CalcCarAndTruckW, this returns the raw amp^3*fcoef/freq term. GetLocomotiveSW
        /// sums these terms and applies the tenth root and the 0.896 factor once, at the end.
        /// </summary>
        private static float CalcLocomotiveW(float amp, float freq, float fcoef)
        {
            float w = 0f;
            if (freq < 0.5f)
            {
                return w;
            }
            return (((amp * amp) * amp) * fcoef) / freq;
        }

        /// <summary>
        /// The weight is 0.5*sqrt(f) on [1, 4), 1 on [4, 8), 8/f on [8, 80), and 0 elsewhere; the
        /// pieces meet at 1 when f is 4 or 8.
        /// </summary>
        private static float CalcLVFW(float freq)
        {
            float weight = 0f;
            if ((1f <= freq) && (freq < 4f))
            {
                weight = 0.5f * ((float)Math.Sqrt((double)freq));
            }
            else if ((4f <= freq) && (freq < 8f))
            {
                weight = 1f;
            }
            else if ((8f <= freq) && (freq < 80f))
            {
                weight = 8f / freq;
            }
            return weight;
        }

        /// <summary>
        /// Like CalcHFMC but with breakpoints 5.9 and 20: 0.325*f^2, then 400/f^2, then 1. Example:
        /// f 2 gives 1.3.
        /// </summary>
        private static float CalcVFMC(float freq)
        {
            if ((0.5 <= freq) && (freq < 5.9))
            {
                return ((0.325f * freq) * freq);
            }
            if ((5.9 <= freq) && (freq < 20f))
            {
                return ((400f / freq) / freq);
            }
            if (freq >= 20f)
            {
                return 1f;
            }
            return 0f;
        }

        /// <summary>
        /// Collects interior points where the signal turns: a point above both neighbours is a
        /// peak, and one below both is a valley. A point within 1e-16 of its predecessor is
        /// skipped, so a turn spread over equal samples is not recorded. Example: 0, 2, 1, 3 yields
        /// [2, 1]. pydata is null when there are none.
        /// </summary>
        private static int DH_FindPeakVally(float[] pindata, int ndatacount, out float[] pydata)
        {
            int index = 0;
            if ((pindata == null) || (ndatacount <= 2))
            {
                pydata = null;
                return index;
            }
            float[] buffer = null;
            // At most ndatacount-2 interior points can be recorded, so this buffer is large
            // enough; it is trimmed into pydata afterwards.
            buffer = new float[ndatacount];
            bool rising = false;
            float epsilon = 1E-16f;
            for (int i = 1; i < (ndatacount - 1); i++)
            {
                if (!(Math.Abs((float)(pindata[i] - pindata[i - 1])) < epsilon))
                {
                    rising = pindata[i] > pindata[i - 1];
                    if ((pindata[i + 1] > pindata[i]) && !rising)
                    {
                        buffer[index] = pindata[i];
                        index++;
                        rising = pindata[i + 1] > pindata[i];
                    }
                    else if ((pindata[i + 1] < pindata[i]) && rising)
                    {
                        buffer[index] = pindata[i];
                        index++;
                        rising = pindata[i + 1] > pindata[i];
                    }
                }
            }
            pydata = null;
            if (index > 0)
            {
                pydata = new float[index];
                for (int j = 0; j < index; j++)
                {
                    pydata[j] = buffer[j];
                }
            }
            buffer = null;
            return index;
        }

        /// <summary>
        /// ptimedata must hold at least one block of nfft samples, and trailing samples that fall
        /// short of a full block are ignored.
        /// </summary>
        public static float GetCarAndTruckSW(float[] ptimedata, int nfft, float SampleFreq, int ntype, out float LAw)
        {
            if (((ptimedata == null) || (ptimedata.Length < nfft)) || (nfft <= 0))
            {
                LAw = 0f;
                return 0f;
            }
            int blockCount = ptimedata.Length / nfft;
            float[] ampl = new float[nfft];
            float[] sy = new float[nfft];
            float[] avgSpectrum = new float[nfft];
            for (int j = 0; j < nfft; j++)
            {
                avgSpectrum[j] = 0f;
            }
            FFT fft = new FFT();
            for (int i = 0; i < blockCount; i++)
            {
                for (int k = 0; k < nfft; k++)
                {
                    ampl[k] = ptimedata[(i * nfft) + k];
                }
                fft.fft(nfft, ampl);
                fft.GetAmple(sy);
                for (int n = 0; n < nfft; n++)
                {
                    // Keeps a running mean, so after block i each entry is the average of the
                    // first i+1 spectra. Example: 2, 4 and 6 give 2, then 3, then 4.
                    avgSpectrum[n] += (sy[n] - avgSpectrum[n]) / (i + 1);
                }
            }
            float freqStep = SampleFreq / nfft;
            float freq = 0f;
            float energy = 0f;
            float weight = 0f;
            float rms = 0f;
            int maxLines = (int)(nfft / 2.56);
            int index = 0;
            double sum = 0.0;
            while ((index < maxLines) && (freq <= 20f))
            {
                freq += freqStep;
                index++;
                if (ntype == 0)
                {
                    weight = CalcLVFW(freq);
                }
                else if (ntype == 1)
                {
                    weight = CalcLHFW(freq);
                }
                rms = avgSpectrum[index] / ((float)Math.Sqrt(2.0));
                energy += ((rms * rms) * weight) * weight;
                if (freq >= 0.5f)
                {
                    if (ntype == 0)
                    {
                        // Each line's index is raised to the tenth power here, and the total's
                        // tenth root is taken at return, so the strongest line dominates.
                        sum += Math.Pow((double)CalcCarAndTruckW(avgSpectrum[index], freq, CalcVFMC(freq)), 10.0);
                    }
                    else if (ntype == 1)
                    {
                        sum += Math.Pow((double)CalcCarAndTruckW(avgSpectrum[index], freq, CalcHFMC(freq)), 10.0);
                    }
                }
            }
            LAw = (float)Math.Sqrt((double)(2.0 * energy));
            return (float)Math.Pow(sum, 0.1);
        }

        /// <summary>
        /// Tabulates CalcHFMC from 0.5 in steps of finterval up to about 27, which is about 266
        /// points with the default 0.1. The first loop only counts points by repeated addition, so
        /// finterval must be positive for it to end.
        /// </summary>
        public static void GetHFMCCurve(out float[] pfreq, out float[] pfcoef, out int ncount, float finterval = 0.1f)
        {
            ncount = 0;
            float freq = 0.5f;
            while (freq <= 27f)
            {
                freq += finterval;
                ncount++;
            }
            if (ncount <= 0)
            {
                pfreq = null;
                pfcoef = null;
            }
            else
            {
                pfreq = new float[ncount];
                pfcoef = new float[ncount];
                for (int i = 0; i < ncount; i++)
                {
                    pfreq[i] = 0.5f + (finterval * i);
                    pfcoef[i] = CalcHFMC(pfreq[i]);
                }
            }
        }

        /// <summary>
        /// Uses the same block averaging and line walk as GetCarAndTruckSW, but runs up to 80 and
        /// sums raw CalcLocomotiveW terms; the index is 0.896*(sum)^0.1.
        /// </summary>
        public static float GetLocomotiveSW(float[] ptimedata, int nfft, float SampleFreq, int ntype, out float LAw)
        {
            if (((ptimedata == null) || (ptimedata.Length < nfft)) || (nfft <= 0))
            {
                LAw = 0f;
                return 0f;
            }
            int blockCount = ptimedata.Length / nfft;
            float[] ampl = new float[nfft];
            float[] sy = new float[nfft];
            float[] avgSpectrum = new float[nfft];
            for (int j = 0; j < nfft; j++)
            {
                avgSpectrum[j] = 0f;
            }
            FFT fft = new FFT();
            for (int i = 0; i < blockCount; i++)
            {
                for (int k = 0; k < nfft; k++)
                {
                    ampl[k] = ptimedata[(i * nfft) + k];
                }
                fft.fft(nfft, ampl);
                fft.GetAmple(sy);
                for (int n = 0; n < nfft; n++)
                {
                    avgSpectrum[n] += (sy[n] - avgSpectrum[n]) / (i + 1);
                }
            }
            float freqStep = SampleFreq / nfft;
            float freq = 0f;
            float energy = 0f;
            float weight = 0f;
            float rms = 0f;
            int maxLines = (int)(nfft / 2.56);
            int index = 0;
            double sum = 0.0;
            while ((index < maxLines) && (freq <= 80f))
            {
                freq += freqStep;
                index++;
                if (ntype == 0)
                {
                    weight = CalcLVFW(freq);
                }
                else if (ntype == 1)
                {
                    weight = CalcLHFW(freq);
                }
                rms = avgSpectrum[index] / ((float)Math.Sqrt(2.0));
                energy += ((rms * rms) * weight) * weight;
                if (freq >= 0.5f)
                {
                    if (ntype == 0)
                    {
                        sum += CalcLocomotiveW(avgSpectrum[index], freq, CalcVFMC(freq));
                    }
                    else if (ntype == 1)
                    {
                        sum += CalcLocomotiveW(avgSpectrum[index], freq, CalcHFMC(freq));
                    }
                }
            }
            LAw = (float)Math.Sqrt((double)(2.0 * energy));
            sum = 0.896 * Math.Pow(sum, 0.1);
            return (float)sum;
        }

        /// <summary>
        /// The same tabulation as GetHFMCCurve, using CalcVFMC.
        /// </summary>
        public static void GetVFMCCurve(out float[] pfreq, out float[] pfcoef, out int ncount, float finterval = 0.1f)
        {
            ncount = 0;
            float freq = 0.5f;
            while (freq <= 27f)
            {
                freq += finterval;
                ncount++;
            }
            if (ncount <= 0)
            {
                pfreq = null;
                pfcoef = null;
            }
            else
            {
                pfreq = new float[ncount];
                pfcoef = new float[ncount];
                for (int i = 0; i < ncount; i++)
                {
                    pfreq[i] = 0.5f + (finterval * i);
                    pfcoef[i] = CalcVFMC(pfreq[i]);
                }
            }
        }

        /// <summary>
        /// Inverts AwtoW as (W/k)^2 with the same k for each ntype. Example: W 1.02 with ntype 1
        /// gives 1.
        /// </summary>
        public static float WtoAw(float W, int ntype)
        {
            if (ntype == 0)
            {
                return (float)Math.Pow((double)(W / 0.914), 2.0);
            }
            if (ntype == 1)
            {
                return (float)Math.Pow((double)(W / 1.02), 2.0);
            }
            return 0f;
        }
    }
}
