/*
 * Holds one (level, value) point of a threshold curve. It has a comparison that orders points by
 * level, and methods that write the two numbers as XML attributes and read them back.
 */
using System.Linq;
using System.Xml;
using ObdeVio;

namespace ViewControl
{
    public struct LevelItem
    {
        public const string Xml_LevelItem = "LevelItem";

        private const string Xml_Level = "Level";
        private const string Xml_Value = "Value";

        public float Level;
        public float Value;
      
        public LevelItem(float level,float value)
        {
            Level = level;
            Value = value;
        }

        /// <summary>
        /// Sorts in ascending Level order and ignores Value. It fits List.Sort as a Comparison
        /// delegate.
        /// </summary>
        public static int Sort(LevelItem item1, LevelItem item2)
        {
            if(item1.Level>item2.Level)
            {
                return 1;
            }
            else if (item1.Level < item2.Level)
            {
                return -1;
            }

            return 0;
        }

        public void SaveLayOut(XmlElement element)
        {
            XmlAttribute attrLevel = element.OwnerDocument.CreateAttribute(Xml_Level);
            attrLevel.Value = Level.ToString();
            element.Attributes.Append(attrLevel);

            XmlAttribute attrValue = element.OwnerDocument.CreateAttribute(Xml_Value);
            attrValue.Value = Value.ToString();
            element.Attributes.Append(attrValue);
        }

        /// <summary>
        /// A missing attribute leaves that field as it was, so a default item keeps 0 for it.
        /// </summary>
        public void LoadLayOut(XmlNode node)
        {
            XmlAttribute attrLevel = node.Attributes[Xml_Level];
            if(attrLevel!=null)
            {
                Level = ObdeVio.ExtFun.ToFloat(attrLevel.Value);
            }

            XmlAttribute attrValue = node.Attributes[Xml_Value];
            if (attrValue != null)
            {
                Value = ObdeVio.ExtFun.ToFloat(attrValue.Value);
            }
        }
    }
}
