/*
 * Turns rainflow cycle ranges and means into histograms and declares native entry points from
 * RainFlow.dll. Callers set bin counts and limits, then call PrepareCal to size and zero the
 * buffers. They then pass blocks either to CalcOneDimensionResult, which keeps separate range and
 * mean counts with probabilities, or to CalcTwoDimensionResult, which counts range-mean pairs in
 * nStatNum. Both kinds of count accumulate until PrepareCal runs again.
 */
using System;
using System.Runtime.InteropServices;

namespace Algorithm
{    
    public class RainFlow
    {
        private float m_fltRangeMax;
        private float m_fltRangeMin;
        public int m_MagBinCount;
        private float m_fltAveMax;
        private float m_fltAveMin;
        public int m_AveBinCount;
        /// <summary>
        /// Per-bin results: pTime holds counts, pProb holds fractions of all values seen, and
        /// pProbPer holds the same in percent. Mag arrays follow the range bins and Ave arrays the
        /// mean bins.
        /// </summary>
        public float[] pTimeMag, pTimeAve, pProbPerMag, pProbPerAve, pProbMag, pProbAve;
        public int[][] nStatNum;
        private int m_TotalDataCount;
        [DllImport("RainFlow.dll", CallingConvention = CallingConvention.Cdecl,
        CharSet = CharSet.Ansi, EntryPoint = "InitRainFlowInfo")]
        public static extern void InitRainFlowInfo(bool bRainFlow);

        [DllImport("RainFlow.dll", CallingConvention = CallingConvention.Cdecl,
        CharSet = CharSet.Ansi, EntryPoint = "CalcRainFlowOrSimplify")]
        public static extern int CalcRainFlowOrSimplify(int nDataCount, float[] fltSrcData, float[] fltStrainRange, float[] fltStrainAve);


        [DllImport("RainFlow.dll", CallingConvention = CallingConvention.Cdecl,
        CharSet = CharSet.Ansi, EntryPoint = "CalcDHRainFlow")]
        public static extern int CalcDHRainFlow(int nDataCount, float[] fltSrcData, bool bLast, float[] fltStrainRange, float[] fltStrainAve, ref int nStrainCOunt, float[] fltLeftData);



        void ClearData(ref float[] data)
        {
            if (data != null&&data.Length>0)
                Array.Clear(data, 0, data.Length);
        }

        /// <summary>
        /// Allocates a new zeroed array only when the buffer is missing or its length differs; a
        /// buffer of the right size is reused, which is why PrepareCal clears afterwards.
        /// </summary>
        void CheckBuffer(ref float[] data,int dataCount)
        {
            if (data == null||(data.Length!=dataCount))
                data = new float[dataCount];
        }
        public void PrepareCal()
        {
            // If either bin count is below one, nothing is reset or resized, so earlier counts and
            // the running total survive.
            if (m_MagBinCount >= 1 && m_AveBinCount >= 1)
            {
                // Restarting the total along with the clears below begins a new accumulation;
                // without it, new counts would be divided by values from earlier runs.
                m_TotalDataCount = 0;

                CheckBuffer(ref pTimeMag, m_MagBinCount);
                CheckBuffer(ref pTimeAve, m_AveBinCount);
                CheckBuffer(ref pProbPerMag, m_MagBinCount);
                CheckBuffer(ref pProbPerAve, m_AveBinCount);
                CheckBuffer(ref pProbMag, m_MagBinCount);
                CheckBuffer(ref pProbAve, m_AveBinCount);

                if (nStatNum == null || nStatNum.Length != m_MagBinCount || nStatNum[0].Length != m_AveBinCount)
                {
                    nStatNum = new int[m_MagBinCount][];

                    for (int i = 0; i < m_MagBinCount; i++)
                        nStatNum[i] = new int[m_AveBinCount];
                }               

                ClearData();
            }
        }

        void ClearData()
        {
            if (nStatNum != null)
            {
                for (int i = 0; i < nStatNum.Length; i++)
                {
                    int[] data = nStatNum[i];

                    if (data != null && data.Length > 0)
                        Array.Clear(data, 0, data.Length);
                }
            }         
            ClearData(ref pTimeMag);  ClearData(ref pTimeAve);
            ClearData(ref pProbPerMag); ClearData(ref pProbPerAve);
            ClearData(ref pProbMag); ClearData(ref pProbAve);
        }

        /// <summary>
        /// Bin counts resize the buffers only when PrepareCal runs next; each calculation reads the
        /// range and mean limits directly.
        /// </summary>
        public void SetMagBinCount(int count)
        {
            m_MagBinCount = count;
        }
        public void SetAveBinCount(int count)
        {
            m_AveBinCount = count;
        }
        public void SetRangeMax(float max)
        {
            m_fltRangeMax = max;
        }
        public void SetRangeMin(float min)
        {
            m_fltRangeMin = min;
        }

        public void SetAveMax(float max)
        {
            m_fltAveMax = max;
        }

