using System.Windows.Controls;

namespace Algorithm
{
    /// <summary>
    /// 子插件
    /// </summary>
    public interface AnalysisChildPlugin
    {
        /// <summary>
        /// 显示某个子窗口，比如一些按钮因为某种原因需不现实时使用。
        /// </summary>
        /// <param name="childGuid"></param>
        /// <returns></returns>
        bool ShowChildPlugin(string childGuid);
        /// <summary>
        /// Handles a toolbar command identified by cmdId. The bool result reports whether this
        /// plugin handled the command.
        /// </summary>
        bool ProcessToolButton(string cmdId);
    }
}
