/*
 * Two channel parameter classes extend ChannelBaseParam28000 and store their extra fields as child
 * elements of one XML channel node. Save lets the base class write its elements first and then
 * appends one element per added field. Floats are written with ToString and strings are written as
 * they are. Load clears every field, then hands each child element's name and text to SetValue.
 * SetValue lets the base class handle the element first, then matches the name against this
 * class's element constants and ignores names it does not know.
 */
using System;
using System.Xml;

namespace Channel
{
    public class ChannelParam28314C : ChannelBaseParam28000
    {
        /// <summary>
        /// These names are used both for writing and for matching in SetValue, so renaming one
        /// changes the saved format.
        /// </summary>
        private const string XML_CHGCONV = "ChgConv";
        private const string XML_CHARGERESET = "ChargeReset";

        public Single m_fltCHGCONV;              // 衰减系数
        public String m_strChargeReset;           // 是否放电

        public override void Reset()
        {
            // Calling the base first clears the inherited fields as well.
            base.Reset();

            m_fltCHGCONV = 0.0f;
            m_strChargeReset = "";
        }

        public override void Save(System.Xml.XmlElement node)
        {
            XmlDocument doc = node.OwnerDocument;

            // The base elements are appended first, so they come before ChgConv and ChargeReset
            // inside the node.
            base.Save(node);

            XmlElement xe = doc.CreateElement(XML_CHGCONV);
            xe.InnerText = m_fltCHGCONV.ToString();         // 取值
            node.AppendChild(xe);             // 通道参数

            xe = doc.CreateElement(XML_CHARGERESET);
            xe.InnerText = m_strChargeReset;         // 取值
            node.AppendChild(xe);
        }
        public override void Load(XmlNode node)
        {
            // Resetting first means a field whose element is missing ends up at 0 or an empty
            // string, not at a value from an earlier Load.
            Reset();

            for (Int32 i = 0; i < node.ChildNodes.Count; i++)
            {
                // For example, a child element with name ChgConv and text 0.5 ends with
                // m_fltCHGCONV set to 0.5.
                SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
        }

        protected override void SetValue(XmlNode node, String strName, String strValue)
        {
            // The switch below runs even after the base has handled a name.
            base.SetValue(node, strName, strValue);

            switch (strName)
            {                
                case XML_CHARGERESET:
                    {
                        m_strChargeReset = strValue;
                    }
                    break;
                case ChannelParam28314C.XML_CHGCONV:
                    {
                        // If the text is not a number, TryParse returns false and writes 0, so a
                        // bad value reads back as 0.
                        Single.TryParse(strValue, out m_fltCHGCONV);
                    }
                    break;

            }
        }
    }

    public class ChannelParam28144V : ChannelBaseParam28000
    {
        private const string XML_EXC = "exc";
        private const string XML_BALMODE = "BalMode";
        private const string XML_SUPORBALRANGE = "SupOrBalRange";
        private const string XML_SUPORBALVALUE = "SupOrBalValue";

        public Single m_fltEXC;               // 电子负载恒流值
        public String m_strBalMode;            // 均衡工作模式
        public String m_strSupOrBalRange;      // 过压精度及典型值
        public Single m_fltSupOrBalValue;

        public override void Reset()
        {
            base.Reset();

            m_fltEXC = 0.0f;
            m_strBalMode = "";
            m_strSupOrBalRange = "";
            m_fltSupOrBalValue = 0.0f;
        }

        public override void Save(System.Xml.XmlElement node)
        {
            XmlDocument doc = node.OwnerDocument;

            // The base elements are written ahead of the four elements below.
            base.Save(node);

            XmlElement xe = doc.CreateElement(XML_EXC);
            xe.InnerText = m_fltEXC.ToString();
            node.AppendChild(xe);

            xe = doc.CreateElement(XML_BALMODE);
            xe.InnerText = m_strBalMode;
            node.AppendChild(xe);

            xe = doc.CreateElement(XML_SUPORBALRANGE);
            xe.InnerText = m_strSupOrBalRange;
            node.AppendChild(xe);

            xe = doc.CreateElement(XML_SUPORBALVALUE);
            xe.InnerText = m_fltSupOrBalValue.ToString();
            node.AppendChild(xe);

        }
        public override void Load(XmlNode node)
        {
            // Resetting first drops stale values for any elements missing from this node.
            Reset();
            for (Int32 i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }

        }

        protected override void SetValue(XmlNode node, String strName, String strValue)
        {
            base.SetValue(node, strName, strValue);

            switch (strName)
            {
                case XML_EXC:
                    {
                        // A value that cannot be parsed leaves the constant-current value at 0.
                        Single.TryParse(strValue, out m_fltEXC);
                    }
                    break;

                case XML_BALMODE:
                    {
                        m_strBalMode = strValue;
                    }
                    break;

                case XML_SUPORBALRANGE:
                    {
                        m_strSupOrBalRange = strValue;
                    }
                    break;

                case XML_SUPORBALVALUE:
                    {
                        // This is parsed like the float above, so unreadable text gives 0.
                        Single.TryParse(strValue, out m_fltSupOrBalValue);
                    }
                    break;

            }
        }
    }


}
