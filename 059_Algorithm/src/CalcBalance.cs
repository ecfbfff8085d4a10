/*
 * Computes rotor balancing corrections by the influence-coefficient method. Each vibration
 * reading, test weight and coefficient is an amplitude with an angle in degrees, and the code
 * handles it as a complex number. For one or two planes there are two steps:
 * DH_Balance_Single_CalcCoef feeds DH_Balance_Single, and the eight values from
 * DH_Balance_Double_CalcCoef feed DH_Balance_Double. For up to eight planes, DH_BalanceWeight
 * works only on locals, while DH_CalBalance goes through the instance fields: SetData fills them,
 * Calculate builds and inverts the coefficient matrix, and GetData copies the result out. Output
 * phases are moved from atan2's range into 0 to 360 degrees.
 */
using System;
using System.Linq;
namespace Algorithm
{
    /// <summary>
    /// Only the DH_CalBalance path uses the fields below. The other public methods depend only on
    /// their arguments and locals, so they need no earlier call on the instance.
    /// </summary>
    public class CalcBalance
    {
        // stores whether consider coefficients
        private bool m_bIsFurtherCalc;
        // balance plane
        private Int32 m_nBalanceFace;
        // stores temporary variables
        private Double[] Ia;//原始振动幅值
        /// <summary>
        /// Phases here and in Wp, Cp and Rp are in degrees. Calculate turns each amplitude and
        /// phase pair into a complex number through TransCM.
        /// </summary>
        private Double[] Ip;//原始振动相位
        private Double[] Wa;//添加配重质量
        private Double[] Wp;//添加配重角度
        /// <summary>
        /// Row-major N×N, copied from fltPlaneMag. Entry i*N+j is the reading at plane j during
        /// test run i, the run with the test weight on plane i.
        /// </summary>
        private Double[] Ca;//影响系数矩阵的幅值矩阵
        private Double[] Cp;//影响系数矩阵的相位矩阵
        /// <summary>
        /// Filled by Calculate. Up keeps atan2's range (−180, 180], and GetData shifts negative
        /// values up by 360.
        /// </summary>
        private Double[] Ua;//计算的试加重质量
        private Double[] Up;//计算的试加重角度
        /// <summary>
        /// Calculate cancels these instead of Ia/Ip only when m_bIsFurtherCalc is true.
        /// </summary>
        private Double[] Ra;//剩余不平衡幅值
        private Double[] Rp;//剩余不平衡角度
        /// <summary>
        /// Calculate only tests for the value 1. If any plane has it, every test run after the
        /// first is measured against the run before it rather than against the original vibration.
        /// </summary>
        private Int32[] m_nWeightStatus;//转子不平衡计算配重选择, 0--未选中  1--选中质量  2--选中相位
        /// <summary>
        /// Complex coefficient matrix built by Calculate, transposed against Ca/Cp: rows are
        /// measurement planes and columns are test weights. Entry n*N+i is (run i reading at plane
        /// n − reference) / weight i.
        /// </summary>
        private dcomplex[] RR;
        /// <summary>
        /// mat1 starts as zeros, used to negate vibrations, and later receives the inverse of RR.
        /// mat2 first holds the original vibration, then serves as the reference for each run, and
        /// finally holds the correction weights. mat21 holds the remaining vibration.
        /// </summary>
        private dcomplex[] mat1, mat2, mat21; //处理矩阵
        /// <summary>
        /// Test weight of each plane as a complex number; it divides column i of RR.
        /// </summary>
        private dcomplex[] mat3;               //添加配重运算矩阵 
        /// <summary>
        /// Vibration to cancel, negated (zero minus original or remaining). It is multiplied by the
        /// inverse of RR to give the corrections.
        /// </summary>
        private dcomplex[] mat5;              //存放计算益量运算矩阵 

        /// <summary>
        /// initialize the parameters
        /// </summary>
        public CalcBalance()
        {
            // Default of two planes. DH_CalBalance replaces both fields before SetData sizes every
            // array from m_nBalanceFace.
            m_nBalanceFace = 2;
            m_bIsFurtherCalc = false;
        }

        // calculates vector
        public void VectorDecompound(Single fltAmp,         // scalar
                                    Single fltPhase, Single fltPhase1,    // phase
                                    Single fltPhase2,     // current phase
                                    ref Single fltAmp1, ref Single fltAmp2)    // scalar

        {
            // Splits a vector of size fltAmp at angle fltPhase into parts along the directions
            // fltPhase1 and fltPhase2 (degrees) by the law of sines. fltAmp1 =
            // fltAmp·sin(fltPhase2−fltPhase)/sin(fltPhase2−fltPhase1), and fltAmp2 =
            // fltAmp·sin(fltPhase−fltPhase1)/sin(fltPhase2−fltPhase1). Example: 10 at 45° between
            // 0° and 90° gives 7.07 and 7.07. If the two directions differ by 0° or 180°, the
            // denominator is zero. If fltPhase equals fltPhase2, the second formula divides 0 by
            // 0. Both cases give infinity or NaN.
            Single fltBeta;
            Double dAlpha, dBeta;
            fltBeta = fltPhase2 - fltPhase;
            dAlpha = fltBeta * Math.PI / 180;
            fltBeta = fltPhase - fltPhase1;
            dBeta = fltBeta * Math.PI / 180;
            // The denominator equals sin(dAlpha + dBeta), the sine of the angle between the two
            // target directions.
            fltAmp1 = (Single)(fltAmp * Math.Sin(dAlpha) /
                    (Math.Cos(dAlpha) * Math.Sin(dBeta) +
                    Math.Sin(dAlpha) * Math.Cos(dBeta)));
            // Scales fltAmp1 by sin(dBeta)/sin(dAlpha). When sin(dAlpha) is not zero this equals
            // the closed form for fltAmp2 given above.
            fltAmp2 = (Single)(fltAmp1 * Math.Sin(dBeta) /
                        Math.Sin(dAlpha));
        }

        // estimates balance weight based on rotor quality fltRotorQuality
        public void WeightEstimate(Single fltRotorQuality,    	// rotor quality
                            Single fltRotateSpeed,      	// roator speed   
                            Single fltRotorRadius,      	// roator radius  
                            Single fltPrecisionLevel,  		// precision level 
                            ref Single fltLower,     		// return result
                            ref Single fltHigher)     		// return result
        {
            // Returns a weight range for the given rotor quality, precision level, speed and
            // radius. The lower bound puts the factor 5 and the upper bound the factor 10 in front
            // of the same term 30000·Q·P/(speed·radius·π). Example: Q 100, P 1, speed 3000 and
            // radius 50 give about 31.83 and 63.66. A zero speed or radius divides by zero.
            double dLow;
            double dHigh;
            double dTemp;
            
            // The do/while(false) only lets break skip the swap. The swap runs when dLow is not
            // below dHigh, which happens when the shared term is negative (or zero, where swapping
            // changes nothing). So for finite input fltLower never exceeds fltHigher.
            do
            {
                dLow = 5 * 30000 * (double)fltRotorQuality *
                            (double)fltPrecisionLevel /
                            ((double)fltRotateSpeed *
                            (double)fltRotorRadius * Math.PI);
                dHigh = 10 * 30000 * (double)fltRotorQuality *
                            (double)fltPrecisionLevel /
                            ((double)fltRotateSpeed *
                            (double)fltRotorRadius * Math.PI);
                if ( dLow < dHigh)
                {
                    break; 
                }
                dTemp = dLow;
                dLow = dHigh;
                dHigh = dTemp;
            }
            while(false);
            
            fltLower = (Single)dLow;
            fltHigher = (Single)dHigh;
        }



