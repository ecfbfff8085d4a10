using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// 一个信号的数据处理
    /// </summary>
    public abstract class DealData
    {
        /// <summary>
        /// 信号
        /// </summary>
        protected Signal m_Signal;
        /// <summary>
        /// 信号的采样率
        /// </summary>
        protected float m_SampleFreq;
        /// <summary>
        /// Y轴数据帧
        /// </summary>
        protected float[] m_YData;
        /// <summary>
        /// X轴数据帧
        /// </summary>
        protected float[] m_XData;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="signal"></param>
        public DealData(Signal signal)
        {
            m_Signal = signal;
            // The sample rate is read once here. A later change to the signal's rate is not seen
            // by this object.
            m_SampleFreq = signal.GetSampleFreq();
            m_YData = new float[1];//每个计算类型占用一次空间
            // X and Y each hold a single value, so derived classes work on one point at a time.
            m_XData = new float[1];
        }

        /// <summary>
        /// 获取指定点的坐标值
        /// </summary>
        /// <param name="val">坐标值</param>
        /// <param name="pos">指定点</param>
        /// <returns>成功或失败</returns>
        public abstract bool GetCurrentPosValue(out float val, out long pos);

        /// <summary>
        /// 获取多个点的平均值
        /// </summary>
        /// <param name="startPos">起始点</param>
        /// <param name="dataTakenInterval">多少个点</param>
        /// <param name="val">平均数</param>
        public abstract void GetAveValue(long startPos, float dataTakenInterval, out float val);

    }
}
