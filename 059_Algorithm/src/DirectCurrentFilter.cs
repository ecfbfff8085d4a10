/*
 * Designs a digital IIR filter from a band code, a sample rate and edge frequencies, then runs it
 * over blocks of samples, keeping its delay state between blocks. CalCoef drives the design: bwtf
 * builds each analog prototype section, fblt maps it to the chosen band and hands it to bilinear
 * for digital coefficients, and IIRconv multiplies all sections into one numerator and
 * denominator. GetFreqrespone then fills 2048-point frequency, magnitude and phase arrays from
 * those coefficients. ContinueFilter feeds each sample through FilterData, whose delay array is
 * created on the first sample after construction or Reset. The setters run before CalCoef and
 * CalCoef before filtering; until coefficients exist, FilterData returns samples unchanged.
 */
using System;
using System.Threading;  //线程相关命名空间


namespace  Algorithm
{
	public class DirectCurrentFilter
	{
		/// <summary>
		/// Denominator of the combined filter, m_nOrder + 1 values with entry 0 normalized to 1;
		/// FilterData reads entries 1 to m_nOrder.
		/// </summary>
		private double[] m_nIIRFilterCoefA;
		private double[] m_nIIRFilterCoefB;
		/// <summary>
		/// Number of prototype sections; IIRconv reads it through GetSection to split the
		/// concatenated section coefficients.
		/// </summary>
		private int m_nSection;
		/// <summary>
		/// Order added by each section: 2 for bands 1 and 2, 4 for bands 3 and 4.
		/// </summary>
		private int m_nCountPerSection;
		/// <summary>
		/// Total filter order, sections times order per section; also the length of m_pFilterTemp.
		/// </summary>
		private int m_nOrder;
		private int m_nLength;
		/// <summary>
		/// Band code: band 1 uses m_df1, band 2 m_df2, band 3 m_df2 and m_df3, band 4 m_df1 and
		/// m_df4; bands 2 and 4 reverse the prototype coefficients first.
		/// </summary>
		private int m_nBand;
		/// <summary>
		/// Sample rate; CalCoef divides the edges by it, and zero makes ContinueFilter clear its
		/// output.
		/// </summary>
		private double m_dFs;
		private double m_df1;
		private double m_df2;
		private double m_df3;
		private double m_df4;
		/// <summary>
		/// Delay state, one value per order; it survives between ContinueFilter calls so
		/// consecutive blocks filter as one stream.
		/// </summary>
		public double[] m_pFilterTemp;
		/// <summary>
		/// Frequency, normalized magnitude in dB and phase for each response point, filled by
		/// GetFreqrespone.
		/// </summary>
		public double[] m_pFreq;
		public double[] m_pAmple;
		public double[] m_pPhase;
		public int m_nfreqPoints;
		public double m_dbMinX;
		public double m_dbMaxX;
		public double m_dbMinY;
		public double m_dbMaxY;
		public double m_dbPhaseMaxY;
		public double m_dbPhaseMinY;
		/// <summary>
		/// Set by CalCoef, cleared when it rejects a design and by GetMaxMin when no response
		/// exists.
		/// </summary>
		public bool m_bStability;
		public int m_StrError;
		/// <summary>
		/// True until the first sample after construction or Reset; it triggers creation of the
		/// delay state.
		/// </summary>
		public bool m_bFirstInput1;

		public DirectCurrentFilter()
		{
			m_bFirstInput1 = true;
			Init();
		}

