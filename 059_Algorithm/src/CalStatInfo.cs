/*
 * Computes descriptive statistics over the inclusive sample range [nStart, nEnd] and stores each
 * result in a public field. CalStat runs the peak/mean pass and the deviation pass first, because
 * later passes read m_fltValueMax, m_fltValueMin, m_fltValueAve and m_fltValueVir from them. The
 * m_b flags then choose which optional passes run. Spectral distortion uses an FFTW forward
 * transform through KKFFT, and reverberation time uses a straight-line fit. The two static helpers
 * work only on their arguments and never touch instance state.
 */
using System;
using System.Runtime.CompilerServices;
using System.Linq;

namespace Algorithm
{
	public class CalStatInfo
	{
		/// <summary>
		/// Result fields are overwritten by the pass that computes them, so fields of skipped
		/// passes keep their previous values.
		/// </summary>
		public float m_fltValueMax;
		public float m_fltValueMin;
		public float m_fltValueAve;
		/// <summary>
		/// Sample standard deviation (divides by Count - 1), floored at 1e-20; for a single point
		/// it is replaced by |x| / 1.414.
		/// </summary>
		public float m_fltValueVir;
		public float m_fltValueDifferent;
		/// <summary>
		/// Half of the peak-to-peak value stored in m_fltValuePSP.
		/// </summary>
		public float m_fltValuePSP2;
		public float m_fltValuePSP;
		public float m_fltValueCrest;
		public float m_fltValueForm;
		public float m_fltValueSkewness;
		public float m_fltValueKurtosis;
		/// <summary>
		/// Root mean square of the raw samples.
		/// </summary>
		public float m_fltValueVir1;
		public float m_fltValuePulse;
		public float m_fltValueClf;
		public float m_fltValueTotalEU;
		public float m_fltValueRealsum;
		public float m_fltValueChundu;
		public float m_fltValueSlope;
		public float m_fltSINAD;
		public float m_fltOffsetCoief;
		public float m_fltSameValue1;
		public float m_fltSameValue2;
		public float m_fltSameValue3;

		/// <summary>
		/// CalStat checks the form, pulse, clf, skewness, kurtosis, realsum, chundu, slope and
		/// SINAD flags to choose optional passes, while m_bValueOffset and m_bSameAve gate extra
		/// sums inside the passes that always run.
		/// </summary>
		public bool m_bValueMax;
		public bool m_bValueMin;
		public bool m_bValueAve;
		public bool m_bValueVir;
		public bool m_bValueDifferent;
		public bool m_bValuePSP;
		public bool m_bValueCrest;
		public bool m_bValueForm;
		public bool m_bValueSkewness;
		public bool m_bValueKurtosis;
		public bool m_bValueVir1;
		public bool m_bValuePulse;
		public bool m_bValueClf;
		public bool m_bValueTotalEU;
		public bool m_bValueRealsum;
		public bool m_bValueChundu;
		public bool m_bValueSlope;
		public bool m_bValueSINAD;
		public bool m_bValueOffset;
		public bool m_bSameAve;

		// 采样间隔
		public double Delta { get; set; }

