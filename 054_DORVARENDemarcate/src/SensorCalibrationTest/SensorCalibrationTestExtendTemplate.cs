/*
 * Stores the sensor calibration test settings kept in a template's Extend node. This is a smaller
 * set than the sensor calibration template, and Gear defaults to 3. FillXmlNode writes the scalars
 * into a Standard child and the parameter list into a SensorCalibrationParams container.
 * FromXmlNode reads them back, with the same fallbacks to the node itself.
 */
using DH.Xml;
namespace DORVAREN.Demarcate.SensorCalibrationTest
{
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// 对于模板扩展信息内容的记录
    /// </summary>
    public sealed class SensorCalibrationTestExtendTemplate : ExtendTemplateParameter
    {
        /// <summary>
        /// FromXmlNode clears and refills this list, and FillXmlNode writes it in list order.
        /// </summary>
        public List<SensorCalibrationParam> m_lstSensorCalibrationParam;
        /// <summary>
        /// These defaults apply only to new objects. Values absent from the XML load as 0, so a
        /// missing Gear gives 0 rather than 3.
        /// </summary>
        public SensorCalibrationTestExtendTemplate()
        {
            this.Gear = 3;
            this.SensorType = 0;
            this.ResultPrecision = 4;
            this.RefPeriodicity = 10;
            this.DelayTime = 1;
            this.StablePrecision = 2;
            this.MaxVoltage = 7000;

            this.m_lstSensorCalibrationParam = new List<SensorCalibrationParam>();
        }
        /// <summary>
        /// 档位
        /// </summary>
        public int Gear
        {
            get;
            set;
        }
        /// <summary>
        /// 传感器类型
        /// </summary>
        public int SensorType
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
        /// 参考器报警比
        /// </summary>
        public int RefPeriodicity
        {
            get;
            set;
        }
        /// <summary>
        /// 延时时间
        /// </summary>
        public int DelayTime
        {
            get;
            set;
        }
        /// <summary>
        /// 稳定精度
        /// </summary>
        public int StablePrecision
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

        public override void FillXmlNode(ref XmlNode node)
        {
            base.FillXmlNode(ref node);
            // All seven settings go into a Standard element. The helper empties the Extend node
            // first, so only one Standard exists after a save.
            XmlElement documentElement = node.OwnerDocument.CreateElement("Standard");
            documentElement.WriteValue("Gear", Gear);
            documentElement.WriteValue("SensorType", SensorType);
            documentElement.WriteValue("ResultPrecision", ResultPrecision);
            documentElement.WriteValue("RefPeriodicity", RefPeriodicity);
            documentElement.WriteValue<int>("DelayTime", DelayTime);
            documentElement.WriteValue<int>("StablePrecision", StablePrecision);
            documentElement.WriteValue<int>("MaxVoltage", MaxVoltage);
            node.AppendChild(documentElement);

            XmlNode xmlNode = node.SelectSingleNode("SensorCalibrationParam");
            // On an emptied node, a SensorCalibrationParams container is created and appended.
            if (xmlNode == null && node.OwnerDocument != null)
            {
                xmlNode = node.OwnerDocument.CreateElement("SensorCalibrationParams");
                node.AppendChild(xmlNode);
            }
            for (int i = 0; i < this.m_lstSensorCalibrationParam.Count; i++)
            {
                XmlElement xmlElement = node.OwnerDocument.CreateElement("SensorCalibrationParam");
                // Each parameter fills its own element through SaveLayOut.
                m_lstSensorCalibrationParam[i].SaveLayOut(xmlElement);
                xmlNode.AppendChild(xmlElement);
            }
            node.AppendChild(xmlNode);
        }

        public override void FromXmlNode(XmlNode node)
        {
            // Without a Standard child, the settings are read from the node itself.
            XmlNode xmlNode2 = node.SelectSingleNode("Standard") ?? node;
            this.Gear = xmlNode2.ReadInt32("Gear", 0);
            this.SensorType = xmlNode2.ReadInt32("SensorType", 0);
            this.ResultPrecision = xmlNode2.ReadInt32("ResultPrecision", 0);
            this.RefPeriodicity = xmlNode2.ReadInt32("RefPeriodicity", 0);
            this.DelayTime = xmlNode2.ReadInt32("DelayTime", 0);
            this.StablePrecision = xmlNode2.ReadInt32("StablePrecision", 0);
            this.MaxVoltage = xmlNode2.ReadInt32("MaxVoltage", 0);


            // The parameter list is also found directly under the node when there is no
            // SensorCalibrationParams container.
            XmlNode xmlNode = node.SelectSingleNode("SensorCalibrationParams") ?? node;
            // Clearing first keeps a second load from adding duplicates.
            m_lstSensorCalibrationParam.Clear();

            foreach (XmlNode node2 in xmlNode.SelectNodes("SensorCalibrationParam"))
            {
                SensorCalibrationParam eItem = new SensorCalibrationParam();

                eItem.LoadLayOut(node2);

                m_lstSensorCalibrationParam.Add(eItem);
            }

        }
    }
}
