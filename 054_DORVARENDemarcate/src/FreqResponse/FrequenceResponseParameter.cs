/*
 * Adds three string settings, InputMode, ScopeRange and AntiFilter, to the base device parameter
 * and carries them through the XML configuration and the Excel report. FromXmlNode and FillXmlNode
 * both run the base first and then read or write the three values under the same element names, so
 * the two methods must change together. A missing element reads back as an empty string.
 */
using System;
using System.Windows.Forms;
using DH.Xml;

namespace DORVAREN.Demarcate.FreqResponse
{
    /// <summary>
    /// 频响曲线类
    /// </summary>
    internal class FrequenceResponseParameter : ADemarcateDeviceParameter
    {
        public string InputMode { get; set; }
        public string ScopeRange { get; set; }
        public string AntiFilter { get; set; }
        #region 继承类 ADemarcateDeviceParameter

        /// <summary>
        /// 从配置文件中读取XML节点
        /// </summary>
        /// <param name="node">XML节点</param>
        public override void FromXmlNode(System.Xml.XmlNode node)
        {
            base.FromXmlNode(node);
            InputMode = node.ReadString("InputMode", "");
            ScopeRange = node.ReadString("ScopeRange", "");
            this.AntiFilter = node.ReadString("AntiFilter", "");
        }
        /// <summary>
        /// 对象保存到文件
        /// </summary>
        /// <param name="node">配置文件Node节点集合</param>
        public override void FillXmlNode(ref System.Xml.XmlNode node)
        {
            base.FillXmlNode(ref node);
            node.WriteValue("InputMode", InputMode);
            node.WriteValue("ScopeRange", ScopeRange);
            node.WriteValue("AntiFilter", this.AntiFilter);
        }

        /// <summary>
        /// Writes two report rows of merged cell pairs, each holding a localized label and usually
        /// a value. The first row uses columns 1-2, 3-4 and 5-6, and the second row uses 1-2 and
        /// 3-4. The label in columns 3-4 of the first row has no value after it.
        /// </summary>
        public override void SaveExcel(DemarcateExport excelFile, String sheetName, ref int nRowIndex)
        {
            excelFile.AddMergeCellValue(nRowIndex, 1, nRowIndex, 2, ObdeVio.MultiLanguage.GetText(35459) + DemarcateEnv.Instance.ToFrequenceString(SampleFrequency));
            excelFile.AddMergeCellValue(nRowIndex, 3, nRowIndex, 4, ObdeVio.MultiLanguage.GetText(35461));
            excelFile.AddMergeCellValue(nRowIndex, 5, nRowIndex, 6, ObdeVio.MultiLanguage.GetText(35462) + InputMode);
            nRowIndex += 1;
            excelFile.AddMergeCellValue(nRowIndex, 1, nRowIndex, 2, ObdeVio.MultiLanguage.GetText(35465) + ScopeRange);
            excelFile.AddMergeCellValue(nRowIndex, 3, nRowIndex, 4, ObdeVio.MultiLanguage.GetText(35463) + AntiFilter);
            // Advancing by 2 leaves one blank row after the block. Starting at row r, the index
            // ends at r+3, so the style call covers rows r to r+1 and columns 1 to 11.
            nRowIndex += 2;
            excelFile.SetFontStyle(nRowIndex - 3, 1, OfficeReport.Excel.HorizontalAlignment.Left,  OfficeReport.Excel.VerAlignment.Center, nRowIndex - 2, 11, -16777216, 10, "", false, true);
        }
        #endregion
    }

}
