/*
 * Designs a digital Butterworth band-pass filter and runs it over blocks of samples. SetParams
 * checks and stores the band edges, then calls butter. butter takes analog prototype sections from
 * bwtf, maps them to the band in fblt and to digital form in bilinear, and IIRconv merges them
 * into one numerator and denominator. FilData filters with those coefficients and a delay state
 * that persists between calls, so consecutive blocks act as one continuous signal. SetParams must
 * succeed before FilData is called.
 */
using System;
using System.Runtime.CompilerServices;

namespace Algorithm
{
    public class ButterBandpassFilter
    {
        /// <summary>
        /// Denominator coefficients, normalized so index 0 is 1; the numerator array below has the
        /// same length, m_nLength.
        /// </summary>
        double[] m_nIIRFilterCoefA;
        double[] m_nIIRFilterCoefB;
        /// <summary>
        /// Transposed direct-form delay state, one slot shorter than the coefficient arrays.
        /// </summary>
        double[] m_pFilterTemp;
        /// <summary>
        /// butter sets these: section count and the polynomial degree per section (4 for band 3),
        /// so order 2 gives one degree-4 section.
        /// </summary>
        int m_nSection = 0;
        int m_nCountPerSection = 0;
        int m_nOrder = 0;
        int m_nLength = 0;
        /// <summary>
        /// SetParams always sets this to 3, which fblt handles as band-pass.
        /// </summary>
        int m_nBand = 0;
        double m_dFs = 0;
        /// <summary>
        /// Lower (m_df2) and upper (m_df3) band edges in Hz; butter divides them by m_dFs.
        /// </summary>
        double m_df2 = 0;
        double m_df3 = 0;

         /// <summary>
         /// Filters a 100 Hz sine sampled at 5000 Hz through a 50–100 Hz band in 100 blocks of 1000
         /// samples. Because state carries across FilData calls, so holds one continuous output
         /// beside the input in si.
         /// </summary>
         [MethodImpl(MethodImplOptions.NoInlining)] public void example()
		{
			ButterBandpassFilter filter = new ButterBandpassFilter();
			float Fs = 5000;
			float F0h = 100;
			float F0l = 50;
			filter.SetParams(Fs, F0h, F0l);
			int len = 100000;
			int N = 1000;
			int M = 100;
			float[] si = new float[len];
			float[] so = new float[len];
			float[] sw = new float[N];
			float[] sx = new float[N];

			int i;
			int k;

			for (i = 0; i < M; i++)
			{
				for (k = 0; k < N; k++ )
				{
					sw[k] = (float)(100 * Math.Sin(2 * Math.PI * 100 * (i * N + k) / Fs));
				}

				filter.FilData(sw, sx);

				for (k = 0; k < N; k++ )
				{
					si[i * N + k] = sw[k];
					so[i * N + k] = sx[k];
				}
			}
		}

