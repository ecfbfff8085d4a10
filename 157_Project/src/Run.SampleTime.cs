namespace Project
{
    public partial class Run
    {
        /// <summary>
        /// 设置Run的采样开始时间（DateTime.ToBinary）；nRunID 为服务器的运行号（回存号），
        /// 不是本运行时不处理
        /// </summary>
        public void SetSampleTime(long nRunID, long lSampleTime)
        {
            if (nRunID != m_SampleDataCollect.m_RebackID)
            {
                return;
            }
            m_SampleDataCollect.SetStartSample(0, lSampleTime, true);
            Algorithm.AnalysisTime timeAnalysis = GetTimeAnalysis();
            if (timeAnalysis != null)
            {
                timeAnalysis.SetSampleTime(lSampleTime);
            }
        }
    }
}
