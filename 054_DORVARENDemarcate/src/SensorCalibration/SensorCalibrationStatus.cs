/*
 * Tracks the standard values still to be applied for one sensor range. The constructor copies the
 * range's frequency, linearity flag and standards into a list. ReadStandard hands the standards
 * out front first and removes each one. Completed turns true once the list is empty.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using ObdeVio;
using Channel;
using DH;

namespace DORVAREN.Demarcate.SensorCalibration
{
    internal class SensorCalibrationStatus
    {
        private int _standardCount;
        private List<float> m_lstStandards = new List<float>();
        public SensorCalibrationStatus(MeasureRange<SensorRangeValue, float> range)
        {
            this.Freq = range.Scope.Freq;
            this.IsLiner = range.Scope.IsLiner;
            foreach (float standard in range.Standards)
            {
                float fValue = (float)standard;
                m_lstStandards.Add(fValue);
            }
            // The count is taken before any read, so StandardCount stays the original total while
            // the list shrinks.
            _standardCount = m_lstStandards.Count;
        }

        public float Freq;
        public bool IsLiner;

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
        /// 标定完成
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
            // Calling this after Completed is true fails, since reading index 0 of an empty List
            // throws ArgumentOutOfRangeException.
            float fValue = m_lstStandards[0];
            m_lstStandards.RemoveAt(0);
            return fValue;
        }
    }
}
