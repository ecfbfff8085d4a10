namespace Algorithm
{
    /// <summary>
    /// 滤波处理基础类
    /// </summary>
    public abstract class VABaseFilter
    {
        /// <summary>
        /// 平滑方式
        /// </summary>
        public abstract int SmoothType { get; }

        /// <summary>
        /// 平滑点数
        /// </summary>
        protected int m_SmoothCount = 0;

        /// <summary>
        /// 设置平滑的步长
        /// </summary>
        /// <param name="smoothCount">步长</param>
        public virtual void SetSmoothCount(int smoothCount)
        {
            // The count is stored before Reset so that subclasses rebuilding state from
            // m_SmoothCount see the new value.
            this.m_SmoothCount = smoothCount;
            // Clears history gathered under the old window length, since its buffer length would
            // no longer match.
            this.Reset();
        }

        /// <summary>
        /// 重置滤波类
        /// </summary>
        public abstract void Reset();
        /// <summary>
        /// 进行数据处理
        /// </summary>
        /// <param name="inputData">待处理数据</param>
        /// <param name="startIndex">起始位置</param>
        /// <param name="dataCount">数据长度</param>
        public abstract void Cal(float[] inputData, int startIndex, int dataCount);
        
        /// <summary>
        /// 释放
        /// </summary>
        public abstract void Dispose();
    }
}
