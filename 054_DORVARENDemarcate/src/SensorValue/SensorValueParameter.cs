/*
 * Carries the device parameters for this demarcation item. XML reading and writing are left to the
 * base class, while SaveExcel adds one merged cell holding a localized label and the sample
 * frequency, then styles it.
 */
using System.Xml;
using Algorithm;
using OfficeReport.Excel;

namespace DORVAREN.Demarcate.SensorValue
{
    class SensorValueParameter : ADemarcateDeviceParameter
    {
        public SensorValueParameter()
            : base()
        { }

        public override void FillXmlNode(ref XmlNode node)
        {
            base.FillXmlNode(ref node);
        }

        public override void FromXmlNode(XmlNode node)
        {
            base.FromXmlNode(node);
        }

        public override void SaveExcel(DemarcateExport excelFile, string sheetName, ref int nRowIndex)
        {
            excelFile.AddMergeCellValue(nRowIndex, 1, nRowIndex,
                   2, ObdeVio.MultiLanguage.GetText(35459) + DemarcateEnv.Instance.ToFrequenceString(
                       this.SampleFrequency));//"采样频率："

            // Starting at row 5, the cell spans row 5, the index becomes 7, and the style covers
            // rows 4 to 5.
            nRowIndex += 2;//下一个有效区域的行标」
            excelFile.SetFontStyle(nRowIndex - 3, 1, HorizontalAlignment.Left, VerAlignment.Center,
                  nRowIndex - 2, 11, -16777216, 10, "", false, true);
        }
    }
}
