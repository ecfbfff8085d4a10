using System;

namespace Algorithm
{
    /// <summary>
    /// 单精度复数(fcomplex)的四则运算与主平方根，吸声系数(传递函数法)的计算用
    /// </summary>
    public static class ComplexCal
    {
        public static fcomplex Add(fcomplex a, fcomplex b)
        {
            fcomplex r;
            r.re = a.re + b.re;
            r.im = a.im + b.im;
            return r;
        }

        public static fcomplex Minus(fcomplex a, fcomplex b)
        {
            fcomplex r;
            r.re = a.re - b.re;
            r.im = a.im - b.im;
            return r;
        }

        public static fcomplex Multiply(fcomplex a, fcomplex b)
        {
            fcomplex r;
            r.re = a.re * b.re - a.im * b.im;
            r.im = a.re * b.im + a.im * b.re;
            return r;
        }

        public static fcomplex Multiply(fcomplex a, float b)
        {
            fcomplex r;
            r.re = a.re * b;
            r.im = a.im * b;
            return r;
        }

        /// <summary>
        /// a / b；b 为 0 时结果为无穷或 NaN(同浮点除法)
        /// </summary>
        public static fcomplex Div(fcomplex a, fcomplex b)
        {
            double d = (double)b.re * b.re + (double)b.im * b.im;
            fcomplex r;
            r.re = (float)((a.re * (double)b.re + a.im * (double)b.im) / d);
            r.im = (float)((a.im * (double)b.re - a.re * (double)b.im) / d);
            return r;
        }

        /// <summary>
        /// 主平方根(实部不为负)
        /// </summary>
        public static fcomplex Sqrt(fcomplex a)
        {
            double mag = Math.Sqrt(Math.Sqrt((double)a.re * a.re + (double)a.im * a.im));
            double phase = Math.Atan2(a.im, a.re) / 2;
            fcomplex r;
            r.re = (float)(mag * Math.Cos(phase));
            r.im = (float)(mag * Math.Sin(phase));
            return r;
        }
    }
}
