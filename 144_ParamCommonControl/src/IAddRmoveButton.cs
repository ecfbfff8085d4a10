using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ParamCommonControl
{
    /// <summary>
    /// 添加，删除按钮interface
    /// </summary>
    internal interface IAddRmoveButton
    {
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="element"></param>
        void Add(FrameworkElement element);
        /// <summary>
        /// Removes the given element.
        /// </summary>
        void Remove(FrameworkElement element);
        /// <summary>
        /// 是否能够添加
        /// </summary>
        /// <returns></returns>
        bool IsAddEnable();
        /// <summary>
        /// Tells whether removing is allowed at present.
        /// </summary>
        bool IsRemoveEnable();
    }
}
