/*
 * Supplies block data for an analysis Y axis. A block is read from the buffer or from a file.
 * Unless raw data is requested, it then passes through the spectrum getter and, if set, m_TransDb.
 * Construction fixes exponential averaging and creates the spectrum getter.
 */
namespace Display
{
    public class CalYCoordDataAnalysis:CalYCoordData
    {
        public CalYCoordDataAnalysis()
        {
            m_nAverageType = (int)Algorithm.AVERAGE_TYPE.AVERAGE_MODE_EXPONENT;
            m_GetCoordSpectrum = new GetCoord_Spectrum();
        }

        public override int GetBlockData(int nBlockIndex, int iStart, int nCount, out float[] aCoordData, out float[] AssociateData,bool isOriginData)
        {
            aCoordData = null;
            AssociateData = null;
            if (m_AxisDataCondition.IsReadDataFromBuffer())
            {
                m_AxisDataCondition.GetBlockDataFromBuffer(nBlockIndex, iStart, nCount, ref aCoordData, ref AssociateData);
            }
            else
            {
                m_AxisDataCondition.GetBlockDataFromFile(nBlockIndex, iStart, nCount, ref aCoordData, ref AssociateData);
            }

            // A missing block returns 0 with an empty coordinate array. A non-null associate array
            // from the reader is kept.
            if (aCoordData == null)
            {
                aCoordData = new float[0];
                if (AssociateData == null)
                {
                    AssociateData = new float[0];
                }
                return 0;
            }

            if (!isOriginData)
            {
                SpectrumProcess(ref aCoordData);

                if (m_TransDb != null)
                {
                    m_TransDb.ProcessCoordData(ref aCoordData);
                }
            }

            return aCoordData.Length;
        }


        protected void SpectrumProcess(ref float[] aCoordData)
        {
            if (null != aCoordData
                && null != m_GetCoordSpectrum)
            {
                float[] yData = null;
                // GetCoord fills a new output array, which then replaces the caller's array. With
                // no getter, the data passes through unchanged.
                m_GetCoordSpectrum.GetCoord(aCoordData, ref yData);
                aCoordData = yData;
            }
            
        }

        public GetCoord_Spectrum m_GetCoordSpectrum;
        public int m_nAverageType;
    }
}
