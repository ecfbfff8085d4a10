/*
 * Carries one nonlinear strain calibration's device settings as plain strings, saves and restores
 * them as named values under an XML node after the base class's own values, and writes them into
 * an Excel report. FillXmlNode and FromXmlNode use the same set of keys, so a value saved by one
 * is read back by the other. Some keys differ from the property names, such as UpperFrequency for
 * UpperFrequence and DemarcatingScope for Scope, and renaming either side would stop older files
 * from loading those values.
 */
using System.Xml;
using OfficeReport.Excel;
using ObdeVio;
using DH.Xml;

namespace DORVAREN.Demarcate.StrainNonlinear
{
    /// <summary>
    /// 桥路类型
    /// 桥路电压
    /// 标定量程
    /// 应变片
    /// 引线电阻
    /// 上级频率
    /// 抗混滤波
    /// </summary>
    class StrainNonlinearParameter : ADemarcateDeviceParameter
    {
        /// <summary>
        /// 桥路类型
        /// </summary>
        public string BridgeType { get; set; }
        /// <summary>
        /// 桥路电压
        /// </summary>
        public string BridgeVoltage { get; set; }
        /// <summary>
        /// 上限频率
        /// </summary>
        public string UpperFrequence { get; set; }
        /// <summary>
        /// 抗混滤波
        /// </summary>
        public string AntiFilter { get; set; }
        /// <summary>
        /// 标定量程
        /// </summary>
        public string Scope { get; set; }
        /// <summary>
        /// 引线电阻
        /// </summary>
        public string Lead { get; set; }
        /// <summary>
        /// 应变片电阻
        /// </summary>
        public string StrainGuage { get; set; }

        /// <summary>
        /// 将上下文数据填充到XML节点中
        /// </summary>
        /// <param name="node"></param>
        public override void FillXmlNode(ref XmlNode node)
        {
            base.FillXmlNode(ref node);
            node.WriteValue("BridgeType", BridgeType);
            node.WriteValue("BridgeVoltage", BridgeVoltage);
            node.WriteValue("UpperFrequency", UpperFrequence);
            node.WriteValue("AntiFilter", AntiFilter);
            node.WriteValue("DemarcatingScope", Scope);
            node.WriteValue("Lead", Lead);
            node.WriteValue("StrainGuage", StrainGuage);
        }

        /// <summary>
        /// 从XML节点中读取数据
        /// </summary>
        /// <param name="node"></param>
        public override void FromXmlNode(XmlNode node)
        {
            base.FromXmlNode(node);
            BridgeType = node.ReadString("BridgeType");
            BridgeVoltage = node.ReadString("BridgeVoltage");
            UpperFrequence = node.ReadString("UpperFrequency");
            AntiFilter = node.ReadString("AntiFilter");
            Scope = node.ReadString("DemarcatingScope");
            Lead = node.ReadString("Lead");
            StrainGuage = node.ReadString("StrainGuage");
        }

        /// <summary>
        /// 保存数据到EXCEL文件中
        /// </summary>
        /// <param name="excelFile"></param>
        /// <param name="sheetName"></param>
        /// <param name="nRowIndex"></param>
        public override void SaveExcel(DemarcateExport excelFile, string sheetName, ref int nRowIndex)
        {
            // Remember the first row so the final style call can cover the whole block after
            // nRowIndex has moved on.
            int hRowIndex = nRowIndex;
            // Each value is a localized label followed by its text, merged over a pair of columns:
            // 1-2, 3-4, 5-6, 7-8 and 9-10.
            excelFile.AddMergeCellValue(nRowIndex, 1, nRowIndex, 2, MultiLanguage.GetText(35459) + DemarcateEnv.Instance.ToFrequenceString(SampleFrequency));
            excelFile.AddMergeCellValue(nRowIndex, 3, nRowIndex, 4, MultiLanguage.GetText(35460) + GetStrSampleMode());
            // This cell holds only a label, with no value appended.
            excelFile.AddMergeCellValue(nRowIndex, 5, nRowIndex, 6, MultiLanguage.GetText(35560));
            excelFile.AddMergeCellValue(nRowIndex, 7, nRowIndex, 8, MultiLanguage.GetText(35561) + BridgeType);
            excelFile.AddMergeCellValue(nRowIndex, 9, nRowIndex, 10, MultiLanguage.GetText(35546) + BridgeVoltage);
            nRowIndex++;

            excelFile.AddMergeCellValue(nRowIndex, 1, nRowIndex, 2, MultiLanguage.GetText(35465) + Scope);
            excelFile.AddMergeCellValue(nRowIndex, 3, nRowIndex, 4, MultiLanguage.GetText(35544) + Lead);
            excelFile.AddMergeCellValue(nRowIndex, 5, nRowIndex, 6, MultiLanguage.GetText(35562) + StrainGuage);
            excelFile.AddMergeCellValue(nRowIndex, 7, nRowIndex, 8, MultiLanguage.GetText(35133) + UpperFrequence);
            excelFile.AddMergeCellValue(nRowIndex, 9, nRowIndex, 10, MultiLanguage.GetText(35463) + AntiFilter);
            // Skips one extra row so a blank row separates this block from whatever the caller
            // writes next at nRowIndex.
            nRowIndex += 2;

            // Styles rows hRowIndex through nRowIndex - 2, columns 1 to 11, which are exactly the
            // two rows written; starting at row 5 fills rows 5 and 6, leaves nRowIndex at 8, and
            // styles rows 5 to 6.
            excelFile.SetFontStyle(hRowIndex, 1, HorizontalAlignment.Center, VerAlignment.Bottom, nRowIndex - 2, 11, -16777216, 10, "", false, true);
        }
    }
}