		/// <summary>
		/// Clears the delay state but keeps the coefficients, so a new signal does not inherit the
		/// previous tail; does nothing until SetParams has allocated the state.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public void reset()
		{
			if (null != m_pFilterTemp)
			{
				if (m_nLength >= 2)
				{
					InitPreInputValue(0);			
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public void releasebuffer()
		{
			{
				m_pFilterTemp = null;
			}

			m_nIIRFilterCoefB = null;
			m_nIIRFilterCoefA = null;
			
		}

		/// <summary>
		/// Both edges must be positive and no higher than SampleFrequency/2.56 (1953.125 Hz at 5000
		/// Hz), and the upper edge must be strictly above the lower. A false return leaves the
		/// buffers released.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public bool SetParams(float SampleFrequency, float CutOffFreqUp, float CutOffFreqDown)
		{
			releasebuffer();

            if (SampleFrequency < 0.000001)
                return false;

            if (CutOffFreqUp < 0.000001)
                return false;

            if (CutOffFreqUp > SampleFrequency / 2.56f)
                return false;

			if (CutOffFreqDown < 0.000001)
				return false;

			if (CutOffFreqDown > SampleFrequency / 2.56f)
				return false;

            if (CutOffFreqUp <= CutOffFreqDown)
				return false;

			SetBand(3);
			SetRate(SampleFrequency);
            SetFreq2(CutOffFreqDown);
            SetFreq3(CutOffFreqUp);

			// Order 2 yields one second-order prototype, which the band mapping turns into a
			// fourth-order filter with five coefficients.
			butter(2);

			InitPreInputValue(0);
			return true;
		}

		/// <summary>
		/// Each output is b0*x plus the first state slot; every slot then takes the next slot plus
		/// b times x minus a times the output. fOut must be at least as long as fIn.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public void FilData(float[] fIn, float[] fOut)
		{
			int i, j;
			double temp;

			for (i = 0; i < fIn.Length; i++)
			{
				temp = m_nIIRFilterCoefB[0] * fIn[i] + m_pFilterTemp[0];

				for(j = 0; j < m_nLength-2; j++)
				{
					m_pFilterTemp[j] = m_nIIRFilterCoefB[j+1] * fIn[i] + m_pFilterTemp[j+1] - m_nIIRFilterCoefA[j+1] * temp;
				}
				// The last slot has no successor to add.
				m_pFilterTemp[m_nLength-2] = m_nIIRFilterCoefB[m_nLength-1] * fIn[i] - m_nIIRFilterCoefA[m_nLength-1] * temp;
				fOut[i] = (float)temp;
			}
		}

		/// <summary>
		/// Writes zero into every state slot whatever dPrevalue holds.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] private void InitPreInputValue(double dPrevalue)
		{
			int i;

			for(i = m_nLength - 2; i >= 0; i--)
			{
				m_pFilterTemp[i] = 0;
			}
		}

		/// <summary>
		/// Returns 0 for a non-positive order, -1 when the total order exceeds 20, else 1. Each
		/// section's digital polynomials go into b_fblt and a_fblt at stride n+1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] private int butter(int nOrder = 2)
		{
			int n;
			int ln;
			int i, k;
			int flag;
			double Fs, f3, f2;

			double[] temp;
			double[] a;
			double[] b;
			double[] c;
			double[] b_fblt;
			double[] a_fblt;

			double fln = 0, fhn = 0;

			if( nOrder <= 0 ){
				return 0;
			}

			flag = m_nBand;
			Fs = m_dFs;
			f2 = m_df2;
			f3 = m_df3;

			// Band mapping for flags 3 and above doubles each section's degree from 2 to 4.
			n = (flag < 3) ? 2 : 4;

			// det order;
			ln = ((nOrder % 2) == 0) ? nOrder/2 : (nOrder+1)/2;

			m_nOrder = ln*n;
			m_nLength = m_nOrder + 1;
			m_nSection = ln;
			m_nCountPerSection = n;

            if (m_nOrder > 20)
            {
                return -1;
            }

			temp = new double[5];
			c = new double[5];
			b_fblt = new double[ln*(n+1)];
			a_fblt = new double[ln*(n+1)];

			// changed to normalized frequency
			f2 = f2/Fs;
			f3 = f3/Fs;

			if((flag == 2) || (flag == 3))
			{
				fln = f2;
			}

			if(flag <= 3)
			{
				fhn = f3;
			}

			b = new double[n+1];
			a = new double[n+1];

			for(k = 0; k < ln; k++)
			{
				bwtf(2*ln, k, 4, temp, c);
				fblt(temp, c, n, flag, fln, fhn, b, a);

				for(i = 0; i <= n; i++)
				{
					b_fblt[k*(n+1)+i] = b[i];
					a_fblt[k*(n+1)+i] = a[i];
				}
			}

			IIRconv(b_fblt, a_fblt);

			// all done
			return 1;
		}

		/// <summary>
		/// Fills d and c, indexed by power of s, with one factor of the degree-ln Butterworth
		/// polynomial. The numerator is 1, and the denominator is s^2 + c1 s + 1, or s + 1 when
		/// alpha is 0. Example: ln 2, k 0 gives alpha -0.5 and c1 = -2cos(3π/4) ≈ 1.414.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] private void bwtf(int ln, int k, int n, double[] d, double[] c)
		{
			int m;
			double alpha;

			d[0] = 1;
			c[0] = 1;

			for(m = 1; m <= n; m++)
			{
				d[m] = 0;
				c[m] = 0;
			}

			alpha = (double)k + 1 - ((ln + 1)/2.0);

			if(alpha != 0)
			{
				c[1] = -2 * Math.Cos((2*(k+1)+ln-1)*Math.PI/(2 * ln));
				c[2] = 1;
			}
			else
			{
				c[1] = 1;
			}
		}

		/// <summary>
		/// Prewarps the edges with tan(π f), substitutes s by (s^2 + w0)/(bw s), and multiplies
		/// through by (bw s)^n1, so degree n1 becomes 2*n1. Expanding (s^2 + w0)^i places each term
		/// at power n1+i-2*i1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] private void fblt(double[] d, double[] c, int n, int band, double fln, double fhn, double[] b, double[] a)
		{
			int i, j, k, n1, i1, i2;
			double h, l, s, s1, s2, s3, bw, w0;
			double[] t;

			l = Math.Tan(Math.PI*fln);

			// n1 becomes the highest power that is nonzero in either polynomial.
			for(i = n; i >= 0; i--)
			{
				if((c[i] != 0) || (d[i] != 0))
				{
					break;
				}
			}
			n1 = i;

			switch(band)
			{
				case 1:
				case 2:
					j = n1;
					break;

				case 3:
				case 4:
					j = 2*n1;
					break;

				default:
					bilinear(d, c, b, a, n);
					return;
			}

			i2 = j + 1;

			if((band == 1) || (band == 2))
			{
				if(band == 2)
				{
					for(i = 0; i <= n1/2; i++)
					{
						s       = d[i];
						d[i]    = d[n1-i];
						d[n1-i] = s;
						s       = c[i];
						c[i]    = c[n1-i];
						c[n1-i] = s;
					}
				}

				for(i = 0; i <= n1; i++)
				{
					d[i] = d[i] / Math.Pow(l, i);
					c[i] = c[i] / Math.Pow(l, i);
				}
			}
			else
			{
				t = new double[i2*i2];
				h = Math.Tan(Math.PI * fhn);
				bw = h - l;
				w0 = l * h;

				if(band == 4)
				{
					for(i = 0; i <= n1/2; i++)
					{
						s       = d[i];
						d[i]    = d[n1-i];
						d[n1-i] = s;
						s       = c[i];
						c[i]    = c[n1-i];
						c[n1-i] = s;
					}
				}

				for(i = 0; i <= j; i++)
				{
					t[i] = 0;
					t[i2+i] = 0;
				}

				for(i = 0; i <= n1; i++)
				{
					s1 = d[i] * Math.Pow(bw, n1-i);
					s2 = c[i] * Math.Pow(bw, n1-i);

					for(i1 = 0; i1 <= i; i1++)
					{
						k = n1 + i - 2*i1;
						// combin(i,i) is i!, so s3 equals C(i,i1).
						s3 = combin(i,i)/(combin(i1,i1)*combin(i-i1,i-i1));
						t[k] += s1 * Math.Pow(w0, i1) * s3;
						t[i2+k] += s2 * Math.Pow(w0, i1) * s3;
					}
				}

				for(i = 0; i <= j; i++)
				{
					d[i] = t[i];
					c[i] = t[i2+i];
				}
			}

			bilinear(d, c, b, a, n);
		}

		/// <summary>
		/// Falling product of i2 factors starting at i1, or 1 when i2 is 0; combin(3,3) = 6.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] private double combin(int i1, int i2)
		{
			double s = 1;
			int i = 0;

			if(i2 != 0)
			{
				i = i1;

				while(i > (i1 - i2))
				{
					s *= i;
					i--;
				}
			}
			else
			{
				return s = 1;
			}

			return s;
		}

		/// <summary>
		/// Substitutes s = (1 - z^-1)/(1 + z^-1). Row i1 of d1 holds the z^-1 coefficients of (1 -
		/// z^-1)^i1 (1 + z^-1)^(n-i1), seeded from binomial row 0. Both polynomials are summed over
		/// these rows and divided by the denominator's constant term.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] private void bilinear(double[] d, double[] c, double[] b, double[] a, int n)
		{
			int i1, i, i2;
			double s, t, fi;
			double[][] d1;

			t = 1;
			i2 = n + 1;

			d1 = new double[i2][];
			for(int aa = 0; aa < i2; aa++)
			{
				d1[aa] = new double[i2];
			}

			for(i1 = 0; i1 <= n; i1++)
			{
				d1[i1][0] = 1;
			}

			fi = 1;
			for(i = 1; i <= n; i++)
			{
				fi = fi * (n - i + 1) / i;
				d1[0][i] = fi;
			}

			for(i = 1; i <= n; i++)
			{
				for(i1 = 1; i1 <= n; i1++)
				{
					d1[i1][i] = d1[i1-1][i] - d1[i1][i-1] - d1[i1-1][i-1];
				}
			}

			// Running downward leaves t holding the denominator coefficient at index 0.
			for(i = n; i >= 0; i--)
			{
				b[i] = 0;
				s = 0;

				for(i1 = 0; i1 <= n; i1++)
				{
					b[i] = b[i] + d1[i1][i] * d[i1];
					s += d1[i1][i] * c[i1];
				}

				t = s;

				if(i != 0)
				{
					a[i] = s;
				}
			}

			for(i = 0; i <= n; i++)
			{
				b[i] = b[i] / t;
				a[i] = a[i] / t;
			}

			a[0] = 1;
		}

		/// <summary>
		/// Convolves each later section, stored at stride nMaxCalCount+1, with the running product
		/// kept at the front of b and a. With one section, no convolution runs and the arrays are
		/// copied as they are.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] private void IIRconv(double[] b, double[] a)
		{
			int n, j, k1, k2;
			double[] d;
			double[] e;
			int nSection;
			int nMaxCalCount;

			nSection = GetSection();
			nMaxCalCount = GetCountPerSection();

			m_nIIRFilterCoefB = new double[nSection*nMaxCalCount+1];
			m_nIIRFilterCoefA = new double[nSection*nMaxCalCount+1];

			d = new double[nSection*nMaxCalCount+1];
			e = new double[nSection*nMaxCalCount+1];

			for(n = 1; n < nSection; n++)
			{
				for(j = 0; j < (n+1)*nMaxCalCount+1; j++)
				{
					for(k1 = 0; k1 < nMaxCalCount+1; k1++)
					{
						k2 = j - k1;

						if((k2 >= 0) && (k2 < n*nMaxCalCount+1))
						{
							d[j] += b[n*(nMaxCalCount+1)+k1] * b[k2];
							e[j] += a[n*(nMaxCalCount+1)+k1] * a[k2];
						}
					}
				}

				for(j = 0; j < (n+1)*nMaxCalCount+1; j++)
				{
					b[j] = d[j];
					d[j] = 0;
					a[j] = e[j];
					e[j] = 0;
				}
			}

			for(k1 = 0; k1 < nSection*nMaxCalCount+1; k1++)
			{
				m_nIIRFilterCoefB[k1] = b[k1];
				m_nIIRFilterCoefA[k1] = a[k1];
			}

			m_pFilterTemp = new double[nSection*nMaxCalCount];
		}

		[MethodImpl(MethodImplOptions.NoInlining)] private void SetBand(int nBand)
		{
			m_nBand = nBand;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] private void SetRate(float rate)
		{
			m_dFs = rate;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] private void SetFreq2(float df2 = 0)
		{
			m_df2 = df2;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] private void SetFreq3(float df3 = 0)
		{
			m_df3 = df3;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] private int GetSection()
		{
			return m_nSection;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] private int GetCountPerSection()
		{
			return m_nCountPerSection;
		}
    }
}
