using System.Windows;
using System.Windows.Controls;

namespace Algorithm
{
    /// <summary>
    /// 解析算法时调用的工厂类的接口（算法主接口）
    /// </summary>
    public abstract class PluginInterface
    {
        /// <summary>
        /// 由AnalysisXmlParse调过用来解析具体算法循环调用
        /// </summary>
        /// <param name="node">算法的xml配置节点</param>
        /// <returns>算法Analysis类</returns>
        public  abstract Analysis GetAnalysis(System.Xml.XmlNode node);

        /// <summary>
        /// 获取插件信息
        /// </summary>
        /// <param name="noForm">有参数设置界面时true,无参数设置界面时false</param>
        /// <returns></returns>
        public abstract PluginInfo GetPluginInfo(ref AnalysisMainForm mainForm, bool noForm = true, string modulename="");
    }
}
