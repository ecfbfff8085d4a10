namespace Algorithm
{
    /// <summary>
    /// 合力通道（测量类型MEASURE_TYPE_FORCE_SIGNAL）的测量参数：m_nForceType为合力分量
    /// </summary>
    public class ResultantForceMeasure : Channel.SignalBaseParam
    {
        public int m_nForceType;
    }

    /// <summary>
    /// 合力输出分量的名称。树中没有给出分量表，这里按六分力的顺序：Fx、Fy、Fz、Mx、My、Mz
    /// </summary>
    public static class ResultantForceOutMeasure
    {
        private static readonly string[] m_Names = { "Fx", "Fy", "Fz", "Mx", "My", "Mz" };

        public static string GetName(int nForceType)
        {
            if (nForceType >= 0 && nForceType < m_Names.Length)
            {
                return m_Names[nForceType];
            }
            return "F" + nForceType.ToString();
        }
    }
}
