/*
 * Holds a template's error and result precision and its sampling settings: the number of readings
 * to average and the delay in milliseconds. These values are read from and written back to XML. On
 * reading, values come from the "Precision" and "Sample" child elements, or from the node itself
 * when a child is absent, and missing values fall back to fixed defaults. On writing, the base
 * values are filled first. Existing child elements are reused, so repeated saves do not duplicate
 * them.
 */
using System.Xml;
using DH.Xml;


namespace DORVAREN.Demarcate.StrainValueStability
{
    /// <summary>
    /// The field defaults are 2 error digits, 0 result digits, 50 averaged readings and 1000 ms
    /// delay, matching the fallbacks in FromXmlNode.
    /// </summary>
    sealed class StrainStabilityExtendTemplate : ExtendTemplateParameter
    {
        private int _errorPrecision = 2;
        private int _resultPrecision;
        private int _mDelayMilliseconds = 1000;
        private int _mAverageBatchCount = 50;

        public int DelayMilliseconds
        {
            get { return _mDelayMilliseconds; }
            set { _mDelayMilliseconds = value; }
        }

        public int AverageBatchCount
        {
            get { return _mAverageBatchCount; }
            set { _mAverageBatchCount = value; }
        }

        public int ResultPrecision
        {
            get { return _resultPrecision; }
            set { _resultPrecision = value; }
        }

        public int ErrorPrecision
        {
            get { return _errorPrecision; }
            set { _errorPrecision = value; }
        }

        public override void FromXmlNode(XmlNode node)
        {
            // The fallback to the node itself lets flat XML, with the attributes directly on the
            // node, load as well as the nested form.
            XmlNode pNode = node.SelectSingleNode("Precision") ?? node;
            _errorPrecision = pNode.ReadInt32("Error", 2);            
            _resultPrecision = pNode.ReadInt32("Result", 0);            

            XmlNode cfgNode = node.SelectSingleNode("Sample") ?? node;
            _mAverageBatchCount = cfgNode.ReadInt32("AverageCount", 50);
            _mDelayMilliseconds = cfgNode.ReadInt32("Delay", 1000);
        }

        public override void FillXmlNode(ref XmlNode node)
        {
            // Elements are created through OwnerDocument, which is null when the node is an
            // XmlDocument itself. In that case nothing is written, not even the base values.
            if (null == node.OwnerDocument) return;

            base.FillXmlNode(ref node);

            // The child is reused if present and created only when missing, so saving into an
            // already filled node overwrites its values in place.
            XmlNode precision = node.SelectSingleNode("Precision");
            if (null == precision)
            {
                precision = node.OwnerDocument.CreateElement("Precision");
                node.AppendChild(precision);
            }
            precision.WriteValue("Result", _resultPrecision);
            precision.WriteValue("Error", _errorPrecision);

            XmlNode ContinousSampleNode = node.SelectSingleNode("Sample");
            if (null == ContinousSampleNode)
            {
                ContinousSampleNode = node.OwnerDocument.CreateElement("Sample");
                node.AppendChild(ContinousSampleNode);
            }
            ContinousSampleNode.WriteValue("AverageCount", _mAverageBatchCount);
            ContinousSampleNode.WriteValue("Delay", _mDelayMilliseconds);
        }
    }
}
