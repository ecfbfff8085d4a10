// Written from its callers (OrderAlgorithm, OrderAlgorithmHelper, OrderSpectrumSignal): no file holds these names.
// Like AnalysisMath's (017) SignalType it is a set of int constants beside AnalysisInterface's enum of the same
// name; internal, so the parts that use this library keep seeing AnalysisInterface's.
namespace Algorithm
{
    /// <summary>
    /// 阶次分析所产生/处理的信号类型编号，值取 SIGNAL_TYPE 中同义的编号。
    /// </summary>
    internal static class SignalType
    {
        public const int OrderSpectrumSignal = SIGNAL_TYPE.SIGNAL_TYPE_ORDER_FFT;     //阶次谱
        public const int ORDERFFTSPECTRUM = SIGNAL_TYPE.SIGNAL_TYPE_ORDER_FFT;
        public const int ORDERBODE = SIGNAL_TYPE.SIGNAL_TYPE_BODE;                    //bode图(OrderBodeSignal写40)
        public const int ORDERCYCLEFFT = SIGNAL_TYPE.SIGNAL_TYPE_ORDER_CYCLE_FFT;     //阶次谱(定转速)
        public const int ORDERRESAMPLING = SIGNAL_TYPE.SIGNAL_TYPE_FULLCYCLE_TIME;    //重采样(全周期)信号，AnalysisMultiOrder 的 ProduceData 以38找它
        public const int KEYPHASE = SIGNAL_TYPE.SIGNAL_TYPE_RENNELIA_KEYPHASE;        //键相(OrderGroup 以50处理)
        public const int ROTATIONDEG = SIGNAL_TYPE.SIGNAL_TYPE_INSTANT_DEG_S;         //转角(瞬时)
        public const int TORQUEDEG = SIGNAL_TYPE.SIGNAL_TYPE_TORQUE_DEG;              //扭振
        // 以下无文件记载其编号，取选定值
        public const int COMPOSITESIGNAL = 960;                                       //合成信号，选定值
        // 阶次分析可处理的时域通道：加速度、速度振动取时域信号源与虚拟通道时域信号源
        public const int VibAcc = SIGNAL_TYPE.SIGNAL_TYPE_TIME;
        public const int VibVel = SIGNAL_TYPE.SIGNAL_TYPE_VIR_TIME;
        public const int Torque = SIGNAL_TYPE.SIGNAL_TYPE_TORQUE;
        public const int Speed = SIGNAL_TYPE.SIGNAL_TYPE_SPEED;
        public const int ShaftSpeed = 961;                                            //轴转速，选定值
        public const int CombustionSignal = 962;                                      //燃烧信号，选定值
    }

    /// <summary>
    /// 阶次信号类型的又一组名称(OrderResamplingSignal 所写所找)，与 SignalType 中同义。
    /// </summary>
    internal static class SIGNALTYPE
    {
        public const int PERORDER = SignalType.ORDERRESAMPLING;        //重采样信号，OrderAlgorithm 以 ORDERRESAMPLING 找它
        public const int PEREDGEORDER = SignalType.ORDERFFTSPECTRUM;   //阶次谱
    }

    /// <summary>
    /// 平衡组(BalancerGroup)按类型找算法的输出与转速源所用的名称，与 SignalType 中同义。
    /// </summary>
    internal enum DataType
    {
        Resampling = SignalType.ORDERRESAMPLING,
        Order = SignalType.ORDERFFTSPECTRUM,
        Bode = SignalType.ORDERBODE,
        Rennelia_SN = SIGNAL_TYPE.SIGNAL_TYPE_ORIGIN_ROTATE_SPEED_VALUE,   //转速源(OrderGroup 以18处理)
    }
}
