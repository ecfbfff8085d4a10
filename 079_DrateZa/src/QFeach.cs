/*
 * Thins a series by charge. GetFeachIndex copies the block's current samples, runs them through an
 * ElecIntegral and applies the same keep rules as the current and voltage thinning to the
 * resulting values. A point is kept when its absolute series index is 0 or falls on every
 * m_Resolution-th point, or when its value differs from the previous one by more than m_QLimit.
 * Init or LoadLayOut has to run before GetFeachIndex, since only the private Init creates the
 * integrator. Both the integrator and m_LastQ persist across calls.
 */
using System;
using System.Xml;
using ObdeVio;

namespace DrateZa
{
    public class QFeach : BaseFeach
    {
        #region 成员变量

        /// <summary>
        /// 电量下限Xml节点名称
        /// </summary>
        private string Xml_QLimit = "QLimit";
        /// <summary>
        /// 采样间隔Xml节点名称
        /// </summary>
        private string Xml_TimePerPoint = "TimePerPoint";
        /// <summary>
        /// 分辨率Xml节点名称
        /// </summary>
        private string Xml_Resolution = "Resolution";
        /// <summary>
        /// 采样率Xml节点名称
        /// </summary>
        private string Xml_SampleFreq = "SampleFreq";

        /// <summary>
        /// 电量下限
        /// </summary>
        private float m_QLimit;
        /// <summary>
        /// 采样间隔
        /// </summary>
        private float m_TimePerPoint;
        /// <summary>
        /// 分辨率
        /// </summary>
        private float m_Resolution;
        /// <summary>
        /// 采样率
        /// </summary>
        private float m_SampleFreq;
        
        /// <summary>
        /// 记录上一点的电量
        /// </summary>
        private float m_LastQ;

        /// <summary>
        /// 临时数组
        /// </summary>
        private float[] m_Temp;
        /// <summary>
        /// 积分器
        /// </summary>
        private ElecIntegral m_Integral;

        #endregion

        #region 属性

        /// <summary>
        /// 抽稀方式类型
        /// </summary>
        public override FeachType FeachType { get { return FeachType.Q; } }

