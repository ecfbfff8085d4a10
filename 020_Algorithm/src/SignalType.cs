// Written from its callers (PhasePanel, PhasePanelEx: the channel kinds they list for order analysis): no file holds
// these names. Like AnalysisMath's (017) SignalType it stands beside AnalysisInterface's enum of the same name, and
// here before both; values are SIGNAL_TYPE's synonyms, those no file records are chosen (marked).
namespace Algorithm
{
    internal enum SignalType
    {
        // 阶次分析的源通道(时域)
        SPEED_TIME_DATASIGNAL = SIGNAL_TYPE.SIGNAL_TYPE_TIME,
        ST_AI = SIGNAL_TYPE.SIGNAL_TYPE_TIME,
        ST_BridgeAI = SIGNAL_TYPE.SIGNAL_TYPE_TIME,
        SIGNAL_SUANZI_TYPE = SIGNAL_TYPE.SIGNAL_TYPE_VIR_TIME,                 //算子(虚拟通道)
        ST_MathAi = SIGNAL_TYPE.SIGNAL_TYPE_VIR_TIME,
        SPEED_AXIS_DATASIGNAL = 963,                                         //选定值
        SPEED_HZ_DATASIGNAL = 964,                                           //选定值
        SPEED_RPM_DATASIGNAL = 965,                                          //选定值
        ST_2DCurve = 966,                                                    //选定值
        // 转角、扭振(同 MultiOrderAlgorithm 的 ROTATIONDEG、TORQUEDEG)
        SIGNAL_DEGSPEED = SIGNAL_TYPE.SIGNAL_TYPE_INSTANT_DEG_S,
        SIGNAL_DEGSPEED_TORQUE = SIGNAL_TYPE.SIGNAL_TYPE_TORQUE_DEG,
        // 转速与键相通道(OrderGroup 以18、50处理)
        SPEED_RENNELIA_DATASIGNAL = SIGNAL_TYPE.SIGNAL_TYPE_ORIGIN_ROTATE_SPEED_VALUE,
        ST_TacHz = SIGNAL_TYPE.SIGNAL_TYPE_ORIGIN_ROTATE_SPEED_VALUE,
        SIGNAL_PHASE = SIGNAL_TYPE.SIGNAL_TYPE_RENNELIA_KEYPHASE,
        ST_Phase = SIGNAL_TYPE.SIGNAL_TYPE_RENNELIA_KEYPHASE,
    }
}
