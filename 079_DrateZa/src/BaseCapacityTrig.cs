/*
 * Detects a charge threshold in a block of current samples. CheckTrig copies the block into a
 * reusable buffer and runs it through an ElecIntegral, then adds the configured initial charge and
 * converts the result with ElecIntegral.Convert_MAS_To_MAH. It then asks the subclass's IsTrig
 * about each point in order. Init(initCapacity, sampleFreq, trigCapacity) or LoadLayOut has to run
 * before CheckTrig, because only the private Init creates the integrator. The integrator lives
 * across calls and is seeded only when a block starts at series position 0, so the blocks of one
 * series go through the same instance in order.
 */
using System;
using System.Xml;
using DrateZa;
using ObdeVio;

namespace DrateZa
{
    public abstract class BaseCapacityTrig : BaseTrig
    {
        #region 成员变量

        /// <summary>
        /// 初始电量Xml节点名称
        /// </summary>
        private const string Xml_InitCapacity = "InitCapacity";
        /// <summary>
        /// 采样频率Xml节点名称
        /// </summary>
        private const string Xml_SampleFreq = "SampleFreq";
        /// <summary>
        /// 触发电量Xml节点名称
        /// </summary>
        private const string Xml_TrigCapacity = "TrigCapacity";

        /// <summary>
        /// 初始电量
        /// </summary>
        private float m_InitCapacity;

        /// <summary>
        /// 采样率
        /// </summary>
        private float m_SampleFreq;

        /// <summary>
        /// 触发电量
        /// </summary>
        protected float m_TrigCapacity;

        /// <summary>
        /// 临时数组
        /// </summary>
        private float[] m_Temp;

        /// <summary>
        /// 积分器
        /// </summary>
        private ElecIntegral m_Integral;

        #endregion

        #region 方法

        /// <summary>
        /// 构造函数
        /// </summary>
        public BaseCapacityTrig()
        {
            // m_Integral is not created here and stays null until Init runs.
            m_Temp = null;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="initCapacity">初始电量</param>
        /// <param name="sampleFreq">采样频率</param>
        /// <param name="trigCapacity">触发电量</param>
        public void Init(float initCapacity, float sampleFreq, float trigCapacity)
        {
            m_InitCapacity = initCapacity;
            m_SampleFreq = sampleFreq;
            m_TrigCapacity = trigCapacity;
            // Builds a new integrator with the new sample rate, so any integration carried over
            // from earlier blocks is dropped.
            Init();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            m_Integral = new ElecIntegral();
            // Uses two bands, passes the sample rate both as rate and as the second frequency,
            // passes false to SetIsUserFilter and uses a rank count of 1.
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

        #endregion

        #region 属性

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
        /// 改变触发信息
        /// </summary>
        /// <param name="obj">触发信息</param>
        public override void ChangeTrigInfo(object obj)
        {
            // Replaces only the initial charge offset, parsed from obj's string form by
            // ExtFun.ToFloat; the integrator and the trigger level are left as they are.
            m_InitCapacity = ExtFun.ToFloat(obj.ToString());
        }

        /// <summary>
        /// 查找触发信息
        /// </summary>
        /// <param name="serialStartPos">连续数据数组的起始位置</param>
        /// <param name="serialDataCount">连续数据个数</param>
        /// <param name="pos">触发信息的位置</param>
        /// <param name="trigResult">触发结果记录</param>
        /// <returns>是否触发</returns>
        public override bool CheckTrig(long serialStartPos, int serialDataCount, out long pos, ref TrigResult trigResult)
        {
            pos = 0;
            // The block needs serialDataCount current samples starting at index 0; with no data or
            // too few, no trigger is reported and pos stays 0.
            if (m_CurrentData == null || m_CurrentData.Length < serialDataCount)
            {
                return false;
            }

            // The buffer only grows: a 100-point block after a 200-point one reuses the 200-slot
            // array and uses just its first 100 slots.
            if (m_Temp == null || m_Temp.Length < serialDataCount)
            {
                m_Temp = new float[serialDataCount];
            }
            // The integrator works on this copy, so m_CurrentData keeps the raw samples that
            // TrigCurrent reports below.
            Array.Copy(m_CurrentData, 0, m_Temp, 0, serialDataCount);

            //计算电量
            if (serialStartPos == 0)
            {
                // Only the first block of a series seeds the integrator, with the first sample
                // divided by the sample rate; later blocks continue with the same m_Integral.
                m_Integral.SetInitValue(m_Temp[0] / m_SampleFreq);
            }
            m_Integral.DealData(m_Temp, serialDataCount, 0);

            //触发查找
            bool flag = false;
            for (int i = 0; i < serialDataCount; i++)
            {
                //判断是否触发
                float tmp = ElecIntegral.Convert_MAS_To_MAH(m_Temp[i] + m_InitCapacity);
                if (IsTrig(tmp))
                {
                    flag = true;
                    // pos is the index inside this block, not serialStartPos + i.
                    pos = i;
                    trigResult.TrigCurrent = m_CurrentData[i];
                    break;
                }
            }

            return flag;
        }

        /// <summary>
        /// 判断是否触发
        /// </summary>
        /// <param name="val">电量的值</param>
        /// <returns>是否触发</returns>
        protected abstract bool IsTrig(float val);

        /// <summary>
        /// 复制
        /// </summary>
        /// <returns>触发类</returns>
        public override BaseTrig Clone()
        {
            BaseTrig res = base.Clone();
            BaseCapacityTrig trig = res as BaseCapacityTrig;
            // The copy gets a freshly built integrator from its copied sample rate, so it does not
            // continue the source's running integration.
            trig.Init();
            return res;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // After this, Init or LoadLayOut must run again before CheckTrig, since the integrator
            // is gone.
            m_Integral = null;
            m_Temp = null;
        }


        /// <summary>
        /// 保存自定义的布局
        /// </summary>
        /// <param name="element">XmlElement</param>
        public override void SaveLayOut(XmlElement element)
        {
            element.AddChild(Xml_InitCapacity, m_InitCapacity);
            element.AddChild(Xml_SampleFreq, m_SampleFreq);
            element.AddChild(Xml_TrigCapacity, m_TrigCapacity);
        }

        /// <summary>
        /// 加载自定义的布局
        /// </summary>
        /// <param name="node">XmlNode</param>
        public override void LoadLayOut(XmlNode node)
        {
            //初始电量
            float initCapacity = 0;
            // The locals start at 0, 1 and 0 and keep those values for any node that GetValue does
            // not fill; a sample rate of 1 keeps the seed division in CheckTrig away from zero.
            node.GetValue(Xml_InitCapacity, ref initCapacity);

            //采样频率
            float sampleFreq = 1;
            node.GetValue(Xml_SampleFreq, ref sampleFreq);

            //触发电量
            float trigCapacity = 0;
            node.GetValue(Xml_TrigCapacity, ref trigCapacity);

            //初始化
            Init(initCapacity, sampleFreq, trigCapacity);
        }

        #endregion
    }
}
