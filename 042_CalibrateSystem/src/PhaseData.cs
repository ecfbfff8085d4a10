/*
 * Holds one point of a standard sensor's phase table, a frequency and a phase value, with
 * accessors, a copy method and XML save and load. SaveLayOut writes Freq and Phase children into
 * an element the caller has already created, and LoadLayOut reads the same two names back into a
 * new object.
 */
using System.Xml;
using ObdeVio;

namespace CalibrateSystem
{
    /// <summary>   
    /// 标准传感器相位差
    /// </summary>
    public class PhaseData
    {
        #region 常量

        //保存xml节点
        public const string Xml_PhaseData = "Item";

        //保存xml名称
        private const string Xml_Freq = "Freq";
        private const string Xml_Phase = "Phase";

        #endregion

        #region 成员变量

        //频率
        private float m_Freq;

        //相位差
        private float m_Phase;

        #endregion

        #region 构造

        public PhaseData(float freq, float phase)
        {
            m_Freq = freq;
            m_Phase = phase;
        }

        #endregion

        #region 公有方法

        /// <summary>   
        /// 设置频率
        /// </summary>
        public void SetFreq(float freq)
        {
            m_Freq = freq;
        }

        /// <summary>   
        /// 获取频率
        /// </summary>
        public float GetFreq()
        {
            return m_Freq;
        }

        /// <summary>   
        /// 设置相位差
        /// </summary>
        public void SetPhase(float sensitivity)
        {
            m_Phase = sensitivity;
        }

        /// <summary>   
        /// 获取相位差
        /// </summary>
        public float GetPhase()
        {
            return m_Phase;
        }

        /// <summary>   
        /// 克隆自己
        /// </summary>
        public PhaseData Clone()
        {
            // Both fields are floats, so the member-wise copy shares nothing with the original;
            // StandardSensor.Clone relies on this for its deep copy.
            return this.MemberwiseClone() as PhaseData;
        }

        #region xml保存

        public void SaveLayOut(XmlElement element)
        {
            ExtFun.AddChild(element, Xml_Freq, m_Freq);
            ExtFun.AddChild(element, Xml_Phase, m_Phase);
        }

        /// <summary> 
        /// 加载布局
        /// </summary>
        public static PhaseData LoadLayOut(XmlNode node)
        {
            // Both values start at 0 and are then passed by ref to ExtFun.GetValue, which looks
            // them up under the names SaveLayOut writes.
            float freq = 0;
            float phase = 0;
            ExtFun.GetValue(node, Xml_Freq, ref freq);
            ExtFun.GetValue(node, Xml_Phase, ref phase);

            return new PhaseData(freq, phase);
        }

        #endregion

        #endregion
    }
}
