/*
 * Turns sampled data into its running integral (trapezoid rule) or derivative (central
 * differences) block by block, and can pass each result through an IIR filter. The last samples
 * are kept in fields, so successive calls form one stream. CalCoef designs the filter: bwtf makes
 * Butterworth prototype sections, fblt and bilinear map each section to the chosen band in digital
 * form, and IIRconv multiplies them into one numerator and denominator. CalCoef then fills the
 * frequency-response arrays that GetMaxMin and getUnwrapedPhase prepare. Filtering needs CalCoef
 * first, and the first-block paths need Reset.
 */
using System;

namespace Algorithm
{
	public class IntegralDiffFilter
	{
		/************************************************************************/
		bool m_isuserfilter;//是否需要用户选择

		//滤波
		//滤波器系数
		double[] m_nIIRFilterCoefA;
		/// <summary>
		/// Denominator A and numerator B, each m_nOrder + 1 long; FilterData skips A[0], which
		/// bilinear sets to 1 for each section, so the product is 1 too.
		/// </summary>
		double[] m_nIIRFilterCoefB;
		//滤波器子节数
		int m_nSection;
		//每子节系数数
		int m_nCountPerSection;
		//滤波器阶数
		int m_nOrder;
		//滤波器系数的个数
		int m_nLength;
		//滤波器类型
		int m_nBand;
		//采样频率
		double m_dFs;
		//上下限值
		double m_df1;
		/// <summary>
		/// Band edges: CalCoef uses m_df1 for band 1, m_df2 for band 2, m_df2 and m_df3 for band 3,
		/// and m_df1 and m_df4 for band 4, all in the units of m_dFs.
		/// </summary>
		double m_df2;
		double m_df3;
		double m_df4;
		//滤波器乘法器延时线
		public double[] m_pFilterTemp;
		//频率点数
		public double[] m_pFreq;
		//幅值
		public double[] m_pAmple;
		//相位
		public double[] m_pPhase;
		//幅频曲线点数
		public int m_nfreqPoints;

		//用于显示滤波器幅频特性和时域特性
		public double m_dbMinX;
		//作图所需的频率范围
		public double m_dbMaxX;
		public double m_dbMinY;
		public double m_dbMaxY;
		public double m_dbPhaseMaxY;
		public double m_dbPhaseMinY;
		/// <summary>
		/// Set false when CalCoef rejects its inputs, with m_StrError holding the code, or when
		/// GetMaxMin finds no amplitudes.
		/// </summary>
		public bool m_bStability;//判断滤波器是否稳定
		public int m_StrError;

		//连续积分滤波所需内部变量
		public bool m_bFirstInput1;
		/// <summary>
		/// m_nBefInput1 is the last raw sample and m_nBefAtoV1 the running integral, both carried
		/// into the next block.
		/// </summary>
		double m_nBefInput1;
		double m_nBefAtoV1;
		double m_nBefInput2;
		//连续微分滤波所需内部变量
		public bool m_bFirstDiff;
		float m_nBefInputDiff1;
		float m_nBefInputDiff2;
		float m_nBefInputDiff3;
		/************************************************************************/
		//相位解卷绕
		public void getUnwrapedPhase()
		{
			// Atan phase lies in (−π/2, π/2), so a jump of more than π/2 between neighbours is
			// taken as a branch change and π is added to or subtracted from every later point; the
			// shifts accumulate. For example, 1.5 followed by −1.5 is a step of 3.0, so −1.5
			// becomes about 1.64.
			if (m_pPhase == null)
			{
				return;
			}
			int nLength = m_pPhase.Length;          //相位长度
			double dPhaseStep = 0;                //相位差
			int i, j, k;

			for (i = 0; i < nLength - 1; i++)
			{
				dPhaseStep = m_pPhase[i] - m_pPhase[i + 1];
				if (dPhaseStep > Math.PI / 2)
				{
					for (j = i + 1; j < nLength; j++)
						m_pPhase[j] += Math.PI;
				}
				else if (dPhaseStep < -Math.PI / 2)
				{
					for (k = i + 1; k < nLength; k++)
						m_pPhase[k] -= Math.PI;
				}
			}
		}

