/*
 * Computes cross and auto power spectra for an input/output signal pair, and separately smooths
 * float arrays with a five-point polynomial filter. SetOrigSingal must run first: it sizes the
 * buffers, transforms both signals through the shared FFT object and stores both spectra plus
 * their cross product. The getter methods then read those stored spectra, so they only reflect the
 * latest successful call.
 */
using System;
using System.Runtime.InteropServices.ComTypes;

namespace Algorithm
{
	public class CorSptrum
	{
		private int m_nDataCount;

		private fcomplex[] m_pSptrumInput;

		private fcomplex[] m_pSptrumOutput;

		private fcomplex[] m_pCorSptrum;

		private AutoFFT m_AutoFFT;

		
		/// <summary>
		/// Reallocates all three spectrum buffers together, so they always share length
		/// m_nDataCount; an unchanged or non-positive size keeps the existing arrays.
		/// </summary>
		private void AllocBuffer(int n)
		{
			if (n <= 0 || n == m_nDataCount)
			{
				return;
			}
			m_nDataCount = n;
			m_pSptrumInput = new fcomplex[n];
			m_pSptrumOutput = new fcomplex[n];
			m_pCorSptrum = new fcomplex[n];
		}

		
		public bool SetOrigSingal(int n, float[] aSingalInput, float[] aSingalOutput)
		{
			if (n <= 0)
			{
				return false;
			}
			if (aSingalInput == null || aSingalOutput == null)
			{
				return false;
			}
			AllocBuffer(n);
			// The single FFT object is reused: the input spectrum is copied out before the output
			// signal is transformed, since the second transform replaces the first result.
			if (!ComputeFft(m_AutoFFT, n, aSingalInput))
			{
				return false;
			}
			GetSpectrum(m_AutoFFT, m_pSptrumInput);
			if (!ComputeFft(m_AutoFFT, n, aSingalOutput))
			{
				return false;
			}
			GetSpectrum(m_AutoFFT, m_pSptrumOutput);
			for (int i = 0; i < n; i++)
			{
				float re = m_pSptrumInput[i].re;
				float im = m_pSptrumInput[i].im;
				// Each bin is the output spectrum times the conjugate of the input spectrum: for
				// input (1,2) and output (3,4), re = 3*1+4*2 = 11 and im = 4*1-3*2 = -2.
				m_pCorSptrum[i].re = m_pSptrumOutput[i].re * re + m_pSptrumOutput[i].im * im;
				m_pCorSptrum[i].im = m_pSptrumOutput[i].im * re - m_pSptrumOutput[i].re * im;
			}
			return true;
		}

		
		public bool GetCorSptrum(fcomplex[] aCorSptrum)
		{
			if (m_pCorSptrum == null)
			{
				return false;
			}
			if (aCorSptrum == null)
			{
				return false;
			}
			if (aCorSptrum.Length < m_nDataCount)
			{
				return false;
			}
			CopySpectrum(m_pCorSptrum, aCorSptrum, m_nDataCount);
			return true;
		}

		
		public bool GetInputAutoSpectrum(float[] aInputAutoSptrum)
		{
			if (m_nDataCount <= 0)
			{
				return false;
			}
			if (aInputAutoSptrum == null)
			{
				return false;
			}
			if (m_pSptrumInput == null)
			{
				return false;
			}
			if (aInputAutoSptrum.Length < m_nDataCount)
			{
				return false;
			}
			// Fills squared magnitudes for bins 1 up to just below half and mirrors them to n-i;
			// for n=8 this sets bins 1-3 and copies them to 7-5.
			for (int i = 1; i < (m_nDataCount + 1) / 2; i++)
			{
				aInputAutoSptrum[i] = m_pSptrumInput[i].re * m_pSptrumInput[i].re + m_pSptrumInput[i].im * m_pSptrumInput[i].im;
				aInputAutoSptrum[m_nDataCount - i] = aInputAutoSptrum[i];
			}
			if (m_nDataCount % 2 == 0)
			{
				// For even n the middle bin stands alone and takes only the real part squared.
				aInputAutoSptrum[m_nDataCount / 2] = m_pSptrumInput[m_nDataCount / 2].re * m_pSptrumInput[m_nDataCount / 2].re;
			}
			// Bin 0 is overwritten with bin 1's value instead of its own squared magnitude.
			aInputAutoSptrum[0] = aInputAutoSptrum[1];
			return true;
		}

		
		public bool GetOutputAutoSpectrum(float[] aOutputAutoSptrum)
		{
			if (m_nDataCount <= 0)
			{
				return false;
			}
			if (aOutputAutoSptrum == null)
			{
				return false;
			}
			if (m_pSptrumOutput == null)
			{
				return false;
			}
			if (aOutputAutoSptrum.Length < m_nDataCount)
			{
				return false;
			}
			for (int i = 1; i < (m_nDataCount + 1) / 2; i++)
			{
				aOutputAutoSptrum[i] = m_pSptrumOutput[i].re * m_pSptrumOutput[i].re + m_pSptrumOutput[i].im * m_pSptrumOutput[i].im;
				aOutputAutoSptrum[m_nDataCount - i] = aOutputAutoSptrum[i];
			}
			if (m_nDataCount % 2 == 0)
			{
				aOutputAutoSptrum[m_nDataCount / 2] = m_pSptrumOutput[m_nDataCount / 2].re * m_pSptrumOutput[m_nDataCount / 2].re;
			}
			aOutputAutoSptrum[0] = aOutputAutoSptrum[1];
			return true;
		}

		
		internal static bool ComputeFft(object a, int nDataCount, object b)
		{
			return ((FFT)a).fft(nDataCount, (float[])b);
		}

		
		internal static bool GetSpectrum(object a, object b)
		{
			return ((FFT)a).GetSpec((fcomplex[])b);
		}

		
		internal static void CopySpectrum(object a, object b, int c)
		{
			Array.Copy((Array)a, (Array)b, c);
		}
	}
	public class Smooth
	{
		