        /// <summary>
        /// 是否需要电流数据
        /// </summary>
        public override bool IsNeedCurrentData
        {
            get { return true; }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="qLimit">电量下限</param>
        /// <param name="timePerPoint">采样间隔</param>
        /// <param name="resolution">分辨率</param>
        /// <param name="sampleFreq">采样率</param>
        public void Init(float qLimit, float timePerPoint, int resolution, float sampleFreq)
        {
            m_QLimit = qLimit;
            m_TimePerPoint = timePerPoint;
            m_Resolution = resolution;
            m_SampleFreq = sampleFreq;
            // A resolution of 0 or less becomes 1, which keeps every point.
            if (m_Resolution <= 0)
            {
                m_Resolution = 1;
            }

            m_LastQ = 0;

            // Clears the temporary buffer and builds a new integrator, so re-initializing drops
            // any running integration.
            Init();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            m_Temp = null;
            m_Integral = new ElecIntegral();
            // Uses the same settings as the capacity trigger: two bands, the sample rate as both
            // rate and second frequency, false for SetIsUserFilter and a rank count of 1.
            SetFilterParam(m_Integral, 2, m_SampleFreq, m_SampleFreq, false, 1);
        }

        /// <summary>
        /// 设置滤波器参数
        /// </summary>
        /// <param name="filter">滤波器</param>
        /// <param name="nBand">带数</param>
        /// <param name="sampleFreq">采样频率</param>
        /// <param name="DownFreq">滤波下截止频率</param>
        /// <param name="smooth">是否启用滤波</param>
        /// <param name="rankCount">滤波值前后点数</param>
        private static void SetFilterParam(ElecIntegral filter, int nBand, float sampleFreq, float DownFreq, bool smooth, int rankCount)
        {
            filter.SetBand(nBand);
            filter.SetRate(sampleFreq);
            filter.SetFreq2(DownFreq);
            filter.SetIsUserFilter(smooth);
            filter.CalCoef(rankCount);
            filter.Reset();
        }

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
            // Both buffers only grow, and each call uses just their first dataCount slots.
            CheckSize(dataCount);
            if (m_Temp == null || m_Temp.Length < dataCount)
            {
                m_Temp = new float[dataCount];
            }
            // The copy starts at offset, so m_Temp[i] matches m_CurrentData[offset + i]; the
            // integrator works on the copy, not on m_CurrentData.
            Array.Copy(m_CurrentData, offset, m_Temp, 0, dataCount);

            //计算电量
            if (startDataIndex == 0)
            {
                // Only the block starting at series position 0 seeds the integrator, with its
                // first sample divided by m_SampleFreq; later blocks reuse the running m_Integral.
                m_Integral.SetInitValue(m_Temp[0] / m_SampleFreq);
            }
            m_Integral.DealData(m_Temp, dataCount, 0);

            int count = 0;
            for (int i = 0; i < dataCount; i++)
            {
                int pos = i + offset;
                // q is read back from m_Temp after DealData, with no initial offset or unit
                // conversion applied.
                float q = m_Temp[i];
                bool isAdd = false;
                // Example with m_Resolution 5 and startDataIndex 10: index 14 passes the time rule
                // because 15 % 5 is 0, while index 12 is kept only if it differs from index 11's
                // value by more than m_QLimit.
                long index = startDataIndex + i;

                //时间分辨率
                if (index == 0 || ((index + 1) % m_Resolution == 0))
                {
                    isAdd = true;
                }
                else
                {
                    //电量分辨率
                    float dQ = Math.Abs(q - m_LastQ);
                    if (dQ > m_QLimit)
                    {
                        isAdd = true;
                    }
                }

                if (isAdd)
                {
                    // Stores the array position offset + i, not the series index.
                    m_FeachArrayIndex[count] = pos;
                    count++;
                }
                // Updated for every point, so the comparison is always with the immediately
                // preceding value.
                m_LastQ = q;
            }

            // The caller gets BaseFeach's shared buffer; only the first count entries belong to
            // this call.
            feachArrayIndex = m_FeachArrayIndex;
            return count;
        }

        /// <summary>
        /// 复制
        /// </summary>
        /// <returns>QFeach</returns>
        public override BaseFeach Clone()
        {
            QFeach res = this.MemberwiseClone() as QFeach;
            // MemberwiseClone copies the buffer and integrator references. Init then gives the
            // copy a null temp buffer and a new integrator, while the index buffer and the data
            // arrays stay shared.
            res.Init();
            return res;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // m_Temp is not cleared here, but m_Integral becomes null, so Init or LoadLayOut must
            // run again before GetFeachIndex.
            m_Integral = null;
        }

        /// <summary>
        /// 保存自定义的布局
        /// </summary>
        /// <param name="element">XmlElement</param>
        public override void SaveLayOut(XmlElement element)
        {
            element.AddChild(Xml_QLimit, m_QLimit);                        //电量下限
            element.AddChild(Xml_TimePerPoint, m_TimePerPoint);            //采样间隔
            element.AddChild(Xml_Resolution, m_Resolution);                //分辨率
            element.AddChild(Xml_SampleFreq, m_SampleFreq);                //采样率
        }

        /// <summary>
        /// 加载自定义的布局
        /// </summary>
        /// <param name="node">XmlNode</param>
        public override void LoadLayOut(XmlNode node)
        {
            //电量下限
            float qLimit = 0;
            node.GetValue(Xml_QLimit, ref qLimit);

            //采样间隔
            float timePerPoint = 1;
            node.GetValue(Xml_TimePerPoint, ref timePerPoint);

            //分辨率
            int resolution = 10;
            node.GetValue(Xml_Resolution, ref resolution);

            //采样率
            float sampleFreq = 1;
            // For nodes GetValue does not fill, the defaults are a limit of 0, an interval of 1, a
            // resolution of 10 and a sample rate of 1.
            node.GetValue(Xml_SampleFreq, ref sampleFreq);

            //初始化
            Init(qLimit, timePerPoint, resolution, sampleFreq);
        }

        #endregion
    }
}