		//求频率最大值和幅值的最大最小值
		public void GetMaxMin()
		{
			// Bounds start at 0, so the minimums end at or below 0 and the maximums at or above
			// it; m_pFreq must hold m_nfreqPoints values.
			m_dbMinX = 0;         //最小频率值
			m_dbMaxX = 0;		  //最大频率值   
			m_dbMinY = 0;         //最小幅值
			m_dbMaxY = 0;         //最大幅值

			if (m_pAmple == null)
			{
				m_bStability = false;
				return;
			}

			for (int i = 0; i < m_nfreqPoints; i++)
			{
				if (m_dbMinX > m_pFreq[i])
				{
					m_dbMinX = m_pFreq[i];
				}
				if (m_dbMaxX < m_pFreq[i])
				{
					m_dbMaxX = m_pFreq[i];
				}
				if (m_dbMinY > m_pAmple[i])
				{
					m_dbMinY = m_pAmple[i];
				}
				if (m_dbMaxY < m_pAmple[i])
				{
					m_dbMaxY = m_pAmple[i];
				}
			}

			int nTemp1 = 0, nTemp2 = 0;
			// Rounds down to a multiple of 50 using int truncation: −73.2 becomes −73, −73 % 50 is
			// −23 and −73 / 50 is −1, so the result is −100.
			if ((int)m_dbMinY % 50 == 0)
			{
				nTemp1 = (int)m_dbMinY / 50;
				m_dbMinY = 50 * nTemp1;
			}
			else
			{
				nTemp1 = (int)m_dbMinY / 50;
				m_dbMinY = 50 * (nTemp1 - 1);
			}

			// Rounds up: 1023.5 becomes 1023, 1023 / 50 is 20, so the result is 1050; m_dbMaxY is
			// left unrounded.
			if ((int)m_dbMaxX % 50 != 0)
			{
				nTemp2 = (int)m_dbMaxX / 50;
				m_dbMaxX = 50 * (nTemp2 + 1);
			}
			else
			{
				nTemp2 = (int)m_dbMaxX / 50;
				m_dbMaxX = 50 * nTemp2;
			}
		}

		public void SetIsUserFilter(bool _isuserfilter)
		{
			m_isuserfilter = _isuserfilter;
		}

		public void Init()
		{
			// Sets no first-block flag; those start false, so Reset must run before the streaming
			// methods will take their first-block paths.
			m_nBand = 1;
			m_dFs = 2;
			m_nSection = 1;
			m_nCountPerSection = 2;
			m_nOrder = 0;
			m_df1 = 0.1;
			m_df2 = 0;
			m_df3 = 0;
			m_df4 = 0;
			m_isuserfilter = false;
		}

