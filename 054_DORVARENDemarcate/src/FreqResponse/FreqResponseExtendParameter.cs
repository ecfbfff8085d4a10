/*
 * Holds the frequency-response template settings and writes them to XML or reads them back. The
 * constructor defaults (input voltage 50, result precision 2, error precision 3, delay 1000,
 * average 100) are the same values FromXmlNode falls back to when an entry is absent. FillXmlNode
 * writes InputVoltage on the node itself and nests the precision and sample values in "Precision"
 * and "Sample" child elements. FromXmlNode reads those children.
 */
using System.Linq;
using DH.Xml;
using Xml = System.Xml;
namespace DORVAREN.Demarcate.FreqResponse
{
    class FreqResponseExtendParameter:ExtendTemplateParameter
    {
        #region Ctor
        public FreqResponseExtendParameter()
        {
            this.InputVoltage = 50;
            this.ResultPrecision = 2;
            this.ErrorPrecision = 3;
            this.Delay = 1000;
            this.Average = 100;
        }
        #endregion

        #region Property
        /// <summary>
        /// 输入电压值（信号源输出电压值）
        /// </summary>
        public int InputVoltage { get; set; }

        /// <summary>
        /// 结果精度
        /// </summary>
        public int ResultPrecision { get; set; }

        /// <summary>
        /// 误差精度
        /// </summary>
        public int ErrorPrecision { get; set; }

        /// <summary>
        /// 采样延时
        /// </summary>
        public int Delay { get; set; }

        /// <summary>
        /// 平均次数
        /// </summary>
        public int Average { get; set; }
        #endregion

        #region Override
        public override void FromXmlNode(Xml.XmlNode node)
        {
            InputVoltage = node.ReadInt32("InputVoltage", 50);

            // When the "Precision" child is missing, the values are read from the node itself, so
            // a flat layout without child elements still loads.
            Xml.XmlNode precisionNode = node.SelectSingleNode("Precision") ?? node;
            this.ResultPrecision = precisionNode.ReadInt32("Result", 2);
            this.ErrorPrecision = precisionNode.ReadInt32("Error", 3);

            Xml.XmlNode sampleNode = node.SelectSingleNode("Sample") ?? node;
            this.Delay = sampleNode.ReadInt32("Delay", 1000);
            this.Average = sampleNode.ReadInt32("Average", 100);
        }

        public override void FillXmlNode(ref Xml.XmlNode node)
        {
            // The base class fills its part of the node first; the frequency-response values are
            // appended after it.
            base.FillXmlNode(ref node);
            node.WriteValue("InputVoltage", InputVoltage);

            // Child elements are created through OwnerDocument, so the node passed in must belong
            // to an XmlDocument.
            Xml.XmlElement precisionNode = node.OwnerDocument.CreateElement("Precision");
            precisionNode.WriteValue("Result", this.ResultPrecision);
            precisionNode.WriteValue("Error", this.ErrorPrecision);
            node.AppendChild(precisionNode); 

            Xml.XmlElement sampleParamNode = node.OwnerDocument.CreateElement("Sample");
            sampleParamNode.WriteValue("Delay", this.Delay);
            sampleParamNode.WriteValue("Average", this.Average);
            node.AppendChild(sampleParamNode);
        }
        #endregion
    }
}
