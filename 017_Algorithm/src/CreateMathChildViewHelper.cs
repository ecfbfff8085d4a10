/*
 * Builds a math-function view for a group. CreateMathChildView validates its inputs and clears the
 * group's update flag. It asks CreateMathView for a concrete view chosen by group type, then
 * initializes that view and gives it the source signal. It then merges the theme resources and
 * runs parameter setup if the view asks for it. The returned bool is the group's update flag after
 * these calls, so a view that sets it tells the caller to refresh the group.
 */
using AnalysisInterface;
using System;
using System.Windows;
using System.Windows.Controls;
using Algorithm.YBH;

namespace Algorithm
{
    /// <summary>
    /// 数学函数视图创建辅助类
    /// 负责根据 Group 类型创建对应的数学视图
    /// </summary>
    internal class CreateMathChildViewHelper
    {
        /// <summary>
        /// 根据分组类型创建对应的数学函数视图
        /// </summary>
        /// <param name="group">分组对象</param>
        /// <param name="iLookupSignal">信号查找接口</param>
        /// <param name="iProject">工程接口</param>
        /// <param name="paramObj">参数对象（视图类型参数、计算参数、设置参数）</param>
        /// <param name="userControl">输出的用户控件</param>
        /// <param name="sourceSignal">源信号（用于视图初始化）</param>
        /// <param name="isConsiderLink">是否考虑链接</param>
        /// <returns>是否需要更新分组</returns>
        public static bool CreateMathChildView(Group group, ILookupSignal iLookupSignal, IProject iProject,
            object paramObj, out UserControl userControl, Signal sourceSignal = null, bool isConsiderLink = false)
        {
            // The out parameter must be assigned before the early returns, so it starts null and
            // stays null on every failure path.
            userControl = null;

            if (group == null)
            {
                return false;
            }

            if (iLookupSignal == null)
            {
                return false;
            }

            // Reset before Init so that only changes made during this call decide the returned
            // value; an unsupported type therefore returns false.
            group.m_IsUpdate = false;

            // 根据分组类型创建对应的视图
            IMath iMath = CreateMathView(group.GroupType, paramObj);

            // 初始化视图并设置输入信号
            if (iMath != null)
            {
                iMath.Init(group, iLookupSignal, iProject, isConsiderLink);
                iMath.SetInputSignal(sourceSignal);
                // If the view is not a UserControl, resources and parameter setup are skipped and
                // userControl stays null, even though Init and SetInputSignal have already run.
                UserControl control = iMath as UserControl;

                // 加载 XAML 资源
                if (control != null)
                {
                    control.Resources.MergedDictionaries.Add(
                        new ResourceDictionary
                        {
                            Source = new Uri("/LORDELIX.Theming;component/Source/DHAssets.xaml", UriKind.Relative)
                        });

                    // 检查是否需要设置基本参数
                    if (iMath.IsNeedSet())
                    {
                        iMath.SetGroupParam();
                    }

                    userControl = control;
                }
            }

            return group.m_IsUpdate;
        }

        /// <summary>
        /// 根据分组类型创建对应的数学函数视图
        /// </summary>
        /// <param name="groupType">分组类型</param>
        /// <param name="paramObj">参数对象</param>
        /// <returns>IMath 视图对象</returns>
        private static IMath CreateMathView(int groupType, object paramObj)
        {
            // For both supported types paramObj is unboxed to bool, so a null or non-bool value
            // throws here.
            switch (groupType)
            {
                case 1:
                    // 积分
                    return new IntegralView { m_IsVibration = (bool)paramObj };

                case 3:
                    var ybhView = new YBHView();
                    ybhView.m_IsShowButton = (bool)paramObj;
                    return ybhView;

                default:
                    return null; // 其他类型暂不支持
            }
        }
    }
}
