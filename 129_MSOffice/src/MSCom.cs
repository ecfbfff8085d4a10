/*
 * Two enumerations: heat-flow file types numbered from 1 (xls 1, xlsx 2, dat 3), and
 * second-amplifier measurement kinds numbered from 0.
 */
namespace MSOffice
{
    /// <summary>
    /// 热流文件类型
    /// </summary>
    public enum HeatFlowFileType
    {
        xls = 1,
        xlsx,
        dat,
    }

    /// <summary>
    /// 二次放大测量文件输出参数
    /// </summary>
    enum SecondAmpMeasureType
    {
        ElecMeasure_Out,
        PressResis_Out,
        HeatResisMeasureHeat_Out,
        HeatTempMeasureHeat_Out,
        PressElec_Out,
        IEPE_Out,
        ElecMeasure,
        PressTest,
        HeatResisMeasureHeat,
        HeatTempMeasureHeat,
        IEPE
    }
}
