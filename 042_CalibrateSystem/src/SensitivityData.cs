/*
 * Holds one point of a standard sensor's sensitivity table, a frequency and a sensitivity value,
 * with accessors, a copy method and XML save and load; StandardSensor keeps a list of these and
 * looks values up by frequency. Its item element name "Item" is the same as PhaseData's, which
 * works because StandardSensor writes each list under its own container element.
 */
using System.Xml;
using ObdeVio;

namespace CalibrateSystem
{
    /// <summary>   
    /// 标准传感器灵敏度数据
    /// </summary>
    public class SensitivityData
    {
        #region 常量

        //保存xml节点
        public const string Xml_SensitivityData = "Item";

        //保存xml名称
        private const string Xml_Freq = "Freq";
        private const string Xml_Sensitivity = "Sensitivity";

        #endregion

        #region 成员变量

        //频率
        private float m_Freq;

        //灵敏度值
        private float m_Sensitivity;

        #endregion

        #region 构造

        public SensitivityData(float freq, float sensitivity)
        {
            m_Freq = freq;
            m_Sensitivity = sensitivity;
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
        /// 设置灵敏度
        /// </summary>
        public void SetSensitivity(float sensitivity)
        {
            m_Sensitivity = sensitivity;
        }

        /// <summary>   
        /// 获取灵敏度
        /// </summary>
        public float GetSensitivity()
        {
            return m_Sensitivity;
        }

        /// <summary>   
        /// 克隆自己
        /// </summary>
        public SensitivityData Clone()
        {
            // A member-wise copy of two floats, so the clone is fully independent;
            // StandardSensor.Clone uses it to copy each table point.
            return  this.MemberwiseClone() as SensitivityData;
        }

        #region xml保存

        public void SaveLayOut(XmlElement element)
        {
            ExtFun.AddChild(element, Xml_Freq, m_Freq);
            ExtFun.AddChild(element, Xml_Sensitivity, m_Sensitivity);
        }

        /// <summary> 
        /// 加载布局
        /// </summary>
        public static SensitivityData LoadLayOut(XmlNode node)
        {
            // Freq and Sensitivity start at 0 and are read back under the same names SaveLayOut
            // writes.
            float freq = 0;
            float sensitivity = 0;
            ExtFun.GetValue(node, Xml_Freq, ref freq);
            ExtFun.GetValue(node, Xml_Sensitivity, ref sensitivity);

            return new SensitivityData(freq, sensitivity);
        }

        #endregion

        #endregion
    }
}
