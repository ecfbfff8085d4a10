/*
 * Remembers the last chosen sensor as three strings, factory, model and sensor id, and persists
 * them to SelectSensor.xml under the module folder. SaveLayOut replaces the file with a
 * SelectSensor root holding Factory, Model and SensorId children. LoadLayOut reads those values
 * back and leaves the fields untouched when the file or the root node is missing. IsSetSensor
 * reports whether all three values are present.
 */
using System.IO;
using System.Xml;
using ObdeVio;
namespace CalibrateSystem
{
    public class SensorSelectMgr
    {
        /// <summary>
        /// 根节点名称
        /// </summary>
        private const string Xml_SelectSensor = "SelectSensor";
        private const string Xml_Factory = "Factory";
        private const string Xml_Model = "Model";
        private const string Xml_SensorId = "SensorId";


        /// <summary>
        /// 此时选择的生产厂家
        /// </summary>
        private string m_Factory;

        /// <summary>
        /// 此时选择的型号
        /// </summary>
        private string m_Model;

        /// <summary>
        /// 此时选择的传感器编码
        /// </summary>
        private string m_SensorId;

        public SensorSelectMgr()
        {
        }

        public string GetFactory()
        {
            return m_Factory;
        }

        public void SetFactory(string factory)
        {
            m_Factory = factory;
        }

        public string GetModel()
        {
            return m_Model;
        }

        public void SetModel(string model)
        {
            m_Model = model;
        }

        public string GetSensorId()
        {
            return m_SensorId;
        }

        public void SetSensorId(string sensorId)
        {
            m_SensorId = sensorId;
        }

        public bool IsSetSensor
        {
            get
            {
                bool result = false;
                // All three values must be non-null and non-empty. For example, with factory and
                // model set but an empty id, the result is false.
                if (!string.IsNullOrEmpty(m_Factory) && !string.IsNullOrEmpty(m_Model) && !string.IsNullOrEmpty(m_SensorId))
                {
                    result = true;
                }
                return result;
            }
        }

        //保存为文件
        public void SaveLayOut()
        {
            string filePath = CommonDefine.SelectSensorFilePath;
            // Any existing file is deleted first, then a new document is built and written.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            XmlElement root;
            // NewXmlDoc returns the document and passes its root element back through the out
            // parameter; the three children are added under that root.
            XmlDocument doc = Utility.NewXmlDoc(Xml_SelectSensor, out root);

            ExtFun.AddChild(root, Xml_Factory, m_Factory);
            ExtFun.AddChild(root, Xml_Model, m_Model);
            ExtFun.AddChild(root, Xml_SensorId, m_SensorId);

            // The path comes from CommonDefine, whose static constructor creates the containing
            // folder when CommonDefine is first accessed.
            doc.Save(filePath);
        }

        /// <summary>
        /// 从文件中加载
        /// </summary>
        public void LoadLayOut()
        {
            string filePath = CommonDefine.SelectSensorFilePath;
            // A missing file is not an error. The fields keep their current values, which are null
            // on a freshly constructed object.
            if (!File.Exists(filePath))
            {
                return;
            }

            //导入文件
            XmlNode sel = Utility.GetXmlNode(filePath, Xml_SelectSensor);
            // A file without the SelectSensor root is treated the same way as a missing file.
            if (sel == null)
            {
                return;
            }

            // Each value is read directly into its field by ref.
            ExtFun.GetValue(sel, Xml_Factory, ref m_Factory);
            ExtFun.GetValue(sel, Xml_Model, ref m_Model);
            ExtFun.GetValue(sel, Xml_SensorId, ref m_SensorId);
        }
    }
}
