/*
 * Public front for FFTGroup. The constructor builds the group and loads it with the signals and
 * initial settings in one step, and every other method forwards unchanged to that single group,
 * which is this object's only state.
 */
namespace ViewControl
{
    public class FFTManager
    {
        FFTGroup m_FFTGroup;
        /// <summary>
        /// A null or empty signal list is accepted and gives a manager with no algorithms, so later
        /// setters loop over nothing and cursor queries return false.
        /// </summary>
        public FFTManager(System.Collections.Generic.List<Algorithm.Signal> lstSignal, bool isAverage, int analysisBlockSize,int windowType,int overLap,float geZhi)
        {
            m_FFTGroup = new FFTGroup();
            m_FFTGroup.SetParam(lstSignal, isAverage, analysisBlockSize, windowType, overLap,geZhi);
        }
        
        public bool GetCursorValue(Algorithm.Signal signal, int dataIndex, out float ampValue, out float PhaseValue)
        {
            return m_FFTGroup.GetCursorValue(signal, dataIndex, out ampValue,out PhaseValue);
        }

        public void SetIsAverage(bool isAverage)
        {
            m_FFTGroup.SetIsAverage(isAverage);
        }

        public void SetAnalysisBlockSize(int analysisBlockSize)
        {
            m_FFTGroup.SetAnalysisBlockSize(analysisBlockSize);
        }

        public void SetOverLap(int overLap)
        {
            m_FFTGroup.SetOverLap(overLap);
        }

        public void SetGeZhi(float getZhi)
        {
            m_FFTGroup.SetGeZhi(getZhi);
        }

        public void SetWindowType(int windowType)
        {
            m_FFTGroup.SetWindowType(windowType);
        }

        public void PrepareSample()
        {
            m_FFTGroup.PrepareSample();
        }

        public void Dispose()
        {
            if (m_FFTGroup != null)
            {
                m_FFTGroup.Dispose();
            }
        }
    }
}