		public int ContinueIntegral(float[] pDataInput, int nDataCount, int nInputOffset)
		{
			int i;
			// 校验积分除数
			if (m_dFs == 0)
			{
				return 0;
			}
			double dAtoV;                   //加速度转为速度的值
			if (m_bFirstInput1)             //第一次输入数据时
			{
				// The integral starts at 0, so output 0 is 0 and each later output adds (previous
				// + current) / Fs / 2; with Fs 1000, samples 2 then 4, and a running value of
				// 0.01, the result is 0.013.
				m_nBefInput1 = pDataInput[nInputOffset];
				pDataInput[nInputOffset] = 0;
				m_nBefAtoV1 = 0;
				for (i = 1; i < nDataCount; i++)
				{
					//对加速度数据进行积分得到速度
					m_nBefInput2 = pDataInput[i + nInputOffset];
					dAtoV = m_nBefAtoV1 + (m_nBefInput1 + m_nBefInput2) / m_dFs / 2;
					m_nBefInput1 = m_nBefInput2;
					m_nBefAtoV1 = dAtoV;
					pDataInput[i + nInputOffset] = (float)dAtoV;
				}
				if (m_isuserfilter)
				{
					for (i = 0; i < nDataCount; i++)
					{
						if (m_bFirstInput1 && i == 0)
						{
							// The delay line is sized to m_nOrder here, on the first filtered
							// sample, and in CalCoef; Reset sets it to null so the next first call
							// builds a new one.
							InitPreInputValue(0);
							m_bFirstInput1 = false;
						}
						pDataInput[i + nInputOffset] = FilterData(pDataInput[i + nInputOffset]);
					}
				}
				m_bFirstInput1 = false;
			}
			else
			{
				// Continues from the previous call's last raw sample and integral, so one
				// trapezoid joins the two blocks.
				for (i = 0; i < nDataCount; i++)
				{
					//对加速度数据进行积分得到速度
					m_nBefInput2 = pDataInput[i + nInputOffset];
					dAtoV = m_nBefAtoV1 + (m_nBefInput1 + m_nBefInput2) / m_dFs / 2;
					m_nBefInput1 = m_nBefInput2;
					m_nBefAtoV1 = dAtoV;
					pDataInput[i + nInputOffset] = (float)dAtoV;
				}
				if (m_isuserfilter)
				{
					for (i = 0; i < nDataCount; i++)
					{
						pDataInput[i + nInputOffset] = FilterData(pDataInput[i + nInputOffset]);
					}
				}
				m_bFirstInput1 = false;
			}
			return 1;
		}

		float FilterData(float dInput)
		{
			double dataInput = dInput;
			int i;
			// Transposed direct form II: the output is B[0]·x plus the first delay cell, then each
			// cell takes the next cell plus B[i]·x − A[i]·y; the line needs m_nOrder cells.
			double dOutput = m_nIIRFilterCoefB[0] * dataInput + m_pFilterTemp[0];
			for (i = 1; i < m_nOrder; i++)
			{
				m_pFilterTemp[i - 1] = m_nIIRFilterCoefB[i] * dataInput + m_pFilterTemp[i] - m_nIIRFilterCoefA[i] * dOutput;
			};
			m_pFilterTemp[m_nOrder - 1] = m_nIIRFilterCoefB[m_nOrder] * dataInput - m_nIIRFilterCoefA[m_nOrder] * dOutput;
			return (float)dOutput;
		}

		// 设置前次输入数据
		void InitPreInputValue(double p)
		{
			// A line that is already m_nOrder long keeps its contents; only a missing or mis-sized
			// line is replaced with zeros.
			if (m_pFilterTemp == null)
			{
				m_pFilterTemp = new double[m_nOrder];
				Array.Clear(m_pFilterTemp, 0, m_nOrder);
			}
			else if (m_pFilterTemp.Length != m_nOrder)
			{
				m_pFilterTemp = new double[m_nOrder];
				Array.Clear(m_pFilterTemp, 0, m_nOrder);
			}
		}

