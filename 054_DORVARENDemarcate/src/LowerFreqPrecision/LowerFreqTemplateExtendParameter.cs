/*
 * Holds the extra low-frequency precision settings of a demarcation template, namely the standard
 * input and targets, the displayed precision, and the sampling delay and averaging, and converts
 * them to and from XML under three group elements.
 */
using System.Xml;
using DH.Xml;

namespace DORVAREN.Demarcate.LowerFreqPrecision
{
    /// <summary>
    /// 低频精度模板扩展参数
    /// </summary>
    public sealed class LowerFreqTemplateExtendParameter : ExtendTemplateParameter
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public LowerFreqTemplateExtendParameter()
        {
            // These defaults match the ones FromXmlNode uses for missing values, except
            // InputVoltage, which reads as 0 when absent; both targets start at 0.
            InputVoltage = 5000;
            ResultPrecision = 2;
            ErrorPrecision = 3;
            Average = 100;
            Delay = 1000;
        }

        /// <summary>
        /// 输入电压
        /// </summary>
        public int InputVoltage
        {
            get;
            set;
        }

        /// <summary>
        /// 下限标准
        /// </summary>
        public float LowerTarget
        {
            get;
            set;
        }

        /// <summary>
        /// 上限标准
        /// </summary>
        public float UpperTarget
        {
            get;
            set;
        }

        /// <summary>
        /// 结果精度
        /// </summary>
        public int ResultPrecision
        {
            get;
            set;
        }

        /// <summary>
        /// 误差精度
        /// </summary>
        public int ErrorPrecision
        {
            get;
            set;
        }

        /// <summary>
        /// 延时
        /// </summary>
        public int Delay
        {
            get;
            set;
        }

        /// <summary>
        /// 平均批次数
        /// </summary>
        public int Average
        {
            get;
            set;
        }

        /// <summary>
        /// 生成模板扩展参数节点
        /// </summary>
        /// <param name="node"></param>
        public override void FillXmlNode(ref XmlNode node)
        {
            // Base content is written first, then the Standard, Precision and Sample elements are
            // appended in that order.
            base.FillXmlNode(ref node);

            XmlElement standardNode = node.OwnerDocument.CreateElement("Standard");
            standardNode.WriteValue<int>("InputVoltage", InputVoltage);
            standardNode.WriteValue<float>("LowerTarget", LowerTarget);
            standardNode.WriteValue<float>("UpperTarget", UpperTarget);
            node.AppendChild(standardNode);

            XmlElement precisionNode = node.OwnerDocument.CreateElement("Precision");
            precisionNode.WriteValue<int>("Result", ResultPrecision);
            precisionNode.WriteValue<int>("Error", ErrorPrecision);
            node.AppendChild(precisionNode);

            XmlElement sampleNode = node.OwnerDocument.CreateElement("Sample");
            sampleNode.WriteValue<int>("Delay", Delay);
            sampleNode.WriteValue<int>("Average", Average);
            node.AppendChild(sampleNode);
        }

        /// <summary>
        /// 解析xml节点，生成相应的对象
        /// </summary>
        /// <param name="node">xml节点</param>
        public override void FromXmlNode(XmlNode node)
        {
            // When a group element is missing, its values are read from the node itself, so
            // settings stored directly under the node are also accepted; values absent in both
            // places take the defaults shown.
            XmlNode standardNode = node.SelectSingleNode("Standard") ?? node;
            InputVoltage = standardNode.ReadInt32("InputVoltage", 0);
            LowerTarget = standardNode.ReadSingle("LowerTarget", 0);
            UpperTarget = standardNode.ReadSingle("UpperTarget", 0);

            XmlNode precisionNode = node.SelectSingleNode("Precision") ?? node;
            ResultPrecision = precisionNode.ReadInt32("Result", 2);
            ErrorPrecision = precisionNode.ReadInt32("Error", 3);

            XmlNode sampleNode = node.SelectSingleNode("Sample") ?? node;
            Delay = sampleNode.ReadInt32("Delay", 1000);
            Average = sampleNode.ReadInt32("Average", 100);
        }
    }
}
