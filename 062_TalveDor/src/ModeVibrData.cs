#region Namespace using


#endregion

namespace TalveDor
{
    /// <summary>
    /// 模态振幅数据
    /// </summary>
    public class ModeVibrData
    {
        /// <summary>
        /// 测量点编号
        /// </summary>
        private int m_PointId;
        /// <summary>
        /// 方向
        /// </summary>
        private string m_Direct = string.Empty;
        /// <summary>
        /// 幅值
        /// </summary>
        private float m_fltMag;
        /// <summary>
        /// 相位
        /// </summary>
        private float m_fltPhase;

        /// <summary>
        /// 测量点编号
        /// </summary>
        public int PointId
        {
            // Written to the PId column of HT_ModeVibr.
            get { return m_PointId; }
            set { m_PointId = value; }
        }
        /// <summary>
        /// 方向
        /// </summary>
        public string Direct
        {
            // Sent as a SQL parameter; null is stored as an empty string.
            get { return m_Direct; }
            set { m_Direct = value; }
        }
        /// <summary>
        /// 幅值
        /// </summary>
        public float fltMag
        {
            // Written to Mag alongside Phase in the same HT_ModeVibr row.
            get { return m_fltMag; }
            set { m_fltMag = value; }
        }
        /// <summary>
        /// 相位
        /// </summary>
        public float fltPhase
        {
            get { return m_fltPhase; }
            set { m_fltPhase = value; }
        }
    }
}
