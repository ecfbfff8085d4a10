/*
 * Returns a configured analysis object built from an XML node, and reports the plugin's key, name
 * and icon, creating a form through the ref parameter when asked.
 */
using System;
using Microsoft.Win32;
using System.Windows;
namespace Algorithm
{
    public class _AnalysisPlugin : PluginInterface
    {
        public override Analysis GetAnalysis(System.Xml.XmlNode node)
        {
            DHAnalysis dhanalysis = new DHAnalysis();
            dhanalysis.Init(node);
            return dhanalysis;
        }

        public override PluginInfo GetPluginInfo(ref AnalysisMainForm mainForm, bool noForm = true, string modulename = "")
        {
            // The caller's form variable is overwritten in both branches, so any earlier reference
            // is lost.
            if (!noForm)
            {
                mainForm = new AnalysisBaseCtrl();
            }
            else
            {
                mainForm = null;
            }
            Guid key = default(Guid);
            // A failed parse would leave key as Guid.Empty.
            Guid.TryParse("A5DD77EE-F0C3-4406-84FE-AEF80A2F68F5", out key);
            PluginInfo result = new PluginInfo();
            result.Key = key;
            result.Name = "AnalysisExample";
            result.Icon = "/AnalysisExample;Component/Source/Images/AnalysisExample.png";
            return result;
        }
    }
}