		// 连续微分
		public int ContinueDifferential(float[] pDataInput, int nDataCount, int nInputOffset, ref float[] pDataOutput)
		{
			int i;
			double dAmount = 0;
			// 微分步长
			double dDivisor = 2.0 / m_dFs;

			// dDivisor spans two sample periods. The first block needs at least three samples, and
			// its ends use three-point one-sided differences: for x = 0, 1, 4 at Fs 1, the start
			// is (0 + 4 − 4) / 2 = 0, the middle (4 − 0) / 2 = 2 and the end (12 − 4 + 0) / 2 = 4,
			// which are the slopes of t². Outputs start at index 0 of pDataOutput whatever
			// nInputOffset is.
			if (m_bFirstDiff)
			{
				//第一个点
				m_nBefInputDiff1 = pDataInput[0 + nInputOffset];
				m_nBefInputDiff2 = pDataInput[1 + nInputOffset];
				m_nBefInputDiff3 = pDataInput[2 + nInputOffset];
				pDataOutput[0] = (float)((-3 * m_nBefInputDiff1 + 4 * m_nBefInputDiff2 - m_nBefInputDiff3) / dDivisor);
				for (i = 1; i < nDataCount - 1; i++)
				{
					m_nBefInputDiff3 = pDataInput[i + 1 + nInputOffset];
					dAmount = (m_nBefInputDiff3 - m_nBefInputDiff1) / dDivisor;
					pDataOutput[i] = (float)dAmount;
					m_nBefInputDiff1 = m_nBefInputDiff2;
					m_nBefInputDiff2 = m_nBefInputDiff3;
				}
				//最后一个点
				pDataOutput[nDataCount - 1] = (float)(-(-3 * pDataInput[nDataCount - 1 + nInputOffset] + 4 * pDataInput[nDataCount - 2 + nInputOffset] - pDataInput[nDataCount - 3 + nInputOffset]) / dDivisor);
				if (m_isuserfilter)
				{
					for (i = 0; i < nDataCount; i++)
					{
						if (m_bFirstDiff && i == 0)
						{
							InitPreInputValue(0);
							m_bFirstDiff = false;
						}
						pDataOutput[i] = FilterData(pDataOutput[i]);
					}
				}
				m_bFirstDiff = false;
				return 1;
			}
			// This loop runs only for blocks after the first. Its state is carried across blocks,
			// two samples behind.
			for (i = 0; i < nDataCount; i++)
			{
				// Each output is the central difference about the sample just before the current
				// input.
				m_nBefInputDiff3 = pDataInput[i + nInputOffset];
				dAmount = (m_nBefInputDiff3 - m_nBefInputDiff1) / dDivisor;
				pDataOutput[i] = (float)dAmount;
				m_nBefInputDiff1 = m_nBefInputDiff2;
				m_nBefInputDiff2 = m_nBefInputDiff3;
			}
			if (m_isuserfilter)
			{
				for (i = 0; i < nDataCount; i++)
				{
					pDataOutput[i] = FilterData(pDataOutput[i]);
				}
			}
			return 1;
		}

		// 频率响应
		public bool GetFreqrespone(int nKection)
		{
			// 2048 points from 0 up to just below Fs / 2, spaced Fs / 4096 apart (about 0.244 at
			// Fs 1000); nKection is used as the degree of both polynomials.
			m_nfreqPoints = 2048;
			int n = m_nfreqPoints;
			double[] HR = new double[n];
			double[] HI = new double[n];
			// 计算频率响应
			freqrespone(m_nIIRFilterCoefA, m_nIIRFilterCoefB, n, ref HR, ref HI, nKection, nKection);
			double r_field = 0.5 * m_dFs / n;		// 分析步长

			m_pFreq = new double[m_nfreqPoints];
			m_pAmple = new double[m_nfreqPoints];
			m_pPhase = new double[m_nfreqPoints];
			double[] tmp = new double[n];
			double tmpf;
			for (int i = 0; i < n; i++)
			{		// 幅频相频
				m_pFreq[i] = r_field * i;
				m_pAmple[i] = Math.Sqrt(HR[i] * HR[i] + HI[i] * HI[i]);
				if (Math.Abs(HR[i]) < 1e-40)
				{
					m_pPhase[i] = 0;
				}
				else
				{
					m_pPhase[i] = Math.Atan(HI[i] / HR[i]);
				}
				tmp[i] = m_pAmple[i];
			}
			// Sorting only finds the peak; dividing by it puts the peak at 0 dB after the log.
			for (int i = 0; i < n; i++)
			{		// 对幅频排序
				for (int j = 0; j < n - 1 - i; j++)
				{
					if (tmp[j] > tmp[j + 1])
					{
						tmpf = tmp[j];
						tmp[j] = tmp[j + 1];
						tmp[j + 1] = tmpf;
					}
				}
			}

			double vmax = tmp[n - 1];
			for (int i = 0; i < n; i++)
			{
				m_pAmple[i] = m_pAmple[i] / vmax;
			}

			for (int i = 0; i < n; i++)
			{
				if (m_pAmple[i] == 0)
				{
					m_pAmple[i] = m_pAmple[i + 1];
				}
			}

			for (int i = 0; i < m_nfreqPoints; i++)
			{
				m_pAmple[i] = 20 * Math.Log10(m_pAmple[i]);
			}
			return true;
		}

