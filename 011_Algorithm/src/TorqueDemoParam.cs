/*
 * Holds four material and geometry values for a torque demo and moves them to and from XML.
 * SaveParamNode writes each value as a child element of the given node, and LoadParamNode walks a
 * node's children and hands each one to SetValue, which matches it by element name and parses the
 * text into the field. IsSampleParam compares two instances value by value, and Clone makes an
 * independent copy.
 */
using System;
using System.Xml;
using System.Globalization;

namespace Algorithm
{
    public class TorqueDemoParam
    {
        public const String Unit = "Nm";
        public const String TORQUEPARAM = "TorqueDemoParam";

        /// <summary>
        /// These element names link saving and loading: if stored XML uses a different name,
        /// SetValue skips that element and the field keeps its value.
        /// </summary>
        protected const String POSION = "Posion";
        protected const String ELASTICITY = "Elasticity";
        protected const String OUTSIDEDIA = "OutsideDia";
        protected const String INSIDEDIA = "InsideDia";

        //泊松系数
        public float m_Posion = 0.28F;
        //弹性模量
        public float m_Elasticity = 1.0F;

        //外径
        public float m_OutsideDia = 1.0F;

        //内径
        public float m_InsideDia = 0;

        /// <summary>
        /// Returns true only when all four values match as judged by SignalAttri.IsValueEqual;
        /// param must not be null.
        /// </summary>
        public bool IsSampleParam(TorqueDemoParam param)
        {
            return SignalAttri.IsValueEqual(param.m_Posion, this.m_Posion)
                 && SignalAttri.IsValueEqual(param.m_Elasticity, this.m_Elasticity)
                 && SignalAttri.IsValueEqual(param.m_OutsideDia, this.m_OutsideDia) 
                 && SignalAttri.IsValueEqual(param.m_InsideDia, this.m_InsideDia) 
                ;
        }

        /// <summary>
        /// 参数保存
        /// </summary>
        public void SaveParamNode(XmlElement node)
        {
            //Poision
            XmlElement itemNode;
            // node must belong to a document, since its OwnerDocument creates the children;
            // calling this twice on the same node appends a second set of four elements.
            itemNode = node.OwnerDocument.CreateElement(POSION);
            // Values are written with the current culture's number format; loading reads them with
            // either a dot or a comma as the decimal separator.
            itemNode.InnerText = m_Posion.ToString();
            node.AppendChild(itemNode);

            //Elasticity
            itemNode = node.OwnerDocument.CreateElement(ELASTICITY);
            itemNode.InnerText = m_Elasticity.ToString();
            node.AppendChild(itemNode);

            //OutsideDia
            itemNode = node.OwnerDocument.CreateElement(OUTSIDEDIA);
            itemNode.InnerText = m_OutsideDia.ToString();
            node.AppendChild(itemNode);

            //InsideDia
            itemNode = node.OwnerDocument.CreateElement(INSIDEDIA);
            itemNode.InnerText = m_InsideDia.ToString();
            node.AppendChild(itemNode);
        }

        /// <summary>
        /// 参数加载
        /// </summary>
        public void LoadParamNode(XmlNode node)
        {
            // Children are applied in order, so with a repeated element name the last one wins,
            // and a value with no element keeps its current value.
            foreach (XmlNode itemNode in node.ChildNodes)
            {
                SetValue(itemNode, itemNode.Name, itemNode.InnerText);
            }
        }

        public void SetValue(XmlNode node, String name, String strValue)
        {
            switch (name)
            {
                case POSION:
                    // A failed TryParse sets the field to 0 before the fallback runs. Under a
                    // comma-decimal culture "2.5" fails first, then parses invariantly to 2.5; if
                    // both parses fail the field stays 0.
                    if (!float.TryParse(strValue, NumberStyles.Float, CultureInfo.CurrentCulture, out m_Posion))
                        float.TryParse(strValue.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out m_Posion);
                    break;

                case ELASTICITY:
                    if (!float.TryParse(strValue, NumberStyles.Float, CultureInfo.CurrentCulture, out m_Elasticity))
                        float.TryParse(strValue.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out m_Elasticity);
                    break;

                case OUTSIDEDIA:
                    if (!float.TryParse(strValue, NumberStyles.Float, CultureInfo.CurrentCulture, out m_OutsideDia))
                        float.TryParse(strValue.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out m_OutsideDia);
                    break;

                case INSIDEDIA:
                    if (!float.TryParse(strValue, NumberStyles.Float, CultureInfo.CurrentCulture, out m_InsideDia))
                        float.TryParse(strValue.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out m_InsideDia);
                    break;
       

                default:
                    break;
            }
        }

        /// <summary>
        /// 新建一个参数的副本
        /// </summary>
        public TorqueDemoParam Clone()
        {
            // All fields are floats, so this shallow copy shares nothing with the original.
            return (TorqueDemoParam)(this.MemberwiseClone());
        }

    }
}
