/*
 * Declares enumerations for export formats, calculation buttons, chart kinds, coordinate axes,
 * tree item kinds and export modes; no member is given an explicit value, so each one's integer is
 * its position counted from zero.
 */
namespace HeatFlowAnalysis
{
    /// <summary>
    /// 报表导出方式
    /// </summary>
    internal enum HeatFlowExportType
    { 
        /// <summary>
        /// Excel is 0 and UFF is 4; inserting a member here shifts the values of all members after
        /// it.
        /// </summary>
        Excel,
        Text,
        Access,
        Matlab,
        UFF,
    }

    /// <summary>
    /// ClickButton
    /// </summary>
    public enum ClickButton
    {  
        //计算当前
        CalCurrent,
        //计算所有
        CalAll,
    }

    /// <summary>
    ///报表类型
    /// </summary>
    public enum HeatFlowChartType
    {    
        /// <summary>
        /// These members run from 0 to 7 in declared order, so reordering them changes the integer
        /// each casts to.
        /// </summary>
        BoMoIntegerChart,
        BoMoNonIntegerTimeChart,
        BoMoNonIntegerHeatFlowChart,
        TempeThermoIntegerChart,
        TempeThermoNonIntegerTimeChart,
        TempeThermoNonIntegerHeatFlowChart,
        PressChart,
        SerialChart,
    }

    /// <summary>
    ///坐标轴类型
    /// </summary>
    public enum CoordinateType
    {    
        CoordinateX,
        CoordinateY,
        CoordinateZ,
    }

    /// <summary>
    ///HFTreeItemType
    /// </summary>
    public enum HFTreeItemType
    {    
         Project,
         RunInfo,
         SignalInfo,         
    }

    /// <summary>
    ///导出方式
    /// </summary>
    public enum ExportType
    {
        CopyPaste,
        ExportToFile,
    }
}
