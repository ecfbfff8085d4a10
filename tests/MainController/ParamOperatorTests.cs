using System.Collections.Generic;
using System.IO;
using System.Xml;
using Algorithm;
using Channel;
using MainController;
using ObdeVio;
using Xunit;

namespace Tests.MainControllerTests
{
    // MainControl holds a WPF window and cannot be created under Mono; its options and parameter
    // files are kept by ParamOperator, which is tested here.
    public class ParamOperatorTests
    {
        static string TempFile(string ext)
        {
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ext);
        }

        [Fact]
        public void OptionsWrittenBeforeSamplingAreReadBack()
        {
            ParamOperator writer = new ParamOperator();
            writer.m_GlobalOption.m_SystemOption.AllowScopeSample = false;
            writer.m_GlobalOption.m_SystemOption.SetMemoryBufferCount(4096);
            string path = TempFile(".dhp");
            writer.WriteGlobalOption(path);

            ParamOperator reader = new ParamOperator();
            Assert.True(reader.m_GlobalOption.m_SystemOption.AllowScopeSample);
            Assert.True(reader.ReadGlobalOption(path));
            Assert.False(reader.m_GlobalOption.m_SystemOption.AllowScopeSample);
            Assert.Equal(4096, reader.m_GlobalOption.m_SystemOption.GetMemoryBufferCount());
            Assert.False(reader.ReadGlobalOption(TempFile(".dhp")));
        }

        [Fact]
        public void IniSettingsGiveScopeBufferAndFileReadLimits()
        {
            string ini = TempFile(".ini");
            File.WriteAllLines(ini, new[] { "[SystemParameter]", "DefScopeSampleStatus=1", "AllowScope=0",
                "DefaultBufferCount=8192", "MaxCountFromFile=100" });
            ParamOperator param = new ParamOperator();
            param.ReadCfg(new CommonIniFile(ini));
            // AllowScope=0 turns scope sampling off whatever the default says
            Assert.False(param.m_GlobalOption.m_SystemOption.AllowScopeSample);
            Assert.Equal(8192, param.m_GlobalOption.m_SystemOption.GetMemoryBufferCount());
            // the count read from a file has a floor of 32K
            Assert.Equal(32 * 1024, param.m_GlobalOption.m_SystemOption.MaxCountReadFromFile);

            File.WriteAllLines(ini, new[] { "[SystemParameter]", "DefScopeSampleStatus=0", "MaxCountFromFile=65536" });
            param.ReadCfg(new CommonIniFile(ini));
            Assert.False(param.m_GlobalOption.m_SystemOption.AllowScopeSample);
            Assert.Equal(65536, param.m_GlobalOption.m_SystemOption.MaxCountReadFromFile);
            File.WriteAllLines(ini, new[] { "[SystemParameter]" });
            param.ReadCfg(new CommonIniFile(ini));
            Assert.True(param.m_GlobalOption.m_SystemOption.AllowScopeSample);
        }

        [Fact]
        public void SavedParametersHoldChannelsThenAnalysesBeforeListenersSeeThem()
        {
            ParamOperator param = new ParamOperator();
            param.m_OnlineGroupChannelManage = new GroupChannelManage();
            param.m_OnlineAnalysisManage = new AnalysisManage(false, Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            param.m_OnlineAnalysisManage.AddExistAnalysis(new AnalysisMTS());
            List<string> seen = new List<string>();
            param.EventParamSave += (s, e) =>
            {
                foreach (XmlNode child in e.m_node.ChildNodes)
                    seen.Add(child.Name);
            };
            string path = TempFile(".xml");
            Assert.True(param.SaveAllParamXML(path));

            Assert.Equal(new[] { "GroupChannelManage", "AnalysisManage" }, seen);
            XmlNode root = Utility.GetXmlNode(path, "JalneTec");
            Assert.NotNull(root["GroupChannelManage"]["SoftSampleParam"]);
            Assert.Equal("BE2BAE12-A7F0-4F71-909D-64003DD06C92",
                ((XmlElement)root["AnalysisManage"].FirstChild).GetAttribute("AnalysisType"));
        }
    }
}
