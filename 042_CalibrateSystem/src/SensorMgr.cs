/*
 * Keeps the in-memory list of sensors and loads and saves it as an XML file at
 * CommonDefine.SensorFilePath. Sensors are looked up by factory, model and sensor Id, which lets a
 * caller narrow a choice step by step: GetAllFactory, then GetModelByFactory, then
 * GetSensorIdByFactoryModel, then GetSensor. AddSensor keeps the list ordered by factory then
 * model, and every list-returning method hands out a new list, so callers cannot reorder or resize
 * the stored one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVio;
using System.IO;
using System.Xml;
using System.Windows;

namespace CalibrateSystem
{
    public class SensorMgr
    {
        private const string Xml_Sensors = "Sensors";

        /// <summary>
        /// Order after AddSensor is by factory then model; after LoadLayOut it is the file order.
        /// </summary>
        private List<Sensor> m_lstSensor;

        /// <summary>
        /// 构造函数。
        /// </summary>
        public SensorMgr()
        {
            m_lstSensor = new List<Sensor>();
        }

        /// <summary>
        /// 返回所有的传感器。
        /// </summary>
        /// <returns></returns>
        public List<Sensor> GetAllSensor()
        {
            // A shallow copy: the Sensor objects themselves are shared with this manager.
            return new List<Sensor>(m_lstSensor);
        }

        /// <summary>
        /// 创建默认的Sensor。
        /// </summary>
        /// <returns></returns>
        public static Sensor CreateDefaultSensor()
        {
            return new Sensor();
        }

        /// <summary>
        /// 获取所有的厂家信息。
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllFactory()
        {
            // Distinct factories in first-seen order, which follows the sorted order once
            // AddSensor has sorted the list; the string comparison is exact and case-sensitive.
            List<string> lstFactory = new List<string>();
            foreach (Sensor Sensor in m_lstSensor)
            {
                if (!lstFactory.Contains(Sensor.GetFactory()))
                {
                    lstFactory.Add(Sensor.GetFactory());
                }
            }
            return lstFactory;
        }

        /// <summary>
        /// 根据厂家获取其型号。
        /// </summary>
        /// <param name="factory"></param>
        /// <returns></returns>
        public List<string> GetModelByFactory(string factory)
        {
            // Only sensors whose factory equals the argument exactly count, and each model is
            // returned once; an unknown factory gives an empty list.
            List<string> lstModel = new List<string>();
            foreach (Sensor Sensor in m_lstSensor)
            {
                if (Sensor.GetFactory() != factory)
                {
                    continue;
                }
                string model = Sensor.GetModel();
                if (!lstModel.Contains(model))
                {
                    lstModel.Add(model);
                }
            }
            return lstModel;
        }

        /// <summary>
        /// 根据厂家与型号获取传感器的序列号。
        /// </summary>
        /// <param name="factory"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public List<string> GetSensorIdByFactoryModel(string factory, string model)
        {
            // Sensor Ids are not de-duplicated, so two sensors sharing factory, model and Id both
            // appear.
            List<string> lst = new List<string>();
            foreach (Sensor sensor in m_lstSensor)
            {
                if (sensor.GetFactory() == factory && sensor.GetModel() == model)
                {
                    lst.Add(sensor.GetSensorId());
                }
            }
            return lst;
        }

        /// <summary>
        /// 获取传感器。
        /// </summary>
        /// <param name="factory"></param>
        /// <param name="model"></param>
        /// <param name="sensorId"></param>
        /// <returns></returns>
        public Sensor GetSensor(string factory, string model, string sensorId)
        {
            // Returns the first sensor matching all three strings, or null when none does.
            Sensor sensor = null;
            foreach (Sensor item in m_lstSensor)
            {
                if (item.GetFactory() == factory && item.GetModel() == model && item.GetSensorId() == sensorId)
                {
                    sensor = item;
                    break;
                }
            }
            return sensor;
        }

        /// <summary>
        /// 移除传感器。
        /// </summary>
        /// <param name="Sensor"></param>
        public void RemoveSensor(Sensor Sensor)
        {
            // Removing a sensor that is not in the list does nothing; removal leaves the order of
            // the rest unchanged.
            if (!m_lstSensor.Contains(Sensor))
            {
                return;
            }
            m_lstSensor.Remove(Sensor);
        }

        /// <summary>
        /// 移除传感器(List)。
        /// </summary>
        /// <param name="lstSensor"></param>
        public void RemoveSensors(List<Sensor> lstSensor)
        {
            // A null or empty list does nothing; each entry goes through RemoveSensor, so entries
            // not present are skipped.
            if (lstSensor == null || lstSensor.Count == 0)
            {
                return;
            }
            foreach (Sensor sensor in lstSensor)
            {
                RemoveSensor(sensor);
            }
        }

        /// <summary>
        /// 添加传感器。
        /// </summary>
        /// <param name="sensor"></param>
        public void AddSensor(Sensor sensor)
        {
            // A sensor the list already Contains is not added twice, and the list is not re-sorted
            // in that case.
            if (m_lstSensor.Contains(sensor))
            {
                return;
            }
            m_lstSensor.Add(sensor);

            Sort();
        }

        /// <summary>
        /// 排列（厂家，型号）。
        /// </summary>
        private void Sort()
        {
            // OrderBy is stable, so sensors with equal factory and model keep their insertion
            // order. ToList builds a new list, so lists returned earlier are unaffected.
            m_lstSensor = m_lstSensor.OrderBy(s => s.GetFactory()).ThenBy(s=>s.GetModel()).ToList();
        }

        /// <summary>
        /// 查找传感器。
        /// </summary>
        /// <param name="searchStr"></param>
        /// <returns></returns>
        public List<Sensor> SearchSensor(string searchStr)
        {
            // A null or empty search returns a copy of every sensor; otherwise each sensor's own
            // IsFeach decides the match.
            if (string.IsNullOrEmpty(searchStr))
            {
                return new List<Sensor>(m_lstSensor);
            }
            List<Sensor> lstSensor = new List<Sensor>();
            foreach (Sensor sensor in m_lstSensor)
            {
                if (sensor.IsFeach(searchStr))
                {
                    lstSensor.Add(sensor);
                }
            }
            return lstSensor;
        }

        /// <summary>
        /// 保存布局。
        /// </summary>
        public void SaveLayOut()
        {
            // The old file is deleted first and rewritten with a Sensors root holding one Sensor
            // element per sensor, in current list order.
            string strFilename = CommonDefine.SensorFilePath;
            if (File.Exists(strFilename))
            {
                File.Delete(strFilename);
            }

            XmlElement root;
            XmlDocument doc = Utility.NewXmlDoc(Xml_Sensors, out root);
            for (int i = 0; i < m_lstSensor.Count; i++)
            {
                XmlElement element = doc.CreateElement("Sensor");
                m_lstSensor[i].SaveLayOut(element);
                root.AppendChild(element);
            }
            doc.Save(strFilename);
        }

        /// <summary>
        /// 读取布局。
        /// </summary>
        public void LoadLayOut()
        {
            // Clears first, so a missing file, missing root or empty Sensors element all leave the
            // manager with no sensors. Loaded sensors are appended in file order without sorting.
            m_lstSensor.Clear();
            string strFilename = CommonDefine.SensorFilePath;
            if (!File.Exists(strFilename))
            {
                return;
            }
            XmlNode root = Utility.GetXmlNode(strFilename, Xml_Sensors);
            if (root == null)
            {
                return;
            }
            XmlNodeList list = root.SelectNodes("Sensor");
            if (list == null ||
                list.Count == 0)
            {
                return;
            }
            for (int i = 0; i < list.Count; i++)
            {
                XmlNode subNode = list[i];
                Sensor Sensor = new Sensor();
                Sensor.LoadLayOut(subNode);
                m_lstSensor.Add(Sensor);
            }
        }
    }
}