		/// <summary>
		/// Works in place: whenever a step between neighbours exceeds pi/2 either way, pi is added
		/// to or subtracted from that point and every later one, so corrections accumulate.
		/// Example: 1.5 followed by -1.5 is a step of 3.0, so -1.5 becomes about 1.64. A null array
		/// is left alone.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void getUnwrapedPhase()
		{
			int i;
			if (m_pPhase == null)
			{
				return;
			}
			for (i = 1; i < m_pPhase.Length; i++)
			{
				double temp = m_pPhase[i - 1] - m_pPhase[i];
				if (temp > (Math.PI / 2))
				{
					for (int j = i; j < m_pPhase.Length; j++)
					{
						m_pPhase[j] += Math.PI;
					}
				}
				else if (temp < -(Math.PI / 2))
				{
					for (int j = i; j < m_pPhase.Length; j++)
					{
						m_pPhase[j] -= Math.PI;
					}
				}
				else
				{
					continue;
				}
			}
		}
		/// <summary>
		/// Because every bound starts at 0, the maximum is never below 0 and the minimum never
		/// above it. The dB minimum is then rounded down and the highest frequency up to a multiple
		/// of 50. A null m_pAmple leaves all bounds at 0 and clears m_bStability.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void GetMaxMin()
		{
			int i;
			m_dbMaxY = 0;
			m_dbMinY = 0;
			m_dbMaxX = 0;
			m_dbMinX = 0;
			if (m_pAmple == null)
			{
				m_bStability = false;
				return;
			}
			for (i = 0; i < m_nfreqPoints; i++)
			{
				if (m_dbMaxY < m_pAmple[i])
				{
					m_dbMaxY = m_pAmple[i];
				}
				if (m_dbMinY > m_pAmple[i])
				{
					m_dbMinY = m_pAmple[i];
				}
				if (m_dbMaxX < m_pFreq[i])
				{
					m_dbMaxX = m_pFreq[i];
				}
				if (m_dbMinX > m_pFreq[i])
				{
					m_dbMinX = m_pFreq[i];
				}
			}
			int t;
			int s;
			// Integer division truncates toward zero, so for a negative value t - 1 is the floor:
			// -73.2 gives t = -1, remainder -23, result -100; exactly -50 stays -50.
			t = (int)m_dbMinY / 50;
			if ((int)m_dbMinY % 50 == 0)
			{
				m_dbMinY = 50 * t;
			}
			else
			{
				m_dbMinY = 50 * (t - 1);
			}
			// Same rounding upward: 499.76 truncates to 499, s = 9, remainder 49, result 500.
			s = (int)m_dbMaxX / 50;
			if ((int)m_dbMaxX % 50 == 0)
			{
				m_dbMaxX = 50 * s;
			}
			else
			{
				m_dbMaxX = 50 * (s + 1);
			}
		}
		/// <summary>
		/// 初始化内部参数
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void  Init()
		{
			// Order 0 and no coefficients, so until CalCoef runs, FilterData passes samples
			// through.
			m_nSection = 1;
			m_nCountPerSection = 2;
			m_nOrder = 0;
			m_dFs = 2;
			m_df1 = 0.1;
			m_df2 = 0;
			m_df3 = 0;
			m_df4 = 0;
			m_nBand = 1;
		}
		/// <summary>
		/// 滤波函数
		/// </summary>
		/// <param name="pDataInput">待处理数据</param>
		/// <param name="nDataCount">数据长度</param>
		/// <param name="nInputOffset">偏移量</param>
		/// <param name="pDataOutPut">输出数据</param>
		/// <param name="nExtraCount">输出开头需去除的数据个数</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public int ContinueFilter(float[] pDataInput, int nDataCount, int nInputOffset, ref float[] pDataOutPut, int nExtraCount)
		{
			double dTemp;
			double dOutPut;

			// A zero rate zeroes the first nDataCount output values and returns 0 without touching
			// the delay state.
			if (m_dFs == 0)
			{
				System.Array.Clear(pDataOutPut, 0, nDataCount);
				return 0;
			}

			dTemp = 0;
			dOutPut = 0;
			for (int i = 0; i < nDataCount; i++)
			{
				dTemp = pDataInput[i + nInputOffset];

				// Only the first sample after construction or Reset creates the delay state; later
				// blocks continue from the state the previous call left.
				if (m_bFirstInput1 && i == 0)
				{
					InitPreInputValue(0);
					m_bFirstInput1 = false;
				}

				dOutPut = FilterData(dTemp);

				// The caller's input buffer is overwritten with the results, which are then copied
				// to the start of pDataOutPut; it must hold at least nDataCount values.
				pDataInput[i + nInputOffset] = (float)dOutPut;
			}
			m_bFirstInput1 = false;
			System.Array.Copy(pDataInput, nInputOffset, pDataOutPut, 0, nDataCount);

			// Trimming replaces pDataOutPut with a new, shorter array; it trims from the full
			// array length, not from nDataCount.
			if (nExtraCount > 0)
			{
				DealExtraData(nExtraCount, ref pDataOutPut);
			}
			return 1;
		}

