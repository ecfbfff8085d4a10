/*
 * Plugin entry point for the strain analysis. It creates an AnalysisStrain and initializes it from
 * the given XML node. It also reports the plugin key, localized name and icon path, and builds a
 * StrainPanel form only when noForm is false.
 */
using System.Xml;
using Algorithm;
using ObdeVio;

namespace Algorithm
{
   public class _AnalysisPlugin : PluginInterface
    {
        public override Analysis GetAnalysis(XmlNode node)
        {
            AnalysisStrain analysis = new AnalysisStrain();
            analysis.Init(node);
            return analysis;
        }

        public override PluginInfo GetPluginInfo(ref AnalysisMainForm mainForm, bool noForm = true, string modulename = "")
        {
            if (noForm)
            {
                // With noForm true, the caller gets null for the form.
                mainForm = null;
            }
            else
            {
                mainForm = new StrainPanel();
            }

            PluginInfo plInfo = new PluginInfo()
            {
                Key = StrainDefine.ANALYSIS_STRAIN.ToGuid(),
                Name = MultiLanguage.GetText(50201),
                Icon = @"/AnalysisStrain;Component/Source/Images/AnalysisStrain.png"
            };

            return plInfo;
        }
    }
}