        /// <summary>
        /// Derives the single-plane influence coefficient: (trial-run vibration − original
        /// vibration) / test weight, all read as amplitude and degrees. Example: original 10 at 0°,
        /// trial run 20 at 0°, weight 5 at 90°. The change is 10 at 0°, and divided by 5 at 90° it
        /// gives magnitude 2 at −90°, normalized to 270°. The two outputs are the coefficient
        /// inputs of DH_Balance_Single.
        /// </summary>
        public void DH_Balance_Single_CalcCoef(BALDATA_SINGLE BalanceData,
                    ref Single fcoefmass, ref Single fcoefphase)
        {
            dcomplex Kist, Wist, Auszug, Korrektur;
            double D;

            D = Math.PI / 180;
            // Korrektur stays zero when the test weight is too small to divide by, so both outputs
            // then come out as 0.
            Korrektur.re = Korrektur.im = 0.0;

            //Calculate vector Wist,the Test weight list.
            Wist.re = BalanceData.fltPlaneWeight * Math.Cos(BalanceData.fltPhaneAngle * D);
            Wist.im = BalanceData.fltPlaneWeight * Math.Sin(BalanceData.fltPhaneAngle * D);

            // Calculate vector Kist, the vector describing the vibration amplitude
            // as result of the test weight.
            // The Correction value describes the vector difference
            Kist.re = BalanceData.fltPlaneMag * Math.Cos(BalanceData.fltPlanePha * D);
            Kist.im = BalanceData.fltPlaneMag * Math.Sin(BalanceData.fltPlanePha * D);
            Auszug.re = BalanceData.fltOriginalMag * Math.Cos(BalanceData.fltOriginalPha * D);
            Auszug.im = BalanceData.fltOriginalMag * Math.Sin(BalanceData.fltOriginalPha * D);


            // Kist now holds only the change that the test weight caused.
            Kist.im -= Auszug.im;
            Kist.re -= Auszug.re;


            // Devide the Vector Kist throug the test weight vector
            // to compensate for the dimension of the values
            double dTemp = Wist.re * Wist.re + Wist.im * Wist.im;
            // Complex division Kist / Wist, written as Kist·conj(Wist)/|Wist|². It is skipped when
            // |Wist|² is below 1e-20.
            if (dTemp >= 1e-20)
            {
                Korrektur.re = (Kist.re * Wist.re + Kist.im * Wist.im) / dTemp;
                Korrektur.im = (Kist.im * Wist.re - Kist.re * Wist.im) / dTemp;
            }



            //Calculate the balance resolution with the values determined before.
            fcoefmass = (Single)Math.Sqrt(Korrektur.re * Korrektur.re + Korrektur.im * Korrektur.im);
            fcoefphase = (Single)(Math.Atan2(Korrektur.im, Korrektur.re) / D);
            // A coefficient near zero would give an arbitrary atan2 angle (±180° for negative
            // zeros), so its phase is forced to 0.
            if (Math.Abs(Korrektur.re) < 1e-20 && Math.Abs(Korrektur.im) < 1e-20)
                fcoefphase = 0.0f;
            //Calculate suggestions [Deg.]
            if (fcoefphase < 0.0f)
            {
                fcoefphase += 360.0f; // normalize
            }
        }


        // for single face balance
        public void DH_Balance_Single(BALDATA_SINGLE BalanceData, Single fcoefmass, Single fcoefphase,
                                ref Single fmass, ref Single fphase)
        {
            // Computes the correction weight that cancels the current vibration: −reference /
            // coefficient, with the coefficient taken from DH_Balance_Single_CalcCoef. Example:
            // original 10 at 0° and coefficient 2 at 0° give −5, so fmass is 5 and fphase is 180°.
            // The reference is the original reading unless nWeightStatus is 1.
            dcomplex Korrektur, Wist, Kist, Auszug;
            double D, dTemp;

            D = Math.PI / 180;

            Auszug.re = BalanceData.fltOriginalMag * Math.Cos(BalanceData.fltOriginalPha * D);
            Auszug.im = BalanceData.fltOriginalMag * Math.Sin(BalanceData.fltOriginalPha * D);
            Kist.re = BalanceData.fltPlaneMag * Math.Cos(BalanceData.fltPlanePha * D);
            Kist.im = BalanceData.fltPlaneMag * Math.Sin(BalanceData.fltPlanePha * D);

            //Calculate vector Wist from the influence coefficient.
            Wist.re = fcoefmass * Math.Cos(fcoefphase * D);
            Wist.im = fcoefmass * Math.Sin(fcoefphase * D);

            // if the test weight stays on the rotor, the vibration measured
            // with it has to be compensated
            if (BalanceData.nWeightStatus == 1)
            {
                Auszug.re = Kist.re;
                Auszug.im = Kist.im;
            }

            // Negating the reference turns the task into finding the weight whose effect equals
            // −Auszug.
            Korrektur.re = -Auszug.re;
            Korrektur.im = -Auszug.im;

            // Devide the Vector Kist throug the test weight vector
            // to compensate for the dimension of the values
            dTemp = Wist.re * Wist.re + Wist.im * Wist.im;
            // The division runs before the size check, so a zero coefficient can produce infinity
            // or NaN here. The check below then replaces that with zero, giving fmass 0 and fphase
            // 0.
            Kist.re = (Korrektur.re * Wist.re + Korrektur.im * Wist.im) / dTemp;
            Kist.im = (Korrektur.im * Wist.re - Korrektur.re * Wist.im) / dTemp;
            if (dTemp < 1e-20)
            {
                Kist.re = 0.0;
                Kist.im = 0.0;
            }

            // The usable place calculates the mass of the balance mass of the
            // Actual imbalance using the calculates correction values.
            fmass = (Single)Math.Sqrt(Kist.re * Kist.re + Kist.im * Kist.im);
            // Calculate suggestions [Deg.]
            fphase = (Single)(Math.Atan2(Kist.im, Kist.re) / D);
            // A zero result gets phase 0 rather than a sign-dependent atan2 angle, as in
            // DH_Balance_Single_CalcCoef.
            if (Math.Abs(Kist.re) < 1e-20 && Math.Abs(Kist.im) < 1e-20)
                fphase = 0.0f;
            if (fphase < 0.0f)
            {
                fphase += 360.0f;
            }
        }

