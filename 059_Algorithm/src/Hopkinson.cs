/*
 * Turns three equally long sampled waves into three kinds of per-sample series, each in three
 * variants, plus one cumulative series. It also measures how far the three waves fail to cancel.
 * DataAnalyse checks the input, drops earlier results and allocates arrays sized to the input. It
 * then fills the direct series and builds the others by integrating with DH_Integral and scaling.
 * The results live in instance fields, so DataAnalyse must run before GetAnalysedData,
 * GetEnergyData or GetXData, which only copy them out. CalcNorm keeps no state.
 */
using System;

namespace Algorithm
{
    /// <summary>
    /// 霍普金森杆数据分析接口类
    /// </summary>
    public class Hopkinson
    {
        /// <summary>
        /// Set only after DataAnalyse's length checks pass; the getters and DH_Integral read it as
        /// the sample count.
        /// </summary>
        private int m_nMinLenth;//波形数据长度
        private float m_fSampleFreq;//波形采样频率

        /// <summary>
        /// Each jagged field holds VARIETYNUM rows of m_nMinLenth values, one row per variant
        /// filled in DataAnalyse.
        /// </summary>
        private float[][] m_pYingBianLv;//应变率数据

        private float[][] m_pYingBian;//应变数据

        private float[][] m_pYingLi;//应力数据

        private float[] m_pEnergy;//能量吸收密度

        #region 求误差

        /// <summary>
        /// 求方差
        /// </summary>
        /// <param name="pIdata">入射波数据</param>
        /// <param name="pRdata">反射波数据</param>
        /// <param name="pTdata">透射波数据</param>
        /// <returns>方差</returns>
        public float CalcNorm(Single[] pIdata, Single[] pRdata, Single[] pTdata)
        {
            int i = 0;
            int nDataNum = 0;
            Single[] pfRerr = null;
            Single fAverage = 0;
            Single fNorm = 0;

            //声明入参失效
            if ((null == pIdata) || (pRdata == null) || (pTdata == null))
                return 0;

            nDataNum = pIdata.Length;

            //声明参数失效
            if ((nDataNum != pRdata.Length) || (pRdata.Length != pTdata.Length) || (pTdata.Length != nDataNum))
                return 0;

            //计算各数据差
            pfRerr = new Single[nDataNum];

            fAverage = 0;
            // Returns the standard deviation of T - I - R: the mean error is removed, then the
            // root mean square is taken. Example: I=[1,1], R=[0,0], T=[1,3] gives errors [0,2],
            // mean 1, residuals [-1,1], result sqrt(2/2)=1.
            for (i = 0; i < nDataNum; i++)
            {
                // T - I - R is the force-balance error at each sample. Balanced waves give 0.
                pfRerr[i] = pTdata[i] - pIdata[i] - pRdata[i];
                fAverage += pfRerr[i];
            }

            // With empty arrays nDataNum is 0, so the float divisions yield NaN and NaN is
            // returned.
            fAverage /= nDataNum;
            fNorm = 0;
            for (i = 0; i < nDataNum; i++)
            {
                pfRerr[i] -= fAverage;
                fNorm += pfRerr[i] * pfRerr[i];
            }

            pfRerr = null;

            return (Single)Math.Sqrt(fNorm / nDataNum);
        }

        #endregion

        public const int VARIETYNUM = 3;//应变/力/应变率--->种类数

