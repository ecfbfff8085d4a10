namespace ViewControl
{
    /// <summary>
    /// Calibration modes passed to DHMath's Calibration. Least is the polynomial least-squares fit
    /// (any non-zero mode), the one that fills m_fCoefficient, whose [1] CalSoundTime reads as the
    /// slope.
    /// </summary>
    public enum CALIBRATION_TYPE
    {
        Least = 1
    }
}
