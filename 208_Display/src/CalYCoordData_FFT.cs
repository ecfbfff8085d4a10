/*
 * Turns a block of complex spectral data into magnitudes for an FFT Y axis. GetBlockData reads the
 * block from the buffer or a file. When the coordinate array holds two values per axis point, it
 * builds complex points and reduces them in one of three ways: ComplexAveMag, a manual
 * magnitude-plus-CalSpectrum path, or ComplexRealMag. m_Condition's signal type and zoom averaging
 * flag choose the path. The result can then be A-weighted, using the associate array as
 * frequencies, and passed through m_TransDb. Both magnitude helpers are created once in the
 * constructor and reused for every block.
 */
using System;
using Algorithm;

namespace Display
{
    public class CalYCoordData_FFT : CalYCoordData
    {
        public CalYCoordData_FFT()
        {
            m_ComplexAveMag = new ComplexAveMag();
            m_ComplexRealMag = new ComplexRealMag();
        }

        public override int GetBlockData(int nBlockIndex, int iStart, int nCount, out float[] aCoordData, out float[] AssociateData, bool isOriginData)
        {
            int nRes;
            int nLength;
            float minunits;

            aCoordData = null;
            AssociateData = null;
            nRes = 0;

            if (m_AxisDataCondition.IsReadDataFromBuffer())
            {
                nRes = m_AxisDataCondition.GetBlockDataFromBuffer(nBlockIndex, iStart, nCount, ref aCoordData, ref AssociateData);
            }
            else
            {
                nRes = m_AxisDataCondition.GetBlockDataFromFile(nBlockIndex, iStart, nCount, ref aCoordData, ref AssociateData);
            }

            // If either array is missing, the result is empty and 0 is returned, whatever the
            // reader reported.
            if (aCoordData == null || AssociateData == null)
            {
                aCoordData = new float[0];
                AssociateData = new float[0];
                return 0;
            }

            // The output length is half the coordinate length. Blocks of any other shape skip
            // conversion and keep their raw values.
            if (aCoordData.Length == 2 * AssociateData.Length)
            {
                float[] resData = new float[aCoordData.Length / 2];

                nLength = m_AxisDataCondition.m_nAnalysisBlockSize;
                minunits = m_AxisDataCondition.m_fltSampleFreq;

                Algorithm.fcomplex[] dataComplex;

                dataComplex = Algorithm.ComplexMag.GetComplex(aCoordData, nLength);

                // If no complex points come back, resData stays all zeros and still replaces the
                // coordinate data.
                if (dataComplex != null && dataComplex.Length > 0)
                {
                    if (m_Condition.m_YSignalType == 176)
                    {
                        int nDataCount = AssociateData.Length;
                        if (m_Condition.m_IsZoomFFTAverage == 1)
                        {
                            float[] resAxis = m_ComplexAveMag.CalMag(dataComplex, minunits, nDataCount,
                                                                     m_Condition.m_AVERAGE_TYPE,
                                                                     (int)m_Condition.m_SpectrumType,
                                                                     m_Condition.m_nWinType);
                            Array.Copy(resAxis, 0, resData, 0, resData.Length);
                        }
                        else
                        {
                            // The magnitude array is built symmetric. Bin 0 comes from the real
                            // part, bins i and nDataCount - i share one value, and for even counts
                            // the middle bin uses the real part. With 8 points, bins 1-3 mirror to
                            // 7-5 and bin 4 is real only.
                            float[] aMagData = new float[nDataCount];
                            aMagData[0] = Math.Abs(dataComplex[0].re);
                            for (int i = 1; i < (nDataCount + 1) / 2; ++i)
                            {
                                aMagData[i] = (float)Math.Sqrt(dataComplex[i].re * dataComplex[i].re + dataComplex[i].im * dataComplex[i].im);
                                aMagData[nDataCount - i] = aMagData[i];
                            }
                            if (nDataCount % 2 == 0)
                            {
                                aMagData[nDataCount / 2] = Math.Abs(dataComplex[nDataCount / 2].re);
                            }

                            // CalSpectrum rewrites aMagData in place, and only its first half is
                            // kept.
                            Algorithm.Spectrum.CalSpectrum((int)m_Condition.m_SpectrumType, aMagData, nDataCount, 0, minunits,
                                                           m_Condition.m_nWinType);
                            Array.Copy(aMagData, 0, resData, 0, resData.Length);
                        }
                    }
                    else if (m_Condition.m_YSignalType == 12)
                    {
                        float[] resValue = m_ComplexAveMag.CalMag(dataComplex, minunits, nLength, m_Condition.m_AVERAGE_TYPE,
                                                                           (int)m_Condition.m_SpectrumType, m_Condition.m_nWinType);
                        Array.Copy(resValue, 0, resData, 0, resData.Length);
                    }
                    else
                    {
                        float[] resValue = m_ComplexRealMag.CalMag(dataComplex, minunits, nLength, (int)m_Condition.m_SpectrumType,
                                                                            m_Condition.m_nWinType);
                        Array.Copy(resValue, 0, resData, 0, resData.Length);
                    }
                }

                aCoordData = resData;
            }

            // Weighting runs on whatever aCoordData holds here, converted or raw, with
            // AssociateData as the frequencies.
            if (m_Condition.m_nFFTWeight == 1)
            {
                GetWeightA(AssociateData, aCoordData);
            }

            if (!isOriginData && m_TransDb != null)
            {
                m_TransDb.ProcessCoordData(ref aCoordData);
            }

            // The reader's own result is returned, not the length of the converted array.
            return nRes;
        }

        /// <summary>
        ///A-WEIGHT频率修正
        /// </summary>
        protected bool GetWeightA(float[] aXData, float[] aYData)
        {
            if (null == aXData)
                return false;
            if (null == aYData)
                return false;
            // The frequency array must cover every Y value, so the loop below always runs over the
            // Y length.
            if (aXData.Length < aYData.Length)
            {
                return false;
            }

            double fI1 = 20.6;
            double fI2 = 107.7;
            double fI3 = 737.9;
            double fI4 = 12194;

            double fI1Square = Math.Pow(fI1, 2);
            double fI2Square = Math.Pow(fI2, 2);
            double fI3Square = Math.Pow(fI3, 2);
            double fI4Square = Math.Pow(fI4, 2);

            // 10^0.1 ≈ 1.259 is a 2 dB amplitude gain that normalizes the A-weighting curve. With
            // it, the gain is about 1 at 1000 Hz, and values at 0 Hz become 0.
            double fdB = Math.Pow(10, 0.1);
            double fR = 0;
            for (int i = 0; i < (aXData.Length > aYData.Length ? aYData.Length : aXData.Length); ++i)
            {
                double fGetweightA = 0;
                fR = Math.Pow(aXData[i], 2);
                fGetweightA = fdB * fI4Square * Math.Pow(aXData[i], 4) / ((fR + fI1Square) * Math.Sqrt(fR + fI2Square) * Math.Sqrt(fR + fI3Square) * (fR + fI4Square));
                aYData[i] *= (float)fGetweightA;
            }
            return true;
        }
        private Algorithm.ComplexAveMag m_ComplexAveMag;
        private Algorithm.ComplexRealMag m_ComplexRealMag;

        public Condition m_Condition;
    }
}
