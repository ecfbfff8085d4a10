using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using Algorithm;
using Common;
using DH.CustomControls;
using ObdeVio;

namespace MilaRix
{
    /// <summary>
    /// 主窗口：读软件包的菜单文件，创建软件包的模块(其菜单交给的子模块由模块经 CreateModule 创建)，
    /// 功能区显示模块菜单，工作区显示模块控件
    /// </summary>
    public class MainWindow : FenbeVel.DHWindow, IBaseWindow
    {
        private IMainController m_MainController;
        private PackageMenu m_Menu;
        private Dictionary<string, DHNode> m_DHNodes = new Dictionary<string, DHNode>();
        private List<LayoutNode> m_LayoutNodes = new List<LayoutNode>();
        private Dictionary<string, IModule> m_Modules = new Dictionary<string, IModule>();
        private DHBaseModule m_Module;
        private Ribbon m_Ribbon = new Ribbon();
        private ContentControl m_WorkArea = new ContentControl();

        public MainWindow(IMainController mainController, SoftPackageInfo info)
        {
            m_MainController = mainController;
            m_Menu = new PackageMenu(Path.Combine(Utility.CfgDir, "menu", info.MenuPath));
            foreach (XmlNode node in m_Menu.m_Nodes)
            {
                DHNode dhNode = new DHNode();
                dhNode.ParseNode(node.ParentNode.Attributes["ID"].Value, node);
                m_DHNodes[dhNode.ID] = dhNode;
            }
            foreach (XmlNode node in m_Menu.m_LayoutNodes)
            {
                LayoutNode layoutNode = new LayoutNode();
                if (layoutNode.ParseNode(node))
                {
                    m_LayoutNodes.Add(layoutNode);
                }
            }
            Title = AuthQuery.GetValue(AuthQuery.CfgOption.productName) + " - " + info.PackageName;
            WindowState = WindowState.Maximized;
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(m_Ribbon, Dock.Top);
            panel.Children.Add(m_Ribbon);
            panel.Children.Add(m_WorkArea);
            Content = panel;
            Closed += (sender, e) =>
            {
                if (m_Module != null)
                {
                    m_Module.CloseModule();
                    m_Module.DisposeModule();
                }
                // 主控制器停止采样，保存参数、工程与分析并释放硬件
                ((dynamic)m_MainController).Quit();
            };
        }

        /// <summary>
        /// 创建并显示软件包的模块：主控制器以本窗口初始化之后调用(模块取主控的硬件、工程和分析)
        /// </summary>
        public void ShowPackageModule(string moduleType)
        {
            m_Module = CreateModule(moduleType) as DHBaseModule;
            if (m_Module != null)
            {
                m_Module.InitModule(m_Ribbon, m_Menu.m_MenuNodes, ModuleMode.Default);
                m_Module.ShowModule();
            }
        }

        public void ShowControl(UserControl control)
        {
            m_WorkArea.Content = control;
        }

        public IModule CreateModule(string moduleType)
        {
            DHBaseModule module = m_Menu.NewModule(moduleType) as DHBaseModule;
            if (module == null)
            {
                return null;
            }
            module.SetParam(this, m_MainController, m_DHNodes, m_Menu.m_Plugs, m_LayoutNodes, m_Menu.m_SwitchInfo);
            m_Modules[moduleType] = module;
            return module;
        }

        public IModule GetModule(string moduleType)
        {
            IModule module;
            m_Modules.TryGetValue(moduleType, out module);
            return module;
        }

        public string GetModuleType(string cmdID)
        {
            DHNode node;
            return m_DHNodes.TryGetValue(cmdID, out node) ? node.ModuleType : "";
        }

        /// <summary>
        /// 切换到跳转表中该结点对应的菜单(表中没有时结点即菜单ID)
        /// </summary>
        public void SwitchNode(string switchNode)
        {
            string menuID;
            if (!m_Menu.m_SwitchInfo.TryGetValue(switchNode, out menuID))
            {
                menuID = switchNode;
            }
            if (m_Module != null)
            {
                m_Module.ShowMenuAndButton(menuID, null);
            }
        }

        public bool CheckLockView(RoutedEventArgs e)
        {
            return m_MainController.IsLockView();
        }
    }
}