		public static bool SmoothData(float[] aSrc, float[] aDst)
		{
			if (aSrc == null)
			{
				return false;
			}
			if (aDst == null)
			{
				return false;
			}
			if (aDst.Length < aSrc.Length)
			{
				return false;
			}
			int a = aSrc.Length;
			if (a < 5)
			{
				for (int b = 0; b < a; b++)
				{
					aDst[b] = aSrc[b];
				}
				return true;
			}
			// Edge points use one-sided weights; every weight set, here and below, sums to its
			// divisor (69+4-6+4-1=70), so a constant signal passes through unchanged.
			aDst[0] = (float)((aSrc[0] * 69d + aSrc[1] * 4d - aSrc[2] * 6d + aSrc[3] * 4d - aSrc[4]) / 70d);
			aDst[1] = (float)((aSrc[0] * 2d + aSrc[1] * 27d + aSrc[2] * 12d - aSrc[3] * 8d + aSrc[4] * 2d) / 35d);
			for (int c = 2; c <= a - 3; c++)
			{
				// Interior points use the symmetric five-point quadratic Savitzky-Golay weights
				// -3,12,17,12,-3 over 35.
				aDst[c] = (float)((aSrc[c - 2] * -3d + aSrc[c - 1] * 12d + aSrc[c] * 17d + aSrc[c + 1] * 12d - aSrc[c + 2] * 3d) / 35d);
			}
			aDst[a - 2] = (float)((aSrc[a - 5] * 2d - aSrc[a - 4] * 8d + aSrc[a - 3] * 12d + aSrc[a - 2] * 27d + aSrc[a - 1] * 2d) / 35d);
			aDst[a - 1] = (float)((-(double)aSrc[a - 5] + aSrc[a - 4] * 4d - aSrc[a - 3] * 6d + aSrc[a - 2] * 4d + aSrc[a - 1] * 69d) / 70d);
			return true;
		}
	}
}
