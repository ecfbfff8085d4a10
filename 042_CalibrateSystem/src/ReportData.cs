/*
 * Keeps the text fields of a calibration report (certificate title, calibrating organisation,
 * remark, two temperatures, humidity and pressure) as strings, with defaults set in the
 * constructor. SaveLayOut writes each field as a child of the element it is given, and LoadLayOut
 * reads the same names back from a node. The caller therefore owns the wrapper element; ResultData
 * supplies one named "ReportData", the same text as Xml_ReportData.
 */
using System.Xml;
using ObdeVio;
namespace CalibrateSystem
{
    /// <summary>
    /// 校准报状数据
    /// </summary>
    public class ReportData
    {
        /// <summary>
        /// Public so callers can name the wrapper element; this class itself never writes it.
        /// </summary>
        public const string Xml_ReportData = "ReportData";
        private const string Xml_CertificateTitle = "CertificateTitle";
        private const string Xml_CalibrateOrgan = "CalibrateOrgan";
        private const string Xml_Remark = "Remark";
        private const string Xml_Temperature1 = "Temperature1";
        private const string Xml_Temperature2 = "Temperature2";
        private const string Xml_Humidity = "Humidity";
        private const string Xml_Preasure = "Preasure";

        public ReportData()
        {
            // Title and organisation come from the localized text table, so a fresh report shows
            // them in the current language.
            m_CertificateTitle = MultiLanguage.GetText(40303);
            m_CalibrateOrgan = MultiLanguage.GetText(40304);
            m_Remark = "";
            // Numeric readings are held as text and go to XML unchanged, with no parsing or range
            // checks.
            m_Temperature1 = "77";
            m_Temperature2 = "25";
            m_Humidity = "52";
            m_Preasure = "0";
        }

        //证书标题
        private string m_CertificateTitle;
        public void SetCertificateTitle(string certificateTitle)
        {
            m_CertificateTitle = certificateTitle;
        }
        public string GetCertificateTitle()
        {
            return m_CertificateTitle;
        }

        //校准机构
        private string m_CalibrateOrgan;
        public void SetCalibrateOrgan(string CalibrateOrgan)
        {
            m_CalibrateOrgan = CalibrateOrgan;
        }
        public string GetCalibrateOrgan()
        {
            return m_CalibrateOrgan;
        }

         //备注
        private string m_Remark;
        public void SetRemark(string Remark)
        {
            m_Remark = Remark;
        }
        public string GetRemark()
        {
            return m_Remark;
        }

        //温度1
        private string m_Temperature1;
        public void SetTemperature1(string Temperature1)
        {
            m_Temperature1 = Temperature1;
        }
        public string GetTemperature1()
        {
            return m_Temperature1;
        }

        //温度2
        private string m_Temperature2;
        public void SetTemperature2(string Temperature2)
        {
            m_Temperature2 = Temperature2;
        }
        public string GetTemperature2()
        {
            return m_Temperature2;
        }
        
        //湿度
        private string m_Humidity;
        public void SetHumidity(string Humidity)
        {
            m_Humidity = Humidity;
        }
        public string GetHumidity()
        {
            return m_Humidity;
        }

        //压力
        private string m_Preasure;
        public void SetPreasure(string Preasure)
        {
            m_Preasure = Preasure;
        }
        public string GetPreasure()
        {
            return m_Preasure;
        }

        /// <summary>
        /// 保存报状数据
        /// </summary>
        /// <param name="element"></param>
        public void SaveLayOut(XmlElement element)
        {
            // Fields go straight into the given element with no wrapper of their own; these tag
            // names must stay the same as in LoadLayOut for a saved report to read back.
            ExtFun.AddChild(element, Xml_CertificateTitle, m_CertificateTitle);
            ExtFun.AddChild(element, Xml_CalibrateOrgan, m_CalibrateOrgan);
            ExtFun.AddChild(element, Xml_Remark, m_Remark);
            ExtFun.AddChild(element, Xml_Temperature1, m_Temperature1);
            ExtFun.AddChild(element, Xml_Temperature2, m_Temperature2);
            ExtFun.AddChild(element, Xml_Humidity, m_Humidity);
            ExtFun.AddChild(element, Xml_Preasure, m_Preasure);
        }

         /// <summary>
        /// 读取报状数据
        /// </summary>
        /// <param name="node"></param>
        public void LoadLayOut(XmlNode node)
        {
            // Reads from the node itself, so pass the same element that SaveLayOut filled, not its
            // parent.
            ExtFun.GetValue(node, Xml_CertificateTitle, ref m_CertificateTitle);
            ExtFun.GetValue(node, Xml_CalibrateOrgan, ref m_CalibrateOrgan);
            ExtFun.GetValue(node, Xml_Remark, ref m_Remark);
            ExtFun.GetValue(node, Xml_Temperature1, ref m_Temperature1);
            ExtFun.GetValue(node, Xml_Temperature2, ref m_Temperature2);
            ExtFun.GetValue(node, Xml_Humidity, ref m_Humidity);
            ExtFun.GetValue(node, Xml_Preasure, ref m_Preasure);
        }
    }
}
