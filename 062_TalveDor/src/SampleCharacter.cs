#region Namespace using

using System;

#endregion

namespace TalveDor
{
    /// <summary>
    /// 波峰波谷以及平均值特征
    /// </summary>
    public class SampleCharacter
    {
        /// <summary>
        /// 平均值
        /// </summary>
        private float m_fltAve;
        /// <summary>
        /// 峰峰值
        /// </summary>
        private float m_fltVir;
        /// <summary>
        /// 波峰值
        /// </summary>
        private float m_fltMax;
        /// <summary>
        /// 波谷值
        /// </summary>
        private float m_fltMin;
        /// <summary>
        /// 采样时间
        /// </summary>
        private DateTime m_DtTime = DateTime.Now;

        /// <summary>
        /// 平均值
        /// </summary>
        public float fltAve
        {
            // Filled from CAveVal when read back from HT_SampleData.
            get { return m_fltAve; }
            set { m_fltAve = value; }
        }
        /// <summary>
        /// 峰峰值
        /// </summary>
        public float fltVir
        {
            // Filled from CVirVal; stored as given, with no check that it equals fltMax minus
            // fltMin.
            get { return m_fltVir; }
            set { m_fltVir = value; }
        }
        /// <summary>
        /// 波峰值
        /// </summary>
        public float fltMax
        {
            get { return m_fltMax; }
            set { m_fltMax = value; }
        }
        /// <summary>
        /// 波谷值
        /// </summary>
        public float fltMin
        {
            get { return m_fltMin; }
            set { m_fltMin = value; }
        }
        /// <summary>
        /// 采样时间
        /// </summary>
        public DateTime DtTime
        {
            // Defaults to the construction time; the reader overwrites it with the stored CTime.
            get { return m_DtTime; }
            set { m_DtTime = value; }
        }
    }
}
