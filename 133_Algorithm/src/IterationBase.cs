using ZalneBex;

namespace Algorithm
{
    /// <summary>
    /// The values run in the order the steps are processed, ending with DealFinish.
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
    /// UpAndDown is the sum of Down and Up, so the values can be tested as flags.
    /// </summary>
    public enum SpeedStatus
    {
        None = 0,
        Down = 1,
        Up = 2,
        UpAndDown = 3
    }

}
