/*
 * Extends the device parameters with the input mode, the demarcating scope text and an AC
 * selection flag. These are saved to and loaded from XML next to the base values and are printed
 * as one header line in the Excel report. Scope is stored under the name "DemarcatingScope". When
 * values are absent, loading gives empty strings and false. The report line takes four merged
 * two-cell blocks, each holding a localized label followed by its value, and the row index moves
 * on by two.
 */
using System.Xml;

using OfficeReport.Excel;
using Channel;
using DH.Xml;
using DH;


namespace DORVAREN.Demarcate.UpperFreq
{
    class UpperFrequenceParameter : ADemarcateDeviceParameter
    {
        #region 属性

        public string InputMode
        {
            get;
            set;
        }

        public string Scope
        {
            get;
            set;
        }

        public bool IsSelectedAC { get; set; }
        #endregion

        public override void FillXmlNode(ref XmlNode node)
        {
            base.FillXmlNode(ref node);
            node.WriteValue("InputMode", InputMode);
            // The XML name differs from the property name. FromXmlNode reads "DemarcatingScope",
            // so both must change together.
            node.WriteValue("DemarcatingScope", this.Scope);
            node.WriteValue("IsSelectedAC", this.IsSelectedAC);
        }

        public override void FromXmlNode(XmlNode node)
        {
            base.FromXmlNode(node);

            // Base values are loaded before the local ones. Missing entries default to false and
            // empty strings rather than keeping the current property values.
            this.IsSelectedAC = node.ReadBoolean("IsSelectedAC", false);
            this.InputMode = node.ReadString("InputMode", "");
            this.Scope = node.ReadString("DemarcatingScope", "");
        }

        #region ==========报告相关==========
        
        /// <summary>
        /// Writes sample frequency, a fixed label, input mode and scope into columns 1–2, 3–4, 5–6
        /// and 7–8 of the current row.
        /// </summary>
        public override void SaveExcel(DemarcateExport excelFile, string sheetName, ref int nRowIndex)
        {
            excelFile.AddMergeCellValue(nRowIndex, 1, nRowIndex, 2, string.Format("{0}{1}",ObdeVio.MultiLanguage.GetText(35459) ,DemarcateEnv.Instance.ToFrequenceString(SampleFrequency)));
            excelFile.AddMergeCellValue(nRowIndex, 3, nRowIndex, 4, string.Format("{0}",ObdeVio.MultiLanguage.GetText(35461)));
            excelFile.AddMergeCellValue(nRowIndex, 5, nRowIndex, 6, string.Format("{0}{1}",ObdeVio.MultiLanguage.GetText(35462) ,this.InputMode));
            excelFile.AddMergeCellValue(nRowIndex, 7, nRowIndex, 8, string.Format("{0}{1}", ObdeVio.MultiLanguage.GetText(35465), this.Scope));
            // Advancing by two leaves a blank row after the header. The style call then uses
            // nRowIndex - 2 to reach the row just written, across columns 1 to 10.
            nRowIndex += 2;
            excelFile.SetFontStyle(nRowIndex - 2, 1, HorizontalAlignment.xlLeft, VerAlignment.xlBottom, nRowIndex - 2, 10, -16777216, 10, "", false, true);
        }
        #endregion
    }
}
