using ZalneBex;

namespace Algorithm
{
    /// <summary>
    /// The values run in the order the steps are processed, ending with DealFinish.
    /// </summary>
    public enum OrderDealStep
    {
        DealCanSpeed = 0,
        DealRennelia = DealCanSpeed,    // OrderGroup's name of the speed step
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
        CanAnalysis = CanSpeed,         // TimeHelper's names of the two modes
        TimeAnalysis = Time,
    }

    /// <summary>
    /// UpAndDown is the sum of Down and Up, so the values can be tested as flags.
    /// </summary>
    public enum SpeedStatus
    {
        None = 0,
        Down = 1,
        Up = 2,
        UpAndDown = 3,
        // AnalysisMultiOrder's names: its panels' speed-change pictures, and the turn directions of PhasePanelEx
        // listed in the same order (chosen: forward as Up, reverse as Down, both as UpAndDown)
        CALSPEED_UP = Up,
        CALSPEED_DOWN = Down,
        CALSPEED_UPDOWN = UpAndDown,
        FrontTurn = Up,
        ReverseTurn = Down,
        BidirectionalTurn = UpAndDown,
    }

}
