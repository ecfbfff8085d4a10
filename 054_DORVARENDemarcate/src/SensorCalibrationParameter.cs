/*
 * Adds input type, bridge type, bridge voltage and AntiFilter strings to the base device parameter
 * and stores them as XML values, reading a missing key as an empty string. Its spreadsheet export
 * writes nothing and leaves nRowIndex unchanged.
 */
using System.Xml;
using DH.Xml;

namespace DORVAREN.Demarcate
{
    class SensorCalibrationParameter : ADemarcateDeviceParameter
    {
        public string InputType { get; set; }

        public string BridgeType { get; set; }

        public string BridgeVoltage { get; set; }

        public string AntiFilter { get; set; }

        public override void FillXmlNode(ref XmlNode node)
        {
            // The base fields are written first, and FromXmlNode reads them back in the same
            // order.
            base.FillXmlNode(ref node);

            node.WriteValue("InputType", InputType);

            node.WriteValue("BridgeType", BridgeType);
            node.WriteValue("BridgeVoltage", BridgeVoltage);
            node.WriteValue("AntiFilter", AntiFilter);
        }

        public override void FromXmlNode(XmlNode node)
        {
            base.FromXmlNode(node);

            InputType = node.ReadString("InputType", "");

            BridgeType = node.ReadString("BridgeType", "");
            BridgeVoltage = node.ReadString("BridgeVoltage", "");
            AntiFilter = node.ReadString("AntiFilter", "");
        }

        public override void SaveExcel(DemarcateExport excelFile, string sheetName, ref int nRowIndex)
        {            
        }
    }
}
