/*
 * Plugin entry point that builds an AnalysisMath analysis from an XML node and reports plugin
 * info, optionally creating the module's form.
 */
using AnalysisInterface;
using ObdeVio;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.Drawing;

namespace Algorithm
{
    public class _AnalysisPlugin : PluginInterface
    {
        public override Analysis GetAnalysis(System.Xml.XmlNode node)
        {
            AnalysisMath analmath = new AnalysisMath();            
            // Init runs with the node before the object is returned.
            analmath.Init(node);
            return analmath;
        }
        public override PluginInfo GetPluginInfo(
                    ref AnalysisMainForm mainForm,
                    bool noForm = true,
                    string modulename = "")
        {

            PluginInfo plinfo;

            // mainForm is overwritten on every path; the default arguments yield null, and the two
            // self-define names get a DesignerComponent rather than a MathView.
            if (noForm)
                mainForm = null;
            else if (modulename == "MathSelfDefineModuleAnalysis"
                || modulename == "MathSelfDefinePartModuleAnalysis")
                mainForm = new DesignerComponent(modulename);
            else
                mainForm = new MathView(modulename);

            plinfo = new PluginInfo();
            // The key string is fixed, so every call reports the same Guid.
            plinfo.Key = "ADA510AF-AF13-4B86-A8AE-F58B40DE9012".ToGuid();
            plinfo.Name = MultiLanguage.GetText(26);
            plinfo.Icon = "/AnalysisMath;Component/Source/Images/AnalysisMath.png";
            return plinfo;
        }
    }
}
