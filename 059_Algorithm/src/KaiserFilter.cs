/*
 * Designs a linear-phase FIR filter using a Kaiser window and reports its magnitude response in
 * decibels. Callers run Init, then the setters, then Design. Design divides the edge frequencies
 * by the Nyquist value and estimates the order and window shape. It then multiplies the ideal band
 * response by the window and scales the result. CalAmpFreqresponse evaluates the stored
 * coefficients on a grid of frequencies and keeps the result. Design overwrites m_df1, m_df2 and
 * m_dfN with normalized values, so each later Design call needs SetRate and the frequency setters
 * again, or it returns null.
 */
using System;

namespace Algorithm
{
    internal class KaiserFilter
    {
        public const double PI = 3.1415926535897932384626433832795;
        int m_order;
        int m_nBand;
        int m_freqPoints;
        double m_dalpha;
        double m_df1;
        double m_df2;
        double m_dfN;
        double m_datten;
        double m_dtrband;
        double[] m_pCoeffic;
        double[] m_pAmple;//幅频响应曲线
        public void Init()
        {
            // A negative Nyquist value makes Design return null until SetRate is called.
            m_dfN = -1;
            m_freqPoints = 512;
            m_dalpha = 0;
            m_datten = 80;
            m_dtrband = 0.4;
            m_nBand = 1;
            m_order = 0;
        }
        public void SetRate(double rate)
        {
            // Stores the Nyquist frequency; for example, a rate of 1000 gives 500.
            m_dfN = 0.5 * rate;
        }
        public void SetFreq1(double df1)
        {
            m_df1 = df1;
        }
        public void SetFreq2(double df2)
        {
            m_df2 = df2;
        }
        public void SetBand(int nBand)
        {
            m_nBand = nBand;
        }
        public void SetFreqPoint(int nfp)
        {
            m_freqPoints = nfp;
        }
        public void SetAtten(int natten)
        {
            m_datten = natten;
        }
        public void SetTrBand(double tr)
        {
            m_dtrband = tr;
        }
        //BesselI0函数
        protected double BesselFuction(double x)
        {
            // Sums the series for I0(x) as the sum of ((x/2)^k / k!)^2. It stops once a term is no
            // larger than 1e-8. For x = 0 the first term is already 0, so the loop is skipped and
            // the result is 1.
            double pinghua = 1.0E-8;
            double tmpBesse = 1.0;
            double tmppush;
            double y1 = 0.5 * x;
            double y2 = y1;
            double push = y2 * y2;
            double sum = 1.0 + push;
            int i = 2;
            while (push > pinghua)
            {
                y2 = y2 * y1;
                tmpBesse = tmpBesse * i;
                tmppush = y2 / tmpBesse;
                push = Math.Pow(tmppush, 2);
                sum += push;
                i = i + 1;
            }
            return (sum);
        }
        ///计算滤波器阶数
        public int EstimatedOrder()
        {
            // Kaiser's estimates pick the window shape alpha and an even order from the
            // attenuation and the transition width relative to m_dfN. For example, with atten 80,
            // m_dfN 1 and trband 0.4, the order is 2*(int)(72.05/5.744+1) = 2*13 = 26 and alpha is
            // 0.1102*71.3, about 7.86.
            if (m_datten <= 21)
            {
                m_dalpha = 0.0;
                m_order = 2 * (int)(0.9222 * m_dfN / m_dtrband + 1.0);
            }
            else if (m_datten > 21 && m_datten < 50)
            {
                m_dalpha = 0.5842 * Math.Exp(0.4 * Math.Log(m_datten - 21)) + 0.07886 * (m_datten - 21);
                m_order = 2 * (int)((m_datten - 7.95) * m_dfN / (14.36 * m_dtrband) + 1.0);
            }
            else
            {
                m_dalpha = 0.1102 * (m_datten - 8.7);
                m_order = 2 * (int)((m_datten - 7.95) * m_dfN / (14.36 * m_dtrband) + 1.0);
            }
            return m_order;
        }
        public double[] Design(ref int nOrder)
        {
            // Also fails on a second call, because the first call left m_dfN at 1.
            if (m_dfN <= 1.0)
            {
                return null;
            }
            m_df2 = m_df2 / m_dfN;
            m_df1 = m_df1 / m_dfN;
            m_dfN = 1;
            EstimatedOrder();//方便生成所有凯塞窗
            double Ib0 = BesselFuction(m_dalpha);
            // An odd length gives a whole-number center tap, which linear phase needs; 26 becomes
            // 27, with center m = 13.
            if ((m_order % 2) == 0)
            {
                m_order++;
            }
            int m = (m_order - 1) / 2;//系数中点
            int i;
            double[] pWindow = new double[m_order];//窗函数
            //凯塞窗
            for (i = 0; i < m_order; i++)
            {
                // Evaluates the window at positions 2i/(N-1)-1, which run from -1 to 1,
                // so the last tap matches the first.
                double tmpx = m_dalpha * (Math.Sqrt(1 - Math.Pow(((2.0 * i) / (m_order - 1) - 1), 2)));
                pWindow[i] = BesselFuction(tmpx) / Ib0;
            }
            // m_dfN is 1 here, so fc equals the normalized lower edge. This lowpass response is
            // replaced by GetH whenever the band number is between 1 and 4.
            double fc = m_df1 / m_dfN;
            // Has one more slot than the tap count; that last entry stays zero and is never
            // windowed.
            double[] pH = new double[m_order + 1];//滤波系数
            for (i = 0; i < m_order; i++)
            {
                if (i != m)
                {
                    pH[i] = Math.Sin((i - m) * fc * PI) / (PI * (i - m));
                }
                else
                {
                    pH[i] = fc;
                }
            }
            // If nBand is out of range, GetH returns false without changes, so the lowpass taps
            // built above remain.
            GetH(pH, m_order, m_nBand);
            for (i = 0; i < m_order; i++)
            {
                // Each windowed tap is multiplied by 0x4000, which is 16384.
                pH[i] = pH[i] * pWindow[i] * 0x4000;
            }
            m_pCoeffic = pH;
            // Clears the cached response so freqresponse computes it again for the new taps.
            m_pAmple = null;
            nOrder = m_order;
            return m_pCoeffic;
        }
        protected bool GetH(double[] pH, int N, int nBand)
        {
            // Band 1 is lowpass at fc1 and band 2 is highpass at fc1. Band 3 passes from fc1 to
            // fc2, and band 4 stops between them. Each center tap is the limit of the sinc term as
            // i approaches the center, so lowpass gets fc1. Bands 3 and 4 assume fc2 is above fc1,
            // or the center value fc2 - fc1 turns negative.
            if (pH == null || nBand < 1 || nBand > 4)
            {
                return false;
            }
            double fc1 = m_df1 / m_dfN;
            double fc2 = m_df2 / m_dfN;
            int temp = (m_order - 1) / 2;//定义中点
            int i;
            switch (nBand)
            {
                case 1://低通
                    for (i = 0; i < N; i++)
                    {
                        if (i != temp)
                        {
                            pH[i] = Math.Sin((i - temp) * fc1 * PI) / (PI * (i - temp));
                        }
                        else
                        {
                            pH[i] = fc1;
                        }
                    }
                    break;
                case 2://高通
                    for (i = 0; i < m_order; i++)
                    {
                        if (i != temp)
                        {
                            // sin((i-temp)π) is zero at whole-number offsets, so this is a delta
                            // at the center minus a lowpass, which gives a highpass.
                            pH[i] = (Math.Sin((i - temp) * PI) - Math.Sin((i - temp) * fc1 * PI)) / (PI * (i - temp));
                        }
                        else
                        {
                            pH[i] = 1.0 - fc1;
                        }
                    }
                    break;
                case 3://带通
                    for (i = 0; i < m_order; i++)
                    {
                        if (i != temp)
                        {
                            pH[i] = (Math.Sin((i - temp) * fc2 * PI) - Math.Sin((i - temp) * fc1 * PI)) / (PI * (i - temp));
                        }
                        else
                        {
                            pH[i] = fc2 - fc1;
                        }
                    }
                    break;
                case 4://带阻
                    for (i = 0; i < m_order; i++)
                    {
                        if (i != temp)
                        {
                            // Adds a lowpass at fc1 to a highpass at fc2.
                            pH[i] = (Math.Sin((i - temp) * fc1 * PI) - Math.Sin((i - temp) * fc2 * PI) + Math.Sin((i - temp) * PI)) / (PI * (i - temp));
                        }
                        else
                        {
                            pH[i] = fc1 + 1.0 - fc2;
                        }
                    }
                    break;
                default:
                    break;
            }
            return true;
        }
        /// 变换结果 
        /// 幅度
        protected double[] freqresponse(double[] x, int n)
        {
            int N;
            // The first result is cached and is returned for every later call until a new
            // design.
            if (m_pAmple != null)
            {
                return m_pAmple;
            }
            else
            {
                // Computes a direct DFT of the n taps at N evenly spaced frequencies from 0 up to
                // just below π, with spacing π/N. With N = 512, k = 256 gives π/2.
                N = m_freqPoints;
            }
            int i, k;
            double[] ReH = new double[N];
            double[] ImH = new double[N];
            double xinshu1 = 4 * Math.Atan(1.0);
            double xinshu2 = xinshu1 / m_freqPoints;
            for (k = 0; k < N; k++)
            {
                ReH[k] = 0;
                ImH[k] = 0;
                for (i = 0; i < n; i++)
                {
                    ReH[k] += x[i] * Math.Cos(xinshu2 * i * k);
                    ImH[k] += -x[i] * Math.Sin(xinshu2 * i * k);
                }
            }
            m_pAmple = new double[N];
            for (k = 0; k < N; k++)
            {
                m_pAmple[k] = Math.Sqrt(Math.Pow(ReH[k], 2) + Math.Pow(ImH[k], 2));
            }
            for (k = 0; k < N; k++)
            {
                // A bin with zero magnitude gives negative infinity here.
                m_pAmple[k] = 20 * Math.Log10(m_pAmple[k]);
            }
            return m_pAmple;
        }
        public double[] CalAmpFreqresponse()
        {
            if (m_pCoeffic == null)
            {
                return null;
            }
            else
            {
                // Passing m_order leaves out the trailing zero slot of the coefficient array.
                return freqresponse(m_pCoeffic, m_order);
            }
        }
        public KaiserFilter()
        {
        }
    }
}
