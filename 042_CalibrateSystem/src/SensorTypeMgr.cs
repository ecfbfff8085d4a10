/*
 * Keeps the catalogue of sensor types in memory and persists it as an XML file at
 * CommonDefine.SensorTypeFilePath. The catalogue is sorted by factory and then model after every
 * add and every load. List queries return new lists, so callers can change what they get back
 * without touching the catalogue, though the SensorType objects inside are shared. LoadLayOut
 * replaces the whole list from the file. SaveLayOut rewrites the file from the current list, one
 * SensorType element per entry under a SensorTypes root.
 */
#region NameSpaceReferences

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using ObdeVio;

#endregion

namespace CalibrateSystem
{
    /// <summary>
    /// 传感器类型管理
    /// </summary>
    public class SensorTypeMgr
    {
        #region Const Variable

        /// <summary>
        /// Root element name written by SaveLayOut and looked up by LoadLayOut; both depend on this
        /// one value.
        /// </summary>
        private const string Xml_SensorTypes = "SensorTypes";

        #endregion

        #region Member Variable

        private List<SensorType> m_lstSensorType = null;

        #endregion

        public SensorTypeMgr()
        {
            m_lstSensorType = new List<SensorType>();
        }

        /// <summary>
        /// 获取所有的传感器类型
        /// </summary>
        /// <returns></returns>
        public List<SensorType> GetAllSensorType()
        {
            return new List<SensorType>(m_lstSensorType);
        }

        /// <summary>
        /// 获取所有的工厂
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllFactory()
        {
            List<string> lstValue=new List<string>();
            foreach (SensorType item in m_lstSensorType)
            {
                // Keeps the first occurrence of each factory in list order; since the list is
                // sorted by factory, the result is sorted too, e.g. (A,x), (A,y), (B,z) gives A,
                // B.
                if (!lstValue.Contains(item.GetFactory()))
                {
                    lstValue.Add(item.GetFactory());
                }
            }
            return lstValue;
        }

        /// <summary>
        /// 获取某一个工厂下所有的传感器类型
        /// </summary>
        /// <param name="paramFactory"></param>
        /// <returns></returns>
        public List<SensorType> GetSensorTypesByFactory(string paramFactory)
        {
            List<SensorType> lstValue = new List<SensorType>();            
            foreach (SensorType item in m_lstSensorType)
            {
                string factory = item.GetFactory();
                // Exact string equality, so differences in case or spacing do not match.
                if (factory == paramFactory)
                {
                    lstValue.Add(item);
                }
            }

            return lstValue;
        }

        /// <summary>
        /// 中通过厂家和型号获取对应的传感器类型，如果没找到则返回null
        /// </summary>
        /// <param name="factory"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public SensorBase GetSensorBaseByInfo(string factory, string model)
        {
            SensorBase item = null;
            foreach (SensorType sensorType in m_lstSensorType)
            {
                // Returns the first type whose factory and model both match, typed as SensorBase;
                // null when none matches.
                if (sensorType.GetFactory() == factory && sensorType.GetModel() == model)
                {
                    item = sensorType;
                    break;
                }
            }
            return item;
        }

        /// <summary>
        /// 创建默认的传感器
        /// </summary>
        /// <returns></returns>
        public static SensorType CreateDefaultSensorType()
        {
            return new SensorType();
        }

        /// <summary>
        /// 添加传感器类型
        /// </summary>
        /// <param name="sensorType"></param>
        public void AddSensorType(SensorType sensorType)
        {
            // Contains uses SensorType equality, which is reference equality unless SensorType
            // overrides Equals; an object already present is ignored.
            if (m_lstSensorType.Contains(sensorType))
            {
                return;
            }
            m_lstSensorType.Add(sensorType);
            Sort();
        }


        /// <summary>
        /// 对传感器类型进行排序
        /// </summary>
        private void Sort()
        {            
            // Builds a new sorted list and replaces the field rather than sorting in place.
            m_lstSensorType = m_lstSensorType.OrderBy(s => s.GetFactory()).ThenBy(s => s.GetModel()).ToList();
        }

        /// <summary>
        /// 删除传感器类型
        /// </summary>
        /// <param name="sensorType"></param>
        public void RemoveSensorType(SensorType sensorType)
        {
            if (!m_lstSensorType.Contains(sensorType))
            {
                return;
            }
            // Removal keeps the remaining entries in order, so no re-sort is needed.
            m_lstSensorType.Remove(sensorType);
        }

        /// <summary>
        /// 移除一系列的传感器
        /// </summary>
        /// <param name="lstSensorType"></param>
        public void RemoveSensorTypes(List<SensorType> lstSensorType)
        {
            // Null or empty input is a no-op; each item goes through RemoveSensorType, so entries
            // not in the catalogue are skipped.
            if (lstSensorType == null || lstSensorType.Count == 0)
            {
                return;
            }
            foreach (SensorType chn in lstSensorType)
            {
                RemoveSensorType(chn);
            }
        }

        /// <summary>
        /// 搜索传感器
        /// </summary>
        /// <param name="searchStr"></param>
        /// <returns></returns>
        public List<SensorType> SearchSensor(string searchStr)
        {
            // Null or empty search text returns a copy of the whole catalogue; otherwise each type
            // decides through IsFeach, and sorted order is kept.
            if (string.IsNullOrEmpty(searchStr))
            {
                return new List<SensorType>(m_lstSensorType);
            }

            List<SensorType> lstValue = new List<SensorType>();
            foreach (SensorType item in m_lstSensorType)
            {
                if (item.IsFeach(searchStr))
                {
                    lstValue.Add(item);
                }
            }
            return lstValue;
        }

        #region ILayOut 成员

        /// <summary>
        /// 保存传感器类型
        /// </summary>
        public void SaveLayOut()
        {
            string strPath = CommonDefine.SensorTypeFilePath;
            // The old file is deleted before the new document is built and saved.
            if (File.Exists(strPath))
            {
                File.Delete(strPath);
            }

            XmlElement root=null;
            // Utility.NewXmlDoc supplies both the document and its root element, the latter
            // through the out parameter.
            XmlDocument xmlDoc = Utility.NewXmlDoc(Xml_SensorTypes,out root);

            for (int i = 0; i < m_lstSensorType.Count; i++)
            {
                XmlElement sensorTypeElem = xmlDoc.CreateElement("SensorType");
                m_lstSensorType[i].SaveLayOut(sensorTypeElem);
                root.AppendChild(sensorTypeElem);
            }

            xmlDoc.Save(strPath);
        }

        /// <summary>
        /// 加载传感器类型
        /// </summary>
        public void LoadLayOut()
        {
            // Clearing first means a missing file, a missing root or no SensorType nodes all leave
            // the catalogue empty rather than keeping its previous contents.
            m_lstSensorType.Clear();
            string strPath = CommonDefine.SensorTypeFilePath;
            if (!File.Exists(strPath))
            {
                return;
            }

            XmlNode root = Utility.GetXmlNode(strPath, Xml_SensorTypes);
            if (root == null)
            {
                return;
            }

            XmlNodeList lstNodes = root.SelectNodes("SensorType");

            if (lstNodes == null || lstNodes.Count == 0)
            {
                return;
            }

            for (int i = 0; i < lstNodes.Count; i++)
            {
                XmlNode node = lstNodes[i];
                SensorType sensorType = new SensorType();
                sensorType.LoadLayOut(node);
                // Entries from the file are added without the Contains check that AddSensorType
                // applies.
                m_lstSensorType.Add(sensorType);
            }
            // Sorted once after all nodes are read instead of after each entry.
            Sort();
        }

        #endregion
    }
}
