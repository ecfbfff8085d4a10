/*
 * Holds the strain value stability device settings as strings plus a Continuous count, saves them
 * to and loads them from XML nodes, and writes them into an exported Excel sheet as three rows of
 * labelled merged cells. Some XML keys differ from the property names, so FillXmlNode and
 * FromXmlNode have to be changed together.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Xml;

using Algorithm;
using ObdeVio;
using OfficeReport.Excel;
using ParamCommonControl;
using Channel;
using Algorithm;
using DH.Xml;
using DH;


//零值稳定度捡定
namespace DORVAREN.Demarcate.StrainValueStability
{
    /// <summary>
    /// 存储所有的设备参数
    /// </summary>
    internal class StabilityParameter :ADemarcateDeviceParameter
    {
        public string BridgeType{get;set;}
        public string BridgeVoltage { get; set; }
        public string UpperFrequence { get; set; }
        public string AntiFilter { get; set; }
        public string Scope { get; set; }
        public string Coffie { get; set; }
        public string StrainGuage { get; set; }
        public string Lead { get; set; }


        /// <summary>
        /// Defaults to 2; the property accepts only 2 or 4.
        /// </summary>
        private int m_Continuous = 2;

        public int Continuous
        {
            get { return m_Continuous; }
            set
            {
                // Any other value throws NotSupportedException with a localized message and leaves
                // the old value in place.
                if (value != 2 && value != 4)
                {
                    throw new System.NotSupportedException(MultiLanguage.GetText(35599));
                }
                m_Continuous = value;
            }
        }
        public override void FillXmlNode(ref XmlNode node)
        {
            base.FillXmlNode(ref node);

            node.WriteValue("BridgeType", BridgeType);
            node.WriteValue("BridgeVoltage", BridgeVoltage);
            // UpperFrequence, Scope and Coffie are written under the keys UpperFrequency,
            // DemarcatingScope and Coefficient, which FromXmlNode reads back.
            node.WriteValue("UpperFrequency", UpperFrequence);
            node.WriteValue("AntiFilter", AntiFilter);
            node.WriteValue("DemarcatingScope", Scope);
            node.WriteValue("Coefficient", Coffie);
            node.WriteValue("Lead", Lead);
            node.WriteValue("StrainGuage", StrainGuage);
            node.WriteValue("Continuous", m_Continuous);

        }

        public override void FromXmlNode(XmlNode node)
        {
            base.FromXmlNode(node);


            // A missing string key becomes an empty string.
            BridgeType = node.ReadString("BridgeType", "");
            BridgeVoltage = node.ReadString("BridgeVoltage", "");
            UpperFrequence = node.ReadString("UpperFrequency", "");
            AntiFilter = node.ReadString("AntiFilter", "");
            Scope = node.ReadString("DemarcatingScope", "");
            Coffie = node.ReadString("Coefficient", "");
            Lead = node.ReadString("Lead", "");
            // The value is read straight into the field, so a stored value other than 2 or 4
            // bypasses the setter check; a missing key gives 2.
            m_Continuous = node.ReadInt32("Continuous", 2);
            StrainGuage = node.ReadString("StrainGuage", "");
        }

        public override void SaveExcel(DemarcateExport excelFile, string sheetName, ref int nRowIndex)
        {
            // Each row pairs columns 1-2, 3-4, 5-6, 7-8 and 9-10 into merged cells holding a
            // localized label followed by the value; nRowIndex is passed by reference so the
            // caller carries on below this block.
            int nRowOffset = nRowIndex;
            //采样频率
            excelFile.AddMergeCellValue(nRowIndex, 1, nRowIndex, 2, MultiLanguage.GetText(35459) + DemarcateEnv.Instance.ToFrequenceString(this.SampleFrequency));

            //采样方式
            excelFile.AddMergeCellValue(nRowIndex, 3, nRowIndex, 4, MultiLanguage.GetText(35460) + this.GetStrSampleMode());
            
            //标定应变源的电桥类型 
            excelFile.AddMergeCellValue(nRowIndex, 5, nRowIndex, 6, MultiLanguage.GetText(35560));
            //应变源电桥类型
            excelFile.AddMergeCellValue(nRowIndex, 7, nRowIndex, 8, MultiLanguage.GetText(35561) + this.BridgeType);
            //应变源电桥电压
            excelFile.AddMergeCellValue(nRowIndex, 9, nRowIndex, 10, MultiLanguage.GetText(35546) + this.BridgeVoltage);

            nRowIndex++;

            //上限频率
            excelFile.AddMergeCellValue(nRowIndex, 1, nRowIndex, 2, MultiLanguage.GetText(35133) + this.UpperFrequence);
            //抗混滤波开关
            excelFile.AddMergeCellValue(nRowIndex, 3, nRowIndex, 4, MultiLanguage.GetText(35463) + this.AntiFilter);
            //标定量程
            excelFile.AddMergeCellValue(nRowIndex, 5, nRowIndex, 6, MultiLanguage.GetText(35465) + this.Scope);
            //系数
            excelFile.AddMergeCellValue(nRowIndex, 7, nRowIndex, 8, MultiLanguage.GetText(35471) + this.Coffie);
            //抗混滤波
            excelFile.AddMergeCellValue(nRowIndex, 9, nRowIndex, 10, MultiLanguage.GetText(35463) + this.AntiFilter);

            nRowIndex++;

            //引线方式
            excelFile.AddMergeCellValue(nRowIndex, 1, nRowIndex, 2, MultiLanguage.GetText(35544) + this.Lead);
            //应变计
            excelFile.AddMergeCellValue(nRowIndex, 3, nRowIndex, 4, MultiLanguage.GetText(35562) + this.StrainGuage);

            // Two rows are skipped, leaving one blank row after the block; for example, starting
            // at row 10, rows 10 to 12 are written, nRowIndex ends at 14, and the style covers
            // rows 10 to 12, columns 1 to 11.
            nRowIndex += 2;
            excelFile.SetFontStyle(nRowOffset, 1,
                //黑色
	                OfficeReport.Excel.HorizontalAlignment.Center, VerAlignment.Center, nRowIndex - 2, 11, -16777216, 10);
        }
    }
}
