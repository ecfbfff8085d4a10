/*
 * Describes recorded samples as one stretch counted at a stored sample rate, and converts counts,
 * positions and times when a caller asks at another rate. SetTotalDataCount stores the count and
 * rate. SetTotalCounts can add exact per-rate totals, which GetTotalDataCount checks before it
 * scales by rate. Range queries return one DATAPOS entry; GetExistDataInfo clips it to the data on
 * hand. The virtual members give one-instance, no-gap defaults.
 */
using System;
using System.Collections.Generic;


namespace Algorithm
{
    public class CDataCollect
    {
        /// <summary>
        /// Sample count measured at m_fltSaveSampleFreq; it stays zero until SetTotalDataCount sets
        /// it.
        /// </summary>
        protected long m_nTotalDataCount;
        /// <summary>
        /// SetTotalDataCount never sets this to zero, so the scaling divisions below keep a nonzero
        /// divisor.
        /// </summary>
        protected float m_fltSaveSampleFreq = 1000;
        /// <summary>
        /// Captured when the object is built; GetStartSample returns it in binary form.
        /// </summary>
        protected DateTime m_Time = DateTime.Now;
        /// <summary>
        /// Parallel to m_TotalCounts, so index i pairs a rate with its exact total; both stay null
        /// until SetTotalCounts runs.
        /// </summary>
        protected List<float> m_Freqs;
        protected List<long> m_TotalCounts;

        public virtual void SetTotalDataCount(float fltSampleFrq, long dataCount)
        {
            // A zero rate returns early and leaves both the rate and the count unchanged.
            if(fltSampleFrq!=0)
                m_fltSaveSampleFreq = fltSampleFrq;
            else
                return;
            m_nTotalDataCount = dataCount;
        }

        //此数据采集器有失效数据则返回这些失效的信息
        //Start and Count is base on the DataPos
        public virtual List<DATAPOS> GetInvalidRangeUseIgnore()
        {
            return new List<DATAPOS>();
        }

        public virtual bool IsContinueSample()
        {
            return true;
        }

        //分机数
        public virtual int GetInstantCount()
        {
            return 1;
        }

        //获得信号总数量
        public virtual long GetTotalDataCount(float fltSampleFreq, int machineID = -1)
        {
            if (null == m_Freqs)
            {
                // Scales by the rate ratio: 5000 samples at 1000 Hz, asked for at 200 Hz, gives
                // 5000 / 1000 * 200 = 1000.
                return (long)(m_nTotalDataCount / m_fltSaveSampleFreq * fltSampleFreq);
            }
            else
            {
                // The first exact rate match wins; any rate not in the list falls through to the
                // scaled count below.
                for(int index = 0; index < m_Freqs.Count; index++)
                {
                    if(m_Freqs[index] != fltSampleFreq)
                    {
                        continue;
                    }
                    else
                    {
                        return m_TotalCounts[index];
                    }
                }
            }
            return (long)(m_nTotalDataCount / m_fltSaveSampleFreq * fltSampleFreq);
        }

        //Pos is total sample pos
        public virtual long GetSavePos(float fltSampleFreq, long Pos)
        {
            return Pos;
        }

        public virtual bool GetSaveDataInfo(float fltSampleFreq, long iStart, long iCount, out List<DATAPOS> lstSaveDataInfo)
        {
            DATAPOS dataPos;
            // Returns the requested range unchanged as a single entry, with no clipping.
            lstSaveDataInfo = new List<DATAPOS>();
            dataPos.nTotalDataPos = iStart;
            dataPos.nPerDataCount = iCount;
            lstSaveDataInfo.Add(dataPos);
            return true;
        }
        //获得数据在部分采集中的数据
        public virtual bool GetExistDataInfo(float fltSampleFreq, long iStart, long iCount, out List<DATAPOS> lstExistDataInfo)
        {
            DATAPOS dataPos;
            double dbTempSampleFreq;
            long lenOfTotalData;

            // Ratio of stored rate to requested rate; a near-equal or zero requested rate gives 1,
            // so nothing is rescaled. Stored 1000 with requested 500 gives 2.
            if (Math.Abs(fltSampleFreq - m_fltSaveSampleFreq) > 0.00001 && fltSampleFreq != 0)
                dbTempSampleFreq = m_fltSaveSampleFreq / fltSampleFreq;
            else
                dbTempSampleFreq = 1;

            // Length at the requested rate: 10000 stored samples with a ratio of 2 gives 5000.
            lenOfTotalData = (long)(1.0 * m_nTotalDataCount / dbTempSampleFreq);

            // Clips the tail: start 4000 and count 2000 against a length of 5000 give a count of
            // 1000. A start past the end goes negative and is clamped to 0 below.
            if (iStart + iCount > lenOfTotalData)
            {
                iCount = lenOfTotalData - iStart;
            }

            if (iCount < 0)
            {
                iCount = 0;
            }
            dataPos.nTotalDataPos = iStart;
            dataPos.nPerDataCount = iCount;
            lstExistDataInfo = new List<DATAPOS>();
            lstExistDataInfo.Add(dataPos);
            return true;
        }
        //获得开始时间
        public virtual long GetStartSample(int nInstantIndex = 0)
        {
            return m_Time.ToBinary();
        }
        //获得所有数据信息
        public virtual List<DATAPOS> GetAllDataInfo(float fltSampleFreq)
        {
            // Uses the stored count without rescaling it by fltSampleFreq.
            return new List<DATAPOS>{
                new DATAPOS{
                    nTotalDataPos = 0,
                    nPerDataCount = m_nTotalDataCount
                }
            };
        }

