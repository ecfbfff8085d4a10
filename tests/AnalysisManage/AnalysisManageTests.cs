using System.Collections.Generic;
using System.IO;
using System.Xml;
using Algorithm;
using Xunit;

namespace Tests.AnalysisManageTests
{
    public class AnalysisManageTests
    {
        const string TimeType = "437EBEBE-DD9B-4F54-96AC-752878ED376B";
        const string MTSType = "BE2BAE12-A7F0-4F71-909D-64003DD06C92";

        // 时域方法(AnalysisTime)带WPF界面，Mono下无法加载，这里用同类型的方法代替
        class TimeAnalysis : Analysis
        {
            public TimeAnalysis() { m_AnalysisMethodType = TimeType; }
            public override Group CreateGroup(int groupType) { return null; }
            public override string GetFileName() { return "AnalysisTime"; }
        }

        static string NewDir()
        {
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        }

        [Fact]
        public void AnalysesAreKeptOncePerTypeWithAddAndDeleteEvents()
        {
            AnalysisManage manage = new AnalysisManage(false, NewDir());
            List<Analysis> added = new List<Analysis>(), deleted = new List<Analysis>();
            manage.EventAddAnalysisChanged += (s, e) => added.Add(e.changeAnalysis);
            manage.EventDelAnalysisChanged += (s, e) => deleted.Add(e.changeAnalysis);
            AnalysisMTS first = new AnalysisMTS(), second = new AnalysisMTS();
            manage.AddExistAnalysis(first);
            // 同类型的方法原位替换，不再发添加事件
            manage.AddExistAnalysis(second);
            Assert.Equal(new Analysis[] { first }, added);
            Assert.Same(second, manage.FindAnalysis(MTSType));
            Assert.Same(second, manage.GetAnalysisByCreate(MTSType));
            Assert.Single(manage.GetAnalysisInfo());

            manage.DelAnalysis(MTSType);
            Assert.Equal(new Analysis[] { second }, deleted);
            Assert.Null(manage.FindAnalysis(MTSType));
        }

        [Fact]
        public void ClearingBesideTheTimeAnalysisKeepsOnlyIt()
        {
            AnalysisManage manage = new AnalysisManage(false, NewDir());
            TimeAnalysis time = new TimeAnalysis();
            manage.AddExistAnalysis(new AnalysisMTS());
            manage.AddExistAnalysis(time);
            manage.ClearAnalysisBesideTimeAnalysis();
            Assert.Null(manage.FindAnalysis(MTSType));
            Assert.Same(time, manage.FindAnalysis(TimeType));
        }

        [Fact]
        public void EachAnalysisIsSavedUnderItsTypeAndLoadedBack()
        {
            string dir = NewDir();
            AnalysisManage manage = new AnalysisManage(false, dir);
            AnalysisMTS mts = new AnalysisMTS();
            mts.SetDir(dir);
            mts.GetTrigCondition().m_CollectDataMode = PlaneTrigCondition.EVENT_COLLECT_MODE;
            manage.AddExistAnalysis(mts);
            XmlElement node = new XmlDocument().CreateElement("AnalysisManage");
            manage.SaveAnalysis(node);
            Assert.Equal(MTSType, ((XmlElement)node.FirstChild).GetAttribute("AnalysisType"));

            AnalysisManage other = new AnalysisManage(false, dir);
            AnalysisMTS loaded = new AnalysisMTS();
            loaded.SetDir(dir);
            other.AddExistAnalysis(loaded);
            // 没有结果文件时加载失败
            Assert.False(other.LoadAnalysis(dir, loaded, false, false));
            AnalysisManage.SaveAnalysis(mts, true);
            Assert.True(other.LoadAnalysis(dir, loaded, false, false));
            Assert.Equal(PlaneTrigCondition.EVENT_COLLECT_MODE, loaded.GetTrigCondition().m_CollectDataMode);
            // 只有时域方法另存备份
            Assert.False(File.Exists(mts.AnalysisPath + "bak"));
            loaded.CloseAllFile();

            TimeAnalysis time = new TimeAnalysis();
            time.SetDir(dir);
            AnalysisManage.SaveAnalysis(time, true);
            Assert.True(File.Exists(time.AnalysisPath + "bak"));
        }
    }
}
