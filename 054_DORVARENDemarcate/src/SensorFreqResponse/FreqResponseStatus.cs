/*
 * Tracks calibration progress for one measuring range. The constructor copies the range's standard
 * list, whose size becomes StandardCount, and a list of sensor calibration points that
 * ReadStandard removes one at a time. Completed becomes true once that second list is empty.
 */
using System.Collections.Generic;

namespace DORVAREN.Demarcate.SensorFreqResponse
{
    /// <summary>
    /// 传感器频率特性相应定标状态
    /// </summary>
    class FreqResponseStatus
    {
        /// <summary>
        /// 量程
        /// </summary>
        public float Scope;


        private int _standardCount = 0;//标准数量

        private List<int> m_lstStandards = new List<int>();
        private List<CalibParam> m_lstSensorStandards = new List<CalibParam>();


        public FreqResponseStatus(MeasureRange<float, int> range)
        {
            
            this.Scope = range.Scope;
            foreach (var item in range.Standards)
            {
                m_lstStandards.Add(item);
            }
            foreach (var item in range.SensorStandards)
            {
                m_lstSensorStandards.Add(item);
            }

            // The count is taken once here, so it does not change as points are read.
            _standardCount = m_lstStandards.Count;
        }
        /// <summary>
        /// 标准个数
        /// </summary>
        public int StandardCount
        {
            get { return _standardCount; }
        }

        /// <summary>
        /// 定标是否完成
        /// </summary>
        public bool Completed
        {
            get
            {
                if (m_lstSensorStandards.Count >= 1)
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// 读入标准
        /// </summary>
        /// <param name="DefaultFreq">参考工频频</param>
        /// <returns></returns>
        public CalibParam ReadStandard(bool bRefStandard, int DefaultFreq)
        {
            CalibParam param = new CalibParam();
            // With bRefStandard set, the first point whose Freq equals DefaultFreq is removed and
            // returned. If none matches, a newly constructed CalibParam is returned and the list
            // is left as it is, so Completed does not change.
            if (bRefStandard)
            {
                int nfreqPos = -1, n = 0;
                foreach (var item in m_lstSensorStandards)
                {
                    if (item.Freq == DefaultFreq)
                    {
                        nfreqPos = n;
                        break;
                    }
                    n++;
                }
                if (nfreqPos != -1)
                {
                    param = m_lstSensorStandards[nfreqPos];
                    m_lstSensorStandards.RemoveAt(nfreqPos); 
                    return param; 
                }
            }
            else
            {
                // Otherwise, points are taken in list order. The list must not be empty, because
                // indexing an empty List throws ArgumentOutOfRangeException, so check Completed
                // first.
                param = m_lstSensorStandards[0];
                m_lstSensorStandards.RemoveAt(0);
                return param; 
            }
            return param; 
        }
    }
}
