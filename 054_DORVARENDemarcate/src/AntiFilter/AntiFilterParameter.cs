/*
 * Holds five anti-alias filter settings as strings on top of the base device parameter. It saves
 * them to and loads them from an XML node, and writes them into an Excel report. FillXmlNode and
 * FromXmlNode both call the base class first and then handle the same five keys, so a node written
 * by one reads back the same values through the other. SaveExcel writes two rows of labelled
 * values, moves the caller's shared row index past a blank row, and then styles the block it just
 * wrote.
 */
using System.Xml;
using OfficeReport.Excel;
using DH.Xml;

namespace DORVAREN.Demarcate.AntiFilter
{
    class AntiFilterParameter : ADemarcateDeviceParameter
    {
        /// <summary>
        /// 输入方式
        /// </summary>
        public string InputMode { get; set; }
        /// <summary>
        /// 抗混滤波
        /// </summary>
        public string AntiFilter { get; set; }
        /// <summary>
        /// 拐角系数
        /// </summary>
        public string Coefficient { get; set; }
        /// <summary>
        /// 断面数据
        /// </summary>
        public string Scope { get; set; }
        /// <summary>
        /// 上截频率
        /// </summary>
        public string UpperFrequency { get; set; }

        #region IDemarcateDevice 成员
        public override void FillXmlNode(ref XmlNode node)
        {
            base.FillXmlNode(ref node);
            node.WriteValue("InputMode", InputMode);
            node.WriteValue("AntiFilter", AntiFilter);
            node.WriteValue("Coefficient", Coefficient);
            // Scope is stored under the key "DemarcatingScope" rather than "Scope", and
            // FromXmlNode reads that same key, so the two must change together.
            node.WriteValue("DemarcatingScope", Scope);
            node.WriteValue("UpperFrequency", UpperFrequency);
        }

        public override void FromXmlNode(XmlNode node)
        {
            base.FromXmlNode(node);
            // Every key that is absent from the node reads back as an empty string, not null.
            InputMode = node.ReadString("InputMode", "");
            AntiFilter = node.ReadString("AntiFilter", "");
            Coefficient = node.ReadString("Coefficient", "");
            Scope = node.ReadString("DemarcatingScope", "");
            UpperFrequency = node.ReadString("UpperFrequency", "");
        }

        public override void SaveExcel(DemarcateExport excelFile, string sheetName, ref int nRowIndex)
        {
            // Each cell joins a localized label, looked up by text id, with its value; the row
            // holds four label/value pairs, each spanning two merged columns (1-2, 3-4, 5-6 and
            // 7-8).
            excelFile.AddMergeCellValue( nRowIndex, 1, nRowIndex, 2, ObdeVio.MultiLanguage.GetText(35459) + DemarcateEnv.Instance.ToFrequenceString(SampleFrequency));
            excelFile.AddMergeCellValue( nRowIndex, 3, nRowIndex, 4, ObdeVio.MultiLanguage.GetText(35460) + GetStrSampleMode());
            // This third pair on the first row carries only its label text and no value.
            excelFile.AddMergeCellValue( nRowIndex, 5, nRowIndex, 6, ObdeVio.MultiLanguage.GetText(35461));
            excelFile.AddMergeCellValue( nRowIndex, 7, nRowIndex, 8, ObdeVio.MultiLanguage.GetText(35462) + InputMode);

            nRowIndex++;
            excelFile.AddMergeCellValue( nRowIndex, 1, nRowIndex, 2, ObdeVio.MultiLanguage.GetText(35463) + this.AntiFilter);
            excelFile.AddMergeCellValue( nRowIndex, 3, nRowIndex, 4, ObdeVio.MultiLanguage.GetText(35464) + Coefficient);
            excelFile.AddMergeCellValue( nRowIndex, 5, nRowIndex, 6, ObdeVio.MultiLanguage.GetText(35465) + Scope);
            excelFile.AddMergeCellValue( nRowIndex, 7, nRowIndex, 8, ObdeVio.MultiLanguage.GetText(35466) + UpperFrequency);

            // Trace: if the call starts at row r, the two rows are r and r+1, and the index ends
            // at r+3, so the caller resumes after one empty row.
            nRowIndex += 2;
            // nRowIndex-3 and nRowIndex-2 come back to r and r+1, so the style covers exactly the
            // two written rows across columns 1 to 11.
            excelFile.SetFontStyle(nRowIndex - 3, 1, HorizontalAlignment.Center, VerAlignment.Center, nRowIndex - 2, 11, -16777216, 10, "", false, true);
        }
        #endregion
    }
}
