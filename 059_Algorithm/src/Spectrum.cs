/*
 * Converts an amplitude spectrum, in place, into another unit: rms, power, power or amplitude
 * density, doubled amplitude, or weighted sound pressure level in dB. CalSpectrum chooses the
 * conversion from nSpectrumType and rewrites only the nAnalysisBlockSize entries starting at
 * nOffset. The density types divide by the line spacing, fltFreq / nAnalysisBlockSize, and the
 * power density types also divide by the coefficient from GetWinBandCoef. The dB types call
 * GetWeightGain at each line's frequency. SPECTRUM_TYPE_EU and unknown types leave the data
 * unchanged.
 */
using System;

namespace Algorithm
{
    public class Spectrum
    {
        public const int SPECTRUM_TYPE_EU = 0;
        public const int SPECTRUM_TYPE_EUrms = 1;
        public const int SPECTRUM_TYPE_EUEU = 2;
        public const int SPECTRUM_TYPE_EUrmsEUrms = 3;
        public const int SPECTRUM_TYPE_EUEUHZ = 4;
        public const int SPECTRUM_TYPE_EUrmsEUrmsHZ = 5;
        public const int SPECTRUM_TYPE_EURootHZ = 6;
        public const int SPECTRUM_TYPE_EUrmsRootHZ = 7;
        public const int SPECTRUM_TYPE_EU2 = 8;
        // sound pressure level spectra (dB re 20 uPa) through the A, B, C or no (linear) weighting network
        public const int SPECTRUM_TYPE_DBA = 9;
        public const int SPECTRUM_TYPE_DBB = 10;
        public const int SPECTRUM_TYPE_DBC = 11;
        public const int SPECTRUM_TYPE_DBL = 12;