		/// <summary>
		/// The new array has length pDataOutPut.Length - nExtraCount, so nExtraCount must not
		/// exceed that length; the caller's reference is swapped through ref.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void DealExtraData(int nExtraCount, ref float[] pDataOutPut)
		{
			float[] pTempData;
			pTempData = new float[pDataOutPut.Length - nExtraCount];
			System.Array.Copy(pDataOutPut, nExtraCount, pTempData, 0, pDataOutPut.Length - nExtraCount);
			pDataOutPut = pTempData;
		}

		/// <summary>
		/// 单路滤波函数
		/// </summary>
		/// <param name="dInput">输入数据</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private double FilterData(double dInput)
		{
			double dOut = 0;
			int i;
			// Without coefficients or delay state the sample is returned unchanged.
			if (m_nIIRFilterCoefB == null || m_nIIRFilterCoefA == null || m_pFilterTemp == null)
			{
				return dInput;
			}
			{
				// Transposed direct form II: output is b0*x plus the first delay value, with a[0]
				// taken as 1, as bilinear and IIRconv produce. The cast rounds it to single
				// precision before it feeds back into the state.
				dOut = (float)(m_nIIRFilterCoefB[0] * dInput + m_pFilterTemp[0]);

				// Each delay value shifts down one place, adding this sample's numerator term and
				// subtracting the output's denominator term; for order 2, z0 = b1*x + z1 - a1*y,
				// then z1 = b2*x - a2*y.
				for (i = 1; i < m_nOrder; i++)
				{
					m_pFilterTemp[i - 1] = m_nIIRFilterCoefB[i] * dInput + m_pFilterTemp[i] - m_nIIRFilterCoefA[i] * dOut;
				}
				m_pFilterTemp[m_nOrder - 1] = m_nIIRFilterCoefB[m_nOrder] * dInput - m_nIIRFilterCoefA[m_nOrder] * dOut;
			}

			return dOut;
		}

