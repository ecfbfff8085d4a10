using System.IO;
using Algorithm;
using ObdeVio;
using Xunit;

namespace Tests.AnalysisTuneTests
{
    /// <summary>
    /// Utility.ImportsDir is shared state, so these run with the other tests that set it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class TunePluginTests
    {
        const string TuneKey = "F9F4F116-3B81-418B-8AB4-A32689BE5DD0";

        // The analysis manager reads the shipped Imports/plugin.xml and creates the tuning analysis from the
        // listed dll: the plug-in hands back the tuning analysis under the key it is listed by, so a run's saved
        // analysis finds it again. (Its tuning group holds the WPF progress window and cannot load here.)
        [Fact]
        public void TheShippedListLeadsToTheTuningAnalysisUnderItsKey()
        {
            string old = Utility.ImportsDir;
            Utility.ImportsDir = Path.Combine(Utility.BaseDir, "Imports") + Path.DirectorySeparatorChar;
            try
            {
                File.Copy(Path.Combine(Utility.BaseDir, "AnalysisTune.dll"), Utility.ImportsDir + "AnalysisTune.dll", true);
                AnalysisPluginManage plugins = new AnalysisPluginManage();
                Assert.Contains(TuneKey, plugins.AnalysisTypes);
                Analysis tune = plugins.GetAnalysis(TuneKey);
                Assert.Equal("AnalysisTune", tune.GetFileName());
                Assert.Equal(TuneKey, tune.AnalysisType);
            }
            finally
            {
                Utility.ImportsDir = old;
            }
        }
    }
}
