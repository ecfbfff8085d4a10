using System.Xml;
using ObdeVio;

namespace DrateZa
{
    /// <summary>
    /// Base for thinning methods. Each returns the positions to keep within a block of samples. The
    /// data arrays are held by reference, not copied.
    /// </summary>
    public abstract class BaseFeach
    {
        #region 成员变量

        public const string Xml_Feach = "Feach";
        public const string Xml_FeachType = "FeachType";

        /// <summary>
        /// 数据索引
        /// </summary>
        protected long[] m_FeachArrayIndex;
        /// <summary>
        /// 电压数组
        /// </summary>
        protected float[] m_VolData;
        /// <summary>
        /// 电流数组
        /// </summary>
        protected float[] m_CurrentData;
        /// <summary>
        /// 时间数组
        /// </summary>
        protected float[] m_TimerData;

        #endregion

        #region 属性

        /// <summary>
        /// 抽稀方式类型
        /// </summary>
        public abstract FeachType FeachType { get; }

        /// <summary>
        /// 是否需要电压数据
        /// </summary>
        public virtual bool IsNeedVolData
        {
            get { return false; }
        }
        
        /// <summary>
        /// 是否需要电流数据
        /// </summary>
        public virtual bool IsNeedCurrentData
        {
            get { return false; }
        }
        
        /// <summary>
        /// 是否需要时间数据
        /// </summary>
        public virtual bool IsNeedTimeData
        {
            get { return false; }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 构造函数
        /// </summary>
        public BaseFeach()
        {
            DisposeData();
        }

        /// <summary>
        /// 检查大小
        /// </summary>
        /// <param name="size">new size</param>
        protected void CheckSize(int size)
        {
            // The index buffer only grows, and it is shared with callers through GetFeachIndex.
            if (m_FeachArrayIndex == null || m_FeachArrayIndex.Length < size)
            {
                m_FeachArrayIndex = new long[size];
            }
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="volData">电压数据</param>
        public void SetVolData(float[] volData)
        {
            // Only the reference is stored, so later changes by the caller are visible here.
            m_VolData = volData;
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="currentData">电流数据</param>
        public void SetCurrentData(float[] currentData)
        {
            m_CurrentData = currentData;
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="timeData">时间数据</param>
        public void SetTimeData(float[] timeData)
        {
            m_TimerData = timeData;
        }

        /// <summary>
        /// 清空数组
        /// </summary>
        private void DisposeData()
        {
            // Clearing these references lets a disposed instance be reused only after new arrays
            // are set.
            m_FeachArrayIndex = null;
            m_VolData = null;
            m_CurrentData = null;
            m_TimerData = null;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public virtual void Dispose()
        {
            DisposeData();
        }

        /// <summary>
        /// 得到抽稀方式的索引列表
        /// </summary>
        /// <param name="startDataIndex">数据起始位置</param>
        /// <param name="offset">偏移量</param>
        /// <param name="dataCount">数据个数</param>
        /// <param name="feachArrayIndex">抽稀索引列表</param>
        /// <returns>抽稀索引的个数</returns>
        public abstract int GetFeachIndex(long startDataIndex, int offset, int dataCount, out long[] feachArrayIndex);

        /// <summary>
        /// 复制
        /// </summary>
        /// <returns>BaseFeach</returns>
        public abstract BaseFeach Clone();

        /// <summary>
        /// 保存自定义的布局
        /// </summary>
        /// <param name="element">XmlElement</param>
        public abstract void SaveLayOut(XmlElement element);

        /// <summary>
        /// 加载自定义的布局
        /// </summary>
        /// <param name="node">XmlNode</param>
        public abstract void LoadLayOut(XmlNode node);

        #endregion
    }
}
