/*
 * Entry point that the host uses to load this analysis module. GetAnalysis builds an
 * AnalysisShearWaveDouble and initialises it from the given XML node. GetPluginInfo supplies a
 * fixed key, a localised name and an icon path, and it never provides a main form.
 */
using System.Reflection;
using System.Xml;
using ObdeVio;
using Algorithm;


namespace Algorithm
{
    [Obfuscation(Feature="renaming")]
    public class _AnalysisPlugin : PluginInterface
    {
        public override Analysis GetAnalysis(XmlNode node)
        {
            AnalysisShearWaveDouble analysis = new AnalysisShearWaveDouble();
            analysis.Init(node);
            return analysis;
        }
        public override PluginInfo GetPluginInfo(ref AnalysisMainForm mainForm, bool noForm = true, string modulename = "")
        {
            // The output form is set to null whatever noForm and modulename are.
            mainForm = null;
            return new PluginInfo()
            {
                Key = ExtFun.ToGuid("33514174-BFB3-4789-BE29-5EBE519FB08D"),
                Name = MultiLanguage.GetText(53694),
                Icon = "/AnalysisShearWaveDouble;component/Source/Images/AnalysisShearWaveDouble.png"
            };
        }
    }
}
