/*
 * Declares the interface a view implements to hand back a WPF UserControl, plus the enumerations
 * that classify analysis methods, data file kinds, read outcomes and the node types of the project
 * and algorithm trees; none of it holds state or logic.
 */
using Common;
using ExportData;
using OfficeReport;
using System.IO;
using System.Windows.Controls;

namespace MilaRix
{
    internal interface IValrolorView
    {
        void SetParam(ValrolorProject valrolorProject, MDExportParam mdExportParam, IMainController mainController);

        void Dispose();

        UserControl GetUserControl();
    }

    /// <summary>
    /// Valrolor, Hand, Fast分析方法
    /// </summary>
    public enum MHF
    {
        Non,
        Valrolor,
        Hand,
        Fast
    }

    public enum ValrolorFileType
    {
        /// <summary>
        /// Set to -1 so the valid members count up from zero: ValrolorStore is 0 and FastData is 8.
        /// </summary>
        Non = -1,//文件类型无效
        ValrolorStore,//包含轮重数据的moog通道文件
        ValrolorSnap,//常规moog通道文件
        ValrolorStrainSurvey,//moog静态应变文件，存盘和抓拍
        ValrolorZero,//moog采样零点文件
        HandStore,
        HandSnap,
        HandStrainSurvey,
        HandZero,
        FastData,
    }

    /// <summary>
    /// 文件或数据的读取情况
    /// </summary>
    enum ResultType
    {
        Success,
        Failed,
        DataEmpty,
        DataTooMuch
    }


    /// <summary>
    /// 工程树节点类型
    /// </summary>
    public enum TreeItemType
    {
        /// <summary>
        /// Non is -1, outside the explicit 0 to 4 range of the real node types.
        /// </summary>
        Non = -1,
        Project = 0,
        Test = 1,
        Mhf = 2,
        TrigType = 3,
        File = 4
    }

    /// <summary>
    /// 算法树节点类型
    /// </summary>
    public enum SignalTreeItemType
    {
        Non = -1,
        AlgName = 0,
        MachineID = 1,
        Signal = 2
    }
}
