/*
 * Plugin entry point: GetAnalysis builds an AnalysisStrainLogAlarm and initializes it from the
 * given XML node, while GetPluginInfo describes the plugin and creates its main panel only when
 * noForm is false.
 */
using System.Windows;
using System.Xml;
using ObdeVio;
using FenbeVel;
using System.ComponentModel.Composition;

namespace Algorithm
{
    /// <summary>
    ///  插件接口类
    /// </summary>
    [Export]
    public class _AnalysisPlugin : PluginInterface
    {
        public override Analysis GetAnalysis(XmlNode node)
        {

            Algorithm.Source.AnalysisStrainLogAlarm analysis = new Algorithm.Source.AnalysisStrainLogAlarm();
            analysis.Init(node);

            return analysis;
        }
        public override PluginInfo GetPluginInfo(ref AnalysisMainForm mainForm, bool noForm = true, string modulename = "")
        {
            if (noForm)
            {
                mainForm = null;
            }
            else
            {
                mainForm = new MainPanel();
            }
            // The key uses the same GUID string that the analysis sets as its method type.
            return new PluginInfo()
            {
                Key = ExtFun.ToGuid("18DB772A-E78D-414D-B1A9-F94E82E8333A"),
                Name = MultiLanguage.GetText(53621),
                
                Icon = "/AnalysisFFTAlarm;component/Source/Images/FFTAlarm.png"
            };
        }
    }
}
