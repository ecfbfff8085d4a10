/*
 * Static calculations for two calibrations, with no state shared between calls. CalcPressCalibrate
 * regroups stepped pressure-sensor samples per step and averages the rising and falling passes. It
 * then fits a least-squares line against the nominal step pressures. Nonlinearity, hysteresis,
 * repeatability and precision are expressed relative to the fitted output at the last step, and
 * slope and offset come from a Polynomial fit. CalcBalance turns a torque and two angles into N, Z
 * and A set values and maps six voltages to six moment values through a six-row coefficient table,
 * in one pass or by fixed iteration. It then appends relative errors and ratios.
 */
using System;

using Algorithm;

namespace ViewControl.Views
{
    public class Room505Math
    {
        #region pressure
        /// <summary>
        /// Inputs to CalcPressCalibrate, which rejects nStep outside 5 to 8, nLoad below 1 and a
        /// non-positive fDeltP; the direction comes from bisAdd, not from the sign of fDeltP.
        /// </summary>
        public struct PRESSURESENSOR_PARAMS
        {
            /// <summary>
            /// 加载还是卸载
            /// </summary>
            public bool bisAdd;
            /// <summary>
            /// 加载台阶数
            /// </summary>
            public int nStep;
            /// <summary>
            /// 每台阶加减各次数
            /// </summary>
            public int nLoad;
            /// <summary>
            /// 压力传感器量程下限，分特殊情况,一般是量程的0.01
            /// </summary>
            public float fStartPressure;
            /// <summary>
            /// 加载台阶幅值 = (压力传感器量程上限 - 量程下限) / (加载台阶数 - 1)
            /// </summary>
            public float fDeltP;
        }
        /*压力传感器计算结果结构*/
        public struct PRESSURESENSOR_RESULT
        {
            /// <summary>
            /// 传感器拟合直线的斜率，即压力传感器电压灵敏度
            /// </summary>
            public float fSlope;
            /// <summary>
            /// 传感器拟合直线的截距，压力传感器输出零位电压
            /// </summary>
            public float fZeroOffset;
            /// <summary>
            /// 非线形度
            /// </summary>
            public float fLinear;
            /// <summary>
            /// 滞后
            /// </summary>
            public float fSlow;
            /// <summary>
            /// 重复性
            /// </summary>
            public float fRepeat;
            /// <summary>
            /// 	精密度
            /// </summary>
            public float fPrecision;
        }
        /*1.   标量表室压力计量检定结果处理PRESSURESENSOR_PARAMS
          2.   变量PRESSURESENSOR_RESULT*/
        public static bool CalcPressCalibrate(float[] pData, PRESSURESENSOR_PARAMS Params,
            ref PRESSURESENSOR_RESULT Result)
        {
            /**检测参数*/
            if (pData == null || pData.Length <= 0)
            {
                // Null or empty data returns false with Result unchanged.
                return false;
            }
            // Only 5 to 8 steps are accepted because the slope below has fixed weights for just
            // those counts.
            if (Params.nStep < 5 || Params.nStep > 8
                || Params.nLoad < 1 || Params.fDeltP <= 0)
            {
                return false;
            }
            /**计算台阶数*/
            int nHalfArea = Params.nLoad * 2;
            // Each step has nLoad readings on rising passes and nLoad on falling passes, nHalfArea
            // in all, so at least nHalfArea * nStep samples are required; 5 steps with nLoad 1
            // need 10.
            int nStepNums = Params.nStep;
            /**检测数据*/
            if (pData.Length < nHalfArea * nStepNums)
            {
                return false;
            }

            /**计算台阶数压力值*/
            float[] fValue = new float[nStepNums];
            float fDelt = 0;
            // fDelt carries the direction: positive steps for loading, negative for unloading.
            if (Params.bisAdd)
            {
                fDelt = Params.fDeltP;
            }
            else
            {
                fDelt = -Params.fDeltP;
            }
            /**计算压力设定值*/
            float fSumShouldValue = 0;
            // Nominal pressures: start 0.1 and fDeltP 2 over 5 loading steps give 0.1, 2.1, 4.1,
            // 6.1, 8.1, which sum to 20.5, so fMean is 4.1.
            for (int i = 0; i < nStepNums; ++i)
            {
                fValue[i] = Params.fStartPressure + i * fDelt;
                fSumShouldValue += fValue[i];
            }
            // The last nominal pressure is a factor in the divisor of every relative result below,
            // so a zero there returns false instead of dividing by zero.
            if (fValue[nStepNums - 1] == 0)
            {
                return false;
            }

            float fMean = fSumShouldValue / nStepNums;

            /**转存每台阶的采样数据*/
            float[][] pdStepValue = new float[nStepNums][];  //保存转存的每个台阶压力值
            int index = 0;
            int nSize = pData.Length;
            // Samples arrive as passes of nStep readings that alternate direction: even passes
            // list steps 0 to nStep-1 and odd passes list them in reverse. With 5 steps, step 1
            // takes index 1 from pass 0 and index 2*5-1-1 = 8 from pass 1, so even slots of
            // pdStepValue hold rising readings and odd slots hold falling ones.
            for (int j = 0; j < nStepNums; ++j)
            {
                pdStepValue[j] = new float[nHalfArea];
                for (int i = 0; i < nHalfArea; ++i)
                {
                    if (i % 2 == 0)
                    {
                        index = i * nStepNums + j;   //特定排序
                        if (index >= nSize)
                        {
                            index = nSize - 1;
                        }
                        pdStepValue[j][i] = pData[index];
                    }
                    else
                    {
                        index = (i + 1) * nStepNums - j - 1;
                        if (index >= nSize)
                        {
                            index = nSize - 1;
                        }
                        pdStepValue[j][i] = pData[index];
                    }
                }
            }

            /**计算每段平均值*/
            float[] data1 = new float[nStepNums];
            float[] data2 = new float[nStepNums];
            float[] data = new float[nStepNums];
            float mean1 = 0;
            float mean2 = 0;
            fSumShouldValue = 0;
            // Per step, data1 averages the nLoad rising readings, data2 averages the nLoad falling
            // readings and data averages all nHalfArea, so data equals the mean of data1 and
            // data2.
            for (int i = 0; i < nStepNums; ++i)
            {
                mean1 = 0;
                mean2 = 0;
                for (int j = 0; j < nHalfArea; ++j)
                {
                    if (j % 2 == 0)
                    {
                        mean1 += pdStepValue[i][j];
                    }
                    else
                    {
                        mean2 += pdStepValue[i][j];
                    }
                }
                data1[i] = mean1 / nHalfArea * 2;  //台阶上端,加载值
                data2[i] = mean2 / nHalfArea * 2;  //下端,卸载值
                data[i] = (mean1 + mean2) / nHalfArea;  // /2的1/2
                fSumShouldValue += data[i];  //总值
            }

            float meanValue = fSumShouldValue / nStepNums;  //所有测量数据平均值

            // Least-squares slope for equally spaced steps with the signed fDelt as the spacing. The weights
            // are each step's distance from the centre, divided by their sum of squares times
            // fDelt. Even step counts use half-step weights, so 6 steps give 70 / 2 = 35 and 8
            // steps give 168 / 2 = 84.
            float inter = 0;
            if (Params.nStep == 5)
            {
                inter += 2.0f * data[4] + data[3] - data[1] - 2.0f * data[0];
                inter /= 10.0f * fDelt;
            }
            else if (Params.nStep == 6)
            {
                inter += 5.0f * data[5] + 3.0f * data[4] + 1.0f * data[3];
                inter -= 1.0f * data[2] + 3.0f * data[1] + 5.0f * data[0];
                inter /= 35 * fDelt;
            }
            else if (Params.nStep == 7)
            {
                inter += 3.0f * data[6] + 2.0f * data[5] + 1.0f * data[4];
                inter -= 1.0f * data[2] + 2.0f * data[1] + 3.0f * data[0];
                inter /= 28 * fDelt;
            }
            else if (Params.nStep == 8)
            {
                inter += 7.0f * data[7] + 5.0f * data[6] + 3.0f * data[5] + 1.0f * data[4];
                inter -= 1.0f * data[3] + 3.0f * data[2] + 5.0f * data[1] + 7.0f * data[0];
                inter /= 84 * fDelt;
            }

            // The line passes through the point (fMean, meanValue): fMean 4.1, meanValue 2.05 and
            // slope 0.5 give an intercept of 0.
            float a = meanValue - inter * fMean;  //拟合直线方程截距

            /**计算最小二乘拟合直线回归值,拟合直线求回归值*/
            float[] pregression = new float[nStepNums];
            float[] offset = new float[nStepNums];
            float[] offset1 = new float[nStepNums];
            float tempmax = 0.0f;
            float tempmax1 = 0.0f;
            // For each step this tracks the largest gap between the fitted and measured means, and
            // the largest gap between the rising and falling means.
            for (int i = 0; i < nStepNums; ++i)
            {
                /**计算每个台阶的回归值*/
                pregression[i] = a + inter * fValue[i];
                /**源数据与拟合值之差的绝对值*/
                offset[i] = Math.Abs(pregression[i] - data[i]);
                /**计算相对满度的非线性*/
                if (tempmax < offset[i])
                {
                    tempmax = offset[i];
                }
                offset1[i] = Math.Abs(data1[i] - data2[i]);
                /**计算相对满度的滞后*/
                if (tempmax1 < offset1[i])
                {
                    tempmax1 = offset1[i];
                }
            }

            // Both maxima are divided by the slope times the last nominal pressure, the fitted
            // span from zero to the last step without the intercept.
            Result.fLinear = tempmax / (inter * fValue[nStepNums - 1]);    //非线性
            Result.fSlow = tempmax1 / (inter * fValue[nStepNums - 1]);     //滞后

            /**计算重复性*/
            float max = 0.0f;
            float min = 0.0f;
            float[] x1 = new float[nStepNums];
            float[] x2 = new float[nStepNums];
            float sum1 = 0.0f;
            // Repeatability takes, per step, the spread (max minus min) of the rising readings and
            // the spread of the falling readings; with nLoad 1 every spread is zero.
            for (int i = 0; i < nStepNums; ++i)
            {
                max = pdStepValue[i][0];
                min = pdStepValue[i][0];
                for (int j = 0; j < nHalfArea; j += 2)   //只计算加上部分最大值与最小值
                {
                    if (max < pdStepValue[i][j])
                        max = pdStepValue[i][j];
                    if (min > pdStepValue[i][j])
                        min = pdStepValue[i][j];
                }
                x1[i] = max - min;   //每个台阶上升的差
                sum1 += x1[i];

                max = pdStepValue[i][1];
                min = pdStepValue[i][1];
                for (int j = 1; j < nHalfArea; j += 2)   //只计算卸载部分最大值与最小值
                {
                    if (max < pdStepValue[i][j])
                        max = pdStepValue[i][j];
                    if (min > pdStepValue[i][j])
                        min = pdStepValue[i][j];
                }
                x2[i] = max - min;   //每个台阶下降的差
                sum1 += x2[i];
            }
            // sum1 holds 2 * nStep spreads, so halving it and dividing by nStep gives their
            // average.
            float sumMax = sum1 / 2.0f;

            float mean = sumMax / nStepNums;  /**平均重复性误差*/

            Result.fRepeat = 3.0f * mean / 1.69f / (inter * fValue[nStepNums - 1]);   //百分比结果

            /**计算精密度*/
            float[] fg = new float[nStepNums];
            float delt = 0.0f;
            float delt1 = 0.0f;
            // Precision looks for the largest signed amount by which the fit exceeds the larger of
            // a step's rising and falling means. The first step seeds the maximum, so a negative
            // value is kept when every step lies above the fit.
            for (int i = 0; i < nStepNums; ++i)
            {
                delt = data1[i] >= data2[i] ? data1[i] : data2[i];  //每个台阶上升和下降的最大值
                fg[i] = pregression[i] - delt;
                if (i == 0)
                {
                    delt1 = fg[i];
                }
                else
                {
                    if (delt1 < fg[i])
                    {
                        delt1 = fg[i];
                    }
                }
            }
            // Adds the same scaled spread used in fRepeat, then divides by the same fitted span.
            Result.fPrecision = (delt1 + 3 * mean / 1.69f) / (inter * fValue[nStepNums - 1]);               /**精密度*/
            /**拟合灵敏度、输出电压基值*/
            Polynomial fit = new Polynomial(1);
            fit.SetData(fValue, data, nStepNums);
            fit = fit.GetPoly();
            Result.fSlope = (float)fit.m_coefficient[1];
            Result.fZeroOffset = (float)fit.m_coefficient[0];

            return true;
        }
        #endregion 压力 

