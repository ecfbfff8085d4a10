/*
 * Defines the sampling settings common to calibration device parameters and copies them to and
 * from an XML node. Derived classes extend FillXmlNode and FromXmlNode by calling the base version
 * first and then handling their own elements. They also implement SaveExcel to write their block
 * of an export sheet.
 */
using System.Xml;
using DH.Xml;

namespace DORVAREN.Demarcate
{
    public abstract class ADemarcateDeviceParameter
    {
        /// <summary>
        /// 采样频率
        /// </summary>
        public float SampleFrequency { set; get; }
        /// <summary>
        /// 采样方式： 1 单个采样 2 二阶平均 8 八阶平均
        /// </summary>
        public int SampleMode { get; set; }
        /// <summary>
        /// 测量类型：1 电压 2 加速度 3 速度... 参数与工情中通道参数的参数一致
        /// </summary>
        public int MeasureType { get; set; }
        /// <summary>
        /// 填充内容到Xml节点
        /// </summary>
        /// <param name="node"></param>
        public virtual void FillXmlNode(ref XmlNode node)
        {
            node.WriteValue("SampleFrequency", SampleFrequency);
            node.WriteValue("SampleMode", SampleMode);
            node.WriteValue("MeasureType", MeasureType);
        }
        /// <summary>
        /// 从Xml节点读取内容
        /// </summary>
        /// <param name="node"></param>
        public virtual void FromXmlNode(XmlNode node)
        {
            // Absent elements fall back to the default of 0 given here.
            SampleFrequency = node.ReadSingle("SampleFrequency", 0);
            SampleMode = node.ReadInt32("SampleMode", 0);
            MeasureType = node.ReadInt32("MeasureType", 0);
        }

        public virtual string GetStrSampleMode()
        {
            string sRet = "";
            // Only modes 1, 2 and 3 have a label. Any other value, including 0 from a node without
            // SampleMode, returns an empty string.
            switch (SampleMode)
            {
                case 1:
                    sRet =  ObdeVio.MultiLanguage.GetText(35315);//(35315, "单次采样");
                    break;
                case 2:
                    sRet = ObdeVio.MultiLanguage.GetText(35316);//(35316, "2次平均");
                    break;
                case 3:
                    sRet = ObdeVio.MultiLanguage.GetText(35317);//(35317, "3次平均");
                    break;
            }

            return sRet;
        }

        /// <summary>
        /// Implementations start writing at nRowIndex and advance it past the rows they use, so the
        /// next block starts below.
        /// </summary>
        public abstract void SaveExcel(DemarcateExport excelFile, string sheetName, ref int nRowIndex);

    }
}
