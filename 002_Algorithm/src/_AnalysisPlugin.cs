/*
 * Plugin entry that builds the tune analysis from an XML node and describes the plugin by the tune
 * GUID, a localized name and an icon resource.
 */
using ObdeVio;
using System.Xml;

namespace Algorithm
{
    [Guid("DHAnalysisModuleAlogrithmPlugins.TuneAnalysis")]
    public class _AnalysisPlugin : PluginInterface
    {
        public override Analysis GetAnalysis(XmlNode node)
        {
            Algorithm.Source.AnalysisTune res = new Algorithm.Source.AnalysisTune();
            res.Init(node);
            return res;
        }

        public override PluginInfo GetPluginInfo(ref AnalysisMainForm mainForm, bool noForm = true, string modulename = "")
        {
            // With noForm set the caller gets no window; otherwise it gets a new tune window.
            if (noForm)
            {
                mainForm = null;
            }
            else
            {
                mainForm = new TuneInfoWindow();
            }
            PluginInfo info = new PluginInfo();
            info.Key = AlgorithmDefine.AnalysisTuneGuid.ToGuid();//Plugin GUID
            info.Name = MultiLanguage.GetText(40690);
            info.Icon = "/AnalysisTune;component/Source/Images/Tune.png";
            return info;
        }
    }
}
