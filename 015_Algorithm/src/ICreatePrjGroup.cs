/*
 * Lets a caller create a Group from an integer type code.
 */
using System.Windows.Controls;

namespace Algorithm
{
    /// <summary>
    /// 显示组件主窗口类(组件管理器调用) 
    /// </summary>
    public interface ICreatePrjGroup
    {
        Group CreatePrjGroup(int type);
    }
}
