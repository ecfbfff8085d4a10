/*
 * Registers the FFT alarm analysis as a plugin: it builds an AnalysisFFTAlarm initialised from an
 * XML node, and reports a fixed key, a localised name and an icon, creating a MainPanel only when
 * a form is requested.
 */
using ObdeVio;
using System.Xml;
using Algorithm.Source;

namespace Algorithm
{
	[Plugin]
	public class _AnalysisPlugin : PluginInterface
	{
		public override Analysis GetAnalysis(XmlNode node)
		{
			AnalysisFFTAlarm aAnalysisSpeed = new AnalysisFFTAlarm();
            aAnalysisSpeed.Init(node);
			return aAnalysisSpeed;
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
			return new PluginInfo
			{
                Key = ExtFun.ToGuid("258F7A66-B376-48F6-8C98-E60931EA6FEC"),
                Name = MultiLanguage.GetText(40690),
                Icon = "/AnalysisFFTAlarm;component/Source/Images/FFTAlarm.png",
			};
		}
	}
}
