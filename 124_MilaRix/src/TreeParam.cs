using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace MilaRix
{
    /// <summary>
    /// 树视图布局：选中的文件、信号树选中的信号、图中的信号，存于工程目录。
    /// written from TreeView; the file name is chosen here.
    /// </summary>
    public class TreeParam
    {
        private const string TreeParamFileName = "ValrolorTreeParam.xml";
        private CValrolorFindParam m_FindParam;
        private List<string> m_lstSignalTreeSelectSignals = new List<string>();
        private List<SignalNameItem> m_lstChartViewSelectSignals = new List<SignalNameItem>();

        public CValrolorFindParam GetFindParam()
        {
            return m_FindParam;
        }

        public List<string> GetSignalTreeSelectSignals()
        {
            return m_lstSignalTreeSelectSignals;
        }

        public List<SignalNameItem> GetChartViewSelectSignals()
        {
            return m_lstChartViewSelectSignals;
        }

        public void SaveParam(CValrolorFindParam findParam, List<string> lstSignalTreeSelectSignals, List<SignalNameItem> lstChartViewSelectSignals, string projectFolder)
        {
            m_FindParam = findParam;
            m_lstSignalTreeSelectSignals = lstSignalTreeSelectSignals ?? new List<string>();
            m_lstChartViewSelectSignals = lstChartViewSelectSignals ?? new List<SignalNameItem>();
            if (string.IsNullOrEmpty(projectFolder) || !Directory.Exists(projectFolder))
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("TreeParam");
            doc.AppendChild(root);
            root.AppendChild(CreateParamNode(doc, "SelectFile", findParam));
            foreach (string name in m_lstSignalTreeSelectSignals)
            {
                XmlElement node = doc.CreateElement("TreeSignal");
                node.SetAttribute("Name", name);
                root.AppendChild(node);
            }
            foreach (SignalNameItem item in m_lstChartViewSelectSignals)
            {
                XmlElement node = CreateParamNode(doc, "ChartSignal", item.m_FindParam);
                node.SetAttribute("Name", item.m_SignalName);
                root.AppendChild(node);
            }
            doc.Save(Path.Combine(projectFolder, TreeParamFileName));
        }

        public void Load(string projectFolder)
        {
            m_FindParam = null;
            m_lstSignalTreeSelectSignals = new List<string>();
            m_lstChartViewSelectSignals = new List<SignalNameItem>();
            string filePath = string.IsNullOrEmpty(projectFolder) ? "" : Path.Combine(projectFolder, TreeParamFileName);
            if (!File.Exists(filePath))
            {
                return;
            }
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(filePath);
                foreach (XmlElement node in doc.DocumentElement.ChildNodes)
                {
                    if (node.Name == "SelectFile")
                    {
                        m_FindParam = ReadParamNode(node);
                    }
                    else if (node.Name == "TreeSignal")
                    {
                        m_lstSignalTreeSelectSignals.Add(node.GetAttribute("Name"));
                    }
                    else if (node.Name == "ChartSignal")
                    {
                        m_lstChartViewSelectSignals.Add(new SignalNameItem(ReadParamNode(node), node.GetAttribute("Name")));
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private static XmlElement CreateParamNode(XmlDocument doc, string name, CValrolorFindParam param)
        {
            XmlElement node = doc.CreateElement(name);
            if (param != null)
            {
                node.SetAttribute("RunName", param.m_RunName);
                node.SetAttribute("RunSerial", param.m_RunSerial);
                node.SetAttribute("FileType", param.m_ValrolorFileType.ToString());
                node.SetAttribute("FileName", param.m_FileName);
                node.SetAttribute("NodeType", param.m_NodeType);
            }
            return node;
        }

        private static CValrolorFindParam ReadParamNode(XmlElement node)
        {
            if (!node.HasAttribute("FileType"))
            {
                return null;
            }
            ValrolorFileType fileType = (ValrolorFileType)Enum.Parse(typeof(ValrolorFileType), node.GetAttribute("FileType"));
            return new CValrolorFindParam(node.GetAttribute("RunName"), node.GetAttribute("RunSerial"), fileType,
                node.GetAttribute("FileName"), node.GetAttribute("NodeType"));
        }
    }
}