        public static void CalSpectrum(
            int nSpectrumType, 
            float[] fltData, 
            int nAnalysisBlockSize, 
            int nOffset, 
            float fltFreq, 
            int nWinType)
        {
            // The spacing must be taken before the next line turns nAnalysisBlockSize into an end
            // index; e.g. fltFreq 1000 with 100 lines gives 10, and with nOffset 5 the loops cover
            // indices 5 to 104.
            double d_freq = fltFreq / nAnalysisBlockSize;
            nAnalysisBlockSize += nOffset;

            switch (nSpectrumType)
            {
                // The input is already an amplitude spectrum, so nothing changes.
                case SPECTRUM_TYPE_EU://幅值谱
                    break;
                case SPECTRUM_TYPE_EUrms://有效值谱
                    // Peak to rms: 1.0 becomes about 0.707.
                    for (int i = nOffset; i < nAnalysisBlockSize; i++)
                        fltData[i] = Convert.ToSingle(fltData[i] / Math.Sqrt(2));
                    break;
                case SPECTRUM_TYPE_EUEU://幅值自功率谱
                    for (int i = nOffset; i < nAnalysisBlockSize; i++)
                        fltData[i] = Convert.ToSingle(fltData[i] * fltData[i]);
                    break;
                case SPECTRUM_TYPE_EUrmsEUrms://有效值自功率谱
                    for (int i = nOffset; i < nAnalysisBlockSize; i++)
                        fltData[i] = Convert.ToSingle(fltData[i] * fltData[i] / 2);
                    break;
                case SPECTRUM_TYPE_EUEUHZ://幅值功率谱密度
                    // Squared amplitude over window coefficient times spacing; e.g. amplitude 3,
                    // Hanning (1.5) and spacing 10 give 9 / 15 = 0.6.
                    double d_div = GetWinBandCoef(nWinType);
                    d_div = d_div * d_freq;
                    for (int i = nOffset; i < nAnalysisBlockSize; i++)
                        fltData[i] = Convert.ToSingle(fltData[i] * fltData[i] / d_div);
                    break;
                case SPECTRUM_TYPE_EUrmsEUrmsHZ://有效值功率谱密度
                    // d_div is declared in the previous case, because switch sections share one
                    // scope, so it is only assigned here. The extra factor 2 halves the result,
                    // giving 9 / 30 = 0.3 for the same example.
                    d_div = GetWinBandCoef(nWinType);
                    d_div = d_div * 2 * d_freq;
                    for (int i = nOffset; i < nAnalysisBlockSize; i++)
                        fltData[i] = Convert.ToSingle(fltData[i] * fltData[i] / d_div);
                    break;
                case SPECTRUM_TYPE_EURootHZ://幅值谱密度
                    // Divides by the square root of the spacing; a spacing of 4 halves each value.
                    for (int i = nOffset; i < nAnalysisBlockSize; i++)
                        fltData[i] = Convert.ToSingle(fltData[i] / Math.Sqrt(d_freq));
                    break;
                case SPECTRUM_TYPE_EUrmsRootHZ://有效值谱密度
                    d_div = Math.Sqrt(2) * Math.Sqrt(d_freq);
                    for (int i = nOffset; i < nAnalysisBlockSize; i++)
                        fltData[i] = Convert.ToSingle(fltData[i] / d_div);
                    break;
                case SPECTRUM_TYPE_EU2:
                    for (int i = nOffset; i < nAnalysisBlockSize; i++)
                        fltData[i] = Convert.ToSingle(fltData[i] * 2);
                    break;
                case SPECTRUM_TYPE_DBA:
                case SPECTRUM_TYPE_DBB:
                case SPECTRUM_TYPE_DBC:
                case SPECTRUM_TYPE_DBL:
                    // rms amplitude of each line as a level re 20 uPa, plus the network's gain at
                    // the line's frequency; a line the network removes (DC) is set to 0
                    for (int i = nOffset; i < nAnalysisBlockSize; i++)
                    {
                        // Line k past nOffset sits at k times the spacing, so the first line is
                        // treated as frequency 0.
                        double gain = GetWeightGain(nSpectrumType, (i - nOffset) * d_freq);
                        double rms = fltData[i] / Math.Sqrt(2);
                        // The level is 20·log10(rms·gain / 20 µPa); e.g. a peak of 2.83e-5 with
                        // gain 1 gives rms 2e-5 and 0 dB, and ten times that peak gives 20 dB. A
                        // non-positive rms also yields 0 instead of a logarithm of zero or a
                        // negative number.
                        fltData[i] = (gain > 0 && rms > 0) ? Convert.ToSingle(20 * Math.Log10(rms * gain / 2e-5)) : 0f;
                    }
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Linear gain of the A, B or C weighting network (IEC 61672, normalised to 1 at 1 kHz)
        /// at frequency f; the linear network (DBL) has gain 1.
        /// </summary>
        private static double GetWeightGain(int nSpectrumType, double f)
        {
            // The A, B and C numerators carry f^4, f^3 and f^2, so each gain is 0 at f = 0. The
            // trailing power of ten adds a fixed 2.00, 0.17 or 0.06 dB respectively.
            double f2 = f * f;
            double c1 = 20.6 * 20.6, c4 = 12194.0 * 12194.0;
            switch (nSpectrumType)
            {
                case SPECTRUM_TYPE_DBA:
                    return c4 * f2 * f2 / ((f2 + c1) * Math.Sqrt((f2 + 107.7 * 107.7) * (f2 + 737.9 * 737.9)) * (f2 + c4)) * Math.Pow(10, 2.00 / 20);
                case SPECTRUM_TYPE_DBB:
                    return c4 * f2 * f / ((f2 + c1) * Math.Sqrt(f2 + 158.5 * 158.5) * (f2 + c4)) * Math.Pow(10, 0.17 / 20);
                case SPECTRUM_TYPE_DBC:
                    return c4 * f2 / ((f2 + c1) * (f2 + c4)) * Math.Pow(10, 0.06 / 20);
                default:
                    return 1.0;
            }
        }

        /// <summary>
        /// Supplies the window divisor used by the power density types in CalSpectrum; unknown
        /// window numbers fall through to the default and give 1.0, the same as the rectangular
        /// window.
        /// </summary>
        public static float GetWinBandCoef(int nWinType)
        {
            float winbandcoef = 1.0f;

            // Any int casts to WIN_TYPE without a range check, which is why the default branch
            // matters.
            WIN_TYPE wintype = (WIN_TYPE)nWinType;
            switch (wintype)
            {
                case WIN_TYPE.WIN_TYPE_RECTANGLE: winbandcoef = 1.0f; break;
                case WIN_TYPE.WIN_TYPE_HANNING: winbandcoef = 1.5f; break;
                case WIN_TYPE.WIN_TYPE_HAMMING: winbandcoef = 1.362825f; break;
                case WIN_TYPE.WIN_TYPE_FLATTOP: winbandcoef = 3.769786f; break;
                case WIN_TYPE.WIN_TYPE_TRIANGLE: winbandcoef = 1.333333f; break;
                case WIN_TYPE.WIN_TYPE_BLACKMAN: winbandcoef = 1.726757f; break;
                default: break;
            }

            return winbandcoef;
        }
    }
}
