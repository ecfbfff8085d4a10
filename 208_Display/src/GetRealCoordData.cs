namespace Display
{
    /// <summary>
    /// 得到实际轨迹数据
    /// </summary>
    public class GetRealCoordData
    {
        #region 成员变量
        /// <summary>
        /// 实际坐标条件
        /// </summary>
        public Condition        m_Condition;
        
        /// <summary>
        /// 公共零中频数据
        /// </summary>
        protected MiddleData    m_MiddleData;
        #endregion

        #region 成员函数
        /// <summary>
        /// 默认的构造函数
        /// </summary>
        public GetRealCoordData()
        {
        }
        
        /// <summary>
        /// 设置条件信息
        /// </summary>
        /// <param name="condition">条件信息</param>
        public void SetCondition(Condition condition)
        {
            m_Condition = condition;
        }
        
        /// <summary>
        /// 设置零中频数据
        /// </summary>
        /// <param name="middledata">零中频数据</param>
        public void SetMiddleData(MiddleData middledata)
        {
            m_MiddleData = middledata;
        }
        
        /// <summary>
        /// 比较点（得到实际轨迹数据）
        /// </summary>
        /// <param name="nStart">比较开始点</param>
        /// <param name="nEnd">比较结束点</param>
        /// <param name="Data">轨迹数据</param>
        /// <param name="OriginData">修正后数据</param>
        public virtual void GetOriginData(long nStart, long nEnd, float[] Data, float[] OriginData)
        {
            // The base class copies values unchanged; subclasses override this to convert them
            // into real units.
            int i;
            long nIndex;

            // OriginData must hold at least nEnd-nStart+1 entries; element i takes trace point
            // nStart+i, and both ends are included.
            for (nIndex = nStart, i=0; nIndex<=nEnd; nIndex++, i++)
            {
                OriginData[i] = Data[nIndex];
            }
        }
        #endregion
    }
}