		protected void freqrespone(double[] a, double[] b, int n, ref double[] hreal, ref double[] himag, int na, int nb)
		{
			double[] r1, r, i1, i;
			double r2, i2;
			double dMod, dReal, dImag;
			double w;
			double step;
			int j;
			int k;

			// Point j lies at ω = jπ/n; each polynomial is summed as Σ coef[k]·e^(−ikω), with a as
			// the denominator, and hreal and himag must hold at least n values.
			w = 4 * Math.Atan(1);
			step = w / n;

			r = new double[n];
			i = new double[n];
			r1 = new double[n];
			i1 = new double[n];

			Array.Clear(r, 0, n);
			Array.Clear(i, 0, n);
			Array.Clear(r1, 0, n);
			Array.Clear(i1, 0, n);
			Array.Clear(hreal, 0, n);
			Array.Clear(himag, 0, n);
			//傅立叶级数计算
			j = 0;
			while (j < n)
			{
				k = 0;
				while (k < na + 1)
				{
					r1[j] = r1[j] + a[k] * Math.Cos(k * (j * step));
					i1[j] = i1[j] - a[k] * Math.Sin(k * (j * step));
					k++;
				};
				k = 0;
				while (k < nb + 1)
				{
					r[j] = r[j] + b[k] * Math.Cos(k * (j * step));
					i[j] = i[j] - b[k] * Math.Sin(k * (j * step));
					k++;
				}
				j++;
			};
			j = 0;
			while (j < n)
			{
				hreal[j] = 1;
				himag[j] = 0;
				dMod = r1[j] * r1[j] + i1[j] * i1[j];
				// Complex division gives H = B / A; the starting value 1 + 0i leaves it unchanged.
				r2 = (r[j] * r1[j] + i[j] * i1[j]) / dMod;
				i2 = (r1[j] * i[j] - r[j] * i1[j]) / dMod;

				dReal = hreal[j] * r2 - himag[j] * i2;
				dImag = hreal[j] * i2 + himag[j] * r2;
				hreal[j] = dReal;
				himag[j] = dImag;
				j++;
			}
		}
		public void Reset()
		{
			// Coefficients, band and rate stay as they are; only the stream history and the
			// first-block flags change.
			m_bFirstInput1 = true;
			m_bFirstDiff = true;
			m_nBefInput1 = 0;
			m_nBefInput2 = 0;
			m_nBefAtoV1 = 0;
			m_nBefInputDiff1 = 0;
			m_nBefInputDiff2 = 0;
			m_nBefInputDiff3 = 0;
			m_pFilterTemp = null;
		}

