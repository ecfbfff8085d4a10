using System.IO;
using System.Xml;
using MilaRix;
using ObdeVio;
using Xunit;

namespace Tests.DORVARENTests
{
    public class PackageMenuTests
    {
        // No licence file ships, so the navigation window offers none of soft.xml's packages, and the main
        // window's menu file keeps its plug-in table but none of its modules, their nodes or menus: the
        // package's module is not created.
        [Fact]
        public void WithoutALicenceNoPackageIsOfferedAndNoModuleIsCreated()
        {
            string soft = Path.Combine(Utility.CfgDir, "menu", "soft.xml");
            XmlElement package = (XmlElement)Utility.NewXmlDoc(soft).SelectSingleNode("//SoftPackage");
            Assert.NotNull(package);
            Assert.Empty(PackageMenu.ReadPackages(soft));

            PackageMenu menu = new PackageMenu(Path.Combine(Utility.CfgDir, "menu", package.GetAttribute("MenuPath")));
            Assert.Equal("1F293E27-40A1-46F1-9935-9FB168E5D1F2", menu.m_Plugs["DIOParamModuleAnalysis"].PlugGuid);
            Assert.Empty(menu.m_Modules);
            Assert.Empty(menu.m_Nodes);
            Assert.Empty(menu.m_MenuNodes);
            Assert.Null(menu.NewModule(package.GetAttribute("ModuleType")));
        }
    }
}
