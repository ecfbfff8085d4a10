using Algorithm;

namespace ParamSetup
{
    public enum SHAFT_RENNELIA_THRESHOLD_TYPE
    {
        STT_Absolute, //绝对阈值方式
        STT_Relative, //相对阈值方式
        STT_AbsoluteAndRelative, //绝对阈值和相对阈值方式
        STT_AbsoluteOrRelative,  //绝对阈值或相对阈值方式
    };

    /// <summary>
    /// The values are explicit, so they stay the same if members are reordered.
    /// </summary>
    public enum SHAFT_TYPE //轴系类型
    {
        MainShaft = 0,     // 主轴系
        LubricationOilPumpOne = 1,     // 润滑油泵轴系1
        LubricationOilPumpTwo = 2,     // 润滑油泵轴系2
    }

    /// <summary>
    /// Members take implicit values 0 to 7, so inserting or reordering members changes their
    /// numbers.
    /// </summary>
    public enum SHAFTING_STAT_TYPE
    {
        SHAFTING_RENNELIA,        //转速 
        SHAFTING_A_RMS,        //轴向均方根
        SHAFTING_D_PSP,        //径向峰值位置
        SHAFTING_D_SHAFT_FREQ_EU,    //轴频工程量
        SHAFTING_D_BLADE_FREQ_EU,    //叶频工程量
        SHAFTING_STATIC_DISTANCE,   //静态间隙值
        SHAFTING_D_RESAMPLE_VALUE,  //重采样编号

        //轴径向振动实际值(实测值=静态间隙值-相对轴颈振动)
        SHAFTING_HANDLE_DISTANCE
    }
}
