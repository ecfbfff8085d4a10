/*
 * Plugin entry that builds an AnalysisOrder initialized from an XML node and describes the plugin,
 * keyed by the same identifier that AnalysisOrder uses as its method type.
 */
using ObdeVio;
using System.Xml;
using System.Windows;

namespace Algorithm
{
  public class _AnalysisPlugin : PluginInterface
  {
    public override Analysis GetAnalysis(XmlNode node)
    {
      AnalysisOrder analysis = new AnalysisOrder();
      analysis.Init(node);
      return analysis;
    }

    public override PluginInfo GetPluginInfo(ref AnalysisMainForm mainForm, bool noForm = true, string modulename = "")
    {
      // With noForm set no panel is created; otherwise the module name picks PhasePanelEx or
      // PhasePanel.
      if (noForm)
      {
        mainForm = null;
      }
      else
      {
       if(modulename =="SeaOrderMathModuleAnalysis")
       {
         PhasePanelEx panel = new PhasePanelEx();
         mainForm = panel;
       }
       else
       {
        PhasePanel panel = new PhasePanel();
        mainForm = panel;
       }
      }

      PluginInfo info = new PluginInfo()
      {
        Key = "FC95877B-5D5A-4635-B503-2433DBACEA29".ToGuid()
        , Name = MultiLanguage.GetText(OrderDefine.ShowName)
        , Icon = "/AnalysisMultiOrder;Component/Source/Images/AnalysisOrder.png"
      };

      return info;
    }
  }
}