        #region 质量平衡

        /// <summary>
        /// 计算测量结果
        /// </summary>
        /// <param name="bisExpose">TRUE表示裸考试验，FALSE表示屏蔽试验</param>
        /// <param name="VB">10V电源相应通道的电压输出值，有6个数</param>
        /// <param name="BfCoeT">变换矩阵</param>
        /// <param name="N0">试验时所使用的力矩值</param>
        /// <param name="alpha">电压表采样倾角</param>
        /// <param name="gama">电压表采样方位角</param>
        /// <param name="pOut">计算得到的结果，有15个输出值</param>
        /// <param name="nCycleTimes">迭代次数</param>
        public static void CalcBalance(bool bisExpose, float[] VB, float[][] BfCoeT, float N0, float alpha, float gama, ref float[] pOut, int nCycleTimes = 30)
        {
            // CalcNZA fills the three set values from the torque and angles; they go to
            // pOut[0..2].
            float N = 0;
            float Z = 0;
            float A = 0;
            CalcNZA(N0, alpha, gama, ref N, ref Z, ref A);

            float[] tmpOut = new float[6];//各不平衡力矩值

            // Both paths write six moment values into tmpOut. If their input checks fail, tmpOut
            // stays zero, giving zeros in pOut[3..8] and pOut[12..14], and -1 in pOut[9..11]
            // wherever the set value is non-zero.
            if (bisExpose)
            {
                CalcExpose(VB, BfCoeT, ref tmpOut);
            }
            else
            {
                CalcHide(nCycleTimes, VB, BfCoeT, ref tmpOut);
            }

            pOut[0] = N; /*N向的设定值*/
            pOut[1] = Z; /*Z向的设定值*/
            pOut[2] = A; /*A向的设定值*/
            // pOut needs room for 15 values, and the moments land at indices 3 to 8.
            Array.Copy(tmpOut, 0, pOut, 3, 6);
            // Relative errors of the N, Z and A moments (indices 3, 5 and 7) against their set
            // values, with 0 for a zero set value: a set value of 10 and a moment of 10.2 give
            // 0.02.
            pOut[9] = pOut[0] == 0 ? 0 : (pOut[3] - pOut[0]) / pOut[0];
            pOut[10] = pOut[1] == 0 ? 0 : (pOut[5] - pOut[1]) / pOut[1];
            pOut[11] = pOut[2] == 0 ? 0 : (pOut[7] - pOut[2]) / pOut[2];
            // Each ratio divides the following moment by the N, Z or A moment (index 4 by 3, 6 by
            // 5, 8 by 7), again with 0 when the divisor is zero.
            pOut[12] = pOut[3] == 0 ? 0 : pOut[4] / pOut[3];              /*N向的重复性（百分比）*/
            pOut[13] = pOut[5] == 0 ? 0 : pOut[6] / pOut[5];                      /*Z向的重复性（百分比）*/
            pOut[14] = pOut[7] == 0 ? 0 : pOut[8] / pOut[7];             /*A向的重复性（百分比）*/
        }

