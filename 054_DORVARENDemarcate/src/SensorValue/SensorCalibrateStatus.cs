/*
 * Hands out the standard values of one integer-scoped range in order and records the zero-based
 * position of the value last read. Callers can use this to see how far the range has progressed
 * and when it is done.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using ObdeVio;
using Channel;
using DH;

namespace DORVAREN.Demarcate.SensorValue
{
    internal class SensorCalibrateStatus
    {
        public int Scope;

        private int _standardCount;
        private List<float> m_lstStandards = new List<float>();
        /// <summary>
        /// Stays -1 until the first ReadStandard call.
        /// </summary>
        private int _currentStandardIndex = -1;
        public SensorCalibrateStatus(MeasureRange<int, float> range)
        {
            Scope = range.Scope;
            foreach (float standard in range.Standards)
            {
                float fTemp = (float)standard;
                m_lstStandards.Add(fTemp);
            }
            _standardCount = m_lstStandards.Count;
        }

        /// <summary>
        /// 标值总数
        /// </summary>
        public int StandardCount
        {
            get
            {
                return _standardCount;
            }
        }
        /// <summary>
        /// 当前标值索引
        /// </summary>
        public int CurrentStandardIndex
        {
            get
            {
                return _currentStandardIndex;
            }
        }
        /// <summary>
        /// 标定量程完成
        /// </summary>
        public bool Completed
        {
            get
            {
                if (m_lstStandards.Count >= 1)
                {
                    return false;
                }
                return true;
            }
        }

        public float ReadStandard()
        {
            // As with any List index, this throws on an empty list, so check Completed first.
            float fValue = m_lstStandards[0];
            m_lstStandards.RemoveAt(0);
            // The position is derived from what is left. With three standards, the first read
            // leaves two, giving 3 - 2 - 1 = 0; the third read leaves none, giving 2.
            _currentStandardIndex = _standardCount - m_lstStandards.Count - 1;
            return fValue;
        }
    }
}
