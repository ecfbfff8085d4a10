using System.Windows;
using System.Windows.Controls;

namespace Common
{
    /// <summary>
    /// 主窗口向功能模块提供的接口：显示模块控件、创建/获取模块、切换结点、锁定视图检查
    /// （由宿主主窗口实现）
    /// </summary>
    public interface IBaseWindow
    {
        /// <summary>
        /// 在主窗口工作区显示模块的控件；null 时清空工作区
        /// </summary>
        void ShowControl(UserControl control);

        /// <summary>
        /// 按模块类型创建一个新的模块实例
        /// </summary>
        IModule CreateModule(string moduleType);

        /// <summary>
        /// 获取已加载的指定类型模块，不存在时返回 null
        /// </summary>
        IModule GetModule(string moduleType);

        /// <summary>
        /// 返回处理该命令(按钮)的模块类型，没有时返回空
        /// </summary>
        string GetModuleType(string cmdID);

        /// <summary>
        /// 切换到指定结点
        /// </summary>
        void SwitchNode(string switchNode);

        /// <summary>
        /// 视图被锁定时返回 true（此时不允许切换）
        /// </summary>
        bool CheckLockView(RoutedEventArgs e);
    }
}