		public void CalCoef(int nOrder)
		{
			int Band;
			int nLowOrder, nSecOrder;
			double dFs, df1, df2, df3, df4;
			double current, higher;

			m_bStability = true;
			Band = m_nBand;
			dFs = m_dFs;
			df1 = m_df1;
			df2 = m_df2;
			df3 = m_df3;
			df4 = m_df4;

			// Lowpass and highpass sections are second order, bandpass and bandstop sections
			// fourth. nLowOrder is nOrder / 2 rounded up, with a minimum of 1: nOrder 5 with band
			// 3 gives 3 sections of 4, so m_nOrder is 12.
			if (Band < 3)
			{
				nSecOrder = 2;                 //每节二阶
			}
			else
			{
				nSecOrder = 4;                 //每节四阶
			}
			if (nOrder > 1)
			{
				if (0 == nOrder % 2)//%2:取余数
				{
					nLowOrder = nOrder / 2;
				}
				else
				{
					nLowOrder = (nOrder + 1) / 2;
				}
			}
			else
			{
				nLowOrder = 1;
			}

			//截止频率须小于采样频率
			if ((m_nBand == 1 && m_dFs <= m_df1) || (m_nBand == 2 && m_dFs <= m_df2))
			{
				m_StrError = 31064;
				m_bStability = false;
				return;
			}
			if (nLowOrder * nSecOrder > 20)
			{
				m_StrError = 31051;
				m_bStability = false;
				return;
			}
			m_nOrder = nLowOrder * nSecOrder;
			m_nLength = m_nOrder + 1;      //系数个数
			m_nSection = nLowOrder;           //节数
			m_nCountPerSection = nSecOrder;   //每节点数

			double[] dIIRA, dIIRD;
			dIIRA = new double[5];
			dIIRD = new double[5];
			double[] d = new double[nLowOrder * (nSecOrder + 1)];    //滤波器的分子
			double[] dDen = new double[nLowOrder * (nSecOrder + 1)]; //滤波器的分母
			for (int i = 0; i < 5; i++)
			{
				dIIRA[i] = 0;
				dIIRD[i] = 0;
			}
			for (int i = 0; i < d.Length; i++)
			{
				d[i] = 0;
				dDen[i] = 0;
			}

			//归一化频率
			df1 /= dFs;
			df2 /= dFs;
			df3 /= dFs;
			df4 /= dFs;

			current = 0;
			higher = 0;
			if ((Band == 1) || (Band == 4)) current = df1;
			if ((Band == 2) || (Band == 3)) current = df2;
			if (Band <= 3) higher = df3;
			if (Band == 4) higher = df4;

			// bwtf must run before fblt for each section, since fblt rewrites the prototype arrays
			// in place; ln is 2·nLowOrder, so nOrder 3 uses a fourth-order prototype.
			for (int Section = 0; Section < nLowOrder; Section++)
			{
				bwtf(nLowOrder * 2, Section, 4, dIIRA, dIIRD);             //巴特沃斯原型多项式
				fblt(dIIRA, dIIRD, nSecOrder, Band, current, higher, d, dDen, (nSecOrder + 1) * Section);			//从模拟到数字的变换
			}

			// IIRconv reads m_nSection and m_nCountPerSection, so they are set above; a zeroed
			// delay line of the new order follows.
			IIRconv(d, dDen);   //把各节系数合成为滤波器系数
			GetFreqrespone(m_nOrder);
			m_pFilterTemp = new double[m_nOrder];
		}
		protected void bwtf(int ln, int k, int n, double[] d, double[] c)
		{
			int i;
			double dF;
			// Builds section k of an ln-order prototype with numerator 1 and denominator c[0] +
			// c[1]s + c[2]s². For even ln, dF is never 0, so a quadratic results; ln 2 with k 0
			// gives c[1] = −2cos(3π/4) ≈ 1.414.
			d[0] = 1.0;
			c[0] = 1.0;
			for (i = 1; i <= n; i++)
			{
				d[i] = 0.0;
				c[i] = 0.0;
			}
			dF = k + 1 - (ln + 1) / 2.0;
			if (dF != 0)
			{
				c[1] = -2 * Math.Cos((2 * (k + 1) + ln - 1) * Math.PI / (2 * ln));
				c[2] = 1;
			}
			else
			{
				c[1] = 1.0;
			}
		}
		protected void fblt(double[] d, double[] c, int n, int band, double fln, double fhn, double[] b, double[] a, int startPos)
		{
			int i, j, k, nDeg, nCount, nLen;
			double fl, fh, bw, w0, r, s, q;
			double[] z;
			double pi = 3.141592653589793;
			// fl is the prewarped edge. Band 1 divides coefficient i by fl^i (s → s/fl), and band
			// 2 reverses the coefficients first (s → 1/s); bands outside 1 to 4 go to bilinear
			// untransformed.
			fl = Math.Tan(pi * fln);
			//求多项式最高非零次数
			nDeg = n;
			while (nDeg >= 0 && c[nDeg] == 0 && d[nDeg] == 0)
			{
				nDeg--;
			}
			switch (band)
			{
				case 1:
				case 2: nCount = nDeg; break;	     //nCount为最终系数的次数
				case 3:
				case 4: nCount = 2 * nDeg; break;
				default:
					bilinear(d, c, b, a, n, startPos);
					return;
			}
			if ((band == 1) || (band == 2))
			{
				if (band == 2)
				{
					//系数倒序
					for (i = 0; i <= nDeg / 2; i++)
					{
						q = d[i];
						d[i] = d[nDeg - i];
						d[nDeg - i] = q;
						q = c[i];
						c[i] = c[nDeg - i];
						c[nDeg - i] = q;
					}
				}
				//频率变换
				for (i = 0; i <= nDeg; i++)
				{
					d[i] = d[i] / Math.Pow(fl, i);
					c[i] = c[i] / Math.Pow(fl, i);
				}
			}
			else
			{
				// Bands 3 and 4 substitute s → (s² + w0)/(bw·s) and multiply through by
				// (bw·s)^nDeg, doubling the degree; band 4 reverses the coefficients first. Only
				// the first two rows of z are used.
				nLen = nCount + 1;
				z = new double[nLen * nLen];
				fh = Math.Tan(pi * fhn);
				bw = fh - fl;
				w0 = fl * fh;
				if (band == 4)
				{
					//系数倒序
					for (i = 0; i <= nDeg / 2; i++)
					{
						q = d[i];
						d[i] = d[nDeg - i];
						d[nDeg - i] = q;
						q = c[i];
						c[i] = c[nDeg - i];
						c[nDeg - i] = q;
					}
				}
				for (i = 0; i <= nCount; i++)
				{
					z[i] = 0;
					z[nLen + i] = 0;
				}
				for (i = 0; i <= nDeg; i++)
				{
					r = d[i] * Math.Pow(bw, nDeg - i);
					s = c[i] * Math.Pow(bw, nDeg - i);
					for (j = 0; j <= i; j++)
					{
						k = nDeg + i - 2 * j;
						// q is C(i, j), because combin(m, m) gives m! and combin(m, 0) gives 1.
						q = combin(i, i) / (combin(j, j) * combin(i - j, i - j));
						z[k] += r * Math.Pow(w0, j) * q;
						z[nLen + k] += s * Math.Pow(w0, j) * q;
					}
				}
				for (i = 0; i <= nCount; i++)
				{
					d[i] = z[i];
					c[i] = z[nLen + i];
				}
			}
			bilinear(d, c, b, a, n, startPos);			//双线性变换
		}
		protected double combin(int i1, int i2)
		{
			double value;
			int temp;
			// Multiplies the i2 integers counting down from i1; combin(5, 2) is 20.
			if (i2 == 0)
				return 1;
			else
			{
				temp = i1;
				for (value = 1; temp > i1 - i2; temp--)
					value *= temp;
				return value;
			}
		}
		protected void bilinear(double[] d, double[] c, double[] b, double[] a, int n, int startPos)
		{
			int i, j, nSize;
			double p, dSum, dNorm;
			double[] array;
			dNorm = 0;
			// Substitutes s = (1 − z⁻¹)/(1 + z⁻¹): row i of array holds the z⁻¹ coefficients of (1
			// − z⁻¹)^i(1 + z⁻¹)^(n − i), row 0 being C(n, j) and each later row derived from the
			// one above.
			nSize = n + 1;
			array = new double[nSize * nSize];
			//第一列
			for (i = 0; i <= n; i++)
			{
				array[i * nSize] = 1;
			}
			//第一行为二项式系数
			p = 1;
			for (j = 1; j <= n; j++)
			{
				p = p * (n - j + 1) / j;
				array[j] = p;
			}
			for (j = 1; j <= n; j++)
			{
				for (i = 1; i <= n; i++)
				{
					array[i * nSize + j] = array[(i - 1) * nSize + j] - array[i * nSize + (j - 1)] - array[(i - 1) * nSize + (j - 1)];
				}
			}

			// Counting j down leaves dNorm at the z⁰ denominator term, which divides both
			// polynomials so a[startPos] is 1.
			for (j = n; j >= 0; j--)
			{
				b[j + startPos] = 0;
				dSum = 0;
				for (i = 0; i <= n; i++)
				{
					b[j + startPos] = b[j + startPos] + array[i * nSize + j] * d[i];
					dSum += array[i * nSize + j] * c[i];
				}
				dNorm = dSum;
				if (j != 0)
				{
					a[j + startPos] = dSum;
				}
			}
			for (j = 0; j <= n; j++)
			{
				b[j + startPos] = b[j + startPos] / dNorm;
				a[j + startPos] = a[j + startPos] / dNorm;
			}
			a[startPos] = 1;
		}

