/*
 * Plugin entry point. GetAnalysis creates an AnalysisMTS and initializes it from the given XML
 * node before returning it. GetPluginInfo returns the plugin's key, localized name and icon, and
 * through the ref argument hands back a new MainPanel, or null when noForm is true.
 */
using System.Xml;

using ObdeVio;

namespace Algorithm
{
    public class _AnalysisPlugin : PluginInterface
    {
        public override Analysis GetAnalysis(XmlNode node)
        {
            AnalysisMTS m_MTSAnalysis = new AnalysisMTS();
            m_MTSAnalysis.Init(node);
            return m_MTSAnalysis;
        }

        public override PluginInfo GetPluginInfo(ref AnalysisMainForm mainForm, bool noForm = true, string modulename = "")
        {
            if (noForm)
                mainForm = null;
            else
                mainForm = new MainPanel();
            PluginInfo info = new PluginInfo();
            info.Key = ExtFun.ToGuid("BE2BAE12-A7F0-4F71-909D-64003DD06C92");
            info.Name = MultiLanguage.GetText(41951);
            info.Icon = "/AnalysisMTS;Component/Source/Images/AnalysisMTS.png";
            return info;
        }
    }
}
