/*
 * Holds the frequency-response template settings and saves them to XML and reads them back.
 * FillXmlNode writes every value into a child element named "Standard" after the base class has
 * filled the node. FromXmlNode reads them from that child, or from the node itself when there is
 * no such child.
 */
using DH.Xml;

namespace DORVAREN.Demarcate.SensorFreqResponse
{
    /// <summary>
    /// 频响模板扩展参数信息
    /// </summary>
    public sealed class FreqResponseTemplateExtendParameter : ExtendTemplateParameter
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public FreqResponseTemplateExtendParameter()
        {
            // Defaults for a new template. MaxVoltage and Precision are not set here, so they
            // start at 0.
            this.DefaultMag = 1.00f;
            this.BaseVoltage = 100;
            this.RefPeriodicity = 10;
            this.MeasurePrecision = 3;
            this.ResultPrecision = 3;
            this.AutoFinished = true;
            this.DefaultFreq = 160;
        }


        /// <summary>
        /// 默认幅值
        /// </summary>
        public float DefaultMag
        {
            get;
            set;
        }

        /// <summary>
        /// 基础电压
        /// </summary>
        public int BaseVoltage
        {
            get;
            set;
        }

        /// <summary>
        /// 最大电压
        /// </summary>
        public int MaxVoltage
        {
            get;
            set;
        }

        /// <summary>
        /// 参考周波数
        /// </summary>
        public int RefPeriodicity
        {
            get;
            set;
        }

        /// <summary>
        /// 计算精度
        /// </summary>
        public int MeasurePrecision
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
        /// 十进制数的有效位数
        /// </summary>
        public int Precision
        {
            get;
            set;
        }
        /// <summary>
        /// 默认传感器支持的频率
        /// </summary>
        public int DefaultFreq
        {
            get;
            set;
        }

        /// <summary>
        /// 定时采样后，确定时间
        /// </summary>
        public bool AutoFinished
        {
            get;
            set;
        }


        #region ExtendTemplateParameter 成员

        public override void FillXmlNode(ref System.Xml.XmlNode node)
        {
            base.FillXmlNode(ref node);

            // Every value is stored under one "Standard" element appended to the node, not
            // directly on the node.
            System.Xml.XmlElement isInnerPoinElem = node.OwnerDocument.CreateElement("Standard");
            isInnerPoinElem.WriteValue("DefaultMag", this.DefaultMag);
            isInnerPoinElem.WriteValue("DefaultFreq", this.DefaultFreq);            
            isInnerPoinElem.WriteValue("BaseVoltage", this.BaseVoltage);
            isInnerPoinElem.WriteValue("RefPeriodicity", this.RefPeriodicity);
            isInnerPoinElem.WriteValue("MeasurePrecision", this.MeasurePrecision);
            isInnerPoinElem.WriteValue("ResultPrecision", this.ResultPrecision);
            isInnerPoinElem.WriteValue("AutoFinished", this.AutoFinished);
            isInnerPoinElem.WriteValue("MaxVoltage", this.MaxVoltage);
            isInnerPoinElem.WriteValue("Precision", this.Precision);
            node.AppendChild(isInnerPoinElem);
        }

        public override void FromXmlNode(System.Xml.XmlNode node)
        {
            // Without a "Standard" child, the values are read from the node itself.
            System.Xml.XmlNode isInnerPoinElem = node.SelectSingleNode("Standard") ?? node;
            // A missing value reads as 0 or false, not as the constructor's default. For example,
            // a node with no AutoFinished gives false even though new instances start with true.
            this.DefaultMag = isInnerPoinElem.ReadSingle("DefaultMag", 0f);
            this.BaseVoltage = isInnerPoinElem.ReadInt32("BaseVoltage", 0);
            this.DefaultFreq = isInnerPoinElem.ReadInt32("DefaultFreq", 0);
            this.RefPeriodicity = isInnerPoinElem.ReadInt32("RefPeriodicity", 0);
            this.MeasurePrecision = isInnerPoinElem.ReadInt32("MeasurePrecision", 0);
            this.ResultPrecision = isInnerPoinElem.ReadInt32("ResultPrecision", 0);
            this.AutoFinished = isInnerPoinElem.ReadBoolean("AutoFinished", false);
            this.MaxVoltage = isInnerPoinElem.ReadInt32("MaxVoltage", 0);
            this.Precision = isInnerPoinElem.ReadInt32("Precision", 0);
        }

        #endregion
    }
}