		/// <summary>
		/// 单路滤波置位初始参数函数
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void InitPreInputValue(double p)
		{

			// An existing state of the right length is kept; otherwise a zeroed one of m_nOrder
			// values is made, as after Reset or a change of order.
			if (m_pFilterTemp == null || m_pFilterTemp.Length != m_nOrder)
			{
				m_pFilterTemp = new double[m_nOrder];//清除滤波函数影响
				System.Array.Clear(m_pFilterTemp, 0, m_nOrder);
			}
		}
		/// <summary>
		/// 频响曲线求解
		/// </summary>
		/// <param name="nKection">滤波器阶数</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool GetFreqrespone(int nKection)
		{

			double[] num;
			double[] den;
			int n;
			// Points are spaced evenly from 0 to just below half the rate; with a rate of 1000 the
			// step is about 0.244 and the last point about 499.76.
			m_nfreqPoints = 2048;
			m_pAmple = new double[m_nfreqPoints];
			m_pPhase = new double[m_nfreqPoints];
			m_pFreq = new double[m_nfreqPoints];
			n = m_nfreqPoints;

			den = new double[n];
			num = new double[n];


			// den receives the real and num the imaginary part; nKection serves as both orders, so
			// both coefficient arrays need nKection + 1 entries.
			freqrespone(m_nIIRFilterCoefA, m_nIIRFilterCoefB, n, ref den, ref num, nKection, nKection);

			double[] magnitude;
			double dSwap;

			int i;
			int j;
			for (i = 0; i < n; i++)
			{
				m_pFreq[i] = 0.5 * m_dFs / n * i;
				m_pAmple[i] = Math.Sqrt(den[i] * den[i] + num[i] * num[i]);
			}
			for (i = 0; i < n; i++)
			{
				if (Math.Abs(den[i]) < 1E-40)
				{
					m_pPhase[i] = 0;
				}
				else
				{
					// Atan of the ratio only spans -pi/2 to pi/2, losing the quadrant, so
					// getUnwrapedPhase is needed for a continuous curve.
					m_pPhase[i] = Math.Atan(num[i] / den[i]);
				}

			}
			// The sorted copy only locates the peak magnitude; m_pAmple keeps frequency order.
			magnitude = new double[n];
			for (i = 0; i < n; i++)
			{
				magnitude[i] = m_pAmple[i];
			}
			/* 升序排序，最后一个为最大幅值 */
			for (i = 0; i < n - 1; i++)
			{
				for (j = 0; j < n - 1 - i; j++)
				{
					if (magnitude[j] > magnitude[j + 1])
					{
						dSwap = magnitude[j];
						magnitude[j] = magnitude[j + 1];
						magnitude[j + 1] = dSwap;
					}
				}
			}
			for (i = 0; i < n; i++)
			{
				// The peak becomes 1, so it reads 0 dB after the log below; a point at 0.5 reads
				// about -6.02 dB.
				m_pAmple[i] = m_pAmple[i] / magnitude[n - 1];
			}
			/* 幅值为零的点取后一点的值，避免取对数溢出 */
			for (i = 0; i < n; i++)
			{
				if (m_pAmple[i] == 0)
				{
					m_pAmple[i] = m_pAmple[i + 1];
				}
			}
			for (i = 0; i < m_nfreqPoints; i++)
			{
				m_pAmple[i] = 20 * Math.Log10(m_pAmple[i]);
			}
			return true;
		}


		/// <summary>
		/// 计算频率响应
		/// </summary>
		/// <param name="a">Denominator coefficients</param>
		/// <param name="b">Numerator coefficients</param>
		/// <param name="n">nums of frequency on horizontal axis</param>
		/// <param name="hreal">real</param>
		/// <param name="himag">imaginary</param>
		/// <param name="na">order of the denominator</param>
		/// <param name="nb">order of the numerator</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected void freqrespone(
				double[] a, double[] b, int n,
				ref double[] hreal, ref double[] himag,
				int na, int nb)
		{

			double[] denum;
			double[] num;
			double[] hden;
			double[] tReal;
			double[] tImag;
			double dPai;
			double dTemp;
			double dOmega;
			double dReal;
			double dImag;
			double dOutReal;
			double dOutImag;

			int i;
			int nWpk;
			// dPai equals pi, so point k sits at omega = pi*k/n.
			dPai = 4 * Math.Atan(1);
			dTemp = dPai / n;


			tReal = new double[n];
			tImag = new double[n];
			num = new double[n];
			denum = new double[n];
			hden = new double[n];

			System.Array.Clear(denum, 0, n);
			System.Array.Clear(num, 0, n);
			System.Array.Clear(hreal, 0, n);
			System.Array.Clear(himag, 0, n);
			// B(e^-jw) = sum of b_i(cos iw - j sin iw) accumulates in tReal and tImag, and A
			// likewise in denum (real) and num (imaginary).
			for (nWpk = 0; nWpk < n; nWpk++)
			{
				dOmega = nWpk * dTemp;
				hreal[nWpk] = 1;
				himag[nWpk] = 0;

				for (i = 0; i <= nb; i++)//Numerator
				{
					tReal[nWpk] += b[i] * Math.Cos(i * dOmega);
					tImag[nWpk] -= b[i] * Math.Sin(i * dOmega);

				}
				for (i = 0; i <= na; i++)
				{
					denum[nWpk] += a[i] * Math.Cos(i * dOmega);
					num[nWpk] -= a[i] * Math.Sin(i * dOmega);

				}

				// B/A is formed by multiplying by the conjugate of A and dividing by its squared
				// magnitude; b = [1], a = [1, -0.5] at omega 0 gives 1 / 0.5 = 2.
				hden[nWpk] = denum[nWpk] * denum[nWpk] + num[nWpk] * num[nWpk];
				dReal = (tReal[nWpk] * denum[nWpk] + tImag[nWpk] * num[nWpk]) / hden[nWpk];
				dImag = (tImag[nWpk] * denum[nWpk] - tReal[nWpk] * num[nWpk]) / hden[nWpk];
				// hreal and himag were set to 1 + 0j above, so this product leaves the quotient
				// unchanged.
				dOutReal = hreal[nWpk] * dReal - himag[nWpk] * dImag;
				dOutImag = hreal[nWpk] * dImag + himag[nWpk] * dReal;
				hreal[nWpk] = dOutReal;
				himag[nWpk] = dOutImag;
			}

			return;
		}

