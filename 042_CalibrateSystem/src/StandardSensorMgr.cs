/*
 * Keeps the list of standard sensors ordered by factory, then model, and persists it to a single
 * XML file. Adding and loading re-sort the list; removal keeps the existing order. SaveLayOut
 * rebuilds the file with one child element per sensor. LoadLayOut clears the list and creates a
 * sensor from each such child. The sensor in use is found by scanning the sorted list.
 */
using ObdeVio;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace CalibrateSystem
{
    public class StandardSensorMgr
    {
        /// <summary>
        /// Passed as the root name to the XML helpers and also used as each sensor's element name.
        /// </summary>
        private const string Xml_StandardSensors = "StandardSensor";

        private List<StandardSensor> m_lstStandardSensor;

        public StandardSensorMgr()
        {
            m_lstStandardSensor = new List<StandardSensor>();
        }

        #region 公开接口

        public static StandardSensor CreateDefaultStandardSensor()
        {
            return new StandardSensor();
        }

        /// <summary>
        /// Returns a copy, so callers can add or remove entries without changing the manager; the
        /// sensor objects themselves are shared.
        /// </summary>
        public List<StandardSensor> GetAllStandardSensor()
        {
            return new List<StandardSensor>(m_lstStandardSensor);
        }

        public void AddStandardSensor(StandardSensor standardSensor)
        {
            // An item already in the list is ignored, so repeated adds neither duplicate it nor
            // re-sort.
            if (m_lstStandardSensor.Contains(standardSensor))
            {
                return;
            }

            m_lstStandardSensor.Add(standardSensor);

            this.Sort();
        }

        private void Sort()
        {
            // orderby is a stable sort, so sensors with equal factory and model keep their
            // relative order; the field is replaced by a new list.
            m_lstStandardSensor = (from s in m_lstStandardSensor
                                   orderby s.GetFactory(), s.GetModel()
                                   select s).ToList<StandardSensor>();
        }

        /// <summary>
        /// Returns the first in-use sensor in sorted order, or null if none is marked.
        /// </summary>
        public StandardSensor GetUsedStandardSensor()
        {
            StandardSensor standardSensor = null;

            foreach (StandardSensor ss in m_lstStandardSensor)
            {
                if (ss.GetIsUse())
                {
                    standardSensor = ss;
                    break;
                }
            }

            return standardSensor;
        }

        public void RemoveStandardSensor(StandardSensor standardSensor)
        {
            if (!m_lstStandardSensor.Contains(standardSensor))
            {
                return;
            }

            m_lstStandardSensor.Remove(standardSensor);
        }

        public void RemoveStandardSensor(List<StandardSensor> lstStandardSensor)
        {
            if (lstStandardSensor == null || lstStandardSensor.Count == 0)
            {
                return;
            }

            foreach (StandardSensor standardSensor in lstStandardSensor)
            {
                this.RemoveStandardSensor(standardSensor);
            }
        }

        #endregion
        #region 文件相关
        /// <summary>
        /// 持久化信息
        /// </summary>
        public void SaveLayOut()
        {
            string filePath = CommonDefine.StandardSensorFilePath;

            //如果文件存在，则先删除该文件
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            XmlElement rootNode;
            XmlDocument doc = Utility.NewXmlDoc(Xml_StandardSensors, out rootNode);
            for (int i = 0; i < m_lstStandardSensor.Count; i++)
            {
                XmlElement node = doc.CreateElement(Xml_StandardSensors);

                m_lstStandardSensor[i].SaveLayOut(node);

                rootNode.AppendChild(node);
            }

            doc.Save(filePath);
        }

        /// <summary>
        /// 装载信息
        /// </summary>
        public void LoadLayOut()
        {
            //先清除已有的标准传感器
            m_lstStandardSensor.Clear();

            string filePath = CommonDefine.StandardSensorFilePath;

            if (!File.Exists(filePath))
            {
                return;
            }

            XmlNode rootNode = Utility.GetXmlNode(filePath, Xml_StandardSensors);
            if (rootNode == null)
            {
                return;
            }

            // Only direct children with the sensor element name are read; a missing file, root or
            // set of children leaves the list empty.
            XmlNodeList childNodes = rootNode.SelectNodes(Xml_StandardSensors);
            if (childNodes == null || childNodes.Count == 0)
            {
                return;
            }

            XmlNode childNode;
            StandardSensor standardSensor;

            for (int i = 0; i < childNodes.Count; i++)
            {
                childNode = childNodes[i];
                standardSensor = new StandardSensor();

                standardSensor.LoadLayOut(childNode);

                m_lstStandardSensor.Add(standardSensor);
            }

            // Sorted so the loaded list follows the same order as AddStandardSensor.
            this.Sort();
        }
        #endregion
    }
}
