/*
 * Plugin entry point. GetAnalysis builds a DHAnalysis initialised from the given XML node.
 * GetPluginInfo returns the plugin's fixed key, name and icon path, and creates an
 * AnalysisBaseCtrl as the main form only when noForm is false.
 */
using System;
using System.Xml;
using HammerHitTest;

namespace Algorithm
{
    public class _AnalysisPlugin : PluginInterface
    {
        public override Analysis GetAnalysis(XmlNode node)
        {
            DHAnalysis analysis = new DHAnalysis();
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
                mainForm = new AnalysisBaseCtrl();
            }
            Guid key;
            // The key is parsed from a fixed literal, so every call returns the same identifier.
            Guid.TryParse("12747426-4782-4D63-8921-4D6D9FC1759F", out key);

            PluginInfo pluginInfo = new PluginInfo();
            pluginInfo.Key = key;

            pluginInfo.Name = "HammerHitTest";
            pluginInfo.Icon = "/HammerHitTest;Component/Source/Images/HammerHitTest.png";

            return pluginInfo;
        }
    }
}
