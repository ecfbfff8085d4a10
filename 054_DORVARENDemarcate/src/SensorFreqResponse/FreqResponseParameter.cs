/*
 * Supplies the sensor frequency-response parameter: XML save and load are left to the base class,
 * and the Excel export adds a merged cell with a label and the sample frequency, then styles the
 * rows around it.
 */
using System.Xml;
using OfficeReport.Excel;

namespace DORVAREN.Demarcate.SensorFreqResponse
{
    /// <summary>
    /// 传感器频响参数
    /// </summary>
    class FreqResponseParameter : ADemarcateDeviceParameter
    {
        public FreqResponseParameter()
        {
        }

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
            excelFile.AddMergeCellValue(nRowIndex, 1, nRowIndex, 2, ObdeVio.MultiLanguage.GetText(35459) + DemarcateEnv.Instance.ToFrequenceString(SampleFrequency));
            nRowIndex += 2;
            // The index has already moved on by 2, so nRowIndex - 3 and nRowIndex - 2 are the row
            // before the label and the label row itself; for a start row of 5, the label goes in
            // row 5, styling covers rows 4 to 5 and the caller resumes at row 7.
            excelFile.SetFontStyle(nRowIndex - 3, 1, HorizontalAlignment.Center, VerAlignment.Center, nRowIndex - 2, 11, -16777216, 10, string.Empty, false, true);
        }
    }
}
