#region Namespace using


#endregion

namespace TalveDor
{
    /// <summary>
    /// 信号信息
    /// </summary>
    public class SignalInfo
    {
        /// <summary>
        /// 编号
        /// </summary>
        private int m_Id;
        /// <summary>
        /// 机组编号
        /// </summary>
        private int m_MacId;
        /// <summary>
        /// 测量点编号
        /// </summary>
        private int m_ChnId;
        /// <summary>
        /// 测量通道编号
        /// </summary>
        private int m_CellId;

        /// <summary>
        /// 编号
        /// </summary>
        public int Id
        {
            // Row key in HT_Channel; 0 is what the helper returns when no row exists.
            get { return m_Id; }
            set { m_Id = value; }
        }
        /// <summary>
        /// 机组编号
        /// </summary>
        public int MacId
        {
            // Together with ChnId and CellId this triple is what the helper uses to find or create
            // the HT_Channel row.
            get { return m_MacId; }
            set { m_MacId = value; }
        }
        /// <summary>
        /// 测量点编号
        /// </summary>
        public int ChnId
        {
            get { return m_ChnId; }
            set { m_ChnId = value; }
        }
        /// <summary>
        /// 测量通道编号
        /// </summary>
        public int CellId
        {
            get { return m_CellId; }
            set { m_CellId = value; }
        }
    }
}
