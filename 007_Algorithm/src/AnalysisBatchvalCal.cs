/*
 * Exposes the batch ratio analysis as a plugin. GetAnalysis builds an AnalysisBatchvalCal and
 * initializes it from the given XML node. GetPluginInfo optionally creates the main panel and
 * describes the plugin with a fixed GUID key, text 52971 and an icon path.
 */
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    [Analysis(false, 52971, "/AnalysisBatchvalCal;component/Source/Images/BatchvalCal.png")]
    public class _AnalysisPlugin : PluginInterface
    {
        /// <summary>
        /// 要求返回分析子系统
        /// </summary>
        /// <returns></returns>
        public override Analysis GetAnalysis(XmlNode node)
        {
            Analysis analysis = new AnalysisBatchvalCal();
            analysis.Init(node);
            return analysis;
        }

        /// <summary>
        /// With noForm true the caller's panel reference is cleared; otherwise a new MainPanel is
        /// handed back through the ref parameter.
        /// </summary>
        public override PluginInfo GetPluginInfo(ref AnalysisMainForm mainForm, bool noForm = true,string modulename="")
        {
            if (noForm)
            {
                mainForm = null;
            }
            else
            {
                mainForm = new MainPanel();
            }

            PluginInfo pluginInfo = new PluginInfo()
            {
                Key = AlgorithmDefine.BatchvalCalGuid.ToGuid(),
                Name = MultiLanguage.GetText(52971),
                Icon = "/AnalysisBatchvalCal;component/Source/Images/BatchvalCal.png"
            };
            return pluginInfo;
        }
    }

    class AlgorithmDefine
    {
        /// <summary>
        /// Parsed into the plugin key by GetPluginInfo, so it must stay a valid GUID string.
        /// </summary>
        public const string BatchvalCalGuid = "A8D46CB1-424F-454A-B01A-3EE34A6ABAE2";
        public const int BatchvalCalGroupType = 0;
        public const int BatchvalCalAlgorithmType = 0;
    }
}
