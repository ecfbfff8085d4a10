/*
 * Turns strain-gauge rosette readings into principal strains, principal stresses, an angle and
 * four combined stress values, writing one STRAIN_FLOWER_RESULT per index. CalacStrainFlower
 * checks the input arrays the chosen type needs and sizes the output. Type 0 and type 5 use
 * two-reading formulas directly; the other types reduce three or four readings to a mean A and
 * deviation terms B and C, which CalData turns into results. GetS1 to GetS4 combine the two
 * principal stresses through GetMax and GetMin. The methods are static and share no state.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Algorithm
{
    /// <summary>
    /// Summary description for
    /// StrainFlower.
    /// </summary>
    public class StrainFlower
    {
        public const int STRAINFLOWER_TYPE_RIGHTANGEL = 0;
        public const int STRAINFLOWER_TYPE_RIGHTANGEL_3 = 1; // 3軸直角素子
        public const int STRAINFLOWER_TYPE_EQUIANGLE = 2; // 等角3素子
        public const int STRAINFLOWER_TYPE_UMBRELLA = 3; // 傘型ロゼット
        public const int STRAINFLOWER_TYPE_SECTOR = 4; // 放射型ロゼット

        public const int STRAINFLOWER_TYPE_UNDEFINED = 5;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]

        public static bool CalacStrainFlower(int nDataCount, float[] fltData0, float[] fltData1,
                                             float[] fltData2, float[] fltData3,
                                             int nType, float fltU, float fltE,
                                             ref STRAIN_FLOWER_RESULT[] strainFlowerResult)
        {
            float A, B, C, EU;
            int i;
            float sqrt3, u2;

            if (fltData0 == null)
                return false;

            if (fltData1 == null)
                return false;

            // A null or too-short array is replaced, and the caller sees the new array through
            // ref. A longer array is reused, and entries past nDataCount keep their old contents.
            if (strainFlowerResult == null || strainFlowerResult.Length < nDataCount)
            {
                strainFlowerResult = new STRAIN_FLOWER_RESULT[nDataCount];
            }

            // 型別のデータチェック
            switch (nType)
            {
                case STRAINFLOWER_TYPE_RIGHTANGEL_3:
                case STRAINFLOWER_TYPE_EQUIANGLE:
                    if (fltData2 == null)
                        return false;
                    break;
                case STRAINFLOWER_TYPE_UMBRELLA:
                case STRAINFLOWER_TYPE_SECTOR:
                    if (fltData2 == null || fltData3 == null)
                        return false;
                    break;
                // Types 0 and 5, and any value not listed here, need only fltData0 and fltData1.
                // An unlisted value also matches no case below, so the call returns true without
                // writing any results.
                default:
                    break;
            }

            // 型別
            switch (nType)
            {
                case STRAINFLOWER_TYPE_RIGHTANGEL:
                case STRAINFLOWER_TYPE_UNDEFINED:
                    EU = fltE*fltU;
                    u2 = fltU*fltU;

                    for (i = 0; i < nDataCount; i++)
                    {
                        strainFlowerResult[i].E1 = fltData0[i];
                        strainFlowerResult[i].E2 = fltData1[i];

                        // Plane-stress relation, scaled down by 1000. For example, E=200, U=0.3,
                        // E1=1000 and E2=0 give Q1 = 200000/0.91/1000 ≈ 219.8 and Q2 =
                        // 60000/0.91/1000 ≈ 65.9.
                        strainFlowerResult[i].Q1
                            = (fltE*strainFlowerResult[i].E1 + EU*strainFlowerResult[i].E2)/
                              (1 - u2)/1000;

                        strainFlowerResult[i].Q2
                            = (fltE*strainFlowerResult[i].E2 + EU*strainFlowerResult[i].E1)/
                              (1 - u2)/1000;

                        strainFlowerResult[i].TMax = 0;

                        // This guard stops the division by zero in Q1/Q2.
                        if (strainFlowerResult[i].Q2 == 0)
                        {
                            strainFlowerResult[i].Angle = 0;
                        }
                        else
                        {
                            strainFlowerResult[i].Angle
                                = (float)(Math.Atan(strainFlowerResult[i].Q1/strainFlowerResult[i].Q2)*180/(Math.PI));
                        }

                        // Because the angle is atan(Q1/Q2), this equals sqrt(Q1²+Q2²) with the
                        // sign of Q2. When Q2 is 0 the angle is 0, so the estimate is 0.
                        strainFlowerResult[i].Estimate
                            = (float)(strainFlowerResult[i].Q1*Math.Sin(strainFlowerResult[i].Angle*Math.PI/180)
                                      + strainFlowerResult[i].Q2*
                                      Math.Cos(strainFlowerResult[i].Angle*Math.PI/180));

                        strainFlowerResult[i].S1
                            = GetS1(strainFlowerResult[i].Q1,
                                    strainFlowerResult[i].Q2);
                        strainFlowerResult[i].S2

                            = GetS2(strainFlowerResult[i].Q1,

                                    strainFlowerResult[i].Q2, fltU);
                        strainFlowerResult[i].S3

                            = GetS3(strainFlowerResult[i].Q1,

                                    strainFlowerResult[i].Q2);
                        strainFlowerResult[i].S4

                            = GetS4(strainFlowerResult[i].Q1,

                                    strainFlowerResult[i].Q2);
                    }
                    break;
                case STRAINFLOWER_TYPE_RIGHTANGEL_3:

                    for (i = 0; i < nDataCount; i++)
                    {
                        // C is the middle reading minus the mean of the outer two. For readings
                        // 100, 50 and 0 this gives A=50, B=50 and C=0, so CalData yields E1=100,
                        // E2=0 and an angle of 0.
                        A = (fltData0[i] + fltData2[i])/2;
                        B = (fltData0[i] - fltData2[i])/2;
                        C = (2*fltData1[i] - fltData0[i] - fltData2[i])/2;
                        CalData(A, B, C, fltE, fltU,
                            ref strainFlowerResult[i]);
                    }
                    break;
                case STRAINFLOWER_TYPE_EQUIANGLE: // 等角
                    sqrt3 = (float)Math.Sqrt(3);
                    for (i = 0; i < nDataCount; i++)
                    {
                        // A is the mean of the three readings, B is the first reading's offset
                        // from that mean, and C is the difference of the other two divided by √3.
                        // For 100, 0 and 0 this gives A≈33.3, B≈66.7 and C=0.
                        A = (fltData0[i] + fltData1[i] + fltData2[i])/3;
                        B = fltData0[i] - A;
                        C = (fltData1[i] - fltData2[i])/sqrt3;
                    
                        CalData(A, B, C, fltE, fltU,
                            ref strainFlowerResult[i]);
                    }

                    break;
                case
                    STRAINFLOWER_TYPE_UMBRELLA: // 傘ロゼット　

                    for (i = 0; i < nDataCount; i++)
                    {
                        // Four readings are averaged into A. Opposite pairs, 0 with 2 and 1 with
                        // 3, give B and C as half their differences.
                        A = (fltData0[i] + fltData1[i] + fltData2[i] + fltData3[i])/4;
                        B = (fltData0[i] - fltData2[i])/2;
                        C = (fltData1[i] - fltData3[i])/2;
                        CalData(A, B, C, fltE, fltU,
                            ref strainFlowerResult[i]);
                    }
                    break;

                case STRAINFLOWER_TYPE_SECTOR: // 放射型　
                    sqrt3 = (float)Math.Sqrt(3);

                    for (i = 0; i < nDataCount; i++)
                    {
                        // Only readings 0 and 2 form A and B here. Readings 1 and 3 enter only
                        // through C, scaled by √3 as in the equiangle case.
                        A = (fltData0[i] + fltData2[i])/2;
                        B = (fltData0[i] - fltData2[i])/2;
                        C = (fltData1[i] - fltData3[i])/sqrt3;
                        CalData(A, B, C, fltE, fltU,
                            ref strainFlowerResult[i]);
                    }
                    break;
                default:
                    break;
            }
            return true;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]

        private static void CalData(float A, float B, float C, float fltE, float fltU,
                                    ref STRAIN_FLOWER_RESULT
                                        strainFlowerResult)
        {
            float tempA;

            // B is the divisor of C/B below, so any B smaller in size than 1e-10 is pushed to
            // ±1e-10. An exact 0 fails B > 0 and becomes negative. This keeps Atan finite, giving
            // about ±90 before halving.
            if (Math.Abs(B) < 0.0000000001)
            {
                if (B > 0)
                {
                    B = 0.0000000001F;
                }
                else
                {
                    B = -0.0000000001F;
                }
            }
            // The factor 90/π halves the Atan result while converting it to degrees, so the angle
            // lies between about -45 and 45.
            strainFlowerResult.Angle
                = (float)(Math.Atan(C/B)*90/3.1415926);
            // tempA is sqrt(B²+C²), the spread around the mean. The principal strains are A±tempA.
            // The stresses are E·A/(1-U) ± E·tempA/(1+U), scaled by 1/1000 like the two-reading
            // path.
            tempA = (float)Math.Sqrt(B*B + C*C);
            strainFlowerResult.Q1 = (fltE*A/(1 - fltU) + fltE*tempA/(1 + fltU))/1000;
            strainFlowerResult.Q2 = (fltE*A/(1 - fltU) - fltE*tempA/(1 + fltU))/1000;
            // Diagonal is whichever of A+C or A-C has the larger magnitude.
            strainFlowerResult.Diagonal = Math.Max(Math.Abs(A + C), Math.Abs(A - C));
            strainFlowerResult.E1 = A + tempA;
            strainFlowerResult.E2 = A - tempA;
            strainFlowerResult.S1 = GetS1(strainFlowerResult.Q1, strainFlowerResult.Q2);
            strainFlowerResult.S2 = GetS2(strainFlowerResult.Q1, strainFlowerResult.Q2, fltU);
            strainFlowerResult.S3 = GetS3(strainFlowerResult.Q1, strainFlowerResult.Q2);
            strainFlowerResult.S4 = GetS4(strainFlowerResult.Q1, strainFlowerResult.Q2);
            // TMax is the second stress term alone, so it equals (Q1-Q2)/2.
            strainFlowerResult.TMax = fltE*tempA/(1 + fltU)/1000;
            return;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        
        private static float GetS1(float q1, float q2)
        {
            return GetMax(q1, q2);

        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        
        private static float GetS2(float q1, float q2, float fltU)
        {
            // This is the larger stress minus U times the smaller. For example, 100 and 40 with
            // U=0.3 give 88.
            float s1 = GetMax(q1, q2);
            float s3 = GetMin(q1, q2);

            return s1 - fltU*s3;

        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        
        private static float GetS3(float q1, float q2)
        {
            float s;
            float max, min;


            max = GetMax(q1, q2);
            min = GetMin(q1, q2);

            // If both stresses are positive, the larger one is returned. If both are negative, the
            // magnitude of the more negative one is returned. Mixed signs or a zero give their
            // difference, e.g. 100 and -40 give 140.
            if (q1 > 0 && q2 > 0)
            {
                s = max;
                return s;
            }

            if (q1 < 0 && q2 < 0)
            {
                s = -min;
                return s;
            }

            s = max - min;
            return s;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        
        private static float GetS4(float q1, float q2)
        {
            float temp1, temp2;

            temp1 = GetMax(q1, q2);

            temp2 = GetMin(q1, q2);

            // This is the square root of max²+min²-max·min, which is symmetric in q1 and q2. For
            // example, 100 and -40 give sqrt(19600) = 140.
            return (float)Math.Sqrt((double)(temp1*temp1 + temp2*temp2 - temp1*temp2));

        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        
        private static float GetMax(float x1, float x2)
        {
            // On a tie x1 is returned. If either value is NaN, the comparison fails and x2 is
            // returned.
            if (x1 >= x2)
            {
                return x1;
            }
            else
            {
                return x2;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        
        private static float GetMin(float x1, float x2)
        {
            // The negated test returns x1 on a tie and whenever either value is NaN.
            if (!(x1 > x2))
            {
                return x1;
            }
            else
            {
                return x2;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public StrainFlower()
        {
        }
    }
}
