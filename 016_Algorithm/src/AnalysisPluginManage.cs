using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 分析插件管理：按插件列表(plugin.xml 的 AnalysisManage/MathManage)从 Imports 目录加载
    /// Algorithm._AnalysisPlugin，验证授权后创建方法和参数界面。每次调用都新建插件实例。
    /// </summary>
    public class AnalysisPluginManage
    {
        /// <summary>
        /// 方法配置(DH 节点下按方法文件名的配置)，由 Analysis.Init 读取
        /// </summary>
        public XmlNode m_CfgNode = null;
        public List<AddinStruct> m_AddinStructs;

        public AnalysisPluginManage()
        {
            m_AddinStructs = Utility.InitAddinStructs(AuthQuery.CfgOption.AnalysisManage);
            m_AddinStructs.AddRange(Utility.InitAddinStructs(AuthQuery.CfgOption.MathManage));
            string fData = Path.Combine(MultiLanguage.LanguageType, "AnalysisCfg.xml");
            m_CfgNode = Utility.NewXmlDoc(Path.Combine(Path.Combine(Utility.ImportsDir, "config"), fData));
        }

        /// <summary>
        /// 时域方法(内置)与插件列表中的所有方法类型(插件Key)
        /// </summary>
        public List<string> AnalysisTypes
        {
            get { return new[] { "437EBEBE-DD9B-4F54-96AC-752878ED376B" }.Concat(m_AddinStructs.Select(S => S.Key)).ToList(); }
        }

        /// <summary>
        /// 授权是否允许该功能
        /// </summary>
        public bool IsCfgAllow(string key)
        {
            return AuthQuery.Validate(ExtFun.ToGuid(key));
        }

        /// <summary>
        /// 创建方法，插件无法加载或未通过验证时返回null
        /// </summary>
        public Analysis GetAnalysis(string key)
        {
            PluginInterface plugin = GetInterfaceManage(key);
            if (plugin == null || !AuthQuery.Validate<PluginInterface>(plugin, ExtFun.ToGuid(key)))
            {
                return null;
            }
            return plugin.GetAnalysis(m_CfgNode);
        }

        /// <summary>
        /// 获取插件信息，未通过验证时不返回界面
        /// </summary>
        public PluginInfo GetPluginInfo(string key, ref AnalysisMainForm mainForm, bool noForm = true, string moduleName = "")
        {
            PluginInfo info = new PluginInfo();
            PluginInterface plugin = GetInterfaceManage(key);
            if (plugin == null)
            {
                return info;
            }
            info = plugin.GetPluginInfo(ref mainForm, noForm, moduleName);
            info.Validated = AuthQuery.Validate<PluginInterface>(plugin, ExtFun.ToGuid(key));
            if (!info.Validated)
            {
                mainForm = null;
            }
            return info;
        }

        private PluginInterface GetInterfaceManage(string key)
        {
            string path = m_AddinStructs.Where(W => W.Key == key).Select(S => S.Path).FirstOrDefault();
            return Utility.CreateInstance(Utility.ImportsDir + path, "Algorithm._AnalysisPlugin") as PluginInterface;
        }
    }
}
