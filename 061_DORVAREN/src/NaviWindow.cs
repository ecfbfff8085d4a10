using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using Algorithm;
using ObdeVio;

namespace MilaRix
{
    /// <summary>
    /// 导航窗口：列出 config\menu\soft.xml 中授权允许的软件包，选择后启动该软件包(显示主窗口)
    /// </summary>
    public class NaviWindow : FenbeVel.DHWindow
    {
        /// <summary>
        /// 只有一个软件包时不显示导航窗口，直接启动
        /// </summary>
        public bool m_IsOnlyOnePackage;
        public List<SoftPackageInfo> m_Packages = new List<SoftPackageInfo>();
        private ListBox m_List = new ListBox();

        public NaviWindow()
        {
            m_Packages = PackageMenu.ReadPackages(Path.Combine(Utility.CfgDir, "menu", "soft.xml"));
            foreach (SoftPackageInfo info in m_Packages)
            {
                m_List.Items.Add(info.PackageName);
            }
            m_IsOnlyOnePackage = m_Packages.Count == 1;
            Title = AuthQuery.GetValue(AuthQuery.CfgOption.productName);
            Width = 400;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Content = m_List;
            m_List.MouseDoubleClick += (sender, e) =>
            {
                if (m_List.SelectedIndex >= 0)
                {
                    ShowSoftPackage(m_List.SelectedIndex);
                    Close();
                }
            };
        }

        /// <summary>
        /// 启动第 index 个软件包：创建主控制器，设置软件、软件包类型，以主窗口和多场分析初始化(非虚拟采集)，切换到其模块，显示主窗口
        /// </summary>
        public object ShowSoftPackage(int index)
        {
            SoftPackageInfo info = m_Packages[index];
            dynamic controller = Utility.CreateInstance(Path.Combine(Utility.BaseDir, "MainController.dll"), "MainController.MainControl");
            if (controller == null)
            {
                Utility.WriteLog("MainController.dll not found", Utility.LogLevel.Error);
                return null;
            }
            controller.SetSoftType(info.SoftType, info.SoftName);
            controller.SetPacketType(info.PackageType, info.PackageName);
            MainWindow window = new MainWindow((object)controller as Common.IMainController, info);
            controller.Init(false, window, new AnalysisMultiRun());
            controller.SwitchModule(info.ModuleType, info.ModuleName);
            window.ShowPackageModule(info.ModuleType);
            window.Show();
            return controller;
        }
    }
}