		public void CalStat(long nStart, long nEnd, float[] data)
		{
			// Only nEnd is range-checked here; nStart is used directly as an index, so it must lie
			// in [0, nEnd].
			if ((null == data) || (data.Length == 0) || (nEnd >= data.Length))
			{
				return;
			}

			// These two calls must come first, because CalValueVir uses the mean and extremes, and
			// the form, clf and skewness passes use the extremes, mean and deviation they set.
			CalMaxMinAve(nStart, nEnd, data);
			CalValueVir(nStart, nEnd, data);

			if (m_bValueForm || m_bValuePulse)
			{
				CalValueFormPlus(nStart, nEnd, data);
			}
			if (m_bValueClf)
			{
				CalValueClf(nStart, nEnd, data);
			}
			if (m_bValueSkewness || m_bValueKurtosis)
			{
				CalValueSkewness(nStart, nEnd, data);
			}
			if (m_bValueRealsum || m_bValueChundu)
			{
				CalChunDuFromTimeData(nStart, nEnd, data);
			}

			if (m_bValueSlope)
			{
				CalValueSlope(nStart, nEnd, data);
			}

			if (m_bValueSINAD)
			{
				m_fltSINAD = CalcSINAD(nStart, nEnd, data);
			}
		}
		// 包络统计值
		public void CalMaxMinAve(long nStart, long nEnd, float[] data)
		{
			// 初始化数据
			if ((null == data) || (data.Length == 0))
			{
				return;
			}
			// Both ends are counted, so nStart 2 and nEnd 5 give 4 samples.
			long nCount = nEnd - nStart + 1;
			double DataTotal = 0;
			float flt = data[nStart];
			float fltP = flt;
			long j = nStart;

			// Positive and negative samples are averaged separately and zeros are skipped; for
			// example, {2, 4, -3, 0} gives 3, -3 and a combined magnitude of 6. An all-positive
			// range leaves m_fltSameValue2 at 0.
			if (m_bSameAve)
			{
				double total1 = 0, total2 = 0;
				int n1 = 0, n2 = 0;
				for (j = nStart; j <= nEnd; j++)
				{
					if (data[j] < 0)
					{
						total2 += data[j];
						n2++;
					}
					else if (data[j] > 0)
					{
						total1 += data[j];
						n1++;
					}
				}
				m_fltSameValue1 = 0f;
				m_fltSameValue2 = 0f;
				if (n1 != 0)
				{
					m_fltSameValue1 = (float)(total1 / n1);
				}
				if (n2 != 0)
				{
					m_fltSameValue2 = (float)(total2 / n2);
				}
				m_fltSameValue3 = Math.Abs(m_fltSameValue1) + Math.Abs(m_fltSameValue2);
			}

			// Max, min and sum come from one pass seeded with data[nStart]; for {2, 4, -3, 0} the
			// mean is 0.75, the peak-to-peak value is 7 and its half is 3.5.
			for (j = nStart; j <= nEnd; j++)
			{
				DataTotal += data[j];
				if (flt < data[j])
				{
					flt = data[j];
				}
				if (fltP > data[j])
				{
					fltP = data[j];
				}
			}
			m_fltValueMax = flt;
			m_fltValueMin = fltP;
			m_fltValueAve = (float)(DataTotal / nCount);
			m_fltValuePSP = flt - fltP;
			m_fltValuePSP2 = m_fltValuePSP / 2;
		}

		// 真实值的统计值
		void CalValueVir(long nStart, long nEnd, float[] data)
		{
			long Count = nEnd - nStart + 1;
			float fltAVe = m_fltValueAve;
			float flt;
			long i;

			double totalValue = 0;
			double totalVir2 = 0;
			for (i = nStart; i <= nEnd; i++)
			{
				// totalValue accumulates squared deviations from the mean and totalVir2
				// accumulates raw squares; both sums feed several results below.
				totalValue += (data[i] - fltAVe) * (data[i] - fltAVe);
				totalVir2 += data[i] * data[i];
			}

			// 偏移系数
			if (m_bValueOffset)
			{
				double totalValue1 = 0;
				for (i = nStart; i <= nEnd; i++)
				{
					flt = Math.Abs(data[i]);
					flt -= fltAVe;
					totalValue1 += flt * flt;
				}
				// The offset coefficient is the root mean of (|x| - mean) squared.
				m_fltOffsetCoief = (float)Math.Sqrt(totalValue1 / Count);
			}

			// TotalEU is the square root of half the raw energy, not divided by the count.
			m_fltValueTotalEU = (float)Math.Sqrt(totalVir2 / 2);

			// 标准差
			if (Count > 1)
			{
				// For example, {1, -1} has mean 0 and squared deviations summing to 2, giving
				// deviation 1.414, variance 1, RMS 1 and crest (1 - (-1)) / 1 / 2 = 1.
				m_fltValueVir = (float)Math.Sqrt(totalValue / (Count - 1));
			}
			else
			{
				m_fltValueVir = (float)Math.Sqrt(totalValue / Count);
			}

			// 方差
			m_fltValueDifferent = (float)(totalValue / Count);

			// 均方根
			if (Count == 1)
			{
				// A single point has no spread, so the deviation computed above is overwritten
				// here along with the RMS.
				m_fltValueVir = Math.Abs(data[nStart]) / 1.414f;
				m_fltValueVir1 = Math.Abs(data[nStart]) / 1.414f;
			}
			else
			{
				m_fltValueVir1 = (float)Math.Sqrt(totalVir2 / Count);
			}

			// 波峰因数
			if (m_fltValueVir < 1e-20)
			{
				// The floor keeps later divisions by the deviation, in the form factor and
				// skewness, finite when all samples are equal.
				m_fltValueVir = 1e-20f;
			}
			// Uses the RMS, not the guarded deviation; a zero RMS is floored at the same small limit.
			m_fltValueCrest = (m_fltValueMax - m_fltValueMin) / Math.Max(m_fltValueVir1, 1e-20f) / 2f;
		}
		// 波形因子 脉冲因子
		void CalValueFormPlus(long nStart, long nEnd, float[] data)
		{
			long nCount = nEnd - nStart + 1;
			double total = 0;
			for (long i = nStart; i <= nEnd; i++)
			{
				total += Math.Abs(data[i]);
			}
			// Mean absolute value, floored so that a silent range gives large but finite ratios.
			// Form uses the sample deviation rather than the RMS, so {1, -1} gives form 1.414 and
			// pulse 1.
			total /= nCount;
			if (total < 1e-20)
			{
				total = 1e-20;
			}
			m_fltValueForm = (float)(m_fltValueVir / total);
			m_fltValuePulse = (float)(m_fltValueMax / total);
		}

