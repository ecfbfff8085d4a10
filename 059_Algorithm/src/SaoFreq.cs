/*
 * Holds per-frequency result arrays for an amplitude-frequency measurement over the band from
 * m_freqStart to m_freqEnd, with one optional array each for peak, average, RMS, filter and
 * harmonic results. Each enable property stores its flag and calls AllocBuffer, which sizes every
 * enabled array to m_DataCount and zeroes it, so m_DataCount has to be set before the flags are
 * switched on. The getters hand out those arrays together with the shared frequency axis
 * m_FreqData and the current frequency m_curFreq. SetSpeed and CalSaoAmp are virtual and in this
 * class do nothing but return false.
 */
using System;

namespace Algorithm
{
    //SAO幅频特征量
    public class SaoFreq
    {
        protected float m_freqStart;       //起始频率
        protected float m_freqEnd;         //截止频率
        //0-1，实部和虚部
        //2-3，峰值和对应频率
        //4-5，均值和RMS
        //6,包络滤波
        //7,谐波
        protected int m_type;       
        protected float m_fs;
        /// <summary>
        /// Each result array, when allocated, has exactly m_DataCount entries, and it is null while
        /// its flag is off or after Clear.
        /// </summary>
        protected float[] m_peakData;
        protected float[] m_aveData;
        protected float[] m_rmsData;
        protected float[] m_filterData;
        protected float[] m_HarmonicData;
        //频率值
        protected float[] m_FreqData;
        //点数
        protected int m_DataCount;
        //需要累积数据的次数
        protected int m_calcNeedCount;

        //上次计算时的转速是否有效
        protected bool m_isSpeedValid;
        protected float m_curSpeed;
        protected float m_curFreq;

        protected bool m_bisFirst;

        //是否计算峰值
        protected bool m_isCalPeak;
        //是否计算均值
        protected bool m_isCalAve;
        //是否计算rms值
        protected bool m_isCalRms;
        //是否计算滤波值
        protected bool m_isCalFilter;
        protected bool m_IsCalHarmonic;
        //设置各种值
        #region property
        //是否计算峰值
        public bool IsCalPeak
        {
            get { return m_isCalPeak; }
            // The setter calls AllocBuffer even if the value does not change. AllocBuffer zeroes
            // every enabled array, so setting any one flag also discards what the other enabled
            // arrays hold.
            set { 
                m_isCalPeak = value;
                AllocBuffer();
            }
        }

        //是否计算均值
        public bool IsCalAve
        {
            get { return m_isCalAve; }
            set
            {
                m_isCalAve = value;
                AllocBuffer();
            }
        }

        //是否计算rms值
        public bool IsCalRms
        {
            get { return m_isCalRms; }
            set
            {
                m_isCalRms = value;
                AllocBuffer();
            }
        }

        //是否计算滤波值
        public bool IsCalFilter
        {
            get { return m_isCalFilter; }
            set
            {
                m_isCalFilter = value;
                AllocBuffer();
            }
        }

        public bool IsCalHarmonic
        {
            get { return m_IsCalHarmonic; }
            set 
            {
                m_IsCalHarmonic = value;
                AllocBuffer();
            }
        }