		/// <summary>
		/// 复位参数
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Reset()
		{
			// Coefficients are kept; only the delay state is dropped and the first-input flag
			// raised.
			m_bFirstInput1 = true;
			m_pFilterTemp = null;
		}


		/// <summary>
		/// 计算系数，传入阶数
		/// </summary>
		/// <param name="nOrder">滤波器阶数</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void CalCoef(int nOrder)
		{
			int i;
			int nBand;
			int nStage;
			int nFactor;
			double fs;
			double dF1;
			double dF2;
			double dF3;
			double dF4;
			double fln;
			double fhn;
			double[] pNum;        //The numerator coefficient vector
			double[] pDenum;      //Denumerator coefficient vector
			double[] pTemporaryB;
			double[] pTemporaryA;

			m_bStability = true;
			nBand = m_nBand;
			fs = m_dFs;
			dF1 = m_df1;
			dF2 = m_df2;
			dF3 = m_df3;
			dF4 = m_df4;

			if (nBand < 3)
			{
				nFactor = 2;
			}
			else
			{
				nFactor = 4;
			}

			// The order rounds up to whole sections: 5 gives 3, 4 gives 2, anything below 2 gives
			// 1.
			if (nOrder > 1)
			{
				nStage = nOrder % 2 == 0 ? nOrder / 2 : (nOrder + 1) / 2;
			}
			else
			{
				nStage = 1;
			}
			/** 截止频率须小于采样率 **/
			if ((m_nBand == 1 && m_dFs <= m_df1) || (m_nBand == 2 && m_dFs <= m_df2))
			{
				// On rejection the error code and cleared flag report it, and coefficients and
				// delay state stay as they were.
				m_StrError = 31064;
				m_bStability = false;
				return;
			}
			// Total order is capped at 20: band 3 with order 11 gives 6 * 4 = 24 and is rejected.
			if (nStage * nFactor > 20)
			{
				m_StrError = 31051;
				m_bStability = false;
				return;
			}
			// m_nSection and m_nCountPerSection must be set before IIRconv, which reads them.
			m_nOrder = nStage * nFactor;
			m_nLength = m_nOrder + 1;
			m_nSection = nStage;		/*处理尾部数据所需*/
			m_nCountPerSection = nFactor;	/*处理尾部数据所需*/

			// Five entries hold the fourth-order polynomial fblt can produce; bwtf rezeroes them
			// each stage because fblt rewrites them in place.
			pNum = new double[5];
			pDenum = new double[5];
			// Stage i writes its nFactor + 1 digital coefficients at offset i * (nFactor + 1).
			pTemporaryB = new double[nStage * (nFactor + 1)];
			pTemporaryA = new double[nStage * (nFactor + 1)];

			/** 频率归一化 **/
			dF1 /= fs;
			dF2 /= fs;
			dF3 /= fs;
			dF4 /= fs;
			fln = 0;
			fhn = 0;

			// Edges are now fractions of the rate: rate 1000 with edge 100 gives 0.1.
			if (nBand == 1 || nBand == 4)
			{
				fln = dF1;
			}
			else if (nBand == 2 || nBand == 3)
			{
				fln = dF2;
			}
			if (nBand <= 3)
			{
				fhn = dF3;
			}
			else if (nBand == 4)
			{
				fhn = dF4;
			}

			/*** 生成IIR滤波器的系数***/
			for (i = 0; i < nStage; i++)
			{
				bwtf(2 * nStage, i, 4, pNum, pDenum);
				fblt(pNum, pDenum, nFactor, nBand, fln, fhn, pTemporaryB, pTemporaryA, i * (nFactor + 1));
			}

			// Multiplies the stages into the final coefficients, then fills the response arrays.
			IIRconv(pTemporaryB, pTemporaryA);
			GetFreqrespone(m_nOrder);
			// Reset clears the delay state, so the next block starts from zero state sized to the
			// new order.
			Reset();
		}

