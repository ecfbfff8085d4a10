/*
 * Detects, during a cyclic polarization reverse sweep, the first sample at which the voltage has
 * reached a start threshold inside a sweep window and the current magnitude then reaches a key
 * value. Thresholds are set through Init, or restored from XML by LoadLayOut, which calls Init.
 * Voltage and current arrays come through the base setters before each CheckTrig. Settings are
 * held in volts but samples are compared in millivolts, so every threshold is multiplied by 1000
 * and the reported voltage is divided by 1000. Whether the voltage threshold has been met is
 * remembered across CheckTrig calls until Init runs again.
 */
using System;
using ObdeVio;
using System.Xml;

namespace DrateZa
{
    /// <summary>
    /// 循环极化反扫探测
    /// </summary>
    public class CyclicPolarizationTrig : BaseTrig
    {
        /// <summary>
        /// SaveLayOut writes the four settings under these element names and LoadLayOut reads them
        /// back under the same names, so the two must stay in step for a saved layout to load.
        /// </summary>
        private const string Xml_SweptStartVol = "SweptStartVol";
        private const string Xml_SweptTopVol = "SweptTopVol";
        private const string Xml_StartVol = "StartVol";
        private const string Xml_CurrentKeyValue = "CurrentKeyValue";

        // 扫描开始电位：默认：-0.2V (单位:V)
        private float m_SweptStartVol;

        // 扫描到的最高电位：[保证j(激化电流)>0]：默认：1V(单位:V)
        private float m_SweptTopVol;

        // 探测开始电压
        private float m_StartVol;

        // 电流关键值 
        private float m_CurrentKeyValue;

        // 电压是否已经满足探测条件
        private bool m_IsVolTrig;

