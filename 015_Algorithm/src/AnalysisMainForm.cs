using System.Windows;
using System.Windows.Controls;

namespace Algorithm
{
    /// <summary>
    /// 算法MainForm,再MainForm上包括用户控件AnalysisSetControl，Analysis类型成员
    /// </summary>
    public interface AnalysisMainForm
    {
        /// <summary>
        /// 添加用户自定义控件AnalysisSetControl
        /// </summary>
        /// <returns></returns>
        UserControl GetUserControl();

        /// <summary>
        /// 传入的参数 Analysis类型，IProject接口用戸获取算法所需参数
        /// </summary>
        /// <param name="analysis">传入的参数</param>
        /// <param name="project">用于获取算法所塬参数的接口</param>
        void SetInterface(Analysis analysis, ILookupSignal lookupSignal, IProject project);
    }
}
