namespace ViewControl
{
    /// <summary>
    /// 通道数据
    /// </summary>
    public class ChnData
    {
        /// <summary>
        /// 机组号
        /// </summary>
        public int m_nMachineID;

        /// <summary>
        /// 通道号
        /// </summary>
        public int m_nChnID;

        /// <summary>
        /// 信号名称
        /// </summary>
        public string m_strSignalName;

        /// <summary>
        /// 详细显示信息
        /// </summary>
        public string m_strDetail;

        /// <summary>
        /// 检测数据
        /// </summary>
        public DetectData[] m_lstData;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ChnData()
        {
            // One DetectData per working condition, so valid status indexes are 0 to 2.
            m_lstData = new DetectData[3];
            for (int i = 0; i < 3; i++)
            {
                m_lstData[i] = new DetectData();
            }
        }

        /// <summary>
        /// 重置值
        /// </summary>
        /// <param name="nStatus"></param>
        /// <param name="nIndex"></param>
        public void Reset(int nStatus, int nIndex)
        {
            // Only the upper bound is checked; a negative status still throws
            // IndexOutOfRangeException. The same holds for every status guard in this class.
            if (nStatus >= m_lstData.Length)
            {
                // An out-of-range status is ignored silently instead of throwing.
                return;
            }

            m_lstData[nStatus].ResetValue(nIndex);
        }

        /// <summary>
        /// 是否测试
        /// </summary>
        /// <param name="nStatus"></param>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        public bool IsMeasure(int nStatus, int nIndex)
        {
            if (nStatus >= m_lstData.Length)
            {
                return false;
            }

            return m_lstData[nStatus].IsMeasure(nIndex);
        }

        /// <summary>
        /// 取值
        /// </summary>
        /// <param name="nStatus"></param>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        public double GetValue(int nStatus, int nIndex)
        {
            if (nStatus >= m_lstData.Length)
            {
                // An out-of-range status reads as 0.0, which cannot be told apart from a real zero
                // reading.
                return 0.0;
            }

            return m_lstData[nStatus].GetValue(nIndex);
        }

        /// <summary>
        /// 获取最大值
        /// </summary>
        /// <param name="nStatus"></param>
        /// <returns></returns>
        public double GetMaxValue(int nStatus)
        {
            if (nStatus >= m_lstData.Length)
            {
                return 0.0;
            }

            return m_lstData[nStatus].m_fltMaxValue;
        }

        /// <summary>
        /// 获取平均值
        /// </summary>
        /// <param name="nStatus"></param>
        /// <returns></returns>
        public double GetAveValue(int nStatus)
        {
            if (nStatus >= m_lstData.Length)
            {
                return 0.0;
            }

            return m_lstData[nStatus].m_fltAverageValue;
        }

        /// <summary>
        /// 是否合格
        /// </summary>
        /// <param name="nStatus"></param>
        /// <returns></returns>
        public bool IsEligibility(int nStatus)
        {
            if (nStatus >= m_lstData.Length)
            {
                // An unknown condition counts as failed.
                return false;
            }

            return m_lstData[nStatus].m_bEligibility;
        }

        /// <summary>
        /// 是否检测完毕
        /// </summary>
        /// <returns></returns>
        public bool IsMeasure()
        {
            // True as soon as any condition has at least one measured point, not when all are
            // complete.
            for (int i = 0; i < m_lstData.Length; i++)
            {
                if (m_lstData[i].IsMeasure())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 是否测试
        /// </summary>
        /// <param name="nStatus"></param>
        /// <returns></returns>
        public bool IsMeasure(int nStatus)
        {
            if (nStatus >= m_lstData.Length)
            {
                return false;
            }

            return m_lstData[nStatus].IsMeasure();
        }

        /// <summary>
        /// 修改值
        /// </summary>
        /// <param name="nStatus"></param>
        /// <param name="nIndex"></param>
        /// <param name="dbValue"></param>
        public void ChangeValue(int nStatus, int nIndex, double dbValue)
        {
            if (nStatus >= m_lstData.Length)
            {
                return;
            }

            m_lstData[nStatus].ChangeValue(nIndex, dbValue);
        }

        /// <summary>
        /// 取得检测数据指针
        /// </summary>
        /// <param name="nStatus"></param>
        /// <returns></returns>
        public DetectData GetDetectData(int nStatus)
        {
            // No range check here, unlike the other accessors; a status of 3 or more throws. The
            // returned object is the live instance, so changes to it affect this channel.
            return m_lstData[nStatus];
        }

        /// <summary>
        /// 修改判定值
        /// </summary>
        /// <param name="dbValue"></param>
        public void ChangeJudgeValue(double dbValue)
        {
            // The threshold is shared by all three conditions, and each one recomputes its pass
            // result straight away.
            for (int i = 0; i < m_lstData.Length; i++)
            {
                m_lstData[i].ChangeJudgeValue(dbValue);
            }
        }
    }
}
