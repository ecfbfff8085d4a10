// Written from its callers (OrderAlgorithmParam, OrderAlgorithmHelper, OrderGroup, AnalysisOrder's PhasePanel):
// the order library of AnalysisMultiOrder (133, OrderEnums.cs) holds enums of these names, but its
// SpeedStatus numbers Down 1 and Up 2, where this library's saved settings read 1 as acceleration.
namespace Algorithm
{
    /// <summary>
    /// The steps of one order calculation, in the order they run.
    /// </summary>
    public enum OrderDealStep
    {
        DealCanSpeed = 0,
        DealPhase = 1,
        DealTimeSignal = 2,
        DealFinish = 3,
    }

    public enum OrderAnalysisModel
    {
        None = 0,
        Both = 1,
        CanSpeed = 2,
        Time = 3,
    }

    /// <summary>
    /// The speed range analysed: rising (acceleration), falling (deceleration) or both. The values are
    /// those OrderAlgorithmParam saves and reads back ("1" acceleration, "2" deceleration, "3" stop).
    /// </summary>
    public enum SpeedStatus
    {
        None = 0,
        Up = 1,
        Acceleration = Up,
        Down = 2,
        Deceleration = Down,
        UpAndDown = 3,
        Stop = UpAndDown,
    }
}

namespace Algorithm
{
    /// <summary>
    /// How many analysed blocks OrderAlgorithmHelper lets OverlapBlockData keep (its SetWrapInfo
    /// maxBlockCount; 0 is no limit, beyond the limit the oldest block is reused).
    /// </summary>
    public enum eOverlapBlockOption
    {
        // offline: every block of the record is kept
        LockCount = 0,
        // one block, recomputed for each order row
        OnlyOneRank = 1,
        // online: the last blocks are kept and earlier ones dropped (the count StableAlgorithm keeps online)
        LockCountRemovePreCount = 10,
    }
}
