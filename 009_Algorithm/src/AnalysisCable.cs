/*
 * Registers a cable analysis plugin and builds the analysis object it offers. GetPluginInfo
 * describes the plugin and, through the ref parameter, sets mainForm to a CablePanel or to null.
 * GetAnalysis creates an AnalysisCable and initialises it from an XML node. That analysis creates
 * and holds CableGroup instances.
 */
using System.Xml;
using ObdeVio;
using AnalysisInterface;
using System.Windows;

namespace Algorithm
{
    public class _AnalysisPlugin : PluginInterface
    {
        public _AnalysisPlugin()
        {

        }

        public override PluginInfo GetPluginInfo(ref AnalysisMainForm mainForm, bool noForm = true, string modulename = "")
        {
            PluginInfo p = null;
            // The caller's variable is changed through ref: noForm clears it, otherwise it
            // receives a new CablePanel.
            if (noForm)
            {
                mainForm = null;
            }
            else
            {
                mainForm = new CablePanel();
            }
            p = new PluginInfo();
            p.Name = MultiLanguage.GetText(5001);
            // This GUID text matches m_AnalysisMethodType in AnalysisCable.
            p.Key = ExtFun.ToGuid("09A04832-3FEF-4B65-BA8B-88CBC4D63442");
            p.Icon = "/AnalysisCable;Component/Source/Images/AnalysisCable.png";
            return p;
        }

        public override Analysis GetAnalysis(XmlNode node)
        {
            var analysis = new AnalysisCable();
            analysis.Init(node);
            return analysis;
        }
    }

    public class AnalysisCable : Analysis
    {
        public AnalysisCable()
        {
            m_AnalysisMethodType = "09A04832-3FEF-4B65-BA8B-88CBC4D63442";
        }

        public override string GetFileName()
        {
            return "AnalysisCable";
        }

        //methods
        public CableGroup GetCableGroup()
        {
            // Only the first group is returned, and "as" yields null if it is not a CableGroup.
            if (Groups.Count == 0)
                return null;

            return Groups[0] as CableGroup;
        }
        
        public override Group CreateGroup(int grouptype)
        {
            // Any other grouptype returns null and adds no group.
            if (grouptype == 0)
                return CreateCableGroup();
            return null;
        }
        CableGroup CreateCableGroup()
        {
            var group = new CableGroup();
            // The group is initialised before it is added, so the first one added becomes
            // Groups[0] for GetCableGroup.
            InitGroup(group);
            this.AddGroup(group);
            return group;
        }
    }
}
