/*
 * Computes the frequency response of an IIR filter from its numerator and denominator
 * coefficients. Both response getters share one lazy computation that fills the frequency, phase
 * and amplitude arrays together, so later calls return the stored arrays. Amplitude is normalised
 * to its peak and converted to decibels; phase is in radians. Coefficients must already be in
 * m_pNumerator and m_pDenominator, since no design method here sets them.
 */
using System;
namespace Algorithm
{
	public class IIRFilter: ClassicFilter
	{
		//滤波器参数
		public const double abs_error = 1e-10; //零值判别的允许误差

		/// <summary>
		/// Used as the highest coefficient index for both numerator and denominator, so each array
		/// needs at least m_nKsection + 1 entries.
		/// </summary>
		protected int m_nKsection;
		protected double[] m_pNumerator;//分子
		protected double[] m_pDenominator;//分母
		
		public virtual int Design()
		{
			return 0;
		}
		
		// 获取滤波器系数
		public override double[] GetNumerator()
		{
			return m_pNumerator;
		}
		// 获取滤波器系数
		public override double[] GetDenominator()
		{
			return m_pDenominator;
		}
		
		// 求滤波器的幅值频响
		public override double[] CalAmpFreqresponse(ref int nFrePoint)
		{
			// The stored amplitude is returned as is once computed; the response is computed only
			// when phase is also absent, because one pass fills both arrays.
			if (m_nfreqPoints <= 0)
				return null;
			nFrePoint = m_nfreqPoints;
			if (m_pNumerator == null || m_pDenominator == null)
				return null;
			if (m_pAmple != null)
				return m_pAmple;
			if (m_pPhase == null)
				GetFreqrespone(m_nKsection);
			return m_pAmple;			
		}
		
		// 求滤波器的相位频响
		public override double[] GetPhaFreqresponse(ref int nFreqPoint)
		{
			// Unlike the amplitude getter, the point count is written only after the coefficients
			// are checked.
			if (m_pNumerator == null || m_pDenominator == null)
				return null;
			if (m_nfreqPoints <= 0)
				return null;
			nFreqPoint = m_nfreqPoints;		
			if (m_pPhase != null)
				return m_pPhase;		
			if (m_pAmple == null)
				GetFreqrespone(m_nKsection);
			return m_pPhase;			
		}
		
