/*
 * Stores the sensor calibration settings kept in a template's Extend node and converts them to and
 * from XML. FillXmlNode writes the scalar settings into a Standard child and each
 * SensorCalibrationParam into a SensorCalibrationParams container. FromXmlNode reads them back and
 * falls back to the node itself when those children are absent. DecmarcateTemplateHelper empties
 * the Extend node before calling FillXmlNode, and creates this type by name before calling
 * FromXmlNode.
 */
using DH.Xml;
namespace DORVAREN.Demarcate.SensorCalibration
{
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// 对于模板扩展信息内容的记录
    /// </summary>
    public sealed class SensorCalibrationExtendTemplate :ExtendTemplateParameter
    {
        /// <summary>
        /// Public list that FromXmlNode clears and refills and that FillXmlNode writes out in
        /// order.
        /// </summary>
        public List<SensorCalibrationParam> m_lstSensorCalibrationParam;
        /// <summary>
        /// These defaults hold only for a new object. FromXmlNode uses 0 or false for any value
        /// missing from the XML, so an absent BaseVoltage loads as 0, not 400.
        /// </summary>
        public SensorCalibrationExtendTemplate()
        {
            this.Gear = 0;
            this.SensorType = 0;
            this.BaseVoltage = 400;
            this.ReferenceFreq = 4;
            this.ResultPrecision = 4;
            this.RefPeriodicity = 10;
            this.DelayTime = 1;
            this.StablePrecision = 2;

            this.CalibrationPrecision = 1.0f;
            this.MaxVoltage = 7000;

            this.LinerMax = 1.0f;
            this.ResponseUp = 10.0f;
            this.ResponseLow = -29.0f;
            this.UseLastData = false;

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
        /// 基础电压
        /// </summary>
        public int BaseVoltage
        {
            get;
            set;
        }
        /// <summary>
        /// 参考频率
        /// </summary>
        public int ReferenceFreq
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
        /// 标定精度
        /// </summary>
        public float CalibrationPrecision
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
        /// 线性应力最大值
        /// </summary>
        public float LinerMax
        {
            get;
            set;
        }
        /// <summary>
        /// 响应上限
        /// </summary>
        public float ResponseUp
        {
            get;
            set;
        }
        /// <summary>
        /// 响应下限
        /// </summary>
        public float ResponseLow
        {
            get;
            set;
        }


        /// <summary>
        /// Written and read as a boolean, and false when it is absent from the XML.
        /// </summary>
        public bool UseLastData
        {
            get;
            set;
        }

        public override void FillXmlNode(ref XmlNode node)
        {
            // The base class writes its part first.
            base.FillXmlNode(ref node);
            // Standard holds every scalar setting, so FromXmlNode finds them all under one child.
            XmlElement documentElement = node.OwnerDocument.CreateElement("Standard");
            documentElement.WriteValue("Gear", Gear);
            documentElement.WriteValue("SensorType", SensorType);
            documentElement.WriteValue("BaseVoltage", BaseVoltage);
            documentElement.WriteValue("ReferenceFreq", ReferenceFreq);
            documentElement.WriteValue("ResultPrecision", ResultPrecision);
            documentElement.WriteValue("RefPeriodicity", RefPeriodicity);
            documentElement.WriteValue<int>("DelayTime", DelayTime);
            documentElement.WriteValue<int>("StablePrecision", StablePrecision);
            documentElement.WriteValue<float>("CalibrationPrecision", CalibrationPrecision);
            documentElement.WriteValue<int>("MaxVoltage", MaxVoltage);
            documentElement.WriteValue<float>("LinerMax", LinerMax);
            documentElement.WriteValue<float>("ResponseUp", ResponseUp);
            documentElement.WriteValue<float>("ResponseLow", ResponseLow);
            documentElement.WriteValue<bool>("UseLastData", UseLastData);
            node.AppendChild(documentElement);

            XmlNode xmlNode = node.SelectSingleNode("SensorCalibrationParam");
            // On the node the helper has emptied, no such child exists, so a new
            // SensorCalibrationParams container is added.
            if (xmlNode == null && node.OwnerDocument != null)
            {
                xmlNode = node.OwnerDocument.CreateElement("SensorCalibrationParams");
                node.AppendChild(xmlNode);
            }
            // Each parameter writes itself into its own SensorCalibrationParam element through
            // SaveLayOut.
            for (int i = 0; i < this.m_lstSensorCalibrationParam.Count; i++)
            {
                XmlElement xmlElement = node.OwnerDocument.CreateElement("SensorCalibrationParam");
                m_lstSensorCalibrationParam[i].SaveLayOut(xmlElement);
                xmlNode.AppendChild(xmlElement);
            }
            // The container is already a child at this point, so appending it again only places it
            // last, after Standard.
            node.AppendChild(xmlNode);
        }

        public override void FromXmlNode(XmlNode node)
        {
            // When there is no Standard child, the values are read from the Extend node directly.
            XmlNode xmlNode2 = node.SelectSingleNode("Standard") ?? node;
            this.Gear = xmlNode2.ReadInt32("Gear", 0);
            this.SensorType = xmlNode2.ReadInt32("SensorType", 0);
            this.BaseVoltage = xmlNode2.ReadInt32("BaseVoltage", 0);
            this.ReferenceFreq = xmlNode2.ReadInt32("ReferenceFreq", 0);
            this.ResultPrecision = xmlNode2.ReadInt32("ResultPrecision", 0);
            this.RefPeriodicity = xmlNode2.ReadInt32("RefPeriodicity", 0);
            this.DelayTime = xmlNode2.ReadInt32("DelayTime", 0);
            this.StablePrecision = xmlNode2.ReadInt32("StablePrecision", 0);

            // CalibrationPrecision, LinerMax, ResponseLow and ResponseUp are read as floats; the
            // other numbers are read as integers.
            this.CalibrationPrecision = xmlNode2.ReadSingle("CalibrationPrecision", 0);
            this.MaxVoltage = xmlNode2.ReadInt32("MaxVoltage", 0);

            this.LinerMax = xmlNode2.ReadSingle("LinerMax", 0);
            this.ResponseLow = xmlNode2.ReadSingle("ResponseLow", 0);
            this.ResponseUp = xmlNode2.ReadSingle("ResponseUp", 0);
            this.UseLastData = xmlNode2.ReadBoolean("UseLastData", false);


            // Falls back to the node itself, so parameters placed directly under Extend are also
            // found.
            XmlNode xmlNode = node.SelectSingleNode("SensorCalibrationParams") ?? node;
            // Cleared first so that loading twice does not duplicate entries.
            m_lstSensorCalibrationParam.Clear();

            foreach (XmlNode node2 in xmlNode.SelectNodes("SensorCalibrationParam"))
            {
                SensorCalibrationParam eItem = new SensorCalibrationParam();

                // Each element is loaded through LoadLayOut, in file order.
                eItem.LoadLayOut(node2);

                m_lstSensorCalibrationParam.Add(eItem);
            }
        }
    }
}
