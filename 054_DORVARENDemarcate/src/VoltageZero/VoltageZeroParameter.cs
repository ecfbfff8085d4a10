/*
 * Adds a value width of 2 or 4 and a scope string to the voltage value-error parameters, saving
 * and loading both along with the inherited XML elements.
 */
using System;
using System.Xml;
using ObdeVio;
using DH.Xml;

namespace DORVAREN.Demarcate.VoltageZero
{
    class VoltageZeroParameter:VoltageValueError.VoltageValueErrorParameter
    {
        int m_Continuous = 2;
        /// <summary>
        /// 取值宽度，单端为2,双端为4.单端是指 屏幕连接 是否差分，不是指量程
        /// </summary>
        public int Continuous
        {
            get { return m_Continuous; }
            set
            {
                // Any value other than 2 or 4 throws and leaves the previous width in place.
                if (value != 2 && value != 4)
                {
                    throw new NotSupportedException(ObdeVio.MultiLanguage.GetText(35599));//(35599, "输入形式值只能是2/4"));
                }
                m_Continuous = value;
            }
        }
        //工情中的标定参数
        public string Scope { get; set; }
        public override void FromXmlNode(XmlNode node)
        {
            base.FromXmlNode(node);

            // Assigns the field directly, so a loaded value is not checked against 2 or 4. A
            // missing element gives 2.
            m_Continuous =node.ReadInt32("Continuous", 2);
            Scope = node.ReadString("DemarcatingScope", "");
        }
        public override void FillXmlNode(ref XmlNode node)
        {
            base.FillXmlNode(ref node);
            node.WriteValue("Continuous", m_Continuous);
            // A null or empty scope writes no DemarcatingScope element, which reads back as an
            // empty string.
            if (!string.IsNullOrEmpty(Scope))
            {
                node.WriteValue("DemarcatingScope", Scope);
            }
        }
    }
}
