/*
 * Plugin entry point for the acoustics analysis module. GetAnalysis builds an AnalysisAcoustics
 * and initialises it from the given XML node. GetPluginInfo optionally creates the main view and
 * returns the module's fixed key, localized name and icon resource path.
 */
using ObdeVio;
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 模块注册类，插件接口继承自PluginInterface
    /// </summary>
    public class _AnalysisPlugin : PluginInterface
    {
        /// <summary>
        /// 获取个性化分析界面
        /// </summary>
        public override Analysis GetAnalysis(XmlNode node)
        {
            AnalysisAcoustics algo = new AnalysisAcoustics();
            algo.Init(node);
            return algo;
        }

        /// <summary>
        /// 获取模块信息
        /// </summary>
        public override PluginInfo GetPluginInfo(ref AnalysisMainForm mainForm, bool noForm = true, string modulename = "")
        {
            // With the default noForm = true, the caller's form reference is set to null; only
            // noForm = false creates an AcousticsView.
            if (noForm)
            {
                mainForm = null;
            }
            else
            {
                mainForm = new AcousticsView();
            }
            
            return new PluginInfo()
            {
                Key = "4735A532-3D51-4356-9EBA-BEB2F7A13611".ToGuid(),
                Name = MultiLanguage.GetText(8001),
                Icon = @"/AnalysisAcoustics;component/Source/Images/AnalysisAcoustics.png",
            };
        }
    }
}
