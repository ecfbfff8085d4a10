/*
 * Manages chart plug-ins. At construction it loads the chart plug-in entries and a
 * language-specific ChatCfg.xml node. Lookups match entries by Key, and for project charts also by
 * a case-insensitive ProjectKey or an ordered list of project paths. A fresh plug-in instance is
 * created from an assembly under ImportsDir on every request, with the preview, controller and
 * analysis flag copied in at that moment. Set those three fields before asking for controls or
 * info. A plug-in builds controls only after AuthQuery accepts it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using Algorithm;
using Common;
using ObdeVio;
using FenbeVel;
using
ProjectChat;

namespace ViewControl
{
    public class ChatPluginManage
    {
        /// <summary>
        /// These three are read into each plug-in when it is created, so a later change only
        /// reaches plug-ins created afterwards.
        /// </summary>
        public bool m_isAnalysisStatus = false;
        public IDataPreview m_DataPreview;
        public IMainController m_MainController;
        /// <summary>
        /// Handed to every plug-in's GetBaseControl; the same node is shared by all of them.
        /// </summary>
        protected XmlNode m_CfgNode = null;
        public List<AddinStruct> m_AddinStructs;

        public ChatPluginManage()
        {
            // Plugin entries come from the chart part (ChatManage) of the plug-in list. An
            // entry's Key is the chart's serial number.
            m_AddinStructs = Utility.InitAddinStructs(AuthQuery.CfgOption.ChatManage);
            // With LanguageType "en", for example, the file read is
            // ImportsDir/config/en/ChatCfg.xml.
            string dir = Path.Combine(Utility.ImportsDir, "config");
            string fData = Path.Combine(MultiLanguage.LanguageType, "ChatCfg.xml");
            m_CfgNode = Utility.NewXmlDoc(Path.Combine(dir, fData));
        }

        /// <summary>
        /// Checks entries in list order. A plain chart returns the CreateCount of the first entry
        /// matching key and flag. A project chart also needs its path list to match element by
        /// element in the same order: ["a","b"] does not match ["b","a"], and the search moves on.
        /// Returns 0 when nothing matches.
        /// </summary>
        public int GetBaseControlCanCreateCount(string chatSerialnumber, bool isProjectChat, List<string> prjControl)
        {
            for (int i = 0; i < m_AddinStructs.Count; i++)
            {
                if (m_AddinStructs[i].Key == chatSerialnumber &&
                    m_AddinStructs[i].IsProjectChat == isProjectChat)
                {
                    if (!isProjectChat)
                        return m_AddinStructs[i].CreateCount;
                    else
                    {
                        if (m_AddinStructs[i].ListProjectpath.Count == prjControl.Count)
                        {
                            bool bres = true;
                            for (int j = 0; j < prjControl.Count; j++)
                            {
                                if (prjControl[j] != m_AddinStructs[i].ListProjectpath[j])
                                {
                                    bres = false;
                                    break;
                                }
                            }
                            if (bres)
                                return m_AddinStructs[i].CreateCount;
                        }
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Both outputs stay null when no plug-in is found or validation fails; each call builds a
        /// new plug-in instance.
        /// </summary>
        public void GetBaseControl(string key, int nWidth, int nHeigth,
            List<string> lstAddControl,
            bool isProjectChat, out CommonControl baseControl, out IParamControl paramcontrol)
        {
            baseControl = null;
            paramcontrol = null;

            ViewControlPluginInterface plugi = GetInterfaceManage(key);
            if (plugi == null)
                return;
            if (AuthQuery.Validate<ViewControlPluginInterface>(plugi, key.ToGuid()))
            {
                plugi.GetBaseControl(nWidth, nHeigth, lstAddControl, m_CfgNode, isProjectChat, out baseControl, out paramcontrol);
                plugi = null;
            }
        }

        /// <summary>
        /// An unknown key gives a default PluginInfo. Otherwise the plug-in's own info comes back
        /// with Validated set from AuthQuery.
        /// </summary>
        public PluginInfo GetPluginInfo(string key)
        {
            PluginInfo plugInfo = new PluginInfo();
            ViewControlPluginInterface plugi = GetInterfaceManage(key);
            if (plugi == null)
            {
                return plugInfo;
            }

            plugInfo = plugi.GetPluginInfo();
            plugInfo.Validated = AuthQuery.Validate<ViewControlPluginInterface>(plugi, key.ToGuid());
            plugi = null;
            return plugInfo;
        }

        private ViewControlPluginInterface GetInterfaceManage(string key)
        {
            // With no matching key the filename is null and the path is ImportsDir alone. The type
            // is always looked up as ViewControl.ChatPlugin.
            string filename = (from F in m_AddinStructs where F.Key == key select F.Path).FirstOrDefault();
            ViewControlPluginInterface plugin =
                Utility.CreateInstance(Utility.ImportsDir + filename, "ViewControl.ChatPlugin") as ViewControlPluginInterface;
            if (plugin != null)
            {
                plugin.m_DataPreview = this.m_DataPreview;
                plugin.m_IsAnalysis = this.m_isAnalysisStatus;
                plugin.m_MainController = this.m_MainController;
            }

            return plugin;
        }

        /// <summary>
        /// Returns null when no plain-chart entry has this key.
        /// </summary>
        public string GetCommonChatProjectChatKey(string key)
        {
            return (from F in m_AddinStructs where (!F.IsProjectChat && F.Key == key) select F.ProjectKey).FirstOrDefault();
        }

        /// <summary>
        /// Key compares case-sensitively and ProjectKey case-insensitively. The result is a new
        /// list, empty rather than null when nothing matches.
        /// </summary>
        public List<string> GetProjectChatControl(string key, string projectChatKey)
        {
            List<string> lPrjPath = new List<string>();
            StrList lstrPjPath =
                (from F in m_AddinStructs where (F.IsProjectChat && F.Key == key && string.Compare(F.ProjectKey, projectChatKey, true) == 0) select F.ListProjectpath).FirstOrDefault();
            if (lstrPjPath != null && lstrPjPath.Count > 0)
                lPrjPath.AddRange(lstrPjPath);
            return lPrjPath;
        }

        /// <summary>
        /// Same lookup as GetProjectChatControl, but over plain-chart entries.
        /// </summary>
        public List<string> GetCommonChatWithProjectControl(string key, string projectChatKey)
        {
            List<string> lPrjPath = new List<string>();
            StrList lstrPjPath =
                (from F in m_AddinStructs where (!F.IsProjectChat && F.Key == key && string.Compare(F.ProjectKey, projectChatKey, true) == 0) select F.ListProjectpath).FirstOrDefault();
            if (lstrPjPath != null && lstrPjPath.Count > 0)
                lPrjPath.AddRange(lstrPjPath);
            return lPrjPath;
        }

        public PluginInfo GetProjectPluginInfo(string key)
        {
            PluginInfo plugInfo = new PluginInfo();
            ProjectPluginInterface plugi = GetProjectInterfaceManage(key);
            if (plugi == null)
            {
                return plugInfo;
            }

            plugInfo = plugi.GetPluginInfo();
            plugInfo.Validated = AuthQuery.Validate<ProjectPluginInterface>(plugi, key.ToGuid());
            plugi = null;
            return plugInfo;
        }

        /// <summary>
        /// Matches on ProjectKey alone and loads the first project path as the assembly, so each
        /// matching entry needs at least one path.
        /// </summary>
        private ProjectPluginInterface GetProjectInterfaceManage(string key)
        {
            string filename = (from F in m_AddinStructs where (F.IsProjectChat && string.Compare(F.ProjectKey, key, true) == 0) select F.ListProjectpath[0]).FirstOrDefault();
            return Utility.CreateInstance(Utility.ImportsDir + filename, "ProjectModel.ProjectPlugin") as ProjectPluginInterface;
        }
    }
}
