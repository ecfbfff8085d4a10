/*
 * Carries the device settings for a strain value calibration as strings, including a coefficient
 * and a Poisson ratio, saves and restores them as named XML values after the base class's values,
 * and writes them into an Excel report as three rows of label and value cells. StrainZeroParameter
 * derives from this class, so its XML and report layout build on these. The XML keys Coefficient
 * and UpperFrequency differ from the property names Coffie and UpperFrequence, and both methods
 * must keep using the same keys.
 */
using System.Xml;
using OfficeReport.Excel;
using ObdeVio;
using DH.Xml;

namespace DORVAREN.Demarcate.StrainValue
{
    /// <summary>
    /// 采样频率 
    /// 采样方式 
    /// 桥路类型
    /// 桥路电压
    /// 应变片
    /// 系数
    /// 引线电阻
    /// 上限频率
    /// 抗混滤波
    /// 抗混值
    /// </summary>
    class StrainValueParameter:ADemarcateDeviceParameter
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
        /// 应变片
        /// </summary>
        public string StrainGuage { get; set; }
        /// <summary>
        /// 系数
        /// </summary>
        public string Coffie { get; set; }
        /// <summary>
        /// 引线电阻
        /// </summary>
        public string Lead { get; set; }
        /// <summary>
        /// 泊松比
        /// </summary>
        public string Possion { get; set; }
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
            node.WriteValue("StrainGuage", StrainGuage);
            node.WriteValue("Coefficient", Coffie);
            node.WriteValue("Lead", Lead);
            // The Poisson value is written only when set, so a node saved without it has no
            // Possion element; FromXmlNode still asks for that key every time.
            if(Possion!=null)
                node.WriteValue("Possion",Possion);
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
            StrainGuage = node.ReadString("StrainGuage");
            Coffie = node.ReadString("Coefficient");
            Lead = node.ReadString("Lead");
            Possion = node.ReadString("Possion");
        }

        /// <summary>
        /// 保存数据到EXCEL文件中
        /// </summary>
        /// <param name="excelFile"></param>
        /// <param name="sheetName"></param>
        /// <param name="nRowIndex"></param>
        public override void SaveExcel(DemarcateExport excelFile, string sheetName, ref int nRowIndex)
        {
            // Rows one and two each hold four merged pairs of columns, 1-2 through 7-8; row three
            // holds three pairs.
            excelFile.AddMergeCellValue(nRowIndex, 1, nRowIndex, 2, MultiLanguage.GetText(35459) + DemarcateEnv.Instance.ToFrequenceString(SampleFrequency));
            excelFile.AddMergeCellValue(nRowIndex, 3, nRowIndex, 4, MultiLanguage.GetText(35460) + GetStrSampleMode());
            // A label-only cell, with no value appended.
            excelFile.AddMergeCellValue(nRowIndex, 5, nRowIndex, 6, MultiLanguage.GetText(35560));
            excelFile.AddMergeCellValue(nRowIndex, 7, nRowIndex, 8, MultiLanguage.GetText(35561) + BridgeType);
            nRowIndex++;
            excelFile.AddMergeCellValue(nRowIndex, 1, nRowIndex, 2, MultiLanguage.GetText(35546) + BridgeVoltage);
            excelFile.AddMergeCellValue(nRowIndex, 3, nRowIndex, 4, MultiLanguage.GetText(35133) + UpperFrequence);
            excelFile.AddMergeCellValue(nRowIndex, 5, nRowIndex, 6, MultiLanguage.GetText(35463) + AntiFilter);
            excelFile.AddMergeCellValue(nRowIndex, 7, nRowIndex, 8, MultiLanguage.GetText(35545) + StrainGuage);
            nRowIndex++;
            excelFile.AddMergeCellValue(nRowIndex, 1, nRowIndex, 2, MultiLanguage.GetText(35471) + Coffie);
            excelFile.AddMergeCellValue(nRowIndex, 3, nRowIndex, 4, MultiLanguage.GetText(35544) + Lead);
            excelFile.AddMergeCellValue(nRowIndex, 5, nRowIndex,6, MultiLanguage.GetText(35575) + Possion);
            // The extra row leaves a blank line before the caller's next block.
            nRowIndex += 2;
            // The style range is recovered from the moved index: starting at row 10, three rows
            // plus the blank one leave nRowIndex at 14, so rows 10 to 12 are styled across columns
            // 1 to 11.
            excelFile.SetFontStyle(nRowIndex - 4, 1, HorizontalAlignment.Center, VerAlignment.Bottom, nRowIndex - 2, 11, -16777216, 10, "", false, true);
        }
    }
}
