/*
 * Represents one calibration point: an id, a frequency, an amplitude and a used flag, created by
 * CalibrateFreq or rebuilt from XML by the static LoadLayOut. SaveLayOut writes the four values as
 * child elements, and LoadLayOut reads back the same child names, so the two must keep matching
 * names.
 */
using ObdeVio;
using System.Xml;

namespace CalibrateSystem
{
    /// <summary>
    /// 设备校准频率及幅值参数项
    /// </summary>
    public class CalibrateFreqItem
    {
        //保存参数/加载参数 XML用
        public const string XML_CalibrateFreqItem = "Item";
        private const string XML_ID = "Id";
        private const string XML_FREQ = "Freq";
        private const string XML_MAGE = "Mage";
        private const string XML_IsUse = "IsUser";

        /// <summary>
        /// Position number; CalibrateFreq rewrites it as 1 to n after sorting, so a value set here
        /// does not survive those edits.
        /// </summary>
        private int m_Id; //序列
        private float m_Freq;   //频率
        private float m_Mage;   //幅值
        private bool m_IsUse;  //使用状态
        internal CalibrateFreqItem(int id, float freq, float mage, bool isUse)
        {
            m_Id = id;
            m_Freq = freq;
            m_Mage = mage;
            m_IsUse = isUse;
        }
        /// <summary>
        /// 获取频率参数Id
        /// </summary>
        /// <returns></returns>
        public int GetId()
        {
            return m_Id;
        }
        /// <summary>
        /// 设置频率参数Id
        /// </summary>
        /// <param name="id"></param>
        public void SetId(int id)
        {
            m_Id = id;
        }
        /// <summary>
        /// 获取频率
        /// </summary>
        /// <returns></returns>
        public float GetFreq()
        {
            return m_Freq;
        }
        /// <summary>
        /// 设置频率
        /// </summary>
        /// <param name="freq"></param>
        public void SetFreq(float freq)
        {
            // Negative frequencies are ignored; zero is accepted, and CalibrateFreq uses 0 for the
            // points it appends.
            if (freq < 0)
            {
                return;
            }
            m_Freq = freq;
        }
        /// <summary>
        /// 获取幅值
        /// </summary>
        /// <returns></returns>
        public float GetMage()
        {
            return m_Mage;
        }
        /// <summary>
        /// 设置幅值
        /// </summary>
        /// <param name="mage"></param>
        public void SetMage(float mage)
        {
            // Negative amplitudes are ignored; zero is accepted.
            if (mage < 0)
            {
                return;
            }
            m_Mage = mage;
        }
        /// <summary>
        /// 获取使用状态
        /// </summary>
        /// <returns></returns>
        public bool GetIsUse()
        {
            return m_IsUse;
        }
        /// <summary>
        /// 设置使用状态
        /// </summary>
        /// <param name="isUse"></param>
        public void SetIsUse(bool isUse)
        {
            m_IsUse = isUse;
        }
        /// <summary>
        /// 克隆一个 CalibrateFreqItem
        /// </summary>
        /// <returns></returns>
        public CalibrateFreqItem Clone()
        {
            // Every field is a value type, so the memberwise copy is fully independent of the
            // source.
            return MemberwiseClone() as CalibrateFreqItem;
        }

        /// <summary>
        /// 保存布局参数
        /// </summary>
        /// <param name="root"></param>
        public void SaveLayOut(XmlElement root)
        {
            ExtFun.AddChild(root, XML_ID, m_Id);
            ExtFun.AddChild(root, XML_FREQ, m_Freq);
            ExtFun.AddChild(root, XML_MAGE, m_Mage);
            ExtFun.AddChild(root, XML_IsUse, m_IsUse);

        }
        /// <summary>
        /// 加载布局参数
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public static CalibrateFreqItem LoadLayOut(XmlNode node)
        {
            // The locals start at 0, 0, 0 and false and are passed by ref to ExtFun.GetValue; the
            // point is built from whatever they hold afterwards.
            int id = 0;
            ExtFun.GetValue(node, XML_ID, ref id);
            float freq = 0;
            ExtFun.GetValue(node, XML_FREQ, ref freq);
            float mage = 0;
            ExtFun.GetValue(node, XML_MAGE, ref mage);
            bool isUse = false;
            ExtFun.GetValue(node, XML_IsUse, ref isUse);

            return new CalibrateFreqItem(id, freq, mage, isUse);
        }
    }


}
