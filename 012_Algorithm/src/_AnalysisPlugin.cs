/*
 * Entry point the host uses to get this plugin's analysis and its description. GetAnalysis builds
 * an AnalysisExperimentUDP initialised from the given XML node. GetPluginInfo returns the plugin
 * key, localized name and icon, and creates an ExperimentUDPPanel only when noForm is false.
 */
using System.Xml;
using ObdeVio;

namespace Algorithm
{
	/// <summary>
	/// 插件接口，用于创建和获取插件中的分析功能的相关信息
	/// </summary>
	public class _AnalysisPlugin : PluginInterface
	{
		/// <summary>
		///  用于获取分析的实例
		/// </summary>
		/// <param name="node">输入的XmlNode</param>
		/// <returns></returns>
		public override Analysis GetAnalysis(XmlNode node)
		{
			AnalysisExperimentUDP analysis = new AnalysisExperimentUDP();
			analysis.Init(node);
			return analysis;
		}
		/// <summary>
		/// 用于获取插件的相关信息
		/// </summary>
		/// <param name="mainForm">分析的入口</param>
		/// <param name="noForm">当拼pass时，用于设置没有界面的pass</param>
		/// <param name="modulename"></param>
		/// <returns></returns>
		public override PluginInfo GetPluginInfo(ref AnalysisMainForm mainForm, bool noForm = true, string modulename = "")
		{
			if (noForm)
			{
				// noForm defaults to true, so callers get no panel unless they ask for one.
				mainForm = null;
			}
			else
			{
				mainForm = new ExperimentUDPPanel();
			}
			
			return new PluginInfo()
			{
				Key = ExperimentUDPDefine.ANALYSIS_EXPERIMENTUDP.ToGuid(),
				Name = MultiLanguage.GetText(52101),
				Icon = @"/AnalysisExperimentUDP;Component/Source/Images/AnalysisExperimentUDP.png",
			};
		}
	}
}