        //for double faces balance
        public void DH_Balance_Double_CalcCoef(BALDATA_DOUBLE BalanceData, Single[] fcoef)
        {
            // Fills fcoef, which needs at least eight elements, with four coefficients stored as
            // magnitude and phase pairs. [0],[1] is weight 1 on plane 1; [2],[3] weight 1 on plane
            // 2; [4],[5] weight 2 on plane 1; [6],[7] weight 2 on plane 2. Each is (reading with
            // the weight − reference) / that test weight. DH_Balance_Double expects exactly this
            // layout.
            dcomplex Korrektur1, Korrektur2, Korrektur3, Korrektur4, Wist1, Wist2;
            dcomplex Vektor, Auszug1, Auszug2, Kist11, Kist12, Kist21, Kist22;
            double D, ADET;

            D = Math.PI / 180;

            // original vibration in plane 1 and plane 2
            Auszug1.re = BalanceData.fltOriginalMag1 * Math.Cos(BalanceData.fltOriginalPha1 * D);
            Auszug1.im = BalanceData.fltOriginalMag1 * Math.Sin(BalanceData.fltOriginalPha1 * D);
            Auszug2.re = BalanceData.fltOriginalMag2 * Math.Cos(BalanceData.fltOriginalPha2 * D);
            Auszug2.im = BalanceData.fltOriginalMag2 * Math.Sin(BalanceData.fltOriginalPha2 * D);

            // vibration after adding the test weight of device 1
            Kist11.re = BalanceData.fltPlaneMag1_1 * Math.Cos(BalanceData.fltPlanePha1_1 * D);
            Kist11.im = BalanceData.fltPlaneMag1_1 * Math.Sin(BalanceData.fltPlanePha1_1 * D);
            Kist12.re = BalanceData.fltPlaneMag1_2 * Math.Cos(BalanceData.fltPlanePha1_2 * D);
            Kist12.im = BalanceData.fltPlaneMag1_2 * Math.Sin(BalanceData.fltPlanePha1_2 * D);

            // vibration after adding the test weight of device 2
            Kist21.re = BalanceData.fltPlaneMag2_1 * Math.Cos(BalanceData.fltPlanePha2_1 * D);
            Kist21.im = BalanceData.fltPlaneMag2_1 * Math.Sin(BalanceData.fltPlanePha2_1 * D);
            Kist22.re = BalanceData.fltPlaneMag2_2 * Math.Cos(BalanceData.fltPlanePha2_2 * D);
            Kist22.im = BalanceData.fltPlaneMag2_2 * Math.Sin(BalanceData.fltPlanePha2_2 * D);

            // calculate vector Wist1, the test weight list of device 1.
            Wist1.re = BalanceData.fltPlaneWeight1 * Math.Cos(BalanceData.fltPhaneAngle1 * D);
            Wist1.im = BalanceData.fltPlaneWeight1 * Math.Sin(BalanceData.fltPhaneAngle1 * D);

            // calculate vector Wist2, the test weight list of device 2.
            Wist2.re = BalanceData.fltPlaneWeight2 * Math.Cos(BalanceData.fltPhaneAngle2 * D);
            Wist2.im = BalanceData.fltPlaneWeight2 * Math.Sin(BalanceData.fltPhaneAngle2 * D);

            // influence of the test weight of device 1 in plane 1
            Vektor.re = Kist11.re - Auszug1.re;
            Vektor.im = Kist11.im - Auszug1.im;
            // ADET is |Wist1|² and serves both coefficients of the first run; it is recomputed for
            // Wist2 further down. As in the single-plane code, the division runs first, and a tiny
            // ADET then replaces the result with zero.
            ADET = Wist1.re * Wist1.re + Wist1.im * Wist1.im;
            Korrektur1.re = (Vektor.re * Wist1.re + Vektor.im * Wist1.im) / ADET;
            Korrektur1.im = (Vektor.im * Wist1.re - Vektor.re * Wist1.im) / ADET;
            if (ADET < 1e-20)
            {
                Korrektur1.re = 0.0;
                Korrektur1.im = 0.0;
            }

            // influence of the test weight of device 1 in plane 2
            Vektor.re = Kist12.re - Auszug2.re;
            Vektor.im = Kist12.im - Auszug2.im;
            Korrektur2.re = (Vektor.re * Wist1.re + Vektor.im * Wist1.im) / ADET;
            Korrektur2.im = (Vektor.im * Wist1.re - Vektor.re * Wist1.im) / ADET;
            if (ADET < 1e-20)
            {
                Korrektur2.re = 0.0;
                Korrektur2.im = 0.0;
            }

            // if the test weight of device 1 was kept, the vibration with it is the new reference
            if (BalanceData.nWeightStatus1 == 1)
            {
                // Replacing both references means Korrektur3 and Korrektur4 measure only what
                // weight 2 added on top of weight 1.
                Auszug1.re = Kist11.re;
                Auszug1.im = Kist11.im;
                Auszug2.re = Kist12.re;
                Auszug2.im = Kist12.im;
            }

            // influence of the test weight of device 2 in plane 1
            Vektor.re = Kist21.re - Auszug1.re;
            Vektor.im = Kist21.im - Auszug1.im;
            ADET = Wist2.re * Wist2.re + Wist2.im * Wist2.im;
            Korrektur3.re = (Vektor.re * Wist2.re + Vektor.im * Wist2.im) / ADET;
            Korrektur3.im = (Vektor.im * Wist2.re - Vektor.re * Wist2.im) / ADET;
            if (ADET < 1e-20)
            {
                Korrektur3.re = 0.0;
                Korrektur3.im = 0.0;
            }

            // influence of the test weight of device 2 in plane 2
            Vektor.re = Kist22.re - Auszug2.re;
            Vektor.im = Kist22.im - Auszug2.im;
            Korrektur4.re = (Vektor.re * Wist2.re + Vektor.im * Wist2.im) / ADET;
            Korrektur4.im = (Vektor.im * Wist2.re - Vektor.re * Wist2.im) / ADET;
            if (ADET < 1e-20)
            {
                Korrektur4.re = 0.0;
                Korrektur4.im = 0.0;
            }

            // Calculate the balance resolution with the value of Korr1 and Korr2.
            fcoef[0] = (Single)Math.Sqrt(Korrektur1.re * Korrektur1.re + Korrektur1.im * Korrektur1.im);
            fcoef[1] = (Single)(Math.Atan2(Korrektur1.im, Korrektur1.re) / D);
            if (Math.Abs(Korrektur1.re) < 1e-20 && Math.Abs(Korrektur1.im) < 1e-20)
                fcoef[1] = 0.0f;
            if (fcoef[1] < 0.0f)
            {
                fcoef[1] += 360.0f;
            }
            fcoef[2] = (Single)Math.Sqrt(Korrektur2.re * Korrektur2.re + Korrektur2.im * Korrektur2.im);
            fcoef[3] = (Single)(Math.Atan2(Korrektur2.im, Korrektur2.re) / D);
            if (Math.Abs(Korrektur2.re) < 1e-20 && Math.Abs(Korrektur2.im) < 1e-20)
                fcoef[3] = 0.0f;
            if (fcoef[3] < 0.0f)
            {
                fcoef[3] += 360.0f;
            }

            // calculate the resolution of balance plane 1:(coef5,coef6)
            fcoef[4] = (Single)Math.Sqrt(Korrektur3.re * Korrektur3.re + Korrektur3.im * Korrektur3.im);
            fcoef[5] = (Single)(Math.Atan2(Korrektur3.im, Korrektur3.re) / D);
            if (Math.Abs(Korrektur3.re) < 1e-20 && Math.Abs(Korrektur3.im) < 1e-20)//clear
                fcoef[5] = 0.0f;
            // normalize
            if (fcoef[5] < 0.0f)
                fcoef[5] += 360.0f;

            // calculate the resolution of balanace plane 2:(coef7,coef8)
            fcoef[6] = (Single)Math.Sqrt(Korrektur4.re * Korrektur4.re + Korrektur4.im * Korrektur4.im);
            fcoef[7] = (Single)(Math.Atan2(Korrektur4.im, Korrektur4.re) / D);
            if (Math.Abs(Korrektur4.re) < 1e-20 && Math.Abs(Korrektur4.im) < 1e-20)//clear
                fcoef[7] = 0.0f;
            // normalize
            if (fcoef[7] < 0.0f)
                fcoef[7] += 360.0f;
        }

