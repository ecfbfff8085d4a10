namespace ViewControl
{
    /// <summary>
    /// 按X排序时记住点在原始采样中的序号
    /// </summary>
    internal class SortXValue
    {
        public double m_X;
        public int m_Index;
    }
}
