/*
 * Holds one machine-status chart's settings: the machine image path and its loaded bitmap, a
 * threshold file path, a level, a chart name and the set of line types to draw. AddLineType and
 * RemoveLineType keep line types in a list without duplicates. SaveParam writes the list as
 * comma-separated int values. LoadParam reloads the image only if its file exists, replaces the
 * line type list and reads back the chart name. Default chart names join a localized text with a
 * counter shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ObdeVio;
using System.Drawing;
using System.IO;

namespace ViewControl
{
    public class MachineStatusParam
    {
        /// <summary>
        /// 保存XML的标签
        /// </summary>
        public const string XML_MachineStatusParam = "MachineStatusParam";

        private const string XML_MachineImageFilePath = "MachineImageFilePath";     //机器的图片路径
        private const string Xml_ThresholdFilePath = "ThresholdFilePath";
        private const string Xml_LineTypes = "LineTypes";
        private const string Xml_ChartName = "ChartName";

        private string m_MachineImageFilePath;                                        //机器的图片路径
        private string m_ThresholdFilePath;
        /// <summary>
        /// Static counter shared by all instances and raised each time a default name is made;
        /// nothing in this class resets it, so numbering keeps rising for the life of the process.
        /// </summary>
        private static int m_Index = 0;

        private string m_ChartName;

        public string MachineImageFilePath
        {
            get
            {
                return m_MachineImageFilePath;
            }
        }

        public string ThresholdFilePath
        {
            get
            {
                return m_ThresholdFilePath;
            }
            set
            {
                m_ThresholdFilePath = value;
            }
        }

        public string ChartName
        {
            get
            {
                return m_ChartName;

            }
            set
            {
                // A null name is stored as an empty string.
                m_ChartName = value ?? "";
            }
        }

        /// <summary>
        /// Set by LoadBipmap; it stays null until an image has been loaded.
        /// </summary>
        public Bitmap m_Bitmap;                                                     //机器的图片

        private List<LineType> m_lstLineType;
        public List<LineType> LineTypes
        {
            get
            {
                return m_lstLineType;
            }
        }

        private float m_Level;
        public float Level 
        {
            get
            {
                return m_Level;
            }
            set
            {
                m_Level = value;
            }
        }

        public MachineStatusParam()
        {
            m_MachineImageFilePath = "";
            m_ThresholdFilePath = "";
            m_Bitmap = null;
            m_Level = 0f;
            // A new chart starts with both Experiment and Threshold lines selected.
            m_lstLineType = new List<LineType>()
            {
                LineType.Experiment,
                LineType.Threshold
            };

            // Each new instance takes the next counter number, so the second instance created gets
            // suffix 2.
            m_ChartName = GetDefaultChartName();
        }

        public void LoadBipmap(string filePath)
        {
            // The path is stored before the bitmap is built, so if the Bitmap constructor throws,
            // the path already points at the failed file.
            m_MachineImageFilePath = filePath;
            m_Bitmap = new Bitmap(filePath);
        }

        public void AddLineType(LineType lineType)
        {
            // Duplicates are ignored, keeping each type in the list at most once.
            if (m_lstLineType.Contains(lineType))
            {
                return;
            }
            m_lstLineType.Add(lineType);
        }

        public void RemoveLineType(LineType lineType)
        {
            // Removing a type that is not in the list does nothing.
            if (!m_lstLineType.Contains(lineType))
            {
                return;
            }

            m_lstLineType.Remove(lineType);
        }

        private string GetDefaultChartName()
        {
            return MultiLanguage.GetText(34542) + (++m_Index).ToString();
          
        }

        public void SaveParam(XmlElement element)
        {
            ObdeVio.ExtFun.AddChild(element, XML_MachineImageFilePath, m_MachineImageFilePath);
            ObdeVio.ExtFun.AddChild(element, Xml_ThresholdFilePath, m_ThresholdFilePath);
            string lineType = "";
            // Joins the enum int values with commas and no trailing comma; two types with values 0
            // and 1 give "0,1", and an empty list writes an empty string.
            for (int i = 0; i < m_lstLineType.Count; ++i)
            {
                var ltp = m_lstLineType[i];
                lineType += (int)ltp;
                if (i != m_lstLineType.Count - 1)
                {
                    lineType += ",";
                }
            }
            ObdeVio.ExtFun.AddChild(element, Xml_LineTypes, lineType);
            ObdeVio.ExtFun.AddChild(element, Xml_ChartName, m_ChartName);
        }

        public void LoadParam(XmlNode node)
        {
            string filePath = "";
            ObdeVio.ExtFun.GetValue(node, XML_MachineImageFilePath, ref filePath);
            // When the saved image file is missing, the current path and bitmap are left
            // unchanged.
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                LoadBipmap(filePath);
            }
            ObdeVio.ExtFun.GetValue(node, Xml_ThresholdFilePath, ref m_ThresholdFilePath);
            // The list is cleared first, so an empty saved string yields an empty list rather than
            // the defaults; entries read back are added without AddLineType's duplicate check.
            m_lstLineType.Clear();
            string lineType = "";
            ObdeVio.ExtFun.GetValue(node, Xml_LineTypes, ref lineType);
            if (!string.IsNullOrEmpty(lineType))
            {
                var lineTypes = lineType.Split(new char[]{','});
                foreach (var item in lineTypes)
                {
                    var type = ObdeVio.ExtFun.ToInt(item);
                    m_lstLineType.Add((LineType)type);
                }
            }
            ObdeVio.ExtFun.GetValue(node, Xml_ChartName, ref m_ChartName);
        }
    }
}