        #endregion
        //清空数据
        public void Clear()
        {
            // Only the arrays are dropped and the enable flags keep their values, so the next flag
            // change recreates arrays for every flag still on. Setting m_FreqData to null makes
            // every getter return 0 until the frequency axis is assigned again.
            m_peakData = null;
            m_aveData = null;
            m_rmsData = null;
            m_filterData = null;
            m_HarmonicData = null;
            m_FreqData = null;
        }
        /// <summary>
        ///开辟内存
        /// </summary> 
        protected void AllocBuffer()
        {

            // An existing array is reused when its length already equals m_DataCount, otherwise a
            // new one is made, and either way it ends zeroed. For example, with m_DataCount = 512
            // a 512-long peak array is just cleared, while a 256-long one is replaced by a new
            // 512-long array.
            if (m_isCalPeak)
            {
                if (m_peakData == null)
                 m_peakData = new float[m_DataCount];
                else if(m_peakData.Length != m_DataCount)
                {
                    m_peakData = new float[m_DataCount];
                }
               System.Array.Clear(m_peakData, 0, m_peakData.Length);
            }
            else
            {
                // Dropping the array of a disabled result makes its getter return 0 with null
                // outputs.
                m_peakData = null;
            }

            if (m_isCalAve)
            {
                if (m_aveData == null)
                    m_aveData = new float[m_DataCount];
                else if (m_aveData.Length != m_DataCount)
                {
                    m_aveData = new float[m_DataCount];
                }               
                System.Array.Clear(m_aveData, 0, m_aveData.Length);
            }
            else
            {
                m_aveData = null;
            }

            if (m_isCalRms)
            {
                if (m_rmsData == null)
                    m_rmsData = new float[m_DataCount];
                else if (m_rmsData.Length != m_DataCount)
                {
                    m_rmsData = new float[m_DataCount];
                } 
                System.Array.Clear(m_rmsData, 0, m_rmsData.Length);
            }
            else
            {
                m_rmsData = null;
            }

            if (m_isCalFilter)
            {
                if (m_filterData == null || m_filterData.Length != m_DataCount)
                    m_filterData = new float[m_DataCount];
                System.Array.Clear(m_filterData, 0, m_filterData.Length);
            }
            else
            {
                m_filterData = null;
            }

            if (m_IsCalHarmonic)
            {
                if (m_HarmonicData == null)
                {
                    m_HarmonicData = new float[m_DataCount];
                }
                else if (m_HarmonicData.Length != m_DataCount)
                {
                    m_HarmonicData = new float[m_DataCount];
                }
                Array.Clear(m_HarmonicData, 0, m_HarmonicData.Length);
            }
            else
            {
                m_HarmonicData = null;
            }
        }
        //获得峰值
        public int GetPeakValue(out float saofreq,out float[] freqData, out float[] peakValue)
        {
            // saofreq is filled before the checks, so it carries m_curFreq even when the call
            // returns 0. The method returns the live arrays rather than copies, so later
            // calculations show up in them and writes by the caller change this object's data. The
            // count is the peak array's length, and it is 0 whenever that array or m_FreqData is
            // null.
            saofreq = m_curFreq;
            freqData = null;
            peakValue = null;
            if(m_peakData == null)
                return 0;
            if(m_FreqData == null)
                return 0;
            freqData = m_FreqData;
            peakValue = m_peakData;
            return m_peakData.Length; ;
        }
        //获得均值
        public int GetAveValue(out float saofreq,out float[] freqData, out float[] aveValue)
        {
            saofreq = m_curFreq;
            freqData = null;
            aveValue = null;
            if(m_aveData == null)
                return 0;
            if(m_FreqData == null)
                return 0;
            freqData = m_FreqData;
            aveValue = m_aveData;
            return m_aveData.Length; ;
        }
        //获得RMS值
        public int GetRmsValue(out float saofreq,out float[] freqData, out float[] rmsValue)
        {
            saofreq = m_curFreq;
            freqData = null;
            rmsValue = null;
            if(m_rmsData == null)
                return 0;
            if(m_FreqData == null)
                return 0;
            freqData = m_FreqData;
            rmsValue = m_rmsData;
            return m_rmsData.Length; ;
        }
        //获得滤波值
        public int GetFilterValue(out float saofreq, out float[] freqData, out float[] filterValue)
        {
            saofreq = m_curFreq;
            freqData = null;
            filterValue = null;
            if (m_filterData == null)
                return 0;
            if (m_FreqData == null)
                return 0;
            freqData = m_FreqData;
            filterValue = m_filterData;
            return m_filterData.Length;
        }

        public int GetHarmonicValue(out float saofreq, 
                                        out float[] freqData, 
                                        out float[] harmonicValue)
        {
            saofreq = m_curFreq;
            freqData = null;
            harmonicValue = null;
            if(m_HarmonicData == null)
                return 0;
            if (m_FreqData == null)
                return 0;
            freqData = m_FreqData;
            harmonicValue = m_HarmonicData;
            return m_HarmonicData.Length;
        }

        //转速是否有效
        public bool IsSpeedValid()
        {
            return m_isSpeedValid;
        }

        //重新开始
        public void Restart()
        {
            // Only the speed-valid flag is reset, while the result arrays, m_curFreq and the
            // enable flags stay as they were, so IsSpeedValid reports false from here on.
            m_isSpeedValid = false;
        }
        /// <summary>
        /// 设置转速
        /// </summary>
        /// <param name="speed">转速</param>
        /// <param name="needCount">需要的数据次数</param>
        public virtual bool SetSpeed(float speed, out int needCount)
        {
            // The base version accepts no speed: it reports needCount 0 and returns false without
            // touching any state.
            needCount = 0;
            return false;
        }
        //计算数据
        public virtual bool CalSaoAmp(float[] pdata)
        {
            // The base version ignores pdata and returns false, leaving every result array
            // unchanged.
            return false;
        }
    }
}