        /// <summary>
        /// 生成巴特沃斯低通原型的二阶节系数
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void bwtf(int ln, int k, int n, double[] d, double[] c)
		{
			// Coefficients are in ascending powers of s: numerator 1, denominator s^2 -
			// 2cos(theta)s + 1 with theta = (2(k+1)+ln-1)pi/(2ln). For ln = 2, k = 0: theta =
			// 3pi/4, giving s^2 + 1.414s + 1.
			int i;
			double e;
			d[0] = 1;
			c[0] = 1;
			for (i = 1; i <= n; i++)
			{
				d[i] = 0;
				c[i] = 0;
			}

			// e is zero only for odd ln at the middle index, where the section is the first-order
			// s + 1.
			e = k + 1 - (ln + 1.0) / 2.0;

			if (e != 0)
			{
				c[1] = -2 * (Math.Cos((2 * (k + 1) + ln - 1) * Math.PI / (2 * ln)));
				c[2] = 1;
			}
			else
			{
				c[1] = 1;
			}
		}


		public void SetBand(int nBand)
		{
			m_nBand = nBand;
		}

		public void SetRate(double rate)
		{
			m_dFs = rate;
		}

		public void SetFreq1(double df1 = 0)
		{
			m_df1 = df1;
		}

		public void SetFreq2(double df2 = 0)
		{
			m_df2 = df2;
		}

		public void SetFreq3(double df3 = 0)
		{
			m_df3 = df3;
		}
		public void SetFreq4(double df4 = 0)
		{
			m_df4 = df4;
		}

		public int GetSection()
		{
			return m_nSection;
		}
		public int GetCountPerSection()
		{
			return m_nCountPerSection;
		}
		public int GetnOrder()
		{
			return m_nOrder;
		}
		public double[] GetIIRFilterCoefB()
		{
			return m_nIIRFilterCoefB;
		}
		public double[] GetIIRFilterCoefA()
		{
			return m_nIIRFilterCoefA;
		}

		public int GetFreqPoint()
		{
			return m_nfreqPoints;
		}


		/// <summary>
		/// 频带变换并进行双线性变换
		/// </summary>

