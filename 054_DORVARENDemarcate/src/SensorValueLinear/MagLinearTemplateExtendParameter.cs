/*
 * Holds calibration template settings as integers and one flag, with defaults set in the
 * constructor. It saves them inside a 'Standard' child element that is appended after the base
 * class's XML. Reading looks for that child and uses the node itself when the child is absent.
 */
using System.Xml;
using DH.Xml;

namespace DORVAREN.Demarcate.SensorValueLinear
{
    /// <summary>
    /// 磁电式位移传感器线性度定标模板扩展参数
    /// </summary>
    public sealed class MagLinearTemplateExtendParameter : ExtendTemplateParameter
    {
        /// <summary>
        /// MaxVoltage, Precision and DefaultMag are not set here and start at 0.
        /// </summary>
        public MagLinearTemplateExtendParameter()
        {
            ReferenceFreq = 160;
            BaseVoltage = 100;
            RefPeriodicity = 10;
            MeasurePrecision = 3;
            ResultPrecision = 3;
            AutoFinished = true;
        }

        /// <summary>
        /// 参考工频
        /// </summary>
        public int ReferenceFreq { get; set; }

        /// <summary>
        /// 基准电压
        /// </summary>
        public int BaseVoltage { get; set; }

        /// <summary>
        /// 最大电压
        /// </summary>
        public int MaxVoltage { get; set; }

        /// <summary>
        /// 参考周期数
        /// </summary>
        public int RefPeriodicity { get; set; }

        /// <summary>
        /// 测量精度
        /// </summary>
        public int MeasurePrecision { get; set; }

        /// <summary>
        /// 结果精度
        /// </summary>
        public int ResultPrecision { get; set; }

        /// <summary>
        /// 显示精度
        /// </summary>
        public int Precision { get; set; }

        /// <summary>
        /// 自动结束相关参数
        /// </summary>
        public bool AutoFinished { get; set; }

        /// <summary>
        /// 默认磁感应强度（对位移计算办法有意义）
        /// </summary>
        public int DefaultMag { get; set; }

        #region IXMLAccess Members

        public override void FillXmlNode(ref XmlNode node)
        {
            base.FillXmlNode(ref node);

            // Each call appends a new 'Standard' child instead of replacing an existing one, and
            // the element is created through the node's owning document.
            XmlElement elem = node.OwnerDocument.CreateElement("Standard");
            elem.WriteValue("ReferenceFreq", ReferenceFreq);
            elem.WriteValue("BaseVoltage", BaseVoltage);
            elem.WriteValue("RefPeriodicity", RefPeriodicity);
            elem.WriteValue("MeasurePrecision", MeasurePrecision);
            elem.WriteValue("ResultPrecision", ResultPrecision);
            elem.WriteValue("AutoFinished", AutoFinished);
            elem.WriteValue("MaxVoltage", MaxVoltage);
            elem.WriteValue("DefaultMag", DefaultMag);
            elem.WriteValue("Precision", Precision);
            node.AppendChild(elem);
        }

        public override void FromXmlNode(System.Xml.XmlNode node)
        {
            XmlNode elem = node.SelectSingleNode("Standard");
            // Without a 'Standard' child, the values are read directly from the given node.
            if (null == elem) elem = node;
            // A missing value becomes 0 or false, not the constructor default. For example, a
            // missing ReferenceFreq becomes 0 rather than 160.
            ReferenceFreq = elem.ReadInt32("ReferenceFreq", 0);
            BaseVoltage = elem.ReadInt32("BaseVoltage", 0);
            RefPeriodicity = elem.ReadInt32("RefPeriodicity", 0);
            MeasurePrecision = elem.ReadInt32("MeasurePrecision", 0);
            ResultPrecision = elem.ReadInt32("ResultPrecision", 0);
            AutoFinished = elem.ReadBoolean("AutoFinished",false);
            MaxVoltage = elem.ReadInt32("MaxVoltage", 0);
            DefaultMag = elem.ReadInt32("DefaultMag", 0);
            Precision = elem.ReadInt32("Precision", 0);
        }

        #endregion
    }
}
