/*
 * Computes one s-domain section of an inverse Chebyshev lowpass for pole k of an order-ln filter,
 * writing the numerator into d and the denominator into c. Both are scaled so the section has
 * unity gain at s = 0.
 */
using System;
using System.Runtime.CompilerServices;

namespace Algorithm
{
	internal class ChebyiiFilter : ChebshFilter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void chebsh(int ln, int k, int n, double ws, double att, ref double[] d, ref double[] c)
		{
			double pi = 4.0 * Math.Atan(1.0);
			// att below 1 makes the square root NaN.
			double e = Math.Pow(att + Math.Sqrt(att * att - 1.0), 1.0 / ln);
			// Pole angle for zero-based index k; for example, ln = 3 and k = 0 gives pi/6.
			double angle = (2 * (k + 1) - 1) * pi / (2 * ln);
			double f = 0.5 * (1.0 / e - e) * Math.Sin(angle);
			double h = 0.5 * (1.0 / e + e) * Math.Cos(angle);
			// Reciprocal of the Chebyshev pole, scaled by ws.
			double re = ws * f / (f * f + h * h);
			double im = -1.0 * ws * h / (f * f + h * h);
			// d and c need at least n + 1 entries, and the sections below write up to index 2.
			for (int a = 0; a <= n; a++)
			{
				d[a] = 0.0;
				c[a] = 0.0;
			}
			// For odd ln, the middle pole (for example ln = 3, k = 1) is real, so it gets a
			// first-order section.
			if (ln % 2 == 1 && k + 1 == (ln + 1) / 2)
			{
				d[0] = -1.0 * re;
				c[0] = d[0];
				c[1] = 1.0;
				return;
			}
			double l = re * re + im * im;
			// m is the squared zero frequency, giving numerator l(s² + m) and denominator m(s² −
			// 2re·s + l).
			double m = Math.Pow(ws / Math.Cos(angle), 2.0);
			d[0] = l * m;
			d[2] = l;
			c[0] = d[0];
			c[1] = -2.0 * re * m;
			c[2] = m;
		}

		public ChebyiiFilter()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static double ArcTangent(double a)
		{
			return Math.Atan(a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static double SquareRoot(double a)
		{
			return Math.Sqrt(a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static double Sine(double a)
		{
			return Math.Sin(a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static double Cosine(double a)
		{
			return Math.Cos(a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static double Power(double a, double b)
		{
			return Math.Pow(a, b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool ReturnsTrue()
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool ReturnsFalse()
		{
			return false;
		}
	}
}
