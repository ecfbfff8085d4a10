/*
 * Plugin entry point that subscribes itself to message notifications when constructed, builds and
 * initialises an AnalysisOrder from an XML node, and describes itself through a PluginInfo with a
 * fixed key, localised name and icon.
 */
using ObdeVio;
using Algorithm;
using Window;
using System.Xml;

namespace Algorithm
{
    public class _AnalysisPlugin : PluginInterface {
        public _AnalysisPlugin() {
            DHMessageManager.AddObserver(this);
        }
        public override Analysis GetAnalysis(XmlNode node) {
            AnalysisOrder analysis = new AnalysisOrder();
            analysis.Init(node);
            return analysis;
        }
        public override PluginInfo GetPluginInfo(ref AnalysisMainForm mainForm, bool noForm = true, string modulename = "") {
            PluginInfo info;
            // When noForm is true the caller's mainForm is cleared to null; otherwise it receives
            // a new PhasePanel.
            if (noForm) {
                mainForm = null;
                info = new PluginInfo();
            } else {
                mainForm = new PhasePanel();
                info = new PluginInfo();
            }
            info.Key = ExtFun.ToGuid("FC95877B-5D5A-4635-B503-2433DBACEA29");
            info.Name = MultiLanguage.GetText(6001);
            info.Icon = "/AnalysisOrder;Component/Source/Images/AnalysisOrder.png";
            return info;
        }
    }
}