		//求幅值和相位频响
		protected bool GetFreqrespone(int nKection)
		{
			//实数部分
			double[] hreal = null;
			//虚数部分
			double[] himag = null;
			
			int absearch;
			int i;
			double df;
			
			absearch = m_nfreqPoints;
			hreal = new double[absearch];
			himag = new double[absearch];

			m_pFreq = new double[m_nfreqPoints];
			m_pPhase = new double[m_nfreqPoints];
			m_pAmple = new double[m_nfreqPoints];
			
			// Points are spaced evenly from 0 up to just below half the sampling frequency, e.g.
			// 1000 Hz over 2048 points gives about 0.244 Hz steps, with the last point near 499.76
			// Hz.
			df = 0.5 * m_dfN / m_nfreqPoints;
			// Denominator is passed first because freqrespone takes the denominator as a and the
			// numerator as b.
			freqrespone(m_pDenominator, m_pNumerator, m_nfreqPoints, ref hreal, ref himag, nKection, nKection);
			for (i = 0; i < m_nfreqPoints; i++)
			{
			// Treats a near-zero response as phase 0. Atan2 returns values
			// in -pi..pi.
			if (Math.Abs(hreal[i]) < 1.0e-40 && Math.Abs(himag[i]) < 1.0e-40)
			{
			m_pPhase[i] = 0.0;
			}
			else
			{
			m_pPhase[i] = Math.Atan2(himag[i], hreal[i]);
			}
			}
			
			for (i = 0; i < m_nfreqPoints; i++)
			{
			m_pAmple[i] = Math.Sqrt(hreal[i] * hreal[i] + himag[i] * himag[i]);
			m_pFreq[i] = df * i;
			}
			
			{
				// A sorted copy puts the largest amplitude at the last index, which is used as the
				// peak for normalisation.
				double[] tempAmple = new double[m_nfreqPoints];
				for (i = 0; i < m_nfreqPoints; i ++)
				{
					tempAmple[i] = m_pAmple[i];
				}
				
				/*冒泡排序法*/
				for(int j = 0; j < m_nfreqPoints - 1; j++)
				{
					/*最多做m_nfreqPoints - 1趟排序*/
					for(int k = 0 ; k < m_nfreqPoints - 1 - j ; k++)
					{
						/*对当前无序区间arr[0......length-j-1]进行排序(j的范围是0~
m_nfreqPoints-1 )*/
						if(tempAmple[k] > tempAmple[k+1])
						{
							
							/*交换*/
							double temp = tempAmple[k];
							tempAmple[k] = tempAmple[k+1];
							tempAmple[k+1] = temp;
						}
					}
				}
				
				for (int l = 0; l < m_nfreqPoints; l ++)
				{
					m_pAmple[l] = m_pAmple[l]/tempAmple[m_nfreqPoints - 1];
				}
				// A zero amplitude takes the next point's value so the dB conversion below does
				// not produce negative infinity.
				for (int m = 0; m < m_nfreqPoints; m ++)
				{
					if (m_pAmple[m] == 0)
					{
						m_pAmple[m] = m_pAmple[m+1];
					}
				}
				// After normalisation the peak is 0 dB and all other points are negative or zero.
				for (int n = 0; n < m_nfreqPoints; n ++)
				{
					m_pAmple[n] = 20.0 * Math.Log10(m_pAmple[n]);
				}
			}
			
			return true;
		}
		
		//计算频率响应
		protected void freqrespone(double[] a, double[] b, int n, ref double[] hreal,
		                           ref double[] himag, int na, int nb)
		{
			
			int i, k;
			double s, wt, mid, midx, hr, hi;
			double[] realpart, imagepart, denreal, denimag, denominator;
			
			// s is pi/n, so angular frequency wt runs from 0 up to pi*(n-1)/n radians per sample.
			s = 4.0 * Math.Atan(1.0) / n;
			realpart = new double[n];
			imagepart = new double[n];
			denreal = new double[n];
			denimag = new double[n];
			denominator = new double[n];
			
			Array.Clear(realpart, 0, n);
			Array.Clear(imagepart, 0, n);
			Array.Clear(denreal, 0, n);
			Array.Clear(denimag, 0, n);
			Array.Clear(denominator, 0, n);
			Array.Clear(hreal, 0, n);
			Array.Clear(himag, 0, n);
			
			for (i = 0; i < n; i++)
			{
				wt = i * s;
				hreal[i] = 1.0;
				himag[i] = 0.0;
				for (k = 0; k < nb + 1; k++)
				{
					realpart[i] += b[k] * Math.Cos(k * wt);
					imagepart[i] -= b[k] * Math.Sin(k * wt);
				}
				
				for (k = 0; k < na + 1; k ++)
				{
					denreal[i] += a[k] * Math.Cos(k * wt);
					denimag[i] -= a[k] * Math.Sin(k * wt);
				}
				denominator[i] = denreal[i] * denreal[i] + denimag[i] * denimag[i];
				// Complex division B/A, done by multiplying by the conjugate of A and dividing by
				// its squared magnitude.
				mid = (realpart[i] * denreal[i] + imagepart[i] * denimag[i]) / denominator[i];
				midx = (imagepart[i] * denreal[i] - realpart[i] * denimag[i]) / denominator[i];
				// hreal starts at 1 and himag at 0, so this product simply leaves hr = mid and hi
				// = midx.
				hr = hreal[i] * mid - himag[i] * midx;
				hi = hreal[i] * midx + himag[i] * mid;
				hreal[i] = hr;
				himag[i] = hi;
			}
		}
	}
}