        public void SetAveMin(float min)
        {
            m_fltAveMin = min;
        }
        /// <summary>
        /// Each array must hold at least nDataCount values; only the first nDataCount are binned.
        /// </summary>
        public void CalcOneDimensionResult(int nDataCount, float[]  m_pMagData, float[] m_pAveData)
        {
          
            // A non-positive count, a bin count below one or an empty array returns before the
            // total changes, so rejected blocks leave the probabilities untouched.
            if (!(nDataCount <= 0 || m_MagBinCount < 1 || m_pMagData.Length == 0
                || m_AveBinCount < 1 || (m_pAveData.Length == 0)))
            {
                // Added once for both histograms, since each block supplies the same number of
                // range and mean values.
                m_TotalDataCount += nDataCount;
                CalcOneDimensionStatData(m_pMagData, nDataCount, m_MagBinCount, m_fltRangeMax, m_fltRangeMin, ref pTimeMag, ref pProbMag, ref pProbPerMag);
            }
            else
                return;
            
            CalcOneDimensionStatData(m_pAveData, nDataCount, m_AveBinCount, m_fltAveMax, m_fltAveMin, ref pTimeAve, ref pProbAve, ref pProbPerAve);
           
        }
        /// <summary>
        /// Adds this block's per-bin counts to pTime, then recomputes every pProb from the running
        /// total. Values outside the limits fall in no bin, so the probabilities can sum to less
        /// than one.
        /// </summary>
        private void CalcOneDimensionStatData(float[] pCalData, int nDataCount,int binCount, float fltMaxValue, float fltMinValue, ref float[] pTime, ref float[] pProb, ref float[] pProbPer)
        {

            double maxValue = fltMaxValue;
            double minValue = fltMinValue,intervalValue;
            if (nDataCount > 0)
            {
                if (pCalData.Length != 0)
                {
                    // The total grows once per block and pTime keeps adding, so probabilities are
                    // cumulative over all blocks since PrepareCal.
                     // Width uses the absolute span, but bins start at minValue. With min 0, max
                     // 10 and 5 bins, the width is 2 and the bins are (0,2], (2,4] ... (8,10].
                     intervalValue = Math.Abs(maxValue - minValue) / binCount;
                    int timeCount = 0;                
                    bool isFirstBin = false;
                    for (int i = 0; i < binCount; i++)
                    {
                        double temp1 = minValue + intervalValue * i;
                        double temp2 = minValue + intervalValue * (i + 1);
                        isFirstBin = (i == 0);
                        double lowerLimit = temp1;
                        // The 1e-10 margin keeps a value lying on an edge inside the lower bin
                        // despite rounding in the edge arithmetic. Widening the first bin's lower
                        // edge lets minValue itself count.
                        double upperLimit = temp2 + 1e-10;
                        if (isFirstBin)
                            lowerLimit -= 1e-10;
                         
                        for (int j = 0; j < nDataCount; j++)
                        {
                            double temp = pCalData[j];
                            if (temp > lowerLimit && temp <= upperLimit)
                            {
                                timeCount++;                              
                            }
                           
                        }
                       pTime[i] +=timeCount;
                        timeCount = 0;
                    }
                    
                   for (int i = 0; i < binCount; i++)
                   {
                       // Example: 30 values in bin i out of 100 seen so far give pProb 0.3 and
                       // pProbPer 30.
                       pProb[i] = pTime[i] / m_TotalDataCount;

                       pProbPer[i] = pProb[i] * 100;
                   }

                    
                }               
            }
        }

        /// <summary>
        /// Adds one block to the joint table only; m_TotalDataCount and the one-dimensional buffers
        /// are not touched.
        /// </summary>
        public void CalcTwoDimensionResult(int nDataCount,float[] m_pMagData,float[] m_pAveData)
        {
            if(nDataCount<=0||m_MagBinCount<1||(m_pMagData.Length==0)
                ||m_AveBinCount<1||(m_pAveData.Length==0))
                    return;
            RainFlow3D(m_pMagData, m_pAveData, nDataCount);
           
        }


        /// <summary>
        /// Rebuilds the range and mean edge tables on each call, then increments the nStatNum cell
        /// for each cycle's range and mean bins; nStatNum must already be sized by PrepareCal.
        /// </summary>
        void RainFlow3D(float[] fltStrainRange, float[] fltStrainAve, int nDataCount)
        {
          
            int nRangeBin = m_MagBinCount;
            int nAveBin = m_AveBinCount;                    
            float delta,range,ave;
            // Bins are closed below and open above, the top bin closed at the maximum as well.
            delta = (m_fltRangeMax - m_fltRangeMin) / nRangeBin;
            float[] rangeTable = new float[nRangeBin + 1];
            for (int i = 0; i <= nRangeBin; i++)
            {
                // Example: min 0, max 10 and 5 bins give edges 0,2,4,6,8,10; range 4 goes to bin
                // 2, and range 10 goes to bin 4 through the top-bin test.
                rangeTable[i] = m_fltRangeMin + (i * delta);
            }
            float[] aveTable = new float[nAveBin + 1];
            delta = (m_fltAveMax - m_fltAveMin) / nAveBin;
            for (int i = 0; i <= nAveBin; i++)
            {
                aveTable[i] = m_fltAveMin + (i * delta);
            }

            for (int i = 0; i < nDataCount; i++)
            {
                for (int j = 0; j < nRangeBin; j++)
                {
                    range = fltStrainRange[i];
                    // A value below the minimum or above the maximum matches no bin, so that cycle
                    // is left out of the table.
                    if (range >= rangeTable[j] && (range < rangeTable[j + 1] || j == nRangeBin - 1 && range <= m_fltRangeMax))
                    {
                        for (int k = 0; k < nAveBin; k++)
                        {
                            ave = fltStrainAve[i];
                            if (ave >= aveTable[k] && (ave < aveTable[k + 1] || k == nAveBin - 1 && ave <= m_fltAveMax))
                            {
                                nStatNum[j][k]++;
                            }
                        }
                    }

                }
            }           

        }
    }
}
