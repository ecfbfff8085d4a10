namespace ViewControl
{
    /// <summary>
    /// Overload state of one channel and of the whole chart (OverloadCal, GridManager). The order
    /// ranks them: GetOverloadStatus keeps the highest, Clear when no channel is counted.
    /// </summary>
    public enum SignalStatus
    {
        Clear,
        Normal,
        Attention,
        OverLoad
    }
}
