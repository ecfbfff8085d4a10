/*
 * Computes the cross-correlation of two equal-length blocks, or the autocorrelation of the first,
 * using zero-padded FFTs. CalCorrelation sizes the static buffers, then runs DHCorrelation twice:
 * once raw, into m_ppfltxx, and once normalized by overlap, into m_ppfltxx1. Every instance shares
 * these static buffers.
 */
using System;

namespace Algorithm
{
    public class Correlation
    {
        public static float[] m_ppfltxx;
        public static float[] m_ppfltxx1;
        protected static float[] m_pResult, m_xyi, m_xyr, m_xr, m_xi, m_yr, m_yi;
        /// <summary>
        /// The arrays are only reallocated when a larger block size arrives, and smaller sizes
        /// reuse them.
        /// </summary>
        public void InitBlockSize(int nBlockSize){
                int nFFTSize= nBlockSize * 2;
                if(m_ppfltxx == null || m_ppfltxx.Length < nFFTSize - 1){
                    m_ppfltxx = new float[nFFTSize - 1];
                    m_ppfltxx1 = new float[nFFTSize - 1];
                    m_pResult = new float[nFFTSize];
                    m_xyr = new float[nFFTSize];
                    m_xr = new float[nFFTSize];
                    m_yr = new float[nFFTSize];
                    m_xi = new float[nFFTSize];
                    m_yi = new float[nFFTSize];
                    m_xyi = new float[nFFTSize];
                }
        }

        public void CalCorrelation(int fftBlockSize, int icorre,
           float[] refTimeData, float[] fltTimeData){
                int nFFTSize = fftBlockSize * 2;
                InitBlockSize(fftBlockSize);
                int j;
            Array.Clear(m_ppfltxx, 0, nFFTSize - 1);
            Array.Clear(m_ppfltxx1, 0, nFFTSize - 1);

            DHCorrelation(refTimeData, fltTimeData, ref m_pResult, fftBlockSize, nFFTSize, icorre, 0);
                // DHCorrelation never writes corr[0], so copying starts at index 1. This gives
                // 2m-1 lags, with zero lag at index m-1.
                for (j = 0; j < nFFTSize - 1; j++)
                    m_ppfltxx[j] = m_pResult[j+1];

            DHCorrelation(refTimeData, fltTimeData, ref m_pResult, fftBlockSize, nFFTSize, icorre, 1);
            for (j = 0; j < nFFTSize - 1; j++)
                    m_ppfltxx1[j] = m_pResult[j+1];
        }

        public void DHCorrelation(float[] x, float[] y, ref float[] corr,
			int m, int n, int icorre, int option){
							float[] xr, xi, yr, yi, xyr, xyi;
							int j;

	xyi = m_xyi;
	xyr = m_xyr;
	xr = m_xr;
	xi = m_xi;
	yr = m_yr;
	yi = m_yi;

	for (j = 0; j < m; j++) {
		xr[j] = x[j];
		xi[j] = 0.0F;
	}

	for (j = m; j < n; j++) {
		xr[j] = 0.0F;
		xi[j] = 0.0F;
	}

	KKFFT.kkfft(xr, xi, n, yr, yi, 0);

	for (j = 0; j < n; ++j) {
		yr[j] *= n / 2;
		yi[j] *= n / 2;
	}

	if (icorre == 1) {
	for (j = 0; j < m; j++) {
		xr[j] = y[j];
		xi[j] = 0.0F;
	}
	for (j = m; j < n; j++) {
		xr[j] = 0.0F;
		xi[j] = 0.0F;
	}

	KKFFT.kkfft(xr, xi, n, xyr, xyi, 0);

	for (j = 0; j < n; j++) {
		xyr[j] *= n / 2;
		xyi[j] *= n / 2;
	}
	}

	// ACF and correlation
	if (icorre == 0) {
	for (j = 0; j < n; ++j) {
		// The power spectrum of x alone makes the inverse transform an autocorrelation.
		xr[j] = (yr[j] * yr[j] + yi[j] * yi[j]) / (n / 2.0F); 
		xi[j] = 0.0F;
	}
	} else if (icorre == 1) {
	for (j = 0; j < n; ++j) {
		// This multiplies y's spectrum by the conjugate of x's spectrum.
		xr[j] = (xyr[j] * yr[j] + xyi[j] * yi[j]) / (n / 2.0F);
		xi[j] = (xyi[j] * yr[j] - xyr[j] * yi[j]) / (n / 2.0F);
	}
	}

	KKFFT.kkfft(xr, xi, n, yr, yi, 1);

	/* convert time dalay to sampling point */
	for (j = m; j < n; j++) {
		// Zero lag lands at index m. For example, with m=4 and n=8, corr[5] and corr[3] both get
		// yr[1], through to corr[7] and corr[1] from yr[3].
		corr[j] = yr[j - m];
		corr[n - j] = yr[j - m];
	}

	if (option == 1) {
	// Each lag is divided by its fraction of overlapping samples. For example, with m=4, corr[1]
	// ends up multiplied by 4.
	for (j = 1; j < m; j++)
		corr[j] /= (float)j / m;
	for (j = m; j < n; j++)
		corr[j] /= (float)(n - j) / m;
	}
	}

    }
}
