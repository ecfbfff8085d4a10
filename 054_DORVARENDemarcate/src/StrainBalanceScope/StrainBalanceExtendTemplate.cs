/*
 * Carries the precision and sampling settings of a strain balance template and maps them to and
 * from XML. FillXmlNode writes them under "Precision" and "Sample" child elements. FromXmlNode
 * reads them back and uses the same defaults as the field initializers when a key is missing.
 */
namespace DORVAREN.Demarcate.StrainBalanceScope
{
    using DORVAREN.Demarcate;
    using System.Runtime.CompilerServices;
    using System.Xml;
    using DH.Xml;

    internal sealed class StrainBalanceExtendTemplate : ExtendTemplateParameter
    {
        // Fields
        private int _errorPrecision = 2;
        private int _mDelayMilliseconds = 0x3e8;
        private int _mAverageBatchCount = 50;
        /// <summary>
        /// With no initializer this starts at 0, the same default FromXmlNode uses for "Result".
        /// </summary>
        private int _resultPrecision;

        // Methods
        public override void FillXmlNode(ref XmlNode node)
        {
            // A node without an owner document cannot create child elements, so nothing is
            // written, not even the base values.
            if (node.OwnerDocument != null)
            {
                base.FillXmlNode(ref node);
                XmlNode node2 = node.SelectSingleNode("Precision");
                // An existing child is reused, so calling this again on the same node does not add
                // duplicate elements.
                if (node2 == null)
                {
                    node2 = node.OwnerDocument.CreateElement("Precision");
                    node.AppendChild(node2);
                }
                node2.WriteValue<int>("Result", _resultPrecision);
                node2.WriteValue<int>("Error", _errorPrecision);
                XmlNode node3 = node.SelectSingleNode("Sample");
                if (node3 == null)
                {
                    node3 = node.OwnerDocument.CreateElement("Sample");
                    node.AppendChild(node3);
                }
                node3.WriteValue<int>("AverageCount", _mAverageBatchCount);
                node3.WriteValue<int>("Delay", _mDelayMilliseconds);
            }
        }

        public override void FromXmlNode(XmlNode node)
        {
            // When the "Precision" or "Sample" child is missing, the keys are read from the node
            // itself, so settings stored directly on the node still load.
            XmlNode node2 = node.SelectSingleNode("Precision") ?? node;
            _errorPrecision = node2.ReadInt32("Error", 2);
            _resultPrecision = node2.ReadInt32("Result", 0);
            XmlNode node3 = node.SelectSingleNode("Sample") ?? node;
            _mAverageBatchCount = node3.ReadInt32("AverageCount", 50);
            _mDelayMilliseconds = node3.ReadInt32("Delay", 0x3e8);
        }

        // Properties
        public int AverageBatchCount
        {
            get { return _mAverageBatchCount; }
            set { _mAverageBatchCount = value; }
        }


        public int DelayMilliseconds
        {
            get { return _mDelayMilliseconds; }
            set { _mDelayMilliseconds = value; }
        }

        public int ErrorPrecision
        {
            get { return _errorPrecision; }
            set { _errorPrecision = value; }
        }

        public int ResultPrecision
        {
            get { return _resultPrecision; }
            set { _resultPrecision = value; }
        }
    }


}