        /// <summary>
        /// 霍普金森杆主分析函数
        /// </summary>
        /// <param name="fSampleFreq">采样频率</param>
        /// <param name="CHKParams">试验参数,参见HopkinsonInfo</param>
        /// <param name="pIdata">入射波数据</param>
        /// <param name="pRdata">反射波数据</param>
        /// <param name="pTdata">透射波数据</param>
        /// <returns></returns>
        public bool DataAnalyse(Single fSampleFreq, HopkinsonInfo CHKParams, Single[] pIdata, Single[] pRdata, Single[] pTdata)
        {
            // Releasing first means a call that fails the checks leaves the arrays null, so
            // GetAnalysedData and GetEnergyData then return false.
            DataRelease();//释放空间

            //参数据异常
            if ((pIdata == null) || (pRdata == null) || (pTdata == null))
                return false;

            //解析度异常
            int i = 0;

            int nLen1 = pIdata.Length;
            int nLen2 = pRdata.Length;
            int nLen3 = pTdata.Length;

            if ((nLen1 != nLen2) || (nLen2 != nLen3) || (nLen3 != nLen1))
                return false;

            m_fSampleFreq = fSampleFreq;

            //以数据长度为基准(nLen1)
            m_nMinLenth = pIdata.Length;

            DataAllocate();//申请空间

            //开始计算
            Single fSampleArearate = -2 * CHKParams.fWaveSpeed / CHKParams.fSampleThickness;
            // Row 2 is the average of rows 0 and 1 for both strain rate and stress, which is why
            // the halved coefficients exist. For example, (-2c/L*R + 2c/L*(I-T))/2 = c/L*(I-T-R).
            Single fTemp = CHKParams.fHaulmArea / CHKParams.fSampleArea0 * CHKParams.fStrainElasticity;
            Single fSampleArearate2 = -fSampleArearate / 2;
            Single fTemp2 = fTemp / 2;

            // Factor for the energy row, applied only after integration: inner bar area times
            // modulus times the square root of modulus over density.
            Single fEnergyTemp = CHKParams.fInHaulmArea * CHKParams.fTanXingMoLiang * (Single)Math.Sqrt(CHKParams.fTanXingMoLiang / CHKParams.fDensity);
            
            float[] pErr = new float[m_nMinLenth];

            float[] pYingBianTemp = new float[m_nMinLenth];
            float[] pEnergyTemp = new float[m_nMinLenth];

            //数据计算
            for (i = 0; i < m_nMinLenth; i++)
            {
                m_pYingBianLv[0][i] = fSampleArearate * pRdata[i];
                m_pYingLi[0][i] = fTemp * (pIdata[i] + pRdata[i]);

                // Kept as an array because row 1 of m_pYingBian integrates the same difference.
                pErr[i] = pIdata[i] - pTdata[i];
                m_pYingBianLv[1][i] = -fSampleArearate * pErr[i];
                m_pYingLi[1][i] = fTemp * pTdata[i];

                pYingBianTemp[i] = pIdata[i] - pTdata[i] - pRdata[i];//应变计算 = PI(N)-PT(N)-PR(N)
                m_pYingBianLv[2][i] = fSampleArearate2 * pYingBianTemp[i];//应变率计算
                m_pYingLi[2][i] = fTemp2 * (pIdata[i] + pRdata[i] + pTdata[i]);

                // The 1e-12 scaling is applied to the squared samples before integration.
                pEnergyTemp[i] = (pIdata[i] * pIdata[i] - pRdata[i] * pRdata[i]) * 1e-12f;
            }

            // Integration is linear, so integrating the unscaled differences and scaling in the
            // next loop gives the same result as scaling first. Each strain row uses the factor of
            // its strain-rate row.
            DH_Integral(pRdata, m_pYingBian[0]);
            DH_Integral(pErr, m_pYingBian[1]);
            DH_Integral(pYingBianTemp, m_pYingBian[2]);
            DH_Integral(pEnergyTemp, m_pEnergy);

            for (i = 0; i < m_nMinLenth; i++)
            {
                m_pYingBian[0][i] *= fSampleArearate;
                m_pYingBian[1][i] *= -fSampleArearate;
                m_pYingBian[2][i] *= fSampleArearate2;

                m_pEnergy[i] *= fEnergyTemp;
            }

            return true;
        }