		protected void fblt(
					double[] d, double[] c,
					int n, int band,
					double fln, double fhn,
		   double[] b, double[] a, int startPos
		   )
		{
			int i, j, m, mc, mh, ir;
			double temp, tln, thn;
			double dBw, dW0, dNumTerm, dDenTerm;
			double[] hOut;

			// Prewarps the lower edge: fln 0.1 gives tan(0.1pi), about 0.325.
			tln = Math.Tan(Math.PI * fln);

			/** 找出最高非零阶次 **/
			for (m = n; m >= 0; m--)
			{
				// m is the highest power with a nonzero coefficient, 2 for the sections bwtf
				// builds.
				if (c[m] != 0 || d[m] != 0)
				{
					break;
				}
			}

			if (band == 1 || band == 2)
			{
				if (band == 2)
				{
					/** Lowpass to Highpass **/
					for (i = 0; i <= m / 2; i++)
					{
						// Reversing coefficients substitutes 1/s for s, turning the low-pass
						// section high-pass; the symmetric denominator is unchanged and the
						// numerator becomes s^2.
						temp = d[i];
						d[i] = d[m - i];
						d[m - i] = temp;
						temp = c[i];
						c[i] = c[m - i];
						c[m - i] = temp;
					}
				}

				/** 按截止频率缩放 **/
				for (i = 0; i <= m; i++)
				{
					// Dividing coefficient i by tln^i substitutes s/tln for s, moving the unit
					// cutoff to the prewarped edge.
					d[i] = d[i] / Math.Pow(tln, i);
					c[i] = c[i] / Math.Pow(tln, i);
				}
			}
			else if (band == 3 || band == 4)
			{
				// The band transform doubles the degree, 2 to 4; hOut holds the numerator at 0..mh
				// and the denominator from offset mc.
				mh = 2 * m;
				mc = mh + 1;

				hOut = new double[mc * mc];
				thn = Math.Tan(Math.PI * fhn);
				dBw = thn - tln;
				dW0 = tln * thn;

				if (band == 4)
				{
					/** 先转为高通，再变换为带阻 **/
					for (i = 0; i <= m / 2; i++)
					{
						temp = d[i];
						d[i] = d[m - i];
						d[m - i] = temp;
						temp = c[i];
						c[i] = c[m - i];
						c[m - i] = temp;
					}
				}

				for (j = 0; j <= mh; j++)
				{
					hOut[j] = 0;
					hOut[mc + j] = 0;
				}

				/** Lowpass to Bandpass **/
				for (i = 0; i <= m; i++)
				{
					// Substitutes (s^2 + dW0)/(dBw*s) for s and multiplies through by (dBw*s)^m,
					// so term i expands into binomial weights on powers m + i - 2j.
					dNumTerm = d[i] * Math.Pow(dBw, m - i);
					dDenTerm = c[i] * Math.Pow(dBw, m - i);
					/* Mult by (s^2+w0)^i */
					for (j = 0; j <= i; j++)
					{
						ir = m + i - 2 * j;
						// combin(i, i) is i!, so temp is the binomial coefficient C(i, j); i = 2,
						// j = 1 gives 2.
						temp = combin(i, i) / (combin(j, j) * combin(i - j, i - j));
						hOut[ir] += dNumTerm * Math.Pow(dW0, j) * temp;
						hOut[mc + ir] += dDenTerm * Math.Pow(dW0, j) * temp;
					}
				}
				for (i = 0; i <= mh; i++)
				{
					d[i] = hOut[i];
					c[i] = hOut[mc + i];
				}
			}

			/*** Bilinear transform ***/
			bilinear(d, c, b, a, n, startPos);

		}

