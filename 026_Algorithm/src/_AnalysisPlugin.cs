/*
 * Plugin entry point that builds an AnalysisSpectrum from an XML node for the host. It describes
 * itself with an icon, a localized name and a fixed GUID key, and creates a SpectrumView form only
 * on request.
 */
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using AnalysisInterface;
using ZalneBex;

namespace Algorithm
{
    public class _AnalysisPlugin : PluginInterface
    {
        /// <summary>
        /// 自动分析算法
        /// </summary>
        public override Analysis GetAnalysis(XmlNode node)
        {
            AnalysisSpectrum spd = new AnalysisSpectrum();
            // Init is called with the node before the object is handed back.
            spd.Init(node);
            return spd;
        }

        public override PluginInfo GetPluginInfo(ref AnalysisMainForm mainForm, bool noForm = true, string modulename = "")
        {
            PluginInfo gback = new PluginInfo();
            gback.Icon = @"/AnalysisSpectrum;component/Source/Images/AnalysisSpectrum.png";
            gback.Name = ObdeVio.MultiLanguage.GetText(309);
            gback.Key = ObdeVio.ExtFun.ToGuid(@"85D1EA8B-AEF5-4FF3-9EAF-F9436E94C21F");
            // mainForm is cleared first, so a noForm of true always returns null through the ref
            // parameter, and only false creates a new SpectrumView.
            mainForm = null;
            if (!noForm)
            {
                mainForm = new SpectrumView();
            }
            return gback;
        }
    }


}