		protected void IIRconv(double[] b, double[] a)//a=分母；b=分子
		{
			int i, j, m, n, nSection;
			double[] a1, b1;
			nSection = GetSection();
			n = GetCountPerSection();
			// Multiplies the section polynomials: after pass j, the first (j + 1)·n + 1 entries of
			// b and a hold the product of sections 0..j, overwriting the inputs; two second-order
			// sections give 5 coefficients.
			m_nIIRFilterCoefB = new double[nSection * n + 1];
			m_nIIRFilterCoefA = new double[nSection * n + 1];
			b1 = new double[nSection * n + 1];
			a1 = new double[nSection * n + 1];
			for (i = 0; i < nSection * n + 1; i++)
			{
				m_nIIRFilterCoefB[i] = 0;
				m_nIIRFilterCoefA[i] = 0;
				b1[i] = 0;
				a1[i] = 0;
			}
			//逐节卷积
			for (j = 1; j < nSection; j++)
			{
				for (i = 0; i < (j + 1) * n + 1; i++)
				{
					for (m = 0; m < (n + 1); m++)
					{
						if ((i - m) >= 0 && (i - m) < (j * n + 1))
						{
							b1[i] += b[j * (n + 1) + m] * b[i - m];
							a1[i] += a[j * (n + 1) + m] * a[i - m];
						}
					}
				}
				for (i = 0; i < (j + 1) * n + 1; i++)
				{
					b[i] = b1[i];
					b1[i] = 0;
					a[i] = a1[i];
					a1[i] = 0;
				}
			}
			for (i = 0; i < nSection * n + 1; i++)
			{
				m_nIIRFilterCoefB[i] = b[i];
				m_nIIRFilterCoefA[i] = a[i];
			}
		}
		//设置滤波参数
		public void SetBand(int nBand)
		{
			// Setters only store values; the coefficients change at the next CalCoef, while the
			// rate also feeds the streaming methods directly.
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

		//返回滤波参数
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
		//返回滤波系数
		public double[] GetIIRFilterCoefB()
		{
			// Returns the live array, so edits by the caller change the coefficients FilterData
			// uses.
			return m_nIIRFilterCoefB;
		}
		public double[] GetIIRFilterCoefA()
		{
			return m_nIIRFilterCoefA;
		}
		//返回滤波算法参数
		public int GetFreqPoint()
		{
			return m_nfreqPoints;
		}
	}
}
