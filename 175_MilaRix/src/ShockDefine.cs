/*
 * Defines the string identifiers of the shock module: one module type, one value id, two setup and
 * result ids, and ten function ids. ShockModule uses Shock_Module as its module type and registers
 * the other thirteen in InitCalDealID. It then compares incoming menu and tool-button command ids
 * against these constants to decide which view to create or which action to run.
 */
namespace MilaRix
{
    internal class ShockDefine  
    {
        public const string Shock_Module = "ShockModule";//冲击模块

        public const string Shock_Value = "ShockValue";//冲击

        public const string Shock_ParamSetup = "ShockParamSetup";//冲击Ⅱ参数设置
        public const string Shock_DisplayResult = "ShockDisplayResult";//冲击Ⅱ显示结果

        public const string Load_ExportUI_Func = "LoadExportUIFunc";//装载导出界面
        public const string Save_SourceData_Func = "SaveSourceDataFunc";//保存源数据
        public const string Sensor_Param_Func = "SensorParamFunc";//探头参数
        public const string Deal_Param_Func = "DealParamFunc";//处理参数
        public const string Cal_Func = "CalFunc";//计算
        public const string ShowTable_Func = "ShowTableFunc";//表格显示
        public const string Time_Data_Func = "TimeDataFunc";//时域数据
        public const string EightK_Data_Func = "EightKDataFunc";//八阶数据
        public const string FourK_Data_Func = "FourKDataFunc";//四阶数据
        public const string Save_Report_Func = "SaveReportFunc";//保存报表
    }
}
