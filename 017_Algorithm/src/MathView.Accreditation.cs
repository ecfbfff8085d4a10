using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using AnalysisInterface;

namespace Algorithm
{
    public partial class MathView : UserControl, AnalysisMainForm, AnalysisChildPlugin
    {
        /// <summary>
        /// 滚动时保留提示（未设时滚动清除提示）
        /// </summary>
        private bool _blToolTip;

        /// <summary>
        /// 菜单里组类型（Tag）的授权：组的序列号通不过授权检查的按钮和菜单项不可用
        /// </summary>
        private void CheckedAccredited()
        {
            if (m_analysis == null || m_analysis.m_AlgorithmQuery == null)
            {
                return;
            }
            Dictionary<int, bool> accredited = new Dictionary<int, bool>();
            foreach (GROUP_INFO info in m_analysis.m_AlgorithmQuery.GetGroupInfo())
            {
                accredited[info.m_nGroupID] = !string.IsNullOrEmpty(info.m_strSerialNumber)
                    && ObdeVio.AuthQuery.Validate(ObdeVio.ExtFun.ToGuid(info.m_strSerialNumber));
            }
            CheckedAccredited(bdMenu, accredited);
        }

        private static void CheckedAccredited(DependencyObject parent, Dictionary<int, bool> accredited)
        {
            foreach (object child in LogicalTreeHelper.GetChildren(parent))
            {
                FrameworkElement element = child as FrameworkElement;
                if (element == null)
                {
                    continue;
                }
                int groupType;
                bool valid;
                if (element.Tag != null && int.TryParse(element.Tag.ToString(), out groupType) && accredited.TryGetValue(groupType, out valid))
                {
                    element.IsEnabled = valid;
                }
                CheckedAccredited(element, accredited);
            }
        }
    }

    internal static class LookupSignalExtension
    {
        /// <summary>
        /// 组的汇总行：组的源信号名（按序列号查到的当前名称），逗号分隔
        /// </summary>
        public static string GetSignalName(this ILookupSignal lookup, Group group)
        {
            List<string> names = new List<string>();
            foreach (Signal source in group.GetSourceList())
            {
                Signal found = lookup == null ? null : lookup.FindSignal(source.GetSerialNumber());
                string name = (found ?? source).GetName();
                if (!names.Contains(name))
                {
                    names.Add(name);
                }
            }
            return string.Join(",", names);
        }
    }
}
