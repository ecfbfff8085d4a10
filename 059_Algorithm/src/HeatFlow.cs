/*
 * Turns a sampled voltage trace, in place, into a heat-flow curve. Each output point is a weighted
 * sum of all earlier sample-to-sample differences, with weights that fall off by the square root
 * of elapsed time. The sum is scaled by a coefficient built from pck, alpha and voltage, and the
 * whole result is finally multiplied by 1e-7. When the sample rate is above the resample rate,
 * only every nScale-th point is computed and the gaps between them are filled linearly. Progress
 * goes out through ScheduleEvent, and m_bStopCal is checked once per point; setting it cancels the
 * run and returns false.
 */
using System;

namespace Algorithm

{
    public class HeatFlow
    {
        /// <summary>
        /// Progress callback that receives (total samples, samples done); it may be left null.
        /// </summary>
        public Action<int, int> ScheduleEvent;
        /// <summary>
        /// Reports (100, 100) on each early rejection, so a progress listener sees the run as
        /// finished.
        /// </summary>
        private void NotifyComplete()  
        {  
            if (ScheduleEvent != null)  
            {  
                ScheduleEvent(100, 100);
            }  
        }
        public bool CalcHeatFlow(float[] MetalVolt, int n, float pck, float alpha, float voltage, float SampleFrequency = 1000000, float ReSampleFreq = 100000)
        {
            if (MetalVolt == null || alpha < 1e-6f || voltage < 1e-6f || SampleFrequency < 1e-6f || ReSampleFreq < 1e-6f)
            {
                NotifyComplete();
                return false;
            }
            if (SampleFrequency < ReSampleFreq)
            {
                NotifyComplete();
                return false;
            }
            // Decimation factor, truncated; a 1 MHz sample rate and a 100 kHz resample rate give
            // 10.
            int nScale = (int)(SampleFrequency / ReSampleFreq);
            // The input must hold at least two full blocks.
            if (nScale * 2 > n)
            {
                NotifyComplete();
                return false;
            }
            double pi = (4.0 * Math.Atan(1.0));
            // Equals 2·pck/(√π·alpha·voltage).
            double dCoef = 2.0 * pck * Math.Sqrt(1 / pi) / alpha / voltage; // 差分系数
            if (nScale < 1)
            {
                NotifyComplete();
                return false;
            }

            int nScalePoint;
            int nTempCount;
            int iPoint;
            float Slope;
            double Dt;
            double[] dif_metal;
            double[] Dx;
            double[] U;
            double index;

            if (1 == nScale)
            {
                m_nDealCount = 0;
                // Time step, in seconds, between the points being computed.
                index = 1.0 / SampleFrequency;
                dif_metal = new double[n];
                Dx = new double[n];

                //金属原始信号差分
                dif_metal[0] = 0.0;
                for (iPoint = 1; iPoint < n; iPoint++)
                {
                    dif_metal[iPoint] = MetalVolt[iPoint] - MetalVolt[iPoint - 1];
                }

                //不取第0个分量
                Dx[0] = 0.0;
                for (iPoint = 1; iPoint < n; iPoint++)
                {
                    // Dx[1] = √dt is the smallest divisor, so the most recent difference gets the
                    // largest weight.
                    Dx[iPoint] = Math.Sqrt(iPoint * index) + Math.Sqrt((iPoint - 1) * index);
                }

                // All differences were already taken from the original samples, so overwriting
                // MetalVolt from here on does not change the inputs the sums still need.
                MetalVolt[0] = 0.0f;
                for (iPoint = 1; iPoint < n; iPoint++)
                {
                    if (m_bStopCal)
                    {
                        break;
                    }
                    Dt = 0.0;
                    for (int j = 0; j < iPoint; j++)
                    {
                        // For point 2 the sum is Dt = d1/Dx[2] + d2/Dx[1]: each difference is
                        // paired with the time span that has passed since it.
                        Dt += dif_metal[j + 1] / Dx[iPoint - j];  // 计算公式
                    }
                    MetalVolt[iPoint] = (float)(dCoef * Dt);
                    m_nDealCount = iPoint;

                    if (null != ScheduleEvent)
                    {
                        ScheduleEvent(n, iPoint + 1);
                    }
                }

                dif_metal = null;
                Dx = null;
            }
            else
            {
                nScalePoint = (MetalVolt.Length - 1) / nScale + 1;
                if (nScalePoint <= 1)
                {
                    NotifyComplete();
                    return false;
                }
                m_nDealCount = 0;
                // Samples left past the last full block; e.g. Length 1005, factor 10 gives 101
                // points and a tail of 4.
                nTempCount = MetalVolt.Length - (nScalePoint - 1) * nScale - 1;
                index = nScale / SampleFrequency;
                dif_metal = new double[nScalePoint];
                U = new double[nScalePoint];

                //金属原始信号差分
                dif_metal[0] = 0.0;
                for (iPoint = 1; iPoint < nScalePoint; iPoint++)
                {
                    // Differences use only the samples at block starts, for example indices 0, 10
                    // and 20 for a factor of 10.
                    dif_metal[iPoint] = MetalVolt[iPoint * nScale] - MetalVolt[(iPoint - 1) * nScale];
                }

                //U(1)=0
                U[0] = 0.0;
                for (iPoint = 1; iPoint < nScalePoint; iPoint++)
                {
                    U[iPoint] = Math.Sqrt(iPoint * index) + Math.Sqrt((iPoint - 1) * index);
                }

                MetalVolt[0] = 0.0f;
                for (iPoint = 1; iPoint < nScalePoint; iPoint++)
                {
                    if (m_bStopCal)
                    {
                        break;
                    }
                    Dt = 0.0;
                    for (int j = 0; j < iPoint; j++)
                    {
                        Dt += dif_metal[j + 1] / U[iPoint - j];  // 计算公式
                    }
                    MetalVolt[iPoint * nScale] = (float)(dCoef * Dt);

                    //计算扩展好的原始信号
                    Slope = (MetalVolt[iPoint * nScale] - MetalVolt[(iPoint - 1) * nScale]) / nScale;
                    for (int x = 1; x <= nScale - 1; x++)
                    {
                        MetalVolt[(iPoint - 1) * nScale + x] = MetalVolt[(iPoint - 1) * nScale] + x * Slope;
                    }
                    // Samples past the last block take the newest value. On every pass except the
                    // last, these writes fall inside the next block's gap and are overwritten by
                    // its interpolation.
                    if (nTempCount > 0)
                    {
                        for (int y = 1; y <= nTempCount; y++)
                        {
                            MetalVolt[iPoint * nScale + y] = MetalVolt[iPoint * nScale];
                        }
                    }
                    // The tail is counted as done, so on the last point the reported count reaches
                    // MetalVolt.Length.
                    m_nDealCount = iPoint * nScale + nTempCount;

                    if (null != ScheduleEvent)
                    {
                        ScheduleEvent(n, iPoint * nScale + nTempCount + 1);
                    }
                }

                dif_metal = null;
                U = null;
            }

            // A cancelled run skips the final scaling, so the points already written are left
            // unscaled.
            if (m_bStopCal)
            {
                return false;
            }
            for (iPoint = 0; iPoint < MetalVolt.Length; iPoint++)
            {
                MetalVolt[iPoint] *= 1e-7f;
            }
            return true;
        }

        /// <summary>
        /// Set by the caller to stop a run; nothing here clears it, so it must be reset before the
        /// next run.
        /// </summary>
        public bool m_bStopCal = false;      // 是否取消计算
        /// <summary>
        /// Index of the last sample written, for callers that poll progress.
        /// </summary>
        public int m_nDealCount ;
    }

}
