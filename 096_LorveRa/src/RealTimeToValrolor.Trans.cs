namespace LorveRa
{
    public partial class RealTimeToValrolor
    {
        /// <summary>
        /// 数据转移是否已开始（PrePareTrans 之后、StopTrans 之前）
        /// </summary>
        public bool IsStart()
        {
            return m_bTrans;
        }
    }
}
