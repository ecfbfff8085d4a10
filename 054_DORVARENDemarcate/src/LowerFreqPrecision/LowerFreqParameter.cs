/*
 * Keeps four text settings for a low-frequency precision device (input mode, full scale, upper
 * frequency and AntiFilter) on top of the base parameter fields. It saves and loads them as XML
 * values and writes them into a two-row block of the spreadsheet export.
 */
using System.Xml;
using DH.Xml;

namespace DORVAREN.Demarcate.LowerFreqPrecision
{
    class LowerFreqParameter : ADemarcateDeviceParameter
    {
        public string InputMode { get; set; }

        public string FullScope { get; set; }

        public string UpperFrequence { get; set; }

        public string AntiFilter { get; set; }

        public override void FillXmlNode(ref XmlNode node)
        {
            base.FillXmlNode(ref node);

            node.WriteValue("InputMode", InputMode);
            node.WriteValue("FullScope", FullScope);
            // The property is spelled UpperFrequence but its XML key is "UpperFrequency".
            // FromXmlNode reads the same key, so both directions must be changed together.
            node.WriteValue("UpperFrequency", UpperFrequence);
            node.WriteValue("AntiFilter", AntiFilter);
        }

        public override void FromXmlNode(XmlNode node)
        {
            base.FromXmlNode(node);

            // A missing key reads back as an empty string rather than null.
            InputMode = node.ReadString("InputMode", "");
            FullScope = node.ReadString("FullScope", "");
            UpperFrequence = node.ReadString("UpperFrequency", "");
            AntiFilter = node.ReadString("AntiFilter", "");
        }

        /// <summary>
        /// Fills three merged column pairs (1-2, 3-4, 5-6) on each of two rows, then styles them.
        /// </summary>
        public override void SaveExcel(DemarcateExport excelFile, string sheetName, ref int nRowIndex)
        {
            excelFile.AddMergeCellValue(nRowIndex, 1, nRowIndex, 2, ObdeVio.MultiLanguage.GetText(35459) + DemarcateEnv.Instance.ToFrequenceString(SampleFrequency));
            excelFile.AddMergeCellValue(nRowIndex, 3, nRowIndex, 4, ObdeVio.MultiLanguage.GetText(35461));
            excelFile.AddMergeCellValue(nRowIndex, 5, nRowIndex, 6, ObdeVio.MultiLanguage.GetText(35462) + InputMode);

            nRowIndex++;

            excelFile.AddMergeCellValue(nRowIndex, 1, nRowIndex, 2, ObdeVio.MultiLanguage.GetText(35487) + FullScope);
            excelFile.AddMergeCellValue(nRowIndex, 3, nRowIndex, 4, ObdeVio.MultiLanguage.GetText(35133) + UpperFrequence);
            excelFile.AddMergeCellValue(nRowIndex, 5, nRowIndex, 6, ObdeVio.MultiLanguage.GetText(35463) + AntiFilter);


            // Traced from a start row r: the first row is written at r, the second at r+1, and
            // nRowIndex ends at r+3. The style call then covers rows r to r+1 across columns 1 to
            // 11, and the caller resumes after one blank row.
            nRowIndex += 2;
            excelFile.SetFontStyle(nRowIndex - 3, 1, OfficeReport.Excel.HorizontalAlignment.Left, OfficeReport.Excel.VerAlignment.Center, nRowIndex - 2, 11, unchecked((int)0xFF000000), 10, "", false, true);
        }
    }
}
