// Written from their callers (RainFlowAlgorithm, RainFlowGroup): no file of the project holds these names.
namespace Algorithm
{
    /// <summary>
    /// The rain-flow output signals' types (SIGNAL_TYPE's rain-flow codes, which the signals set).
    /// </summary>
    public static class SignalFactory
    {
        public const int ST_RAIN_FLOW = SIGNAL_TYPE.SIGNAL_RAINFLOW;
        public const int ST_RAIN_MEAN = SIGNAL_TYPE.SIGNAL_RAINFLOWMEAN;
        public const int ST_RAIN_RANGE = SIGNAL_TYPE.SIGNAL_RAINFLOWRANGE;
    }

    /// <summary>
    /// RainFlowParam.m_RainFlowType: 0 one-dimensional (range and mean histograms), 1 two-dimensional (matrix).
    /// </summary>
    public enum RainFlowTypeEnum
    {
        TWoDimensional = 1,
        OneDimensional = 0,
    }

    /// <summary>
    /// The kind of quantity an output axis shows: 0 rotational speed, 1 torque, 2 custom.
    /// </summary>
    public enum PointCoordVariableType
    {
        Speed = 0,
        Torque = 1,
        Custom = 2,
    }

    /// <summary>
    /// Output signal status: an offline run that writes new files starts its outputs on.
    /// </summary>
    public enum SignalCalcStatus
    {
        Idle = SignalAttri.SIGNAL_STATUS_ON,
    }

    /// <summary>
    /// How many readers share a file's records offline (SourceDataOperator.SetParam's shareCount).
    /// </summary>
    public enum OverlapConst
    {
        OfflineOverlapCount = 1,
    }

    /// <summary>
    /// The file header's check flag: 0 while the file is being written, 1 once it is complete.
    /// </summary>
    public enum SaveAlgCorectFlag
    {
        NonCorectSave = 0,
    }

    /// <summary>
    /// Text ids of this analysis. The rain-flow group's title id is recorded nowhere; a chosen id.
    /// </summary>
    public enum MTERR
    {
        ID_ALG_RAINFLOW_TITLE = 38470,
    }
}