        /// <summary>
        /// 获取解析完毕的应变/应力/应变率数据
        /// </summary>
        /// <param name="fYingBianLv">应变率数据</param>
        /// <param name="fYingBian">应变数据</param>
        /// <param name="fYingLi">应力数据</param>
        /// <returns>成功/失败</returns>
        public bool GetAnalysedData(Single[][] fYingBianLv,
                                    Single[][] fYingBian,
                                    Single[][] fYingLi)
        {
            //对象异常
            if (m_nMinLenth <= 0 || m_pYingBianLv == null || m_pYingBian == null || null == m_pYingLi)
                return false;

            // Caller arrays must already hold VARIETYNUM rows of at least m_nMinLenth values.
            // Values are copied, so a later DataAnalyse leaves them unchanged.
            for (int i = 0; i < VARIETYNUM; i++)
            {
                for (int j = 0; j < m_nMinLenth; j++)
                {
                    fYingBianLv[i][j] = m_pYingBianLv[i][j];
                    fYingBian[i][j] = m_pYingBian[i][j];
                    fYingLi[i][j] = m_pYingLi[i][j];
                }
            }

            return true;
        }

        /// <summary>
        /// 获取能量吸收密度数据
        /// </summary>
        /// <param name="pEnergy">能量吸收密度数据</param>
        /// <returns>成功/失败</returns>
        public bool GetEnergyData(Single[] pEnergy)
        {
            //声明参数失效
            if (m_nMinLenth <= 0 || null == m_pEnergy)
                return false;

            //获取
            for (int i = 0; i < m_nMinLenth; i++)
                pEnergy[i] = m_pEnergy[i];

            return true;
        }

        /// <summary>
        /// 获取时间轴数据
        /// </summary>
        /// <param name="fXdata">时间轴数据</param>
        /// <returns>成功/失败</returns>
        public bool GetXData(Single[] fXdata)
        {
            //参数异常
            if (m_nMinLenth <= 0)
                return false;

            // Index divided by frequency, times 1e6. With fSampleFreq 1e6, sample 5 maps to 5;
            // with 2e6, it maps to 2.5.
            for (int i = 0; i < m_nMinLenth; i++)
                fXdata[i] = i / m_fSampleFreq * 1e+06f;

            return true;
        }

        #region 辅助函数实现

        /// <summary>
        /// 数据积分
        /// </summary>
        /// <param name="pInData">输入数据(波)</param>
        /// <param name="pOutData">积分后数据(波)</param>
        private void DH_Integral(float[] pInData, float[] pOutData)
        {
            //数据异常
            int i = 0;

            float fFreq = 0;
            int nDataNum = m_nMinLenth;

            float f1 = 0;
            float f2 = 0;

            // Zero length leaves the output untouched; DataAnalyse reaches this with empty input
            // and still returns true.
            if (nDataNum <= 0)
                return;

            //零点对齐
            for (int n = 0; n < nDataNum; n++)
                pOutData[n] = 0;
            // The output starts at 0, so each integral is measured from the first sample.
            f1 = pInData[0];

            fFreq = m_fSampleFreq * 2;

            // Trapezoid rule with step 1/m_fSampleFreq, which is why the sum of neighbours is
            // divided by twice the frequency. Example: frequency 1000, input [2,4,6] gives [0,
            // 0.003, 0.008].
            for (int n = 1; n < nDataNum; ++n)//[IN][OUT]
            {
                f2 = pInData[n]; 
                pOutData[n] = pOutData[n - 1] + (f1 + f2) / fFreq;
                f1 = f2;
            }
        }

        /// <summary>
        /// 释放内部数据空间
        /// </summary>
        private void DataRelease()
        {
            m_pYingBianLv = null;
            m_pYingBian = null;
            m_pYingLi = null;

            m_pEnergy = null;
        }

        /// <summary>
        /// 申请内部数据用于存放输出参数
        /// </summary>
        private void DataAllocate()
        {
            // Arrays are rebuilt on every analysis, so their size always follows the latest input
            // length.
            m_pYingBianLv = new float[VARIETYNUM][];
            m_pYingBian = new float[VARIETYNUM][];
            m_pYingLi = new float[VARIETYNUM][];

            int i = 0;

            //为最小长度分配空间
            for (i = 0; i < VARIETYNUM; i++)
            {
                m_pYingBianLv[i] = new float[m_nMinLenth];
                m_pYingBian[i] = new float[m_nMinLenth];
                m_pYingLi[i] = new float[m_nMinLenth];
            }

            m_pEnergy = new float[m_nMinLenth];
        }

        #endregion
    }
}
