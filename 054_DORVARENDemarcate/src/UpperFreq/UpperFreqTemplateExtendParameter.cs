/*
 * Holds the extra template settings for upper-frequency calibration and moves them to and from
 * XML. These are an input voltage, the three Lower/Upper ranges Smooth, Close and Block, a
 * sampling delay and averaging count, and the decimal places for results and errors. The
 * constructor sets defaults. FromXmlNode overwrites only what the node contains, and FillXmlNode
 * rebuilds the node from scratch. Open range bounds are stored as Single.MinValue or
 * Single.MaxValue; they are left out when saving and restored as those extremes when loading.
 */
using System;
using System.Xml;
using DH.Xml;

namespace DORVAREN.Demarcate.UpperFreq
{
    public sealed class UpperFreqTemplateExtendParameter: ExtendTemplateParameter
    {
        public UpperFreqTemplateExtendParameter() 
        { 
            // Defaults used until FromXmlNode finds the matching elements: 50 for input voltage,
            // 1000 for delay, averaging over 100, and 2 and 3 decimal places.
            InputVoltage = 50;
            Smooth = new PrecisionPair();
            Close = new PrecisionPair();
            Block = new PrecisionPair();
            Delay = 1000;
            AverageCount = 100;
            ResultPrecision = 2;
            ErrorPrecision = 3;
        }

        public int ResultPrecision{set;get;}

        public int ErrorPrecision{set;get;}
        
        public int Delay { set; get; }

        public int AverageCount { set; get; }

        public int InputVoltage { set; get; }

        public PrecisionPair Smooth { set; get; }

        public PrecisionPair Close { set; get; }

        public PrecisionPair Block { set; get; }

        public override void FromXmlNode(XmlNode node)
        {
            // Passes 0 as the fallback here, unlike the constructor default of 50.
            InputVoltage = node.ReadInt32("InputVoltage", 0);
            XmlNode smoothNode = node.SelectSingleNode("Smooth");
            // A missing element leaves the current pair in place, keeping the constructor's empty
            // pair or a value loaded earlier.
            if (smoothNode != null)
            {
                Smooth = new PrecisionPair();
                // An absent bound comes back as Single.MinValue or Single.MaxValue, the same
                // markers FillXmlNode skips when writing.
                Smooth.Lower =smoothNode.ReadSingle("Lower", Single.MinValue);
                Smooth.Upper = smoothNode.ReadSingle("Upper", Single.MaxValue);
            }

            XmlNode closeNode = node.SelectSingleNode("Close");
            if (closeNode != null)
            {
                Close = new PrecisionPair();
                Close.Lower = closeNode.ReadSingle("Lower", Single.MinValue);
                Close.Upper = closeNode.ReadSingle("Upper", Single.MaxValue);
            }

            XmlNode blockNode = node.SelectSingleNode("Block");
            if (blockNode != null)
            {
                Block = new PrecisionPair();
                Block.Lower = blockNode.ReadSingle("Lower", Single.MinValue);
                Block.Upper =blockNode.ReadSingle("Upper", Single.MaxValue);
            }

            // Delay and Average are read only inside a Sample element; without one, the current
            // values stay.
            XmlNode sampleNode = node.SelectSingleNode("Sample");
            if (sampleNode != null)
            {
                Delay = sampleNode.ReadInt32("Delay", 1000);
                AverageCount = sampleNode.ReadInt32("Average", 100);
            }

            // Result and Error decimal places come from a Precision element, with 2 and 3 passed
            // as fallbacks.
            XmlNode precisionNode = node.SelectSingleNode("Precision");
            if (precisionNode != null)
            {
                ResultPrecision = precisionNode.ReadInt32("Result",2);
                ErrorPrecision = precisionNode.ReadInt32("Error", 3);
            }

        }

        /// <summary>
        /// 保存标准模板额外参数
        /// </summary>
        /// <param name="node"></param>
        public override void FillXmlNode(ref System.Xml.XmlNode node)
        {
            // Removes all existing children and attributes first, so repeated saves do not pile up
            // duplicate elements.
            node.RemoveAll();
            base.FillXmlNode(ref node);
            node.WriteValue("InputVoltage", InputVoltage);
            // A range is written only when it exists and its Validate reports true. An omitted
            // range keeps its previous value when the node is loaded again.
            if (Smooth != null && Smooth.Validate)
            {
                XmlNode smoothNode = node.OwnerDocument.CreateElement("Smooth");
                // Bounds still at their extreme markers are not written.
                if (Smooth.Lower != Single.MinValue)
                {
                    smoothNode.WriteValue("Lower", Smooth.Lower);
                }

                if (Smooth.Upper != Single.MaxValue)
                {
                    smoothNode.WriteValue("Upper", Smooth.Upper);
                }
                node.AppendChild(smoothNode);
            }

            if (Close !=null  && Close.Validate)
            {
                XmlNode closeNode = node.OwnerDocument.CreateElement("Close");
                if (Close.Lower != Single.MinValue)
                {
                    closeNode.WriteValue("Lower", Close.Lower);
                }

                if (Close.Upper != Single.MaxValue)
                {
                    closeNode.WriteValue("Upper", Close.Upper);
                }
                node.AppendChild(closeNode);
            }

            if (Block != null && Block.Validate)
            {
                XmlNode blockNode = node.OwnerDocument.CreateElement("Block");
                if (Block.Lower != Single.MinValue)
                {
                    blockNode.WriteValue("Lower", Block.Lower);
                }

                if (Block.Upper != Single.MaxValue)
                {
                    blockNode.WriteValue("Upper", Block.Upper);
                }
                node.AppendChild(blockNode);
            }

            // Sample and Precision are always written, so a saved node always carries delay,
            // average and both precisions.
            XmlElement sampleElement = node.OwnerDocument.CreateElement("Sample");
            sampleElement.WriteValue("Delay", Delay);
            sampleElement.WriteValue("Average", AverageCount);
            node.AppendChild(sampleElement);

            XmlElement precisionElement = node.OwnerDocument.CreateElement("Precision");
            precisionElement.WriteValue("Result", ResultPrecision);
            precisionElement.WriteValue("Error", ErrorPrecision);
            node.AppendChild(precisionElement);
        }
    }
}