        /// <summary>
        /// 构造函数
        /// </summary>
        public CyclicPolarizationTrig()
        {
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="sweptStartVol">扫描开始电位：默认：-0.2V</param> 
        /// <param name="sweptTopVol">扫描到的最高电位：[保证j(激化电流)>0]:默认：1V</param> 
        /// <param name="startVol">探测开始电压</param> 
        /// <param name="currentKeyValue">电流关键值</param> 
        public void Init(float sweptStartVol, float sweptTopVol, float startVol, float currentKeyValue)
        {
            m_SweptStartVol = sweptStartVol;
            m_SweptTopVol = sweptTopVol;
            m_StartVol = startVol;
            m_CurrentKeyValue = currentKeyValue;
            // Clearing the remembered voltage state here means a reload through LoadLayOut
            // restarts detection at the voltage stage.
            m_IsVolTrig = false;
        }
        #region 重写

        /// <summary>
        /// 探测类型
        /// </summary>
        public override TrigType TrigType
        {
            get { return TrigType.CyclicPolarization; }
        }

        /// <summary>
        /// 是否需要电压数据
        /// </summary>
        public override bool IsNeedVolData
        {
            get { return true; }
        }

        /// <summary>
        /// 是否需要电流数据
        /// </summary>
        public override bool IsNeedCurrentData
        {
            get { return true; }
        }

        /// <summary>
        /// 检查探测条件，是否达到了自己的要求
        /// </summary>
        /// <param name="startPos">起始位置</param>
        /// <param name="serialDataCount">数据数量</param> 
        /// <param name="pos">真正探测的数据位置</param> 
        /// <param name="trigResult">探测结果</param> 
        public override bool CheckTrig(long startPos, int serialDataCount,
            out long pos, ref TrigResult trigResult)
        {
            // 0 is what callers see in pos whenever the method returns false.
            pos = 0;

            if (m_CurrentData == null || m_VolData == null)
            {
                return false;
            }

            // Only the first serialDataCount entries are read, so the arrays may be longer than
            // the batch but not shorter.
            if (m_CurrentData.Length < serialDataCount
                || m_VolData.Length < serialDataCount)
            {
                return false;
            }

            bool isFind;
            // Once an earlier batch has crossed the start voltage, every later batch is scanned
            // for current from its first sample.
            if (m_IsVolTrig)
            {
                // 如果已经开始了，那么直接检查电流值
                isFind = CheckCurrentData(0, serialDataCount, out pos);
            }
            else
            {
                // 找到Vol开始的索引

                int index = 0;
                // Example with a window of -0.2 to 1 V and a start of 0.5 V: the limits become
                // -200 to 1000 mV and the threshold 500 mV. Samples 100, 300, 520 give index 2,
                // and the current scan begins there.
                for (int i = 0; i < serialDataCount; i++)
                {
                    // 循环极化反扫的m_VolData数据是单位变成mV数据：5.5。所以m_SweptStartVol, m_SweptTopVol 也应该进行相应的变化
                    float tmpvol = m_VolData[i];
                    // The first sample outside the window ends the search, so no sample after it
                    // in this batch is examined.
                    if (!IsStartTopStep(tmpvol))
                    {
                        break;
                    }

                    if (tmpvol >= m_StartVol * 1000)
                    {
                        index = i;

                        // 开始探测CurrentValue的值
                        m_IsVolTrig = true;
                        break;
                    }
                }

                // The flag stays set for later calls, even after a trigger, until Init clears it.
                if (m_IsVolTrig)
                {
                    // 找到电压满足条件的了，找电流满足条件的
                    isFind = CheckCurrentData(index, serialDataCount, out pos);
                }
                else
                {
                    isFind = false;
                }
            }

            if (isFind)
            {
                // pos is an index into this batch's arrays, not an absolute position, and the
                // voltage is converted back to volts.
                trigResult.TrigVol = m_VolData[pos] / 1000;
                trigResult.TrigCurrent = m_CurrentData[pos];
            }

            return isFind;
        }

        /// <summary>
        /// 验证是否是最低电位到最高电位之间
        /// </summary>
        private bool IsStartTopStep(float vol)
        {
            // Both bounds are inclusive. With -0.2 and 1, the values -200 and 1000 mV pass and
            // 1000.5 does not.
            if (vol >= m_SweptStartVol * 1000
             && vol <= m_SweptTopVol * 1000)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 检查电流数据
        /// </summary>
        private bool CheckCurrentData(int index, int serialDataCount, out long pos)
        {
            pos = 0;

            bool isBreak = false;

            // The scan starts at the crossing index, so the sample that crossed the voltage
            // threshold is itself tested.
            for (int i = index; i < serialDataCount; i++)
            {
                // 循环极化反扫的m_VolData数据是单位变成mV数据：5.5。所以m_SweptStartVol, m_SweptTopVol 也应该进行相应的变化
                float tmpvol = m_VolData[i];
                if (!IsStartTopStep(tmpvol))
                {
                    break;
                }
                float value = m_CurrentData[i];
                // Signs are ignored on both sides. A key of -0.001 triggers on a current of 0.001
                // or -0.002.
                if (Math.Abs(value) >= Math.Abs(m_CurrentKeyValue))
                {
                    isBreak = true;
                    pos = i;
                    break;
                }
            }

            return isBreak;
        }
        #endregion

        /// <summary>
        /// 保存探测布局
        /// </summary>
        public override void SaveLayOut(XmlElement element)
        {
            ExtFun.AddChild(element, Xml_SweptStartVol, m_SweptStartVol);
            ExtFun.AddChild(element, Xml_SweptTopVol, m_SweptTopVol);
            ExtFun.AddChild(element, Xml_StartVol, m_StartVol);
            ExtFun.AddChild(element, Xml_CurrentKeyValue, m_CurrentKeyValue);
        }

        /// <summary>
        /// 加载探测配置
        /// </summary>
        public override void LoadLayOut(XmlNode node)
        {
            // The locals start at 0 and are passed by ref to ExtFun.GetValue; then all four go
            // through Init together.
            float sweptStartVol = 0;
            float sweptTopVol = 0;
            float startVol = 0;
            float currentKeyValue = 0;

            ExtFun.GetValue(node, Xml_SweptStartVol, ref sweptStartVol);
            ExtFun.GetValue(node, Xml_SweptTopVol, ref sweptTopVol);
            ExtFun.GetValue(node, Xml_StartVol, ref startVol);
            ExtFun.GetValue(node, Xml_CurrentKeyValue, ref currentKeyValue);

            Init(sweptStartVol, sweptTopVol, startVol, currentKeyValue);
        }
    }
}
