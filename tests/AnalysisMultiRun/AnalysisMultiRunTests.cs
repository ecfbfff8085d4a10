using System.IO;
using System.Xml;
using Algorithm;
using Xunit;

namespace Tests.AnalysisMultiRunTests
{
    public class AnalysisMultiRunTests
    {
        // 在工程中建顶级组的插件分析（如013疲劳分析的 CreatePrjGroup(3)）未能在此加载，用同样做法的分析代替
        class PrjGroup : Group
        {
            public PrjGroup() { m_GroupType = 3; }
            public override DHAlgorithm CreateDHAlgorithm(int t) { return null; }
        }

        class PluginAnalysis : Analysis
        {
            public override Group CreateGroup(int groupType) { return null; }
            public override string GetFileName() { return "Plugin"; }
            public override Group CreatePrjGroup(int groupType) { return groupType == 3 ? new PrjGroup() : null; }
        }

        // DHProject.CreatePrjGroup 交给当前运行的分析管理（Run.CreatePrjGroup）
        class ActiveRunProject : ICreatePrjGroup
        {
            public IAnalysisManage m_RunAnalysis;
            public Group CreatePrjGroup(int type) { return m_RunAnalysis.CreatePrjGroup(type); }
        }

        [Fact]
        public void ProjectGroupsAreHeldByTheMultiRunAnalysisAndLoadBack()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            AnalysisManage runAnalysis = new AnalysisManage(false, dir);
            runAnalysis.AddExistAnalysis(new PluginAnalysis());
            ActiveRunProject project = new ActiveRunProject { m_RunAnalysis = runAnalysis };
            AnalysisMultiRun multiRun = new AnalysisMultiRun { m_CreateGroup = project };
            // 工程把多场分析放在工程目录（MultiRunAnalysisManage.Init）
            multiRun.SetDir(dir);
            PluginAnalysis caller = new PluginAnalysis();
            caller.SetPrjAnalysis(multiRun);

            Group group = caller.PrjAnalysisCreateGroup(3);
            Assert.IsType<PrjGroup>(group);
            Assert.Equal(new[] { group }, multiRun.Groups);
            Assert.Same(multiRun, group.m_ParentAnalysis);
            // 工程分析没有的组类型仍为空
            Assert.Null(caller.PrjAnalysisCreateGroup(5));

            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement("Analysis");
            doc.AppendChild(node);
            multiRun.SaveAnaLysis(node);
            AnalysisMultiRun loaded = new AnalysisMultiRun { m_CreateGroup = project };
            loaded.SetDir(dir);
            Assert.True(loaded.LoadAnalysis(dir, node, false, false));
            Assert.Single(loaded.Groups);
            Assert.Equal(group.SerialNumber, loaded.Groups[0].SerialNumber);
        }
    }
}
