using System;
using System.Collections.Generic;
using System.Xml;
using Algorithm;
using Common;
using ObdeVio;

namespace MilaRix
{
    /// <summary>
    /// 软件包及其菜单文件(config\menu 下)：只收授权(AuthQuery)允许的软件包和模块；
    /// 菜单文件的 Module 结点(ID、DllName、ClassName)下是该模块的 Node，另有 Plugin、Layout、Switch 表和 menu
    /// </summary>
    public class PackageMenu
    {
        public Dictionary<string, ModuleInfo> m_Modules = new Dictionary<string, ModuleInfo>();
        public List<XmlNode> m_Nodes = new List<XmlNode>();
        public List<XmlNode> m_MenuNodes = new List<XmlNode>();
        public List<XmlNode> m_LayoutNodes = new List<XmlNode>();
        public Dictionary<string, PluginMenuIDInfo> m_Plugs = new Dictionary<string, PluginMenuIDInfo>();
        public Dictionary<string, string> m_SwitchInfo = new Dictionary<string, string>();

        /// <summary>
        /// soft.xml 中授权允许的软件包
        /// </summary>
        public static List<SoftPackageInfo> ReadPackages(string fileName)
        {
            List<SoftPackageInfo> packages = new List<SoftPackageInfo>();
            XmlDocument doc = Utility.NewXmlDoc(fileName);
            foreach (XmlElement node in doc.SelectNodes("//SoftPackage"))
            {
                SoftPackageInfo info = new SoftPackageInfo();
                foreach (var property in typeof(SoftPackageInfo).GetProperties())
                {
                    if (node.HasAttribute(property.Name))
                    {
                        property.SetValue(info, node.GetAttribute(property.Name), null);
                    }
                }
                if (AuthQuery.IsAllowLoadPackage(info.PackageType))
                {
                    packages.Add(info);
                }
            }
            return packages;
        }

        public PackageMenu(string fileName)
        {
            XmlDocument doc = Utility.NewXmlDoc(fileName);
            Dictionary<string, string> nodeModule = new Dictionary<string, string>();
            foreach (XmlElement module in doc.SelectNodes("//Module"))
            {
                ModuleInfo info = new ModuleInfo() { ID = module.GetAttribute("ID"), DllName = module.GetAttribute("DllName"), ClassName = module.GetAttribute("ClassName") };
                if (!AuthQuery.IsAllowLoadModule(info.ID))
                {
                    continue;
                }
                m_Modules[info.ID] = info;
                foreach (XmlElement node in module.SelectNodes(DHNode.XML_NODE))
                {
                    m_Nodes.Add(node);
                    nodeModule[node.GetAttribute("id")] = info.ID;
                }
            }
            // 只显示已加载模块的菜单
            foreach (XmlElement menu in doc.SelectNodes("//" + DHBaseModule.XML_MENU))
            {
                if (nodeModule.ContainsKey(menu.GetAttribute("id")))
                {
                    m_MenuNodes.Add(menu);
                }
            }
            foreach (XmlElement plug in doc.SelectNodes("//Plugin"))
            {
                PluginMenuIDInfo info = new PluginMenuIDInfo() { ID = plug.GetAttribute("ID"), Type = plug.GetAttribute("Type"), PlugGuid = plug.GetAttribute("PlugGuid"), AssicateGuid = plug.GetAttribute("AssicateGuid") };
                if (plug.HasAttribute("MenuShowType"))
                {
                    info.MenuShowType = (MenuShowType)Enum.Parse(typeof(MenuShowType), plug.GetAttribute("MenuShowType"));
                }
                m_Plugs[info.ID] = info;
            }
            foreach (XmlNode layout in doc.SelectNodes("//Layout"))
            {
                m_LayoutNodes.Add(layout);
            }
            foreach (XmlElement sw in doc.SelectNodes("//Switch"))
            {
                m_SwitchInfo[sw.GetAttribute("node")] = sw.GetAttribute("menu");
            }
        }

        /// <summary>
        /// 按模块类型从 Imports 下的程序集创建模块；授权不允许或菜单文件未列出时为 null
        /// </summary>
        public object NewModule(string moduleType)
        {
            ModuleInfo info;
            if (string.IsNullOrEmpty(moduleType) || !m_Modules.TryGetValue(moduleType, out info))
            {
                return null;
            }
            return Utility.CreateInstance(System.IO.Path.Combine(Utility.ImportsDir, info.DllName), info.ClassName);
        }
    }
}
