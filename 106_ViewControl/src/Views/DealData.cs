/*
 * Abstract base holding the signal passed to its constructor; m_SampleFreq stays zero here.
 */
namespace ViewControl.Views
{
    #region 处理数据
    public abstract class DealData
    {
        protected Algorithm.Signal m_Signal;
        protected float m_SampleFreq;
        public DealData(Algorithm.Signal signal)
        {
            m_Signal = signal;
        }
    }
    #endregion
}
