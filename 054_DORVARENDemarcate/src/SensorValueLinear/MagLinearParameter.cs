/*
 * Sensitivity linearization parameter that adds no fields of its own. XML reading and writing
 * defer entirely to the base, and the Excel export writes only the sample frequency line.
 */
using System;
using System.Xml;

namespace DORVAREN.Demarcate.SensorValueLinear
{
    /// <summary>
    /// 传感器灵敏度线性化参数类
    /// </summary>
    class MagLinearParameter : ADemarcateDeviceParameter
    {
        //构造函数
        public MagLinearParameter()
        {

        }

        #region 重写父类虚函数

        /// <summary>
        /// 对象保存到文件
        /// </summary>
        /// <param name="node">配置文件Node节点集合</param>
        public override void FillXmlNode(ref System.Xml.XmlNode node)
        {
            base.FillXmlNode(ref node);
        }

        /// <summary>
        /// 从XML节点中读取参数
        /// </summary>
        /// <param name="node">XML节点</param>
        public override void FromXmlNode(XmlNode node)
        {
            base.FromXmlNode(node);
        }

        /// <summary>
        /// 保存EXCEL信息
        /// </summary>
        /// <param name="excelFile"></param>
        /// <param name="nRowIndex"></param>
        public override void SaveExcel(DemarcateExport excelFile, String sheetName, ref int nRowIndex)
        {
            excelFile.AddMergeCellValue(nRowIndex, 1, nRowIndex, 2, ObdeVio.MultiLanguage.GetText(35459) + DemarcateEnv.Instance.ToFrequenceString(SampleFrequency));
            // After one row the index advances by 2. Starting at row r, it ends at r+2, so the
            // style call covers rows r-1 to r and columns 1 to 11.
            nRowIndex += 2;
            excelFile.SetFontStyle(nRowIndex - 3, 1, OfficeReport.Excel.HorizontalAlignment.Left,  OfficeReport.Excel.VerAlignment.Center, nRowIndex - 2, 11, -16777216, 10, "", false, true);
        }
        #endregion
    }

}