        //for double faces balance
        public Boolean DH_Balance_Double(BALDATA_DOUBLE BalanceData, Single[] fcoef,
                       ref Single fmass1, ref Single fphase1, ref Single fmass2, ref Single fphase2)
        {
            // Solves the two-plane system C·W = −V for the correction weights W. C is the 2×2
            // complex coefficient matrix rebuilt from fcoef, and V is the vibration to cancel at
            // both planes. Returns false when InvertGaussJordan finds the matrix all zero, and the
            // ref outputs are then left unchanged. On success fmass1/fphase1 belong to weight 1
            // and fmass2/fphase2 to weight 2.
            dcomplex Auszug1, Auszug2, Kist11, Kist12, Kist21, Kist22;
            dcomplex Korr11, Korr12, Korr21, Korr22, Total;
            int i, j;
            double D;

            dcomplex[] mat;
            dcomplex[] pHKoef;
            dcomplex[] Vektor;

            D = Math.PI / 180;

            // original vibration in plane 1 and plane 2
            Auszug1.re = BalanceData.fltOriginalMag1 * Math.Cos(BalanceData.fltOriginalPha1 * D);
            Auszug1.im = BalanceData.fltOriginalMag1 * Math.Sin(BalanceData.fltOriginalPha1 * D);
            Auszug2.re = BalanceData.fltOriginalMag2 * Math.Cos(BalanceData.fltOriginalPha2 * D);
            Auszug2.im = BalanceData.fltOriginalMag2 * Math.Sin(BalanceData.fltOriginalPha2 * D);

            // vibration after adding the test weight of device 1
            Kist11.re = BalanceData.fltPlaneMag1_1 * Math.Cos(BalanceData.fltPlanePha1_1 * D);
            Kist11.im = BalanceData.fltPlaneMag1_1 * Math.Sin(BalanceData.fltPlanePha1_1 * D);
            Kist12.re = BalanceData.fltPlaneMag1_2 * Math.Cos(BalanceData.fltPlanePha1_2 * D);
            Kist12.im = BalanceData.fltPlaneMag1_2 * Math.Sin(BalanceData.fltPlanePha1_2 * D);

            // vibration after adding the test weight of device 2
            Kist21.re = BalanceData.fltPlaneMag2_1 * Math.Cos(BalanceData.fltPlanePha2_1 * D);
            Kist21.im = BalanceData.fltPlaneMag2_1 * Math.Sin(BalanceData.fltPlanePha2_1 * D);
            Kist22.re = BalanceData.fltPlaneMag2_2 * Math.Cos(BalanceData.fltPlanePha2_2 * D);
            Kist22.im = BalanceData.fltPlaneMag2_2 * Math.Sin(BalanceData.fltPlanePha2_2 * D);

            // convert polar coordinates to rectangular coordinates
            Korr11.re = fcoef[0] * Math.Cos(fcoef[1] * D);
            Korr11.im = fcoef[0] * Math.Sin(fcoef[1] * D);

            Korr21.re = fcoef[2] * Math.Cos(fcoef[3] * D);
            Korr21.im = fcoef[2] * Math.Sin(fcoef[3] * D);

            Korr12.re = fcoef[4] * Math.Cos(fcoef[5] * D);
            Korr12.im = fcoef[4] * Math.Sin(fcoef[5] * D);

            Korr22.re = fcoef[6] * Math.Cos(fcoef[7] * D);
            Korr22.im = fcoef[6] * Math.Sin(fcoef[7] * D);

            // mat is row-major with planes as rows and weights as columns. mat[1] takes weight 2
            // on plane 1 (fcoef[4],[5]) and mat[2] weight 1 on plane 2 (fcoef[2],[3]), which
            // transposes the fcoef order. With that order, row i times W gives the vibration at
            // plane i.
            mat = new dcomplex[2 * 2];
            pHKoef = new dcomplex[2];
            Vektor = new dcomplex[2];

            // initialize the correlation matrix
            mat[0].re = Korr11.re;
            mat[0].im = Korr11.im;
            mat[1].re = Korr12.re;
            mat[1].im = Korr12.im;
            mat[2].re = Korr21.re;
            mat[2].im = Korr21.im;
            mat[3].re = Korr22.re;
            mat[3].im = Korr22.im;

            // the vibration that has to be compensated
            if (BalanceData.nWeightStatus2 == 1)
            {
                // The second weight takes priority. If it stays, its run is the reference even
                // when weight 1 also stays; if not, weight 1's run is used if it stays, and
                // otherwise the original readings.
                Auszug1.re = Kist21.re;
                Auszug1.im = Kist21.im;
                Auszug2.re = Kist22.re;
                Auszug2.im = Kist22.im;
            }
            else if (BalanceData.nWeightStatus1 == 1)
            {
                Auszug1.re = Kist11.re;
                Auszug1.im = Kist11.im;
                Auszug2.re = Kist12.re;
                Auszug2.im = Kist12.im;
            }

            Vektor[0].re = -Auszug1.re;
            Vektor[0].im = -Auszug1.im;
            Vektor[1].re = -Auszug2.re;
            Vektor[1].im = -Auszug2.im;

            // solve linear equation array
            if (!InvertGaussJordan(mat, 2))// jump if the equation incorrect
            {
                return false;
            }

            // mat now holds the inverse, so pHKoef = mat·Vektor, with each complex product
            // expanded into real and imaginary parts. Example: an inverse of diag(0.5, 0.5) and
            // Vektor (−10, −4) give −5 and −2, which is 5 at 180° and 2 at 180°.
            for (i = 0; i < 2; i++)
            {
                pHKoef[i].re = 0.0;
                pHKoef[i].im = 0.0;
                for (j = 0; j < 2; j++)
                {
                    Total.re = mat[i * 2 + j].re * Vektor[j].re - mat[i * 2 + j].im * Vektor[j].im;
                    Total.im = mat[i * 2 + j].re * Vektor[j].im + mat[i * 2 + j].im * Vektor[j].re;
                    pHKoef[i].re += Total.re;
                    pHKoef[i].im += Total.im;
                }
            }

            // calculate the quantum of resolution vector
            // convert the data to floating
            // normalize the data
            fmass1 = (Single)Math.Sqrt(pHKoef[0].re * pHKoef[0].re + pHKoef[0].im * pHKoef[0].im);
            fphase1 = (Single)(Math.Atan2(pHKoef[0].im, pHKoef[0].re) / D);

            if (Math.Abs(pHKoef[0].re) < 1e-20 &&
                Math.Abs(pHKoef[0].im) < 1e-20)
                fphase1 = 0.0f;

            if (fphase1 < 0.0f)
                fphase1 += 360.0f;

            fmass2 = (Single)Math.Sqrt(pHKoef[1].re * pHKoef[1].re + pHKoef[1].im * pHKoef[1].im);
            fphase2 = (Single)(Math.Atan2(pHKoef[1].im, pHKoef[1].re) / D);

            if (Math.Abs(pHKoef[1].re) < 1e-20 &&
            Math.Abs(pHKoef[1].im) < 1e-20)
                fphase2 = 0.0f;

            if (fphase2 < 0.0f)
                fphase2 += 360.0f;

            return true;
        }

        /// <summary>
        /// Checks the plane count, stores the count and mode in the fields, and lets SetData copy
        /// the inputs and run Calculate. It returns false for a count outside 1 to 8, otherwise the
        /// result of GetData. BalanceData needs at least blplanes per-plane entries and blplanes²
        /// run-by-plane entries. fmass and fphase need at least blplanes elements.
        /// </summary>
        public Boolean DH_CalBalance(BALDATA BalanceData,
                    Int32 blplanes,         // n plane
                    Boolean bIsFurtherCalc, // whether calcuate resulution 	
                    Single[] fmass,      // result
                    Single[] fphase)     // result
        {
            if (blplanes > 8)
                return false;
            if (blplanes < 1)
                return false;

            // Both fields must be set before SetData: InitData sizes every array from
            // m_nBalanceFace, and Calculate reads m_bIsFurtherCalc.
            m_nBalanceFace = blplanes;
            m_bIsFurtherCalc = bIsFurtherCalc;

            SetData(BalanceData);

            return GetData(fmass, fphase);
        }

