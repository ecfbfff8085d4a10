/*
 * Holds one sensor's calibration record (maker, model, serial id, a save flag and one ResultData
 * per X, Y and Z channel) and writes it to or reads it from an XML file. SaveLayOut builds the
 * document root, adds the four plain fields as children, then adds XResult, YResult and ZResult
 * elements filled by each ResultData. LoadLayOut reads the same names back in the same order.
 * GetFileName builds a name from the three identity fields.
 */
using System.IO;
using System.Xml;
using System.Windows;
using ObdeVio;

namespace CalibrateSystem
{
    /// <summary>
    /// 校准结果
    /// </summary>
    public class CalibrateResult
    {
        private const string Xml_CalibrateResult = "CalibrateResult";
        private const string Xml_Factory = "Factory";
        private const string Xml_Model = "Model";
        private const string Xml_SensorId = "SensorId";
        private const string Xml_IsNeedSave = "IsNeedSave";
        private const string Xml_XResult = "XResult";
        private const string Xml_YResult = "YResult";
        private const string Xml_ZResult = "ZResult";

        /// <summary>
        /// The three channel results are created here and never replaced, so the getters hand out
        /// the live objects and callers fill them in place.
        /// </summary>
        public CalibrateResult()
        {
            m_XResult = new ResultData();
            m_YResult = new ResultData();
            m_ZResult = new ResultData();
            m_IsNeedSave = true;
        }

        //厂家
        private string m_Factory;
        public string GetFactory()
        {
            return m_Factory;
        }
        public void SetFactory(string factory)
        {
            m_Factory = factory;
        }

        //型号
        private string m_Model;
        public string GetModel()
        {
            return m_Model;
        }
        public void SetModel(string model)
        {
            m_Model = model;
        }

        //序列号
        private string m_SensorId;
        public string GetSensorId()
        {
            return m_SensorId;
        }
        public void SetSensorId(string sensorId)
        {
            m_SensorId = sensorId;
        }

        //X通道的校准结果
        private ResultData m_XResult;
        //Y通道的校准结果
        private ResultData m_YResult;
        //Z通道的校准结果
        private ResultData m_ZResult;

        public ResultData GetXResult()
        {
            return m_XResult;
        }
          public ResultData GetYResult()
        {
            return m_YResult;
        }
          public ResultData GetZResult()
        {
            return m_ZResult;
        }

          //是否保存数据
        private bool m_IsNeedSave;
        public void SetIsNeedSave(bool isNeedSave)
        {
            m_IsNeedSave = isNeedSave;
        }

        public bool IsNeedSave
        {
            get { return m_IsNeedSave; }
        }

        public string GetFileName()
        {
            // Each empty or null part is replaced by its XML tag name, e.g. factory "A", no model
            // and id "7" give "A_Model_7"; no extension is added.
            string filename = "";
            if (string.IsNullOrEmpty(m_Factory))
            {
                filename += Xml_Factory;
            }
            else
            {
                filename += m_Factory;
            }

            filename += "_";

            if (string.IsNullOrEmpty(m_Model))
            {
                filename += Xml_Model;
            }
            else
            {
                filename += m_Model;
            }

            filename += "_";

            if (string.IsNullOrEmpty(m_SensorId))
            {
                filename += Xml_SensorId;
            }
            else
            {
                filename += m_SensorId;
            }
            return filename;
        }

        /// <summary>
        /// 保存xml Wave文件
        /// </summary>
        /// <param name="filePath"></param>
        public void SaveLayOut(string filePath)
        {
            // Any existing file is removed first, so the saved file holds only this record.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            XmlElement root;
            XmlDocument xmlDoc = Utility.NewXmlDoc(Xml_CalibrateResult, out root);

            ExtFun.AddChild(root, Xml_Factory, m_Factory);
            ExtFun.AddChild(root, Xml_Model, m_Model);
            ExtFun.AddChild(root, Xml_SensorId, m_SensorId);
            ExtFun.AddChild(root, Xml_IsNeedSave, m_IsNeedSave);

            // Channel elements are created from the root's own document so they can be appended to
            // it.
            XmlElement xResult = root.OwnerDocument.CreateElement(Xml_XResult);
            m_XResult.SaveLayOut(xResult);
            root.AppendChild(xResult);

            XmlElement yResult = root.OwnerDocument.CreateElement(Xml_YResult);
            m_YResult.SaveLayOut(yResult);
            root.AppendChild(yResult);

            XmlElement zResult = root.OwnerDocument.CreateElement(Xml_ZResult);
            m_ZResult.SaveLayOut(zResult);
            root.AppendChild(zResult);

            // Nothing is written to disk until the whole tree is built.
            xmlDoc.Save(filePath);
        }

        /// <summary>
        /// 读取xml Wave文件
        /// </summary>
        /// <param name="filePath"></param>
        public void LoadLayOut(string filePath)
        {
            XmlNode root = Utility.GetXmlNode(filePath, Xml_CalibrateResult);
            // If the file or root element is not found, every field keeps its current value.
            if (root == null)
            {
                return;
            }
            ExtFun.GetValue(root, Xml_Factory, ref m_Factory);
            ExtFun.GetValue(root, Xml_Model, ref m_Model);
            ExtFun.GetValue(root, Xml_SensorId, ref m_SensorId);
            ExtFun.GetValue(root, Xml_IsNeedSave, ref m_IsNeedSave);

            // Each channel node is looked up by name directly under the root and handed to its
            // ResultData.
            XmlNode xResult = root.SelectSingleNode(Xml_XResult);
            m_XResult.LoadLayOut(xResult);

            XmlNode yResult = root.SelectSingleNode(Xml_YResult);
            m_YResult.LoadLayOut(yResult);

            XmlNode zResult = root.SelectSingleNode(Xml_ZResult);
            m_ZResult.LoadLayOut(zResult);
        }
    }
}