		/* 求 i1*(i1-1)*...*(i1-i2+1) */
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected double combin(int i1, int i2)
		{
			// Used here only with i2 = i1, giving i1!: combin(3, 3) = 6, combin(0, 0) = 1.
			double result = 1;
			int k;
			if (i2 == 0) return result;
			for (k = i1; k > i1 - i2; k--) result *= k;
			return result;
		}
		/* Bilinear transform */
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected void bilinear(
					double[] d, double[] c, double[] b, double[] a,
					int n,
					int startPos
					)
		{
			int i, j;
			double fTemp;
			double fSum;
			double[] hk;
			double d0;

			// Substitutes s = (1 - z^-1)/(1 + z^-1) and multiplies by (1 + z^-1)^n, so s^j becomes
			// (1 - z^-1)^j (1 + z^-1)^(n-j).
			d0 = 0;
			int m = n + 1;

			// hk[j*m + i] is the z^-i coefficient of that product for s^j; column 0 is all 1, row
			// 0 the binomials of (1 + z^-1)^n.
			hk = new double[m * m];
			for (i = 0; i <= n; i++)
			{
				hk[i * m] = 1;
			}

			fTemp = 1;
			for (i = 1; i <= n; i++)
			{
				fTemp = fTemp * (n - i + 1) / i;
				hk[i] = fTemp;
			}

			// Each row follows from the one above by multiplying by (1 - z^-1)/(1 + z^-1); for n =
			// 2 the rows are [1,2,1], [1,0,-1], [1,-2,1].
			for (j = 1; j <= n; j++)
			{
				for (i = 1; i <= n; i++)
				{
					hk[i * m + j] = hk[(i - 1) * m + j] - hk[i * m + j - 1] - hk[(i - 1) * m + j - 1];
				}

			}

			// Counting down leaves the constant term of the denominator, from i = 0, in d0 for
			// normalizing.
			for (i = n; i >= 0; i--)
			{
				b[i + startPos] = 0;
				fSum = 0;
				for (j = 0; j <= n; j++)
				{
					b[i + startPos] = b[i + startPos] + hk[j * m + i] * d[j];
					fSum += hk[j * m + i] * c[j];
				}
				d0 = fSum;
				if (i != 0)
				{
					a[i + startPos] = fSum;
				}
			}

			// Dividing by d0 makes a[0] equal 1; slot 0 of a was never written, so it is set
			// explicitly.
			for (i = 0; i <= n; i++)
			{
				b[i + startPos] = b[i + startPos] / d0;
				a[i + startPos] = a[i + startPos] / d0;
			}
			a[startPos] = 1;


		}

		/* 各节系数卷积为整体系数 */

		protected void IIRconv(
					double[] b, double[] a)
		{
			int i, j, k;
			int nSection;
			int nCount;
			double[] tempB;
			double[] tempA;

			// Sections arrive concatenated, nCount + 1 coefficients each; the running product
			// stays at the front of b and a.
			nSection = GetSection();
			nCount = GetCountPerSection();

			m_nIIRFilterCoefB = new double[(nSection * nCount + 1)];
			m_nIIRFilterCoefA = new double[(nSection * nCount + 1)];

			tempB = new double[(nSection * nCount + 1)];
			tempA = new double[(nSection * nCount + 1)];


			// Product of sections 0..j-1 (length j*nCount + 1) times section j has length
			// (j+1)*nCount + 1, never past the start of section j + 1, so writing it back spares
			// sections still unused. One section skips the loop.
			for (j = 1; j < nSection; j++)
			{
				for (k = 0; k < (j + 1) * nCount + 1; k++)
				{
					for (i = 0; i < (nCount + 1); i++)
					{
						if (k - i >= 0 && k - i < j * nCount + 1)
						{
							tempB[k] += b[j * (nCount + 1) + i] * b[k - i];
							tempA[k] += a[j * (nCount + 1) + i] * a[k - i];
						}
					}
				}

				for (k = 0; k < (j + 1) * nCount + 1; k++)
				{
					b[k] = tempB[k];
					// Clearing while copying lets the next pass accumulate from zero.
					tempB[k] = 0;
					a[k] = tempA[k];
					tempA[k] = 0;
				}
			}
			// The finished product has m_nOrder + 1 coefficients.
			for (i = 0; i < (nSection * nCount + 1); i++)
			{
				m_nIIRFilterCoefB[i] = b[i];
				m_nIIRFilterCoefA[i] = a[i];
			}
		}
	}
}
