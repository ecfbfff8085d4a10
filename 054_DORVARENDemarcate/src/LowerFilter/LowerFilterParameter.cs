/*
 * Holds five text settings of a filter calibration, including the input mode, coefficient, scope
 * and filter type. It stores them in XML beside the base class's values and writes them, with the
 * base sampling values, as a two-row header block in an Excel export. The save and load methods
 * both call the base class first and use the same element names, so they must change together.
 */
using System.Xml;
using OfficeReport.Excel;
using DH.Xml;

namespace DORVAREN.Demarcate.LowerFilter
{
    /// <summary>
    /// 低通滤波器定标参数
    /// </summary>
    class LowerFilterParameter : ADemarcateDeviceParameter
    {
        /// <summary>
        /// 输入模式
        /// </summary>
        public string InputMode { get; set; }

        /// <summary>
        /// 抗混叠滤波器
        /// </summary>
        public string AntiFilter { get; set; }

        /// <summary>
        /// 系数
        /// </summary>
        public string Coffie { get; set; }
        /// <summary>
        /// 定标量程
        /// </summary>
        public string Scope { get; set; }

        /// <summary>
        /// 滤波器类型
        /// </summary>
        public string FilterType { get; set; }

        #region IXMLAccess Members

        /// <summary>
        /// The property names and the XML names differ: Coffie is stored as 'Coefficient' and Scope
        /// as 'DemarcatingScope'. FromXmlNode must read these same names.
        /// </summary>
        public override void FillXmlNode(ref XmlNode node)
        {
            base.FillXmlNode(ref node);
            node.WriteValue("InputMode", this.InputMode);
            node.WriteValue("AntiFilter", this.AntiFilter);
            node.WriteValue("Coefficient", this.Coffie);
            node.WriteValue("DemarcatingScope", this.Scope);
            node.WriteValue("FilterType", this.FilterType);
        }

        public override void FromXmlNode(System.Xml.XmlNode node)
        {
            base.FromXmlNode(node);
            // A missing element reads as an empty string, not null.
            InputMode = node.ReadString("InputMode", "");
            AntiFilter = node.ReadString("AntiFilter", "");
            Coffie = node.ReadString("Coefficient", "");
            this.Scope = node.ReadString("DemarcatingScope", "");
            this.FilterType = node.ReadString("FilterType", "");
        }

        #endregion


        /// <summary>
        /// 保存Exccel中
        /// </summary>
        /// <param name="excelFile">excel文件</param>
        /// <param name="sheetName">表单名</param>
        /// <param name="nRowIndex">行索引</param>
        public override void SaveExcel(DemarcateExport excelFile, string sheetName, ref int nRowIndex)
        {
            // Each row holds four labelled values, each in a cell merged across two columns (1-2,
            // 3-4, 5-6 and 7-8). The label texts come from the language table by number.
            excelFile.AddMergeCellValue(nRowIndex, 1, nRowIndex, 2, ObdeVio.MultiLanguage.GetText(35459) + DemarcateEnv.Instance.ToFrequenceString(this.SampleFrequency));//"采样频率："
            excelFile.AddMergeCellValue(nRowIndex, 3, nRowIndex, 4, ObdeVio.MultiLanguage.GetText(35460) + this.GetStrSampleMode());//"采样模式："
            excelFile.AddMergeCellValue(nRowIndex, 5, nRowIndex, 6, ObdeVio.MultiLanguage.GetText(35461));//"定标方式：逐点定标"
            excelFile.AddMergeCellValue(nRowIndex, 7, nRowIndex, 8, ObdeVio.MultiLanguage.GetText(35462) + this.InputMode);//"输入模式："
            nRowIndex++;

            excelFile.AddMergeCellValue(nRowIndex, 1, nRowIndex, 2, ObdeVio.MultiLanguage.GetText(35463) + this.AntiFilter);//"抗混叠滤波器："
            excelFile.AddMergeCellValue(nRowIndex, 3, nRowIndex, 4, ObdeVio.MultiLanguage.GetText(35464) + this.Coffie);//"系数："
            excelFile.AddMergeCellValue(nRowIndex, 5, nRowIndex, 6, ObdeVio.MultiLanguage.GetText(35465) + this.Scope);//"定标量程："
            excelFile.AddMergeCellValue(nRowIndex, 7, nRowIndex, 8, ObdeVio.MultiLanguage.GetText(35510) + this.FilterType);//"滤波器类型："
            // Moving forward by two leaves one empty row after the block. For example, starting at
            // row 5, rows 5 and 6 are written and nRowIndex ends at 8.
            nRowIndex+=2;

            // nRowIndex-3 and nRowIndex-2 point back to the two rows just written, so the style
            // covers them over columns 1 to 11.
            excelFile.SetFontStyle(nRowIndex-3, 1, HorizontalAlignment.Center, VerAlignment.Center, nRowIndex-2, 11, ColorEnum.Black, 10, "", false, true);
        }
    }
}
