namespace Algorithm
{
    /// <summary>
    /// 热流信号属性
    /// </summary>
    public class HeatFlowAttri : SignalAttri
    {
        /// <summary>热流算法参数</summary>
        public HeatFlowAlgParam m_AlgParam = new HeatFlowAlgParam();
    }
}