        public virtual bool GetInvalidRangeInfo(float fltSampleFreq, long iStart, long iCount, out List<DATAPOS> lstInvalidInfo )
        {
            lstInvalidInfo = new List<DATAPOS>();
            // False with an empty list means no invalid ranges.
            return false;
        }

        public virtual List<SUPERADD_SAMPLEPOS> GetSuperAddInfo()
        {
            List<SUPERADD_SAMPLEPOS> lstpos = new List<SUPERADD_SAMPLEPOS>();
            return lstpos;
        }

        public virtual DateTime GetValueTime(long lTime, double dbValue)
        {
            
            return DateTime.FromBinary(lTime).AddSeconds(dbValue);
        }
        /// <summary>
        /// Copies both lists; they must be the same length and aligned, since GetTotalDataCount
        /// reads m_TotalCounts at m_Freqs' index.
        /// </summary>
        public void SetTotalCounts(List<float> freqs, List<long> totals)
        {
            m_Freqs = new List<float>();
            m_Freqs.AddRange(freqs);
            m_TotalCounts = new List<long>();
            m_TotalCounts.AddRange(totals);
        }
        public static DateTime GetValueTime(List<SUPERADD_SAMPLEPOS> lstpos, long lTime, double dbValue)
        {
            try
            {
                // A zero time yields the current clock.
                if (lTime == 0)//计算视窗的取值
                {
                    return DateTime.Now;
                }
                else//仿真数据时使用
                {
                   
                    if (lstpos.Count == 0)
                    {
                        DateTime tt = DateTime.FromBinary(lTime);
                        return tt.AddSeconds(dbValue);
                    }
                    else
                    {
                        // Takes the first entry's rate for all entries and turns dbValue seconds
                        // into a sample position.
                        float fltFreq = lstpos[0].fltSampleFreq;
                        long lPos = (long)(dbValue * fltFreq);

                        // Scans from the end and uses the last entry at or before lPos. With
                        // entries at 0 and 1000 at 100 Hz, dbValue 12 gives lPos 1200, so the
                        // result is entry 1000's time plus 2 s.
                        for (int i = 0; i < lstpos.Count; i++)
                        {
                            long lpos0 = lstpos[lstpos.Count - 1 - i].nTotalDataPos;
                            if (lPos >= lpos0)
                            {
                                DateTime rr = DateTime.FromBinary(lstpos[lstpos.Count - 1 - i].nAbstractTime);
                                double dbSec = (lPos - lpos0) / fltFreq;

                                return rr.AddSeconds(dbSec);
                            }
                        }

                        // No entry lies at or before the position, so it falls back to lTime plus
                        // dbValue.
                        DateTime rrn = DateTime.FromBinary(lTime);

                        return rrn.AddSeconds(dbValue);
                    }

                }
            }
            catch (Exception)
            {
                // Any exception, such as an out-of-range time, yields the current clock.
                return DateTime.Now;
            }
        }

        /// <summary>
        /// 是否已有采集数据
        /// </summary>
        public bool IsExistData()
        {
            // True if the single count or any per-rate total is positive.
            return m_nTotalDataCount > 0 || (null != m_TotalCounts && m_TotalCounts.Exists(c => c > 0));
        }
    }
}
