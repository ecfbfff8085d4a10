/*
 * Tracks a speed sweep and, for each 0.01 Hz bin between a start and end frequency, keeps the
 * largest amplitude estimates found in signal windows. SetParams must come first: it orders the
 * band, sizes the bins and seeds the sweep direction. Each SetSpeed then accepts or rejects a new
 * speed, picks the bin and reports how many samples cover the chosen number of periods. The
 * following CalSaoAmp uses that window once, runs CalcSaoAmp and keeps the per-bin maximum in each
 * result array that is allocated.
 */
using System;
using System.Runtime.CompilerServices;

namespace Algorithm
{
    public class PeriodSaoFreq : SaoFreq
    {
        /// <summary>
        /// Number of signal cycles each measurement window must cover.
        /// </summary>
        private int m_period;

        /// <summary>
        /// Bin chosen by the last accepted SetSpeed and written by CalSaoAmp.
        /// </summary>
        int m_nDataIndex;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int SetParams(float fs, int nPeriod, float freqstart, float freqend, int type)
        {
            m_bisFirst = true;

            Restart();

            m_fs = fs;

            m_period = nPeriod;

            m_type = type;

            // Start and end are swapped when given in reverse order.
            m_freqStart = freqstart < freqend ? freqstart : freqend;
            m_freqEnd = freqstart > freqend ? freqstart : freqend;
            // Bins are 0.01 Hz wide: a 10 to 50 Hz band gives (50-10)*100 = 4000 bins, and that
            // count is returned to the caller.
            m_DataCount = (int)((m_freqEnd - m_freqStart) * 100f);

            if (type == 0)
            {
                // Speed is frequency times 60, so this reference sits just outside the band, below
                // the start for type 0 and above the end for type 1, on the side the sweep begins
                // from.
                m_curSpeed = m_freqStart * 60 - 1;
            }
            else if (type == 1)
            {
                m_curSpeed = m_freqEnd * 60 + 1;
            }

            m_FreqData = new float[m_DataCount];

            AllocBuffer();

            return m_DataCount;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool SetSpeed(float speed, out int needCount)
        {
            float freq;

            Restart();

            needCount = 0;
            freq = speed / 60f;

            if (freq < m_freqStart)
            {
                return false;
            }

            if (freq >= m_freqEnd)
            {
                return false;
            }

            if (m_bisFirst == true)
            {
                m_bisFirst = false;
            }
            else
            {
                // After the first accepted speed, a new one must differ by at least 0.6 and move
                // in the sweep direction: upward for type 0, downward for type 1.
                if (Math.Abs(speed - m_curSpeed) < 0.6)
                {
                    return false;
                }

                if (this.m_type == 0 && speed < m_curSpeed)
                {
                    return false;
                }

                if (this.m_type == 1 && speed > m_curSpeed)
                {
                    return false;
                }
            }

            m_isSpeedValid = true;

            m_curSpeed = speed;
            m_curFreq = speed / 60f;

            // Bin index from the frequency offset: with a 10 Hz start, speed 1230 gives 20.5 Hz
            // and index (20.5-10)*100 = 1050, then clamped into the array.
            m_nDataIndex = (int)((m_curFreq - m_freqStart) * 100);

            if (m_nDataIndex < 0)
            {
                m_nDataIndex = 0;
            }
            else if (m_nDataIndex >= m_DataCount)
            {
                m_nDataIndex = m_DataCount - 1;
            }

            // Samples spanning m_period cycles: fs 1000, 20 Hz and 4 periods give 1000/20*4 = 200.
            m_calcNeedCount = (int)(m_fs / m_curFreq * m_period);

            needCount = m_calcNeedCount;

            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool CalSaoAmp(float[] pdata)
        {
            float fPeak, fAve, fRms, fFilter, fHarmonic;
            float fValue;

            // Needs an accepted speed that has not been used yet and at least the requested number
            // of samples; a failure also clears the flag, so another SetSpeed is needed.
            if (m_isSpeedValid == false || pdata == null || pdata.Length < m_calcNeedCount)
            {
                m_isSpeedValid = false;
                return false;
            }

            CalcSaoAmp(pdata, m_calcNeedCount, out fPeak, out fAve, out fRms, out fFilter, out fHarmonic);

            // Stores the frequency this bin stands for, the start plus the index times 0.01.
            m_FreqData[m_nDataIndex] = (float)(m_freqStart + m_nDataIndex * 0.01);

            if (m_peakData != null)
            {
                fValue = m_peakData[m_nDataIndex];

                // A zero entry counts as empty, so each bin keeps the largest value seen over
                // repeated passes through that frequency.
                if (fValue == 0 || fValue < fPeak)
                {
                    m_peakData[m_nDataIndex] = fPeak;
                }
            }

            if (m_aveData != null)
            {
                fValue = m_aveData[m_nDataIndex];

                if (fValue == 0 || fValue < fAve)
                {
                    m_aveData[m_nDataIndex] = fAve;
                }
            }

            if (m_rmsData != null)
            {
                fValue = m_rmsData[m_nDataIndex];

                if (fValue == 0 || fValue < fRms)
                {
                    m_rmsData[m_nDataIndex] = fRms;
                }
            }

            if (m_filterData != null)
            {
                fValue = m_filterData[m_nDataIndex];

                if (fValue == 0 || fValue < fFilter)
                {
                    m_filterData[m_nDataIndex] = fFilter;
                }
            }

            if (m_HarmonicData != null)
            {
                fValue = m_HarmonicData[m_nDataIndex];

                if (fValue == 0 || fValue < fHarmonic)
                {
                    m_HarmonicData[m_nDataIndex] = fHarmonic;
                }
            }

            // Clearing the flag makes each accepted SetSpeed good for one amplitude calculation.
            m_isSpeedValid = false;

            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CalcSaoAmp(float[] pdata, int dataCount, out float peakValue, out float aveValue, out float rmsValue, out float filterValue, out float harmonicValue)
        {
            double dAve, dAmp, dMin, dMax;
            double dRMSsum;
            double dS, dC;

            int i;

            peakValue = 0;
            aveValue = 0;
            rmsValue = 0;
            filterValue = 0;
            harmonicValue = 0;

            dAve = 0;
            // Needs dataCount of at least one; CalSaoAmp has already checked that it does not
            // exceed pdata's length.
            dMax = pdata[0];
            dMin = pdata[0];

            for (i = 0; i < dataCount; i++)
            {
                dAve += pdata[i];

                //统计最大最小
                if (dMax < pdata[i])
                {
                    dMax = pdata[i];
                }

                if (dMin > pdata[i])
                {
                    dMin = pdata[i];
                }
            }
            dAve /= dataCount;

            dAmp = 0;
            for (i = 0; i < dataCount; i++)
            {
                dAmp += System.Math.Abs(pdata[i] - dAve);
            }

            // Half the peak-to-peak span.
            peakValue = (float)(dMax - dMin) / 2;

            // The mean absolute deviation of a sine is 2A/π, so multiplying by π/2 gives back the
            // amplitude A.
            aveValue = (float)(dAmp / dataCount * Math.PI / 2);

            if (m_isCalRms || m_isCalFilter)
            {
                dRMSsum = 0;
                dS = 0;
                dC = 0;

                for (i = 0; i < dataCount; i++)
                {
                    dRMSsum += (pdata[i] - dAve) * (pdata[i] - dAve);
                    dS = dS + pdata[i] * Math.Sin(2 * Math.PI * m_curFreq * i / m_fs);
                    dC = dC + pdata[i] * Math.Cos(2 * Math.PI * m_curFreq * i / m_fs);
                }

                // Doubling the sums and then removing the end terms once gives the end samples
                // half weight, as in the trapezoid rule. The sine term at i = 0 is zero, so only
                // the last one is removed, while the cosine sum drops both pdata[0] and the last
                // term.
                dS = dS * 2 - pdata[dataCount - 1] * Math.Sin(2 * Math.PI * m_curFreq * (dataCount - 1) / m_fs);
                dC = dC * 2 - (pdata[0] + pdata[dataCount - 1] * Math.Cos(2 * Math.PI * m_curFreq * (dataCount - 1) / m_fs));

                // Twice the variance under the square root gives a pure sine's amplitude, since
                // its RMS is A/√2.
                rmsValue = (float)Math.Sqrt(dRMSsum / dataCount * 2);

                // For a sine of amplitude A over whole periods the raw sums are about N*A/2, so
                // the doubled magnitude divided by the sample count estimates the amplitude of the
                // component at m_curFreq.
                filterValue = (float)System.Math.Sqrt(dS * dS + dC * dC) / dataCount;
            }

            if (m_IsCalHarmonic)
            {
                HarmonicAmp.CalcHarmonicAmp(pdata, m_curFreq, m_fs, ref harmonicValue);
            }
        }
    }
}