        /// <summary>
        /// 裸考试验
        /// </summary>
        private static void CalcExpose(float[] VB, float[][] BfCoeT, ref float[] pOut)
        {
            // Fewer than 6 voltages, 6 rows, 28 coefficients in row 0 or 6 outputs leaves pOut
            // unchanged; only row 0's length is checked.
            if (VB.Length < 6 || BfCoeT.Length < 6
                || BfCoeT[0].Length < 28 || pOut.Length < 6)
            {
                return;
            }
            // Pairs of voltages combine into six channel terms: channels 0 and 1 as a difference
            // and a negated sum, channels 2 and 3 as a difference and a sum, and channels 4 and 5
            // used directly.
            float VBNC = VB[0] - VB[1];
            float VBNG = -VB[0] - VB[1];
            float VBZC = VB[2] - VB[3];
            float VBZG = VB[2] + VB[3];
            float VBAC = VB[4];
            float VBAG = VB[5];
            float[] VB1 = new float[27];
            float[] VB2 = new float[6] { VBNC, VBNG, VBZC, VBZG, VBAC, VBAG };

            // VB1 holds 27 terms: each channel term and its square at 2i and 2i+1 (indices 0 to
            // 11), then the 15 products of distinct pairs at indices 12 to 26, so 12 + 15 = 27.
            for (int i = 0; i < 6; ++i)
            {
                VB1[2 * i] = VB2[i];
                VB1[2 * i + 1] = VB2[i] * VB2[i];
            }
            int m = 12;

            for (int k = 0; k < 5; ++k)
            {
                for (int j = k + 1; j < 6; ++j)
                {
                    VB1[m] = VB2[k] * VB2[j];
                    ++m;
                }
            }
            // Each output is seeded with its own linear term, and the loop adds all 27 terms
            // weighted by its row from column 1 on, so column 0 is never read. The later
            // subtraction removes that linear term once, so the net result is the plain 27-term
            // weighted sum. For example, row 4 uses column 9, which pairs with VB1[8], VBAC.
            pOut[4] = VBAC * BfCoeT[4][9];
            pOut[0] = VBNC * BfCoeT[0][1];
            pOut[2] = VBZC * BfCoeT[2][5];
            pOut[1] = VBNG * BfCoeT[1][3];
            pOut[3] = VBZG * BfCoeT[3][7];
            pOut[5] = VBAG * BfCoeT[5][11];
            for (int i = 0; i < 27; ++i)
            {
                pOut[4] += BfCoeT[4][i + 1] * VB1[i];
                pOut[0] += BfCoeT[0][i + 1] * VB1[i];
                pOut[2] += BfCoeT[2][i + 1] * VB1[i];
                pOut[1] += BfCoeT[1][i + 1] * VB1[i];
                pOut[3] += BfCoeT[3][i + 1] * VB1[i];
                pOut[5] += BfCoeT[5][i + 1] * VB1[i];
            }
            pOut[4] -= BfCoeT[4][8 + 1] * VB1[8];
            pOut[0] -= BfCoeT[0][0 + 1] * VB1[0];
            pOut[2] -= BfCoeT[2][4 + 1] * VB1[4];
            pOut[1] -= BfCoeT[1][2 + 1] * VB1[2];
            pOut[3] -= BfCoeT[3][6 + 1] * VB1[6];
            pOut[5] -= BfCoeT[5][10 + 1] * VB1[10];
        }

