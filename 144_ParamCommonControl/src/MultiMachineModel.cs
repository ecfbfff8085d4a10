/*
 * Holds the local team name and persists it as one TeamName element under a MultiMachine root in
 * MultiMachine.xml inside the configuration directory. Instane creates one shared instance on
 * first access and loads the file into it. Instances made with the public constructor do not load
 * anything. SaveLayOut deletes the file and writes it again. LoadLayOut leaves the name empty when
 * the file is missing or cannot be read.
 */
using System.Collections.Generic;
using Channel;
using Algorithm;
using System.Windows;
using ObdeVio;

namespace ParamCommonControl
{
    /// <summary>
    /// 多机模型
    /// </summary>
    public class MultiMachineModel
    {
        private const string Xml_MultiMachine = "MultiMachine";
        private const string Xml_TeamName = "TeamName";


        /// <summary>
        /// Filled on first access to Instane; LoadLayOut runs only at that point.
        /// </summary>
        private static MultiMachineModel m_Instane = null;
        public static MultiMachineModel Instane
        {
            get
            {
                if (m_Instane == null)
                {
                    m_Instane = new MultiMachineModel();
                    m_Instane.LoadLayOut();
                }
                return m_Instane;
            }
        }

        public MultiMachineModel()
        {
        }

        /// <summary>
        /// 本地名称
        /// </summary>
        private string m_TeamName = "";
        private static readonly string FilePath;
        /// <summary>
        /// Builds the path once, from Utility.CfgDir as it is when the type is first used.
        /// </summary>
        static MultiMachineModel()
        {
            m_Instane = null;
            FilePath = System.IO.Path.Combine(Utility.CfgDir, "MultiMachine.xml");
        }

        public string TeamName
        {
            get
            {
                return m_TeamName;
            }
            set
            {
                m_TeamName = value;
            }
        }

        /// <summary>
        /// Returns the position of the first entry that equals the team name exactly, including
        /// case. It returns -1 when there is no match or the list is empty.
        /// </summary>
        public int GetIndex(List<string> lstTeamName)
        {
            int curIdx = -1;
            for (int i = 0; i < lstTeamName.Count; i++)
            {
                if (lstTeamName[i] == m_TeamName)
                {
                    curIdx = i;
                    break;
                }
            }
            return curIdx;
        }

        /// <summary>
        /// The old file is deleted before the new document is built. If NewXmlDoc fails, the method
        /// returns with no file left on disk.
        /// </summary>
        public void SaveLayOut()
        {
            if (System.IO.File.Exists(FilePath))
            {
                System.IO.File.Delete(FilePath);
            }

            System.Xml.XmlElement root = null;
            System.Xml.XmlDocument xmlDoc = Utility.NewXmlDoc(Xml_MultiMachine, out root);
            if (xmlDoc == null || root == null)
            {
                return;
            }
            ObdeVio.ExtFun.AddChild(root, Xml_TeamName, m_TeamName);
            xmlDoc.Save(FilePath);
        }

        private void LoadLayOut()
        {

            if (!System.IO.File.Exists(FilePath))
            {
                return;
            }
            System.Xml.XmlNode root = null;
            // Any exception while reading the file is swallowed, leaving root null so the name
            // keeps its current value.
            try
            {
                root = Utility.GetXmlNode(FilePath, Xml_MultiMachine);
            }
            catch
            {
            }
            if (root == null)
            {
                return;
            }
            ObdeVio.ExtFun.GetValue(root, Xml_TeamName, ref m_TeamName);
        }
    }
}
