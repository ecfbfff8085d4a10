using System.Xml;

namespace DrateZa
{
    /// <summary>
    /// 探测的基类
    /// </summary>
    public abstract class BaseTrig
    {
        /// <summary>
        /// 探测的Xml结点
        /// </summary>
        public const string Xml_Trig = "Trig";

        /// <summary>
        /// 探测类型
        /// </summary>
        public const string Xml_TrigType = "TrigType";

        /// <summary>
        /// 电压数据
        /// </summary>
        protected float[] m_VolData;

        /// <summary>
        /// 电流数据
        /// </summary>
        protected float[] m_CurrentData;

        /// <summary>
        /// 时间数据
        /// </summary>
        protected float[] m_TimerData;

        /// <summary>
        /// 探测类型
        /// </summary>
        public abstract TrigType TrigType { get; }

        /// <summary>
        /// 检查探测条件，是否达到了自己的要求
        /// </summary>
        /// <param name="startPos">起始位置</param>
        /// <param name="serialDataCount">数据数量</param> 
        /// <param name="pos">真正探测的数据位置</param> 
        /// <param name="trigResult">探测结果</param> 
        public abstract bool CheckTrig(long startPos, int serialDataCount, out long pos,
            ref TrigResult trigResult);

        /// <summary>
        /// 保存探测布局
        /// </summary>
        public abstract void SaveLayOut(XmlElement element);

        /// <summary>
        /// 加载探测配置
        /// </summary>
        public abstract void LoadLayOut(XmlNode node);

        /// <summary>
        /// 是否需要电压数据
        /// </summary>
        public virtual bool IsNeedVolData
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 是否需要电流数据
        /// </summary>
        public virtual bool IsNeedCurrentData
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 是否需要时间数据
        /// </summary>
        public virtual bool IsNeedTimeData
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Sample arrays are references to caller-owned buffers, not copies; a new or cloned
        /// trigger holds none until the Set methods are called.
        /// </summary>
        public BaseTrig()
        {
            DisposeData();
        }

        /// <summary>
        /// 改变探测信息
        /// </summary>
        public virtual void ChangeTrigInfo(object obj)
        {
        }

        #region 数据设置

        /// <summary>
        /// 设置电压数据
        /// </summary>
        /// <param name="volData">电压数据</param> 
        public void SetVolData(float[] volData)
        {
            m_VolData = volData;
        }

        /// <summary>
        /// 设置电流数据
        /// </summary>
        /// <param name="currentData">电流数据</param> 
        public void SetCurrentData(float[] currentData)
        {
            m_CurrentData = currentData;
        }

        /// <summary>
        /// 设置时间数据
        /// </summary>
        /// <param name="timeData">时间数据</param> 
        public void SetTimeData(float[] timeData)
        {
            m_TimerData = timeData;
        }
        #endregion

        #region 克隆

        /// <summary>
        /// 克隆
        /// </summary>
        public virtual BaseTrig Clone()
        {
            // The shallow copy would share the source's data arrays, so they are cleared to keep
            // the clone from reading the original's samples.
            BaseTrig trig = MemberwiseClone() as BaseTrig;
            trig.DisposeData();

            return trig;
        }

        /// <summary>
        /// 释放数据
        /// </summary>
        private void DisposeData()
        {
            m_VolData = null;
            m_CurrentData = null;
            m_TimerData = null;
        }
        #endregion

        #region 释放

        /// <summary>
        ///  释放资源
        /// </summary>
        public virtual void Dispose()
        {
            DisposeData();
        }

        #endregion
    }
}
