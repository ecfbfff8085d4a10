/*
 * Computes residual stress from three strain readings at 0°, 45° and 90°, each taken relative to
 * the offset S0. CalcAandB derives coefficients A and B from geometry parameters, and the caller
 * stores them in the data record. CalcRemainStress needs both to be nonzero to produce principal
 * stresses, their angle, an equivalent stress and the x and y stresses. CorrectRemainStress must
 * follow it, because it rescales the strains and angle already held in the result and solves
 * again. The list overloads repeat these steps per element.
 */
using System;
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// 残余应力测定
    /// </summary>
    public class RemainStress
    {
        /// <summary>
        /// 例子
        /// </summary>
        public static void Example()
        {
            // Runs the required order on fixed sample inputs: coefficients first, then the stress
            // solution, then the correction; nothing is returned.
            REMAINSTRESS_DATA RSData = new REMAINSTRESS_DATA();
            RSData.E = 1.0f;	// 弹性模量
            RSData.S0 = -3.0f;

            REMAINSTRESS_PARAMS RSParam = new REMAINSTRESS_PARAMS(); //计算A、B时的参数
            RSParam.r1 = 0.5f; RSParam.r2 = 1.0f; RSParam.W = 1.0f; RSParam.L = 1.0f;
            RSParam.Mu = 0.28f; RSParam.R = 1.0f;

            REMAINSTRESS_RESULT RSResult = new REMAINSTRESS_RESULT();

            // 角度
            RSData.E0 = -425.16928f + RSData.S0;
            RSData.E45 = -462.17682f + RSData.S0;
            RSData.E90 = -395.32532f + RSData.S0;

            float x = 2.0f, y = 2.0f, S = 10.0f;

            // 计算A、B要素
            CalcAandB(RSParam, ref RSData.A, ref RSData.B);

            // 三方向角度，计算结果 Qx、Qy、角度
            CalcRemainStress(RSData, ref RSResult);

            //校正残余应力，计算结果 Qx、Qy、角度
            CorrectRemainStress(RSData, S, x, y, ref RSResult);
        }

        /// <summary>
        /// 计算A、B要素
        /// </summary>
        /// <param name="RSParams">输入参数</param>
        /// <param name="A">输出A</param>
        /// <param name="B">输出B</param>
        public static void CalcAandB(REMAINSTRESS_PARAMS RSParams, ref float A, ref float B)
        {
            // Each failed range check returns without writing A or B, so the caller's previous
            // values remain; Mu must lie strictly between 0 and 1 and the lengths must exceed
            // 1e-6.
            if (RSParams.L <= 1e-6f)
            {
                return;
            }

            if (RSParams.Mu <= 0)
            {
                return;
            }

            if (RSParams.Mu >= 1)
            {
                return;
            }

            if (RSParams.R <= 1e-6f)
            {
                return;
            }

            if (RSParams.r1 <= 1e-6f)
            {
                return;
            }

            if (RSParams.W <= 1e-6f)
            {
                return;
            }

            if (RSParams.r2 <= 1e-6f)
            {
                return;
            }

            // With the Example values Mu 0.28, R 1, r1 0.5 and r2 1: A = −1.28 × 1.065 / 2 / 0.5 =
            // −1.3632.
            A = -(1 + RSParams.Mu) * RSParams.R * RSParams.R * 1.065f / 2 / RSParams.r1 / RSParams.r2;
            double b = RSParams.r1 * RSParams.r1 + RSParams.W * RSParams.W;
            double c = RSParams.r2 * RSParams.r2 + RSParams.W * RSParams.W;
            double p2 = CalcAtan(RSParams.r2 / RSParams.W);
            double p1 = CalcAtan(RSParams.r1 / RSParams.W);
            double d = -2 * RSParams.W * (RSParams.r2 / c - RSParams.r1 / b);
            double e = -2f * RSParams.W / 3.0f * (RSParams.r2 / c / c - RSParams.r1 / b / b);
            double a = 2 * (p2 - p1);
            double R2 = RSParams.R * RSParams.R;
            B = (float)(-(1 + RSParams.Mu) * (R2 * d - 3 * R2 * R2 * e / 2) - (1 - RSParams.Mu) * R2 * a);
            B = B / (2 * RSParams.L * RSParams.W);
        }

        /// <summary>
        /// 计算列表数据残余应力
        /// </summary>
        /// <param name="lstData">原始数据列表</param>
        /// <param name="lstResult">残余应力结果列表</param>
        public static void CalcRemainStress(List<REMAINSTRESS_DATA> lstData, ref List<REMAINSTRESS_RESULT> lstResult)
        {
            // Results are appended, one for every input even when the solve returns early, so
            // result indexes line up with lstData as the list correction requires.
            if (lstData == null || lstData.Count == 0)
            {
                return;
            }

            for (int i = 0; i < lstData.Count; ++i)
            {
                REMAINSTRESS_RESULT RSResult = new REMAINSTRESS_RESULT();
                CalcRemainStress(lstData[i], ref RSResult);

                lstResult.Add(RSResult);
            }
        }

        /// <summary>
        /// 校正列表数据残余应力
        /// </summary>
        /// <param name="lstData">原始数据列表</param>
        /// <param name="S">输入</param>
        /// <param name="x">输入</param>
        /// <param name="y">输入</param>
        /// <param name="lstResult">应力结果列表</param>
        public static void CorrectRemainStress(List<REMAINSTRESS_DATA> lstData, float S, float x, float y, ref List<REMAINSTRESS_RESULT> lstResult)
        {
            // Does nothing unless both lists are non-empty and the same length, so each result
            // pairs with the data at its index.
            if (lstData == null || lstData.Count == 0 || lstResult == null || lstResult.Count != lstData.Count)
            {
                return;
            }

            for (int i = 0; i < lstData.Count; ++i)
            {
                // The entry is read, corrected through ref and stored back, so the list holds the
                // updated value.
                REMAINSTRESS_RESULT RSResult = lstResult[i];
                CorrectRemainStress(lstData[i], S, x, y, ref RSResult);

                lstResult[i] = RSResult;
            }
        }

        /// <summary>
        /// 计算数据残余应力
        /// </summary>
        /// <param name="RSData">原始数据</param>
        /// <param name="RSResult">残余应力计算结果</param>
        public static void CalcRemainStress(REMAINSTRESS_DATA RSData, ref REMAINSTRESS_RESULT RSResult)
        {
            // Returns leaving RSResult untouched when A or B is essentially zero, since both are
            // used as divisors below.
            if (CalcAbs(RSData.A) <= 1e-20f)
            {
                return;
            }

            if (CalcAbs(RSData.B) <= 1e-20f)
            {
                return;
            }

            // In the Example this removes the −3 added to each reading, so a = −425.16928.
            float a = RSData.E0 - RSData.S0;
            float b = RSData.E45 - RSData.S0;
            float c = RSData.E90 - RSData.S0;
            float d = a + c;
            float e = a - c;
            float f = a + c - 2 * b;
            float h = 4.0f * RSData.A;
            float i = 4.0f * RSData.B;

            // When the 0° and 90° strains are nearly equal, the angle and principal stresses keep
            // their prior values; E1–E3, Qx and Qy are still written.
            if (CalcAbs(e) >= 1e-15)
            {
                // Half the arctangent in degrees, so the angle lies between −45° and 45°. With the
                // Example strains f/e ≈ −3.48, giving about −37°.
                RSResult.Angle = (float)(CalcAtan(f / e) / 2.0f * 180 / Math.PI);

                // The sign of i follows B, so the plus branch is not always the larger one; the
                // comparisons below put the larger value in Qmax.
                double l = d / h + Math.Sqrt(2) / i * CalcSqrt((a - b) * (a - b) + (c - b) * (c - b));
                double m = d / h - CalcSqrt(2)/i*CalcSqrt((a - b) * (a - b) + (c - b) * (c - b));

                double n;
                if (l > m)
                {
                    n = l;
                }
                else
                {
                    n = m;
                }

                double o;
                if (l > m)
                {
                    o = m;
                }
                else
                {
                    o = l;
                }

                // Both are scaled by E/1000; Qr combines them as sqrt(Qmax² + Qmin² − Qmax·Qmin),
                // the plane-stress von Mises form.
                RSResult.Qmax = (float)n * RSData.E / 1000;
                RSResult.Qmin = (float)o * RSData.E / 1000;
                RSResult.Qr = (float)CalcSqrt(RSResult.Qmax * RSResult.Qmax + RSResult.Qmin * RSResult.Qmin - RSResult.Qmax * RSResult.Qmin);
            }

            RSResult.E1 = a;
            RSResult.E2 = b;
            RSResult.E3 = c;

            float w = 4f * RSData.A * RSData.B;
            float s = RSData.B - RSData.A;
            float td = RSData.A + RSData.B;
            // Inverts a = (A+B)·Qx + (A−B)·Qy and c = (A−B)·Qx + (A+B)·Qy, whose determinant is w
            // = 4AB, and then scales the result by E/1000.
            RSResult.Qx = (a * td + c * s) / w * RSData.E / 1000;
            RSResult.Qy = (a * s + c * td) / w * RSData.E / 1000;
        }

        /// <summary>
        /// 校正数据残余应力
        /// </summary>
        /// <param name="RSData">原始数据</param>
        /// <param name="S">输入</param>
        /// <param name="x">输入</param>
        /// <param name="y">输入</param>
        /// <param name="RSResult">校正计算结果</param>
        public static void CorrectRemainStress(REMAINSTRESS_DATA RSData, float S, float x, float y, 
            ref REMAINSTRESS_RESULT RSResult)
        {
            // Reads E1–E3 and Angle from RSResult, so CalcRemainStress must have filled it first.
            // Each strain is scaled by the cosine of its own offset angle, which is derived from
            // S, x and y.
            double Delt = CalcAtan(y / (S + x));
            double DeltMin = CalcAtan((CalcSqrt(0.5) * S - y) / (Math.Sqrt(0.5) * S - x)) - Math.PI / 4.0f;
            double DeltMax = CalcAtan(x / (S + y));
            RSResult.E1 = RSResult.E1 * (float)Math.Cos(Delt);
            RSResult.E2 = RSResult.E2 * (float)CalcCos(DeltMin);
            RSResult.E3 = RSResult.E3 * (float)CalcCos(DeltMax);

            double dAngle = RSResult.Angle - Delt * 180 / Math.PI;
            // angle2 uses the uncorrected Angle, so it must be computed before Angle is
            // overwritten on the next line.
            double angle2 = 90 - (RSResult.Angle + DeltMax * 180 / Math.PI);
            RSResult.Angle = (float)dAngle;

            float cos2Angle = (float)CalcCos(2 * dAngle * Math.PI / 180);
            float l = RSData.A - RSData.B * cos2Angle;
            float m = RSData.A + RSData.B * (float)CalcCos(2 * angle2 * Math.PI / 180);
            float n = RSData.A - RSData.B * (float)Math.Cos(2 * angle2 * Math.PI / 180);
            float k = RSData.A + RSData.B * cos2Angle;
            float h = RSData.B + RSData.A;
            float i = RSData.B - RSData.A;
            // Cramer's rule on l·Qmin + k·Qmax = E1 and n·Qmin + m·Qmax = E3, with determinant td.
            float td = l * m - n * k;
            RSResult.Qmin = (m * RSResult.E1 - k * RSResult.E3) / td;
            RSResult.Qmax = (l * RSResult.E3 - n * RSResult.E1) / td;
            RSResult.Qr = (float)CalcSqrt(RSResult.Qmax * RSResult.Qmax + RSResult.Qmin * RSResult.Qmin - RSResult.Qmax * RSResult.Qmin);
            float w = 4 * RSData.A * RSData.B;
            RSResult.Qx = (RSResult.E1 * h + RSResult.E3 * i) / w * RSData.E / 1000;
            RSResult.Qy = (RSResult.E1 * i + RSResult.E3 * h) / w * RSData.E / 1000;
        }

        internal static double CalcAtan(double a) { return Math.Atan(a); }

        internal static float CalcAbs(float a) { return Math.Abs(a); }

        internal static double CalcSqrt(double a) { return Math.Sqrt(a); }

        internal static double CalcCos(double a) { return Math.Cos(a); }
    }
}
