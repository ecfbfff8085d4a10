/*
 * Thins a voltage series by choosing which sample positions to keep. GetFeachIndex keeps a point
 * when its absolute series index is 0 or falls on every m_Resolution-th point. Otherwise it keeps
 * the point when the voltage differs from the preceding sample by more than m_ELimit. m_LastVol
 * carries the previous sample across calls, so the blocks of one series go through one instance in
 * order, and Init resets it to 0. The returned array is BaseFeach's shared index buffer, valid
 * only up to the returned count and overwritten by the next call.
 */
using System;
using System.Xml;
using ObdeVio;

namespace DrateZa
{
    public class EFeach : BaseFeach
    {
        #region 成员变量

        /// <summary>
        /// 电压下限Xml节点名称
        /// </summary>
        private string Xml_ELimit = "ELimit";
        /// <summary>
        /// 采样间隔Xml节点名称
        /// </summary>
        private string Xml_TimePerPoint = "TimePerPoint";
        /// <summary>
        /// 分辨率Xml节点名称
        /// </summary>
        private string Xml_Resolution = "Resolution";

        /// <summary>
        /// 电压下限
        /// </summary>
        private float m_ELimit;
        /// <summary>
        /// 采样间隔
        /// </summary>
        private float m_TimePerPoint;
        /// <summary>
        /// 分辨率
        /// </summary>
        private float m_Resolution;
        
        /// <summary>
        /// 记录上一点的电压
        /// </summary>
        private float m_LastVol;

        #endregion

        #region 方法

        /// <summary>
        /// 构造函数
        /// </summary>
        public EFeach()
        {
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="eLimit">电压下限</param>
        /// <param name="timePerPoint">采样间隔</param>
        /// <param name="resolution">分辨率</param>
        public void Init(float eLimit, float timePerPoint, int resolution)
        {
            m_ELimit = eLimit;
            m_TimePerPoint = timePerPoint;
            m_Resolution = resolution;
            // A resolution of 0 or less becomes 1, and since (index + 1) % 1 is always 0, every
            // point is then kept.
            if (m_Resolution <= 0)
            {
                m_Resolution = 1;
            }

            m_LastVol = 0;
        }

        #endregion

        #region 属性

        /// <summary>
        /// 抽稀方式类型
        /// </summary>
        public override FeachType FeachType { get { return FeachType.E; } }

        /// <summary>
        /// 是否需要电压数据
        /// </summary>
        public override bool IsNeedVolData
        {
            get { return true; }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 得到抽稀方式的索引列表
        /// </summary>
        /// <param name="startDataIndex">数据起始位置</param>
        /// <param name="offset">偏移量</param>
        /// <param name="dataCount">数据个数</param>
        /// <param name="feachArrayIndex">抽稀索引列表</param>
        /// <returns>抽稀索引的个数</returns>
        public override int GetFeachIndex(long startDataIndex, int offset, int dataCount, out long[] feachArrayIndex)
        {
            // Grows the shared index buffer to at least dataCount entries; it never shrinks.
            CheckSize(dataCount);
            int count = 0;
            for (int i = 0; i < dataCount; i++)
            {
                // pos addresses m_VolData and is what gets stored, while index is the absolute
                // series position used by the resolution rule.
                int pos = i + offset;
                float vol = m_VolData[pos];
                bool isAdd = false;
                // With m_Resolution 10 and startDataIndex 0, indices 0, 9, 19, 29 and so on pass
                // the time rule, because index + 1 is then a multiple of 10.
                long index = startDataIndex + i;

                //时间分辨率
                if (index == 0 || ((index + 1) % m_Resolution == 0))
                {
                    isAdd = true;
                }
                else
                {
                    //电压分辨率
                    float dV = Math.Abs(vol - m_LastVol);
                    // m_LastVol is the immediately preceding sample, not the last kept one: with
                    // m_ELimit 0.01, a step from 1.00 to 1.02 keeps the point, but a drift of
                    // 0.005 per sample is kept only at time-rule points.
                    if (dV > m_ELimit)
                    {
                        isAdd = true;
                    }
                }

                if (isAdd)
                {
                    m_FeachArrayIndex[count] = pos;
                    count++;
                }
                // Updated for every point, whether it was kept or not.
                m_LastVol = vol;
            }

            feachArrayIndex = m_FeachArrayIndex;
            return count;
        }

        /// <summary>
        /// 复制
        /// </summary>
        /// <returns>EFeach</returns>
        public override BaseFeach Clone()
        {
            // MemberwiseClone is shallow, so the copy shares the index buffer and the data arrays
            // with the source, while the limits and m_LastVol are copied as values.
            BaseFeach res = this.MemberwiseClone() as BaseFeach;
            return res;
        }

        /// <summary>
        /// 保存自定义的布局
        /// </summary>
        /// <param name="element">XmlElement</param>
        public override void SaveLayOut(XmlElement element)
        {
            element.AddChild(Xml_ELimit, m_ELimit);                        //电压下限
            element.AddChild(Xml_TimePerPoint, m_TimePerPoint);            //采样间隔
            element.AddChild(Xml_Resolution, m_Resolution);                //分辨率
        }

        /// <summary>
        /// 加载自定义的布局
        /// </summary>
        /// <param name="node">XmlNode</param>
        public override void LoadLayOut(XmlNode node)
        {
            //电压下限
            float eLimit = 0;
            // For nodes GetValue does not fill, the defaults are a limit of 0, an interval of 1
            // and a resolution of 10; Init then clamps the resolution and resets m_LastVol.
            node.GetValue(Xml_ELimit, ref eLimit);

            //采样间隔
            float timePerPoint = 1;
            node.GetValue(Xml_TimePerPoint, ref timePerPoint);

            //分辨率
            int resolution = 10;
            node.GetValue(Xml_Resolution, ref resolution);

            //初始化
            Init(eLimit, timePerPoint, resolution);
        }

        #endregion
    }
}
