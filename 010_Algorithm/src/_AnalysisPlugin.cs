/*
 * Plugin entry point that creates and describes the database analysis. GetAnalysis builds a new
 * AnalysisDataBase from the saved XML node on each call. GetPluginInfo returns the plugin's key,
 * display name and icon, and hands back a new DataBaseWindow unless noForm is true.
 */
using System;
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 分析算法的插件实现
    /// </summary>
    [Serializable]
    public class _AnalysisPlugin : PluginInterface
    {
        /// <summary>
        /// 获取分析算法实现
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public override Analysis GetAnalysis(XmlNode node)
        {
            AnalysisDataBase analysis = new AnalysisDataBase();
            analysis.Init(node);
            return analysis;
        }

        /// <summary>
        /// 获取插件的配置信息
        /// </summary>
        /// <param name="noForm"></param>
        /// <returns></returns>
        public override PluginInfo GetPluginInfo(ref AnalysisMainForm mainForm, bool noForm = true,string modulename ="")
        {
            if (noForm)
                mainForm = null;
            else
                mainForm = new DataBaseWindow();
            //设置参数
            var p = new PluginInfo();
            // The key is parsed from the module's fixed id, and the name uses the same text as the
            // group's name.
            p.Key = ObdeVio.ExtFun.ToGuid(DataBaseDefine.ANALYSIS_DATABASE);
            p.Name = ObdeVio.MultiLanguage.GetText(53721);
            p.Icon = "/AnalysisDataBase;Component/Source/Images/AnalysiDB.png";
            return p;
        }
    }
}