		// 裕度因子
		void CalValueClf(long nStart, long nEnd, float[] data)
		{
			long nCount = nEnd - nStart + 1;
			double total = 0;
			for (long i = nStart; i <= nEnd; i++)
			{
				total += Math.Sqrt(Math.Abs(data[i]));
			}
			total /= nCount;
			// Square of the mean of sqrt|x|; for example, {4, -4} gives 2 squared = 4, and the
			// larger extreme magnitude of 4 makes the clearance factor 1.
			double pow = Math.Pow(total, 2);
			if (pow < 1e-20)
			{
				pow = 1e-20;
			}
			m_fltValueClf = (float)(Math.Max(Math.Abs(m_fltValueMax), Math.Abs(m_fltValueMin)) / pow);
		}

		// 偏度 峭度
		void CalValueSkewness(long nStart, long nEnd, float[] data)
		{
			long nCount = nEnd - nStart + 1;
			double total1 = 0, total2 = 0, n1 = 0;
			for (long i = nStart; i <= nEnd; i++)
			{
				// Standardizes with the sample deviation from CalValueVir, which its floor keeps
				// above zero.
				n1 = (data[i] - m_fltValueAve) / m_fltValueVir;
				total1 += Math.Pow(n1, 3);
				total2 += Math.Pow(n1, 4);
			}
			m_fltValueSkewness = (float)(total1 / nCount);
			// The 3 is subtracted only for more than three points, so short ranges report the raw
			// fourth moment.
			if (nCount > 3)
			{
				m_fltValueKurtosis = (float)(total2 / nCount - 3);
			}
			else
			{
				m_fltValueKurtosis = (float)(total2 / nCount);
			}
		}

		// 波形畸变度
		// pfltLineData 频谱数据
		// nDataCount 数据点数
		// nBasePos  基波位置
		// nHarmonicCount  考虑谐波数，不足5时按5计算
		public static float CalWaveformDistortion(int nDataCount, float[] pfltLineData, int nHarmonicCount, int nBasePos)
		{
			float flt1 = 0;
			float flt2 = 0;
			float flt3 = 0;
			float flt4 = 0;

			int n = 0;
			int n1;
			float[] pflt = null;
			// Harmonic k (counting from 1) is read at bin nBasePos * k, using at least 5 slots,
			// and the scan stops at the first bin at or past nDataCount. For example, nBasePos 10
			// and nDataCount 35 find bins 10, 20 and 30, so nFound is 3.
			int n2 = nHarmonicCount;
			if (n2 < 5)
			{
				n2 = 5;
			}
			pflt = new float[n2];
			int nFound = 0;
			for (n1 = 0; n1 < n2; n1++)
			{
				int n3 = nBasePos * (n1 + 1);
				if (n3 >= nDataCount)
				{
					break;
				}
				pflt[n1] = pfltLineData[n3];

				// Each harmonic takes the largest of its bin and the two bins on either side, so
				// leakage into neighbours is still caught; a neighbour outside the spectrum falls
				// back to the centre bin.
				n = n3 - 1;
				if (n < 0 || n >= nDataCount)
				{
					n = n3;
				}
				flt1 = pfltLineData[n];

				n = n3 - 2;
				if (n < 0 || n >= nDataCount)
				{
					n = n3;
				}
				flt3 = pfltLineData[n];

				n = n3 + 1;
				if (n < 0 || n >= nDataCount)
				{
					n = n3;
				}
				flt2 = pfltLineData[n];

				n = n3 + 2;
				if (n < 0 || n >= nDataCount)
				{
					n = n3;
				}
				flt4 = pfltLineData[n];

				float fltMax = flt1 < flt2 ? flt2 : flt1;
				if (!(fltMax > flt3))
				{
					fltMax = flt3;
				}
				if (!(fltMax > flt4))
				{
					fltMax = flt4;
				}
				if (pflt[n1] < fltMax)
				{
					pflt[n1] = fltMax;
				}
				nFound++;
			}

			// Squares of harmonics 2 to nFound are summed, leaving out the fundamental at index 0,
			// and their root is divided by the fundamental; a fundamental near zero returns 0.
			float fltTotal = 0;
			for (n1 = 1; n1 < nFound; n1++)
			{
				fltTotal += pflt[n1] * pflt[n1];
			}

			if (Math.Abs(pflt[0]) > 1e-18)
			{
				return (float)(Math.Sqrt(fltTotal) / pflt[0]);
			}
			else
			{
				return 0;
			}
		}

