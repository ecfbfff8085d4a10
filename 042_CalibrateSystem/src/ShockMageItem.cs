/*
 * Represents one shock step: an id plus its acceleration in m/s² and in g. The setters reject zero
 * or negative input and recompute the other unit through ShockMageCal, while the constructor and
 * LoadLayOut store values exactly as given. Each step saves itself as Id, Ms2Value and GValue
 * child elements, and the static LoadLayOut rebuilds it from them.
 */
#region NameSpaceReferences

using System.Xml;
using ObdeVio;


#endregion

namespace CalibrateSystem
{
    /// <summary>
    /// 冲击台阶单位项
    /// </summary>
    public class ShockMageItem
    {
        #region Constant Variable

        /// <summary>
        /// xml冲击台阶单位项标识
        /// </summary>
        public const string Xml_ShockMageItem = "Item";

        private const string XML_Id= "Id";
        private const string Xml_Ms2Value = "Ms2Value";
        private const string Xml_GValue = "GValue";

        #endregion
        
        #region Member Variable

        private int m_Id = 0;
        private float m_Ms2Value = 0;
        private float m_GValue = 0;

        #endregion

        /// <summary>
        /// Internal, so only code in this assembly creates steps; the two units are not checked
        /// against each other here.
        /// </summary>
        internal ShockMageItem(int id, float ms2Value, float gValue)
        {
            m_Id = id;
            m_Ms2Value = ms2Value;
            m_GValue = gValue;
        }

        public ShockMageItem Clone()
        {
            // All three fields are value types, so the copy shares nothing with the original.
            return MemberwiseClone() as ShockMageItem;
        }

        public int GetId()
        {
            return m_Id;
        }

        /// <summary>
        /// ShockMage.Sort calls this to renumber steps by position.
        /// </summary>
        public void SetId(int id)
        {
            m_Id = id;
        }

        /// <summary>
        /// 获取冲击台阶的加速度，单位是：m/s^2
        /// </summary>
        /// <returns></returns>
        public float GetMs2Value()
        {
            return m_Ms2Value;
        }

        /// <summary>
        /// 设置加速度单位
        /// </summary>
        /// <param name="ms2Value"></param>
        public void SetMs2Value(float ms2Value)
        {
            // Non-positive values are ignored and leave both units unchanged; otherwise 4900 m/s²,
            // for example, sets 500 g.
            if (ms2Value <= 0)
            {
                return;
            }
            m_Ms2Value = ms2Value;
            //设置GValue 与ms2正相关
            m_GValue = ShockMageCal.GetG(ms2Value);
        }

        /// <summary>
        /// 获取冲击台阶的加速度，单位是：g
        /// </summary>
        /// <returns></returns>
        public float GetGValue()
        {
            return m_GValue;
        }

        /// <summary>
        /// 设置g单位
        /// </summary>
        /// <param name="gValue"></param>
        public void SetGValue(float gValue)
        {
            // Same rule in the other direction: 500 g sets 4900 m/s², and zero or negative input
            // is ignored.
            if (gValue <= 0)
            {
                return;
            }
            m_GValue = gValue;
            //设置GValue 与ms2正相关
            m_Ms2Value = ShockMageCal.GetMs2(gValue);
        }

        #region ILayOut 成员

        /// <summary>
        /// 保存冲击台阶信息
        /// </summary>
        /// <param name="root"></param>
        public void SaveLayOut(XmlElement root)
        {
            ExtFun.AddChild(root, XML_Id, m_Id);
            ExtFun.AddChild(root, Xml_Ms2Value, m_Ms2Value);
            ExtFun.AddChild(root, Xml_GValue, m_GValue);
        }

        /// <summary>
        /// 加载冲击台阶信息
        /// </summary>
        /// <param name="node"></param>
        public static ShockMageItem LoadLayOut(XmlNode node)
        {
            // Each value starts at 0 and is passed by ref to ExtFun.GetValue; the results go
            // straight to the constructor, bypassing the positive check in the setters.
            int id = 0;
            ExtFun.GetValue(node, XML_Id, ref id);
            float ms2Value = 0;
            ExtFun.GetValue(node, Xml_Ms2Value, ref ms2Value);
            float gValue = 0;
            ExtFun.GetValue(node, Xml_GValue, ref gValue);
            return new ShockMageItem(id, ms2Value, gValue);
        }

        #endregion
    }
}
