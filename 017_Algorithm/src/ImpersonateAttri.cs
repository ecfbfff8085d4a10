namespace Algorithm
{
    /// <summary>
    /// 模拟信号属性
    /// </summary>
    public class ImpersonateAttri : SignalAttri
    {
        /// <summary>模拟算法参数</summary>
        public ImpersonateAlgParam m_AlgParam = new ImpersonateAlgParam();
    }
}
