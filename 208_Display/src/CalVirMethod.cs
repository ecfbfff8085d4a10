namespace Display
{
    /// <summary>
    /// 计算虚拟方法
    /// </summary>
    public class CalVirMethod
    { 
        #region 成员函数
        /// <summary>
        /// 计算信息
        /// </summary>
        /// <param name="nStartPos">开始位置</param>
        /// <param name="nEndPos">结束位置</param>
        /// <param name="pYLineCoordData">值数组</param>
        /// <returns>信息值</returns>
        public virtual float CalVirInfo(long nStartPos, long nEndPos, float[] pYLineCoordData)
        {
            // The base method always returns 0; it is overridden where a real value is needed.
            return 0;
        }
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public CalVirMethod()
        {
        }
        #endregion
    }
}
