namespace Channel
{
    /// <summary>
    /// 测量类型常量：与HardChannel.MeasureType(ushort)比较，用作switch的case标号
    /// 各值取自MEASURE_TYPE中对应的通道类型；对应关系是按各case中所用的通道参数(转速、计数、热电偶、应变、信号源)选定的
    /// </summary>
    public static class CONST
    {
        public const ushort MEASURE_STRAIN = (ushort)MEASURE_TYPE.MEASURE_TYPE_STRAINMETER;                        //应变片信号通道
        public const ushort MEASURE_DYNAMIC_STRAIN_ADD_AMPLIFY = (ushort)MEASURE_TYPE.MEASURE_TYPE_STRAIN;          //动态应变(带放大器)
        public const ushort MEASURE_ACCELERATE = (ushort)MEASURE_TYPE.MEASURE_TYPE_SENSOR_PE;                      //压电加速度
        public const ushort MEASURE_SPEED_VC = (ushort)MEASURE_TYPE.MEASURE_TYPE_SENSOR_BT;                        //动圈式速度
        public const ushort MEASURE_KEPAI_TEMPERATURE = (ushort)MEASURE_TYPE.MEASURE_TYPE_TEMPERATURE_THERMO;      //热电偶温度
        public const ushort MEASURE_SPEED = (ushort)MEASURE_TYPE.MEASURE_TYPE_ROTATE_SPEED;                        //转速
        public const ushort MEASURE_OUT_DIGITAL = (ushort)MEASURE_TYPE.MEASURE_TYPE_SIGNAL;                        //信号源输出
        public const ushort MEASURE_PULSE_COUNTER = (ushort)MEASURE_TYPE.MEASURE_PULSE_COUNTER;                    //脉冲计数
        public const ushort MEASURE_MIC = (ushort)MEASURE_TYPE.MEASURE_TYPE_MIC;                                   //麦克风
    }
}