        /// <summary>
        /// 屏蔽试验
        /// </summary>
        private static void CalcHide(int nCycleTimes, float[] VB, float[][] BfCoeT, ref float[] pOut)
        {
            // Same checks as CalcExpose plus at least one cycle; failing any of them leaves pOut
            // unchanged.
            if (nCycleTimes < 1 || VB.Length < 6 || BfCoeT.Length < 6
                || BfCoeT[0].Length < 28 || pOut.Length < 6)
            {
                return;
            }

            // First estimates: each channel term times its own linear coefficient, in the same
            // columns CalcExpose uses.
            float VBNC = (VB[0] - VB[1]) * BfCoeT[0][1];
            float VBNG = -(VB[0] + VB[1]) * BfCoeT[1][3];
            float VBZC = (VB[2] - VB[3]) * BfCoeT[2][5];
            float VBZG = (VB[2] + VB[3]) * BfCoeT[3][7];
            float VBAC = VB[4] * BfCoeT[4][9];
            float VBAG = VB[5] * BfCoeT[5][11];
            // The lowercase copies freeze the first estimates so every cycle restarts from them,
            // while the uppercase variables carry the latest estimates.
            float vbnc = VBNC;
            float vbng = VBNG;
            float vbzc = VBZC;
            float vbzg = VBZG;
            float vbac = VBAC;
            float vbag = VBAG;
            float[] VB1 = new float[27];
            float[] VB2 = new float[6];

            int m = 0;
            // Each of the nCycleTimes passes (30 by default from CalcBalance) sets each output to
            // its first estimate plus the 27-term weighted sum of the current estimates, minus
            // that row's own linear term. The outputs then become the next estimates, and no
            // convergence test stops the loop early.
            for (int n = 0; n < nCycleTimes; ++n)
            {
                pOut[4] = vbac;
                pOut[0] = vbnc;
                pOut[2] = vbzc;
                pOut[1] = vbng;
                pOut[3] = vbzg;
                pOut[5] = vbag;
                VB2[0] = VBNC;
                VB2[1] = VBNG;
                VB2[2] = VBZC;
                VB2[3] = VBZG;
                VB2[4] = VBAC;
                VB2[5] = VBAG;

                for (int i = 0; i < 6; ++i)
                {
                    VB1[2 * i] = VB2[i];
                    VB1[2 * i + 1] = VB2[i] * VB2[i];
                }
                m = 12;
                for (int k = 0; k < 5; ++k)
                {
                    for (int j = k + 1; j < 6; ++j)
                    {
                        VB1[m] = VB2[k] * VB2[j];
                        ++m;
                    }
                }

                for (int i = 0; i < 27; ++i)
                {
                    pOut[4] += BfCoeT[4][i + 1] * VB1[i];
                    pOut[0] += BfCoeT[0][i + 1] * VB1[i];
                    pOut[2] += BfCoeT[2][i + 1] * VB1[i];
                    pOut[1] += BfCoeT[1][i + 1] * VB1[i];
                    pOut[3] += BfCoeT[3][i + 1] * VB1[i];
                    pOut[5] += BfCoeT[5][i + 1] * VB1[i];
                }
                pOut[4] -= BfCoeT[4][8 + 1] * VB1[8];
                pOut[0] -= BfCoeT[0][0 + 1] * VB1[0];
                pOut[2] -= BfCoeT[2][4 + 1] * VB1[4];
                pOut[1] -= BfCoeT[1][2 + 1] * VB1[2];
                pOut[3] -= BfCoeT[3][6 + 1] * VB1[6];
                pOut[5] -= BfCoeT[5][10 + 1] * VB1[10];
                VBAC = pOut[4];
                VBNC = pOut[0];
                VBZC = pOut[2];
                VBNG = pOut[1];
                VBZG = pOut[3];
                VBAG = pOut[5];
            }
        }

        /// <summary>
        /// 转换成N, Z, A
        /// </summary>
        /// <param name="N0">质量沉（力矩值）</param>
        /// <param name="alpha">倾（度）。传感器表面与垂直方向（铅垂线）的夹角，即力矩与水平方向的夹角</param>
        /// <param name="gama">方位角,该传感器引线与正北方夹角，顺时针为正，逆时针为负</param>
        /// <param name="N">返回设定N向值</param>
        /// <param name="Z">返回设定Z向值</param>
        /// <param name="A">返回设定A向值</param>
        private static void CalcNZA(float N0, float alpha, float gama, ref float N, ref float Z, ref float A)
        { 
            // Angles are given in degrees and converted to radians. With alpha 0 and gama 90, N is
            // about 0, Z equals N0 and A is 0; with alpha 90, all of N0 goes to A.
            N = (float)(-N0 * Math.Cos(alpha * Math.PI / 180) * Math.Cos(gama * Math.PI / 180));
            Z = (float)(N0 * Math.Cos(alpha * Math.PI / 180) * Math.Sin(gama * Math.PI / 180));
            A = (float)(N0 * Math.Sin(alpha * Math.PI / 180));
        }
        #endregion 
    }

}
