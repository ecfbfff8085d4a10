/*
 * Loads settings plugins from DLLs and returns their plugin info and UI. The manager reads its
 * key-to-path list at construction. For a key, it creates the type ParamSetup.ParamSetupPlugin
 * from the matching DLL and copies its four controller references onto that instance. It then asks
 * the instance for its info and validates it. Set the four public fields before calling
 * GetPluginInfo, since they are copied when each plugin loads.
 */
using System.Collections.Generic;
using System.Linq;

using Algorithm;
using Common;
using ObdeVio;

namespace ParamSetup
{
    /// <summary>
    /// 参数设置接口类
    /// </summary>
    public abstract class ParamSetupInterface
    {
        public IHardWareCtrl m_HardWareCtrl;
        public IMainController m_MainController;
        public IProcessChatEvent m_ProcessChatEvent;
        public IAnalysisTime m_AnalysisTime;

        /// <summary>
        /// Each plugin implements this to fill mainForm with its UI and return its info.
        /// </summary>
        public abstract PluginInfo GetPluginInfo(ref IParamSetup mainForm, bool noForm = true);
    }

    /// <summary>
    /// 该类处理所有参数设置插件dll
    /// </summary>
    public class ParamSetupPluginManage
    {
        public IHardWareCtrl m_HardWareCtrl;
        public IMainController m_MainController;
        public IProcessChatEvent m_ProcessChatEvent;
        public IAnalysisTime m_AnalysisTime;

        public List<AddinStruct> AddinStructs;

        /// <summary>
        /// 初始化插件管理器：参数设置插件即插件列表(plugin.xml)中的通道管理(ChannelManage)项
        /// </summary>
        public ParamSetupPluginManage()
        {
            AddinStructs = Utility.InitAddinStructs(AuthQuery.CfgOption.ChannelManage);
        }

        /// <summary>
        /// 加载插件dll
        /// </summary>
        /// <param name="key">dll信息Key</param>
        /// <param name="mainForm">返回插件UI实例</param>
        /// <param name="noForm">true：表示调用控件NoForm方法，不能出FORM；false：表示调用控件Form方法,可能会出FORM</param>
        /// <returns></returns>
        public PluginInfo GetPluginInfo(string key, ref IParamSetup mainForm, bool noForm = true)
        {
            PluginInfo info = new PluginInfo();

            ParamSetupInterface userAnalysisInterface = GetInterfaceManage(key);
            // An unknown key or a failed load returns a default PluginInfo and leaves mainForm as
            // passed in.
            if (userAnalysisInterface == null)
                return info;

            info = userAnalysisInterface.GetPluginInfo(ref mainForm, noForm);

            // Validation checks the loaded instance against the key parsed as a GUID.
            info.Validated = AuthQuery.Validate<ParamSetupInterface>(userAnalysisInterface, ExtFun.ToGuid(key));

            userAnalysisInterface = null;

            // An unvalidated plugin loses its UI, except for the one fixed key compared here,
            // which keeps it.
            if (!info.Validated && ExtFun.ToGuid("876f4c3a-64a9-40c6-b049-febe7014f1e3") != ExtFun.ToGuid(key))
            {
                mainForm = null;
            }

            return info;
        }

        /// <summary>
        /// 加载插件dll
        /// </summary>
        /// <param name="key">dll信息Key</param>
        private ParamSetupInterface GetInterfaceManage(string key)
        {
            // Duplicate keys use the first match; a missing key gives a null path, so only the
            // imports directory is passed on.
            string path = AddinStructs.Where(W => W.Key == key).Select(S => S.Path).FirstOrDefault();
            ParamSetupInterface userAnalysisInterface = Utility.CreateInstance(Utility.ImportsDir + path, "ParamSetup.ParamSetupPlugin") as ParamSetupInterface;
            if (userAnalysisInterface != null)
            {
                // Each call loads a new instance, so later changes to the manager's fields reach
                // only later loads.
                userAnalysisInterface.m_MainController = m_MainController;
                userAnalysisInterface.m_HardWareCtrl = m_HardWareCtrl;
                userAnalysisInterface.m_AnalysisTime = m_AnalysisTime;
                userAnalysisInterface.m_ProcessChatEvent = m_ProcessChatEvent;
            }

            return userAnalysisInterface;
        }
    }
}
