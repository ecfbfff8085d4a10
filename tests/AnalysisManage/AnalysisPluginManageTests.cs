using System.IO;
using Algorithm;
using ObdeVio;
using Xunit;

namespace Tests.AnalysisManageTests
{
    /// <summary>
    /// Utility.ImportsDir is shared state, so these run with the other tests that set it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class AnalysisPluginManageTests
    {
        const string StrainKey = "5B59DE35-DFA8-4526-8500-CEAC09CCAD0A";

        // The manager reads the shipped Imports/plugin.xml and creates the listed plug-in from
        // Imports/; without a licence its key is not allowed.
        [Fact]
        public void TheShippedListFindsTheStrainPluginAndTheLicenceRefusesIt()
        {
            string old = Utility.ImportsDir;
            Utility.ImportsDir = Path.Combine(Utility.BaseDir, "Imports") + Path.DirectorySeparatorChar;
            try
            {
                AnalysisPluginManage plugins = new AnalysisPluginManage();
                Assert.Contains(StrainKey, plugins.AnalysisTypes);
                Analysis strain = plugins.GetAnalysis(StrainKey);
                Assert.Equal("AnalysisStrain", strain.GetFileName());
                Assert.Equal(StrainKey, strain.AnalysisType);
                Assert.False(plugins.IsCfgAllow(StrainKey));

                AnalysisManage manage = new AnalysisManage(true, Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()))
                {
                    m_AnalysisPluginManage = plugins
                };
                manage.InitAnalysis(strain);
                Assert.Same(manage, strain.m_AnalysisManage);
            }
            finally
            {
                Utility.ImportsDir = old;
            }
        }
    }
}
