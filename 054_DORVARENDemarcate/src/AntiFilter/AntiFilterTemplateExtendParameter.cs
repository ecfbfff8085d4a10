/*
 * Holds the extra anti-filter template settings and round-trips them through an XML node. The
 * constructor and FromXmlNode use the same defaults, except that a missing InputVoltage reads as
 * 0.
 */
using System.Xml;
using DH.Xml;

namespace DORVAREN.Demarcate.AntiFilter
{
    public sealed class AntiFilterTemplateExtendParameter : ExtendTemplateParameter
    {
        public AntiFilterTemplateExtendParameter()
        {
            InputVoltage = 5000;
            ResultPrecision = 2;
            ErrorPrecision = 3;
            Delay = 1000;

            AverageCount = 50;
        }


        public int InputVoltage
        {
            get;
            set;
        }

        public int ResultPrecision
        {
            get;
            set;
        }

        public int ErrorPrecision
        {
            get;
            set;
        }

        public int AverageCount
        {
            get;
            set;
        }

        public int Delay
        {
            get;
            set;
        }

        /// <summary>
        /// The base fields are written first, and AverageCount is stored under the key "Average",
        /// which FromXmlNode reads back.
        /// </summary>
        public override void FillXmlNode(ref XmlNode node)
        {
            base.FillXmlNode(ref node);

            node.WriteValue("InputVoltage", InputVoltage);
            node.WriteValue("ResultPrecision", ResultPrecision);
            node.WriteValue("ErrorPrecision", ErrorPrecision);
            node.WriteValue("Delay", Delay);
            node.WriteValue("Average", AverageCount);
        }

        /// <summary>
        /// Reads only this class's five fields, and each missing key falls back to its given
        /// default.
        /// </summary>
        public override void FromXmlNode(XmlNode node)
        {
            InputVoltage = node.ReadInt32("InputVoltage", 0);
            ResultPrecision = node.ReadInt32("ResultPrecision", 2);
            ErrorPrecision = node.ReadInt32("ErrorPrecision", 3);
            Delay = node.ReadInt32("Delay", 1000);
            AverageCount = node.ReadInt32("Average", 50);
        }
    }
}