		// 通过时域数据计算畸变度（真实值）
		void CalChunDuFromTimeData(long nStart, long nEnd, float[] data)
		{
			m_fltValueRealsum = 0;
			m_fltValueChundu = 0;
			if ((null == data) || (data.Length == 0))
			{
				return;
			}
			int count = (int)(nEnd - nStart + 1);
			if (count <= 0)
			{
				return;
			}
			// The range is copied into a complex buffer with zero imaginary parts for the one-shot
			// transform into pDst.
			dcomplex[] pc = new dcomplex[count];
			dcomplex[] pDst = new dcomplex[count];
			int pos = 0;
			for (int n = 0; n < count; n++)
			{
				pos = (int)(n + nStart);
				pc[n].re = data[pos];
				pc[n].im = 0;
			}

			IntPtr plan = IntPtr.Zero;
			// The plan is built for this exact count and destroyed at the end of the method, so
			// every call pays for plan creation.
			plan = KKFFT.fftw_create_plan(count, (int)FftwDirection.Forward, (int)FftwFlags.Estimate);
			KKFFT.fftw_one(plan, ref pc[0], ref pDst[0]);

			double total1 = 0;
			double total2 = 0;
			double power = 0;
			for (int i = 0; i < count; i++)
			{
				power = pDst[i].re * pDst[i].re + pDst[i].im * pDst[i].im;
				// Realsum adds |Re X| over all bins, total1 weights each bin's magnitude by |Re
				// X|, and total2 is the total power.
				m_fltValueRealsum += (float)(Math.Abs(pDst[i].re));
				total1 += Math.Abs(pDst[i].re) * Math.Sqrt(power);
				total2 += power;
			}
			// count / 2 is integer division, so 9 points divide by 4.
			m_fltValueRealsum /= count / 2;

			if (total2 >= 1e-10)
			{
				// Bins whose content is purely real add equally to total1 and total2, so a fully
				// real spectrum gives 0 and purely imaginary content gives 1.
				m_fltValueChundu = (float)(1 - total1 / total2);
			}
			else
			{
				m_fltValueChundu = 0;
			}

			KKFFT.fftw_destroy_plan(plan);
		}
		// 斜率
		void CalValueSlope(long nStart, long nEnd, float[] data)
		{
			float fltX = 0, fltY = 0;
			if ((null == data) || (data.Length == 0))
			{
				return;
			}
			// For example, nStart 0, nEnd 100, Delta 0.01 and a rise of 2 from the first to the
			// last sample give slope 2; one point or a Delta of 0 gives 0.
			fltX = (float)((nEnd - nStart) * Delta);
			fltY = data[nEnd] - data[nStart];
			m_fltValueSlope = fltX == 0 ? 0 : fltY / fltX;
		}
		// 信纳比
		float CalcSINAD(long nStart, long nEnd, float[] data)
		{
			long Count, i;
			float fltValue;
			if ((null == data) || (data.Length == 0))
			{
				return 0;
			}
			Count = nEnd - nStart + 1;

			// 最大值及其位置，总能量
			long Pos = nStart;
			// Pos ends at the first index of the maximum, and DataTotal is the energy of the whole
			// range.
			fltValue = data[nStart];
			double DataTotal = 0, DataTotal1 = 0, DataTotal2 = 0;
			for (i = nStart; i <= nEnd; i++)
			{
				if (fltValue < data[i])
				{
					fltValue = data[i];
					Pos = i;
				}
				DataTotal += data[i] * data[i];
			}

			// n5 is Count / 200 but at least 5, so 4000 points give 20. The leading window ends at
			// nStart + n5, or just before Pos if the peak comes earlier.
			long n5 = Count / 200;
			if (Count / 200 <= 5)
			{
				n5 = 5;
			}
			long n6 = n5;
			n6 += nStart;
			if (Pos < n6)
			{
				n6 = Pos - 1;
			}
			long m6 = 4;

			for (i = nStart; i < n6; i++)
			{
				DataTotal1 += data[i] * data[i];
			}
			// DataTotal2 is the energy within the same width on either side of Pos; the loop stops
			// before nEnd, so nEnd itself is never included.
			for (i = Pos - (n6 - nStart); i <= Pos + (n6 - nStart) && i < nEnd; i++)
			{
				DataTotal2 += data[i] * data[i];
			}

			// 各次谐波能量
			long nHarmonicCount = 10;
			double[] pHarmonic = new double[nHarmonicCount];
			for (long m5 = 1; m5 <= 10; m5++)
			{
				// Each multiple of the peak offset is folded into the first half of the range. For
				// example, Count 1000 and Pos - nStart 101 give 0.601 for m5 = 6, which folds to
				// 0.399, a centre 399 samples after nStart.
				double m3 = (m5 * (Pos - 1 - nStart) + 1) / (double)Count;
				double m4 = m3 - (long)m3;
				if (m4 > 0.5)
				{
					m4 = 1 - m4;
				}
				// Search window is m6 (4) bins either side of the folded position; near nStart
				// nFrom can fall below nStart, but never below the first sample of the data.
				long nFrom = Math.Max((long)Math.Round(m4 * Count) - m6 + nStart, 0);
				long nTo = (long)Math.Round(m4 * Count) + m6 + nStart;
				double dblPeak = data[nFrom];
				long nPeak = (long)Math.Round(m4 * Count) + nStart;
				for (long j = nFrom; j <= nTo && j < nEnd; j++)
				{
					if (dblPeak < data[j])
					{
						dblPeak = data[j];
						nPeak = j;
					}
				}
				pHarmonic[m5 - 1] = 0;
				// Each harmonic energy sums the squares of three samples around its peak.
				for (long j = Math.Max(nPeak - 1, 0); j <= nPeak + 1 && j < nEnd; j++)
				{
					pHarmonic[m5 - 1] += data[j] * data[j];
				}
			}

			double m7 = 0;
			// m7 adds the squared energies of the 2nd to 5th harmonics, at indices 1 to 4.
			for (long k = 1; k <= 4; k++)
			{
				m7 += pHarmonic[k] * pHarmonic[k];
			}
			double m8 = DataTotal - DataTotal1 - DataTotal2 - m7;

			// m8 + m7 equals DataTotal - DataTotal1 - DataTotal2, so the ratio is the peak-window
			// energy over the energy outside both windows, in decibels.
			fltValue = (float)(10 * Math.Log10(DataTotal2 / (m8 + m7)));

			return fltValue;
		}
		// 通过时域数据计算混响时间
		public static float CalcHunXiang(long nStart, long nEnd, float[] data)
		{
			if ((null == data) || (data.Length == 0))
			{
				return -1;
			}

			// The thresholds sit 5 and 25 units below the first sample, and each loop records the
			// first downward crossing; a start of 80 gives thresholds 75 and 55.
			float ErrCur = data[nStart] - 5;
			float ErrTime = data[nStart] - 25;
			long nCur = nStart;
			long nTime = nEnd;
			long i = nStart, j;

			for (i = nStart; i < nEnd; i++)
			{
				if (data[i] > ErrCur && (data[i + 1] <= ErrCur))
				{
					nCur = i;
					break;
				}
			}

			for (j = nStart; j < nEnd; j++)
			{
				if (data[j] > ErrTime && (data[j + 1] <= ErrTime))
				{
					nTime = j;
					break;
				}
			}

			// A missing crossing leaves its index at nStart or nEnd. If the 5-unit crossing does
			// not come before the 25-unit one, the method returns -1.
			if (nCur >= nTime)
			{
				return -1;
			}

			long nCount = nTime - nCur + 1;
			float[] pXData = new float[nCount];
			float[] pYData = new float[nCount];
			for (i = nCur; i <= nTime; i++)
			{
				// x is the sample index shifted by half the span (integer division), and a
				// constant shift leaves the fitted slope unchanged.
				pXData[(i - nCur)] = i - (nTime - nCur) / 2;
				pYData[(i - nCur)] = data[i];
			}
			Polynomial pPoly = new Polynomial(1);
			pPoly.SetData(pXData, pYData, (int)nCount);
			Polynomial polyPtr;
			polyPtr=pPoly.GetPoly();
			// Coefficient 1 is read as the change per sample, so 60 / |slope| gives samples per
			// 60-unit drop; a slope of -2 gives 30. A slope below 1e-10 is returned unchanged.
			float fltX = (float)polyPtr.m_coefficient[1];
			if (Math.Abs(fltX) >= 1e-10)
			{
				fltX = 60f / Math.Abs(fltX);
			}

			return fltX;
		}
	}
}