        /// <summary>
        /// Computes the same n-plane correction as DH_CalBalance without touching the fields. It
        /// builds the coefficient matrix directly as a real matrix of size N = 2·blplanes, with
        /// each complex entry as a 2×2 block. It then inverts that matrix in place by full-pivot
        /// Gauss-Jordan and multiplies the inverse by the negated vibration. Returns false, leaving
        /// fmass/fphase unchanged, for blplanes outside 1 to 8 or when a pivot search finds only
        /// zeros.
        /// </summary>
        public Boolean DH_BalanceWeight(BALDATA BalanceData,
                    Int32 blplanes,         // n plane
                    Boolean bIsFurtherCalc, // whether calcuate resulution 	
                    Single[] fmass,      // result
                    Single[] fphase)     // result
        {
            Int32 I, J, K, N, KK, LL;
            Boolean isWeight;
            Double d1, d2, p, dMax, dTemp;
            dcomplex q, mq;
            Double[] pM;
            Int32[] nRow, nCol;

            if (blplanes > 8)
                return false;
            if (blplanes < 1)
                return false;

            N = 2 * blplanes;
            isWeight = false;
            dMax = 0.0;
            dTemp = 0.0;

            // Le is π, since atan(1) is π/4.
            double Le = 4 * Math.Atan(1.0);
            pM = new Double[N * N];

            // check whether a test weight remains on the rotor
            for (I = 0; I < blplanes; I++)
            {
                // One kept weight on any plane is enough to switch every later run to the
                // previous-run reference below.
                if (BalanceData.nWeightStatus[I] == 1)
                {
                    isWeight = true;
                    break;
                }
            }

            // Begin the co-relation coefficient calculate
            for (I = 0; I < blplanes; I++)
                for (J = 0; J < blplanes; J++)
                {
                    q.re = BalanceData.fltPlaneMag[I * blplanes + J] *
                    Math.Cos(BalanceData.fltPlanePha[I * blplanes + J] / 180.0 * Le);
                    q.im = BalanceData.fltPlaneMag[I * blplanes + J] *
                    Math.Sin(BalanceData.fltPlanePha[I * blplanes + J] / 180.0 * Le);

                    // The first run is always compared with the original vibration. Later runs use
                    // the run before them only when a weight was kept. Example with a kept weight:
                    // run 1 at plane 0 is compared with run 0 at plane 0.
                    if (I > 0 && isWeight)
                    {
                        d1 = BalanceData.fltPlaneMag[(I - 1) * blplanes + J] *
                        Math.Cos(BalanceData.fltPlanePha[(I - 1) * blplanes + J] / 180.0 * Le);
                        d2 = BalanceData.fltPlaneMag[(I - 1) * blplanes + J] *
                        Math.Sin(BalanceData.fltPlanePha[(I - 1) * blplanes + J] / 180.0 * Le);
                    }
                    else
                    {
                        d1 = BalanceData.fltOriginalMag[J] *
                        Math.Cos(BalanceData.fltOriginalPha[J] / 180.0 * Le);
                        d2 = BalanceData.fltOriginalMag[J] *
                        Math.Sin(BalanceData.fltOriginalPha[J] / 180.0 * Le);
                    }
                    q.re -= d1;
                    q.im -= d2;

                    mq.re = BalanceData.fltPlaneWeight[I] *
                    Math.Cos(BalanceData.fltPhaneAngle[I] / 180.0 * Le);
                    mq.im = BalanceData.fltPlaneWeight[I] *
                    Math.Sin(BalanceData.fltPhaneAngle[I] / 180.0 * Le);

                    // Complex division q / mq gives the coefficient d1 + i·d2. As elsewhere, a
                    // near-zero weight replaces it with zero after the division.
                    p = mq.re * mq.re + mq.im * mq.im;
                    d1 = (q.re * mq.re + q.im * mq.im) / p;
                    d2 = (q.im * mq.re - q.re * mq.im) / p;
                    if (p < 1e-20)
                    {
                        d1 = 0.0;
                        d2 = 0.0;
                    }

                    // store the complex value as a real 2x2 block
                    pM[J * 2 * N + I * 2] = d1;
                    pM[J * 2 * N + I * 2 + 1] = -d2;
                    pM[(J * 2 + 1) * N + I * 2] = d2;
                    pM[(J * 2 + 1) * N + I * 2 + 1] = d1;
                }

            // For each step K these record where the chosen pivot came from, so the swaps can be
            // undone after elimination.
            nRow = new Int32[N];
            nCol = new Int32[N];

            // Begin crossover
            for (K = 0; K <= N - 1; K++)
            {
                // Full pivoting: the largest absolute value in the unprocessed lower-right
                // submatrix becomes the pivot, which keeps its reciprocal as small as possible.
                dMax = 0.0;
                // Search the maximum value in the rest lines
                for (I = K; I <= N - 1; I++)
                    for (J = K; J <= N - 1; J++)
                    {
                        dTemp = Math.Abs(pM[I * N + J]);
                        if (dTemp > dMax)
                        {
                            dMax = dTemp;
                            nRow[K] = I;
                            nCol[K] = J;
                        }
                    }
                // If every remaining entry is exactly zero, the matrix is singular. pM is local,
                // so its partial changes go nowhere.
                if (dMax == 0.0)
                {
                    return false;
                }

                if (nRow[K] != K)
                    // Change rows
                    for (J = 0; J <= N - 1; J++)
                    {
                        KK = K * N + J;
                        LL = nRow[K] * N + J;
                        d1 = pM[KK];
                        pM[KK] = pM[LL];
                        pM[LL] = d1;
                    }

                if (nCol[K] != K) // Change columns
                    for (I = 0; I <= N - 1; I++)
                    {
                        KK = I * N + K;
                        LL = I * N + nCol[K];
                        d1 = pM[KK];
                        pM[KK] = pM[LL];
                        pM[LL] = d1;
                    }

                KK = K * N + K;
                // After the swaps the pivot has size dMax. A pivot not above 1e-19 gets a zero
                // reciprocal instead of a huge one.
                if (Math.Abs(pM[KK]) > 1e-19)
                {
                    pM[KK] = 1.0 / pM[KK];
                }
                else
                {
                    pM[KK] = 0.0;
                }

                // This loop and the next two form one in-place Gauss-Jordan step. First the pivot
                // row is scaled by 1/pivot, then the other entries are eliminated, then the pivot
                // column is scaled by −1/pivot. After every K the array holds the inverse of the
                // permuted matrix.
                for (J = 0; J <= N - 1; J++)
                {
                    if (J == K)
                        continue;
                    pM[K * N + J] *= pM[KK];
                }

                for (I = 0; I <= N - 1; I++)
                {
                    if (I == K)
                        continue;
                    for (J = 0; J <= N - 1; J++)
                    {
                        if (J == K)
                            continue;
                        // Uses the pivot row already scaled and the pivot column not yet scaled,
                        // which is why the column loop has to come after this one.
                        pM[I * N + J] -= pM[I * N + K] * pM[K * N + J];
                    }
                }

                for (I = 0; I <= N - 1; I++)
                {
                    if (I == K)
                        continue;
                    pM[I * N + K] = -pM[I * N + K] * pM[KK];
                }
            }

            // restore the order of rows and columns
            for (K = N - 1; K >= 0; K--)
            {
                // Undone in reverse order with roles exchanged: a column swap of the input becomes
                // a row swap of the inverse and a row swap becomes a column swap. So nCol moves
                // rows here and nRow moves columns.
                if (nCol[K] != K)
                    for (J = 0; J <= N - 1; J++)
                    {
                        KK = K * N + J;
                        LL = nCol[K] * N + J;
                        d1 = pM[KK];
                        pM[KK] = pM[LL];
                        pM[LL] = d1;
                    }

                if (nRow[K] != K)
                    for (I = 0; I <= N - 1; I++)
                    {
                        KK = I * N + K;
                        LL = I * N + nRow[K];
                        d1 = pM[KK];
                        pM[KK] = pM[LL];
                        pM[LL] = d1;
                    }
            }

            // Calculate the result that should be add
            for (I = 0; I < blplanes; I++)
            {
                // For weight I, sums over planes K the inverse block (I, K) times the negated
                // vibration at K. The block's left column gives a = pM[2I][2K] and b =
                // pM[2I+1][2K], and the two sums expand (a + i·b)·q.
                d1 = 0.0;
                d2 = 0.0;
                for (K = 0; K < blplanes; K++)
                {
                    // bIsFurtherCalc makes the remaining vibration, not the original, the one to
                    // cancel.
                    if (bIsFurtherCalc)
                    {
                        q.re = -BalanceData.fltRemainMag[K] *
                        Math.Cos(BalanceData.fltRemainPha[K] / 180.0 * Le);
                        q.im = -BalanceData.fltRemainMag[K] *
                        Math.Sin(BalanceData.fltRemainPha[K] / 180.0 * Le);
                    }
                    else
                    {
                        q.re = -BalanceData.fltOriginalMag[K] *
                        Math.Cos(BalanceData.fltOriginalPha[K] / 180.0 * Le);
                        q.im = -BalanceData.fltOriginalMag[K] *
                        Math.Sin(BalanceData.fltOriginalPha[K] / 180.0 * Le);
                    }
                    d1 += pM[I * 2 * N + K * 2] * q.re -
                    pM[(I * 2 + 1) * N + K * 2] * q.im;
                    d2 += pM[(I * 2 + 1) * N + K * 2] * q.re +
                    pM[I * 2 * N + K * 2] * q.im;
                }

                fmass[I] = (Single)Math.Sqrt(d1 * d1 + d2 * d2);
                // A zero weight gets phase 0. Other phases move from atan2's (−180, 180] into 0 to
                // 360.
                if (Math.Abs(d1) < 1e-20 && Math.Abs(d2) < 1e-20)
                {
                    fphase[I] = 0.0f;
                }
                else
                {
                    fphase[I] = (Single)(Math.Atan2(d2, d1) * 180 / Le);
                    if (fphase[I] < 0.0f)
                    {
                        fphase[I] += 360.0f;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Inverts the row-major nrowcol×nrowcol complex matrix dmatrix in place by Gauss-Jordan,
        /// with full pivoting on the largest squared modulus. Returns false, with dmatrix partly
        /// changed, when the remaining submatrix is all zero. DH_Balance_Double calls it with
        /// nrowcol 2.
        /// </summary>
        private Boolean InvertGaussJordan(dcomplex[] dmatrix, int nrowcol)
        {
            int I, J, K, m, n, d;
            Double d1, dRe, dIm, dSum;
            int[] pHRow;
            int[] pHCol;
            double a;

            // declar indications
            pHRow = new Int32[nrowcol];
            pHCol = new Int32[nrowcol];

            // loop if rows is less or equal rownumber
            for (K = 0; K <= nrowcol - 1; K++)
            {
                // d1 holds the squared modulus of the best candidate. After the swaps it equals
                // |pivot|², which the reciprocal below relies on.
                d1 = 0.0;
                // loop to find location that has max value
                for (I = K; I <= nrowcol - 1; I++)
                    for (J = K; J <= nrowcol - 1; J++)
                    {
                        m = I * nrowcol + J;
                        a = dmatrix[m].re * dmatrix[m].re + dmatrix[m].im * dmatrix[m].im;
                        if (a > d1)
                        {
                            d1 = a;
                            pHRow[K] = I;
                            pHCol[K] = J;
                        }
                    }

                // if the matrix is singular, then error, return
                if (d1 == 0.0)
                {
                    return false;
                }

                if (pHRow[K] != K)
                {
                    // if the location is not same as current, exchange
                    for (J = 0; J <= nrowcol - 1; J++)
                    {
                        m = K * nrowcol + J;
                        n = pHRow[K] * nrowcol + J;
                        dRe = dmatrix[m].re;
                        dmatrix[m].re = dmatrix[n].re;
                        dmatrix[n].re = dRe;
                        dIm = dmatrix[m].im;
                        dmatrix[m].im = dmatrix[n].im;
                        dmatrix[n].im = dIm;
                    }
                }

                if (pHCol[K] != K)
                {
                    // if the location is not same as current, exchange     
                    for (I = 0; I <= nrowcol - 1; I++)
                    {
                        m = I * nrowcol + K;
                        n = I * nrowcol + pHCol[K];
                        dRe = dmatrix[m].re;
                        dmatrix[m].re = dmatrix[n].re;
                        dmatrix[n].re = dRe;
                        dIm = dmatrix[m].im;
                        dmatrix[m].im = dmatrix[n].im;
                        dmatrix[n].im = dIm;
                    }
                }

                // invert the pivot element
                d = K * nrowcol + K;
                // 1/z = conj(z)/|z|², so with d1 = |z|² the parts re/d1 and −im/d1 form the
                // reciprocal. Example: z = 2i gives d1 4 and 0 − 0.5i, which is 1/(2i).
                dmatrix[d].re = dmatrix[d].re / d1;
                dmatrix[d].im = -dmatrix[d].im / d1;

                // multiply the pivot row
                for (J = 0; J <= nrowcol - 1; J++)
                {
                    if (J == K)
                        continue;
                    m = K * nrowcol + J;
                    // Complex product with three real multiplications: for (a+bi)(c+di) the real
                    // part is ac − bd, and the imaginary part is (a+b)(c+d) − ac − bd = ad + bc.
                    dRe = dmatrix[m].re * dmatrix[d].re;
                    dIm = dmatrix[m].im * dmatrix[d].im;
                    dSum = (dmatrix[m].re + dmatrix[m].im) * (dmatrix[d].re + dmatrix[d].im);
                    dmatrix[m].re = dRe - dIm;
                    dmatrix[m].im = dSum - dRe - dIm;
                }

                // eliminate the other rows
                for (I = 0; I <= nrowcol - 1; I++)
                {
                    if (I == K)
                        continue;
                    n = I * nrowcol + K;
                    for (J = 0; J <= nrowcol - 1; J++)
                    {
                        if (J == K)
                            continue;
                        m = K * nrowcol + J;
                        dRe = dmatrix[m].re * dmatrix[n].re;
                        dIm = dmatrix[m].im * dmatrix[n].im;
                        dSum = (dmatrix[m].re + dmatrix[m].im) * (dmatrix[n].re + dmatrix[n].im);
                        // Subtracts the scaled pivot-row entry times this row's pivot-column
                        // entry, which is still unscaled. That is why the column loop comes last.
                        dmatrix[I * nrowcol + J].re -= dRe - dIm;
                        dmatrix[I * nrowcol + J].im -= dSum - dRe - dIm;
                    }
                }

                // multiply the pivot column
                for (I = 0; I <= nrowcol - 1; I++)
                {
                    if (I == K)
                        continue;
                    m = I * nrowcol + K;
                    dRe = dmatrix[m].re * dmatrix[d].re;
                    dIm = dmatrix[m].im * dmatrix[d].im;
                    dSum = (dmatrix[m].re + dmatrix[m].im) * (dmatrix[d].re + dmatrix[d].im);
                    // The same three-multiplication product, negated, so each column entry becomes
                    // −entry/pivot.
                    dmatrix[m].re = dIm - dRe;
                    dmatrix[m].im = dRe + dIm - dSum;
                }
            }

            for (K = nrowcol - 1; K >= 0; K--)
            {
                // Pivot swaps are undone in reverse, as in DH_BalanceWeight: pHCol moves rows and
                // pHRow moves columns.
                if (pHCol[K] != K)
                    for (J = 0; J <= nrowcol - 1; J++)
                    {
                        m = K * nrowcol + J;
                        n = pHCol[K] * nrowcol + J;
                        dRe = dmatrix[m].re;
                        dmatrix[m].re = dmatrix[n].re;
                        dmatrix[n].re = dRe;
                        dIm = dmatrix[m].im;
                        dmatrix[m].im = dmatrix[n].im;
                        dmatrix[n].im = dIm;
                    }

                if (pHRow[K] != K)
                    for (I = 0; I <= nrowcol - 1; I++)
                    {
                        m = I * nrowcol + K;
                        n = I * nrowcol + pHRow[K];
                        dRe = dmatrix[m].re;
                        dmatrix[m].re = dmatrix[n].re;
                        dmatrix[n].re = dRe;
                        dIm = dmatrix[m].im;
                        dmatrix[m].im = dmatrix[n].im;
                        dmatrix[n].im = dIm;
                    }
            }

            return true;
        }

        /// <summary>
        /// Drops every working array so that InitData can allocate new ones sized for the current
        /// m_nBalanceFace.
        /// </summary>
        private void releasebuffer()
        {
            Ia = null;
            Ip = null;
            Wa = null;
            Wp = null;
            Ca = null;
            Cp = null;
            Ua = null;
            Up = null;
            Ra = null;
            Rp = null;

            m_nWeightStatus = null;
            RR = null;
            mat1 = mat2 = mat21 = mat3 = mat5 = null;
        }

        // initialize the data that will be needed
        private void InitData()
        {
            // Must run after m_nBalanceFace is set. Per-plane arrays get m_nBalanceFace entries,
            // and Ca, Cp, RR and mat1 get m_nBalanceFace² entries, all set to zero.
            releasebuffer();
            Ia = new Double[m_nBalanceFace];
            Ip = new Double[m_nBalanceFace];
            Wa = new Double[m_nBalanceFace];
            Wp = new Double[m_nBalanceFace];
            Ca = new Double[m_nBalanceFace * m_nBalanceFace];
            Cp = new Double[m_nBalanceFace * m_nBalanceFace];
            Ua = new Double[m_nBalanceFace];
            Up = new Double[m_nBalanceFace];
            Ra = new Double[m_nBalanceFace];
            Rp = new Double[m_nBalanceFace];
            m_nWeightStatus = new Int32[m_nBalanceFace];

            //begin initialize the buffers
            for (Int32 i = 0; i < m_nBalanceFace; i++)
            {
                Ia[i] = 0;
                Ip[i] = 0;
                Wa[i] = 0;
                Wp[i] = 0;
                Ua[i] = 0;
                Up[i] = 0;
                Ra[i] = 0;
                Rp[i] = 0;
            }

            for (Int32 i = 0; i < m_nBalanceFace * m_nBalanceFace; i++)
            {
                Ca[i] = 0;
                Cp[i] = 0;
            }

            for (Int32 i = 0; i < m_nBalanceFace; i++)
                m_nWeightStatus[i] = 0;

            RR = new dcomplex[m_nBalanceFace * m_nBalanceFace];
            mat1 = new dcomplex[m_nBalanceFace * m_nBalanceFace];
            for (Int32 i = 0; i < m_nBalanceFace * m_nBalanceFace; i++)
            {
                RR[i].re = 0.0;
                RR[i].im = 0.0;
                mat1[i].re = 0.0;
                mat1[i].im = 0.0;
            }

            mat2 = new dcomplex[m_nBalanceFace];
            mat21 = new dcomplex[m_nBalanceFace];
            mat3 = new dcomplex[m_nBalanceFace];
            mat5 = new dcomplex[m_nBalanceFace];
            for (Int32 i = 0; i < m_nBalanceFace; i++)
            {
                mat2[i].re = mat2[i].im = 0.0;
                mat21[i].re = 0.0;
                mat21[i].im = 0.0;
                mat3[i].re = 0.0;
                mat3[i].im = 0.0;
                mat5[i].re = 0.0;
                mat5[i].im = 0.0;
            }
        }

        /// <summary>
        /// Copies the first m_nBalanceFace planes of BalanceData into the fields and then runs
        /// Calculate, so Ua/Up hold the answer afterwards. Ca/Cp take the run-by-plane readings in
        /// the same row-major order as the input.
        /// </summary>
        private void SetData(BALDATA BalanceData)
        {
            Int32 i, j;
            InitData();
            // input extenal vibration calculate data
            for (i = 0; i < m_nBalanceFace; i++)
            {
                Ia[i] = BalanceData.fltOriginalMag[i];
                Ip[i] = BalanceData.fltOriginalPha[i];
                Wa[i] = BalanceData.fltPlaneWeight[i];
                Wp[i] = BalanceData.fltPhaneAngle[i];
                for (j = 0; j < m_nBalanceFace; j++)
                {
                    Ca[i * m_nBalanceFace + j] = BalanceData.fltPlaneMag[i * m_nBalanceFace + j];
                    Cp[i * m_nBalanceFace + j] = BalanceData.fltPlanePha[i * m_nBalanceFace + j];
                    Ra[i] = BalanceData.fltRemainMag[i];
                    Rp[i] = BalanceData.fltRemainPha[i];
                    m_nWeightStatus[i] = BalanceData.nWeightStatus[i];
                }
            }

            Calculate();
        }

        /// <summary>
        /// Copies the results to the caller: the amplitude as is, and the phase shifted from (−180,
        /// 180] into 0 to 360, so −90 becomes 270. Returns false when Ua or Up has not been
        /// allocated.
        /// </summary>
        private Boolean GetData(Single[] fmass, Single[] fphase)
        {
            Int32 i;
            // check 	
            if (Ua == null)
                return false;
            if (Up == null)
                return false;

            for (i = 0; i < m_nBalanceFace; i++)
            {
                fmass[i] = (Single)Ua[i];
                if (Up[i] < 0)
                {
                    fphase[i] = (Single)(Up[i] + 360.0);
                }
                else
                {
                    fphase[i] = (Single)Up[i];
                }
            }
            return true;
        }


        /// <summary>
        /// Builds RR from the readings, inverts it into mat1 through CMatInvert, and multiplies by
        /// mat5 to get the correction weights in mat2, which are then split into Ua/Up. mat1 and
        /// mat2 serve as both inputs and outputs, so the order is binding. mat1 must still be zero
        /// when mat5 is formed, and mat2 must finish serving as the reference before it receives
        /// the product.
        /// </summary>
        private void Calculate()
        {
            Int32 i, n;
            Boolean bflag;
            dcomplex CGL, DGL;
            Double det;

            CGL.re = 0.0;
            CGL.im = 0.0;
            DGL.re = 0.0;
            DGL.im = 0.0;
            det = 0.0;

            // prepare the vibration that has to be compensated
            for (i = 0; i < m_nBalanceFace; i++)
            {
                // mat1 is zero here, so the subtraction below makes mat5 the negated vibration to
                // cancel.
                TransCM(0.0, 0.0, ref mat1[i]);
                TransCM(Ia[i], Ip[i], ref mat2[i]);
                if (m_bIsFurtherCalc)
                {
                    TransCM(Ra[i], Rp[i], ref mat21[i]);
                }
                TransCM(Wa[i], Wp[i], ref mat3[i]);
                if (m_bIsFurtherCalc)
                {
                    CMath(mat1[i], '-', mat21[i], ref mat5[i]);
                }
                else
                {
                    CMath(mat1[i], '-', mat2[i], ref mat5[i]);
                }
            }

            bflag = false;
            for (i = 0; i < m_nBalanceFace; i++)
            {
                if (m_nWeightStatus[i] == 1)
                {
                    bflag = true;
                    break;
                }
            }

            // Calculate correlation matrix
            for (i = 0; i < m_nBalanceFace; i++)
                for (n = 0; n < m_nBalanceFace; n++)
                {
                    // Reading of run i at plane n.
                    TransCM(Ca[i * m_nBalanceFace + n], Cp[i * m_nBalanceFace + n], ref CGL);
                    // For i = 0, or when no weight is kept, mat2[n] still holds the original
                    // vibration from the first loop. Otherwise it is overwritten with run i−1 at
                    // plane n just before use, so the rows must be handled in order of i.
                    if (i > 0 && bflag)
                    {
                        TransCM(Ca[(i - 1) * m_nBalanceFace + n], Cp[(i - 1) * m_nBalanceFace + n], ref mat2[n]);
                    }

                    // DGL is the change caused by test weight i. Dividing it by that weight stores
                    // the coefficient at RR row n, column i, so RR·W gives the vibration at each
                    // plane. A weight under the CMath '/' threshold yields a zero coefficient.
                    CMath(CGL, '-', mat2[n], ref DGL);

                    // Calculate the resulte of add test weight
                    CMath(DGL, '/', mat3[i], ref RR[n * m_nBalanceFace + i]);
                }

            // Calculate the test weight
            CMatInvert(RR, m_nBalanceFace, ref det, mat1);
            // mat2 = inverse(RR)·mat5 as an N×1 product. CMatProd clears mat2 before summing.
            // Example for one plane: RR is 2 at 0° and the original is 10 at 0°, so mat5 is −10,
            // the inverse is 0.5 and the result −5, giving Ua 5 and Up 180.
            CMatProd(mat1, mat5, m_nBalanceFace, m_nBalanceFace, 1, mat2);

            // The result that should be add
            for (i = 0; i < m_nBalanceFace; i++)
            {
                Ua[i] = Amplitude(mat2[i].re, mat2[i].im);
                Up[i] = Phase(mat2[i].re, mat2[i].im);
            }
        }

        private Double Amplitude(Double x, Double y)
        {
            return Math.Sqrt(x * x + y * y);
        }

        /// <summary>
        /// Angle of (x, y) in degrees within (−180, 180]. A point within 1e-20 of the origin on
        /// both axes returns 0 instead of atan2's sign-dependent result.
        /// </summary>
        private Double Phase(Double x, Double y)
        {
            Double ret;
            if (Math.Abs(x) < 1e-20)
            {
                if (Math.Abs(y) < 1e-20)
                    return 0;
            }
            ret = Math.Atan2(y, x) * 180 / (4 * Math.Atan(1f));
            return ret;
        }

        /// <summary>
        /// Polar to rectangular with the angle in degrees; amplitude 5 at 90° gives re ≈ 0 and im
        /// 5.
        /// </summary>
        private void TransCM(Double ampl, Double phase, ref dcomplex result)
        {
            double Le = 4 * Math.Atan(1f);
            result.im = ampl * Math.Sin(phase / 180 * Le);
            result.re = ampl * Math.Cos(phase / 180 * Le);
        }

        /// <summary>
        /// Applies op to c1 and c2 and writes result. c1 and c2 are struct copies, so result may be
        /// the same variable as an input, as CMatProd does with '+'. An op without a case leaves
        /// result unchanged.
        /// </summary>
        private void CMath(dcomplex c1, Char op, dcomplex c2, ref dcomplex result)
        {
            Double dTemp;
            Char cOp;

            cOp = op;
            switch (cOp)
            {
                case '+':
                    result.re = c1.re + c2.re;
                    result.im = c1.im + c2.im;
                    break;
                case '-':
                    result.re = c1.re - c2.re;
                    result.im = c1.im - c2.im;
                    break;
                case '*':
                    result.re = c1.re * c2.re - c1.im * c2.im;
                    result.im = c1.re * c2.im + c1.im * c2.re;
                    break;
                case '/':
                    // Division as c1·conj(c2)/|c2|². A divisor whose |c2|² is at or below 1e-19
                    // gives zero rather than infinity.
                    dTemp = c2.re * c2.re + c2.im * c2.im; // Get r-x^2+y^2
                    if (dTemp <= 1e-19)
                    {
                        result.re = 0.0;
                        result.im = 0.0;
                    }
                    else
                    {
                        result.re = (c1.re * c2.re + c1.im * c2.im) / dTemp;
                        result.im = (c1.im * c2.re - c1.re * c2.im) / dTemp;
                    }
                    break;
                case 'i':
                    dTemp = Math.Sqrt(c1.re * c1.re + c1.im * c1.im);
                    if (dTemp <= 1e-19)
                    {
                        result.re = 0.0;
                        result.im = 0.0;
                    }
                    else
                    {
                        result.im = -c1.im / dTemp;
                        result.re = c1.re / dTemp;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Row-major product m3 (l×n) = m1 (l×m)·m2 (m×n). Each m3 entry is zeroed and then summed
        /// into, so m3 must not share storage with m1 or m2.
        /// </summary>
        private void CMatProd(dcomplex[] m1, dcomplex[] m2, Int32 l, Int32 m, Int32 n, dcomplex[] m3)
        {
            Int32 i, j, k;
            dcomplex DGL;
            DGL.re = 0.0;
            DGL.im = 0.0;
            // clear caller`s variable
            for (i = 0; i < l; i++)
            {
                for (j = 0; j < n; j++)
                {
                    m3[i * n + j].re = 0.0;
                    m3[i * n + j].im = 0.0;
                    for (k = 0; k < m; k++)
                    {
                        CMath(m1[i * m + k], '*', m2[k * n + j], ref DGL);
                        CMath(m3[i * n + j], '+', DGL, ref m3[i * n + j]);
                    }
                }
            }
        }

        /// <summary>
        /// Real counterpart of the complex InvertGaussJordan, used by CMatInvert on the block
        /// matrix. It pivots fully on the largest absolute value, inverts in place and undoes the
        /// swaps in reverse. Returns false when the remaining submatrix is all zero.
        /// </summary>
        private Boolean InvertGaussJordan(Double[] pData, Int32 nCols, ref Double det)
        {
            Int32 i, j, k, m, n;
            Double d1;
            Int32[] pHRow;
            Int32[] pHCol;
            Double a;

            pHRow = new Int32[nCols];
            pHCol = new Int32[nCols];
            // loop if rows not equal rounumber
            for (j = 0; j <= nCols - 1; j++)
            {
                d1 = 0.0;
                // find the data of exchange
                for (i = j; i <= nCols - 1; i++)
                    for (k = j; k <= nCols - 1; k++)
                    {
                        a = Math.Abs(pData[i * nCols + k]);
                        if (a > d1)
                        {
                            d1 = a;
                            pHRow[j] = i;
                            pHCol[j] = k;
                        }
                    }
                // return if the matrix is singular
                if (d1 == 0.0)
                {
                    return false;
                }

                // change the row his location is not divider if where it is now
                if (pHRow[j] != j)
                    for (k = 0; k <= nCols - 1; k++)
                    {
                        m = j * nCols + k;
                        n = pHRow[j] * nCols + k;
                        // d1 is reused as swap space here. Its pivot size is no longer needed,
                        // because the reciprocal is taken from pData directly.
                        d1 = pData[m];
                        pData[m] = pData[n];
                        pData[n] = d1;
                    }

                // change the colume if his location is not divider if where it is now
                if (pHCol[j] != j)
                    for (i = 0; i <= nCols - 1; i++)
                    {
                        m = i * nCols + j;
                        n = i * nCols + pHCol[j];
                        d1 = pData[m];
                        pData[m] = pData[n];
                        pData[n] = d1;
                    }

                m = j * nCols + j;

                // Pivots not above 1e-19 get a zero reciprocal, the same threshold as in
                // DH_BalanceWeight.
                if (Math.Abs(pData[m]) <= 1e-19)
                    pData[m] = 0.0;
                else
                    pData[m] = 1 / pData[m];

                for (k = 0; k <= nCols - 1; k++)
                {
                    if (k == j)
                        continue;
                    pData[j * nCols + k] *= pData[m];
                }

                for (i = 0; i <= nCols - 1; i++)
                {
                    if (i == j)
                        continue;
                    for (k = 0; k <= nCols - 1; k++)
                    {
                        if (k == j)
                            continue;
                        pData[i * nCols + k] -= pData[i * nCols + j] * pData[j * nCols + k];
                    }
                }

                for (i = 0; i <= nCols - 1; i++)
                {
                    if (i == j)
                        continue;
                    pData[i * nCols + j] = -pData[i * nCols + j] * pData[m];
                }
            }

            for (j = nCols - 1; j >= 0; j--)
            {
                if (pHCol[j] != j)
                    for (k = 0; k <= nCols - 1; k++)
                    {
                        d1 = pData[j * nCols + k];
                        pData[j * nCols + k] = pData[pHCol[j] * nCols + k];
                        pData[pHCol[j] * nCols + k] = d1;
                    }

                if (pHRow[j] != j)
                    for (i = 0; i <= nCols - 1; i++)
                    {
                        d1 = pData[i * nCols + j];
                        pData[i * nCols + j] = pData[i * nCols + pHRow[j]];
                        pData[i * nCols + pHRow[j]] = d1;
                    }
            }

            return true;
        }

        // invert a quadritic matrix by using gauss_jordan method
        private Boolean CMatInvert(dcomplex[] matdata, Int32 numcol, ref Double det, dcomplex[] invary)
        {
            // Inverts a complex numcol×numcol matrix by writing each entry a + bi as the real
            // block [[a, −b], [b, a]], inverting the real matrix of size 2·numcol, and reading
            // each entry back. The mapping keeps sums and products, so the inverse of the block
            // matrix is the block form of the complex inverse. Example: 2i becomes [[0, −2], [2,
            // 0]], whose inverse [[0, 0.5], [−0.5, 0]] reads back as −0.5i.
            Int32 i, j;
            Int32 numrow;
            Double[] invdata, pdata;

            det = 0.0;

            numrow = 2 * numcol;
            pdata = new Double[numrow * numrow];

            // convert the complex matrix to a real matrix with the double shapes dimension
            for (i = 0; i < numcol; i++)
            {
                for (j = 0; j < numcol; j++)
                {
                    // Rows 2i and 2i+1 and columns 2j and 2j+1 of pdata form the block for matdata
                    // entry (i, j).
                    pdata[2 * i * numrow + 2 * j] = matdata[i * numcol + j].re;
                    pdata[2 * i * numrow + 2 * j + 1] = -matdata[i * numcol + j].im;
                    pdata[(2 * i + 1) * numrow + (2 * j) + 1] = matdata[i * numcol + j].re;
                    pdata[(2 * i + 1) * numrow + (2 * j)] = matdata[i * numcol + j].im;
                }
            }

            InvertGaussJordan(pdata, numrow, ref det);

            invdata = new Double[numrow * numrow];
            for (i = 0; i < numrow * numrow; i++)
            {
                invdata[i] = pdata[i];
            }

            // store the inverse matrix
            for (i = 0; i < numcol; i++)
            {
                for (j = 0; j < numcol; j++)
                {
                    // The block's top-left holds the real part and its bottom-left the imaginary
                    // part. The right column repeats them and is not read.
                    invary[i * numcol + j].re = invdata[2 * i * numrow + 2 * j];
                    invary[i * numcol + j].im = invdata[(2 * i + 1) * numrow + (2 * j)];
                }
            }
            return true;

        }
    }
}
